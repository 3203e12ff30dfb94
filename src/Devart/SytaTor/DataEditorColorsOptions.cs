/*
 * Edits the data editor's grid colors: six row or cell styles, each with a background and a text
 * color, held as twelve colors while the page is open. LoadToControls opens the shared
 * "DataEditor" option group, copies its colors into the colors array and fills the style combo.
 * Picking a style loads its pair into the two color editors, whose change handlers write edits
 * back into the array and recolor the sample label. ApplyChanges copies the array into the group
 * and commits it, and DiscardChanges closes the group without saving.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.SytaTor.Utils ;

namespace Devart.SytaTor
{
	public class DataEditorColorsOptions : BaseOptionsControl
	{
		private System.Windows.Forms.Label label17;
		private LineControl label18;
		private DevExpress.XtraEditors.ComboBoxEdit edStyle;
		private System.Windows.Forms.Label lbStyle;
		private DevExpress.XtraEditors.ColorEdit edBackColor;
		private System.Windows.Forms.Label lbBackColor;
		private DevExpress.XtraEditors.ColorEdit edForeColor;
		private System.Windows.Forms.Label lbForeColor;
		private System.Windows.Forms.Label lbItemSample;
		private System.Windows.Forms.Label lbSampleText;
		private System.ComponentModel.IContainer components = null;
		private DataEditorOptionGroup optionsGroup = null;
		/// <summary>
		/// Holds one pair per style: colors[2*i] is the background and colors[2*i+1] the text color
		/// of style i, in the order FillStyleBox adds the styles. For example, OddRows at index 4
		/// uses colors[8] and colors[9].
		/// </summary>
		private Color[] colors = new Color[12];
		/// <summary>
		/// Starts true so that AdjustControls does nothing until the constructor has built and
		/// localized the controls; AdjustControls sets it back to true after its single run.
		/// </summary>
		private bool autoscrollchanged = true;

		public DataEditorColorsOptions()
		{
			this.InitializeComponent();
			this.LocalizeControl();

			autoscrollchanged = false;
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null ) 
				components.Dispose();
			base.Dispose( disposing );
		}

		public override string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.OptionsDataEditorColors;
			}
		}

		/// <summary>
		/// Loads values of the options from the options service.
		/// </summary>
		public override void LoadToControls()
		{
			// Must run before ApplyChanges, which writes into this group and finishes it.
			optionsGroup = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor"); 

			colors[0] = optionsGroup.EvenRowBackColor;
			colors[1] = optionsGroup.EvenRowForeColor;
			colors[2] = optionsGroup.FocusedCellBackColor;
			colors[3] = optionsGroup.FocusedCellForeColor;
			colors[4] = optionsGroup.FocusedRowBackColor;
			colors[5] = optionsGroup.FocusedRowForeColor;
			colors[6] = optionsGroup.InactiveRowBackColor;
			colors[7] = optionsGroup.InactiveRowForeColor;
			colors[8] = optionsGroup.OddRowBackColor;
			colors[9] = optionsGroup.OddRowForeColor;
			colors[10] = optionsGroup.SelectedRowBackColor;
			colors[11] = optionsGroup.SelectedRowForeColor;

			// Runs after the array is filled, because selecting the first style reads from it.
			FillStyleBox();
		}

		/// <summary>
		/// Applies a changes to settings.
		/// </summary>
		public override void ApplyChanges()
		{
			// Uses the same index order as LoadToControls, so each value returns to the property
			// it came from.
			optionsGroup.EvenRowBackColor = colors[0];
			optionsGroup.EvenRowForeColor = colors[1];
			optionsGroup.FocusedCellBackColor = colors[2];
			optionsGroup.FocusedCellForeColor = colors[3];
			optionsGroup.FocusedRowBackColor = colors[4];
			optionsGroup.FocusedRowForeColor = colors[5];
			optionsGroup.InactiveRowBackColor = colors[6];
			optionsGroup.InactiveRowForeColor = colors[7];
			optionsGroup.OddRowBackColor = colors[8];
			optionsGroup.OddRowForeColor = colors[9];
			optionsGroup.SelectedRowBackColor = colors[10];
			optionsGroup.SelectedRowForeColor = colors[11];

			ServiceManager.Options.FinishEditGroup("DataEditor", true);
		}
		public override void DiscardChanges()
		{
			base.DiscardChanges ();
			ServiceManager.Options.FinishEditGroup("DataEditor", false);
		}
		protected override void AdjustControls()
		{
			if (ServiceManager.Shell.IdeType == "VS" && !autoscrollchanged)
			{
				// Lays the style and color editors out in two equal columns with 16-pixel margins
				// and a 16-pixel gap. For a page width of 440, nWidth is 408 and dif is 196, so
				// the left column spans 16 to 212 and the right column spans 228 to 424.
				int nWidth = BaseOptionsControl.DefaultPageSize.Width - 32;
				int dif = (nWidth - 16) / 2;

				lbForeColor.Left = BaseOptionsControl.DefaultPageSize.Width - 16 - dif;
				edStyle.Width = edBackColor.Width = edForeColor.Width = dif;
				edStyle.Left = edBackColor.Left = lbStyle.Left = lbBackColor.Left = 16;
				edForeColor.Left = lbForeColor.Left;
				lbItemSample.Left = lbSampleText.Left = 16;
				lbItemSample.Width = nWidth;

				// Keeps the layout from being redone on later calls.
				autoscrollchanged = true;
			}
		}

		private void InitializeComponent()
		{
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new LineControl();
			this.edStyle = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbStyle = new System.Windows.Forms.Label();
			this.edBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbBackColor = new System.Windows.Forms.Label();
			this.edForeColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbForeColor = new System.Windows.Forms.Label();
			this.lbItemSample = new System.Windows.Forms.Label();
			this.lbSampleText = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.edStyle.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edBackColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edForeColor.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label17.Location = new System.Drawing.Point(8, 0);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(45, 13);
			this.label17.TabIndex = 15;
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(52, 6);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(352, 2);
			// 
			// edStyle
			// 
			this.edStyle.Location = new System.Drawing.Point(16, 40);
			this.edStyle.Name = "edStyle";
			this.edStyle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.edStyle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.edStyle.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.edStyle.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edStyle.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.edStyle.Size = new System.Drawing.Size(180, 20);
			this.edStyle.TabIndex = 1;
			this.edStyle.SelectedIndexChanged += new System.EventHandler(this.edStyle_SelectedIndexChanged);
			// 
			// lbStyle
			// 
			this.lbStyle.AutoSize = true;
			this.lbStyle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStyle.Location = new System.Drawing.Point(16, 22);
			this.lbStyle.Name = "lbStyle";
			this.lbStyle.Size = new System.Drawing.Size(66, 13);
			this.lbStyle.TabIndex = 0;
			// 
			// edBackColor
			// 
			this.edBackColor.EditValue = System.Drawing.Color.Empty;
			this.edBackColor.Location = new System.Drawing.Point(16, 88);
			this.edBackColor.Name = "edBackColor";
			this.edBackColor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.edBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.edBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.edBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edBackColor.Size = new System.Drawing.Size(180, 20);
			this.edBackColor.TabIndex = 3;
			this.edBackColor.EditValueChanged += new System.EventHandler(this.edBackColor_EditValueChanged);
			// 
			// lbBackColor
			// 
			this.lbBackColor.AutoSize = true;
			this.lbBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBackColor.Location = new System.Drawing.Point(16, 70);
			this.lbBackColor.Name = "lbBackColor";
			this.lbBackColor.Size = new System.Drawing.Size(90, 13);
			this.lbBackColor.TabIndex = 2;
			// 
			// edForeColor
			// 
			this.edForeColor.EditValue = System.Drawing.Color.Empty;
			this.edForeColor.Location = new System.Drawing.Point(212, 88);
			this.edForeColor.Name = "edForeColor";
			this.edForeColor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.edForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.edForeColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.edForeColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edForeColor.Size = new System.Drawing.Size(180, 20);
			this.edForeColor.TabIndex = 5;
			this.edForeColor.EditValueChanged += new System.EventHandler(this.edForeColor_EditValueChanged);
			// 
			// lbForeColor
			// 
			this.lbForeColor.AutoSize = true;
			this.lbForeColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbForeColor.Location = new System.Drawing.Point(212, 70);
			this.lbForeColor.Name = "lbForeColor";
			this.lbForeColor.Size = new System.Drawing.Size(84, 13);
			this.lbForeColor.TabIndex = 4;
			// 
			// lbItemSample
			// 
			this.lbItemSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbItemSample.Location = new System.Drawing.Point(16, 152);
			this.lbItemSample.Name = "lbItemSample";
			this.lbItemSample.Size = new System.Drawing.Size(376, 48);
			this.lbItemSample.TabIndex = 7;
			this.lbItemSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbSampleText
			// 
			this.lbSampleText.AutoSize = true;
			this.lbSampleText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSampleText.Location = new System.Drawing.Point(16, 134);
			this.lbSampleText.Name = "lbSampleText";
			this.lbSampleText.Size = new System.Drawing.Size(45, 13);
			this.lbSampleText.TabIndex = 6;
			// 
			// DataEditorColorsOptions
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label17,
																		  this.label18,
																		  this.edStyle,
																		  this.lbStyle,
																		  this.edBackColor,
																		  this.lbBackColor,
																		  this.edForeColor,
																		  this.lbForeColor,
																		  this.lbItemSample,
																		  this.lbSampleText});
			this.Name = "DataEditorColorsOptions";
			((System.ComponentModel.ISupportInitialize)(this.edStyle.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edForeColor.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		private void LocalizeControl()
		{
			label17.Text = OptionsRes.DataEditorColorsOptions_label17Text;
			lbStyle.Text = OptionsRes.DataEditorColorsOptions_lbStyleText;
			lbBackColor.Text = OptionsRes.DataEditorColorsOptions_lbBackColorText;
			lbForeColor.Text = OptionsRes.DataEditorColorsOptions_lbForeColorText;
			lbItemSample.Text = OptionsRes.DataEditorColorsOptions_lbItemSampleText;
			lbSampleText.Text = OptionsRes.DataEditorColorsOptions_lbSampleTextText;
		}

		/// <summary>
		/// Fills style combobox
		/// </summary>
		private void FillStyleBox()
		{
			edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_EvenRows);
			edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_FocusedCell);
			edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_FocusedRow);
			edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_InactiveSelectedRow);
			edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_OddRows);
			edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_SelectedRow);

			// Selecting index 0 fires edStyle_SelectedIndexChanged, which loads the EvenRows pair
			// into the editors and from there into the sample.
			edStyle.SelectedIndex = 0;
		}



		private void edBackColor_EditValueChanged(object sender, EventArgs e)
		{
			// Stores the picked color in the background slot of the style currently shown in
			// edStyle.
			colors[edStyle.SelectedIndex * 2] = edBackColor.Color;
			lbItemSample.BackColor = edBackColor.Color;
		}
		private void edStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting EditValue raises the color editors' change handlers, which store the same
			// colors back into the array and repaint lbItemSample for the newly selected style.
			edBackColor.EditValue = colors[edStyle.SelectedIndex * 2];
			edForeColor.EditValue = colors[edStyle.SelectedIndex * 2 + 1];
		}

		private void edForeColor_EditValueChanged(object sender, EventArgs e)
		{
			// Stores the picked color in the text slot of the current style, next to its
			// background at the even index.
			colors[edStyle.SelectedIndex * 2 + 1] = edForeColor.Color;
			lbItemSample.ForeColor = edForeColor.Color;
		}
	}
}
