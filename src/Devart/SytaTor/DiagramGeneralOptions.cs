/*
 * Edits the diagram option group (shadows, grid, grid snap and grid size, background colour) on an
 * options page. LoadToControls opens an edit copy of the "Diagram" group through the option
 * service and copies its values into the controls. ApplyChanges writes the controls back into that
 * copy and finishes the edit with apply; DiscardChanges finishes it without. The two check-box
 * handlers keep dependent controls enabled only while their parent box is checked, and the
 * defaults button resets the edit copy and reloads the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// Summary description for DiagramGeneralOptions.
	/// </summary>
	public class DiagramGeneralOptions: BaseOptionsControl
	{
		private LineControl lbTextSettingsPan;
		private Label lbSettings;
		private CheckBox chkEnableGrid;
		private CheckBox chkEnableShadows;
		private CheckBox chkEnableGridSnap;
		private Label lbGridSize;
		private DevExpress.XtraEditors.SpinEdit edGridSize;
		private DevExpress.XtraEditors.ColorEdit cbBackgroundColor;
		private Label lbBackgroundColor;
		private CheckBox chkEnableBackground;
		private Button btDefaults;

		/// <summary>
		/// Stays null because InitializeComponent never creates it; Dispose checks for that before
		/// disposing.
		/// </summary>
		System.ComponentModel.IContainer components = null;
		private DiagramOptionGroup fOptions = null;

		public DiagramGeneralOptions()
		{
			InitializeComponent();
			InitializeResources();

			// Hooked once the controls exist, so enabled states follow every later change of these
			// boxes, including changes made by InitOptions.
			chkEnableGrid.CheckedChanged += new EventHandler(checkBoxEnableGrid_CheckedChanged);
			chkEnableBackground.CheckedChanged += new EventHandler(checkBoxEnableBackground_CheckedChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbTextSettingsPan= new LineControl();
			this.lbSettings= new Label();
			this.chkEnableGrid= new System.Windows.Forms.CheckBox();
			this.chkEnableShadows= new System.Windows.Forms.CheckBox();
			this.chkEnableGridSnap= new System.Windows.Forms.CheckBox();
			this.lbGridSize= new System.Windows.Forms.Label();
			this.edGridSize= new DevExpress.XtraEditors.SpinEdit();
			this.cbBackgroundColor= new DevExpress.XtraEditors.ColorEdit();
			this.lbBackgroundColor= new System.Windows.Forms.Label();
			this.chkEnableBackground= new System.Windows.Forms.CheckBox();
			this.btDefaults= new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.cbBackgroundColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edGridSize.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.Location = new System.Drawing.Point(6, 0);
			this.lbSettings.Name= @"lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(45, 13);
			this.lbSettings.TabIndex = 0;
			// 
			// lbTextSettingsPan
			// 
			this.lbTextSettingsPan.Location = new System.Drawing.Point(54, 6);
			this.lbTextSettingsPan.Name= @"lbTextSettingsPan";
			this.lbTextSettingsPan.Size = new System.Drawing.Size(350, 2);
			// 
			// chkEnableShadows
			// 
			this.chkEnableShadows.AutoSize = true;
			this.chkEnableShadows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnableShadows.Location = new System.Drawing.Point(16, 20);
			this.chkEnableShadows.Name= @"chkEnableShadows";
			this.chkEnableShadows.Size = new System.Drawing.Size(130, 18);
			this.chkEnableShadows.TabIndex = 2;
			// 
			// chkEnableGrid
			// 
			this.chkEnableGrid.AutoSize = true;
			this.chkEnableGrid.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnableGrid.Location = new System.Drawing.Point(16, 43);
			this.chkEnableGrid.Name= @"chkEnableGrid";
			this.chkEnableGrid.Size = new System.Drawing.Size(130, 18);
			this.chkEnableGrid.TabIndex = 3;
			// 
			// chkEnableGridSnap
			// 
			this.chkEnableGridSnap.AutoSize = true;
			this.chkEnableGridSnap.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnableGridSnap.Location = new System.Drawing.Point(32,97);
			this.chkEnableGridSnap.Name= @"chkEnableGridSnap";
			this.chkEnableGridSnap.Size = new System.Drawing.Size(83, 18);
			this.chkEnableGridSnap.TabIndex = 6;
			// 
			// lbGridSize
			// 
			this.lbGridSize.AutoSize = true;
			this.lbGridSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbGridSize.Location = new System.Drawing.Point(32, 70);
			this.lbGridSize.Name= @"lbGridSize";
			this.lbGridSize.Size = new System.Drawing.Size(50, 13);
			this.lbGridSize.TabIndex = 4;
			// 
			// edGridSize
			// 
			this.edGridSize.Location = new System.Drawing.Point(130, 66);
			this.edGridSize.Name= @"edGridSize";
			this.edGridSize.Size = new System.Drawing.Size(155, 22);
			this.edGridSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											   new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edGridSize.Properties.EditMask = "d";
			this.edGridSize.Properties.IsFloatValue = false;
			this.edGridSize.Properties.Increment = 4;
			this.edGridSize.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edGridSize.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edGridSize.Properties.MinValue = 8;
			this.edGridSize.Properties.MaxValue = 200;
			this.edGridSize.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.edGridSize.TabIndex = 5;
			// 
			// chkEnableBackground
			// 
			this.chkEnableBackground.Name= @"chkEnableBackground";
			this.chkEnableBackground.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEnableBackground.AutoSize = true;
			this.chkEnableBackground.Location = new System.Drawing.Point(16, 126);
			this.chkEnableBackground.Size = new System.Drawing.Size(150, 18);
			this.chkEnableBackground.TabIndex = 7;
			// 
			// lbBackgroundColor
			// 
			this.lbBackgroundColor.Location = new System.Drawing.Point(32, 153);
			this.lbBackgroundColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBackgroundColor.Name= @"lbBackgroundColor";
			this.lbBackgroundColor.AutoSize = true;
			this.lbBackgroundColor.Size = new System.Drawing.Size(94, 13);
			this.lbBackgroundColor.TabIndex = 8;
			// 
			// cbBackgroundColor
			// 
			this.cbBackgroundColor.EditValue = System.Drawing.Color.Empty;
			this.cbBackgroundColor.Location = new System.Drawing.Point(130, 149);
			this.cbBackgroundColor.Name= @"cbBackgroundColor";
			this.cbBackgroundColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbBackgroundColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbBackgroundColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbBackgroundColor.Size = new System.Drawing.Size(155, 18);
			this.cbBackgroundColor.TabIndex = 9;
			// 
			// btDefaults
			// 
			this.btDefaults.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btDefaults.Location = new System.Drawing.Point(204, 180);
			this.btDefaults.Name= @"btDefaults";
			this.btDefaults.Size = new System.Drawing.Size(80, 23);
			this.btDefaults.TabIndex = 10;
			this.btDefaults.Click += new System.EventHandler(buttonDefaults_Click);
			// 
			// DiagramGeneralOptions
			// 
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbTextSettingsPan);
			this.Controls.Add(this.cbBackgroundColor);
			this.Controls.Add(this.lbBackgroundColor);
			this.Controls.Add(this.chkEnableBackground);
			this.Controls.Add(this.edGridSize);
			this.Controls.Add(this.lbGridSize);
			this.Controls.Add(this.chkEnableGridSnap);
			this.Controls.Add(this.chkEnableShadows);
			this.Controls.Add(this.chkEnableGrid);
			this.Controls.Add(this.btDefaults);
			this.Name= @"DiagramGeneralOptions";
			((System.ComponentModel.ISupportInitialize)(this.cbBackgroundColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edGridSize.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeResources()
		{
			btDefaults.Text = OptionsRes.DiagramGeneralOptions_btDefaultsText;
			chkEnableBackground.Text = OptionsRes.DiagramGeneralOptions_chkEnableBackgroundText;
			lbSettings.Text = OptionsRes.DiagramGeneralOptions_lbSettingsText;
			chkEnableGrid.Text = OptionsRes.DiagramGeneralOptions_chkEnableGridText;
			chkEnableShadows.Text = OptionsRes.DiagramGeneralOptions_chkEnableShadowsText;
			chkEnableGridSnap.Text = OptionsRes.DiagramGeneralOptions_chkEnableGridSnapText;
			lbGridSize.Text = OptionsRes.DiagramGeneralOptions_lbGridSizeText;
			edGridSize.Text = OptionsRes.DiagramGeneralOptions_edGridSizeText;
			lbBackgroundColor.Text = OptionsRes.DiagramGeneralOptions_lbBackgroundColorText;
		}

		#region Options data exchange

		public override void LoadToControls()
		{
			// The returned group is an edit copy, not the live group. It stays in fOptions until
			// ApplyChanges or DiscardChanges finishes the edit, and those methods and the defaults
			// button rely on this call having come first.
			fOptions = (DiagramOptionGroup)ServiceManager.Options.StartEditGroup("Diagram");

			InitOptions();
		}

		public override void ApplyChanges()
		{
			fOptions.EnableGrid = chkEnableGrid.Checked;
			fOptions.EnableShadows = chkEnableShadows.Checked;
			fOptions.EnableGridSnap = chkEnableGridSnap.Checked;
			fOptions.BackgroundColor = cbBackgroundColor.Color;
			fOptions.EnableBackground = chkEnableBackground.Checked;
			// The spin value is a decimal held to 8..200 by the designer's MinValue and MaxValue,
			// with IsFloatValue off, so the conversion yields an integer in that range.
			fOptions.GridSize = Convert.ToInt32(edGridSize.Value);

			// Passing true lets the service copy the edit copy into the live group and raise
			// OptionsChanged once the last open edit of "Diagram" finishes.
			ServiceManager.Options.FinishEditGroup("Diagram", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();

			// Passing false drops the edit copy, so none of the control values reach the live
			// group.
			ServiceManager.Options.FinishEditGroup("Diagram", false);
		}

		private void InitOptions()
		{
			chkEnableShadows.Checked = fOptions.EnableShadows;
			chkEnableGrid.Checked = fOptions.EnableGrid;
			chkEnableGridSnap.Checked = fOptions.EnableGridSnap;
			edGridSize.Value = fOptions.GridSize;
			chkEnableBackground.Checked = fOptions.EnableBackground;
			cbBackgroundColor.Color = fOptions.BackgroundColor;

			// Setting Checked fires CheckedChanged only when the value actually changes, so the
			// enabled states are set here directly to match even when a box keeps its value.
			chkEnableGridSnap.Enabled = fOptions.EnableGrid;
			edGridSize.Enabled = fOptions.EnableGrid;
			lbGridSize.Enabled = fOptions.EnableGrid;
			cbBackgroundColor.Enabled = fOptions.EnableBackground;
			lbBackgroundColor.Enabled  = fOptions.EnableBackground;
		}

		private void checkBoxEnableBackground_CheckedChanged(object sender, EventArgs e)
		{
			bool Enabled = chkEnableBackground.Checked;

			cbBackgroundColor.Enabled = Enabled;
			lbBackgroundColor.Enabled  = Enabled;
		}

		private void checkBoxEnableGrid_CheckedChanged(object sender, EventArgs e)
		{
			bool Enabled = chkEnableGrid.Checked;

			chkEnableGridSnap.Enabled = Enabled;
			edGridSize.Enabled = Enabled;
			lbGridSize.Enabled = Enabled;
		}

		private void buttonDefaults_Click(object sender, System.EventArgs e)
		{
			// Resets only the edit copy; the live group changes only if the page is applied
			// afterwards.
			fOptions.SetDefaults();

			InitOptions();
		}
		#endregion

		public override string HelpKeyword { get { return CommonHelpKeywords.OptionsDiagramGeneral; } }

	}
}
