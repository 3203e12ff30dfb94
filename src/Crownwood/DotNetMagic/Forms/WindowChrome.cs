/*
 * Turns a WinForms form into a window whose frame (the non-client area) is drawn and hit-tested by
 * a subclass instead of by the theme. Setting ApplyCustomChrome turns theming off for the window,
 * and WndProc then sends frame messages to the OnWM_* handlers. Those handlers convert the message
 * coordinates and call the protected WindowChrome* virtual hooks. OnNonClientPaint draws into an
 * off-screen bitmap using the memory DC created in the constructor, then copies the result onto
 * the window. The shared state is the active and mouse-tracking flags, which the handlers keep up
 * to date.
 */
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Win32;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Crownwood.DotNetMagic.Forms
{
	public class WindowChrome : Form
	{
		/// <summary>
		/// True only if the user has visual styles enabled and a colour scheme name is reported; if
		/// reading these throws, it stays false.
		/// </summary>
		private static bool visualStylesEnabled;

		private bool windowActive;

		private bool trackingMouse;

		private bool applyCustomChrome;

		/// <summary>
		/// A single screen-compatible memory DC, created once in the constructor and used by every
		/// frame paint; Dispose deletes it.
		/// </summary>
		private IntPtr memoryDC;

		protected internal bool ApplyCustomChrome
		{
			get
			{
				return applyCustomChrome;
			}
			set
			{
				// When custom chrome is enabled, the field is reset to false and only set back to
				// true if the app is themed and a theme is active; a failure leaves it false.
				// Passing empty strings to SetWindowTheme turns theming off for this window, and
				// passing nulls restores it. WindowChromeStart or WindowChromeEnd runs after each
				// successful change, and exceptions on disabling are swallowed.
				if (applyCustomChrome == value)
				{
					return;
				}
				applyCustomChrome = value;
				if (applyCustomChrome)
				{
					try
					{
						applyCustomChrome = false;
						if (Uxtheme.IsAppThemed() && Uxtheme.IsThemeActive())
						{
							Uxtheme.SetWindowTheme(base.Handle, string.Empty, string.Empty);
							applyCustomChrome = true;
							WindowChromeStart();
						}
						return;
					}
					catch
					{
						return;
					}
				}
				try
				{
					Uxtheme.SetWindowTheme(base.Handle, null, null);
					WindowChromeEnd();
				}
				catch
				{
				}
			}
		}

		protected bool WindowActive
		{
			get
			{
				return windowActive;
			}
		}

		private bool IsMinimized
		{
			get
			{
				// Reads the window style and tests a single style bit instead of relying on
				// WindowState.
				uint style = User32.GetWindowLong(base.Handle, -16);
				return (style & 0x20000000) != 0;
			}
		}

		static WindowChrome()
		{
			try
			{
				visualStylesEnabled = (VisualStyleInformation.IsEnabledByUser) && (string.IsNullOrEmpty(VisualStyleInformation.ColorScheme) ? false : true);
			}
			catch
			{
			}
		}

		public WindowChrome()
		{
			SetStyle(
				(ControlStyles.ResizeRedraw) 
				| 
				(ControlStyles.AllPaintingInWmPaint)
				|
				(ControlStyles.OptimizedDoubleBuffer)
			, true);
			// Created with no reference DC, so it is compatible with the screen.
			memoryDC = Gdi32.CreateCompatibleDC(IntPtr.Zero);
		}

		[DllImport("gdi32.dll")]
		private static extern bool DeleteDC(IntPtr hdc);

		protected override void Dispose(bool disposing)
		{
			// The DC is unmanaged, so it is deleted whatever the value of disposing; zeroing the
			// field stops a second Dispose from deleting it again.
			if (memoryDC != IntPtr.Zero)
			{
				DeleteDC(memoryDC);
				memoryDC = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}

		protected void RefreshFrame()
		{
			// This is the same SetWindowPos call that RedrawFrame makes, but without the repaint
			// or the disposal and handle checks.
			if (ApplyCustomChrome)
			{
				User32.SetWindowPos(base.Handle, IntPtr.Zero, 0, 0, 0, 0, 567u);
			}
		}

		internal void SendSysCommand(SysCommand cmd)
		{
			// The command is sent as wParam and lParam is zero.
			User32.SendMessage(base.Handle, 274, (uint)cmd, 0u);
		}

		/// <summary>
		/// Turns a screen point into a point measured from the window's top-left corner. For
		/// example, with insets of left 8 and top 31, the screen point at the client origin maps to
		/// (8, 31).
		/// </summary>
		protected Point ClientToWindowPoint(Point pt)
		{
			Point result = PointToClient(pt);
			Padding padding = GetChromeInsets();
			result.Offset(padding.Left, padding.Top);
			return result;
		}

		protected void RedrawFrame()
		{
			if (!IsDisposed && !Disposing && IsHandleCreated)
			{
				User32.SetWindowPos(base.Handle, IntPtr.Zero, 0, 0, 0, 0, 567u);
				User32.RedrawWindow(base.Handle, IntPtr.Zero, IntPtr.Zero, 1281u);
			}
		}

		protected Rectangle GetWindowBounds()
		{
			RECT rECT = default(RECT);
			User32.GetWindowRect(base.Handle, ref rECT);
			// The origin is (0,0) because a window DC's coordinates start at the window's own
			// corner, not the screen's.
			return new Rectangle(0, 0, rECT.right - rECT.left, rECT.bottom - rECT.top);
		}

		protected internal Padding GetChromeInsets()
		{
			RECT lpRect = default(RECT);
			// AdjustWindowRectEx grows an empty rectangle outward by the frame for the current
			// styles, so left and top come back negative and are negated. For example, a result of
			// (-8,-31,8,8) gives Padding(8,31,8,8). No menu is assumed.
			lpRect.left = (lpRect.right = (lpRect.top = (lpRect.bottom = 0)));
			User32.AdjustWindowRectEx(
				ref lpRect,
				CreateParams.Style,
				false,
				CreateParams.ExStyle
			);
			return new Padding(-lpRect.left, -lpRect.top, lpRect.right, lpRect.bottom);
		}

		protected override void WndProc(ref Message m)
		{
			bool handled = false;
			// The size calculation runs before the custom-chrome switch, so it also runs for
			// themed windows that do not use custom chrome, unless the form is an MDI child.
			if (m.Msg == 131 && visualStylesEnabled && (MdiParent == null || ApplyCustomChrome))
			{
				handled = OnWM_NCCALCSIZE(ref m);
			}
			if (ApplyCustomChrome && !IsDisposed && !Disposing)
			{
				switch (m.Msg)
				{
				case 12:
				case 83:
				case 274:
				case 278:
					handled = OnPaintNonClient(ref m);
					break;
				// Marked handled with no other action, so the base procedure never sees this
				// message.
				case 174:
					handled = true;
					break;
				case 132:
					handled = OnWM_NCHITTEST(ref m);
					break;
				case 133:
					handled = OnWM_NCPAINT(ref m);
					break;
				case 134:
					handled = OnWM_NCACTIVATE(ref m);
					break;
				case 160:
					handled = OnWM_NCMOUSEMOVE(ref m);
					break;
				case 161:
					handled = OnWM_NCLBUTTONDOWN(ref m);
					break;
				case 512:
					handled = OnWM_MOUSEMOVE(ref m);
					break;
				case 514:
					handled = OnWM_LBUTTONUP(ref m);
					break;
				case 674:
					handled = OnWM_NCMOUSELEAVE(ref m);
					break;
				}
			}
			if (!handled)
			{
				base.WndProc(ref m);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			try
			{
				// This setting applies to the whole process; if the call fails, the exception is
				// ignored.
				User32.DisableProcessWindowsGhosting();
			}
			catch
			{
			}
			base.OnHandleCreated(e);
		}

		protected override void OnActivated(EventArgs e)
		{
			windowActive = true;
			base.OnActivated(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			windowActive = false;
			base.OnDeactivate(e);
		}

		protected virtual bool OnWM_NCCALCSIZE(ref Message m)
		{
			// A borderless form gets zero insets, so its client area fills the whole window.
			Padding padding = ((FormBorderStyle == FormBorderStyle.None) ? Padding.Empty : GetChromeInsets());
			// A zero wParam means lParam points to a plain RECT; otherwise it points to the params
			// structure, where only the proposed rectangle is shrunk. The edited struct is written
			// back in place, and the base procedure is skipped.
			if (m.WParam == IntPtr.Zero)
			{
				RECT rECT = (RECT)m.GetLParam(typeof(RECT));
				rECT.left += padding.Left;
				rECT.top += padding.Top;
				rECT.right -= padding.Right;
				rECT.bottom -= padding.Bottom;
				Marshal.StructureToPtr(rECT, m.LParam, false);
			}
			else
			{
				NCCALCSIZE_PARAMS nCCALCSIZE_PARAMS = (NCCALCSIZE_PARAMS)m.GetLParam(typeof(NCCALCSIZE_PARAMS));
				nCCALCSIZE_PARAMS.rectProposed.left += padding.Left;
				nCCALCSIZE_PARAMS.rectProposed.top += padding.Top;
				nCCALCSIZE_PARAMS.rectProposed.right -= padding.Right;
				nCCALCSIZE_PARAMS.rectProposed.bottom -= padding.Bottom;
				Marshal.StructureToPtr(nCCALCSIZE_PARAMS, m.LParam, false);
			}
			return true;
		}

		protected virtual bool OnWM_NCPAINT(ref Message m)
		{
			OnNonClientPaint(m.HWnd);
			// The base procedure is skipped, so the default frame is never drawn over the custom
			// one.
			m.Result = (IntPtr)1;
			return true;
		}

		protected virtual bool OnWM_NCHITTEST(ref Message m)
		{
			Point pt = ClientToWindowPoint(new Point(m.LParam.ToInt32()));
			// The base hook returns 1 for every point; a subclass returns the hit-test code for
			// its own chrome.
			m.Result = WindowChromeHitTest(pt);
			return true;
		}

		protected virtual bool OnWM_NCACTIVATE(ref Message m)
		{
			// A wParam of 1 means the window is now active. The frame is repainted in the matching
			// state, and 1 is returned without calling the base procedure.
			windowActive = m.WParam == (IntPtr)1;
			RedrawFrame();
			m.Result = (IntPtr)1;
			return true;
		}

		protected virtual bool OnPaintNonClient(ref Message m)
		{
			// The default procedure runs first because it may draw the standard frame; the custom
			// frame is then repainted over it.
			DefWndProc(ref m);
			RedrawFrame();
			return true;
		}

		protected virtual bool OnWM_NCMOUSEMOVE(ref Message m)
		{
			Point pt = ClientToWindowPoint(new Point(m.LParam.ToInt32()));
			WindowChromeNonClientMouseMove(pt);
			// Leave tracking is armed only once each time the pointer enters; OnWM_NCMOUSELEAVE
			// clears the flag so the next move arms it again.
			if (!trackingMouse)
			{
				TRACKMOUSEEVENTS tRACKMOUSEEVENTS = default(TRACKMOUSEEVENTS);
				tRACKMOUSEEVENTS.cbSize = (uint)Marshal.SizeOf(typeof(TRACKMOUSEEVENTS));
				tRACKMOUSEEVENTS.dwHoverTime = 100u;
				tRACKMOUSEEVENTS.dwFlags = 18u;
				tRACKMOUSEEVENTS.hWnd = base.Handle;
				User32.TrackMouseEvent(ref tRACKMOUSEEVENTS);
				trackingMouse = true;
			}
			m.Result = IntPtr.Zero;
			return true;
		}

		protected virtual bool OnWM_MOUSEMOVE(ref Message m)
		{
			// Client messages already carry client coordinates, so they are passed through
			// unchanged. If the hook returns false, the base procedure handles the message.
			Point pt = new Point(m.LParam.ToInt32());
			return WindowChromeClientMouseMove(pt);
		}

		protected virtual bool OnWM_NCLBUTTONDOWN(ref Message m)
		{
			Point pt = ClientToWindowPoint(new Point(m.LParam.ToInt32()));
			// If the hook returns false, the message reaches the base procedure, so normal
			// dragging and sizing still work.
			return WindowChromeLeftMouseDown(pt);
		}

		protected virtual bool OnWM_LBUTTONUP(ref Message m)
		{
			Point pt = new Point(m.LParam.ToInt32());
			return WindowChromeLeftMouseUp(pt);
		}

		protected virtual bool OnWM_NCMOUSELEAVE(ref Message m)
		{
			trackingMouse = false;
			WindowChromeMouseLeave();
			m.Result = IntPtr.Zero;
			// The frame is repainted so that any hover state drawn by the hook is cleared.
			RedrawFrame();
			return true;
		}

		protected virtual void OnNonClientPaint(IntPtr hWnd)
		{
			Rectangle rectangle = GetWindowBounds();
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
			{
				return;
			}
			IntPtr intPtr = User32.GetWindowDC(base.Handle);
			if (intPtr == IntPtr.Zero)
			{
				return;
			}
			try
			{
				IntPtr intPtr2 = Gdi32.CreateCompatibleBitmap(intPtr, Width, Height);
				if (intPtr2 == IntPtr.Zero)
				{
					return;
				}
				IntPtr oldBitmap = IntPtr.Zero;
				try
				{
					Padding padding = GetChromeInsets();
					Rectangle rectangle2 = new Rectangle(padding.Left, padding.Top, Width - padding.Horizontal, Height - padding.Vertical);
					bool flag = IsMinimized;
					// An empty client area skips painting, unless the window is minimized.
					// Otherwise the client rectangle is excluded from the window DC's clip, so the
					// final copy only touches the frame.
					if (flag || (rectangle2.Width > 0 && rectangle2.Height > 0))
					{
						if (!flag)
						{
							Gdi32.ExcludeClipRect(intPtr, rectangle2.Left, rectangle2.Top, rectangle2.Right, rectangle2.Bottom);
						}
						oldBitmap = Gdi32.SelectObject(memoryDC, intPtr2);
						using (Graphics g = Graphics.FromHdc(memoryDC))
						{
							if (WindowState == FormWindowState.Minimized)
							{
								WindowChromePaint(g, rectangle);
							}
							else
							{
								// A form with a custom Region is clipped to a copy of it, and
								// otherwise the painting is clipped to the full bounds; the copy
								// is disposed after painting.
								Region region;
								if (Region == null)
								{
									region = new Region(rectangle);
								}
								else
								{
									region = Region.Clone();
								}
								using (new UseClipping(g, region))
								{
									WindowChromePaint(g, rectangle);
								}
								region.Dispose();
							}
						}
						Gdi32.BitBlt(intPtr, 0, 0, Width, Height, memoryDC, 0, 0, 0xCC0020);
					}
				}
				finally
				{
					// The old bitmap is selected back first, because a GDI bitmap cannot be
					// deleted while it is selected into a DC.
					if (oldBitmap != IntPtr.Zero)
					{
						Gdi32.SelectObject(memoryDC, oldBitmap);
					}
					Gdi32.DeleteObject(intPtr2);
				}
			}
			finally
			{
				User32.ReleaseDC(base.Handle, intPtr);
			}
		}

		/// <summary>
		/// Called after custom chrome is successfully turned on.
		/// </summary>
		protected virtual void WindowChromeStart()
		{
		}

		/// <summary>
		/// Called after custom chrome is turned off.
		/// </summary>
		protected virtual void WindowChromeEnd()
		{
		}

		protected virtual IntPtr WindowChromeHitTest(Point pt)
		{
			return (IntPtr)1L;
		}

		/// <summary>
		/// Receives a Graphics for the off-screen bitmap and bounds whose origin is the window's
		/// top-left corner.
		/// </summary>
		protected virtual void WindowChromePaint(Graphics g, Rectangle bounds)
		{
		}

		protected virtual void WindowChromeNonClientMouseMove(Point pt)
		{
		}

		/// <summary>
		/// Return true to stop the message from reaching the base procedure.
		/// </summary>
		protected virtual bool WindowChromeClientMouseMove(Point pt)
		{
			return false;
		}

		protected virtual bool WindowChromeLeftMouseDown(Point pt)
		{
			return false;
		}

		protected virtual bool WindowChromeLeftMouseUp(Point pt)
		{
			return false;
		}

		protected virtual void WindowChromeMouseLeave()
		{
		}
	}
}
