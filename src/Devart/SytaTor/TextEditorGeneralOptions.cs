/*
 * Options page that copies the statement completion and display flags of the "Text" option group
 * into check boxes and back. LoadToControls fetches the group and fills the boxes, ApplyChanges
 * writes all ten boxes back and commits, and DiscardChanges closes the edit session without
 * keeping edits. The constructor builds the controls and then sets their captions from resources.
 * A CheckedChanged handler on the auto list box, wired in InitializeComponent, keeps the dependent
 * box's enabled state in step.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.SytaTor
{

	using Devart.SytaTor.Utils;

	/// <summary>
	/// Options page for statement completion and editor display flags, all held in the "Text"
	/// option group.
	/// </summary>
	public class TextEditorGeneralOptions : BaseOptionsControl
	{
		private System.ComponentModel.IContainer components;
	
		private LineControl lbTextSettingsPan;
		private System.Windows.Forms.CheckBox chkVirtualWhitespace;
		private System.Windows.Forms.CheckBox chkBracketMatching;
		private System.Windows.Forms.CheckBox chkIndicatorMargin;
		private System.Windows.Forms.CheckBox chkVScroll;
		private System.Windows.Forms.CheckBox chkHScroll;

		private LineControl lbDisplayPan;
		private System.Windows.Forms.CheckBox chkLineNumbers;

		private System.Windows.Forms.CheckBox chkAutoList;
		private System.Windows.Forms.CheckBox chkCharTyped;
		private System.Windows.Forms.CheckBox chkParameterInfo;
		private System.Windows.Forms.CheckBox chkQuickInfo;
		private System.Windows.Forms.Label lbDisplay;
		private System.Windows.Forms.Label lbSettings;
		private LineControl lbAdvanced;
		private System.Windows.Forms.Label lbStatementCompletion;

		/// <summary>
		/// Null until LoadToControls runs; ApplyChanges reads through it, so a load must come
		/// before any apply on this page.
		/// </summary>
		private TextOptionGroup options;

		public TextEditorGeneralOptions()
		{
			// Must run before Localize, which sets the Text of the controls created here.
			InitializeComponent();

			// Captions come only from resources, so the designer code gives the check boxes and
			// labels no text of their own.
			Localize();
		}

		/// <summary>
		/// Disposes the component container only on an explicit dispose, then lets the base control
		/// release the rest.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.OptionsTextEditorGeneral;
			}
		}
		
		/// <summary>
		/// Reads the ten flags into their boxes; the page shows whatever the group holds when it
		/// opens.
		/// </summary>
		public override void LoadToControls()
		{
			// Opens an edit session on the "Text" group that ApplyChanges or DiscardChanges
			// closes; both pages edit this same group.
			options = ( TextOptionGroup )ServiceManager.Options.StartEditGroup( "Text" );

			chkParameterInfo.Checked = options.ShowParameterInfo;
			chkQuickInfo.Checked = options.ShowQuickInfo;
			// Setting Checked raises chkAutoList_CheckedChanged only when the value actually
			// changes, so the explicit enable below is still needed when it stays the same.
			chkAutoList.Checked = options.AutoListMembers;
			chkCharTyped.Checked = options.ShowAfterFirstCharTyped;
			// The "after first char typed" box only applies while auto list members is on, so it
			// follows that box here and in chkAutoList_CheckedChanged.
			chkCharTyped.Enabled = chkAutoList.Checked;

			chkVirtualWhitespace.Checked = options.VirtualWhitespace;
			chkBracketMatching.Checked = options.BracketMatching;
			chkLineNumbers.Checked = options.ShowLineNumbers;
			chkIndicatorMargin.Checked = options.ShowIndicatorMargin;
			chkVScroll.Checked = options.ShowVScroll;
			chkHScroll.Checked = options.ShowHScroll;
		}

		/// <summary>
		/// Writes all ten boxes back whether or not they were changed, so every flag in the group
		/// takes the page's current value.
		/// </summary>
		public override void ApplyChanges()
		{
			options.AutoListMembers = chkAutoList.Checked;
			options.ShowAfterFirstCharTyped = chkCharTyped.Checked;
			options.ShowParameterInfo = chkParameterInfo.Checked;
			options.ShowQuickInfo = chkQuickInfo.Checked;

			options.VirtualWhitespace = chkVirtualWhitespace.Checked;
			options.BracketMatching = chkBracketMatching.Checked;
			options.ShowLineNumbers = chkLineNumbers.Checked;
			options.ShowIndicatorMargin = chkIndicatorMargin.Checked;
			options.ShowVScroll = chkVScroll.Checked;
			options.ShowHScroll = chkHScroll.Checked;

			// True commits the edited values; DiscardChanges passes false to drop them.
			ServiceManager.Options.FinishEditGroup( "Text", true );
		}

		public override void DiscardChanges()
		{
			// The base page's discard runs first, and then the session opened by LoadToControls is
			// closed with its edits dropped.
			base.DiscardChanges();

			ServiceManager.Options.FinishEditGroup( "Text", false );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbDisplay = new System.Windows.Forms.Label();
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbTextSettingsPan = new LineControl();
			this.chkVirtualWhitespace = new System.Windows.Forms.CheckBox();
			this.chkBracketMatching = new System.Windows.Forms.CheckBox();
			this.chkIndicatorMargin = new System.Windows.Forms.CheckBox();
			this.chkVScroll = new System.Windows.Forms.CheckBox();
			this.chkHScroll = new System.Windows.Forms.CheckBox();
			this.lbDisplayPan = new LineControl();
			this.chkLineNumbers = new System.Windows.Forms.CheckBox();
			this.chkAutoList = new System.Windows.Forms.CheckBox();
			this.chkCharTyped = new System.Windows.Forms.CheckBox();
			this.chkParameterInfo = new System.Windows.Forms.CheckBox();
			this.chkQuickInfo = new System.Windows.Forms.CheckBox();
			this.lbAdvanced = new LineControl();
			this.lbStatementCompletion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbDisplay
			// 
			this.lbDisplay.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDisplay.AutoSize = true;
			this.lbDisplay.Location = new System.Drawing.Point(8, 176);
			this.lbDisplay.Name = "lbDisplay";
			this.lbDisplay.Size = new System.Drawing.Size(41, 16);
			this.lbDisplay.TabIndex = 100;
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(8, 112);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(45, 16);
			this.lbSettings.TabIndex = 100;
			// 
			// lbTextSettingsPan
			// 
			this.lbTextSettingsPan.Location = new System.Drawing.Point(52, 120);
			this.lbTextSettingsPan.Name = "lbTextSettingsPan";
			this.lbTextSettingsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// chkVirtualWhitespace
			// 
			this.chkVirtualWhitespace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkVirtualWhitespace.Location = new System.Drawing.Point(16, 128);
			this.chkVirtualWhitespace.Name = "chkVirtualWhitespace";
			this.chkVirtualWhitespace.Size = new System.Drawing.Size(152, 18);
			this.chkVirtualWhitespace.TabIndex = 5;
			// 
			// chkBracketMatching
			// 
			this.chkBracketMatching.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBracketMatching.Location = new System.Drawing.Point(16, 152);
			this.chkBracketMatching.Name = "chkBracketMatching";
			this.chkBracketMatching.Size = new System.Drawing.Size(216, 18);
			this.chkBracketMatching.TabIndex = 6;
			// 
			// chkIndicatorMargin
			// 
			this.chkIndicatorMargin.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIndicatorMargin.Location = new System.Drawing.Point(16, 215);
			this.chkIndicatorMargin.Name = "chkIndicatorMargin";
			this.chkIndicatorMargin.Size = new System.Drawing.Size(144, 18);
			this.chkIndicatorMargin.TabIndex = 8;
			// 
			// chkVScroll
			// 
			this.chkVScroll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkVScroll.Location = new System.Drawing.Point(16, 238);
			this.chkVScroll.Name = "chkVScroll";
			this.chkVScroll.Size = new System.Drawing.Size(216, 18);
			this.chkVScroll.TabIndex = 9;
			// 
			// chkHScroll
			// 
			this.chkHScroll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHScroll.Location = new System.Drawing.Point(16, 263);
			this.chkHScroll.Name = "chkHScroll";
			this.chkHScroll.Size = new System.Drawing.Size(216, 16);
			this.chkHScroll.TabIndex = 10;
			// 
			// lbDisplayPan
			// 
			this.lbDisplayPan.Location = new System.Drawing.Point(52, 184);
			this.lbDisplayPan.Name = "lbDisplayPan";
			this.lbDisplayPan.Size = new System.Drawing.Size(352, 2);
			// 
			// chkLineNumbers
			// 
			this.chkLineNumbers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLineNumbers.Location = new System.Drawing.Point(16, 192);
			this.chkLineNumbers.Name = "chkLineNumbers";
			this.chkLineNumbers.Size = new System.Drawing.Size(144, 18);
			this.chkLineNumbers.TabIndex = 7;
			// 
			// chkAutoList
			// 
			this.chkAutoList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoList.Location = new System.Drawing.Point(16, 16);
			this.chkAutoList.Name = "chkAutoList";
			this.chkAutoList.Size = new System.Drawing.Size(344, 18);
			this.chkAutoList.TabIndex = 1;
			this.chkAutoList.CheckedChanged += new EventHandler(chkAutoList_CheckedChanged);
			// 
			// chkCharTyped
			// 
			this.chkCharTyped.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCharTyped.Location = new System.Drawing.Point(32, 40);
			this.chkCharTyped.Name = "chkCharTyped";
			this.chkCharTyped.Size = new System.Drawing.Size(400, 18);
			this.chkCharTyped.TabIndex = 2;
			// 
			// chkParameterInfo
			// 
			this.chkParameterInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkParameterInfo.Location = new System.Drawing.Point(16, 65);
			this.chkParameterInfo.Name = "chkParameterInfo";
			this.chkParameterInfo.Size = new System.Drawing.Size(208, 16);
			this.chkParameterInfo.TabIndex = 3;
			// 
			// chkQuickInfo
			// 
			this.chkQuickInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkQuickInfo.Location = new System.Drawing.Point(16, 88);
			this.chkQuickInfo.Name = "chkQuickInfo";
			this.chkQuickInfo.Size = new System.Drawing.Size(208, 16);
			this.chkQuickInfo.TabIndex = 4;
			// 
			// lbAdvanced
			// 
			this.lbAdvanced.Location = new System.Drawing.Point(52, 6);
			this.lbAdvanced.Name = "lbAdvancePan";
			this.lbAdvanced.Size = new System.Drawing.Size(352, 2);
			// 
			// lbStatementCompletion
			// 
			this.lbStatementCompletion.AutoSize = true;
			this.lbStatementCompletion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStatementCompletion.Location = new System.Drawing.Point(8, 0);
			this.lbStatementCompletion.Name = "lbStatementCompletion";
			this.lbStatementCompletion.Size = new System.Drawing.Size(114, 16);
			this.lbStatementCompletion.TabIndex = 108;
			// 
			// TextEditorGeneralOptions
			// 
			this.Controls.Add(this.lbStatementCompletion);
			this.Controls.Add(this.lbDisplay);
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbAdvanced);
			this.Controls.Add(this.lbTextSettingsPan);
			this.Controls.Add(this.lbDisplayPan);
			this.Controls.Add(this.chkQuickInfo);
			this.Controls.Add(this.chkParameterInfo);
			this.Controls.Add(this.chkAutoList);
			this.Controls.Add(this.chkCharTyped);
			this.Controls.Add(this.chkVirtualWhitespace);
			this.Controls.Add(this.chkBracketMatching);
			this.Controls.Add(this.chkIndicatorMargin);
			this.Controls.Add(this.chkVScroll);
			this.Controls.Add(this.chkHScroll);
			this.Controls.Add(this.chkLineNumbers);
			this.Name = "TextEditorGeneralOptions";
			this.Size = new System.Drawing.Size(408, 292);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Each caption is taken from the OptionsRes resources. The LineControl separators get no
		/// text here.
		/// </summary>
		private void Localize()
		{
			this.lbDisplay.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_lbDisplayText;
			this.lbSettings.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_lbSettingsText;
			this.chkVirtualWhitespace.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkVirtualWhitespaceText;
			this.chkBracketMatching.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkBracketMatchingText;
			this.chkIndicatorMargin.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkIndicatorMarginText;
			this.chkVScroll.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkVScrollText;
			this.chkHScroll.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkHScrollText;
			this.chkLineNumbers.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkLineNumbersText;
			this.chkAutoList.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkAutoListText;
			this.chkCharTyped.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkCharTypedText;
			this.chkParameterInfo.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkParameterInfoText;
			this.chkQuickInfo.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_chkQuickInfoText;
			this.lbStatementCompletion.Text = Devart.SytaTor.OptionsRes.TextEditorGeneralOptions_lbStatementCompletionText;
		}

		/// <summary>
		/// Keeps the dependent box enabled only while auto list members is checked; its checked
		/// value is still saved when it is disabled.
		/// </summary>
		private void chkAutoList_CheckedChanged(object sender, EventArgs e)
		{
			// Only the enabled state changes here; the dependent box keeps its checked value.
			chkCharTyped.Enabled = chkAutoList.Checked;
		}
	}
}
