/*
 * Installs Win32 CBT and mouse hooks for the current thread. They are created lazily on the first
 * Register and stop parameter-info hints from taking focus or activation away from an open
 * completion box, and they forward left clicks on an unfocused hint to its popup control. Register
 * and Unregister maintain the handle table and single hint handle that the hook procedures read.
 * Shutdown removes both hooks and drops the singleton, so a later Register installs fresh ones.
 */
using JallaRel.Common;
using VelneNo.Editor;
using VelneNo.Syntax;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

internal class CompletionWindowHooks
{
    /// <summary>
    /// Maps native handles to completion windows; each window is stored under its own handle and
    /// its popup control's handle, so an event on either resolves to it.
    /// </summary>
    private Hashtable windows;
    /// <summary>
    /// Keeps the hook delegate reachable while native code holds the callback, so the garbage
    /// collector cannot reclaim it.
    /// </summary>
    private UnsafeNativeMethods.Hook cbtHook;
    private UnsafeNativeMethods.Hook mouseHook;
    private static CompletionWindowHooks instance;
    private IntPtr codeHintHandle = IntPtr.Zero;
    private IntPtr cbtHookHandle = IntPtr.Zero;
    private IntPtr mouseHookHandle = IntPtr.Zero;

    public static void Register(CodeCompletionWindow ccWindow)
    {
        if (instance == null)
        {
            instance = new CompletionWindowHooks();
        }
        instance.windows[ccWindow.PopupControl.Handle] = ccWindow;
        instance.windows[ccWindow.Handle] = ccWindow;
        if (ccWindow is CodeCompletionBox)
        {
            // Only one hint handle is kept: a later CodeCompletionBox overwrites it, and
            // unregistering any box clears it.
            instance.codeHintHandle = (ccWindow as CodeCompletionBox).CodeHint.Handle;
        }
    }

    public static void Unregister(CodeCompletionWindow ccWindow)
    {
        if (instance != null)
        {
            instance.windows.Remove(ccWindow.PopupControl.Handle);
            instance.windows.Remove(ccWindow.Handle);
            if (ccWindow is CodeCompletionBox)
            {
                instance.codeHintHandle = IntPtr.Zero;
            }
        }
    }

    public static void Shutdown()
    {
        if (instance != null)
        {
            UnsafeNativeMethods.UnhookWindowsHookEx(instance.cbtHookHandle);
            UnsafeNativeMethods.UnhookWindowsHookEx(instance.mouseHookHandle);
        }
        instance = null;
    }

    private CompletionWindowHooks()
    {
        this.cbtHook = new UnsafeNativeMethods.Hook(this.CbtHookProc);
        // Hook type 5 is WH_CBT, limited to this thread's windows; type 7 below is WH_MOUSE.
        this.cbtHookHandle = UnsafeNativeMethods.SetWindowsHookEx(5, this.cbtHook, 0, UnsafeNativeMethods.GetCurrentThreadId());
        this.mouseHook = new UnsafeNativeMethods.Hook(this.MouseHookProc);
        this.mouseHookHandle = UnsafeNativeMethods.SetWindowsHookEx(7, this.mouseHook, 0, UnsafeNativeMethods.GetCurrentThreadId());
        this.windows = new Hashtable();
    }

    private int CbtHookProc(int codeType, IntPtr wParam, IntPtr lParam)
    {
        // Code 9 is HCBT_SETFOCUS, with wParam gaining and lParam losing focus; returning 1
        // cancels the change, so focus stays on the completion box.
        if ((codeType == 9) && (this.windows.Count > 0))
        {
            CodeCompletionWindow window = this.windows[wParam] as CodeCompletionWindow;
            CodeCompletionWindow window2 = this.windows[lParam] as CodeCompletionWindow;
            if (((window is CodeCompletionHint) && (window.Provider is IParameterInfo)) && (window2 is CodeCompletionBox))
            {
                return 1;
            }
        }
        else if ((codeType == 5) && (this.windows.Count > 0))
        {
            // Code 5 is HCBT_ACTIVATE: wParam is the window about to activate and lParam points to
            // a CBTACTIVATESTRUCT naming the active window.
            CodeCompletionWindow window3 = this.windows[wParam] as CodeCompletionWindow;
            NativeMethods.CBTACTIVATESTRUCT activateInfo = (NativeMethods.CBTACTIVATESTRUCT) Marshal.PtrToStructure(lParam, typeof(NativeMethods.CBTACTIVATESTRUCT));
            CodeCompletionWindow window4 = this.windows[activateInfo.hWndActive] as CodeCompletionWindow;
            if (((window3 is CodeCompletionHint) && (window3.Provider is IParameterInfo)) && (window4 is CodeCompletionBox))
            {
                return 1;
            }
            if (wParam == this.codeHintHandle)
            {
                return 1;
            }
        }
        return UnsafeNativeMethods.CallNextHookEx(this.cbtHookHandle, codeType, wParam, lParam);
    }

    private int MouseHookProc(int codeType, IntPtr wParam, IntPtr lParam)
    {
        int num = (int) wParam;
        // Only HC_ACTION (0) notifications of WM_LBUTTONDOWN (0x201) are handled.
        if ((codeType == 0) && (num == 0x201) && (this.windows.Count > 0))
        {
            NativeMethods.MOUSEHOOKSTRUCT mouseInfo = (NativeMethods.MOUSEHOOKSTRUCT) Marshal.PtrToStructure(lParam, typeof(NativeMethods.MOUSEHOOKSTRUCT));
            CodeCompletionWindow window = this.windows[mouseInfo.hwnd] as CodeCompletionWindow;
            if (((window is CodeCompletionHint) && (window.Provider is IParameterInfo)) && !window.PopupControl.Focused)
            {
                Point point = new Point(mouseInfo.pt.x, mouseInfo.pt.y);
                point = window.PopupControl.PointToClient(point);
                // The click is re-sent in client coordinates packed as Y high word, X low word,
                // e.g. (10, 3) becomes 0x0003000A, and the original is swallowed by returning 1.
                UnsafeNativeMethods.SendMessage(mouseInfo.hwnd, num, 0u, (uint) ((point.Y << 0x10) | point.X));
                return 1;
            }
        }
        return UnsafeNativeMethods.CallNextHookEx(this.cbtHookHandle, codeType, wParam, lParam);
    }
}
