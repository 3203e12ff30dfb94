/*
 * Routes unhandled exceptions from the AppDomain, the Windows Forms thread and the ServiceManager
 * delegates into HandleException. HandleException drops aborts, shows expected database, I/O and
 * environment errors in a message, and passes the rest to UnexpectedError's report form.
 * Initialize can also install a per-thread CBT hook: Windows Forms windows are subclassed as they
 * are created, and those whose control comes from an assembly sharing this assembly's public key
 * token are handed to TrackWindowMessages. Exceptions raised inside either window procedure then
 * go through HandleException instead of escaping into native code. The hook handle, both handle
 * tables and the delegates are static state shared by all of these paths.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using System.Collections;
using System.Drawing.Printing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using Devart.SytaTor.Utils;

using JallaRel.Common;

using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor.Common
{
	public sealed class UnhandledExceptionHelper
	{
        #region Fields

        /// <summary>
        /// Nonzero only between Initialize(true) and Terminate; it doubles as the guard that keeps
        /// a second hook from being installed.
        /// </summary>
        private static IntPtr hook = IntPtr.Zero;
        /// <summary>
        /// The hook and window-procedure delegates are kept in static fields so they stay reachable
        /// for as long as native code holds pointers to them.
        /// </summary>
        private static UnsafeNativeMethods.Hook hookProc = new UnsafeNativeMethods.Hook(HookProc);
        private static UnsafeNativeMethods.WndProc subclassWndProc = new UnsafeNativeMethods.WndProc(SubclassWndProc);
        private static UnsafeNativeMethods.WndProc controlWndProc = new UnsafeNativeMethods.WndProc(ControlWndProc);

        /// <summary>
        /// Maps each handle subclassed by TrackWindowMessages to the window procedure it replaced;
        /// entries are removed on WM_DESTROY.
        /// </summary>
        private static Hashtable subclassedHandles = new Hashtable();
        /// <summary>
        /// Maps handles subclassed during creation by HookProc to the procedure they replaced;
        /// SubclassWndProc drops each entry once WM_CREATE or WM_NCCREATE has been processed.
        /// </summary>
        private static Hashtable windowHandles = new Hashtable();
        private static EventHandler focusChanged;

        /// <summary>
        /// Filled in by Initialize and compared by IsFromMyAssembly.
        /// </summary>
        private static byte[] publicKeyToken = null;

        #endregion

        /// <summary>
		/// Occur when a focused control is changed.
		/// </summary>
        public static event EventHandler FocusChanged { add { focusChanged += value; } remove { focusChanged -= value; } }

        /// <summary>
        /// Sets unhandled exception handlers.
        /// </summary>
        public static void SetupExceptionHandlers()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(DomainUnhandledExceptionHandler);
            Application.ThreadException += new ThreadExceptionEventHandler(ThreadExceptionHandler);
            
            ServiceManager.HandleExceptionDelegate = new ExceptionHandler(HandleException);
            ServiceManager.TraceExceptionDelegate = new ExceptionHandler(DebugTraceError);
        }
        
        /// <summary>
        /// Processes unhanded exceptions.
        /// </summary>
        /// <param name="sender">Sender of unhandled exception.</param>
        /// <param name="ex">Exception got from unhanded exception.</param>
        public static void HandleException(object sender, Exception ex)
        {
            // Aborted operations and aborted threads are expected, so they are neither traced nor
            // shown.
            if (ex is OperationAbortedException || ex is ThreadAbortException)
                return;

            Tracer.WriteException(ex);

            // Exceptions of these kinds are reported as a plain error message rather than through
            // the report form; a FileLoadException is an IOException but still goes to the report
            // form.
            if (ex is DbToolsException || ex is DbException || ( ex is IOException && !(ex is FileLoadException) ) || ex is UnauthorizedAccessException || ex is Win32Exception || ex is NotSupportedException ||
                ex is DllNotFoundException || ex is InvalidPrinterException )
            {
                // Only under a non-STUDIO shell, for a non-database exception that no loaded
                // provider's assembly can be linked to, and with neither the sender's type nor any
                // thrown frame in the exception chain coming from an assembly with the default
                // prefix, is the exception rethrown instead of displayed.
                if (ServiceManager.IsServiceLoaded(typeof(IShell)) && ServiceManager.Shell.IdeType != "STUDIO" &&
                    !(ex is DbToolsException) && !(ex is DbException) &&
                    GetDatabaseProvider(sender) == null && GetDatabaseProvider(ex) == null && !CheckForModuleInException(null, sender, ex))
                    throw ex;

                // Uses the message service when it is available, otherwise falls back to a
                // standard message box.
                if (ServiceManager.IsServiceRegistered(typeof(IMessageService)) && ServiceManager.Messages != null)
                    ServiceManager.Messages.ShowError(ServiceManager.MainWindow != null ? ServiceManager.Windows.DialogOwner : null, ex);
                else
                    MessageBox.Show(ex.Message, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                return;
            }
            
            // The report form gets allowSubmit only for stack overflow and out-of-memory
            // exceptions here, and isTerminating is always false on this path.
            HandleUnexpectedException(sender, ex, false, ex is StackOverflowException || ex is OutOfMemoryException);
        }

        private static void DebugTraceError(object sender, Exception exception)
		{
			Tracer.WriteException(exception);
		}

        /// <summary>
        /// Handle windows forms exceptions
        /// </summary>
        /// <param name="sender">Sender of exception.</param>
        /// <param name="t">Exception.</param>
        private static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs t)
        {
            HandleException(sender, t.Exception);
        }

        /// <summary>
        /// Thread unhandled exception handler.
        /// </summary>
        /// <param name="sender">Sender of the unhandled exception.</param>
        /// <param name="e">Unhandled exception.</param>
        private static void DomainUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // A thread abort is ignored before any marshaling is done.
            if (e.ExceptionObject is ThreadAbortException)
                return;
            
            System.Windows.Forms.Control owner = ServiceManager.MarshalingControl;
            // The handler may run on any thread, so it is re-invoked synchronously on the
            // marshaling control's thread when that thread differs from the caller.
            if (owner != null && owner.InvokeRequired)
                owner.Invoke(new UnhandledExceptionEventHandler(DomainUnhandledExceptionHandler_MarshaledImpl), new object[] { sender, e });
            else
                DomainUnhandledExceptionHandler_MarshaledImpl(sender, e);
        }

        private static void DomainUnhandledExceptionHandler_MarshaledImpl(object sender, UnhandledExceptionEventArgs e)
        {
            // Once a terminating exception has been reported, every later exception is ignored, so
            // only one exit report appears.
            if (!IsApplicationExitMessageBox)
            {
                Exception ex = e.ExceptionObject as Exception;
                // ExceptionObject need not be an Exception, for example when non-CLS objects are
                // thrown, so it is wrapped in a generic exception.
                if (ex == null)
                    ex = new Exception(ErrorsRes.Startup_UnknownError);

                if (e.IsTerminating)
                {
                    Tracer.WriteException(ex);
                    IsApplicationExitMessageBox = true;
                    // The terminating path reports through the form with isTerminating and
                    // allowSubmit both true, skipping HandleException's classification.
                    HandleUnexpectedException(sender, ex, true, true);
                }
                else
                    HandleException(sender, ex);
            }
        }

        private static void HandleUnexpectedException(object sender, Exception ex, bool isTerminating, bool allowSubmit)
		{
            UnexpectedError unexpectedError = new UnexpectedError(ex, sender, isTerminating, allowSubmit, false);
            unexpectedError.ShowReportForm();
        }
        
		/// <summary>
		/// Initializes the unhandled exceptions handling module.
		/// </summary>
		/// <param name="overrideWindowProcedures">Whether should control tracks focus by overriding windows procedures.</param>
        public static void Initialize(bool overrideWindowProcedures)
        {
            // The reflection write and the hook are done at most once; SetupExceptionHandlers
            // below still runs on every call.
            if (overrideWindowProcedures && hook == IntPtr.Zero)
            {
                Assembly winForms = Assembly.GetAssembly(typeof(Application));
                Type nativeWindowType = winForms.GetType("System.Windows.Forms.NativeWindow");
                FieldInfo wndProcFlagsFieldInfo = nativeWindowType.GetField("wndProcFlags", BindingFlags.Static | BindingFlags.NonPublic);
                wndProcFlagsFieldInfo.SetValue(null, (byte)1);

                // The token has to be cached before the hook exists, because windows created
                // afterwards are checked against it in SubclassWndProc.
                publicKeyToken = System.Reflection.Assembly.GetExecutingAssembly().GetName(false).GetPublicKeyToken();

                // The hook is bound to the calling thread, so only windows created on this thread
                // are seen.
                hook = UnsafeNativeMethods.SetWindowsHookEx(5, hookProc, 0, UnsafeNativeMethods.GetCurrentThreadId()); // WH_CBT = 5
            }
            SetupExceptionHandlers();
        }
 
        /// <summary>
		/// Terminates the unhandled exceptions handling module.
		/// </summary>
		public static void Terminate()
        {
            if (hook != IntPtr.Zero)
            {
                UnsafeNativeMethods.UnhookWindowsHookEx(hook);
                hook = IntPtr.Zero;
            }
            // Clearing these delegates stops ServiceManager from routing exceptions here.
            ServiceManager.HandleExceptionDelegate = null;
            ServiceManager.TraceExceptionDelegate = null;
        }

        public static void TrackWindowMessages(IntPtr hWnd)
        {
            SubclaseWindow(hWnd, subclassedHandles, controlWndProc);
        }

        private static void SubclaseWindow(IntPtr handle, Hashtable subclassedWindows, UnsafeNativeMethods.WndProc hookProc)
        {
            // A Hashtable indexer returns null for a missing key, so a handle that is already
            // subclassed is left alone and Add below never meets a duplicate.
            if (subclassedWindows[handle] != null)
                return;

            IntPtr result = IntPtr.Zero;
            // The A or W setter is chosen to match the window's character set, and the
            // pointer-sized setter is used on 64-bit.
            if( UnsafeNativeMethods.IsWindowUnicode( handle ) )
            {
                if( WinUtils.IsUnderWin64() )
                    result = UnsafeNativeMethods.SetWindowLongPtrW( handle, -4, hookProc ); // GWL_WNDPROC = -4
                else
                    result = UnsafeNativeMethods.SetWindowLongW( handle, -4, hookProc );  // GWL_WNDPROC = -4
            }
            else
            {
                if( WinUtils.IsUnderWin64() )
                    result = UnsafeNativeMethods.SetWindowLongPtrA( handle, -4, hookProc ); // GWL_WNDPROC = -4
                else
                    result = UnsafeNativeMethods.SetWindowLongA( handle, -4, hookProc );  // GWL_WNDPROC = -4
            }

            // A zero result means the procedure was not replaced, so nothing is recorded and
            // DefaultWndProc will treat the window as untracked.
            if( result != IntPtr.Zero )
                subclassedWindows.Add(handle, result);
        }

        private static int DefaultWndProc(Hashtable subclassedWindows, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            // A handle missing from the table has no saved procedure to chain to, so the default
            // window procedure handles the message.
            if (subclassedWindows.Contains(hWnd) == false)
            {
                if (UnsafeNativeMethods.IsWindowUnicode(hWnd))
                    return UnsafeNativeMethods.DefWindowProcW(hWnd, msg, wParam, lParam);
                else
                    return UnsafeNativeMethods.DefWindowProcA(hWnd, msg, wParam, lParam);
            }

            int result;
            IntPtr hwndOldWndProc = (IntPtr)subclassedWindows[hWnd];
            if( UnsafeNativeMethods.IsWindowUnicode( hWnd ) )
            {
                // On WM_DESTROY the saved procedure is put back and the entry removed before the
                // message is forwarded, so the table does not keep a handle that is about to
                // become invalid.
                if (msg == 0x0002)  // WM_DESTROY
                {
                    if (WinUtils.IsUnderWin64())
                        UnsafeNativeMethods.SetWindowLongPtrW(hWnd, -4, hwndOldWndProc); // GWL_WNDPROC = -4
                    else
                        UnsafeNativeMethods.SetWindowLongW(hWnd, -4, hwndOldWndProc.ToInt32()); // GWL_WNDPROC = -4
                    subclassedWindows.Remove(hWnd);
                }
                result = UnsafeNativeMethods.CallWindowProcW(hwndOldWndProc, hWnd, msg, wParam, lParam);
            }
            else
            {
                if (msg == 0x0002)  // WM_DESTROY
                {
                    if (WinUtils.IsUnderWin64())
                        UnsafeNativeMethods.SetWindowLongPtrA(hWnd, -4, hwndOldWndProc); // GWL_WNDPROC = -4
                    else
                        UnsafeNativeMethods.SetWindowLongA(hWnd, -4, hwndOldWndProc.ToInt32()); // GWL_WNDPROC = -4
                    subclassedWindows.Remove(hWnd);
                }
                result = UnsafeNativeMethods.CallWindowProcA(hwndOldWndProc, hWnd, msg, wParam, lParam);
            }
            return result;
        }

        /// <summary>
        /// Set when a terminating exception is reported; checked in
        /// DomainUnhandledExceptionHandler_MarshaledImpl.
        /// </summary>
        private static bool IsApplicationExitMessageBox = false;

        private static bool IsFromMyAssembly(object value)
        {
            if (value == null)
                return false;

            // The value's assembly counts as ours when MiscUtils.Compare returns 0 for its token
            // and the cached one; a null value never matches.
            byte[] token = value.GetType().Assembly.GetName(false).GetPublicKeyToken();
            return MiscUtils.Compare(publicKeyToken, token) == 0;
        }

        private static int HookProc(int code, IntPtr wParam, IntPtr lParam)
        {
            // For HCBT_CREATEWND, wParam is the handle of the window being created, and its class
            // name is read into a 256-character buffer, capped at 255 characters.
            if (code == 3)  // HCBT_CREATEWND
            {
                StringBuilder sb = new StringBuilder(256);
                UnsafeNativeMethods.GetClassName((int)wParam, sb, 255);
                if (sb.ToString().IndexOf("WindowsForms") >= 0)
                    SubclaseWindow(wParam, windowHandles, subclassWndProc);
            }
            else if (code == 9)  // HCBT_SETFOCUS
            {
                // For HCBT_SETFOCUS, wParam is the window gaining focus, and it is passed as the
                // event's sender.
                if (focusChanged != null)
                    focusChanged(wParam, EventArgs.Empty);
            }
            // Every hook code is passed on to the next hook in the chain.
            return UnsafeNativeMethods.CallNextHookEx(hook, code, wParam, lParam);
        }

        private static int SubclassWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                // The message is forwarded first, so the creation result can be inspected below.
                int result = DefaultWndProc(windowHandles, hWnd, msg, wParam, lParam);

                if ((msg == 0x0001) || (msg == 0x0081))  // WM_CREATE or WM_NCCREATE
                {
                    // A WM_CREATE result of -1 or a WM_NCCREATE result of 0 means creation is
                    // being cancelled, so the window is not tracked.
                    if (((msg == 0x0001) && (result == -1)) || ((msg == 0x0081) && (result == 0)))
                        return result;

                    // Control.FromHandle returns null for windows with no managed control, and
                    // IsFromMyAssembly rejects null.
                    Control wnd = Control.FromHandle(hWnd);
                    if (IsFromMyAssembly(wnd))
                        TrackWindowMessages(hWnd);

                    // After either creation message the entry is dropped, so later lookups of this
                    // handle in windowHandles take the untracked branch of DefaultWndProc.
                    windowHandles.Remove(hWnd);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions must not propagate out of a native callback, so the sender is the
                // managed control or, failing that, a Win32Window wrapping the handle, and 0 is
                // returned for the message.
                object owner = Control.FromHandle(hWnd);
                if (owner == null)
                    owner = new Win32Window(hWnd);
                HandleException(owner, ex);
                return 0;
            }
        }

        private static int ControlWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                int result = DefaultWndProc(subclassedHandles, hWnd, msg, wParam, lParam);
                return result;
            }
            catch (Exception ex)
            {
                object owner = Control.FromHandle(hWnd);
                if (owner == null)
                    owner = new Win32Window(hWnd);
                HandleException(owner, ex);
                return 0;
            }
        }
        
        private static IDatabaseProvider GetDatabaseProvider(object sender)
        {
            // Goes through each provider whose module is loaded and returns the first whose
            // factory assembly's full name prefixes an assembly found in sender; a null sender or
            // an absent provider service gives null.
            if (sender != null && ServiceManager.IsServiceLoaded(typeof(IDatabaseProviderService)))
                for (int i = 0; i < ServiceManager.Providers.Count; i++)
                {
                    IDatabaseProvider provider = ServiceManager.Providers[i];
                    if (provider != null && ServiceManager.Modules.IsModuleLoaded(provider.Guid))
                    {
                        // A factory object is created on each check only to find the provider's
                        // assembly.
                        object factory = provider.CreateObject("Factory");
                        if (factory != null && CheckForModuleInException(factory.GetType().Assembly.FullName, sender))
                            return provider;
                    }
                }

            return null;
        }
        
        private static bool CheckForModuleInException(string assemblyTitle, object value)
        {
            if (value == null)
                return false;

            Type valueType = null;

            // A Type is matched by its assembly's full name prefix, and a null title defaults to
            // the prefix used for the program's own assemblies.
            if (value is Type)
            {
                valueType = value as Type;
                if (assemblyTitle == null)
                    assemblyTitle = "Devart.";

                return valueType.Assembly.FullName.StartsWith(assemblyTitle);
            }
            // Any other non-exception value is tested through its runtime type.
            if (!(value is Exception))
            {
                valueType = value.GetType();
                return CheckForModuleInException(assemblyTitle, valueType);
            }

            // The whole InnerException chain is walked; TargetSite is null for an exception that
            // was never thrown, so such links are skipped.
            for (Exception ex = value as Exception; ex != null; ex = ex.InnerException)
            {
                if (ex.TargetSite != null)
                {
                    bool isExceptionHandled = CheckForModuleInException(assemblyTitle, ex.TargetSite.ReflectedType);
                    if (isExceptionHandled)
                        return true;
                }
            }

            return false;
        }

        private static bool CheckForModuleInException(string assemblyTitle, object value, Exception ex)
        {
            return CheckForModuleInException(assemblyTitle, value) || CheckForModuleInException(assemblyTitle, ex);
        }

        internal static bool TryGetProductInfo(object sender, Exception ex, bool CheckFormApplication,
            ref IProductInfo productInfo, out string productName, out Assembly assembly)
        {
            // These defaults remain in the out parameters even when the method returns false.
            assembly = ServiceManager.Globals.GetType().Assembly;
            productName = ServiceManager.Shell.ApplicationName;

            // Under the STUDIO shell the shell's own product info is used, whatever the source of
            // the exception.
            if (ServiceManager.Shell.IdeType == "STUDIO")
            {
                productInfo = ServiceManager.Shell.ProductInfo;
                return true;
            }

            IDatabaseProvider dbProvider = GetDatabaseProvider(sender);
            if (dbProvider == null)
                dbProvider = GetDatabaseProvider(ex);

            if (dbProvider != null)
            {
                try
                {
                    // If CreateObject throws or Factory is null, the error is traced and lookup
                    // falls through, though productInfo may already have been assigned here.
                    productInfo = dbProvider.CreateObject("ProductInfo") as IProductInfo;
                    object factory = dbProvider.CreateObject("Factory");
                    assembly = factory.GetType().Assembly;
                    return true;
                }
                catch(Exception error)
                {
                    Tracer.WriteException(error);
                }
            }

            // When the exception cannot be traced to the program's own assemblies, a true
            // CheckFormApplication still lets the lookup go on.
            if (!CheckForModuleInException(null, sender, ex) && !CheckFormApplication)
                return false;

            // Provider product info is used only when exactly one provider is registered; with two
            // or more, this step is skipped.
            if (ServiceManager.IsServiceLoaded(typeof(IDatabaseProviderService)) && ServiceManager.Providers.Count == 1)
				try
				{
					productInfo = ServiceManager.Providers[0].CreateObject("ProductInfo") as IProductInfo;
				}
				catch (Exception error)
				{
					Tracer.WriteException(error);
				}
            
			// Because productInfo is passed by ref, a value the caller passed in is kept here
			// unless an earlier step replaced it.
			if (productInfo == null)
                productInfo = ServiceManager.Shell.ProductInfo;
            
			return true;
        }
    }
}
