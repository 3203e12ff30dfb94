/*
 * Shows a main progress bar with a caption, plus an optional second bar and caption for the
 * current sub-operation. ShowProgress copies the messages and positions from a
 * WizardProgressEventArgs into these controls. It updates the sub-operation pair only while that
 * pair is visible, and the ShowAdditionalOperation setter switches the pair's visibility. Both
 * bars run from 0 to 100.
 */
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// Single mode progress indicator control for internal use.
  /// </summary>
  public class ProgressControl : UserControl
  {
    private DevExpress.XtraEditors.ProgressBarControl pbOperationsControl;
    private DevExpress.XtraEditors.ProgressBarControl pbCurrentOperationControl;
    private Label lbOperations;
    private Label lbCurrentOperation;

    private System.ComponentModel.Container components;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgressControl"/> class.
    /// </summary>
    public ProgressControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    /// <summary>
    /// Releases the resources used by the control.
    /// </summary>
    /// <param name="disposing">
    /// True if resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Sets value indicating whether sub-operation area shown.
    /// </summary>
    public bool ShowAdditionalOperation
    {
      set
      {
        // The caption's visibility is the flag that ShowProgress checks, so the label and its bar
        // are always switched together.
        lbCurrentOperation.Visible = value;
        pbCurrentOperationControl.Visible = value;
      }
    }

    /// <summary>
    /// Shows the progress on a control.
    /// </summary>
    /// <param name="e">
    /// Additional information about the wizard progress.
    /// </param>
    public void ShowProgress(WizardProgressEventArgs e)
    {
      lbOperations.Text = e.MainMessage;
      // The position is read against the 0 to 100 range that InitializeComponent gives the bar.
      pbOperationsControl.Position = e.MainPosition;

      // Visible reads false while the control or any parent is hidden, so sub-operation values
      // sent then are not applied.
      if (lbCurrentOperation.Visible)
      {
        lbCurrentOperation.Text = e.SubMessage;
        pbCurrentOperationControl.Position = e.SubPosition;
      }
    }

    /// <summary>
    /// Initializes main control elements.
    /// </summary>
    private void InitializeComponent()
    {
      this.pbOperationsControl = new DevExpress.XtraEditors.ProgressBarControl();
      this.pbCurrentOperationControl = new DevExpress.XtraEditors.ProgressBarControl();
      this.lbOperations = new System.Windows.Forms.Label();
      this.lbCurrentOperation = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pbOperationsControl.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperationControl.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // pbOperations
      // 
      this.pbOperationsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.pbOperationsControl.Location = new System.Drawing.Point(7, 37);
      this.pbOperationsControl.Name = "pbOperations";
      this.pbOperationsControl.Size = new System.Drawing.Size(385, 14);
      this.pbOperationsControl.TabIndex = 1;
      this.pbOperationsControl.TabStop = false;
      this.pbOperationsControl.Properties.Maximum = 100;
      this.pbOperationsControl.Properties.Minimum = 0;
      // 
      // pbCurrentOperation
      // 
      this.pbCurrentOperationControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.pbCurrentOperationControl.Location = new System.Drawing.Point(7, 77);
      this.pbCurrentOperationControl.Name = "pbCurrentOperation";
      this.pbCurrentOperationControl.Size = new System.Drawing.Size(385, 14);
      this.pbCurrentOperationControl.TabIndex = 0;
      this.pbCurrentOperationControl.TabStop = false;
      this.pbCurrentOperationControl.Properties.Maximum = 100;
      this.pbCurrentOperationControl.Properties.Minimum = 0;
      // 
      // lbOperations
      // 
      this.lbOperations.AutoSize = true;
      this.lbOperations.Location = new System.Drawing.Point(7, 21);
      this.lbOperations.Name = "lbOperations";
      this.lbOperations.Size = new System.Drawing.Size(35, 13);
      this.lbOperations.TabIndex = 2;
      this.lbOperations.Text = "";
      // 
      // lbCurrentOperation
      // 
      this.lbCurrentOperation.AutoSize = true;
      this.lbCurrentOperation.Location = new System.Drawing.Point(7, 61);
      this.lbCurrentOperation.Name = "lbCurrentOperation";
      this.lbCurrentOperation.Size = new System.Drawing.Size(35, 13);
      this.lbCurrentOperation.TabIndex = 3;
      this.lbCurrentOperation.Text = "";
      // 
      // ProgressControl
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.pbCurrentOperationControl,
                                                                  this.pbOperationsControl,
                                                                  this.lbOperations,
                                                                  this.lbCurrentOperation});
      this.Name = "ProgressControl";
      this.Size = new System.Drawing.Size(400, 112);
      this.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pbOperationsControl.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperationControl.Properties)).EndInit();

    }
  }
}
