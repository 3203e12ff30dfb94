/*
 * A wizard page edits the colors and fonts of an exported table's header, rows, alternate rows and
 * borders, along with the border width, and mirrors each change straight into a table preview.
 * Derived pages call LoadTableStyle to copy a TableStyle into the editors and the preview, and
 * they call SaveTableStyle to write the editors back. Each chosen Font lives in the Tag of its
 * display label, written only by SetFontToLabel. SaveTableStyle therefore expects LoadTableStyle
 * or the font dialog to have filled both Tags first; an empty Tag casts to a null font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Devart.Data.Export;
using Devart.SytaTor;

namespace Devart.SytaTor.Wizards
{
	public class GraphicsBaseOptionsPage : WizardPage
	{
		#region DesignerFields

		private System.Windows.Forms.GroupBox gbHeader;
		private System.Windows.Forms.Button btHeaderFont;
		private System.Windows.Forms.Label lbHeaderFont;
		private System.Windows.Forms.Label lbHeaderTextColor;
		private System.Windows.Forms.Label lbHeaderBackColor;
		protected System.Windows.Forms.GroupBox gbBorders;
		protected DevExpress.XtraEditors.SpinEdit edBorderWidth;
		protected DevExpress.XtraEditors.ColorEdit cbBorderColor;
		private System.Windows.Forms.Label lbBorderColor;
		protected System.Windows.Forms.Label lbBorderWidth;
		private System.Windows.Forms.GroupBox gbRows;
		private DevExpress.XtraEditors.ColorEdit cbRowAltBackColor;
		private System.Windows.Forms.Button btRowFont;
		private DevExpress.XtraEditors.ColorEdit cbRowBackColor;
		private DevExpress.XtraEditors.ColorEdit cbRowTextColor;
		private System.Windows.Forms.Label lbRowAltBackColor;
		private System.Windows.Forms.Label lbRowAltTextColor;
		private DevExpress.XtraEditors.ColorEdit cbRowAltTextColor;
		private System.Windows.Forms.Label lbRowFont;
		private System.Windows.Forms.Label lbRowBackColor;
		private System.Windows.Forms.Label lbRowTextColor;
		private DevExpress.XtraEditors.ColorEdit cbHeaderBackColor;
		private DevExpress.XtraEditors.ColorEdit cbHeaderTextColor;
		private System.Windows.Forms.GroupBox gbPreview;
		protected TablePreviewControl tablePreview;

		#endregion

		/// <summary>
		/// Basic constructor
		/// </summary>
		/// <param name="wizard">Wizard as parent for the page</param>
		public GraphicsBaseOptionsPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			this.LocalizeComponent();
			
			// When the product language matches the LCID of the ru-RU culture, the four row color
			// editors move from x 68 and 270 to x 100 and 250, while the header editors keep their
			// places. Suspending layout batches the four moves into a single layout pass.
			if((int)ServiceManager.Shell.ProductInfo.Language == System.Globalization.CultureInfo.GetCultureInfo("ru-RU").LCID)
			{
				SuspendLayout();

				this.cbRowTextColor.Location = new System.Drawing.Point(100, 13);
				this.cbRowAltTextColor.Location = new System.Drawing.Point(100, 37);
				this.cbRowAltBackColor.Location = new System.Drawing.Point(250, 37);
				this.cbRowBackColor.Location = new System.Drawing.Point(250, 13);

				ResumeLayout();
			}
		}

		/// <summary>
		/// The border width is not loaded here, so edBorderWidth keeps its current value unless a
		/// derived page sets it. Color changes raise ColorChanged, which recolors the preview, but
		/// the fonts have to be pushed to the preview by hand.
		/// </summary>
		protected void LoadTableStyle<TLineWidth>(TableStyle<TLineWidth> tableStyle)
		{
			cbHeaderTextColor.Color = tableStyle.HeaderTextColor;
			cbHeaderBackColor.Color = tableStyle.HeaderBackColor;
			cbRowTextColor.Color = tableStyle.RowTextColor;
			cbRowBackColor.Color = tableStyle.RowBackColor;
			cbRowAltTextColor.Color = tableStyle.AltRowTextColor;
			cbRowAltBackColor.Color = tableStyle.AltRowBackColor;
			cbBorderColor.Color = tableStyle.BorderColor;
			
			SetFontToLabel(lbRowFont, tableStyle.RowFont);
			SetFontToLabel(lbHeaderFont, tableStyle.HeaderFont);

			tablePreview.HeaderFont = tableStyle.HeaderFont;
			tablePreview.TextFont = tableStyle.RowFont;
		}

		/// <summary>
		/// The caller supplies the line width, because this generic method cannot convert the spin
		/// editor's decimal into TLineWidth. The fonts come from the label Tags, not from the
		/// preview.
		/// </summary>
		protected void SaveTableStyle<TLineWidth>(TableStyle<TLineWidth> tableStyle, TLineWidth width)
		{
			tableStyle.HeaderTextColor = cbHeaderTextColor.Color;
			tableStyle.HeaderBackColor = cbHeaderBackColor.Color;
			tableStyle.RowTextColor = cbRowTextColor.Color;
			tableStyle.RowBackColor = cbRowBackColor.Color;
			tableStyle.AltRowTextColor = cbRowAltTextColor.Color;
			tableStyle.AltRowBackColor = cbRowAltBackColor.Color;
			tableStyle.BorderColor = cbBorderColor.Color;
			tableStyle.RowFont = (Font) lbRowFont.Tag;
			tableStyle.HeaderFont = (Font) lbHeaderFont.Tag;
			tableStyle.LineWidth = width;
		}

		#region InitializeComponent

		/// <summary>
		/// The border width is limited to whole numbers from 1 to 3 and starts at 1. Both font
		/// buttons share btRowFont_Click, and all seven color editors share control_ColorChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbHeader = new System.Windows.Forms.GroupBox();
			this.cbHeaderBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.cbHeaderTextColor = new DevExpress.XtraEditors.ColorEdit();
			this.btHeaderFont = new System.Windows.Forms.Button();
			this.lbHeaderFont = new System.Windows.Forms.Label();
			this.lbHeaderTextColor = new System.Windows.Forms.Label();
			this.lbHeaderBackColor = new System.Windows.Forms.Label();
			this.gbBorders = new System.Windows.Forms.GroupBox();
			this.edBorderWidth = new DevExpress.XtraEditors.SpinEdit();
			this.cbBorderColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbBorderColor = new System.Windows.Forms.Label();
			this.lbBorderWidth = new System.Windows.Forms.Label();
			this.gbRows = new System.Windows.Forms.GroupBox();
			this.cbRowAltBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.btRowFont = new System.Windows.Forms.Button();
			this.cbRowBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.cbRowTextColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbRowAltBackColor = new System.Windows.Forms.Label();
			this.lbRowAltTextColor = new System.Windows.Forms.Label();
			this.cbRowAltTextColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbRowFont = new System.Windows.Forms.Label();
			this.lbRowBackColor = new System.Windows.Forms.Label();
			this.lbRowTextColor = new System.Windows.Forms.Label();
			this.gbPreview = new System.Windows.Forms.GroupBox();
			this.tablePreview = new Devart.SytaTor.Wizards.TablePreviewControl();
			this.gbHeader.SuspendLayout();
			this.gbBorders.SuspendLayout();
			this.gbRows.SuspendLayout();
			this.gbPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbHeaderTextColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbHeaderBackColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowAltTextColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowAltBackColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowTextColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowBackColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBorderColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edBorderWidth.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// gbHeader
			// 
			this.gbHeader.Controls.Add(this.cbHeaderBackColor);
			this.gbHeader.Controls.Add(this.cbHeaderTextColor);
			this.gbHeader.Controls.Add(this.btHeaderFont);
			this.gbHeader.Controls.Add(this.lbHeaderFont);
			this.gbHeader.Controls.Add(this.lbHeaderTextColor);
			this.gbHeader.Controls.Add(this.lbHeaderBackColor);
			this.gbHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbHeader.Location = new System.Drawing.Point(11, 8);
			this.gbHeader.Name = "gbHeader";
			this.gbHeader.Size = new System.Drawing.Size(335, 69);
			this.gbHeader.TabIndex = 0;
			this.gbHeader.TabStop = false;
			// 
			// cbHeaderBackColor
			// 
			this.cbHeaderBackColor.EditValue = System.Drawing.Color.Empty;
			this.cbHeaderBackColor.Location = new System.Drawing.Point(270, 17);
			this.cbHeaderBackColor.Name = "cbHeaderBackColor";
			this.cbHeaderBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbHeaderBackColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbHeaderBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbHeaderBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbHeaderBackColor.Size = new System.Drawing.Size(50, 22);
			this.cbHeaderBackColor.TabIndex = 4;
			this.cbHeaderBackColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// cbHeaderTextColor
			// 
			this.cbHeaderTextColor.EditValue = System.Drawing.Color.Empty;
			this.cbHeaderTextColor.Location = new System.Drawing.Point(68, 17);
			this.cbHeaderTextColor.Name = "cbHeaderTextColor";
			this.cbHeaderTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbHeaderTextColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbHeaderTextColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbHeaderTextColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbHeaderTextColor.Size = new System.Drawing.Size(50, 22);
			this.cbHeaderTextColor.TabIndex = 2;
			this.cbHeaderTextColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// btHeaderFont
			// 
			this.btHeaderFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHeaderFont.Location = new System.Drawing.Point(246, 42);
			this.btHeaderFont.Name = "btHeaderFont";
			this.btHeaderFont.Size = new System.Drawing.Size(75, 23);
			this.btHeaderFont.TabIndex = 5;
			this.btHeaderFont.UseVisualStyleBackColor = true;
			this.btHeaderFont.Click += new System.EventHandler(this.btRowFont_Click);
			// 
			// lbHeaderFont
			// 
			this.lbHeaderFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHeaderFont.Location = new System.Drawing.Point(11, 47);
			this.lbHeaderFont.Name = "lbHeaderFont";
			this.lbHeaderFont.Size = new System.Drawing.Size(220, 13);
			this.lbHeaderFont.TabIndex = 6;
			this.lbHeaderFont.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lbHeaderTextColor
			// 
			this.lbHeaderTextColor.AutoSize = true;
			this.lbHeaderTextColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHeaderTextColor.Location = new System.Drawing.Point(11, 19);
			this.lbHeaderTextColor.Name = "lbHeaderTextColor";
			this.lbHeaderTextColor.Size = new System.Drawing.Size(31, 13);
			this.lbHeaderTextColor.TabIndex = 1;
			// 
			// lbHeaderBackColor
			// 
			this.lbHeaderBackColor.AutoSize = true;
			this.lbHeaderBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHeaderBackColor.Location = new System.Drawing.Point(170, 20);
			this.lbHeaderBackColor.Name = "lbHeaderBackColor";
			this.lbHeaderBackColor.Size = new System.Drawing.Size(68, 13);
			this.lbHeaderBackColor.TabIndex = 3;
			// 
			// gbBorders
			// 
			this.gbBorders.Controls.Add(this.edBorderWidth);
			this.gbBorders.Controls.Add(this.cbBorderColor);
			this.gbBorders.Controls.Add(this.lbBorderColor);
			this.gbBorders.Controls.Add(this.lbBorderWidth);
			this.gbBorders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbBorders.Location = new System.Drawing.Point(352, 8);
			this.gbBorders.Name = "gbBorders";
			this.gbBorders.Size = new System.Drawing.Size(129, 69);
			this.gbBorders.TabIndex = 18;
			this.gbBorders.TabStop = false;
			// 
			// edBorderWidth
			// 
			this.edBorderWidth.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.edBorderWidth.Location = new System.Drawing.Point(70, 16);
			this.edBorderWidth.Name = "edBorderWidth";
			this.edBorderWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edBorderWidth.Properties.IsFloatValue = false;
			this.edBorderWidth.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edBorderWidth.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edBorderWidth.Properties.Mask.EditMask = "N00";
			this.edBorderWidth.Properties.MaxValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.edBorderWidth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.edBorderWidth.Size = new System.Drawing.Size(50, 22);
			this.edBorderWidth.TabIndex = 20;
			this.edBorderWidth.ValueChanged += new System.EventHandler(this.edBorderWidth_ValueChanged);
			// 
			// cbBorderColor
			// 
			this.cbBorderColor.EditValue = System.Drawing.Color.Empty;
			this.cbBorderColor.Location = new System.Drawing.Point(70, 40);
			this.cbBorderColor.Name = "cbBorderColor";
			this.cbBorderColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbBorderColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbBorderColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbBorderColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbBorderColor.Size = new System.Drawing.Size(50, 22);
			this.cbBorderColor.TabIndex = 22;
			this.cbBorderColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// lbBorderColor
			// 
			this.lbBorderColor.AutoSize = true;
			this.lbBorderColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBorderColor.Location = new System.Drawing.Point(11, 43);
			this.lbBorderColor.Name = "lbBorderColor";
			this.lbBorderColor.Size = new System.Drawing.Size(34, 13);
			this.lbBorderColor.TabIndex = 21;
			// 
			// lbBorderWidth
			// 
			this.lbBorderWidth.AutoSize = true;
			this.lbBorderWidth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBorderWidth.Location = new System.Drawing.Point(11, 21);
			this.lbBorderWidth.Name = "lbBorderWidth";
			this.lbBorderWidth.Size = new System.Drawing.Size(38, 13);
			this.lbBorderWidth.TabIndex = 19;
			// 
			// gbRows
			// 
			this.gbRows.Controls.Add(this.cbRowAltBackColor);
			this.gbRows.Controls.Add(this.btRowFont);
			this.gbRows.Controls.Add(this.cbRowBackColor);
			this.gbRows.Controls.Add(this.cbRowTextColor);
			this.gbRows.Controls.Add(this.lbRowAltBackColor);
			this.gbRows.Controls.Add(this.lbRowAltTextColor);
			this.gbRows.Controls.Add(this.cbRowAltTextColor);
			this.gbRows.Controls.Add(this.lbRowFont);
			this.gbRows.Controls.Add(this.lbRowBackColor);
			this.gbRows.Controls.Add(this.lbRowTextColor);
			this.gbRows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbRows.Location = new System.Drawing.Point(11, 80);
			this.gbRows.Name = "gbRows";
			this.gbRows.Size = new System.Drawing.Size(335, 91);
			this.gbRows.TabIndex = 7;
			this.gbRows.TabStop = false;
			// 
			// cbRowAltBackColor
			// 
			this.cbRowAltBackColor.EditValue = System.Drawing.Color.Empty;
			this.cbRowAltBackColor.Location = new System.Drawing.Point(270, 37);
			this.cbRowAltBackColor.Name = "cbRowAltBackColor";
			this.cbRowAltBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbRowAltBackColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbRowAltBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbRowAltBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbRowAltBackColor.Size = new System.Drawing.Size(50, 22);
			this.cbRowAltBackColor.TabIndex = 15;
			this.cbRowAltBackColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// btRowFont
			// 
			this.btRowFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRowFont.Location = new System.Drawing.Point(246, 62);
			this.btRowFont.Name = "btRowFont";
			this.btRowFont.Size = new System.Drawing.Size(75, 23);
			this.btRowFont.TabIndex = 16;
			this.btRowFont.UseVisualStyleBackColor = true;
			this.btRowFont.Click += new System.EventHandler(this.btRowFont_Click);
			// 
			// cbRowBackColor
			// 
			this.cbRowBackColor.EditValue = System.Drawing.Color.Empty;
			this.cbRowBackColor.Location = new System.Drawing.Point(270, 13);
			this.cbRowBackColor.Name = "cbRowBackColor";
			this.cbRowBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbRowBackColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbRowBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbRowBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbRowBackColor.Size = new System.Drawing.Size(50, 22);
			this.cbRowBackColor.TabIndex = 11;
			this.cbRowBackColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// cbRowTextColor
			// 
			this.cbRowTextColor.EditValue = System.Drawing.Color.Empty;
			this.cbRowTextColor.Location = new System.Drawing.Point(68, 13);
			this.cbRowTextColor.Name = "cbRowTextColor";
			this.cbRowTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbRowTextColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbRowTextColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbRowTextColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbRowTextColor.Size = new System.Drawing.Size(50, 22);
			this.cbRowTextColor.TabIndex = 9;
			this.cbRowTextColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// lbRowAltBackColor
			// 
			this.lbRowAltBackColor.AutoSize = true;
			this.lbRowAltBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRowAltBackColor.Location = new System.Drawing.Point(170, 40);
			this.lbRowAltBackColor.Name = "lbRowAltBackColor";
			this.lbRowAltBackColor.TabIndex = 14;
			// 
			// lbRowAltTextColor
			// 
			this.lbRowAltTextColor.AutoSize = true;
			this.lbRowAltTextColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRowAltTextColor.Location = new System.Drawing.Point(11, 40);
			this.lbRowAltTextColor.Name = "lbRowAltTextColor";
			this.lbRowAltTextColor.TabIndex = 12;
			// 
			// cbRowAltTextColor
			// 
			this.cbRowAltTextColor.EditValue = System.Drawing.Color.Empty;
			this.cbRowAltTextColor.Location = new System.Drawing.Point(68, 37);
			this.cbRowAltTextColor.Name = "cbRowAltTextColor";
			this.cbRowAltTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbRowAltTextColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.cbRowAltTextColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbRowAltTextColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbRowAltTextColor.Size = new System.Drawing.Size(50, 22);
			this.cbRowAltTextColor.TabIndex = 13;
			this.cbRowAltTextColor.ColorChanged += new System.EventHandler(this.control_ColorChanged);
			// 
			// lbRowFont
			// 
			this.lbRowFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRowFont.Location = new System.Drawing.Point(11, 67);
			this.lbRowFont.Name = "lbRowFont";
			this.lbRowFont.Size = new System.Drawing.Size(220, 13);
			this.lbRowFont.TabIndex = 17;
			this.lbRowFont.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lbRowBackColor
			// 
			this.lbRowBackColor.AutoSize = true;
			this.lbRowBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRowBackColor.Location = new System.Drawing.Point(170, 16);
			this.lbRowBackColor.Name = "lbRowBackColor";
			this.lbRowBackColor.TabIndex = 10;
			// 
			// lbRowTextColor
			// 
			this.lbRowTextColor.AutoSize = true;
			this.lbRowTextColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRowTextColor.Location = new System.Drawing.Point(11, 20);
			this.lbRowTextColor.Name = "lbRowTextColor";
			this.lbRowTextColor.TabIndex = 8;
			// 
			// gbPreview
			// 
			this.gbPreview.Controls.Add(this.tablePreview);
			this.gbPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbPreview.Location = new System.Drawing.Point(11, 174);
			this.gbPreview.Name = "gbPreview";
			this.gbPreview.Size = new System.Drawing.Size(470, 82);
			this.gbPreview.TabIndex = 23;
			this.gbPreview.TabStop = false;
			// 
			// tablePreview
			// 
			this.tablePreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.tablePreview.BorderWidth = 1;
			this.tablePreview.ColCount = 3;
			this.tablePreview.Location = new System.Drawing.Point(6, 16);
			this.tablePreview.Name = "tablePreview";
			this.tablePreview.RowCount = 3;
			this.tablePreview.ShadowSize = 4;
			this.tablePreview.Size = new System.Drawing.Size(458, 58);
			this.tablePreview.TabIndex = 24;
			this.tablePreview.TabStop = false;
			// 
			// GraphicsBaseOptionsPage
			// 
			this.Controls.Add(this.gbPreview);
			this.Controls.Add(this.gbRows);
			this.Controls.Add(this.gbBorders);
			this.Controls.Add(this.gbHeader);
			this.Name = "PageGraphicBaseOptions";
			this.Size = new System.Drawing.Size(492, 264);
			this.Enter += new System.EventHandler(this.BaseEditorOptionsPage_Enter);
			this.gbHeader.ResumeLayout(false);
			this.gbHeader.PerformLayout();
			this.gbBorders.ResumeLayout(false);
			this.gbBorders.PerformLayout();
			this.gbRows.ResumeLayout(false);
			this.gbRows.PerformLayout();
			this.gbPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbHeaderTextColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbHeaderBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowAltTextColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowAltBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowTextColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbRowBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBorderColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edBorderWidth.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Implementation

		/// <summary>
		/// The group, label and button captions come from WizardsRes, and the preview's header and
		/// cell sample text comes from GlossaryRes.
		/// </summary>
		private void LocalizeComponent()
		{
			gbHeader.Text = WizardsRes.GraphicsBaseOptionsPage_gbHeaderText;
			btHeaderFont.Text = WizardsRes.GraphicsBaseOptionsPage_btHeaderFontText;
			lbHeaderTextColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbHeaderTextColorText;
			lbHeaderBackColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbHeaderBackColorText;

			gbBorders.Text = WizardsRes.GraphicsBaseOptionsPage_gbBordersText;
			lbBorderColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbBorderColorText;
			lbBorderWidth.Text = WizardsRes.GraphicsBaseOptionsPage_lbBorderWidthText;

			gbRows.Text = WizardsRes.GraphicsBaseOptionsPage_gbRowsText;			
			btRowFont.Text = WizardsRes.GraphicsBaseOptionsPage_btRowFontText;
			lbRowAltTextColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbRowAltTextColorText;
			lbRowTextColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbRowTextColorText;
			lbRowAltBackColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbRowAltBackColorText;
			lbRowBackColor.Text = WizardsRes.GraphicsBaseOptionsPage_lbRowBackColorText;

			gbPreview.Text = WizardsRes.GraphicsBaseOptionsPage_gbPreviewText;

			tablePreview.HeaderString = GlossaryRes.Column;
			tablePreview.ItemString = GlossaryRes.Text;
		}

		/// <summary>
		/// Repaints the border-width editor every time the page gains focus.
		/// </summary>
		private void BaseEditorOptionsPage_Enter(object sender, EventArgs e)
		{	
			edBorderWidth.Refresh();
		}

		/// <summary>
		/// One handler serves both font buttons, and the sender decides which font is edited. The
		/// dialog opens on the preview's current font. Cancel changes nothing; otherwise the
		/// preview, the label text and the label Tag are all updated, so a later SaveTableStyle
		/// picks up the new font.
		/// </summary>
		private void btRowFont_Click(object sender, EventArgs e)
		{
			FontDialog dlg = new FontDialog();

			bool headerFont = sender == btHeaderFont;
			dlg.Font = headerFont ? tablePreview.HeaderFont : tablePreview.TextFont;
			if(dlg.ShowDialog() == DialogResult.Cancel)
				return;
			
			if(headerFont)
			{
				tablePreview.HeaderFont = dlg.Font;
				SetFontToLabel(lbHeaderFont, dlg.Font);
			}
			else
			{
				tablePreview.TextFont = dlg.Font;
				SetFontToLabel(lbRowFont, dlg.Font);
			}
		}


		private void edBorderWidth_ValueChanged(object sender, EventArgs e)
		{
			// The spin editor's decimal value is truncated to an int for the preview, giving 1, 2
			// or 3 within the editor's range.
			tablePreview.BorderWidth = (int)edBorderWidth.Value;
		}

		static private void SetFontToLabel(Label label, Font font)
		{
			// Casting the size to int truncates it, and the doubled braces emit literal braces.
			// For example, Arial at 9.75pt Bold displays as "Arial; 9; {Bold}".
			label.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}; {1}; {{{2}}}", font.Name, (int)font.Size, font.Style);
			label.Tag = font;
		}

		#endregion

		#region ControlHandlers

		/// <summary>
		/// The sender is matched by reference against each color editor, and a sender that matches
		/// none of them is ignored.
		/// </summary>
		private void control_ColorChanged(object sender, EventArgs e)
		{
			if(sender == cbHeaderTextColor)
				tablePreview.HeaderTextColor = cbHeaderTextColor.Color;
			else if(sender == cbHeaderBackColor)
				tablePreview.HeaderBackColor = cbHeaderBackColor.Color;
			else if(sender == cbRowTextColor)
				tablePreview.RowTextColor = cbRowTextColor.Color;
			else if(sender == cbRowBackColor)
				tablePreview.RowBackColor = cbRowBackColor.Color;
			else if(sender == cbRowAltTextColor)
				tablePreview.RowAltTextColor = cbRowAltTextColor.Color;
			else if(sender == cbRowAltBackColor)
				tablePreview.AltRowBackColor = cbRowAltBackColor.Color;
			else if(sender == cbBorderColor)
				tablePreview.BorderColor = cbBorderColor.Color;
		}

		#endregion
	}
}
