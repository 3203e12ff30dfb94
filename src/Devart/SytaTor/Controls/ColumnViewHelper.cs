/*
 * Turns the grid's built-in context menus into bar-manager popup menus, applies shared setup to a
 * column view, and defines a position made of a row-index path plus a column. The ColumnViewHelper
 * constructor sets the view's border from the window service's visual style and turns on
 * multi-select. DoShowGridMenu takes a grid menu event and a bar manager and shows a bar popup
 * copied from the grid's menu. Each copied button keeps the original menu item in its Tag, so a
 * click is routed back through that item's own click event. SearchPosition compares positions by
 * their row-index lists and then by column.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor.Controls
{
	#region SearchPosition class

	/// <summary>
	/// Holds a path of row indexes (viewLocation) and a column index. The operators compare these
	/// contents, while Equals and GetHashCode keep object's reference-based behaviour, so Equals is
	/// true only for the same instance.
	/// </summary>
	internal class SearchPosition
	{
		public System.Collections.Generic.List<int> viewLocation;
		public int column;

		public SearchPosition(int[] rowArray, int column)
		{
			// Copies the array into a new list, so later changes to the caller's array do not move
			// this position.
			viewLocation = new System.Collections.Generic.List<int> (rowArray);
			this.column = column;
		}

        /// <summary>
        /// Overwrites this instance with a copy of another position's path and column. The list is
        /// copied, not shared, so the two positions can change independently.
        /// </summary>
        public void Clone(SearchPosition original)
        {
            viewLocation = new System.Collections.Generic.List<int>(original.viewLocation);
            column = original.column;
        }

		/// <summary>
		/// Equal only when the paths have the same length, every entry matches and the columns
		/// match. For example, [2,5] col 1 == [2,5] col 1, but [2,5] col 1 does not equal [2,5,0]
		/// col 1.
		/// </summary>
		public static bool operator == (SearchPosition p1, SearchPosition p2)
		{
			if ((p1.viewLocation.Count == p2.viewLocation.Count) && (p1.column == p2.column))
			{
				for (int i = 0; i < p1.viewLocation.Count; i++)
				{
					int val1 = (int)p1.viewLocation[i];
					int val2 = (int)p2.viewLocation[i];
					if (val1 != val2)
						return false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks the column first, then the path length, then each entry, and returns the exact
		/// negation of ==.
		/// </summary>
		public static bool operator != (SearchPosition p1, SearchPosition p2)
		{
			if (p1.column != p2.column)
				return true;

			if (p1.viewLocation.Count == p2.viewLocation.Count)
			{
				for (int i = 0; i < p1.viewLocation.Count; i++)
				{
					int val1 = p1.viewLocation[i];
					int val2 = p2.viewLocation[i];
					if (val1 != val2)
						return true;
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Lexicographic order: the first differing row index decides. If one path is a prefix of
		/// the other, the longer path counts as greater, and only equal paths fall back to the
		/// column. Examples: [1,3] &gt;= [1,2,9] is true at index 1, [1,2] &gt;= [1,2,0] is false,
		/// and [1,2] col 4 &gt;= [1,2] col 4 is true.
		/// </summary>
		public static bool operator >= (SearchPosition p1, SearchPosition p2)
		{
			int iLength = Math.Min(p1.viewLocation.Count, p2.viewLocation.Count) - 1;
			for (int i = 0; i <= iLength; i++)
			{
				int val1 = p1.viewLocation[i];
				int val2 = p2.viewLocation[i];
				if (val1 > val2)
					return true;
				else if (val1 != val2)
					return false;
			}
			if (p1.viewLocation.Count > p2.viewLocation.Count)
				return true;
			else if ((p1.viewLocation.Count == p2.viewLocation.Count) && (p1.column >= p2.column))
				return true;
			return false;
		}

		/// <summary>
		/// Mirror of &gt;=: [1,2] &lt;= [1,2,0] is true because the shorter prefix sorts first.
		/// With equal paths, the column decides.
		/// </summary>
		public static bool operator <= (SearchPosition p1, SearchPosition p2)
		{
			int	iLength = Math.Min(p1.viewLocation.Count, p2.viewLocation.Count) - 1;
			for (int i = 0; i <= iLength; i++)
			{
				int val1 = p1.viewLocation[i];
				int val2 = p2.viewLocation[i];
				if (val1 < val2)
					return true;
				else if (val1 != val2)
					return false;
			}
			if (p1.viewLocation.Count < p2.viewLocation.Count)
				return true;
			else if ((p1.viewLocation.Count == p2.viewLocation.Count) && (p1.column <= p2.column))
				return true;
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		public override bool Equals(object obj)
		{
			return base.Equals (obj);
		}
	}
	#endregion
	
	public class ColumnViewHelper
	{
		protected ColumnView view;
		protected BarManager barManager;

		public ColumnViewHelper(ColumnView/*!*/ view)
		{
			this.view = view;

			// The Office2003 style gets a borderless view. Any other style, or no loaded window
			// service, gets the default border.
			if(ServiceManager.IsServiceLoaded(typeof(IWindowService)) && ServiceManager.Windows.Style == VisualStyle.Office2003)
			{
				view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			}
			else
			{
				view.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			}
			
			view.OptionsSelection.MultiSelect = true;
		}

		/// <summary>
		/// Only drops the view reference; nothing else is released here.
		/// </summary>
		public void Dispose()
		{
			view = null;
		}

		/// <summary>
		/// Allow is cleared in every case, so when CreateBarPopupMenu returns null (group menus, or
		/// no bar manager) no menu appears at all. The event point is in grid-control coordinates
		/// and is converted to screen coordinates for ShowPopup.
		/// </summary>
		public static void DoShowGridMenu(BarManager barManager, GridMenuEventArgs e)
		{
			PopupMenu menu = CreateBarPopupMenu(barManager, e.MenuType, e.Menu);
			e.Allow = false;
			if (menu != null)
			{
				menu.ShowPopup(e.Menu.View.GridControl.PointToScreen (e.Point));
			}
		}
		
		/// <summary>
		/// Mirrors the grid menu item by item, skipping only the item tagged as the footer Sum
		/// command.
		/// </summary>
		private static PopupMenu CreateBarPopupMenu(BarManager barManager, GridMenuType gmt, GridViewMenu popupMenu)
		{
			if(gmt == GridMenuType.Group ||
				barManager == null)
			{
				return null;
			}

			PopupMenu result = new PopupMenu(barManager);
			for (int i = 0; i < popupMenu.Items.Count; i++)
			{
				DevExpress.Utils.Menu.DXMenuItem item = popupMenu.Items[i];
				if (((item.Tag is GridStringId)) && ((((GridStringId)(item.Tag)) == GridStringId.MenuFooterSum)))
				{
					continue;
				}

				BarButtonItem btnItem = new BarButtonItem
					(barManager, item.Caption);
				
				if (item.Image != null)
				{
					// Clears the image-list index so the copied image set as Glyph is the one
					// shown.
					btnItem.ImageIndex = -1;
					btnItem.Glyph = item.Image;
				}
				
				btnItem.Enabled = item.Enabled;
				// Every button is check-style. Only check items copy their Checked state into
				// Down; other buttons stay up.
				btnItem.ButtonStyle = BarButtonStyle.Check;
				if(item is DevExpress.Utils.Menu.DXMenuCheckItem)
				{
					btnItem.Down = ((DevExpress.Utils.Menu.DXMenuCheckItem)item).Checked;
				}
				result.AddItem(btnItem);
				// BeginGroup is set on the item's link, which exists only after AddItem, so this
				// must follow that call.
				btnItem.Links[0].BeginGroup  = item.BeginGroup;

				// The original grid menu item is stored for PopupMenu_ItemClick.
				btnItem.Tag = popupMenu.Items[i];

				btnItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(PopupMenu_ItemClick);
			}
			return result;
		}

		/// <summary>
		/// Forwards the click to the grid menu item stored in Tag, so the grid runs its own action
		/// for it.
		/// </summary>
		protected static void PopupMenu_ItemClick(object sender, ItemClickEventArgs e)
		{
			((DevExpress.Utils.Menu.DXMenuItem)e.Item.Tag).GenerateClickEvent ();
		}

		
		#region Properties
		
		/// <summary>
		/// Holds a bar manager set by the owner; the static menu methods take theirs as a parameter
		/// instead.
		/// </summary>
		public BarManager BarManager
		{
			get { return this.barManager; }
			set { this.barManager = value; }
		}

		#endregion
	}
}
