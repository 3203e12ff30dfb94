// Stand-in for DevExpress.XtraPrinting(.Preview): prints a component through WinForms printing and shows the print preview dialog.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraPrinting
{
	public interface IPrintable
	{
		PrintDocument CreatePrintDocument();
	}

	public class PrintingSystem
	{
		private readonly PageSettings pageSettings = new PageSettings();

		public PageSettings PageSettings { get { return pageSettings; } }
	}

	public static class PrintHelper
	{
		private static readonly PrintingSystem current = new PrintingSystem();

		public static object GetCurrentPS()
		{
			return current;
		}
	}

	public class PrintableComponentLink
	{
		public PrintingSystem PrintingSystem { get; set; }
		public object Component { get; set; }

		public void ShowPreviewDialog(IWin32Window owner, UserLookAndFeel lookAndFeel)
		{
			IPrintable printable = Component as IPrintable;
			if (printable == null)
				return;
			using (PrintDocument document = printable.CreatePrintDocument())
			using (PrintPreviewDialog dialog = new PrintPreviewDialog())
			{
				if (PrintingSystem != null)
					document.DefaultPageSettings = (PageSettings)PrintingSystem.PageSettings.Clone();
				dialog.Document = document;
				dialog.WindowState = FormWindowState.Maximized;
				dialog.ShowDialog(owner);
			}
		}
	}
}

namespace DevExpress.XtraPrinting.Preview
{
	public class PrintPreviewFormExBase
	{
		public static string fLayoutKey;
	}

	public class PrintBarManagerConfigurator
	{
		public static string LayoutVersionKey;
	}
}
