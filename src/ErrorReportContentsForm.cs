/*
 * A fixed-size dialog that hosts a content control supplied by the caller above a single Close
 * button. That button is both the accept and the cancel button and returns OK, so Enter or Escape
 * closes the dialog. When the dialog loads, the button takes focus.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using System.ComponentModel;

class ErrorReportContentsForm : SizeableDialog
{
    Button btClose;
    Control contentControl;
    Container components = null;

    public ErrorReportContentsForm(Control content)
    {
        this.contentControl = content;

        InitializeComponent();
        InitializeResources();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ErrorReportContentsForm));
        this.btClose = new Button();
        this.SuspendLayout();
        // 
        // btClose
        // 
        this.btClose.DialogResult = DialogResult.OK;
        this.btClose.FlatStyle = FlatStyle.System;
        this.btClose.Location = new System.Drawing.Point(400, 320);
        this.btClose.Name = "btClose";
        this.btClose.Size = new System.Drawing.Size(70, 25);
        this.btClose.TabIndex = 0;
        // 
        // contentControl
        // 
        this.contentControl.Location = new System.Drawing.Point(0, 0);
        this.contentControl.Name = "contentControl";
        this.contentControl.Size = new System.Drawing.Size(480, 320);
        this.contentControl.TabIndex = 1;
        this.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
        this.AcceptButton = this.btClose;
        this.CancelButton = this.btClose;
        this.ClientSize = new System.Drawing.Size(480, 355);
        this.ControlBox = false;
        this.Controls.AddRange(new Control[] {this.contentControl, this.btClose});
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ErrorReportContentsForm";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Load += new System.EventHandler(this.ErrorReport_Load);
        this.ResumeLayout(false);
    }

    private void InitializeResources()
    {
        btClose.Text = Devart.SytaTor.ErrorReportRes.ReportContentsForm_btCloseText;
        this.Text = Devart.SytaTor.ErrorReportRes.ReportContentsForm_Text;
    }

    private void ErrorReport_Load(object sender, EventArgs e)
    {
        this.ActiveControl = this.btClose;
    }
}
