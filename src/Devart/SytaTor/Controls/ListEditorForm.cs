/*
 * Base dialog for list editing: a list box sits above Replace, Add and Delete buttons, with OK,
 * Cancel and Help below, all anchored so the list grows with the form. Apart from Help, the
 * buttons get no handlers here; subclasses wire the protected controls in their own setup. OK and
 * Cancel close the dialog with the matching DialogResult and also act as its Accept and Cancel
 * buttons.
 */
#region Using

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Devart.SytaTor.Controls
{
	#region ListEditorForm

	public class ListEditorForm : SizeableDialog
	{
		#region Variables

		protected ListBox lbxValues;
		protected Button btAdd;
		protected Button btReplace;
		protected Button btDelete;
		protected Button btOK;
		protected Button btCancel;
		protected Button btHelp;
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructors and Destructors

		public ListEditorForm()
		{
			InitializeComponent();
			SetResNames();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbxValues = new System.Windows.Forms.ListBox();
			this.btAdd = new System.Windows.Forms.Button();
			this.btReplace = new System.Windows.Forms.Button();
			this.btDelete = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lbxValues
			//
			this.lbxValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lbxValues.Location = new System.Drawing.Point(8, 8);
			this.lbxValues.Name = "lbxValues";
			this.lbxValues.Size = new System.Drawing.Size(296, 147);
			this.lbxValues.TabIndex = 0;
			//
			// btAdd
			//
			this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAdd.Location = new System.Drawing.Point(148, 203);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(75, 25);
			this.btAdd.TabIndex = 3;
			//
			// btReplace
			//
			this.btReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btReplace.Location = new System.Drawing.Point(68, 203);
			this.btReplace.Name = "btReplace";
			this.btReplace.Size = new System.Drawing.Size(75, 25);
			this.btReplace.TabIndex = 2;
			//
			// btDelete
			//
			this.btDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btDelete.Location = new System.Drawing.Point(228, 203);
			this.btDelete.Name = "btDelete";
			this.btDelete.Size = new System.Drawing.Size(75, 25);
			this.btDelete.TabIndex = 4;
			//
			// btOK
			//
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(68, 235);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 25);
			this.btOK.TabIndex = 5;
			//
			// btCancel
			//
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(148, 235);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 6;
			//
			// btHelp
			//
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btHelp.Location = new System.Drawing.Point(228, 235);
			this.btHelp.FlatStyle = FlatStyle.System;
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 25);
			this.btHelp.TabIndex = 7;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			//
			// StringsEditorForm
			//
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(312, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.btHelp, this.btCancel, this.btOK, this.btDelete, this.btReplace, this.btAdd, this.lbxValues });
			this.Name = "StringsEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private

		private void SetResNames()
		{
			this.btAdd.Text = SytaTor.CommonRes.ListEditorForm_btAddText;
			this.btReplace.Text = SytaTor.CommonRes.ListEditorForm_btReplaceText;
			this.btDelete.Text = SytaTor.CommonRes.ListEditorForm_btDeleteText;
			this.btOK.Text = SytaTor.CommonRes.ListEditorForm_btOKText;
			this.btCancel.Text = SytaTor.CommonRes.ListEditorForm_btCancelText;
			this.btHelp.Text = SytaTor.CommonRes.ListEditorForm_btHelpText;
		}

		#endregion

		#region Event handlers

		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );
			// Help is enabled only if a help keyword has been set by the time the window handle
			// exists, so subclasses need to assign HelpKeyword in their constructor.
			this.btHelp.Enabled = (this.HelpKeyword != "");
		}

		private void btHelp_Click( object sender, EventArgs e )
		{	
			ShowHelp();
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// The size reached at load becomes the minimum, so the dialog can grow but cannot
			// shrink below its starting layout.
			this.MinimumSize = this.Size;
		}
		#endregion
	}

	#endregion
}
