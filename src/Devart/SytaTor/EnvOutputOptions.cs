/*
 * Builds the environment output options page, which edits two option groups at once: "Document"
 * for the text data view and SQL log flags, and "Common" for the event time flag. LoadToControls
 * starts editing both groups and fills the checkboxes. ApplyChanges copies the checkboxes back and
 * commits both groups, and DiscardChanges finishes both without committing. The constructor hides
 * the schema object checkbox and moves the two checkboxes below it up.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
public class EnvOutputOptions : BaseOptionsControl
{

public EnvOutputOptions()
{
  InitializeComponent();

  LocalizeComponents();

  SuspendLayout();

  // Order matters because each line reads a Top the previous line has not yet changed:
  // chkInternalOperations goes from 144 to 123 and chkSqlDocument from 123 to 102, filling the
  // hidden checkbox's row.
  chkInternalOperations.Top = chkSqlDocument.Top;
  chkSqlDocument.Top = chkSchemaObjects.Top;
  chkSchemaObjects.Visible = false;

  ResumeLayout(false);
}

protected override void Dispose(bool disposing)
{
  if (disposing && m_components != null)
  {
    m_components.Dispose();
  }

  base.Dispose(disposing);
}


public override string HelpKeyword
{
  get{ return Utils.CommonHelpKeywords.OptionsEnvironmentOutput; }
}

private System.ComponentModel.IContainer m_components = null;

private void InitializeComponent()
{
  this.lbSettings = new Label();
  this.lbSettingsPan = new LineControl();
  this.chkShowEventTime = new CheckBox();
  this.chkTextDataView = new CheckBox();
  this.lbSqlLog = new Label();
  this.lbSqlLogPan = new LineControl();
  this.chkSchemaObjects = new CheckBox();
  this.chkSqlDocument = new CheckBox();
  this.chkInternalOperations = new CheckBox();
  this.SuspendLayout();

  this.lbSettings.AutoSize = true;
  this.lbSettings.FlatStyle = FlatStyle.System;
  this.lbSettings.Location = new Point(8, 0);
  this.lbSettings.Name = "lbSettings";
  this.lbSettings.Size = new Size(45, 16);
  this.lbSettings.TabIndex = 0;
  this.lbSettingsPan.Location = new Point(52, 6);
  this.lbSettingsPan.Name = "lbSettingsPan";
  this.lbSettingsPan.Size = new Size(352, 2);
    this.chkShowEventTime.AutoSize = true;
    this.chkShowEventTime.FlatStyle = FlatStyle.System;
    this.chkShowEventTime.Location = new Point(16, 45);
    this.chkShowEventTime.Name = "chkShowEventTime";
    this.chkShowEventTime.TabIndex = 3;
  this.chkTextDataView.AutoSize = true;
  this.chkTextDataView.FlatStyle = FlatStyle.System;
  this.chkTextDataView.Location = new Point(16, 24);
  this.chkTextDataView.Name = "chkTextDataView";
  this.chkTextDataView.TabIndex = 2;
   this.lbSqlLog.AutoSize = true;
   this.lbSqlLog.FlatStyle = FlatStyle.System;
   this.lbSqlLog.Location = new Point(8, 78);
   this.lbSqlLog.Name = "lbSqlLog";
   this.lbSqlLog.Size = new Size(45, 16);
   this.lbSqlLog.TabIndex = 4;
   this.lbSqlLogPan.Location = new Point(52, 84);
   this.lbSqlLogPan.Name = "lbSqlLogPan";
   this.lbSqlLogPan.Size = new Size(352, 2);
    this.chkSchemaObjects.AutoSize = true;
    this.chkSchemaObjects.FlatStyle = FlatStyle.System;
    this.chkSchemaObjects.Location = new Point(16, 102);
    this.chkSchemaObjects.Name = "chkSchemaObjects";
    this.chkSchemaObjects.TabIndex = 6;
    this.chkSqlDocument.AutoSize = true;
    this.chkSqlDocument.FlatStyle = FlatStyle.System;
    this.chkSqlDocument.Location = new Point(16, 123);
    this.chkSqlDocument.Name = "chkSqlDocument";
    this.chkSqlDocument.TabIndex = 7;
    this.chkInternalOperations.AutoSize = true;
    this.chkInternalOperations.FlatStyle = FlatStyle.System;
    this.chkInternalOperations.Location = new Point(16, 144);
    this.chkInternalOperations.Name = "chkInternalOperations";
    this.chkInternalOperations.TabIndex = 8;
   Controls.AddRange(new Control[] {
         this.chkShowEventTime,
         this.chkTextDataView,
         this.lbSettings,
         this.lbSettingsPan,
         this.lbSqlLog,
         this.lbSqlLogPan,
         this.chkSchemaObjects,
         this.chkSqlDocument,
         this.chkInternalOperations});
  this.Name = "EnvOutputOptions";
    this.ResumeLayout(false);
}

private void LocalizeComponents()
{
    this.lbSqlLog.Text = OptionsRes.EnvOutputOptions_lbSqlLogText;
    this.chkSchemaObjects.Text = OptionsRes.EnvOutputOptions_chkSchemaObjectsText;
    this.chkSqlDocument.Text = OptionsRes.EnvOutputOptions_chkSqlDocumentText;
    this.chkInternalOperations.Text = OptionsRes.EnvOutputOptions_chkInternalOperationsText;
    this.chkShowEventTime.Text = OptionsRes.EnvOutputOptions_chkShowEventTimeText;
    this.chkTextDataView.Text = OptionsRes.EnvOutputOptions_chkTextDataViewText;
    this.lbSettings.Text = OptionsRes.EnvOutputOptions_lbSettingsText;
}

public override void LoadToControls()
{
    // Both group references stay null until this runs, so ApplyChanges and DiscardChanges depend
    // on it having been called first.
    m_documentOptions = (DocumentOptionGroup)(ServiceManager.Options.StartEditGroup("Document"));
    m_commonOptions = (CommonOptionGroup)(ServiceManager.Options.StartEditGroup("Common"));
    this.chkTextDataView.Checked = m_documentOptions.TextDataViewMode;
    this.chkShowEventTime.Checked = m_commonOptions.ShowEventTime;

    this.chkSchemaObjects.Checked = m_documentOptions.SqlLogSchemaObjectEditor;
    this.chkSqlDocument.Checked = m_documentOptions.SqlLogSqlDocument;
    this.chkInternalOperations.Checked = m_documentOptions.SqlLogInternalOperation;
}

public override void ApplyChanges()
{
    m_documentOptions.TextDataViewMode = this.chkTextDataView.Checked ;
    m_commonOptions.ShowEventTime = this.chkShowEventTime.Checked;

    // The hidden chkSchemaObjects still carries the stored SqlLogSchemaObjectEditor value through
    // unchanged.
    m_documentOptions.SqlLogSchemaObjectEditor = this.chkSchemaObjects.Checked ;
    m_documentOptions.SqlLogSqlDocument = this.chkSqlDocument.Checked;
    m_documentOptions.SqlLogInternalOperation = this.chkInternalOperations.Checked;
    
    ServiceManager.Options.FinishEditGroup("Document", true);
    ServiceManager.Options.FinishEditGroup("Common", true);
}

public override void DiscardChanges()
{
    base.DiscardChanges();
    // Each group started in LoadToControls is finished here with false, the counterpart of the
    // true passed in ApplyChanges.
    ServiceManager.Options.FinishEditGroup("Document", false);
    ServiceManager.Options.FinishEditGroup("Common", false);
}

private Label lbSettings;
private LineControl lbSettingsPan;
private System.Windows.Forms.CheckBox chkShowEventTime;
private System.Windows.Forms.CheckBox chkTextDataView;
private System.Windows.Forms.Label lbSqlLog;
private Devart.SytaTor.LineControl lbSqlLogPan;
private System.Windows.Forms.CheckBox chkSchemaObjects;
private System.Windows.Forms.CheckBox chkSqlDocument;
private System.Windows.Forms.CheckBox chkInternalOperations;
private DocumentOptionGroup m_documentOptions = null;
private CommonOptionGroup m_commonOptions = null;

}

}
