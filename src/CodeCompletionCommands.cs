/*
 * Registers the editor's language commands (member lists, parameter and quick info, word
 * completion, comment and uncomment, go to definition and declaration, template insertion) with
 * the command service. It also places them as buttons on the "Text" bar, the advanced edit menu
 * and a code-completion submenu that it creates under "CREditMenu". Only InsertTemplate gets
 * handlers here: RegisterTemplateHandlers binds them to a given command target. Both handlers find
 * their editor through the ActiveEditor property. SqlDocumentCommands later puts InsertTemplate
 * and GotoDefinition on its SQL editor popup by name.
 */
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using System;
using System.Windows.Forms;

internal sealed class CodeCompletionCommands
{
    /// <summary>
    /// Each command is added in the "Language" group and "Edit" category before any bar control
    /// here names it, and one command can appear on several bars.
    /// </summary>
    static internal void RegisterEditCommands()
    {
      ICommandService commandService = ServiceManager.Commands;
      ICommandBarService commandBarService = ServiceManager.CommandBars;

      // These six commands carry only the Enabled flag, and this class attaches no handlers for
      // them.
      commandService.AddCommand("ListMembers", "Language", "Edit", SR.EditListMembersCmdText, SR.EditListMembersCmdToolTip, 1909, CommandFlags.Enabled);
      commandService.AddCommand("ParameterInfo", "Language", "Edit", SR.EditParameterInfoCmdText, SR.EditParameterInfoCmdToolTip, 1910, CommandFlags.Enabled);
      commandService.AddCommand("QuickInfo", "Language", "Edit", SR.EditQuickInfoCmdText, SR.EditQuickInfoCmdToolTip, 1911, CommandFlags.Enabled);
      commandService.AddCommand("CompleteWord", "Language", "Edit", SR.EditCompleteWordCmdText, SR.EditCompleteWordCmdToolTip, 1912, CommandFlags.Enabled);
      commandService.AddCommand("CommentCode", "Language", "Edit", SR.EditCommentCodeCmdText, SR.EditCommentCodeCmdToolTip, 1915, CommandFlags.Enabled);
      commandService.AddCommand("UncommentCode", "Language", "Edit", SR.EditUncommentCodeCmdText, SR.EditUncommentCodeCmdToolTip, 1916, CommandFlags.Enabled);

      // Only these two add the DropDown flag, and neither gets a button in this method.
      commandService.AddCommand("GotoDefinition", "Language", "Edit", SR.GotoDefinitionCmdText, SR.GotoDefinitionCmdToolTip, 430, CommandFlags.Enabled | CommandFlags.DropDown);
      commandService.AddCommand("GotoDeclaration", "Language", "Edit", SR.GotoDeclarationCmdText, SR.GotoDeclarationCmdToolTip, 431, CommandFlags.Enabled | CommandFlags.DropDown);

      // The submenu is created before the buttons below that target "CREditCodeCompletionMenu" by
      // its id.
      commandBarService.AddCommandBar(CommandBarType.Menu, "CREditCodeCompletionMenu", SR.EditCodeCompletionBar_DisplayName, "CREditMenu", 3040, true, null, null, Guid.Empty);

      // All six commands go onto the "Text" bar. Below, only comment and uncomment also go to
      // "CREditAdvancedMenu", and only the four completion commands go to the new submenu, with
      // the same 510 to 540 values.
      commandBarService.AddBarControl(CommandBarControlType.Button, "ListMembers", "Language", "Text", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "ParameterInfo", "Language", "Text", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "QuickInfo", "Language", "Text", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "CompleteWord", "Language", "Text", 540, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "CommentCode", "Language", "Text", 1510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "UncommentCode", "Language", "Text", 1520, null);

      commandBarService.AddBarControl(CommandBarControlType.Button, "CommentCode", "Language", "CREditAdvancedMenu", 554, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "UncommentCode", "Language", "CREditAdvancedMenu", 555, null);

      commandBarService.AddBarControl(CommandBarControlType.Button, "ListMembers", "Language", "CREditCodeCompletionMenu", 510, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "ParameterInfo", "Language", "CREditCodeCompletionMenu", 520, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "QuickInfo", "Language", "CREditCodeCompletionMenu", 530, null);
      commandBarService.AddBarControl(CommandBarControlType.Button, "CompleteWord", "Language", "CREditCodeCompletionMenu", 540, null);

      // InsertTemplate is added last and appears only in the completion submenu, not on the "Text"
      // bar.
      commandService.AddCommand("InsertTemplate", "Language", "Edit", SR.EditInsertTemplateCmdText, SR.EditInsertTemplateCmdTooltip, 429, CommandFlags.Enabled);
      commandBarService.AddBarControl(CommandBarControlType.Button, "InsertTemplate", "Language", "CREditCodeCompletionMenu", 1010, null);
    }

    /// <summary>
    /// Binds the Exec and QueryStatus handlers of InsertTemplate to the given target, so they apply
    /// wherever that target is used.
    /// </summary>
    public static void RegisterTemplateHandlers(ICommandTarget cmdTarget)
    {
      cmdTarget.RegisterCommandHandlers("InsertTemplate", "Language", new CommandHandler(EditInsertTemplate_Exec), new CommandHandler(EditInsertTemplate_QueryStatus));
    }

    /// <summary>
    /// Yields null when the text editor service is not loaded; otherwise returns the service's
    /// active editor.
    /// </summary>
    static ITextEditor ActiveEditor
    {
      get
      {
        if (!ServiceManager.IsServiceLoaded(typeof(ITextEditorService)))
          return null;
        return ServiceManager.TextEditors.ActiveEditor;
      }
    }

    /// <summary>
    /// True only for a non-null editor whose control has input focus and which is not read-only, so
    /// an open but unfocused editor makes the command unavailable.
    /// </summary>
    static bool IsValidEditor(ITextEditor editor)
    {
      return editor != null && (editor as Control).Focused && !editor.ReadOnly;
    }

    /// <summary>
    /// Visible and Enabled are set to the same value, so the command is either shown and usable or
    /// hidden; it also needs the active editor to have a non-null Source.
    /// </summary>
    static void EditInsertTemplate_QueryStatus(ICommand command, ref CommandStatus status, object param)
    {
      command.Visible = IsValidEditor(ActiveEditor) && !ActiveEditor.ReadOnly && ActiveEditor.Source != null; 
      command.Enabled = command.Visible;
    }

    /// <summary>
    /// Passes null to InsertCodeSnippet and does not recheck the editor itself; the status handler
    /// above decides when the command is enabled.
    /// </summary>
    static void EditInsertTemplate_Exec(ICommand command, ref CommandStatus status, object param)
    {
      ITextEditor editor = ActiveEditor;
      editor.InsertCodeSnippet(null);
    }
}
