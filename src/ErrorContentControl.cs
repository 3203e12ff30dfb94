/*
 * A read-only panel that shows the report text in a large scrolling box and a file path in a
 * smaller box below it. Label texts come from resources, and Ctrl+A selects all text in either
 * box.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.Controls;
using System.ComponentModel;

class ErrorContentControl : ScalableControl
{
    Label lReportInfo;
    Label lReportFile;
    TextBox edReportText;
    TextBox edIncludeFiles;

    public ErrorContentControl()
    {
        InitializeComponent();
        InitializeResources();
    }

    /// <summary>
    /// The second argument goes into the lower box; UnexpectedError passes the report file's full
    /// path there.
    /// </summary>
    public void SetReportText(string content, string caption)
    {
        edReportText.Text = content;
        edIncludeFiles.Text = caption;
    }

    private void InitializeComponent()
    {
        this.lReportInfo = new Label();
        this.lReportFile = new Label();
        this.edReportText = new TextBox();
        this.edIncludeFiles = new TextBox();

        this.SuspendLayout();
        // 
        // lReportInfo
        // 
        this.lReportInfo.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.lReportInfo.FlatStyle = FlatStyle.System;
        this.lReportInfo.Location = new System.Drawing.Point(10, 8);
        this.lReportInfo.Name = "lReportInfo";
        this.lReportInfo.Size = new System.Drawing.Size(395, 15);
        this.lReportInfo.TabIndex = 1;
        // 
        // lReportFile
        // 
        this.lReportFile.FlatStyle = FlatStyle.System;
        this.lReportFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.lReportFile.Location = new System.Drawing.Point(10, 232);
        this.lReportFile.Name = "lFileReport";
        this.lReportFile.Size = new System.Drawing.Size(464, 16);
        this.lReportFile.TabIndex = 3;
        // 
        // edReportText
        // 
        this.edReportText.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
        this.edReportText.Location = new System.Drawing.Point(8, 24);
        this.edReportText.Multiline = true;
        this.edReportText.Name = "edReportText";
        this.edReportText.ReadOnly = true;
        this.edReportText.ScrollBars = ScrollBars.Both;
        this.edReportText.Size = new System.Drawing.Size(464, 200);
        this.edReportText.TabIndex = 1;
        this.edReportText.Text = "";
        this.edReportText.WordWrap = false;
        this.edReportText.KeyDown += new KeyEventHandler(this.SelectAll_KeyDown);
        // 
        // edIncludeFiles
        // 
        this.edIncludeFiles.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        this.edIncludeFiles.Location = new System.Drawing.Point(8, 248);
        this.edIncludeFiles.Multiline = true;
        this.edIncludeFiles.Name = "edIncludeFiles";
        this.edIncludeFiles.ReadOnly = true;
        this.edIncludeFiles.ScrollBars = ScrollBars.Vertical;
        this.edIncludeFiles.Size = new System.Drawing.Size(464, 64);
        this.edIncludeFiles.TabIndex = 2;
        this.edIncludeFiles.Text = "";
        this.edIncludeFiles.KeyDown += new KeyEventHandler(this.SelectAll_KeyDown);
        // 
        // ErrorContentControl
        // 
        this.ClientSize = new System.Drawing.Size(480, 320);
        this.Controls.AddRange(new Control[] {
                                               this.edIncludeFiles,
                                               this.edReportText,
                                               this.lReportFile,
                                               this.lReportInfo});
        this.Name = "ErrorContentControl";
        this.ResumeLayout(false);
    }

    private void InitializeResources()
    {
        lReportInfo.Text = Devart.SytaTor.ErrorReportRes.ReportContentsForm_lReportInfoText;
        lReportFile.Text = Devart.SytaTor.ErrorReportRes.ReportContentsForm_lFileReportText;
    }

    private void SelectAll_KeyDown(Object sender, KeyEventArgs e)
    {
        if((e.KeyCode == Keys.A) && e.Control)
			((TextBox)sender).SelectAll();
    }
}
