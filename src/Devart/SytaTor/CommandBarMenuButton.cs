/*
 * Command bar button with a submenu whose dropdown opens only while its bar item is enabled.
 */
using System.Windows.Forms;
using Devart.SytaTor.Interfaces;
using DevExpress.XtraBars;

namespace Devart.SytaTor
{
	internal sealed class CommandBarMenuButton : SubMenuBarItem
	{
        // Constructors
        public CommandBarMenuButton(IBarCommandBar commandBar, CommandBarControlType controlType, ICommand command, int position)
            : base(commandBar, controlType, command, position)
        {
        }

        protected override void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen)
        {
            // This replaces whatever value came in through canOpen rather than combining with it.
            canOpen = BarItem.Enabled;
        }
    }
}
