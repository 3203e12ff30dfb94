/*
 * Lets the user choose the data editor's date edit format and previews it on a test date editor.
 * The user can type a .NET date format string or pick one of the standard specifiers from a list.
 * LoadToControls opens the shared "DataEditor" option group and shows its format. ApplyChanges
 * writes the trimmed text back and commits the group, and DiscardChanges closes it without saving.
 * The text box and the list keep each other in step through their change handlers, and fFillSkip
 * stops the list from writing back while the text handler is moving its selection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

internal class DataEditorFormatOptions : BaseOptionsControl
{
	private System.Windows.Forms.TextBox edEditFormat;
	private System.Windows.Forms.ListBox lbxPredefinedFormats;
	private System.Windows.Forms.Label lbEditFormat;
	private System.Windows.Forms.Label lbPredefinedFormats;
	private System.Windows.Forms.Label lbTestInput;
	private LineControl lbSettingsPan;
    private System.Windows.Forms.Label lbDateFormatSettings;
    private TextEdit edTestInput;
	/// <summary>
	/// True only while edEditFormat_TextChanged changes the list selection, so that
	/// lbxPredefinedFormats_SelectedIndexChanged does not overwrite what the user typed.
	/// </summary>
	private bool fFillSkip;
	private System.ComponentModel.IContainer components = null;
	private DataEditorOptionGroup optionsGroup = null;
	/// <summary>
	/// Standard DateTime format specifiers in the same order as the list items added in the
	/// constructor, so list index i stands for formats[i]; index 7 is "G".
	/// </summary>
	private string[] formats = new string[]{"d", "D", "t", "T", "f", "F", "g", "G",  "m", "r", "s", "u", "y"};

	public DataEditorFormatOptions()
	{
		this.InitializeComponent();
		this.LocalizeControl();
		// The current time gives the test editor a value to show through the chosen format mask.
		edTestInput.EditValue = DateTime.Now;
		edTestInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
		edTestInput.Properties.Mask.BeepOnError = true;
        ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        edTestInput.Properties.ReadOnly = false;

		lbxPredefinedFormats.Items.AddRange(new object[] {SR.ShortDate,
                                                            SR.LongDate,
                                                            SR.ShortTime,
                                                            SR.LongTime,
															SR.FullDatetimeShortTime,
                                                            SR.FullDateTimeLongTime,
                                                            SR.GeneralDateTimeShortTime,
                                                            SR.GeneralDateTimeLongTime,
                                                            SR.MounthDay,
                                                            SR.RFC1123,
                                                            SR.SortableDateTime,
                                                            SR.UniversalSortableDateTime,
                                                            SR.YearMounth});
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
			return CommonHelpKeywords.OptionsDataEditorFormat;
		}
	}

	public override void LoadToControls()
	{
		// Must run before ApplyChanges or DiscardChanges, which use optionsGroup and finish this
		// same group.
		optionsGroup = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor"); 

		base.LoadToControls ();
		string sFormat = optionsGroup.DateEditFormat;
		// An empty stored format falls back to "G", the same default that ApplyChanges and the
		// text handler use.
		if ("" == sFormat)
			sFormat = "G";
		edEditFormat.Text = sFormat;
	}

	/// <summary>
	/// Applies a changes to settings.
	/// </summary>
	public override void ApplyChanges()
	{
		base.ApplyChanges ();
		// Whitespace-only text is saved as "G"; any other text is stored trimmed.
		string sFormat = edEditFormat.Text.Trim();
		if ("" == sFormat)
			sFormat = "G";
		optionsGroup.DateEditFormat = sFormat;

		ServiceManager.Options.FinishEditGroup("DataEditor", true);
	}

	public override void DiscardChanges()
	{
		base.DiscardChanges ();
		ServiceManager.Options.FinishEditGroup("DataEditor", false);
	}

	private void InitializeComponent()
	{
		this.edEditFormat = new System.Windows.Forms.TextBox();
		this.lbxPredefinedFormats = new System.Windows.Forms.ListBox();
		this.lbEditFormat = new System.Windows.Forms.Label();
		this.lbPredefinedFormats = new System.Windows.Forms.Label();
		this.lbTestInput = new System.Windows.Forms.Label();
		this.lbDateFormatSettings = new System.Windows.Forms.Label();
		this.lbSettingsPan = new Devart.SytaTor.LineControl();
		this.edTestInput = new DevExpress.XtraEditors.TextEdit();
		((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).BeginInit();
		this.SuspendLayout();
		// 
		// edEditFormat
		// 
		this.edEditFormat.Location = new System.Drawing.Point(16, 38);
		this.edEditFormat.Name = "edEditFormat";
		this.edEditFormat.Size = new System.Drawing.Size(272, 20);
		this.edEditFormat.TabIndex = 0;
		this.edEditFormat.Text = "";
		this.edEditFormat.TextChanged += new System.EventHandler(this.edEditFormat_TextChanged);
		// 
		// lbxPredefinedFormats
		// 
		this.lbxPredefinedFormats.Location = new System.Drawing.Point(16, 83);
		this.lbxPredefinedFormats.Name = "lbxPredefinedFormats";
		this.lbxPredefinedFormats.Size = new System.Drawing.Size(272, 95);
		this.lbxPredefinedFormats.TabIndex = 1;
		this.lbxPredefinedFormats.SelectedIndexChanged += new System.EventHandler(this.lbxPredefinedFormats_SelectedIndexChanged);
		// 
		// lbEditFormat
		// 
		this.lbEditFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbEditFormat.Location = new System.Drawing.Point(16, 23);
		this.lbEditFormat.Name = "lbEditFormat";
		this.lbEditFormat.TabIndex = 3;
		// 
		// lbPredefinedFormats
		// 
		this.lbPredefinedFormats.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbPredefinedFormats.Location = new System.Drawing.Point(16, 68);
        this.lbPredefinedFormats.Name = "lbPredefinedFormats";
		this.lbPredefinedFormats.TabIndex = 4;
        this.lbPredefinedFormats.Size = new System.Drawing.Size(300, 16);
		// 
		// lbTestInput
		// 
		this.lbTestInput.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbTestInput.Location = new System.Drawing.Point(16, 188);
		this.lbTestInput.Name = "lbTestInput";
		this.lbTestInput.TabIndex = 5;
		// 
		// lbDateFormatSettings
		// 
        this.lbDateFormatSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbDateFormatSettings.AutoSize = true;
        this.lbDateFormatSettings.Location = new System.Drawing.Point(8, 0);
        this.lbDateFormatSettings.Name = "lbDateFormatSettings";
		this.lbDateFormatSettings.Size = new System.Drawing.Size(88, 16);
		this.lbDateFormatSettings.TabIndex = 0;
		// 
		// lbSettingsPan
		// 
        this.lbSettingsPan.Location = new System.Drawing.Point(56, 6);
        this.lbSettingsPan.Name = "lbSettingsPan";
        this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
		// 
		// edTestInput
		// 
        this.edTestInput.EditValue = "";
        this.edTestInput.Location = new System.Drawing.Point(16, 203);
        this.edTestInput.Name = "edTestInput";
        this.edTestInput.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
        this.edTestInput.Properties.Mask.UseMaskAsDisplayFormat = true;
        this.edTestInput.Size = new System.Drawing.Size(272, 22);
        this.edTestInput.TabIndex = 105;
		// 
		// DataEditorFormatOptions
		// 
        this.Controls.Add(this.lbDateFormatSettings);
        this.Controls.Add(this.lbSettingsPan);
        this.Controls.Add(this.edTestInput);
        this.Controls.Add(this.lbTestInput);
        this.Controls.Add(this.lbxPredefinedFormats);
        this.Controls.Add(this.lbPredefinedFormats);
        this.Controls.Add(this.edEditFormat);
        this.Controls.Add(this.lbEditFormat);
        this.Name = "DataEditorFormatOptions";
        ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).EndInit();
        this.ResumeLayout(false);

	}

	private void LocalizeControl()
	{
		lbEditFormat.Text = OptionsRes.DataEditorFormatOptions_lbEditFormatText;
		lbPredefinedFormats.Text = OptionsRes.DataEditorFormatOptions_lbPredefinedFormatsText;
		lbTestInput.Text = OptionsRes.DataEditorFormatOptions_lbTestInputText;
		lbDateFormatSettings.Text = OptionsRes.DataEditorFormatOptions_lbDateFormatSettingsText;
	}
	private void lbxPredefinedFormats_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// SelectedIndex is -1 when no item is selected; the flag is set while the text handler
		// itself is moving the selection.
		if (lbxPredefinedFormats.SelectedIndex>=0 && !fFillSkip)
			edEditFormat.Text = formats[lbxPredefinedFormats.SelectedIndex];
	}

	private void edEditFormat_TextChanged(object sender, System.EventArgs e)
	{
		string s = edEditFormat.Text.Trim();
		fFillSkip = true;
		// Clearing the box selects "G" at index 7, but because fFillSkip is set, the list handler
		// leaves the box empty rather than filling in "G".
		if (s == string.Empty)
			lbxPredefinedFormats.SelectedIndex = 7; 
		else 
		{
			// Text that matches no specifier, such as "dd.MM.yyyy", leaves no list item selected.
			// Matching is exact and case-sensitive, so "d" and "D" select different items.
			lbxPredefinedFormats.SelectedIndex = -1;
			for (int i = 0; i < formats.Length; i++)
			{
				if (formats[i] == s)
				{
					lbxPredefinedFormats.SelectedIndex = i;
					break;
				}
			}
		}
		// The untrimmed text becomes the test editor's mask, so the preview follows every
		// keystroke.
		edTestInput.Properties.Mask.EditMask = edEditFormat.Text;
		fFillSkip = false;
	}

}
