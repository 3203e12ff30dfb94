/*
 * Adds two context-menu commands to the template tree: one inserts a snippet into a document and
 * one adds a subfolder. Each update handler enables and shows its command only when the clicked
 * item has the right type and passes its existence or validity check. That check also refreshes
 * the item's overlay. Each command handler then acts on the same item.
 */
using System;
using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor.CodeTemplates
{
  public sealed class CodeTemplatePopupProvider : PopupProvider
  {
    public CodeTemplatePopupProvider(Type objectType)
      : base(objectType, String.Empty, String.Empty)
    {

    }

    protected override void Initialize(string commandGroup, string commandPrefix)
    {
      // InsertIntoDocument is registered in the CodeTemplates group and AddFolder in the Standard
      // group, each paired with its own execute and update handlers.
      RegisterCommandInfo("InsertIntoDocument", "CodeTemplates",
        210, CommandBarControlType.MenuItem);
      RegisterCommandHandlers("InsertIntoDocument", "CodeTemplates",
        new CommandHandler(OnInsertSnippetCommand),
        new CommandHandler(OnInsertSnippetUpdate));

      RegisterCommandInfo("AddFolder", "Standard",
        210, CommandBarControlType.MenuItem);
      RegisterCommandHandlers("AddFolder", "Standard",
        new CommandHandler(OnAddFolderCommand),
        new CommandHandler(OnAddFolderUpdate));
    }

    #region Support script methods

    #region OnInsertSnippetCommandUpdate

    private void OnInsertSnippetUpdate(ICommand sender,
      ref CommandStatus UpdateStatus, object userdata)
    {
      CodeTemplateNode node = userdata as CodeTemplateNode;
      // Visible always follows Enabled, so an invalid snippet hides the command instead of only
      // greying it out.
      sender.Enabled = node != null && node.CheckValid();
      sender.Visible = sender.Enabled;
    }
    #endregion

    #region OnInsertSnippetCommand

    private void OnInsertSnippetCommand(ICommand sender,
      ref CommandStatus UpdateStatus, object userdata)
    {
      (userdata as CodeTemplateNode).InsertTemplate();
    }

    #endregion

    #region OnAddFolderUpdate

    private void OnAddFolderUpdate(ICommand sender,
      ref CommandStatus UpdateStatus, object userdata)
    {
      CodeTemplateCollection collection =
        userdata as CodeTemplateCollection;

      // A folder that no longer exists on disk hides the command and gets its missing mark in the
      // tree.
      sender.Enabled = collection != null && collection.CheckFolderExists();
      sender.Visible = sender.Enabled;
    }

    #endregion

    #region OnAddFolderCommand

    private void OnAddFolderCommand(ICommand sender,
      ref CommandStatus UpdateStatus, object userdata)
    {
      (userdata as CodeTemplateCollection).AddNewFolder();
    }
    #endregion

    #endregion

  }
}
