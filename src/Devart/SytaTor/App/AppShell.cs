/*
 * Starts the desktop application, builds its menus, toolbars and services, runs the main form's
 * message loop, and saves or restores layout and shortcut settings. Start creates the shell
 * through the given type, whose constructor sets up the core settings, and then calls Run. Run
 * checks the command-line switches and may pass the given files to an already running instance and
 * return. Otherwise it loads services and the main form in a fixed order, hooks its events and
 * enters Application.Run. File names reach the shell in three ways: from the command line through
 * the fileNames field at first idle, from a second instance through WM_COPYDATA, and from Explorer
 * drops through WM_DROPFILES. Each of these ends in OpenFile.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

using DevExpress.XtraBars;

using Devart.SytaTor.Utils;
using JallaRel.Common;

namespace Devart.SytaTor.App
{
	#region AppShell

	/// <summary>
	/// Represents a container for managing application's services and providing the main forms of the UI.
	/// </summary>
	public class AppShell : Shell, IUserSettings
	{
		#region Constants
        /// <summary>
        /// Switch names as CommandLineParser reports them; CheckCommandSwitches accepts only these
        /// and the unnamed file list, and "?" always produces the usage text.
        /// </summary>
        const string cmdSwitchReset = "reset";
        const string cmdSwitchSetup = "setup";
        const string cmdSwitchSplash = "splash";
        const string cmdSwitchHelp = "?";
        const string cmdSwitchTime = "time";

        /// <summary>
        /// Standard Windows message identifiers that OnMainFormForwardedMessage tests against
        /// m.Msg; OnCmdExecExit also posts WM_CLOSE.
        /// </summary>
        const int WM_CLOSE = 0x0010;
        const int WM_ACTIVATEAPP = 0x001C;
        const int WM_COPYDATA = 0x004A;
        const int WM_DROPFILES = 0x0233;
		#endregion
		#region Vars
		/// <summary>
		/// Created in the constructor and queried by Run, ProcessCommandLine and OnIdle, so the
		/// switches are read once and kept for the life of the shell.
		/// </summary>
		private CommandLineParser               appCommandLine               = null;
        /// <summary>
        /// Set by ProcessCommandLine only when no other instance took the files; OnIdle opens them
        /// on the first idle and otherwise runs the configured startup action.
        /// </summary>
        private IList<string>                   fileNames                    = null;
        /// <summary>
        /// The main form resolved from the IMainForm service in Run; Dispose sets it to null, and
        /// the handlers that run late check it for null before use.
        /// </summary>
        private MainForm			            statusBar				     = null;
        /// <summary>
        /// Cleared on the first idle after the main form becomes visible, so the startup work in
        /// OnIdle runs once even if that work throws.
        /// </summary>
        private bool                            firstIdle                    = true;
        /// <summary>
        /// Maps each ToggleToolbar command made in RegisterCommandHandlers to its command bar; the
        /// two toggle handlers look commands up here, and a missing key yields null.
        /// </summary>
        private Hashtable tagToggleCommandBarMap = new Hashtable();
		#endregion

		#region Static methods

		/// <summary>
		/// Bootstraps an AppShell instance and application.
		/// </summary>
        /// <param name="shellType">The instance type of the AppShell class.</param>
        /// <param name="productInfo">An instance used for enabling or disabling trial and other features.</param>
        public static void Start(Type shellType, IProductInfo productInfo)
		{
			// Any exception that escapes creation or Run ends here and is dropped, so Start
			// returns normally; HandleBootstrapException reports the error before it throws
			// OperationAbortedException to reach this point.
			try
			{
				// Kept in the static startTime so OnIdle can report the elapsed startup time when
				// the time switch is given.
				startTime = MiscUtils.StartTiming();
				// The shell type must have a public constructor that takes one IProductInfo
				// argument; the using block disposes the shell after Run returns, whether the
				// message loop ended normally or startup stopped early.
				using (AppShell shell = (AppShell)Activator.CreateInstance(shellType, new object[] { productInfo }))
                    shell.Run();
			}
			catch { }
		}
		#endregion

		/// <summary>
		/// Shows a DbToolsException as a plain error box with the application caption and passes
		/// any other exception to the ServiceManager handler. In both cases it then throws
		/// OperationAbortedException to stop the bootstrap.
		/// </summary>
		private void HandleBootstrapException(Exception e)
		{
			if (e is DbToolsException) 
                MessageBox.Show(e.Message, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else 
                ServiceManager.HandleException(this, e);
		
            // Thrown on every path, so a caller in the constructor or in Run never goes on after a
            // failed step; Start catches it.
            throw new OperationAbortedException();
		}

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="AppShell"/> class.
		/// This constructor also registers the service and initializes the necessary commands.
		/// </summary>
		public AppShell(IProductInfo productInfo) : base(productInfo)
		{
			// A failure here goes to HandleBootstrapException, which throws, so
			// Activator.CreateInstance in Start fails and no shell reaches Run.
			try 
			{
				appCommandLine = new CommandLineParser();
				// For CompanyName "A" and ProductFolderName "B" this yields "Software\A\B\",
				// keeping the trailing separator.
				string settingsPath = string.Format(@"Software\{0}\{1}\",
					productInfo.CompanyName, productInfo.ProductFolderName);
				
				InitializeCore(productInfo.ApplicationName, "STUDIO", settingsPath);
			} 
			catch (Exception e) 
			{
				HandleBootstrapException(e);
			}
		}
		#endregion

		/// <summary>
		/// Starts the application.
		/// </summary>
		private void Run()
		{
			try
			{
				// Validates every switch before any work, so a bad or help switch reaches the
				// CommandLineUsageException handler below before services or UI are touched.
				CheckCommandSwitches();
                // A true result means another instance accepted the files, and this process ends
                // without building any UI.
                if (ProcessCommandLine())
                    return;

                // The reset switch clears the module manager's skip flags before modules are
                // loaded later in this method.
                if (appCommandLine.HasOption(cmdSwitchReset))
                    ((ModuleManager)ServiceManager.Modules).ResetSkipFlags();

                // The setup switch only builds the UI cache and returns, so no main form or
                // message loop is created.
                if (appCommandLine.HasOption(cmdSwitchSetup))
                {
                    CreateUICache(false);
                    return;
                }

                // The splash appears only when the Shell option allows it; with the splash switch
                // it also enters a modal loop before startup goes on.
                if ((bool)ServiceManager.Options.GetValue("Shell", "ShowSplash"))
                {
                    SplashForm.Show(productInfo);
                    if (appCommandLine.HasOption(cmdSwitchSplash))
                        SplashForm.EnterModalLoop();
                }

                // Registered before LoadUICache and before the main form is fetched below, so the
                // later GetService call for IMainForm resolves through this entry.
                ServiceManager.RegisterService(typeof(IMainForm).GUID, typeof(Shell).GUID);
                LoadUICache();
                InitializeCoreSettings();
				// From this point statusBar refers to the main form service; the event hooks and
				// Application.Run below depend on it.
				statusBar = (MainForm)ServiceManager.GetService(typeof(IMainForm));
				SplashForm.Update();

				// The base services are created after the core settings and before the startup
				// modules load, because the modules add commands and windows to these services.
				InitializeBaseServices();

                ((ModuleManager)ServiceManager.Modules).LoadStartupModules();

				// The handle has to exist before the SetParent call and before layout loading,
				// both of which work with the window.
				statusBar.CreateControl();

                // Parents the main form's native window to the desktop window returned by
                // GetDesktopWindow.
                UnsafeNativeMethods.SetParent(statusBar.Handle, UnsafeNativeMethods.GetDesktopWindow());

                // A false result means no saved layout for this application code, so the default
                // layout is loaded and the command bars are arranged from scratch.
                if (!AppLayoutManager.LoadLayout(GetAppCode()))
                {
                    AppLayoutManager.LoadDefaultLayout();
                    ((CommandBarHost)ServiceManager.CommandBars).ArrangeCommandBars();
                }

                SplashForm.Update();

                // Runs after the layout load so the toolbar list it reads includes every toolbar
                // registered by then.
                RegisterCommandHandlers();
                
                // Event hooks are attached before Application.Run so the load, message, closing
                // and idle handlers all see the first events.
                statusBar.Load += new EventHandler(OnStatusBarLoad);
                statusBar.AddMessageHook(new MessageFilterHandler(OnMainFormForwardedMessage));
				statusBar.Closing += new CancelEventHandler(OnStatusBarClosing);
				statusBar.Closed += new EventHandler(OnStatusBarClosed);
                Application.Idle += new EventHandler(OnIdle);

                // The splash is hidden just before the message loop starts, so it stays up during
                // all of the setup above.
                SplashForm.Hide();
                
				// Blocks until the main form closes; OnStatusBarClosing and OnStatusBarClosed do
				// the shutdown work on the way out.
				Application.Run(statusBar);
			}
			catch (CommandLineUsageException ex)
			{
				// An empty message comes from the help switch and gives the full usage text; a
				// non-empty one names the bad switch inside CmdLineInvalid.
				string usage = string.Empty;
				if (ex.Message != null && ex.Message != string.Empty)
					usage = string.Format(ShellSR.CmdLineInvalid, ex.Message);
				else
					usage = ShellSR.CmdLineUsage;

				// Both cases end with the list of all parameters, shown with the program name
				// without its extension.
				usage += string.Format(ShellSR.CmdLineAllParameters,
					Path.GetFileNameWithoutExtension(appCommandLine.GetProgramName()));
                ServiceManager.Messages.ShowCustomMessage(null,
                    usage,
                    null,
                    new string[] { GlossaryRes.CloseButton },
                    0,
                    0,
                    MessageBoxIcon.Information);					
			}
			catch (Exception ex)
			{
				// Errors other than usage errors are reported and turned into
				// OperationAbortedException, which Start catches.
				HandleBootstrapException(ex);
			}
		}

		public override void Dispose()
		{
            // Clearing the form reference first makes OnBeforeIdeClosed and the command handlers
            // skip their work if they run during or after disposal.
            statusBar = null;
            ServiceManager.MainWindow = null;
			// The shortcut manager is disposed only when its service is already loaded and only
			// when it implements IDisposable.
			if (ServiceManager.IsServiceLoaded(typeof(IShortcutManager)))
			{
				IDisposable commands = ServiceManager.Shortcuts as IDisposable;
				if (commands != null)
					commands.Dispose();
			}
			// The base class is disposed after this class's own references are released.
			base.Dispose();
		}
		
		/// <summary>
		/// Called after the first idle.
		/// </summary>
		/// <remarks>You can override this method to handle behavior after the first idle.</remarks>
		protected virtual void OnAfterFirstIdle()
		{
            // When the connection list is empty after startup, the user is asked for a connection;
            // Guid.Empty is passed as the argument.
            if (((ICollection)ServiceManager.Connections).Count == 0)
                ServiceManager.Connections.PromptAndAddConnection(Guid.Empty);
		}

		/// <summary>
		/// Initializes the base components.
		/// </summary>
		protected void InitializeBaseServices()
		{
			// Initializes windows, document and tool windows.
            ServiceManager.GetService(typeof(IOptionService));
		    // Option, command, command-bar and window services are requested in this order so that
		    // each exists before the shortcut scheme and the document services below use them.
		    ServiceManager.GetService(typeof(ICommandService));
			ServiceManager.GetService(typeof(ICommandBarService));
			ServiceManager.GetService(typeof(IWindowService));
			// The scheme is read again: made in SetupUI before the modules added their commands,
			// it lacked their shortcuts and held the commands that the UI cache replaced.
			IShortcutScheme scheme = ServiceManager.Shortcuts.ActiveScheme;
			// The scheme is unloaded and then loaded again with false as the argument before
			// ShortcutManager.InitializeServices runs.
			scheme.Unload();
			scheme.Load(false);
			((ShortcutManager)ServiceManager.Shortcuts).InitializeServices();
			ServiceManager.GetService(typeof(IDocumentService));
			// A null text editor service is treated as fatal: an error box is shown and the
			// process is ended at once, with no further shutdown steps.
			if (ServiceManager.GetService(typeof(ITextEditorService)) == null)
			{
				ServiceManager.Messages.ShowError(null, SR.CriticalModuleFailed);
				// TerminateProcess ends this process with exit code 0; no finally blocks or
				// Dispose calls run after it.
				UnsafeNativeMethods.TerminateProcess(UnsafeNativeMethods.GetCurrentProcess(), 0);
			}
		}

		protected override bool OnIdeClosing()
		{
			// The base class decides first; only if it does not cancel is the project closed, and
			// a false result from CloseProject turns into a cancel.
			bool cancel = base.OnIdeClosing();
			if (!cancel)
			{
				statusBar.Activate();
				// The main form is activated first, then CloseProject is called with no project
				// argument and SaveOptions.None.
				cancel = !CloseProject(null, SaveOptions.None);
			}
			return cancel;
		}

		protected override void OnBeforeIdeClosed()
		{
			base.OnBeforeIdeClosed();

            // Nothing is saved once Dispose has cleared the form reference.
            if (statusBar == null)
                return;

            // The layout is saved under the same application code that Run uses to load it,
            // together with the window chosen by GetStartupWindow.
            AppLayoutManager.SaveLayout(GetAppCode(), GetStartupWindow());
		}

		private void CheckCommandSwitches()
		{
			// Unnamed arguments carry file names and pass through; the five known switches may not
			// take values; "?" and any unknown name throw CommandLineUsageException, which Run
			// catches.
			foreach (CommandLineArgument command in appCommandLine.GetArguments())
			{
                switch (command.name)
                {
                    case "": break;
                    case cmdSwitchSplash:
                    case cmdSwitchSetup:
                    case cmdSwitchReset:
                    case cmdSwitchTime:
                        // For example "/time:x" carries one value, so it fails with
                        // CmdLineNoParameters naming the switch.
                        if (command.GetValueCount() != 0)
                            throw new CommandLineUsageException(
                                    string.Format(ShellSR.CmdLineNoParameters, command.name));
                        break;
                    case cmdSwitchHelp:
                        throw new CommandLineUsageException("");
                    default:
                        throw new CommandLineUsageException(
                                    string.Format(ShellSR.CmdLineUnknownSwitch, command.name));
                }
			}
		}

        /// <summary>
        /// Passes the files given on the command line to another running instance.
        /// </summary>
        /// <returns>true if another instance has accepted the files.</returns>
        private bool ProcessCommandLine()
        {
            // The empty option name holds the file list; without one there is nothing to pass on
            // and startup goes ahead.
            if (!appCommandLine.HasOption(string.Empty))
                return false;

            // Read before the try block so the names are kept for this instance even if the
            // hand-off below throws.
            IList<string> newFileNames = appCommandLine.GetOptionValues(string.Empty);
            try
            {
                // Only a list of more than one process, this one included, triggers a hand-off
                // attempt.
                IList<Process> instances = MiscUtils.GetCurrentProcessInstances();
                if (instances != null && instances.Count > 1)
                {
                    Process currentProcess = Process.GetCurrentProcess();
                    // The buffer always holds at least the four-byte count written by
                    // WriteFileNames.
                    byte[] buffer = WriteFileNames(newFileNames);
                    if (buffer.Length > 0)
                    {
                        // The bytes are copied to unmanaged memory because COPYDATASTRUCT carries
                        // a pointer to the data, not the array.
                        IntPtr data = Marshal.AllocCoTaskMem(buffer.Length);
                        Marshal.Copy(buffer, 0, data, buffer.Length);
                        NativeMethods.COPYDATASTRUCT dataStruct = new NativeMethods.COPYDATASTRUCT();
                        dataStruct.cbData = buffer.Length;
                        dataStruct.dwData = IntPtr.Zero;
                        dataStruct.lpData = data;

                        foreach (Process process in instances)
                        {
                            // This process and processes without a main window are skipped, so the
                            // message only goes to instances whose UI is running.
                            if (process.Id != currentProcess.Id && process.MainWindowHandle != IntPtr.Zero)
                            {
                                // The target's own process id travels as wParam;
                                // OnMainFormForwardedMessage in that instance accepts the data
                                // only when wParam equals its id, and sets a nonzero result, which
                                // ends the search here.
                                if (UnsafeNativeMethods.SendMessage(process.MainWindowHandle, WM_COPYDATA, process.Id, ref dataStruct) != 0)
                                    return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            // Reached when no instance accepted the files or the hand-off threw; the names are
            // then opened by this instance on its first idle.
            fileNames = newFileNames;
            return false;
        }

        /// <summary>
        /// Builds the WM_COPYDATA payload: an Int32 count and then each name as a length-prefixed
        /// UTF-8 string, with null names written as empty strings. For a null list only the count 0
        /// is written. For two five-character ASCII names the result is 4 + 2 × (1 + 5) = 16 bytes.
        /// </summary>
        static byte[] WriteFileNames(IList<string> names)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
                int count = names != null ? names.Count : 0;
                writer.Write(count);
                for (int i = 0; i < count; i++)
                    writer.Write(names[i] ?? string.Empty);
                writer.Flush();
                return stream.ToArray();
            }
        }

        static IList<string> ReadFileNames(byte[] buffer)
        {
            // Reads the layout written by WriteFileNames: an Int32 count followed by that many
            // length-prefixed UTF-8 strings.
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8);
            int count = reader.ReadInt32();
            List<string> names = new List<string>();
            for (int i = 0; i < count; i++)
                names.Add(reader.ReadString());
            return names;
        }

        static void SetupSqlEditor(XmlTextReader reader)
        {
            // Loads a shortcut schema from the reader and re-initializes the shortcut services;
            // ImportSettings uses it for the Shortcuts category.
            ShortcutManager shortcuts = (ShortcutManager)ServiceManager.Shortcuts;
            shortcuts.LoadSchema(reader);
            shortcuts.InitializeServices();
        }

        internal static IToolWindow GetStartupWindow()
        {
            // Starts from the active window only if it is a tool window, otherwise null.
            IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;

            // The StartupAction option decides whether the start page is the window saved as the
            // startup window.
            StatusKind action = (StatusKind)ServiceManager.Options.GetValue("Shell", "StartupAction");
            AppToolWindow startPage = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId) as AppToolWindow;
            // With no start page window, the active tool window is returned unchanged.
            if (startPage != null)
            {
                startPage.Linkable = false;
                startPage.SetIsSuspended(true);

                // With StartupAction set to First, the start page becomes visible by default and
                // is returned; with any other value it is set to auto-hide and is never returned,
                // even when it is active.
                if (action == StatusKind.First)
                {
                    startPage.DefaultVisibility = WindowVisibility.Visible;
                    toolWindow = startPage;
                }
                else
                {
                    startPage.DefaultVisibility = WindowVisibility.AutoHide;
                    if (toolWindow == startPage)
                        toolWindow = null;
                }
            }
            return toolWindow;
        }

        protected override void RegisterObjectsWithGuid()
		{
			base.RegisterObjectsWithGuid();
			// Each GUID is mapped to a creator delegate, and each creator below returns a new
			// instance; service GUIDs come from the interface types and tool-window GUIDs come
			// from ConfigRes.
			RegisterObjectWithGuid(typeof(ICommandBarService).GUID, new ObjectCreator(CreateCommandBars));
		    RegisterObjectWithGuid(typeof(ICommandService).GUID, new ObjectCreator(CreateCommands));
			RegisterObjectWithGuid(typeof(IDatabaseProviderService).GUID, new ObjectCreator(CreateDatabaseProvider));
			RegisterObjectWithGuid(typeof(IDataViewService).GUID, new ObjectCreator(CreateDataView));
			RegisterObjectWithGuid(typeof(IDocumentService).GUID, new ObjectCreator(CreateDocuments));
			RegisterObjectWithGuid(typeof(IErrorListService).GUID, new ObjectCreator(CreateErrorList));
			RegisterObjectWithGuid(typeof(IExplorerService).GUID, new ObjectCreator(CreateExplorer));
			RegisterObjectWithGuid(typeof(IFileChangeService).GUID, new ObjectCreator(CreateFileChange));
			RegisterObjectWithGuid(typeof(IMainForm).GUID, new ObjectCreator(CreateMainForm));
			RegisterObjectWithGuid(typeof(IOptionService).GUID, new ObjectCreator(CreateOptions));
			RegisterObjectWithGuid(typeof(IOutputService).GUID, new ObjectCreator(CreateOutput));
			RegisterObjectWithGuid(typeof(IPropertyBrowserService).GUID, new ObjectCreator(CreatePropertyBrowser));
			RegisterObjectWithGuid(typeof(IShortcutManager).GUID, new ObjectCreator(CreateShortcuts));
			RegisterObjectWithGuid(typeof(IStatusBarService).GUID, new ObjectCreator(CreateStatusBar));
			RegisterObjectWithGuid(typeof(IWindowService).GUID, new ObjectCreator(CreateWindow));
			// The tool windows are registered under their window ids so FindToolWindow and the
			// layout code can build them by id.
			RegisterObjectWithGuid(ConfigRes.OutlineWindowId, new ObjectCreator(CreateOutlineWindow));
			RegisterObjectWithGuid(ConfigRes.OutputWindowId, new ObjectCreator(CreateOutputWindow));
			RegisterObjectWithGuid(ConfigRes.PropertyBrowserWindowId, new ObjectCreator(CreatePropertyBrowserWindow));
			RegisterObjectWithGuid(ConfigRes.StartPageWindowId, new ObjectCreator(CreateStartPage));
			RegisterObjectWithGuid(ConfigRes.ErrorListWindowId, new ObjectCreator(CreateErrorListWindow));
		}

		/// <summary>
		/// One creator per registered GUID; only the file change service receives an argument, the
		/// shell's marshalControl.
		/// </summary>
		private object CreateCommandBars(){return new CommandBarHost();}
        private object CreateCommands() { return new CommandService(); }
        private object CreateDatabaseProvider() { return new ProviderRegistryList(); }
		private object CreateDataView(){return new DataViewService();}
		private object CreateDocuments(){return new DocumentManager();}
		private object CreateErrorList(){return new ErrorListService();}
		private object CreateExplorer(){return new ExplorerService();}
		private object CreateFileChange(){return new FileChangeService(marshalControl);}
        private object CreateMainForm() { return new MainForm(); }
        private object CreateOptions() { return new OptionService(typeof(OptionsDialog)); }
		private object CreateOutput(){return new OutputService();}
		private object CreatePropertyBrowser(){return new PropertyBrowserService();}
		private object CreateShortcuts(){return new ShortcutManager();}
		private object CreateStatusBar(){return new AppStatusBarService();}
		private object CreateWindow(){return new AppWindowService();}
		private object CreateOutlineWindow(){return new DocumentOutlineControl();}
		private object CreateOutputWindow(){return new OutputControl();}
		private object CreatePropertyBrowserWindow(){return new PropertyBrowserControl();}
		private object CreateStartPage(){return new StartPageControl();}
		private object CreateErrorListWindow(){return new ErrorListControl();}

		
		public override void SetupUI()
		{
			// The base setup runs first; the commands and bars added here come on top of what it
			// registers.
			base.SetupUI();

            ICommandService cmdService = ServiceManager.Commands;
			ICommandBarService cmdBarService = ServiceManager.CommandBars;

            // Each command is added with a name, the group "Standard", a category, text, tooltip,
            // image index (-1 for none) and flags; DefaultDisabled commands start disabled.
            cmdService.AddCommand("StartPage", "Standard", "View", SR.ViewStartPageCmdText, SR.ViewStartPageCmdToolTip, 149, CommandFlags.None);
            cmdService.AddCommand("Customize", "Standard", "View", SR.ViewCustomizeCmdText, SR.ViewCustomizeCmdTooltip, -1, CommandFlags.None);
            cmdService.AddCommand("ResetToolbars", "Standard", "Tools", SR.ToolsResetToolbarsCmdText, SR.ToolsResetToolbarsCmdTooltip, -1, CommandFlags.None);
			cmdService.AddCommand("CloseDocumentWindow", "Standard", "Window", null, null, -1, CommandFlags.Invisible | CommandFlags.DefaultDisabled);
			cmdService.AddCommand("Hide","Standard", "Window", SR.WindowHideCmdText, SR.WindowHideCmdTooltip, -1, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("Dockable","Standard", "Window", SR.WindowDockableCmdText, SR.WindowDockableCmdTooltip, -1, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("Tabbed","Standard", "Window", SR.WindowTabbedCmdText, SR.WindowTabbedCmdTooltip, -1, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("AutoHide","Standard", "Window", SR.WindowAutoHideCmdText, SR.WindowAutoHideCmdTooltip, -1, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("AutoHideAll","Standard", "Window", SR.WindowAutoHideAllCmdText, SR.WindowAutoHideAllCmdTooltip, -1, CommandFlags.None);
			cmdService.AddCommand("NewHorizontalGroup","Standard", "Window", SR.WindowNewHorizontalGroupCmdText, SR.WindowNewHorizontalGroupCmdTooltip, 126, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("NewVerticalGroup","Standard", "Window", SR.WindowNewVerticalGroupCmdText, SR.WindowNewVerticalGroupCmdTooltip, 127, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("NextGroup", "Standard", "Window", SR.WindowNextGroupCmdText, SR.WindowNextGroupCmdTooltip, -1, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("PreviousGroup", "Standard", "Window", SR.WindowPreviousGroupCmdText, SR.WindowPreviousGroupCmdTooltip, -1, CommandFlags.DefaultDisabled);
            cmdService.AddCommand("CloseAll", "Standard", "Window", SR.WindowCloseAllCmdText, SR.WindowCloseAllCmdTooltip, 120, CommandFlags.DefaultDisabled);
			cmdService.AddCommand("ResetLayout", "Standard", "Window", SR.WindowResetLayoutCmdText, SR.WindowResetLayoutCmdTooltip, -1, CommandFlags.None);
            cmdService.AddCommand("Windows", "Standard", "Window", SR.WindowWindowsCmdText, SR.WindowWindowsCmdTooltip, -1, CommandFlags.DefaultDisabled);
			// The two popup commands carry no category or text; the history popups PopupUndoList
			// and PopupRedoList link to them by name.
			cmdService.AddCommand("UndoListPopup", "Standard", null, null, null, -1, CommandFlags.Popup | CommandFlags.Dynamic);
			cmdService.AddCommand("RedoListPopup", "Standard", null, null, null, -1, CommandFlags.Popup | CommandFlags.Dynamic);

			// CommandBars initialization
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRMainMenu", SR.MainMenuBar_DisplayName, null, 0, true, null, null, Guid.Empty);
			// Child menus name their parent bar; the number is the position in the parent, so File
			// at 510 comes before Edit at 520 and Help at 590 is last.
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRFileMenu", SR.FileBar_DisplayName, "CRMainMenu", 510, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CREditMenu", SR.EditBar_DisplayName, "CRMainMenu", 520, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRViewMenu", SR.ViewBar_DisplayName, "CRMainMenu", 530, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRDatabaseMenu", SR.DatabaseBar_DisplayName, "CRMainMenu", 540, true, null, null, Guid.Empty);
            cmdBarService.AddCommandBar(CommandBarType.Menu, "CRMenuDatabaseNew", SR.NewBar_DisplayName, "CRDatabaseMenu", 510, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRToolsMenu", SR.ToolsBar_DisplayName, "CRMainMenu", 570, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRWindowMenu", SR.WindowBar_DisplayName, "CRMainMenu", 580, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRHelpMenu", ShellSR.MenuHelp_DisplayName, "CRMainMenu", 590, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRFileNew", SR.NewBar_DisplayName, "CRFileMenu", 510, true, null, null, Guid.Empty);
			// The recent-files menu links to the RecentFilesMenu command added after the
			// RecentFile loop.
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRRecentFilesMenu", SR.FileRecentFilesBar_DisplayName, "CRFileMenu", 2510, true, "RecentFilesMenu", "Standard", Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRFindReplaceMenu", SR.EditFindReplaceBar_DisplayName, "CREditMenu", 2010, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRViewOtherWindowsMenu", SR.ViewOtherWindowsBar_DisplayName, "CRViewMenu", 2510, true, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Menu, "CRViewToolbarsMenu", SR.ViewToolbarsBar_DisplayName, "CRViewMenu", 3010, true, null, null, Guid.Empty);
			// Popup bars have no parent and no display name and are shown as context or drop-down
			// menus, such as the Open drop-down that uses PopupRecentFiles.
			cmdBarService.AddCommandBar(CommandBarType.Popup, "PopupRecentFiles", null, null, 0, false, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Popup, "PopupToolWindow", null, null, 0, false, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.Popup, "PopupDocumentWindow", null, null, 0, false, null, null, Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.HistoryPopup, "PopupUndoList", null, null, 0, false, "UndoListPopup", "Standard", Guid.Empty);
			cmdBarService.AddCommandBar(CommandBarType.HistoryPopup, "PopupRedoList", null, null, 0, false, "RedoListPopup", "Standard", Guid.Empty);

			// Positions on the Standard toolbar: NewQuery at 510 comes before NewSql at 520 and
			// New at 540.
			int firstNewItemInMenu = 510;
			int firstNewItemInToolbar = 520;

			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewSql", "Standard", "Standard", firstNewItemInToolbar, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewQuery", "Standard", "Standard", firstNewItemInMenu, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "New", "Standard", "Standard", 540, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarSubItem, "Open", "Standard", "Standard", 1010, "PopupRecentFiles");
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Save", "Standard", "Standard", 1020, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "SaveAll", "Standard", "Standard", 1030, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Cut", "Standard", "Standard", 1510, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Copy", "Standard", "Standard", 1520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Paste", "Standard", "Standard", 1530, null);
			// Undo and Redo are drop-down buttons whose lists come from the history popups defined
			// above.
			cmdBarService.AddBarControl(CommandBarControlType.BarDropDownButton, "Undo", "Standard", "Standard", 2010, "PopupUndoList");
			cmdBarService.AddBarControl(CommandBarControlType.BarDropDownButton, "Redo", "Standard", "Standard", 2020, "PopupRedoList");
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "New", "Standard", "CRFileNew", 1010, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewSql", "Standard", "CRFileNew", 1020, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewQuery", "Standard", "CRFileNew", 1030, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Open", "Standard", "CRFileMenu", 520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Close", "Standard", "CRFileMenu", 530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Save", "Standard", "CRFileMenu", 1510, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "SaveAs", "Standard", "CRFileMenu", 1520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "SaveAll", "Standard", "CRFileMenu", 1530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "PageSetup", "Standard", "CRFileMenu", 2010, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Print", "Standard", "CRFileMenu", 2020, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Exit", "Standard", "CRFileMenu", 3010, null);
			// The same command can sit on several bars; Customize appears in both the toolbars
			// menu and the Tools menu.
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "StartPage", "Standard", "CRViewOtherWindowsMenu", 510, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "LobViewer", "Standard", "CRViewOtherWindowsMenu", 520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Customize", "Standard", "CRViewToolbarsMenu", 110, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Customize", "Standard", "CRToolsMenu", 510, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "ResetToolbars", "Standard", "CRToolsMenu", 520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Options", "Standard", "CRToolsMenu", 530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Hide", "Standard", "CRWindowMenu", 510, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Dockable", "Standard", "CRWindowMenu", 520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Tabbed", "Standard", "CRWindowMenu", 530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "AutoHide", "Standard", "CRWindowMenu", 540, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "AutoHideAll", "Standard", "CRWindowMenu", 1010, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewHorizontalGroup", "Standard", "CRWindowMenu", 1020, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewVerticalGroup", "Standard", "CRWindowMenu", 1030, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NextGroup", "Standard", "CRWindowMenu", 1040, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "PreviousGroup", "Standard", "CRWindowMenu", 1050, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "CloseAll", "Standard", "CRWindowMenu", 1060, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "ResetLayout", "Standard", "CRWindowMenu", 1070, null);
			// Windows sits at 3099, after the recent-window slots at 3000 to 3029 added below, so
			// it stays last in the Window menu.
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Windows", "Standard", "CRWindowMenu", 3099, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Hide", "Standard", "PopupToolWindow", 1010, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Tabbed", "Standard", "PopupToolWindow", 1020, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Dockable", "Standard", "PopupToolWindow", 1030, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "AutoHide", "Standard", "PopupToolWindow", 1040, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewHorizontalGroup", "Standard", "PopupToolWindow", 1520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewVerticalGroup", "Standard", "PopupToolWindow", 1530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NextGroup", "Standard", "PopupToolWindow", 1540, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "PreviousGroup", "Standard", "PopupToolWindow", 1550, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Save", "Standard", "PopupDocumentWindow", 530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "Close", "Standard", "PopupDocumentWindow", 540, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewHorizontalGroup", "Standard", "PopupDocumentWindow", 1520, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NewVerticalGroup", "Standard", "PopupDocumentWindow", 1530, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "NextGroup", "Standard", "PopupDocumentWindow", 1540, null);
			cmdBarService.AddBarControl(CommandBarControlType.BarButtonItem, "PreviousGroup", "Standard", "PopupDocumentWindow", 1550, null);
			// Thirty fixed slots named RecentFile0 to RecentFile29; they start invisible and
			// disabled and are dynamic.
			for (int i = 0; i < 30; ++i)
			{
				cmdService.AddCommand(
					"RecentFile" + i, "Standard", "", "", "", -1, CommandFlags.Invisible | CommandFlags.Dynamic | CommandFlags.DefaultDisabled);
				// In the recent-files menu slot i is at position i, and in PopupRecentFiles at i +
				// 100; for example RecentFile3 is at 3 and 103.
				cmdBarService.AddBarControl(
                    CommandBarControlType.BarButtonItem, "RecentFile" + i, "Standard", "CRRecentFilesMenu", i, null);
				cmdBarService.AddBarControl(
                    CommandBarControlType.BarButtonItem, "RecentFile" + i, "Standard", "PopupRecentFiles", i + 100, null);
			}

			// This command is the one the CRRecentFilesMenu bar refers to.
			cmdService.AddCommand("RecentFilesMenu", "Standard", "", "", "", -1, CommandFlags.None);

			// Thirty RecentWindow slots, RecentWindow0 to RecentWindow29, at Window menu positions
			// 3000 to 3029.
			for (int i = 0; i < 30; ++i)
			{
				cmdService.AddCommand(
					"RecentWindow" + i, "Standard", "", "", "", -1, CommandFlags.Invisible | CommandFlags.Dynamic | CommandFlags.DefaultDisabled);
				cmdBarService.AddBarControl(
                    CommandBarControlType.BarButtonItem, "RecentWindow" + i, "Standard", "CRWindowMenu", 3000 + i, null);
			}

			// Operate with these classes to be properly initialized.
			ServiceManager.GetService(typeof(IShortcutManager));
		}

		public void ExportSettings(string category, XmlTextWriter writer)
		{
            // Each known category is written as an element named after the category with a
            // Category attribute; any other category writes nothing.
            if (category == ConfigRes.Shortcuts)
            {
                writer.WriteStartElement(ConfigRes.Shortcuts);
                writer.WriteAttributeString(ConfigRes.Category, category);
                ((ShortcutManager)ServiceManager.Shortcuts).ExportData(writer);
                writer.WriteEndElement();
                return;
            }

            // Toolbar customization is written by AppLayoutManager inside the same wrapper
            // element.
            if (category == ConfigRes.ToolbarCustomization)
            {
                writer.WriteStartElement(ConfigRes.ToolbarCustomization);
                writer.WriteAttributeString(ConfigRes.Category, category);
                AppLayoutManager.SaveToolbarConfig(writer);
                writer.WriteEndElement();
                return;
            }

            // Window layouts are written together with the window chosen by GetStartupWindow, the
            // same one OnBeforeIdeClosed saves.
            if (category == ConfigRes.WindowLayouts)
            {
                writer.WriteStartElement(ConfigRes.WindowLayouts);
                writer.WriteAttributeString(ConfigRes.Category, category);
                AppLayoutManager.SaveWindowLayoutsToXml(GetStartupWindow(), writer);
                writer.WriteEndElement();
            }
		}

		public void ImportSettings(string category, XmlTextReader reader)
		{
            // Shortcuts are loaded without touching windows and return before the layout block
            // below.
            if (category == ConfigRes.Shortcuts)
            {
                SetupSqlEditor(reader);
                return;
            }
			// Every other category, even one that is not handled, runs inside BeginLayout and
			// EndLayout and first removes tabbed windows; the cast assumes the window service
			// implements IAppWindowService.
			IAppWindowService windowService = ServiceManager.Windows as IAppWindowService;
			windowService.BeginLayout();
			try
			{
				windowService.RemoveTabbedWindows();

				if (category == ConfigRes.ToolbarCustomization)
					AppLayoutManager.LoadToolbarConfig(reader);
				else if (category == ConfigRes.WindowLayouts)
				{
					AppLayoutManager.LoadDockingLayout(reader);
					// When the docking load stops before the element's end, the rest of the
					// element is skipped so the reader is left where the caller expects.
					if (reader.NodeType != XmlNodeType.EndElement)
						reader.Skip();
					// With the MDI layout the window layout is applied again after loading.
					if (AppLayoutManager.Layout == WindowsLayout.MdiLayout)
						AppLayoutManager.SetWindowLayout(AppLayoutManager.Layout);
				}
			}
			finally
			{
				// EndLayout runs even when loading throws, so the window service is never left
				// inside a layout batch.
				windowService.EndLayout();
			}
		}

        public void ResetSettings(string category)
        {
            // Toolbars are rearranged and window layouts get the default layout; any other
            // category, shortcuts included, goes to ShortcutManager.ResetSettings.
            if (category == ConfigRes.ToolbarCustomization)
                ((CommandBarHost)ServiceManager.CommandBars).ArrangeCommandBars();
            else if (category == ConfigRes.WindowLayouts)
                AppLayoutManager.LoadDefaultLayout();
            else
                ((ShortcutManager)ServiceManager.Shortcuts).ResetSettings(category);
        }


		public override IOptionPage CreateOptionPage(string id)
		{
			// Four page ids are built here and any other id goes to the base class, which decides
			// the result for unknown ids.
			switch (id)
			{
				case "EnvGeneral":
					return new EnvGeneralOptions();
				case "EnvKeyboard":
					return new EnvShortcutOptions();
                case "TextEditorCompletion":
					return new TextEditorCompletionOptions();
                case "TextEditorAdvanced":
					return new TextEditorAdvancedOptions();
			}
			return base.CreateOptionPage(id);
		}
		
		public override IOptionGroup CreateOptionGroup(string id)
		{
			// Only the "Shell" group is created here; other ids go to the base class.
			if (id == "Shell")
				return new AppShellOptionGroup();
			return base.CreateOptionGroup(id);
		}


		protected override void RegisterCommandHandlers()
		{
			base.RegisterCommandHandlers();

            // Toggle commands are built only when the Toolbars submenu exists.
            ICommandBar toolbarsBar = ServiceManager.CommandBars["CRViewToolbarsMenu"];
			if (toolbarsBar != null)
			{
                // The SortedList orders toolbars by display name; two toolbars with the same
                // display name would make Add throw.
                SortedList commandBarsList = new SortedList();
				foreach (ICommandBar commandBar in ServiceManager.CommandBars)
				{
                    if (commandBar.Type == CommandBarType.Toolbar)
                        commandBarsList.Add(commandBar.DisplayName, commandBar);
				}

                ICommandService cmdService = ServiceManager.Commands;
				// The index i is both the sort order and the position in the Toolbars submenu, so
				// the entries appear alphabetically.
				for (int i = 0; i < commandBarsList.Count; i++)
				{
                    ICommandBar commandBar = (ICommandBar)commandBarsList.GetByIndex(i);
					// A command named "ToggleToolbar" plus the bar name is made for each toolbar,
					// with the bar's display name as its text.
					ICommand tagToggleCommand = cmdService.AddCommand(
                        "ToggleToolbar" + commandBar.Name, 
                        "Standard", string.Empty, commandBar.DisplayName, string.Empty, -1, CommandFlags.None);
					
					toolbarsBar.AddControl(tagToggleCommand, CommandBarControlType.BarButtonItem, i);
                    // Hashtable.Add throws on a duplicate key, so each toggle command may be
                    // mapped only once.
                    tagToggleCommandBarMap.Add(tagToggleCommand, commandBar);

                    // Execution flips the bar's visibility; the status handler sets the check mark
                    // from it.
                    base.RegisterCommandHandlers(tagToggleCommand.Name, tagToggleCommand.Group, new CommandHandler(OnCmdExecToggleToolBar), new CommandHandler(OnCmdStatusToggleToolBar));
				}
			}
			base.RegisterCommandHandlers("Open", "Standard", new CommandHandler(OnCmdExecOpen), null);
			base.RegisterCommandHandlers("Customize", "Standard", new CommandHandler(OnCmdExecCustomize), null);
			base.RegisterCommandHandlers("ResetToolbars", "Standard", new CommandHandler(OnCmdExecResetToolbars), null);
			base.RegisterCommandHandlers("ResetLayout", "Standard", new CommandHandler(OnCmdExecResetWindowLayout), null);
			base.RegisterCommandHandlers("StartPage", "Standard", new CommandHandler(OnCmdExecStartPage), null);
			base.RegisterCommandHandlers("Exit", "Standard", new CommandHandler(OnCmdExecExit), null);
			// Handlers for the code completion templates are added last, after the shell's own
			// handlers.
			CodeCompletionCommands.RegisterTemplateHandlers(this);
		}

        void OnCmdExecOpen(ICommand cmd, ref CommandStatus status, object userData)
        {
            // This local array hides the fileNames field; a null result means the dialog was
            // cancelled.
            string[] fileNames = SelectDocumentFilesViaOpenDialog(null);
            if (fileNames != null)
            {
                // UI context updates are held back while several files open and resumed in finally
                // even if OpenFile throws.
                ServiceManager.CommandBars.SetUIContextChangesSuspense(true);
                try
                {
                    // Opening stops at the first file that OpenFile rejects, and the files after
                    // it are not opened.
                    foreach (string fileName in fileNames)
                        if (!OpenFile(fileName))
                            break;
                }
                finally
                {
                    ServiceManager.CommandBars.SetUIContextChangesSuspense(false);
                }
            }
		}

		void OnCmdExecToggleToolBar(ICommand cmd, ref CommandStatus status, object userData)
		{
			// A command without an entry in the map reports NotSupported instead of toggling a
			// bar.
			ICommandBar commandBar = tagToggleCommandBarMap[cmd] as ICommandBar;
			if (commandBar == null)
				status = CommandStatus.NotSupported;
			else
				commandBar.Visible = !commandBar.Visible;
		}

        void OnCmdStatusToggleToolBar(ICommand cmd, ref CommandStatus status, object userData)
        {
            // The check state mirrors the bar's current visibility each time the status is
            // queried.
            ICommandBar commandBar = tagToggleCommandBarMap[cmd] as ICommandBar;
            if (commandBar == null)
                status = CommandStatus.NotSupported;
            else
                cmd.Checked = commandBar.Visible;
        }

        void OnCmdExecCustomize(ICommand cmd, ref CommandStatus status, object userData)
        {
            // Opens the bar manager's customization mode on the main form.
            statusBar.BarManager.Customize();
        }

        void OnCmdExecResetToolbars(ICommand cmd, ref CommandStatus status, object userData)
        {
            // Toolbars are rearranged only after the user confirms the question.
            if (ServiceManager.Messages.AskQuestion(null, SR.AppOptionsForm_ResetToolbars))
                ((CommandBarHost)ServiceManager.CommandBars).ArrangeCommandBars();
        }

        void OnCmdExecResetWindowLayout(ICommand cmd, ref CommandStatus status, object userData)
        {
            if (ServiceManager.Messages.AskQuestion(null, SR.AppOptionsForm_ResetWindows))
            {
                // After the default layout is loaded the start page is activated again by reusing
                // the StartPage handler.
                AppLayoutManager.LoadDefaultLayout();
                OnCmdExecStartPage(cmd, ref status, userData);
            }
        }

        void OnCmdExecStartPage(ICommand cmd, ref CommandStatus status, object userData)
        {
            IToolWindow startPage = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId);
            if (startPage != null)
            {
                // The start page is marked not linkable before it is activated, the same as in
                // OnIdle.
                startPage.Linkable = false;
                startPage.Activate();
            }
        }

        void OnCmdExecExit(ICommand cmd, ref CommandStatus status, object userData)
        {
            // WM_CLOSE is posted, not sent, so the close goes through OnStatusBarClosing from the
            // message loop; it is skipped once the form is gone or before its handle exists.
            if (statusBar != null && !statusBar.IsDisposed && statusBar.IsHandleCreated)
                UnsafeNativeMethods.PostMessage(statusBar.Handle, WM_CLOSE, 0, 0);
        }

		/// <summary>
		/// Set by Start before the shell is created and read only when the time switch is present.
		/// </summary>
		static long startTime = 0;
		void OnIdle(object sender, EventArgs e)
		{
			// Waits for an idle pass in which the main form exists, is not disposed and is
			// visible.
			if (firstIdle && statusBar != null && !statusBar.IsDisposed && statusBar.Visible)
			{
				try
				{
					// Cleared before any work, so an exception below does not repeat the startup
					// actions on later idles.
					firstIdle = false;
					// With the time switch, the elapsed time since Start is shown in seconds.
					if (appCommandLine.HasOption(cmdSwitchTime))
						MessageBox.Show(statusBar, "Startup time = " +
							MiscUtils.FinishTiming(startTime) + " seconds", "Profiling",
							MessageBoxButtons.OK, MessageBoxIcon.Information);

					StatusKind action = (StatusKind)ServiceManager.Options.GetValue("Shell", "StartupAction");
					
                    // Files from the command line replace the startup action: they are opened and
                    // the switch below is not run.
                    if (fileNames != null)
					{
						foreach (string fileName in fileNames)
							OpenFile(fileName);

						action = StatusKind.Fourth;
					}
					else
					{
                        // Without command-line files the product info's CheckTrial is called with
                        // -1 before the startup action.
                        IProductInfo pi = ProductInfo;
                        if (pi != null)
                            pi.CheckTrial(-1);

						// Third runs the NewQuery command, First activates the start page, Fourth
						// sets the start page to auto-hide, and other values do nothing.
						switch (action)
						{
							case StatusKind.Third:
								ServiceManager.Commands.InvokeCommand("NewQuery", "Standard", null);
								break;
							case StatusKind.First:
								IToolWindow startPage = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId);
								if (startPage != null)
								{
									startPage.Linkable = false;
									startPage.Activate();
								}
								break;
							case StatusKind.Fourth:
								IToolWindow sp = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId);
								if (sp != null)
									sp.DefaultVisibility = WindowVisibility.AutoHide;
								break;
						}
					}

					// Runs after the files or startup action in both branches; a throw from it
					// goes to the handler below.
					OnAfterFirstIdle();
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
				}
			}
		}

		void OnActiveDocumentChanged(object sender, object e)
		{
			// The main form caption is refreshed when the property browser selection changes;
			// OnStatusBarLoad attaches this handler.
			if (statusBar != null)
				statusBar.UpdateCaption();
		}

		void OnDocumentReloaded(IDocument document)
		{
			if (statusBar != null)
				statusBar.UpdateCaption();
		}

		void OnStatusBarLoad(object sender, EventArgs e)
		{
			// Each service is checked for null before use, so a missing service only skips its
			// part of the load work.
			if (ServiceManager.PropertyBrowser != null)
				ServiceManager.PropertyBrowser.SelectionChanged += new BrowseObjectChangedEventHandler(OnActiveDocumentChanged);
			if (ServiceManager.Documents != null)
				ServiceManager.Documents.DocumentReloaded += new DocumentEventHandler(OnDocumentReloaded);
			if (ServiceManager.StatusBar != null)
				ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
			if (ServiceManager.Output != null)
				ServiceManager.Output.OutputString("General", string.Format(SR.ApplicationStarted, DateTime.Now), false);
			if (ServiceManager.Windows != null && ServiceManager.Windows.ActiveWindow != null)
				ServiceManager.Windows.ActiveWindow.Activate();
		}

		bool OnMainFormForwardedMessage(ref Message m)
        {
            // Only a COPYDATASTRUCT whose wParam carries this process's id is read, which matches
            // what ProcessCommandLine sends.
            if (m.Msg == WM_COPYDATA)
            {

                Process currentProcess = Process.GetCurrentProcess();
                if (currentProcess.Id == (int)m.WParam)
                {
                    NativeMethods.COPYDATASTRUCT dataStruct = new NativeMethods.COPYDATASTRUCT();
                    try
                    {
                        dataStruct = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam,
                            typeof(NativeMethods.COPYDATASTRUCT));

                        // Empty payloads fall through and return false.
                        if (dataStruct.cbData > 0)
                        {
                            byte[] buffer = new byte[dataStruct.cbData];
                            Marshal.Copy(dataStruct.lpData, buffer, 0, dataStruct.cbData);
                            // The names are decoded from a managed copy of the sender's bytes
                            // before the window is restored and focused.
                            IList<string> newFileNames = ReadFileNames(buffer);

                            // A result of 1 is what the sending instance checks for to stop trying
                            // other windows and exit.
                            m.Result = new IntPtr(1);
                            // A minimized main form is restored with SW_RESTORE and then brought
                            // to the foreground before the files open.
                            if (statusBar.WindowState == FormWindowState.Minimized)
                                UnsafeNativeMethods.ShowWindow(statusBar.Handle, 9 /*SW_RESTORE*/);
                            UnsafeNativeMethods.SetForegroundWindow(statusBar.Handle);

                            foreach (string fileName in newFileNames)
                                OpenFile(fileName);
                            return true;
                        }
                    }
                    catch (DbToolsException ex)
                    {
                        // A DbToolsException from opening a file is shown as an error and the
                        // message still counts as handled; other exceptions are dropped and the
                        // message returns false.
                        IMessageService messages = ServiceManager.Messages;
                        if (messages != null)
                            messages.ShowError(statusBar, ex);

                        return true;
                    }
                    catch (Exception)
                    { }
                }
            }
            else if (m.Msg == WM_ACTIVATEAPP)
            {
                // File change events are raised only while the application is active: a zero
                // wParam, sent on deactivation, turns them off.
                if (ServiceManager.IsServiceLoaded(typeof(IFileChangeService)))
                    ServiceManager.FileChange.EnableRaisingEvents = m.WParam.ToInt32() == 0 ? false : true;
            }
            else if (m.Msg == WM_DROPFILES)
            {
                try
                {
                    byte[] buffer = null;
                    // An index of -1 asks DragQueryFile for the number of dropped files.
                    int fileCount = UnsafeNativeMethods.DragQueryFile(m.WParam, -1, null, 0);
                    for (int i = 0; i < fileCount; i++)
                    {
                        // With a null buffer DragQueryFile returns the name length without its
                        // terminator, so one is added; a 10-character name gets an 11-byte buffer.
                        int bufferLen = UnsafeNativeMethods.DragQueryFile(m.WParam, i, null, 0) + 1;
                        buffer = new byte[bufferLen];
                        UnsafeNativeMethods.DragQueryFile(m.WParam, i, buffer, bufferLen);
                        // The buffer is decoded with the system default code page and its last
                        // character, the terminator slot, is cut off; for the 11-byte buffer 10
                        // characters remain.
                        string fileName = System.Text.Encoding.Default.GetString(buffer).Substring(0, buffer.Length - 1);
                        
                        // Stays None unless a tool window under the cursor takes the drop.
                        DragDropEffects effect = DragDropEffects.None;				
                        // Each drop is offered to the first created tool window whose hosted
                        // control implements IHierarchyDropTarget and contains the cursor.
                        foreach (IWindow dockWindow in ServiceManager.Windows)
                        {
                            IToolWindow toolWindow = dockWindow as IToolWindow;
                            if (toolWindow != null && toolWindow.IsControlCreated && toolWindow.HostedControl is IHierarchyDropTarget)
                            {
                                // The cursor position is converted to the hosted control's client
                                // coordinates before the bounds test.
                                Point pnt = Cursor.Position;
                                pnt = toolWindow.HostedControl.PointToClient(pnt);
                                // The test compares these client coordinates with the control's
                                // Bounds.
                                if (toolWindow.HostedControl.Bounds.Contains(pnt))
                                {
                                    (toolWindow.HostedControl as IHierarchyDropTarget).Drop(
                                        new DataObject(DataFormats.Text, fileName), 0, null, null, out effect);
                                    break;
                                }
                            }
                        }
                        // A file that no tool window took is opened as a document.
                        if (effect == DragDropEffects.None)
                            OpenFile(fileName);
                    }
                    // The message counts as handled when at least one file was dropped.
                    return fileCount != 0;              
                }
                catch (Exception e)
                {
                    // Errors while handling a drop go to the shell's exception handler, and the
                    // message then returns false.
                    ServiceManager.HandleException(this, e);
                }
                finally
                {
                    // The drop handle is released on every path, including after an exception.
                    UnsafeNativeMethods.DragFinish(m.WParam);
                }
			}
			return false;
		}

        void OnStatusBarClosing(object sender, CancelEventArgs e)
        {
            // OnIdeClosing decides whether closing is cancelled; the layout is saved only when it
            // is not.
            e.Cancel = OnIdeClosing();
            if (!e.Cancel)
                OnBeforeIdeClosed();
        }

        void OnStatusBarClosed(object sender, EventArgs e)
        {
            // The idle handler is removed once the main form has closed, so OnIdle never runs
            // after shutdown.
            Application.Idle -= new EventHandler(OnIdle);
        }
	}

	#endregion
}
