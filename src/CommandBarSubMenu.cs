/*
 * A submenu bar that sends command status queries and invocations to its owning PopupCommandBar
 * and fills its items only when it first pops up.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using DevExpress.XtraBars;
using Devart.SytaTor;

internal sealed class CommandBarSubMenu : ChildCommandBar
{
  private PopupCommandBar commandContainer = null;

  public CommandBarSubMenu(PopupCommandBar commandContainer, BarManager barManager, ICommandBar parent, string name, string caption, int imageIndex, ICommand command)
    :base(barManager, parent, name, caption, imageIndex, command, Guid.Empty)
  {
    this.commandContainer = commandContainer;
  }

  public override CommandStatus UpdateCommand(ICommandBarControl control)
  {
    return commandContainer.UpdateCommand(control);
  }

  public override CommandStatus InvokeCommand(ICommandBarControl control)
  {
    return commandContainer.InvokeCommand(control);
  }

  protected override void subMenu_BeforePopup(object sender, EventArgs e)
  {
    // The flag is set before AddPopupItems runs, so the container adds items under this menu's
    // name once; the controls are refreshed on every popup.
    if (!hasPopupItems)
    {
      hasPopupItems = true;
      commandContainer.AddPopupItems(this, name);
    }
    UpdateControls();
  }
}
