/*
 * Sets up the "Standard" command group of the shell: it declares the File, Edit, View, Tools, Help
 * and Window commands, places some of them on the Standard menu and on a plain text editor popup,
 * and binds static handlers to them. Process handlers carry out a command; update handlers set a
 * command's Enabled, Visible and Text or its status before it is shown. Every handler reads the
 * current state afresh from ServiceManager services on each call: the active document, active
 * window, active text editor, project and connection services. The class keeps no fields, so
 * handlers share nothing but those services.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using DevExpress.XtraGrid;

internal class StandardCommands
{
	/// <summary>
	/// Casts the connection service to DataConnectionService to reach CurrentProvider, so it throws
	/// InvalidCastException if ServiceManager.Connections is another implementation.
	/// </summary>
	public static IDatabaseProvider GetCurrentProvider()
	{
		return ((DataConnectionService)ServiceManager.Connections).CurrentProvider;
	}

	/// <summary>
	/// Declares each command by name in the "Standard" group with its menu category, SR text and
	/// tooltip, a number and CommandFlags, then builds the bars that show them. Bar controls refer
	/// to commands by name and group, and to their bar by its name.
	/// </summary>
	public static void AddCommands()
	{
		ICommandService cs = ServiceManager.Commands;

		// register command set
		cs.AddCommand("NoCommands", "Standard", string.Empty, SR.NoCommandsCmdText, SR.NoCommandsCmdText, -1, CommandFlags.Ignored);
		// Several entries combine flags with |, such as Ignored | Hideable for Save; the flags are
		// passed through to the command service unchanged.
		cs.AddCommand("New", "Standard", "File", SR.NewFileCmdText, SR.NewFileCmdToolTip, 135, CommandFlags.Global);
		cs.AddCommand("Open", "Standard", "File", SR.OpenFileCmdText, SR.OpenFileCmdToolTip, 100, CommandFlags.Hideable);
		cs.AddCommand("Close", "Standard", "File", SR.FileCloseCmdText, SR.FileCloseCmdTooltip, -1, CommandFlags.Ignored);
		cs.AddCommand("Save", "Standard", "File", SR.SaveFileCmdText, null, 101, CommandFlags.Ignored | CommandFlags.Hideable);
		cs.AddCommand("SaveAs", "Standard", "File", SR.FileSaveAsCmdText, SR.FileSaveAsCmdTooltip, -1, CommandFlags.Ignored | CommandFlags.Hideable);
		cs.AddCommand("SaveAll", "Standard", "File", SR.SaveAllCmdText, SR.SaveAllCmdToolTip, 102, CommandFlags.Ignored);
		cs.AddCommand("PageSetup", "Standard", "File", SR.FilePageSetupCmdText, SR.FilePageSetupCmdTooltip, 151, CommandFlags.Ignored | CommandFlags.FilterOut);
		cs.AddCommand("Print", "Standard", "File", SR.FilePrintCmdText, SR.FilePrintCmdTooltip, 103, CommandFlags.Ignored);
		cs.AddCommand("Exit", "Standard", "File", SR.ExitCmdText, SR.ExitCmdTooltip, -1, CommandFlags.Global);
		
		cs.AddCommand("Cut", "Standard", "Edit", SR.CutCmdText, SR.CutCmdToolTip, 106, CommandFlags.Ignored);
		cs.AddCommand("Copy", "Standard", "Edit", SR.CopyCmdText, SR.CopyCmdToolTip, 107, CommandFlags.Ignored);
		cs.AddCommand("Paste", "Standard", "Edit", SR.PasteCmdText, SR.PasteCmdToolTip, 108, CommandFlags.Ignored);
		cs.AddCommand("Delete", "Standard", "Edit", SR.EditDeleteCmdText, SR.EditDeleteCmdToolTip, 209, CommandFlags.Ignored);
		cs.AddCommand("SelectAll", "Standard", "Edit", SR.SelectAllCmdText, SR.SelectAllCmdToolTip, -1, CommandFlags.Ignored);
		cs.AddCommand("ClearAll", "Standard", "Edit", SR.ClearAllCmdText, SR.ClearAllCmdToolTip, -1, CommandFlags.Ignored | CommandFlags.FilterOut);
		cs.AddCommand("GoToError", "Standard", "Edit", SR.GoToErrorCmdText, SR.GoToErrorCmdToolTip, -1, CommandFlags.Ignored | CommandFlags.FilterOut);
		cs.AddCommand("Undo", "Standard", "Edit", SR.UndoCmdText, SR.UndoCmdToolTip, 104, CommandFlags.Ignored);
		cs.AddCommand("Redo", "Standard", "Edit", SR.RedoCmdText, SR.RedoCmdToolTip, 105, CommandFlags.Ignored);
		cs.AddCommand("NewSql", "Standard", "File", SR.NewSqlEditorCmdText, SR.NewSqlEditorCmdToolTip, 200, CommandFlags.Global);
		cs.AddCommand("NewQuery", "Standard", "File", SR.NewQueryBuilderCmdText, SR.NewQueryBuilderCmdToolTip, 201, CommandFlags.Global);
		cs.AddCommand("AddFolder", "Standard", "Edit", SR.AddFolderCmdText, SR.AddFolderCmdTooltip, 128, CommandFlags.Ignored);
		cs.AddCommand("Refresh", "Standard", "View", SR.RefreshCmdText, SR.RefreshCmdToolTip, 207, CommandFlags.Ignored);
		cs.AddCommand("StopRefresh", "Standard", "View", SR.StopRefreshCmdText, SR.StopRefreshCmdToolTip, 208, CommandFlags.Ignored);

		cs.AddCommand("Rename", "Standard", "Edit", SR.RenameCmdText, SR.RenameCmdToolTip, -1, CommandFlags.Ignored | CommandFlags.FilterOut);
		cs.AddCommand("SyncDocOutline", "Standard", "Sql", SR.SyncDocOutlineCmdText, SR.SyncDocOutlineCmdToolTip, -1, CommandFlags.Ignored | CommandFlags.FilterOut);

		cs.AddCommand("NewConnection", "Standard", "Database", SR.NewConnectionCmdText, SR.NewConnectionCmdToolTip, 206, CommandFlags.Global);

		cs.AddCommand("Explorer", "Standard", "View", SR.ViewExplorerCmdText, SR.ViewExplorerCmdToolTip, 109, CommandFlags.Global);
		cs.AddCommand("DataWindow", "Standard", "View", SR.ViewDataWindowCmdText, SR.ViewDataWindowCmdToolTip, 110, CommandFlags.Global);
		cs.AddCommand("DocOutline", "Standard", "View", SR.ViewDocOutlineCmdText, SR.ViewDocOutlineCmdToolTip, 1713, CommandFlags.Global);
		cs.AddCommand("Output", "Standard", "View", SR.ViewOutputCmdText, SR.ViewOutputCmdTooltip, 112, CommandFlags.Global);
		cs.AddCommand("ErrorList", "Standard", "View", SR.ViewErrorListCmdText, SR.ViewErrorListCmdToolTip, 114, CommandFlags.Global);
		cs.AddCommand("Properties", "Standard", "View", SR.PropertiesCmdText, SR.PropertiesCmdTooltip, 113, CommandFlags.Hideable);
		cs.AddCommand("LobViewer", "Standard", "View", SR.ViewLobViewerCmdText, SR.ViewLobViewerCmdToolTip, 111, CommandFlags.Global);
		
		cs.AddCommand("Options", "Standard", "Tools", SR.ViewOptionsCmdText, SR.ViewOptionsCmdToolTip, 119, CommandFlags.Global);
		
		cs.AddCommand("F1Help", "Standard", "Help", SR.HelpCmdText, SR.HelpCmdTooltip, 810, CommandFlags.Global);
		// The four Window navigation commands have null text and tooltip and -1 for the number, so
		// they carry no visible label; NextDocView and PrevDocView get their handler in
		// RegisterHandlers.
		cs.AddCommand("NextDocView", "Standard", "Window", null, null, -1, CommandFlags.FilterOut);
		
		cs.AddCommand("PrevDocView", "Standard", "Window", null, null, -1, CommandFlags.FilterOut);
		cs.AddCommand("NextDocument", "Standard", "Window", null, null, -1, CommandFlags.FilterOut);
		cs.AddCommand("PrevDocument", "Standard", "Window", null, null, -1, CommandFlags.FilterOut);
		cs.AddCommand("FindNext", "Standard", "Edit", SR.EditFindNextCmdText, SR.EditFindNextCmdToolTip, -1, CommandFlags.Ignored);

		ICommandBarService cbs = ServiceManager.CommandBars;

		// Creates the Standard menu bar before any button is placed; the buttons below go into
		// bars named CREditMenu, CRViewMenu, CRMenuDatabaseNew and CRDatabaseMenu.
		cbs.AddCommandBar(CommandBarType.Menu, "Standard", SR.Standard, null, 10, true, null, null, Guid.Empty);

		cbs.AddBarControl(CommandBarControlType.Button, "Undo", "Standard", "CREditMenu", 510, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Redo", "Standard", "CREditMenu", 520, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Cut", "Standard", "CREditMenu", 1010, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Copy", "Standard", "CREditMenu", 1020, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Paste", "Standard", "CREditMenu", 1030, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Delete", "Standard", "CREditMenu", 1040, null);
		cbs.AddBarControl(CommandBarControlType.Button, "SelectAll", "Standard", "CREditMenu", 1510, null);

		cbs.AddBarControl(CommandBarControlType.Button, "Explorer", "Standard", "CRViewMenu", 1010, null);
		cbs.AddBarControl(CommandBarControlType.Button, "DataWindow", "Standard", "CRViewMenu", 1510, null);
		cbs.AddBarControl(CommandBarControlType.Button, "DocOutline", "Standard", "CRViewMenu", 1530, null);
		cbs.AddBarControl(CommandBarControlType.Button, "ErrorList", "Standard", "CRViewMenu", 2020, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Output", "Standard", "CRViewMenu", 2010, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Properties", "Standard", "CRViewMenu", 2030, null);

		cbs.AddBarControl(CommandBarControlType.Button, "NewConnection", "Standard", "CRMenuDatabaseNew", 510, null);
		cbs.AddBarControl(CommandBarControlType.Button, "BeginTransaction", "Standard", "CRDatabaseMenu", 1010, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Commit", "Standard", "CRDatabaseMenu", 1020, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Rollback", "Standard", "CRDatabaseMenu", 1030, null);

		// The popup bar must exist before its buttons are added; it reuses the Edit commands
		// declared above, so its Cut, Copy and Paste run the same handlers as the menu items.
		cbs.AddCommandBar(CommandBarType.Popup, "PopupPlainTextEditor", null, null, -1, false, null, null, Guid.Empty);
		cbs.AddBarControl(CommandBarControlType.Button, "Cut", "Standard", "PopupPlainTextEditor", 510, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Copy", "Standard", "PopupPlainTextEditor", 520, null);
		cbs.AddBarControl(CommandBarControlType.Button, "Paste", "Standard", "PopupPlainTextEditor", 530, null);
		cbs.AddBarControl(CommandBarControlType.Button, "SelectAll", "Standard", "PopupPlainTextEditor", 710, null);
		cbs.AddBarControl(CommandBarControlType.Button, "ClearAll", "Standard", "PopupPlainTextEditor", 720, null);
		cbs.AddBarControl(CommandBarControlType.Button, "GoToError", "Standard", "PopupPlainTextEditor", 810, null);
	}

	/// <summary>
	/// Binds each command name in the "Standard" group to a process delegate and, where given, an
	/// update delegate on the supplied command target.
	/// </summary>
	public static void RegisterHandlers(ICommandTarget ct)
	{
		// File
		ct.RegisterCommandHandlers("New", "Standard", new CommandHandler(ProcessCmdNew), null);
		ct.RegisterCommandHandlers("NewSql", "Standard", new CommandHandler(ProcessCmdNewSqlEditor), null);
		ct.RegisterCommandHandlers("NewQuery", "Standard", new CommandHandler(ProcessCmdNewQuery), null);
		// The second delegate is the update handler; a null there leaves the command with no
		// update handler from this class.
		ct.RegisterCommandHandlers("SaveAll", "Standard", new CommandHandler(ProcessCmdSaveAll), new CommandHandler(UpdateSaveAll));
		ct.RegisterCommandHandlers("SaveAs", "Standard", new CommandHandler(ProcessCmdSaveAs), new CommandHandler(UpdateSaveAs));

		// View
		ct.RegisterCommandHandlers("DocOutline", "Standard", new CommandHandler(ProcessCmdDocOutline), null);
		ct.RegisterCommandHandlers("Output", "Standard", new CommandHandler(ProcessCmdOutput), null);
		ct.RegisterCommandHandlers("ErrorList", "Standard", new CommandHandler(ProcessCmdErrorList), null);
		ct.RegisterCommandHandlers("Properties", "Standard", new CommandHandler(ProcessCmdProperties), null);

		// Tools
		ct.RegisterCommandHandlers("Options", "Standard", new CommandHandler(ProcessCmdOptions), null);

		// Window
		ct.RegisterCommandHandlers("NextDocView", "Standard", new CommandHandler(ProcessCmdNextPrevDocView), null);
		// NextDocView and PrevDocView share one handler, which picks its direction from cmd.Name.
		ct.RegisterCommandHandlers("PrevDocView", "Standard", new CommandHandler(ProcessCmdNextPrevDocView), null);

		// Edit
		ct.RegisterCommandHandlers("Save", "Standard", new CommandHandler(ProcessCmdSave), new CommandHandler(UpdateSave));

		ct.RegisterCommandHandlers("Undo", "Standard", new CommandHandler(ProcessCmdUndo), new CommandHandler(UpdateUndo));
		ct.RegisterCommandHandlers("Redo", "Standard", new CommandHandler(ProcessCmdRedo), new CommandHandler(UpdateRedo));
		// Both list popups share one process handler and one update handler, and each branches on
		// cmd.Name to choose the undo or the redo stack.
		ct.RegisterCommandHandlers("UndoListPopup", "Standard", new CommandHandler(ProcessCmdUndoListUpdate), new CommandHandler(UpdateUndoRedoList));
		ct.RegisterCommandHandlers("RedoListPopup", "Standard", new CommandHandler(ProcessCmdUndoListUpdate), new CommandHandler(UpdateUndoRedoList));

		// Cut, Copy and Paste share handlers that dispatch on cmd.Name to the matching
		// IClipboardUser member.
		ct.RegisterCommandHandlers("Cut", "Standard", new CommandHandler(ProcessCmdClipboard), new CommandHandler(UpdateCmdClipboard));
		ct.RegisterCommandHandlers("Copy", "Standard", new CommandHandler(ProcessCmdClipboard), new CommandHandler(UpdateCmdClipboard));
		ct.RegisterCommandHandlers("Paste", "Standard", new CommandHandler(ProcessCmdClipboard), new CommandHandler(UpdateCmdClipboard));
		ct.RegisterCommandHandlers("Print", "Standard", new CommandHandler(ProcessCmdPrintPreview), new CommandHandler(UpdateCmdPrint));

		// View
		ct.RegisterCommandHandlers("Explorer", "Standard", new CommandHandler(ProcessCmdExplorer), null);
		ct.RegisterCommandHandlers("DataWindow", "Standard", new CommandHandler(ProcessCmdDataWindow), null);
		ct.RegisterCommandHandlers("LobViewer", "Standard", new CommandHandler(ProcessCmdLOBViewer), null);

		ct.RegisterCommandHandlers("NewConnection", "Standard", new CommandHandler(ProcessCmdNewConnection), null);

		// Help
		ct.RegisterCommandHandlers("F1Help", "Standard", new CommandHandler(ProcessCmdF1Help), null);
	}

	/// <summary>
	/// Asks for help on the active window's F1 keyword: a tool window's control keyword, or the
	/// first F1 keyword of a document's help context and its sub contexts.
	/// </summary>
	private static void ProcessCmdF1Help(ICommand cmd, ref CommandStatus status, object arg)
	{
		// A tool window answers with its hosted control's HelpKeyword, but only if that control is
		// a ToolWindowControl; any other window is searched through its help context. With no
		// active window the keyword stays null.
		IWindow window = ServiceManager.Windows.ActiveWindow;
		string keyword = null;
		if (window is IToolWindow)
		{
			ToolWindowControl control = ((IToolWindow)window).HostedControl as ToolWindowControl;
			if (control != null)
				keyword = control.HelpKeyword;
		}
		else if (window != null)
			keyword = GetF1Keyword(window.HelpContext);
		MiscUtils.ShowHelpFromF1Keyword(keyword);
	}

	/// <summary>
	/// Depth-first search: the context's own keywords are checked before any sub context, and sub
	/// contexts in their listed order, so the first F1 keyword found wins. A null context, or a
	/// tree with no F1 keyword at all, gives null.
	/// </summary>
	private static string GetF1Keyword(IHelpContext context)
	{
		if (context == null)
			return null;
		foreach (HelpKeyword keyword in context.Keywords)
			if (keyword.Usage == HelpKeywordUsage.F1Keyword)
				return keyword.Keyword;
		// Recurses into each sub context and stops at the first non-null result.
		foreach (IHelpContext subContext in context.SubContexts)
		{
			string keyword = GetF1Keyword(subContext);
			if (keyword != null)
				return keyword;
		}
		return null;
	}

	private static void ProcessCmdExplorer(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.Explorer.Window.Activate();
	}

	private static void ProcessCmdDataWindow(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.DataView.Window.Activate();
	}

	private static void ProcessCmdLOBViewer(ICommand cmd, ref CommandStatus status, object arg)
	{
		IToolWindow wnd = ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId) as IToolWindow;
		wnd.Activate();
	}

	private static void ProcessCmdNewConnection(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.Connections.PromptAndAddConnection(Guid.Empty);
	}

	private static void ProcessCmdSave(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;

		if (doc != null)
			ServiceManager.Documents.SaveDocument(doc, SaveOptions.None, null);
	}

	/// <summary>
	/// Save is enabled for a modified document, or for a new one that is not an IDbObjectDocument;
	/// the menu text then appends the document's path, shortened to 40 characters.
	/// </summary>
	private static void UpdateSave(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		IProject prj = null;
		bool enabled = false;
		bool visible = true;
		string moniker = "";

		if (doc != null)
		{
			// && binds tighter than ||, so this reads Modified || (IsNew && not
			// IDbObjectDocument): a new, unmodified database object document leaves Save disabled,
			// while any modified document enables it.
			enabled = (doc != null) && (doc.Modified || doc.IsNew && !(doc is IDbObjectDocument));

			if (enabled)
			{
				// A new document has no saved location, so its Name is shown instead of its
				// Moniker.
				moniker = FileUtils.GetShortPath((doc.IsNew ? doc.Name : doc.Moniker), 40);

				// Falls back to the Name when the moniker shortens to an empty string.
				if (doc != null && String.IsNullOrEmpty(moniker))
					moniker = FileUtils.GetShortPath(doc.Name, 40);
			}
		}

		// When disabled, the moniker stays empty, so the text is just the save text followed by a
		// space.
		cmd.Text = string.Concat(SR.SaveFileCmdText, " ", moniker);
		cmd.Enabled = enabled;
		cmd.Visible = visible;
	}

	/// <summary>
	/// The focused text editor takes priority; otherwise the active document view's control or the
	/// active tool window's hosted control is used, but only if it implements IClipboardUser and
	/// contains focus. Checking IsServiceLoaded first keeps the text editor service from being
	/// reached when it is not loaded.
	/// </summary>
	private static void UpdateCmdClipboard(ICommand cmd, ref CommandStatus status, object arg)
	{
		bool bVisible = false;
		IClipboardUser cbu = null;
		ITextEditor te = null;

		if (ServiceManager.IsServiceLoaded(typeof(ITextEditorService)))
			te = ServiceManager.TextEditors.ActiveEditor;

		// The editor must itself have focus; a focused editor also satisfies the focus test below
		// through bVisible.
		if (te != null && ((Control)te).Focused)
		{
			cbu = te;
			bVisible = true;
		}
		else
		{
			IWindow window = ServiceManager.Windows.ActiveWindow;

			if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
				cbu = ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
			else if (window is IToolWindow)
				cbu = ((IToolWindow)window).HostedControl as IClipboardUser;
		}

		bool enabled = false;

		// An unfocused control yields NotSupported even when it could copy or paste; a focused one
		// is always made visible and enabled per its CanPaste, CanCopy or CanCut.
		if (cbu != null && (bVisible || (cbu as Control).ContainsFocus))
		{
			string name = cmd.Name;

			if (name == "Paste")
				enabled = cbu.CanPaste;
			else if (name == "Copy")
				enabled = cbu.CanCopy;
			else if (name == "Cut")
				enabled = cbu.CanCut;

			cmd.Visible = true;
			cmd.Enabled = enabled;
			status = CommandStatus.Supported;
			return;
		}

		// Reached when no clipboard user was found or it does not contain focus.
		status = CommandStatus.NotSupported;
	}

	/// <summary>
	/// Picks the target by the same rule as UpdateCmdClipboard but without the focus check on the
	/// fallback control, then calls the member matching cmd.Name.
	/// </summary>
	private static void ProcessCmdClipboard(ICommand cmd, ref CommandStatus status, object arg)
	{
		IClipboardUser cbu = null;
		ITextEditor te = ServiceManager.TextEditors.ActiveEditor;

		if (te != null && ((Control)te).Focused)
			cbu = te;
		else
		{
			IWindow window = ServiceManager.Windows.ActiveWindow;

			if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
				cbu = ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
			else if (window is IToolWindow)
				cbu = ((IToolWindow)window).HostedControl as IClipboardUser;
		}

		string name = cmd.Name;

		// Status starts as Supported and is reset to NotSupported only when no target implements
		// IClipboardUser.
		status = CommandStatus.Supported;
		if (cbu != null)
		{
			if (name == "Paste")
				cbu.Paste();
			else if (name == "Copy")
				cbu.Copy();
			else if (name == "Cut")
				cbu.Cut();
		}
		else
			status = CommandStatus.NotSupported;
	}

	/// <summary>
	/// Walks up the Parent chain from child; true if parent is reached, including when child is
	/// parent itself, false once the top of the chain is passed.
	/// </summary>
	static private bool IsChild(Control parent, Control child)
	{
		while (child != null)
		{
			if (child == parent)
				return true;

			child = child.Parent;
		}
		return false;
	}

	private static void ProcessCmdUndo(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		IUndoManager undo;

		// Undo acts only when the active document's window is the active window; otherwise the
		// command reports NotSupported.
		if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
		{
			undo = (IUndoManager)doc.UndoManager;

			// A document whose UndoManager is not an IUndoManager (the cast yields null) falls
			// back to its own Undo.
			if (undo == null)
				doc.Undo();
			else
				undo.UndoTo(null);
		}
		else
			status = CommandStatus.NotSupported;
	}

	private static void UpdateUndo(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;

		// Mirrors ProcessCmdUndo's test, so the command is enabled only in the situation where
		// executing it would act.
		if (doc == null || doc.Window != ServiceManager.Windows.ActiveWindow)
			status = CommandStatus.NotSupported;
		else
		{
			IUndoManager undo = doc.UndoManager as IUndoManager;

			if (undo == null)
				cmd.Enabled = doc.CanUndo;
			else
			{
				string desc = default;
				// A return of 0 from GetLastUndoDescription is taken as success, meaning there is
				// a unit to undo; the description itself is discarded.
				cmd.Enabled = undo.GetLastUndoDescription(out desc) == 0;
			}
		}
	}

	private static void ProcessCmdRedo(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;

		// Same active-window test and fallback as ProcessCmdUndo, using Redo and RedoTo.
		if (doc != null && doc.Window == ServiceManager.Windows.ActiveWindow)
		{
			IUndoManager undo = (IUndoManager)doc.UndoManager;

			if (undo == null)
				doc.Redo();
			else
			{
				undo.RedoTo(null);
			}
		}
		else
			status = CommandStatus.NotSupported;
	}

	private static void UpdateRedo(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;

		if (doc == null || doc.Window != ServiceManager.Windows.ActiveWindow)
			status = CommandStatus.NotSupported;
		else
		{
			IUndoManager undo = doc.UndoManager as IUndoManager;

			if (undo == null)
				cmd.Enabled = doc.CanRedo;
			else
			{
				string desc = default;
				// Enabled when GetLastRedoDescription returns 0; the description is not used.
				cmd.Enabled = undo.GetLastRedoDescription(out desc) == 0;
			}
		}
	}

	/// <summary>
	/// Rebuilds the popup's item list from the undo or redo stack each time the command is updated,
	/// so the list always mirrors the current stack.
	/// </summary>
	private static void UpdateUndoRedoList(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;

		if (doc == null || doc.Window != ServiceManager.Windows.ActiveWindow)
			status = CommandStatus.NotSupported;
		else
		{
			bool enabled = false;
			IUndoManager undo = doc.UndoManager as IUndoManager;

			if (undo != null)
			{
				IListCommand list = cmd as IListCommand;

				if (list != null)
				{
					int ret;
					IEnumUndoUnit enu = null;
					IUndoUnit[] undos;
					string desc = null;
					int f = 0;

					// Items are cleared first so descriptions from a previous update do not pile
					// up.
					list.Items.Clear();

					if (cmd.Name == "UndoListPopup")
						ret = undo.EnumUndoable(out enu);
					else
						ret = undo.EnumRedoable(out enu);

					if (ret == 0)
					{
						undos = new IUndoUnit[1];
						// Fetches one unit per call; the loop ends when Next returns nonzero or
						// delivers no unit (f == 0). Units whose GetDescription fails are skipped,
						// so the list can be shorter than the stack.
						while (enu.Next(1, undos, out f) == 0 && f > 0)
						{
							if (undos[0].GetDescription(out desc) == 0)
								list.Items.Add(desc);
						}
					}
					// An empty list, a non-list command or a document without an IUndoManager all
					// leave the popup both disabled and hidden.
					enabled = list.Items.Count > 0;
				}
			}
			cmd.Enabled = enabled;
			cmd.Visible = enabled;
		}
	}

	private static void ProcessCmdUndoListUpdate(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		IUndoManager man = doc.UndoManager as IUndoManager;
		IListCommand list;
		IEnumUndoUnit undo = null;
		int ret, f = 0;
		IUndoUnit[] undos;
		bool redo;

		if (man != null)
		{
			list = cmd as IListCommand;
			// The local named redo is true for "UndoListPopup", and that branch enumerates
			// undoable units and calls UndoTo; otherwise the redoable units are used with RedoTo.
			redo = cmd.Name == "UndoListPopup";

			if (redo)
				ret = man.EnumUndoable(out undo);
			else
				ret = man.EnumRedoable(out undo);
			if (ret == 0)
			{
				// Selecting item k asks for k + 1 units in one Next call; for example,
				// SelectedIndex 2 makes an array of 3, and the third unit becomes the target
				// passed to UndoTo or RedoTo.
				undos = new IUndoUnit[list.SelectedIndex + 1];
				if (undo.Next(undos.Length, undos, out f) == 0 && f > 0)
				{
					if (redo)
						man.UndoTo(undos[undos.Length - 1]);
					else
						man.RedoTo(undos[undos.Length - 1]);
				}
			}
		}
	}

	private static void UpdateCmdPrint(ICommand cmd, ref CommandStatus status, object arg)
	{
		bool enabled = false;
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		IToolWindow wnd = ServiceManager.Windows.ActiveWindow as IToolWindow;

		// Print is enabled for an active document whose view control is a text editor or a data
		// grid view, or for an active tool window hosting a DataViewControl or an OutputControl.
		enabled = doc != null && doc.Window != null && doc.Window == ServiceManager.Windows.ActiveWindow &&
				 doc.Window.ActiveView != null && (doc.Window.ActiveView.Control is ITextEditor || doc.Window.ActiveView.Control is DataViewControl);

		enabled |= (wnd != null && wnd.HostedControl is DataViewControl);
		enabled |= (wnd != null && wnd.HostedControl is OutputControl);

		cmd.Enabled = enabled;
	}

	private static void ProcessCmdPrintPreview(ICommand cmd, ref CommandStatus status, object arg)
	{
		IWindowService ws = ServiceManager.Windows;
		GridControl grid = null;

		IToolWindow wnd = ws.ActiveWindow != null ? ws.ActiveWindow as IToolWindow : null;

		// Any active tool window with a hosted control takes this branch, so the document check
		// below runs only when no such tool window is active.
		if (wnd != null && wnd.HostedControl != null)
		{
			if (wnd.HostedControl is DataViewControl)
			{
				var sqlGridView = (DataViewControl)wnd.HostedControl;
				grid = sqlGridView.GetGridControl();
			}
		}
		else if (ServiceManager.Documents.ActiveDocument != null && ServiceManager.Documents.ActiveDocument.Window.ActiveView != null)
		{
			// Only a DataViewControl yields a grid; any other document view leaves grid null.
			var gridView = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as DataViewControl;
			if (gridView != null)
				grid = gridView.GetGridControl();
		}

		// Nothing happens when no grid was found, so the only output is the grid's print preview.
		if (grid != null)
			grid.ShowPrintPreview();
	}

	private static void ProcessCmdNextPrevDocView(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocumentWindow wnd = ServiceManager.Windows.ActiveWindow as IDocumentWindow;

		if (wnd == null)
		{
			status = CommandStatus.NotSupported;
			return;
		}

		var views = wnd.Document.Views;
		var count = views.Count;
		// ind stays -1 if the active view is not among the document's views.
		var ind = -1;

		for (var i = 0; i < count; i++)
		{
			if (wnd.ActiveView == views[i])
			{
				ind = i;
				break;
			}
		}

		int diff = cmd.Name == "NextDocView" ? +1 : -1;

		// Takes at most count - 1 steps, wrapping at both ends, and stops at the first visible
		// view. For example, with 3 views and the last one active, Next steps to 3, wraps to 0 and
		// stops there if that view is visible.
		for (var i = 1; i < count; i++)
		{
			ind += diff;

			// Moving back from ind -1 gives -2, which becomes count - 2 after the wrap.
			if (ind >= count)
				ind = 0;
			else if (ind < 0)
				ind += count;

			if (views[ind].Visible)
				break;
		}

		// If no other visible view was found, the loop ends on whichever index the last step
		// reached.
		wnd.ActiveView = views[ind];
	}

	private static void ProcessCmdNewSqlEditor(ICommand cmd, ref CommandStatus status, object arg)
	{
		// Generates a fresh moniker for a "Text" document, creates the document, then opens a
		// window for it; the window is created only after the document exists.
		var document = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, "Text"), "Text", Guid.Empty, true, null, null);
		ServiceManager.Windows.CreateDocumentWindow(document);
	}

	private static void ProcessCmdNewQuery(ICommand cmd, ref CommandStatus status, object arg)
	{
		// Same sequence as a new SQL editor, with the "Design" kind.
		var document = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, "Design"), "Design", Guid.Empty, true, null, null);
		ServiceManager.Windows.CreateDocumentWindow(document);
	}

	private static void ProcessCmdDocOutline(ICommand cmd, ref CommandStatus status, object arg)
	{
		// FindToolWindow may return null, in which case nothing is shown.
		IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.OutlineWindowId);

		if (window != null)
			window.Activate();
	}

	private static void ProcessCmdOutput(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.Output.Window.Activate();
	}

	private static void ProcessCmdErrorList(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.ErrorList.Window.Activate();
	}

	private static void ProcessCmdProperties(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.PropertyBrowser.Window.Activate();
	}

	private static void ProcessCmdHelpOnline(ICommand cmd, ref CommandStatus status, object arg)
	{
	}

	private static void ProcessCmdNew(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.UIShell.ShowNewItemDialog(null, null, null);
	}

	private static void ProcessCmdOpenProject(ICommand cmd, ref CommandStatus status, object arg)
	{
	}

	private static void ProcessCmdOptions(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.Options.EditOptions();
	}

	private static void ProcessCmdSaveAll(ICommand cmd, ref CommandStatus status, object arg)
	{
		ServiceManager.UIShell.SaveProject(null, SaveOptions.None);
	}

	private static void UpdateSaveAll(ICommand cmd, ref CommandStatus status, object arg)
	{
		// && binds tighter than ||, so this is enabled if any document is open, or if the project
		// service is loaded and has a current project; short-circuiting reaches
		// ServiceManager.Projects only when that service is loaded.
		cmd.Enabled = ServiceManager.Documents.Count > 0 || ServiceManager.IsServiceLoaded(typeof(IProjectService)) &&
							(ServiceManager.Projects.CurrentProject != null);
	}

	private static void UpdateSaveAs(ICommand cmd, ref CommandStatus status, object arg)
	{
		IDocument doc = ServiceManager.Documents.ActiveDocument;
		// isProj requires the project service to be loaded, its window to be active and a current
		// project to exist.
		bool isProj = ServiceManager.IsServiceLoaded(typeof(IProjectService)) && ((ServiceManager.Windows.ActiveWindow == ServiceManager.Projects.Window)
						&& (ServiceManager.Projects.CurrentProject != null));

		// Enabled for an active document that implements IPersistFileFormat, otherwise only when
		// isProj holds.
		cmd.Enabled = (doc != null && doc is IPersistFileFormat) ? true : isProj;

		string txt = "";

		if (cmd.Enabled)
		{
			// The project name takes precedence over the document's path whenever isProj holds,
			// even if a document is also active.
			if (isProj)
				txt = ServiceManager.Projects.CurrentProject.Name;
			else
				txt = FileUtils.GetShortPath(doc.Moniker);
		}
		else
			txt = SR.SelectedItem;

		// The chosen text is shortened to 40 characters before being formatted into the Save As
		// label; the disabled text goes through the same step.
		txt = FileUtils.GetShortPath(txt, 40);

		cmd.Text = string.Format(SR.SaveAsCmdText, txt);
	}

	private static void ProcessCmdSaveAs(ICommand cmd, ref CommandStatus status, object arg)
	{
		IProjectService prj = null;
		IDocumentService docs;
		IDocument doc;

		docs = ServiceManager.Documents;
		doc = docs.ActiveDocument;

		if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
			prj = ServiceManager.Projects;

		// Saves the current project with SaveAsForced when the project service is loaded, a
		// current project exists, and either no document is active or the project window is
		// active; otherwise the active document, if any, is saved with SaveAsForced.
		if (prj != null && (doc == null || (ServiceManager.Windows.ActiveWindow == prj.Window)) && (prj.CurrentProject != null))
			ServiceManager.UIShell.SaveProject(ServiceManager.Projects.CurrentProject, SaveOptions.SaveAsForced);
		else if (doc != null)
			docs.SaveDocument(doc, SaveOptions.SaveAsForced, null);
	}
}
