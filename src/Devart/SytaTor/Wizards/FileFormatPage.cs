/*
 * Lets the user pick one of ten export formats, a destination, and optionally a saved options
 * template for the export wizard. LoadStateInternal copies the format, file name, table name and
 * template name from the DataExportWizard into private fields and controls, and SaveState writes
 * them back. In between, radio-button and text-box events keep those fields current. The
 * suspendStateChanging flag makes the handlers ignore events raised while the page sets controls
 * itself. The file path and the table name are kept in separate fields, so switching between file
 * formats and table formats (Access, ODBC) keeps both values.
 */
namespace Devart.SytaTor.Wizards
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.IO;
  using System.Xml;
  using Devart.Data.Export;

#region FileFormatPage

  /// <summary>
  /// Wizard page used for selecting the destination file format of exported data.
  /// </summary>
  public class FileFormatPage : WizardPage
  {
    /// <summary>
    /// These names are compared with the name of the loaded template's second top-level node in
    /// bnBrowseTemplate_Click to tell which format the template describes.
    /// </summary>
    private const string dbfOptions = "DbfOptions";
    private const string csvOptions = "CsvOptions";
    private const string accessOptions = "AccessOptions";
    private const string excelOptions = "ExcelOptions";
    private const string htmlOptions = "HtmlOptions";
    private const string odbcOptions = "OdbcOptions";
    private const string pdfOptions = "PdfOptions";
    private const string rtfOptions = "RtfOptions";
    private const string textOptions = "TextOptions";
    private const string xmlOptions = "XmlOptions";

    private System.Windows.Forms.GroupBox gbFormats;
    private System.Windows.Forms.RadioButton rbAccess;
    private System.Windows.Forms.RadioButton rbPdf;
    private System.Windows.Forms.RadioButton rbText;
    private System.Windows.Forms.RadioButton rbDbf;
    private System.Windows.Forms.RadioButton rbOdbc;
    private System.Windows.Forms.RadioButton rbRtf;
    private System.Windows.Forms.RadioButton rbHtml;
    private System.Windows.Forms.RadioButton rbExcel;
    private System.Windows.Forms.RadioButton rbXml;
    private System.Windows.Forms.RadioButton rbCsv;

    private System.Windows.Forms.Button bnBrowseFile;
    private System.Windows.Forms.TextBox edFileName;
    private System.Windows.Forms.Label lbFileName;
    private System.Windows.Forms.Button bnBrowseTemplate;
    private System.Windows.Forms.TextBox edTemplate;
    private System.Windows.Forms.Label lbLoadTemplate;
    private ToolTip ttFileFormatPage;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileFormatPage"></see> class with the specified parent wizard.
    /// </summary>
    /// <param name="wizard">Specifies the parent wizard.</param>
    public FileFormatPage(IWizard wizard)
      : base(wizard)
    {
      // Cached here for edFileName_TextChanged; the cast throws InvalidCastException unless the
      // owning wizard is a DataExportWizard.
      dataExportWizard = (DataExportWizard)Wizard;

      // InitializeComponent must run first, because InitializeComponentRes and the tooltip calls
      // below use the controls it creates.
      InitializeComponent();
      InitializeComponentRes();

      ttFileFormatPage.SetToolTip(rbOdbc, WizardSR.FileFormatPage_OdbcTooltip);
      ttFileFormatPage.SetToolTip(rbText, WizardSR.FileFormatPage_TxtTooltip);
      ttFileFormatPage.SetToolTip(rbAccess, WizardSR.FileFormatPage_AccessTooltip);
      ttFileFormatPage.SetToolTip(rbRtf, WizardSR.FileFormatPage_RtfTooltip);
      ttFileFormatPage.SetToolTip(rbExcel, WizardSR.FileFormatPage_ExcelTooltip);
      ttFileFormatPage.SetToolTip(rbPdf, WizardSR.FileFormatPage_PdfTooltip);
      ttFileFormatPage.SetToolTip(rbXml, WizardSR.FileFormatPage_XmlTooltip);
      ttFileFormatPage.SetToolTip(rbCsv, WizardSR.FileFormatPage_CsvTooltip);
      ttFileFormatPage.SetToolTip(rbHtml, WizardSR.FileFormatPage_HtmlTooltip);
      ttFileFormatPage.SetToolTip(rbDbf, WizardSR.FileFormatPage_DbfTooltip);
    }

    /// <summary>
    /// Builds a group of ten radio buttons in three columns (x = 46, 210, 378), a destination row
    /// and a template row below it. Every radio button is wired to formatCheckedChanged. edTemplate
    /// is read-only, so it changes only through the template browse button or LoadStateInternal.
    /// </summary>
    private void InitializeComponent()
    {
      this.gbFormats = new System.Windows.Forms.GroupBox();
      this.rbAccess = new System.Windows.Forms.RadioButton();
      this.rbPdf = new System.Windows.Forms.RadioButton();
      this.rbText = new System.Windows.Forms.RadioButton();
      this.rbDbf = new System.Windows.Forms.RadioButton();
      this.rbOdbc = new System.Windows.Forms.RadioButton();
      this.rbRtf = new System.Windows.Forms.RadioButton();
      this.rbHtml = new System.Windows.Forms.RadioButton();
      this.rbExcel = new System.Windows.Forms.RadioButton();
      this.rbXml = new System.Windows.Forms.RadioButton();
      this.rbCsv = new System.Windows.Forms.RadioButton();
      this.bnBrowseFile = new System.Windows.Forms.Button();
      this.edFileName = new System.Windows.Forms.TextBox();
      this.lbFileName = new System.Windows.Forms.Label();
      this.bnBrowseTemplate = new System.Windows.Forms.Button();
      this.edTemplate = new System.Windows.Forms.TextBox();
      this.lbLoadTemplate = new System.Windows.Forms.Label();
      this.ttFileFormatPage = new System.Windows.Forms.ToolTip();
      this.gbFormats.SuspendLayout();
      this.SuspendLayout();
      // 
      // gbFormats
      // 
      this.gbFormats.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      this.gbFormats.Controls.Add(this.rbAccess);
      this.gbFormats.Controls.Add(this.rbPdf);
      this.gbFormats.Controls.Add(this.rbText);
      this.gbFormats.Controls.Add(this.rbDbf);
      this.gbFormats.Controls.Add(this.rbOdbc);
      this.gbFormats.Controls.Add(this.rbRtf);
      this.gbFormats.Controls.Add(this.rbHtml);
      this.gbFormats.Controls.Add(this.rbExcel);
      this.gbFormats.Controls.Add(this.rbXml);
      this.gbFormats.Controls.Add(this.rbCsv);
      this.gbFormats.Location = new System.Drawing.Point(10, 10);
      this.gbFormats.Name = "gbFormats";
      this.gbFormats.Size = new System.Drawing.Size(463, 152);
      this.gbFormats.TabIndex = 1;
      this.gbFormats.TabStop = false;
      // 
      // rbHtml
      // 
      this.rbHtml.Anchor = AnchorStyles.Left;
      this.rbHtml.AutoSize = true;
      this.rbHtml.FlatStyle = FlatStyle.System;
      this.rbHtml.Location = new System.Drawing.Point(46, 31);
      this.rbHtml.Name = "rbHtml";
      this.rbHtml.Size = new System.Drawing.Size(24, 19);
      this.rbHtml.TabIndex = 1;
      this.rbHtml.UseVisualStyleBackColor = true;
      this.rbHtml.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbText
      // 
      this.rbText.Anchor = AnchorStyles.Left;
      this.rbText.AutoSize = true;
      this.rbText.FlatStyle = FlatStyle.System;
      this.rbText.Location = new System.Drawing.Point(46, 59);
      this.rbText.Name = "rbText";
      this.rbText.Size = new System.Drawing.Size(24, 19);
      this.rbText.TabIndex = 2;
      this.rbText.UseVisualStyleBackColor = true;
      this.rbText.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbExcel
      // 
      this.rbExcel.Anchor = AnchorStyles.Left;
      this.rbExcel.AutoSize = true;
      this.rbExcel.FlatStyle = FlatStyle.System;
      this.rbExcel.Location = new System.Drawing.Point(46, 87);
      this.rbExcel.Name = "rbExcel";
      this.rbExcel.Size = new System.Drawing.Size(24, 19);
      this.rbExcel.TabIndex = 3;
      this.rbExcel.UseVisualStyleBackColor = true;
      this.rbExcel.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbAccess
      // 
      this.rbAccess.Anchor = AnchorStyles.Left;
      this.rbAccess.AutoSize = true;
      this.rbAccess.FlatStyle = FlatStyle.System;
      this.rbAccess.Location = new System.Drawing.Point(46, 115);
      this.rbAccess.Name = "rbAccess";
      this.rbAccess.Size = new System.Drawing.Size(24, 19);
      this.rbAccess.TabIndex = 4;
      this.rbAccess.UseVisualStyleBackColor = true;
      this.rbAccess.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbRtf
      // 
      this.rbRtf.Anchor = AnchorStyles.None;
      this.rbRtf.AutoSize = true;
      this.rbRtf.FlatStyle = FlatStyle.System;
      this.rbRtf.Location = new System.Drawing.Point(210, 31);
      this.rbRtf.Name = "rbRtf";
      this.rbRtf.Size = new System.Drawing.Size(24, 19);
      this.rbRtf.TabIndex = 5;
      this.rbRtf.UseVisualStyleBackColor = true;
      this.rbRtf.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbPdf
      // 
      this.rbPdf.Anchor = AnchorStyles.None;
      this.rbPdf.AutoSize = true;
      this.rbPdf.FlatStyle = FlatStyle.System;
      this.rbPdf.Location = new System.Drawing.Point(210, 59);
      this.rbPdf.Name = "rbPdf";
      this.rbPdf.Size = new System.Drawing.Size(24, 19);
      this.rbPdf.TabIndex = 6;
      this.rbPdf.UseVisualStyleBackColor = true;
      this.rbPdf.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbXml
      // 
      this.rbXml.Anchor = AnchorStyles.None;
      this.rbXml.AutoSize = true;
      this.rbXml.FlatStyle = FlatStyle.System;
      this.rbXml.Location = new System.Drawing.Point(210, 87);
      this.rbXml.Name = "rbXml";
      this.rbXml.Size = new System.Drawing.Size(24, 19);
      this.rbXml.TabIndex = 7;
      this.rbXml.UseVisualStyleBackColor = true;
      this.rbXml.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbCsv
      // 
      this.rbCsv.Anchor = AnchorStyles.None;
      this.rbCsv.AutoSize = true;
      this.rbCsv.FlatStyle = FlatStyle.System;
      this.rbCsv.Location = new System.Drawing.Point(210, 115);
      this.rbCsv.Name = "rbCsv";
      this.rbCsv.Size = new System.Drawing.Size(24, 19);
      this.rbCsv.TabIndex = 8;
      this.rbCsv.UseVisualStyleBackColor = true;
      this.rbCsv.CheckedChanged += new System.EventHandler(formatCheckedChanged);

      // 
      // rbOdbc
      // 
      this.rbOdbc.AutoSize = true;
      this.rbOdbc.FlatStyle = FlatStyle.System;
      this.rbOdbc.Location = new System.Drawing.Point(378, 31);
      this.rbOdbc.Name = "rbOdbc";
      this.rbOdbc.Size = new System.Drawing.Size(24, 19);
      this.rbOdbc.TabIndex = 9;
      this.rbOdbc.UseVisualStyleBackColor = true;
      this.rbOdbc.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // rbDbf
      // 
      this.rbDbf.AutoSize = true;
      this.rbDbf.FlatStyle = FlatStyle.System;
      this.rbDbf.Location = new System.Drawing.Point(378, 59);
      this.rbDbf.Name = "rbDbf";
      this.rbDbf.Size = new System.Drawing.Size(24, 19);
      this.rbDbf.TabIndex = 10;
      this.rbDbf.UseVisualStyleBackColor = true;
      this.rbDbf.CheckedChanged += new System.EventHandler(formatCheckedChanged);
      // 
      // bnBrowseFile
      // 
      this.bnBrowseFile.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      this.bnBrowseFile.FlatStyle = FlatStyle.System;
      this.bnBrowseFile.Location = new System.Drawing.Point(398, 183);
      this.bnBrowseFile.Name = "bnBrowseFile";
      this.bnBrowseFile.Size = new System.Drawing.Size(75, 23);
      this.bnBrowseFile.TabIndex = 13;
      this.bnBrowseFile.UseVisualStyleBackColor = true;
      this.bnBrowseFile.Click += new System.EventHandler(browseFileClick);

      // 
      // edFileName
      // 
      this.edFileName.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      this.edFileName.Location = new System.Drawing.Point(17, 184);
      this.edFileName.Name = "edFileName";
      this.edFileName.Size = new System.Drawing.Size(372, 20);
      this.edFileName.TabIndex = 12;
      this.edFileName.TextChanged += new System.EventHandler(edFileName_TextChanged);
      // 
      // lbFileName
      // 
      this.lbFileName.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      this.lbFileName.AutoSize = true;
      this.lbFileName.FlatStyle = FlatStyle.System;
      this.lbFileName.Location = new System.Drawing.Point(17, 168);
      this.lbFileName.Name = "lbFileName";
      this.lbFileName.Size = new System.Drawing.Size(0, 13);
      this.lbFileName.TabIndex = 11;
      // 
      // bnBrowseTemplate
      // 
      this.bnBrowseTemplate.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
      this.bnBrowseTemplate.FlatStyle = FlatStyle.System;
      this.bnBrowseTemplate.Location = new System.Drawing.Point(398, 235);
      this.bnBrowseTemplate.Name = "bnBrowseTemplate";
      this.bnBrowseTemplate.Size = new System.Drawing.Size(75, 23);
      this.bnBrowseTemplate.TabIndex = 16;
      this.bnBrowseTemplate.UseVisualStyleBackColor = true;
      this.bnBrowseTemplate.Click += new System.EventHandler(bnBrowseTemplate_Click);
      // 
      // edTemplate
      // 
      this.edTemplate.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      this.edTemplate.Location = new System.Drawing.Point(17, 236);
      this.edTemplate.Name = "edTemplate";
      this.edTemplate.Size = new System.Drawing.Size(372, 20);
      this.edTemplate.ReadOnly = true;
      this.edTemplate.BackColor = this.edFileName.BackColor;
      this.edTemplate.TabIndex = 15;
      // 
      // lbLoadTemplate
      // 
      this.lbLoadTemplate.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      this.lbLoadTemplate.AutoSize = true;
      this.lbLoadTemplate.FlatStyle = FlatStyle.System;
      this.lbLoadTemplate.Location = new System.Drawing.Point(17, 220);
      this.lbLoadTemplate.Name = "lbLoadTemplate";
      this.lbLoadTemplate.Size = new System.Drawing.Size(0, 13);
      this.lbLoadTemplate.TabIndex = 14;
      // 
      // FileFormatPage
      // 
      this.Controls.Add(this.bnBrowseFile);
      this.Controls.Add(this.edFileName);
      this.Controls.Add(this.lbFileName);
      this.Controls.Add(this.bnBrowseTemplate);
      this.Controls.Add(this.edTemplate);
      this.Controls.Add(this.lbLoadTemplate);
      this.Controls.Add(this.gbFormats);
      this.Name = "FileFormatPage";
      this.Size = new System.Drawing.Size(483, 277);
      this.gbFormats.ResumeLayout(false);
      this.gbFormats.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Sets captions from resources; ApplyExportFormat later swaps lbFileName's caption for Access
    /// and ODBC.
    /// </summary>
    private void InitializeComponentRes()
    {
      rbExcel.Text = WizardsRes.FileFormatPage_rbExcelText;
      rbPdf.Text = WizardsRes.FileFormatPage_rbPdfText;
      rbRtf.Text = WizardsRes.FileFormatPage_rbRtfText;
      rbHtml.Text = WizardsRes.FileFormatPage_rbHtmlText;
      rbText.Text = WizardsRes.FileFormatPage_rbTextText;
      rbCsv.Text = WizardsRes.FileFormatPage_rbCsvText;
      rbXml.Text = WizardsRes.FileFormatPage_rbXmlText;
      rbDbf.Text = WizardsRes.FileFormatPage_rbDbfText;
      rbOdbc.Text = WizardsRes.FileFormatPage_rbOdbcText;
      rbAccess.Text = WizardsRes.FileFormatPage_rbAccessText;

      lbFileName.Text = WizardsRes.FileFormatPage_lbFileNameText;
      bnBrowseTemplate.Text = WizardsRes.FileFormatPage_btBrowseTemplateText;
      bnBrowseFile.Text = WizardsRes.FileFormatPage_btBrowseFileText;

      gbFormats.Text = WizardsRes.FileFormatPage_gbFormatsText;
      lbLoadTemplate.Text = WizardsRes.FileFormatPage_lbLoadTemplateText;
    }

    /// <summary>
    /// While true, formatCheckedChanged and edFileName_TextChanged return at once, so control
    /// changes made by the page are not taken as user edits.
    /// </summary>
    private bool suspendStateChanging = false;

    /// <summary>
    /// fileName is used for file formats and tableName for Access and ODBC; edFileName shows
    /// whichever one the current format uses.
    /// </summary>
    private string fileName;
    private string tableName;

    /// <summary>
    /// Restores persistent page state from the wizard options.
    /// </summary>
    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);

      // ApplyExportFormat checks a radio button and writes edFileName.Text. Without the flag,
      // those changes would run the handlers, which call UpdateButtons and set CheckFileName. The
      // finally block clears the flag even if loading throws.
      suspendStateChanging = true;
      try
      {
        DataExportWizard dataExportWizard = (DataExportWizard)Wizard;

        exportFormat = dataExportWizard.ExportFormat;

        tableName = dataExportWizard.TableName;

        fileName = dataExportWizard.FileName;

        // select is true, so the radio button matching the stored format gets checked; for file
        // formats this also rewrites fileName's extension.
        ApplyExportFormat(exportFormat, true);
        // An empty template name leaves edTemplate as it is; Modified is then cleared so a
        // restored template is not marked as newly chosen.
        if (dataExportWizard.TemplateName.Length > 0)
        {
          edTemplate.Text = dataExportWizard.TemplateName;
        }
        edTemplate.Modified = false;
        UpdateButtons();
      }
      finally
      {
        suspendStateChanging = false;
      }
    }

    /// <summary>
    /// If the page can be left with Next.
    /// </summary>
    protected override bool CanContinue
    {
      get
      {
        // Any non-empty text allows Next, including spaces only; SaveState trims the value
        // afterwards.
        return edFileName.Text.Length > 0;
      }
    }

    /// <summary>
    /// Updates wizard options from the persistent page state.
    /// </summary>
    public override void SaveState()
    {
      base.SaveState();
      DataExportWizard dataExportWizard = (DataExportWizard)Wizard;

      dataExportWizard.ExportFormat = exportFormat;
      dataExportWizard.ChangeSequence();
      // Trimming here keeps spaces typed around the path or table name out of the wizard's values.
      dataExportWizard.FileName = fileName.Trim();
      dataExportWizard.TableName = tableName.Trim();

      dataExportWizard.TemplateName = edTemplate.Text;

      // The option is false only for ODBC and true for every other format.
      dataExportWizard.Options["WizardPropertyEnabledOpenResult"] = exportFormat != ExportFormat.Odbc;
    }

  #region Browse results

    /// <summary>
    /// Shared helper that returns the path the user picked, or the given fileName unchanged when
    /// the dialog is cancelled. ODBC has no case below, so its filter gets no format-specific part.
    /// </summary>
    internal static string ShowSaveFileDialog(string fileName, ExportFormat exportFormat)
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();

      saveFileDialog.CheckPathExists = false;
      saveFileDialog.CheckFileExists = false;
      saveFileDialog.CheckPathExists = true;
      saveFileDialog.OverwritePrompt = true;
      saveFileDialog.RestoreDirectory = true;
      // Only a path to an existing file seeds the dialog's folder and name; a path not yet created
      // leaves the dialog's defaults.
      if (File.Exists(fileName))
      {
        FileInfo fileInfo = new FileInfo(fileName);
        saveFileDialog.InitialDirectory = fileInfo.DirectoryName;
        saveFileDialog.FileName = fileInfo.Name;
      }
      switch (exportFormat)
      {
        case ExportFormat.Access:
          saveFileDialog.Filter = WizardSR.FileFilterMsAccess;
          break;
        case ExportFormat.Csv:
          saveFileDialog.Filter = WizardSR.FileFilterCsv;
          break;
        case ExportFormat.Dbf:
          saveFileDialog.Filter = WizardSR.FileFilterDbf;
          break;
        case ExportFormat.Excel:
          saveFileDialog.Filter = WizardSR.FileFilterMsExcel;
          break;
        case ExportFormat.Html:
          saveFileDialog.Filter = WizardSR.FileFilterHtml;
          break;
        case ExportFormat.Pdf:
          saveFileDialog.Filter = WizardSR.FileFilterPdf;
          break;
        case ExportFormat.Rtf:
          saveFileDialog.Filter = WizardSR.FileFilterRtf;
          break;
        case ExportFormat.Text:
          saveFileDialog.Filter = WizardSR.FileFilterTxt;
          break;
        case ExportFormat.Xml:
          saveFileDialog.Filter = WizardSR.FileFilterXml;
          break;
      }
      // Adds the catch-all filter after the format's filter, so it is offered as a further choice.
      saveFileDialog.Filter = saveFileDialog.Filter + "|" + SytaTor.GlossaryRes.AnyFileFilter;
      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        fileName = saveFileDialog.FileName;
      }
      return fileName;
    }

    /// <summary>
    /// Maps a format to an extension without a dot; for example, Excel gives "xls". ODBC, and any
    /// other unlisted value, gives an empty string.
    /// </summary>
    internal static string GetFileExtension(ExportFormat exportFormat)
    {
      switch (exportFormat)
      {
        case ExportFormat.Access:
          return "mdb";
        case ExportFormat.Csv:
          return "csv";
        case ExportFormat.Text:
          return "txt";
        case ExportFormat.Xml:
          return "xml";
        case ExportFormat.Html:
          return "html";
        case ExportFormat.Rtf:
          return "rtf";
        case ExportFormat.Pdf:
          return "pdf";
        case ExportFormat.Excel:
          return "xls";
        case ExportFormat.Dbf:
          return "dbf";
        default:
          return string.Empty;
      }
    }

  #endregion

    /// <summary>
    /// Common path for a format change. Finish is enabled for every format except ODBC and Access.
    /// select is true when the format comes from stored state or a template, and false when the
    /// user has already clicked the button. The format is written to the wizard at once, before the
    /// destination field is updated.
    /// </summary>
    private void ApplyExportFormat(ExportFormat exportFormat, bool select)
    {
      Wizard.SetButtonsState(WizardButtons.Finish, (exportFormat != ExportFormat.Odbc) && (exportFormat != ExportFormat.Access));

      if (select)
        switch (exportFormat)
        {
          case ExportFormat.Access:
            rbAccess.Checked = true;
            break;
          case ExportFormat.Csv:
            rbCsv.Checked = true;
            break;
          case ExportFormat.Dbf:
            rbDbf.Checked = true;
            break;
          case ExportFormat.Excel:
            rbExcel.Checked = true;
            break;
          case ExportFormat.Html:
            rbHtml.Checked = true;
            break;
          case ExportFormat.Odbc:
            rbOdbc.Checked = true;
            break;
          case ExportFormat.Pdf:
            rbPdf.Checked = true;
            break;
          case ExportFormat.Rtf:
            rbRtf.Checked = true;
            break;
          case ExportFormat.Text:
            rbText.Checked = true;
            break;
          case ExportFormat.Xml:
            rbXml.Checked = true;
            break;
        }

      ((DataExportWizard) Wizard).ExportFormat = exportFormat;

      // Table formats show tableName and return early, so fileName and its extension stay
      // untouched until a file format is chosen again.
      if (exportFormat == ExportFormat.Access || exportFormat == ExportFormat.Odbc)
      {
        lbFileName.Text = SytaTor.WizardSR.ExportWizard_DestinationTable;
        bnBrowseFile.Enabled = false;
        edFileName.Text = tableName;
        return;
      }
      lbFileName.Text = WizardsRes.FileFormatPage_lbFileNameText;
      bnBrowseFile.Enabled = true;

    
      try {
        // Example: with fileName "C:\out\data.csv", choosing Pdf gives "C:\out\data.pdf". An
        // ArgumentException, for instance from invalid path characters, is swallowed and fileName
        // stays as it was.
        fileName = Path.ChangeExtension(fileName, GetFileExtension(exportFormat));
      }
      catch(ArgumentException)
          {}
      
      edFileName.Text = fileName;

    }

    private ExportFormat exportFormat;

    private DataExportWizard dataExportWizard;

    /// <summary>
    /// A change of choice raises CheckedChanged on both the old and the new button; the old one is
    /// now unchecked and returns early, so only the newly checked button sets exportFormat.
    /// </summary>
    private void formatCheckedChanged(object sender, EventArgs e)
    {
      if (suspendStateChanging)
        return;

      RadioButton radioButton = (RadioButton)sender;

      if (!radioButton.Checked)
        return;

      if (radioButton == rbAccess)
        exportFormat = ExportFormat.Access;
      else if (radioButton == rbOdbc)
        exportFormat = ExportFormat.Odbc; 
      else if (radioButton == rbText)
        exportFormat = ExportFormat.Text;
      else if (radioButton == rbRtf)
        exportFormat = ExportFormat.Rtf;
      else if (radioButton == rbExcel)
        exportFormat = ExportFormat.Excel;
      else if (radioButton == rbPdf)
        exportFormat = ExportFormat.Pdf;
      else if (radioButton == rbXml)
        exportFormat = ExportFormat.Xml;
      else if (radioButton == rbCsv)
        exportFormat = ExportFormat.Csv;
      else if (radioButton == rbHtml)
        exportFormat = ExportFormat.Html;
      else if (radioButton == rbDbf)
        exportFormat = ExportFormat.Dbf;

      // select is false because the clicked button is already checked.
      this.ApplyExportFormat(exportFormat, false);
    }

    private void browseFileClick(object sender, EventArgs e)
    {
      // Setting Text raises edFileName_TextChanged, which stores the chosen path in fileName or
      // tableName.
      edFileName.Text = ShowSaveFileDialog(edFileName.Text, exportFormat);
    }

    private void bnBrowseTemplate_Click(object sender, EventArgs e)
    {
      // Opens a template, takes the format from the document, applies it to the page, then has the
      // wizard's export instance load the options from the same file.
      OpenFileDialog ofd = new OpenFileDialog();
      ofd.Filter = StringsRes.DateExportFileFilter;
      ofd.CheckFileExists = true;
      ofd.RestoreDirectory = true;
      ofd.InitialDirectory = edTemplate.Text;

      if (ofd.ShowDialog(this) != DialogResult.OK)
        return;

      XmlDocument doc = new XmlDocument();
      // With no resolver, external resources referenced by the document are not fetched while
      // loading.
      doc.XmlResolver = null;

      Exception exception = null;

      try
      {
        doc.Load(ofd.OpenFile());
        // Index 1 is the second top-level node, such as the root element after an XML declaration;
        // a name not in the list below raises ArgumentException, which is reported like a parse
        // error.
        string format = doc.ChildNodes[1].Name;
        DataExportWizard wizard = (DataExportWizard)this.Wizard;
        if (format == dbfOptions)
          exportFormat = ExportFormat.Dbf;
        else if (format == csvOptions)
          exportFormat = ExportFormat.Csv;
        else if (format == accessOptions)
          exportFormat = ExportFormat.Access;
        else if (format == excelOptions)
          exportFormat = ExportFormat.Excel;
        else if (format == htmlOptions)
          exportFormat = ExportFormat.Html;
        else if (format == odbcOptions)
          exportFormat = ExportFormat.Odbc;
        else if (format == pdfOptions)
          exportFormat = ExportFormat.Pdf;
        else if (format == rtfOptions)
          exportFormat = ExportFormat.Rtf;
        else if (format == textOptions)
          exportFormat = ExportFormat.Text;
        else if (format == xmlOptions)
          exportFormat = ExportFormat.Xml;
        else
          throw new ArgumentException();

        // Prevents the radio-button and text changes made by ApplyExportFormat from running the
        // handlers again.
        suspendStateChanging = true;
        try
        {
          ApplyExportFormat(exportFormat, true);
        }
        finally
        {
          suspendStateChanging = false;
        }

        wizard.ExportFormat = exportFormat;
        // If LoadOptions throws ArgumentException, the format has already been applied, so the
        // page keeps the new format even though the error message is shown.
        wizard.ExportInstance.LoadOptions(ofd.FileName);
      }
      catch (XmlException eXml)
      {
        exception = eXml;
      }
      catch (ArgumentException eArg)
      {
        exception = eArg;
      }

      // Only XmlException and ArgumentException reach here; on either one, edTemplate keeps its
      // previous file.
      if (exception != null)
      {
        ServiceManager.Messages.ShowError(this, WizardSR.ExportWizard_CorruptTemplate);
        return;
      }

      edTemplate.Text = ofd.FileName;
      // Marks the template as chosen on this page, unlike LoadStateInternal, which clears
      // Modified.
      edTemplate.Modified = true;
    }

    private void edFileName_TextChanged(object sender, EventArgs e)
    {
      if (suspendStateChanging)
        return;

      // The current format decides which field receives the typed text, so the file path and the
      // table name never overwrite each other.
      if (exportFormat == ExportFormat.Access || exportFormat == ExportFormat.Odbc)
        tableName = edFileName.Text;
      else
        fileName = edFileName.Text;

      // Re-checks CanContinue, so Next follows whether the field is empty.
      UpdateButtons();

      dataExportWizard.CheckFileName = true;
    }
  }

#endregion FileFormatPage
}
