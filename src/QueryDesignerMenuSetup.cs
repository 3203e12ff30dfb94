/*
 * Registers the query designer's commands with the shell command service and places them on
 * toolbars, menus and submenus through the command bar service. One static method does all of this
 * in sequence. First it adds the query commands, the Query toolbar and the CRQueryMenu menu. Next
 * it adds the layout bars, the layout submenus, and the layout and zoom commands. Last it fills
 * the layout bars and submenus with buttons. Commands and bar controls are matched only by string
 * names together with the group "Diagram", so a renamed command must be renamed in every
 * AddBarControl call that names it.
 */
using System;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

/// <summary>
/// Has no instance members; its only member is the static registration method.
/// </summary>
internal sealed class QueryDesignerMenuSetup
{
  /// <summary>
  /// Takes no input and returns nothing. It only calls ServiceManager.Commands and
  /// ServiceManager.CommandBars, and every bar control it adds refers to a command or bar by name.
  /// </summary>
  internal static void RegisterMenus()
  {
    // The host IDE type picks the parent for the two top-level menus. When IdeType equals "BDS",
    // the parent is null; for any other value, including "bds" (because == on strings is
    // case-sensitive), the parent is "CRMainMenu".
    string menuBarName = !(ServiceManager.Shell.IdeType == "BDS") ? "CRMainMenu" : (string) null;
    // The same IDE check chooses the integer passed as the last argument when CRQueryMenu and
    // CRLayoutMenu are created: 70 for "BDS" and 560 otherwise. Both menus therefore receive the
    // same value.
    int num = !(ServiceManager.Shell.IdeType == "BDS") ? 560 : 70;
    ICommandService commands = ServiceManager.Commands;
    ICommandBarService commandBars = ServiceManager.CommandBars;
    // AddCommand takes the command name, the group "Diagram", a category, display text and tooltip
    // from resources, an integer and flags. Every query command here uses category "Query".
    // AddToOutput and RemoveFromDiagram are registered but not placed on any bar in this method.
    commands.AddCommand("AddToOutput", "Diagram", "Query", SR.AddToOutputCmdText, SR.AddToOutputCmdToolTip, -1, CommandFlags.Enabled);
    commands.AddCommand("SortAsc", "Diagram", "Query", StringsRes.SortAscCmdText, StringsRes.SortAscCmdToolTip, 400, CommandFlags.Enabled);
    commands.AddCommand("SortDesc", "Diagram", "Query", StringsRes.SortDescCmdText, StringsRes.SortDescCmdToolTip, 401, CommandFlags.Enabled);
    commands.AddCommand("GroupBy", "Diagram", "Query", SR.GroupByCmdText, SR.GroupByCmdToolTip, 403, CommandFlags.Enabled);
    commands.AddCommand("LeftJoin", "Diagram", "Query", SR.LeftJoinCmdText, SR.LeftJoinCmdToolTip, 408, CommandFlags.Enabled);
    commands.AddCommand("RightJoin", "Diagram", "Query", SR.RightJoinCmdText, SR.RightJoinCmdToolTip, 409, CommandFlags.Enabled);
    commands.AddCommand("SelectAllColumns", "Diagram", "Query", SR.SelectAllColumnsCmdText, SR.SelectAllColumnsCmdToolTip, 446, CommandFlags.Enabled);
    commands.AddCommand("UnselectAllColumns", "Diagram", "Query", SR.UnSelectAllCmdText, SR.UnSelectAllCmdToolTip, 447, CommandFlags.Enabled);
    commands.AddCommand("RemoveFromDiagram", "Diagram", "Query", SR.RemoveFromDiagramCmdText, SR.RemoveFromDiagramCmdToolTip, 2523, CommandFlags.Enabled);
    // ShowTabbedEditor is the only command here registered with two flags, Enabled combined with
    // Checked.
    commands.AddCommand("ShowTabbedEditor", "Diagram", "Query", SR.ShowTabbedEditorCmdText, SR.ShowTabbedEditorCmdToolTip, 402, CommandFlags.Enabled | CommandFlags.Checked);
    commands.AddCommand("ParentQuery", "Diagram", "Query", SR.ParentQueryCmdText, SR.ParentQueryCmdToolTip, 2210, CommandFlags.Enabled);
    // SwitchTabbed and EditSubQuery below are registered with CommandFlags.None instead of
    // Enabled. SwitchTabbed also passes an empty tooltip.
    commands.AddCommand("SwitchTabbed", "Diagram", "Query", SR.SwitchTabbedEditorCmdText, string.Empty, -1, CommandFlags.None);
    commands.AddCommand("CreateSubquery", "Diagram", "Query", SR.CreateSubqueryCmdText, SR.CreateSubqueryCmdToolTip, 442, CommandFlags.Enabled);
    commands.AddCommand("EditSubQuery", "Diagram", "Query", SR.EditSubQueryCmdText, SR.EditSubQueryCmdToolTip, -1, CommandFlags.None);
    commands.AddCommand("PrintMarkup", "Diagram", "Query", SR.PrintMarkupCmdText, SR.PrintMarkupCmdToolTip, 151, CommandFlags.Enabled);
    commands.AddCommand("CloseSubquery", "Diagram", "Query", SR.CloseSubQueryCmdText, SR.CloseSubQueryCmdToolTip, -1, CommandFlags.Enabled);
    // Registers a UI context named "Query". The next two calls tie the Query toolbar and
    // CRQueryMenu to that context by name, so the context name and bar names must stay in step
    // with the strings used here.
    commandBars.RegisterUIContext("Query", ConfigRes.UIContextIdQuery);
    commandBars.SetCommandBarAutoVisibility("Query", "Query");
    commandBars.SetCommandBarAutoVisibility("CRQueryMenu", "Query");
    // The toolbar passes a null caption parent and 150. The menu then uses the parent and integer
    // chosen from the IDE type at the top of the method.
    commandBars.AddCommandBar(CommandBarType.ToolBar, "Query", GlossaryRes.Query, (string) null, 150);
    commandBars.AddCommandBar(CommandBarType.Menu, "CRQueryMenu", SR.QueryMenu, menuBarName, num);
    // Fills the Query toolbar. ZoomIn, ZoomOut and ActualZoom are named here although their
    // AddCommand calls come later in this method, in the Diagram category.
    commandBars.AddBarControl(CommandBarControlType.Button, "CreateSubquery", "Diagram", "Query", 310);
    commandBars.AddBarControl(CommandBarControlType.Button, "ParentQuery", "Diagram", "Query", 320);
    commandBars.AddBarControl(CommandBarControlType.Button, "ZoomIn", "Diagram", "Query", 610);
    commandBars.AddBarControl(CommandBarControlType.Button, "ZoomOut", "Diagram", "Query", 620);
    commandBars.AddBarControl(CommandBarControlType.Button, "ActualZoom", "Diagram", "Query", 630);
    commandBars.AddBarControl(CommandBarControlType.Button, "SelectAllColumns", "Diagram", "Query", 710);
    commandBars.AddBarControl(CommandBarControlType.Button, "UnselectAllColumns", "Diagram", "Query", 720);
    commandBars.AddBarControl(CommandBarControlType.Button, "SortAsc", "Diagram", "Query", 730);
    commandBars.AddBarControl(CommandBarControlType.Button, "SortDesc", "Diagram", "Query", 740);
    commandBars.AddBarControl(CommandBarControlType.Button, "GroupBy", "Diagram", "Query", 750);
    commandBars.AddBarControl(CommandBarControlType.Button, "LeftJoin", "Diagram", "Query", 810);
    commandBars.AddBarControl(CommandBarControlType.Button, "RightJoin", "Diagram", "Query", 820);
    commandBars.AddBarControl(CommandBarControlType.Button, "ShowTabbedEditor", "Diagram", "Query", 910);
    commandBars.AddBarControl(CommandBarControlType.Button, "PrintMarkup", "Diagram", "Query", 1020);
    // Puts the same buttons into CRQueryMenu with the same trailing integers as on the toolbar,
    // except ParentQuery and CreateSubquery, which swap 310 and 320.
    commandBars.AddBarControl(CommandBarControlType.Button, "ParentQuery", "Diagram", "CRQueryMenu", 310);
    commandBars.AddBarControl(CommandBarControlType.Button, "CreateSubquery", "Diagram", "CRQueryMenu", 320);
    commandBars.AddBarControl(CommandBarControlType.Button, "ZoomIn", "Diagram", "CRQueryMenu", 610);
    commandBars.AddBarControl(CommandBarControlType.Button, "ZoomOut", "Diagram", "CRQueryMenu", 620);
    commandBars.AddBarControl(CommandBarControlType.Button, "ActualZoom", "Diagram", "CRQueryMenu", 630);
    commandBars.AddBarControl(CommandBarControlType.Button, "SelectAllColumns", "Diagram", "CRQueryMenu", 710);
    commandBars.AddBarControl(CommandBarControlType.Button, "UnselectAllColumns", "Diagram", "CRQueryMenu", 720);
    commandBars.AddBarControl(CommandBarControlType.Button, "SortAsc", "Diagram", "CRQueryMenu", 730);
    commandBars.AddBarControl(CommandBarControlType.Button, "SortDesc", "Diagram", "CRQueryMenu", 740);
    commandBars.AddBarControl(CommandBarControlType.Button, "GroupBy", "Diagram", "CRQueryMenu", 750);
    commandBars.AddBarControl(CommandBarControlType.Button, "LeftJoin", "Diagram", "CRQueryMenu", 810);
    commandBars.AddBarControl(CommandBarControlType.Button, "RightJoin", "Diagram", "CRQueryMenu", 820);
    commandBars.AddBarControl(CommandBarControlType.Button, "ShowTabbedEditor", "Diagram", "CRQueryMenu", 910);
    commandBars.AddBarControl(CommandBarControlType.Button, "PrintMarkup", "Diagram", "CRQueryMenu", 1020);
    // Creates a popup bar named PopupLayout with a null caption, a null parent and -1. This method
    // places no controls on it.
    commandBars.AddCommandBar(CommandBarType.Popup, "PopupLayout", (string) null, (string) null, -1);
    commandBars.AddCommandBar(CommandBarType.ToolBar, "Layout", GlossaryRes.Layout, (string) null, 30);
    // CRLayoutMenu reuses menuBarName and num, so in a "BDS" IDE it is created with a null parent
    // and 70, exactly as CRQueryMenu is.
    commandBars.AddCommandBar(CommandBarType.Menu, "CRLayoutMenu", SR.LayoutMenu, menuBarName, num);
    commandBars.SetCommandBarAutoVisibility("Layout", "Query");
    commandBars.SetCommandBarAutoVisibility("CRLayoutMenu", "Query");
    // These five commands use category "Diagram" and the integer -1. Each name is reused below as
    // the command bound to a submenu with the same root name.
    commands.AddCommand("Align", "Diagram", "Diagram", SR.AlignCmdText, SR.AlignCmdToolTip, -1, CommandFlags.Enabled);
    commands.AddCommand("SameSize", "Diagram", "Diagram", SR.SameSizeCmdText, SR.SameSizeCmdToolTip, -1, CommandFlags.Enabled);
    commands.AddCommand("HorizontalSpacing", "Diagram", "Diagram", SR.HorizontalSpacingCmdText, SR.HorizontalSpacingCmdToolTip, -1, CommandFlags.Enabled);
    commands.AddCommand("VerticalSpacing", "Diagram", "Diagram", SR.VerticalSpacingCmdText, SR.VerticalSpacingCmdToolTip, -1, CommandFlags.Enabled);
    commands.AddCommand("Order", "Diagram", "Diagram", SR.OrderCmdText, SR.OrderCmdToolTip, -1, CommandFlags.Enabled);
    // This longer overload hangs each submenu under CRLayoutMenu. It passes false, the bound
    // command name, the group "Diagram" and Guid.Empty. The submenus receive the values 10, 11,
    // 20, 21 and 30.
    commandBars.AddCommandBar(CommandBarType.Menu, "CRAlignMenu", SR.AlignMenu, "CRLayoutMenu", 10, false, "Align", "Diagram", Guid.Empty);
    commandBars.AddCommandBar(CommandBarType.Menu, "CRSameSizeMenu", SR.SameSizeMenu, "CRLayoutMenu", 11, false, "SameSize", "Diagram", Guid.Empty);
    commandBars.AddCommandBar(CommandBarType.Menu, "CRHorizontalSpacingMenu", SR.HorizontalSpacingMenu, "CRLayoutMenu", 20, false, "HorizontalSpacing", "Diagram", Guid.Empty);
    commandBars.AddCommandBar(CommandBarType.Menu, "CRVerticalSpacingMenu", SR.VerticalSpacingMenu, "CRLayoutMenu", 21, false, "VerticalSpacing", "Diagram", Guid.Empty);
    commandBars.AddCommandBar(CommandBarType.Menu, "CROrderMenu", SR.OrderMenu, "CRLayoutMenu", 30, false, "Order", "Diagram", Guid.Empty);
    // AlignToGrid is registered but not placed on any bar here. ToGrid, registered below with
    // shorter text, is the command placed on the Layout toolbar and in CRAlignMenu.
    commands.AddCommand("AlignToGrid", "Diagram", "Diagram", SR.AlignToGridCmdText, SR.AlignToGridCmdToolTip, 2500, CommandFlags.Enabled);
    commands.AddCommand("AlignLefts", "Diagram", "Diagram", SR.AlignLeftsCmdText, SR.AlignLeftsCmdToolTip, 2501, CommandFlags.Enabled);
    commands.AddCommand("AlignCenters", "Diagram", "Diagram", SR.AlignCentersCmdText, SR.AlignCentersCmdToolTip, 2502, CommandFlags.Enabled);
    commands.AddCommand("AlignRights", "Diagram", "Diagram", SR.AlignRightsCmdText, SR.AlignRightsCmdToolTip, 2503, CommandFlags.Enabled);
    commands.AddCommand("AlignTops", "Diagram", "Diagram", SR.AlignTopsCmdText, SR.AlignTopsCmdToolTip, 2504, CommandFlags.Enabled);
    commands.AddCommand("AlignMiddles", "Diagram", "Diagram", SR.AlignMiddlesCmdText, SR.AlignMiddlesCmdToolTip, 2505, CommandFlags.Enabled);
    commands.AddCommand("AlignBottoms", "Diagram", "Diagram", SR.AlignBottomsCmdText, SR.AlignBottomsCmdToolTip, 2506, CommandFlags.Enabled);
    commands.AddCommand("SameWidth", "Diagram", "Diagram", SR.SameWidthCmdText, SR.SameWidthCmdToolTip, 2507, CommandFlags.Enabled);
    commands.AddCommand("SameHeight", "Diagram", "Diagram", SR.SameHeightCmdText, SR.SameHeightCmdToolTip, 2508, CommandFlags.Enabled);
    commands.AddCommand("SizeToGrid", "Diagram", "Diagram", SR.SizeToGridCmdText, SR.SizeToGridCmdToolTip, 2509, CommandFlags.Enabled);
    commands.AddCommand("HorizontalSpaceEqually", "Diagram", "Diagram", SR.HorizontalSpaceEquallyCmdText, SR.HorizontalSpaceEquallyCmdToolTip, 2510, CommandFlags.Enabled);
    commands.AddCommand("IncreaseHorizontalSpacing", "Diagram", "Diagram", SR.IncreaseHorizontalSpacingCmdText, SR.IncreaseHorizontalSpacingCmdToolTip, 2511, CommandFlags.Enabled);
    commands.AddCommand("DecreaseHorizontalSpacing", "Diagram", "Diagram", SR.DecreaseHorizontalSpacingCmdText, SR.DecreaseHorizontalSpacingCmdToolTip, 2512, CommandFlags.Enabled);
    commands.AddCommand("RemoveHorizontalSpacing", "Diagram", "Diagram", SR.RemoveHorizontalSpacingCmdText, SR.RemoveHorizontalSpacingCmdToolTip, 2513, CommandFlags.Enabled);
    commands.AddCommand("VerticalSpaceEqually", "Diagram", "Diagram", SR.VerticalSpaceEquallyCmdText, SR.VerticalSpaceEquallyCmdToolTip, 2514, CommandFlags.Enabled);
    commands.AddCommand("IncreaseVerticalSpacing", "Diagram", "Diagram", SR.IncreaseVerticalSpacingCmdText, SR.IncreaseVerticalSpacingCmdToolTip, 2515, CommandFlags.Enabled);
    commands.AddCommand("DecreaseVerticalSpacing", "Diagram", "Diagram", SR.DecreaseVerticalSpacingCmdText, SR.DecreaseVerticalSpacingCmdToolTip, 2516, CommandFlags.Enabled);
    commands.AddCommand("RemoveVerticalSpacing", "Diagram", "Diagram", SR.RemoveVerticalSpacingCmdText, SR.RemoveVerticalSpacingCmdToolTip, 2517, CommandFlags.Enabled);
    commands.AddCommand("BringToFront", "Diagram", "Diagram", SR.BringToFrontCmdText, SR.BringToFrontCmdToolTip, 2518, CommandFlags.Enabled);
    commands.AddCommand("SendToBack", "Diagram", "Diagram", SR.SendToBackCmdText, SR.SendToBackCmdToolTip, 2519, CommandFlags.Enabled);
    // ToGrid passes the same integer, 2500, as AlignToGrid, so the two commands share that value.
    commands.AddCommand("ToGrid", "Diagram", "Diagram", SR.AlignToGridShortCmdText, SR.AlignToGridShortCmdToolTip, 2500, CommandFlags.Enabled);
    // LayoutDiagram is registered but not placed on any bar in this method.
    commands.AddCommand("LayoutDiagram", "Diagram", "Diagram", SR.LayoutDiagramCmdText, SR.LayoutDiagramCmdToolTip, 2522, CommandFlags.Enabled);
    // These zoom commands were already named in the Query toolbar and CRQueryMenu calls above.
    // Here they are registered in category "Diagram" rather than "Query".
    commands.AddCommand("ZoomIn", "Diagram", "Diagram", SR.ZoomInCmdText, SR.ZoomInCmdToolTip, 443, CommandFlags.Enabled);
    commands.AddCommand("ZoomOut", "Diagram", "Diagram", SR.ZoomOutCmdText, SR.ZoomOutCmdToolTip, 444, CommandFlags.Enabled);
    commands.AddCommand("ActualZoom", "Diagram", "Diagram", SR.ActualZoomCmdText, SR.ActualZoomCmdToolTip, 445, CommandFlags.Enabled);
    // Fills the Layout toolbar with trailing integers grouped in runs: 510, the 610s, 710s, 810s
    // and 910s, then 1101 to 1104 and 1201 to 1202. Vertical spacing and ordering step by one
    // within their runs, unlike the earlier runs, which step by ten.
    commandBars.AddBarControl(CommandBarControlType.Button, "ToGrid", "Diagram", "Layout", 510);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignLefts", "Diagram", "Layout", 610);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignCenters", "Diagram", "Layout", 620);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignRights", "Diagram", "Layout", 630);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignTops", "Diagram", "Layout", 710);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignMiddles", "Diagram", "Layout", 720);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignBottoms", "Diagram", "Layout", 730);
    commandBars.AddBarControl(CommandBarControlType.Button, "SameWidth", "Diagram", "Layout", 810);
    commandBars.AddBarControl(CommandBarControlType.Button, "SameHeight", "Diagram", "Layout", 820);
    commandBars.AddBarControl(CommandBarControlType.Button, "SizeToGrid", "Diagram", "Layout", 830);
    commandBars.AddBarControl(CommandBarControlType.Button, "HorizontalSpaceEqually", "Diagram", "Layout", 910);
    commandBars.AddBarControl(CommandBarControlType.Button, "IncreaseHorizontalSpacing", "Diagram", "Layout", 920);
    commandBars.AddBarControl(CommandBarControlType.Button, "DecreaseHorizontalSpacing", "Diagram", "Layout", 930);
    commandBars.AddBarControl(CommandBarControlType.Button, "RemoveHorizontalSpacing", "Diagram", "Layout", 940);
    commandBars.AddBarControl(CommandBarControlType.Button, "VerticalSpaceEqually", "Diagram", "Layout", 1101);
    commandBars.AddBarControl(CommandBarControlType.Button, "IncreaseVerticalSpacing", "Diagram", "Layout", 1102);
    commandBars.AddBarControl(CommandBarControlType.Button, "DecreaseVerticalSpacing", "Diagram", "Layout", 1103);
    commandBars.AddBarControl(CommandBarControlType.Button, "RemoveVerticalSpacing", "Diagram", "Layout", 1104);
    commandBars.AddBarControl(CommandBarControlType.Button, "BringToFront", "Diagram", "Layout", 1201);
    commandBars.AddBarControl(CommandBarControlType.Button, "SendToBack", "Diagram", "Layout", 1202);
    // Fills the five submenus created above, and each submenu's numbering starts again at 510. In
    // CRAlignMenu, the horizontal alignments take 510 to 530, the vertical alignments 610 to 630,
    // and ToGrid 710.
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignLefts", "Diagram", "CRAlignMenu", 510);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignCenters", "Diagram", "CRAlignMenu", 520);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignRights", "Diagram", "CRAlignMenu", 530);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignTops", "Diagram", "CRAlignMenu", 610);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignMiddles", "Diagram", "CRAlignMenu", 620);
    commandBars.AddBarControl(CommandBarControlType.Button, "AlignBottoms", "Diagram", "CRAlignMenu", 630);
    commandBars.AddBarControl(CommandBarControlType.Button, "ToGrid", "Diagram", "CRAlignMenu", 710);
    // CRSameSizeMenu gets the width, height and grid-size commands at 510, 520 and 530.
    commandBars.AddBarControl(CommandBarControlType.Button, "SameWidth", "Diagram", "CRSameSizeMenu", 510);
    commandBars.AddBarControl(CommandBarControlType.Button, "SameHeight", "Diagram", "CRSameSizeMenu", 520);
    commandBars.AddBarControl(CommandBarControlType.Button, "SizeToGrid", "Diagram", "CRSameSizeMenu", 530);
    // Each spacing submenu lists its four commands at 510 to 540, in the same order as their run
    // on the Layout toolbar.
    commandBars.AddBarControl(CommandBarControlType.Button, "HorizontalSpaceEqually", "Diagram", "CRHorizontalSpacingMenu", 510);
    commandBars.AddBarControl(CommandBarControlType.Button, "IncreaseHorizontalSpacing", "Diagram", "CRHorizontalSpacingMenu", 520);
    commandBars.AddBarControl(CommandBarControlType.Button, "DecreaseHorizontalSpacing", "Diagram", "CRHorizontalSpacingMenu", 530);
    commandBars.AddBarControl(CommandBarControlType.Button, "RemoveHorizontalSpacing", "Diagram", "CRHorizontalSpacingMenu", 540);
    commandBars.AddBarControl(CommandBarControlType.Button, "VerticalSpaceEqually", "Diagram", "CRVerticalSpacingMenu", 510);
    commandBars.AddBarControl(CommandBarControlType.Button, "IncreaseVerticalSpacing", "Diagram", "CRVerticalSpacingMenu", 520);
    commandBars.AddBarControl(CommandBarControlType.Button, "DecreaseVerticalSpacing", "Diagram", "CRVerticalSpacingMenu", 530);
    commandBars.AddBarControl(CommandBarControlType.Button, "RemoveVerticalSpacing", "Diagram", "CRVerticalSpacingMenu", 540);
    // CROrderMenu gets the last two buttons, BringToFront at 510 and SendToBack at 520, and this
    // completes the method.
    commandBars.AddBarControl(CommandBarControlType.Button, "BringToFront", "Diagram", "CROrderMenu", 510);
    commandBars.AddBarControl(CommandBarControlType.Button, "SendToBack", "Diagram", "CROrderMenu", 520);
  }
}
