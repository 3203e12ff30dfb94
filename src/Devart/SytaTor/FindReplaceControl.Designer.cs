namespace Devart.SytaTor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.LookAndFeel;
    using Devart.SytaTor.Controls;

    public partial class FindReplaceControl : Devart.SytaTor.Controls.ToolWindowControl
    {        
        private System.Windows.Forms.Button btnMark;
        private System.Windows.Forms.Button btnPatternListFind;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.Button btnFindAll;
        private DevExpress.XtraEditors.MRUEdit cbFind;
        private DevExpress.XtraEditors.MRUEdit cbReplace;
        private System.Windows.Forms.Label lbFind;
        private System.Windows.Forms.Label lbReplace;
        private System.Windows.Forms.CheckBox chkCase;
        private System.Windows.Forms.CheckBox chkWord;
        private System.Windows.Forms.CheckBox chkUse;
        private ExpandableControl exFindOptions;
        private System.Windows.Forms.CheckBox chkSearchUp;
        private System.Windows.Forms.CheckBox chkSearchHidden;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Button btnReplaceAll;
        private System.Windows.Forms.Button btnChooseFolder;
        private DevExpress.XtraEditors.ComboBoxEdit cbLookIn;
        private System.Windows.Forms.Label lbLookIn;
        private DevExpress.XtraBars.BarManager biManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Bar searchTools;
        private BarDropDownItem biSwitchFind;
        private DevExpress.XtraBars.PopupMenu findPopup;
        private DevExpress.XtraBars.BarButtonItem biFind;
        private DevExpress.XtraBars.BarButtonItem biFindInFiles;
        private BarDropDownItem biSwitchReplace;
        private DevExpress.XtraBars.PopupMenu replacePopup;
        private DevExpress.XtraBars.BarButtonItem biReplace;
        private DevExpress.XtraBars.BarButtonItem biReplaceInFiles;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraEditors.ComboBoxEdit cbUse;
        private Panel pnMain;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnMark = new System.Windows.Forms.Button();
            this.btnPatternListFind = new System.Windows.Forms.Button();
            this.btnFind = new System.Windows.Forms.Button();
            this.btnFindAll = new System.Windows.Forms.Button();
            this.cbFind = new DevExpress.XtraEditors.MRUEdit();
            this.cbReplace = new DevExpress.XtraEditors.MRUEdit();
            this.lbFind = new System.Windows.Forms.Label();
            this.lbReplace = new System.Windows.Forms.Label();
            this.chkCase = new System.Windows.Forms.CheckBox();
            this.chkWord = new System.Windows.Forms.CheckBox();
            this.chkUse = new System.Windows.Forms.CheckBox();
            this.exFindOptions = new Devart.SytaTor.Controls.ExpandableControl();
            this.chkSearchUp = new System.Windows.Forms.CheckBox();
            this.chkSearchHidden = new System.Windows.Forms.CheckBox();
            this.cbUse = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbFileTypes = new DevExpress.XtraEditors.MRUEdit();
            this.lbFileTypes = new System.Windows.Forms.Label();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.cbLookIn = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbLookIn = new System.Windows.Forms.Label();
            this.biManager = new DevExpress.XtraBars.BarManager(this.components);
            this.searchTools = new DevExpress.XtraBars.Bar();
            this.biSwitchFind = new BarDropDownItem();
            this.findPopup = new DevExpress.XtraBars.PopupMenu(this.components);
            this.biFind = new DevExpress.XtraBars.BarButtonItem();
            this.biFindInFiles = new DevExpress.XtraBars.BarButtonItem();
            this.biSwitchReplace = new BarDropDownItem();
            this.replacePopup = new DevExpress.XtraBars.PopupMenu(this.components);
            this.biReplace = new DevExpress.XtraBars.BarButtonItem();
            this.biReplaceInFiles = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.biRegex_AnySingleCharacter = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_ZeroOrMore = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_OneOrMore = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_BeginningOfLine = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_EndOfLine = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_BeginningOfWord = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_EndOfWord = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_LineBreak = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_AnyOneCharacterInTheSet = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_AnyOneCharacterNotInTheSet = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_Or = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_ESC = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_TagExpression = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_Identifier = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_QuotedString = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_SpaceOrTab = new DevExpress.XtraBars.BarButtonItem();
            this.biRegex_Integer = new DevExpress.XtraBars.BarButtonItem();
            this.biWC_AnyCharacter = new DevExpress.XtraBars.BarButtonItem();
            this.biWC_AnySingleCharacter = new DevExpress.XtraBars.BarButtonItem();
            this.biWC_AnySingleDigit = new DevExpress.XtraBars.BarButtonItem();
            this.biWC_AnyOneCharacterInTheSet = new DevExpress.XtraBars.BarButtonItem();
            this.biWC_AnyOneCharacterNotInTheSet = new DevExpress.XtraBars.BarButtonItem();
            this.biWC_ESC = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_FindWhat = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE1 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE2 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE3 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE4 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE5 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE6 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE7 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE8 = new DevExpress.XtraBars.BarButtonItem();
            this.biRegexReplace_TE9 = new DevExpress.XtraBars.BarButtonItem();
            this.pnMain = new System.Windows.Forms.Panel();
            this.btnPatternListReplace = new System.Windows.Forms.Button();
            this.chkIncludeSubFolders = new System.Windows.Forms.CheckBox();
            this.btnChooseFolder = new System.Windows.Forms.Button();
            this.exResultOptions = new Devart.SytaTor.Controls.ExpandableControl();
            this.chkKeepOpen = new System.Windows.Forms.CheckBox();
            this.chkFileNamesOnly = new System.Windows.Forms.CheckBox();
            this.regexPopup = new DevExpress.XtraBars.PopupMenu(this.components);
            this.wildcardPopup = new DevExpress.XtraBars.PopupMenu(this.components);
            this.replaceRegexPopup = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).BeginInit();
            this.exFindOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbUse.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileTypes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.biManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.findPopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.replacePopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            this.pnMain.SuspendLayout();
            this.exResultOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.regexPopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wildcardPopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.replaceRegexPopup)).BeginInit();
            this.SuspendLayout();
            // 
            // btnMark
            // 
            this.btnMark.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnMark.AutoSize = true;
            this.btnMark.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnMark.Location = new System.Drawing.Point(184, 386);
            this.btnMark.Name = "btnMark";
            this.btnMark.Size = new System.Drawing.Size(80, 23);
            this.btnMark.TabIndex = 17;
            this.btnMark.Click += new System.EventHandler(this.btnMark_Click);
            // 
            // cbFind
            // 
            this.cbFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFind.Location = new System.Drawing.Point(8, 20);
            this.cbFind.Name = "cbFind";
            this.cbFind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbFind.Properties.CaseSensitiveSearch = true;
            this.cbFind.Properties.ImmediatePopup = false;
            this.cbFind.Properties.MaxItemCount = 20;
            this.cbFind.Properties.EditValueChanged += new System.EventHandler(this.cbFind_EditValueChanged);
            this.cbFind.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.cbFind_CloseUp);
            this.cbFind.Size = new System.Drawing.Size(230, 22);
            this.cbFind.TabIndex = 1;
            // 
            // cbReplace
            // 
            this.cbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbReplace.Location = new System.Drawing.Point(8, 62);
            this.cbReplace.Name = "cbReplace";
            this.cbReplace.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbReplace.Properties.CaseSensitiveSearch = true;
            this.cbReplace.Properties.ImmediatePopup = false;
            this.cbReplace.Properties.MaxItemCount = 20;
            this.cbReplace.Size = new System.Drawing.Size(230, 22);
            this.cbReplace.TabIndex = 4;
            // 
            // lbFind
            // 
            this.lbFind.AutoSize = true;
            this.lbFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbFind.Location = new System.Drawing.Point(8, 4);
            this.lbFind.Name = "lbFind";
            this.lbFind.Size = new System.Drawing.Size(56, 13);
            this.lbFind.TabIndex = 0;
            // 
            // lbReplace
            // 
            this.lbReplace.AutoSize = true;
            this.lbReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbReplace.Location = new System.Drawing.Point(8, 46);
            this.lbReplace.Name = "lbReplace";
            this.lbReplace.Size = new System.Drawing.Size(72, 13);
            this.lbReplace.TabIndex = 3;
            // 
            // chkCase
            // 
            this.chkCase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkCase.Location = new System.Drawing.Point(16, 22);
            this.chkCase.Name = "chkCase";
            this.chkCase.Size = new System.Drawing.Size(100, 16);
            this.chkCase.TabIndex = 8;
            this.chkCase.CheckedChanged += new System.EventHandler(this.chkOptions_CheckedChanged);
            // 
            // chkWord
            // 
            this.chkWord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.chkWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkWord.Location = new System.Drawing.Point(16, 44);
            this.chkWord.Name = "chkWord";
            this.chkWord.Size = new System.Drawing.Size(116, 16);
            this.chkWord.TabIndex = 9;
            this.chkWord.CheckedChanged += new System.EventHandler(this.chkOptions_CheckedChanged);
            // 
            // chkUse
            // 
            this.chkUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.chkUse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkUse.Location = new System.Drawing.Point(16, 110);
            this.chkUse.Name = "chkUse";
            this.chkUse.Size = new System.Drawing.Size(100, 16);
            this.chkUse.TabIndex = 12;
            this.chkUse.CheckedChanged += new System.EventHandler(this.chkUse_CheckedChanged);
            // 
            // exFindOptions
            // 
            this.exFindOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.exFindOptions.CollapsedHeight = 20;
            this.exFindOptions.Controls.Add(this.chkUse);
            this.exFindOptions.Controls.Add(this.chkSearchUp);
            this.exFindOptions.Controls.Add(this.chkWord);
            this.exFindOptions.Controls.Add(this.chkSearchHidden);
            this.exFindOptions.Controls.Add(this.chkCase);
            this.exFindOptions.Controls.Add(this.cbUse);
            this.exFindOptions.Controls.Add(this.cbFileTypes);
            this.exFindOptions.Controls.Add(this.lbFileTypes);
            this.exFindOptions.IsExpanded = true;
            this.exFindOptions.Location = new System.Drawing.Point(8, 134);
            this.exFindOptions.Name = "exFindOptions";
            this.exFindOptions.Size = new System.Drawing.Size(256, 162);
            this.exFindOptions.TabIndex = 10;
            this.exFindOptions.Expand += new System.EventHandler(this.ExpandableControl_Expand);
            this.exFindOptions.Collapse += new System.EventHandler(this.ExpandableControl_Expand);
            // 
            // chkSearchUp
            // 
            this.chkSearchUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSearchUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSearchUp.Location = new System.Drawing.Point(16, 88);
            this.chkSearchUp.Name = "chkSearchUp";
            this.chkSearchUp.Size = new System.Drawing.Size(152, 16);
            this.chkSearchUp.TabIndex = 11;
            this.chkSearchUp.CheckedChanged += new System.EventHandler(this.chkOptions_CheckedChanged);
            // 
            // chkSearchHidden
            // 
            this.chkSearchHidden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSearchHidden.Checked = true;
            this.chkSearchHidden.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSearchHidden.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSearchHidden.Location = new System.Drawing.Point(16, 66);
            this.chkSearchHidden.Name = "chkSearchHidden";
            this.chkSearchHidden.Size = new System.Drawing.Size(152, 16);
            this.chkSearchHidden.TabIndex = 10;
            this.chkSearchHidden.CheckedChanged += new System.EventHandler(this.chkOptions_CheckedChanged);
            // 
            // cbUse
            // 
            this.cbUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUse.EditValue = "";
            this.cbUse.Location = new System.Drawing.Point(30, 128);
            this.cbUse.Name = "cbUse";
            this.cbUse.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbUse.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbUse.Size = new System.Drawing.Size(218, 22);
            this.cbUse.TabIndex = 13;
            this.cbUse.EditValueChanged += new System.EventHandler(this.cbUse_EditValueChanged);
            // 
            // cbFileTypes
            // 
            this.cbFileTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFileTypes.Location = new System.Drawing.Point(16, 127);
            this.cbFileTypes.Name = "cbFileTypes";
            this.cbFileTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbFileTypes.Properties.ImmediatePopup = false;
            this.cbFileTypes.Size = new System.Drawing.Size(232, 22);
            this.cbFileTypes.TabIndex = 22;
            this.cbFileTypes.Visible = false;
            this.cbFileTypes.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbFileTypes_QueryPopUp);
            this.cbFileTypes.EditValueChanged += new System.EventHandler(this.cbFileTypes_EditValueChanged);
            // 
            // lbFileTypes
            // 
            this.lbFileTypes.AutoSize = true;
            this.lbFileTypes.Location = new System.Drawing.Point(13, 111);
            this.lbFileTypes.Name = "lbFileTypes";
            this.lbFileTypes.Size = new System.Drawing.Size(119, 13);
            this.lbFileTypes.TabIndex = 21;
            this.lbFileTypes.Visible = false;
            // 
            // btnFind
            // 
            this.btnFind.AutoSize = true;
            this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFind.Location = new System.Drawing.Point(8, 386);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(80, 23);
            this.btnFind.TabIndex = 14;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // btnFindAll
            // 
            this.btnFindAll.AutoSize = true;
            this.btnFindAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFindAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFindAll.Location = new System.Drawing.Point(184, 386);
            this.btnFindAll.Name = "btnFindAll";
            this.btnFindAll.Size = new System.Drawing.Size(80, 23);
            this.btnFindAll.TabIndex = 18;
            this.btnFindAll.Click += new System.EventHandler(this.btnFindAll_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplace.AutoSize = true;
            this.btnReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnReplace.Location = new System.Drawing.Point(96, 386);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(80, 23);
            this.btnReplace.TabIndex = 15;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplaceAll.AutoSize = true;
            this.btnReplaceAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnReplaceAll.Location = new System.Drawing.Point(184, 386);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new System.Drawing.Size(80, 23);
            this.btnReplaceAll.TabIndex = 16;
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // btnPatternListFind
            // 
            this.btnPatternListFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPatternListFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPatternListFind.Location = new System.Drawing.Point(244, 20);
            this.btnPatternListFind.Name = "btnPatternListFind";
            this.btnPatternListFind.Size = new System.Drawing.Size(20, 20);
            this.btnPatternListFind.TabIndex = 14;
            this.btnPatternListFind.Click += new System.EventHandler(this.btnPatternListFind_Click);
            this.btnPatternListFind.UseVisualStyleBackColor = true;
            // 
            // cbLookIn
            // 
            this.cbLookIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLookIn.Location = new System.Drawing.Point(8, 104);
            this.cbLookIn.Name = "cbLookIn";
            this.cbLookIn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbLookIn.Properties.ImmediatePopup = true;
            this.cbLookIn.Properties.EditValueChanged += new System.EventHandler(this.cbLookIn_EditValueChanged);
            this.cbLookIn.Size = new System.Drawing.Size(256, 22);
            this.cbLookIn.TabIndex = 7;
            // 
            // lbLookIn
            // 
            this.lbLookIn.AutoSize = true;
            this.lbLookIn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbLookIn.Location = new System.Drawing.Point(8, 88);
            this.lbLookIn.Name = "lbLookIn";
            this.lbLookIn.Size = new System.Drawing.Size(45, 13);
            this.lbLookIn.TabIndex = 6;
            // 
            // biManager
            // 
            this.biManager.AllowCustomization = false;
            this.biManager.AllowMoveBarOnToolbar = false;
            this.biManager.AllowQuickCustomization = false;
            this.biManager.AllowShowToolbarsPopup = false;
            this.biManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.searchTools});
            this.biManager.Controller = this.barAndDockingController;
            this.biManager.DockControls.Add(this.barDockControlTop);
            this.biManager.DockControls.Add(this.barDockControlBottom);
            this.biManager.DockControls.Add(this.barDockControlLeft);
            this.biManager.DockControls.Add(this.barDockControlRight);
            this.biManager.Form = this;
            this.biManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.biSwitchFind,
            this.biFind,
            this.biFindInFiles,
            this.biSwitchReplace,
            this.biReplace,
            this.biReplaceInFiles,
            this.biRegex_AnySingleCharacter,
            this.biRegex_ZeroOrMore,
            this.biRegex_OneOrMore,
            this.biRegex_BeginningOfLine,
            this.biRegex_EndOfLine,
            this.biRegex_BeginningOfWord,
            this.biRegex_EndOfWord,
            this.biRegex_LineBreak,
            this.biRegex_AnyOneCharacterInTheSet,
            this.biRegex_AnyOneCharacterNotInTheSet,
            this.biRegex_Or,
            this.biRegex_ESC,
            this.biRegex_TagExpression,
            this.biRegex_Identifier,
            this.biRegex_QuotedString,
            this.biRegex_SpaceOrTab,
            this.biRegex_Integer,
            this.biWC_AnyCharacter,
            this.biWC_AnySingleCharacter,
            this.biWC_AnySingleDigit,
            this.biWC_AnyOneCharacterInTheSet,
            this.biWC_AnyOneCharacterNotInTheSet,
            this.biWC_ESC,
            this.biRegexReplace_FindWhat,
            this.biRegexReplace_TE1,
            this.biRegexReplace_TE2,
            this.biRegexReplace_TE3,
            this.biRegexReplace_TE4,
            this.biRegexReplace_TE5,
            this.biRegexReplace_TE6,
            this.biRegexReplace_TE7,
            this.biRegexReplace_TE8,
            this.biRegexReplace_TE9});
            this.biManager.MaxItemId = 41;
            // 
            // searchTools
            // 
            this.searchTools.BarName = "searchTools";
            this.searchTools.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.searchTools.DockCol = 0;
            this.searchTools.DockRow = 0;
            this.searchTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.searchTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchFind),
                new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchReplace, true)});
            this.searchTools.OptionsBar.AllowQuickCustomization = false;
            this.searchTools.OptionsBar.DisableClose = true;
            this.searchTools.OptionsBar.DrawDragBorder = false;
            this.searchTools.OptionsBar.RotateWhenVertical = false;
            this.searchTools.OptionsBar.UseWholeRow = true;
            // 
            // biSwitchFind
            // 
            this.biSwitchFind.DropDownControl = this.findPopup;
            this.biSwitchFind.Id = 0;
            this.biSwitchFind.Name = "biSwitchFind";
            this.biSwitchFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biSwitchFind_ItemClick);
            // 
            // findPopup
            // 
            this.findPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.biFind),
                new DevExpress.XtraBars.LinkPersistInfo(this.biFindInFiles)});
            this.findPopup.Manager = this.biManager;
            this.findPopup.Name = "findPopup";
            // 
            // biFind
            // 
            this.biFind.Id = 1;
            this.biFind.Name = "biFind";
            this.biFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biFind_ItemClick);
            // 
            // biFindInFiles
            // 
            this.biFindInFiles.Id = 2;
            this.biFindInFiles.Name = "biFindInFiles";
            this.biFindInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biFindInFiles_ItemClick);
            // 
            // biSwitchReplace
            // 
            this.biSwitchReplace.DropDownControl = this.replacePopup;
            this.biSwitchReplace.Id = 3;
            this.biSwitchReplace.Name = "biSwitchReplace";
            this.biSwitchReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biSwitchReplace_ItemClick);
            // 
            // replacePopup
            // 
            this.replacePopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.biReplace),
                new DevExpress.XtraBars.LinkPersistInfo(this.biReplaceInFiles)});
            this.replacePopup.Manager = this.biManager;
            this.replacePopup.Name = "replacePopup";
            // 
            // biReplace
            // 
            this.biReplace.Id = 4;
            this.biReplace.Name = "biReplace";
            this.biReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biReplace_ItemClick);
            // 
            // biReplaceInFiles
            // 
            this.biReplaceInFiles.Id = 5;
            this.biReplaceInFiles.Name = "biReplaceInFiles";
            this.biReplaceInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biReplaceInFiles_ItemClick);
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PaintStyleName = "Office2003";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // biRegex_AnySingleCharacter
            // 
            this.biRegex_AnySingleCharacter.Id = 5;
            this.biRegex_AnySingleCharacter.Name = "biRegex_AnySingleCharacter";
            this.biRegex_AnySingleCharacter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_ZeroOrMore
            // 
            this.biRegex_ZeroOrMore.Id = 6;
            this.biRegex_ZeroOrMore.Name = "biRegex_ZeroOrMore";
            this.biRegex_ZeroOrMore.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_OneOrMore
            // 
            this.biRegex_OneOrMore.Id = 23;
            this.biRegex_OneOrMore.Name = "biRegex_OneOrMore";
            this.biRegex_OneOrMore.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_BeginningOfLine
            // 
            this.biRegex_BeginningOfLine.Id = 8;
            this.biRegex_BeginningOfLine.Name = "biRegex_BeginningOfLine";
            this.biRegex_BeginningOfLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_EndOfLine
            // 
            this.biRegex_EndOfLine.Id = 9;
            this.biRegex_EndOfLine.Name = "biRegex_EndOfLine";
            this.biRegex_EndOfLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_BeginningOfWord
            // 
            this.biRegex_BeginningOfWord.Id = 10;
            this.biRegex_BeginningOfWord.Name = "biRegex_BeginningOfWord";
            this.biRegex_BeginningOfWord.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_EndOfWord
            // 
            this.biRegex_EndOfWord.Id = 11;
            this.biRegex_EndOfWord.Name = "biRegex_EndOfWord";
            this.biRegex_EndOfWord.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_LineBreak
            // 
            this.biRegex_LineBreak.Id = 12;
            this.biRegex_LineBreak.Name = "biRegex_LineBreak";
            this.biRegex_LineBreak.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_AnyOneCharacterInTheSet
            // 
            this.biRegex_AnyOneCharacterInTheSet.Id = 13;
            this.biRegex_AnyOneCharacterInTheSet.Name = "biRegex_AnyOneCharacterInTheSet";
            this.biRegex_AnyOneCharacterInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_AnyOneCharacterNotInTheSet
            // 
            this.biRegex_AnyOneCharacterNotInTheSet.Id = 14;
            this.biRegex_AnyOneCharacterNotInTheSet.Name = "biRegex_AnyOneCharacterNotInTheSet";
            this.biRegex_AnyOneCharacterNotInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_Or
            // 
            this.biRegex_Or.Id = 16;
            this.biRegex_Or.Name = "biRegex_Or";
            this.biRegex_Or.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_ESC
            // 
            this.biRegex_ESC.Id = 17;
            this.biRegex_ESC.Name = "biRegex_ESC";
            this.biRegex_ESC.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_TagExpression
            // 
            this.biRegex_TagExpression.Id = 18;
            this.biRegex_TagExpression.Name = "biRegex_TagExpression";
            this.biRegex_TagExpression.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_Identifier
            // 
            this.biRegex_Identifier.Id = 19;
            this.biRegex_Identifier.Name = "biRegex_Identifier";
            this.biRegex_Identifier.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_QuotedString
            // 
            this.biRegex_QuotedString.Id = 20;
            this.biRegex_QuotedString.Name = "biRegex_QuotedString";
            this.biRegex_QuotedString.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_SpaceOrTab
            // 
            this.biRegex_SpaceOrTab.Id = 21;
            this.biRegex_SpaceOrTab.Name = "biRegex_SpaceOrTab";
            this.biRegex_SpaceOrTab.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegex_Integer
            // 
            this.biRegex_Integer.Id = 22;
            this.biRegex_Integer.Name = "biRegex_Integer";
            this.biRegex_Integer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biWC_AnyCharacter
            // 
            this.biWC_AnyCharacter.Id = 24;
            this.biWC_AnyCharacter.Name = "biWC_AnyCharacter";
            this.biWC_AnyCharacter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biWC_AnySingleCharacter
            // 
            this.biWC_AnySingleCharacter.Id = 25;
            this.biWC_AnySingleCharacter.Name = "biWC_AnySingleCharacter";
            this.biWC_AnySingleCharacter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biWC_AnySingleDigit
            // 
            this.biWC_AnySingleDigit.Id = 26;
            this.biWC_AnySingleDigit.Name = "biWC_AnySingleDigit";
            this.biWC_AnySingleDigit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biWC_AnyOneCharacterInTheSet
            // 
            this.biWC_AnyOneCharacterInTheSet.Id = 27;
            this.biWC_AnyOneCharacterInTheSet.Name = "biWC_AnyOneCharacterInTheSet";
            this.biWC_AnyOneCharacterInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biWC_AnyOneCharacterNotInTheSet
            // 
            this.biWC_AnyOneCharacterNotInTheSet.Id = 28;
            this.biWC_AnyOneCharacterNotInTheSet.Name = "biWC_AnyOneCharacterNotInTheSet";
            this.biWC_AnyOneCharacterNotInTheSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biWC_ESC
            // 
            this.biWC_ESC.Id = 29;
            this.biWC_ESC.Name = "biWC_ESC";
            this.biWC_ESC.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegex_ItemClick);
            // 
            // biRegexReplace_FindWhat
            // 
            this.biRegexReplace_FindWhat.Id = 30;
            this.biRegexReplace_FindWhat.Name = "biRegexReplace_FindWhat";
            this.biRegexReplace_FindWhat.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE1
            // 
            this.biRegexReplace_TE1.Id = 31;
            this.biRegexReplace_TE1.Name = "biRegexReplace_TE1";
            this.biRegexReplace_TE1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE2
            // 
            this.biRegexReplace_TE2.Id = 32;
            this.biRegexReplace_TE2.Name = "biRegexReplace_TE2";
            this.biRegexReplace_TE2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE3
            // 
            this.biRegexReplace_TE3.Id = 33;
            this.biRegexReplace_TE3.Name = "biRegexReplace_TE3";
            this.biRegexReplace_TE3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE4
            // 
            this.biRegexReplace_TE4.Id = 35;
            this.biRegexReplace_TE4.Name = "biRegexReplace_TE4";
            this.biRegexReplace_TE4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE5
            // 
            this.biRegexReplace_TE5.Id = 36;
            this.biRegexReplace_TE5.Name = "biRegexReplace_TE5";
            this.biRegexReplace_TE5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE6
            // 
            this.biRegexReplace_TE6.Id = 37;
            this.biRegexReplace_TE6.Name = "biRegexReplace_TE6";
            this.biRegexReplace_TE6.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE7
            // 
            this.biRegexReplace_TE7.Id = 38;
            this.biRegexReplace_TE7.Name = "biRegexReplace_TE7";
            this.biRegexReplace_TE7.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE8
            // 
            this.biRegexReplace_TE8.Id = 39;
            this.biRegexReplace_TE8.Name = "biRegexReplace_TE8";
            this.biRegexReplace_TE8.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // biRegexReplace_TE9
            // 
            this.biRegexReplace_TE9.Id = 40;
            this.biRegexReplace_TE9.Name = "biRegexReplace_TE9";
            this.biRegexReplace_TE9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biRegexReplace_FindWhat_ItemClick);
            // 
            // pnMain
            // 
            this.pnMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnMain.BackColor = System.Drawing.SystemColors.Control;
            this.pnMain.Controls.Add(this.btnPatternListReplace);
            this.pnMain.Controls.Add(this.exFindOptions);
            this.pnMain.Controls.Add(this.chkIncludeSubFolders);
            this.pnMain.Controls.Add(this.btnChooseFolder);
            this.pnMain.Controls.Add(this.btnPatternListFind);
            this.pnMain.Controls.Add(this.cbFind);
            this.pnMain.Controls.Add(this.lbFind);
            this.pnMain.Controls.Add(this.cbReplace);
            this.pnMain.Controls.Add(this.lbReplace);
            this.pnMain.Controls.Add(this.cbLookIn);
            this.pnMain.Controls.Add(this.lbLookIn);
            this.pnMain.Controls.Add(this.btnFind);
            this.pnMain.Controls.Add(this.btnFindAll);
            this.pnMain.Controls.Add(this.btnReplace);
            this.pnMain.Controls.Add(this.btnReplaceAll);
            this.pnMain.Controls.Add(this.btnMark);
            this.pnMain.Controls.Add(this.exResultOptions);
            this.pnMain.Location = new System.Drawing.Point(0, 0);
            this.pnMain.Name = "pnMain";
            this.pnMain.Size = new System.Drawing.Size(272, 442);
            this.pnMain.TabIndex = 6;
            this.pnMain.VisibleChanged += new System.EventHandler(this.pnMain_VisibleChanged);
            // 
            // btnPatternListReplace
            // 
            this.btnPatternListReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPatternListReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPatternListReplace.Location = new System.Drawing.Point(244, 62);
            this.btnPatternListReplace.Name = "btnPatternListReplace";
            this.btnPatternListReplace.Size = new System.Drawing.Size(20, 20);
            this.btnPatternListReplace.TabIndex = 22;
            this.btnPatternListReplace.Click += new System.EventHandler(this.btnPatternListReplace_Click);
            this.btnPatternListReplace.UseVisualStyleBackColor = true;
            // 
            // chkIncludeSubFolders
            // 
            this.chkIncludeSubFolders.AutoSize = true;
            this.chkIncludeSubFolders.Checked = true;
            this.chkIncludeSubFolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIncludeSubFolders.Enabled = false;
            this.chkIncludeSubFolders.Location = new System.Drawing.Point(8, 134);
            this.chkIncludeSubFolders.Name = "chkIncludeSubFolders";
            this.chkIncludeSubFolders.Size = new System.Drawing.Size(115, 17);
            this.chkIncludeSubFolders.TabIndex = 20;
            this.chkIncludeSubFolders.UseVisualStyleBackColor = true;
            this.chkIncludeSubFolders.Visible = false;
            // 
            // btnChooseFolder
            // 
            this.btnChooseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChooseFolder.Enabled = false;
            this.btnChooseFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnChooseFolder.Location = new System.Drawing.Point(244, 62);
            this.btnChooseFolder.Name = "btnChooseFolder";
            this.btnChooseFolder.Size = new System.Drawing.Size(20, 20);
            this.btnChooseFolder.TabIndex = 19;
            this.btnChooseFolder.Click += new System.EventHandler(this.btnChooseFolder_Click);
            this.btnChooseFolder.UseVisualStyleBackColor = true;
            this.btnChooseFolder.Visible = false;
            // 
            // exResultOptions
            // 
            this.exResultOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.exResultOptions.CollapsedHeight = 20;
            this.exResultOptions.Controls.Add(this.chkKeepOpen);
            this.exResultOptions.Controls.Add(this.chkFileNamesOnly);
            this.exResultOptions.IsExpanded = true;
            this.exResultOptions.Location = new System.Drawing.Point(8, 304);
            this.exResultOptions.Name = "exResultOptions";
            this.exResultOptions.Size = new System.Drawing.Size(256, 74);
            this.exResultOptions.TabIndex = 21;
            this.exResultOptions.Expand += new System.EventHandler(this.ExpandableControl_Expand);
            this.exResultOptions.Collapse += new System.EventHandler(this.ExpandableControl_Expand);
            // 
            // chkKeepOpen
            // 
            this.chkKeepOpen.AutoSize = true;
            this.chkKeepOpen.Enabled = false;
            this.chkKeepOpen.Location = new System.Drawing.Point(16, 40);
            this.chkKeepOpen.Name = "chkKeepOpen";
            this.chkKeepOpen.Size = new System.Drawing.Size(163, 30);
            this.chkKeepOpen.TabIndex = 4;
            this.chkKeepOpen.UseVisualStyleBackColor = true;
            // 
            // chkFileNamesOnly
            // 
            this.chkFileNamesOnly.AutoSize = true;
            this.chkFileNamesOnly.Enabled = false;
            this.chkFileNamesOnly.Location = new System.Drawing.Point(16, 18);
            this.chkFileNamesOnly.Name = "chkFileNamesOnly";
            this.chkFileNamesOnly.Size = new System.Drawing.Size(132, 17);
            this.chkFileNamesOnly.TabIndex = 3;
            this.chkFileNamesOnly.UseVisualStyleBackColor = true;
            // 
            // regexPopup
            // 
            this.regexPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_AnySingleCharacter),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_ZeroOrMore),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_OneOrMore),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_BeginningOfLine, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_EndOfLine),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_BeginningOfWord),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_EndOfWord),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_LineBreak),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_AnyOneCharacterInTheSet, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_AnyOneCharacterNotInTheSet),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_Or),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_ESC),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_TagExpression),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_Identifier, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_QuotedString),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_SpaceOrTab),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegex_Integer)});
            this.regexPopup.Manager = this.biManager;
            this.regexPopup.Name = "regexPopup";
            // 
            // wildcardPopup
            // 
            this.wildcardPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnyCharacter),
            new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnySingleCharacter),
            new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnySingleDigit),
            new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnyOneCharacterInTheSet),
            new DevExpress.XtraBars.LinkPersistInfo(this.biWC_AnyOneCharacterNotInTheSet),
            new DevExpress.XtraBars.LinkPersistInfo(this.biWC_ESC)});
            this.wildcardPopup.Manager = this.biManager;
            this.wildcardPopup.Name = "wildcardPopup";
            // 
            // replaceRegexPopup
            // 
            this.replaceRegexPopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_FindWhat),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE1),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE2),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE3),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE4),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE5),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE6),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE7),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE8),
            new DevExpress.XtraBars.LinkPersistInfo(this.biRegexReplace_TE9)});
            this.replaceRegexPopup.Manager = this.biManager;
            this.replaceRegexPopup.Name = "replaceRegexPopup";
            // 
            // FindReplaceControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.pnMain);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "FindReplaceControl";
            this.Size = new System.Drawing.Size(272, 442);
            this.MinimumSize = new Size(272, 200);
            ((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).EndInit();
            this.exFindOptions.ResumeLayout(false);
            this.exFindOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbUse.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileTypes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.biManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.findPopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.replacePopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            this.pnMain.ResumeLayout(false);
            this.pnMain.PerformLayout();
            this.exResultOptions.ResumeLayout(false);
            this.exResultOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.regexPopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wildcardPopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.replaceRegexPopup)).EndInit();
            this.ResumeLayout(false);
        }
        #region Init texts

        private void UpdateTextsOnButtons()
        {
            btnMark.Text = DocumentsRes.FindReplaceControl_btnMarkText;
            
            lbFind.Text = DocumentsRes.FindReplaceControl_lbFindText;
            lbReplace.Text = DocumentsRes.FindReplaceControl_lbReplaceText;
            chkCase.Text = DocumentsRes.FindReplaceControl_chkCaseText;
            chkWord.Text = DocumentsRes.FindReplaceControl_chkWordText;
            chkUse.Text = DocumentsRes.FindReplaceControl_chkUseText;
            exFindOptions.Text = DocumentsRes.FindReplaceControl_exFindOptionsText;
            chkSearchUp.Text = DocumentsRes.FindReplaceControl_chkSearchUpText;
            chkSearchHidden.Text = DocumentsRes.FindReplaceControl_chkSearchHiddenText;
            lbFileTypes.Text = DocumentsRes.FindReplaceControl_lbFileTypesText;
            btnFind.Text = DocumentsRes.FindReplaceControl_btnFindText;
            btnFindAll.Text = DocumentsRes.FindReplaceControl_btnFindAllText;
            btnReplace.Text = DocumentsRes.FindReplaceControl_btnReplaceText;
            btnReplaceAll.Text = DocumentsRes.FindReplaceControl_btnReplaceAllText;
            btnPatternListFind.Text = DocumentsRes.FindReplaceControl_btnPatternListFindText;
            lbLookIn.Text = DocumentsRes.FindReplaceControl_lbLookInText;

            biFind.Caption = DocumentsRes.FindReplaceControl_biFindCaption;
            biFind.Description = DocumentsRes.FindReplaceControl_biFindDescription;
            biFindInFiles.Caption = DocumentsRes.FindReplaceControl_biFindInFilesCaption;
            biFindInFiles.Description = DocumentsRes.FindReplaceControl_biFindInFilesDescription;
            biReplace.Caption = DocumentsRes.FindReplaceControl_biReplaceCaption;
            biReplace.Description = DocumentsRes.FindReplaceControl_biReplaceDescription;
            biReplaceInFiles.Caption = DocumentsRes.FindReplaceControl_biReplaceInFilesCaption;
            biReplaceInFiles.Description = DocumentsRes.FindReplaceControl_biReplaceInFilesDescription;
            biRegex_AnySingleCharacter.Caption = DocumentsRes.FindReplaceControl_biRegex_AnySingleCharacterCaption;
            biRegex_ZeroOrMore.Caption = DocumentsRes.FindReplaceControl_biRegex_ZeroOrMoreCaption;
            biRegex_OneOrMore.Caption = DocumentsRes.FindReplaceControl_biRegex_OneOrMoreCaption;
            biRegex_BeginningOfLine.Caption = DocumentsRes.FindReplaceControl_biRegex_BeginningOfLineCaption;
            biRegex_EndOfLine.Caption = DocumentsRes.FindReplaceControl_biRegex_EndOfLineCaption;
            biRegex_BeginningOfWord.Caption = DocumentsRes.FindReplaceControl_biRegex_BeginningOfWordCaption;
            biRegex_EndOfWord.Caption = DocumentsRes.FindReplaceControl_biRegex_EndOfWordCaption;
            biRegex_LineBreak.Caption = DocumentsRes.FindReplaceControl_biRegex_LineBreakCaption;
            biRegex_AnyOneCharacterInTheSet.Caption = DocumentsRes.FindReplaceControl_biRegex_AnyOneCharacterInTheSetCaption;
            biRegex_AnyOneCharacterNotInTheSet.Caption = DocumentsRes.FindReplaceControl_biRegex_AnyOneCharacterNotInTheSetCaption;
            biRegex_Or.Caption = DocumentsRes.FindReplaceControl_biRegex_OrCaption;
            biRegex_ESC.Caption = DocumentsRes.FindReplaceControl_biRegex_ESCCaption;
            biRegex_TagExpression.Caption = DocumentsRes.FindReplaceControl_biRegex_TagExpressionCaption;
            biRegex_Identifier.Caption = DocumentsRes.FindReplaceControl_biRegex_IdentifierCaption;
            biRegex_QuotedString.Caption = DocumentsRes.FindReplaceControl_biRegex_QuotedStringCaption;
            biRegex_SpaceOrTab.Caption = DocumentsRes.FindReplaceControl_biRegex_SpaceOrTabCaption;
            biRegex_Integer.Caption = DocumentsRes.FindReplaceControl_biRegex_IntegerCaption;
            biWC_AnyCharacter.Caption = DocumentsRes.FindReplaceControl_biWC_AnyCharacterCaption;
            biWC_AnySingleCharacter.Caption = DocumentsRes.FindReplaceControl_biWC_AnySingleCharacterCaption;
            biWC_AnySingleDigit.Caption = DocumentsRes.FindReplaceControl_biWC_AnySingleDigitCaption;
            biWC_AnyOneCharacterInTheSet.Caption = DocumentsRes.FindReplaceControl_biWC_AnyOneCharacterInTheSetCaption;
            biWC_AnyOneCharacterNotInTheSet.Caption = DocumentsRes.FindReplaceControl_biWC_AnyOneCharacterNotInTheSetCaption;
            biWC_ESC.Caption = DocumentsRes.FindReplaceControl_biWC_ESCCaption;
            biRegexReplace_FindWhat.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_FindWhatCaption;
            biRegexReplace_TE1.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE1Caption;
            biRegexReplace_TE2.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE2Caption;
            biRegexReplace_TE3.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE3Caption;
            biRegexReplace_TE4.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE4Caption;
            biRegexReplace_TE5.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE5Caption;
            biRegexReplace_TE6.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE6Caption;
            biRegexReplace_TE7.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE7Caption;
            biRegexReplace_TE8.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE8Caption;
            biRegexReplace_TE9.Caption = DocumentsRes.FindReplaceControl_biRegexReplace_TE9Caption;
            btnPatternListReplace.Text = DocumentsRes.FindReplaceControl_btnPatternListReplaceText;
            chkIncludeSubFolders.Text = DocumentsRes.FindReplaceControl_chkIncludeSubFoldersText;
            btnChooseFolder.Text = DocumentsRes.FindReplaceControl_btnChooseFolderText;
            exResultOptions.Text = DocumentsRes.FindReplaceControl_exResultOptionsText;
            chkKeepOpen.Text = DocumentsRes.FindReplaceControl_chkKeepOpenText;
            chkFileNamesOnly.Text = DocumentsRes.FindReplaceControl_chkFileNamesOnlyText;
        }

        private void InitRegexAndWildcardsTags()
        {
            biRegex_AnySingleCharacter.Tag = 1;
            biRegex_ZeroOrMore.Tag = PopupCommandFlag + 24;
            biRegex_OneOrMore.Tag = PopupCommandFlag + 15;
            biRegex_BeginningOfLine.Tag = 4;
            biRegex_EndOfLine.Tag = 9;
            biRegex_BeginningOfWord.Tag = 5;
            biRegex_EndOfWord.Tag = 10;
            biRegex_LineBreak.Tag = 14;
            biRegex_AnyOneCharacterInTheSet.Tag = PopupCommandFlag + 16;
            biRegex_AnyOneCharacterNotInTheSet.Tag = PopupCommandFlag + 17;
            biRegex_Or.Tag = 21;
            biRegex_ESC.Tag=11;
            biRegex_TagExpression.Tag = PopupCommandFlag + 20;
            biRegex_Identifier.Tag = 12;
            biRegex_QuotedString.Tag = 22;
            biRegex_SpaceOrTab.Tag = 23;
            biRegex_Integer.Tag = 13;

            biWC_AnyCharacter.Tag = 0;
            biWC_AnySingleCharacter.Tag = 2;
            biWC_AnySingleDigit.Tag = 3;
            biWC_AnyOneCharacterInTheSet.Tag = PopupCommandFlag + 16;
            biWC_AnyOneCharacterNotInTheSet.Tag = PopupCommandFlag + 18;
            biWC_ESC.Tag = 11;
        }
        #endregion
    }
}
