/*
 * Registers the data view commands with the command service and places them on a "Data" panel and
 * a "Data" main menu. It then binds an execute and update handler pair to each command. Every
 * handler works on the DataViewControl shown in the active document window and looks it up again
 * on each access. BindCommandHandlers takes the page-length combo box from the controls that
 * RegisterDataViewCommands created, so registration has to run first. The combo box is kept in a
 * static field shared by all bound targets.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class DataViewCommands
{
	#region Fields

	/// <summary>
	/// Holds the first combo-box control found for the PageLength command during
	/// BindCommandHandlers. OnPageLengthExec reads the typed text from it and writes it back when
	/// the value is rejected. It stays null until binding has run.
	/// </summary>
	internal static ICommandBarComboBox PageLengthComboBox;

	#endregion

	#region Methods

	#region public

	#region void RegisterDataViewCommands()

	/// <summary>
	/// Creates the DataView commands, the "Data" UI context, the panel and main-menu bars, and
	/// their controls, then registers the data window commands. Commands are added before any bar
	/// control refers to them by name and group.
	/// </summary>
	public static void RegisterDataViewCommands()
	{
		// The IDE type picks where the data menu goes. When it is "BDS", the menu gets no parent
		// menu and position 70. Any other IDE type gives parent "CRMainMenu" and position 560.
		bool isBds = ServiceManager.Shell.IdeType == "BDS";
		string parentMenu = isBds ? null : "CRMainMenu";
		int menuPosition = isBds ? 70 : 560;

		ICommandService service = ServiceManager.Commands;
		ICommandBarService barService = ServiceManager.CommandBars;

		// All commands share the "DataView" group. The control and handler calls later in this
		// file look commands up by that same name and group pair, so a rename must be applied in
		// all three places.
		service.AddCommand("RefreshData", "DataView", "DataView", SR.RefreshDataCmdText, SR.RefreshDataCmdToolTip, 207, CommandFlags.Default);
		service.AddCommand("StopRefreshData", "DataView", "DataView", SR.StopRefreshDataCmdText, SR.StopRefreshDataCmdToolTip, 208, CommandFlags.Default);
		service.AddCommand("ClearResults", "DataView", "DataView", SR.ClearCmdText, SR.ClearCmdToolTip, 1000, CommandFlags.Default);
		service.AddCommand("CachedUpdatesMode", "DataView", "DataView", SR.CachedUpdatesModeCmdText, SR.CachedUpdatesModeCmdToolTip, 1003, CommandFlags.Default);
		service.AddCommand("ApplyChanges", "DataView", "DataView", SR.ApplyChangesCmdText, SR.ApplyChangesCmdToolTip, 1001, CommandFlags.Default);
		service.AddCommand("CancelChanges", "DataView", "DataView", SR.CancelChangesCmdText, SR.CancelChangesCmdToolTip, 1002, CommandFlags.Default);
		service.AddCommand("PaginalMode", "DataView", "DataView", SR.PaginalModeCmdText, SR.PaginalModeCmdToolTip, 1005, CommandFlags.Default);
		service.AddCommand("FirstPage", "DataView", "DataView", SR.FirstPageCmdText, SR.FirstPageCmdToolTip, 1006, CommandFlags.Default);
		service.AddCommand("PreviousPage", "DataView", "DataView", SR.PrevPageCmdText, SR.PrevPageCmdToolTip, 1009, CommandFlags.Default);
		// PageLength is registered like the others, but -1 is passed where most commands pass a
		// positive number. Its visible form is a combo box, added further down.
		service.AddCommand("PageLength", "DataView", "DataView", SR.PageLength, SR.PageLengthCmdToolTip, -1, CommandFlags.Default);
		service.AddCommand("NextPage", "DataView", "DataView", SR.NextPageCmdText, SR.NextPageCmdToolTip, 1008, CommandFlags.Default);
		service.AddCommand("LastPage", "DataView", "DataView", SR.LastPageCmdText, SR.LastPageCmdToolTip, 1007, CommandFlags.Default);
		service.AddCommand("GridViewMode", "DataView", "DataView", SR.SwitchToGridViewCmdText, SR.SwitchToGridViewCmdToolTip, 1016, CommandFlags.Default);
		service.AddCommand("CardViewMode", "DataView", "DataView", SR.SwitchToCardViewCmdText, SR.SwitchToCardViewCmdToolTip, 1017, CommandFlags.Default);
		service.AddCommand("GridAutoSearchMode", "DataView", "DataView", SR.AutoSearchModeCmdText, SR.AutoSearchModeCmdToolTip, 1018, CommandFlags.Default);
		// ExportData is the only command here that also gets CommandFlags.Dialog, and its text
		// comes from StringsRes rather than the resource class used by the others.
		service.AddCommand("ExportData", "DataView", "DataView", StringsRes.ExportDataCmdText, StringsRes.ExportDataCmdToolTip, 1004, CommandFlags.Default | CommandFlags.Dialog);
		// NewRow, DeleteRow, EmptyCell and BestFit get no bar controls in this method. Of these,
		// BestFit has empty text and tooltip, and BindCommandHandlers binds no handler to it.
		service.AddCommand("NewRow", "DataView", "DataView", SR.NewRowCmdText, SR.NewRowCmdToolTip, -1, CommandFlags.Default);
		service.AddCommand("DeleteRow", "DataView", "DataView", SR.DelRowCmdText, SR.DelRowCmdToolTip, -1, CommandFlags.Default);
		service.AddCommand("EmptyCell", "DataView", "DataView", SR.EmptyCellCmdText, SR.EmptyCellCmdToolTip, -1, CommandFlags.Default);
		service.AddCommand("BestFit", "DataView", "DataView", string.Empty, string.Empty, -1, CommandFlags.Default);

		// Both the panel and the main menu are tied to the "Data" UI context through auto
		// visibility. The context is registered first under the identifier from ConfigRes.
		barService.RegisterUIContext("Data", ConfigRes.UIContextIdData);
		barService.SetCommandBarAutoVisibility("Data", "Data");
		barService.SetCommandBarAutoVisibility("DataMenu", "Data");

		// The panel bar has a fixed position of 170 and no parent. The main-menu bar uses the
		// parent and position chosen above.
		barService.AddCommandBar(CommandBarType.Panel, "Data", GlossaryRes.Data, null, 170, false, null, null, Guid.Empty);
		barService.AddCommandBar(CommandBarType.MainMenu, "DataMenu", SR.DataMenu, parentMenu, menuPosition, false, null, null, Guid.Empty);

		// Panel controls reuse the same numbers as the menu entries below for the same command,
		// grouped in bands: 500s for refresh, 1000s for cached updates, 1500s for paging, 2000s
		// for view mode, 2500s for search and export.
		barService.AddBarControl(CommandBarControlType.Button, "RefreshData", "DataView", "Data", 510, null);
		barService.AddBarControl(CommandBarControlType.Button, "StopRefreshData", "DataView", "Data", 520, null);
		barService.AddBarControl(CommandBarControlType.Button, "ClearResults", "DataView", "Data", 530, null);
		barService.AddBarControl(CommandBarControlType.Button, "CachedUpdatesMode", "DataView", "Data", 1010, null);
		barService.AddBarControl(CommandBarControlType.Button, "ApplyChanges", "DataView", "Data", 1020, null);
		barService.AddBarControl(CommandBarControlType.Button, "CancelChanges", "DataView", "Data", 1030, null);
		barService.AddBarControl(CommandBarControlType.Button, "PaginalMode", "DataView", "Data", 1510, null);
		barService.AddBarControl(CommandBarControlType.Button, "FirstPage", "DataView", "Data", 1520, null);
		barService.AddBarControl(CommandBarControlType.Button, "PreviousPage", "DataView", "Data", 1530, null);
		// PageLength is the only non-button control. Its drop-down combo box is what
		// BindCommandHandlers later finds through the command's Controls and stores in
		// PageLengthComboBox.
		barService.AddBarComboBox(CommandBarControlType.DropDownComboBox, "PageLength", "DataView", "Data", 1540, 50, false);
		barService.AddBarControl(CommandBarControlType.Button, "NextPage", "DataView", "Data", 1550, null);
		barService.AddBarControl(CommandBarControlType.Button, "LastPage", "DataView", "Data", 1560, null);
		barService.AddBarControl(CommandBarControlType.Button, "GridViewMode", "DataView", "Data", 2010, null);
		barService.AddBarControl(CommandBarControlType.Button, "CardViewMode", "DataView", "Data", 2020, null);
		barService.AddBarControl(CommandBarControlType.Button, "GridAutoSearchMode", "DataView", "Data", 2510, null);
		barService.AddBarControl(CommandBarControlType.Button, "ExportData", "DataView", "Data", 2520, null);

		// The menu repeats the panel layout except for the paging controls. FirstPage,
		// PreviousPage, PageLength, NextPage and LastPage appear only on the panel.
		barService.AddBarControl(CommandBarControlType.Button, "RefreshData", "DataView", "DataMenu", 510, null);
		barService.AddBarControl(CommandBarControlType.Button, "StopRefreshData", "DataView", "DataMenu", 520, null);
		barService.AddBarControl(CommandBarControlType.Button, "ClearResults", "DataView", "DataMenu", 530, null);
		barService.AddBarControl(CommandBarControlType.Button, "CachedUpdatesMode", "DataView", "DataMenu", 1010, null);
		barService.AddBarControl(CommandBarControlType.Button, "ApplyChanges", "DataView", "DataMenu", 1020, null);
		barService.AddBarControl(CommandBarControlType.Button, "CancelChanges", "DataView", "DataMenu", 1030, null);
		barService.AddBarControl(CommandBarControlType.Button, "PaginalMode", "DataView", "DataMenu", 1510, null);
		barService.AddBarControl(CommandBarControlType.Button, "GridViewMode", "DataView", "DataMenu", 2010, null);
		barService.AddBarControl(CommandBarControlType.Button, "CardViewMode", "DataView", "DataMenu", 2020, null);
		barService.AddBarControl(CommandBarControlType.Button, "GridAutoSearchMode", "DataView", "DataMenu", 2510, null);
		barService.AddBarControl(CommandBarControlType.Button, "ExportData", "DataView", "DataMenu", 2520, null);

		// Data window commands are registered last, after all DataView commands and bars exist.
		DataWindowCommands.RegisterCommands();
	}

	/// <summary>
	/// <para>Registers handlers for particular commands.</para>
	/// </summary>
	/// <param name="commandTarget">Command target to register handlers to.</param>
	public static void BindCommandHandlers(ICommandTarget commandTarget)
	{
		// Each registration passes the execute handler first and the update handler second. Update
		// handlers set Enabled and, for toggle commands, Checked from the current DataViewControl.
		commandTarget.RegisterCommandHandlers("GridAutoSearchMode", "DataView", new CommandHandler(OnGridAutoSearchModeExec), new CommandHandler(OnGridAutoSearchModeUpdate));
		commandTarget.RegisterCommandHandlers("RefreshData", "DataView", new CommandHandler(OnRefreshDataExec), new CommandHandler(OnRefreshDataUpdate));
		commandTarget.RegisterCommandHandlers("StopRefreshData", "DataView", new CommandHandler(OnStopRefreshDataExec), new CommandHandler(OnStopRefreshDataUpdate));
		commandTarget.RegisterCommandHandlers("ClearResults", "DataView", new CommandHandler(OnClearResultsExec), new CommandHandler(OnClearResultsUpdate));
		commandTarget.RegisterCommandHandlers("PaginalMode", "DataView", new CommandHandler(OnPaginalModeExec), new CommandHandler(OnPaginalModeUpdate));
		commandTarget.RegisterCommandHandlers("CachedUpdatesMode", "DataView", new CommandHandler(OnCachedUpdatesModeExec), new CommandHandler(OnCachedUpdatesModeUpdate));
		commandTarget.RegisterCommandHandlers("ApplyChanges", "DataView", new CommandHandler(OnApplyChangesExec), new CommandHandler(OnApplyChangesUpdate));
		commandTarget.RegisterCommandHandlers("FirstPage", "DataView", new CommandHandler(OnFirstPageExec), new CommandHandler(OnFirstPageUpdate));
		commandTarget.RegisterCommandHandlers("PreviousPage", "DataView", new CommandHandler(OnPreviousPageExec), new CommandHandler(OnPreviousPageUpdate));
		commandTarget.RegisterCommandHandlers("NextPage", "DataView", new CommandHandler(OnNextPageExec), new CommandHandler(OnNextPageUpdate));
		commandTarget.RegisterCommandHandlers("LastPage", "DataView", new CommandHandler(OnLastPageExec), new CommandHandler(OnLastPageUpdate));
		commandTarget.RegisterCommandHandlers("CancelChanges", "DataView", new CommandHandler(OnCancelChangesExec), new CommandHandler(OnCancelChangesUpdate));
		commandTarget.RegisterCommandHandlers("GridViewMode", "DataView", new CommandHandler(OnGridViewModeExec), new CommandHandler(OnGridViewModeUpdate));
		commandTarget.RegisterCommandHandlers("CardViewMode", "DataView", new CommandHandler(OnCardViewModeExec), new CommandHandler(OnCardViewModeUpdate));
		commandTarget.RegisterCommandHandlers("ExportData", "DataView", new CommandHandler(OnExportDataExec), new CommandHandler(OnExportDataUpdate));
		commandTarget.RegisterCommandHandlers("NewRow", "DataView", new CommandHandler(OnNewRowExec), new CommandHandler(OnNewRowUpdate));
		commandTarget.RegisterCommandHandlers("DeleteRow", "DataView", new CommandHandler(OnDeleteRowExec), new CommandHandler(OnDeleteRowUpdate));
		commandTarget.RegisterCommandHandlers("EmptyCell", "DataView", new CommandHandler(OnEmptyCellExec), new CommandHandler(OnEmptyCellUpdate));
		commandTarget.RegisterCommandHandlers("PageLength", "DataView", new CommandHandler(OnPageLengthExec), new CommandHandler(OnPageLengthUpdate));

		// The search stops at the first combo box among the PageLength controls and ignores other
		// control types. The three preset lengths are appended on every call, so they appear once
		// only if binding runs once.
		foreach (ICommandBarControl control in ServiceManager.Commands.FindCommand("PageLength", "DataView").Controls)
		{
			if (control is ICommandBarComboBox)
			{
				PageLengthComboBox = control as ICommandBarComboBox;
				PageLengthComboBox.AddItem("10");
				PageLengthComboBox.AddItem("100");
				PageLengthComboBox.AddItem("1000");
				break;
			}
		}
	}

	#endregion

	#endregion

	#region private static

	/// <summary>
	/// Walks from the active document to its window, the window's active view, and that view's
	/// control. It returns null if any link is missing or if the control is not a DataViewControl.
	/// Because the walk repeats on every read, one handler may resolve it several times.
	/// </summary>
	private static DataViewControl DataViewControl_Current
	{
		get
		{
			IDocument document = ServiceManager.Documents.ActiveDocument;
			if (document != null && document.Window != null && document.Window.ActiveView != null)
			{
				return document.Window.ActiveView.Control as DataViewControl;
			}

			return null;
		}
	}
	/// <summary>
	/// Returns early when no data view is active. Otherwise it passes the raw combo text to
	/// ApplyPageLength. If that returns false, the box is reset to the control's current PageLength
	/// before the error is shown. For example, with the current length at 100, a rejected entry
	/// leaves "100" in the box.
	/// </summary>
	private static void OnPageLengthExec(ICommand command, ref CommandStatus status, object parameter)
	{
		if (DataViewControl_Current == null)
		{
			return;
		}

		if (DataViewControl_Current.ApplyPageLength(PageLengthComboBox.Text) == false)
		{
			PageLengthComboBox.Text = DataViewControl_Current.PageLength.ToString();
			ServiceManager.Messages.ShowError(DataViewControl_Current, SR.DataViewControl_InvalidPageLength);
		}
	}
	/// <summary>
	/// The page length can be edited only in paginal mode and never while a refresh is in progress.
	/// </summary>
	private static void OnPageLengthUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.PaginalMode && !DataViewControl_Current.IsRefreshing;
	}
	/// <summary>
	/// Refresh is enabled only when a control is present and reports that it can refresh.
	/// </summary>
	private static void OnRefreshDataUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanRefresh();
	}
	private static void OnRefreshDataExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.RefreshSynchronously();
	}
	/// <summary>
	/// Stopping a refresh is enabled only while the control reports it is busy.
	/// </summary>
	private static void OnStopRefreshDataUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.IsBusy();
	}
	private static void OnStopRefreshDataExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.CancelRefresh();
	}
	/// <summary>
	/// Clearing is enabled only when the control has rows.
	/// </summary>
	private static void OnClearResultsUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.HasRows();
	}
	private static void OnClearResultsExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.ClearData();
	}
	/// <summary>
	/// Enabled is set first, and Checked tests Enabled before reading PaginalMode. Short-circuiting
	/// means the property is never read when no control is present.
	/// </summary>
	private static void OnPaginalModeUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = DataViewControl_Current != null;
		command.Checked = command.Enabled && DataViewControl_Current.PaginalMode;
	}
	/// <summary>
	/// Flips paginal mode on the current control.
	/// </summary>
	private static void OnPaginalModeExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.PaginalMode = !DataViewControl_Current.PaginalMode;
	}
	/// <summary>
	/// Ends the current edit first and then commits, in that order.
	/// </summary>
	private static void OnApplyChangesExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.EndEdit();
		DataViewControl_Current.CommitChanges();
	}
	/// <summary>
	/// Apply and cancel share the same condition and are enabled together only while the control
	/// has pending edits.
	/// </summary>
	private static void OnApplyChangesUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.HasPendingEdits();
	}
	private static void OnCancelChangesUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.HasPendingEdits();
	}
	private static void OnCancelChangesExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.DiscardChanges();
	}
	/// <summary>
	/// Toggles cached updates on the current control.
	/// </summary>
	private static void OnCachedUpdatesModeExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.ToggleCachedUpdates();
	}
	/// <summary>
	/// Cached-updates mode is disabled during a refresh. Checked is derived from Enabled, so the
	/// toggle shows unchecked whenever it is disabled, whatever the underlying mode.
	/// </summary>
	private static void OnCachedUpdatesModeUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && !DataViewControl_Current.IsRefreshing;
		command.Checked = command.Enabled && DataViewControl_Current.IsCachedUpdatesMode();
	}
	/// <summary>
	/// Moves the current control to its first page.
	/// </summary>
	private static void OnFirstPageExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.GoToFirstPage();
	}
	/// <summary>
	/// Each paging update asks the control whether that move is currently possible.
	/// </summary>
	private static void OnFirstPageUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanGoToFirstPage();
	}
	private static void OnPreviousPageExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.GoToPreviousPage();
	}
	private static void OnPreviousPageUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanGoToPreviousPage();
	}
	/// <summary>
	/// This handler tests for a current control before moving to the next page.
	/// </summary>
	private static void OnNextPageExec(ICommand command, ref CommandStatus status, object parameter)
	{
		if (DataViewControl_Current != null)
		{
			DataViewControl_Current.GoToNextPage();
		}
	}
	private static void OnNextPageUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanGoToNextPage();
	}
	/// <summary>
	/// Calls RefreshPagingState on the current control.
	/// </summary>
	private static void OnLastPageExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.RefreshPagingState();
	}
	/// <summary>
	/// Enabled only when the control reports it can go to the last page.
	/// </summary>
	private static void OnLastPageUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanGoToLastPage();
	}
	/// <summary>
	/// Grid and card view are derived from the single IsCardViewMode flag, so at most one of the
	/// two commands is checked at a time.
	/// </summary>
	private static void OnGridViewModeUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = DataViewControl_Current != null;
		command.Checked = command.Enabled && !DataViewControl_Current.IsCardViewMode();
	}
	/// <summary>
	/// Acts only when the command was not checked at the last update. For example, in card view
	/// GridViewMode is unchecked, so executing it calls SetCardViewMode(false). Executing it again
	/// while already in grid view does nothing.
	/// </summary>
	private static void OnGridViewModeExec(ICommand command, ref CommandStatus status, object parameter)
	{
		if (command.Checked == false)
		{
			DataViewControl_Current.SetCardViewMode(false);
		}
	}
	/// <summary>
	/// CardViewMode is checked exactly when the control is in card view.
	/// </summary>
	private static void OnCardViewModeUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = DataViewControl_Current != null;
		command.Checked = command.Enabled && DataViewControl_Current.IsCardViewMode();
	}
	/// <summary>
	/// Switches to card view only when CardViewMode is not already checked. Executing it while in
	/// card view leaves the mode unchanged.
	/// </summary>
	private static void OnCardViewModeExec(ICommand command, ref CommandStatus status, object parameter)
	{
		if (command.Checked == false)
		{
			DataViewControl_Current.SetCardViewMode(true);
		}
	}
	/// <summary>
	/// Export is enabled only when the control reports displayed rows.
	/// </summary>
	private static void OnExportDataUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.HasDisplayedRows();
	}
	/// <summary>
	/// Export is registered with the Dialog flag.
	/// </summary>
	private static void OnExportDataExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.ExportData();
	}
	/// <summary>
	/// Auto search is disabled in card view. Checked is refreshed only when a control exists, so
	/// with no active data view it keeps its last value.
	/// </summary>
	private static void OnGridAutoSearchModeUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && !DataViewControl_Current.IsCardViewMode();
		if (DataViewControl_Current != null)
		{
			command.Checked = DataViewControl_Current.IsAutoSearchEnabled();
		}
	}
	/// <summary>
	/// Sets auto search to the opposite of its current state.
	/// </summary>
	private static void OnGridAutoSearchModeExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.SetAutoSearchMode(!DataViewControl_Current.IsAutoSearchEnabled());
	}
	/// <summary>
	/// Emptying a cell requires a focused row.
	/// </summary>
	private static void OnEmptyCellUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.HasFocusedRow();
	}
	/// <summary>
	/// Clears the value of the current cell through the control.
	/// </summary>
	private static void OnEmptyCellExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.ClearCellValue();
	}
	/// <summary>
	/// Delete is enabled only when the control reports a row can be deleted.
	/// </summary>
	private static void OnDeleteRowUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanDeleteRow();
	}
	/// <summary>
	/// Deleting goes through the same path as the DevExpress navigator's Remove button instead of a
	/// separate delete method.
	/// </summary>
	private static void OnDeleteRowExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.HandleNavigatorButton(NavigatorButtonType.Remove);
	}
	/// <summary>
	/// NewRow is enabled only when the control reports that a row can be added.
	/// </summary>
	private static void OnNewRowUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = (DataViewControl_Current != null) && DataViewControl_Current.CanAddRow();
	}
	/// <summary>
	/// Adding a row reuses the navigator's Append button handling.
	/// </summary>
	private static void OnNewRowExec(ICommand command, ref CommandStatus status, object parameter)
	{
		DataViewControl_Current.HandleNavigatorButton(NavigatorButtonType.Append);
	}

	#endregion

	#endregion
}
