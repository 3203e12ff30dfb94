// Stand-in for DevExpress.XtraGrid.Views.Grid: the table view, shown on a WinForms DataGridView in virtual mode, with master-detail rows and hit testing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
	/// <summary>
	/// Imitates the DevExpress grid table view by rendering it through a private DataGridView in
	/// virtual mode, which is created lazily on first access to Display and then fills cell text,
	/// error text and painting by calling back into the view by row handle. RefreshDisplay and
	/// SyncFocus push the view's columns, options, row count and focused cell into that control.
	/// Master-detail expansion keeps one detail view per expanded row handle in a dictionary, binds
	/// it to the relation list's detail list, and disposes it on collapse. Hit testing maps the
	/// DataGridView's own hit types onto GridHitTest values, and the option, appearance and style
	/// classes only hold settings that painting and layout read.
	/// </summary>
	public enum GridState { Normal, Editing, RowChanged }
	public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
	public enum GridMenuType { Column, Group, Footer, Summary, Row, User }
	public enum RowVisibleState { Hidden, Visible, Partially }

	public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);
	public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
	public delegate void CustomMasterRowEventHandler(object sender, CustomMasterRowEventArgs e);
	public delegate void MasterRowCanExpandEventHandler(object sender, MasterRowCanExpandEventArgs e);
	public delegate void MasterRowGetLevelDefaultViewEventHandler(object sender, MasterRowGetLevelDefaultViewEventArgs e);

	public class CustomRowCellEditEventArgs : EventArgs
	{
		public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
		{
			RowHandle = rowHandle;
			Column = column;
			RepositoryItem = repositoryItem;
		}

		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public RepositoryItem RepositoryItem { get; set; }
	}

	public class RowCellStyleEventArgs : EventArgs
	{
		public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
		{
			RowHandle = rowHandle;
			Column = column;
			Appearance = appearance;
		}

		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public AppearanceObject Appearance { get; private set; }
	}

	public class CustomMasterRowEventArgs : EventArgs
	{
		public CustomMasterRowEventArgs(int rowHandle, int relationIndex)
		{
			RowHandle = rowHandle;
			RelationIndex = relationIndex;
		}

		public int RowHandle { get; private set; }
		public int RelationIndex { get; private set; }
	}

	public class MasterRowCanExpandEventArgs : CustomMasterRowEventArgs
	{
		public MasterRowCanExpandEventArgs(int rowHandle, int relationIndex, bool allow)
			: base(rowHandle, relationIndex)
		{
			Allow = allow;
		}

		public bool Allow { get; set; }
	}

	public class MasterRowGetLevelDefaultViewEventArgs : CustomMasterRowEventArgs
	{
		public MasterRowGetLevelDefaultViewEventArgs(int rowHandle, int relationIndex)
			: base(rowHandle, relationIndex)
		{
		}

		public BaseView DefaultView { get; set; }
	}

	public class GridMenuEventArgs : EventArgs
	{
		public GridMenuEventArgs(GridMenuType menuType, GridViewMenu menu, Point point, bool allow)
		{
			MenuType = menuType;
			Menu = menu;
			Point = point;
			Allow = allow;
		}

		public GridMenuType MenuType { get; private set; }
		public GridViewMenu Menu { get; private set; }
		public Point Point { get; private set; }
		public bool Allow { get; set; }
	}

	#region Options

	public class GridOptionsBehavior : ColumnViewOptionsBehavior
	{
		public bool AutoUpdateTotalSummary { get; set; }
		public bool KeepGroupExpandedOnSorting { get; set; }
		public EditorShowMode EditorShowMode { get; set; }
	}

	public class GridOptionsHint
	{
		public GridOptionsHint()
		{
			ShowCellHints = ShowColumnHeaderHints = true;
		}

		public bool ShowCellHints { get; set; }
		public bool ShowColumnHeaderHints { get; set; }
	}

	public class GridOptionsView : ColumnViewOptionsView
	{
		public GridOptionsView()
		{
			ColumnAutoWidth = ShowGroupPanel = ShowIndicator = ShowColumnHeaders = ShowVertLines = ShowDetailButtons = true;
		}

		public bool ShowDetailButtons { get; set; }
		public bool ColumnAutoWidth { get; set; }
		public bool ShowGroupPanel { get; set; }
		public bool ShowIndicator { get; set; }
		public bool ShowColumnHeaders { get; set; }
		public bool ShowVertLines { get; set; }
		public bool RowAutoHeight { get; set; }
		public bool EnableAppearanceEvenRow { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
	}

	public class GridOptionsNavigation
	{
		public GridOptionsNavigation()
		{
			UseTabKey = true;
		}

		public bool AutoFocusNewRow { get; set; }
		public bool UseTabKey { get; set; }
	}

	public class GridOptionsDetail
	{
		public GridOptionsDetail()
		{
			EnableMasterViewMode = AllowZoomDetail = SmartDetailExpand = true;
		}

		public bool AllowExpandEmptyDetails { get; set; }
		public bool AllowZoomDetail { get; set; }
		public bool EnableMasterViewMode { get; set; }
		public bool SmartDetailExpand { get; set; }
	}

	public class GridOptionsCustomization
	{
		public GridOptionsCustomization()
		{
			AllowFilter = AllowGroup = AllowSort = true;
		}

		public bool AllowFilter { get; set; }
		public bool AllowGroup { get; set; }
		public bool AllowSort { get; set; }
	}

	public class GridOptionsMenu
	{
		public GridOptionsMenu()
		{
			EnableColumnMenu = EnableFooterMenu = EnableGroupPanelMenu = true;
		}

		public bool EnableColumnMenu { get; set; }
		public bool EnableFooterMenu { get; set; }
		public bool EnableGroupPanelMenu { get; set; }
	}

	public class GridOptionsPrint
	{
		public GridOptionsPrint()
		{
			AutoWidth = PrintHorzLines = PrintVertLines = PrintHeader = PrintFooter = PrintGroupFooter = true;
		}

		public bool AutoWidth { get; set; }
		public bool ExpandAllGroups { get; set; }
		public bool PrintHeader { get; set; }
		public bool PrintFooter { get; set; }
		public bool PrintGroupFooter { get; set; }
		public bool PrintHorzLines { get; set; }
		public bool PrintVertLines { get; set; }
	}

	public class GridViewAppearances
	{
		public GridViewAppearances()
		{
			Empty = new AppearanceObject("Empty");
			Row = new AppearanceObject("Row");
			GroupRow = new AppearanceObject("GroupRow");
			OddRow = new AppearanceObject("OddRow");
			EvenRow = new AppearanceObject("EvenRow");
			FocusedCell = new AppearanceObject("FocusedCell");
			FocusedRow = new AppearanceObject("FocusedRow");
			SelectedRow = new AppearanceObject("SelectedRow");
			HideSelectionRow = new AppearanceObject("HideSelectionRow");
			HeaderPanel = new AppearanceObject("HeaderPanel");
			FocusedRow.BackColor = SystemColors.Highlight;
			FocusedRow.ForeColor = SystemColors.HighlightText;
			FocusedCell.BackColor = SystemColors.Window;
			FocusedCell.ForeColor = SystemColors.WindowText;
			SelectedRow.BackColor = SystemColors.Highlight;
			SelectedRow.ForeColor = SystemColors.HighlightText;
			HideSelectionRow.BackColor = SystemColors.Control;
			HideSelectionRow.ForeColor = SystemColors.ControlText;
		}

		public AppearanceObject Empty { get; private set; }
		public AppearanceObject Row { get; private set; }
		public AppearanceObject GroupRow { get; private set; }
		public AppearanceObject OddRow { get; private set; }
		public AppearanceObject EvenRow { get; private set; }
		public AppearanceObject FocusedCell { get; private set; }
		public AppearanceObject FocusedRow { get; private set; }
		public AppearanceObject SelectedRow { get; private set; }
		public AppearanceObject HideSelectionRow { get; private set; }
		public AppearanceObject HeaderPanel { get; private set; }
	}

	#endregion

	public class GridView : ColumnView
	{
		private GridDisplay display;
		private readonly GridViewInfo fViewInfo;
		private readonly ScrollInfo scrollInfo;
		private readonly Dictionary<int, BaseView> details = new Dictionary<int, BaseView>();

		public event RowCellCustomDrawEventHandler CustomDrawCell;
		public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
		public event CustomRowCellEditEventHandler CustomRowCellEdit;
		public event RowCellStyleEventHandler RowCellStyle;
		public event CustomMasterRowEventHandler MasterRowExpanded;
		public event MasterRowCanExpandEventHandler MasterRowCollapsing;
		public event MasterRowGetLevelDefaultViewEventHandler MasterRowGetLevelDefaultView;

		public GridView()
		{
			fViewInfo = new GridViewInfo(this);
			scrollInfo = CreateScrollInfo();
			Appearance = new GridViewAppearances();
			OptionsView = new GridOptionsView();
			OptionsNavigation = new GridOptionsNavigation();
			OptionsDetail = new GridOptionsDetail();
			OptionsCustomization = new GridOptionsCustomization();
			OptionsMenu = new GridOptionsMenu();
			OptionsPrint = new GridOptionsPrint();
			OptionsHint = new GridOptionsHint();
			PrintStyles = new ViewStyleCollection();
			FocusRectStyle = DrawFocusRectStyle.CellFocus;
		}

		#region Properties

		public new GridOptionsBehavior OptionsBehavior { get { return (GridOptionsBehavior)base.OptionsBehavior; } }
		public GridOptionsView OptionsView { get; private set; }
		public GridOptionsNavigation OptionsNavigation { get; private set; }
		public GridOptionsDetail OptionsDetail { get; private set; }
		public GridOptionsCustomization OptionsCustomization { get; private set; }
		public GridOptionsMenu OptionsMenu { get; private set; }
		public GridOptionsPrint OptionsPrint { get; private set; }
		public GridOptionsHint OptionsHint { get; private set; }
		public GridViewAppearances Appearance { get; private set; }
		public ViewStyleCollection PrintStyles { get; private set; }
		public DrawFocusRectStyle FocusRectStyle { get; set; }
		public GridViewInfo ViewInfo { get { return fViewInfo; } }

		/// <summary>
		/// Always 0 in this stub, unlike DevExpress, where it gives the number of columns the view
		/// is grouped by.
		/// </summary>
		public int GroupCount { get { return 0; } }

		public GridState State
		{
			get { return ActiveEditor != null ? GridState.Editing : FocusedRowModified ? GridState.RowChanged : GridState.Normal; }
		}

		public bool IsDefaultState
		{
			get { return State == GridState.Normal; }
		}

		internal override Control Display
		{
			get
			{
				if (display == null)
				{
					display = new GridDisplay(this);
					RefreshDisplay(true);
				}
				return display;
			}
		}

		#endregion

		#region Overridables

		protected override ColumnViewOptionsBehavior CreateOptionsBehavior()
		{
			return new GridOptionsBehavior();
		}

		protected virtual ScrollInfo CreateScrollInfo()
		{
			return new ScrollInfo(this);
		}

		protected virtual void DoShowGridMenu(GridMenuEventArgs e)
		{
			if (!e.Allow || GridControl == null)
				return;
			ContextMenuStrip strip = new ContextMenuStrip();
			foreach (DXMenuItem item in e.Menu.Items)
			{
				DXMenuItem source = item;
				if (item.BeginGroup && strip.Items.Count > 0)
					strip.Items.Add(new ToolStripSeparator());
				ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption, item.Image, delegate { source.GenerateClickEvent(); });
				menuItem.Enabled = item.Enabled;
				strip.Items.Add(menuItem);
			}
			strip.Closed += delegate { strip.BeginInvoke(new MethodInvoker(strip.Dispose)); };
			strip.Show(GridControl, e.Point);
		}

		internal override void OnGridControlChanged()
		{
			if (GridControl != null && scrollInfo != null)
				GridControl.AddScrollBar(scrollInfo.HScroll);
		}

		internal override RepositoryItem GetCellEdit(int rowHandle, GridColumn column)
		{
			RepositoryItem item = base.GetCellEdit(rowHandle, column);
			if (CustomRowCellEdit == null)
				return item;
			CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(rowHandle, column, item);
			CustomRowCellEdit(this, e);
			return e.RepositoryItem ?? item;
		}

		#endregion

		#region Rows

		public void BestFitColumns()
		{
			BeginUpdate();
			try
			{
				foreach (GridColumn column in GetVisibleColumns())
					column.BestFit();
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Always false here, unlike DevExpress, which returns true for group row handles.
		/// </summary>
		public bool IsGroupRow(int rowHandle)
		{
			return false;
		}

		/// <summary>
		/// Always 0 in this stub, while DevExpress gives the number of children of a group row.
		/// </summary>
		public int GetChildRowCount(int rowHandle)
		{
			return 0;
		}

		/// <summary>
		/// Always gives the invalid handle here, unlike DevExpress, which returns a child row
		/// handle of a group row.
		/// </summary>
		public int GetChildRowHandle(int rowHandle, int childIndex)
		{
			return GridControl.InvalidRowHandle;
		}

		/// <summary>
		/// Always gives the invalid handle here, unlike DevExpress, which returns the parent group
		/// row's handle.
		/// </summary>
		public int GetParentRowHandle(int rowHandle)
		{
			return GridControl.InvalidRowHandle;
		}

		/// <summary>
		/// In DevExpress this reports whether a group row is expanded; this stub instead reports
		/// the master-detail expansion from GetMasterRowExpanded.
		/// </summary>
		public bool GetRowExpanded(int rowHandle)
		{
			return GetMasterRowExpanded(rowHandle);
		}

		/// <summary>
		/// Empty body in this stub, whereas DevExpress expands the given group row.
		/// </summary>
		public void ExpandGroupRow(int rowHandle)
		{
		}

		public int GetNextVisibleRow(int rowVisibleIndex)
		{
			int next = rowVisibleIndex + 1;
			return next >= 0 && next < RowCount ? HandleOf(next) : GridControl.InvalidRowHandle;
		}

		public RowVisibleState IsRowVisible(int rowHandle)
		{
			int index = IndexOf(rowHandle);
			if (display == null || index < 0 || index >= display.RowCount || !display.Rows[index].Displayed)
				return RowVisibleState.Hidden;
			Rectangle r = display.GetRowDisplayRectangle(index, false);
			return r.Height < display.Rows[index].Height ? RowVisibleState.Partially : RowVisibleState.Visible;
		}

		/// <summary>
		/// The invalidate argument is ignored here, unlike in DevExpress.
		/// </summary>
		public void MakeRowVisible(int rowHandle, bool invalidate)
		{
			MakeRowVisibleCore(rowHandle);
		}

		public override void InvalidateRow(int rowHandle)
		{
			int index = IndexOf(rowHandle);
			if (display != null && index >= 0 && index < display.RowCount)
				display.InvalidateRow(index);
		}

		internal override void OnCellDoubleClick(int rowHandle)
		{
			if (CanExpandMasterRow(rowHandle) && !OptionsBehavior.Editable)
			{
				SetMasterRowExpanded(rowHandle, true);
				BaseView detail = GetDetailView(rowHandle, 0);
				if (detail != null && GridControl != null)
					GridControl.FocusedView = detail;
			}
			else
				base.OnCellDoubleClick(rowHandle);
		}

		#endregion

		#region Master-detail

		private IRelationList RelationList
		{
			get { return DataController.ListSource as IRelationList; }
		}

		public bool IsMasterRow(int rowHandle)
		{
			return OptionsDetail.EnableMasterViewMode && RelationList != null && RelationList.RelationCount > 0 && rowHandle >= 0 && IsValidRowHandle(rowHandle);
		}

		public bool IsMasterRowEmpty(int rowHandle)
		{
			return !IsMasterRow(rowHandle) || RelationList.IsMasterRowEmpty(IndexOf(rowHandle), 0);
		}

		public bool CanExpandMasterRow(int rowHandle)
		{
			return IsMasterRow(rowHandle) && (OptionsDetail.AllowExpandEmptyDetails || !IsMasterRowEmpty(rowHandle));
		}

		public bool GetMasterRowExpanded(int rowHandle)
		{
			return details.ContainsKey(rowHandle);
		}

		/// <summary>
		/// relationIndex is ignored in this stub, which keeps at most one detail per row, while
		/// DevExpress returns the detail for the given relation.
		/// </summary>
		public BaseView GetDetailView(int rowHandle, int relationIndex)
		{
			BaseView view;
			return details.TryGetValue(rowHandle, out view) ? view : null;
		}

		/// <summary>
		/// Only relation 0 is handled in this stub: events get relation index 0 and the detail list
		/// is taken from relation 0, while DevExpress can show one detail per relation.
		/// </summary>
		public void SetMasterRowExpanded(int rowHandle, bool expanded)
		{
			if (expanded == GetMasterRowExpanded(rowHandle))
				return;
			if (expanded)
			{
				if (!CanExpandMasterRow(rowHandle) || GridControl == null)
					return;
				MasterRowGetLevelDefaultViewEventArgs e = new MasterRowGetLevelDefaultViewEventArgs(rowHandle, 0);
				if (MasterRowGetLevelDefaultView != null)
					MasterRowGetLevelDefaultView(this, e);
				ColumnView detail = (e.DefaultView ?? CreateClone()) as ColumnView;
				if (detail == null)
					return;
				detail.GridControl = GridControl;
				detail.parentView = this;
				detail.sourceRowHandle = rowHandle;
				GridControl.RegisterDetail(detail);
				details[rowHandle] = detail;
				detail.Bind(RelationList.GetDetailList(IndexOf(rowHandle), 0));
				if (MasterRowExpanded != null)
					MasterRowExpanded(this, new CustomMasterRowEventArgs(rowHandle, 0));
			}
			else
			{
				MasterRowCanExpandEventArgs e = new MasterRowCanExpandEventArgs(rowHandle, 0, true);
				if (MasterRowCollapsing != null)
					MasterRowCollapsing(this, e);
				if (!e.Allow)
					return;
				BaseView detail = details[rowHandle];
				GridView detailGrid = detail as GridView;
				if (detailGrid != null)
					detailGrid.CollapseAllDetails();
				details.Remove(rowHandle);
				if (GridControl != null && GridControl.FocusedView == detail)
					GridControl.FocusedView = this;
				detail.Dispose();
			}
			InvalidateRow(rowHandle);
		}

		internal void CollapseAllDetails()
		{
			foreach (int rowHandle in new List<int>(details.Keys))
				SetMasterRowExpanded(rowHandle, false);
		}

		#endregion

		#region Hit test

		/// <summary>
		/// Only cells, row indicators, column headers, the top-left header and the scroll bars are
		/// recognised here, and anything else becomes EmptyRow; DevExpress can also report group
		/// panel, filter panel, footer and preview hits.
		/// </summary>
		public new GridHitInfo CalcHitInfo(Point pt)
		{
			GridHitInfo info = new GridHitInfo();
			if (display == null || GridControl == null || !GridControl.IsShown(this))
				return info;
			Point p = ToDisplay(pt);
			if (!display.ClientRectangle.Contains(p))
				return info;
			System.Windows.Forms.DataGridView.HitTestInfo hit = display.HitTest(p.X, p.Y);
			GridColumn column = hit.ColumnIndex >= 0 ? display.ColumnAt(hit.ColumnIndex) : null;
			switch (hit.Type)
			{
				case DataGridViewHitTestType.Cell:
					info.HitTest = GridHitTest.RowCell;
					info.RowHandle = HandleOf(hit.RowIndex);
					info.Column = column;
					break;
				case DataGridViewHitTestType.RowHeader:
					info.HitTest = GridHitTest.RowIndicator;
					info.RowHandle = HandleOf(hit.RowIndex);
					break;
				case DataGridViewHitTestType.ColumnHeader:
					info.HitTest = GridHitTest.Column;
					info.Column = column;
					break;
				case DataGridViewHitTestType.TopLeftHeader:
					info.HitTest = GridHitTest.ColumnButton;
					break;
				case DataGridViewHitTestType.HorizontalScrollBar:
					info.HitTest = GridHitTest.HScrollBar;
					break;
				case DataGridViewHitTestType.VerticalScrollBar:
					info.HitTest = GridHitTest.VScrollBar;
					break;
				default:
					info.HitTest = GridHitTest.EmptyRow;
					break;
			}
			return info;
		}

		public GridHitInfo CalcHitInfo(int x, int y)
		{
			return CalcHitInfo(new Point(x, y));
		}

		protected internal override BaseHitInfo CalcHitInfoCore(Point pt)
		{
			return CalcHitInfo(pt);
		}

		#endregion

		#region Display

		internal override void RefreshDisplay(bool structure)
		{
			if (display != null && !display.IsDisposed)
				display.RefreshLayout(structure);
		}

		internal override void SyncFocus()
		{
			if (display != null && !display.IsDisposed)
				display.SyncFocus();
		}

		internal override Rectangle GetCellBounds(int rowHandle, GridColumn column)
		{
			int index = IndexOf(rowHandle), col = display == null ? -1 : display.IndexOfColumn(column);
			if (index < 0 || col < 0 || index >= display.RowCount)
				return Rectangle.Empty;
			return display.GetCellDisplayRectangle(col, index, false);
		}

		internal override int TopRowIndex
		{
			get { return display == null ? 0 : Math.Max(0, display.FirstDisplayedScrollingRowIndex); }
			set
			{
				if (display != null && value >= 0 && value < display.RowCount)
					display.FirstDisplayedScrollingRowIndex = value;
			}
		}

		internal override int PageRowCount
		{
			get { return display == null ? 1 : Math.Max(1, display.DisplayedRowCount(false)); }
		}

		internal override void MakeRowVisibleCore(int rowHandle)
		{
			int index = IndexOf(rowHandle);
			if (display == null || index < 0 || index >= display.RowCount || display.ColumnCount == 0)
				return;
			int first = display.FirstDisplayedScrollingRowIndex;
			int count = display.DisplayedRowCount(false);
			if (first < 0 || index < first)
				display.FirstDisplayedScrollingRowIndex = index;
			else if (index >= first + count)
				display.FirstDisplayedScrollingRowIndex = Math.Max(0, index - count + 1);
		}

		internal override void InvalidateDisplay()
		{
			if (display != null)
				display.Invalidate();
		}

		internal HCrkScrollBar HScroll
		{
			get { return scrollInfo.HScroll; }
		}

		internal AppearanceObject GetCellAppearance(int rowHandle, GridColumn column)
		{
			AppearanceObject app = new AppearanceObject();
			app.BackColor = SystemColors.Window;
			app.ForeColor = SystemColors.WindowText;
			app.Font = display.Font;
			ApplyAppearance(app, Appearance.Row);
			if (rowHandle >= 0 && OptionsView.EnableAppearanceOddRow && rowHandle % 2 == 0)
				ApplyAppearance(app, Appearance.OddRow);
			if (rowHandle >= 0 && OptionsView.EnableAppearanceEvenRow && rowHandle % 2 == 1)
				ApplyAppearance(app, Appearance.EvenRow);
			ViewStyle style = GridControl == null ? null : GridControl.Styles[column.AppearanceCell.Name];
			if (style != null)
				style.ApplyTo(app);
			ApplyAppearance(app, column.AppearanceCell);
			bool focusedRow = rowHandle == FocusedRowHandle;
			if (focusedRow && OptionsSelection.EnableAppearanceFocusedRow)
				ApplyAppearance(app, IsFocusedView ? Appearance.FocusedRow : Appearance.HideSelectionRow);
			else if (IsRowSelected(rowHandle))
				ApplyAppearance(app, IsFocusedView ? Appearance.SelectedRow : Appearance.HideSelectionRow);
			if (focusedRow && column == FocusedColumn && OptionsSelection.EnableAppearanceFocusedCell && IsFocusedView)
				ApplyAppearance(app, Appearance.FocusedCell);
			return app;
		}

		internal void PaintCell(DataGridViewCellPaintingEventArgs e, int rowHandle, GridColumn column)
		{
			AppearanceObject app = GetCellAppearance(rowHandle, column);
			if (RowCellStyle != null)
				RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, app));
			Graphics g = e.Graphics;
			g.FillRectangle(SystemBrushes.Window, e.CellBounds);
			RowCellCustomDrawEventArgs ce = new RowCellCustomDrawEventArgs(g, e.CellBounds, app, rowHandle, column);
			if (CustomDrawCell != null)
				CustomDrawCell(this, ce);
			if (!ce.Handled && OptionsView.RowAutoHeight && e.CellStyle.WrapMode == DataGridViewTriState.True)
			{
				if (app.Options.UseBackColor)
					using (Brush b = new SolidBrush(app.BackColor))
						g.FillRectangle(b, e.CellBounds);
				using (Brush b = new SolidBrush(app.ForeColor.IsEmpty ? SystemColors.WindowText : app.ForeColor))
					g.DrawString(GetRowCellDisplayText(rowHandle, column), app.Font, b, Rectangle.Inflate(e.CellBounds, -2, -2));
			}
			else if (!ce.Handled)
				PaintCell(g, e.CellBounds, rowHandle, column, app);
			e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ErrorIcon);
			if (rowHandle == FocusedRowHandle && column == FocusedColumn && FocusRectStyle != DrawFocusRectStyle.None && IsFocusedView && ActiveEditor == null)
				ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(e.CellBounds, -1, -1));
			e.Handled = true;
		}

		internal void OnHeaderClick(GridColumn column, MouseButtons button, Point displayPoint)
		{
			if (button == MouseButtons.Right)
			{
				if (!OptionsMenu.EnableColumnMenu)
					return;
				DoShowGridMenu(new GridMenuEventArgs(GridMenuType.Column, GridViewMenu.CreateColumnMenu(this, column), ToGrid(displayPoint), true));
			}
			else if (button == MouseButtons.Left && column.OptionsColumn.AllowSort != DefaultBoolean.False
				&& (OptionsCustomization.AllowSort || column.OptionsColumn.AllowSort == DefaultBoolean.True))
			{
				if ((Control.ModifierKeys & Keys.Control) != 0)
				{
					SortBy(column, ColumnSortOrder.None);
					return;
				}
				SortBy(column, column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending);
			}
		}

		internal override bool HandleKey(Keys keyData)
		{
			if (base.HandleKey(keyData))
				return true;
			bool shift = (keyData & Keys.Shift) != 0, control = (keyData & Keys.Control) != 0;
			int index = IndexOf(FocusedRowHandle);
			GridColumn column;
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: MoveFocus(index - 1, null, shift); return true;
				case Keys.Down: MoveFocus(index + 1, null, shift); return true;
				case Keys.PageUp: MoveFocus(index - PageRowCount, null, shift); return true;
				case Keys.PageDown: MoveFocus(index + PageRowCount, null, shift); return true;
				case Keys.Home:
					if (control)
						MoveFocus(0, null, shift);
					else
						FocusedColumn = FirstFocusableColumn();
					return true;
				case Keys.End:
					if (control)
						MoveFocus(RowCount - 1, null, shift);
					else
					{
						GridColumn[] visible = GetVisibleColumns();
						for (int i = visible.Length - 1; i >= 0; i--)
							if (visible[i].OptionsColumn.AllowFocus)
							{
								FocusedColumn = visible[i];
								break;
							}
					}
					return true;
				case Keys.Left:
				case Keys.Right:
					column = NextColumn(FocusedColumn, (keyData & Keys.KeyCode) == Keys.Left ? -1 : 1);
					if (column != null)
						FocusedColumn = column;
					return true;
				case Keys.Tab:
					if (!OptionsNavigation.UseTabKey)
						return false;
					column = NextColumn(FocusedColumn, shift ? -1 : 1);
					if (column != null)
						FocusedColumn = column;
					else if (index + (shift ? -1 : 1) >= 0 && index + (shift ? -1 : 1) < RowCount)
					{
						MoveFocus(index + (shift ? -1 : 1), null, false);
						GridColumn[] visible = GetVisibleColumns();
						if (visible.Length > 0)
							FocusedColumn = shift ? visible[visible.Length - 1] : FirstFocusableColumn();
					}
					return true;
				case Keys.Add:
				case Keys.Subtract:
					if (!IsMasterRow(FocusedRowHandle))
						return false;
					SetMasterRowExpanded(FocusedRowHandle, (keyData & Keys.KeyCode) == Keys.Add);
					if (GetDetailView(FocusedRowHandle, 0) != null && GridControl != null)
						GridControl.FocusedView = GetDetailView(FocusedRowHandle, 0);
					return true;
			}
			return false;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CollapseAllDetails();
				if (display != null)
					display.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	internal class GridDisplay : System.Windows.Forms.DataGridView
	{
		private readonly GridView view;
		private bool syncing;

		public GridDisplay(GridView view)
		{
			this.view = view;
			VirtualMode = true;
			ReadOnly = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			AllowUserToOrderColumns = false;
			AutoGenerateColumns = false;
			MultiSelect = false;
			SelectionMode = DataGridViewSelectionMode.CellSelect;
			EditMode = DataGridViewEditMode.EditProgrammatically;
			BackgroundColor = SystemColors.Window;
			BorderStyle = BorderStyle.None;
			RowHeadersWidth = 24;
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			DoubleBuffered = true;
		}

		internal GridColumn ColumnAt(int index)
		{
			return index >= 0 && index < ColumnCount ? Columns[index].Tag as GridColumn : null;
		}

		internal int IndexOfColumn(GridColumn column)
		{
			for (int i = 0; i < ColumnCount; i++)
				if (Columns[i].Tag == column)
					return i;
			return -1;
		}

		internal void RefreshLayout(bool structure)
		{
			syncing = true;
			try
			{
				if (structure)
				{
					GridColumn[] columns = view.GetVisibleColumns();
					bool same = ColumnCount == columns.Length;
					for (int i = 0; same && i < columns.Length; i++)
						same = Columns[i].Tag == columns[i];
					if (!same)
					{
						RowCount = 0;
						Columns.Clear();
						foreach (GridColumn column in columns)
						{
							DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
							c.Tag = column;
							c.SortMode = DataGridViewColumnSortMode.Programmatic;
							Columns.Add(c);
						}
					}
					GridOptionsView options = view.OptionsView;
					for (int i = 0; i < columns.Length; i++)
					{
						GridColumn column = columns[i];
						DataGridViewColumn c = Columns[i];
						c.HeaderText = column.Caption;
						bool fixedWidth = column.OptionsColumn.FixedWidth || !column.OptionsColumn.AllowSize;
						c.AutoSizeMode = options.ColumnAutoWidth && !fixedWidth ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
						if (c.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
							c.FillWeight = column.Width;
						else
							c.Width = column.Width;
						c.Resizable = fixedWidth ? DataGridViewTriState.False : DataGridViewTriState.True;
						c.HeaderCell.SortGlyphDirection = column.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending
							: column.SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
						bool wrap = column.RealColumnEdit is RepositoryItemMemoEdit;
						ViewStyle style = view.GridControl == null ? null : view.GridControl.Styles[column.AppearanceCell.Name];
						if (style != null && (style.Options & StyleOptions.UseWordWrap) != 0)
							wrap &= style.WordWrap;
						c.DefaultCellStyle.WrapMode = wrap ? DataGridViewTriState.True : DataGridViewTriState.False;
					}
					RowHeadersVisible = options.ShowIndicator;
					ColumnHeadersVisible = options.ShowColumnHeaders;
					CellBorderStyle = options.ShowVertLines ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.SingleHorizontal;
					AutoSizeRowsMode = options.RowAutoHeight ? DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders : DataGridViewAutoSizeRowsMode.None;
					StandardTab = !view.OptionsNavigation.UseTabKey;
					ShowCellToolTips = view.OptionsHint.ShowCellHints;
				}
				int count = ColumnCount == 0 ? 0 : view.RowCount;
				if (RowCount != count)
					RowCount = count;
				if (count > 0 && view.OptionsView.RowAutoHeight && IsHandleCreated && !Disposing)
					UpdateRowHeightInfo(0, true);
			}
			finally
			{
				syncing = false;
			}
			SyncFocus();
			Invalidate();
		}

		internal void SyncFocus()
		{
			if (syncing)
				return;
			syncing = true;
			try
			{
				int row = view.IndexOf(view.FocusedRowHandle);
				int col = Math.Max(0, IndexOfColumn(view.FocusedColumn));
				if (row >= 0 && row < RowCount && col < ColumnCount)
				{
					if (CurrentCell == null || CurrentCell.RowIndex != row || CurrentCell.ColumnIndex != col)
						CurrentCell = this[col, row];
				}
				else if (CurrentCell != null && row < 0)
					CurrentCell = null;
			}
			catch (InvalidOperationException)
			{
			}
			finally
			{
				syncing = false;
			}
			Invalidate();
			if (view.GridControl != null && view.GridControl.IsShown(view))
				view.GridControl.UpdateScrollBar();
		}

		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			e.Value = view.GetRowCellDisplayText(view.HandleOf(e.RowIndex), ColumnAt(e.ColumnIndex));
		}

		/// <summary>
		/// Auto row height: Mono's autosize does not wrap, so wrapped cells give the height here.
		/// </summary>
		protected override void OnRowHeightInfoNeeded(DataGridViewRowHeightInfoNeededEventArgs e)
		{
			base.OnRowHeightInfoNeeded(e);
			if (!view.OptionsView.RowAutoHeight)
				return;
			int handle = view.HandleOf(e.RowIndex);
			e.Height = RowTemplate.Height;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
				foreach (DataGridViewColumn c in Columns)
					if (c.DefaultCellStyle.WrapMode == DataGridViewTriState.True)
						e.Height = Math.Max(e.Height, (int)Math.Ceiling(g.MeasureString(view.GetRowCellDisplayText(handle, ColumnAt(c.Index)),
							view.GetCellAppearance(handle, ColumnAt(c.Index)).Font, c.Width - 4).Height) + 4);
		}

		protected override void OnCellErrorTextNeeded(DataGridViewCellErrorTextNeededEventArgs e)
		{
			e.ErrorText = view.GetCellError(view.HandleOf(e.RowIndex), ColumnAt(e.ColumnIndex));
		}

		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
			{
				view.PaintCell(e, view.HandleOf(e.RowIndex), ColumnAt(e.ColumnIndex));
				return;
			}
			base.OnCellPainting(e);
			if (e.ColumnIndex == -1 && e.RowIndex >= 0 && !e.Handled)
			{
				int handle = view.HandleOf(e.RowIndex);
				e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentBackground);
				string mark = handle == GridControl.NewItemRowHandle ? "*" : handle == view.FocusedRowHandle ? (view.FocusedRowModified ? "\u270E" : "\u25BA") : null;
				bool button = view.IsMasterRow(handle) && view.OptionsView.ShowDetailButtons;
				if (mark != null)
					TextRenderer.DrawText(e.Graphics, mark, Font, e.CellBounds, SystemColors.ControlText, (button ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter) | TextFormatFlags.VerticalCenter);
				if (button)
					TextRenderer.DrawText(e.Graphics, view.GetMasterRowExpanded(handle) ? "-" : "+", Font, e.CellBounds, SystemColors.ControlText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
				e.Handled = true;
			}
		}

		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				base.OnCellMouseDown(e);
				return;
			}
			if (!Focused)
				Focus();
			if (e.Clicks > 1)
				return;
			view.OnCellClick(view.HandleOf(e.RowIndex), e.ColumnIndex >= 0 ? ColumnAt(e.ColumnIndex) : view.FocusedColumn, e.Button, false);
		}

		protected override void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseDoubleClick(e);
			if (e.RowIndex >= 0 && e.Button == MouseButtons.Left)
				view.OnCellClick(view.HandleOf(e.RowIndex), e.ColumnIndex >= 0 ? ColumnAt(e.ColumnIndex) : view.FocusedColumn, e.Button, true);
		}

		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			GridColumn column = ColumnAt(e.ColumnIndex);
			if (column != null)
				view.OnHeaderClick(column, e.Button, PointToClient(Cursor.Position));
		}

		protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			GridColumn column = e.Column.Tag as GridColumn;
			if (!syncing && column != null && e.Column.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
				column.SetWidthSilently(e.Column.Width);
		}

		protected override void OnScroll(ScrollEventArgs e)
		{
			base.OnScroll(e);
			if (view.GridControl != null && view.GridControl.IsShown(view))
				view.GridControl.UpdateScrollBar();
			HCrkScrollBar h = view.HScroll;
			h.Maximum = Math.Max(0, Columns.GetColumnsWidth(DataGridViewElementStates.Visible));
			h.Value = Math.Min(h.Maximum, HorizontalScrollingOffset);
		}

		#region Input

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End:
				case Keys.Enter: case Keys.F2:
					return true;
				case Keys.Tab:
					return view.OptionsNavigation.UseTabKey;
				case Keys.Escape:
					return view.IsRowEditing;
			}
			return base.IsInputKey(keyData);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Mono's message loop does not hand an exception of a key's preprocessing (an aborted
			// post of the editor) to Application.ThreadException, as it does one of a message.
			try
			{
				return view.ProcessEditorDialogKey(keyData) || base.ProcessDialogKey(keyData);
			}
			catch (Exception ex)
			{
				Application.OnThreadException(ex);
				return true;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			view.RaiseKey(e, true);
			if (!e.Handled && view.HandleKey(e.KeyData))
				e.Handled = true;
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			view.RaiseKey(e, false);
			base.OnKeyUp(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			view.RaiseKeyPress(e);
			if (!e.Handled)
				view.HandleChar(e.KeyChar);
			e.Handled = true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (view.RaiseMouse(view.ToGrid(e), 0))
				return;
			HitTestInfo hit = HitTest(e.X, e.Y);
			int handle = hit.RowIndex >= 0 ? view.HandleOf(hit.RowIndex) : GridControl.InvalidRowHandle;
			if (hit.Type == DataGridViewHitTestType.RowHeader && e.Button == MouseButtons.Left && e.Clicks == 1 && view.IsMasterRow(handle) && view.OptionsView.ShowDetailButtons)
			{
				view.MoveFocus(hit.RowIndex, null, false);
				view.SetMasterRowExpanded(handle, !view.GetMasterRowExpanded(handle));
				if (view.GetDetailView(handle, 0) != null)
					view.GridControl.FocusedView = view.GetDetailView(handle, 0);
				return;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			view.RaiseMouse(view.ToGrid(e), 1);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			view.RaiseMouse(view.ToGrid(e), 2);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			view.RaiseMouse(view.ToGrid(e), 3);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			view.RaiseMouse(new DXMouseEventArgs(MouseButtons.None, 0, 0, 0, 0), 4);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (view.GridControl != null && view.GridControl.FocusedView != view)
				view.GridControl.FocusedView = view;
			view.RaiseGotFocus();
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		#endregion
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public enum GridHitTest
	{
		None, Column, ColumnButton, ColumnPanel, EmptyRow, Row, RowCell, RowIndicator, RowPreview, RowFooter,
		FooterCell, FilterPanel, GroupPanel, GroupPanelColumn, HScrollBar, VScrollBar
	}

	public class GridHitInfo : BaseHitInfo
	{
		public GridHitTest HitTest { get; internal set; }

		public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
		public bool InRow { get { return HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.Row; } }
		public bool InColumnPanel { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnButton || HitTest == GridHitTest.ColumnPanel; } }
		public bool InFilterPanel { get { return HitTest == GridHitTest.FilterPanel; } }
		public bool InGroupPanel { get { return HitTest == GridHitTest.GroupPanel; } }
		public bool InGroupColumn { get { return HitTest == GridHitTest.GroupPanelColumn; } }
	}

	public class GridCellInfo
	{
		internal GridCellInfo(Rectangle bounds, object cellValue)
		{
			Bounds = bounds;
			CellValue = cellValue;
		}

		public Rectangle Bounds { get; private set; }
		public object CellValue { get; private set; }
	}

	public class GridViewInfo
	{
		private readonly GridView view;

		public GridViewInfo(GridView view)
		{
			this.view = view;
		}

		public GridCellInfo GetGridCellInfo(int rowHandle, int column)
		{
			if (column < 0 || column >= view.Columns.Count)
				return null;
			Rectangle bounds = view.GetCellBounds(rowHandle, view.Columns[column]);
			if (bounds.IsEmpty)
				return null;
			return new GridCellInfo(view.ToGrid(bounds), view.GetRowCellValue(rowHandle, view.Columns[column]));
		}
	}
}

namespace DevExpress.Utils
{
	[Flags]
	public enum StyleOptions
	{
		None = 0, StyleEnabled = 1, UseBackColor = 2, UseForeColor = 4, UseFont = 8, UseHorzAlignment = 16,
		UseVertAlignment = 32, UseWordWrap = 64, UseImage = 128, UseDrawEndEllipsis = 256, UseDrawFocusRect = 512
	}

	public class DXMouseEventArgs : MouseEventArgs
	{
		public DXMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
			: base(button, clicks, x, y, delta)
		{
		}

		public bool Handled { get; set; }
	}

	/// <summary>
	/// parentName, imageName, drawEndEllipsis, drawFocusRect, vAlignment and image are not kept by
	/// this stub, so they have no effect, while the DevExpress class keeps them as properties.
	/// </summary>
	public class ViewStyle
	{
		public ViewStyle(string name, string parentName, Font font, string imageName, StyleOptions options, bool drawEndEllipsis,
			bool wordWrap, bool drawFocusRect, HorzAlignment hAlignment, VertAlignment vAlignment, Image image, Color backColor, Color foreColor)
		{
			Name = name;
			Font = font;
			Options = options;
			WordWrap = wordWrap;
			HAlignment = hAlignment;
			BackColor = backColor;
			ForeColor = foreColor;
		}

		public string Name { get; private set; }
		public Font Font { get; private set; }
		public StyleOptions Options { get; private set; }
		public bool WordWrap { get; private set; }
		public HorzAlignment HAlignment { get; private set; }
		public Color BackColor { get; private set; }
		public Color ForeColor { get; private set; }

		/// <summary>
		/// Only back color, fore color, font and horizontal alignment are copied into the
		/// appearance here. A flag such as UseWordWrap is read only by the layout code, and the
		/// remaining flags are ignored.
		/// </summary>
		internal void ApplyTo(AppearanceObject app)
		{
			if ((Options & StyleOptions.UseBackColor) != 0)
				app.BackColor = BackColor;
			if ((Options & StyleOptions.UseForeColor) != 0)
				app.ForeColor = ForeColor;
			if ((Options & StyleOptions.UseFont) != 0 && Font != null)
				app.Font = Font;
			if ((Options & StyleOptions.UseHorzAlignment) != 0)
				app.TextOptions.HAlignment = HAlignment;
		}
	}

	public class ViewStyleEx : ViewStyle
	{
		/// <summary>
		/// backColor2 and gradientMode are discarded in this stub, unlike the DevExpress class,
		/// which keeps a second back color and a gradient mode for its background.
		/// </summary>
		public ViewStyleEx(string name, string parentName, Font font, string imageName, StyleOptions options, bool drawEndEllipsis,
			bool wordWrap, bool drawFocusRect, HorzAlignment hAlignment, VertAlignment vAlignment, Image image, Color backColor, Color foreColor,
			Color backColor2, LinearGradientMode gradientMode)
			: base(name, parentName, font, imageName, options, drawEndEllipsis, wordWrap, drawFocusRect, hAlignment, vAlignment, image, backColor, foreColor)
		{
		}
	}

	public class ViewStyleCollection
	{
		private readonly Dictionary<string, ViewStyle> styles = new Dictionary<string, ViewStyle>();

		/// <summary>
		/// Gives null for a null name or an unknown name in this stub, rather than throwing.
		/// </summary>
		public ViewStyle this[string name]
		{
			get
			{
				ViewStyle style;
				return name != null && styles.TryGetValue(name, out style) ? style : null;
			}
		}

		public void AddReplace(string name, ViewStyle style)
		{
			styles[name] = style;
		}
	}
}
