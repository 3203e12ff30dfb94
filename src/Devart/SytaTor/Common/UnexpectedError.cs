/*
 * Builds a plain-text crash report for an exception, writes it to a file in the user's application
 * data folder, and drives the dialogs that show it, mail it or restart the application. The
 * constructor resolves product data and builds the report through GenerateExceptionInformation,
 * which calls the Add...ToReport helpers in a fixed order into one StringBuilder. It saves that
 * report at once. ShowReportForm then shows the report and may call SendErrorReport, which can
 * prepend user text to that same builder, rewrite the file and mail it. The report builder is the
 * state these steps share.
 */
namespace Devart.SytaTor.Common
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    public sealed class UnexpectedError
    {
        public static readonly string reportFileName = "Devart Error Report.txt";
        /// <summary>
        /// Full path of the report file under the roaming ApplicationData folder. The file is
        /// overwritten on every report, so only the latest one is kept.
        /// </summary>
        static readonly string reportFileFullName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), reportFileName);
        /// <summary>
        /// div is a newline plus a rule, and divHeader adds another newline and a space. A heading
        /// written as divHeader + title + div therefore reads as a rule, a title indented by one
        /// space, and a closing rule, each on its own line.
        /// </summary>
        static readonly string div = Environment.NewLine + "=========================";
        static readonly string divHeader = div + Environment.NewLine + " ";
        /// <summary>
        /// Section and TheEmpty are the replacement texts used when AddExceptionToReport rewrites
        /// stack traces.
        /// </summary>
        const string Section = "Controls";
        const string TheEmpty = "";
        Exception exception;
        object catcher;
        System.Reflection.Assembly assembly;
        bool terminating;
        bool fatalError;
        string applicationName = "";
        System.Text.StringBuilder reportContent;
        IProductInfo productInfo;
        /// <summary>
        /// When false, SendErrorReport skips the additional-info dialog and mails the report as it
        /// stands. ShowReportForm sets this field from the dialog's checkbox.
        /// </summary>
        public bool SpecifyAdditionalInfo = true;
        /// <summary>
        /// All data is collected up front, so the report file exists on disk before any dialog is
        /// shown. If product information cannot be resolved, the original exception is thrown again
        /// and no report is made. An empty application name falls back to the product name.
        /// </summary>
        public UnexpectedError(Exception ex, object catcher, bool terminating, bool fatalError, bool forceCreate)
        {
            if (!UnhandledExceptionHelper.TryGetProductInfo(catcher, ex, forceCreate, ref productInfo, out applicationName, out assembly))
            {
                throw ex;
            }
            exception = ex;
            this.catcher = catcher;
            this.terminating = terminating;
            this.fatalError = fatalError;
            if (string.IsNullOrEmpty(applicationName))
            {
                applicationName = productInfo.ProductName;
            }
            // This product line is taken from the shell's ProductInfo, name plus edition, not from
            // the productInfo resolved above.
            string productName = ServiceManager.Shell.ProductInfo.ProductName + " " + ServiceManager.Shell.ProductInfo.Edition;
            this.reportContent = GenerateExceptionInformation(this.exception, this.applicationName, productName, this.assembly, productInfo.Trial != 0);
            CreateMessageFile(reportFileFullName, reportContent);
        }
        /// <summary>
        /// Each call creates a new control. Its upper box shows the report text and its lower box
        /// shows the report file path.
        /// </summary>
        public System.Windows.Forms.Control CreateErrorContentControl()
        {
            ErrorContentControl control = new ErrorContentControl();
            control.SetReportText(this.reportContent.ToString(), reportFileFullName);
            return control;
        }
        public void SendErrorReport()
        {
            // The mail is sent only while shouldReport is false. It is cleared at once, and only a
            // negative answer to the cancel question below sets it to true.
            bool shouldReport = true;
            string additionalInfo = string.Empty;
            bool specifyAdditionalInfo = false;
            shouldReport = false;
            AdditionalInfoForm form = new AdditionalInfoForm();
            // A dialog result of Yes means the user chose to enter steps or comments. Any other
            // result asks the cancel question, through the message service if it is loaded or a
            // plain message box otherwise. A message-box answer of No, or a false result from
            // AskQuestion, sets shouldReport and suppresses the mail. The opposite answer mails
            // the report without extra text.
            if (SpecifyAdditionalInfo)
            {
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.Yes)
                {
                    specifyAdditionalInfo = true;
                }
                else if (ServiceManager.IsServiceLoaded(typeof(IMessageService)))
                {
                    shouldReport = !ServiceManager.Messages.AskQuestion(null, StringsRes.AdditionalCancel);
                }
                else
                {
                    shouldReport = DialogResult.No == MessageBox.Show(StringsRes.AdditionalCancel, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
            }
            if (!shouldReport)
            {
                if (specifyAdditionalInfo)
                {
                    // Example: steps "a" and comments "b" give "Steps to reproduce the error:",
                    // "a", a blank line, "User comments:" and "b" on separate lines. With comments
                    // only, the text starts with two newlines.
                    if (form.GetSteps().Length > 0)
                    {
                        additionalInfo = string.Format("Steps to reproduce the error:{0}{1}", Environment.NewLine, form.GetSteps());
                    }
                    if (form.GetComments().Length > 0)
                    {
                        additionalInfo = additionalInfo + string.Format("{0}{0}User comments:{0}{1}", Environment.NewLine, form.GetComments());
                    }
                }
            }
            // Insert changes the shared builder, so the text stays at the top for later use and a
            // second call would prepend it again. The file is rewritten so that it matches what is
            // mailed.
            if (additionalInfo != string.Empty)
            {
                this.reportContent.Insert(0, string.Format("{0}{1}{1}{1}", additionalInfo, Environment.NewLine));
                CreateMessageFile(reportFileFullName, reportContent);
            }
            // The subject is the product name plus " Error Report". The body is the full report,
            // including any prepended user text.
            string targetEmail = this.productInfo.EmailName;
            if (!shouldReport)
            {
                SendMail.Send(targetEmail, "Devart Support", productInfo.ProductName + " user", productInfo.ProductName + " Error Report", this.reportContent.ToString(), null, IntPtr.Zero);
            }
        }
        /// <summary>
        /// Shows the report dialog built around a contents form. A Yes result mails the report,
        /// honoring the additional-info checkbox. Restart is handled whether or not the report was
        /// sent.
        /// </summary>
        public void ShowReportForm()
        {
            ErrorReportContentsForm contentsForm = new ErrorReportContentsForm(this.CreateErrorContentControl());
            ErrorReportDialog form = new ErrorReportDialog(this.applicationName, this.productInfo.ProductName, contentsForm, this.terminating, this.fatalError, this.productInfo.Icon.ToBitmap());
            if (form.ShowDialog() == DialogResult.Yes)
            {
                this.SpecifyAdditionalInfo = form.IsAdditionChecked();
                this.SendErrorReport();
            }
            if (form.IsRestartChecked())
            {
                // The tracer is closed before a new instance starts. If the process is not already
                // terminating, TerminateProcess then ends it immediately with exit code 0,
                // skipping any remaining managed shutdown code.
                Devart.SytaTor.Utils.Tracer.Close();
                Restart();
                if (!terminating)
                {
                    JallaRel.Common.UnsafeNativeMethods.TerminateProcess(JallaRel.Common.UnsafeNativeMethods.GetCurrentProcess(), 0);
                }
            }
        }
        /// <summary>
        /// Starts the executable again with the current arguments, cut from Environment.CommandLine
        /// after the program path. Example: when the quoted program path is followed by -x, pos
        /// lands just past the closing quote and the arguments are " -x" with a leading space. For
        /// an unquoted app.exe -x it lands after the first space, giving -x. With no space, IndexOf
        /// returns -1, pos is 0 and no arguments are passed.
        /// </summary>
        private static void Restart()
        {
            string commandLine = Environment.CommandLine;
            int pos = (commandLine.StartsWith("\"") ? commandLine.IndexOf('"', 1) : commandLine.IndexOf(' ')) + 1;
            string arguments = pos > 0 ? commandLine.Substring(pos) : string.Empty;
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(Application.ExecutablePath, arguments);
            process.StartInfo = startInfo;
            process.Start();
        }
        /// <summary>
        /// Writes one block per exception and recurses into InnerException, so a chain appears
        /// outermost first. A null exception ends the recursion.
        /// </summary>
        private static void AddExceptionToReport(Exception currentException, System.Text.StringBuilder reportContent)
        {
            if (currentException == null)
            {
                return;
            }
            reportContent.Append(System.Environment.NewLine);
            reportContent.Append("Message: ");
            reportContent.Append(currentException.Message);
            reportContent.Append(System.Environment.NewLine);
            reportContent.Append("Source: ");
            reportContent.Append(currentException.Source);
            reportContent.Append(System.Environment.NewLine);
            reportContent.Append("TargetSite: ");
            reportContent.Append(currentException.TargetSite);
            reportContent.Append(System.Environment.NewLine);
            reportContent.Append("HelpLink: ");
            reportContent.Append(currentException.HelpLink);
            reportContent.Append(System.Environment.NewLine);
            reportContent.Append("Type: ");
            reportContent.Append(currentException.GetType().ToString());
            reportContent.Append(System.Environment.NewLine);
            string stackTrace = currentException.StackTrace;
            // Stack trace text is rewritten before output. Every occurrence of the first literal
            // becomes Section ("Controls") and every "Xtra" is deleted, so a namespace segment
            // XtraGrid reads Grid. A null or empty trace is appended unchanged.
            if (!string.IsNullOrEmpty(stackTrace))
            {
                stackTrace = stackTrace.Replace("DevExpress", Section);
                stackTrace = stackTrace.Replace("Xtra", TheEmpty);
            }
            reportContent.Append("Stack:");
            reportContent.Append(System.Environment.NewLine);
            reportContent.Append(stackTrace);
            reportContent.Append(System.Environment.NewLine);
            AddExceptionToReport(currentException.InnerException, reportContent);
        }
        /// <summary>
        /// Appends processor architecture, processor count, CPU names and memory sizes read through
        /// native calls and the registry.
        /// </summary>
        private static void AddOSInformationToReport(System.Text.StringBuilder reportContent)
        {
            System.Version osVersion = System.Environment.OSVersion.Version;
            JallaRel.Common.NativeMethods.SYSTEMINFO systemInfo = new JallaRel.Common.NativeMethods.SYSTEMINFO();
            // At first is64Bit only records whether the OS version is 5.1 or later, where
            // IsWow64Process is called. That call then overwrites it with the WOW64 flag. Under
            // WOW64 the native system info is read, so a 32-bit process reports the machine's real
            // architecture. Otherwise GetSystemInfo fills the struct.
            bool is64Bit = osVersion.Major > 5 || (osVersion.Major == 5 && osVersion.Minor >= 1);
            if (is64Bit && JallaRel.Common.UnsafeNativeMethods.IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, ref is64Bit))
            {
                if (is64Bit)
                {
                    reportContent.Append("Wow64 detected." + System.Environment.NewLine);
                    JallaRel.Common.UnsafeNativeMethods.GetNativeSystemInfo(ref systemInfo);
                }
            }

            if (!is64Bit)
            {
                JallaRel.Common.UnsafeNativeMethods.GetSystemInfo(ref systemInfo);
            }

            string[] platforms = 
            {
                "intel", "mips", "alpha", "ppc",
                "shx", "arm", "ia64", "alpha64", 
                "msil", "amd64", "ia32_on_win64"
            };

            reportContent.Append("Processor architecture: ");
            // The array index is the wProcessorArchitecture code: 0 prints intel and 9 prints
            // amd64. 0xFFFF prints unknown, and any other value prints the raw number.
            if (systemInfo.wProcessorArchitecture >= 0 && systemInfo.wProcessorArchitecture < platforms.Length)
                reportContent.Append(platforms[systemInfo.wProcessorArchitecture]);
            else if (systemInfo.wProcessorArchitecture == 0xFFFF)
                reportContent.Append("unknown");
            else
                reportContent.Append(systemInfo.wProcessorArchitecture);
            reportContent.AppendFormat("{1}Processor quantity: {0}{1}", systemInfo.dwNumberOfProcessors, Environment.NewLine);
            Microsoft.Win32.RegistryKey cpuKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor");
            if (cpuKey != null)
            {
                // Processor subkeys are opened as 0, 1, 2 and so on until the first missing
                // number, so enumeration stops at any gap. Each key found adds a line with its
                // name string and identifier.
                for (int i = 0; ; i++)
                {
                    Microsoft.Win32.RegistryKey key = cpuKey.OpenSubKey(i.ToString());
                    if (key == null)
                        break;
                    reportContent.AppendFormat("{0}  {1}{2}", key.GetValue("ProcessorNameString"), key.GetValue("Identifier"), Environment.NewLine);
                    key.Close();
                }
                cpuKey.Close();
            }
            reportContent.Append(System.Environment.NewLine);

            ulong totalPhys = 0;
            ulong availPageFile = 0;
            // OS versions 5 and later use GlobalMemoryStatusEx, whose struct must carry its own
            // size in dwLength before the call. If that call fails, both values stay 0. Older
            // versions use GlobalMemoryStatus.
            if (osVersion.Major >= 5)
            {
                JallaRel.Common.NativeMethods.MEMORYSTATUSEX status = new JallaRel.Common.NativeMethods.MEMORYSTATUSEX();
                status.dwLength = (uint)System.Runtime.InteropServices.Marshal.SizeOf(status);
                if (JallaRel.Common.UnsafeNativeMethods.GlobalMemoryStatusEx(ref status))
                {
                    totalPhys = status.ullTotalPhys;
                    availPageFile = status.ullAvailPageFile;
                }
            }
            else
            {
                JallaRel.Common.NativeMethods.MEMORYSTATUS status = new JallaRel.Common.NativeMethods.MEMORYSTATUS();
                JallaRel.Common.UnsafeNativeMethods.GlobalMemoryStatus(ref status);
                totalPhys = status.dwTotalPhys;
                availPageFile = status.dwAvailPageFile;
            }
            // Byte counts are divided by 1,048,576 with integer truncation. For example,
            // 8,589,934,592 bytes prints 8192Mb and 1,572,864 bytes prints 1Mb.
            reportContent.AppendFormat("Total physical memory: {0}Mb", totalPhys / (1024UL * 1024UL));
            reportContent.Append(Environment.NewLine);
            reportContent.AppendFormat("Available virtual memory: {0}Mb", availPageFile / (1024UL * 1024UL));
            reportContent.Append(Environment.NewLine);
        }
        /// <summary>
        /// Writes a Connections section only when the connection service is loaded and holds at
        /// least one connection. Each connection gets a line with its name, a (current) marker if
        /// it is the current one, and its display connection string. The server version is added
        /// only when the connection is valid and open.
        /// </summary>
        private static void AddConnectionsInformationToReport(System.Text.StringBuilder reportContent)
        {
            if (ServiceManager.IsServiceLoaded(typeof(IDataConnectionService)) && ServiceManager.Connections.Count > 0)
            {
                reportContent.AppendFormat("{0}Connections{1}", divHeader, div);
                foreach (IDataConnection conn in ServiceManager.Connections)
                {
                    reportContent.Append(Environment.NewLine + conn.Name);
                    if (ServiceManager.Connections.CurrentConnection == conn)
                    {
                        reportContent.Append(" (current)");
                    }
                    reportContent.AppendFormat(" - '{0}'", conn.DisplayConnectionString);
                    if (conn.IsValid && conn.IsOpen)
                    {
                        reportContent.AppendFormat(". Server version {0}", conn.ConnectionSupport.ServerVersion);
                    }
                }
                reportContent.Append(Environment.NewLine);
            }
        }
        /// <summary>
        /// When the active window is the document window, only the 'Active document window' line is
        /// written and the separate active-window line is skipped. An IDocumentWindow adds its
        /// active view name, and a document window that is a tool window is marked as tabbed.
        /// </summary>
        private static void AddWindowDescriptionToReport(System.Text.StringBuilder reportContent)
        {
            if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
            {
                IWindow documentWindow = ServiceManager.Windows.ActiveDocumentWindow;
                IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
                reportContent.AppendFormat("{1}Window Layout{2}{0}", Environment.NewLine, divHeader, div);
                if (documentWindow == null)
                {
                    reportContent.AppendFormat("No active document{0}", Environment.NewLine);
                }
                else
                {
                    if (activeWindow == documentWindow)
                    {
                        reportContent.AppendFormat("Active document window: '{0}'", documentWindow.Caption);
                    }
                    else
                    {
                        reportContent.AppendFormat("Active document: '{0}'", documentWindow.Caption);
                    }
                    if (documentWindow is IDocumentWindow)
                    {
                        if (((IDocumentWindow)documentWindow).ActiveView != null)
                        {
                            reportContent.AppendFormat(" ({0})", ((IDocumentWindow)documentWindow).ActiveView.Name);
                        }
                    }
                    else if (documentWindow is IToolWindow)
                    {
                        reportContent.Append(" (tabbed toolwindow)");
                    }
                    reportContent.Append(Environment.NewLine);
                }
                if (activeWindow == null)
                {
                    reportContent.AppendFormat("No active window{0}", Environment.NewLine);
                }
                else
                {
                    if (activeWindow != documentWindow)
                    {
                        reportContent.AppendFormat("Active window: '{1}'{0}", Environment.NewLine, activeWindow.Caption);
                    }
                }
            }
        }
        private static void AddLoadedAssembliesToReport(System.Text.StringBuilder reportContent)
        {
            reportContent.AppendFormat("{1}Loaded Assemblies{2}{0}", Environment.NewLine, divHeader, div);
            System.Reflection.Assembly[] assemblies;
            assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (System.Reflection.Assembly a in assemblies)
            {
                System.Reflection.AssemblyName name = a.GetName();
                reportContent.AppendFormat("{0} {1} {2} {3}", name.FullName, name.Version, (name.CodeBase ?? string.Empty).Replace("file:///", string.Empty), Environment.NewLine);
            }
        }
        /// <summary>
        /// Reads the Experts registry values for the running IDE version. IdeVersion shifted right
        /// by 8 gives the major number: 0x0A00 becomes 10, and the key path ends in
        /// BDS\10.0\Experts. Each value is listed as its name and data. A missing or empty key
        /// prints No expert found.
        /// </summary>
        private static void AddInstalledExpertsToReport(System.Text.StringBuilder reportContent)
        {
            int pversion = ServiceManager.Shell.IdeVersion >> 8;
            string ideversion = pversion + ".0";
            reportContent.AppendFormat("{1}Installed Experts{2}{0}", Environment.NewLine, divHeader, div);
            Microsoft.Win32.RegistryKey experts = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Borland\BDS\" + ideversion + @"\Experts", false);
            if (experts == null || experts.ValueCount == 0)
            {
                reportContent.AppendFormat("No expert found{0}", Environment.NewLine);
            }
            if (experts != null)
            {
                foreach (string s in experts.GetValueNames())
                {
                    reportContent.AppendFormat("{1} {2}{0}", Environment.NewLine, s, experts.GetValue(s));
                }
                experts.Close();
            }
        }
        /// <summary>
        /// Writes the System Information heading and the hardware details. It then adds the OS
        /// product name from the registry when that key opens, and the runtime's OSVersion string.
        /// </summary>
        private static void AddSystemInformationToReport(System.Text.StringBuilder reportContent)
        {
            reportContent.AppendFormat("{1}System Information{2}{0}", Environment.NewLine, divHeader, div);
            AddOSInformationToReport(reportContent);

            reportContent.Append(Environment.NewLine);

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (key != null)
            {
                reportContent.Append("Operating System Name: " + key.GetValue("ProductName") + Environment.NewLine);
                key.Close();
            }
            reportContent.Append("Operating System Version: " + Environment.OSVersion + Environment.NewLine);
        }
        /// <summary>
        /// divHeader is trimmed at the start so the report's first line is the rule itself rather
        /// than a blank line. Application and Product lines are skipped when empty. The assembly
        /// location is followed by ", Trial" when the product's Trial value is nonzero.
        /// </summary>
        private static void AddGeneralInformationToReport(System.Text.StringBuilder reportContent, string applicationName, string productName, System.Reflection.Assembly exeAssembly, bool isTrial)
        {
            reportContent.AppendFormat("{0}General{1}{2}", divHeader.TrimStart(), div, Environment.NewLine);
            if (!string.IsNullOrEmpty(applicationName))
                reportContent.Append("Application: " + applicationName + Environment.NewLine);
            if (!string.IsNullOrEmpty(productName))
                reportContent.Append("Product: " + productName + Environment.NewLine);
            reportContent.Append("Assembly: ");
            reportContent.Append(exeAssembly.FullName);
            reportContent.Append(Environment.NewLine);
            reportContent.Append(exeAssembly.Location);
            if (isTrial)
                reportContent.Append(", Trial");
            reportContent.Append(Environment.NewLine);
            reportContent.Append("Global cache: ");
            reportContent.Append(exeAssembly.GlobalAssemblyCache.ToString());
            reportContent.Append(Environment.NewLine);
            reportContent.Append("Framework: ");
            reportContent.Append(Environment.Version);
        }
        /// <summary>
        /// Any failure while counting instances is swallowed, and a null list or a count of zero
        /// prints Unknown. Both times use the invariant culture's date format, so they read the
        /// same under any locale. Reading StartTime can throw InvalidOperationException, which is
        /// printed as [forbidden].
        /// </summary>
        private static void AddTimeStampToReport(System.Text.StringBuilder reportContent)
        {
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            int instanceCount = 0;
            try
            {
                System.Collections.Generic.IList<System.Diagnostics.Process> runningInstances = Devart.SytaTor.Utils.MiscUtils.GetCurrentProcessInstances();
                if (runningInstances != null)
                {
                    instanceCount = runningInstances.Count;
                }
            }
            catch
            {
            }
            reportContent.Append(Environment.NewLine);
            if (instanceCount != 0)
            {
                reportContent.Append("Instances: " + instanceCount);
            }
            else
            {
                reportContent.Append("Instances: Unknown");
            }
            reportContent.Append(Environment.NewLine);
            reportContent.Append("Culture: " + ServiceManager.OriginalCulture.EnglishName);
            reportContent.Append(Environment.NewLine);
            reportContent.Append("Process started at ");
            try
            {
                reportContent.Append(currentProcess.StartTime.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat));
            }
            catch (InvalidOperationException)
            {
                reportContent.Append("[forbidden]");
            }
            reportContent.Append(Environment.NewLine);
            reportContent.Append("Report created at ");
            reportContent.Append(DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat));
        }
        /// <summary>
        /// Sections are written in a fixed order: general info, the exception chain, connections,
        /// window layout and loaded assemblies. Experts follow only when the shell's IdeType is
        /// "BDS", then system info, then instance and time data. Every helper appends to this one
        /// builder, which the constructor keeps as reportContent.
        /// </summary>
        private static System.Text.StringBuilder GenerateExceptionInformation(Exception exception, string applicationName, string productName, System.Reflection.Assembly exeAssembly, bool isTrial)
        {
            System.Text.StringBuilder report = new System.Text.StringBuilder();
            AddGeneralInformationToReport(report, applicationName, productName, exeAssembly, isTrial);
            report.AppendFormat("{0}{1}Exception Information{2}", Environment.NewLine, divHeader, div);
            AddExceptionToReport(exception, report);
            AddConnectionsInformationToReport(report);
            AddWindowDescriptionToReport(report);
            AddLoadedAssembliesToReport(report);
            if (ServiceManager.Shell.IdeType == "BDS")
            {
                AddInstalledExpertsToReport(report);
            }
            AddSystemInformationToReport(report);
            AddTimeStampToReport(report);

            return report;
        }
        /// <summary>
        /// Deletes any old file, then writes the report. IO and access errors in either step go to
        /// the tracer instead of propagating, so they do not interrupt reporting. Other exception
        /// types are not caught.
        /// </summary>
        private static void CreateMessageFile(string fileName, System.Text.StringBuilder message)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (IOException e)
            {
                Devart.SytaTor.Utils.Tracer.WriteException(e);
            }
            catch (UnauthorizedAccessException e)
            {
                Devart.SytaTor.Utils.Tracer.WriteException(e);
            }
            try
            {
                using (TextWriter textWriter = new StreamWriter(fileName, false))
                {
                    textWriter.Write(message);
                }
            }
            catch (IOException ex)
            {
                Devart.SytaTor.Utils.Tracer.WriteException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Devart.SytaTor.Utils.Tracer.WriteException(ex);
            }
        }
    }
}
