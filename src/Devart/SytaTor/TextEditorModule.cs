/*
 * Plugs the text editor into the host as a module. Attach registers the find/replace commands, and
 * SetupUI registers the TextEditor command group under this class's GUID and creates the
 * resources. The factory methods map GUID or string ids to tool windows, option groups and option
 * pages, and return null for any id they do not know. The only service offered is
 * ITextEditorService, which is built on first request and kept until Detach clears it; the next
 * request after that builds a new one.
 */
using Devart.SytaTor.Utils;
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	/// <summary>
	/// Implements the IModule interface, which allows the module to be plugged in to main Form through Module Manager.
	/// </summary>
	[Guid("A400785A-ABFC-4E69-AC95-047527AEF76A")]
	public class TextEditorModule : CommandTargetHelper, IModule, IModuleServiceProvider, IOptionProvider
	{
		#region Member fields
		private TextEditorService _service;
		#endregion

		#region Constructor
		public TextEditorModule()
		{
		}
		#endregion

		#region IModule implementation

		public void Attach()
		{
			FindReplaceCommands.RegisterCommands(this);
		}

		public void Detach()
		{
			_service = null;
		}
		#endregion IModule implementation

		#region IModuleUI implementation

		public void SetupUI()
		{
			// Register package commands group
			ServiceManager.Commands.RegisterCommandGroup("TextEditor", typeof(TextEditorModule).GUID);
			// Create Resources for modules
			TextEditorRes.CreateResources();
		}

		public IToolWindowControl CreateToolWindowControl(Guid id)
		{
			if (id == ConfigRes.FindReplaceWindowId)
				return (IToolWindowControl)(object)TextEditorService.FindReplaceControlCreator();
			else if (id == ConfigRes.FindResultsWindowId)
				return (IToolWindowControl)(object)TextEditorService.FindResultsControlCreator();
			else
				return null;
		}
		#endregion IModuleUI implementation

		#region IModuleServiceProvider Members

		public object GetService(Guid serviceId)
		{
			if (serviceId == typeof(ITextEditorService).GUID)
			{
				// Between creation and Detach, every request returns this same instance.
				if (_service == null)
					_service = new TextEditorService();
				return _service;
			}
			return null;
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == null)
				return null;
			// The lookup goes by the type's GUID, so only a type that carries the
			// ITextEditorService GUID gets the service.
			return GetService(serviceType.GUID);
		}

		#endregion

		#region IOptionProvider Members

		public IOptionGroup CreateOptionGroup(string id)
		{
			if (id == "Text")
				return new TextOptionGroup();
			else
				return null;
		}

		public IOptionPage CreateOptionPage(string id)
		{
			switch (id)
			{
				case "TextGeneral":
					return new TextEditorGeneralOptions();
				case "TextFontColors":
					return new TextEditorFontColorsOptions();
				case "TextTabs":
					return new TextEditorTabsOptions();
				default:
					return null;
			}
		}
		#endregion

	}


}
