// Stand-in for DevExpress.XtraGrid.Views.Base: the view model shared by grid and card views (rows of the bound list, focus, selection, editing, sort and filter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
	public enum ShowFilterPanelMode { Default, ShowAlways, Never }
	public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
	public enum ScrollVisibility { Never, Always, Auto }

	public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
	public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
	public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
	public delegate void ColumnPopulatedDelegate(GridColumn column, DataColumnInfo dc, int dataRowCount);

	/// <summary>
	/// Holds only the new focused column; DevExpress's FocusedColumnChangedEventArgs also carries
	/// PrevFocusedColumn, which this stub does not supply.
	/// </summary>
	public class FocusedColumnChangedEventArgs : EventArgs
	{
		public FocusedColumnChangedEventArgs(GridColumn focusedColumn)
		{
			FocusedColumn = focusedColumn;
		}

		public GridColumn FocusedColumn { get; private set; }
	}

	/// <summary>
	/// Holds only the new focused row handle; DevExpress's FocusedRowChangedEventArgs also carries
	/// PrevFocusedRowHandle, which this stub does not supply.
	/// </summary>
	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int focusedRowHandle)
		{
			FocusedRowHandle = focusedRowHandle;
		}

		public int FocusedRowHandle { get; private set; }
	}

	public class CellValueChangedEventArgs : EventArgs
	{
		public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
		{
			RowHandle = rowHandle;
			Column = column;
			Value = value;
		}

		public int RowHandle { get; private set; }
		public GridColumn Column { get; private set; }
		public object Value { get; private set; }
	}

	public class RowObjectCustomDrawEventArgs : EventArgs
	{
		public RowObjectCustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance, int rowHandle)
		{
			Graphics = graphics;
			Bounds = bounds;
			Appearance = appearance;
			RowHandle = rowHandle;
		}

		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public int RowHandle { get; private set; }
		public bool Handled { get; set; }
	}

	public class RowCellCustomDrawEventArgs : RowObjectCustomDrawEventArgs
	{
		public RowCellCustomDrawEventArgs(Graphics graphics, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column)
			: base(graphics, bounds, appearance, rowHandle)
		{
			Column = column;
		}

		public GridColumn Column { get; private set; }
	}

	public class InvalidRowExceptionEventArgs : EventArgs
	{
		public InvalidRowExceptionEventArgs(Exception exception, string errorText, int rowHandle, object row)
		{
			Exception = exception;
			ErrorText = errorText;
			RowHandle = rowHandle;
			Row = row;
			ExceptionMode = ExceptionMode.DisplayError;
		}

		public Exception Exception { get; private set; }
		public string ErrorText { get; set; }
		public int RowHandle { get; private set; }
		public object Row { get; private set; }
		public ExceptionMode ExceptionMode { get; set; }
	}

	public class ColumnViewOptionsBehavior
	{
		public ColumnViewOptionsBehavior()
		{
			Editable = true;
		}

		public bool Editable { get; set; }
		public bool ReadOnly { get; set; }
		public bool AllowIncrementalSearch { get; set; }
	}

	public class ColumnViewOptionsSelection
	{
		public ColumnViewOptionsSelection()
		{
			EnableAppearanceFocusedCell = EnableAppearanceFocusedRow = true;
			UseIndicatorForSelection = true;
		}

		public bool MultiSelect { get; set; }
		public bool EnableAppearanceFocusedCell { get; set; }
		public bool EnableAppearanceFocusedRow { get; set; }
		public bool UseIndicatorForSelection { get; set; }
	}

	public class ColumnViewOptionsView
	{
		public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
	}

	public class GridColumnSortInfoCollection
	{
		private readonly ColumnView view;

		internal GridColumnSortInfoCollection(ColumnView view)
		{
			this.view = view;
		}

		public void Clear()
		{
			foreach (GridColumn column in view.Columns)
				column.SortOrder = ColumnSortOrder.None;
		}
	}

	public abstract class BaseView : Component, ISupportInitialize
	{
		private GridControl gridControl;
		private int updateCount;
		internal BaseView parentView;
		internal int sourceRowHandle = GridControl.InvalidRowHandle;
		internal bool layoutPending;

		public event EventHandler GotFocus;
		public event MouseEventHandler MouseDown;
		public event MouseEventHandler MouseUp;
		public event KeyEventHandler KeyDown;
		public event KeyPressEventHandler KeyPress;

		public string Name { get; set; }
		public BorderStyles BorderStyle { get; set; }

		public GridControl GridControl
		{
			get { return gridControl; }
			set { SetGridControl(value); }
		}

		protected virtual void SetGridControl(GridControl newControl)
		{
			if (gridControl == newControl)
				return;
			if (gridControl != null)
				gridControl.RemoveView(this);
			gridControl = newControl;
			if (newControl != null)
				newControl.AddView(this);
			OnGridControlChanged();
		}

		internal virtual void OnGridControlChanged()
		{
		}

		public BaseView ParentView { get { return parentView; } }
		public int SourceRowHandle { get { return sourceRowHandle; } }
		public int DetailLevel { get { return parentView == null ? 0 : parentView.DetailLevel + 1; } }
		public ViewRepository ViewRepository { get { return gridControl == null ? null : gridControl.Repository; } }
		internal bool IsUpdateLocked { get { return updateCount > 0; } }

		public bool IsFocusedView
		{
			get { return gridControl != null && gridControl.FocusedView == this && gridControl.ContainsFocus; }
		}

		public abstract int RowCount { get; }

		public virtual int DataRowCount
		{
			get { return RowCount; }
		}

		public abstract BaseEdit ActiveEditor { get; }
		public abstract void CloseEditor();
		public abstract bool UpdateCurrentRow();

		public BaseHitInfo CalcHitInfo(Point pt)
		{
			return CalcHitInfoCore(pt);
		}

		protected internal abstract BaseHitInfo CalcHitInfoCore(Point pt);

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0 && layoutPending)
				LayoutChanged();
		}

		public void LayoutChanged()
		{
			if (updateCount > 0)
			{
				layoutPending = true;
				return;
			}
			layoutPending = false;
			OnLayoutChanged();
		}

		internal abstract void OnLayoutChanged();

		public virtual void BeginInit()
		{
			BeginUpdate();
		}

		public virtual void EndInit()
		{
			EndUpdate();
		}

		protected virtual BaseView CreateInstance()
		{
			return (BaseView)Activator.CreateInstance(GetType());
		}

		internal BaseView CreateClone()
		{
			return CreateInstance();
		}

		internal void RaiseGotFocus()
		{
			if (GotFocus != null)
				GotFocus(this, EventArgs.Empty);
		}

		internal bool RaiseMouse(DXMouseEventArgs e, int kind)
		{
			MouseEventHandler handler = kind == 0 ? MouseDown : kind == 1 ? MouseUp : null;
			if (handler != null)
				handler(this, e);
			if (gridControl != null && !e.Handled)
				gridControl.RaiseMouse(e, kind);
			return e.Handled;
		}

		internal void RaiseKey(KeyEventArgs e, bool down)
		{
			if (down && KeyDown != null)
				KeyDown(this, e);
			if (!e.Handled && gridControl != null)
				gridControl.RaiseKey(e, down);
		}

		internal void RaiseKeyPress(KeyPressEventArgs e)
		{
			if (KeyPress != null)
				KeyPress(this, e);
			if (!e.Handled && gridControl != null)
				gridControl.RaiseKeyPress(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && gridControl != null)
				SetGridControl(null);
			base.Dispose(disposing);
		}
	}

	public abstract class ColumnView : BaseView
	{
		private readonly GridColumnCollection columns;
		private readonly GridColumnSortInfoCollection sortInfo;
		private ViewDataController controller;
		private GridColumn focusedColumn;
		private int focusedRowHandle = GridControl.InvalidRowHandle;
		private readonly HashSet<int> selection = new HashSet<int>();
		private int selectionAnchor = GridControl.InvalidRowHandle;
		private object editingRow;
		private bool rowModified;
		private bool endingEdit;
		private BaseEdit activeEditor;
		private GridColumn editorColumn;
		private int editorRowHandle;
		private string filterCriteria = string.Empty;
		private bool activeFilterEnabled = true;
		private readonly Dictionary<GridColumn, string> columnErrors = new Dictionary<GridColumn, string>();
		private readonly ColumnViewOptionsBehavior optionsBehavior;
		private readonly ColumnViewOptionsSelection optionsSelection = new ColumnViewOptionsSelection();
		private string incrementalText = string.Empty;
		private DateTime incrementalTime;
		private int visibleStamp;
		private GridColumn[] visibleColumns;

		public event FocusedColumnChangedEventHandler FocusedColumnChanged;
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event SelectionChangedEventHandler SelectionChanged;
		public event CellValueChangedEventHandler CellValueChanged;
		public event CancelEventHandler ShowingEditor;
		public event InvalidRowExceptionEventHandler InvalidRowException;
		public event InvalidValueExceptionEventHandler InvalidValueException;
		public event ColumnPopulatedDelegate ColumnPopulated;

		protected ColumnView()
		{
			columns = new GridColumnCollection(this);
			sortInfo = new GridColumnSortInfoCollection(this);
			optionsBehavior = CreateOptionsBehavior();
		}

		#region Properties

		public GridColumnCollection Columns { get { return columns; } }
		public GridColumnSortInfoCollection SortInfo { get { return sortInfo; } }
		public ColumnViewOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
		public ColumnViewOptionsSelection OptionsSelection { get { return optionsSelection; } }
		public bool IsMultiSelect { get { return optionsSelection.MultiSelect; } }
		public override BaseEdit ActiveEditor { get { return activeEditor; } }
		public bool IsEditing { get { return activeEditor != null; } }
		public ScrollVisibility VertScrollVisibility { get; set; }
		public ShowButtonModeEnum ShowButtonMode { get; set; }

		public ViewDataController DataController
		{
			get
			{
				if (controller == null)
				{
					controller = CreateDataController();
					controller.View = this;
				}
				return controller;
			}
		}

		public object DataSource
		{
			get { return DataController.ListSource; }
		}

		public override int RowCount
		{
			get { return DataController.ListCount; }
		}

		public bool IsEmpty
		{
			get { return RowCount == 0; }
		}

		public int FocusedRowHandle
		{
			get { return focusedRowHandle; }
			set { DoChangeFocusedRowInternal(value, true); }
		}

		public GridColumn FocusedColumn
		{
			get { return focusedColumn; }
			set
			{
				if (focusedColumn == value || (value != null && value.View != this))
					return;
				if (activeEditor != null)
				{
					CloseEditor();
					if (activeEditor != null)
						return;
				}
				focusedColumn = value;
				SyncFocus();
				if (FocusedColumnChanged != null)
					FocusedColumnChanged(this, new FocusedColumnChangedEventArgs(value));
			}
		}

		public object FocusedValue
		{
			get { return focusedColumn == null ? null : GetRowCellValue(focusedRowHandle, focusedColumn); }
		}

		public bool FocusedRowModified
		{
			get { return editingRow != null && rowModified; }
		}

		internal bool IsRowEditing
		{
			get { return editingRow != null; }
		}

		public int SelectedRowsCount
		{
			get { return selection.Count; }
		}

		/// <summary>
		/// The view's own criteria and each column's filter text are joined as plain text, "(a) AND
		/// (b)", and never parsed. ApplySortAndFilter later hands the result to DataView.RowFilter,
		/// so the text must be written in DataView expression syntax. DevExpress instead parses
		/// this string as criteria-language text.
		/// </summary>
		public string ActiveFilterString
		{
			get
			{
				List<string> parts = new List<string>();
				if (filterCriteria.Length > 0)
					parts.Add(filterCriteria);
				foreach (GridColumn column in columns)
					if (column.FilterInfo.FilterString.Length > 0)
						parts.Add(column.FilterInfo.FilterString);
				return parts.Count == 1 ? parts[0] : parts.Count == 0 ? string.Empty : "(" + string.Join(") AND (", parts.ToArray()) + ")";
			}
			set
			{
				filterCriteria = value ?? string.Empty;
				ApplySortAndFilter();
			}
		}

		public bool ActiveFilterEnabled
		{
			get { return activeFilterEnabled; }
			set
			{
				activeFilterEnabled = value;
				ApplySortAndFilter();
			}
		}

		internal bool CanAddNewRow
		{
			get
			{
				IBindingList list = DataController.ListSource as IBindingList;
				return optionsBehavior.Editable && list != null && list.AllowNew;
			}
		}

		#endregion

		#region Overridables

		protected virtual ColumnViewOptionsBehavior CreateOptionsBehavior()
		{
			return new ColumnViewOptionsBehavior();
		}

		protected virtual ViewDataController CreateDataController()
		{
			return new ViewDataController();
		}

		protected virtual Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn)
		{
			return new FilterBuilder(filterColumns, GridControl.MenuManager, GridControl.LookAndFeel, this, defaultFilterColumn);
		}

		protected virtual FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
		{
			return new FilterCustomDialog(column);
		}

		protected virtual void RaiseInvalidValueException(InvalidValueExceptionEventArgs e)
		{
			if (InvalidValueException != null)
				InvalidValueException(this, e);
			switch (e.ExceptionMode)
			{
				case ExceptionMode.DisplayError:
					MessageBox.Show(GridControl, e.ErrorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
				case ExceptionMode.ThrowException:
					throw e.Exception;
				case ExceptionMode.Ignore:
					HideEditor();
					break;
			}
		}

		protected virtual void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
		{
			if (newRowHandle == focusedRowHandle)
				return;
			if (newRowHandle != GridControl.InvalidRowHandle && !IsValidRowHandle(newRowHandle))
				return;
			if (activeEditor != null)
			{
				CloseEditor();
				if (activeEditor != null)
					return;
			}
			if (updateCurrentRow && !LeaveCurrentRow())
				return;
			focusedRowHandle = newRowHandle;
			if (!IsMultiSelect)
			{
				selection.Clear();
				if (IsValidRowHandle(newRowHandle))
					selection.Add(newRowHandle);
			}
			columnErrors.Clear();
			if (focusedColumn == null && newRowHandle != GridControl.InvalidRowHandle)
				focusedColumn = FirstFocusableColumn();
			SyncFocus();
			if (FocusedRowChanged != null)
				FocusedRowChanged(this, new FocusedRowChangedEventArgs(newRowHandle));
			UpdateNavigator();
		}

		#endregion

		#region Rows and values

		internal int IndexOf(int rowHandle)
		{
			if (rowHandle == GridControl.NewItemRowHandle)
				return DataController.NewRowIndex;
			return rowHandle >= 0 && rowHandle < RowCount ? rowHandle : -1;
		}

		internal int HandleOf(int index)
		{
			if (index < 0 || index >= RowCount)
				return GridControl.InvalidRowHandle;
			return index == DataController.NewRowIndex ? GridControl.NewItemRowHandle : index;
		}

		internal int GetVisibleIndex(int rowHandle)
		{
			return IndexOf(rowHandle);
		}

		public int GetRowHandle(int listSourceIndex)
		{
			return HandleOf(listSourceIndex);
		}

		public bool IsValidRowHandle(int rowHandle)
		{
			return IndexOf(rowHandle) >= 0;
		}

		public bool IsDataRow(int rowHandle)
		{
			return IsValidRowHandle(rowHandle);
		}

		public object GetRow(int rowHandle)
		{
			return DataController.GetRow(IndexOf(rowHandle));
		}

		public virtual DataRow GetDataRow(int rowHandle)
		{
			DataRowView row = GetRow(rowHandle) as DataRowView;
			return row == null ? null : row.Row;
		}

		public virtual object GetRowCellValue(int rowHandle, GridColumn column)
		{
			object row = GetRow(rowHandle);
			PropertyDescriptor descriptor = column == null ? null : column.Descriptor;
			return row == null || descriptor == null ? null : descriptor.GetValue(row);
		}

		public object GetRowCellValue(int rowHandle, string fieldName)
		{
			return GetRowCellValue(rowHandle, columns.ColumnByFieldName(fieldName));
		}

		public object GetFocusedRowCellValue(GridColumn column)
		{
			return GetRowCellValue(focusedRowHandle, column);
		}

		public string GetRowCellDisplayText(int rowHandle, GridColumn column)
		{
			if (column == null)
				return string.Empty;
			return column.RealColumnEdit.GetDisplayText(GetRowCellValue(rowHandle, column)) ?? string.Empty;
		}

		public virtual string GetFocusedDisplayText()
		{
			return GetRowCellDisplayText(focusedRowHandle, focusedColumn);
		}

		public void SetRowCellValue(int rowHandle, GridColumn column, object value)
		{
			object row = GetRow(rowHandle);
			PropertyDescriptor descriptor = column == null ? null : column.Descriptor;
			if (row == null || descriptor == null)
				return;
			IEditableObject editable = row as IEditableObject;
			if (rowHandle == focusedRowHandle && editable != null && editingRow != row)
			{
				if (!LeaveCurrentRow())
					return;
				editable.BeginEdit();
				editingRow = row;
			}
			if (value == null && row is DataRowView)
				value = DBNull.Value;
			descriptor.SetValue(row, value);
			if (row == editingRow)
				rowModified = true;
			InvalidateRow(rowHandle);
			if (CellValueChanged != null)
				CellValueChanged(this, new CellValueChangedEventArgs(rowHandle, column, value));
			UpdateNavigator();
		}

		public void SetFocusedRowCellValue(GridColumn column, object value)
		{
			SetRowCellValue(focusedRowHandle, column, value);
		}

		/// <summary>
		/// A null column is ignored here. In DevExpress, a null column sets an error for the whole
		/// focused row rather than for one cell.
		/// </summary>
		public void SetColumnError(GridColumn column, string errorText)
		{
			if (column == null)
				return;
			if (string.IsNullOrEmpty(errorText))
				columnErrors.Remove(column);
			else
				columnErrors[column] = errorText;
			InvalidateRow(focusedRowHandle);
		}

		internal string GetCellError(int rowHandle, GridColumn column)
		{
			string text;
			if (rowHandle == focusedRowHandle && column != null && columnErrors.TryGetValue(column, out text))
				return text;
			return string.Empty;
		}

		private bool IsNewRow(object row)
		{
			DataRowView view = row as DataRowView;
			return view != null && view.IsNew;
		}

		public override bool UpdateCurrentRow()
		{
			CloseEditor();
			if (activeEditor != null)
				return false;
			if (editingRow == null)
				return true;
			// A new row nothing was typed into stays open; leaving it drops it.
			if (!rowModified && IsNewRow(editingRow))
				return true;
			object row = editingRow;
			int focusedBefore = focusedRowHandle;
			try
			{
				endingEdit = true;
				ChangeDataRow(row, ((IEditableObject)row).EndEdit);
			}
			catch (Exception ex)
			{
				endingEdit = false;
				InvalidRowExceptionEventArgs e = new InvalidRowExceptionEventArgs(ex, ex.Message, focusedRowHandle, row);
				// A handler that aborts after answering the error still has its ExceptionMode done.
				try
				{
					if (InvalidRowException != null)
						InvalidRowException(this, e);
				}
				finally
				{
					if (e.ExceptionMode == ExceptionMode.Ignore)
						CancelUpdateCurrentRow();
				}
				switch (e.ExceptionMode)
				{
					case ExceptionMode.Ignore:
						return true;
					case ExceptionMode.ThrowException:
						throw;
					// In this stub, DisplayError shows an OK-only message box and the row stays in
					// edit mode. DevExpress's default dialog asks whether to correct the value,
					// and answering No cancels the row's changes.
					case ExceptionMode.DisplayError:
						MessageBox.Show(GridControl, e.ErrorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
				}
				return false;
			}
			endingEdit = false;
			editingRow = null;
			rowModified = false;
			IList list = DataController.ListSource as IList;
			int index = list == null ? -1 : list.IndexOf(row);
			focusedRowHandle = index >= 0 ? HandleOf(index) : HandleOf(Math.Min(IndexOf(focusedBefore), RowCount - 1));
			selection.Clear();
			if (IsValidRowHandle(focusedRowHandle))
				selection.Add(focusedRowHandle);
			OnDataChanged();
			SyncFocus();
			if (focusedRowHandle != focusedBefore && FocusedRowChanged != null)
				FocusedRowChanged(this, new FocusedRowChangedEventArgs(focusedRowHandle));
			return true;
		}

		/// <summary>
		/// Makes the change of the row; an error that the data source puts on the row meanwhile (a
		/// change the database refused) is thrown as the change's exception.
		/// </summary>
		private static void ChangeDataRow(object row, Action change)
		{
			DataRow dataRow = row is DataRowView ? ((DataRowView)row).Row : null;
			if (dataRow != null)
				dataRow.ClearErrors();
			change();
			if (dataRow != null && dataRow.HasErrors)
				throw new DataException(dataRow.RowError);
		}

		private bool LeaveCurrentRow()
		{
			if (editingRow == null || rowModified || !IsNewRow(editingRow))
				return editingRow == null || UpdateCurrentRow();
			CancelUpdateCurrentRow();
			return true;
		}

		public void CancelUpdateCurrentRow()
		{
			HideEditor();
			if (editingRow != null)
			{
				object row = editingRow;
				editingRow = null;
				rowModified = false;
				((IEditableObject)row).CancelEdit();
			}
			if (!IsValidRowHandle(focusedRowHandle))
				focusedRowHandle = HandleOf(RowCount - 1);
			columnErrors.Clear();
			OnDataChanged();
		}

		internal void AddNewRow()
		{
			IBindingList list = DataController.ListSource as IBindingList;
			if (list == null || !list.AllowNew || !LeaveCurrentRow())
				return;
			object row = list.AddNew();
			DoChangeFocusedRowInternal(HandleOf(list.IndexOf(row)), false);
			editingRow = row is IEditableObject ? row : null;
			rowModified = false;
			ClearSelectionCore();
			SelectRow(focusedRowHandle);
			MakeRowVisibleCore(focusedRowHandle);
			OnDataChanged();
		}

		public void DeleteRow(int rowHandle)
		{
			int index = IndexOf(rowHandle);
			if (index < 0)
				return;
			if (GetRow(rowHandle) == editingRow)
				CancelUpdateCurrentRow();
			else
				HideEditor();
			index = IndexOf(rowHandle);
			IList list = DataController.ListSource as IList;
			if (index >= 0 && list != null)
				ChangeDataRow(list[index], delegate { list.RemoveAt(index); });
			AfterRowsDeleted();
		}

		public void DeleteSelectedRows()
		{
			if (selection.Count == 0)
			{
				DeleteRow(focusedRowHandle);
				return;
			}
			HideEditor();
			if (editingRow != null && IsNewRow(editingRow))
				CancelUpdateCurrentRow();
			IList list = DataController.ListSource as IList;
			if (list == null)
				return;
			List<object> rows = new List<object>();
			foreach (int handle in GetSelectedRows())
				rows.Add(GetRow(handle));
			editingRow = null;
			rowModified = false;
			foreach (object row in rows)
			{
				int index = list.IndexOf(row);
				if (index >= 0)
					ChangeDataRow(row, delegate { list.RemoveAt(index); });
			}
			AfterRowsDeleted();
		}

		private void AfterRowsDeleted()
		{
			ClearSelectionCore();
			if (!IsValidRowHandle(focusedRowHandle))
				focusedRowHandle = HandleOf(RowCount - 1);
			if (IsValidRowHandle(focusedRowHandle))
				selection.Add(focusedRowHandle);
			OnDataChanged();
			RaiseSelectionChanged(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
		}

		#endregion

		#region Selection

		public int[] GetSelectedRows()
		{
			int[] result = new int[selection.Count];
			selection.CopyTo(result);
			Array.Sort(result, delegate(int a, int b) { return IndexOf(a).CompareTo(IndexOf(b)); });
			return result;
		}

		public bool IsRowSelected(int rowHandle)
		{
			return selection.Contains(rowHandle);
		}

		public void SelectRow(int rowHandle)
		{
			if (!IsValidRowHandle(rowHandle) || selection.Contains(rowHandle))
				return;
			if (!IsMultiSelect && selection.Count > 0)
				ClearSelectionCore();
			selection.Add(rowHandle);
			InvalidateRow(rowHandle);
			RaiseSelectionChanged(CollectionChangeAction.Add, rowHandle);
		}

		internal void UnselectRow(int rowHandle)
		{
			if (selection.Remove(rowHandle))
			{
				InvalidateRow(rowHandle);
				RaiseSelectionChanged(CollectionChangeAction.Remove, rowHandle);
			}
		}

		internal void InvertRowSelection(int rowHandle)
		{
			if (IsRowSelected(rowHandle))
				UnselectRow(rowHandle);
			else
				SelectRow(rowHandle);
		}

		public void ClearSelection()
		{
			if (selection.Count == 0)
				return;
			ClearSelectionCore();
			RaiseSelectionChanged(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
		}

		public void SelectAll()
		{
			if (!IsMultiSelect)
				return;
			for (int i = 0; i < RowCount; i++)
				selection.Add(HandleOf(i));
			InvalidateDisplay();
			RaiseSelectionChanged(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
		}

		internal void SelectRange(int fromHandle, int toHandle)
		{
			int from = IndexOf(fromHandle), to = IndexOf(toHandle);
			if (from < 0)
				from = to;
			selection.Clear();
			for (int i = Math.Min(from, to); i <= Math.Max(from, to) && i >= 0; i++)
				selection.Add(HandleOf(i));
			InvalidateDisplay();
			RaiseSelectionChanged(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle);
		}

		private void ClearSelectionCore()
		{
			selection.Clear();
			InvalidateDisplay();
		}

		private void RaiseSelectionChanged(CollectionChangeAction action, int rowHandle)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, new SelectionChangedEventArgs(action));
		}

		#endregion

		#region Focus moves

		internal void MoveFirst()
		{
			MoveTo(0);
		}

		internal void MoveLast()
		{
			MoveTo(RowCount - 1);
		}

		public void MoveLastVisible()
		{
			MoveLast();
		}

		internal void MovePrev()
		{
			MoveTo(IndexOf(focusedRowHandle) - 1);
		}

		public void MoveNext()
		{
			MoveTo(IndexOf(focusedRowHandle) + 1);
		}

		internal void MoveTo(int index)
		{
			if (RowCount == 0)
				return;
			index = Math.Max(0, Math.Min(RowCount - 1, index));
			FocusedRowHandle = HandleOf(index);
			if (FocusedRowHandle == HandleOf(index))
			{
				ClearSelectionCore();
				SelectRow(FocusedRowHandle);
				selectionAnchor = FocusedRowHandle;
				MakeRowVisibleCore(FocusedRowHandle);
			}
		}

		internal void MoveFocus(int index, GridColumn column, bool extend)
		{
			if (RowCount == 0)
				return;
			index = Math.Max(0, Math.Min(RowCount - 1, index));
			int handle = HandleOf(index);
			int anchor = selectionAnchor;
			if (!IsValidRowHandle(anchor))
				anchor = focusedRowHandle;
			FocusedRowHandle = handle;
			if (focusedRowHandle != handle)
				return;
			if (column != null)
				FocusedColumn = column;
			if (extend && IsMultiSelect)
			{
				SelectRange(anchor, handle);
				selectionAnchor = anchor;
			}
			else
			{
				ClearSelectionCore();
				SelectRow(handle);
				selectionAnchor = handle;
			}
			MakeRowVisibleCore(handle);
		}

		internal void OnCellClick(int rowHandle, GridColumn column, MouseButtons button, bool isDouble)
		{
			bool control = (Control.ModifierKeys & Keys.Control) != 0;
			bool shift = (Control.ModifierKeys & Keys.Shift) != 0;
			bool wasFocused = rowHandle == focusedRowHandle && column == focusedColumn && column != null;
			if (button == MouseButtons.Right)
			{
				if (!IsRowSelected(rowHandle))
					MoveFocus(IndexOf(rowHandle), column, false);
				return;
			}
			if (button != MouseButtons.Left)
				return;
			if (control && IsMultiSelect)
			{
				FocusedRowHandle = rowHandle;
				if (column != null)
					FocusedColumn = column;
				InvertRowSelection(rowHandle);
				selectionAnchor = rowHandle;
				return;
			}
			MoveFocus(IndexOf(rowHandle), column, shift);
			if (isDouble)
				OnCellDoubleClick(rowHandle);
			else if (wasFocused && !shift)
				ShowEditor();
		}

		internal virtual void OnCellDoubleClick(int rowHandle)
		{
			ShowEditor();
		}

		internal GridColumn FirstFocusableColumn()
		{
			foreach (GridColumn column in GetVisibleColumns())
				if (column.OptionsColumn.AllowFocus)
					return column;
			return null;
		}

		internal GridColumn NextColumn(GridColumn column, int step)
		{
			GridColumn[] visible = GetVisibleColumns();
			int i = Array.IndexOf(visible, column);
			for (i += step; i >= 0 && i < visible.Length; i += step)
				if (visible[i].OptionsColumn.AllowFocus)
					return visible[i];
			return null;
		}

		internal bool DoIncrementalSearch(char ch)
		{
			if (!optionsBehavior.AllowIncrementalSearch || focusedColumn == null || !focusedColumn.OptionsColumn.AllowIncrementalSearch || char.IsControl(ch))
				return false;
			if ((DateTime.Now - incrementalTime).TotalSeconds > 1.5)
				incrementalText = string.Empty;
			incrementalTime = DateTime.Now;
			string text = incrementalText + ch;
			int start = Math.Max(0, IndexOf(focusedRowHandle));
			for (int n = 0; n < RowCount; n++)
			{
				int i = (start + n) % RowCount;
				if (GetRowCellDisplayText(HandleOf(i), focusedColumn).StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
				{
					incrementalText = text;
					MoveTo(i);
					return true;
				}
			}
			return true;
		}

		#endregion

		#region Editing

		internal virtual RepositoryItem GetCellEdit(int rowHandle, GridColumn column)
		{
			return column.RealColumnEdit;
		}

		internal void ShowEditor()
		{
			if (activeEditor != null || !optionsBehavior.Editable || optionsBehavior.ReadOnly || focusedColumn == null)
				return;
			int handle = focusedRowHandle;
			GridColumn column = focusedColumn;
			if (!IsValidRowHandle(handle) || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly)
				return;
			CancelEventArgs e = new CancelEventArgs();
			if (ShowingEditor != null)
				ShowingEditor(this, e);
			if (e.Cancel)
				return;
			MakeRowVisibleCore(handle);
			Rectangle bounds = GetCellBounds(handle, column);
			if (bounds.IsEmpty)
				return;
			BaseEdit editor = GetCellEdit(handle, column).CreateEditor();
			editor.EditValue = GetRowCellValue(handle, column);
			editor.IsModified = false;
			editor.Bounds = bounds;
			editor.KeyDown += new KeyEventHandler(OnEditorKeyDown);
			editor.Leave += new EventHandler(OnEditorLeave);
			activeEditor = editor;
			editorColumn = column;
			editorRowHandle = handle;
			Display.Controls.Add(editor);
			editor.Focus();
			UpdateNavigator();
		}

		internal void ShowEditorWithChar(char ch)
		{
			ShowEditor();
			TextEdit text = activeEditor as TextEdit;
			if (text != null && !(activeEditor is ButtonEdit && ((RepositoryItemButtonEdit)text.Properties).TextEditStyle != TextEditStyles.Standard))
			{
				text.MaskBox.Text = ch.ToString();
				text.MaskBox.SelectionStart = 1;
				text.IsModified = true;
			}
		}

		internal bool PostEditor()
		{
			if (activeEditor == null)
				return true;
			activeEditor.DoValidate();
			object value = activeEditor.EditValue;
			if (!activeEditor.IsModified)
				return true;
			Exception error;
			try
			{
				SetRowCellValue(editorRowHandle, editorColumn, ConvertValue(value, editorColumn.ColumnType));
				activeEditor.IsModified = false;
				return true;
			}
			catch (Exception ex)
			{
				error = ex;
			}
			RaiseInvalidValueException(new InvalidValueExceptionEventArgs(error, error.Message, value));
			return false;
		}

		private static object ConvertValue(object value, Type type)
		{
			if (value == null || value is DBNull)
				return DBNull.Value;
			string text = value as string;
			if (text != null && text.Length == 0 && type != typeof(string))
				return DBNull.Value;
			if (type == typeof(object) || type.IsInstanceOfType(value))
				return value;
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			if (text != null && converter.CanConvertFrom(typeof(string)))
				return converter.ConvertFromString(null, CultureInfo.CurrentCulture, text);
			return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
		}

		public override void CloseEditor()
		{
			if (activeEditor != null && PostEditor())
				HideEditor();
		}

		public void HideEditor()
		{
			BaseEdit editor = activeEditor;
			if (editor == null)
				return;
			activeEditor = null;
			editor.KeyDown -= new KeyEventHandler(OnEditorKeyDown);
			editor.Leave -= new EventHandler(OnEditorLeave);
			bool hadFocus = editor.ContainsFocus;
			if (editor.Parent != null)
				editor.Parent.Controls.Remove(editor);
			editor.Dispose();
			if (hadFocus)
				Display.Focus();
			InvalidateRow(editorRowHandle);
			UpdateNavigator();
		}

		internal bool ProcessEditorDialogKey(Keys keyData)
		{
			Keys key = keyData & Keys.KeyCode;
			if (activeEditor == null || (key != Keys.Enter && key != Keys.Escape && key != Keys.Tab))
				return false;
			KeyEventArgs e = new KeyEventArgs(keyData);
			OnEditorKeyDown(activeEditor, e);
			return e.Handled;
		}

		private void OnEditorKeyDown(object sender, KeyEventArgs e)
		{
			bool memo = sender is MemoEdit;
			switch (e.KeyCode)
			{
				case Keys.Escape:
					HideEditor();
					e.Handled = true;
					break;
				case Keys.Enter:
					if (!memo || e.Control)
					{
						CloseEditor();
						e.Handled = true;
					}
					break;
				case Keys.Tab:
					CloseEditor();
					if (activeEditor == null)
						HandleKey(e.KeyData);
					e.Handled = true;
					break;
				case Keys.Up:
				case Keys.Down:
				case Keys.PageUp:
				case Keys.PageDown:
					if (!memo && !e.Alt && !(sender is BaseSpinEdit))
					{
						CloseEditor();
						if (activeEditor == null)
							HandleKey(e.KeyData);
						e.Handled = true;
					}
					break;
			}
		}

		private void OnEditorLeave(object sender, EventArgs e)
		{
			BaseEdit editor = (BaseEdit)sender;
			Display.BeginInvoke(new MethodInvoker(delegate
			{
				Form form = editor.FindForm();
				if (activeEditor == editor && !editor.ContainsFocus && form != null && form.ContainsFocus)
					CloseEditor();
			}));
		}

		#endregion

		#region Keyboard

		internal virtual bool HandleKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.F2:
				case Keys.Enter:
					if (activeEditor != null || !optionsBehavior.Editable)
						return false;
					ShowEditor();
					return activeEditor != null;
				case Keys.Escape:
					if (!FocusedRowModified && editingRow == null)
						return false;
					CancelUpdateCurrentRow();
					return true;
				case Keys.A:
					if ((keyData & Keys.Modifiers) != Keys.Control || !IsMultiSelect)
						return false;
					SelectAll();
					return true;
			}
			return false;
		}

		internal void HandleChar(char ch)
		{
			if (DoIncrementalSearch(ch))
				return;
			if (!char.IsControl(ch) && optionsBehavior.Editable && activeEditor == null)
				ShowEditorWithChar(ch);
		}

		#endregion

		#region Columns

		public void PopulateColumns()
		{
			PopulateColumns(DataController.Properties);
		}

		public void PopulateColumns(object dataSource)
		{
			PopulateColumns(ListBindingHelper.GetListItemProperties(dataSource));
		}

		private void PopulateColumns(PropertyDescriptorCollection properties)
		{
			BeginUpdate();
			try
			{
				columns.Clear();
				focusedColumn = null;
				foreach (PropertyDescriptor descriptor in properties)
				{
					if (typeof(IList).IsAssignableFrom(descriptor.PropertyType) && descriptor.PropertyType != typeof(byte[]))
						continue;
					GridColumn column = new GridColumn();
					column.FieldName = descriptor.Name;
					column.Caption = descriptor.DisplayName;
					columns.Add(column);
					column.VisibleIndex = columns.Count - 1;
					if (ColumnPopulated != null)
						ColumnPopulated(column, new DataColumnInfo(descriptor), DataRowCount);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		internal GridColumn[] GetVisibleColumns()
		{
			if (visibleColumns == null)
			{
				List<GridColumn> list = new List<GridColumn>();
				foreach (GridColumn column in columns)
					if (column.RawVisibleIndex >= 0)
						list.Add(column);
				list.Sort(delegate(GridColumn a, GridColumn b)
				{
					int c = a.RawVisibleIndex.CompareTo(b.RawVisibleIndex);
					return c != 0 ? c : b.VisibleStamp.CompareTo(a.VisibleStamp);
				});
				visibleColumns = list.ToArray();
			}
			return visibleColumns;
		}

		public GridColumn GetVisibleColumn(int visibleIndex)
		{
			GridColumn[] visible = GetVisibleColumns();
			return visibleIndex >= 0 && visibleIndex < visible.Length ? visible[visibleIndex] : null;
		}

		internal void OnColumnVisibleIndexChanged(GridColumn column)
		{
			column.VisibleStamp = ++visibleStamp;
			visibleColumns = null;
			GridColumn[] visible = GetVisibleColumns();
			for (int i = 0; i < visible.Length; i++)
				visible[i].RawVisibleIndex = i;
			if (column == focusedColumn && column.RawVisibleIndex < 0)
				focusedColumn = FirstFocusableColumn();
			LayoutChanged();
		}

		internal List<GridColumn> GetSortedColumns()
		{
			List<GridColumn> list = new List<GridColumn>();
			foreach (GridColumn column in columns)
				if (column.SortOrder != ColumnSortOrder.None)
					list.Add(column);
			list.Sort(delegate(GridColumn a, GridColumn b) { return a.SortIndex.CompareTo(b.SortIndex); });
			return list;
		}

		internal void SortBy(GridColumn column, ColumnSortOrder order)
		{
			BeginSort();
			try
			{
				foreach (GridColumn other in columns)
					if (other != column)
						other.SortOrder = ColumnSortOrder.None;
				column.SortIndex = order == ColumnSortOrder.None ? -1 : 0;
				column.SortOrder = order;
			}
			finally
			{
				EndSort();
			}
		}

		private int sortLock;

		public void BeginSort()
		{
			sortLock++;
		}

		public void EndSort()
		{
			if (--sortLock == 0)
				ApplySortAndFilter();
		}

		/// <summary>
		/// Sort and filter take effect only when the list source is a DataView. They work by
		/// writing that view's Sort and RowFilter, so the bound DataView itself is changed, and a
		/// sort the view rejects silently restores the previous one. DevExpress sorts and filters
		/// any bound list inside its own data controller and leaves the source's Sort and RowFilter
		/// untouched.
		/// </summary>
		internal void ApplySortAndFilter()
		{
			if (sortLock > 0)
				return;
			DataView view = DataController.ListSource as DataView;
			if (view == null)
			{
				LayoutChanged();
				return;
			}
			object focused = GetRow(focusedRowHandle);
			List<string> parts = new List<string>();
			foreach (GridColumn column in GetSortedColumns())
				parts.Add("[" + column.FieldName + "]" + (column.SortOrder == ColumnSortOrder.Descending ? " DESC" : " ASC"));
			string sort = string.Join(", ", parts.ToArray());
			string filter = activeFilterEnabled ? ActiveFilterString : string.Empty;
			string oldSort = view.Sort;
			try
			{
				if (view.Sort != sort)
					view.Sort = sort;
			}
			catch (ArgumentException)
			{
				view.Sort = oldSort;
			}
			catch (InvalidOperationException)
			{
				view.Sort = oldSort;
			}
			if (view.RowFilter != filter)
				view.RowFilter = filter;
			if (focused != null)
			{
				int index = ((IList)view).IndexOf(focused);
				focusedRowHandle = HandleOf(index >= 0 ? index : 0);
			}
			LayoutChanged();
		}

		internal int CalcBestWidth(GridColumn column)
		{
			Font font = GetDisplayFont();
			int width = TextRenderer.MeasureText(column.Caption, font).Width + 24;
			int count = Math.Min(RowCount, 1000);
			for (int i = 0; i < count; i++)
				width = Math.Max(width, TextRenderer.MeasureText(GetRowCellDisplayText(HandleOf(i), column), font).Width + 10);
			return Math.Min(width, 600);
		}

		#endregion

		#region Binding

		internal void Bind(IList list)
		{
			HideEditor();
			editingRow = null;
			rowModified = false;
			DataController.SetList(list);
			if (columns.Count == 0 && list != null)
				PopulateColumns();
			if (DataController.ListSource is DataView)
				ApplySortAndFilter();
			focusedRowHandle = GridControl.InvalidRowHandle;
			if (focusedColumn == null || focusedColumn.View != this)
				focusedColumn = FirstFocusableColumn();
			selection.Clear();
			LayoutChanged();
			if (RowCount > 0)
				DoChangeFocusedRowInternal(HandleOf(0), false);
		}

		internal void OnListChanged(ListChangedEventArgs e)
		{
			if (endingEdit)
				return;
			if (e.ListChangedType == ListChangedType.ItemAdded && !IsValidRowHandle(focusedRowHandle) && RowCount > 0)
				DoChangeFocusedRowInternal(HandleOf(0), false);
			OnDataChanged();
		}

		internal void OnDataRefreshed(bool useRowsKeeper)
		{
			if (endingEdit)
				return;
			if (!useRowsKeeper)
				selection.Clear();
			else
				selection.RemoveWhere(delegate(int handle) { return !IsValidRowHandle(handle); });
			if (!IsValidRowHandle(focusedRowHandle))
				focusedRowHandle = HandleOf(Math.Min(Math.Max(0, IndexOf(focusedRowHandle)), RowCount - 1));
			OnDataChanged();
		}

		internal override void OnLayoutChanged()
		{
			visibleColumns = null;
			RefreshDisplay(true);
		}

		private void OnDataChanged()
		{
			if (!IsUpdateLocked)
				RefreshDisplay(false);
			UpdateNavigator();
		}

		internal void UpdateNavigator()
		{
			if (GridControl != null && GridControl.FocusedView == this)
				GridControl.EmbeddedNavigator.Buttons.UpdateButtonsState();
		}

		#endregion

		#region Display

		internal abstract Control Display { get; }
		internal abstract void RefreshDisplay(bool structure);
		internal abstract void SyncFocus();
		internal abstract Rectangle GetCellBounds(int rowHandle, GridColumn column);
		internal abstract int TopRowIndex { get; set; }
		internal abstract int PageRowCount { get; }
		internal abstract void MakeRowVisibleCore(int rowHandle);
		internal abstract void InvalidateDisplay();

		public virtual void InvalidateRow(int rowHandle)
		{
			InvalidateDisplay();
		}

		public void RefreshRow(int rowHandle)
		{
			InvalidateRow(rowHandle);
		}

		public void RefreshData()
		{
			RefreshDisplay(false);
		}

		internal Font GetDisplayFont()
		{
			return GridControl != null ? GridControl.Font : Control.DefaultFont;
		}

		internal Point ToGrid(Point displayPoint)
		{
			return GridControl == null ? displayPoint : GridControl.PointToClient(Display.PointToScreen(displayPoint));
		}

		internal Point ToDisplay(Point gridPoint)
		{
			return GridControl == null ? gridPoint : Display.PointToClient(GridControl.PointToScreen(gridPoint));
		}

		internal Rectangle ToGrid(Rectangle displayRect)
		{
			return displayRect.IsEmpty ? displayRect : new Rectangle(ToGrid(displayRect.Location), displayRect.Size);
		}

		internal DXMouseEventArgs ToGrid(MouseEventArgs e)
		{
			Point p = ToGrid(e.Location);
			return new DXMouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
		}

		internal void PaintCell(Graphics g, Rectangle bounds, int rowHandle, GridColumn column, AppearanceObject appearance)
		{
			RepositoryItem item = GetCellEdit(rowHandle, column);
			BaseEditViewInfo info = item.CreateViewInfo();
			info.EditValue = GetRowCellValue(rowHandle, column);
			info.Bounds = Rectangle.Inflate(bounds, -2, 0);
			info.PaintAppearance = appearance;
			item.CreatePainter().Draw(new ControlGraphicsInfoArgs(info, g));
		}

		internal static void ApplyAppearance(AppearanceObject target, AppearanceObject source)
		{
			if (source.Options.UseBackColor)
				target.BackColor = source.BackColor;
			if (source.Options.UseForeColor)
				target.ForeColor = source.ForeColor;
			if (source.Options.UseFont)
				target.Font = source.Font;
			if (source.Options.UseTextOptions)
				target.TextOptions.Assign(source.TextOptions);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				HideEditor();
				DataController.Detach();
			}
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
	public class BaseHitInfo
	{
		public BaseHitInfo()
		{
			RowHandle = GridControl.InvalidRowHandle;
		}

		public int RowHandle { get; internal set; }
		public GridColumn Column { get; internal set; }
	}
}
