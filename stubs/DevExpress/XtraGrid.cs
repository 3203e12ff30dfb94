// Stand-in for DevExpress.XtraGrid: the grid control hosting views over a data source, its columns, scroll bars, menus and filter dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	public enum ColumnFilterMode { Value, DisplayText }
	public enum ColumnSortMode { Default, Value, DisplayText, Custom }

	public delegate void ViewOperationEventHandler(object sender, ViewOperationEventArgs e);

	public class ViewOperationEventArgs : EventArgs
	{
		public ViewOperationEventArgs(BaseView view)
		{
			View = view;
		}

		public BaseView View { get; private set; }
	}

	public class BaseViewCollection : CollectionBase
	{
		private readonly GridControl owner;

		internal BaseViewCollection(GridControl owner)
		{
			this.owner = owner;
		}

		public BaseView this[int index] { get { return (BaseView)List[index]; } }

		public void AddRange(BaseView[] views)
		{
			foreach (BaseView view in views)
				view.GridControl = owner;
		}

		internal void AddView(BaseView view)
		{
			if (!List.Contains(view))
				List.Add(view);
		}

		internal void RemoveView(BaseView view)
		{
			if (List.Contains(view))
				List.Remove(view);
		}
	}

	public class ViewRepository
	{
		internal ViewRepository(BaseViewCollection views)
		{
			Views = views;
		}

		public BaseViewCollection Views { get; private set; }
	}

	public class DragController
	{
		public object DragObject { get; internal set; }
		public bool IsDragging { get { return DragObject != null; } }

		public void CancelDrag()
		{
			DragObject = null;
		}
	}

	public class GridControl : UserControl, ISupportInitialize, INavigatableControl, DevExpress.XtraPrinting.IPrintable
	{
		public const int InvalidRowHandle = -999999;
		public const int NewItemRowHandle = -999998;

		private BaseView mainView, defaultView, focusedView, shownView;
		private readonly BaseViewCollection levelViews;
		private readonly List<BaseView> detailViews = new List<BaseView>();
		private readonly ViewRepository repository;
		private object dataSource;
		private string dataMember = string.Empty;
		private readonly ControlNavigator navigator;
		private readonly VCrkScrollBar vScroll;
		private readonly Panel host;
		private readonly Label detailBar;
		private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
		private readonly DragController dragController = new DragController();
		private readonly DevExpress.Utils.ViewStyleCollection styles = new DevExpress.Utils.ViewStyleCollection();
		private bool useEmbeddedNavigator;
		private int initCount, updateCount;
		private bool syncingScroll;

		public event ViewOperationEventHandler ViewRegistered;
		public event ViewOperationEventHandler ViewRemoved;

		public GridControl()
		{
			LookAndFeel = new UserLookAndFeel(this);
			levelViews = new BaseViewCollection(this);
			repository = new ViewRepository(levelViews);
			host = new Panel();
			host.Dock = DockStyle.Fill;
			detailBar = new Label();
			detailBar.Dock = DockStyle.Top;
			detailBar.Height = 20;
			detailBar.Visible = false;
			detailBar.BackColor = SystemColors.ControlDark;
			detailBar.ForeColor = SystemColors.ControlLightLight;
			detailBar.TextAlign = ContentAlignment.MiddleLeft;
			detailBar.Cursor = Cursors.Hand;
			detailBar.Click += new EventHandler(OnDetailBarClick);
			navigator = new ControlNavigator(this);
			navigator.Dock = DockStyle.Bottom;
			navigator.Visible = false;
			vScroll = new VCrkScrollBar();
			vScroll.Visible = false;
			vScroll.ValueChanged += new EventHandler(OnVScrollValueChanged);
			Controls.AddRange(new Control[] { host, detailBar, navigator, vScroll });
		}

		#region Properties

		public UserLookAndFeel LookAndFeel { get; private set; }
		public object MenuManager { get; set; }
		public RepositoryItemCollection RepositoryItems { get { return repositoryItems; } }
		public DevExpress.Utils.ViewStyleCollection Styles { get { return styles; } }
		public BaseViewCollection ViewCollection { get { return levelViews; } }
		public ControlNavigator EmbeddedNavigator { get { return navigator; } }
		protected internal DragController DragController { get { return dragController; } }
		internal ViewRepository Repository { get { return repository; } }

		public bool UseEmbeddedNavigator
		{
			get { return useEmbeddedNavigator; }
			set
			{
				useEmbeddedNavigator = value;
				navigator.Visible = value;
			}
		}

		public BaseView[] Views
		{
			get
			{
				List<BaseView> result = new List<BaseView>();
				if (MainView != null)
					result.Add(MainView);
				result.AddRange(detailViews);
				return result.ToArray();
			}
		}

		public BaseView MainView
		{
			get
			{
				if (mainView == null && !IsDisposed)
					new GridView().GridControl = this;
				return mainView;
			}
			set
			{
				if (mainView == value)
					return;
				CollapseDetails();
				if (value != null && value.GridControl != this)
					value.GridControl = this;
				mainView = value;
				focusedView = null;
				if (initCount == 0)
					RefreshMainView();
			}
		}

		public BaseView DefaultView
		{
			get { return defaultView ?? MainView; }
		}

		public BaseView FocusedView
		{
			get { return focusedView ?? MainView; }
			set
			{
				focusedView = value == MainView ? null : value;
				bool hadFocus = ContainsFocus;
				ShowView(FocusedView as ColumnView);
				ColumnView view = FocusedView as ColumnView;
				if (hadFocus && view != null && !view.Display.ContainsFocus)
					view.Display.Focus();
			}
		}

		protected internal ColumnView NavView
		{
			get { return FocusedView as ColumnView; }
		}

		public object DataSource
		{
			get { return dataSource; }
			set
			{
				if (dataSource == value)
					return;
				dataSource = value;
				OnDataSourceChanged();
			}
		}

		public string DataMember
		{
			get { return dataMember; }
			set
			{
				value = value ?? string.Empty;
				if (dataMember == value)
					return;
				dataMember = value;
				OnDataSourceChanged();
			}
		}

		public new bool Focused
		{
			get { return ContainsFocus; }
		}

		#endregion

		#region Views

		internal void AddView(BaseView view)
		{
			levelViews.AddView(view);
			if (mainView == null)
			{
				mainView = view;
				if (initCount == 0)
					RefreshMainView();
			}
		}

		internal void RemoveView(BaseView view)
		{
			levelViews.RemoveView(view);
			if (detailViews.Remove(view) && ViewRemoved != null)
				ViewRemoved(this, new ViewOperationEventArgs(view));
			if (focusedView == view)
				FocusedView = view.ParentView;
			if (mainView == view)
				mainView = null;
		}

		internal void AddScrollBar(Control bar)
		{
			if (Controls.Contains(bar))
				return;
			Controls.Add(bar);
			Controls.SetChildIndex(vScroll, Controls.Count - 1);
		}

		internal void RegisterDetail(BaseView view)
		{
			levelViews.RemoveView(view);
			if (!detailViews.Contains(view))
			{
				detailViews.Add(view);
				if (ViewRegistered != null)
					ViewRegistered(this, new ViewOperationEventArgs(view));
			}
		}

		public void SetDefaultView(BaseView view)
		{
			defaultView = view;
		}

		public BaseView GetViewAt(Point pt)
		{
			return shownView != null && host.Bounds.Contains(pt) ? shownView : null;
		}

		private void CollapseDetails()
		{
			GridView grid = mainView as GridView;
			if (grid != null)
				grid.CollapseAllDetails();
		}

		private void OnDataSourceChanged()
		{
			CollapseDetails();
			foreach (BaseView view in levelViews)
				if (view != mainView && view is ColumnView)
					((ColumnView)view).DataController.Detach();
			if (initCount == 0)
				RefreshMainView();
		}

		private void RefreshMainView()
		{
			ColumnView view = mainView as ColumnView;
			if (view == null)
				return;
			view.Bind(GetList());
			focusedView = null;
			ShowView(view);
		}

		internal IList GetList()
		{
			if (dataSource == null)
				return null;
			try
			{
				return ListBindingHelper.GetList(dataSource, dataMember) as IList;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		private void ShowView(ColumnView view)
		{
			if (view == null)
				return;
			Control display = view.Display;
			if (shownView != view)
			{
				shownView = view;
				host.Controls.Clear();
				display.Dock = DockStyle.Fill;
				host.Controls.Add(display);
				UpdateScrollBar();
			}
			ColumnView parent = view.ParentView as ColumnView;
			detailBar.Visible = parent != null;
			if (parent != null)
				detailBar.Text = "\u25C4 " + Convert.ToString(parent.GetRow(view.SourceRowHandle));
			navigator.Buttons.UpdateButtonsState();
		}

		private void OnDetailBarClick(object sender, EventArgs e)
		{
			GridView parent = FocusedView.ParentView as GridView;
			if (parent != null)
				parent.SetMasterRowExpanded(FocusedView.SourceRowHandle, false);
		}

		internal bool IsShown(BaseView view)
		{
			return shownView == view;
		}

		#endregion

		#region Scrolling

		internal void UpdateScrollBar()
		{
			ColumnView view = shownView as ColumnView;
			if (view == null || syncingScroll)
				return;
			syncingScroll = true;
			try
			{
				vScroll.Maximum = Math.Max(0, view.RowCount - 1);
				vScroll.Value = Math.Min(Math.Max(0, view.TopRowIndex), vScroll.Maximum);
			}
			finally
			{
				syncingScroll = false;
			}
			navigator.Buttons.UpdateButtonsState();
		}

		private void OnVScrollValueChanged(object sender, EventArgs e)
		{
			ColumnView view = shownView as ColumnView;
			if (view == null || syncingScroll)
				return;
			syncingScroll = true;
			try
			{
				view.TopRowIndex = vScroll.Value;
			}
			finally
			{
				syncingScroll = false;
			}
		}

		#endregion

		#region Init and update

		public virtual void BeginInit()
		{
			initCount++;
		}

		public virtual void EndInit()
		{
			if (initCount > 0 && --initCount == 0)
				RefreshMainView();
		}

		public void BeginUpdate()
		{
			updateCount++;
			if (MainView != null)
				MainView.BeginUpdate();
		}

		public void EndUpdate()
		{
			if (updateCount == 0)
				return;
			updateCount--;
			if (MainView != null)
				MainView.EndUpdate();
		}

		#endregion

		#region Input from the views' displays

		internal void RaiseMouse(MouseEventArgs e, int kind)
		{
			switch (kind)
			{
				case 0: OnMouseDown(e); break;
				case 1: OnMouseUp(e); break;
				case 2: OnMouseMove(e); break;
				case 3: OnDoubleClick(e); break;
				default: OnMouseLeave(e); break;
			}
		}

		internal void RaiseKey(KeyEventArgs e, bool down)
		{
			if (down)
				OnKeyDown(e);
			else
				OnKeyUp(e);
		}

		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		#endregion

		#region Navigation

		int INavigatableControl.RecordCount
		{
			get { return NavView == null ? 0 : NavView.RowCount; }
		}

		int INavigatableControl.Position
		{
			get { return NavView == null ? -1 : NavView.GetVisibleIndex(NavView.FocusedRowHandle); }
		}

		bool INavigatableControl.IsActionEnabled(NavigatorButtonType type)
		{
			ColumnView view = NavView;
			if (view == null)
				return false;
			int index = view.GetVisibleIndex(view.FocusedRowHandle);
			switch (type)
			{
				case NavigatorButtonType.First:
				case NavigatorButtonType.Prev:
				case NavigatorButtonType.PrevPage:
					return index > 0;
				case NavigatorButtonType.Next:
				case NavigatorButtonType.Last:
				case NavigatorButtonType.NextPage:
					return index < view.RowCount - 1;
				case NavigatorButtonType.Append:
					return view.CanAddNewRow;
				case NavigatorButtonType.Remove:
					return view.OptionsBehavior.Editable && view.IsValidRowHandle(view.FocusedRowHandle);
				case NavigatorButtonType.Edit:
					return view.OptionsBehavior.Editable && view.ActiveEditor == null && view.IsValidRowHandle(view.FocusedRowHandle);
				case NavigatorButtonType.EndEdit:
				case NavigatorButtonType.CancelEdit:
					return view.ActiveEditor != null || view.IsRowEditing;
			}
			return false;
		}

		void INavigatableControl.DoAction(NavigatorButtonType type)
		{
			ColumnView view = NavView;
			if (view == null)
				return;
			int index = view.GetVisibleIndex(view.FocusedRowHandle);
			int page = Math.Max(1, view.PageRowCount);
			switch (type)
			{
				case NavigatorButtonType.First: view.MoveFirst(); break;
				case NavigatorButtonType.Prev: view.MovePrev(); break;
				case NavigatorButtonType.Next: view.MoveNext(); break;
				case NavigatorButtonType.Last: view.MoveLast(); break;
				case NavigatorButtonType.PrevPage: view.MoveTo(Math.Max(0, index - page)); break;
				case NavigatorButtonType.NextPage: view.MoveTo(Math.Min(view.RowCount - 1, index + page)); break;
				case NavigatorButtonType.Append: view.AddNewRow(); break;
				case NavigatorButtonType.Remove: view.DeleteSelectedRows(); break;
				case NavigatorButtonType.Edit: view.ShowEditor(); break;
				case NavigatorButtonType.EndEdit: view.CloseEditor(); view.UpdateCurrentRow(); break;
				case NavigatorButtonType.CancelEdit: view.HideEditor(); view.CancelUpdateCurrentRow(); break;
			}
		}

		#endregion

		#region Printing

		private GridPrinter printer;

		public virtual void ShowPrintPreview()
		{
			DevExpress.XtraPrinting.PrintableComponentLink link = new DevExpress.XtraPrinting.PrintableComponentLink();
			link.Component = this;
			link.ShowPreviewDialog(this, LookAndFeel);
		}

		public bool PrintPage(Graphics g, Rectangle bounds, int pageIndex)
		{
			if (pageIndex == 0 || printer == null)
				printer = new GridPrinter(DefaultView as ColumnView);
			return printer.PrintPage(g, bounds);
		}

		#endregion
	}

	public class ViewDataController
	{
		private IList list;
		private PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);

		public ViewDataController()
		{
		}

		internal ColumnView View { get; set; }

		public object ListSource { get { return list; } }
		internal PropertyDescriptorCollection Properties { get { return properties; } }
		internal int ListCount { get { return list == null ? 0 : list.Count; } }

		internal void SetList(IList value)
		{
			if (value == list)
				return;
			Detach();
			list = value;
			properties = value == null ? new PropertyDescriptorCollection(null) : ListBindingHelper.GetListItemProperties(value);
			IBindingList bindingList = value as IBindingList;
			if (bindingList != null)
				bindingList.ListChanged += new ListChangedEventHandler(OnListChanged);
			DoRefresh(true);
		}

		internal void Detach()
		{
			IBindingList old = list as IBindingList;
			if (old != null)
				old.ListChanged -= new ListChangedEventHandler(OnListChanged);
			System.Data.DataView view = list as System.Data.DataView;
			if (view != null && view.Table != null && view != view.Table.DefaultView)
				view.Dispose();
			list = null;
		}

		internal object GetRow(int index)
		{
			return list != null && index >= 0 && index < list.Count ? list[index] : null;
		}

		internal int NewRowIndex
		{
			get
			{
				System.Data.DataView view = list as System.Data.DataView;
				if (view != null && view.Count > 0 && view[view.Count - 1].IsNew)
					return view.Count - 1;
				return -1;
			}
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			// A column renamed, added or removed after binding changes the fields read.
			if (e.ListChangedType >= ListChangedType.PropertyDescriptorAdded)
				properties = ListBindingHelper.GetListItemProperties(list);
			if (e.ListChangedType == ListChangedType.Reset)
				DoRefresh(true);
			else if (View != null)
				View.OnListChanged(e);
		}

		protected virtual void DoRefresh(bool useRowsKeeper)
		{
			DoRefreshCore(useRowsKeeper);
		}

		protected virtual void DoRefreshCore(bool useRowsKeeper)
		{
			if (View != null)
				View.OnDataRefreshed(useRowsKeeper);
		}
	}

	public class CardViewDataController : ViewDataController
	{
		public CardViewDataController(ColumnView view)
		{
		}
	}

	internal class GridPrinter
	{
		private readonly ColumnView view;
		private int nextRow;

		public GridPrinter(ColumnView view)
		{
			this.view = view;
		}

		public bool PrintPage(Graphics g, Rectangle area)
		{
			if (view == null)
				return false;
			Font font = view.GetDisplayFont();
			int lineHeight = font.Height + 4;
			GridColumn[] columns = view.GetVisibleColumns();
			Views.Card.CardView cards = view as Views.Card.CardView;
			int y = area.Top;
			if (cards != null)
			{
				Font bold = new Font(font, FontStyle.Bold);
				while (nextRow < view.RowCount)
				{
					int height = (cards.OptionsPrint.PrintCardCaption ? lineHeight : 0) + lineHeight * columns.Length + 8;
					if (y + height > area.Bottom && y > area.Top)
						break;
					if (cards.OptionsPrint.PrintCardCaption)
					{
						g.DrawString(cards.GetCardCaption(nextRow), bold, Brushes.Black, area.Left, y);
						y += lineHeight;
					}
					foreach (GridColumn column in columns)
					{
						string text = view.GetRowCellDisplayText(nextRow, column);
						if (!cards.OptionsPrint.PrintEmptyFields && string.IsNullOrEmpty(text))
							continue;
						g.DrawString(column.GetCaption() + ": " + text, font, Brushes.Black, area.Left, y);
						y += lineHeight;
					}
					g.DrawLine(Pens.Gray, area.Left, y + 2, area.Right, y + 2);
					y += 8;
					nextRow++;
				}
				bold.Dispose();
			}
			else
			{
				GridOptionsPrint options = view is GridView ? ((GridView)view).OptionsPrint : new GridOptionsPrint();
				float scale = 1f;
				int total = 0;
				foreach (GridColumn column in columns)
					total += column.Width;
				if (options.AutoWidth && total > 0)
					scale = (float)area.Width / total;
				int[] lefts = new int[columns.Length + 1];
				lefts[0] = area.Left;
				for (int i = 0; i < columns.Length; i++)
					lefts[i + 1] = lefts[i] + (int)(columns[i].Width * scale);
				StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.LineAlignment = StringAlignment.Center;
				int top = y;
				if (options.PrintHeader)
				{
					g.FillRectangle(Brushes.LightGray, area.Left, y, lefts[columns.Length] - area.Left, lineHeight);
					for (int i = 0; i < columns.Length; i++)
						g.DrawString(columns[i].GetCaption(), font, Brushes.Black, new RectangleF(lefts[i] + 2, y, lefts[i + 1] - lefts[i] - 4, lineHeight), format);
					y += lineHeight;
				}
				while (nextRow < view.RowCount && y + lineHeight <= area.Bottom)
				{
					for (int i = 0; i < columns.Length; i++)
						g.DrawString(view.GetRowCellDisplayText(nextRow, columns[i]), font, Brushes.Black, new RectangleF(lefts[i] + 2, y, lefts[i + 1] - lefts[i] - 4, lineHeight), format);
					y += lineHeight;
					if (options.PrintHorzLines)
						g.DrawLine(Pens.Gray, area.Left, y, lefts[columns.Length], y);
					nextRow++;
				}
				if (options.PrintVertLines)
					foreach (int x in lefts)
						g.DrawLine(Pens.Gray, x, top, x, y);
				format.Dispose();
			}
			return nextRow < view.RowCount;
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public enum ColumnFilterType { None, Value, Custom, AutoFilter }

	public class ColumnFilterInfo
	{
		public ColumnFilterInfo()
			: this(string.Empty, string.Empty, null, ColumnFilterType.None)
		{
		}

		public ColumnFilterInfo(string filterString)
			: this(filterString, filterString, null, ColumnFilterType.Custom)
		{
		}

		public ColumnFilterInfo(string filterString, string displayText, object value, ColumnFilterType type)
		{
			FilterString = filterString ?? string.Empty;
			DisplayText = displayText ?? string.Empty;
			Value = value;
			Type = type;
		}

		public string FilterString { get; private set; }
		public string DisplayText { get; private set; }
		public object Value { get; private set; }
		public ColumnFilterType Type { get; private set; }
	}

	public class OptionsColumn
	{
		public OptionsColumn()
		{
			AllowEdit = AllowFocus = AllowIncrementalSearch = AllowMove = AllowSize = true;
			AllowGroup = AllowSort = DevExpress.Utils.DefaultBoolean.Default;
		}

		public bool AllowEdit { get; set; }
		public bool AllowFocus { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowGroup { get; set; }
		public bool AllowIncrementalSearch { get; set; }
		public bool AllowMove { get; set; }
		public bool AllowSize { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowSort { get; set; }
		public bool FixedWidth { get; set; }
		public bool ReadOnly { get; set; }
	}

	public class OptionsColumnFilter
	{
		public OptionsColumnFilter()
		{
			AllowFilter = true;
		}

		public bool AllowFilter { get; set; }
	}

	public class GridColumn : Component
	{
		private string fieldName = string.Empty;
		private string caption;
		private int width = 75;
		private int visibleIndex = -1;
		private ColumnSortOrder sortOrder;
		private int sortIndex = -1;
		private ColumnFilterInfo filterInfo = new ColumnFilterInfo();
		private RepositoryItem columnEdit, defaultEdit;

		internal int VisibleStamp;
		internal ColumnView OwnerView;

		public GridColumn()
		{
			GroupIndex = -1;
			OptionsColumn = new OptionsColumn();
			OptionsFilter = new OptionsColumnFilter();
			AppearanceCell = new DevExpress.Utils.AppearanceObject();
		}

		public string Name { get; set; }
		public OptionsColumn OptionsColumn { get; private set; }
		public OptionsColumnFilter OptionsFilter { get; private set; }
		public DevExpress.Utils.AppearanceObject AppearanceCell { get; private set; }
		public ColumnFilterMode FilterMode { get; set; }
		public ColumnSortMode SortMode { get; set; }
		public int GroupIndex { get; set; }

		public ColumnView View { get { return OwnerView; } }

		public string FieldName
		{
			get { return fieldName; }
			set
			{
				fieldName = value ?? string.Empty;
				defaultEdit = null;
				Changed();
			}
		}

		public string Caption
		{
			get { return caption ?? fieldName; }
			set
			{
				caption = value;
				Changed();
			}
		}

		internal string GetCaption()
		{
			return Caption;
		}

		public int Width
		{
			get { return width; }
			set
			{
				width = Math.Max(1, value);
				Changed();
			}
		}

		public int VisibleWidth
		{
			get { return VisibleIndex < 0 ? 0 : width; }
		}

		public int AbsoluteIndex
		{
			get { return OwnerView == null ? -1 : OwnerView.Columns.IndexOf(this); }
		}

		public int VisibleIndex
		{
			get { return OwnerView == null ? visibleIndex : Array.IndexOf(OwnerView.GetVisibleColumns(), this); }
			set
			{
				visibleIndex = value;
				if (OwnerView != null)
					OwnerView.OnColumnVisibleIndexChanged(this);
			}
		}

		internal void SetWidthSilently(int value)
		{
			width = Math.Max(1, value);
		}

		internal int RawVisibleIndex
		{
			get { return visibleIndex; }
			set { visibleIndex = value; }
		}

		public bool Visible
		{
			get { return visibleIndex >= 0; }
			set
			{
				if (value != Visible)
					VisibleIndex = value ? int.MaxValue / 2 : -1;
			}
		}

		public ColumnSortOrder SortOrder
		{
			get { return sortOrder; }
			set
			{
				sortOrder = value;
				if (value != ColumnSortOrder.None && sortIndex < 0)
					sortIndex = 0;
				if (OwnerView != null)
					OwnerView.ApplySortAndFilter();
			}
		}

		public int SortIndex
		{
			get { return sortOrder == ColumnSortOrder.None ? -1 : sortIndex; }
			set
			{
				sortIndex = value;
				if (value < 0)
					sortOrder = ColumnSortOrder.None;
				if (OwnerView != null)
					OwnerView.ApplySortAndFilter();
			}
		}

		public ColumnFilterInfo FilterInfo
		{
			get { return filterInfo; }
			set
			{
				filterInfo = value ?? new ColumnFilterInfo();
				if (OwnerView != null)
					OwnerView.ApplySortAndFilter();
			}
		}

		public RepositoryItem ColumnEdit
		{
			get { return columnEdit; }
			set
			{
				columnEdit = value;
				Changed();
			}
		}

		public RepositoryItem RealColumnEdit
		{
			get
			{
				if (columnEdit != null)
					return columnEdit;
				bool check = ColumnType == typeof(bool);
				if (defaultEdit == null || defaultEdit is RepositoryItemCheckEdit != check)
					defaultEdit = check ? new RepositoryItemCheckEdit() : (RepositoryItem)new RepositoryItemTextEdit();
				return defaultEdit;
			}
		}

		public Type ColumnType
		{
			get
			{
				PropertyDescriptor descriptor = Descriptor;
				if (descriptor == null)
					return typeof(object);
				return Nullable.GetUnderlyingType(descriptor.PropertyType) ?? descriptor.PropertyType;
			}
		}

		internal PropertyDescriptor Descriptor
		{
			get { return OwnerView == null ? null : OwnerView.DataController.Properties.Find(fieldName, true); }
		}

		public void Group()
		{
			if (GroupIndex < 0)
				GroupIndex = 0;
		}

		public void BestFit()
		{
			if (OwnerView != null)
				Width = OwnerView.CalcBestWidth(this);
		}

		private void Changed()
		{
			if (OwnerView != null)
				OwnerView.LayoutChanged();
		}
	}

	public class GridColumnCollection : CollectionBase
	{
		private readonly ColumnView view;

		public GridColumnCollection(ColumnView view)
		{
			this.view = view;
		}

		public GridColumn this[int index] { get { return (GridColumn)List[index]; } }

		public GridColumn this[string fieldName]
		{
			get { return ColumnByFieldName(fieldName); }
		}

		public GridColumn ColumnByFieldName(string fieldName)
		{
			foreach (GridColumn column in List)
				if (column.FieldName == fieldName)
					return column;
			return null;
		}

		public GridColumn Add()
		{
			GridColumn column = new GridColumn();
			Add(column);
			return column;
		}

		public int Add(GridColumn column)
		{
			return List.Add(column);
		}

		public void AddRange(GridColumn[] columns)
		{
			foreach (GridColumn column in columns)
				Add(column);
		}

		public int IndexOf(GridColumn column)
		{
			return List.IndexOf(column);
		}

		public void Remove(GridColumn column)
		{
			List.Remove(column);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			GridColumn column = (GridColumn)value;
			column.OwnerView = view;
			if (column.RawVisibleIndex == int.MinValue)
				column.RawVisibleIndex = -1;
			view.LayoutChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((GridColumn)value).OwnerView = null;
			view.LayoutChanged();
		}

		protected override void OnClearComplete()
		{
			view.LayoutChanged();
		}

		protected override void OnClear()
		{
			foreach (GridColumn column in List)
				column.OwnerView = null;
		}
	}
}

namespace DevExpress.XtraGrid.Scrolling
{
	public class VCrkScrollBar : VScrollBar
	{
	}

	public class HCrkScrollBar : HScrollBar
	{
		private int updateCount;

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
				Invalidate();
		}
	}

	public class ScrollInfo
	{
		private HCrkScrollBar hScroll;

		public ScrollInfo(BaseView view)
		{
			View = view;
		}

		public BaseView View { get; private set; }

		internal HCrkScrollBar HScroll
		{
			get
			{
				if (hScroll == null)
				{
					hScroll = CreateHScroll();
					hScroll.Visible = false;
				}
				return hScroll;
			}
		}

		protected virtual HCrkScrollBar CreateHScroll()
		{
			return new HCrkScrollBar();
		}
	}
}

namespace DevExpress.XtraGrid.Localization
{
	public enum GridStringId
	{
		MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnBestFit,
		MenuColumnBestFitAllColumns, MenuFooterSum
	}
}

namespace DevExpress.XtraGrid.Menu
{
	using DevExpress.Utils.Menu;
	using DevExpress.XtraGrid.Localization;

	public class GridViewMenu : DXPopupMenu
	{
		public GridViewMenu(GridView view)
		{
			View = view;
		}

		public GridView View { get; private set; }

		internal static GridViewMenu CreateColumnMenu(GridView view, GridColumn column)
		{
			GridViewMenu menu = new GridViewMenu(view);
			menu.Add(GridStringId.MenuColumnSortAscending, "Sort Ascending", delegate { view.SortBy(column, ColumnSortOrder.Ascending); }, false);
			menu.Add(GridStringId.MenuColumnSortDescending, "Sort Descending", delegate { view.SortBy(column, ColumnSortOrder.Descending); }, false);
			menu.Add(GridStringId.MenuColumnClearSorting, "Clear Sorting", delegate { view.SortBy(column, ColumnSortOrder.None); }, false);
			menu.Add(GridStringId.MenuColumnBestFit, "Best Fit", delegate { column.BestFit(); }, true);
			menu.Add(GridStringId.MenuColumnBestFitAllColumns, "Best Fit (all columns)", delegate { view.BestFitColumns(); }, false);
			return menu;
		}

		private void Add(GridStringId id, string caption, EventHandler click, bool beginGroup)
		{
			// Each menu caption is the fixed English text passed in by CreateColumnMenu, and the
			// GridStringId is only stored in Tag; DevExpress instead looks captions up by
			// GridStringId through its localizer, so localized captions are not used here.
			DXMenuItem item = new DXMenuItem(caption, click);
			item.Tag = id;
			item.BeginGroup = beginGroup;
			Items.Add(item);
		}
	}
}

namespace DevExpress.XtraGrid.Filter
{
	public class FilterCustomDialog : Form
	{
		/// <summary>
		/// The column argument is ignored and the form gets no controls, so showing it opens a
		/// blank window whose result reflects no condition; the DevExpress dialog builds condition
		/// editors for the given column.
		/// </summary>
		public FilterCustomDialog(GridColumn column)
		{
		}
	}
}

namespace DevExpress.XtraGrid.FilterEditor
{
	using DevExpress.XtraEditors.Filtering;

	public class FilterBuilder : Form
	{
		/// <summary>
		/// Every argument is ignored and no filter editor is created, so showing this form displays
		/// an empty window and changes no filter; the DevExpress form hosts a filter editor over
		/// the given columns and applies the built criteria to the view.
		/// </summary>
		public FilterBuilder(FilterColumnCollection columns, object menuManager, UserLookAndFeel lookAndFeel, ColumnView view, FilterColumn defaultColumn)
		{
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

	public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);

	public class InvalidValueExceptionEventArgs : EventArgs
	{
		public InvalidValueExceptionEventArgs(Exception exception, string errorText, object value)
		{
			Exception = exception;
			ErrorText = errorText;
			Value = value;
			ExceptionMode = ExceptionMode.DisplayError;
		}

		public Exception Exception { get; private set; }
		public string ErrorText { get; set; }
		public object Value { get; private set; }
		public ExceptionMode ExceptionMode { get; set; }
	}
}
