/*
 * Registers the studio's commands, the standard toolbar and a set of menu and toolbar entries with
 * the shell's command and command-bar services, and binds handlers to some of those commands.
 * SetupUI declares commands by name and category and places controls on bars.
 * RegisterCommandHandlers attaches static handlers to the same name and category pairs, so a
 * command renamed in one method must be renamed in the other. The New SQL handler carries the
 * active SQL document's connection into the new editor, while both query commands open a "Design"
 * document with no connection.
 */
using System;
using System.Collections.Generic;
using Devart.Shell;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
  internal class SytaTorStudioUI
  {
    /// <summary>
    /// The private constructor prevents instances, since every member is static.
    /// </summary>
    private SytaTorStudioUI()
    {
    }

    public static void SetupUI()
    {
      // Standard: New SQL Editor
      ICommandService cmds = ServiceManager.Commands;
      ICommandBarService commandBars = ServiceManager.CommandBars;

      cmds.AddCommand("NewSql", "Standard", "File", StudioSR.NewSqlEditorCmdText2, StudioSR.NewSqlEditorCmdToolTip, 1000, CommandBehaviour.None);
      // Standard: New Query
      cmds.AddCommand("NewQuery", "Standard", "File", StudioSR.NewQueryBuilderCmdText, StudioSR.NewQueryBuilderCmdToolTip, 1002, CommandBehaviour.None);
      // Standard: New query builderTool
      cmds.AddCommand("NewQueryBuilderTool", "Standard", null, SR.NewQueryBuilderNewCmdText, StudioSR.NewQueryBuilderToolCmdTooltip, 1002, CommandBehaviour.None);

      // Standard: Unsupported Feature
      cmds.AddCommand("UnsupportedFeature", "Standard", null, null, null, -1, CommandBehaviour.None);

      // Setup the Standard toolbar
      commandBars.AddCommandBar(CommandBarType.Standard, "ToolbarStandard", StudioSR.Standard, null, 10, true, null, null, Guid.Empty);

      commandBars.AddBarControl(CommandBarControlType.Command, "Feedback", "Standard", "CRHelpMenu", 3020, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "SuggestFeature", "Standard", "CRHelpMenu", 3025, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "CheckUpdates", "Standard", "CRHelpMenu", 3030, null);

      // These entries are added only when the Object Explorer module or the summary window service
      // is registered; otherwise the View menu gets no entry for them.
      if (ServiceManager.Modules.IsModuleRegistered(CommonModules.ObjectExplorerGuid))
        commandBars.AddBarControl(CommandBarControlType.Command, "ShowExplorer", "ObjectExplorer", "CRViewMenu", 1010, null);
      if (ServiceManager.Container.IsRegistered<ISummaryWindowService>())
        commandBars.AddBarControl(CommandBarControlType.Command, "ShowSummary", "SytaTor", "CRViewMenu", 1040, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "ShowDocOutline", "Standard", "CRViewMenu", 1530, null);


      commandBars.AddBarControl(CommandBarControlType.Command, "NewConnectionNew", "SytaTor", "CRDatabaseMenu", 110, null);

      commandBars.AddCommandBar(CommandBarType.Popup, "CRDatabaseMenu", StudioSR.DatabaseBar_DisplayName, "CRMainMenu", 540, true, null, null, Guid.Empty);
      // Toolbars
      int order1 = 520;
      int order2 = 510;
      commandBars.AddBarControl(CommandBarControlType.Command, "NewSql", "Standard", "ToolbarStandard", order1, CommandBarItemFlags.BeginGroup);
      commandBars.AddBarControl(CommandBarControlType.Command, "NewQueryBuilderTool", "Standard", "ToolbarStandard", order2, CommandBarItemFlags.BeginGroup);
      // Open is a command with an attached popup (recent files), and Undo/Redo are list controls
      // backed by their popup lists.
      commandBars.AddBarControl(CommandBarControlType.CommandAndPopup, "Open", "Standard", "ToolbarStandard", 1010, "PopupRecentFiles");
      commandBars.AddBarControl(CommandBarControlType.Command, "Save", "Standard", "ToolbarStandard", 1020, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "SaveAll", "Standard", "ToolbarStandard", 1030, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "Cut", "Standard", "ToolbarStandard", 1510, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "Copy", "Standard", "ToolbarStandard", 1520, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "Paste", "Standard", "ToolbarStandard", 1530, null);
      commandBars.AddBarControl(CommandBarControlType.List, "Undo", "Standard", "ToolbarStandard", 2010, "PopupUndoList");
      commandBars.AddBarControl(CommandBarControlType.List, "Redo", "Standard", "ToolbarStandard", 2020, "PopupRedoList");
      // NewSql and NewQuery are also placed on the File/New menu, so each command appears both
      // there and on the toolbar.
      commandBars.AddBarControl(CommandBarControlType.Command, "NewSql", "Standard", "CRFileNew", 1010, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "NewQuery", "Standard", "CRFileNew", 1020, null);
      commandBars.AddBarControl(CommandBarControlType.Command, "ShowStartPage", "Standard", "CRViewOtherWindowsMenu", 510, null);
    }

    public static void RegisterCommandHandlers(ICommandTarget commandTarget)
    {
      commandTarget.RegisterCommandHandlers("NewSql", "Standard", NewSql_Invoke, null);
      commandTarget.RegisterCommandHandlers("NewQuery", "Standard", NewQuery_Invoke, null);
      // NewQueryBuilderTool reuses NewQuery_Invoke, so both commands open the same kind of
      // "Design" document.
      commandTarget.RegisterCommandHandlers("NewQueryBuilderTool", "Standard", NewQuery_Invoke, null);
      commandTarget.RegisterCommandHandlers("UnsupportedFeature", "Standard", UnsupportedFeature_Invoke, null);
    }

    #region Command Handlers
    /// <summary>
    /// The connection is reused only when the active window is the active document's own window.
    /// For example, if a tool window has focus while a connected SQL document is open, the new
    /// editor starts with no connection.
    /// </summary>
    private static void NewSql_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      IDataConnectionSupport connectionSupport = null;
      if (ServiceManager.Documents.ActiveDocument != null && ServiceManager.Windows.ActiveWindow == ServiceManager.Documents.ActiveDocument.Window)
      {
        ISqlDocument sqlDocument = ServiceManager.Documents.ActiveDocument as ISqlDocument;
        if (sqlDocument != null && ((IConnectable)sqlDocument).ConnectionSupport != null)
          connectionSupport = ((IConnectable)sqlDocument).ConnectionSupport;
      }
      // The cast to ISqlDocument on the next lines assumes a "Code" document implements it; that
      // cast runs only when a connection was found.
      IDocument document = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(String.Empty, "Code"), "Code", Guid.Empty, true, null, null, null);
      if (connectionSupport != null)
        ((IConnectable)((ISqlDocument)document)).ConnectionSupport = connectionSupport;
      ServiceManager.Windows.CreateDocumentWindow(document);
    }

    private static void NewQuery_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      // Unlike NewSql_Invoke, no connection is taken from the active document.
      IDocument document = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(String.Empty, "Design"), "Design", Guid.Empty, true, null, null, null);
      ServiceManager.Windows.CreateDocumentWindow(document);
    }

    private static void UnsupportedFeature_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      SytaTorUtils.ShowNotSupportedMessage(ErrorsRes.FeatureNotSupported);
    }
    #endregion

  }
}
