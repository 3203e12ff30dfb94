/*
 * Wizard page for the data export wizard that picks which records to export: all, the selected
 * ones, or a range given by a 1-based start and a count. A reload copies the wizard's range type,
 * start and count into the controls. SaveState writes the choice back and sets start and count
 * only for a range. The browse button lets the user pick a file, and the export instance then
 * saves its options there, with an ArgumentException shown as an error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Wizards
{
  public class ExportRangePage : WizardPage
  {
    private System.Windows.Forms.Label lbStart;
    private System.Windows.Forms.RadioButton btAll;
    private System.Windows.Forms.RadioButton btSelected;
    private System.Windows.Forms.RadioButton btRange;
    private System.Windows.Forms.TextBox edTempFile;
    private System.Windows.Forms.Button btTempFile;
    private System.Windows.Forms.Label lbTemplate;
    private DevExpress.XtraEditors.SpinEdit edSkip;
    private DevExpress.XtraEditors.SpinEdit edCount;
    private System.Windows.Forms.Label lbCount;

    public ExportRangePage(Devart.SytaTor.IWizard wizard) : base(wizard)
    {
      InitializeComponent();
      InitializeResources();
    }

    public override void SaveState()
    {
      base.SaveState();
      DataExportWizard wizard = (DataExportWizard)Wizard;
      if (btAll.Checked)
        wizard.RangeType = RangeType.All;
      else if (btSelected.Checked)
        wizard.RangeType = RangeType.Selected;
      else if (btRange.Checked)
      {
        wizard.RangeType = RangeType.Range;
        // The spin edit shows a 1-based start with a minimum of 1, but the export takes a 0-based
        // index: a start of 1 is saved as index 0.
        wizard.ExportInstance.StartRecordIndex = (int)edSkip.Value - 1;
        wizard.ExportInstance.ExportRecordCount = (int)edCount.Value;
      }
      // The path box is cleared whenever the page is left, so a later visit shows it empty.
      edTempFile.Text = string.Empty;
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      if (!reload)
        return;
      DataExportWizard wizard = (DataExportWizard)Wizard;
      // Selected rows are offered only when the data source is a DataTable.
      btSelected.Enabled = wizard.DataSource is System.Data.DataTable;
      if (wizard.RangeType == Devart.SytaTor.Wizards.RangeType.All)
        btAll.Checked = true;
      else if (wizard.RangeType == RangeType.Range)
        btRange.Checked = true;
      else if (wizard.RangeType == RangeType.Selected)
        btSelected.Checked = true;
      // A negative count is shown as 0, the spin edit's minimum.
      edCount.Value = Math.Max(0, wizard.ExportInstance.ExportRecordCount);
      // Index 0 is shown as start 1, the reverse of SaveState.
      edSkip.Text = (wizard.ExportInstance.StartRecordIndex + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
      // Called directly so the start and count boxes match the checked button even when no
      // CheckedChanged fires.
      btRange_CheckedChanged(null, EventArgs.Empty);
    }

    private bool Save(object sender, EventArgs e)
    {
      System.Windows.Forms.SaveFileDialog dialog = new SaveFileDialog();
      dialog.Filter = StringsRes.DateExportFileFilter;
      dialog.RestoreDirectory = true;
      dialog.CheckPathExists = true;
      try
      {
        // An existing folder, or a path with no file name, opens the dialog in that folder;
        // otherwise only the file name is filled in. A path error from the text is traced, and the
        // dialog still opens.
        if (System.IO.Directory.Exists(edTempFile.Text) || System.IO.Path.GetFileName(edTempFile.Text).Length == 0)
          dialog.InitialDirectory = edTempFile.Text;
        else
          dialog.FileName = System.IO.Path.GetFileName(edTempFile.Text);
      }
      catch (Exception exception) { Tracer.WriteException(exception); }
      dialog.OverwritePrompt = false;
      if (dialog.ShowDialog(this) == DialogResult.OK)
      {
        edTempFile.Text = dialog.FileName;
        return true;
      }
      return false;
    }

    private void btRange_CheckedChanged(object sender, System.EventArgs e)
    {
      // Shared by all three range buttons: start and count can be edited only while Range is
      // checked.
      edSkip.Enabled = btRange.Checked;
      edCount.Enabled = btRange.Checked;
    }

    #region Designer code
    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change this method's contents with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      lbStart = new System.Windows.Forms.Label();
      btAll = new System.Windows.Forms.RadioButton();
      btSelected = new System.Windows.Forms.RadioButton();
      btRange = new System.Windows.Forms.RadioButton();
      lbCount = new System.Windows.Forms.Label();
      edTempFile = new System.Windows.Forms.TextBox();
      btTempFile = new System.Windows.Forms.Button();
      this.lbTemplate = new System.Windows.Forms.Label();
      this.edSkip = new DevExpress.XtraEditors.SpinEdit();
      this.edCount = new DevExpress.XtraEditors.SpinEdit();
      ((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).BeginInit();
      base.SuspendLayout();
      // 
      // lbStart
      // 
      this.lbStart.AutoSize = true;
      this.lbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbStart.Location = new System.Drawing.Point(48, 140);
      this.lbStart.Name = "lbStart";
      this.lbStart.Size = new System.Drawing.Size(59, 14);
      this.lbStart.TabIndex = 3;
      // 
      // btAll
      // 
      this.btAll.Checked = true;
      this.btAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btAll.Location = new System.Drawing.Point(24, 24);
      this.btAll.Name = "btAll";
      this.btAll.Size = new System.Drawing.Size(360, 24);
      this.btAll.TabIndex = 0;
      this.btAll.TabStop = true;
      this.btAll.CheckedChanged += new System.EventHandler(this.btRange_CheckedChanged);
      // 
      // btSelected
      // 
      this.btSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btSelected.Location = new System.Drawing.Point(24, 64);
      this.btSelected.Name = "btSelected";
      this.btSelected.Size = new System.Drawing.Size(360, 24);
      this.btSelected.TabIndex = 1;
      this.btSelected.CheckedChanged += new System.EventHandler(this.btRange_CheckedChanged);
      // 
      // btRange
      // 
      this.btRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btRange.Location = new System.Drawing.Point(24, 104);
      this.btRange.Name = "btRange";
      this.btRange.Size = new System.Drawing.Size(360, 24);
      this.btRange.TabIndex = 2;
      this.btRange.CheckedChanged += new System.EventHandler(this.btRange_CheckedChanged);
      // 
      // lbCount
      // 
      this.lbCount.Size = new System.Drawing.Size(38, 14);
      this.lbCount.AutoSize = true;
      this.lbCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbCount.Location = new System.Drawing.Point(230, 140);
      this.lbCount.Name = "lbCount";
      this.lbCount.TabIndex = 5;
      // 
      // edTempFile
      // 
      this.edTempFile.Location = new System.Drawing.Point(24, 224);
      this.edTempFile.Name = "edTempFile";
      this.edTempFile.Size = new System.Drawing.Size(369, 21);
      this.edTempFile.TabIndex = 8;
      // 
      // btTempFile
      // 
      this.btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btTempFile.Location = new System.Drawing.Point(400, 223);
      this.btTempFile.Name = "btTempFile";
      this.btTempFile.Size = new System.Drawing.Size(75, 23);
      this.btTempFile.TabIndex = 9;
      this.btTempFile.Click += new System.EventHandler(this.btTempFile_Click);
      // 
      // lbTemplate
      // 
      this.lbTemplate.AutoSize = true;
      this.lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbTemplate.Location = new System.Drawing.Point(24, 208);
      this.lbTemplate.Name = "lbTemplate";
      this.lbTemplate.Size = new System.Drawing.Size(186, 14);
      this.lbTemplate.TabIndex = 7;
      // 
      // edSkip
      // 
      this.edSkip.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
      this.edSkip.Location = new System.Drawing.Point(127, 136);
      this.edSkip.Name = "edSkip";
      this.edSkip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edSkip.Properties.IsFloatValue = false;
      this.edSkip.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edSkip.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edSkip.Properties.Mask.EditMask = "N00";
      this.edSkip.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.edSkip.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.edSkip.Properties.MaxValue = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.edSkip.Size = new System.Drawing.Size(73, 22);
      this.edSkip.TabIndex = 4;
      // 
      // edCount
      // 
      this.edCount.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
      this.edCount.Location = new System.Drawing.Point(300, 136);
      this.edCount.Name = "edCount";
      this.edCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edCount.Properties.IsFloatValue = false;
      this.edCount.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edCount.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edCount.Properties.Mask.EditMask = "N00";
      this.edCount.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.edCount.Properties.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.edCount.Properties.MaxValue = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.edCount.Size = new System.Drawing.Size(73, 22);
      this.edCount.TabIndex = 6;
      // 
      // ExportRangePage
      // 
      this.Controls.Add(this.edCount);
      this.Controls.Add(this.edSkip);
      this.Controls.Add(this.edTempFile);
      this.Controls.Add(this.btTempFile);
      this.Controls.Add(this.lbTemplate);
      this.Controls.Add(this.lbCount);
      this.Controls.Add(this.btRange);
      this.Controls.Add(this.btSelected);
      this.Controls.Add(this.btAll);
      this.Controls.Add(this.lbStart);
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ExportRangePage";
      this.Size = new System.Drawing.Size(495, 268);
      ((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).EndInit();
      base.ResumeLayout(false);

    }
    #endregion

    private void InitializeResources()
    {
      lbStart.Text = WizardsRes.ExportRangePage_lbStartText;
      btAll.Text = WizardsRes.ExportRangePage_btAllText;
      btSelected.Text = WizardsRes.ExportRangePage_btSelectedText;
      btRange.Text = WizardsRes.ExportRangePage_btRangeText;
      lbCount.Text = WizardsRes.ExportRangePage_lbCountText;
      btTempFile.Text = WizardsRes.ExportRangePage_btTempFileText;
      lbTemplate.Text = WizardsRes.ExportRangePage_lbTemplateText;
    }

    private void btTempFile_Click(object sender, System.EventArgs e)
    {
      // Options are saved only when the dialog returns OK.
      if (Save(sender, e))
      {
        DataExportWizard wizard = (DataExportWizard)Wizard;
        try
        {
          wizard.ExportInstance.SaveOptions(edTempFile.Text);
        }
        catch (ArgumentException exception)
        {
          Devart.SytaTor.ServiceManager.Messages.ShowError(this, exception);
        }
      }
    }
  }
}
