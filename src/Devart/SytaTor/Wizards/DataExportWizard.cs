/*
 * Drives a multi-page wizard that exports either a database table or an in-memory grid table to
 * one of several file or database formats. Pages are registered once. CanShowPage and the
 * validation methods decide which format-specific pages appear and when the user may move on or
 * start the export. Each format gets one exporter, created on first use and kept for the wizard's
 * life; it carries the options the pages edit and raises per-row progress and error events that
 * are handled here. DoExecuteInternal counts rows, builds the reader or table to export, runs the
 * exporter and records any failure text in resultMessage, which GetProperty and AfterSuccessWork
 * later read. CountRows must run before DataSource is read in Selected mode, because it builds the
 * table of selected rows.
 */
using System;
using System.IO;
using System.Text;
using JallaRel.Data;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

using Microsoft.Win32;
using System.Windows.Forms;

using Devart.Data.Export;
using Devart.Data.Export.Access;
using Devart.Data.Export.Csv;
using Devart.Data.Export.Excel;
using Devart.Data.Export.Html;
using Devart.Data.Export.Odbc;
using Devart.Data.Export.Pdf;
using Devart.Data.Export.Text;
using Devart.SytaTor.Utils;

using DevExpress.XtraGrid.Views.Base;
using Devart.SytaTor;

namespace Devart.SytaTor.Wizards
{
    public class DataExportWizard : Wizard
    {
        /// <summary>
        /// Fallback used for both the table name and the file name stem when the data source is not
        /// an IDbTable.
        /// </summary>
        internal const string
            DefaultName = "expdata";
        
        /// <summary>
        /// Static, so the folder read from the registry is cached once per process and shared by
        /// every wizard instance; DefaultPath fills it on first read.
        /// </summary>
        private static string Property_FileName;
        /// <summary>
        /// Chooses between the whole source, a record range or only the grid's selected rows; both
        /// the DataSource getter and CountRows branch on it.
        /// </summary>
        private RangeType
            Property_RangeType;

        /// <summary>
        /// Once a data source is set, this is a full path without an extension, built by
        /// OnDataSourceChanged, and it is the export target for file-based formats.
        /// </summary>
        private string
            Property_FileNameValue = DefaultName;
        /// <summary>
        /// Target table name for Access and ODBC export, which DoExecuteInternal passes to the
        /// exporter in place of a file path.
        /// </summary>
        private string
            Property_TableNameValue = DefaultName;
        private string
            Property_TemplateNameValue = string.Empty;
        /// <summary>
        /// Copy of the grid's selected rows. CountRows builds it only for a DataTable source in
        /// Selected mode, and the DataSource getter returns it in that mode.
        /// </summary>
        private DataTable
            gridTable;
        /// <summary>
        /// Backing store for wizard properties, keyed by property name.
        /// </summary>
        private Dictionary<string, object>
            propertyList = new Dictionary<string, object>();
        private ExportFormat
            Field_ExportFormat = ExportFormat.Text;

        /// <summary>
        /// One exporter per format, created lazily by ExportInstance, so options edited for a
        /// format stay with its exporter if the user switches formats and comes back.
        /// </summary>
        private Dictionary<ExportFormat, ExporterBase>
            exportInstances = new Dictionary<ExportFormat, ExporterBase>();
        /// <summary>
        /// Denominator for progress, set by CountRows before each export.
        /// </summary>
        private long
            totalRowCount
        ;
        /// <summary>
        /// Reset to zero at the start of each run and incremented once per exported row in
        /// instance_RowExporting.
        /// </summary>
        private int
            processedRowCount
        ;
        /// <summary>
        /// Null or empty means the last run succeeded. Any text is the error shown in the finish
        /// message, and a non-null value stops AfterSuccessWork from opening the result.
        /// </summary>
        private string
            resultMessage
        ;
        /// <summary>
        /// Either an IDbTable or a DataTable; for any other object DoExecuteInternal assigns no
        /// data source to the exporter.
        /// </summary>
        private object
            _DataSource;
        /// <summary>
        /// Rebuilt whenever the data source changes; holds which columns are exported and fills
        /// that mapping into the exporter.
        /// </summary>
        private ColumnTypeMap
            columnSelector;
        /// <summary>
        /// Persists across rows: once the user picks ignore-all or cancel in the row error dialog,
        /// later errors follow that choice without asking, and Cancel makes DoExecuteInternal abort
        /// after Export returns.
        /// </summary>
        private RowErrorAction
            onError;
        /// <summary>
        /// True means the export file path still needs the full check. ValidateFileName clears it
        /// once ValidateFile passes, and CheckFileName can set it again.
        /// </summary>
        private bool
            isFileDirectoryValid = true;

        /// <summary>
        /// Same role as isFileDirectoryValid, but for the Access database path held in the Access
        /// exporter's options.
        /// </summary>
        private bool
            isAccessFileDirectoryValid = true;

        /// <summary>
        /// Starts with Text as the format, so until ExportFormat changes, CanShowPage lets only the
        /// Text options page through.
        /// </summary>
        public DataExportWizard(IDataConnectionSupport dataConnectionSupport)
            : base(dataConnectionSupport)
        {
            Name = "DataExportWizard";
            Caption = WizardSR.ExportWizard_NameText;
            actionText = WizardSR.ExportWizard_StartText;
            // Seeded so GetProperty can read these keys before any page writes them.
            propertyList["WizardPropertyRangeOptions"] = null;
            propertyList["WizardPropertyOpenResult"] = false;
            Field_ExportFormat = ExportFormat.Text;
        }

        #region Internal methods

        internal string TemplateName
        {
            get { return Property_TemplateNameValue; }
            set { Property_TemplateNameValue = value; }
        }

        internal string FileName
        {
            get { return Property_FileNameValue; }
            set { Property_FileNameValue = value; }
        }

        /// <summary>
        /// Write-only; setting it to true makes the next validation with warnings run ValidateFile
        /// on the path again.
        /// </summary>
        internal bool CheckFileName
        {
            set { isFileDirectoryValid = value; }
        }


        /// <summary>
        /// Write-only counterpart for the Access file path check in
        /// ValidateCurrentExportFormatOptions.
        /// </summary>
        internal bool CheckAccessFileName
        {
            set { isAccessFileDirectoryValid = value; }
        }

        internal string TableName
        {
            get { return Property_TableNameValue; }
            set { Property_TableNameValue = value; }
        }

        internal RangeType RangeType
        {
            get { return Property_RangeType; }
            set { Property_RangeType = value; }
        }

        /// <summary>
        /// Depends on the range: All and Range return the stored source, and any other range type
        /// returns gridTable, so CountRows must have run first.
        /// </summary>
        internal object DataSource
        {
            get
            {
                if (Property_RangeType == RangeType.All || Property_RangeType == RangeType.Range)
                    return _DataSource;
                else
                    return gridTable;
            }
            set
            {
                // Assigning the same object again does nothing, so table and file names the user
                // has edited are not reset.
                if (_DataSource != value)
                {
                    _DataSource = value;

                    // Runs before the column map is built, so the names are already updated when
                    // FillColumns reads ExportInstance. If that read creates an Access exporter,
                    // its database path is derived from Property_FileNameValue.
                    OnDataSourceChanged();

                    columnSelector = new ColumnTypeMap(_DataSource);
                    columnSelector.FillColumns(ExportInstance);
                }
            }
        }

        /// <summary>
        /// Lazily creates and caches the exporter for the current format, so any read, including
        /// those from Abort and the validation methods, may allocate one.
        /// </summary>
        internal ExporterBase ExportInstance
        {
            get
            {
                if (!exportInstances.ContainsKey(Field_ExportFormat))
                    exportInstances[Field_ExportFormat] = CreateExportInstance();

                return exportInstances[Field_ExportFormat];
            }
        }

        internal ColumnTypeMap ColumnsMapping
        {
            get { return columnSelector; }
        }

        /// <summary>
        /// Computed on first read and then served from the static field for the rest of the
        /// process, so later registry changes are not seen.
        /// </summary>
        internal static string DefaultPath
        {
            get
            {
                if (Property_FileName != null)
                    return Property_FileName;

                string value = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // CreateSubKey leaves the key in place even if it was missing. GetValue falls back
                // to the Personal folder path when ExportFolder is absent.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Folders\");
                if (key != null)
                {
                    value = key.GetValue("ExportFolder", value).ToString();
                    key.Close();
                }

                Property_FileName = value;
                return Property_FileName;
            }
        }

        /// <summary>
        /// Changing the format keeps the exporters already made; the next ExportInstance read
        /// returns, or creates, the one for the new format.
        /// </summary>
        internal ExportFormat ExportFormat
        {
            get { return Field_ExportFormat; }
            set { Field_ExportFormat = value; }
        }

        /// <summary>
        /// Hands out the live dictionary, so callers change wizard state directly rather than
        /// through SetProperty.
        /// </summary>
        internal Dictionary<string, object> Options
        {
            get { return propertyList; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Cancels through ExportInstance, which belongs to the current format; if none exists yet,
        /// reading it creates one first.
        /// </summary>
        public override void Abort()
        {
            base.Abort();
            ExportInstance.Cancel();
        }

        /// <summary>
        /// Immediate execution stays on the current page, and the range and progress pages report
        /// their own steps; all other pages defer to the base wizard.
        /// </summary>
        public override UISequenceStep GetUISequenceStep()
        {
            if (ImmediateExecution)
                return UISequenceStep.CurrentPage;

            if (CurrentPageId == "PageExportRange")
                return UISequenceStep.ExportRangePage;
            if (CurrentPageId == "PageProgress")
                return UISequenceStep.ProgressPage;
            return base.GetUISequenceStep();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Silent checks that decide whether execution can start from the current page; no warnings
        /// are shown.
        /// </summary>
        protected override bool CanExecuteNow()
        {
            if (!base.CanExecuteNow())
                return false;

            switch (CurrentPageId)
            {
                case "PageCsvOptions":
                case "PageTextOptions":
                case "PageXmlOptions":
                case "PageHtmlOptions":
                case "PageRtfOptions":
                case "PageDbfOptions":
                case "PagePdfOptions":
                case "PageExcelOptions":
                case "PageOdbcOptions":
                case "PageAccessOptions":
                    if (!ValidateCurrentExportFormatOptions(false))
                        return false;
                    break;

                // Starting from the format page also requires valid columns and format options,
                // not just a file name.
                case "PageFileFormat":
                    if (!ValidateFileName(false))
                        return false;
                    if (!ValidatePageExportColumns(false))
                        return false;
                    if (!ValidateCurrentExportFormatOptions(false))
                        return false;
                    break;

                // Also requires valid format options, so execution cannot begin from here with
                // options that would fail.
                case "PageExportColumns":
                    if (!ValidatePageExportColumns(false))
                        return false;
                    if (!ValidateCurrentExportFormatOptions(false))
                        return false;
                    break;

                case "PagePrintOptions":
                    if (!ValidatePrintOptions(false))
                        return false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Registers each page with its id, caption, description and help keyword; the ids are the
        /// strings matched by CanShowPage, CanExecuteNow, CurrentPageValid and GetUISequenceStep.
        /// </summary>
        protected override void RegisterPages()
        {
            base.RegisterPages();


            RegisterPage(typeof(FileFormatPage), "PageFileFormat",
                WizardSR.FileFormatPage_Caption, WizardSR.FileFormatPage_Description,
                CommonHelpKeywords.ExportFileFormatPage);

            RegisterPage(typeof(ExportColumnsPage), "PageExportColumns",
                WizardSR.ExportColumnsPage_Caption, WizardSR.ExportColumnsPage_Description,
                CommonHelpKeywords.ExportColumnsPage);

            RegisterPage(typeof(AccessOptionsPage), "PageAccessOptions",
                WizardSR.AccessOptionsPage_Caption, WizardSR.AccessOptionsPage_Description,
                CommonHelpKeywords.ExportAccessOptionsPage);

            RegisterPage(typeof(CsvOptionsPage), "PageCsvOptions",
                WizardSR.CsvOptionsPage_Caption, WizardSR.CsvOptionsPage_Description,
                CommonHelpKeywords.ExportCsvOptionsPage);

            RegisterPage(typeof(DbfOptionsPage), "PageDbfOptions",
                WizardSR.DbfOptionsPage_Caption, WizardSR.DbfOptionsPage_Description,
                CommonHelpKeywords.ExportDbfOptionsPage);

            // The Excel, HTML, PDF and RTF options pages share the same caption and description
            // resources.
            RegisterPage(typeof(ExcelOptionsPage), "PageExcelOptions",
                WizardSR.ExportGraphicsPage_Caption, WizardSR.ExportGraphicsPage_Description,
                CommonHelpKeywords.ExportXlsOptionsPage);

            RegisterPage(typeof(HtmlOptionsPage), "PageHtmlOptions",
                WizardSR.ExportGraphicsPage_Caption, WizardSR.ExportGraphicsPage_Description,
                CommonHelpKeywords.ExportHtmlOptionsPage);

            RegisterPage(typeof(OdbcOptionsPage), "PageOdbcOptions",
                WizardSR.OdbcOptionsPage_Caption, WizardSR.OdbcOptionsPage_Description,
                CommonHelpKeywords.ExportOdbcOptionsPage);

            RegisterPage(typeof(PdfOptionsPage), "PagePdfOptions",
                WizardSR.ExportGraphicsPage_Caption, WizardSR.ExportGraphicsPage_Description,
                CommonHelpKeywords.ExportPdfOptionsPage);

            RegisterPage(typeof(RtfOptionsPage), "PageRtfOptions",
                WizardSR.ExportGraphicsPage_Caption, WizardSR.ExportGraphicsPage_Description,
                CommonHelpKeywords.ExportRtfOptionsPage);

            RegisterPage(typeof(TextOptionsPage), "PageTextOptions",
                WizardSR.TextOptionsPage_Caption, WizardSR.TextOptionsPage_Description,
                CommonHelpKeywords.ExportTxtOptionsPage);

            RegisterPage(typeof(XmlOptionsPage), "PageXmlOptions",
                WizardSR.XmlOptionsPage_Caption, WizardSR.XmlOptionsPage_Description,
                CommonHelpKeywords.ExportXmlOptionsPage);

            RegisterPage(typeof(PrintOptionsPage), "PagePrintOptions",
                WizardSR.PrintOptionsPage_Caption, WizardSR.PrintOptionsPage_Description,
                CommonHelpKeywords.ExportPrintOptionsPage);

            RegisterPage(typeof(ExportRangePage), "PageExportRange",
                WizardSR.ExportRangePage_Caption, WizardSR.ExportRangePage_Description,
                CommonHelpKeywords.ExportRangePage);

            RegisterPage(typeof(ProgressPage), "PageProgress",
                WizardSR.ExportWizard_ProgressPageCaption, WizardSR.ExportWizard_ProgressPageDescription,
                CommonHelpKeywords.ExportProgressPage);

            // The finish page description is a format string whose placeholder receives the Finish
            // button's text.
            RegisterPage(typeof(FinishPage), "PageFinish",
                WizardSR.ExportFinishPage_Caption,
                string.Format(CultureInfo.CurrentCulture,
                    WizardSR.ExportFinishPage_Description,
                    GlossaryRes.FinishBtnText),
                CommonHelpKeywords.ExportFinishPage);
        }

        /// <summary>
        /// Going forward, each options page is shown only for its own format, and the print options
        /// page only for Excel, PDF and RTF; pages not named here are always allowed. Moving back
        /// defers to the base.
        /// </summary>
        protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
        {
            if (forward)
            {
                // Immediate execution allows only the progress page, skipping every other page.
                if (ImmediateExecution)
                    return candidateId == "PageProgress";

                ExportFormat curr = ExportFormat;
                if (candidateId == "PageAccessOptions")
                    return curr == ExportFormat.Access;
                if (candidateId == "PageCsvOptions")
                    return curr == ExportFormat.Csv;
                if (candidateId == "PageDbfOptions")
                    return curr == ExportFormat.Dbf;
                if (candidateId == "PageExcelOptions")
                    return curr == ExportFormat.Excel;
                if (candidateId == "PageHtmlOptions")
                    return curr == ExportFormat.Html;
                if (candidateId == "PageOdbcOptions")
                    return curr == ExportFormat.Odbc;
                if (candidateId == "PagePdfOptions")
                    return curr == ExportFormat.Pdf;
                if (candidateId == "PageRtfOptions")
                    return curr == ExportFormat.Rtf;
                if (candidateId == "PageTextOptions")
                    return curr == ExportFormat.Text;
                if (candidateId == "PageXmlOptions")
                    return curr == ExportFormat.Xml;
                if (candidateId == "PagePrintOptions")
                    return curr == ExportFormat.Excel || curr == ExportFormat.Pdf || curr == ExportFormat.Rtf;
                return true;
            }
            return base.CanShowPage(forward, currentPageId, candidateId);
        }

        /// <summary>
        /// CountRows comes first because progress needs totalRowCount and, in Selected mode, the
        /// DataSource getter needs gridTable. The buttons are then switched off for the length of
        /// the run.
        /// </summary>
        protected override void DoExecuteInternal()
        {
            base.DoExecuteInternal();

            CountRows();
            SetButtonsState(WizardButtons.Cancel, false);
            SetButtonsState(WizardButtons.Back, false);
            SetButtonsState(WizardButtons.Advanced, false);

            processedRowCount = 0;
            IDataReader reader = null;
            string fileName;
            // Access and ODBC targets are tables, so the exporter gets the table name; other
            // formats get the file path.
            if (this.ExportFormat == ExportFormat.Access ||
                this.ExportFormat == ExportFormat.Odbc)
            {
                fileName = Property_TableNameValue;
            }
            else
            {
                fileName = Property_FileNameValue;
            }

            IDbConnectionExtension connection = null;
            // Read after CountRows; in Selected mode this yields gridTable, so only the All and
            // Range modes reach the SQL branch.
            IDbTable table = DataSource as IDbTable;
            if (table != null)
            {
                // Sending SQL request
                IList<string> columnNames = columnSelector.GetSelectedFields();
                // The connection's factory supplies the converter that formats each selected
                // column name for this database.
                ISchemaObjectNameConverter converter = (ISchemaObjectNameConverter)table.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
                // Example: with selected columns Id and Name, the text becomes "SELECT <Id>,
                // <Name> FROM <table full name>", where each column has passed through the
                // converter with AddSchemaName.
                StringBuilder sb = new StringBuilder("SELECT ");
                for (int i = 0; i < columnNames.Count; i++)
                {
                    if (i > 0)
                        sb.Append(", ");
                    sb.Append(converter.Validate(columnNames[i], ValidateOptions.AddSchemaName));
                }

                sb.Append(" FROM " + table.FullName);

                // The connection stays locked until the finally block, which closes the reader
                // first and then unlocks it.
                table.ConnectionSupport.Open();
                connection = table.ConnectionSupport.LockIDbConnection();
                try
                {
                    reader = QueryHelper.ExecuteReader(connection, sb.ToString());
                }
                catch (DbException ex)
                {
                    resultMessage = ex.Message;
                    // When the query fails, the method returns before export starts. The finally
                    // block below is not entered, so the locked connection is unlocked here.
                    table.ConnectionSupport.UnlockIDbConnection(connection);
                    return;
                }

                // The reader stays open through Export and is closed only in the finally block.
                ExportInstance.DataSource = reader;
            }
            else if (DataSource is DataTable)
            {
                ExportInstance.DataSource = (DataTable)DataSource;
            }

            // HTML output gets the table name as its title, and UTF-8 encoding when the connection
            // reports Unicode.
            if (this.ExportFormat == ExportFormat.Html)
            {
                HtmlExporter _instance = (HtmlExporter)ExportInstance;
                if (table != null)
                    _instance.Options.Title = table.Name;
                if (ConnectionSupport != null && (bool)ConnectionSupport.GetProperty("Unicode"))
                    _instance.Options.Encoding = Encoding.UTF8;
            }

            // Applied again now that the exporter has its data source, so the current column
            // choices reach it for this run.
            columnSelector.FillColumns(ExportInstance);

            ServiceManager.Output.OutputString("General", WizardSR.DataExportStarted, false);
            ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, WizardSR.DataExportExportingTo,
                GetExportFormatCaption(Field_ExportFormat), fileName), false);

            try
            {
                // If the user chose cancel in the row error dialog during Export, the flag turns
                // the finished call into an abort.
                ExportInstance.Export(fileName);

                if (onError == RowErrorAction.Cancel)
                    throw new OperationAbortedException();
            }
            catch (IOException ex)
            {
                resultMessage = ex.Message;
            }
            catch (System.Security.SecurityException ex)
            {
                resultMessage = ex.Message;
            }
            catch (ArgumentException ex)
            {
                resultMessage = ex.Message;
            }
            catch (DbException ex)
            {
                resultMessage = ex.Message;
            }
            catch (InvalidOperationException e)
            {
                // Only three InvalidOperationException messages become error text; any other is
                // rethrown after the finally block runs.
                if (e.Message.IndexOf("SelectCommand", StringComparison.OrdinalIgnoreCase) != -1)
                    //'SelectCommand.CommandText' value is wrong or 'keyinfo' option was not specified 
                    resultMessage = ErrorsRes.DeleteCommandFailedNoKeyInfo;
                else if (e.Message.IndexOf("(MDAC)", StringComparison.Ordinal) != -1)
                {
                    // MDAC not installed
                    resultMessage = e.Message;
                }
                else if (e.Message.IndexOf("Jet.OLEDB", StringComparison.Ordinal) != -1)
                {
                    // Jet.OLEDB not installed
                    resultMessage = e.Message;
                }
                else
                    throw;
            }
            finally
            {
                // The reader is closed before the connection it came from is unlocked.
                if (reader != null)
                    reader.Close();

                if (connection != null)
                    table.ConnectionSupport.UnlockIDbConnection(connection);

                // A recorded error is logged before the closing finished or canceled line.
                if (!string.IsNullOrEmpty(resultMessage))
                {
                    ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, WizardSR.DataExportError, resultMessage), false);

                }

                Devart.SytaTor.ServiceManager.Output.OutputString("General", onError == RowErrorAction.Cancel ? WizardSR.DataExportCanceled : WizardSR.DataExportFinished, false);
            }
        }

        /// <summary>
        /// Checks the page being left and shows warnings; unlike CanExecuteNow, each page checks
        /// only its own settings.
        /// </summary>
        protected override bool CurrentPageValid()
        {
            if (ImmediateExecution)
                return true;

            switch (CurrentPageId)
            {
                case "PageCsvOptions":
                case "PageTextOptions":
                case "PageXmlOptions":
                case "PageHtmlOptions":
                case "PageRtfOptions":
                case "PageDbfOptions":
                case "PagePdfOptions":
                case "PageExcelOptions":
                case "PageOdbcOptions":
                case "PageAccessOptions":
                    if (!ValidateCurrentExportFormatOptions(true))
                        return false;
                    break;

                case "PageFileFormat":
                    if (!ValidateFileName(true))
                        return false;
                    break;

                case "PageExportColumns":
                    if (!ValidatePageExportColumns(true))
                        return false;
                    break;

                case "PagePrintOptions":
                    if (!ValidatePrintOptions(true))
                        return false;
                    break;
            }
            return base.CurrentPageValid();
        }

        /// <summary>
        /// Opens the result only after an error-free run and when the open-result flag is true.
        /// ODBC is skipped, and Access opens the database path from its exporter options rather
        /// than FileName.
        /// </summary>
        protected override void AfterSuccessWork()
        {
            base.AfterSuccessWork();
            if (resultMessage == null) // everything is ok
            {
                if (this.ExportFormat != ExportFormat.Odbc)
                {
                    bool doOpen = (bool)propertyList["WizardPropertyOpenResult"];
                    if (doOpen)
                    {
                        string fileName;
                        if (this.ExportFormat == ExportFormat.Access)
                            fileName = ((AccessExport)this.ExportInstance).Options.FileName;
                        else
                            fileName = FileName;
                        OpenResult(fileName);
                    }
                }
            }
        }

        #endregion

        #region IWizardPropertySupport Members

        public override bool IsPropertySupported(string propertyName)
        {
            switch (propertyName)
            {
                case "WizardPropertyDataExportOptions":
                case "WizardPropertyRangeOptions":
                case "WizardPropertyResultMessage":
                case "WizardPropertyCheckText":
                case "WizardPropertyEnabledOpenResult":
                case "WizardPropertyVisibleOpenResult":
                case "WizardPropertyOpenResult":
                case "WizardPropertyDataSource":
                case "WizardPropertyGridView":
                case "WizardPropertyCaption":
                case "WizardPropertyDefaultFileName":
                    return true;
            }
            return base.IsPropertySupported(propertyName);
        }

        /// <summary>
        /// DataSource returns the stored source, not the range-dependent getter.
        /// </summary>
        public override object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "WizardPropertyDataSource":
                    return _DataSource;
                case "WizardPropertyGridView":
                    return propertyList["WizardPropertyGridView"];
                case "WizardPropertyRangeOptions":
                    return propertyList["WizardPropertyRangeOptions"];
                case "WizardPropertyEnabledOpenResult":
                    // True only when there is no error text and the stored enabled flag is true.
                    return string.IsNullOrEmpty(resultMessage) && (bool)propertyList["WizardPropertyEnabledOpenResult"];
                case "WizardPropertyVisibleOpenResult":
                    return true;
                case "WizardPropertyOpenResult":
                    return propertyList["WizardPropertyOpenResult"];
                case "WizardPropertyResultMessage":
                    return GetResultMessage();
                case "WizardPropertyCheckText":
                    return WizardSR.DataExportFinishPage_OpenText;
                case "WizardPropertyDefaultFileName":
                    return Property_FileNameValue;
            }
            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// DataSource goes through the property setter, so a new source also resets names and the
        /// column map. DefaultFileName and DefaultTableName write the fields directly and leave any
        /// exporter already made as it is.
        /// </summary>
        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "WizardPropertyDataSource")
            {
                DataSource = value;
                return;
            }
            if (propertyName == "WizardPropertyOpenResult")
            {
                propertyList["WizardPropertyOpenResult"] = value;
                return;
            }
            if (propertyName == "WizardPropertyRangeOptions")
            {
                propertyList["WizardPropertyRangeOptions"] = value;
                return;
            }
            if (propertyName == "WizardPropertyCaption")
            {
                Caption = (string)value;
                return;
            }
            if (propertyName == "WizardPropertyGridView")
            {
                propertyList["WizardPropertyGridView"] = value;
                return;
            }
            if (propertyName == "WizardPropertyDefaultFileName")
            {
                Property_FileNameValue = (string)value;
                return;
            }
            if (propertyName == "WizardPropertyDefaultTableName")
            {
                Property_TableNameValue = (string)value;
                return;
            }
            base.SetProperty(propertyName, value);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Opens the file through the shell; a Win32Exception from that becomes a warning instead
        /// of failing the wizard.
        /// </summary>
        private static void OpenResult(string fileName)
        {
            try
            {
                MiscUtils.ShellOpen(fileName);
            }
            catch (Win32Exception e)
            {
                ServiceManager.Messages.ShowWarning(null, e.Message);
            }
        }

        /// <summary>
        /// With showWarning false the checks run silently for CanExecuteNow; with true, a warning
        /// explains the failure. Formats not tested here always pass.
        /// </summary>
        private bool ValidateCurrentExportFormatOptions(bool showWarning)
        {

            if (this.ExportFormat == ExportFormat.Csv)
            {
                CsvExporter csvInstance = (CsvExporter)ExportInstance;

                // A delimiter character code of zero means none was chosen.
                if (csvInstance.Options.ColumnDelimiter == 0)
                {
                    if (showWarning)
                        ServiceManager.Messages.ShowWarning(null, ErrorsRes.ColumnSeparatorNotSpecified);
                    return false;
                }
            }
            else
            if (this.ExportFormat == ExportFormat.Text)
            {
                TextExporter textInstance = (TextExporter)ExportInstance;

                // The grid characters matter only when the header is shown, and then all four must
                // be set.
                if (textInstance.Options.ShowHeader && (textInstance.Options.VerLineCharCode == 0
                    || textInstance.Options.HorLineCharCode == 0
                    || textInstance.Options.TopJointCharCode == 0
                    || textInstance.Options.BottomJointCharCode == 0))
                {
                    if (showWarning)
                        ServiceManager.Messages.ShowWarning(null, ErrorsRes.GridSymbolsNotSpecified);
                    return false;
                }
            }
            else
            if (this.ExportFormat == ExportFormat.Access)
            {
                AccessExport accessInstance = (AccessExport)ExportInstance;

                // Once ValidateFile has passed, the flag is false, and later calls skip this block
                // and pass until CheckAccessFileName sets it again.
                if (isAccessFileDirectoryValid)
                {
                    if (string.IsNullOrEmpty(accessInstance.Options.FileName))
                    {
                        if (showWarning)
                            ServiceManager.Messages.ShowWarning(null, ErrorsRes.EmptyFileName);
                        return false;
                    }

                    // Silent calls stop after the non-empty test and never reach ValidateFile.
                    if (!showWarning)
                        return true;

                    string fileName = accessInstance.Options.FileName;
                    // ValidateFile may rewrite the name through ref; the rewritten name is stored
                    // back only when it passed.
                    isAccessFileDirectoryValid = !ValidateFile(ref fileName);
                    if (!isAccessFileDirectoryValid)
                        accessInstance.Options.FileName = fileName;

                    return !isAccessFileDirectoryValid;
                }
            }
            else
            if (this.ExportFormat == ExportFormat.Odbc)
            {
                OdbcExporter odbcInstance = (OdbcExporter)ExportInstance;

                if (string.IsNullOrEmpty(odbcInstance.Options.ConnectionString))
                {
                    if (showWarning)
                        ServiceManager.Messages.ShowWarning(null, ErrorsRes.EmptyConnectionString);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns whether the target name is acceptable. For file formats, the full check runs
        /// only with warnings and only while isFileDirectoryValid is set.
        /// </summary>
        private bool ValidateFileName(bool showWarning)
        {
            if (this.ExportFormat == ExportFormat.Odbc)
                return true; // for Odbc, we do not use FileName - table name is used instead
            if (isFileDirectoryValid)
            {
                try
                {
                    // For Access, this page checks the table name; the Access file itself is
                    // checked on its options page.
                    if (this.ExportFormat == ExportFormat.Access || this.ExportFormat == ExportFormat.Odbc)
                    {
                        if (string.IsNullOrEmpty(TableName))
                        {
                            if (showWarning)
                                ServiceManager.Messages.ShowWarning(null, ErrorsRes.EmptyTableName);
                            return false;
                        }
                        return true; 
                    }

                    // After this assignment the method falls through to the final return, which
                    // yields ValidateFile's result. Example: ValidateFile returns true, the flag
                    // becomes false and the method returns true; later calls then return true at
                    // once until CheckFileName resets the flag.
                    if (showWarning)
                        isFileDirectoryValid = !ValidateFile(ref Property_FileNameValue);
                    else
                    {
                        if (string.IsNullOrEmpty(FileName))
                            return false; 
                        return true;
                    }
                }
                catch (ArgumentException ex)
                {
                    // An ArgumentException from these checks is reported through the shell's
                    // exception handler and counts as invalid.
                    ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
                    return false;
                }
            }
            return !isFileDirectoryValid;
        }

        /// <summary>
        /// The column map returns error text for invalid boolean format settings; empty text means
        /// valid.
        /// </summary>
        private bool ValidatePageExportColumns(bool showWarning)
        {
            string errorValidating = columnSelector.ValidateBooleanFormat();
            bool ret = string.IsNullOrEmpty(errorValidating);
            if (!ret)
                if (showWarning)
                    ServiceManager.Messages.ShowWarning(null, errorValidating);

            return ret;
        }

        private bool ValidatePrintOptions(bool showWarning)
        {
            // Casts CurrentPage, so it works only while the print options page is current, which
            // is the only case that calls it.
            string errorValidating = ((PrintOptionsPage)CurrentPage).ValidateMargins();
            if (errorValidating.Length > 0)
                if (showWarning)
                    ServiceManager.Messages.ShowWarning(null, errorValidating);

            return errorValidating.Length == 0;
        }

        /// <summary>
        /// Sets totalRowCount for progress and, for a Selected grid range, builds gridTable.
        /// </summary>
        internal void CountRows()
        {
            IDbTable iDbTableDataSource = _DataSource as IDbTable;
            DataTable dataTableDataSource = _DataSource as DataTable;
            if (iDbTableDataSource != null)
            {
                // A table source is counted with one SELECT COUNT(*) over its full name, the same
                // for every range type.
                totalRowCount = Convert.ToInt64(QueryHelper.ExecuteScalar(iDbTableDataSource.ConnectionSupport, string.Format(CultureInfo.InvariantCulture, "SELECT COUNT(*) FROM {0}", iDbTableDataSource.FullName)));
                return;
            }

            if (dataTableDataSource != null)
            {
                // The grid view comes from the property store, where SetProperty put it under
                // WizardPropertyGridView.
                ColumnView gridView = (ColumnView)GetProperty("WizardPropertyGridView");
                switch (Property_RangeType)
                {
                    case RangeType.All:
                        totalRowCount = gridView.DataRowCount;
                        break;

                    case RangeType.Range:
                        // Like a table source, the full row count; instance_RowExporting narrows
                        // it to the range.
                        totalRowCount = gridView.DataRowCount;
                        break;
                    case RangeType.Selected:

                        // Clone copies only the schema; each selected row's values are then loaded
                        // with changes accepted. Example: three selected row handles give a
                        // gridTable of three rows and a totalRowCount of 3.
                        gridTable = dataTableDataSource.Clone();
                        int[] selectedRowHandles = gridView.GetSelectedRows();
                        foreach (int i in selectedRowHandles)
                            gridTable.LoadDataRow(gridView.GetDataRow(i).ItemArray, true);

                        totalRowCount = gridTable.Rows.Count;
                        break;
                }
            }
        }

        /// <summary>
        /// Derives the default table name and file path from the new source. Example: an IDbTable
        /// named Orders, with a default path ending in Documents, gives the table name Orders and
        /// the file path Documents\Orders with no extension.
        /// </summary>
        private void OnDataSourceChanged()
        {
            if (_DataSource is IDbTable)
            {
                Property_TableNameValue = ((IDbTable)_DataSource).Name;
            }
            else
            {
                Property_TableNameValue = DefaultName;
            }

            // No extension is added here; for Access, CreateExportInstance adds one with
            // Path.ChangeExtension.
            Property_FileNameValue = DefaultPath + Path.DirectorySeparatorChar + Property_TableNameValue;
        }

        /// <summary>
        /// Builds the exporter for the current format with its starting options, then attaches the
        /// culture and the two row event handlers that drive progress and error handling.
        /// </summary>
        private ExporterBase CreateExportInstance()
        {
            ExporterBase instance = null;
            switch (ExportFormat)
            {
                case ExportFormat.Access:
                    AccessExport accessInstance = new AccessExport();
                    // The Access database path reuses the file path with the extension returned
                    // for the Access format.
                    accessInstance.Options.FileName = Path.ChangeExtension(Property_FileNameValue, FileFormatPage.GetFileExtension(Field_ExportFormat));
                    instance = accessInstance;
                    break;

                case ExportFormat.Csv:
                    instance = new CsvExporter();
                    break;

                case ExportFormat.Dbf:
                    instance = new DbfExporter();
                    break;

                case ExportFormat.Excel:
                    instance = new ExcelExporter();
                    break;

                case ExportFormat.Html:
                    instance = new HtmlExporter();
                    break;

                case ExportFormat.Odbc:
                    instance = new OdbcExporter();
                    break;
                case ExportFormat.Pdf:
                    PdfExporter pdfInstance = new PdfExporter();
                    instance = pdfInstance;

                    // The PDF producer metadata is built from the running application's company,
                    // product and version.
                    pdfInstance.Options.DocumentOptions.Producer = string.Format(CultureInfo.CurrentCulture, "{0} {1} v.{2}", Application.CompanyName, Application.ProductName, Application.ProductVersion);
                    break;

                case ExportFormat.Rtf:
                    instance = new RtfExporter();
                    break;

                case ExportFormat.Text:
                    TextExporter textInstance = new TextExporter();
                    // The header is on by default, which makes the grid character check in
                    // ValidateCurrentExportFormatOptions apply.
                    textInstance.Options.ShowHeader = true;
                    instance = textInstance;
                    break;

                case ExportFormat.Xml:
                    instance = new DataExportInstance();
                    break;
            }

            instance.CultureInfo = ServiceManager.OriginalCulture;
            instance.RowExporting += new EventHandler<RowExportingEventArgs>(instance_RowExporting);
            instance.RowError += new EventHandler<RowErrorEventArgs>(instance_RowError);
            return instance;
        }

        /// <summary>
        /// Three outcomes: no error text gives the success message, the abort message is returned
        /// as it is, and any other error is prefixed with the failure message.
        /// </summary>
        private string GetResultMessage()
        {
            if (string.IsNullOrEmpty(resultMessage))
                return WizardSR.ExportFinishPage_ExportSuccessMsg;
            else if (resultMessage != WizardSR.ExportWizard_ExportAbortedMsg)
                return WizardSR.ExportFinishPage_ExportFailMsg + resultMessage;
            return resultMessage;
        }

        /// <summary>
        /// Display name for the log line at the start of an export; an unlisted format gives an
        /// empty string.
        /// </summary>
        private static string GetExportFormatCaption(ExportFormat exportFormat)
        {
            switch (exportFormat)
            {
                case ExportFormat.Access:
                    return "Access";

                case ExportFormat.Csv:
                    return "CSV";

                case ExportFormat.Dbf:
                    return "DBF";

                case ExportFormat.Excel:
                    return "Excel";

                case ExportFormat.Html:
                    return "HTML";

                case ExportFormat.Odbc:
                    return "ODBC";

                case ExportFormat.Pdf:
                    return "PDF";

                case ExportFormat.Rtf:
                    return "RTF";

                case ExportFormat.Text:
                    return "Text";

                case ExportFormat.Xml:
                    return "XML";
            }
            return String.Empty;
        }

        /// <summary>
        /// Called for each exported row; recomputes the expected total for a range each time, then
        /// reports percent progress and row counts.
        /// </summary>
        private void instance_RowExporting(object sender, RowExportingEventArgs e)
        {
            long totalRowsCount = totalRowCount;
            if (Property_RangeType == RangeType.Range)
            {
                // A start index at or past the total leaves the total unchanged.
                if (ExportInstance.StartRecordIndex < totalRowsCount)
                    totalRowsCount -= ExportInstance.StartRecordIndex;

                // A positive ExportRecordCount caps the total. Zero or less leaves the rest of the
                // rows in place, so the range runs to the end.
                if (ExportInstance.ExportRecordCount > 0 && ExportInstance.ExportRecordCount < totalRowsCount)
                    totalRowsCount = ExportInstance.ExportRecordCount;
            }

            // Example: totalRowCount 1000 in Range mode with StartRecordIndex 200 and
            // ExportRecordCount 300 gives 1000 - 200 = 800, capped to 300, and the 150th row
            // yields 100 * 150 / 300 = 50 percent. The counter is incremented before the division,
            // so the first row already counts.
            int progress = (int)(100 * ++processedRowCount / totalRowsCount);
            OnProgress(new WizardProgressEventArgs(progress, string.Format(CultureInfo.CurrentCulture, WizardSR.ProgressPage_Message, processedRowCount, totalRowsCount)));
        }

        /// <summary>
        /// Every row error is logged first; once ignore-all has been chosen, no dialog appears.
        /// </summary>
        private void instance_RowError(object sender, RowErrorEventArgs e)
        {
            ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture,
                    WizardSR.DataExportCannotExportRow, e.Exception.Message), false);

            if (onError == RowErrorAction.Ignore)
            {
                e.Action = RowErrorAction.Ignore;
                return;
            }

            int result;
            // The result is an index into this button array: 0 Yes, 1 No, 2 Retry, 3 ignore all.
            result = ServiceManager.Messages.ShowCustomMessage(null,
                string.Format(CultureInfo.CurrentCulture, WizardSR.ErrorDataExport, e.Exception.Message),
                WizardSR.ExportWizard_NameText,
                new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreAllErrors },
                0, 1, MessageBoxIcon.Warning);

            switch (result)
            {
                case 0://Yes Button: skip this error
                    e.Action = RowErrorAction.Ignore;
                    break;

                case 2://Retry
                    e.Action = RowErrorAction.Retry;
                    break;

                // Ignore all: besides skipping this row, the stored flag makes later errors skip
                // the dialog.
                case 3:
                    e.Action = RowErrorAction.Ignore;
                    this.onError = RowErrorAction.Ignore;
                    break;

                // No, or any other result, cancels this row and marks the whole run as canceled,
                // which DoExecuteInternal checks after Export returns.
                default:
                    e.Action = RowErrorAction.Cancel;
                    this.onError = RowErrorAction.Cancel;
                    break;
            }
        }
        #endregion
    }
}
