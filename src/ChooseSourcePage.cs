/*
 * A wizard page with two radio buttons for choosing files or directories as the source, with files
 * checked by default. When the page saves its state, the choice is stored as a wizard property.
 * The page never blocks moving on, because canContinue starts out true.
 */
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.Utils;

internal class ChooseSourcePage : WizardPage
{
	private RadioButton rbDirectories;

	private RadioButton rbFiles;

	private Label lbFileModeDescription;

	private Label lbDirectoryModeDescription;

	private bool canContinue = true;

	public ChooseSourcePage(IWizard wizard) : base(wizard)
	{
		this.InitializeComponent();
		// Runs after InitializeComponent, because the controls it labels must already exist.
		this.ApplyResources();
		// Both radio buttons share one bold font; the inner assignment sets rbFiles and passes the
		// same font on to rbDirectories.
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
			// UpdateButtons runs only on a real change, so setting the same value again does not
			// refresh the wizard buttons.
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
