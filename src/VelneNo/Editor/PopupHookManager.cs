/*
 * Tracks open code completion popups in a shared static list and keeps a global mouse hook
 * installed while at least one is registered. RegisterPopup installs the hook on the first
 * registration. UnregisterPopup removes it when the list empties, and application exit also
 * removes it. Each hooked mouse event passes through MyHookProc into HandleMouseMessage, which
 * drops small moves and passes the screen position and the control under the pointer to
 * ClosePopupsOutside.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using VelneNo.Common;

namespace VelneNo.Editor
{
    /// <summary>
	/// Controls and manages the code completion popup windows.
	/// </summary>
	internal class PopupHookManager
    {
        /// <summary>
        /// Set while a hook event is being handled, so a nested hook call only chains to the next
        /// hook.
        /// </summary>
        static bool _executing = false;
        /// <summary>
        /// Last accepted mouse position; it changes only when a move passes the threshold, so small
        /// drifts add up against it.
        /// </summary>
        static Point _mousePoint;
        static IntPtr _hookMouse = IntPtr.Zero;
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable while the native hook uses it.
        /// </summary>
        static HookHandler _hookProc;
        static ArrayList _popups = new ArrayList();

        static PopupHookManager()
        {
            _mousePoint = Control.MousePosition;
        }

        internal static bool CanCloseOnFocusLoss(ICodeCompletionWindow window)
        {
            // Without CloseOnLostFocus a window never closes on focus loss; with it, the window
            // may close only when no registered popup is both visible and focused.
            if ((window.CompletionFlags & CodeCompletionFlags.CloseOnLostFocus) == 0)
                return false;

            foreach (PopupWnd popupWnd in _popups)
            {
                CodeCompletionWindow popup = (CodeCompletionWindow)popupWnd.Popup;
                if (popup != null && popup.Visible && popup.IsFocused())
                    return false;
            }

            return true;
        }

        internal static void ClosePopupsOutside(Control control, Point p, bool move)
        {
            int tooltipCount = 0;
            ArrayList popupsToClose = new ArrayList(_popups.Count);

            for (int i = _popups.Count - 1; i >= 0; i--)
            {
                PopupWnd popupWnd = (PopupWnd)_popups[i];
                CodeCompletionWindow popup = (CodeCompletionWindow)popupWnd.Popup;
                if (popup == null || !popup.Created || !popup.Visible)
                    continue;

                Control popupForm = popup.FindForm();

                bool over = popup.Bounds.Contains(p);

                // Every created, visible popup is counted, queued or not, so the final check can
                // compare the two counts.
                tooltipCount++;

                // A popup is considered only when the control under the pointer is not the popup,
                // not inside it, not its form, and not inside its form.
                if (popupForm != null && !popupForm.Contains(control) && popupForm != control && popup != control && !popup.ContainsControl(control))
                {
                    // On a move, a CloseOnMouseLeave popup closes once the pointer is outside both
                    // its bounds and its owner's client area, and the click rule is skipped for
                    // it.
                    if (move && popup.OwnerControl != null && (popup.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0)
                    {
                        Control ownerCtrl = popup.OwnerControl;
                        Rectangle r = new Rectangle(0, 0, ownerCtrl.Width, ownerCtrl.Height);
                        if (!over && !r.Contains(ownerCtrl.PointToClient(p)))
                        {
                            popup.CloseDelayed(false);
                        }
                        continue;
                    }
                    if (!move && !over)
                    {
                        popupsToClose.Add(popup);
                        continue;
                    }
                }
            }

            // Queued popups close only when every visible popup was queued. With two visible, a
            // click outside both gives 2 == 2 and closes both, while a click on one queues one and
            // closes neither.
            if (popupsToClose.Count > 0 && popupsToClose.Count == tooltipCount)
            {
                foreach (ICodeCompletionWindow popup in popupsToClose)
                {
                    popup.CloseDelayed(false);
                }
            }

        }

        internal static void InstallMouseHook()
        {
            _hookProc = new HookHandler(MyHookProc);
            _hookMouse = OSUtils.SetMouseHook(_hookProc);
            Application.ApplicationExit += new EventHandler(OnApplicationExit); 
        }

        internal static void UninstallMouseHook()
        {
            // The zero-handle check makes repeated calls, such as from UnregisterPopup and then
            // application exit, do nothing.
            if (_hookMouse != IntPtr.Zero)
            {
                Application.ApplicationExit -= new EventHandler(OnApplicationExit); 
                OSUtils.ReleaseHook(_hookMouse);
                _hookMouse = IntPtr.Zero;
                _hookProc = null;
            }
        }

        internal static void OnApplicationExit(object sender, EventArgs e)
        {
            UninstallMouseHook();
        }

        private static IntPtr MyHookProc(int nCode, IntPtr wparam, IntPtr lparam)
        {
            Point mousePoint = new Point();

            // Any nonzero code is passed on without processing.
            if (nCode != 0)
            {
                return OSUtils.CallNextHook(_hookMouse, nCode, wparam, lparam);
            }

            if (_executing || lparam == IntPtr.Zero)
            {
                return OSUtils.CallNextHook(_hookMouse, nCode, wparam, lparam);
            }


            IntPtr hWnd = OSUtils.GetMouseHookHandle(lparam, ref mousePoint);
            try
            {
                _executing = true;
                HandleMouseMessage(wparam.ToInt32(), hWnd);
            }
            finally
            {
                _executing = false;
            }

            return OSUtils.CallNextHook(_hookMouse, nCode, wparam, lparam);
        }

        internal static bool HasMovedFarEnough(Point mousePtr)
        {
            // A move counts only beyond 5 pixels on either axis: from (100,100) to (104,106) the Y
            // change of 6 qualifies.
            return Math.Abs(mousePtr.X - _mousePoint.X) > 5 ||
                Math.Abs(mousePtr.Y - _mousePoint.Y) > 5;
        }

        internal static void HandleMouseMessage(int msg, IntPtr hWnd)
        {
            Point globalMousePosition = Control.MousePosition;

            if (OSUtils.IsMouseMsg(msg) ||
                (msg == OSUtils.WM_MOUSEMOVE && HasMovedFarEnough(globalMousePosition)))
            {
                if (msg == OSUtils.WM_MOUSEMOVE)
                    _mousePoint = globalMousePosition;

                Control control = Control.FromHandle(hWnd);

                ClosePopupsOutside(control, globalMousePosition, msg == OSUtils.WM_MOUSEMOVE);
            }
        }

        internal static void UnregisterPopup(ICodeCompletionWindow popup)
        {
            for (int i = _popups.Count - 1; i >= 0; i--)
            {
                PopupWnd popupWnd = (PopupWnd)_popups[i];
                // Only the first matching entry is released and removed; the hook is uninstalled
                // whenever the list is then empty, even if nothing matched.
                if (popupWnd.Popup == popup)
                {
                    popupWnd.Release();
                    _popups.RemoveAt(i);
                    break;
                }
            }

            if (_popups.Count == 0)
                UninstallMouseHook();
        }

        internal static void RegisterPopup(ICodeCompletionWindow popup)
        {
            _popups.Add(new PopupWnd(popup, ((CodeCompletionWindow)popup).OwnerControl.FindForm()));
            if (_hookMouse == IntPtr.Zero)
                InstallMouseHook();
        }

        internal static int PopupCount
        {
            get { return _popups.Count; }
        }
    }
}
