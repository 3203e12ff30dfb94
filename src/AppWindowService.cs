/*
 * Keeps the main form's tool windows and document windows in one list, plus a separate stack
 * ordered by activation. The constructor loads tool windows from the registry, hooks the document
 * area's tab events, subscribes to Application.Idle and registers the shell command handlers.
 * OnIdle walks the focus down to the innermost control and assigns ActiveWindow, and the
 * ActiveWindow setter moves that window to the top of the stack. The setter also activates the
 * document, switches the command bar UI context through SetActiveContext and refreshes the
 * caption. While layoutCount is above zero, tab selection changes leave ActiveWindow alone, and
 * while modalCount is above zero, OnIdle does nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;

/// <summary>
/// The windows of the main form: tool windows as docking contents (registered in the registry
/// under ToolWindows) and document windows as tabs of the document area. It follows the focus
/// to keep the active window, and serves the Window menu commands.
/// </summary>
internal class AppWindowService : CollectionBase, IAppWindowService, IService
{
	#region Fields
	private IMainForm mainForm;
	private DockingManager dockingManager;
	private TabbedGroups documentArea;
	private ImageList imageList = new ImageList();
	private IWindow activeWindow;
	/// <summary>
	/// Most recently active first. The ActiveWindow setter moves windows to the front, and Remove
	/// and FireWindowClosed take them out; null is never pushed.
	/// </summary>
	private ArrayList windowStack = new ArrayList();
	/// <summary>
	/// Command bar context that is currently switched on, or null when none is.
	/// </summary>
	private string activeContext;
	/// <summary>
	/// Nesting depth of BeginLayout/EndLayout calls; while above zero, tab selection does not
	/// change the active window.
	/// </summary>
	private int layoutCount;
	/// <summary>
	/// Nesting depth of modal mode; while above zero, OnIdle does not track the focus.
	/// </summary>
	private int modalCount;
	/// <summary>
	/// Set by PrepareToSave and Unload; nothing here clears it again.
	/// </summary>
	private bool unloading;
	#endregion

	public event WindowEventHandler WindowActivated;
	public event DocumentWindowEventHandler WindowActiveViewChanged;

	public AppWindowService()
	{
		// The main form must be fetched first, because the docking manager and the document area
		// are built on its docking containers.
		mainForm = (IMainForm)ServiceManager.GetService(typeof(IMainForm));
		imageList.ColorDepth = ColorDepth.Depth32Bit;
		dockingManager = new ToolWindowDockingManager(mainForm.DockingContainer, ControlsHelper.GetDotNetMagicStyle(mainForm.VisualStyle));
		dockingManager.InnerControl = mainForm.DockingInnerControl;
		dockingManager.OuterControl = mainForm.DockingOuterControl;
		documentArea = new TabbedGroups();
		documentArea.Dock = DockStyle.Fill;
		// Stays hidden until CreateDocumentWindow opens the first document window.
		documentArea.Visible = false;
		mainForm.DockingInnerControl.Controls.Add(documentArea);
		documentArea.SelectionChanged += new SelectTabHandler(OnSelectedTabChanged);
		documentArea.ClosePressed += new EventHandler(OnTabClosePressed);
		LoadToolWindows();
		Application.Idle += new EventHandler(OnIdle);
		RegisterCommandHandlers();
	}

	/// <summary>
	/// Each subkey of ToolWindows is a window id; its default value is the id of the module that
	/// creates the window's control, Name its caption and Image its image id.
	/// </summary>
	private void LoadToolWindows()
	{
		using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "ToolWindows", false))
		{
			// With no ToolWindows key, no tool windows are loaded.
			if (key == null)
				return;
			foreach (string name in key.GetSubKeyNames())
			{
				using (RegistryKey windowKey = key.OpenSubKey(name, false))
				{
					// A subkey whose name or default value is not a GUID fails here and is traced
					// and skipped, so the remaining tool windows still load.
					try
					{
						Guid moduleId = new Guid((string)windowKey.GetValue(null));
						// An Image value of -1, or a missing one, means no icon.
						int imageId = Convert.ToInt32(windowKey.GetValue("Image", -1));
						Image icon = imageId < 0 ? null : ServiceManager.Images.GetImage(imageId);
						string caption = MiscUtils.GetStringResource(windowKey, "Name", name);
						// Hidden by default: the layout saves the live visibility of such windows.
						AppToolWindow toolWindow = new AppToolWindow(this, new Guid(name), moduleId, caption, icon == null ? null : (Image)icon.Clone());
						toolWindow.DefaultVisibility = WindowVisibility.Hidden;
						List.Add(toolWindow);
					}
					catch (Exception e)
					{
						ServiceManager.TraceException(this, e);
					}
				}
			}
		}
	}

	#region IWindowService Members
	public IWindow this[int index]
	{
		get { return (IWindow)List[index]; }
	}

	/// <summary>
	/// Setting it fires WindowActivated, makes a document window's document the active one and
	/// switches the UI context to its active view.
	/// </summary>
	public IWindow ActiveWindow
	{
		get { return activeWindow; }
		set
		{
			// Assigning the current window again is a no-op, so events and context switches do not
			// fire twice.
			if (activeWindow == value)
				return;
			activeWindow = value;
			if (value != null)
			{
				windowStack.Remove(value);
				windowStack.Insert(0, value);
			}
			// A document window switches to its active view's context and null clears it. A tool
			// window clears the context only when the stack holds no document window, so a
			// document's toolbar context survives while a tool window has the focus.
			IDocumentWindow documentWindow = value as IDocumentWindow;
			if (documentWindow != null)
			{
				ServiceManager.Documents.ActiveDocument = documentWindow.Document;
				// Runs after the current event, as it may show a modal dialog.
				ServiceManager.MarshalingControl.BeginInvoke(new MethodInvoker(documentWindow.Document.OnActivate));
				SetActiveContext(documentWindow.ActiveView);
			}
			else if (value == null || ActiveDocumentWindow == null)
				SetActiveContext(null);
			if (WindowActivated != null)
				WindowActivated(value);
			if (ServiceManager.IsServiceLoaded(typeof(IPropertyBrowserService)))
				ServiceManager.PropertyBrowser.UpdateSelectedObject();
			mainForm.UpdateCaption();
		}
	}

	/// <summary>
	/// The first document window in the stack is the most recently active one, even while a tool
	/// window is the active window.
	/// </summary>
	public IDocumentWindow ActiveDocumentWindow
	{
		get
		{
			foreach (IWindow window in windowStack)
				if (window is IDocumentWindow)
					return (IDocumentWindow)window;
			return null;
		}
	}

	public IWin32Window DialogOwner
	{
		get { return mainForm; }
	}

	public VisualStyle Style
	{
		get { return mainForm.VisualStyle; }
	}

	public IToolWindow FindToolWindow(Guid id)
	{
		foreach (IWindow window in List)
			if (window is IToolWindow && ((IToolWindow)window).Id == id)
				return (IToolWindow)window;
		// Null when no tool window has that id.
		return null;
	}

	/// <summary>
	/// The document joins the open documents, and its window becomes the active one.
	/// </summary>
	public IDocumentWindow CreateDocumentWindow(IDocument document)
	{
		if (document == null)
			return null;
		// A document that already has a window gets it back, so this method creates at most one
		// window per document.
		if (document.Window != null)
			return document.Window;
		DocumentCollection documents = (DocumentCollection)ServiceManager.Documents;
		// The document is added to the open documents only when it is not already there.
		if (!((IList)documents).Contains(document))
			documents.Add(document);
		DocumentWindow window = new DocumentWindow(this, document);
		List.Add(window);
		documentArea.Visible = true;
		window.Activate();
		return window;
	}

	/// <summary>
	/// The window of the tool window control or document tab that holds the control.
	/// </summary>
	public IWindow GetWindowFromControl(Control control)
	{
		// Walks up the parent chain. A tool window control with a window wins, and otherwise the
		// first tab page tagged with a window; null when neither is found.
		for (; control != null; control = control.Parent)
		{
			if (control is IToolWindowControl && ((IToolWindowControl)control).Window != null)
				return ((IToolWindowControl)control).Window;
			if (control is TabPage && control.Tag is IWindow)
				return (IWindow)control.Tag;
		}
		return null;
	}

	public void EnterModalMode(IntPtr handle)
	{
		// The handle is not used; only the nesting count matters.
		modalCount++;
	}

	public void LeaveModalMode()
	{
		// Never drops below zero, so an unmatched call is harmless.
		if (modalCount > 0)
			modalCount--;
	}
	#endregion

	#region IAppWindowService Members
	public IMainForm MainForm
	{
		get { return mainForm; }
	}

	public object DockingManager
	{
		get { return dockingManager; }
	}

	public object DocumentManager
	{
		get { return documentArea; }
	}

	public void BeginLayout()
	{
		// Only the outermost BeginLayout suspends the form's layout.
		if (layoutCount++ == 0)
			((Control)mainForm).SuspendLayout();
	}

	public void EndLayout()
	{
		// Only the EndLayout that matches the outermost BeginLayout resumes and performs layout;
		// extra calls are ignored.
		if (layoutCount > 0 && --layoutCount == 0)
			((Control)mainForm).ResumeLayout(true);
	}

	/// <summary>
	/// Tool windows shown as document tabs go back to the docking manager, marked Tabbed (and
	/// TabbedVisible when shown), so that a layout saves them; RestoreTabbedWindows makes the
	/// windows a loaded layout marks Tabbed document tabs again.
	/// </summary>
	public void RemoveTabbedWindows()
	{
		foreach (IWindow window in new ArrayList(List))
		{
			AppToolWindow toolWindow = window as AppToolWindow;
			// A tool window that is not Linkable is shown as a document tab.
			if (toolWindow != null && !toolWindow.Linkable)
			{
				bool visible = toolWindow.Visible;
				toolWindow.EnableLinking();
				toolWindow.GetContent().Tabbed = true;
				toolWindow.GetContent().TabbedVisible = visible;
			}
		}
	}

	public void RestoreTabbedWindows()
	{
		foreach (IWindow window in new ArrayList(List))
		{
			AppToolWindow toolWindow = window as AppToolWindow;
			// Only windows that the loaded layout marks Tabbed go back into the document area.
			if (toolWindow == null || !toolWindow.GetContent().Tabbed)
				continue;
			toolWindow.GetContent().Tabbed = false;
			toolWindow.DisableLinking();
			// Only windows that were visible as tabs when saved are shown again.
			if (toolWindow.GetContent().TabbedVisible)
				toolWindow.Visible = true;
		}
	}

	public void PrepareToSave()
	{
		unloading = true;
		// Tabbed windows are returned to the docking manager so the layout that is saved next
		// records them.
		RemoveTabbedWindows();
	}
	#endregion

	#region Internal members
	internal ImageList ImageList
	{
		get { return imageList; }
	}

	internal bool Unloading
	{
		get { return unloading; }
	}

	/// <summary>
	/// The windows, the most recently active first.
	/// </summary>
	internal IList WindowStack
	{
		get { return windowStack; }
	}

	/// <summary>
	/// A closed document window has switched its UI context off; the context of the document
	/// that stays active is switched on again.
	/// </summary>
	internal void Remove(IWindow window)
	{
		List.Remove(window);
		windowStack.Remove(window);
		if (activeWindow == window)
			ActiveWindow = null;
		// The cached context is reset so SetActiveContext does not skip the call. For example, if
		// the closed and the remaining document both use the same context string, the equality
		// check in SetActiveContext would otherwise leave that context switched off.
		activeContext = null;
		if (ActiveDocumentWindow != null)
			SetActiveContext(ActiveDocumentWindow.ActiveView);
	}

	internal void SetFloatingSize(AppToolWindow window, Size size)
	{
		window.GetContent().FloatingSize = size;
	}

	internal void FireWindowHidden(IWindow window)
	{
		// A hidden window stops being active but keeps its place in the stack.
		if (activeWindow == window)
			ActiveWindow = null;
	}

	internal void FireWindowClosed(IWindow window)
	{
		// Only the stack entry goes here; List removal is left to Remove.
		windowStack.Remove(window);
		mainForm.UpdateCaption();
	}

	/// <summary>
	/// Called when another tab of the document area is selected.
	/// </summary>
	internal void AppWindowService_ActiveWindowChanged(object sender, EventArgs e)
	{
		TabPage page = documentArea.ActiveTabPage;
		// Ignored during BeginLayout/EndLayout and for tabs whose Tag is not a window.
		if (page != null && page.Tag is IWindow && layoutCount == 0)
			ActiveWindow = (IWindow)page.Tag;
	}

	/// <summary>
	/// Called by a document window when its active view changes.
	/// </summary>
	internal void OnActiveViewChanged(IDocumentWindow window, IDocumentView oldView, IDocumentView newView)
	{
		// The context follows the view only for the most recent document window; other windows
		// just raise the event.
		if (window == ActiveDocumentWindow)
			SetActiveContext(newView);
		if (WindowActiveViewChanged != null)
			WindowActiveViewChanged(window, oldView, newView);
	}
	#endregion

	private void SetActiveContext(IDocumentView view)
	{
		// A null view or a null CommandBarContext both mean no context.
		string context = view == null ? null : view.CommandBarContext;
		if (context == activeContext)
			return;
		ICommandBarService bars = ServiceManager.CommandBars;
		// Suspension wraps both changes, so the old context is switched off and the new one on as
		// one update.
		bars.SetUIContextChangesSuspense(true);
		bars.SetUIContextActive(activeContext, false);
		activeContext = context;
		bars.SetUIContextActive(context, true);
		bars.SetUIContextChangesSuspense(false);
	}

	private void OnSelectedTabChanged(TabControl sender, TabPage oldPage, TabPage newPage)
	{
		AppWindowService_ActiveWindowChanged(sender, EventArgs.Empty);
	}

	private void OnTabClosePressed(object sender, EventArgs e)
	{
		TabPage page = documentArea.ActiveTabPage;
		// The close button acts on the selected tab of the document area.
		if (page != null && page.Tag is IWindow)
			((IWindow)page.Tag).Close();
	}

	/// <summary>
	/// Makes the window that holds the focused control the active window.
	/// </summary>
	private void OnIdle(object sender, EventArgs e)
	{
		Form form = mainForm as Form;
		if (form == null || !form.Enabled || modalCount > 0)
			return;
		Control focused = form.ActiveControl;
		// Descends through nested container controls to the innermost focused control.
		while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
			focused = ((ContainerControl)focused).ActiveControl;
		IWindow window = GetWindowFromControl(focused);
		// A hidden tool window may keep the focus record; it is not active any more.
		if (window != null && !window.Visible)
			window = null;
		// When the focus is outside every window, only a hidden active tool window is cleared; an
		// active document window stays active.
		if (window != null && window != activeWindow)
			ActiveWindow = window;
		else if (window == null && activeWindow is IToolWindow && !activeWindow.Visible)
			ActiveWindow = null;
	}

	#region Window commands
	private void RegisterCommandHandlers()
	{
		ICommandTarget shell = (ICommandTarget)ServiceManager.Shell;
		shell.RegisterCommandHandlers("Hide", "Standard", new CommandHandler(OnToolWindowCommand), new CommandHandler(OnToolWindowCommandUpdate));
		shell.RegisterCommandHandlers("Dockable", "Standard", new CommandHandler(OnToolWindowCommand), new CommandHandler(OnToolWindowCommandUpdate));
		shell.RegisterCommandHandlers("Tabbed", "Standard", new CommandHandler(OnToolWindowCommand), new CommandHandler(OnToolWindowCommandUpdate));
		shell.RegisterCommandHandlers("AutoHide", "Standard", new CommandHandler(OnToolWindowCommand), new CommandHandler(OnToolWindowCommandUpdate));
		shell.RegisterCommandHandlers("AutoHideAll", "Standard", new CommandHandler(OnAutoHideAll), null);
		shell.RegisterCommandHandlers("Close", "Standard", new CommandHandler(OnCloseDocument), new CommandHandler(OnDocumentCommandUpdate));
		shell.RegisterCommandHandlers("CloseDocumentWindow", "Standard", new CommandHandler(OnCloseDocument), new CommandHandler(OnDocumentCommandUpdate));
		shell.RegisterCommandHandlers("CloseAll", "Standard", new CommandHandler(OnCloseAll), new CommandHandler(OnDocumentCommandUpdate));
		shell.RegisterCommandHandlers("Windows", "Standard", new CommandHandler(OnWindows), new CommandHandler(OnDocumentCommandUpdate));
		foreach (string name in new string[] { "NewHorizontalGroup", "NewVerticalGroup", "NextGroup", "PreviousGroup" })
			shell.RegisterCommandHandlers(name, "Standard", new CommandHandler(OnGroupCommand), new CommandHandler(OnGroupCommandUpdate));
		// Registers RecentWindow0, RecentWindow1 and so on until the first index with no defined
		// command.
		for (int i = 0; ; i++)
		{
			ICommand command = ServiceManager.Commands.FindCommand("RecentWindow" + i, "Standard");
			if (command == null)
				break;
			shell.RegisterCommandHandlers(command.Name, command.Group, new CommandHandler(OnRecentWindow), new CommandHandler(OnRecentWindowUpdate));
		}
	}

	private void OnToolWindowCommandUpdate(ICommand command, ref CommandStatus status, object instance)
	{
		AppToolWindow window = activeWindow as AppToolWindow;
		// Hide needs only an active tool window. Dockable is checked when the window is linkable
		// and Tabbed when it is not, and AutoHide is enabled only for linkable windows.
		command.Enabled = window != null;
		if (window == null)
		{
			command.Checked = false;
			return;
		}
		if (command.Name == "Dockable")
			command.Checked = window.Linkable;
		else if (command.Name == "Tabbed")
			command.Checked = !window.Linkable;
		else if (command.Name == "AutoHide")
		{
			command.Enabled = window.Linkable;
			command.Checked = window.AutoHides;
		}
	}

	private void OnToolWindowCommand(ICommand command, ref CommandStatus status, object instance)
	{
		AppToolWindow window = activeWindow as AppToolWindow;
		if (window == null)
			return;
		switch (command.Name)
		{
		case "Hide": window.Visible = false; break;
		case "Dockable": window.Linkable = true; break;
		case "Tabbed": window.Linkable = false; break;
		// AutoHide toggles, while the other commands set a fixed state.
		case "AutoHide": window.AutoHides = !window.AutoHides; break;
		}
	}

	private void OnAutoHideAll(ICommand command, ref CommandStatus status, object instance)
	{
		foreach (IWindow window in List)
		{
			AppToolWindow toolWindow = window as AppToolWindow;
			// Only docked, visible, non-floating tool windows are auto-hidden.
			if (toolWindow != null && toolWindow.Linkable && toolWindow.Visible && !toolWindow.IsFloating)
				toolWindow.AutoHides = true;
		}
	}

	private void OnDocumentCommandUpdate(ICommand command, ref CommandStatus status, object instance)
	{
		command.Enabled = ActiveDocumentWindow != null;
	}

	private void OnCloseDocument(ICommand command, ref CommandStatus status, object instance)
	{
		IDocumentWindow window = ActiveDocumentWindow;
		if (window != null)
			window.Close();
	}

	private void OnCloseAll(ICommand command, ref CommandStatus status, object instance)
	{
		// A copy of the document collection is passed as the list to close.
		ServiceManager.Documents.CloseDocuments(new ArrayList(ServiceManager.Documents), SaveOptions.None);
	}

	/// <summary>
	/// New groups split the document area (horizontal: one under another, vertical: side by side);
	/// the selected tab of the active group moves into the new, next or previous group.
	/// </summary>
	private void OnGroupCommandUpdate(ICommand command, ref CommandStatus status, object instance)
	{
		TabGroupLeaf leaf = documentArea.ActiveLeaf;
		// True when the document area has a single group.
		bool single = documentArea.NextLeaf(documentArea.FirstLeaf()) == null;
		// A new group needs a visible area and at least two tabs in the active group, so one tab
		// stays behind, and the split must match the existing orientation unless only one group
		// exists. With two groups side by side, only NewVerticalGroup is enabled.
		if (command.Name == "NewHorizontalGroup" || command.Name == "NewVerticalGroup")
			command.Enabled = documentArea.Visible && leaf.TabPages.Count > 1 && (single || documentArea.Orientation ==
				(command.Name == "NewHorizontalGroup" ? Orientation.Horizontal : Orientation.Vertical));
		else
			command.Enabled = (command.Name == "NextGroup" ? documentArea.NextLeaf(leaf) : documentArea.PreviousLeaf(leaf)) != null;
	}

	private void OnGroupCommand(ICommand command, ref CommandStatus status, object instance)
	{
		TabGroupLeaf leaf = documentArea.ActiveLeaf;
		// The selected tab of the active group is the one that moves.
		TabPage page = leaf.TabControl.SelectedTab;
		if (page == null)
			return;
		TabGroupLeaf target;
		if (command.Name == "NewHorizontalGroup")
			target = documentArea.NewLeaf(Orientation.Horizontal);
		else if (command.Name == "NewVerticalGroup")
			target = documentArea.NewLeaf(Orientation.Vertical);
		else
			target = command.Name == "NextGroup" ? documentArea.NextLeaf(leaf) : documentArea.PreviousLeaf(leaf);
		// No next or previous group means nothing moves.
		if (target == null)
			return;
		leaf.TabPages.Remove(page);
		target.TabPages.Add(page);
		((IWindow)page.Tag).Activate();
	}

	private void OnWindows(ICommand command, ref CommandStatus status, object instance)
	{
		using (OpenWindowListForm form = new OpenWindowListForm())
			if (form.ShowDialog(DialogOwner) == DialogResult.OK && form.SelectedWindow != null)
				form.SelectedWindow.Activate();
	}

	/// <summary>
	/// RecentWindowN shows the N-th open document window, numbered in the menu.
	/// </summary>
	private IDocumentWindow GetRecentWindow(ICommand command)
	{
		// The number after the prefix is a zero-based count of document windows in List order, not
		// stack order; RecentWindow2 is the third document window opened.
		int index = int.Parse(command.Name.Substring("RecentWindow".Length));
		foreach (IWindow window in List)
			if (window is IDocumentWindow && index-- == 0)
				return (IDocumentWindow)window;
		return null;
	}

	private void OnRecentWindowUpdate(ICommand command, ref CommandStatus status, object instance)
	{
		IDocumentWindow window = GetRecentWindow(command);
		command.Visible = command.Enabled = window != null;
		if (window != null)
		{
			// The number becomes the menu accelerator, so RecentWindow2 for a document named Query
			// reads "&2 Query".
			command.Text = string.Format("&{0} {1}", command.Name.Substring("RecentWindow".Length), window.Document.Name);
			command.Checked = window == activeWindow;
		}
	}

	private void OnRecentWindow(ICommand command, ref CommandStatus status, object instance)
	{
		IDocumentWindow window = GetRecentWindow(command);
		if (window != null)
			window.Activate();
	}
	#endregion

	public void Unload()
	{
		unloading = true;
		// The idle handler is detached before the windows are disposed.
		Application.Idle -= new EventHandler(OnIdle);
		foreach (IWindow window in new ArrayList(List))
			window.Dispose();
		List.Clear();
	}
}
