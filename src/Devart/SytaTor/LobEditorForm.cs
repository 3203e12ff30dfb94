/*
 * Modal dialog that edits one LOB value through an embedded LobViewControl placed above the OK,
 * Cancel and Help buttons. ShowLob loads the data into the control and shows the dialog. Closing
 * with OK applies the control's changes to the data before the base dialog saves the layout.
 * Registry layout saving and bar manager hand-over come from the settings in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
    /// <summary>
    /// Describes the LOB editor form
    /// </summary>
    public class LobEditorForm : Controls.SizeableDialog
    {
        private Button btAccept;
        private Button btCancel;
        private Button btHelp;

        private LobViewControl lobViewControl;
        /// <summary>
        /// Makes UpdateFocus run on the first activation only.
        /// </summary>
        private bool focus = true;

        public LobEditorForm()
        {
			// Must be set before the handle is created, where the bar manager is taken over.
			useBarManager = true;
            InitializeComponent();
            InitializeMessages();
            this.Font = WinUtils.FontTahoma;
            // Runs after InitializeComponent because the control's height comes from the OK
            // button's top, 398 - 10 = 388.
            InitializeLobControl();
			HelpKeyword = CommonHelpKeywords.LobViewForm;
			// Setting a layout other than None also turns on registry saving.
			LayoutInfo = LayoutInfo.DrawBorders | LayoutInfo.SizeGrip;
        }

		public DialogResult ShowLob(ILobData data)
        {
            try
            {
				lobViewControl.BeginEdit(data);
				lobViewControl.Select();
                return ShowDialog();
            }
            catch
            {
                // Any failure while loading or showing is reported as Cancel, so the caller leaves
                // its value alone.
                return DialogResult.Cancel;
            }
        }

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (focus)
			{
				lobViewControl.UpdateFocus();
				focus = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				lobViewControl.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnClosed(EventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				lobViewControl.ApplyChanges();

			base.OnClosed(e);
		}

		private void InitializeComponent()
		{
			this.btAccept = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btAccept
			// 
			this.btAccept.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
						| System.Windows.Forms.AnchorStyles.Right);
			this.btAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btAccept.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAccept.Location = new System.Drawing.Point(327, 398);
			this.btAccept.Name = "btAccept";
			this.btAccept.Size = new System.Drawing.Size(88, 25);
			this.btAccept.TabIndex = 0;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
						| System.Windows.Forms.AnchorStyles.Right);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(423, 398);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(88, 25);
			this.btCancel.TabIndex = 1;
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)
						| System.Windows.Forms.AnchorStyles.Right);
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(519, 398);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(88, 25);
			this.btHelp.TabIndex = 2;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// LobEditorForm
			// 
			this.AcceptButton = this.btAccept;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(616, 432);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.btAccept,
						this.btCancel,
						this.btHelp});
			this.DockPadding.All = 8;
			this.MinimumSize = new System.Drawing.Size(400, 250);
			this.Name = "LobEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

        private void InitializeMessages()
        {
            btAccept.Text = ServicesRes.LobEditorForm_btAcceptText;
            btCancel.Text = ServicesRes.LobEditorForm_btCancelText;
            btHelp.Text = ServicesRes.LobEditorForm_btHelpText;
            Text = ServicesRes.LobEditorForm_Text;
        }

        private void InitializeLobControl()
        {
			lobViewControl = new LobViewControl(false);
			lobViewControl.Location = this.ClientRectangle.Location;
			lobViewControl.Size = new Size(ClientSize.Width, btAccept.Location.Y - 10);
			lobViewControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			lobViewControl.ReadOnly = false;
            SuspendLayout();
			this.Controls.Add(lobViewControl);
			lobViewControl.BringToFront();
            ResumeLayout(); 
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }
    }
}
