using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;

using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Utils;
using Devart.Data.Export;

internal class ColumnTypeMap : IDisposable
{
	public const string TypeInteger = "Integer";

	public const string TypeFloat = "Float";

	public const string TypeCurrency = "Currency";

	public const string TypeBoolean = "Boolean";

	public const string TypeDate = "Date";

	public const string TypeTime = "Time";

	public const string TypeDateTime = "DateTime";

	public const string TypeString = "String";

	public const string NumberFormatCurrency = "# ##0.00";

	public const string NumberFormatFloat = "# ##0.0##";

	public const string NumberFormatInteger = "# ##0";

	public const string FieldColumn = "Field";

	public const string AliasColumn = "Alias";

	public const string DataTypeColumn = "DataType";

	public const string ColumnsTableName = "ColumnsTable";

	private System.Data.DataTable table;

	private Dictionary<string, string> formats;

	private Dictionary<Type, string> typeNames;

	/// <summary>
	/// Accepts either a DataTable or an IDbTable. For any other source the table stays empty.
	/// </summary>
	public ColumnTypeMap(object source)
	{
		// Each row holds an include flag under the GUID-named column, then the source field name,
		// the export alias and a type name from the Type* constants.
		table = new System.Data.DataTable("ColumnsTable");
		formats = new Dictionary<string, string>();
		typeNames = new Dictionary<Type, string>();
		FillFormats(this.formats);
		FillTypeNames(typeNames);
		table.Columns.Add("{5A187EF9-D2FB-4B56-863A-C23A24D086AA}", typeof(bool));
		table.Columns.Add("Field", typeof(string));
		table.Columns.Add("Alias", typeof(string));
		table.Columns.Add("DataType", typeof(string));
		table.Rows.Clear();
		string typeName;
		if (source is System.Data.DataTable)
		{
			foreach (System.Data.DataColumn dataColumn in (source as System.Data.DataTable).Columns)
			{
				// Column types with no entry in the type map fall back to String, so every row
				// always gets a type name.
				typeName = (this.typeNames.ContainsKey(dataColumn.DataType) ? this.typeNames[dataColumn.DataType] : this.typeNames[typeof(string)]);
				// Field and Alias both start as the caption, and every column starts selected.
				this.table.Rows.Add(true, dataColumn.Caption, dataColumn.Caption, typeName);
			}
			return;
		}
		if (source is IDbTable)
		{
			foreach (DbColumn column in (source as IDbTable).Columns)
			{
				// Checks run in order integer, float, date/time, and the first match wins.
				// Everything else is exported as String.
				if (column.DataType.IsInteger)
				{
					typeName = this.typeNames[typeof(int)];
				}
				else if (column.DataType.IsFloat)
				{
					typeName = this.typeNames[typeof(float)];
				}
				else if (column.DataType.IsDateTime)
				{
					typeName = this.typeNames[typeof(DateTime)];
				}
				else
				{
					typeName = this.typeNames[typeof(string)];
				}
				this.table.Rows.Add(true, column.Name, column.Name, typeName);
			}
		}
	}

	public System.Data.DataTable Table
	{
		get
		{
			return this.table;
		}
	}

	public Dictionary<string, string> Formats
	{
		get
		{
			return this.formats;
		}
	}

	/// <summary>
	/// Returns the first error message found, or null when the formats and selection are valid. At
	/// least one row must be selected, and each selected row needs a unique, non-empty alias.
	/// </summary>
	public string ValidateBooleanFormat()
	{
		bool flag = false;
		// Aliases are compared with current-culture rules, so two selected columns whose aliases
		// compare equal under that culture are reported as duplicates.
		Dictionary<string, bool> aliases = new Dictionary<string, bool>(StringComparer.CurrentCulture);
		// A Boolean format needs at least two parts split on ';' or ','. For example "Yes;No"
		// passes, while "Yes" or an empty string fails.
		if (String.IsNullOrEmpty(this.Formats["Boolean"]) || this.Formats["Boolean"].Split(new Char[] { ';', ',' }).Length < 2)
		{
			return String.Format(CultureInfo.CurrentCulture, ErrorsRes.IncorrectBooleanFormat, this.Formats["Boolean"]);
		}
		foreach (System.Data.DataRow dataRow in this.Table.Rows)
		{
			if ((bool)dataRow["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"])
			{
				flag = true;
				string str1 = (string)dataRow["Alias"];
				if (!String.IsNullOrEmpty(str1))
				{
					if (!aliases.ContainsKey(str1))
					{
						aliases[str1] = true;
					}
					else
					{
						return String.Format(CultureInfo.InvariantCulture, ErrorsRes.ColumnsHaveSameAlias, new Object[] { str1 });
					}
				}
				else
				{
					return String.Format(CultureInfo.InvariantCulture, ErrorsRes.AliasIsNotSpecified, new Object[] { (string)dataRow["Field"] });
				}
			}
		}
		if (!flag)
		{
			return ErrorsRes.NoColumnsSelected;
		}
		return null;
	}

	/// <summary>
	/// Replaces the exporter's columns with the selected rows, in table order.
	/// </summary>
	public void FillColumns(ExporterBase exporter)
	{
		exporter.Columns.Clear();
		exporter.Columns.StringFormat = this.Formats["String"];
		exporter.Columns.BooleanFormat = this.Formats["Boolean"];
		ExportColumn column;
		string item1 = String.Empty;
		foreach (System.Data.DataRow dataRow in this.Table.Rows)
		{
			if ((bool)dataRow["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"])
			{
				column = new ExportColumn();
				column.Caption = (string)dataRow["Alias"];
				column.FieldName = (string)dataRow["Field"];
				item1 = (string)dataRow["DataType"];
				// Only numeric and date/time types carry a per-column format. String and Boolean
				// columns use the collection-wide formats set above.
				if (item1 == "Integer" || item1 == "Float" || item1 == "Currency" || item1 == "Date" || item1 == "Time" || item1 == "DateTime")
				{
					column.Format = this.Formats[item1];
				}
				exporter.Columns.Add(column);
			}
		}
	}

	public IList<string> GetSelectedFields()
	{
		List<string> list = new List<string>();
		for (int i = 0; i < this.Table.Rows.Count; i++)
		{
			System.Data.DataRow dataRow = this.Table.Rows[i];
			if ((bool)dataRow["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"])
			{
				list.Add((string)dataRow["Field"]);
			}
			else
			{
				// Unchecked rows are removed from the table as a side effect, so afterwards it
				// holds only the returned fields. The index steps back so the row that slides into
				// slot i is not skipped.
				this.Table.Rows.RemoveAt(i--);
			}
		}
		// Commits the removals so the table has no pending deleted rows when it is read again.
		this.Table.AcceptChanges();
		return list;
	}

	private static void FillTypeNames(Dictionary<Type, string> typeNames)
	{
		typeNames[typeof(sbyte)] = "Integer";
		typeNames[typeof(short)] = "Integer";
		typeNames[typeof(int)] = "Integer";
		typeNames[typeof(long)] = "Integer";
		typeNames[typeof(byte)] = "Integer";
		typeNames[typeof(ushort)] = "Integer";
		typeNames[typeof(uint)] = "Integer";
		typeNames[typeof(ulong)] = "Integer";
		typeNames[typeof(float)] = "Float";
		typeNames[typeof(double)] = "Float";
		typeNames[typeof(bool)] = "Boolean";
		typeNames[typeof(DateTime)] = "DateTime";
		typeNames[typeof(string)] = "String";
	}

	private static void FillFormats(Dictionary<string, string> formats)
	{
		formats["Integer"] = "# ##0";
		formats["Float"] = "# ##0.0##";
		string integer = "# ##0.00";
		// Uses the culture captured by ServiceManager rather than the thread's current culture.
		NumberFormatInfo numberFormat = ServiceManager.OriginalCulture.NumberFormat;
		DateTimeFormatInfo dateTimeFormat = ServiceManager.OriginalCulture.DateTimeFormat;
		// Places the currency symbol according to the original culture's positive pattern, with
		// patterns 0 to 3 meaning prefix, suffix, prefix with a space, and suffix with a space.
		// For example, with "$" and pattern 0 the result is "$# ##0.00". Any other value leaves
		// the format without a symbol.
		switch (numberFormat.CurrencyPositivePattern)
		{
			case 0:
				integer = numberFormat.CurrencySymbol + integer;
				break;
			case 1:
				integer = integer + numberFormat.CurrencySymbol;
				break;
			case 2:
				integer = numberFormat.CurrencySymbol + " " + integer;
				break;
			case 3:
				integer = integer + " " + numberFormat.CurrencySymbol;
				break;
		}
		formats["Currency"] = integer;
		formats["Boolean"] = WizardSR.ExportColumnsPage_FormatBool;
		formats["Date"] = dateTimeFormat.ShortDatePattern;
		formats["Time"] = dateTimeFormat.ShortTimePattern;
		formats["DateTime"] = dateTimeFormat.FullDateTimePattern;
		formats["String"] = WizardSR.ExportColumnsPage_FormatString;
	}

	public void Dispose()
	{
		if (this.table != null)
		{
			this.table.Dispose();
		}
		// There is no finalizer in this class, so this only matters to a derived type that adds
		// one.
		GC.SuppressFinalize(this);
	}
}


internal class ChooseItemsPage : WizardPage
{
	private ListBox lbxSelectedItems;

	private CheckBox chkSubFolders;

	private Button btnAdd;

	private Button btnRemove;

	private Label lbSelectedItems;

	private DevExpress.XtraEditors.MRUEdit cbFileMask;

	private Label lbFileMask;

	private CheckBox chkKeepOpen;

	private bool canContinue = true;

	private bool sourceIsFiles = true;

	public ChooseItemsPage(IWizard wizard) : base(wizard)
	{
		this.InitializeComponent();
		this.ApplyResources();
		this.cbFileMask.Properties.Items.Add("*.*");
		this.cbFileMask.Properties.Items.Add("*.sql");
		this.cbFileMask.SelectedIndex = 0;
		this.lbxSelectedItems.Items.Clear();
	}

	protected override bool CanContinue
	{
		get
		{
			return canContinue;
		}
		set
		{
			if (canContinue != value)
			{
				canContinue = value;
				UpdateButtons();
			}
		}
	}


	protected override void LoadStateInternal(bool reload)
	{
		base.LoadStateInternal(reload);
		this.UpdateSourceMode();
		UpdateButtons();
	}

	public override void SaveState()
	{
		base.SaveState();
		// Items are copied into a plain array so the wizard property does not hold the list box's
		// live collection.
		string[] strArrays = new string[this.lbxSelectedItems.Items.Count];
		int num = 0;
		while (num < this.lbxSelectedItems.Items.Count)
		{
			strArrays[num] = (string)this.lbxSelectedItems.Items[num];
			num++;
		}
		Wizard.SetProperty("WizardPropertyIncludeSubFolders", this.chkSubFolders.Checked);
		Wizard.SetProperty("WizardPropertySelectedItems", strArrays);
		Wizard.SetProperty("WizardPropertyFileMask", this.cbFileMask.Text);
		Wizard.SetProperty("WizardPropertyKeepModifiedfilesOpen", this.chkKeepOpen.Checked);
	}

	protected override void UpdateButtons()
	{
		Wizard.SetButtonsState(WizardButtons.BtnNext, true);
		Wizard.SetButtonsState(WizardButtons.BtnFinish, false);
		// Next stays enabled, but the page counts as active only once at least one item is chosen.
		Wizard.SetButtonsState(WizardButtons.BtnActive, this.lbxSelectedItems.Items.Count > 0);
	}

	private void UpdateSourceMode()
	{
		// The source mode is read from the wizard on every load because the previous page may have
		// changed it.
		bool flag = (bool)Wizard.GetProperty("WizardPropertySourceIsFiles");
		// Resets to include subfolders each time the page loads, regardless of the user's earlier
		// choice.
		this.chkSubFolders.Checked = true;
		this.lbFileMask.Visible = this.cbFileMask.Visible = this.chkSubFolders.Visible = !flag;
		// In file mode the mask and subfolder controls are hidden, so the list grows and the
		// keep-open box moves up into the freed space.
		this.lbxSelectedItems.Height = (flag ? 221 : 160);
		this.chkKeepOpen.Top = (flag ? 241 : 227);
		this.lbSelectedItems.Text = (flag ? WizardSR.ChooseItemsPage_lbSelectedItems_FileMode : WizardSR.ChooseItemsPage_lbSelectedItems_DirectoryMode);
		// Items picked in one mode are files and in the other are folders, so switching modes
		// discards the list.
		if (this.sourceIsFiles != flag)
		{
			this.lbxSelectedItems.Items.Clear();
		}
		this.sourceIsFiles = flag;
	}

	private void InitializeComponent()
	{
		this.lbxSelectedItems = new System.Windows.Forms.ListBox();
		this.chkSubFolders = new System.Windows.Forms.CheckBox();
		this.btnAdd = new System.Windows.Forms.Button();
		this.btnRemove = new System.Windows.Forms.Button();
		this.lbSelectedItems = new System.Windows.Forms.Label();
		this.cbFileMask = new DevExpress.XtraEditors.MRUEdit();
		this.lbFileMask = new System.Windows.Forms.Label();
		this.chkKeepOpen = new System.Windows.Forms.CheckBox();
		this.cbFileMask.Properties.BeginInit();
		SuspendLayout();
		this.lbxSelectedItems.FormattingEnabled = true;
		this.lbxSelectedItems.HorizontalScrollbar = true;
		this.lbxSelectedItems.Location = new System.Drawing.Point(12, 22);
		this.lbxSelectedItems.Name = "lbxSelectedItems";
		this.lbxSelectedItems.Size = new System.Drawing.Size(384, 173);
		this.lbxSelectedItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
		this.lbxSelectedItems.TabIndex = 1;
		this.lbxSelectedItems.SelectedIndexChanged += new System.EventHandler(this.lbxSelectedItems_SelectedIndexChanged);
		this.chkSubFolders.AutoSize = true;
		this.chkSubFolders.Checked = true;
		this.chkSubFolders.CheckState = System.Windows.Forms.CheckState.Checked;
		this.chkSubFolders.Location = new System.Drawing.Point(12, 250);
		this.chkSubFolders.Name = "chkSubFolders";
		this.chkSubFolders.Size = new System.Drawing.Size(115, 17);
		this.chkSubFolders.TabIndex = 6;
		this.chkSubFolders.UseVisualStyleBackColor = true;
		this.btnAdd.Location = new System.Drawing.Point(412, 21);
		this.btnAdd.Name = "btnAdd";
		this.btnAdd.Size = new System.Drawing.Size(75, 23);
		this.btnAdd.TabIndex = 2;
		this.btnAdd.UseVisualStyleBackColor = true;
		this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
		this.btnRemove.Enabled = false;
		this.btnRemove.Location = new System.Drawing.Point(412, 50);
		this.btnRemove.Name = "btnRemove";
		this.btnRemove.Size = new System.Drawing.Size(75, 23);
		this.btnRemove.TabIndex = 3;
		this.btnRemove.UseVisualStyleBackColor = true;
		this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
		this.lbSelectedItems.AutoSize = true;
		this.lbSelectedItems.Location = new System.Drawing.Point(12, 6);
		this.lbSelectedItems.Name = "lbSelectedItems";
		this.lbSelectedItems.Size = new System.Drawing.Size(0, 13);
		this.lbSelectedItems.TabIndex = 0;
		this.cbFileMask.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.cbFileMask.Location = new System.Drawing.Point(12, 201);
		this.cbFileMask.Name = "cbFileMask";
		this.cbFileMask.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
		this.cbFileMask.Size = new System.Drawing.Size(199, 20);
		this.cbFileMask.TabIndex = 5;
		this.lbFileMask.AutoSize = true;
		this.lbFileMask.Location = new System.Drawing.Point(12, 185);
		this.lbFileMask.Name = "lbFileMask";
		this.lbFileMask.Size = new System.Drawing.Size(54, 13);
		this.lbFileMask.TabIndex = 4;
		this.chkKeepOpen.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
		this.chkKeepOpen.Location = new System.Drawing.Point(12, 241);
		this.chkKeepOpen.Name = "chkKeepOpen";
		this.chkKeepOpen.Size = new System.Drawing.Size(168, 30);
		this.chkKeepOpen.TabIndex = 7;
		this.chkKeepOpen.Checked = true;
		this.chkKeepOpen.TextAlign = System.Drawing.ContentAlignment.TopLeft;
		this.chkKeepOpen.AutoSize = true;
		this.chkKeepOpen.UseVisualStyleBackColor = true;
		Controls.Add(this.chkKeepOpen);
		Controls.Add(this.cbFileMask);
		Controls.Add(this.lbxSelectedItems);
		Controls.Add(this.btnRemove);
		Controls.Add(this.btnAdd);
		Controls.Add(this.chkSubFolders);
		Controls.Add(this.lbSelectedItems);
		Controls.Add(this.lbFileMask);
		Name = "ChooseItemsPage";
		Size = new System.Drawing.Size(480, 310);
		this.cbFileMask.Properties.EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	private void ApplyResources()
	{
		this.chkSubFolders.Text = Devart.SytaTor.WizardsRes.ChooseItemsPage_chkSubFoldersText;
		this.btnAdd.Text = Devart.SytaTor.WizardsRes.ChooseItemsPage_btnAddText;
		this.btnRemove.Text = Devart.SytaTor.WizardsRes.ChooseItemsPage_btnRemoveText;
		this.lbFileMask.Text = Devart.SytaTor.WizardsRes.ChooseItemsPage_lbFileMaskText;
		this.chkKeepOpen.Text = Devart.SytaTor.WizardsRes.ChooseItemsPage_chkKeepOpenText;
	}

	private void lbxSelectedItems_SelectedIndexChanged(object sender, EventArgs e)
	{
		this.btnRemove.Enabled = this.lbxSelectedItems.SelectedIndex >= 0;
	}

	private void btnAdd_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = null;
		FolderBrowserDialog folderBrowserDialog = null;
		CommonDialog commonDialog;
		bool flag = (bool)Wizard.GetProperty("WizardPropertySourceIsFiles");
		if (flag)
		{
			openFileDialog = new OpenFileDialog();
			commonDialog = openFileDialog;
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
			openFileDialog.Filter = string.Concat(GlossaryRes.SqlFileFilter, "|", GlossaryRes.AnyFileFilter);
			openFileDialog.FilterIndex = 1;
			openFileDialog.Multiselect = true;
		}
		else
		{
			folderBrowserDialog = new FolderBrowserDialog();
			commonDialog = folderBrowserDialog;
			folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
			folderBrowserDialog.ShowNewFolderButton = false;
			folderBrowserDialog.Description = WizardSR.ChooseItemsPage_DirectoryMode_Description;
		}
		if (commonDialog.ShowDialog() == DialogResult.OK)
		{
			// Folder mode returns a single path, while file mode may return several.
			string[] strArrays = (!flag ? new string[] { folderBrowserDialog.SelectedPath } : openFileDialog.FileNames);
			string[] strArrays1 = strArrays;
			for (int i = 0; i < strArrays1.Length; i++)
			{
				string str = strArrays1[i];
				// Paths already in the list are not added again.
				if (!this.lbxSelectedItems.Items.Contains(str))
				{
					this.lbxSelectedItems.Items.Add(str);
				}
			}
			UpdateButtons();
		}
	}

	private void btnRemove_Click(object sender, EventArgs e)
	{
		int selectedIndex = this.lbxSelectedItems.SelectedIndex;
		// Removes from the highest selected index down, so earlier removals do not shift the
		// indices still to be removed.
		for (int i = this.lbxSelectedItems.SelectedIndices.Count; i > 0; i--)
		{
			this.lbxSelectedItems.Items.RemoveAt(this.lbxSelectedItems.SelectedIndices[i - 1]);
		}
		if (this.lbxSelectedItems.Items.Count > 0)
		{
			// Keeps the selection at the same position, clamped to the new last item when the tail
			// was removed. Nothing is selected when the list is empty.
			if (selectedIndex > this.lbxSelectedItems.Items.Count - 1)
			{
				selectedIndex = this.lbxSelectedItems.Items.Count - 1;
			}
			this.lbxSelectedItems.SelectedIndex = selectedIndex;
		}
		UpdateButtons();
	}
}



internal class ChooseSourcePage2 : WizardPage
{
	private RadioButton rbDirectories;

	private RadioButton rbFiles;

	private Label lbFileModeDescription;

	private Label lbDirectoryModeDescription;

	private bool canContinue = true;

	public ChooseSourcePage2(IWizard wizard) : base(wizard)
	{
		this.InitializeComponent();
		this.ApplyResources();
		this.rbDirectories.Font = (System.Drawing.Font)(this.rbFiles.Font = WinUtils.FontTahomaBold);
	}

	public override void SaveState()
	{
		base.SaveState();
		// Later pages read this flag to choose between file and folder mode.
		Wizard.SetProperty("WizardPropertySourceIsFiles", this.rbFiles.Checked);
	}

	protected override bool CanContinue
	{
		get 
		{
			return canContinue;
		}
		set
		{
			if (canContinue != value)
			{
				canContinue = value;
				UpdateButtons();
			}
		}
	}


	protected override void LoadStateInternal(bool reload)
	{
		base.LoadStateInternal(reload);
		// This page has no required input, so the active state is cleared on every load.
		Wizard.SetButtonsState(WizardButtons.BtnActive, false);
	}

	private void InitializeComponent()
	{
		this.rbDirectories = new System.Windows.Forms.RadioButton();
		this.rbFiles = new System.Windows.Forms.RadioButton();
		this.lbFileModeDescription = new System.Windows.Forms.Label();
		this.lbDirectoryModeDescription = new System.Windows.Forms.Label();
		SuspendLayout();
		this.rbDirectories.AutoSize = true;
		this.rbDirectories.Location = new System.Drawing.Point(42, 120);
		this.rbDirectories.Name = "rbDirectories";
		this.rbDirectories.Size = new System.Drawing.Size(75, 17);
		this.rbDirectories.TabIndex = 3;
		this.rbDirectories.UseVisualStyleBackColor = true;
		this.rbFiles.AutoSize = true;
		this.rbFiles.Checked = true;
		this.rbFiles.Location = new System.Drawing.Point(42, 49);
		this.rbFiles.Name = "rbFiles";
		this.rbFiles.Size = new System.Drawing.Size(46, 17);
		this.rbFiles.TabIndex = 2;
		this.rbFiles.TabStop = true;
		this.rbFiles.UseVisualStyleBackColor = true;
		this.lbFileModeDescription.AutoSize = true;
		this.lbFileModeDescription.Location = new System.Drawing.Point(60, 69);
		this.lbFileModeDescription.Name = "lbFileModeDescription";
		this.lbFileModeDescription.Size = new System.Drawing.Size(103, 13);
		this.lbFileModeDescription.TabIndex = 4;
		this.lbDirectoryModeDescription.AutoSize = true;
		this.lbDirectoryModeDescription.Location = new System.Drawing.Point(60, 140);
		this.lbDirectoryModeDescription.Name = "lbDirectoryModeDescription";
		this.lbDirectoryModeDescription.Size = new System.Drawing.Size(290, 13);
		this.lbDirectoryModeDescription.TabIndex = 5;
		Controls.Add(this.lbDirectoryModeDescription);
		Controls.Add(this.lbFileModeDescription);
		Controls.Add(this.rbDirectories);
		Controls.Add(this.rbFiles);
		Location = new System.Drawing.Point(0, 72);
		Name = "ChooseSourcePage";
		Size = new System.Drawing.Size(488, 344);
		ResumeLayout(false);
		PerformLayout();
	}

	private void ApplyResources()
	{
		this.rbDirectories.Text = Devart.SytaTor.WizardsRes.ChooseSourcePage_rbDirectoriesText;
		this.rbFiles.Text = Devart.SytaTor.WizardsRes.ChooseSourcePage_rbFilesText;
		this.lbFileModeDescription.Text = Devart.SytaTor.WizardsRes.ChooseSourcePage_lbFileModeDescriptionText;
		this.lbDirectoryModeDescription.Text = Devart.SytaTor.WizardsRes.ChooseSourcePage_lbDirectoryModeDescriptionText;
	}
}

internal static class OdbcUtils
{
	private static short HandleTypeEnvironment = 1;

	private static short HandleTypeConnection = 2;
	
	private static short SuccessWithInfo = 1;

	private static short Error = -1;

	private const short Success = 0;

	private static int AttributeOdbcVersion = 200;

	private static long OdbcVersion3 = 3L;

	private static short DriverCompleteRequired = 3;

	private const string DataSourcesKey = "SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources";

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLAllocHandle(short A_0, IntPtr A_1, out IntPtr A_2);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLFreeHandle(short A_0, IntPtr A_1);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLSetEnvAttr(IntPtr A_0, int A_1, IntPtr A_2, int A_3);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLDisconnect(IntPtr A_0);

	[System.Runtime.InteropServices.DllImport("odbc32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	private static extern short SQLDriverConnect(IntPtr A_0, IntPtr A_1, string A_2, short A_3, System.Text.StringBuilder A_4, short A_5, out short A_6, short A_7);

	public static string DriverConnect(IntPtr parentWindow)
	{
		IntPtr zero = IntPtr.Zero;
		IntPtr intPtr = IntPtr.Zero;
		short num = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(2048);
		short num1 = OdbcUtils.Error;
		num1 = OdbcUtils.SQLAllocHandle(OdbcUtils.HandleTypeEnvironment, IntPtr.Zero, out zero);
		if (num1 == 0 || num1 == OdbcUtils.SuccessWithInfo)
		{
			// The ODBC version must be set on the environment before a connection handle can be
			// allocated from it.
			num1 = OdbcUtils.SQLSetEnvAttr(zero, OdbcUtils.AttributeOdbcVersion, (IntPtr)OdbcUtils.OdbcVersion3, 0);
			if (num1 == 0 || num1 == OdbcUtils.SuccessWithInfo)
			{
				num1 = OdbcUtils.SQLAllocHandle(OdbcUtils.HandleTypeConnection, zero, out intPtr);
				if (num1 == 0 || num1 == OdbcUtils.SuccessWithInfo)
				{
					// No input connection string and DriverCompleteRequired make the driver show
					// its connect dialog, owned by parentWindow. On success the buffer holds the
					// completed connection string, up to 2048 characters.
					num1 = OdbcUtils.SQLDriverConnect(intPtr, parentWindow, null, 0, stringBuilder, 2048, out num, OdbcUtils.DriverCompleteRequired);
					// The connection is needed only to obtain the string, so it is closed at once.
					OdbcUtils.SQLDisconnect(intPtr);
				}
				// Handles are freed innermost first: connection before environment.
				OdbcUtils.SQLFreeHandle(OdbcUtils.HandleTypeConnection, intPtr);
			}
		}
		OdbcUtils.SQLFreeHandle(OdbcUtils.HandleTypeEnvironment, zero);
		// Only the last call's result is checked. SuccessWithInfo and any other code other than
		// Error still return the buffer, which is empty if the connect step never ran.
		if (num1 == OdbcUtils.Error)
		{
			return null;
		}
		return stringBuilder.ToString();
	}

	public static string[] GetDataSourceNames()
	{
		List<Microsoft.Win32.RegistryKey> registryKeys = new List<Microsoft.Win32.RegistryKey>(2);
		// Per-user DSNs are listed before machine-wide ones. A name defined in both places appears
		// twice, and a missing key is skipped.
		registryKeys.Add(Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"));
		registryKeys.Add(Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources"));
		List<string> strs = new List<string>();
		foreach (Microsoft.Win32.RegistryKey registryKey in registryKeys)
		{
			if (registryKey == null)
			{
				continue;
			}
			strs.AddRange(registryKey.GetValueNames());
			registryKey.Close();
		}
		return strs.ToArray();
	}
}

namespace Devart.SytaTor.Wizards
{
	public class ProgressPage : WizardPage
	{
		private ProgressControl pbProgress;

		public ProgressPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			if (wizard != null)
			{
				// The handler is detached in Dispose, which keeps the wizard from holding the
				// disposed page.
				Wizard.Progress += (new WizardProgressEventHandler(this.Wizard_Progress));
			}
			pbProgress.ShowAdditionalOperation = false;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && Wizard != null)
			{
				Wizard.Progress -= (new WizardProgressEventHandler(this.Wizard_Progress));
			}
		}

		private void InitializeComponent()
		{
			pbProgress = new ProgressControl();
			SuspendLayout();
			pbProgress.Location = new System.Drawing.Point(36, 75);
			pbProgress.Name = "pbProgress";
			pbProgress.Size = new System.Drawing.Size(416, 112);
			pbProgress.TabIndex = 0;
			Controls.AddRange(new System.Windows.Forms.Control[] { pbProgress });
			Name = "ProgressPage";
			ResumeLayout(false);
		}

		private void Wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			pbProgress.ShowProgress(e);
			// Pumps pending messages so the progress display repaints while the work runs on the
			// UI thread. This also lets other UI events run re-entrantly during the update.
			Application.DoEvents();
		}
	}
}
