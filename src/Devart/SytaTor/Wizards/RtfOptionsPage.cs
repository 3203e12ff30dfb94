using System.Windows.Forms;
using Devart.Data.Export;
using Devart.Data.Export.Rtf;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Представляет страницу с параметрами экспорта в RTF.
	/// </summary>
	public class RtfOptionsPage : GraphicsBaseOptionsPage
	{
		private CheckBox chkUseUnicode;

		/// <summary>
		/// Создает и инициализирует новый экземпляр класса RtfOptionsPage с экземпляром IWizard в качестве параметра.
		/// </summary>
		/// <param name="wizard">Экземпляр IWizard с которым ассоциируется текущая страница.
		/// </param>
		public RtfOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			RefreshText();
		}

		/// <summary>
		/// Сохраняет состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		public override void SaveState()
		{
			// Base state is saved first, then the RTF-only Unicode flag and the float-typed table
			// style.
			base.SaveState();
			var ex = (RtfExporter)((DataExportWizard)(Wizard)).ExportInstance;
			ex.Options.UseUnicode = chkUseUnicode.Checked;
			// The style is float-typed, but the editor value still passes through an int, so 1.5
			// reaches SaveTableStyle as 1.
			SaveTableStyle<float>(ex.Options.TableStyle, (int)edBorderWidth.Value);
		}

		/// <summary>
		/// Загружает состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			var ex = (RtfExporter)((DataExportWizard)(Wizard)).ExportInstance;
			chkUseUnicode.Checked = ex.Options.UseUnicode;
			LoadTableStyle<float>(ex.Options.TableStyle);
			// The float border width is widened to decimal for the editor.
			edBorderWidth.Value = (decimal)ex.Options.TableStyle.BorderWidth;
		}

		private void InitializeComponent()
		{
			this.chkUseUnicode = new CheckBox();
			this.SuspendLayout();
			// 
			// chkUseUnicode
			// 
			this.chkUseUnicode.AutoSize = true;
			this.chkUseUnicode.Location = new System.Drawing.Point(366, 92);
			this.chkUseUnicode.Name = "chkUseUnicode";
			this.chkUseUnicode.Size = new System.Drawing.Size(86, 17);
			this.chkUseUnicode.TabIndex = 24;
			this.chkUseUnicode.UseVisualStyleBackColor = true;
			// 
			// RtfOptionsPage
			// 
			this.Controls.Add(this.chkUseUnicode);
			this.Name = "RtfOptionsPage";
			this.Location = new System.Drawing.Point(0, 72);
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}

		private void RefreshText()
		{
			this.chkUseUnicode.Text = WizardsRes.RtfOptionsPage_chkUseUnicodeText;
		}
	}
}
