/*
 * Shows the options of an IOptionGroup as a grid of check rows, filtered by a category list on the
 * left, and writes toggles back into that group. LoadGroupOptions reads the group's options by
 * reflection into the dtOptions table, which the grid displays. The list's selection sets a filter
 * on the grid's Category column. Committing a row raises the table's RowChanged, whose handler
 * calls SetOption. Rows with a sub-property open a value editor dialog, whose result goes into the
 * group and into the row text. The lockCheck flag is held while rows are loaded so that filling
 * the table writes nothing back.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor
{
	#region DdlOptionsControl class

	/// <summary>
	/// Represents UI for DDL options of SQL DOM.
	/// </summary>
	public class DdlOptionsControl: UserControl
	{
        #region Fields
		private System.ComponentModel.Container components = null;
        private ListBox lbxCategory;
        private System.Data.DataTable dtOptions;
        private DataColumn dcActive;
        private DataColumn dcOption;
        private DataColumn dcCategory;
        private DataColumn dcPropertyName;
        private DataColumn dcSubPropertyName;
        private DataColumn dcHasDependent;
        private CustomGridControl gridControl;
        private CustomGridView gridView;
        private GridColumn gcActive;
        private GridColumn gcOption;
        private GridColumn gcCategory;
        private GridColumn gcPropertyName;
        private GridColumn gcSubPropertyName;
        private GridColumn gcHasDependent;
        /// <summary>
        /// Check editor shared by every Active cell; gridView_RowCellStyle resets its Enabled flag
        /// for each row.
        /// </summary>
        private CheckEditItem imageHolder;
        private RepositoryItemMemoEdit riText;
        private RepositoryItemButtonEdit riBtn;
        /// <summary>
        /// One image per category list slot, by list index. Only the first five are loaded, so a
        /// sixth item draws without an image. The array length also caps how many list items are
        /// drawn or react to selection.
        /// </summary>
        private Image[] scrImages = new Image[6];
        /// <summary>
        /// Bit flags of the categories offered; ReNewCategories adds one list item per set flag, in
        /// a fixed order.
        /// </summary>
        private DdlCategory categories = DdlCategory.All;
        private IOptionGroup optionGroup;
        /// <summary>
        /// Set while LoadGroupOptions fills the table, so dtOptions_RowChanged does not write
        /// loaded values back into the group.
        /// </summary>
        private bool lockCheck = false;
        /// <summary>
        /// Re-entry guard for gridView_RowCellStyle.
        /// </summary>
        private bool lockCustomCell = false;
        /// <summary>
        /// Set on mouse down when the press hits a selected row or the Active column;
        /// gridView_MouseUp toggles the check only while it is true.
        /// </summary>
        private bool mouseOverMainCell = false;
        /// <summary>
        /// Left and right margins of the grid from the designer layout, used by ViewCategories to
        /// put the grid back beside the list.
        /// </summary>
        private int startXPos;
        private int endXPos;
        #endregion

        #region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="DdlOptionsControl"/> class.
		/// </summary>
        public DdlOptionsControl()
        {
            InitializeComponent();
            // Captured before any layout change. With the 400-wide control and the grid at x 130
            // and 260 wide, these are 130 and 400 - 390 = 10.
            startXPos = gridControl.Left;
            endXPos = this.Width - gridControl.Right;

            // Images are fetched only at run time when the image service exists; otherwise the
            // slots stay null and the items draw text only.
            if (!ServiceManager.DesignMode && ServiceManager.Images != null)
            {
                scrImages[0] = ServiceManager.Images.GetImage(119);
                scrImages[1] = ServiceManager.Images.GetImage(2);
                scrImages[2] = ServiceManager.Images.GetImage(30);
                scrImages[3] = ServiceManager.Images.GetImage(1100);
                scrImages[4] = ServiceManager.Images.GetImage(1302);
            }

            // Makes the focused cell look like the rest of the focused row instead of standing out
            // on its own.
            gridView.Appearance.FocusedCell.Assign(gridView.Appearance.FocusedRow);
            gridView.Appearance.FocusedCell.Options.UseBackColor = true;
            gridView.Appearance.FocusedCell.Options.UseForeColor = true;
            gridView.Appearance.FocusedCell.Options.UseTextOptions = true;

            gridView.CustomRowCellEdit += new CustomRowCellEditEventHandler(gridView_CustomRowCellEdit);
            gridView.RowCellStyle += new RowCellStyleEventHandler(gridView_RowCellStyle);

            // The data columns are created unnamed. These names are what IsRowEnabled,
            // dtOptions_RowChanged and the [Category] filter read rows by.
            dcOption.ColumnName = "Option";
            dcActive.ColumnName = "Active";
            dcCategory.ColumnName = "Category";
            dcPropertyName.ColumnName = "PropertyName";
            dcSubPropertyName.ColumnName = "SubPropertyName";
            dcHasDependent.ColumnName = "HasDependent";

            // The Option column takes the remaining width: 260 - 20 - 22 = 218 with the designer
            // sizes. This is computed before the sub-property column is widened below.
            this.gcOption.Width = this.gridControl.Width - this.gcActive.Width - this.gcSubPropertyName.Width;
            this.gcOption.SortOrder = ColumnSortOrder.Ascending;

            var width = this.riBtn.Buttons[0].Width;
            // Sizes the sub-property column to fit its editor button plus padding.
            this.gcSubPropertyName.Width = width + 25;

            // Fills the list and selects its first item, which applies the first category filter.
            ReNewCategories();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        #endregion

        #region Properties
		/// <summary>
		/// Gets or sets active category.
		/// </summary>
		/// <value>The active category.</value>
		public DdlCategory ActiveCategory
		{
			get
			{
				// Unboxes the selected item, so a selection must exist or the cast throws.
				return (DdlCategory)this.lbxCategory.SelectedItem;
			}
			set
			{
				this.lbxCategory.SelectedItem = value;
			}
		}

		/// <summary>
		/// Gets or sets categories which should be displayed in the UI.
		/// </summary>
		/// <value>The categories.</value>
		public DdlCategory Categories
		{
			get
			{
				return this.categories;
			}
			set
			{
				if (this.categories != value)
				{
					this.categories = value;
					this.ReNewCategories();
				}

				ReNewCategories();
				// Hides the list and widens the grid when only one category remains, or restores
				// the side-by-side layout.
				ViewCategories();
			}
		}

        /// <summary>
        /// Gets the edited option-group.
        /// </summary>
        /// <value>The edited option group.</value>
        public IOptionGroup EditedOptionGroup
		{
			get
			{
				// Null until LoadGroupOptions has run.
				return this.optionGroup;
			}
		}
		#endregion

        #region Methods
		/// <summary>
		/// Rebuilds every row from the given group. Each browsable option that is not a
		/// value-editor option gets one row holding its current value, display text, category,
		/// property name, sub-property name and a has-dependents flag.
		/// </summary>
		public void LoadGroupOptions(IOptionGroup optionGroup)
		{
			// Adding rows raises RowChanged; this flag keeps those events from calling SetOption.
			this.lockCheck = true;
			this.optionGroup = optionGroup;

            // Clearing first lets ToggleCheckBox reload without duplicating rows.
            dtOptions.Clear();

			OptionGroupInfo optionGroupInfo = OptionGroupInfo.FromType(optionGroup.GetType());

			foreach (OptionInfo optionInfo in optionGroupInfo.Options)
			{
				object[] attributes = Attribute.GetCustomAttributes(optionInfo.MemberInfo, true);

				Attribute browsableAttribute = null;
				Attribute hasDependentAttribute = null;

				// Only exact attribute types count and the first of each kind is kept; the scan
				// stops once both are found.
				foreach (Attribute attr in attributes)
				{
					Type type = attr.GetType();

					if (browsableAttribute == null && type == typeof(BrowsableAttribute))
					{
						browsableAttribute = attr;
					}
					else if (hasDependentAttribute == null && type == typeof(HasDependentOptionsAttribute))
					{
						hasDependentAttribute = attr;
					}

					if (browsableAttribute != null && hasDependentAttribute != null)
					{
						break;
					}
				}

				// Options with no Browsable attribute, or with one other than Browsable(false),
				// are shown.
				if (browsableAttribute == null || !BrowsableAttribute.No.Equals(browsableAttribute))
				{
					string text;
					string category;
					string subPropertyName;
					bool valueEditorOption;
					GetOptionData(optionInfo, out text, out category, out subPropertyName, out valueEditorOption);

					if (text == null) text = String.Empty;
					// Value-editor options get no row of their own; they are edited from the row
					// that names them as its sub-property.
					if (!valueEditorOption)
					{
						if (!String.IsNullOrEmpty(subPropertyName))
						{
							// The text is a format string: 'Limit {0} rows' with a sub-property
							// value of 10 becomes 'Limit 10 rows'.
							text = String.Format(text, this.optionGroup.GetValue(subPropertyName));
						}

						// Values follow the column order from InitializeComponent: Active, Option,
						// Category, PropertyName, SubPropertyName, HasDependent.
						this.dtOptions.Rows.Add(new object[] { optionGroup.GetValue(optionInfo.MemberInfo.Name), text, category, optionInfo.MemberInfo.Name, subPropertyName, hasDependentAttribute != null });
					}
				}
			}

			this.lockCheck = false;
		}

		/// <summary>
		/// News the categories.
		/// </summary>
		protected void ReNewCategories()
		{
			this.lbxCategory.Items.Clear();

			if ((this.categories & DdlCategory.General) > 0)
			{
				this.lbxCategory.Items.Add(DdlCategory.General);
			}
			if ((this.categories & DdlCategory.Tables) > 0)
			{
				this.lbxCategory.Items.Add(DdlCategory.Tables);
			}
			if ((this.categories & DdlCategory.Partitions) > 0)
			{
				this.lbxCategory.Items.Add(DdlCategory.Partitions);
			}
			if ((this.categories & DdlCategory.Users) > 0)
			{
				this.lbxCategory.Items.Add(DdlCategory.Users);
			}
			if ((this.categories & DdlCategory.Global) > 0)
			{
				this.lbxCategory.Items.Add(DdlCategory.Global);
			}
			if ((this.categories & DdlCategory.Data) > 0)
			{
				this.lbxCategory.Items.Add(DdlCategory.Data);
			}

			// Selecting index 0 raises SelectedIndexChanged and filters the grid. At least one
			// flag must be set, since setting this on an empty list throws.
			this.lbxCategory.SelectedIndex = 0;
		}

		/// <summary>
		/// Compares the pressed key, ignoring case, with the character after '&amp;' in each
		/// category's text, so 'Da&amp;ta' matches 't' or 'T'. The first match is selected and the
		/// list focused. The key still goes to the base processing, whose result is returned.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			for (int i = 0; i < this.lbxCategory.Items.Count; i++)
			{
				string mnemonicText = GetMnemonicText((DdlCategory)this.lbxCategory.Items[i]);

				int mnemonicIndex = mnemonicText.IndexOf('&');
				if (mnemonicIndex >= 0 && mnemonicText.Length > mnemonicIndex + 1
					&& Char.ToLower(mnemonicText[mnemonicIndex + 1]) == Char.ToLower(charCode))
				{
					this.lbxCategory.SelectedIndex = i;
					this.lbxCategory.Focus();
					break;
				}
			}
			return base.ProcessMnemonic(charCode);
		}

		internal bool IsRowEnabled(int rowIndex)
		{
			// Reads the property name stored in the row and asks the loaded option group whether
			// it is enabled.
			string propertyName = (string)this.gridView.GetRowCellValue(rowIndex, this.dcPropertyName.ColumnName);

			return this.IsOptionEnabled(propertyName);
		}

		private void ViewCategories()
		{
			bool singleCategory = MiscUtils.HasSingleEnumValue((int)this.categories);

			// Layout changes only when the list's visibility flips, so repeated calls do nothing.
			if (singleCategory)
			{
				if (this.lbxCategory.Visible)
				{
					this.lbxCategory.Visible = false;
					// The grid fills the control; at 400x246 that gives a width of 382 and a
					// height of 222.
					this.gridControl.Location = new Point(8, 20);
					this.gridControl.Width = Width - 18;
					this.gridControl.Height = Height - 20 - 4;
				}
			}
			else
			{
				if (!this.lbxCategory.Visible)
				{
					this.lbxCategory.Visible = true;
					// Puts the grid back beside the list, using the constructor's margins and the
					// list's top and height.
					this.gridControl.Location = new Point(this.startXPos, this.lbxCategory.Top);
					this.gridControl.Width = Width - this.gridControl.Left - this.endXPos;
					this.gridControl.Height = this.lbxCategory.Height;
				}
			}
		}

		private void SetOption(DataRow dataRow)
		{
			this.optionGroup.SetValue((string)dataRow[dcPropertyName], dataRow[dcActive]);
		}

		protected bool HasAdditionalValue(int gridViewRowHandle)
		{
			// IsDataRow rules out group rows and invalid handles before GetDataRow is read. True
			// means the row has a sub-property, edited through the button column.
			return this.gridView.IsDataRow(gridViewRowHandle)
				&& !String.IsNullOrEmpty((string)this.gridView.GetDataRow(gridViewRowHandle)[dcSubPropertyName]);
		}

		private static string GetMnemonicText(DdlCategory item)
		{
			// Any value other than the five named ones, General included, maps to the General
			// text.
			switch (item)
			{
				case DdlCategory.Tables: return StringsRes.DdlOptionsCategory_Tables;
				case DdlCategory.Partitions: return StringsRes.DdlOptionsCategory_Partitions;
				case DdlCategory.Users: return StringsRes.DdlOptionsCategory_Users;
				case DdlCategory.Global: return StringsRes.DdlOptionsCategory_Global;
				case DdlCategory.Data: return StringsRes.DdlOptionsCategory_Data;
				default: return StringsRes.DdlOptionsCategory_General;
			}
		}

		private void ToggleCheckBox()
		{
			// gcActive is not editable in the grid, so the value is flipped here. UpdateCurrentRow
			// commits it to the DataRow and raises RowChanged, which passes it to the group.
			this.gridView.SetFocusedRowCellValue(this.gcActive, !(bool)this.gridView.GetFocusedRowCellValue(this.gcActive));
			this.gridView.UpdateCurrentRow();

			// For options with dependents, all rows are reloaded inside one batched update. Focus
			// then goes back to the same row handle, which relies on the reload giving the same
			// rows in the same view order.
			if ((bool)this.gridView.GetFocusedRowCellValue(this.gcHasDependent))
			{
				this.gridView.BeginUpdate();
				try
				{
					int handle = this.gridView.FocusedRowHandle;
					this.LoadGroupOptions(this.optionGroup);
					this.gridView.SelectRow(handle);
					this.gridView.FocusedRowHandle = handle;
				}
				finally
				{
					this.gridView.EndUpdate();
				}
			}
		}

		private void EditSubProperty(DataRow dataRow)
		{
			// The sub-property needs a ValueEditorAttribute and a StringResourceAttribute, and the
			// main property a StringResourceAttribute. The first one found is taken by index, so a
			// missing attribute throws.
			OptionGroupInfo optionGroupInfo = OptionGroupInfo.FromType(this.optionGroup.GetType());

			string subProperyName = (string)dataRow[this.dcSubPropertyName];
			OptionInfo optionInfo = (OptionInfo)optionGroupInfo.MemberInfoTable[subProperyName];
			object[] attributes = Attribute.GetCustomAttributes(optionInfo.MemberInfo, typeof(ValueEditorAttribute), true);
			Type editorType = ((ValueEditorAttribute)attributes[0]).EditorType;

			attributes = Attribute.GetCustomAttributes(optionInfo.MemberInfo, typeof(StringResourceAttribute), true);
			StringResourceAttribute stringResourceAttribute = (StringResourceAttribute)attributes[0];

			// The editor type must have a constructor taking the current value and the caption
			// text.
			OptionValueEditor editor = (OptionValueEditor)Activator.CreateInstance(editorType, new object[] { 
							this.optionGroup.GetValue(subProperyName), stringResourceAttribute.GetValue() });

			if (editor.ShowDialog(this) == DialogResult.OK)
			{
				// On OK the group gets the new value, and the row text is rebuilt from the main
				// property's format string, as in LoadGroupOptions. Assigning the text raises
				// RowChanged, which writes the unchanged Active value back when the option is
				// enabled.
				this.optionGroup.SetValue(subProperyName, editor.Result);

				string propertyName = (string)dataRow[this.dcPropertyName];
				optionInfo = (OptionInfo)optionGroupInfo.MemberInfoTable[propertyName];
				attributes = Attribute.GetCustomAttributes(optionInfo.MemberInfo, typeof(StringResourceAttribute), true);
				stringResourceAttribute = (StringResourceAttribute)attributes[0];
				dataRow[this.dcOption] = String.Format(stringResourceAttribute.GetValue(), editor.Result);
				// RowAutoHeight is on, so the layout is recalculated for the new text.
				this.gridView.LayoutChanged();
			}
		}

		private void GetOptionData(OptionInfo optionInfo, out string optionText, out string category, out string subPropertyName, out bool valueEditorOption)
		{
			optionText = String.Empty;
			category = String.Empty;
			subPropertyName = String.Empty;
			valueEditorOption = false;

			object[] attributes = Attribute.GetCustomAttributes(optionInfo.MemberInfo, true);

			CategoryAttribute categoryAttribute = null;
			MergablePropertyAttribute mergablePropertyAttribute = null;
			ValueEditorAttribute valueEditorAttribute = null;
			StringResourceAttribute stringResourceAttribute = null;

			// Category, MergableProperty and ValueEditor match by exact type and the first one
			// wins. StringResource also matches subclasses, and the last one wins.
			foreach (Attribute attribute in attributes)
			{
				if (categoryAttribute == null && attribute.GetType() == typeof(CategoryAttribute))
				{
					categoryAttribute = (CategoryAttribute)attribute;
				}
				else if (mergablePropertyAttribute == null && attribute.GetType() == typeof(MergablePropertyAttribute))
				{
					mergablePropertyAttribute = (MergablePropertyAttribute)attribute;
				}
				else if (valueEditorAttribute == null && attribute.GetType() == typeof(ValueEditorAttribute))
				{
					valueEditorAttribute = (ValueEditorAttribute)attribute;
				}
				else if (attribute is StringResourceAttribute)
				{
					stringResourceAttribute = (StringResourceAttribute)attribute;
				}
			}

			if (categoryAttribute != null)
			{
				category = categoryAttribute.Category;
			}

			// Every listed option needs a StringResourceAttribute, or this throws.
			optionText = stringResourceAttribute.GetValue();

			// A sub-property takes precedence, so an option carrying both attributes becomes a row
			// with a button, not a value-editor option.
			if (mergablePropertyAttribute != null)
			{
				subPropertyName = mergablePropertyAttribute.PropertyName;
			}
			else if (valueEditorAttribute != null)
			{
				valueEditorOption = true;
			}
		}

		private bool IsOptionEnabled(string propertyName)
		{
			// The edited group must be an OptionGroup for this cast.
			return ((OptionGroup)this.optionGroup).IsOptionEnabled(propertyName);
		}
        #endregion

        #region Initializer
        /// <summary>
        /// The Active column is not editable and the Option column cannot take focus, so the view's
        /// mouse and key handlers drive toggling. The sub-property column starts hidden and has no
        /// field; its button comes from gridView_CustomRowCellEdit.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbxCategory = new System.Windows.Forms.ListBox();
            this.dtOptions = new System.Data.DataTable();
            this.dcActive = new System.Data.DataColumn();
            this.dcOption = new System.Data.DataColumn();
            this.dcCategory = new System.Data.DataColumn();
            this.dcPropertyName = new System.Data.DataColumn();
            this.dcSubPropertyName = new System.Data.DataColumn();
            this.dcHasDependent = new System.Data.DataColumn();
            this.gridControl = new Devart.SytaTor.Controls.CustomGridControl();
            this.gridView = new Devart.SytaTor.Controls.CustomGridView();
            this.gcActive = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcOption = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcPropertyName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSubPropertyName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcHasDependent = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riText = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.riBtn = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.imageHolder = new CheckEditItem();
            ((System.ComponentModel.ISupportInitialize)(this.dtOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            this.imageHolder.OptionsControl = this;
            // 
            // lbxCategory
            // 
            this.lbxCategory.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbxCategory.IntegralHeight = false;
            this.lbxCategory.ItemHeight = 40;
            this.lbxCategory.Location = new System.Drawing.Point(8, 8);
            this.lbxCategory.Name = "lbxCategory";
            this.lbxCategory.Size = new System.Drawing.Size(117, 236);
            this.lbxCategory.TabIndex = 0;
            this.lbxCategory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbxCategory.DrawItem += new DrawItemEventHandler(this.lbxCategory_DrawItem);
            this.lbxCategory.SelectedIndexChanged += new System.EventHandler(this.lbxCategory_SelectedIndexChanged);
            // 
            // dtOptions
            // 
            this.dtOptions.Columns.AddRange(new System.Data.DataColumn[] {
            this.dcActive,
            this.dcOption,
            this.dcCategory,
            this.dcPropertyName,
            this.dcSubPropertyName,
            this.dcHasDependent});
            this.dtOptions.TableName = "dtOptions";
            this.dtOptions.RowChanged += new System.Data.DataRowChangeEventHandler(this.dtOptions_RowChanged);
            // 
            // dcActive
            // 
            this.dcActive.ColumnMapping = System.Data.MappingType.Attribute;
            this.dcActive.DataType = typeof(bool);
            // 
            // dcPropertyName
            // 
            this.dcPropertyName.ReadOnly = true;
            // 
            // dcSubPropertyName
            // 
            this.dcSubPropertyName.DataType = typeof(string);
            // 
            // dcHasDependent
            // 
            this.dcHasDependent.DataType = typeof(bool);
            // 
            // riText
            // 
            this.riText.Name = "riText";
            this.riText.ReadOnly = true;
            // 
            // riBtn
            // 
            this.riBtn.Name = "riBtn";
            this.riBtn.ReadOnly = true;
            this.riBtn.Buttons.Add(new EditorButton(ButtonPredefines.Close));
            this.riBtn.Buttons[0].ImageAlignment = HorzAlignment.Center;
            // 
            // gridControl
            // 
            this.gridControl.CurrentPageOffset = 0;
            this.gridControl.DataSource = this.dtOptions;
            this.gridControl.EditImmediatelly = false;
            this.gridControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gridControl.RepositoryItems.Add(this.riText);
            this.gridControl.RepositoryItems.Add(this.imageHolder);
            // 
            // gridControl.EmbeddedNavigator
            // 
            this.gridControl.EmbeddedNavigator.Name = "";
            this.gridControl.Location = new System.Drawing.Point(130, 8);
            this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl.LookAndFeel.UseWindowsXPTheme = true;
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.PopupMenu = null;
            this.gridControl.Size = new System.Drawing.Size(260, 236);
            this.gridControl.TabIndex = 1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcActive,
            this.gcOption,
            this.gcCategory,
            this.gcPropertyName,
            this.gcSubPropertyName,
            this.gcHasDependent});
            this.gridView.GridControl = this.gridControl;
            this.gridView.KeepSelection = false;
            this.gridView.Name = "gridView";
            this.gridView.OptionsNavigation.UseTabKey = false;
            this.gridView.OptionsSelection.MultiSelect = false;
            this.gridView.OptionsSelection.UseIndicatorForSelection = false;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVertLines = false;
            this.gridView.OptionsView.RowAutoHeight = true;
            this.gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridView_MouseUp);
            this.gridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridView_MouseDown);
            this.gridView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.gridView_KeyPress);
            this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
            this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
            // 
            // gcActive
            // 
            this.gcActive.FieldName = "Active";
            this.gcActive.Name = "gcActive";
            this.gcActive.OptionsColumn.AllowEdit = false;
            this.gcActive.OptionsColumn.FixedWidth = true;
            this.gcActive.Visible = true;
            this.gcActive.VisibleIndex = 0;
            this.gcActive.Width = 20;
            this.gcActive.ColumnEdit = this.imageHolder;
            // 
            // gcOption
            // 
            this.gcOption.FieldName = "Option";
            this.gcOption.Name = "gcOption";
            this.gcOption.OptionsColumn.AllowEdit = false;
            this.gcOption.OptionsColumn.AllowFocus = false;
            this.gcOption.OptionsColumn.ReadOnly = true;
            this.gcOption.Visible = true;
            this.gcOption.VisibleIndex = 1;
            this.gcOption.ColumnEdit = this.riText;
            // 
            // gcCategory
            // 
            this.gcCategory.FieldName = "Category";
            this.gcCategory.Name = "gcCategory";
            // 
            // gcPropertyName
            // 
            this.gcPropertyName.FieldName = "FieldName";
            this.gcPropertyName.Name = "gcPropertyName";
            // 
            // gcSubPropertyName
            // 
            this.gcSubPropertyName.Name = "gcSubPropertyName";
            this.gcSubPropertyName.OptionsColumn.FixedWidth = true;
            this.gcSubPropertyName.Width = 22;
            this.gcSubPropertyName.VisibleIndex = 2;
            this.gcSubPropertyName.Visible = false;
            this.gcSubPropertyName.OptionsColumn.AllowFocus = false;
            this.gcSubPropertyName.AppearanceCell.Options.UseTextOptions = true;
            this.gcSubPropertyName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // 
            // gcHasDependent
            // 
            this.gcHasDependent.FieldName = "HasDependent";
            this.gcHasDependent.Name = "gcHasDependent";
            this.gcHasDependent.Visible = false;
            // 
            // DdlOptionsControl
            // 
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.lbxCategory);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "DdlOptionsControl";
            this.Size = new System.Drawing.Size(400, 246);
            ((System.ComponentModel.ISupportInitialize)(this.dtOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Events
		private void lbxCategory_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Items beyond the image slots are not drawn at all.
			if (e.Index < 0 || this.scrImages == null || e.Index > this.scrImages.Length - 1)
			{
				return;
			}

			Pen borderPen;
			SolidBrush foreColorBrush;

			// A selected item gets a highlight border and darker fill; others get a border in the
			// list's own back colour.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				borderPen = new Pen(SystemColors.Highlight);
				foreColorBrush = new SolidBrush(SystemColors.ControlLight);
			}
			else
			{
				borderPen = new Pen(this.lbxCategory.BackColor);
				foreColorBrush = new SolidBrush(SystemColors.ControlLightLight);
			}

			Image image = this.scrImages[e.Index];

			// Inset by one pixel so the border stays inside the item bounds.
			Rectangle rect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);
			e.Graphics.FillRectangle(foreColorBrush, rect);
			e.Graphics.DrawRectangle(borderPen, rect);

			int leftMargin = 5;
			// With bounds at x 0 the inset rectangle starts at 1, so the text starts at 9. A
			// 32-pixel image moves it to 41, while the image sits at x 5, centred vertically.
			int textOffset = leftMargin * 2 - rect.X;

			if (image != null)
			{
				Rectangle dest = new Rectangle(leftMargin, e.Bounds.Y + e.Bounds.Height / 2 - image.Height / 2, image.Width, image.Height);
				e.Graphics.DrawImageUnscaled(image, dest);

				textOffset += dest.Width;
			}

			string text = GetMnemonicText((DdlCategory)this.lbxCategory.Items[e.Index]);

			// A text without '&' gets one in front, so its first letter is drawn underlined;
			// HotkeyPrefix.Show keeps the underline visible.
			if (text.IndexOf('&') < 0)
				text = "&" + text;

			// The fill brush is reused for the text colour.
			foreColorBrush.Color = SystemColors.ControlText;

			rect.X = textOffset;
			rect.Width -= textOffset;

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

			// Draw the item text
			e.Graphics.DrawString(text, e.Font, foreColorBrush, rect, sf);
		}

		private void lbxCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The same image-slot bound limits which categories can be selected and filtered.
			if (this.lbxCategory.SelectedIndex < 0 || this.scrImages == null || this.lbxCategory.SelectedIndex > this.scrImages.Length - 1)
			{
				return;
			}

			string category;

			// These values must equal the CategoryAttribute strings on the options, since rows
			// store that text in Category.
			switch ((DdlCategory)this.lbxCategory.SelectedItem)
			{
				case DdlCategory.Tables: category = "Tables/Views"; break;
				case DdlCategory.Partitions: category = "Partitioning"; break;
				case DdlCategory.Users: category = "Users"; break;
				case DdlCategory.Global: category = "Global"; break;
				case DdlCategory.Data: category = "Data"; break;
				default: category = "General"; break;
			}

			this.gcCategory.FilterInfo = new ColumnFilterInfo(String.Format("[Category] = '{0}'", category));

			bool showSubProperty = false;

			// Walks the rows left visible by the filter, starting from handle -1. The button
			// column shows only if some row in this category has a sub-property.
			for (int i = -1; (i = this.gridView.GetNextVisibleRow(i)) != GridControl.InvalidRowHandle; )
			{
				if (this.HasAdditionalValue(i))
				{
					showSubProperty = true;
					break;
				}
			}

			this.gcSubPropertyName.Visible = showSubProperty;
		}

		private void gridView_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Space toggles the focused row unless its option is disabled.
			if (e.KeyChar == ' ' && this.IsRowEnabled(this.gridView.FocusedRowHandle))
			{
				this.ToggleCheckBox();
			}
		}

		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			// F2 opens the value editor for the focused row's sub-property.
			if (e.KeyCode == Keys.F2 && this.IsRowEnabled(this.gridView.FocusedRowHandle)
				&& this.HasAdditionalValue(this.gridView.FocusedRowHandle))
			{
				this.EditSubProperty(this.gridView.GetDataRow(this.gridView.FocusedRowHandle));
			}
		}

		private void gridView_MouseUp(object sender, MouseEventArgs e)
		{
			// Only plain clicks while the view is idle count. A click in the button column opens
			// the editor; other clicks toggle only when the press set mouseOverMainCell.
			if (this.gridView.IsDefaultState && ModifierKeys == Keys.None)
			{
				GridHitInfo info = this.gridView.CalcHitInfo(e.X, e.Y);

				if (info.InRow && IsRowEnabled(info.RowHandle))
				{
					if (info.Column == this.gcSubPropertyName && HasAdditionalValue(info.RowHandle))
					{
						this.EditSubProperty(this.gridView.GetDataRow(info.RowHandle));
					}
					else if (this.mouseOverMainCell)
					{
						this.ToggleCheckBox();
					}
				}
			}
		}

		private void gridView_MouseDown(object sender, MouseEventArgs e)
		{
			if (this.gridView.IsDefaultState && ModifierKeys == Keys.None)
			{
				GridHitInfo info = this.gridView.CalcHitInfo(e.X, e.Y);

				if (info.InRow && this.IsRowEnabled(info.RowHandle))
				{
					this.mouseOverMainCell = this.gridView.IsRowSelected(info.RowHandle) || info.Column == this.gcActive;
				}
			}
		}

		private void dtOptions_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
		{
            // RowChanged also fires when rows are added, hence the lockCheck test; values of
            // disabled options are not written.
            if (!lockCheck && IsOptionEnabled((string)e.Row[this.dcPropertyName.ColumnName]))
            {
                this.SetOption(e.Row);
            }
		}

		private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
		{
			// Only rows with a sub-property get the button editor; other rows keep the column's
			// default.
			if (e.Column == this.gcSubPropertyName && HasAdditionalValue(e.RowHandle))
			{
				e.RepositoryItem = this.riBtn;
			}
		}

		private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			// Reading row values inside this handler may restyle cells; the flag stops that from
			// re-entering.
			if (this.lockCustomCell)
				return;

			this.lockCustomCell = true;
            try
            {
                bool isEnabled = IsRowEnabled(e.RowHandle);
                // Cells other than Active in disabled rows get grey text, with a different grey
                // when the row is selected.
                if (e.Column != this.gcActive)
                {
                    if (!isEnabled)
                    {
                        e.Appearance.ForeColor = this.gridView.IsRowSelected(e.RowHandle)
                            ? SystemColors.InactiveCaptionText
                            : SystemColors.GrayText;
                    }
                    return;
                }

                // The shared check editor is enabled or disabled per row as each Active cell is
                // styled.
                this.imageHolder.Enabled = isEnabled;
            }
            finally
            {
                this.lockCustomCell = false;
            }
		}
		#endregion
	}
	#endregion
}
