/*
 * Plugs code templates into the shell as a module. SetupUI registers the command group, the view
 * command, a menu item and the service's own commands. Attach then binds the view command to a
 * handler that activates the templates tool window. The module also acts as a factory, handing out
 * the tool window control, the template manager service and the option group only for their own
 * ids.
 */
using System;
using System.Runtime.InteropServices;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.CodeTemplates
{
	/// <summary>
	/// Represents the code templates module of the SytaTor shell.
	/// </summary>
	[Guid( "B227D8BF-88C5-4EFA-9F7B-587528E3DA19" )]
	public class CodeTemplatesModule : CommandTargetHelper, IModule, IModuleServiceProvider, IOptionProvider
	{
		#region Constructors
		public CodeTemplatesModule()
		{
		}
		#endregion

		#region IModule Members

		public void Attach()
		{
            // Binds the "CodeTemplates" command, which SetupUI adds to the view category, to the
            // handler that shows the tool window.
            RegisterCommandHandlers( "CodeTemplates", "CodeTemplates", ViewCodeTemplatesHandler, null );
		}

		public void Detach()
		{
		}
        
        public void SetupUI()
        {
            ICommandService commandService = ServiceManager.Commands;
            commandService.RegisterCommandGroup( "CodeTemplates", typeof( CodeTemplatesModule ).GUID );            
            commandService.AddCommand( "CodeTemplates", "CodeTemplates", "View", CodeTemplatesSR.ViewCodeTemplatesCmdText, CodeTemplatesSR.ViewCodeTemplatesCmdToolTip, 138, CommandFlags.None );

            ICommandBarService cbs = ServiceManager.CommandBars;
            cbs.AddBarControl( CommandBarControlType.BarMenuItem, "CodeTemplates",
                "CodeTemplates", "CRViewMenu", 0x604, null );

            CodeTemplateService.RegisterCommands();
        }

		#endregion

		#region IModuleServiceProvider Members

		public IToolWindowControl CreateToolWindowControl( Guid windowId )
		{
			// Any other window id yields null.
			if( windowId == ConfigRes.CodeTemplatesWindowId )
				return new CodeTemplatesControl();

			return null;
		}

		public object GetService( Guid serviceId )
		{
			// Each call builds a new CodeTemplateService, so each request registers popup
			// providers and reads the registry again.
			if( serviceId == typeof( ICodeTemplateManager ).GUID )
				return new CodeTemplateService();

			return null;
		}

		public object GetService( Type serviceType )
		{
			if( serviceType == null )
				return null;
			// Matches by the type's GUID, so it returns the same thing as the Guid overload.
			return GetService( serviceType.GUID );
		}

		#endregion

        #region Commands

        private void ViewCodeTemplatesHandler( ICommand sender, ref CommandStatus status, object data )
        {
            IWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
            window.Activate();
        }
		#endregion

        #region IOptionProvider Members

        public IOptionGroup CreateOptionGroup( string id )
        {
            // Only the "CodeTemplates" id yields a group; CreateOptionPage always returns null.
            if (id == "CodeTemplates")
                return new CodeTemplatesOptionGroup();

            return null;
        }

        public IOptionPage CreateOptionPage( string id )
        {
            return null;
        }

        #endregion
    }
}
