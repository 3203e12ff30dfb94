/*
 * Builds a Windows Forms options page with four checkboxes for outlining and syntax display, bound
 * to the "Language" option group. The constructor builds the controls and then sets their texts
 * from OptionsRes. LoadToControls starts an edit of the group through ServiceManager.Options,
 * keeps the returned object and copies four of its flags into the checkboxes. ApplyChanges writes
 * the flags back and finishes the edit with true. DiscardChanges finishes it with false.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	public class TextEditorAdvancedOptions : BaseOptionsControl
	{
		#region Fields

		#region Factory
		private System.ComponentModel.IContainer components = null;
		// Constructors and Destructors
		public TextEditorAdvancedOptions()
		{
			InitializeComponent();
			// This must follow InitializeComponent, because it sets the Text of controls that
			// InitializeComponent creates.
			InitializeInternationalize();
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

		// Initialization methods
		private void InitializeComponent()
		{
			this.lbOutlining = new System.Windows.Forms.Label();
			this.lbOutliningPan = new LineControl();
			this.cbOuliningOnOpen = new System.Windows.Forms.CheckBox();
			this.cbCollapseRegionsOnOpen = new System.Windows.Forms.CheckBox();
			this.lbSyntax = new System.Windows.Forms.Label();
			this.lbSyntaxPan = new LineControl();
			this.cbHighlightSelects = new System.Windows.Forms.CheckBox();
			this.cbUnderlineSyntaxErrors = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// lbOutlining
			lbOutlining.AutoSize = true;
			lbOutlining.FlatStyle = FlatStyle.System;
			lbOutlining.Location = new Point(8, 0);
			lbOutlining.Name = "lbOutlining";
			lbOutlining.Size = new Size(0, 16);
			lbOutlining.TabIndex = 100;
			// lbOutliningPan
			lbOutliningPan.Location = new Point(60, 6);
			lbOutliningPan.Name = "lbIndentPan";
			lbOutliningPan.Size = new Size(344, 2);
			// cbOuliningOnOpen
			cbOuliningOnOpen.AutoSize = true;
			cbOuliningOnOpen.FlatStyle = FlatStyle.System;
			cbOuliningOnOpen.Location = new Point(16, 16);
			cbOuliningOnOpen.Name = "cbOuliningOnOpen";
			cbOuliningOnOpen.TabIndex = 101;
			// cbCollapseRegionsOnOpen
			cbCollapseRegionsOnOpen.AutoSize = true;
			cbCollapseRegionsOnOpen.FlatStyle = FlatStyle.System;
			cbCollapseRegionsOnOpen.Location = new Point(16, 37);
			cbCollapseRegionsOnOpen.Name = "cbCollapseRegionsOnOpen";
			cbCollapseRegionsOnOpen.TabIndex = 102;
			// lbSyntax
			lbSyntax.AutoSize = true;
			lbSyntax.FlatStyle = FlatStyle.System;
			lbSyntax.Location = new Point(8, 72);
			lbSyntax.Name = "lbSyntax";
			lbSyntax.Size = new Size(0, 16);
			lbSyntax.TabIndex = 104;
			// lbSyntaxPan
			lbSyntaxPan.Location = new Point(52, 80);
			lbSyntaxPan.Name = "lbSyntaxPan";
			lbSyntaxPan.Size = new Size(352, 2);
			// cbHighlightSelects
			cbHighlightSelects.AutoSize = true;
			cbHighlightSelects.FlatStyle = FlatStyle.System;
			cbHighlightSelects.Checked = true;
			cbHighlightSelects.CheckState = CheckState.Checked;
			cbHighlightSelects.Location = new Point(16, 88);
			cbHighlightSelects.Name = "cbHighlightSelects";
			cbHighlightSelects.TabIndex = 105;
			// cbUnderlineSyntaxErrors
			cbUnderlineSyntaxErrors.AutoSize = true;
			cbUnderlineSyntaxErrors.FlatStyle = FlatStyle.System;
			cbUnderlineSyntaxErrors.Checked = true;
			cbUnderlineSyntaxErrors.CheckState = CheckState.Checked;
			cbUnderlineSyntaxErrors.Location = new Point(16, 109);
			cbUnderlineSyntaxErrors.Name = "cbUnderlineSyntaxErrors";
			cbUnderlineSyntaxErrors.TabIndex = 108;
			// TextEditorFormatOptions
			Controls.Add(cbUnderlineSyntaxErrors);
			Controls.Add(cbHighlightSelects);
			Controls.Add(lbSyntax);
			Controls.Add(lbSyntaxPan);
			Controls.Add(cbCollapseRegionsOnOpen);
			Controls.Add(cbOuliningOnOpen);
			Controls.Add(lbOutlining);
			Controls.Add(lbOutliningPan);
			Name = "TextEditorFormatOptions";
			ResumeLayout(false);
		}
		#endregion
		#region Controls elements
		private LineControl lbOutliningPan;
		private System.Windows.Forms.Label lbOutlining;
		private System.Windows.Forms.CheckBox cbOuliningOnOpen;
		private System.Windows.Forms.CheckBox cbCollapseRegionsOnOpen;
		private System.Windows.Forms.CheckBox cbUnderlineSyntaxErrors;
		private LineControl lbSyntaxPan;
		private System.Windows.Forms.Label lbSyntax;
		private System.Windows.Forms.CheckBox cbHighlightSelects;
		#endregion
		#region Options fields
		/// <summary>
		/// This is null until LoadToControls runs, so ApplyChanges called before it would throw a
		/// NullReferenceException.
		/// </summary>
		private LanguageOptionGroup generalOptions;
		#endregion
		#endregion
		#region Properties
		#region BaseOptionsControl overrides
		public override string HelpKeyword
		{
			get { return Devart.SytaTor.Utils.CommonHelpKeywords.OptionsTextEditorAdvanced; }
		}
		#endregion
		#endregion
		#region Methods
		#region BaseOptionsControl overrides
		public override void LoadToControls()
		{
			// The cast throws InvalidCastException if the "Language" group is not a
			// LanguageOptionGroup.
			generalOptions = (LanguageOptionGroup)ServiceManager.Options.StartEditGroup("Language");
			cbOuliningOnOpen.Checked = generalOptions.OutliningOnFileOpen;
			cbCollapseRegionsOnOpen.Checked = generalOptions.CollapseRegions;
			cbHighlightSelects.Checked = generalOptions.HighlightSelects;
			cbUnderlineSyntaxErrors.Checked = generalOptions.UnderlineSyntaxErrors;
		}
		/// <summary>
		/// Only these four flags are written back here, and the group's other fields are left as
		/// they were.
		/// </summary>
		public override void ApplyChanges()
		{
			generalOptions.OutliningOnFileOpen = cbOuliningOnOpen.Checked;
			generalOptions.CollapseRegions = cbCollapseRegionsOnOpen.Checked;
			generalOptions.HighlightSelects = cbHighlightSelects.Checked;
			generalOptions.UnderlineSyntaxErrors = cbUnderlineSyntaxErrors.Checked;
			// This ends the edit begun in LoadToControls, passing true where DiscardChanges passes
			// false.
			ServiceManager.Options.FinishEditGroup("Language", true);
		}
		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup("Language", false);
		}
		#endregion
		private void InitializeInternationalize()
		{
			cbUnderlineSyntaxErrors.Text = OptionsRes.TextEditorAdvancedOptions_cbUnderlineSyntaxErrorsText;
			lbSyntax.Text = OptionsRes.TextEditorAdvancedOptions_lbSyntaxText;
			cbHighlightSelects.Text = OptionsRes.TextEditorAdvancedOptions_cbHighlightSelectsText;
			cbOuliningOnOpen.Text = OptionsRes.TextEditorAdvancedOptions_cbOuliningOnOpenText;
			cbCollapseRegionsOnOpen.Text = OptionsRes.TextEditorAdvancedOptions_cbCollapseRegionsOnOpenText;
			lbOutlining.Text = OptionsRes.TextEditorAdvancedOptions_lbOutliningText;
		}
		#endregion
	}
}
