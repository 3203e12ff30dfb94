/*
 * Adds a single Refresh item to the context menu of a hierarchy type, in the "Standard" command
 * group. The update handler keeps the item visible but enables it only for a hierarchy that is not
 * already refreshing, and the invoke handler starts a refresh with a null argument.
 */
using System;
using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor
{
	/// <summary>
	/// Context menu of a whole hierarchy: offers Refresh.
	/// </summary>
	public class HierarchyPopupProvider : PopupProvider
	{
		public HierarchyPopupProvider(Type hierarchyType)
			: base(hierarchyType, "Standard", string.Empty)
		{
		}

		protected override void Initialize(string commandGroup, string commandPrefix)
		{
			RegisterCommandInfo("Refresh", "Standard", 207, CommandBarControlType.MenuItem);
			RegisterCommandHandlers("Refresh", "Standard", OnRefreshInvoke, OnRefreshUpdate);
		}

		protected virtual void OnRefreshUpdate(ICommand command, ref CommandStatus status, object instance)
		{
			IHierarchy hierarchy = instance as IHierarchy;
			// Disabling the item while IsRefreshing is true keeps a second refresh from starting
			// while one is still running.
			command.Enabled = hierarchy != null && !hierarchy.IsRefreshing;
			command.Visible = true;
		}

		protected virtual void OnRefreshInvoke(ICommand command, ref CommandStatus status, object instance)
		{
			IHierarchy hierarchy = instance as IHierarchy;
			// An instance that is not an IHierarchy is ignored.
			if (hierarchy != null)
				hierarchy.StartRefresh(null);
		}
	}
}
