/*
 * Wizard page for the dBase export that edits the exporter's Scale option with a whole-number spin
 * editor. LoadStateInternal copies Scale from the wizard's DbfExporter into the editor, and
 * SaveState writes it back.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.Data.Export;
using Devart.Data.Export.Dbf;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Представляет страницу с параметрами экспорта в формат dBase.
	/// </summary>
	public class DbfOptionsPage : WizardPage
	{
		private Label lbScale;
		private Label lbDescription;
		/// <summary>
		/// Takes whole numbers from 0 to 18 only, so the byte cast in SaveState cannot overflow.
		/// </summary>
		private SpinEdit edScale;

		/// <summary>
		/// Создает и инициализирует новый экземпляр класса DbfOptionsPage с экземпляром IWizard в качестве параметра.
		/// </summary>
		/// <param name="wizard">Экземпляр IWizard с которым ассоциируется текущая страница.
		/// </param>
		public DbfOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			RefreshText();

			// Only the Russian interface shifts the editor, from x=95 to x=130; other languages
			// keep the designer position.
			if (ServiceManager.Shell.ProductInfo.Language == LanguageType.Russian)
			{
				SuspendLayout();
				edScale.Location = new Point(130, 30);
				ResumeLayout();
			}
		}

		/// <summary>
		/// Сохраняет состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();
			// Both casts assume a DataExportWizard whose ExportInstance is a DbfExporter; anything
			// else throws InvalidCastException.
			DataExportWizard parentWizard = (DataExportWizard)this.Wizard;
			((DbfExporter)parentWizard.ExportInstance).Options.Scale = (byte)this.edScale.Value;
		}

		/// <summary>
		/// Загружает состояние страницы мастера <see cref="DataExportWizard"/>.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			DataExportWizard parentWizard = (DataExportWizard)this.Wizard;
			this.edScale.Value = (decimal)((DbfExporter)parentWizard.ExportInstance).Options.Scale;
		}

		private void InitializeComponent()
		{
			this.lbScale = new Label();
			this.lbDescription = new Label();
			this.edScale = new SpinEdit();
			((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// edScale
			// 
			this.edScale.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.edScale.Location = new System.Drawing.Point(95, 30);
			this.edScale.Name = "edScale";
			this.edScale.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.edScale.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton()});
			this.edScale.Properties.IsFloatValue = false;
			this.edScale.Properties.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.edScale.Properties.MaxValue = new decimal(new int[] {
            18,
            0,
            0,
            0});
			this.edScale.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edScale.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edScale.Properties.Mask.EditMask = "N00";
			this.edScale.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.edScale.Size = new System.Drawing.Size(50, 22);
			this.edScale.TabIndex = 2;
			// 
			// lbScale
			// 
			this.lbScale.AutoSize = true;
			this.lbScale.FlatStyle = FlatStyle.System;
			this.lbScale.Location = new System.Drawing.Point(17, 33);
			this.lbScale.Name = "lbScale";
			this.lbScale.Size = new System.Drawing.Size(0, 13);
			this.lbScale.TabIndex = 1;
			// 
			// lbDescription
			// 
			this.lbDescription.AutoSize = true;
			this.lbDescription.FlatStyle = FlatStyle.System;
			this.lbDescription.Location = new System.Drawing.Point(17, 10);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(304, 15);
			this.lbDescription.TabIndex = 0;
			// 
			// DbfOptionsPage
			// 
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.edScale);
			this.Controls.Add(this.lbScale);
			this.Name = "DbfOptionsPage";
			this.Location = new System.Drawing.Point(0, 72);
			this.Size = new System.Drawing.Size(495, 268);
			((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		private void RefreshText()
		{
			this.lbScale.Text = WizardSR.DbfOptionsPage_ScaleText;
			this.lbDescription.Text = WizardSR.DbfOptionsPage_DescriptionText;
		}
	}
}
