/*
 * A settings page for the text editor's tabs and indents, reading and writing the "Text" option
 * group. LoadToControls opens an edit of that group, keeps it in options and fills the controls
 * from it. ValidateControls checks both size boxes. ApplyChanges writes the controls back and ends
 * the edit with true, and DiscardChanges ends it with false. LoadToControls has to run first,
 * because ApplyChanges writes through the options field that it sets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	using Devart.SytaTor.Utils;

	public class TextEditorTabsOptions : BaseOptionsControl
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lbTab;
		private System.Windows.Forms.Label lbIndent;
		private LineControl lbTextSettingsPan;
		private System.Windows.Forms.RadioButton rbBlockIndent;
		private System.Windows.Forms.RadioButton rbNoneIndent;
		private System.Windows.Forms.RadioButton rbSmartIndent;
		private System.Windows.Forms.TextBox edTabSize;
		private System.Windows.Forms.Label lbTabSize;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton rbKeepTabs;
		private System.Windows.Forms.RadioButton rbInsertSpaces;
	
		private LineControl lbDisplayPan;
		private System.Windows.Forms.TextBox edIndentSize;
		private System.Windows.Forms.Label lbIndentSize;

		/// <summary>
		/// Null until LoadToControls runs; ApplyChanges writes through it, so calling it before a
		/// load would throw.
		/// </summary>
		private TextOptionGroup options;

		public TextEditorTabsOptions()
		{
			InitializeComponent();

			// Runs after InitializeComponent, because the captions are set on controls that exist
			// only after it.
			Localize();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
				return CommonHelpKeywords.OptionsTextEditorTabs;
			}
		}

		public override void LoadToControls()
		{
			// Paired with FinishEditGroup("Text", ...) in ApplyChanges (true) or DiscardChanges
			// (false).
			options = ( TextOptionGroup )ServiceManager.Options.StartEditGroup( "Text" );

			// Any style other than Block or Smart is shown as None.
			switch( options.IndentStyle )
			{
				case IndentStyle.Block:
					rbBlockIndent.Checked = true;
					break;
				case IndentStyle.Smart:
					rbSmartIndent.Checked = true;
					break;
				default:
					rbNoneIndent.Checked = true;
					break;
			}

			edTabSize.Text = options.TabSize.ToString();
			edIndentSize.Text = options.IndentSize.ToString();

			rbKeepTabs.Checked = options.KeepTabs;

			// Both radio buttons sit in panel1 as their own group, and unchecking rbKeepTabs does
			// not check its partner, so the other choice is set here.
			if( !rbKeepTabs.Checked )
			{
				rbInsertSpaces.Checked = true;
			}
		}

		public override void ApplyChanges()
		{
			if( rbBlockIndent.Checked )
			{
				options.IndentStyle = IndentStyle.Block;
			}
			else if( rbSmartIndent.Checked )
			{
				options.IndentStyle = IndentStyle.Smart;
			}
			else
			{
				options.IndentStyle = IndentStyle.None;
			}

			// Convert.ToInt32 throws on text that is not a number, so both boxes are expected to
			// have passed ValidateControls first.
			options.TabSize = Convert.ToInt32( edTabSize.Text );
			options.IndentSize = Convert.ToInt32( edIndentSize.Text );

			options.KeepTabs = rbKeepTabs.Checked;

			// True keeps the edited values.
			ServiceManager.Options.FinishEditGroup( "Text", true );
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();

			// False drops the edits started in LoadToControls.
			ServiceManager.Options.FinishEditGroup( "Text", false );
		}

		public override void ValidateControls()
		{
			int nValue = 0;

			// Any conversion failure is caught, such as empty text, non-digits or a number too
			// large for int, and is turned into the same message.
			try
			{
				nValue = System.Convert.ToInt32( edTabSize.Text );
			}
			catch
			{
				edTabSize.Focus();
				throw new DbToolsException( TextSR.EnterValidValue );
			}
            
			// Accepts 1 to 60 inclusive, so "0" and "61" are both rejected. The box gets focus
			// before the throw, so the user lands on the bad value.
			if( nValue < 1 || nValue > 60 )
			{
				edTabSize.Focus();
				throw new DbToolsException( TextSR.EnterValidValue );
			}

			try
			{
				nValue = System.Convert.ToInt32( edIndentSize.Text );
			}
			catch
			{
				edIndentSize.Focus();
				throw new DbToolsException( TextSR.EnterValidValue );
			}

			if( nValue < 1 || nValue > 60 )
			{
				edIndentSize.Focus();
				throw new DbToolsException( TextSR.EnterValidValue );
			}
		}


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbTab = new System.Windows.Forms.Label();
			this.lbIndent = new System.Windows.Forms.Label();
			this.lbTextSettingsPan = new LineControl();
			this.lbDisplayPan = new LineControl();
			this.rbBlockIndent = new System.Windows.Forms.RadioButton();
			this.rbNoneIndent = new System.Windows.Forms.RadioButton();
			this.rbSmartIndent = new System.Windows.Forms.RadioButton();
			this.edTabSize = new System.Windows.Forms.TextBox();
			this.lbTabSize = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rbKeepTabs = new System.Windows.Forms.RadioButton();
			this.rbInsertSpaces = new System.Windows.Forms.RadioButton();
			this.edIndentSize = new System.Windows.Forms.TextBox();
			this.lbIndentSize = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbTab
			// 
			this.lbTab.AutoSize = true;
			this.lbTab.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTab.Location = new System.Drawing.Point(8, 0);
			this.lbTab.Name = "label2";
			this.lbTab.Size = new System.Drawing.Size(0, 13);
			this.lbTab.TabIndex = 100;
			// 
			// lbIndent
			// 
			this.lbIndent.AutoSize = true;
			this.lbIndent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbIndent.Location = new System.Drawing.Point(8, 105);
			this.lbIndent.Name = "label4";
			this.lbIndent.Size = new System.Drawing.Size(0, 13);
			this.lbIndent.TabIndex = 100;
			// 
			// lbTextSettingsPan
			// 
			this.lbTextSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbTextSettingsPan.Name = "lbTextSettingsPan";
			this.lbTextSettingsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// lbDisplayPan
			// 
			this.lbDisplayPan.Location = new System.Drawing.Point(48, 112);
			this.lbDisplayPan.Name = "lbDisplayPan";
			this.lbDisplayPan.Size = new System.Drawing.Size(356, 2);
			// 
			// rbBlockIndent
			// 
			this.rbBlockIndent.Checked = true;
			this.rbBlockIndent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbBlockIndent.Location = new System.Drawing.Point(16, 48);
			this.rbBlockIndent.Name = "rbBlockIndent";
			this.rbBlockIndent.Size = new System.Drawing.Size(120, 18);
			this.rbBlockIndent.TabIndex = 102;
			this.rbBlockIndent.TabStop = true;
			// 
			// rbNoneIndent
			// 
			this.rbNoneIndent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbNoneIndent.Location = new System.Drawing.Point(16, 24);
			this.rbNoneIndent.Name = "rbNoneIndent";
			this.rbNoneIndent.Size = new System.Drawing.Size(120, 18);
			this.rbNoneIndent.TabIndex = 101;
			// 
			// rbSmartIndent
			// 
			this.rbSmartIndent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbSmartIndent.Location = new System.Drawing.Point(16, 72);
			this.rbSmartIndent.Name = "rbSmartIndent";
			this.rbSmartIndent.Size = new System.Drawing.Size(120, 18);
			this.rbSmartIndent.TabIndex = 103;
			// 
			// edTabSize
			// 
			this.edTabSize.Location = new System.Drawing.Point(120, 125);
			this.edTabSize.Name = "edTabSize";
			this.edTabSize.Size = new System.Drawing.Size(64, 20);
			this.edTabSize.TabIndex = 107;
			// 
			// lbTabSize
			// 
			this.lbTabSize.AutoSize = true;
			this.lbTabSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTabSize.Location = new System.Drawing.Point(16, 129);
			this.lbTabSize.Name = "lbTabSize";
			this.lbTabSize.Size = new System.Drawing.Size(0, 13);
			this.lbTabSize.TabIndex = 106;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.rbKeepTabs);
			this.panel1.Controls.Add(this.rbInsertSpaces);
			this.panel1.Location = new System.Drawing.Point(16, 177);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(200, 48);
			this.panel1.TabIndex = 115;
			// 
			// rbKeepTabs
			// 
			this.rbKeepTabs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbKeepTabs.Location = new System.Drawing.Point(0, 24);
			this.rbKeepTabs.Name = "rbKeepTabs";
			this.rbKeepTabs.Size = new System.Drawing.Size(200, 24);
			this.rbKeepTabs.TabIndex = 117;
			// 
			// rbInsertSpaces
			// 
			this.rbInsertSpaces.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbInsertSpaces.Location = new System.Drawing.Point(0, 0);
			this.rbInsertSpaces.Name = "rbInsertSpaces";
			this.rbInsertSpaces.Size = new System.Drawing.Size(168, 24);
			this.rbInsertSpaces.TabIndex = 115;
			// 
			// edIndentSize
			// 
			this.edIndentSize.Location = new System.Drawing.Point(120, 150);
			this.edIndentSize.Name = "edIndentSize";
			this.edIndentSize.Size = new System.Drawing.Size(64, 20);
			this.edIndentSize.TabIndex = 109;
			// 
			// lbIndentSize
			// 
			this.lbIndentSize.AutoSize = true;
			this.lbIndentSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbIndentSize.Location = new System.Drawing.Point(16, 154);
			this.lbIndentSize.Name = "lbIndentSize";
			this.lbIndentSize.Size = new System.Drawing.Size(61, 13);
			this.lbIndentSize.TabIndex = 108;
			// 
			// TextEditorTabsOptions
			// 
			this.Controls.Add(this.edIndentSize);
			this.Controls.Add(this.lbIndentSize);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.edTabSize);
			this.Controls.Add(this.lbTabSize);
			this.Controls.Add(this.rbBlockIndent);
			this.Controls.Add(this.rbNoneIndent);
			this.Controls.Add(this.rbSmartIndent);
			this.Controls.Add(this.lbTab);
			this.Controls.Add(this.lbIndent);
			this.Controls.Add(this.lbTextSettingsPan);
			this.Controls.Add(this.lbDisplayPan);
			this.Name = "TextEditorTabsOptions";
			this.Size = new System.Drawing.Size(408, 292);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private void Localize()
		{
			this.lbIndentSize.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_lbIndentSizeText;
			this.rbKeepTabs.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_rbKeepTabsText;
			this.rbInsertSpaces.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_rbInsertSpacesText;
			this.rbBlockIndent.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_rbBlockIndentText;
			this.rbNoneIndent.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_rbNoneIndentText;
			this.rbSmartIndent.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_rbSmartIndentText;
			this.lbTabSize.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_lbTabSizeText;
			this.lbTab.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_label2Text;
			this.lbIndent.Text = Devart.SytaTor.OptionsRes.TextEditorTabsOptions_label4Text;
		}
	}
}
