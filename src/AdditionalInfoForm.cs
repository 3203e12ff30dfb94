/*
 * Collects free-text reproduction steps and user comments in a resizable dialog, then returns each
 * with line breaks normalized to the platform new line. Controls are created in code; their
 * captions come from resource strings afterwards.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using System.ComponentModel;

/// <summary>
/// Asks the user for reproduction steps and comments; OK returns DialogResult.Yes, which the caller
/// checks for.
/// </summary>
class AdditionalInfoForm : SizeableDialog
{
    /// <summary>
    /// Lone "\n" characters are replaced with the platform new line; "\r\n" line breaks are
    /// likewise turned into the platform new line.
    /// </summary>
    public string GetSteps() { return stepsText.Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine); }
    /// <summary>
    /// Collapsing "\r\n" to "\n" first keeps it from turning into "\r" plus a new line; "a\r\nb"
    /// becomes "a\nb", then "a", NewLine, "b".
    /// </summary>
    public string GetComments() { return commentsText.Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine); }

    Label lbSteps;
    Label lbComments;
    Button btOk;
    Button btCancel;
    TextBox stepsText;
    TextBox commentsText;
    Container components = null;

    public AdditionalInfoForm()
    {
        InitializeComponent();
        // Must run after InitializeComponent, because it sets text on the controls that
        // InitializeComponent creates.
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
        this.SuspendLayout();
        // 
        // lbSteps
        // 
        this.lbSteps = new Label();
        this.lbSteps.Location = new System.Drawing.Point(8,9);
        this.lbSteps.Name = "lbSteps";
        this.lbSteps.Size = new System.Drawing.Size(380,16);
        this.lbSteps.TabIndex = 5;
        this.lbSteps.FlatStyle = FlatStyle.System;
        // 
        // lbComments
        // 
        this.lbComments = new Label();
        this.lbComments.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.lbComments.Location = new System.Drawing.Point(8,176);
        this.lbComments.Name = "lbComments";
        this.lbComments.Size = new System.Drawing.Size(380,16);
        this.lbComments.TabIndex = 7;
        this.lbComments.FlatStyle = FlatStyle.System;
        // 
        // btOk
        // 
        this.btOk = new Button();
        this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btOk.DialogResult = DialogResult.Yes;
        this.btOk.Location = new System.Drawing.Point(176,358);
        this.btOk.Name = "btOk";
        this.btOk.Size = new System.Drawing.Size(80,25);
        this.btOk.TabIndex = 3;
        this.btOk.FlatStyle = FlatStyle.System;
        // 
        // btCancel
        // 
        this.btCancel = new Button();
        this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btCancel.DialogResult = DialogResult.Cancel;
        this.btCancel.Location = new System.Drawing.Point(264,358);
        this.btCancel.Name = "btCancel";
        this.btCancel.Size = new System.Drawing.Size(80,25);
        this.btCancel.TabIndex = 4;
        this.btCancel.FlatStyle = FlatStyle.System;
        // 
        // stepsText
        // 
        this.stepsText = new TextBox();
        this.stepsText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.stepsText.Location = new System.Drawing.Point(8,25);
        this.stepsText.Multiline = true;
        this.stepsText.Name = "edSteps";
        this.stepsText.ScrollBars = ScrollBars.Vertical;
        this.stepsText.Size = new System.Drawing.Size(336,144);
        this.stepsText.TabIndex = 1;
        this.stepsText.Text = "";
        // 
        // commentsText
        // 
        this.commentsText = new TextBox();
        this.commentsText.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.commentsText.Location = new System.Drawing.Point(8,192);
        this.commentsText.Multiline = true;
        this.commentsText.Name = "edComments";
        this.commentsText.ScrollBars = ScrollBars.Vertical;
        this.commentsText.Size = new System.Drawing.Size(336,152);
        this.commentsText.TabIndex = 2;
        this.commentsText.Text = "";
        this.CancelButton = this.btCancel;
        this.ClientSize = new System.Drawing.Size(352,389);
        this.Controls.AddRange(new Control[] {
			this.commentsText,
            this.stepsText,
			this.lbComments,
            this.lbSteps,
			this.btCancel,
            this.btOk});
        this.MinimumSize = new System.Drawing.Size(360,416);
        this.Name = "AdditionalInfoForm";
        this.ResumeLayout(false);
    }
    private void InitializeResources()
    {
        lbSteps.Text = Devart.SytaTor.ErrorReportRes.AdditionalInfo_lbStepsText;
        lbComments.Text = Devart.SytaTor.ErrorReportRes.AdditionalInfo_lbCommentsText;
        btOk.Text = Devart.SytaTor.ErrorReportRes.AdditionalInfo_btOkText;
        btCancel.Text = Devart.SytaTor.ErrorReportRes.AdditionalInfo_btCancelText;
        this.Text = Devart.SytaTor.ErrorReportRes.AdditionalInfo_Text;
    }
}
