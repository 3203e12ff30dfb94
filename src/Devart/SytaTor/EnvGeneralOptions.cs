/*
 * Options page for the "Document" option group. LoadToControls opens an edit session with
 * StartEditGroup and keeps the group object, which ApplyChanges writes back and commits with
 * FinishEditGroup(true) and DiscardChanges abandons with FinishEditGroup(false). LoadToControls
 * must therefore run before either of them. The two pin checkboxes show the inverse of the stored
 * pin options.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class EnvGeneralOptions : BaseOptionsControl
	{
		protected System.Windows.Forms.Label label6;
		private DocumentOptionGroup docOptions = null;
		protected LineControl lbSettingsPan;
		protected System.Windows.Forms.CheckBox chkStopOnError;
		protected System.Windows.Forms.CheckBox chkPinDocumentsByDefault;
		protected System.Windows.Forms.CheckBox chkPinDocumentsDbSourceObject;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EnvGeneralOptions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitResources();
			// Both pin checkboxes are hidden here, yet LoadToControls and ApplyChanges still read
			// and write them, so their values pass through unchanged.
			chkPinDocumentsByDefault.Visible = false;
			chkPinDocumentsDbSourceObject.Visible = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
			this.lbSettingsPan = new LineControl();
			this.chkStopOnError = new System.Windows.Forms.CheckBox();
			this.chkPinDocumentsByDefault = new System.Windows.Forms.CheckBox();
			this.chkPinDocumentsDbSourceObject = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label6.Location = new System.Drawing.Point(8, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(45, 13);
			this.label6.TabIndex = 0;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// chkStopOnError
			// 
			this.chkStopOnError.AutoSize = true;
			this.chkStopOnError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStopOnError.Location = new System.Drawing.Point(16, 24);
			this.chkStopOnError.Name = "chkStopOnError";
			this.chkStopOnError.TabIndex = 1;
			// 
			// chkPinDocumentsByDefault
			// 
			this.chkPinDocumentsByDefault.AutoSize = true;
			this.chkPinDocumentsByDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPinDocumentsByDefault.Location = new System.Drawing.Point(16, 45);
			this.chkPinDocumentsByDefault.Name = "chkPinDocumentsByDefault";
			this.chkPinDocumentsByDefault.TabIndex = 3;
			this.chkPinDocumentsByDefault.CheckedChanged += new EventHandler(this.chkPinDocumentsByDefault_CheckedChanged);
			// 
			// chkPinDocumentsDbSourceObject
			// 
			this.chkPinDocumentsDbSourceObject.AutoSize = true;
			this.chkPinDocumentsDbSourceObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPinDocumentsDbSourceObject.Location = new System.Drawing.Point(32, 66);
			this.chkPinDocumentsDbSourceObject.Name = "chkPinDocumentsDbSourceObject";
			this.chkPinDocumentsDbSourceObject.TabIndex = 4;
			// 
			// EnvGeneralOptions
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.label6,
					this.chkStopOnError,
					this.chkPinDocumentsByDefault,
					this.chkPinDocumentsDbSourceObject,
					this.lbSettingsPan});
			this.Name = "EnvGeneralOptions";
			this.ResumeLayout(false);
		}
		#endregion

		private void InitResources()
		{
			this.chkStopOnError.Text = OptionsRes.EnvGeneralOptions_chkStopOnErrorText;
			this.chkPinDocumentsDbSourceObject.Text = OptionsRes.EnvGeneralOptions_chkPinDocumentsDbSourceObjectText;
			this.chkPinDocumentsByDefault.Text = OptionsRes.EnvGeneralOptions_chkPinDocumentsByDefaultText;
			this.label6.Text = OptionsRes.EnvGeneralOptions_label6Text;
		}

		public override void LoadToControls()
		{
			docOptions = (DocumentOptionGroup)ServiceManager.Options.StartEditGroup("Document");
			this.chkStopOnError.Checked = docOptions.StopOnError;
			// The checkbox shows the opposite of PinDocumentByDefault, and ApplyChanges inverts it
			// again; stored true appears unchecked.
			this.chkPinDocumentsByDefault.Checked = !docOptions.PinDocumentByDefault;
			// The child checkbox is usable only while its parent is checked. The CheckedChanged
			// handler keeps this in step after loading.
			this.chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;
			this.chkPinDocumentsDbSourceObject.Checked = !docOptions.PinDocumentDbSourceObject;
		}

		public override void ApplyChanges()
		{
			docOptions.StopOnError = this.chkStopOnError.Checked;
			docOptions.PinDocumentByDefault = !this.chkPinDocumentsByDefault.Checked;
			docOptions.PinDocumentDbSourceObject = !this.chkPinDocumentsDbSourceObject.Checked;
			ServiceManager.Options.FinishEditGroup("Document", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges ();
			ServiceManager.Options.FinishEditGroup("Document", false );
		}

		public override string HelpKeyword
		{
			get { return CommonHelpKeywords.OptionsEnvironment; }
		}

		private void chkPinDocumentsByDefault_CheckedChanged(object sender, EventArgs e)
		{
			this.chkPinDocumentsDbSourceObject.Enabled = this.chkPinDocumentsByDefault.Checked;
		}
	}
}
