/*
 * Wizard page for the text export options: encoding, table header, grid characters, maximum column
 * length, alignment and indentation. LoadStateInternal copies the wizard's TextExporter options
 * into the controls, and SaveState writes them back; both cast Wizard to DataExportWizard.
 * Changing the header, alignment, grid checkbox or grid characters rebuilds a preview string,
 * stores it in panelSample.Tag and invalidates the panel. The paint handler then draws that string
 * centered in a Courier font. The TextAlignment array and the combobox items are filled in the
 * same order, so an index in one maps to the other.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Devart.SytaTor.Utils;
using Devart.Data.Export.Text;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// Represents a wizard page for text options.
  /// </summary>
  public class TextOptionsPage : WizardPage
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TextOptionsPage"/> class.
    /// </summary>
    /// <param name="wizard">
    /// Parent wizard.
    /// </param>
    public TextOptionsPage(IWizard wizard) : base(wizard)
    {
      // Must run before InitializeLocalization, because it creates the controls that receive the
      // captions.
      InitializeComponent();

      // Assign translated strings
      InitializeLocalization();

      // Alignments matching the combobox items
      TextAlignment = new Devart.Data.Export.HorizontalAlignment[] {
                      Devart.Data.Export.HorizontalAlignment.Left,
                      Devart.Data.Export.HorizontalAlignment.Center,
                      Devart.Data.Export.HorizontalAlignment.Right
                      };
      // Filling combobox
      cbTextAlignment.Items.AddRange(new object[] {
                                     WizardSR.TextOptionsPage_Left,
                                     WizardSR.TextOptionsPage_Center,
                                     WizardSR.TextOptionsPage_Right
                                     });
      // Index 1 is Center. Setting it raises SelectedIndexChanged, which builds the preview, but
      // the drawing waits for a later Paint, after formatter exists.
      cbTextAlignment.SelectedIndex = 1;
      // Trailing spaces are measured so the padding in the preview lines keeps its width, and no
      // trimming keeps the full lines.
      formatter = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
      formatter.Alignment = StringAlignment.Center;
      formatter.LineAlignment = StringAlignment.Center;
      formatter.Trimming = StringTrimming.None;
      // A monospaced font keeps the preview's separator characters lined up in columns.
      panelSample.Font = WinUtils.FontCourier;
    }

    /// <summary>
    /// Saves the state of the page to the export options.
    /// </summary>
    public override void SaveState()
    {
      TextExporter export = (TextExporter)((DataExportWizard)Wizard).ExportInstance;
      TextOptions options = export.Options;

      options.Encoding = chUseUnicode.Checked ?
                         Encoding.Unicode : Encoding.Default;
      options.ShowHeader = chShowTableHeader.Checked;
      options.ShowGrid = chShowGrid.Checked;
      // Grid characters are written only when the grid is on; otherwise the options keep their
      // earlier characters.
      if (chShowGrid.Checked)
      {
        // The order is vertical header, horizontal header, vertical border, horizontal border. An
        // empty box yields '\0'.
        char[] chs = GetGridCharacters('\0');
        options.VerticalHeader = chs[0];
        options.HorizontalHeader = chs[1];
        options.VerticalBorder = chs[2];
        options.HorizontalBorder = chs[3];
      }
      // The spin editor limits entry to whole numbers from 1 to 999.
      options.MaxColumn = int.Parse(edColumnLength.Text,
                                    CultureInfo.CurrentCulture);
      options.TextAlignment = TextAlignment[cbTextAlignment.SelectedIndex];
      StringBuilder tab = new StringBuilder();
      // In spaces mode the indent is that many spaces, so a tab size of 4 gives four spaces;
      // otherwise it is a single tab.
      options.Indent = rbInsertSpaces.Checked ?
                       tab.Append(' ', int.Parse(edTabSize.Text,
                       CultureInfo.InvariantCulture)).ToString() : "\t";
    }

    /// <summary>
    /// Loads the captured state of the page.
    /// </summary>
    /// <param name="reload">Not used.</param>
    protected override void LoadStateInternal(bool reload)
    {
      TextExporter export = (TextExporter)((DataExportWizard)Wizard).ExportInstance;
      TextOptions options = export.Options;

      // Any encoding other than Unicode loads as unchecked, so the next SaveState writes
      // Encoding.Default.
      chUseUnicode.Checked = options.Encoding == Encoding.Unicode;
      chShowTableHeader.Checked = options.ShowHeader;
      chShowGrid.Checked = options.ShowGrid;
      edHorizontalHeader.Text = options.HorizontalHeader.ToString();
      edVerticalHeader.Text = options.VerticalHeader.ToString();
      edHorizontal.Text = options.HorizontalBorder.ToString();
      edVertical.Text = options.VerticalBorder.ToString();
      edColumnLength.Text = options.MaxColumn.ToString(CultureInfo.InvariantCulture);
      // Maps the alignment back to its combobox position through the shared order.
      cbTextAlignment.SelectedIndex = Array.IndexOf(TextAlignment,
                                                    options.TextAlignment);
      // Any indent other than a single tab counts as spaces, and its length becomes the tab size:
      // four spaces load as 4.
      rbInsertSpaces.Checked = options.Indent != "\t";
      if (rbInsertSpaces.Checked)
      {
        edTabSize.Text = options.Indent.Length.ToString(CultureInfo.InvariantCulture);
      }
      else
      {
        // Tab mode has no size to show, so the spinner gets 2 for a later switch to spaces.
        edTabSize.Text = "2";
      }
      rbKeepTabs.Checked = !rbInsertSpaces.Checked;
      edTabSize.Tag = edTabSize.Text;
      edHorizontalHeader.Tag = edHorizontalHeader.Text;
      edVerticalHeader.Tag = edVerticalHeader.Text;
      edHorizontal.Tag = edHorizontal.Text;
      edVertical.Tag = edVertical.Text;
    }

    /// <summary>
    /// Gets all array of grid symbols.
    /// </summary>
    /// <param name="defaultChar">
    /// The default char for using when grid mode is disabled
    /// </param>
    /// <returns>
    /// Array that contains grid symbols.
    /// </returns>
    private char[] GetGridCharacters(char defaultChar)
    {
      // With the grid off, all four positions get defaultChar.
      if (chShowGrid.Checked)
      {
        char[] chs = new char[4];

        chs[0] = edVerticalHeader.Text.Length > 0 ?
          edVerticalHeader.Text[0] : defaultChar;
        chs[1] = edHorizontalHeader.Text.Length > 0 ?
          edHorizontalHeader.Text[0] : defaultChar;
        chs[2] = edVertical.Text.Length > 0 ?
          edVertical.Text[0] : defaultChar;
        chs[3] = edHorizontal.Text.Length > 0 ?
          edHorizontal.Text[0] : defaultChar;
        return chs;
      }
      else
      {
        return new char[] { defaultChar, defaultChar, defaultChar, defaultChar };
      }
    }

    /// <summary>
    /// Gets the text for demonstration of text encoding.
    /// </summary>
    /// <returns>
    /// Text for demonstration.
    /// </returns>
    private string GetDemonstration()
    {
      // Each preview cell is 11 characters wide: "column1" (7) plus 4 padding spaces, or "item1"
      // (5) plus 6. A full line is 3 * 11 + 4 separators = 37.
      int data = 11;
      int el = cbTextAlignment.SelectedIndex;
      char[] p = GetGridCharacters(' ');
      // el is 0, 1 or 2 for left, center or right. Header padding before and after is 0/4, 2/2 or
      // 4/0, and item padding is 0/6, 3/3 or 6/0, so the cell width stays 11.
      int[] spaces = new int[] {
                       2 * el, 2 * (2 - el), 3 * el, 3 * (2 - el) };

      // Room for up to five lines of 37 characters.
      StringBuilder sbuilder = new StringBuilder((data * 3 + 4) * 5);

      if (chShowTableHeader.Checked)
      {
        if (chShowGrid.Checked)
        {
          // The rules above and below the header row use the horizontal header character.
          sbuilder.Append(p[1], data * 3 + 4).AppendLine();
        }
        // Header cells are separated by the vertical header character. With the grid off, every
        // separator is a space.
        sbuilder.Append(p[0]).Append(' ', spaces[0]).Append("column1").Append(' ', spaces[1]);
        sbuilder.Append(p[0]).Append(' ', spaces[0]).Append("column2").Append(' ', spaces[1]);
        sbuilder.Append(p[0]).Append(' ', spaces[0]).Append("column3").Append(' ', spaces[1]);
        sbuilder.Append(p[0]).AppendLine();

        if (chShowGrid.Checked)
        {
          sbuilder.Append(p[1], data * 3 + 4).AppendLine();
        }
      }
      else if (chShowGrid.Checked)
      {
        // Without a header, the top rule uses the horizontal border character instead.
        sbuilder.Append(p[3], data * 3 + 4).AppendLine();
      }
      // Data cells are separated by the vertical border character.
      sbuilder.Append(p[2]).Append(' ', spaces[2]).Append("item1").Append(' ', spaces[3]);
      sbuilder.Append(p[2]).Append(' ', spaces[2]).Append("item2").Append(' ', spaces[3]);
      sbuilder.Append(p[2]).Append(' ', spaces[2]).Append("item3").Append(' ', spaces[3]);
      sbuilder.Append(p[2]).AppendLine();
      if (chShowGrid.Checked)
      {
        sbuilder.Append(p[3], data * 3 + 4).AppendLine();
      }
      return sbuilder.ToString();
    }

    /// <summary>
    /// Updates the demonstration.
    /// </summary>
    private void UpdateDemonstration()
    {
      // The preview text is kept in Tag for PanelSamplePaint, and Invalidate schedules a repaint.
      panelSample.Tag = GetDemonstration();
      panelSample.Invalidate();
    }

    #region Private Members

    private CheckBox chShowTableHeader;

    private void InitializeComponent()
    {
      this.chShowTableHeader = new System.Windows.Forms.CheckBox();
      this.lbColumnLength = new System.Windows.Forms.Label();
      this.chShowGrid = new System.Windows.Forms.CheckBox();
      this.chUseUnicode = new System.Windows.Forms.CheckBox();
      this.cbTextAlignment = new System.Windows.Forms.ComboBox();
      this.lbTextAlignment = new System.Windows.Forms.Label();
      this.edColumnLength = new DevExpress.XtraEditors.SpinEdit();
      this.gbShowGrid = new System.Windows.Forms.GroupBox();
      this.lbVertical = new System.Windows.Forms.Label();
      this.lbHorizontal = new System.Windows.Forms.Label();
      this.lbVerticalHeader = new System.Windows.Forms.Label();
      this.lbHorizontalHeader = new System.Windows.Forms.Label();
      this.edVertical = new System.Windows.Forms.TextBox();
      this.edHorizontal = new System.Windows.Forms.TextBox();
      this.edVerticalHeader = new System.Windows.Forms.TextBox();
      this.edHorizontalHeader = new System.Windows.Forms.TextBox();
      this.gbTab = new System.Windows.Forms.GroupBox();
      this.edTabSize = new DevExpress.XtraEditors.SpinEdit();
      this.rbInsertSpaces = new System.Windows.Forms.RadioButton();
      this.rbKeepTabs = new System.Windows.Forms.RadioButton();
      this.lbSample = new System.Windows.Forms.Label();
      this.panelSample = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.edColumnLength.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edTabSize.Properties)).BeginInit();
      this.gbShowGrid.SuspendLayout();
      this.gbTab.SuspendLayout();
      this.SuspendLayout();
      // 
      // chShowTableHeader
      // 
      this.chShowTableHeader.AutoSize = true;
      this.chShowTableHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chShowTableHeader.Location = new System.Drawing.Point(269, 11);
      this.chShowTableHeader.Name = "chShowTableHeader";
      this.chShowTableHeader.Size = new System.Drawing.Size(121, 18);
      this.chShowTableHeader.TabIndex = 6;
      this.chShowTableHeader.UseVisualStyleBackColor = true;
      this.chShowTableHeader.CheckedChanged += new System.EventHandler(this.DemonstrationHandler);
      // 
      // lbColumnLength
      // 
      this.lbColumnLength.AutoSize = true;
      this.lbColumnLength.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbColumnLength.Location = new System.Drawing.Point(141, 114);
      this.lbColumnLength.Name = "lbColumnLength";
      this.lbColumnLength.Size = new System.Drawing.Size(77, 13);
      this.lbColumnLength.TabIndex = 4;
      // 
      // chShowGrid
      // 
      this.chShowGrid.Checked = true;
      this.chShowGrid.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chShowGrid.Size = new System.Drawing.Size(67, 18);
      this.chShowGrid.AutoSize = true;
      this.chShowGrid.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chShowGrid.Location = new System.Drawing.Point(9, 0);
      this.chShowGrid.Name = "chShowGrid";
      this.chShowGrid.TabIndex = 0;
      this.chShowGrid.UseVisualStyleBackColor = true;
      this.chShowGrid.CheckedChanged += new System.EventHandler(this.ChShowGridCheckedChanged);
      // 
      // chUseUnicode
      // 
      this.chUseUnicode.AutoSize = true;
      this.chUseUnicode.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chUseUnicode.Location = new System.Drawing.Point(23, 11);
      this.chUseUnicode.Name = "chUseUnicode";
      this.chUseUnicode.Size = new System.Drawing.Size(94, 18);
      this.chUseUnicode.TabIndex = 0;
      this.chUseUnicode.UseVisualStyleBackColor = true;
      // 
      // cbTextAlignment
      // 
      this.cbTextAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbTextAlignment.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbTextAlignment.FormattingEnabled = true;
      this.cbTextAlignment.Location = new System.Drawing.Point(13, 130);
      this.cbTextAlignment.Name = "cbTextAlignment";
      this.cbTextAlignment.Size = new System.Drawing.Size(117, 21);
      this.cbTextAlignment.TabIndex = 3;
      this.cbTextAlignment.SelectedIndexChanged += new System.EventHandler(this.DemonstrationHandler);
      // 
      // lbTextAlignment
      // 
      this.lbTextAlignment.AutoSize = true;
      this.lbTextAlignment.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbTextAlignment.Location = new System.Drawing.Point(13, 114);
      this.lbTextAlignment.Name = "lbTextAlignment";
      this.lbTextAlignment.Size = new System.Drawing.Size(79, 13);
      this.lbTextAlignment.TabIndex = 2;
      // 
      // edColumnLength
      // 
      this.edColumnLength.EditValue = new decimal(new int[] {
                                  0,
                                  0,
                                  0,
                                  0});
      this.edColumnLength.Location = new System.Drawing.Point(141, 130);
      this.edColumnLength.Name = "edColumnLength";
      this.edColumnLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edColumnLength.Properties.IsFloatValue = false;
      this.edColumnLength.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edColumnLength.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edColumnLength.Properties.Mask.EditMask = "N00";
      this.edColumnLength.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.edColumnLength.Properties.MinValue = 1;
      this.edColumnLength.Properties.MaxLength = 3;
      this.edColumnLength.Properties.MaxValue = 999;
      this.edColumnLength.Size = new System.Drawing.Size(104, 20);
      this.edColumnLength.TabIndex = 5;
      this.edColumnLength.Value = new decimal(new int[] { 50, 0, 0, 0 });
      // 
      // gbShowGrid
      // 
      this.gbShowGrid.Controls.Add(this.lbVertical);
      this.gbShowGrid.Controls.Add(this.lbHorizontal);
      this.gbShowGrid.Controls.Add(this.lbVerticalHeader);
      this.gbShowGrid.Controls.Add(this.lbHorizontalHeader);
      this.gbShowGrid.Controls.Add(this.edVertical);
      this.gbShowGrid.Controls.Add(this.edHorizontal);
      this.gbShowGrid.Controls.Add(this.edVerticalHeader);
      this.gbShowGrid.Controls.Add(this.edHorizontalHeader);
      this.gbShowGrid.Controls.Add(this.chShowGrid);
      this.gbShowGrid.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbShowGrid.Location = new System.Drawing.Point(260, 35);
      this.gbShowGrid.Name = "gbShowGrid";
      this.gbShowGrid.Size = new System.Drawing.Size(221, 116);
      this.gbShowGrid.TabIndex = 7;
      this.gbShowGrid.TabStop = false;
      // 
      // lbVertical
      // 
      this.lbVertical.AutoSize = true;
      this.lbVertical.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbVertical.Location = new System.Drawing.Point(15, 91);
      this.lbVertical.Name = "lbVertical";
      this.lbVertical.Size = new System.Drawing.Size(45, 13);
      this.lbVertical.TabIndex = 7;
      // 
      // lbHorizontal
      // 
      this.lbHorizontal.AutoSize = true;
      this.lbHorizontal.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbHorizontal.Location = new System.Drawing.Point(15, 69);
      this.lbHorizontal.Name = "lbHorizontal";
      this.lbHorizontal.Size = new System.Drawing.Size(57, 13);
      this.lbHorizontal.TabIndex = 5;
      // 
      // lbVerticalHeader
      // 
      this.lbVerticalHeader.AutoSize = true;
      this.lbVerticalHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbVerticalHeader.Location = new System.Drawing.Point(15, 47);
      this.lbVerticalHeader.Name = "lbVerticalHeader";
      this.lbVerticalHeader.Size = new System.Drawing.Size(81, 13);
      this.lbVerticalHeader.TabIndex = 3;
      // 
      // lbHorizontalHeader
      // 
      this.lbHorizontalHeader.AutoSize = true;
      this.lbHorizontalHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbHorizontalHeader.Location = new System.Drawing.Point(15, 25);
      this.lbHorizontalHeader.Name = "lbHorizontalHeader";
      this.lbHorizontalHeader.Size = new System.Drawing.Size(93, 13);
      this.lbHorizontalHeader.TabIndex = 1;
      // 
      // edVertical
      // 
      this.edVertical.Location = new System.Drawing.Point(167, 87);
      this.edVertical.MaxLength = 1;
      this.edVertical.Name = "edVertical";
      this.edVertical.Size = new System.Drawing.Size(42, 20);
      this.edVertical.TabIndex = 8;
      this.edVertical.TextChanged += new System.EventHandler(this.DemonstrationHandler);
      // 
      // edHorizontal
      // 
      this.edHorizontal.Location = new System.Drawing.Point(167, 65);
      this.edHorizontal.MaxLength = 1;
      this.edHorizontal.Name = "edHorizontal";
      this.edHorizontal.Size = new System.Drawing.Size(42, 20);
      this.edHorizontal.TabIndex = 6;
      this.edHorizontal.TextChanged += new System.EventHandler(this.DemonstrationHandler);
      // 
      // edVerticalHeader
      // 
      this.edVerticalHeader.Location = new System.Drawing.Point(167, 43);
      this.edVerticalHeader.MaxLength = 1;
      this.edVerticalHeader.Name = "edVerticalHeader";
      this.edVerticalHeader.Size = new System.Drawing.Size(42, 20);
      this.edVerticalHeader.TabIndex = 4;
      this.edVerticalHeader.TextChanged += new System.EventHandler(this.DemonstrationHandler);
      // 
      // edHorizontalHeader
      // 
      this.edHorizontalHeader.Location = new System.Drawing.Point(167, 21);
      this.edHorizontalHeader.MaxLength = 1;
      this.edHorizontalHeader.Name = "edHorizontalHeader";
      this.edHorizontalHeader.Size = new System.Drawing.Size(42, 20);
      this.edHorizontalHeader.TabIndex = 2;
      this.edHorizontalHeader.TextChanged += new System.EventHandler(this.DemonstrationHandler);
      // 
      // gbTab
      // 
      this.gbTab.Controls.Add(this.edTabSize);
      this.gbTab.Controls.Add(this.rbInsertSpaces);
      this.gbTab.Controls.Add(this.rbKeepTabs);
      this.gbTab.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.gbTab.Location = new System.Drawing.Point(13, 35);
      this.gbTab.Name = "gbTab";
      this.gbTab.Size = new System.Drawing.Size(232, 70);
      this.gbTab.TabIndex = 1;
      this.gbTab.TabStop = false;
      // 
      // edTabSize
      // 
      this.edTabSize.EditValue = new decimal(new int[] {
                                  0,
                                  0,
                                  0,
                                  0});
      this.edTabSize.Location = new System.Drawing.Point(169, 40);
      this.edTabSize.Name = "edTabSize";
      this.edTabSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                      new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edTabSize.Properties.IsFloatValue = false;
      this.edTabSize.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edTabSize.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edTabSize.Properties.Mask.EditMask = "N00";
      this.edTabSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.edTabSize.Properties.MinValue = 1;
      this.edTabSize.Properties.MaxLength = 2;
      this.edTabSize.Properties.MaxValue = 60;
      this.edTabSize.Size = new System.Drawing.Size(52, 20);
      this.edTabSize.TabIndex = 2;
      this.edTabSize.Value = new decimal(new int[] { 2, 0, 0, 0 });
      // 
      // rbInsertSpaces
      // 
      this.rbInsertSpaces.AutoSize = true;
      this.rbInsertSpaces.Checked = true;
      this.rbInsertSpaces.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbInsertSpaces.Location = new System.Drawing.Point(15, 44);
      this.rbInsertSpaces.Name = "rbInsertSpaces";
      this.rbInsertSpaces.Size = new System.Drawing.Size(94, 18);
      this.rbInsertSpaces.TabIndex = 1;
      this.rbInsertSpaces.TabStop = true;
      this.rbInsertSpaces.UseVisualStyleBackColor = true;
      this.rbInsertSpaces.CheckedChanged += new System.EventHandler(this.RbInsertSpacesCheckedChanged);
      // 
      // rbKeepTabs
      // 
      this.rbKeepTabs.AutoSize = true;
      this.rbKeepTabs.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbKeepTabs.Location = new System.Drawing.Point(15, 21);
      this.rbKeepTabs.Name = "rbKeepTabs";
      this.rbKeepTabs.Size = new System.Drawing.Size(79, 18);
      this.rbKeepTabs.TabIndex = 0;
      this.rbKeepTabs.UseVisualStyleBackColor = true;
      // 
      // lbSample
      // 
      this.lbSample.AutoSize = true;
      this.lbSample.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbSample.Location = new System.Drawing.Point(13, 165);
      this.lbSample.Name = "lbSample";
      this.lbSample.Size = new System.Drawing.Size(45, 13);
      this.lbSample.TabIndex = 8;
      // 
      // panelSample
      // 
      this.panelSample.BackColor = System.Drawing.Color.White;
      this.panelSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelSample.Location = new System.Drawing.Point(13, 182);
      this.panelSample.Name = "panelSample";
      this.panelSample.Size = new System.Drawing.Size(468, 75);
      this.panelSample.TabIndex = 9;
      this.panelSample.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelSamplePaint);
      // 
      // TextOptionsPage
      // 
      this.Controls.Add(this.panelSample);
      this.Controls.Add(this.lbSample);
      this.Controls.Add(this.gbTab);
      this.Controls.Add(this.gbShowGrid);
      this.Controls.Add(this.edColumnLength);
      this.Controls.Add(this.lbTextAlignment);
      this.Controls.Add(this.cbTextAlignment);
      this.Controls.Add(this.chShowTableHeader);
      this.Controls.Add(this.chUseUnicode);
      this.Controls.Add(this.lbColumnLength);
      this.Location = new System.Drawing.Point(0, 72);
      this.Enter += new System.EventHandler(this.SetFocus);
      this.Name = "TextOptionsPage";
      this.Size = new System.Drawing.Size(495, 268);
      ((System.ComponentModel.ISupportInitialize)(this.edTabSize.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edColumnLength.Properties)).EndInit();
      this.gbShowGrid.ResumeLayout(false);
      this.gbShowGrid.PerformLayout();
      this.gbTab.ResumeLayout(false);
      this.gbTab.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// Assigns the localized captions of labels, checkboxes, radio buttons and the tab group box
    /// from the resources.
    /// </summary>
    private void InitializeLocalization()
    {
      chShowTableHeader.Text = WizardsRes.TextOptionsPage_chShowTableHeaderText;
      lbColumnLength.Text = WizardsRes.TextOptionsPage_lbColumnLengthText;
      chShowGrid.Text = WizardsRes.TextOptionsPage_chShowGridText;
      chUseUnicode.Text = WizardsRes.TextOptionsPage_chUseUnicodeText;
      lbTextAlignment.Text = WizardsRes.TextOptionsPage_lbTextAlignmentText;
      lbVertical.Text = WizardsRes.TextOptionsPage_lbVerticalText;
      lbHorizontal.Text = WizardsRes.TextOptionsPage_lbHorizontalText;
      lbVerticalHeader.Text = WizardsRes.TextOptionsPage_lbVerticalHeaderText;
      lbHorizontalHeader.Text = WizardsRes.TextOptionsPage_lbHorizontalHeaderText;
      gbTab.Text = WizardsRes.TextOptionsPage_gbTabText;
      rbInsertSpaces.Text = WizardsRes.TextOptionsPage_rbInsertSpacesText;
      rbKeepTabs.Text = WizardsRes.TextOptionsPage_rbKeepTabsText;
      lbSample.Text = WizardsRes.TextOptionsPage_lbSampleText;
    }

    /// <summary>
    /// The tab size can be edited only in spaces mode.
    /// </summary>
    private void RbInsertSpacesCheckedChanged(object sender, EventArgs e)
    {
      edTabSize.Enabled = rbInsertSpaces.Checked;
    }

    /// <summary>
    /// Enables or disables every control in the grid group box except the checkbox, which must stay
    /// clickable to turn the grid back on.
    /// </summary>
    private void ChShowGridCheckedChanged(object sender, EventArgs e)
    {
      foreach (Control ctrl in gbShowGrid.Controls)
      {
        if (!ReferenceEquals(ctrl, chShowGrid))
        {
          ctrl.Enabled = chShowGrid.Checked;
        }
      }
      UpdateDemonstration();
    }

    private void PanelSamplePaint(object sender, PaintEventArgs e)
    {
      e.Graphics.DrawString((string)panelSample.Tag, panelSample.Font,
                            Brushes.Black, panelSample.ClientRectangle, formatter);
    }

    private void SetFocus(object sender, EventArgs e)
    {
      edColumnLength.Refresh();
      edTabSize.Refresh();
    }

    /// <summary>
    /// Shared by the header checkbox, the alignment combobox and the four grid character boxes.
    /// </summary>
    private void DemonstrationHandler(object sender, EventArgs e)
    {
      UpdateDemonstration();
    }

    private GroupBox gbShowGrid;
    private CheckBox chShowGrid;
    private CheckBox chUseUnicode;
    private Label lbColumnLength;
    private ComboBox cbTextAlignment;
    private Label lbTextAlignment;
    private DevExpress.XtraEditors.SpinEdit edColumnLength;
    private GroupBox gbTab;
    DevExpress.XtraEditors.SpinEdit edTabSize;
    RadioButton rbInsertSpaces;
    RadioButton rbKeepTabs;
    Label lbVerticalHeader;
    Label lbHorizontalHeader;
    TextBox edVerticalHeader;
    TextBox edHorizontalHeader;
    Label lbVertical;
    Label lbHorizontal;
    TextBox edVertical;
    TextBox edHorizontal;
    Label lbSample;
    Panel panelSample;

    /// <summary>
    /// Created in the constructor and used by PanelSamplePaint for centered, untrimmed drawing.
    /// </summary>
    private StringFormat formatter;
    /// <summary>
    /// Parallel to the combobox items, so SelectedIndex i stands for TextAlignment[i].
    /// </summary>
    private Devart.Data.Export.HorizontalAlignment[] TextAlignment;

    #endregion Private Members
  }
}
