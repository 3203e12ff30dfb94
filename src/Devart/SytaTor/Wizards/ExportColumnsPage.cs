/*
 * Lets the user of the export wizard choose which columns to export, give them aliases and target
 * types, and edit per-type format strings. All of it is stored directly in the wizard's shared
 * column map. The constructor builds the controls, binds the grid to the map's table and loads
 * eight format strings; after that, each format box writes back on every change through one
 * handler keyed by the box's Tag. LoadStateInternal reads the wizard's export format and, for
 * formats with typed storage, locks the type column and removes the formats tab, restoring both
 * for other formats. Mouse and space-key handlers flip the boolean flag column of every selected
 * row at once, then refresh the wizard buttons.
 */
namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// Page where the user picks export columns, renames them, sets their types and edits the
    /// per-type format strings kept in the wizard's column map.
    /// </summary>
    public class ExportColumnsPage : WizardPage
    {
        private System.Windows.Forms.TextBox edBoolean;
        private System.Windows.Forms.Label lbBoolean;
        private System.Windows.Forms.TextBox edNullString;
        private System.Windows.Forms.Label lbNullString;
        private System.Windows.Forms.TextBox edDateTime;
        private System.Windows.Forms.Label lbDateTime;
        private System.Windows.Forms.TextBox edTime;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.TextBox edDate;
        private System.Windows.Forms.Label lbDate;
        private System.Windows.Forms.TextBox edCurrency;
        private System.Windows.Forms.Label lbCurrency;
        private System.Windows.Forms.TextBox edFloat;
        private System.Windows.Forms.Label lbFloat;
        private System.Windows.Forms.TextBox edInteger;
        private System.Windows.Forms.Label lbInteger;
        /// <summary>
        /// Grid on the columns tab, bound in InitializeGrid to the map's table; colView is its only
        /// view.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gcColTypes;
        private DevExpress.XtraGrid.Views.Grid.GridView colView;
        /// <summary>
        /// Drop-down editor for the DataType column; its eight items are the same names used as
        /// keys in the map's Formats.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox typesEdit;
        /// <summary>
        /// Held in a field so LoadStateInternal can remove it from the tab control and add it back
        /// later without rebuilding its boxes.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.TabPage tpFormats;
        private Crownwood.DotNetMagic.Controls.TabPage tpColumns;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl;
        /// <summary>
        /// Shared with the wizard rather than copied, so grid edits and format edits need no
        /// separate commit step to reach it.
        /// </summary>
        private global::ColumnTypeMap columnTypeMap;

        public ExportColumnsPage(IWizard wizard) : base(wizard)
        {
            // Must run first: it creates every control and wires the format boxes to
            // edFormat_TextChanged. LocalizeComponent then fills in the labels and tab titles.
            InitializeComponent();
            LocalizeComponent();
            // The column map belongs to the wizard, so every edit made here goes straight into the
            // shared export settings.
            columnTypeMap = ((DataExportWizard)Wizard).ColumnsMapping;
            // Called after columnTypeMap is assigned, because the grid is bound to that map's
            // table.
            InitializeGrid();
            // Each format box carries its map key in Tag, which lets one TextChanged handler write
            // any of the boxes back to the right entry.
            edInteger.Tag = "Integer";
            // The tags are set before any Text below because each Text assignment raises
            // TextChanged. The handler uses Tag as the key, so the write-back stores the loaded
            // value under the right entry.
            edFloat.Tag = "Float";
            edCurrency.Tag = "Currency";
            edBoolean.Tag = "Boolean";
            edDate.Tag = "Date";
            edTime.Tag = "Time";
            edDateTime.Tag = "DateTime";
            // The "String" key holds the text written for empty values, not a string format.
            edNullString.Tag = "String";
            // These eight keys must already exist in the map; a missing key throws when the page
            // is built.
            edInteger.Text = columnTypeMap.Formats["Integer"];
            edFloat.Text = columnTypeMap.Formats["Float"];
            edCurrency.Text = columnTypeMap.Formats["Currency"];
            edBoolean.Text = columnTypeMap.Formats["Boolean"];
            edDate.Text = columnTypeMap.Formats["Date"];
            edTime.Text = columnTypeMap.Formats["Time"];
            edDateTime.Text = columnTypeMap.Formats["DateTime"];
            edNullString.Text = columnTypeMap.Formats["String"];
        }

        /// <summary>
        /// Copies every box back to the map; TextChanged already does this, so this repeats it for
        /// any value set without raising the event.
        /// </summary>
        public override void SaveState()
        {
            // The base state is saved first, then the eight boxes are copied under the same keys
            // the constructor read and the Tags use.
            base.SaveState();
            columnTypeMap.Formats["Integer"] = edInteger.Text;
            columnTypeMap.Formats["Float"] = edFloat.Text;
            columnTypeMap.Formats["Currency"] = edCurrency.Text;
            columnTypeMap.Formats["Boolean"] = edBoolean.Text;
            columnTypeMap.Formats["Date"] = edDate.Text;
            columnTypeMap.Formats["Time"] = edTime.Text;
            columnTypeMap.Formats["DateTime"] = edDateTime.Text;
            columnTypeMap.Formats["String"] = edNullString.Text;
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            // The cast follows the constructor's assumption that this page always sits in a
            // DataExportWizard.
            DataExportWizard exportWizard = (DataExportWizard)Wizard;
            // Formats with their own typed storage take the type from the target, so the type
            // column turns read-only and the format strings are hidden.
            bool typedFormat = exportWizard.ExportFormat == ExportFormat.Dbf || exportWizard.ExportFormat == ExportFormat.Excel || exportWizard.ExportFormat == ExportFormat.Odbc || exportWizard.ExportFormat == ExportFormat.Access || exportWizard.ExportFormat == ExportFormat.Xml;
            // This is recomputed on every load, so switching back to a text-based format makes the
            // type column editable again.
            colView.Columns["DataType"].OptionsColumn.AllowEdit = !typedFormat;
            if (typedFormat)
            {
                // Checked before removing so that repeated loads of the page don't fail on a tab
                // that is already gone.
                if (tabControl.TabPages.Contains(tpFormats))
                {
                    // Removing the tab leaves the boxes and the map entries untouched; the format
                    // strings stay as they were.
                    tabControl.TabPages.Remove(tpFormats);
                }
                // With one tab left the tab strip is hidden, making the page look like a plain
                // grid.
                tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideAlways;
            }
            else if (!tabControl.TabPages.Contains(tpFormats))
            {
                // The formats tab is added again only if it is missing, so going back and forth
                // between formats never adds it twice.
                tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
                // With only the columns tab left, Add appends the formats tab after it, which
                // restores the order set in InitializeComponent.
                tabControl.TabPages.Add(tpFormats);
            }
            // Runs on every load, whatever branch was taken above.
            UpdateButtons();
        }

        private void InitializeGrid()
        {
            // The grid columns come from the map's table, so the column names used below must
            // match that table's schema.
            gcColTypes.DataSource = columnTypeMap.Table;
            // Builds one grid column per table column. The loop and the name lookups below depend
            // on it, and each lookup needs a column of that exact name.
            colView.PopulateColumns();
            foreach (DevExpress.XtraGrid.Columns.GridColumn column in colView.Columns)
            {
                // Everything starts read-only; only Alias and DataType are opened for editing
                // again below.
                column.OptionsColumn.AllowEdit = false;
                // Grouping, moving, resizing and incremental search are turned off for every
                // column so the layout stays fixed.
                column.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
                column.OptionsColumn.AllowIncrementalSearch = false;
                column.OptionsColumn.AllowMove = false;
                column.OptionsColumn.AllowSize = false;
                column.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            }
            // The GUID-named column is the boolean selection flag; it gets a narrow, untitled
            // column and is toggled by the handlers below, not edited in place.
            colView.Columns["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"].Caption = string.Empty;
            colView.Columns["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"].Width = 16;
            // Captions come from localized resources rather than the table's column names.
            colView.Columns["Field"].Caption = Devart.SytaTor.WizardSR.ExportColumnsPage_ColumnField;
            colView.Columns["Alias"].OptionsColumn.AllowEdit = true;
            colView.Columns["Alias"].Caption = Devart.SytaTor.WizardSR.ExportColumnsPage_ColumnAlias;
            colView.Columns["DataType"].Caption = Devart.SytaTor.WizardSR.ExportColumnsPage_ColumnDataType;
            // The combo is the repository item registered with the grid in InitializeComponent;
            // DataType cells are edited only through it.
            colView.Columns["DataType"].ColumnEdit = typesEdit;
            // LoadStateInternal may set this back to false for typed formats.
            colView.Columns["DataType"].OptionsColumn.AllowEdit = true;
        }

        /// <summary>
        /// Creates the page's controls: the columns tab holds the grid, and the formats tab holds
        /// eight label and box pairs, each box wired to edFormat_TextChanged. The BeginInit and
        /// SuspendLayout calls at the top are paired with the EndInit and ResumeLayout calls at the
        /// bottom, so all settings apply in one pass.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
            tpFormats = new Crownwood.DotNetMagic.Controls.TabPage();
            tpColumns = new Crownwood.DotNetMagic.Controls.TabPage();
            gcColTypes = new DevExpress.XtraGrid.GridControl();
            colView = new DevExpress.XtraGrid.Views.Grid.GridView();
            typesEdit = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            edBoolean = new System.Windows.Forms.TextBox();
            lbBoolean = new System.Windows.Forms.Label();
            edNullString = new System.Windows.Forms.TextBox();
            lbNullString = new System.Windows.Forms.Label();
            edDateTime = new System.Windows.Forms.TextBox();
            lbDateTime = new System.Windows.Forms.Label();
            edTime = new System.Windows.Forms.TextBox();
            lbTime = new System.Windows.Forms.Label();
            edDate = new System.Windows.Forms.TextBox();
            lbDate = new System.Windows.Forms.Label();
            edCurrency = new System.Windows.Forms.TextBox();
            lbCurrency = new System.Windows.Forms.Label();
            edFloat = new System.Windows.Forms.TextBox();
            lbFloat = new System.Windows.Forms.Label();
            edInteger = new System.Windows.Forms.TextBox();
            lbInteger = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)gcColTypes).BeginInit();
            ((System.ComponentModel.ISupportInitialize)colView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)typesEdit).BeginInit();
            tabControl.SuspendLayout();
            tpFormats.SuspendLayout();
            tpColumns.SuspendLayout();
            SuspendLayout();
            // tabControl
            tabControl.AllowDragReorder = false;
            tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            tabControl.BoldSelectedPage = false;
            tabControl.Dock = System.Windows.Forms.DockStyle.Top;
            tabControl.IDEPixelBorder = true;
            tabControl.Location = new System.Drawing.Point(8, 8);
            tabControl.Name = "tabControl";
            tabControl.OfficeDockSides = false;
            tabControl.ShowArrows = false;
            tabControl.ShowClose = false;
            tabControl.Size = new System.Drawing.Size(479, 252);
            tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)2;
            tabControl.TabIndex = 14;
            tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] { tpColumns, tpFormats });
            tabControl.TextTips = true;
            tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabControl_SelectionChanged);
            // tpColumns
            tpColumns.Controls.AddRange(new System.Windows.Forms.Control[] { gcColTypes });
            tpColumns.InactiveBackColor = System.Drawing.Color.Empty;
            tpColumns.InactiveTextBackColor = System.Drawing.Color.Empty;
            tpColumns.InactiveTextColor = System.Drawing.Color.Empty;
            tpColumns.Location = new System.Drawing.Point(2, 25);
            tpColumns.Name = "tpColumns";
            tpColumns.SelectBackColor = System.Drawing.Color.Empty;
            tpColumns.SelectTextBackColor = System.Drawing.Color.Empty;
            tpColumns.SelectTextColor = System.Drawing.Color.Empty;
            tpColumns.Size = new System.Drawing.Size(475, 225);
            tpColumns.TabIndex = 0;
            tpColumns.Visible = false;
            // tpFormats
            tpFormats.Controls.AddRange(new System.Windows.Forms.Control[] {
                edDate, edTime, edDateTime, edCurrency, edFloat, edInteger, edBoolean, edNullString,
                lbInteger, lbDateTime, lbTime, lbDate, lbCurrency, lbBoolean, lbNullString, lbFloat });
            tpFormats.InactiveBackColor = System.Drawing.Color.Empty;
            tpFormats.InactiveTextBackColor = System.Drawing.Color.Empty;
            tpFormats.InactiveTextColor = System.Drawing.Color.Empty;
            tpFormats.Location = new System.Drawing.Point(2, 25);
            tpFormats.Name = "tpFormats";
            tpFormats.SelectBackColor = System.Drawing.Color.Empty;
            tpFormats.SelectTextBackColor = System.Drawing.Color.Empty;
            tpFormats.SelectTextColor = System.Drawing.Color.Empty;
            tpFormats.Size = new System.Drawing.Size(475, 225);
            tpFormats.TabIndex = 0;
            tpFormats.Visible = false;
            // gcColTypes
            gcColTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            gcColTypes.MainView = colView;
            gcColTypes.Name = "gcColTypes";
            gcColTypes.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { typesEdit });
            gcColTypes.Size = new System.Drawing.Size(475, 225);
            gcColTypes.TabIndex = 1;
            gcColTypes.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { colView });
            // colView
            colView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            colView.GridControl = gcColTypes;
            colView.Name = "colView";
            colView.OptionsBehavior.AutoUpdateTotalSummary = false;
            colView.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            colView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseUp;
            colView.OptionsCustomization.AllowFilter = false;
            colView.OptionsCustomization.AllowGroup = false;
            colView.OptionsCustomization.AllowSort = false;
            colView.OptionsDetail.AllowZoomDetail = false;
            colView.OptionsDetail.EnableMasterViewMode = false;
            colView.OptionsDetail.SmartDetailExpand = false;
            colView.OptionsHint.ShowCellHints = false;
            colView.OptionsHint.ShowColumnHeaderHints = false;
            colView.OptionsMenu.EnableColumnMenu = false;
            colView.OptionsMenu.EnableFooterMenu = false;
            colView.OptionsMenu.EnableGroupPanelMenu = false;
            colView.OptionsPrint.ExpandAllGroups = false;
            colView.OptionsPrint.PrintFooter = false;
            colView.OptionsPrint.PrintGroupFooter = false;
            colView.OptionsPrint.PrintHeader = false;
            colView.OptionsPrint.PrintHorzLines = false;
            colView.OptionsPrint.PrintVertLines = false;
            colView.OptionsView.ShowDetailButtons = false;
            colView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            colView.OptionsView.ShowGroupPanel = false;
            colView.OptionsView.ShowIndicator = false;
            colView.OptionsSelection.MultiSelect = true;
            colView.MouseUp += new System.Windows.Forms.MouseEventHandler(colView_MouseUp);
            colView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(colView_KeyPress);
            // typesEdit
            typesEdit.AutoHeight = false;
            typesEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            typesEdit.Items.AddRange(new object[] { "String", "Integer", "Float", "Currency", "Date", "Time", "DateTime", "Boolean" });
            typesEdit.Name = "typesEdit";
            typesEdit.DropDownRows = 8;
            typesEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            typesEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // edBoolean
            edBoolean.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            edBoolean.Location = new System.Drawing.Point(275, 166);
            edBoolean.Name = "edBoolean";
            edBoolean.Size = new System.Drawing.Size(150, 20);
            edBoolean.TabIndex = 16;
            edBoolean.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbBoolean
            lbBoolean.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            lbBoolean.AutoSize = true;
            lbBoolean.Location = new System.Drawing.Point(275, 150);
            lbBoolean.Name = "lbBoolean";
            lbBoolean.TabIndex = 15;
            lbBoolean.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edNullString
            edNullString.Location = new System.Drawing.Point(43, 166);
            edNullString.Name = "edNullString";
            edNullString.Size = new System.Drawing.Size(150, 20);
            edNullString.TabIndex = 8;
            edNullString.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbNullString
            lbNullString.AutoSize = true;
            lbNullString.Location = new System.Drawing.Point(43, 150);
            lbNullString.Name = "lbNullString";
            lbNullString.TabIndex = 7;
            lbNullString.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edDateTime
            edDateTime.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            edDateTime.Location = new System.Drawing.Point(275, 122);
            edDateTime.Name = "edDateTime";
            edDateTime.Size = new System.Drawing.Size(150, 20);
            edDateTime.TabIndex = 14;
            edDateTime.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbDateTime
            lbDateTime.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            lbDateTime.AutoSize = true;
            lbDateTime.Location = new System.Drawing.Point(275, 106);
            lbDateTime.Name = "lbDateTime";
            lbDateTime.TabIndex = 13;
            lbDateTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edTime
            edTime.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            edTime.Location = new System.Drawing.Point(275, 78);
            edTime.Name = "edTime";
            edTime.Size = new System.Drawing.Size(150, 20);
            edTime.TabIndex = 12;
            edTime.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbTime
            lbTime.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            lbTime.AutoSize = true;
            lbTime.Location = new System.Drawing.Point(275, 62);
            lbTime.Name = "lbTime";
            lbTime.TabIndex = 11;
            lbTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edDate
            edDate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            edDate.Location = new System.Drawing.Point(275, 32);
            edDate.Name = "edDate";
            edDate.Size = new System.Drawing.Size(150, 20);
            edDate.TabIndex = 10;
            edDate.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbDate
            lbDate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            lbDate.AutoSize = true;
            lbDate.Location = new System.Drawing.Point(275, 16);
            lbDate.Name = "lbDate";
            lbDate.TabIndex = 9;
            lbDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edCurrency
            edCurrency.Location = new System.Drawing.Point(43, 122);
            edCurrency.Name = "edCurrency";
            edCurrency.Size = new System.Drawing.Size(150, 20);
            edCurrency.TabIndex = 6;
            edCurrency.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbCurrency
            lbCurrency.AutoSize = true;
            lbCurrency.Location = new System.Drawing.Point(43, 106);
            lbCurrency.Name = "lbCurrency";
            lbCurrency.TabIndex = 5;
            lbCurrency.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edFloat
            edFloat.Location = new System.Drawing.Point(43, 78);
            edFloat.Name = "edFloat";
            edFloat.Size = new System.Drawing.Size(150, 20);
            edFloat.TabIndex = 4;
            edFloat.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbFloat
            lbFloat.AutoSize = true;
            lbFloat.Location = new System.Drawing.Point(43, 62);
            lbFloat.Name = "lbFloat";
            lbFloat.TabIndex = 3;
            lbFloat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // edInteger
            edInteger.Location = new System.Drawing.Point(43, 32);
            edInteger.Name = "edInteger";
            edInteger.Size = new System.Drawing.Size(150, 20);
            edInteger.TabIndex = 2;
            edInteger.TextChanged += new System.EventHandler(edFormat_TextChanged);
            // lbInteger
            lbInteger.AutoSize = true;
            lbInteger.Location = new System.Drawing.Point(43, 16);
            lbInteger.Name = "lbInteger";
            lbInteger.TabIndex = 1;
            lbInteger.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // ExportColumnsPage
            Controls.Add(tabControl);
            Name = "ExportColumnsPage";
            Size = new System.Drawing.Size(483, 268);
            ((System.ComponentModel.ISupportInitialize)gcColTypes).EndInit();
            ((System.ComponentModel.ISupportInitialize)colView).EndInit();
            ((System.ComponentModel.ISupportInitialize)typesEdit).EndInit();
            tabControl.ResumeLayout(false);
            tpFormats.ResumeLayout(false);
            tpColumns.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Needs the controls from InitializeComponent. It sets only text: the eight labels and
        /// both tab titles.
        /// </summary>
        private void LocalizeComponent()
        {
            lbDateTime.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbDateTimeText;
            lbBoolean.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbBooleanText;
            lbFloat.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbFloatText;
            lbCurrency.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbCurrencyText;
            lbDate.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbDateText;
            lbTime.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbTimeText;
            lbInteger.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbIntegerText;
            lbNullString.Text = Devart.SytaTor.WizardsRes.ExportColumnsPage_lbNullStringText;
            tpFormats.Title = Devart.SytaTor.WizardsRes.ExportColumnsPage_tpFormatsTitle;
            tpColumns.Title = Devart.SytaTor.WizardsRes.ExportColumnsPage_tpColumnsTitle;
        }

        private void colView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // MultiSelect is on, so this can hold several row handles; an empty array ends the
            // handler below.
            int[] selectedRows = colView.GetSelectedRows();
            // The index is -1 when no column has focus, which fails the first-or-second-column
            // test below.
            int focusedColumnIndex = colView.FocusedColumn != null ? colView.Columns.IndexOf(colView.FocusedColumn) : -1;
            // Space toggles selection only while focus is on the first or second column, so it
            // can't clash with typing into the Alias or DataType editors.
            if (e.KeyChar != ' ' || selectedRows.Length == 0 || focusedColumnIndex != 0 && focusedColumnIndex != 1)
            {
                return;
            }
            // Every selected row takes the inverse of the first selected row. For example, with
            // the first row checked and the others mixed, all of them end up unchecked.
            bool isChecked = (bool)colView.GetDataRow(selectedRows[0])["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"];
            foreach (int rowHandle in selectedRows)
            {
                colView.GetDataRow(rowHandle)["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"] = !isChecked;
            }
            // Called only when flags actually changed; the early return above skips it.
            UpdateButtons();
        }

        private void colView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The value is read from the clicked row only on the toggling path; otherwise it stays
            // false and is not used.
            bool isChecked = false;
            // The handler is attached only to colView, so sender is a GridView.
            DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
            // A click with modifier keys, or while the view is busy, is left to the grid, so Ctrl
            // and Shift multi-selection still works.
            if (!view.IsDefaultState || System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.None)
            {
                return;
            }
            // Converts the mouse position into the row and column under the pointer, or into a
            // non-row area such as a header.
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = view.CalcHitInfo(e.Location);
            // Toggling is done only on the flag cell of a row that is already selected; that
            // applies the flip to the whole selection and not just the clicked row.
            if (hitInfo.InRow && hitInfo.Column != null && hitInfo.Column == view.Columns["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"] && view.IsRowSelected(hitInfo.RowHandle))
            {
                // The clicked row's current value decides the new value for the whole selection,
                // just as the first selected row does for the space key.
                isChecked = (bool)view.GetDataRow(hitInfo.RowHandle)["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"];
                // Sorting is held off so rows don't move while several flags change, which would
                // leave the row handles pointing at the wrong rows.
                view.BeginSort();
                try
                {
                    foreach (int rowHandle in view.GetSelectedRows())
                    {
                        view.GetDataRow(rowHandle)["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"] = !isChecked;
                    }
                }
                finally
                {
                    // Placed in finally so sorting resumes even if writing a flag throws.
                    view.EndSort();
                }
                (e as DevExpress.Utils.DXMouseEventArgs).Handled = true;
            }
            // Runs after every mouse-up so the wizard buttons follow the current selection count.
            UpdateButtons();
        }

        private void edFormat_TextChanged(object sender, System.EventArgs e)
        {
            // Only the eight format boxes are wired to this handler, so sender is always one of
            // them and its Tag holds a key.
            System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)sender;
            // Writes on every keystroke, so the map matches the boxes at all times, not just after
            // SaveState.
            columnTypeMap.Formats[(string)textBox.Tag] = textBox.Text;
        }

        /// <summary>
        /// Attached to tabControl in InitializeComponent. It also fires when LoadStateInternal adds
        /// or removes tabs, if that changes the selected tab.
        /// </summary>
        private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
        {
            // Help follows the visible tab; any page other than the columns tab is taken to be the
            // formats tab.
            HelpKeyword = newPage == tpColumns ? Devart.SytaTor.Utils.CommonHelpKeywords.ExportColumnsPage : Devart.SytaTor.Utils.CommonHelpKeywords.ExportColumnsFormatStringsPage;
        }
    }
}
