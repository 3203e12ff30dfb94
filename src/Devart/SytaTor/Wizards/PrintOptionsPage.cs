/*
 * Connects a wizard page's controls to the page settings of an Excel, RTF or PDF exporter, which
 * it takes from the wizard's ExportInstance. On load, the unit system comes from the original
 * region settings and the exporter is switched to that unit. Its orientation, format, margins,
 * header and footer are then copied into the controls and the PagePreviewControl. Edits flow back
 * through event handlers: the page-size combo and the orientation buttons set the preview's format
 * and orientation and reset the spinner maximums, and each spinner writes its own margin into the
 * preview. The preview is the shared state that ValidateMargins checks and SaveState copies back
 * into the exporter, with the header, footer and repeat-header values read straight from their
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using DevExpress.XtraEditors;
using Devart.Data.Export;
using Devart.Data.Export.Excel;
using Devart.Data.Export.Pdf;
using Devart.Data.Export.Rtf;
using ServiceManager = Devart.SytaTor.ServiceManager;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// Wizard page that edits the page layout of whichever Excel, RTF or PDF exporter the wizard
    /// holds. The preview control holds the current values and the editors mirror it.
    /// LoadStateInternal fills both from the exporter, and SaveState writes the preview's values
    /// back.
    /// </summary>
    public class PrintOptionsPage : WizardPage
    {
        private GroupBox gbPreview;
        private Label lbPageSize;
        private ComboBox cbPageSize;
        private GroupBox gbOrientation;
        private CustomRadioButton rbLandscape;
        private CustomRadioButton rbPortrait;
        private GroupBox gbMargins;
        private Label lbBottom;
        private Label lbRight;
        private Label lbTop;
        private Label lbLeft;
        /// <summary>
        /// Copied to and from RepeatHeaderRow only; it has no handler and does not affect the
        /// preview.
        /// </summary>
        private CheckBox chkRepeateHeader;
        private GroupBox gbFooterHeader;
        /// <summary>
        /// MaxLength is 100 in the designer. The text reaches the exporter only in SaveState, and
        /// the preview only learns whether it is empty.
        /// </summary>
        private TextBox edFooter;
        private Label lbFooter;
        private Label lbHeader;
        private TextBox edHeader;
        /// <summary>
        /// The designer gives the four margin spinners float values with an F1 mask and an initial
        /// maximum of 200, which PopulateSpinners replaces with the page's width or height.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit edLeft;
        private DevExpress.XtraEditors.SpinEdit edTop;
        private DevExpress.XtraEditors.SpinEdit edRight;
        private DevExpress.XtraEditors.SpinEdit edBottom;
        /// <summary>
        /// Holds the orientation, format, margins and header/footer flags, and is the source that
        /// ValidateMargins, SavePageOptions and UpdateMarginEditors read margins from.
        /// </summary>
        private PagePreviewControl pagePreview;
        /// <summary>
        /// Set from the region settings in LoadStateInternal and kept until the next load. Until
        /// then it has its default of false, so SaveState and ValidateMargins treat the values as
        /// imperial if no load has run.
        /// </summary>
        private bool _isMetric;

        public PrintOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it writes to controls that method creates.
            InitializeStrings();

            // For this product language the designer positions are replaced. Layout is suspended
            // so that all the moves apply in one pass.
            if ((int)ServiceManager.Shell.ProductInfo.Language == 1049)
            {
                SuspendLayout();
                // The header and footer boxes move from x 80 to 125 and narrow from 227 to 180, so
                // their right edge goes from 307 to 305.
                edHeader.Location = new Point(125, 18);
                edHeader.Size = new Size(180, 20);
                edFooter.Location = new Point(125, 44);
                edFooter.Size = new Size(180, 20);
                lbBottom.Location = new Point(115, 58);
                lbRight.Location = new Point(115, 29);
                edLeft.Location = new Point(58, 26);
                edTop.Location = new Point(58, 55);
                edRight.Location = new Point(158, 26);
                edBottom.Location = new Point(158, 55);
                chkRepeateHeader.Location = new Point(354, 10);
                lbPageSize.Location = new Point(15, 18);
                // The combo moves from x 91 to 115 and narrows from 227 to 190, so its right edge
                // goes from 318 to 305.
                cbPageSize.Location = new Point(115, 15);
                cbPageSize.Size = new Size(190, 21);
                ResumeLayout();
            }
        }

        /// <summary>
        /// Returns an empty string when there is enough printable room, otherwise one line per
        /// failing axis. For example, a 210 mm wide page with left and right margins of 100 and 90
        /// leaves 20, which is below 25, so the left/right message is added.
        /// </summary>
        public string ValidateMargins()
        {
            // When the preview is not metric, every margin and page size goes through
            // PagePreviewControl.InchToMillimeters, so all six values are compared after the same
            // conversion.
            float TopMargin = _isMetric ? pagePreview.TopMargin : PagePreviewControl.InchToMillimeters(pagePreview.TopMargin);
            float BottomMargin = _isMetric ? pagePreview.BottomMargin : PagePreviewControl.InchToMillimeters(pagePreview.BottomMargin);
            float LeftMargin = _isMetric ? pagePreview.LeftMargin : PagePreviewControl.InchToMillimeters(pagePreview.LeftMargin);
            float RightMargin = _isMetric ? pagePreview.RightMargin : PagePreviewControl.InchToMillimeters(pagePreview.RightMargin);
            float PageWidth = _isMetric ? pagePreview.PageWidth : PagePreviewControl.InchToMillimeters(pagePreview.PageWidth);
            float PageHeight = _isMetric ? pagePreview.PageHeight : PagePreviewControl.InchToMillimeters(pagePreview.PageHeight);
            // The minimum printable extent is 25 in the metric case and 1 otherwise.
            float MinPageWidth = _isMetric ? 25 : 1;
            float MinPageHeight = _isMetric ? 25 : 1;

            StringBuilder message = new StringBuilder();
            // Printable width is the page width minus the sum of the left and right margins. A
            // width exactly equal to the minimum passes, because the test is a strict less-than.
            if (PageWidth - (LeftMargin + RightMargin) < MinPageWidth)
                message.AppendLine(WizardSR.PrintOptionsPage_LiftRightError);

            // This check runs independently of the width check, so the result may hold both
            // messages, each ending with the line break that AppendLine adds.
            if (PageHeight - (TopMargin + BottomMargin) < MinPageHeight)
                message.AppendLine(WizardSR.PrintOptionsPage_TopBottomError);

            return message.ToString();
        }

        /// <summary>
        /// Only the first matching exporter type is written. For any other instance type the base
        /// state is saved and nothing else changes.
        /// </summary>
        public override void SaveState()
        {
            base.SaveState();
            // footerMaxLength caps the PDF header and footer, and headerMaxLength caps both Excel
            // texts. RTF text is not truncated on this page.
            int footerMaxLength = 95;
            int headerMaxLength = 200;
            // The cast assumes the page is hosted in a DataExportWizard. Any other wizard type
            // throws InvalidCastException here.
            object Instance = ((DataExportWizard)Wizard).ExportInstance;
            
            // The three as-casts give null for non-matching types. The branches below are tested
            // in Excel, RTF, PDF order, and each matching branch ends the method.
            ExcelExporter excelInstance = Instance as ExcelExporter;
            RtfExporter rtfInstance = Instance as RtfExporter;
            PdfExporter pdfInstance = Instance as PdfExporter;
            
            if (excelInstance != null)
            {
                // The unit is set before the margins are copied, so the numbers describe the same
                // unit system the editors show.
                excelInstance.PrintableFormatOptions.PageOptions.SetUnit(_isMetric ? ExcelSizeUnit.Metric : ExcelSizeUnit.Imperial);
                SavePageOptions(excelInstance.PrintableFormatOptions.PageOptions, excelInstance.PrintableFormatOptions.PageOptions.HeaderOptions,
                    excelInstance.PrintableFormatOptions.PageOptions.FooterOptions);

                // Both the Excel header and the footer are cut to headerMaxLength (200), and
                // Remove keeps the leading characters.
                if (excelInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Text.Length > headerMaxLength)
                    excelInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Text = excelInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Text.Remove(headerMaxLength);
                
                if (excelInstance.PrintableFormatOptions.PageOptions.FooterOptions.Text.Length > headerMaxLength)
                    excelInstance.PrintableFormatOptions.PageOptions.FooterOptions.Text = excelInstance.PrintableFormatOptions.PageOptions.FooterOptions.Text.Remove(headerMaxLength);

                return;
            }

            if (rtfInstance != null)
            {
                // RTF gets only the shared copy, with no header or footer enabling and no length
                // cap.
                rtfInstance.PrintableFormatOptions.PageOptions.SetUnit(_isMetric ? RtfSizeUnit.Metric : RtfSizeUnit.Imperial);
                SavePageOptions(rtfInstance.PrintableFormatOptions.PageOptions, rtfInstance.PrintableFormatOptions.PageOptions.HeaderOptions,
                    rtfInstance.PrintableFormatOptions.PageOptions.FooterOptions);

                return;
            }

            if (pdfInstance != null)
            {
                // The PDF unit is set before the copy, as in the other branches, so the margins
                // are written in the unit the editors displayed.
                pdfInstance.PrintableFormatOptions.PageOptions.SetUnit(_isMetric ? PdfSizeUnit.Metric : PdfSizeUnit.Imperial);
                SavePageOptions(pdfInstance.PrintableFormatOptions.PageOptions, pdfInstance.PrintableFormatOptions.PageOptions.HeaderOptions,
                    pdfInstance.PrintableFormatOptions.PageOptions.FooterOptions);

                // SavePageOptions keeps the old text when a box is empty, so the PDF header or
                // footer is switched off in that case instead.
                pdfInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Enabled = edHeader.Text.Length > 0;
                pdfInstance.PrintableFormatOptions.PageOptions.FooterOptions.Enabled = edFooter.Text.Length > 0;

                // PDF header and footer are cut to 95 characters, fewer than the 100 the text
                // boxes accept.
                if (pdfInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Text.Length > footerMaxLength)
                    pdfInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Text = pdfInstance.PrintableFormatOptions.PageOptions.HeaderOptions.Text.Remove(footerMaxLength);
                
                if (pdfInstance.PrintableFormatOptions.PageOptions.FooterOptions.Text.Length > footerMaxLength)
                    pdfInstance.PrintableFormatOptions.PageOptions.FooterOptions.Text = pdfInstance.PrintableFormatOptions.PageOptions.FooterOptions.Text.Remove(footerMaxLength);
            }
        }

        /// <summary>
        /// The unit system is read from the region settings on every load, and the exporter's unit
        /// is reset to it before its values reach the controls. The margin editors are refreshed
        /// last, after the preview holds the loaded margins.
        /// </summary>
        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);

            ExcelExporter excelInstance = null;
            RtfExporter rtfInstance = null;
            PdfExporter pdfInstance = null;

            object Instance = ((DataExportWizard)Wizard).ExportInstance;
            // Pushed to the preview before LoadPageOptions assigns its margins, so the preview's
            // unit flag is already correct when the margins arrive.
            _isMetric = ServiceManager.OriginalRegionInfo.IsMetric;
            pagePreview.IsMetric = _isMetric;

            // The margins caption names the unit in use, millimetres or inches.
            gbMargins.Text = string.Format(CultureInfo.CurrentCulture, WizardSR.PrintOptionsPageMarginsCaption,
                (_isMetric) ? WizardSR.PrintOptionsPageMarginsMillimeter : WizardSR.PrintOptionsPageMarginsInch);

            excelInstance = Instance as ExcelExporter;
            rtfInstance = Instance as RtfExporter;
            pdfInstance = Instance as PdfExporter;

            // If the instance is none of the three types, the controls keep their previous values,
            // and only the unit, caption and margin editors are refreshed.
            if (excelInstance != null)
            {
                excelInstance.PrintableFormatOptions.PageOptions.SetUnit(_isMetric ? ExcelSizeUnit.Metric : ExcelSizeUnit.Imperial);
                LoadPageOptions(excelInstance.PrintableFormatOptions.PageOptions, excelInstance.PrintableFormatOptions.PageOptions.HeaderOptions,
                    excelInstance.PrintableFormatOptions.PageOptions.FooterOptions);
            }
            else if (rtfInstance != null)
            {
                rtfInstance.PrintableFormatOptions.PageOptions.SetUnit(_isMetric ? RtfSizeUnit.Metric : RtfSizeUnit.Imperial);
                LoadPageOptions(rtfInstance.PrintableFormatOptions.PageOptions, rtfInstance.PrintableFormatOptions.PageOptions.HeaderOptions,
                    rtfInstance.PrintableFormatOptions.PageOptions.FooterOptions);
            }
            else if (pdfInstance != null)
            {
                pdfInstance.PrintableFormatOptions.PageOptions.SetUnit(_isMetric ? PdfSizeUnit.Metric : PdfSizeUnit.Imperial);
                LoadPageOptions(pdfInstance.PrintableFormatOptions.PageOptions, pdfInstance.PrintableFormatOptions.PageOptions.HeaderOptions,
                    pdfInstance.PrintableFormatOptions.PageOptions.FooterOptions);
            }

            // LoadPageOptions fills the preview margins but not the spinners, so this step copies
            // them across. It also replaces any spinner text that an orientation change wrote
            // before the new margins were loaded.
            UpdateMarginEditors();
        }

        /// <summary>
        /// An empty header or footer box leaves the exporter's existing text in place rather than
        /// clearing it.
        /// </summary>
        private void SavePageOptions<TPageHeader, TSizeUnit, TDataUnit>(PageOptions<TPageHeader, TSizeUnit, TDataUnit> pageOptions, BasePageHeader header, BasePageHeader footer) where TPageHeader : new()
        {
            // Orientation, format and the four margins come from the preview, not from the
            // editors, so only values that reached the preview through the handlers are saved.
            pageOptions.Orientation = pagePreview.PageOrientation;
            pageOptions.Format = pagePreview.PageFormat;
            pageOptions.MarginTop = pagePreview.TopMargin;
            pageOptions.MarginBottom = pagePreview.BottomMargin;
            pageOptions.MarginLeft = pagePreview.LeftMargin;
            pageOptions.MarginRight = pagePreview.RightMargin;
            
            if (edHeader.Text.Length > 0)
                header.Text = edHeader.Text;
            // RepeatHeaderRow is copied unconditionally, unlike the header and footer text around
            // it.
            pageOptions.RepeatHeaderRow = chkRepeateHeader.Checked;

            if (edFooter.Text.Length > 0)
                footer.Text = edFooter.Text;
        }
        /// <summary>
        /// SelectedIndex is the PageFormat value cast to int, so the combo items must stay in the
        /// enum's order. Setting it raises SelectedIndexChanged, which also updates the preview
        /// format and the spinner maxima.
        /// </summary>
        private void LoadPageOptions<TPageHeader, TSizeUnit, TDataUnit>(PageOptions<TPageHeader, TSizeUnit, TDataUnit> pageOptions, BasePageHeader header, BasePageHeader footer) where TPageHeader : new()
        {
            // Both buttons are set from the same comparison, so at most one ends up checked. If
            // the checked button changes, its CheckedChanged handler runs before the margins below
            // are assigned, which is why LoadStateInternal calls UpdateMarginEditors again at the
            // end.
            rbPortrait.Checked = pageOptions.Orientation == PageOrientation.Portrait;
            rbLandscape.Checked = pageOptions.Orientation == PageOrientation.Landscape;
            cbPageSize.SelectedIndex = (int)pageOptions.Format;
            // Margins go straight into the preview. The spinners are updated later by the caller
            // through UpdateMarginEditors.
            pagePreview.TopMargin = pageOptions.MarginTop;
            pagePreview.BottomMargin = pageOptions.MarginBottom;
            pagePreview.LeftMargin = pageOptions.MarginLeft;
            pagePreview.RightMargin = pageOptions.MarginRight;
            chkRepeateHeader.Checked = pageOptions.RepeatHeaderRow;
            // The header and footer boxes are filled here, but the preview's HasHeader and
            // HasFooter flags change only when edHeaderFooter_Validated runs for a box.
            edHeader.Text = header.Text;
            edFooter.Text = footer.Text;
        }

        /// <summary>
        /// Text is written with the current culture, the same culture edMargins_ValueChanged uses
        /// to parse it back, so the values round-trip.
        /// </summary>
        private void UpdateMarginEditors()
        {
            edRight.Text = pagePreview.RightMargin.ToString(CultureInfo.CurrentCulture);
            edLeft.Text = pagePreview.LeftMargin.ToString(CultureInfo.CurrentCulture);
            edTop.Text = pagePreview.TopMargin.ToString(CultureInfo.CurrentCulture);
            edBottom.Text = pagePreview.BottomMargin.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Caps the top and bottom margins at the page height and the left and right margins at the
        /// page width. It must run again whenever the format or orientation changes those sizes.
        /// </summary>
        private void PopulateSpinners()
        {
            // Each margin is capped on its own, not as a pair with its opposite margin.
            // ValidateMargins catches pairs that together leave too little printable room.
            edTop.Properties.MaxValue = (decimal)pagePreview.PageHeight;
            edBottom.Properties.MaxValue = (decimal)pagePreview.PageHeight;
            edLeft.Properties.MaxValue = (decimal)pagePreview.PageWidth;
            edRight.Properties.MaxValue = (decimal)pagePreview.PageWidth;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbPreview = new System.Windows.Forms.GroupBox();
            this.pagePreview = new Devart.SytaTor.Wizards.PagePreviewControl();
            this.lbPageSize = new System.Windows.Forms.Label();
            this.cbPageSize = new System.Windows.Forms.ComboBox();
            this.gbOrientation = new System.Windows.Forms.GroupBox();
            this.rbLandscape = new Devart.SytaTor.Wizards.CustomRadioButton();
            this.rbPortrait = new Devart.SytaTor.Wizards.CustomRadioButton();
            this.gbMargins = new System.Windows.Forms.GroupBox();
            this.lbBottom = new System.Windows.Forms.Label();
            this.lbRight = new System.Windows.Forms.Label();
            this.lbTop = new System.Windows.Forms.Label();
            this.lbLeft = new System.Windows.Forms.Label();
            this.chkRepeateHeader = new System.Windows.Forms.CheckBox();
            this.gbFooterHeader = new System.Windows.Forms.GroupBox();
            this.edFooter = new System.Windows.Forms.TextBox();
            this.lbFooter = new System.Windows.Forms.Label();
            this.lbHeader = new System.Windows.Forms.Label();
            this.edHeader = new System.Windows.Forms.TextBox();
            this.edLeft = new DevExpress.XtraEditors.SpinEdit();
            this.edTop = new DevExpress.XtraEditors.SpinEdit();
            this.edRight = new DevExpress.XtraEditors.SpinEdit();
            this.edBottom = new DevExpress.XtraEditors.SpinEdit();
            this.gbPreview.SuspendLayout();
            this.gbOrientation.SuspendLayout();
            this.gbMargins.SuspendLayout();
            this.gbFooterHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edLeft.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTop.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edRight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edBottom.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gbPreview
            // 
            this.gbPreview.Controls.Add(this.pagePreview);
            this.gbPreview.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbPreview.Location = new System.Drawing.Point(340, 47);
            this.gbPreview.Name = "gbPreview";
            this.gbPreview.Size = new System.Drawing.Size(141, 175);
            this.gbPreview.TabIndex = 19;
            this.gbPreview.TabStop = false;
            // 
            // pagePreview
            // 
            this.pagePreview.Location = new System.Drawing.Point(5, 18);
            this.pagePreview.Name = "pagePreview";
            this.pagePreview.PageFormat = Devart.Data.Export.PageFormat.A4;
            this.pagePreview.PageOrientation = Devart.Data.Export.PageOrientation.Portrait;
            this.pagePreview.Size = new System.Drawing.Size(132, 132);
            this.pagePreview.TabIndex = 20;
            // 
            // lbPageSize
            // 
            this.lbPageSize.AutoSize = true;
            this.lbPageSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbPageSize.Location = new System.Drawing.Point(15, 23);
            this.lbPageSize.Name = "lbPageSize";
            this.lbPageSize.Size = new System.Drawing.Size(56, 13);
            this.lbPageSize.TabIndex = 0;
            // 
            // cbPageSize
            // 
            this.cbPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPageSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbPageSize.FormattingEnabled = true;
            this.cbPageSize.Items.AddRange(new object[] {
            "A3",
            "A4",
            "Executive",
            "Legal",
            "Letter"});
            this.cbPageSize.Location = new System.Drawing.Point(91, 20);
            this.cbPageSize.Name = "cbPageSize";
            this.cbPageSize.Size = new System.Drawing.Size(227, 21);
            this.cbPageSize.TabIndex = 1;
            this.cbPageSize.SelectedIndex = 1;
            this.cbPageSize.SelectedIndexChanged += new System.EventHandler(cbPageSize_SelectedIndexChanged);
            // 
            // gbOrientation
            // 
            this.gbOrientation.Controls.Add(this.rbLandscape);
            this.gbOrientation.Controls.Add(this.rbPortrait);
            this.gbOrientation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbOrientation.Location = new System.Drawing.Point(11, 47);
            this.gbOrientation.Name = "gbOrientation";
            this.gbOrientation.Size = new System.Drawing.Size(102, 95);
            this.gbOrientation.TabIndex = 2;
            this.gbOrientation.TabStop = false;
            // 
            // rbLandscape
            // 
            this.rbLandscape.AutoSize = true;
            this.rbLandscape.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbLandscape.Location = new System.Drawing.Point(12, 56);
            this.rbLandscape.Name = "rbLandscape";
            this.rbLandscape.TabIndex = 3;
            this.rbLandscape.UseVisualStyleBackColor = true;
            this.rbLandscape.CheckedChanged += new System.EventHandler(this.rbPortrait_CheckedChanged);
            // 
            // rbPortrait
            // 
            this.rbPortrait.AutoSize = true;
            this.rbPortrait.Checked = true;
            this.rbPortrait.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbPortrait.Location = new System.Drawing.Point(12, 28);
            this.rbPortrait.Name = "rbPortrait";
            this.rbPortrait.TabIndex = 4;
            this.rbPortrait.TabStop = true;
            this.rbPortrait.UseVisualStyleBackColor = true;
            this.rbPortrait.CheckedChanged += new System.EventHandler(this.rbPortrait_CheckedChanged);
            // 
            // gbMargins
            // 
            this.gbMargins.Controls.Add(this.edBottom);
            this.gbMargins.Controls.Add(this.lbBottom);
            this.gbMargins.Controls.Add(this.edRight);
            this.gbMargins.Controls.Add(this.lbRight);
            this.gbMargins.Controls.Add(this.edTop);
            this.gbMargins.Controls.Add(this.lbTop);
            this.gbMargins.Controls.Add(this.edLeft);
            this.gbMargins.Controls.Add(this.lbLeft);
            this.gbMargins.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbMargins.Location = new System.Drawing.Point(119, 47);
            this.gbMargins.Name = "gbMargins";
            this.gbMargins.Size = new System.Drawing.Size(215, 95);
            this.gbMargins.TabIndex = 5;
            this.gbMargins.TabStop = false;
            // 
            // lbBottom
            // 
            this.lbBottom.AutoSize = true;
            this.lbBottom.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbBottom.Location = new System.Drawing.Point(104, 58);
            this.lbBottom.Name = "lbBottom";
            this.lbBottom.TabIndex = 12;
            // 
            // lbRight
            // 
            this.lbRight.AutoSize = true;
            this.lbRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbRight.Location = new System.Drawing.Point(104, 29);
            this.lbRight.Name = "lbRight";
            this.lbRight.TabIndex = 8;
            // 
            // lbTop
            // 
            this.lbTop.AutoSize = true;
            this.lbTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbTop.Location = new System.Drawing.Point(10, 58);
            this.lbTop.Name = "lbTop";
            this.lbTop.TabIndex = 10;
            // 
            // lbLeft
            // 
            this.lbLeft.AutoSize = true;
            this.lbLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbLeft.Location = new System.Drawing.Point(10, 30);
            this.lbLeft.Name = "lbLeft";
            this.lbLeft.TabIndex = 6;
            // 
            // chkRepeateHeader
            // 
            this.chkRepeateHeader.Size = new System.Drawing.Size(135, 18);
            this.chkRepeateHeader.AutoSize = true;
            this.chkRepeateHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkRepeateHeader.Location = new System.Drawing.Point(354, 23);
            this.chkRepeateHeader.Name = "chkRepeateHeader";
            this.chkRepeateHeader.TabIndex = 21;
            this.chkRepeateHeader.UseVisualStyleBackColor = true;
            // 
            // gbFooterHeader
            // 
            this.gbFooterHeader.Controls.Add(this.edFooter);
            this.gbFooterHeader.Controls.Add(this.lbFooter);
            this.gbFooterHeader.Controls.Add(this.lbHeader);
            this.gbFooterHeader.Controls.Add(this.edHeader);
            this.gbFooterHeader.Location = new System.Drawing.Point(11, 146);
            this.gbFooterHeader.Name = "gbFooterHeader";
            this.gbFooterHeader.Size = new System.Drawing.Size(323, 76);
            this.gbFooterHeader.TabIndex = 14;
            this.gbFooterHeader.TabStop = false;
            // 
            // edFooter
            // 
            this.edFooter.Location = new System.Drawing.Point(80, 44);
            this.edFooter.Name = "edFooter";
            this.edFooter.MaxLength = 100;
            this.edFooter.Size = new System.Drawing.Size(227, 20);
            this.edFooter.TabIndex = 18;
            this.edFooter.Validated += new System.EventHandler(this.edHeaderFooter_Validated);
            // 
            // lbFooter
            // 
            this.lbFooter.AutoSize = true;
            this.lbFooter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbFooter.Location = new System.Drawing.Point(9, 47);
            this.lbFooter.Name = "lbFooter";
            this.lbFooter.Size = new System.Drawing.Size(60, 13);
            this.lbFooter.TabIndex = 17;
            // 
            // lbHeader
            // 
            this.lbHeader.AutoSize = true;
            this.lbHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbHeader.Location = new System.Drawing.Point(9, 21);
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Size = new System.Drawing.Size(65, 13);
            this.lbHeader.TabIndex = 15;
            // 
            // edHeader
            // 
            this.edHeader.Location = new System.Drawing.Point(80, 18);
            this.edHeader.MaxLength = 100;
            this.edHeader.Name = "edHeader";
            this.edHeader.Size = new System.Drawing.Size(227, 20);
            this.edHeader.TabIndex = 16;
            this.edHeader.Validated += new System.EventHandler(this.edHeaderFooter_Validated);
            // 
            // edLeft
            // 
            this.edLeft.EditValue = new decimal(new int[] {0,0,0,0});
            this.edLeft.Location = new System.Drawing.Point(44, 26);
            this.edLeft.Name = "edLeft";
            this.edLeft.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edLeft.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edLeft.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edLeft.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.edLeft.Properties.MaxValue = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.edLeft.Size = new System.Drawing.Size(50, 20);
            this.edTop.Properties.IsFloatValue = true;
            this.edLeft.Properties.IsFloatValue = true;
            this.edLeft.Properties.Mask.EditMask = "F1";
            this.edLeft.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.edLeft.ValueChanged += new System.EventHandler(this.edMargins_ValueChanged);
            this.edLeft.TabIndex = 7;
            // 
            // edTop
            // 
            this.edTop.EditValue = new decimal(new int[] {0,0,0,0});
            this.edTop.Location = new System.Drawing.Point(44, 55);
            this.edTop.Name = "edTop";
            this.edTop.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edTop.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edTop.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edTop.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.edTop.Properties.MaxValue = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.edTop.Size = new System.Drawing.Size(50, 20);
            this.edTop.Properties.IsFloatValue = true;
            this.edTop.Properties.Mask.EditMask = "F1";
            this.edTop.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.edTop.ValueChanged += new System.EventHandler(this.edMargins_ValueChanged);
            this.edTop.TabIndex = 11;
            // 
            // edRight
            // 
            this.edRight.EditValue = new decimal(new int[] {0,0,0,0});
            this.edRight.Location = new System.Drawing.Point(149, 26);
            this.edRight.Name = "edRight";
            this.edRight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edRight.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edRight.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edRight.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.edRight.Properties.MaxValue = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.edRight.Size = new System.Drawing.Size(50, 20);
            this.edRight.Properties.IsFloatValue = true;
            this.edRight.Properties.Mask.EditMask = "F1";
            this.edRight.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.edRight.ValueChanged += new System.EventHandler(this.edMargins_ValueChanged);
            this.edRight.TabIndex = 9;
            // 
            // edBottom
            // 
            this.edBottom.EditValue = new decimal(new int[] {0,0,0,0});
            this.edBottom.Location = new System.Drawing.Point(149, 55);
            this.edBottom.Name = "edBottom";
            this.edBottom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edBottom.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edBottom.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edBottom.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.edBottom.Properties.MaxValue = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.edBottom.Size = new System.Drawing.Size(50, 20);
            this.edBottom.Properties.IsFloatValue = true;
            this.edBottom.Properties.Mask.EditMask = "F1";
            this.edBottom.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.edBottom.ValueChanged += new System.EventHandler(this.edMargins_ValueChanged);
            this.edBottom.TabIndex = 13;
            // 
            // PrintOptionsPage
            // 
            this.Controls.Add(this.gbFooterHeader);
            this.Controls.Add(this.chkRepeateHeader);
            this.Controls.Add(this.gbMargins);
            this.Controls.Add(this.gbOrientation);
            this.Controls.Add(this.cbPageSize);
            this.Controls.Add(this.lbPageSize);
            this.Controls.Add(this.gbPreview);
            this.Name = "PagePrintOptions";
            this.Enter += new System.EventHandler(this.PagePrintOptions_Enter);
            this.Size = new System.Drawing.Size(492, 264);
            this.gbPreview.ResumeLayout(false);
            this.gbOrientation.ResumeLayout(false);
            this.gbOrientation.PerformLayout();
            this.gbMargins.ResumeLayout(false);
            this.gbMargins.PerformLayout();
            this.gbFooterHeader.ResumeLayout(false);
            this.gbFooterHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edLeft.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTop.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edRight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edBottom.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Fills the captions and labels from WizardsRes. LoadStateInternal later overwrites the
        /// margins caption with a version that names the unit.
        /// </summary>
        private void InitializeStrings()
        {
            this.gbPreview.Text = WizardsRes.PrintOptionsPage_gbPreviewText;
            this.lbPageSize.Text = WizardsRes.PrintOptionsPage_lbPageSizeText;
            this.gbOrientation.Text = WizardsRes.PrintOptionsPage_gbOrientationText;
            this.rbLandscape.Text = WizardsRes.PrintOptionsPage_rbLandscapeText;
            this.rbPortrait.Text = WizardsRes.PrintOptionsPage_rbPortraitText;
            this.gbMargins.Text = WizardsRes.PrintOptionsPage_gbMarginsText;
            this.lbBottom.Text = WizardsRes.PrintOptionsPage_lbBottomText;
            this.lbRight.Text = WizardsRes.PrintOptionsPage_lbRightText;
            this.lbTop.Text = WizardsRes.PrintOptionsPage_lbTopText;
            this.lbLeft.Text = WizardsRes.PrintOptionsPage_lbLeftText;
            this.chkRepeateHeader.Text = WizardsRes.PrintOptionsPage_chkRepeateHeaderText;
            this.gbFooterHeader.Text = WizardsRes.PrintOptionsPage_gbFooterHeaderText;
            this.lbFooter.Text = WizardsRes.PrintOptionsPage_lbFooterText;
            this.lbHeader.Text = WizardsRes.PrintOptionsPage_lbHeaderText;
        }

        /// <summary>
        /// Only repaints the four spinners when the page gains focus. The exporter's values are not
        /// reloaded here.
        /// </summary>
        private void PagePrintOptions_Enter(object sender, EventArgs e)
        {
            edLeft.Refresh();
            edTop.Refresh();
            edRight.Refresh();
            edBottom.Refresh();
        }

        private void cbPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This cast relies on the combo item order matching PageFormat, the same as in
            // LoadPageOptions.
            PageFormat PageFormat = (PageFormat)cbPageSize.SelectedIndex;
            pagePreview.PageFormat = PageFormat;
            // The maximums are recomputed after the preview has the new format, because
            // PopulateSpinners reads the preview's PageWidth and PageHeight.
            PopulateSpinners();
        }

        private void rbPortrait_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, and the one being unchecked also raises
            // CheckedChanged. Ignoring it means the update runs once per switch.
            if (!((RadioButton)sender).Checked)
                return;

            // Switching orientation swaps the page width and height, so the spinner maxima are
            // recomputed afterwards.
            pagePreview.PageOrientation = (sender == rbPortrait) ? PageOrientation.Portrait : PageOrientation.Landscape;
            // The editors are refreshed from the preview first, then capped to the swapped page
            // dimensions.
            UpdateMarginEditors();
            PopulateSpinners();
        }

        /// <summary>
        /// Reads the spinner's Text rather than its Value, so the stored margin is whatever that
        /// text parses to in the current culture. A sender that is not one of the four spinners
        /// changes nothing.
        /// </summary>
        private void edMargins_ValueChanged(object sender, EventArgs e)
        {
            // Parsing uses the current culture to match the text written in UpdateMarginEditors.
            // Only the margin belonging to the sending editor is updated.
            if (sender == edTop)
                pagePreview.TopMargin = Convert.ToSingle(edTop.Text, CultureInfo.CurrentCulture);
            else if (sender == edBottom)
                pagePreview.BottomMargin = Convert.ToSingle(edBottom.Text, CultureInfo.CurrentCulture);
            else if (sender == edLeft)
                pagePreview.LeftMargin = Convert.ToSingle(edLeft.Text, CultureInfo.CurrentCulture);
            else if (sender == edRight)
                pagePreview.RightMargin = Convert.ToSingle(edRight.Text, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Handled on Validated, so the preview header and footer flags change when the box loses
        /// focus, not on every keystroke.
        /// </summary>
        private void edHeaderFooter_Validated(object sender, EventArgs e)
        {
            // Only whether the box is empty reaches the preview. The text itself is copied to the
            // exporter in SaveState.
            if (sender == edFooter)
                pagePreview.HasFooter = edFooter.Text.Length > 0;
            else if (sender == edHeader)
                pagePreview.HasHeader = edHeader.Text.Length > 0;
        }
    }
}
