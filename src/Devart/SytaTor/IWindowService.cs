/*
 * Declares the contracts of the window service: event handler types for window activation and
 * active-view changes, enums for how a tool window is shown and which arrangement is kept, and
 * interfaces for windows, tool windows, document windows and the controls tool windows host.
 * IWindowService ties these together: it counts and indexes the open windows, tracks the active
 * one, finds tool windows by Guid, creates document windows for documents, maps a control back to
 * its window and brackets modal work between EnterModalMode and LeaveModalMode. Only declarations
 * are here, with no behavior of their own.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	public delegate void WindowEventHandler(IWindow window);
	/// <summary>
	/// A handler gets the document window together with the view it left and the view it now shows,
	/// so it can compare or unhook the old one.
	/// </summary>
	public delegate void DocumentWindowEventHandler(IDocumentWindow window, IDocumentView oldView, IDocumentView newView);

	/// <summary>
	/// How a tool window is shown by the saved layout.
	/// </summary>
	public enum WindowVisibility
	{
		/// <summary>
		/// None is 0 and so is the value of a WindowVisibility field that was never assigned.
		/// </summary>
		None = 0,
		Visible = 1,
		Hidden = 2,
		AutoHide = 3,
		Permanent = 4
	}

	/// <summary>
	/// The two window arrangements kept by the layout manager.
	/// </summary>
	public enum WindowsLayout
	{
		Default = 0,
		Debug = 1,
		MdiLayout = 2
	}

	public interface IWindow : IDisposable
	{
		string Caption { get; set; }
		bool Visible { get; set; }
		IHelpContext HelpContext { get; set; }
		object SelectedObject { get; set; }
		void Activate();
		void ShowNoActivate();
		void Close();
	}

	public interface IToolWindow : IWindow
	{
		/// <summary>
		/// Id is the Guid that IWindowService.FindToolWindow takes to look this window up.
		/// </summary>
		Guid Id { get; }
		bool IsControlCreated { get; }
		Control HostedControl { get; }
		bool AutoHides { get; set; }
		bool IsFloating { get; set; }
		bool Linkable { get; set; }
		string FullCaption { get; set; }
		WindowVisibility DefaultVisibility { get; set; }
	}

	public interface IDocumentWindow : IWindow
	{
		IDocument Document { get; }
		IDocumentView ActiveView { get; set; }
		void OnViewOpen(IDocumentView view);
		void OnDocumentStateChanged();
		void OnDocumentClosed();
	}

	/// <summary>
	/// The control hosted by a tool window.
	/// </summary>
	public interface IToolWindowControl
	{
		IToolWindow Window { get; set; }
		string ShortcutContext { get; }
		Size FloatingSize { get; }
		event EventHandler Activated;
		event EventHandler FloatingSizeChanged;
		void OnToolWindowClosed();
	}

	/// <summary>
	/// The Guid attribute gives the service interface a fixed identifier that does not depend on
	/// its name.
	/// </summary>
	[Guid("3F134582-D244-4FA2-9B0C-A0599C41BF41")]
	public interface IWindowService : IEnumerable
	{
		int Count { get; }
		IWindow this[int index] { get; }
		IWindow ActiveWindow { get; set; }
		IDocumentWindow ActiveDocumentWindow { get; }
		IWin32Window DialogOwner { get; }
		VisualStyle Style { get; }
		IToolWindow FindToolWindow(Guid id);
		IDocumentWindow CreateDocumentWindow(IDocument document);
		IWindow GetWindowFromControl(Control control);
		/// <summary>
		/// LeaveModalMode takes no handle, so it relies on an earlier EnterModalMode call for the
		/// window it ends.
		/// </summary>
		void EnterModalMode(IntPtr handle);
		void LeaveModalMode();
		event WindowEventHandler WindowActivated;
		event DocumentWindowEventHandler WindowActiveViewChanged;
	}
}
