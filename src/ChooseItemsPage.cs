/*
 * Wizard page where the user builds a list of files or folders; which of the two is read from the
 * wizard's WizardPropertySourceIsFiles property. Each time the page loads, UpdateSourceMode
 * rearranges the controls for that mode and empties the list if the mode has changed. The Add
 * button opens a file or folder dialog and appends new paths, and Remove deletes the selected
 * ones. SaveState writes the list, the mask and both check boxes back as wizard properties.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Wizards;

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

	/// <summary>
	/// Changing it reruns UpdateButtons; setting the same value does nothing.
	/// </summary>
	private bool canContinue = true;

	/// <summary>
	/// Mode of the items now in the list; starts as file mode.
	/// </summary>
	private bool sourceIsFiles = true;

	public ChooseItemsPage(IWizard wizard) : base(wizard)
	{
		this.InitializeComponent();
		this.ApplyResources();
		this.cbFileMask.Properties.Items.Add("*.*");
		this.cbFileMask.Properties.Items.Add("*.sql");
		// The first mask added, "*.*", is the default.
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
		// The mode is applied before the buttons are updated, because it may empty the list.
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
		// The mask and subfolder values are saved even in file mode, where those controls are
		// hidden.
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
		// All three controls are visible only in folder mode.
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

	/// <summary>
	/// The list caption is not set here; UpdateSourceMode sets it for each mode.
	/// </summary>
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
		// Remove is enabled while any item is selected.
		this.btnRemove.Enabled = this.lbxSelectedItems.SelectedIndex >= 0;
	}

	private void btnAdd_Click(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = null;
		FolderBrowserDialog folderBrowserDialog = null;
		CommonDialog commonDialog;
		// The mode is read from the wizard again rather than taken from sourceIsFiles.
		bool flag = (bool)Wizard.GetProperty("WizardPropertySourceIsFiles");
		if (flag)
		{
			openFileDialog = new OpenFileDialog();
			commonDialog = openFileDialog;
			openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
			openFileDialog.Filter = string.Concat(GlossaryRes.SqlFileFilter, "|", GlossaryRes.AnyFileFilter);
			// FilterIndex is one-based, so the SQL filter listed first is preselected.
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
		// SelectedIndex is the lowest selected index before removal. With five items and items 3
		// and 4 selected, three items remain and the index 3 is clamped to 2.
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
		// Refreshes the button state, which turns the page inactive once the list is empty.
		UpdateButtons();
	}
}
