using System;
using System.IO;

namespace Devart.SytaTor
{
	/// <summary>
	/// Helpers for document monikers.
	/// </summary>
	public static class DocumentUtils
	{
		/// <summary>
		/// A moniker names a file unless it is a URL-like address ("scheme://...").
		/// </summary>
		public static bool IsDocumentFileBased(string moniker)
		{
			return moniker.IndexOf("://", StringComparison.Ordinal) < 0;
		}

		public static bool CompareMonikers(string moniker1, string moniker2)
		{
			return string.Compare(moniker1, moniker2, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// A file name for a new document of the view ("Text" gives SQLn.sql, "Design" Queryn.qry)
		/// in the given folder, n being the first number no open document or file uses.
		/// </summary>
		public static string GenerateSqlMoniker(string folder, string view)
		{
			string format = view == "Design" ? "Query{0}.qry" : "SQL{0}.sql";
			for (int i = 1; ; i++)
			{
				string moniker = Path.Combine(folder, string.Format(format, i));
				if (ServiceManager.Documents.FindDocument(moniker) == null && !File.Exists(moniker))
					return moniker;
			}
		}

		/// <summary>
		/// The object of the active window that has a connection: the tool window control, or the
		/// document or the control of its active view.
		/// </summary>
		public static IConnectable GetConnectable()
		{
			IWindow window = ServiceManager.Windows.ActiveWindow;
			if (window is IToolWindow)
				return ((IToolWindow)window).IsControlCreated ? ((IToolWindow)window).HostedControl as IConnectable : null;
			IDocumentWindow documentWindow = window as IDocumentWindow;
			if (documentWindow == null)
				return null;
			if (documentWindow.Document is IConnectable)
				return (IConnectable)documentWindow.Document;
			return documentWindow.ActiveView == null ? null : documentWindow.ActiveView.Control as IConnectable;
		}
	}
}
