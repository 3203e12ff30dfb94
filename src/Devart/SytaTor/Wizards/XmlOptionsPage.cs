/*
 * Options page of an export wizard that maps two checkboxes onto the XML export options of the
 * wizard's export instance. The constructor lays out the controls, then sets their text from
 * resources. SaveState writes the checkbox values into the options, and LoadStateInternal reads
 * them back.
 */
using System.Text;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.Data.Export;
using Devart.Data.Export.Xml;

namespace Devart.SytaTor.Wizards
{
	public class XmlOptionsPage : WizardPage
	{
		private CheckBox chWriteSchema;
		private CheckBox chUseUnicode;
		private Label lbComment;

		public XmlOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponents();
			InitComponents();
		}

		/// <summary>
		/// Works only inside a DataExportWizard whose instance is an XML export. A checked Unicode
		/// box stores Encoding.Unicode and an unchecked one stores Encoding.Default.
		/// </summary>
		public override void SaveState()
		{
			DataExportInstance tmpExportInstance = (DataExportInstance)((DataExportWizard)this.Wizard).ExportInstance;
			((ExportBase<XmlOptions>)tmpExportInstance).k().a(chUseUnicode.Checked ? Encoding.Unicode : Encoding.Default);
			((ExportBase<XmlOptions>)tmpExportInstance).k().a(chWriteSchema.Checked);
		}

		/// <summary>
		/// The Unicode box is checked only when the stored encoding equals Encoding.Unicode. Any
		/// other encoding, such as UTF-8, shows it unchecked, and a later SaveState then stores
		/// Encoding.Default.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			DataExportInstance tmpExportInstance = (DataExportInstance)((DataExportWizard)this.Wizard).ExportInstance;
			chUseUnicode.Checked = (((ExportBase<XmlOptions>)tmpExportInstance).k().c() == Encoding.Unicode);
			chWriteSchema.Checked = ((ExportBase<XmlOptions>)tmpExportInstance).k().a();
		}

		private void InitializeComponents()
		{
			this.chWriteSchema = new CheckBox();
			this.chUseUnicode = new CheckBox();
			this.lbComment = new Label();
			this.SuspendLayout();
			// 
			// chWriteSchema
			// 
			this.chWriteSchema.AutoSize = true;
			// Starts checked; LoadStateInternal replaces this with the stored option.
			this.chWriteSchema.Checked = true;
			this.chWriteSchema.CheckState = CheckState.Checked;
			this.chWriteSchema.FlatStyle = FlatStyle.System;
			this.chWriteSchema.Location = new System.Drawing.Point(33, 66);
			this.chWriteSchema.Name = "chWriteSchema";
			this.chWriteSchema.Size = new System.Drawing.Size(97, 18);
			this.chWriteSchema.TabIndex = 2;
			this.chWriteSchema.UseVisualStyleBackColor = true;
			// 
			// chUseUnicode
			// 
			this.chUseUnicode.AutoSize = true;
			this.chUseUnicode.FlatStyle = FlatStyle.System;
			this.chUseUnicode.Location = new System.Drawing.Point(33, 43);
			this.chUseUnicode.Name = "chUseUnicode";
			this.chUseUnicode.Size = new System.Drawing.Size(94, 18);
			this.chUseUnicode.TabIndex = 1;
			this.chUseUnicode.UseVisualStyleBackColor = true;
			// 
			// lbComment
			// 
			this.lbComment.AutoSize = true;
			this.lbComment.FlatStyle = FlatStyle.System;
			this.lbComment.Location = new System.Drawing.Point(20, 15);
			this.lbComment.Name = "lbComment";
			this.lbComment.Size = new System.Drawing.Size(315, 13);
			this.lbComment.TabIndex = 0;
			// 
			// XmlOptionsPage
			// 
			this.Controls.Add(this.lbComment);
			this.Controls.Add(this.chWriteSchema);
			this.Controls.Add(this.chUseUnicode);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "XmlOptionsPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Texts are assigned apart from the layout so they come from the resource class.
		/// </summary>
		private void InitComponents()
		{
			this.chWriteSchema.Text = WizardsRes.XmlOptionsPage_chWriteSchemaText;
			this.chUseUnicode.Text = WizardsRes.XmlOptionsPage_chUseUnicodeText;
			this.lbComment.Text = WizardsRes.XmlOptionsPage_lbCommentText;
		}
	}
}
