/*
 * A DevExpress card view that sets its own defaults for card layout, captions, multi-select and
 * the filter panel, and resolves a row handle to a DataRow even when the bound row is an
 * IDbDataRowView wrapper. That DataRow lookup is shared by two paths: GetDataRow itself, and the
 * ShowingEditor handler, which cancels editing of fields whose bound DataColumn is read-only. The
 * constructor builds a ColumnViewHelper through a virtual factory so derived views can supply
 * their own, and Dispose releases it. Filter and quick-customization dialogs are replaced with
 * sized or styled variants. A card data controller that refreshes with row keeping turned off is
 * defined here too.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using System.Drawing.Design;
using DevExpress.XtraEditors.Repository;
using System.Data;
using Devart.SytaTor.Utils;
using System.Data.Common;
using JallaRel.Data;
using ItemType = System.Type;

namespace Devart.SytaTor.Controls
{
    public class CustomCardView : CardView
    {
        #region Fields

        /// <summary>
        /// Created in the constructor and owned by the view; Dispose disposes it and sets it to
        /// null.
        /// </summary>
        private ColumnViewHelper helper;

        #endregion

        #region Constructors

        public CustomCardView()
        {
            // The factory is virtual and runs from this constructor, so an override runs before
            // the derived class's constructor body and must not depend on that class's fields.
            helper = CreateColumnViewHelper();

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
            SelectionChanged += new SelectionChangedEventHandler(CustomCardView_SelectionChanged);
            ShowingEditor += new CancelEventHandler(CustomCardView_ShowingEditor);
        }

        #endregion

        #region Properties

        public ColumnViewHelper Helper
        {
            get { return helper; }
        }

        #endregion

        #region Methods

        protected virtual ColumnViewHelper CreateColumnViewHelper()
        {
            return new ColumnViewHelper(this);
        }

        /// <summary>
        /// Used when the grid needs another instance of this view; the copy is attached to the same
        /// GridControl.
        /// </summary>
        protected override BaseView CreateInstance()
        {
            CustomCardView result = new CustomCardView();
            result.GridControl = GridControl;

            return result;
        }

        /// <summary>
        /// Repaints the focused card so its selected or unselected look follows the new selection.
        /// </summary>
        void CustomCardView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            InvalidateCard(FocusedRowHandle);
        }

        /// <summary>
        /// Rows exposed as IDbDataRowView are unwrapped to their Row; any other row object falls
        /// back to the base lookup.
        /// </summary>
        public override DataRow GetDataRow(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row is IDbDataRowView)
                return (row as IDbDataRowView).Row;
            return base.GetDataRow(rowHandle);
        }

        /// <summary>
        /// Sets a 300 by 150 minimum size on the filter builder so it cannot be shrunk below a
        /// usable size.
        /// </summary>
        protected override Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn)
        {
            FilterBuilder result = new FilterBuilder(filterColumns, GridControl.MenuManager, GridControl.LookAndFeel, this, defaultFilterColumn);
            result.MinimumSize = new Size(300, 150);
            return result;
        }

        /// <summary>
        /// Keeps the base dialog but restyles its controls to match the current window style.
        /// </summary>
        protected override FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
        {
            FilterCustomDialog result = base.CreateCustomFilterDialog(column);
            ControlsHelper.SetDevExpressControlsStyle(result, ServiceManager.Windows.Style);

            return result;
        }

        protected override CardQuickCustomizationForm CreateCardQuickCustomizationForm()
        {
            return new CustomCardQuickCustomizationForm(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only SelectionChanged is detached here; the helper is disposed once and then
                // nulled, so a second Dispose call skips it.
                this.SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(CustomCardView_SelectionChanged);
                if (helper != null)
                {
                    helper.Dispose();
                    helper = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// A DataColumnCollection lookup by name returns null for a field the table lacks, so such
        /// fields, and cases with no row or no focused column, leave e.Cancel unchanged.
        /// </summary>
        void CustomCardView_ShowingEditor(object sender, CancelEventArgs e)
        {
            DataRow row = GetDataRow(FocusedRowHandle);
            GridColumn column = FocusedColumn;
            if (row != null && column != null)
            {
                DataColumn dataColumn = row.Table.Columns[column.FieldName];
                if (dataColumn != null)
                {
                    e.Cancel = dataColumn.ReadOnly;
                } //dataColumn not null
            } //have to check focused row and column
        }
        #endregion
    }
}

namespace Devart.SytaTor
{
    #region CardDataControllerNoRefresh
    /// <summary>
    /// Both refresh paths ignore the caller's useRowsKeeper argument and always pass false to the
    /// base.
    /// </summary>
    class CardDataControllerNoRefresh : DevExpress.XtraGrid.CardViewDataController
    {
        public CardDataControllerNoRefresh(DevExpress.XtraGrid.Views.Base.ColumnView view)
            : base(view)
        {
        }

        protected override void DoRefresh(bool useRowsKeeper)
        {
            base.DoRefresh(false);
        }

        protected override void DoRefreshCore(bool useRowsKeeper)
        {
            base.DoRefreshCore(false);
        }
    }
    #endregion
}

namespace Devart.SytaTor.Controls
{
    internal class CustomCardQuickCustomizationForm : CardQuickCustomizationForm
    {
        public CustomCardQuickCustomizationForm(CardView view)
            : base(view)
        {
        }

        /// <summary>
        /// The popup closes on a click outside it except when IdeType is "STUDIO"; the cast expects
        /// the base item to be a RepositoryItemPopupContainerEdit.
        /// </summary>
        protected override RepositoryItemPopupBase CreateRepositoryItem()
        {
            RepositoryItemPopupBase repository = base.CreateRepositoryItem();
            if (ServiceManager.Shell.IdeType != "STUDIO")
                ((RepositoryItemPopupContainerEdit)repository).CloseOnOuterMouseClick = true;

            return repository;
        }
    }
}
