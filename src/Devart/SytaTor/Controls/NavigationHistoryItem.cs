/*
 * Defines a WinForms Timer that carries one NavigationHistoryItem, and that item type: a pair of a
 * path string and an IHierarchy.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Controls;

namespace Devart.SytaTor.Controls
{
	internal class NavigationTimer : Timer
	{
		/// <summary>
		/// Passing the container adds the timer to it, so it is disposed along with the container's
		/// other components.
		/// </summary>
		public NavigationTimer(IContainer container)
			: base(container)
		{
		}

		NavigationHistoryItem _navigationItem;

		public NavigationHistoryItem NavigationItem
		{
			get
			{
				return _navigationItem;
			}
			set
			{
				_navigationItem = value;
			}
		}
	}

	internal struct NavigationHistoryItem
	{
		/// <summary>
		/// Empty pairs an empty path with a null hierarchy. A default struct instance has a null
		/// path instead.
		/// </summary>
		public static readonly NavigationHistoryItem Empty = new NavigationHistoryItem(string.Empty, null);

		public string path;
		public IHierarchy hierarchy;

		public NavigationHistoryItem(string path, IHierarchy hierarchy)
		{
			this.path = path;
			this.hierarchy = hierarchy;
		}
	}
}
