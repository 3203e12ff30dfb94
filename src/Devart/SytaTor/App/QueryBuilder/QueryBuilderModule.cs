/*
 * Adds the Feedback and About commands to the Help menu under the "QueryBuilder" command group.
 * SetupUI registers the group and both commands, then places each as a button on the help menu
 * bar. Attach binds a handler to each command, using the same command name and group. Feedback
 * opens the product's feedback address in a new window, and About shows the product information,
 * both read from the shell's ProductInfo. The module provides no tool windows.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Devart.SytaTor.Utils;
using Devart.SytaTor;

namespace Devart.SytaTor.App.QueryBuilder
{
	/// <summary>
	/// SetupUI reads this fixed GUID back through GetType().GUID and uses it as the command group's
	/// identifier, so changing it changes that identifier.
	/// </summary>
	[
		GuidAttribute ("66371269-AB93-479c-B8CF-954CF8DDDC49")
    ]
	public sealed class QueryBuilderModule : CommandTargetHelper, IModule
	{
        #region Constant values ...
        private const string PackageName = "QueryBuilder";
        #endregion

		#region IModule Members ...
        private void OnHelpFeedback(ICommand command, ref CommandStatus status, object param)
        {
            MiscUtils.OpenLinkNewWindow(ServiceManager.Shell.ProductInfo.Feedback);
        }

        private void OnHelpAbout(ICommand command, ref CommandStatus status, object param)
        {
            ShowAboutInformation.AboutbtnClick(ServiceManager.Shell.ProductInfo);
        }

		public void Attach()
		{
            // The command names and PackageName here match the ones passed to AddCommand in
            // SetupUI.
            RegisterCommandHandlers("Feedback", PackageName, OnHelpFeedback, null);
            RegisterCommandHandlers("About", PackageName, OnHelpAbout, null);
		}

		public void Detach()
		{
        }

        public void SetupUI()
        {
            ICommandService commands = ServiceManager.Commands;
            ICommandBarService commandBars = ServiceManager.CommandBars;

            commands.RegisterCommandGroup(PackageName, GetType().GUID);

            commands.AddCommand("Feedback", PackageName, "Help", SR.HelpFeedBackPageCmdText, SR.HelpFeedBackPageCmdTooltip, -1, CommandFlags.None);

            commands.AddCommand("About", PackageName, "Help", SR.HelpAboutCmdText, SR.HelpAboutCmdTooltip, -1, CommandFlags.None);

            commandBars.AddBarControl(CommandBarControlType.Button, "Feedback", PackageName, "CRHelpMenu", 2020, null);

            commandBars.AddBarControl(CommandBarControlType.Button, "About", PackageName, "CRHelpMenu", 2030, null);
        }

        public IToolWindowControl CreateToolWindowControl(Guid windowId)
        {
            // Returns null for every window id.
            return null;
        }
		#endregion
	}
}
