/*
 * A card view for database data that builds on CustomCardView and replaces three of its parts
 * through overrides. It uses DataColumnViewHelper as the helper and CardDataControllerNoRefresh as
 * the data controller. Cell reads that throw DbException become a column error instead of an
 * exception. Clones created by the grid are of this same type, so they keep these parts.
 */
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.FilterEditor;
using System.Windows.Forms;
using System.Data.Common;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils;
using DevExpress.XtraGrid.Filter;
using Devart.SytaTor.Controls;
using DevExpress.XtraGrid.Views.Card;

namespace Devart.SytaTor
{
    public class DataCardView : CustomCardView
    {
        #region Fields

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor has already run the DataColumnViewHelper factory before these
        /// options are applied.
        /// </summary>
        public DataCardView()
            : base()
        {

            OptionsBehavior.AllowExpandCollapse = true;
            OptionsBehavior.AutoFocusNewCard = true;
            OptionsBehavior.AutoHorzWidth = false;
            OptionsBehavior.FieldAutoHeight = true;
            OptionsBehavior.ImmediateUpdateRowPosition = true;

            OptionsSelection.MultiSelect = true;

            OptionsView.ShowCardCaption = true;
            OptionsView.ShowCardExpandButton = true;
            OptionsView.ShowEmptyFields = true;
            OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Default;
            OptionsView.ShowHorzScrollBar = true;
            OptionsView.ShowLines = false;
            OptionsView.ShowQuickCustomizeButton = true;

            VertScrollVisibility = ScrollVisibility.Auto;

            CardCaptionFormat = StringsRes.CardCaptionFormat;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reading a value can reach the database; a DbException is recorded as the column's error
        /// text and null is returned, so the caller gets an empty cell instead of an exception.
        /// </summary>
        public override object GetRowCellValue(int rowHandle, GridColumn column)
        {
            try
            {
                return base.GetRowCellValue(rowHandle, column);
            }
            catch (DbException E)
            {
                SetColumnError(column, E.Message);
                return null;
            }
        }

        protected override DevExpress.XtraGrid.ViewDataController CreateDataController()
        {
            return new CardDataControllerNoRefresh(this);
        }

        protected override ColumnViewHelper CreateColumnViewHelper()
        {
            return new DataColumnViewHelper(this);
        }

        /// <summary>
        /// Returning DataCardView rather than the base type keeps the no-refresh controller and the
        /// data helper in copies of this view.
        /// </summary>
        protected override BaseView CreateInstance()
        {
            DataCardView result = new DataCardView();
            result.GridControl = GridControl;

            return result;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// When no column has focus, focus is first moved to column 0, which changes the view's
        /// focused column as a side effect before the text is read.
        /// </summary>
        public override string GetFocusedDisplayText()
        {
            if (FocusedColumn == null)
            {
                FocusedColumn = Columns[0];
            }

            return GetRowCellDisplayText(FocusedRowHandle, FocusedColumn);
        }
   
        #endregion
    }
}
