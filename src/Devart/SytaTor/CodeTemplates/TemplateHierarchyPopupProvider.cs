using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.CodeTemplates
{
	/// <summary>
	/// Represents a provider of the code template hierarchy popup.
	/// </summary>
	public class TemplateHierarchyPopupProvider : HierarchyPopupProvider
	{
		#region Constants ================================================================
		private const int TogglePreviewId = 220;
		#endregion Constants

		#region Instance Management ================================================================

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateHierarchyPopupProvider"/> class.
		/// </summary>
		public TemplateHierarchyPopupProvider()
			: base(typeof(CodeTemplateHierarchy))
		{
		}

		#endregion Instance Management


		#region Command Info and Handlers ================================================================

		/// <summary>
		/// Registers commands.
		/// </summary>
		/// <param name="commandGroup">The command group.</param>
		/// <param name="commandPrefix">The command prefix.</param>
		protected override void Initialize(string commandGroup, string commandPrefix)
		{
			base.Initialize(commandGroup, commandPrefix);

			RegisterCommandInfo("TogglePreview", "CodeTemplates", TogglePreviewId,
				CommandBarControlType.Button);

			RegisterCommandHandlers("TogglePreview", "CodeTemplates",
				OnTogglePreview, OnUpdateTogglePreview);
		}

		/// <summary>
		/// Called on update the "Refresh" command.
		/// </summary>
		/// <param name="command">The command object.</param>
		/// <param name="status">The command status.</param>
		/// <param name="instance">The hierarchy instance.</param>
		protected override void OnRefreshUpdate(ICommand command, ref CommandStatus status, object instance)
		{
			// The hierarchy comes from the tool window's current selection, not from the instance
			// argument. Refresh is enabled only while the root folder exists on disk.
			var toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
			var hierarchy = ((CodeTemplatesControl)toolWindow.HostedControl).CurrentHierarchy;
			command.Enabled = hierarchy != null && hierarchy.RootTemplateCollection.Exists;
			command.Visible = true;
		}

		/// <summary>
		/// Called to refresh the <see cref="CodeTemplateHierarchy"/> object.
		/// </summary>
		/// <param name="command">The command object.</param>
		/// <param name="status">The command status.</param>
		/// <param name="instance">The hierarchy instance.</param>
		protected override void OnRefreshInvoke(ICommand command, ref CommandStatus status, object instance)
		{
			var toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
			var hierarchy = ((CodeTemplatesControl)toolWindow.HostedControl).CurrentHierarchy;
			if (hierarchy != null)
				hierarchy.StartRefresh(null);
		}

		private void OnUpdateTogglePreview(ICommand command, ref CommandStatus status, object instance)
		{
			var toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
			// If the tool window is not hosting a CodeTemplatesControl, the as-cast gives null and
			// this line throws.
			command.Checked = (toolWindow.HostedControl as CodeTemplatesControl).IsPreviewShown;
		}

		private void OnTogglePreview(ICommand command, ref CommandStatus status, object instance)
		{
			var toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
			(toolWindow.HostedControl as CodeTemplatesControl).TogglePreview();
		}
		#endregion Command Info and Handlers
	}
}
