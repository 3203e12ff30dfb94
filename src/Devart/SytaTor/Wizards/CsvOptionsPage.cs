/*
 * Binds a CSV exporter's options to a wizard page. LoadStateInternal copies the encoding, header
 * flag, delimiter and text qualifier from the wizard's export instance into the controls, and
 * SaveState writes them back. Both methods cast that instance to CsvExporter, so the page works
 * only when the wizard exports to CSV. The constructor builds the controls before RefreshText sets
 * their captions.
 */
using System.Windows.Forms;
using Devart.Data.Export;
using Devart.Data.Export.Csv;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System.Text;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Option page for CSV export; it reads and writes the options of the wizard's CsvExporter.
	/// </summary>
	public class CsvOptionsPage : WizardPage
	{
		private TextBox edQuoteString;
		private TextBox edColumnSeparator;
		private Label lbQuoteString;
		private Label lbColumnSeparator;
		private CheckBox chShowTableHeader;
		private CheckBox chUseUnicode;
		private Label lbComment;

		public CsvOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			// This must follow InitializeComponent, because it assigns text to controls that exist
			// only after that call.
			RefreshText();
		}

		protected override void LoadStateInternal(bool reload)
		{
			var ex = (CsvExporter)((DataExportWizard)Wizard).ExportInstance;
			// Only Encoding.Unicode (UTF-16) checks the box. Any other encoding loads as unchecked
			// and is saved back as Encoding.Default.
			this.chUseUnicode.Checked = ex.Options.Encoding == Encoding.Unicode;
			this.chShowTableHeader.Checked = ex.Options.ShowHeader;
			this.edColumnSeparator.Text = ex.Options.Delimiter.ToString();
			// MaxLength limits only typing, so a longer stored qualifier is shown whole here and
			// saved back unchanged unless the user edits it.
			this.edQuoteString.Text = ex.Options.TextQualifierString;
		}

		public override void SaveState()
		{
			var ex = (CsvExporter)((DataExportWizard)Wizard).ExportInstance;
			ex.Options.Encoding = (this.chUseUnicode.Checked) ? Encoding.Unicode : Encoding.Default;
			ex.Options.ShowHeader = this.chShowTableHeader.Checked;
			// Only the first character is kept, matching MaxLength 1 on the box. An empty box
			// stores '\0'.
			ex.Options.Delimiter = (this.edColumnSeparator.Text.Length > 0) ? this.edColumnSeparator.Text[0] : '\0';
			ex.Options.TextQualifierString = this.edQuoteString.Text;
		}

		private void InitializeComponent()
		{
			this.edQuoteString = new TextBox();
			this.edColumnSeparator = new TextBox();
			this.lbQuoteString = new Label();
			this.lbColumnSeparator = new Label();
			this.chShowTableHeader = new CheckBox();
			this.chUseUnicode = new CheckBox();
			this.lbComment = new Label();
			this.SuspendLayout();
			// 
			// edQuoteString
			// 
			this.edQuoteString.Location = new System.Drawing.Point(161, 118);
			this.edQuoteString.MaxLength = 1;
			this.edQuoteString.Name = "edQuoteString";
			this.edQuoteString.Size = new System.Drawing.Size(38, 20);
			this.edQuoteString.TabIndex = 6;
			// 
			// edColumnSeparator
			// 
			this.edColumnSeparator.Location = new System.Drawing.Point(161, 92);
			this.edColumnSeparator.MaxLength = 1;
			this.edColumnSeparator.Name = "edColumnSeparator";
			this.edColumnSeparator.Size = new System.Drawing.Size(38, 20);
			this.edColumnSeparator.TabIndex = 4;
			// 
			// lbQuoteString
			// 
			this.lbQuoteString.AutoSize = true;
			this.lbQuoteString.FlatStyle = FlatStyle.System;
			this.lbQuoteString.Location = new System.Drawing.Point(33, 122);
			this.lbQuoteString.Name = "lbQuoteString";
			this.lbQuoteString.Size = new System.Drawing.Size(67, 13);
			this.lbQuoteString.TabIndex = 5;
			// 
			// lbColumnSeparator
			// 
			this.lbColumnSeparator.AutoSize = true;
			this.lbColumnSeparator.FlatStyle = FlatStyle.System;
			this.lbColumnSeparator.Location = new System.Drawing.Point(33, 96);
			this.lbColumnSeparator.Name = "lbColumnSeparator";
			this.lbColumnSeparator.Size = new System.Drawing.Size(92, 13);
			this.lbColumnSeparator.TabIndex = 3;
			// 
			// chShowTableHeader
			// 
			this.chShowTableHeader.AutoSize = true;
			this.chShowTableHeader.Checked = true;
			this.chShowTableHeader.CheckState = CheckState.Checked;
			this.chShowTableHeader.FlatStyle = FlatStyle.System;
			this.chShowTableHeader.Location = new System.Drawing.Point(33, 66);
			this.chShowTableHeader.Name = "chShowTableHeader";
			this.chShowTableHeader.Size = new System.Drawing.Size(121, 18);
			this.chShowTableHeader.TabIndex = 2;
			this.chShowTableHeader.UseVisualStyleBackColor = true;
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
			this.lbComment.Size = new System.Drawing.Size(314, 13);
			this.lbComment.TabIndex = 0;
			// 
			// CsvOptionsPage
			// 
			this.Controls.Add(this.lbComment);
			this.Controls.Add(this.edQuoteString);
			this.Controls.Add(this.edColumnSeparator);
			this.Controls.Add(this.lbQuoteString);
			this.Controls.Add(this.lbColumnSeparator);
			this.Controls.Add(this.chShowTableHeader);
			this.Controls.Add(this.chUseUnicode);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "CsvOptionsPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void RefreshText()
		{
			this.lbQuoteString.Text = WizardsRes.CsvOptionsPage_lbQuoteStringText;
			this.lbColumnSeparator.Text = WizardsRes.CsvOptionsPage_lbColumnSeparatorText;
			this.chShowTableHeader.Text = WizardsRes.CsvOptionsPage_chShowTableHeaderText;
			this.chUseUnicode.Text = WizardsRes.CsvOptionsPage_chUseUnicodeText;
			this.lbComment.Text = WizardsRes.CsvOptionsPage_lbCommentText;
		}
	}
}
