/*
 * Grid view for the data editor that applies row colours and best-fit behaviour from the
 * DataEditor options group and reapplies them when that group changes. Construction reads the
 * options, hooks the cell, group-row and editor events, and subscribes to option changes; Dispose
 * undoes those subscriptions. The grid control's Load event, moved across controls in
 * SetGridControl, triggers BestFit. Factory overrides plug in DataColumnViewHelper, a data
 * controller that refreshes without keeping rows, and scroll info that produces DataGridHScroll.
 */
using System;
using System.Data;
using System.Drawing;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Devart.SytaTor
{
	public class DataGridView : Devart.SytaTor.Controls.CustomGridView
	{
		/// <summary>
		/// _bestFitAllColumns mirrors the BestFitColumns option, and _enableBestFitColumns is a
		/// per-view switch. BestFit runs only when both are true.
		/// </summary>
		private bool _bestFitAllColumns;
		private bool _enableBestFitColumns = true;
		/// <summary>
		/// Kept in a field so the same delegate instance can be removed from one grid control and
		/// added to another.
		/// </summary>
		EventHandler gridControlLoad;

		public DataGridView() : base()
		{
			this.OptionsNavigation.AutoFocusNewRow = true;
			this.OptionsView.ColumnAutoWidth = false;
			this.OptionsView.ShowGroupPanel = false;
			OptionsSelection.MultiSelect = true;

			// The unboxing cast requires the option value to be a bool.
			this._bestFitAllColumns = (bool)(ServiceManager.Options.GetValue("DataEditor","BestFitColumns"));

			SubscribeEvents();
			RefreshAppearance();

			gridControlLoad = new EventHandler(GridControl_Load);
			ServiceManager.Options.OptionsChanged += new Devart.SytaTor.OptionsChangedEventHandler(OptionsChanged);
		}
		
		public bool EnableBestFitColumns
		{
			get
			{
				return _enableBestFitColumns;
			}
			set
			{
				_enableBestFitColumns = value;
			}
		}
		
		/// <summary>
		/// The returned helper hooks this view's error and column-population events.
		/// </summary>
		protected override Devart.SytaTor.Controls.ColumnViewHelper CreateColumnViewHelper()
		{
			return new DataColumnViewHelper(this);
		}
		
		/// <summary>
		/// The returned controller always refreshes with useRowsKeeper set to false.
		/// </summary>
		protected override ViewDataController CreateDataController()
		{
			return new NoRowsKeeperDataController();
		}

		private void SubscribeEvents()
		{
			this.CustomDrawCell += new RowCellCustomDrawEventHandler(DataGridView_CustomDrawCell);
			this.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(DataGridView_CustomDrawGroupRow);
			this.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(DataGridView_CustomRowCellEdit);
		}

		/// <summary>
		/// A provider exception while reading a cell becomes a column error and a null value
		/// instead of propagating.
		/// </summary>
		public override object GetRowCellValue(int rowHandle, GridColumn column)
		{
			try
			{
				return base.GetRowCellValue(rowHandle, column);
			}
			catch(System.Data.Common.DbException e)
			{
                this.SetColumnError(column, e.Message);
				return null;
			}
		}

		/// <summary>
		/// Copies are new DataGridView instances bound to this view's grid control, so they get the
		/// same constructor setup.
		/// </summary>
		protected override DevExpress.XtraGrid.Views.Base.BaseView CreateInstance()
		{
			DataGridView grid = new DataGridView ();
			grid.SetGridControl (base.GridControl);
			return grid;
		}

		protected override ScrollInfo CreateScrollInfo()
		{
			return new DataGridScrollInfo(this);
		}

		/// <summary>
		/// Use* flags are set first so the colours below override the view's defaults. Odd, even,
		/// focused, selected and inactive colours come from the DataEditor options, while empty and
		/// group rows use system colours.
		/// </summary>
		public void RefreshAppearance()
		{
			OptionsView.EnableAppearanceEvenRow = true;
			OptionsView.EnableAppearanceOddRow  = true;

			this.Appearance.Empty.Options.UseBackColor = true;
			this.Appearance.Empty.Options.UseForeColor = true;
			this.Appearance.GroupRow.Options.UseBackColor = true;
			this.Appearance.GroupRow.Options.UseForeColor = true;
			this.Appearance.OddRow.Options.UseBackColor = true;
			this.Appearance.OddRow.Options.UseForeColor = true;
			this.Appearance.EvenRow.Options.UseBackColor = true;
			this.Appearance.EvenRow.Options.UseForeColor = true;
			this.Appearance.FocusedCell.Options.UseBackColor = true;
			this.Appearance.FocusedCell.Options.UseForeColor = true;
			this.Appearance.SelectedRow.Options.UseBackColor = true;
			this.Appearance.SelectedRow.Options.UseForeColor = true;
			this.Appearance.HideSelectionRow.Options.UseBackColor = true;
			this.Appearance.HideSelectionRow.Options.UseForeColor = true;

			this.Appearance.Empty.BackColor = SystemColors.Window;
			this.Appearance.Empty.ForeColor = SystemColors.WindowText;
			this.Appearance.GroupRow.BackColor = SystemColors.Control;
			this.Appearance.GroupRow.ForeColor = SystemColors.ControlText;

			this.Appearance.OddRow.BackColor = (Color)ServiceManager.Options.GetValue("DataEditor", "OddRowBackColor");
			this.Appearance.OddRow.ForeColor = (Color)ServiceManager.Options.GetValue("DataEditor", "OddRowForeColor");
			this.Appearance.EvenRow.BackColor = (Color)ServiceManager.Options.GetValue("DataEditor", "EvenRowBackColor");
			this.Appearance.EvenRow.ForeColor = (Color)ServiceManager.Options.GetValue("DataEditor", "EvenRowForeColor");
			this.Appearance.FocusedRow.BackColor = (Color)ServiceManager.Options.GetValue("DataEditor", "FocusedRowBackColor");
			this.Appearance.FocusedRow.ForeColor = (Color)ServiceManager.Options.GetValue("DataEditor", "FocusedRowForeColor");
			this.Appearance.FocusedCell.BackColor = (Color)ServiceManager.Options.GetValue("DataEditor", "FocusedCellBackColor");
			this.Appearance.FocusedCell.ForeColor = (Color)ServiceManager.Options.GetValue("DataEditor", "FocusedCellForeColor");
			this.Appearance.SelectedRow.BackColor = (Color)ServiceManager.Options.GetValue("DataEditor", "SelectedRowBackColor");
			this.Appearance.SelectedRow.ForeColor = (Color)ServiceManager.Options.GetValue("DataEditor", "SelectedRowForeColor");
			this.Appearance.HideSelectionRow.BackColor = (Color)ServiceManager.Options.GetValue("DataEditor", "InactiveRowBackColor");
			this.Appearance.HideSelectionRow.ForeColor = (Color)ServiceManager.Options.GetValue("DataEditor", "InactiveRowForeColor");
		}

		protected override void SetGridControl(GridControl/*!*/ newControl)
		{
			// The handler is taken off the old control before the base switches controls and is
			// added to the new one, so only the current control's Load runs BestFit.
			if (GridControl != null)
			{
				GridControl.Load -= gridControlLoad;
			}
			base.SetGridControl (newControl);
			if (GridControl != null)
			{
				GridControl.Load += gridControlLoad;
			}
		}

		private void GridControl_Load(object sender, EventArgs e)
		{
			BestFit();
		}

		protected override /*!*/ void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removing with new delegate instances works because delegates compare equal by
				// target and method.
				this.CustomDrawCell -= new RowCellCustomDrawEventHandler(DataGridView_CustomDrawCell);
				this.CustomDrawGroupRow -= new RowObjectCustomDrawEventHandler(DataGridView_CustomDrawGroupRow);
				this.CustomRowCellEdit -= new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(DataGridView_CustomRowCellEdit);

				ServiceManager.Options.OptionsChanged -= new Devart.SytaTor.OptionsChangedEventHandler(OptionsChanged);
			}

			base.Dispose (disposing);
		}

		private void BestFit()
		{
			// Example: with the option on but EnableBestFitColumns false, columns keep their
			// widths.
			if(!this._bestFitAllColumns || !this._enableBestFitColumns)
			{
				return;
			}

			foreach(GridColumn column in Columns)
			{
				column.BestFit();
			}
		}

		private void DataGridView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
			// Only cells of the focused row other than the focused cell are recoloured; everything
			// else keeps the view's own appearance.
			if (view == null || e.RowHandle != view.FocusedRowHandle || e.Column == view.FocusedColumn)
			{
				return;
			}

			// With more than one selected row, the focused row looks like the selection (active or
			// inactive by view focus). With one selected row, it uses the focused-row colours.
			if (view.SelectedRowsCount > 1)
			{
				if (view.IsFocusedView)
				{
					e.Appearance.BackColor = view.Appearance.SelectedRow.BackColor;
					e.Appearance.ForeColor = view.Appearance.SelectedRow.ForeColor;
				}
				else
				{
					e.Appearance.BackColor = view.Appearance.HideSelectionRow.BackColor;
					e.Appearance.ForeColor = view.Appearance.HideSelectionRow.ForeColor;
				}
			}
			else
			{
				e.Appearance.BackColor = view.Appearance.FocusedRow.BackColor;
				e.Appearance.ForeColor = view.Appearance.FocusedRow.ForeColor;
			}

			if(e.Appearance.BackColor == Color.Transparent)
			{
				// Transparent colours fall back to stripe colours: handle 0 gives 0 % 2 == 0 and
				// so OddRow, while handle 3 gives EvenRow. A negative handle such as -1 gives -1 %
				// 2 == -1 and so EvenRow. A transparent stripe colour falls back further to Empty.
				Color rowBackColor = (e.RowHandle % 2 == 0) ?
					view.Appearance.OddRow.BackColor : view.Appearance.EvenRow.BackColor;
				if (rowBackColor == Color.Transparent)
				{
					rowBackColor = view.Appearance.Empty.BackColor;
				}
				e.Appearance.BackColor = rowBackColor;
			}
			if(e.Appearance.ForeColor == Color.Transparent)
			{
				Color rowForeColor = (e.RowHandle % 2 == 0) ?
					view.Appearance.OddRow.ForeColor : view.Appearance.EvenRow.ForeColor;
				if (rowForeColor == Color.Transparent)
				{
					rowForeColor = view.Appearance.Empty.ForeColor;
				}
				e.Appearance.ForeColor = rowForeColor;
			}
		}

		/// <summary>
		/// Applies the same selection and focus colours to selected group rows. Transparent results
		/// fall back to the GroupRow colours rather than stripes.
		/// </summary>
		private void DataGridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
		{
			if (IsRowSelected(e.RowHandle))
			{
				if (this.SelectedRowsCount > 1)
				{
					if (this.IsFocusedView)
					{
						e.Appearance.BackColor = this.Appearance.SelectedRow.BackColor;
						e.Appearance.ForeColor = this.Appearance.SelectedRow.ForeColor;
					}
					else
					{
						e.Appearance.BackColor = this.Appearance.HideSelectionRow.BackColor;
						e.Appearance.ForeColor = this.Appearance.HideSelectionRow.ForeColor;
					}
				}
				else
				{
					e.Appearance.BackColor = this.Appearance.FocusedRow.BackColor;
					e.Appearance.ForeColor = this.Appearance.FocusedRow.ForeColor;
				}
			}

			if (e.Appearance.BackColor == Color.Transparent)
			{
				e.Appearance.BackColor = this.Appearance.GroupRow.BackColor;
			}
			if (e.Appearance.ForeColor == Color.Transparent)
			{
				e.Appearance.ForeColor = this.Appearance.GroupRow.ForeColor;
			}
		}

		private void DataGridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
		{
			// Sets the colours on the repository item itself, so every cell using that item is
			// affected.
			e.RepositoryItem.Appearance.BackColor = SystemColors.Window;
			e.RepositoryItem.Appearance.ForeColor = SystemColors.ControlText;
		}

		/// <summary>
		/// Only the DataEditor group matters: colours are always reapplied, but BestFit reruns only
		/// when BestFitColumns changed. Switching the option off leaves the current widths.
		/// </summary>
		protected void OptionsChanged(string groupId)
		{
			if(groupId == "DataEditor")
			{
				RefreshAppearance();

				bool _bestFitAllColumnsNew = (bool)(ServiceManager.Options.GetValue("DataEditor","BestFitColumns"));

				if(_bestFitAllColumnsNew != _bestFitAllColumns)
				{
					_bestFitAllColumns = _bestFitAllColumnsNew;
					BestFit();
				}
			}
		}
	}
}

/// <summary>
/// Ignores the caller's useRowsKeeper flag and always refreshes with it set to false.
/// </summary>
internal class NoRowsKeeperDataController : ViewDataController
{
	protected override void DoRefresh(bool useRowsKeeper)
	{
		base.DoRefresh (false);
	}
	protected override void DoRefreshCore(bool useRowsKeeper)
	{
		base.DoRefreshCore (false);
	}
}

/// <summary>
/// Supplies DataGridHScroll as the horizontal scroll bar, forced to left-to-right.
/// </summary>
internal class DataGridScrollInfo : ScrollInfo
{
	public DataGridScrollInfo (BaseView view) : base (view)
	{
	}

	protected override HCrkScrollBar CreateHScroll ()
	{
		Devart.SytaTor.DataGridHScroll res = new Devart.SytaTor.DataGridHScroll();
		res.RightToLeft = System.Windows.Forms.RightToLeft.No;
		return res;
	}
}
