/*
 * Declares the data window's commands with the shared command service and wires each one to a pair
 * of static handlers that act on one data view. RegisterCommands adds the command definitions by
 * name and category. BindTarget then casts the supplied target to DataViewControl, stores it in a
 * static field, and registers an execute handler and an update handler for every command
 * RegisterCommands added. Update handlers set Enabled and Checked from the view's state, and
 * execute handlers forward the action to the view. All handlers act on whichever target was bound
 * last, and none may run before BindTarget.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

using Devart.SytaTor;

internal sealed class DataWindowCommands
{
    /// <summary>
    /// Set only by BindTarget and read by every handler. It stays null until the first bind, so a
    /// handler invoked earlier throws NullReferenceException, and a later bind switches all
    /// handlers to the new view at once.
    /// </summary>
    private static DataViewControl dataView;

    // commands
    internal static void RegisterCommands()
    {
        // Each AddCommand call gives a name and category that BindTarget must repeat exactly,
        // because handlers are attached by that pair. The numeric argument differs per command and
        // is -1 for the four miscellaneous commands.
        Devart.SytaTor.ICommandService commands = Devart.SytaTor.ServiceManager.Commands;

        // data commands
        commands.AddCommand("RefreshData", "Standard", "DataWindow", Devart.SytaTor.SR.RefreshDataCmdText,
            Devart.SytaTor.SR.RefreshDataCmdToolTip, 207, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("StopRefreshData", "Standard", "DataWindow", Devart.SytaTor.SR.StopRefreshDataCmdText,
            Devart.SytaTor.SR.StopRefreshDataCmdToolTip, 208, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("ClearResults", "Standard", "DataWindow", Devart.SytaTor.SR.ClearCmdText,
            Devart.SytaTor.SR.ClearCmdToolTip, 1000, CommandFlags.Dockable | CommandFlags.Listed);

        commands.AddCommand("CachedUpdatesMode", "Standard", "DataWindow", Devart.SytaTor.SR.CachedUpdatesModeCmdText,
            Devart.SytaTor.SR.CachedUpdatesModeCmdToolTip, 1003, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("ApplyChanges", "Standard", "DataWindow", Devart.SytaTor.SR.ApplyChangesCmdText,
            Devart.SytaTor.SR.ApplyChangesCmdToolTip, 1001, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("CancelChanges", "Standard", "DataWindow", Devart.SytaTor.SR.CancelChangesCmdText,
            Devart.SytaTor.SR.CancelChangesCmdToolTip, 1002, CommandFlags.Dockable | CommandFlags.Listed);

        commands.AddCommand("PaginalMode", "Standard", "DataWindow", Devart.SytaTor.SR.PaginalModeCmdText,
            Devart.SytaTor.SR.PaginalModeCmdToolTip, 1005, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("FirstPage", "Standard", "DataWindow", Devart.SytaTor.SR.FirstPageCmdText,
            Devart.SytaTor.SR.FirstPageCmdToolTip, 1006, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("PreviousPage", "Standard", "DataWindow", Devart.SytaTor.SR.PrevPageCmdText,
            Devart.SytaTor.SR.PrevPageCmdToolTip, 1009, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("NextPage", "Standard", "DataWindow", Devart.SytaTor.SR.NextPageCmdText,
            Devart.SytaTor.SR.NextPageCmdToolTip, 1008, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("LastPage", "Standard", "DataWindow", Devart.SytaTor.SR.LastPageCmdText,
            Devart.SytaTor.SR.LastPageCmdToolTip, 1007, CommandFlags.Dockable | CommandFlags.Listed);

        commands.AddCommand("GridViewMode", "Standard", "DataWindow", Devart.SytaTor.SR.SwitchToGridViewCmdText,
            Devart.SytaTor.SR.SwitchToGridViewCmdToolTip, 1016, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("CardViewMode", "Standard", "DataWindow", Devart.SytaTor.SR.SwitchToCardViewCmdText,
            Devart.SytaTor.SR.SwitchToCardViewCmdToolTip, 1017, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("GridAutoSearchMode", "Standard", "DataWindow", Devart.SytaTor.SR.AutoSearchModeCmdText,
            Devart.SytaTor.SR.AutoSearchModeCmdToolTip, 1018, CommandFlags.Dockable | CommandFlags.Listed);

        // The text and tooltip for this command come from StringsRes, while the other commands use
        // SR.
        commands.AddCommand("ExportData", "Standard", "DataWindow", Devart.SytaTor.StringsRes.ExportDataCmdText,
            Devart.SytaTor.StringsRes.ExportDataCmdToolTip, 1004, CommandFlags.Dockable | CommandFlags.Listed);

        // miscellaneous
        commands.AddCommand("NewRow", "Standard", "DataWindow", Devart.SytaTor.SR.NewRowCmdText,
            Devart.SytaTor.SR.NewRowCmdToolTip, -1, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("DeleteRow", "Standard", "DataWindow", Devart.SytaTor.SR.DelRowCmdText,
            Devart.SytaTor.SR.DelRowCmdToolTip, -1, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("EmptyCell", "Standard", "DataWindow", Devart.SytaTor.SR.EmptyCellCmdText,
            Devart.SytaTor.SR.EmptyCellCmdToolTip, -1, CommandFlags.Dockable | CommandFlags.Listed);
        commands.AddCommand("ObserverMode", "Standard", "DataWindow", Devart.SytaTor.SR.ObserverCmdText,
            Devart.SytaTor.SR.ObserverCmdToolTip, -1, CommandFlags.Dockable | CommandFlags.Listed);
    }

    /// <summary>
    /// The cast throws InvalidCastException for any target that is not a DataViewControl, before
    /// any handler is registered or the field changes.
    /// </summary>
    public static void BindTarget(ICommandTarget target)
    {
        DataWindowCommands.dataView = (DataViewControl)target;

        // standard command handlers
        target.RegisterCommandHandlers("GridAutoSearchMode", "Standard", GridAutoSearchMode, UpdateGridAutoSearchMode);
        // data command handlers
        target.RegisterCommandHandlers("RefreshData", "Standard", RefreshData, UpdateRefreshData);
        target.RegisterCommandHandlers("StopRefreshData", "Standard", StopRefreshData, UpdateStopRefreshData);
        target.RegisterCommandHandlers("ClearResults", "Standard", ClearResults, UpdateClearResults);

        target.RegisterCommandHandlers("PaginalMode", "Standard", PaginalMode, UpdatePaginalMode);
        target.RegisterCommandHandlers("CachedUpdatesMode", "Standard", CachedUpdatesMode, UpdateCachedUpdatesMode);
        target.RegisterCommandHandlers("ApplyChanges", "Standard", ApplyChanges, UpdateApplyChanges);

        target.RegisterCommandHandlers("FirstPage", "Standard", FirstPage, UpdateFirstPage);
        target.RegisterCommandHandlers("PreviousPage", "Standard", PreviousPage, UpdatePreviousPage);
        target.RegisterCommandHandlers("NextPage", "Standard", NextPage, UpdateNextPage);
        target.RegisterCommandHandlers("LastPage", "Standard", LastPage, UpdateLastPage);

        target.RegisterCommandHandlers("CancelChanges", "Standard", CancelChanges, UpdateCancelChanges);

        target.RegisterCommandHandlers("GridViewMode", "Standard", GridViewMode, UpdateGridViewMode);
        target.RegisterCommandHandlers("CardViewMode", "Standard", CardViewMode, UpdateCardViewMode);

        target.RegisterCommandHandlers("ExportData", "Standard", ExportData, UpdateExportData);

        target.RegisterCommandHandlers("ObserverMode", "Standard", ObserverMode, UpdateObserverMode);

        // miscellaneous
        target.RegisterCommandHandlers("NewRow", "Standard", NewRow, UpdateNewRow);
        target.RegisterCommandHandlers("DeleteRow", "Standard", DeleteRow, UpdateDeleteRow);
        target.RegisterCommandHandlers("EmptyCell", "Standard", EmptyCell, UpdateEmptyCell);
    }

    // command handlers
    #region command handlers

    private static void UpdateRefreshData(ICommand command, ref CommandStatus status, object obj)
    {
        // Update handlers refresh the command's state rather than run it; here only Enabled is
        // set, from whether the view can refresh.
        command.Enabled = dataView.CanRefresh();
    }

    private static void RefreshData(ICommand command, ref CommandStatus status, object obj)
    {
        // Runs the refresh through RefreshSynchronously; the stop command is enabled only while
        // the view reports IsBusy.
        dataView.RefreshSynchronously();
    }

    private static void UpdateStopRefreshData(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.IsBusy();
    }

    private static void StopRefreshData(ICommand command, ref CommandStatus status, object obj)
    {
        // Cancels a running refresh; per the update handler above, it is reachable only while
        // IsBusy is true.
        dataView.CancelRefresh();
    }

    private static void UpdateClearResults(ICommand command, ref CommandStatus status, object obj)
    {
        // Clear is offered only when the view has rows, so an empty result leaves the command
        // disabled.
        command.Enabled = dataView.HasRows();
    }

    private static void ClearResults(ICommand command, ref CommandStatus status, object obj)
    {
        dataView.ClearData();
    }

    private static void UpdatePaginalMode(ICommand command, ref CommandStatus status, object obj)
    {
        // Paginal mode can always be toggled. Enabled was just set to true, so the && reduces to
        // the view's PaginalMode flag.
        command.Enabled = true;
        command.Checked = command.Enabled && dataView.PaginalMode;
    }

    private static void PaginalMode(ICommand command, ref CommandStatus status, object obj)
    {
        // Toggles by negating the current flag; the update handler then shows the new state
        // through Checked.
        dataView.PaginalMode = !dataView.PaginalMode;
    }

    private static void ApplyChanges(ICommand command, ref CommandStatus status, object obj)
    {
        // EndEdit runs first so whatever it completes is already in place when CommitChanges runs.
        dataView.EndEdit();
        dataView.CommitChanges();
    }

    private static void UpdateApplyChanges(ICommand command, ref CommandStatus status, object obj)
    {
        // Apply and cancel share the same HasPendingEdits condition, so both are enabled or
        // disabled together.
        command.Enabled = dataView.HasPendingEdits();
    }

    private static void CancelChanges(ICommand command, ref CommandStatus status, object obj)
    {
        // Discards pending changes without calling EndEdit first, unlike ApplyChanges.
        dataView.DiscardChanges();
    }

    private static void UpdateCancelChanges(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.HasPendingEdits();
    }

    private static void CachedUpdatesMode(ICommand command, ref CommandStatus status, object obj)
    {
        // The view flips its own cached-updates state; UpdateCachedUpdatesMode reports the result
        // through Checked.
        dataView.ToggleCachedUpdates();
    }

    private static void UpdateCachedUpdatesMode(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = true;
        // Always enabled; Checked is read straight from the view on each state update.
        command.Checked = dataView.IsCachedUpdatesMode();
    }

    private static void FirstPage(ICommand command, ref CommandStatus status, object obj)
    {
        // Each page command calls one view method and is enabled from a matching CanGoTo query on
        // the view.
        dataView.GoToFirstPage();
    }

    private static void UpdateFirstPage(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.CanGoToFirstPage();
    }

    private static void PreviousPage(ICommand command, ref CommandStatus status, object obj)
    {
        dataView.GoToPreviousPage();
    }

    private static void UpdatePreviousPage(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.CanGoToPreviousPage();
    }

    private static void NextPage(ICommand command, ref CommandStatus status, object obj)
    {
        dataView.GoToNextPage();
    }

    private static void UpdateNextPage(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.CanGoToNextPage();
    }

    private static void LastPage(ICommand command, ref CommandStatus status, object obj)
    {
        dataView.RefreshPagingState();
    }

    private static void UpdateLastPage(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.CanGoToLastPage();
    }

    private static void ExportData(ICommand command, ref CommandStatus status, object obj)
    {
        // Export is enabled by HasDisplayedRows rather than the HasRows check that ClearResults
        // uses, so the two commands can differ in enablement.
        dataView.ExportData();
    }

    private static void UpdateExportData(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.HasDisplayedRows();
    }

    private static void ObserverMode(ICommand command, ref CommandStatus status, object obj)
    {
        // The command object itself is passed to the view, which none of the other handlers do.
        dataView.ToggleObserverMode(command);
    }

    private static void UpdateObserverMode(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = true;
        // Checked comes from the stored DataEditor option ObserverMode, not from the view. The
        // value is unboxed as bool, so the option must hold a bool.
        command.Checked = (bool)ServiceManager.Options.GetValue("DataEditor", "ObserverMode");
    }

    private static void GridViewMode(ICommand command, ref CommandStatus status, object obj)
    {
        // Acts only when this command is not already checked, so choosing grid view while it is
        // shown does nothing. CardViewMode mirrors this with true.
        if (!command.Checked)
            dataView.SetCardViewMode(false);
    }

    private static void UpdateGridViewMode(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = true;
        // Grid and card view exclude each other: here Checked is the negation of IsCardViewMode,
        // while UpdateCardViewMode uses the value directly. As a result, exactly one of the two is
        // checked.
        command.Checked = command.Enabled && !dataView.IsCardViewMode();
    }

    private static void CardViewMode(ICommand command, ref CommandStatus status, object obj)
    {
        if (!command.Checked)
            dataView.SetCardViewMode(true);
    }

    private static void UpdateCardViewMode(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = true;
        command.Checked = command.Enabled && dataView.IsCardViewMode();
    }

    private static void GridAutoSearchMode(ICommand command, ref CommandStatus status, object obj)
    {
        // Toggles by passing the negation of IsAutoSearchEnabled, then reads the view again to set
        // Checked. This is needed because UpdateGridAutoSearchMode sets only Enabled and never
        // Checked.
        dataView.SetAutoSearchMode(!dataView.IsAutoSearchEnabled());
        command.Checked = dataView.IsAutoSearchEnabled();
    }

    private static void UpdateGridAutoSearchMode(ICommand command, ref CommandStatus status, object obj)
    {
        // Auto-search is disabled while card view is active, so it is available only in grid view.
        command.Enabled = !dataView.IsCardViewMode();
    }

    private static void NewRow(ICommand command, ref CommandStatus status, object obj)
    {
        // Adding and removing rows go through HandleNavigatorButton with the Append and Remove
        // button types rather than through separate view methods.
        dataView.HandleNavigatorButton(NavigatorButtonType.Append);
    }

    private static void UpdateNewRow(ICommand command, ref CommandStatus status, object obj)
    {
        // Enabled from CanAddRow; DeleteRow below is gated separately by CanDeleteRow.
        command.Enabled = dataView.CanAddRow();
    }

    private static void DeleteRow(ICommand command, ref CommandStatus status, object obj)
    {
        dataView.HandleNavigatorButton(NavigatorButtonType.Remove);
    }

    private static void UpdateDeleteRow(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.CanDeleteRow();
    }

    private static void EmptyCell(ICommand command, ref CommandStatus status, object obj)
    {
        // Enabled only while HasFocusedRow reports a focused row.
        dataView.ClearCellValue();
    }

    private static void UpdateEmptyCell(ICommand command, ref CommandStatus status, object obj)
    {
        command.Enabled = dataView.HasFocusedRow();
    }
    #endregion
}
