/*
 * Options page for code-completion settings in the "Language" option group. The constructor builds
 * the checkboxes, sets their texts from OptionsRes and adjusts one for a particular product
 * language. LoadToControls opens an edit session with StartEditGroup and copies eight boolean
 * settings into checkboxes. ApplyChanges copies them back and commits with FinishEditGroup(true),
 * and DiscardChanges ends the session with FinishEditGroup(false). Either of the last two needs
 * LoadToControls to have run first, because languageOptions stays null until then.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class TextEditorCompletionOptions : BaseOptionsControl
	{
		private System.Windows.Forms.Label lbSettings;
		private LineControl lbSettingsPan;
		private System.Windows.Forms.CheckBox chkSortColumns;
		private System.Windows.Forms.CheckBox chkBreakLine;
		private System.Windows.Forms.CheckBox chkLoadDbCompletions;
		private LineControl lbInsertOptionsPan;
		private System.Windows.Forms.Label lbInsertOptions;
		private System.Windows.Forms.CheckBox chkSpaceCommit;
		private System.Windows.Forms.CheckBox chkSmartVarParams;
		private System.Windows.Forms.CheckBox chkSmartBuiltIns;
		private System.Windows.Forms.CheckBox chkSmartIdentifiers;
		private System.Windows.Forms.CheckBox chkSmartKeywords;
		private System.Windows.Forms.Label lbSmartFormatting;
		private LineControl lbSmartFormattingPan;

        /// <summary>
        /// Set only by LoadToControls, and used by ApplyChanges to write the settings back.
        /// </summary>
        private LanguageOptionGroup languageOptions = null;

		public TextEditorCompletionOptions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitResources();
            IProductInfo info = ServiceManager.Shell.ProductInfo;
            // When the product language value is 1049, the break-line checkbox is made 32 pixels
            // tall and moved up 4 pixels. Suspending layout applies both changes in one batch.
            if (info != null && (int)info.Language == 1049)
            {
                this.SuspendLayout();
                this.chkBreakLine.Height = 32;
                this.chkBreakLine.Top -= 4;
                this.ResumeLayout(false);
            }
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbSettingsPan = new LineControl();
			this.chkSortColumns = new System.Windows.Forms.CheckBox();
			this.chkBreakLine = new System.Windows.Forms.CheckBox();
			this.chkLoadDbCompletions = new System.Windows.Forms.CheckBox();
			this.lbInsertOptionsPan = new LineControl();
			this.lbInsertOptions = new System.Windows.Forms.Label();
			this.chkSpaceCommit = new System.Windows.Forms.CheckBox();
			this.chkSmartVarParams = new System.Windows.Forms.CheckBox();
			this.chkSmartBuiltIns = new System.Windows.Forms.CheckBox();
			this.chkSmartIdentifiers = new System.Windows.Forms.CheckBox();
			this.chkSmartKeywords = new System.Windows.Forms.CheckBox();
			this.lbSmartFormatting = new System.Windows.Forms.Label();
			this.lbSmartFormattingPan = new LineControl();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(0, 13);
			this.lbSettings.TabIndex = 100;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// chkSortColumns
			// 
			this.chkSortColumns.AutoSize = true;
			this.chkSortColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSortColumns.Location = new System.Drawing.Point(16, 40);
			this.chkSortColumns.Name = "chkSortColumns";
			this.chkSortColumns.TabIndex = 2;
			// 
			// chkBreakLine
			// 
			this.chkBreakLine.AutoSize = true;
			this.chkBreakLine.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBreakLine.Location = new System.Drawing.Point(16, 108);
			this.chkBreakLine.Name = "chkBreakLine";
			this.chkBreakLine.TabIndex = 4;
			// 
			// chkLoadDbCompletions
			// 
			this.chkLoadDbCompletions.AutoSize = true;
			this.chkLoadDbCompletions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLoadDbCompletions.Location = new System.Drawing.Point(16, 16);
			this.chkLoadDbCompletions.Name = "chkLoadDbCompletions";
			this.chkLoadDbCompletions.TabIndex = 1;
			// 
			// lbInsertOptionsPan
			// 
			this.lbInsertOptionsPan.Location = new System.Drawing.Point(52, 76);
			this.lbInsertOptionsPan.Name = "lbInsertOptionsPan";
			this.lbInsertOptionsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// lbInsertOptions
			// 
			this.lbInsertOptions.AutoSize = true;
			this.lbInsertOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInsertOptions.Location = new System.Drawing.Point(8, 68);
			this.lbInsertOptions.Name = "lbInsertOptions";
			this.lbInsertOptions.Size = new System.Drawing.Size(0, 13);
			this.lbInsertOptions.TabIndex = 100;
			// 
			// chkSpaceCommit
			// 
			this.chkSpaceCommit.AutoSize = true;
			this.chkSpaceCommit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSpaceCommit.Location = new System.Drawing.Point(16, 84);
			this.chkSpaceCommit.Name = "chkSpaceCommit";
			this.chkSpaceCommit.TabIndex = 3;
			// 
			// chkSmartVarParams
			// 
			this.chkSmartVarParams.AutoSize = true;
			this.chkSmartVarParams.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartVarParams.Location = new System.Drawing.Point(178, 177);
			this.chkSmartVarParams.Name = "chkSmartVarParams";
			this.chkSmartVarParams.TabIndex = 106;
			// 
			// chkSmartBuiltIns
			// 
			this.chkSmartBuiltIns.AutoSize = true;
			this.chkSmartBuiltIns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartBuiltIns.Location = new System.Drawing.Point(178, 153);
			this.chkSmartBuiltIns.Name = "chkSmartBuiltIns";
			this.chkSmartBuiltIns.TabIndex = 105;
			// 
			// chkSmartIdentifiers
			// 
			this.chkSmartIdentifiers.AutoSize = true;
			this.chkSmartIdentifiers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartIdentifiers.Location = new System.Drawing.Point(16, 177);
			this.chkSmartIdentifiers.Name = "chkSmartIdentifiers";
			this.chkSmartIdentifiers.TabIndex = 104;
			// 
			// chkSmartKeywords
			// 
			this.chkSmartKeywords.AutoSize = true;
			this.chkSmartKeywords.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartKeywords.Location = new System.Drawing.Point(16, 153);
			this.chkSmartKeywords.Name = "chkSmartKeywords";
			this.chkSmartKeywords.TabIndex = 103;
			// 
			// lbSmartFormatting
			// 
			this.lbSmartFormatting.AutoSize = true;
			this.lbSmartFormatting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSmartFormatting.Location = new System.Drawing.Point(8, 136);
			this.lbSmartFormatting.Name = "lbSmartFormatting";
			this.lbSmartFormatting.Size = new System.Drawing.Size(0, 13);
			this.lbSmartFormatting.TabIndex = 101;
			// 
			// lbSmartFormattingPan
			// 
			this.lbSmartFormattingPan.Location = new System.Drawing.Point(52, 144);
			this.lbSmartFormattingPan.Name = "lbSmartFormattingPan";
			this.lbSmartFormattingPan.Size = new System.Drawing.Size(352, 2);
			// 
			// TextEditorCompletionOptions
			// 
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.chkSmartVarParams);
			this.Controls.Add(this.chkSmartBuiltIns);
			this.Controls.Add(this.chkSmartIdentifiers);
			this.Controls.Add(this.chkSmartKeywords);
			this.Controls.Add(this.chkSpaceCommit);
			this.Controls.Add(this.chkSortColumns);
			this.Controls.Add(this.chkBreakLine);
			this.Controls.Add(this.chkLoadDbCompletions);
			this.Controls.Add(this.lbSmartFormatting);
			this.Controls.Add(this.lbSmartFormattingPan);
			this.Controls.Add(this.lbInsertOptions);
			this.Controls.Add(this.lbInsertOptionsPan);
			this.Name = "TextEditorCompletionOptions";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs after InitializeComponent because the controls must exist before their texts are
		/// set. The three section labels are AutoSize with zero designer width, so their size comes
		/// from these texts.
		/// </summary>
		private void InitResources()
		{
			this.chkSmartVarParams.Text = OptionsRes.TextEditorCompletionOptions_chkSmartVarParamsText;
			this.chkSmartBuiltIns.Text = OptionsRes.TextEditorCompletionOptions_chkSmartBuiltInsText;
			this.chkSmartIdentifiers.Text = OptionsRes.TextEditorCompletionOptions_chkSmartIdentifiersText;
			this.chkSmartKeywords.Text = OptionsRes.TextEditorCompletionOptions_chkSmartKeywordsText;
			this.lbSmartFormatting.Text = OptionsRes.TextEditorCompletionOptions_lbSmartFormattingText;
			this.lbSettings.Text = OptionsRes.TextEditorCompletionOptions_lbSettingsText;
			this.chkSortColumns.Text = OptionsRes.TextEditorCompletionOptions_chkSortColumnsText;
			this.chkBreakLine.Text = OptionsRes.TextEditorCompletionOptions_chkBreakLineText;
			this.chkLoadDbCompletions.Text = OptionsRes.TextEditorCompletionOptions_chkLoadDbCompletionsText;
			this.lbInsertOptions.Text = OptionsRes.TextEditorCompletionOptions_lbInsertOptionsText;
			this.chkSpaceCommit.Text = OptionsRes.TextEditorCompletionOptions_chkSpaceCommitText;
		}

		public override string HelpKeyword
		{
			get { return CommonHelpKeywords.OptionsTextEditorCompletion; }
		}

		public override void LoadToControls()
		{
			languageOptions = (LanguageOptionGroup)ServiceManager.Options.StartEditGroup("Language");
			// Each checkbox is mapped one to one onto a LanguageOptionGroup property, and
			// ApplyChanges writes the same eight back in the same pairing.
			chkLoadDbCompletions.Checked = languageOptions.LoadDbCompletions;
			chkSortColumns.Checked = languageOptions.SortColumns;
			chkBreakLine.Checked = languageOptions.BreakAfterCommit;
			chkSpaceCommit.Checked = languageOptions.CommittedBySpace;
			chkSmartIdentifiers.Checked = languageOptions.SmartIdentifiers;
			chkSmartKeywords.Checked = languageOptions.SmartKeywords;
			chkSmartBuiltIns.Checked = languageOptions.SmartBuiltins;
			chkSmartVarParams.Checked = languageOptions.SmartVariableAndParameters;
		}

		public override void ApplyChanges()
		{
			languageOptions.LoadDbCompletions = chkLoadDbCompletions.Checked;
			languageOptions.SortColumns = chkSortColumns.Checked;
			languageOptions.BreakAfterCommit = chkBreakLine.Checked;
			languageOptions.CommittedBySpace = chkSpaceCommit.Checked;
			languageOptions.SmartIdentifiers = chkSmartIdentifiers.Checked;
			languageOptions.SmartKeywords = chkSmartKeywords.Checked;
			languageOptions.SmartBuiltins = chkSmartBuiltIns.Checked;
			languageOptions.SmartVariableAndParameters = chkSmartVarParams.Checked;

            // Passing true commits the edits made to the group since StartEditGroup.
            ServiceManager.Options.FinishEditGroup("Language", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges ();
            // Passing false ends the session without keeping the edits.
            ServiceManager.Options.FinishEditGroup("Language", false);
		}
	}
}
