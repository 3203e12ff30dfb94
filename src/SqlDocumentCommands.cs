/*
 * Registers the SQL document commands and the execution-plan commands, declares the "Sql", "Data"
 * and "Plan" UI contexts, and creates the toolbars, menus and popups that show them. Most commands
 * are placed in the same order on a toolbar and a menu, and the plan commands also on a popup. The
 * shell's IdeType string decides where the two menus attach and whether the "Text" bar follows the
 * SQL context. The SQL editor popup also names commands from other groups ("Language", "Debugger",
 * "Standard"), including InsertTemplate and GotoDefinition from CodeCompletionCommands, so those
 * are matched by name and group.
 */
using System;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal sealed class SqlDocumentCommands
{
    /// <summary>
    /// Runs the SQL section first and then the plan section; the plan menu reuses the parent id and
    /// index worked out for the SQL menu.
    /// </summary>
    static internal void RegisterSqlCommands()
    {
      // An IdeType that matches neither string leaves both flags false, so that shell takes the
      // default menu placement and still gets the "Text" auto-visibility below.
      bool isVsIde = (ServiceManager.Shell.IdeType == "VS");
      bool isDelphiIde = (ServiceManager.Shell.IdeType == "BDS");

      ICommandService commandService = ServiceManager.Commands;
      ICommandBarService commandBarService = ServiceManager.CommandBars;

      // Every command in this method belongs to the "Document" group. The SQL ones use the "Sql"
      // category and the plan navigation ones use "Plan".
      commandService.AddCommand("Execute", "Document", "Sql", SR.ExecuteCmdText, SR.ExecuteCmdToolTip, 404, CommandFlags.Enabled);
      commandService.AddCommand("StopExecution", "Document", "Sql", SR.StopExecutionCmdText, SR.StopExecutionCmdToolTip, 405, CommandFlags.Enabled);
      commandService.AddCommand("Parameters", "Document", "Sql", SR.ParametersCmdText, SR.ParametersCmdToolTip, 413, CommandFlags.Enabled);
      commandService.AddCommand("RedirectDataToOutput", "Document", "Sql", SR.TextViewCmdText, SR.TextViewCmdToolTip, 438, CommandFlags.Enabled);
      commandService.AddCommand("Previous", "Document", "Sql", SR.PrevCmdText, SR.PrevCmdToolTip, 411, CommandFlags.Enabled);
      commandService.AddCommand("Next", "Document", "Sql", SR.NextCmdText, SR.NextCmdToolTip, 410, CommandFlags.Enabled);
      commandService.AddCommand("History", "Document", "Sql", SR.HistoryCmdText, SR.HistoryCmdToolTip, 412, CommandFlags.Enabled);
      // These two, like Design and InsertSql below, pass -1 where the other commands pass a
      // positive value, and they add the DropDown flag.
      commandService.AddCommand("ExecuteSelection", "Document", "Sql", SR.ExecuteSelectionCmdText, SR.ExecuteSelectionCmdToolTip, -1, CommandFlags.Enabled | CommandFlags.DropDown);
      commandService.AddCommand("ExecuteCurrent", "Document", "Sql", SR.ExecuteCurrentCmdText, SR.ExecuteCurrentCmdToolTip, -1, CommandFlags.Enabled | CommandFlags.DropDown);

      #region CommandBars

      // The context names registered here are the ones the auto-visibility calls below refer to.
      commandBarService.RegisterUIContext("Sql", ConfigRes.UIContextIdSql);
      commandBarService.RegisterUIContext("Data", ConfigRes.UIContextIdData);
      // Ties the "SQL" toolbar and "CRSqlMenu" to the "Sql" context before those bars are created
      // a few lines down.
      commandBarService.SetCommandBarAutoVisibility("SQL", "Sql");
      commandBarService.SetCommandBarAutoVisibility("CRSqlMenu", "Sql");

      // The default attaches the SQL menu under "CRMainMenu" at 560. With IdeType "BDS" it becomes
      // parent null and index 70, and the plan menu at the same step receives that pair too.
      string sqlMenuParentMenuId = "CRMainMenu";
      int sqlMenuIndex = 560;
      if (isDelphiIde)
      {
        sqlMenuParentMenuId = null;
        sqlMenuIndex = 70;
      }

      // With IdeType "VS" the "Text" bar is left alone. With "BDS" or any other value it is also
      // made auto-visible in the "Sql" context.
      if (!isVsIde)
        commandBarService.SetCommandBarAutoVisibility("Text", "Sql");
      // The toolbar and menu are created hidden (false) and then shown through their context. The
      // popup has no caption and is the only bar here given a non-empty Guid,
      // ConfigRes.SqlEditorMenuId.
      commandBarService.AddCommandBar(CommandBarType.Toolbar, "SQL", GlossaryRes.Sql, null, 148, false, null, null, Guid.Empty);
      commandBarService.AddCommandBar(CommandBarType.Menu, "CRSqlMenu", SR.SqlMenu, sqlMenuParentMenuId, sqlMenuIndex, false, null, null, Guid.Empty);
      commandBarService.AddCommandBar(CommandBarType.Popup, "PopupSqlEditor", null, null, -1, false, null, null, ConfigRes.SqlEditorMenuId);

      // The toolbar and "CRSqlMenu" get the same eight buttons with the same values. ExecutionPlan
      // is among them, although its AddCommand call comes later in this method.
      commandBarService.AddBarControl(CommandBarControlType.Button, "Execute", "Document", "SQL", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "StopExecution", "Document", "SQL", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Parameters", "Document", "SQL", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "RedirectDataToOutput", "Document", "SQL", 540, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Previous", "Document", "SQL", 1010, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Next", "Document", "SQL", 1020, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "History", "Document", "SQL", 1030, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "ExecutionPlan", "Document", "SQL", 1510, null);

      commandBarService.AddBarControl(CommandBarControlType.Button, "Execute", "Document", "CRSqlMenu", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "StopExecution", "Document", "CRSqlMenu", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Parameters", "Document", "CRSqlMenu", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "RedirectDataToOutput", "Document", "CRSqlMenu", 540, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Previous", "Document", "CRSqlMenu", 1010, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Next", "Document", "CRSqlMenu", 1020, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "History", "Document", "CRSqlMenu", 1030, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "ExecutionPlan", "Document", "CRSqlMenu", 1510, null);
      
      // Execute is also put onto "Query" and "CRQueryMenu", which this method does not create, at
      // 210 on both.
      commandBarService.AddBarControl(CommandBarControlType.Button, "Execute", "Document", "Query", 210, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Execute", "Document", "CRQueryMenu", 210, null);
      
      // The editor popup mixes document commands with "Language", "Debugger" and "Standard"
      // commands, which are added by their group and name only.
      commandBarService.AddBarControl(CommandBarControlType.Button, "InsertTemplate", "Language", "PopupSqlEditor", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "ExecuteSelection", "Document", "PopupSqlEditor", 1010, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "ExecuteCurrent", "Document", "PopupSqlEditor", 1020, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "GotoDefinition", "Language", "PopupSqlEditor", 2010, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "AddWatch", "Debugger", "PopupSqlEditor", 2510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "InsertBreakpoint", "Debugger", "PopupSqlEditor", 2520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "RunToCursor", "Debugger", "PopupSqlEditor", 2530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Cut", "Standard", "PopupSqlEditor", 3010, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Copy", "Standard", "PopupSqlEditor", 3020, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Paste", "Standard", "PopupSqlEditor", 3030, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "SyncDocOutline", "Standard", "PopupSqlEditor", 3510, null);
      #endregion

      // Design and InsertSql appear only on the editor popup, at 1510 and 1520, between the
      // execute entries and GotoDefinition.
      commandService.AddCommand("Design", "Document", "Sql", SR.DesignSqlCmdText, SR.DesignSqlCmdToolTip, -1, CommandFlags.Enabled | CommandFlags.DropDown);
      commandService.AddCommand("InsertSql", "Document", "Sql", SR.InsertSqlCmdText, SR.InsertSqlCmdToolTip, -1, CommandFlags.Enabled | CommandFlags.DropDown);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Design", "Document", "PopupSqlEditor", 1510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "InsertSql", "Document", "PopupSqlEditor", 1520, null);

      #region Plan
      commandService.AddCommand("ExecutionPlan", "Document", "Sql", SR.ExecPlanCmdText, SR.ExecPlanCmdToolTip, 422, CommandFlags.Enabled);

      // The plan navigation commands use the "Plan" category, while ExecutionPlan above stays in
      // "Sql" because it starts a plan from a SQL document.
      commandService.AddCommand("RefreshPlan", "Document", "Plan", SR.RefreshPlanCmdText, SR.RefreshPlanCmdToolTip, 207, CommandFlags.Enabled);
      commandService.AddCommand("FirstStep", "Document", "Plan", SR.FirstStepCmdText, SR.FirstStepCmdToolTip, 423, CommandFlags.Enabled);
      commandService.AddCommand("NextStep", "Document", "Plan", SR.NextStepCmdText, SR.NextStepCmdToolTip, 424, CommandFlags.Enabled);
      commandService.AddCommand("PreviousStep", "Document", "Plan", SR.PreviousStepCmdText, SR.PreviousStepCmdToolTip, 425, CommandFlags.Enabled);
      commandService.AddCommand("PlanProperties", "Document", "Plan", SR.PlanPropertiesCmdText, SR.PlanPropertiesCmdToolTip, 210, CommandFlags.Enabled);

      // Description is the only command in this method that also passes CommandFlags.Checked.
      commandService.AddCommand("Description", "Document", "Plan", SR.DescriptionCmdText, SR.DescriptionCmdToolTip, 426, CommandFlags.Enabled | CommandFlags.Checked);

      // Mirrors the SQL setup: the "Plan" toolbar and "CRPlanMenu" are made visible only in the
      // "Plan" context.
      commandBarService.RegisterUIContext("Plan", ConfigRes.UIContextIdPlan);
      commandBarService.SetCommandBarAutoVisibility("Plan", "Plan");
      commandBarService.SetCommandBarAutoVisibility("CRPlanMenu", "Plan");
      commandBarService.AddCommandBar(CommandBarType.Toolbar, "Plan", GlossaryRes.Plan, null, 150, false, null, null, Guid.Empty);
      // Because it takes the same parent and index as "CRSqlMenu", both menus have the same attach
      // point: "CRMainMenu" at 560 by default, or null at 70 under "BDS".
      commandBarService.AddCommandBar(CommandBarType.Menu, "CRPlanMenu", SR.PlanMenu, sqlMenuParentMenuId, sqlMenuIndex, false, null, null, Guid.Empty);
      // The plan popup gets no auto-visibility call and passes Guid.Empty, unlike the SQL editor
      // popup.
      commandBarService.AddCommandBar(CommandBarType.Popup, "PlanPopupMenu", null, null, -1, false, null, null, Guid.Empty);

      // The same six plan buttons, with the same values, are placed on the toolbar, the menu and
      // the popup, so a change to one list usually belongs in all three.
      commandBarService.AddBarControl(CommandBarControlType.Button, "RefreshPlan", "Document", "Plan", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "FirstStep", "Document", "Plan", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "NextStep", "Document", "Plan", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "PreviousStep", "Document", "Plan", 540, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "PlanProperties", "Document", "Plan", 550, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Description", "Document", "Plan", 1010, null);

      commandBarService.AddBarControl(CommandBarControlType.Button, "RefreshPlan", "Document", "CRPlanMenu", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "FirstStep", "Document", "CRPlanMenu", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "NextStep", "Document", "CRPlanMenu", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "PreviousStep", "Document", "CRPlanMenu", 540, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "PlanProperties", "Document", "CRPlanMenu", 550, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Description", "Document", "CRPlanMenu", 1010, null);

      commandBarService.AddBarControl(CommandBarControlType.Button, "RefreshPlan", "Document", "PlanPopupMenu", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "FirstStep", "Document", "PlanPopupMenu", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "NextStep", "Document", "PlanPopupMenu", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "PreviousStep", "Document", "PlanPopupMenu", 540, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "PlanProperties", "Document", "PlanPopupMenu", 550, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "Description", "Document", "PlanPopupMenu", 1010, null);
      #endregion
    }
}
