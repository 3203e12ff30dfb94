/*
 * Wraps a list box so that a tooltip string, a one-time reordering of the current items and a
 * read-only SelectedValue sit on top of the base control. The ToolTip component it owns is
 * disposed with it. Sorting rebuilds the item list rather than keeping it sorted, so items added
 * later keep their insertion order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// List box with a tooltip text, optional sorting of its items by text, and the selected item
	/// as SelectedValue.
	/// </summary>
	public class ImageListBoxControl : DevExpress.XtraEditors.ListBoxControl, ISupportInitialize
	{
		private ToolTip toolTip = new ToolTip();
		private string toolTipText = string.Empty;
		private SortOrder sortOrder = SortOrder.None;

		public string ToolTip
		{
			get { return toolTipText; }
			set
			{
				if (toolTipText == value)
					return;
				toolTipText = value ?? string.Empty;
				toolTip.SetToolTip(this, toolTipText);
			}
		}

		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set
			{
				sortOrder = value;
				// With None or fewer than two items the order is left as is, so setting None never
				// brings back an earlier order.
				if (value == SortOrder.None || Items.Count < 2)
					return;
				object selected = SelectedItem;
				ArrayList items = new ArrayList();
				for (int i = 0; i < Items.Count; i++)
					items.Add(Items[i]);
				items.Sort(new ObjectToStringComparer());
				if (value == SortOrder.Descending)
					items.Reverse();
				Items.BeginUpdate();
				Items.Clear();
				Items.AddRange(items);
				Items.EndUpdate();
				// Clearing the items drops the selection, so the selected object is found again by
				// IndexOf after the rebuild.
				if (selected != null)
					SelectedIndex = Items.IndexOf(selected);
			}
		}

		public new object SelectedValue
		{
			get { return SelectedItem; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
