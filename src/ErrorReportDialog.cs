/*
 * Shows a topmost prompt after an error and reports the user's choices back to the caller. The
 * constructor builds the layout, then loads resource texts, then fills the texts that depend on
 * the error's name, product name and fatality. The dialog ends with DialogResult.Yes from Send, No
 * from Don't send, or Cancel from Escape. After that the caller reads the two check boxes through
 * IsRestartChecked and IsAdditionChecked. The link opens the report contents form passed in,
 * modally over this dialog.
 */
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class ErrorReportDialog : SizeableDialog
{
	private const int RussianLanguageId = 1049;

	private ErrorReportContentsForm contentsForm;

	private Button btDontSend;

	private Button btSend;

	private Label lbHeader;

	private Label lbTell;

	private Label lbImprove;

	private PictureBox pctLogo;

	private CheckBox chkRestart;

	private Label lbLostInfo;

	private LinkLabel lbSeeReport;

	private Label lbTopPart;

	private LineControl lbTopPan;

	private CheckBox chkAddition;

	private Container components;

	public bool IsRestartChecked()
	{
		return chkRestart.Checked;
	}

	public bool IsAdditionChecked()
	{
		return chkAddition.Checked;
	}

	/// <summary>
	/// fatal picks the header and the text under it; name fills the header, the improve text and
	/// the window caption, and productName fills the restart check box text.
	/// </summary>
	public ErrorReportDialog(string productName, string name, ErrorReportContentsForm reportFrm, bool fatal, bool restart, Image ico)
	{
		InitializeComponent();
		// This has to run before the link is added below, because the link's range is computed
		// from lbSeeReport.Text, which is set here.
		InitializeResources();
		lbHeader.Font = WinUtils.FontTahomaBold;
		lbTell.Font = WinUtils.FontTahomaBold;
		contentsForm = reportFrm;
		if (fatal)
		{
			lbHeader.Text = string.Format(StringsRes.ErrorReportForm_FatalErrorHeader, name);
			lbLostInfo.Text = StringsRes.ErrorReportForm_Apologize;
		}
		else
		{
			lbHeader.Text = string.Format(StringsRes.ErrorReportForm_ErrorHeader, name);
			lbLostInfo.Text = StringsRes.ErrorReportForm_RestartWarning;
		}
		chkRestart.Text = string.Format(StringsRes.ErrorReportForm_Restart, productName);
		chkRestart.Checked = restart;
		lbImprove.Text = string.Format(StringsRes.ErrorReportForm_Improve, name);
		// The link covers the report text from a fixed character to its end. For example, a
		// 60-character text gives the link a start of 45 and a length of 15, or a start of 47 and
		// a length of 13 when the language is RussianLanguageId.
		if ((int)ServiceManager.Shell.ProductInfo.Language == RussianLanguageId)
		{
			lbSeeReport.Links.Add(47, lbSeeReport.Text.Length - 47);
		}
		else
		{
			lbSeeReport.Links.Add(45, lbSeeReport.Text.Length - 45);
		}
		this.Text = name;
		pctLogo.Image = ico;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Escape closes the modal dialog with Cancel, because there is no close box and no
	/// CancelButton.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (keyData == Keys.Escape)
		{
			base.DialogResult = DialogResult.Cancel;
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	/// <summary>
	/// AcceptButton is btDontSend, so Enter means not sending.
	/// </summary>
	private void InitializeComponent()
	{
		pctLogo = new PictureBox();
		btSend = new Button();
		btDontSend = new Button();
		lbHeader = new Label();
		lbLostInfo = new Label();
		chkRestart = new CheckBox();
		lbTell = new Label();
		lbImprove = new Label();
		lbSeeReport = new LinkLabel();
		lbTopPart = new Label();
		lbTopPan = new LineControl();
		chkAddition = new CheckBox();
		SuspendLayout();
		pctLogo.BackColor = SystemColors.Window;
		pctLogo.Location = new Point(352, 8);
		pctLogo.Name = "pctLogo";
		pctLogo.Size = new Size(48, 48);
		pctLogo.SizeMode = PictureBoxSizeMode.CenterImage;
		pctLogo.TabIndex = 0;
		pctLogo.TabStop = false;
		btSend.DialogResult = DialogResult.Yes;
		btSend.FlatStyle = FlatStyle.System;
		btSend.Location = new Point(160, 240);
		btSend.Name = "btSend";
		btSend.Size = new Size(115, 25);
		btSend.TabIndex = 3;
		btDontSend.DialogResult = DialogResult.No;
		btDontSend.FlatStyle = FlatStyle.System;
		btDontSend.Location = new Point(285, 240);
		btDontSend.Name = "btDontSend";
		btDontSend.Size = new Size(115, 25);
		btDontSend.TabIndex = 4;
		lbHeader.BackColor = SystemColors.Window;
		lbHeader.FlatStyle = FlatStyle.System;
		lbHeader.Location = new Point(15, 8);
		lbHeader.Name = "lbHeader";
		lbHeader.Size = new Size(313, 48);
		lbHeader.TabIndex = 4;
		lbHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		lbLostInfo.FlatStyle = FlatStyle.System;
		lbLostInfo.Location = new Point(22, 72);
		lbLostInfo.Name = "lbLostInfo";
		lbLostInfo.Size = new Size(378, 30);
		lbLostInfo.TabIndex = 5;
		chkRestart.FlatStyle = FlatStyle.System;
		chkRestart.Location = new Point(22, 107);
		chkRestart.Name = "chkRestart";
		chkRestart.Size = new Size(266, 23);
		chkRestart.TabIndex = 0;
		lbTell.AutoSize = true;
		lbTell.FlatStyle = FlatStyle.System;
		lbTell.Location = new Point(22, 135);
		lbTell.Name = "lbTell";
		lbTell.Size = new Size(270, 22);
		lbTell.TabIndex = 7;
		lbImprove.FlatStyle = FlatStyle.System;
		lbImprove.Location = new Point(22, 152);
		lbImprove.Name = "lbImprove";
		lbImprove.Size = new Size(362, 26);
		lbImprove.TabIndex = 8;
		lbSeeReport.AutoSize = true;
		lbSeeReport.FlatStyle = FlatStyle.System;
		lbSeeReport.Location = new Point(22, 216);
		lbSeeReport.Name = "lbSeeReport";
		lbSeeReport.Size = new Size(276, 14);
		lbSeeReport.TabIndex = 2;
		lbSeeReport.TabStop = true;
		lbSeeReport.LinkClicked += new LinkLabelLinkClickedEventHandler(lbSeeReport_LinkClicked);
		lbTopPart.BackColor = SystemColors.Window;
		lbTopPart.FlatStyle = FlatStyle.System;
		lbTopPart.Name = "lbTopPart";
		lbTopPart.Size = new Size(416, 60);
		lbTopPart.TabIndex = 11;
		lbTopPan.BackColor = SystemColors.Window;
		lbTopPan.Location = new Point(0, 60);
		lbTopPan.Name = "lbTopPan";
		lbTopPan.Size = new Size(416, 2);
		chkAddition.Checked = true;
		chkAddition.CheckState = CheckState.Checked;
		chkAddition.FlatStyle = FlatStyle.System;
		chkAddition.Location = new Point(22, 184);
		chkAddition.Name = "chkAddition";
		chkAddition.Size = new Size(266, 23);
		chkAddition.TabIndex = 1;
		base.AcceptButton = btDontSend;
		base.ClientSize = new Size(410, 271);
		base.ControlBox = false;
		base.Controls.AddRange(new Control[12]
		{
			chkAddition,
			lbTopPan,
			lbSeeReport,
			lbImprove,
			lbTell,
			chkRestart,
			lbLostInfo,
			lbHeader,
			btDontSend,
			btSend,
			pctLogo,
			lbTopPart
		});
		base.FormBorderStyle = FormBorderStyle.FixedSingle;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.TopMost = true;
		this.Name = "ErrorReportForm";
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterScreen;
		base.Closing += new CancelEventHandler(ErrorReportForm_Closing);
		base.Load += new EventHandler(ErrorReportForm_Load);
		ResumeLayout(false);
	}

	private void InitializeResources()
	{
		btSend.Text = ErrorReportRes.ErrorReportForm_btSendText;
		btDontSend.Text = ErrorReportRes.ErrorReportForm_btDontSendText;
		lbTell.Text = ErrorReportRes.ErrorReportForm_lbTellText;
		lbSeeReport.Text = ErrorReportRes.ErrorReportForm_lbSeeReportText;
		chkAddition.Text = ErrorReportRes.ErrorReportForm_chkAdditionText;
	}

	private void ErrorReportForm_Load(object sender, EventArgs e)
	{
		// Focus starts on the restart check box rather than on a button.
		base.ActiveControl = chkRestart;
	}

	private void ErrorReportForm_Closing(object sender, CancelEventArgs e)
	{
		contentsForm = null;
	}

	private void lbSeeReport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		contentsForm.ShowDialog(this);
	}
}
