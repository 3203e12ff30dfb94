/*
 * Builds the data editor's general options page. Designer-style setup creates the controls,
 * localized captions are applied, and the constructor then hides one checkbox and shifts the three
 * below it up. LoadToControls opens the "DataEditor" option group and copies its values into the
 * controls. ApplyChanges writes them back and commits the group, and DiscardChanges ends the edit
 * without committing. The group is only fetched in LoadToControls, so that method must run before
 * ApplyChanges or DiscardChanges. ValidateControls checks the page-size text that ApplyChanges
 * converts to a number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{

public class DataEditorGeneralOptions : BaseOptionsControl
{

public DataEditorGeneralOptions()
{
	InitializeComponent();

  LocalizeComponents();

  SuspendLayout();

  // Each line reads the next control's old Top before that control is moved, so the order matters:
  // chkBestFitColumns goes from 108 to 87, chkActivateData from 87 to 66, and chkRedirectData from
  // 66 to 45, closing the gap left by the hidden checkbox.
  chkBestFitColumns.Top = chkActivateData.Top;
  chkActivateData.Top = chkRedirectData.Top;
  chkRedirectData.Top = chkShowTableDataView.Top;
  chkShowTableDataView.Visible = false;

  ResumeLayout(false);
}

protected override void Dispose(bool disposing)
{
	if (disposing && components != null)
  {
		components.Dispose();
	}
  
    base.Dispose(disposing);
}

public override string HelpKeyword
{
  get{ return Devart.SytaTor.Utils.CommonHelpKeywords.OptionsDataEditorGeneral; }
}

private System.ComponentModel.IContainer components = null;

private void InitializeComponent()
{
	this.lbSettings = new Label();
	this.chkShowDataView = new CheckBox();
	this.chkRedirectData = new CheckBox();
	this.chkActivateData = new CheckBox();
	this.lbSettingsPan = new LineControl();
	this.chkShowTableDataView = new CheckBox();
	this.chkBestFitColumns = new CheckBox();
	this.chkAutoSearchMode = new CheckBox();
	this.chkCachedMode = new CheckBox();
	this.chkUsePaginalMode = new CheckBox();
	this.edPageSize = new TextBox();
	this.lbPageSize = new Label();
	this.lbDataViewPan = new LineControl();
	this.lbDataView = new Label();
	this.SuspendLayout();

  this.lbSettings.AutoSize = true;
  this.lbSettings.FlatStyle = FlatStyle.System;
  this.lbSettings.Location = new Point(8, 0);
  this.lbSettings.Name = "lbSettings";
  this.lbSettings.Size = new Size(0, 16);
  this.lbSettings.TabIndex = 2;
	this.chkShowDataView.AutoSize = true;
	this.chkShowDataView.FlatStyle = FlatStyle.System;
	this.chkShowDataView.Location = new Point(16, 24);
	this.chkShowDataView.Name = "chkShowDataView";
	this.chkShowDataView.TabIndex = 3;
	this.chkRedirectData.AutoSize = true;
	this.chkRedirectData.FlatStyle = FlatStyle.System;
	this.chkRedirectData.Location = new Point(16, 66);
	this.chkRedirectData.Name = "chkRedirectData";
	this.chkRedirectData.TabIndex = 5;
	this.chkRedirectData.CheckedChanged += new EventHandler(chkRedirectData_CheckedChanged);
	this.chkActivateData.AutoSize = true;
	this.chkActivateData.FlatStyle = FlatStyle.System;
	this.chkActivateData.Location = new Point(32, 87);
	this.chkActivateData.Name = "chkActivateData";
	this.chkActivateData.TabIndex = 6;
	this.lbSettingsPan.Location = new Point(52, 6);
	this.lbSettingsPan.Name = "lbSettingsPan";
	this.lbSettingsPan.Size = new Size(352, 2);
	this.chkShowTableDataView.AutoSize = true;
	this.chkShowTableDataView.FlatStyle = FlatStyle.System;
	this.chkShowTableDataView.Location = new Point(16, 45);
	this.chkShowTableDataView.Name = "chkShowTableDataView";
	this.chkShowTableDataView.TabIndex = 4;
	this.chkBestFitColumns.AutoSize = true;
	this.chkBestFitColumns.FlatStyle = FlatStyle.System;
	this.chkBestFitColumns.Location = new Point(16, 108);
	this.chkBestFitColumns.Name = "chkBestFitColumns";
	this.chkBestFitColumns.TabIndex = 7;
	this.chkAutoSearchMode.AutoSize = true;
	this.chkAutoSearchMode.FlatStyle = FlatStyle.System;
	this.chkAutoSearchMode.Location = new Point(16, 240);
	this.chkAutoSearchMode.Name = "chkAutoSearchMode";
	this.chkAutoSearchMode.TabIndex = 13;
	this.chkCachedMode.AutoSize = true;
	this.chkCachedMode.FlatStyle = FlatStyle.System;
	this.chkCachedMode.Location = new Point(16, 165);
	this.chkCachedMode.Name = "chkCachedMode";
	this.chkCachedMode.TabIndex = 9;
	this.chkUsePaginalMode.AutoSize = true;
	this.chkUsePaginalMode.FlatStyle = FlatStyle.System;
	this.chkUsePaginalMode.Location = new Point(16, 186);
	this.chkUsePaginalMode.Name = "chkUsePaginalMode";
	this.chkUsePaginalMode.TabIndex = 10;
	this.edPageSize.Location = new Point(144, 213);
	this.edPageSize.Name = "edPageSize";
	this.edPageSize.Size = new Size(72, 20);
	this.edPageSize.TabIndex = 12;
	this.edPageSize.Text = "";
	this.lbPageSize.AutoSize = true;
	this.lbPageSize.FlatStyle = FlatStyle.System;
	this.lbPageSize.Location = new Point(32, 217);
	this.lbPageSize.Name = "lbPageSize";
	this.lbPageSize.Size = new Size(0, 16);
	this.lbPageSize.TabIndex = 11;
	this.lbDataViewPan.Location = new Point(52, 147);
	this.lbDataViewPan.Name = "lbDataViewPan";
	this.lbDataViewPan.Size = new Size(352, 2);
	this.lbDataView.AutoSize = true;
	this.lbDataView.FlatStyle = FlatStyle.System;
	this.lbDataView.Location = new Point(8, 141);
	this.lbDataView.Name = "lbDataView";
	this.lbDataView.Size = new Size(0, 16);
	this.lbDataView.TabIndex = 22;
	this.Controls.Add(this.lbDataView);
	this.Controls.Add(this.lbDataViewPan);
	this.Controls.Add(this.chkCachedMode);
	this.Controls.Add(this.chkAutoSearchMode);
	this.Controls.Add(this.chkUsePaginalMode);
	this.Controls.Add(this.edPageSize);
	this.Controls.Add(this.lbPageSize);
	this.Controls.Add(this.chkShowTableDataView);
	this.Controls.Add(this.lbSettings);
	this.Controls.Add(this.chkShowDataView);
	this.Controls.Add(this.chkRedirectData);
	this.Controls.Add(this.chkActivateData);
	this.Controls.Add(this.lbSettingsPan);
	this.Controls.Add(this.chkBestFitColumns);
	this.Name = "DataEditorGeneralOptions";
	this.ResumeLayout(false);
}

private void LocalizeComponents()
{
	this.lbDataView.Text = OptionsRes.DataEditorGeneralOptions_lbDataViewText;
	this.chkShowTableDataView.Text = OptionsRes.DataEditorGeneralOptions_chkShowTableDataViewText;
	this.lbSettings.Text = OptionsRes.DataEditorGeneralOptions_lbSettingsText;
	this.chkShowDataView.Text = OptionsRes.DataEditorGeneralOptions_chkShowDataViewText;
	this.chkRedirectData.Text = OptionsRes.DataEditorGeneralOptions_chkRedirectDataText;
	this.chkActivateData.Text = OptionsRes.DataEditorGeneralOptions_chkActivateDataText;
	this.chkCachedMode.Text = OptionsRes.DataEditorGeneralOptions_chkCachedModeText;
	this.chkAutoSearchMode.Text = OptionsRes.DataEditorGeneralOptions_chkAutoSearchModeText;
	this.chkUsePaginalMode.Text = OptionsRes.DataEditorGeneralOptions_chkUsePaginalModeText;
	this.lbPageSize.Text = OptionsRes.DataEditorGeneralOptions_lbPageSizeText;
	this.chkBestFitColumns.Text = OptionsRes.DataEditorGeneralOptions_chkBestFitColumnsText;
}

public override void LoadToControls()
{
    m_dataEditorOptions = (DataEditorOptionGroup)(ServiceManager.Options.StartEditGroup("DataEditor"));
	this.chkShowDataView.Checked = m_dataEditorOptions.ShowDataView ;
	this.chkShowTableDataView.Checked = m_dataEditorOptions.ShowTableDataView;
	this.chkCachedMode.Checked = m_dataEditorOptions.DefaultCachedUpdates;
	this.chkAutoSearchMode.Checked = m_dataEditorOptions.DefaultAutoSearchMode;
	this.chkRedirectData.Checked = m_dataEditorOptions.RedirectToDataWindow;
	// Enabled follows the redirect checkbox here and in chkRedirectData_CheckedChanged, but the
	// activate value is still loaded and saved while the box is disabled.
	this.chkActivateData.Enabled = this.chkRedirectData.Checked;
	this.chkActivateData.Checked = m_dataEditorOptions.ActivateDataWindow;
	this.chkUsePaginalMode.Checked = m_dataEditorOptions.DefaultPaginalMode;
	this.edPageSize.Text = m_dataEditorOptions.DefaultPageLength.ToString();
	this.chkBestFitColumns.Checked = m_dataEditorOptions.BestFitColumns;
}

public override void ApplyChanges()
{
    m_dataEditorOptions.ShowDataView = this.chkShowDataView.Checked;
	// The hidden checkbox still takes part in loading and saving, so its stored value passes
	// through unchanged.
	m_dataEditorOptions.ShowTableDataView = chkShowTableDataView.Checked;
	m_dataEditorOptions.DefaultCachedUpdates = this.chkCachedMode.Checked;
	m_dataEditorOptions.DefaultAutoSearchMode = this.chkAutoSearchMode.Checked;
	m_dataEditorOptions.RedirectToDataWindow = this.chkRedirectData.Checked;
	m_dataEditorOptions.ActivateDataWindow = this.chkActivateData.Checked ;
	m_dataEditorOptions.DefaultPaginalMode = this.chkUsePaginalMode.Checked;
	m_dataEditorOptions.DefaultPageLength = Convert.ToInt32(this.edPageSize.Text);
	m_dataEditorOptions.BestFitColumns = this.chkBestFitColumns.Checked;

	ServiceManager.Options.FinishEditGroup("DataEditor", true);
}

public override void DiscardChanges()
{
	base.DiscardChanges();
    ServiceManager.Options.FinishEditGroup("DataEditor", false);
}

public override void ValidateControls()
{
	try
	{
		// Text that does not parse as an unsigned 32-bit number makes the conversion throw, for
		// example an empty box, a negative value or letters. The original exception is replaced
		// with one that carries the SR.InvalidPageSize message.
		Convert.ToUInt32(this.edPageSize.Text);
	}
	catch
	{
		throw new System.Exception(SR.InvalidPageSize);
	}
}

private void chkRedirectData_CheckedChanged(object sender, System.EventArgs e)
{
	this.chkActivateData.Enabled = chkRedirectData.Checked;
}

private Label lbSettings;
private CheckBox chkShowDataView;
private CheckBox chkRedirectData;
private CheckBox chkActivateData;
private LineControl lbSettingsPan;
private CheckBox chkShowTableDataView;
private CheckBox chkAutoSearchMode;
private CheckBox chkCachedMode;
private CheckBox chkUsePaginalMode;
private TextBox edPageSize;
private Label lbPageSize;
private Devart.SytaTor.LineControl lbDataViewPan;
private System.Windows.Forms.Label lbDataView;
private System.Windows.Forms.CheckBox chkBestFitColumns;
private DataEditorOptionGroup m_dataEditorOptions = null;

}

}
