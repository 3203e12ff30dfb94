using Devart.Data.Export;
using Devart.Data.Export.Html;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Представляет страницу с параметрами экспорта в HTML.
	/// </summary>
	public class HtmlOptionsPage : GraphicsBaseOptionsPage
	{
		/// <summary>
		/// Создает и инициализирует новый экземпляр класса HtmlOptionsPage с экземпляром IWizard в качестве параметра.
		/// </summary>
		/// <param name="wizard">Экземпляр IWizard с которым ассоциируется текущая страница.
		/// </param>
		public HtmlOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Сохраняет состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		public override void SaveState()
		{
			// The base page saves first. The HTML style is then written with an int border width,
			// so an editor value of 1.5 is passed as 1.
			base.SaveState();
			var ex = (HtmlExporter)((DataExportWizard)(Wizard)).ExportInstance;
			SaveTableStyle<int>(ex.Options.TableStyle, (int)edBorderWidth.Value);
		}

		/// <summary>
		/// Загружает состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			var ex = (HtmlExporter)((DataExportWizard)(Wizard)).ExportInstance;
			LoadTableStyle<int>(ex.Options.TableStyle);
			// Border width is restored on its own, after the shared style fields.
			edBorderWidth.Value = ex.Options.TableStyle.BorderWidth;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HtmlOptionsPage
			// 
			this.Name = "HtmlOptionsPage";
			this.Location = new System.Drawing.Point(0, 72);
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
	}
}
