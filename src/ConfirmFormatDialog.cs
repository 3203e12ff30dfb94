/*
 * A Yes/No confirmation form: the caller shows it, then reads the returned DialogResult and the
 * two checkbox properties.
 */
using System.Windows.Forms;
using Devart.SytaTor;

internal class ConfirmFormatDialog : Form {
    public ConfirmFormatDialog() {
        InitializeComponent();
        // This must run after InitializeComponent, because it sets Text on controls created there
        // and those fields are null before that.
        ApplyText();
    }

    public bool IsKeepOpenChecked {
        get { return chkKeepOpen.Checked; }
    }

    /// <summary>
    /// This returns true unless the user unchecks the box, since chkShowMessage starts checked.
    /// </summary>
    public bool IsShowMessageChecked {
        get { return chkShowMessage.Checked; }
    }

    /// <summary>
    /// Each button's DialogResult closes the form with Yes or No when it is shown modally, so no
    /// click handlers are needed.
    /// </summary>
    void InitializeComponent() {
        this.lbText1 = new System.Windows.Forms.Label();
        this.lbText2 = new System.Windows.Forms.Label();
        this.chkKeepOpen = new System.Windows.Forms.CheckBox();
        this.lbText3 = new System.Windows.Forms.Label();
        this.btnNo = new System.Windows.Forms.Button();
        this.btnYes = new System.Windows.Forms.Button();
        this.chkShowMessage = new System.Windows.Forms.CheckBox();
        this.lbSeparator = new Devart.SytaTor.LineControl();
        this.SuspendLayout();
        // 
        // lbText1
        // 
        this.lbText1.Location = new System.Drawing.Point(49, 12);
        this.lbText1.Name = "lbText1";
        this.lbText1.Size = new System.Drawing.Size(340, 53);
        this.lbText1.TabIndex = 0;
        // 
        // lbText2
        // 
        this.lbText2.AutoSize = true;
        this.lbText2.Location = new System.Drawing.Point(49, 62);
        this.lbText2.Name = "lbText2";
        this.lbText2.Size = new System.Drawing.Size(215, 13);
        this.lbText2.TabIndex = 1;
        // 
        // chkKeepOpen
        // 
        this.chkKeepOpen.AutoSize = true;
        this.chkKeepOpen.FlatStyle = FlatStyle.System;
        this.chkKeepOpen.Location = new System.Drawing.Point(52, 87);
        this.chkKeepOpen.Name = "chkKeepOpen";
        this.chkKeepOpen.Size = new System.Drawing.Size(254, 17);
        this.chkKeepOpen.TabIndex = 2;
        this.chkKeepOpen.UseVisualStyleBackColor = true;
        // 
        // lbText3
        // 
        this.lbText3.AutoSize = true;
        this.lbText3.Location = new System.Drawing.Point(49, 116);
        this.lbText3.Name = "lbText3";
        this.lbText3.Size = new System.Drawing.Size(186, 13);
        this.lbText3.TabIndex = 3;
        // 
        // btnNo
        // 
        this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
        this.btnNo.Location = new System.Drawing.Point(205, 150);
        this.btnNo.Name = "btnNo";
        this.btnNo.Size = new System.Drawing.Size(75, 23);
        this.btnNo.TabIndex = 4;
        this.btnNo.UseVisualStyleBackColor = true;
        // 
        // btnYes
        // 
        this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
        this.btnYes.Location = new System.Drawing.Point(124, 150);
        this.btnYes.Name = "btnYes";
        this.btnYes.Size = new System.Drawing.Size(75, 23);
        this.btnYes.TabIndex = 5;
        this.btnYes.UseVisualStyleBackColor = true;
        // 
        // chkShowMessage
        // 
        this.chkShowMessage.AutoSize = true;
        this.chkShowMessage.Checked = true;
        this.chkShowMessage.CheckState = System.Windows.Forms.CheckState.Checked;
        this.chkShowMessage.Location = new System.Drawing.Point(12, 179);
        this.chkShowMessage.Name = "chkShowMessage";
        this.chkShowMessage.Size = new System.Drawing.Size(151, 17);
        this.chkShowMessage.TabIndex = 6;
        this.chkShowMessage.UseVisualStyleBackColor = true;
        // 
        // lbSeparator
        // 
        this.lbSeparator.Location = new System.Drawing.Point(12, 141);
        this.lbSeparator.Name = "lbSeparator";
        this.lbSeparator.Size = new System.Drawing.Size(380, 2);
        // 
        // FormatterAlertWindow
        // 
        this.ClientSize = new System.Drawing.Size(403, 205);
        this.Controls.Add(this.lbSeparator);
        this.Controls.Add(this.chkShowMessage);
        this.Controls.Add(this.btnYes);
        this.Controls.Add(this.btnNo);
        this.Controls.Add(this.lbText3);
        this.Controls.Add(this.chkKeepOpen);
        this.Controls.Add(this.lbText2);
        this.Controls.Add(this.lbText1);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "FormatterAlertWindow";
        this.TopMost = true;
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    void ApplyText() {
        this.lbText1.Text = WizardsRes.FormatterAlertWindow_lbText1Text;
        this.lbText2.Text = WizardsRes.FormatterAlertWindow_lbText2Text;
        this.chkKeepOpen.Text = WizardsRes.FormatterAlertWindow_chkKeepOpenText;
        this.lbText3.Text = WizardsRes.FormatterAlertWindow_lbText3Text;
        this.btnNo.Text = WizardsRes.FormatterAlertWindow_btnNoText;
        this.btnYes.Text = WizardsRes.FormatterAlertWindow_btnYesText;
        this.chkShowMessage.Text = WizardsRes.FormatterAlertWindow_chkShowMessageText;
        this.Text = WizardsRes.FormatterAlertWindow_Text;
    }
    #region Fields

    System.Windows.Forms.Label lbText1;
    System.Windows.Forms.Label lbText2;
    System.Windows.Forms.CheckBox chkKeepOpen;
    System.Windows.Forms.Label lbText3;
    System.Windows.Forms.Button btnNo;
    System.Windows.Forms.Button btnYes;
    System.Windows.Forms.CheckBox chkShowMessage;
    LineControl lbSeparator;
    #endregion
}
