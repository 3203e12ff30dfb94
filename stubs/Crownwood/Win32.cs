// Stand-in for Crownwood.DotNetMagic.Win32: the window-frame calls of WindowChrome, done with managed equivalents or harmless answers.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NCCALCSIZE_PARAMS
	{
		public RECT rectProposed;
		public RECT rectBeforeMove;
		public RECT rectClientBeforeMove;
		public IntPtr lpPos;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TRACKMOUSEEVENTS
	{
		public uint cbSize;
		public uint dwFlags;
		public IntPtr hWnd;
		public uint dwHoverTime;
	}

	public enum SysCommand
	{
		SC_MINIMIZE = 0xF020,
		SC_MAXIMIZE = 0xF030,
		SC_CLOSE = 0xF060,
		SC_RESTORE = 0xF120
	}

	/// <summary>
	/// Works only on handles that Control.FromHandle maps to a control here, while Win32 accepts
	/// any window handle.
	/// </summary>
	public static class User32
	{
		private const uint SWP_NOSIZE = 0x1, SWP_NOMOVE = 0x2;

		public static uint GetWindowLong(IntPtr hWnd, int index)
		{
			Form form = Control.FromHandle(hWnd) as Form;
			// Returns 0 except for one style flag on a minimized form, unlike Win32, which returns
			// the window's full value for the index.
			return (index == -16 && form != null && form.WindowState == FormWindowState.Minimized) ? 0x20000000u : 0u;
		}

		public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndAfter, int x, int y, int cx, int cy, uint flags)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;
			if ((flags & SWP_NOMOVE) == 0)
				control.Location = new Point(x, y);
			if ((flags & SWP_NOSIZE) == 0)
				control.Size = new Size(cx, cy);
			control.Invalidate();
			return true;
		}

		public static uint SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam)
		{
			Form form = Control.FromHandle(hWnd) as Form;
			// Any message but this one is dropped with 0, unlike Win32, which passes every message
			// to the window procedure.
			if (form == null || msg != 274)
				return 0;
			switch ((SysCommand)(wParam & 0xFFF0))
			{
				case SysCommand.SC_MINIMIZE: form.WindowState = FormWindowState.Minimized; break;
				case SysCommand.SC_MAXIMIZE: form.WindowState = FormWindowState.Maximized; break;
				case SysCommand.SC_RESTORE: form.WindowState = FormWindowState.Normal; break;
				case SysCommand.SC_CLOSE: form.Close(); break;
			}
			return 0;
		}

		/// <summary>
		/// Ignores the rectangle, region and flags and always invalidates the whole control with
		/// its children, while Win32 honours them.
		/// </summary>
		public static bool RedrawWindow(IntPtr hWnd, IntPtr rectUpdate, IntPtr regionUpdate, uint flags)
		{
			Control control = Control.FromHandle(hWnd);
			if (control != null)
				control.Invalidate(true);
			return control != null;
		}

		public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;
			Rectangle bounds = control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
			rect.left = bounds.Left;
			rect.top = bounds.Top;
			rect.right = bounds.Right;
			rect.bottom = bounds.Bottom;
			return true;
		}

		public static bool AdjustWindowRectEx(ref RECT rect, int style, bool menu, int exStyle)
		{
			Size frame = SystemInformation.FrameBorderSize;
			rect.left -= frame.Width;
			rect.right += frame.Width;
			rect.top -= frame.Height + ((style & 0x00C00000) == 0x00C00000 ? SystemInformation.CaptionHeight : 0);
			rect.bottom += frame.Height;
			return true;
		}

		public static void DisableProcessWindowsGhosting()
		{
		}

		public static bool TrackMouseEvent(ref TRACKMOUSEEVENTS tme)
		{
			return false;
		}

		public static IntPtr GetWindowDC(IntPtr hWnd)
		{
			return IntPtr.Zero;
		}

		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			return 0;
		}
	}

	public static class Gdi32
	{
		public static IntPtr CreateCompatibleDC(IntPtr hDC)
		{
			return IntPtr.Zero;
		}

		public static IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height)
		{
			return IntPtr.Zero;
		}

		public static int ExcludeClipRect(IntPtr hDC, int left, int top, int right, int bottom)
		{
			return 0;
		}

		public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
		{
			return IntPtr.Zero;
		}

		public static bool BitBlt(IntPtr hDestDC, int x, int y, int width, int height, IntPtr hSrcDC, int xSrc, int ySrc, int rop)
		{
			return false;
		}

		public static bool DeleteObject(IntPtr hObject)
		{
			return false;
		}
	}

	public static class Uxtheme
	{
		public static bool IsAppThemed()
		{
			return false;
		}

		public static bool IsThemeActive()
		{
			return false;
		}

		public static int SetWindowTheme(IntPtr hWnd, string subAppName, string subIdList)
		{
			return 0;
		}
	}
}
