using Devart.SytaTor;

sealed partial class DocumentEditorForm {

    private void InitializeComponent() {
        this.resetButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.okButton = new System.Windows.Forms.Button();
        this.helpButton = new System.Windows.Forms.Button();
        this.bottomLine = new LineControl();
        this.SuspendLayout();

        this.bottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.bottomLine.Location = new System.Drawing.Point(0, 433);
        this.bottomLine.Name = "bottomLine";
        this.bottomLine.Size = new System.Drawing.Size(600, 2);
        this.bottomLine.TabIndex = 100;
        // 
        // btReset
        // 
        this.resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Left)));
        this.resetButton.Enabled = false;
        this.resetButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.resetButton.Location = new System.Drawing.Point(10, 445);
        this.resetButton.Name = "btReset";
        this.resetButton.Size = new System.Drawing.Size(75, 25);
        this.resetButton.TabIndex = 101;

        this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
        // 
        // btOK
        // 
        this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.okButton.Location = new System.Drawing.Point(355, 445);
        this.okButton.Name = "btOK";
        this.okButton.Size = new System.Drawing.Size(75, 25);
        this.okButton.TabIndex = 102;
        // 
        // btCancel
        // 
        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.cancelButton.Location = new System.Drawing.Point(435, 445);
        this.cancelButton.Name = "btCancel";
        this.cancelButton.Size = new System.Drawing.Size(75, 25);
        this.cancelButton.TabIndex = 103;
        // 
        // btHelp
        // 
        this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.helpButton.Location = new System.Drawing.Point(515, 445);
        this.helpButton.Name = "btHelp";
        this.helpButton.Size = new System.Drawing.Size(75, 25);
        this.helpButton.TabIndex = 104;

        this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
        // 
        // DocumentEditorForm
        // 
        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(600, 480);
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.resetButton,
                    this.okButton,
                    this.cancelButton,
                    this.helpButton,
                    this.bottomLine});
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(320, 200);
        this.Name = "DocumentEditorForm";
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.ResumeLayout(false);
    }
    private System.Windows.Forms.Button resetButton;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button helpButton;
    private DocumentPanel documentPanel;
    private Devart.SytaTor.LineControl bottomLine;

}
