/*
 * Final wizard page that shows the wizard's result message and an optional checkbox bound to the
 * wizard's open-result property. On each load it takes the checkbox's visibility, text, enabled
 * state and value from the wizard, and it writes the user's changes back through SetProperty.
 */
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
  public class FinishPage : WizardPage
  {
    /// <summary>
    /// Set while the page fills its controls so that setting the checkbox in code is not written
    /// back to the wizard; it starts true until the first load ends.
    /// </summary>
    bool updating = true;
    private System.Windows.Forms.Label lbResult;
    private System.Windows.Forms.CheckBox chkOpen;

    public FinishPage(Devart.SytaTor.IWizard wizard) : base(wizard)
    {
      InitializeComponent();
    }

    protected override void LoadStateInternal(bool reload)
    {
      updating = true;
      base.LoadStateInternal(reload);

      lbResult.Text = (string)((IPropertyProvider)Wizard).GetProperty("WizardPropertyResultMessage");

      // A wizard without the visibility property always shows the checkbox.
      if (((IPropertyProvider)Wizard).IsPropertySupported("WizardPropertyVisibleOpenResult"))
        chkOpen.Visible = (bool)((IPropertyProvider)Wizard).GetProperty("WizardPropertyVisibleOpenResult");
      else
        chkOpen.Visible = true;

      if (chkOpen.Visible)
      {
        chkOpen.Text = (string)((IPropertyProvider)Wizard).GetProperty("WizardPropertyCheckText");
        chkOpen.Enabled = (bool)((IPropertyProvider)Wizard).GetProperty("WizardPropertyEnabledOpenResult");
        chkOpen.Checked = (bool)((IPropertyProvider)Wizard).GetProperty("WizardPropertyOpenResult");
      }
      updating = false;
    }

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change this method's contents with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbResult = new System.Windows.Forms.Label();
      this.chkOpen = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lbResult
      // 
      this.lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbResult.Location = new System.Drawing.Point(40, 16);
      this.lbResult.Name = "lbResult";
      this.lbResult.Size = new System.Drawing.Size(377, 75);
      this.lbResult.TabIndex = 1;
      // 
      // chkOpen
      // 
      this.chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkOpen.Location = new System.Drawing.Point(60, 100);
      this.chkOpen.Name = "chkOpen";
      this.chkOpen.Size = new System.Drawing.Size(370, 24);
      this.chkOpen.TabIndex = 0;
      this.chkOpen.CheckedChanged += new System.EventHandler(this.chkOpen_CheckedChanged);
      // 
      // ExportFinishPage
      // 
      this.Controls.Add(this.chkOpen);
      this.Controls.Add(this.lbResult);
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ExportFinishPage";
      this.Size = new System.Drawing.Size(495, 268);
      this.ResumeLayout(false);

    }

    private void chkOpen_CheckedChanged(object sender, System.EventArgs e)
    {
      if (!updating)
        ((IPropertyProvider)Wizard).SetProperty("WizardPropertyOpenResult", chkOpen.Checked);
    }
  }
}
