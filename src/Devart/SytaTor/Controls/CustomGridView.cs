using System; 
using System.Data;
using System.Drawing; 
using System.Resources; 
using System.Windows.Forms; 
using System.ComponentModel; 

using Devart.SytaTor;
using Devart.SytaTor.Utils;

using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.FilterEditor;

using JallaRel.Data;

namespace Devart.SytaTor.Controls{
    /// <summary>
    ///  Represents a grid view that supports data row views, custom menus and filter dialogs.
    /// </summary>
    [ToolboxItem(false)]
    public class CustomGridView : GridView
    {
        /// <summary>
        /// One-shot flag read and cleared by DoChangeFocusedRowInternal; setting it suppresses only
        /// the next focused-row change.
        /// </summary>
        bool keepSelection = false;
        ColumnViewHelper helper;

        /// <summary>
        /// Creates an instance of the CustomGridView , and initializes it with default values.
        /// </summary>
        public CustomGridView()
        {
            // The helper is created first because Initialize and later overrides use it. Overrides
            // of CreateColumnViewHelper run from this constructor, before a derived class's own
            // constructor body.
            helper = CreateColumnViewHelper();
            Initialize();
        }

        /// <summary>
        /// Gets the column view helper.
        /// </summary>
        /// <value>The column view helper.</value>
        public ColumnViewHelper Helper
        {
            get { return helper; }
        }

        public bool KeepSelection
        {
            get { return keepSelection; }
            set { keepSelection = value; }
        } 		


        /// <summary>
        /// Creates the column view helper.
        /// </summary>
        /// <returns>column view helper.</returns>
        protected virtual ColumnViewHelper CreateColumnViewHelper()
        {
            return new ColumnViewHelper(this);
        }

        void Initialize()
        {
            SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(OnSelectionChanged);
            this.ShowingEditor += new System.ComponentModel.CancelEventHandler(OnShowingEditor);
        } 		

        /// <summary>
        /// Gets the <see cref="DataRow"/> object related to the row specified by its handle.
        /// </summary>
        /// <returns>a <see cref="DataRow"/> object that represents the underlying row related to the grid's row.
        /// </returns>
        public override DataRow GetDataRow(int rowHandle)
        {
            // Rows exposed through IDbDataRowView are unwrapped to their DataRow; any other row
            // object goes through the base lookup.
            object row = GetRow(rowHandle);
            if (row is IDbDataRowView)
            {
                return ((IDbDataRowView)row).Row;
            }
            return base.GetDataRow(rowHandle);
        }

        /// <summary>
        /// This method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <returns>BaseView</returns>
        protected override BaseView CreateInstance()
        {
            // Copies of this view stay CustomGridView and attach to the same GridControl, so they
            // keep the row, menu and filter behavior.
            CustomGridView view = new CustomGridView();
            view.SetGridControl(GridControl);
            return view;
        }

        /// <summary>
        /// Handles the SelectionChanged event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Repaints the focused row only for a Refresh action that arrives while the view is in
            // the RowChanged state with exactly two rows selected.
            if (e.Action == System.ComponentModel.CollectionChangeAction.Refresh && State == GridState.RowChanged
                 && SelectedRowsCount == 2) {
                InvalidateRow(this.FocusedRowHandle);
            }
        } 		

        #region Focused row
        /// <summary>
        /// Skips exactly one focus change: the flag is cleared before returning, so the next call
        /// reaches the base method again.
        /// </summary>
        protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
        {
            if (keepSelection) {
                keepSelection = false;   
                return;
            }
            base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
        }
        #endregion Focused row

        #region IDisposable members
        /// <summary>
        /// The Dispose method supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="disposing">true if the object is being disposed by the <b>Dispose</b> method, othterwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate instance still detaches the handler, since delegates compare
                // equal by target and method.
                SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(OnSelectionChanged);
                // Nulling the helper keeps a repeated Dispose from disposing it twice.
                if (helper != null) {
                    helper.Dispose();
                    helper = null;
                }

            }
            base.Dispose(disposing);
        }
        #endregion

        protected override void DoShowGridMenu(GridMenuEventArgs e)
        {
            // The grid menu is shown through the helper's BarManager in place of the base menu.
            ColumnViewHelper.DoShowGridMenu(helper.BarManager, e);
        }

        protected override void RaiseInvalidValueException(InvalidValueExceptionEventArgs e)
        {
            // A null value is shown as NULL, so a bad entry "12a" reads "Value '12a' is not
            // valid".
            e.ErrorText = string.Format("Value '{0}' is not valid", e.Value == null ? "NULL" : e.Value.ToString());
            base.RaiseInvalidValueException(e);
        }

        protected override Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn)
        {
            FilterBuilder filterBuilder = new FilterBuilder(filterColumns, this.GridControl.MenuManager, this.GridControl.LookAndFeel, this, defaultFilterColumn);
            // Keeps the filter builder from being resized below 300 by 150.
            filterBuilder.MinimumSize = new Size(300, 150);
            filterBuilder.HelpRequested += new HelpEventHandler(OnHelpFilterBuilderDialogRequested);

            return filterBuilder;

        }

        protected override DevExpress.XtraGrid.Filter.FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
        {
            DevExpress.XtraGrid.Filter.FilterCustomDialog dialog = base.CreateCustomFilterDialog(column);
            // The dialog is styled to the application's window style and answers F1 with its own
            // help topic.
            ControlsHelper.SetDevExpressControlsStyle(dialog, ServiceManager.Windows.Style);
            dialog.HelpRequested += new HelpEventHandler(OnCustomDialogHelpRequested);
            return dialog;
        }

        void OnHelpFilterBuilderDialogRequested(object sender, HelpEventArgs hlpevent)
        {
            MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.FilterBuilderDialog);
        }

        void OnCustomDialogHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.CustomFilterDialog);
        }


        /// <summary>
        /// The editor is cancelled only when the focused field maps to a DataColumn marked
        /// ReadOnly. With no data row, no focused column, or a field name missing from the table
        /// (the name indexer then returns null), e.Cancel is left as it was.
        /// </summary>
        void OnShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DataRow dr = GetDataRow(FocusedRowHandle);
            GridColumn focusedColumn = FocusedColumn;

            if (dr != null && focusedColumn != null) {
                DataColumn col = dr.Table.Columns[focusedColumn.FieldName];
                if (col != null) {
                    e.Cancel = col.ReadOnly;
                }
            }                
        } 		
    }
}
