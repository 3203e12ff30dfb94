using Devart.Data.Export;
using Devart.Data.Export.Pdf;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Представляет страницу с параметрами экспорта в PDF.
	/// </summary>
	public class PdfOptionsPage : GraphicsBaseOptionsPage
	{
		/// <summary>
		/// Создает и инициализирует новый экземпляр класса PdfOptionsPage с экземпляром IWizard в качестве параметра.
		/// </summary>
		/// <param name="wizard">Экземпляр IWizard с которым ассоциируется текущая страница.
		/// </param>
		public PdfOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Сохраняет состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();
			var ex = (PdfExporter)((DataExportWizard)(Wizard)).ExportInstance;
			// PDF also takes an int border width, so any fraction of the editor value is dropped.
			SaveTableStyle<int>(ex.Options.TableStyle, (int)edBorderWidth.Value);
		}

		/// <summary>
		/// Загружает состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			var ex = (PdfExporter)((DataExportWizard)(Wizard)).ExportInstance;
			LoadTableStyle<int>(ex.Options.TableStyle);
			// The cast to TableStyle<int> throws if the options hold a style of another type.
			edBorderWidth.Value = ((TableStyle<int>)ex.Options.TableStyle).BorderWidth;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PdfOptionsPage
			// 
			this.Name = "PdfOptionsPage";
			this.Location = new System.Drawing.Point(0, 72);
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
	}
}
