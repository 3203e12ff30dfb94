/*
 * Horizontal scroll bar for the data grid that can be blocked: blocking disables the native window
 * but leaves the Enabled property alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Localization;
using JallaRel.Common;

namespace Devart.SytaTor
{
	public class DataGridHScroll : HCrkScrollBar
	{
		private AppearanceObject sa, asb;
		private bool _Blocked = false;

		public DataGridHScroll()
		{
			sa = new AppearanceObject("ScrollBar");
			asb = new AppearanceObject("ScrollBar Back");
			asb.BackColor = SystemColors.WindowText;
		}

		public bool Blocked
		{
			set
			{
				// Passing 0 disables the native window and 1 re-enables it. BeginUpdate/EndUpdate
				// then forces a repaint in the new state.
				UnsafeNativeMethods.EnableWindow(Handle, value ? 0 : 1);
				_Blocked = value;
				BeginUpdate();
				EndUpdate();
			}
			get
			{
				return _Blocked;
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// While blocked, enabled-change notifications are swallowed, including those raised by
			// OnPaint's own toggling.
			if (!Blocked)
			{
				base.OnEnabledChanged (e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Enabled is forced off only for base painting, so the bar draws greyed, and is then
			// restored.
			bool flag = Enabled;

			if (Blocked)
			{
				Enabled = false;
			}

			base.OnPaint(e);

			if (Blocked)
			{
				Enabled = flag;
			}
		}
	}
}
