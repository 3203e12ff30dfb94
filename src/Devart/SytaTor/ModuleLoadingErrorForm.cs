/*
 * Shows a dialog reporting that a module failed to load, with a details section that can be shown
 * or hidden and a button to send an error report. The constructor builds the details control from
 * an UnexpectedError before the layout is made, then sizes the form and records two heights. It
 * then chooses the buttons: Yes and No when the shell's IDE type is STUDIO, and a single OK
 * otherwise. Toggling details switches between the two stored heights and shows or hides the
 * details, the send button and the checkbox together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using JallaRel.Common;

using Devart.SytaTor.Common;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor
{
	/// <summary>
    /// Loader module error report dialog
	/// </summary>
	public class ModuleLoadingErrorForm : SizeableDialog
	{
        private TextLabel lbMessage;
        private Button btSend;

        private System.ComponentModel.Container components = null;
        private Button btNo;
        private Control errorInfoControl;
        private Button btYes;
        private Button btOK;
        /// <summary>
        /// Set in the constructor to errorInfoControl.Top and used by HideErrorInfo; ScaleControl
        /// rescales it together with collapsedHeight.
        /// </summary>
        private int expandedHeight;
        private int collapsedHeight;
        private CheckBox chkAddition;
        private LinkLabel lbDetails;
        /// <summary>
        /// Created first in the constructor; it provides errorInfoControl and later sends the
        /// report.
        /// </summary>
        private UnexpectedError unexpectedError = null;

		/// <summary>
		/// Creates an instance of the ModuleLoadingErrorForm class
		/// </summary>
        /// <param name="moduleId">Attached SytaTor module ID</param>
        /// <param name="ex">Exception occurred on module loading</param>
        public ModuleLoadingErrorForm(Guid moduleId, Exception ex)
		{
            // Must run before InitializeComponent, which places btSend and chkAddition below
            // errorInfoControl.Bottom and adds it to Controls.
            unexpectedError = new UnexpectedError(ex, this, false, false, true);
            errorInfoControl = unexpectedError.CreateErrorContentControl();

            InitializeComponent();

            InitializeLocalization();

            SuspendLayout();

            // Sizes the form to the full layout first, so the heights stored below are measured
            // from it.
            ClientSize = new Size(600, btSend.Bottom + 8);
            // Keeps equal side margins; with Left at 8 the width becomes 600 - 16 = 584.
            errorInfoControl.Size = new Size(ClientSize.Width - errorInfoControl.Left * 2, errorInfoControl.Height);

            ResumeLayout(false);

			Text = Application.SafeTopLevelCaptionFormat;

		    IModuleInfo moduleInfo = ServiceManager.Modules.GetModuleInfo(moduleId);
		    // An ID with no module info shows as "Unknown", while a module that exists but has a
		    // null name shows as an empty string.
		    string moduleName = (moduleInfo == null) ? "Unknown" : moduleInfo.Name;
            if (moduleName == null)
                moduleName = string.Empty;

            string recoveryInfo = string.Empty;
            
            // This is exact, case-sensitive string equality, so any other spelling takes the
            // OK-only branch.
            if (ServiceManager.Shell.IdeType == "STUDIO")
            {
                btOK.Visible = false;

                recoveryInfo = SR.ModuleDisableQuestion + Environment.NewLine
                    + Environment.NewLine + SR.ModuleResetNote;

                AcceptButton = btYes;
                CancelButton = btNo;
            }
            else
            {
                btYes.Visible = false;
                btNo.Visible = false;

                // btOK returns DialogResult.No, so both Enter and Escape close the dialog with No.
                AcceptButton = btOK;
                CancelButton = btOK;
            }

            // The names are reversed relative to their values: collapsedHeight holds the full
            // height with details, and expandedHeight cuts the form off at the top of
            // errorInfoControl. Both must be read after ClientSize is set above.
            collapsedHeight = ClientSize.Height;
            expandedHeight = errorInfoControl.Top;
            // The form opens with details hidden, at the shorter height.
            HideErrorInfo();

            string package = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            // Outside STUDIO, recoveryInfo is empty and adds nothing. Inside it, the executable
            // name fills {0} of the recovery text. "B" formats the ID in braces.
            lbMessage.Text = String.Format(SR.ModuleLoadFailed, moduleName, moduleId.ToString("B")) + String.Format(recoveryInfo, package);
		}

		/// <summary>
        /// Clears all resources used by a Form
		/// </summary>
		/// <param name="disposing">Clears managed and unmanaged resources</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Beeps only after the base load has run.
            UnsafeNativeMethods.MessageBeep(48);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Keeps the stored heights in step with DPI scaling, so toggling details matches the
            // scaled controls.
            collapsedHeight = (int) Math.Round(collapsedHeight * factor.Height);
            expandedHeight = (int) Math.Round(expandedHeight * factor.Height);

            base.ScaleControl(factor, specified);
        }
	    
        /// <summary>
        /// btOK sits on the same row as Yes and No at y=82; with x=262 and width 76 its centre is
        /// 300, half of the 600-wide client area.
        /// </summary>
        private void InitializeComponent()
        {
            lbMessage = new TextLabel();
            btNo = new Button();
            btYes = new Button();
            btOK = new Button();
            btSend = new Button();
            chkAddition = new CheckBox();
            lbDetails = new LinkLabel();
            SuspendLayout();
            // 
            // lbMessage
            // 
            lbMessage.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left) 
                | AnchorStyles.Right));
            lbMessage.Location = new Point(16, 8);
            lbMessage.Name = "lbMessage";
            lbMessage.Size = new Size(568, 70);
            lbMessage.TabIndex = 0;
            lbMessage.TabStop = false;
            lbMessage.ReadOnly = true;
            lbMessage.BorderStyle = BorderStyle.None;
            lbMessage.Multiline = true;
            lbMessage.ScrollBars = System.Windows.Forms.ScrollBars.None;
            lbMessage.WordWrap = true;
            lbMessage.BackColor = SystemColors.Control;
            lbMessage.Visible = true;
            // 
            // errorInfoControl
            // 
            errorInfoControl.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left) 
                | AnchorStyles.Right));
            errorInfoControl.Location = new Point(8, 116);
            errorInfoControl.Name = "errorInfoControl";
            errorInfoControl.TabIndex = 5;
            errorInfoControl.TabStop = true;
            // 
            // btNo
            // 
            btNo.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            btNo.DialogResult = DialogResult.No;
            btNo.Location = new Point(305, 82);
            btNo.Name = "btNo";
            btNo.Size = new Size(76, 24);
            btNo.TabIndex = 1;
            btNo.TabStop = true;
            btNo.Text = GlossaryRes.NoButton;
            // 
            // btYes
            // 
            btYes.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            btYes.DialogResult = DialogResult.Yes;
            btYes.Location = new Point(209, 82);
            btYes.Name = "btYes";
            btYes.Size = new Size(76, 24);
            btYes.TabIndex = 2;
            btYes.TabStop = true;
            btYes.Text = GlossaryRes.YesButton;
            // 
            // btOK
            // 
            btOK.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left) 
                | AnchorStyles.Right));
            btOK.DialogResult = DialogResult.No;
            btOK.Location = new Point(262, 82);
            btOK.Name = "btOK";
            btOK.Size = new Size(76, 24);
            btOK.TabIndex = 3;
            btOK.TabStop = true;
            btOK.Text = GlossaryRes.OkButton;
            // 
            // lbDetails
            // 
            lbDetails.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            lbDetails.AutoSize = true;
            lbDetails.LinkColor = Color.Blue;
            lbDetails.Location = new Point(510, 90);
            lbDetails.Name = "lbDetails";
            lbDetails.Size = new Size(70, 16);
            lbDetails.TabIndex = 4;
            lbDetails.TabStop = true;
            lbDetails.TextAlign = ContentAlignment.TopCenter;
            lbDetails.Visible = true;
            lbDetails.VisitedLinkColor = Color.Blue;
            lbDetails.LinkClicked += OnLinkDetailsClicked;
            // 
            // btSend
            // 
            btSend.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            btSend.Click += OnSendErrorButtonClick;
            btSend.Location = new Point(470, errorInfoControl.Bottom + 8);
            btSend.Name = "btSend";
            btSend.Size = new Size(112, 24);
            btSend.TabIndex = 7;
            btSend.TabStop = true;
            // 
            // chkAddition
            // 
            chkAddition.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            chkAddition.Checked = true;
            chkAddition.CheckState = CheckState.Checked;
            chkAddition.Location = new Point(16, errorInfoControl.Bottom + 8);
            chkAddition.Name = "chkAddition";
            chkAddition.Size = new Size(224, 24);
            chkAddition.TabIndex = 6;
            chkAddition.TabStop = true;
            chkAddition.Visible = true;
            // 
            // ModuleLoadingErrorForm
            // 
            ControlBox = false;
            Controls.AddRange(new Control[] {lbMessage, btNo, btYes, btOK, btSend, chkAddition, lbDetails,
                                             errorInfoControl});
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ModuleLoadingErrorForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
	    
        /// <summary>
        /// Runs after InitializeComponent because btSend and chkAddition must already exist.
        /// </summary>
        private void InitializeLocalization()
        {
            btSend.Text = ServicesRes.ModuleLoadingErrorForm_btSendText;
            chkAddition.Text = ServicesRes.ModuleLoadingErrorForm_chkAdditionText;
        }
	    
        private void ShowErrorInfo()
        {
            errorInfoControl.Visible = true;
            btSend.Visible = true;
            chkAddition.Visible = true;

            // Grows the form back to the full height that was measured when everything was laid
            // out.
            ClientSize = new Size(ClientSize.Width, collapsedHeight);

            lbDetails.Text = SR.HideDetails;
        }

        private void HideErrorInfo()
        {
            // Cuts the form off at the top of errorInfoControl, so the link and buttons above it
            // stay visible.
            ClientSize = new Size(ClientSize.Width, expandedHeight);

            errorInfoControl.Visible = false;
            btSend.Visible = false;
            chkAddition.Visible = false;

            lbDetails.Text = SR.ShowDetails;
        }

        private void OnLinkDetailsClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // errorInfoControl.Visible is the only state the toggle uses, so ShowErrorInfo and
            // HideErrorInfo must keep it in step with the height and link text.
            if (errorInfoControl.Visible)
            {
                HideErrorInfo();
            }
            else
            { 
                ShowErrorInfo();
            }
        }

        private void OnSendErrorButtonClick(object sender, EventArgs e)
        {
            // btSend has no DialogResult, so sending leaves the dialog open.
            unexpectedError.SpecifyAdditionalInfo = chkAddition.Checked;
            // The checkbox is read on every click, so a user can change it between repeated sends.
            unexpectedError.SendErrorReport();
        }
    }
}
