// Stand-in for JallaRel.Common.NativeMethods / UnsafeNativeMethods: the Windows API calls of the program, done with WinForms and managed equivalents, harmless answers where none exists.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace JallaRel.Common
{
	public static class NativeMethods
	{
		public const int WM_PAINT = 0x000F;
		public const int WM_ERASEBKGND = 0x0014;

		[StructLayout(LayoutKind.Sequential)]
		public struct Message
		{
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public int cbSize;
			public int fMask;
			public int nMin;
			public int nMax;
			public int nPage;
			public int nPos;
			public int nTrackPos;

			public SCROLLINFO(bool unused)
			{
				cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
				fMask = nMin = nMax = nPage = nPos = nTrackPos = 0;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public Point ptReserved;
			public Point ptMaxSize;
			public Point ptMaxPosition;
			public Point ptMinTrackSize;
			public Point ptMaxTrackSize;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct LOGBRUSH
		{
			public int lbStyle;
			public int lbColor;
			public int lbHatch;
		}

		public enum BrushStyle
		{
			BS_PATTERN = 3
		}

		[Flags]
		public enum DCX
		{
			DCX_CACHE = 0x2,
			DCX_LOCKWINDOWUPDATE = 0x400
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CBTACTIVATESTRUCT
		{
			public IntPtr hWndActive;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MOUSEHOOKSTRUCT
		{
			public POINT pt;
			public IntPtr hwnd;
		}

		public struct SYSTEMINFO
		{
			public ushort wProcessorArchitecture;
			public uint dwNumberOfProcessors;
		}

		public struct MEMORYSTATUSEX
		{
			public uint dwLength;
			public ulong ullTotalPhys;
			public ulong ullAvailPageFile;
		}

		public struct MEMORYSTATUS
		{
			public uint dwTotalPhys;
			public uint dwAvailPageFile;
		}
	}

	public static class UnsafeNativeMethods
	{
		public const int WM_SETREDRAW = 0x000B;
		private const int WM_DROPFILES = 0x0233;
		private const int WM_CLOSE = 0x0010;

		public delegate int Hook(int code, IntPtr wParam, IntPtr lParam);
		public delegate int WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		#region Messages

		private static int Deliver(Control control, int msg, IntPtr wParam, IntPtr lParam)
		{
			if (control == null || control.IsDisposed)
				return 0;
			object[] args = { System.Windows.Forms.Message.Create(control.Handle, msg, wParam, lParam) };
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
			return ((System.Windows.Forms.Message)args[0]).Result.ToInt32();
		}

		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (msg == WM_SETREDRAW)
			{
				// Redraw switching is the WinForms BeginUpdate/EndUpdate of the control's class
				// where it has them (not a same-named method of a derived class).
				Type type = control == null ? null : control.GetType();
				while (type != null && type.Assembly != typeof(Control).Assembly)
					type = type.BaseType;
				MethodInfo update = type == null ? null : type.GetMethod(wParam == 0 ? "BeginUpdate" : "EndUpdate", Type.EmptyTypes);
				if (update != null)
					update.Invoke(control, null);
				return 0;
			}
			return Deliver(control, msg, (IntPtr)wParam, (IntPtr)lParam);
		}

		public static int SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam)
		{
			return SendMessage(hWnd, msg, (int)wParam, (int)lParam);
		}

		public static int SendMessage(IntPtr hWnd, int msg, int wParam, ref NativeMethods.COPYDATASTRUCT data)
		{
			// The copy-data message is never delivered and the answer is always 0, whereas Windows
			// passes the data to the target window and returns its reply.
			return 0;
		}

		public static bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null || !control.IsHandleCreated)
				return false;
			if (msg == WM_CLOSE && control is Form)
				control.BeginInvoke(new MethodInvoker(((Form)control).Close));
			else
				control.BeginInvoke(new MethodInvoker(delegate { Deliver(control, msg, (IntPtr)wParam, (IntPtr)lParam); }));
			return true;
		}

		private static readonly Queue<NativeMethods.Message> s_input = new Queue<NativeMethods.Message>();

		private static void Record(object sender, int msg, int wParam, int lParam)
		{
			NativeMethods.Message message = new NativeMethods.Message();
			message.hwnd = ((Control)sender).Handle;
			message.message = msg;
			message.wParam = (IntPtr)wParam;
			message.lParam = (IntPtr)lParam;
			s_input.Enqueue(message);
		}

		private static void RecordChar(object sender, KeyPressEventArgs e)
		{
			Record(sender, 0x0102, e.KeyChar, 0);
		}

		private static void RecordButtonUp(object sender, MouseEventArgs e)
		{
			int msg = e.Button == MouseButtons.Left ? 0x0202 : e.Button == MouseButtons.Right ? 0x0205 : 0x0208;
			Record(sender, msg, 0, (e.Y << 16) | (e.X & 0xFFFF));
		}

		private static void Listen(Control control, bool listen)
		{
			if (listen)
			{
				control.KeyPress += RecordChar;
				control.MouseUp += RecordButtonUp;
			}
			else
			{
				control.KeyPress -= RecordChar;
				control.MouseUp -= RecordButtonUp;
			}
			foreach (Control child in control.Controls)
				Listen(child, listen);
		}

		private static bool IsInput(int msg)
		{
			return (msg >= 0x100 && msg <= 0x109) || (msg >= 0x200 && msg <= 0x20E);
		}

		/// <summary>
		/// Unlike Windows, which reads the thread's whole queue and leaves unmatched messages in
		/// it, only characters and mouse button-ups caught during DoEvents come back here, and
		/// those outside the filter are dropped.
		/// </summary>
		public static bool PeekMessage(ref NativeMethods.Message msg, int hWnd, uint filterMin, uint filterMax, uint remove)
		{
			bool all = filterMin == 0 && filterMax == 0;
			if (hWnd == -1 || !(all || IsInput((int)filterMin) || IsInput((int)filterMax)))
				return false;
			if (s_input.Count == 0)
			{
				List<Form> forms = new List<Form>();
				foreach (Form form in Application.OpenForms)
					forms.Add(form);
				foreach (Form form in forms)
					Listen(form, true);
				try
				{
					Application.DoEvents();
				}
				finally
				{
					foreach (Form form in forms)
						if (!form.IsDisposed)
							Listen(form, false);
				}
			}
			while (s_input.Count > 0)
			{
				NativeMethods.Message next = s_input.Peek();
				if (all || (next.message >= filterMin && next.message <= filterMax))
				{
					msg = next;
					if ((remove & 1) != 0)
						s_input.Dequeue();
					return true;
				}
				s_input.Dequeue();
			}
			return false;
		}

		/// <summary>
		/// Always true, polling every 5 ms; Windows GetMessage returns 0 for WM_QUIT.
		/// </summary>
		public static bool GetMessageW(ref NativeMethods.Message msg, int hWnd, int filterMin, int filterMax)
		{
			while (!PeekMessage(ref msg, hWnd, (uint)filterMin, (uint)filterMax, 1))
				System.Threading.Thread.Sleep(5);
			return true;
		}

		public static bool GetMessageA(ref NativeMethods.Message msg, int hWnd, int filterMin, int filterMax)
		{
			return GetMessageW(ref msg, hWnd, filterMin, filterMax);
		}

		public static bool TranslateMessage(ref NativeMethods.Message msg)
		{
			return false;
		}

		/// <summary>
		/// Does nothing and gives 0; Windows would call the target window's procedure, so no window
		/// here sees a message dispatched this way.
		/// </summary>
		public static int DispatchMessageW(ref NativeMethods.Message msg)
		{
			return 0;
		}

		public static int DispatchMessageA(ref NativeMethods.Message msg)
		{
			return 0;
		}

		public static bool IsWindowUnicode(IntPtr hWnd)
		{
			return true;
		}

		#endregion

		#region Hooks and subclassing (no managed equivalent: not installed)

		/// <summary>
		/// No hook is installed: zero, which Windows reports as failure, is always returned and the
		/// delegate is never called.
		/// </summary>
		public static IntPtr SetWindowsHookEx(int hookType, Hook hook, int hMod, int threadId)
		{
			return IntPtr.Zero;
		}

		public static bool UnhookWindowsHookEx(IntPtr hook)
		{
			return false;
		}

		public static int CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam)
		{
			return 0;
		}

		/// <summary>
		/// Gives the managed thread id, not the operating system thread id that Windows returns.
		/// </summary>
		public static int GetCurrentThreadId()
		{
			return System.Threading.Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// None of these change the window; each returns zero instead of the previous value Windows
		/// gives.
		/// </summary>
		public static IntPtr SetWindowLongW(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongW(IntPtr hWnd, int index, int value) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongA(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongA(IntPtr hWnd, int index, int value) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, IntPtr value) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, WndProc proc) { return IntPtr.Zero; }
		public static IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, IntPtr value) { return IntPtr.Zero; }

		public static int DefWindowProcW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }
		public static int DefWindowProcA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }
		public static int CallWindowProcW(IntPtr proc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }
		public static int CallWindowProcA(IntPtr proc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) { return 0; }

		public static int GetClassName(int hWnd, StringBuilder className, int maxCount)
		{
			return 0;
		}

		#endregion

		#region Windows

		private static Control FindControl(Predicate<Control> match)
		{
			foreach (Form form in Application.OpenForms)
			{
				Control found = FindControl(form, match);
				if (found != null)
					return found;
			}
			return null;
		}

		private static Control FindControl(Control parent, Predicate<Control> match)
		{
			if (match(parent))
				return parent;
			foreach (Control child in parent.Controls)
			{
				Control found = FindControl(child, match);
				if (found != null)
					return found;
			}
			return null;
		}

		private static IntPtr HandleOf(Control control)
		{
			return control != null && control.IsHandleCreated ? control.Handle : IntPtr.Zero;
		}

		public static bool IsWindowEnabled(IntPtr hWnd)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null || !control.Enabled)
				return false;
			if (control is Form)
				foreach (Form form in Application.OpenForms)
					if (form != control && form.Modal && form.Visible)
						return false;
			return true;
		}

		public static bool EnableWindow(IntPtr hWnd, int enable)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;
			bool wasDisabled = !control.Enabled;
			control.Enabled = enable != 0;
			return wasDisabled;
		}

		public static IntPtr GetFocus()
		{
			return HandleOf(FindControl(delegate(Control c) { return c.Focused; }));
		}

		public static IntPtr SetFocus(IntPtr hWnd)
		{
			IntPtr previous = GetFocus();
			Control control = Control.FromHandle(hWnd);
			if (control != null)
				control.Focus();
			return previous;
		}

		public static IntPtr GetCapture()
		{
			return HandleOf(FindControl(delegate(Control c) { return c.Capture; }));
		}

		public static IntPtr SetCapture(IntPtr hWnd)
		{
			IntPtr previous = GetCapture();
			Control control = Control.FromHandle(hWnd);
			if (control != null)
				control.Capture = true;
			return previous;
		}

		public static bool ReleaseCapture()
		{
			Control control = Control.FromHandle(GetCapture());
			if (control != null)
				control.Capture = false;
			return true;
		}

		public static int GetSystemMetrics(int index)
		{
			switch (index)
			{
				case 32: return SystemInformation.FrameBorderSize.Width;
				case 33: return SystemInformation.FrameBorderSize.Height;
				case 45: return SystemInformation.Border3DSize.Width;
				case 46: return SystemInformation.Border3DSize.Height;
			}
			return 0;
		}

		public static int GetUpdateRect(IntPtr hWnd, ref Rectangle rect, int erase)
		{
			return 0;
		}

		/// <summary>
		/// No device context is handed out and the update region is not validated, unlike Windows.
		/// </summary>
		public static IntPtr BeginPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint)
		{
			return IntPtr.Zero;
		}

		public static bool EndPaint(IntPtr hWnd, ref NativeMethods.PAINTSTRUCT paint)
		{
			return true;
		}

		public static bool GetScrollInfo(IntPtr hWnd, int bar, ref NativeMethods.SCROLLINFO info)
		{
			Control control = Control.FromHandle(hWnd);
			if (control is ListBox && bar == 1)
			{
				ListBox list = (ListBox)control;
				info.nMax = Math.Max(0, list.Items.Count - 1);
				info.nPos = info.nTrackPos = list.TopIndex;
				return true;
			}
			ScrollableControl scrollable = control as ScrollableControl;
			if (scrollable == null)
				return false;
			ScrollProperties scroll = bar == 1 ? (ScrollProperties)scrollable.VerticalScroll : scrollable.HorizontalScroll;
			info.nMin = scroll.Minimum;
			info.nMax = scroll.Maximum;
			info.nPage = scroll.LargeChange;
			info.nPos = info.nTrackPos = scroll.Value;
			return true;
		}

		public static bool ShowScrollBar(IntPtr hWnd, int bar, bool show)
		{
			return false;
		}

		/// <summary>
		/// Zero here; Windows returns the desktop window's handle.
		/// </summary>
		public static IntPtr GetDesktopWindow()
		{
			return IntPtr.Zero;
		}

		public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
		{
			return IntPtr.Zero;
		}

		/// <summary>
		/// The flags are ignored; the direct parent is always given.
		/// </summary>
		public static IntPtr GetAncestor(IntPtr hWnd, int flags)
		{
			Control control = Control.FromHandle(hWnd);
			return control == null ? IntPtr.Zero : HandleOf(control.Parent);
		}

		public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndAfter, int x, int y, int cx, int cy, int flags)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;
			if ((flags & 0x2) == 0)
				control.Location = new Point(x, y);
			if ((flags & 0x1) == 0)
				control.Size = new Size(cx, cy);
			return true;
		}

		/// <summary>
		/// Any command shows the form, 9 also restoring it; Windows returns whether the window was
		/// visible before, this stub always true.
		/// </summary>
		public static bool ShowWindow(IntPtr hWnd, int command)
		{
			Form form = Control.FromHandle(hWnd) as Form;
			if (form == null)
				return false;
			if (command == 9)
				form.WindowState = FormWindowState.Normal;
			form.Show();
			return true;
		}

		public static bool SetForegroundWindow(IntPtr hWnd)
		{
			Form form = Control.FromHandle(hWnd) as Form;
			if (form != null)
				form.Activate();
			return form != null;
		}

		/// <summary>
		/// The beep type is ignored; the exclamation sound always plays.
		/// </summary>
		public static bool MessageBeep(int type)
		{
			SystemSounds.Exclamation.Play();
			return true;
		}

		#endregion

		#region Dropped files

		private static readonly Dictionary<IntPtr, string[]> s_drops = new Dictionary<IntPtr, string[]>();
		private static int s_lastDrop;

		public static void DragAcceptFiles(IntPtr hWnd, bool accept)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null || control.AllowDrop == accept)
				return;
			control.AllowDrop = accept;
			if (!accept)
				return;
			control.DragEnter += delegate(object sender, DragEventArgs e)
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
					e.Effect = DragDropEffects.Copy;
			};
			control.DragDrop += delegate(object sender, DragEventArgs e)
			{
				string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
				if (files == null)
					return;
				IntPtr drop = (IntPtr)(++s_lastDrop);
				s_drops[drop] = files;
				Deliver(control, WM_DROPFILES, drop, IntPtr.Zero);
			};
		}

		/// <summary>
		/// Returns the whole name's byte length even when the buffer cuts it short; Windows returns
		/// the count of characters copied.
		/// </summary>
		public static int DragQueryFile(IntPtr hDrop, int index, byte[] buffer, int size)
		{
			string[] files;
			if (!s_drops.TryGetValue(hDrop, out files))
				return 0;
			if (index == -1)
				return files.Length;
			byte[] name = Encoding.Default.GetBytes(files[index]);
			if (buffer != null)
			{
				int count = Math.Min(name.Length, size - 1);
				Array.Copy(name, buffer, count);
				buffer[count] = 0;
			}
			return name.Length;
		}

		public static void DragFinish(IntPtr hDrop)
		{
			s_drops.Remove(hDrop);
		}

		#endregion

		#region Drawing

		public static IntPtr GetDCEx(IntPtr hWnd, IntPtr clip, int flags)
		{
			return hWnd;
		}

		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			return 1;
		}

		public static IntPtr CreateBitmap(int width, int height, int planes, int bitsPerPixel, byte[] bits)
		{
			return IntPtr.Zero;
		}

		public static IntPtr CreateBrushIndirect(ref NativeMethods.LOGBRUSH brush)
		{
			return IntPtr.Zero;
		}

		public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
		{
			return IntPtr.Zero;
		}

		public static bool DeleteObject(IntPtr hObject)
		{
			return true;
		}

		/// <summary>
		/// Only the one raster code shown is drawn, as a reversible black fill on the screen; the
		/// source device context and its coordinates are ignored.
		/// </summary>
		public static bool BitBlt(IntPtr hDC, int x, int y, int width, int height, IntPtr hSrcDC, int xSrc, int ySrc, int rop)
		{
			Control control = Control.FromHandle(hDC);
			if (control == null || rop != 0x005A0049)
				return false;
			ControlPaint.FillReversibleRectangle(control.RectangleToScreen(new Rectangle(x, y, width, height)), Color.Black);
			return true;
		}

		#endregion

		#region Process and system

		public static IntPtr GetCurrentProcess()
		{
			return new IntPtr(-1);
		}

		public static bool TerminateProcess(IntPtr process, int exitCode)
		{
			if (process != new IntPtr(-1))
				return false;
			System.Diagnostics.Process.GetCurrentProcess().Kill();
			return true;
		}

		public static bool IsWow64Process(IntPtr process, ref bool wow64)
		{
			wow64 = Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
			return true;
		}

		public static void GetSystemInfo(ref NativeMethods.SYSTEMINFO info)
		{
			switch (RuntimeInformation.OSArchitecture)
			{
				case Architecture.X86: info.wProcessorArchitecture = 0; break;
				case Architecture.Arm: info.wProcessorArchitecture = 5; break;
				case Architecture.X64: info.wProcessorArchitecture = 9; break;
				case Architecture.Arm64: info.wProcessorArchitecture = 12; break;
				default: info.wProcessorArchitecture = 0xFFFF; break;
			}
			info.dwNumberOfProcessors = (uint)Environment.ProcessorCount;
		}

		/// <summary>
		/// Same answer as GetSystemInfo; on Windows the two differ for a 32-bit process on a 64-bit
		/// system.
		/// </summary>
		public static void GetNativeSystemInfo(ref NativeMethods.SYSTEMINFO info)
		{
			GetSystemInfo(ref info);
		}

		public static bool GlobalMemoryStatusEx(ref NativeMethods.MEMORYSTATUSEX status)
		{
			if (!File.Exists("/proc/meminfo"))
				return false;
			ulong available = 0;
			foreach (string line in File.ReadAllLines("/proc/meminfo"))
			{
				string[] parts = line.Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				ulong kb;
				if (parts.Length < 2 || !ulong.TryParse(parts[1], out kb))
					continue;
				if (parts[0] == "MemTotal")
					status.ullTotalPhys = kb * 1024;
				else if (parts[0] == "MemAvailable" || parts[0] == "SwapFree")
					available += kb * 1024;
			}
			status.ullAvailPageFile = available;
			return true;
		}

		public static void GlobalMemoryStatus(ref NativeMethods.MEMORYSTATUS status)
		{
			NativeMethods.MEMORYSTATUSEX ex = new NativeMethods.MEMORYSTATUSEX();
			if (GlobalMemoryStatusEx(ref ex))
			{
				status.dwTotalPhys = (uint)Math.Min(ex.ullTotalPhys, uint.MaxValue);
				status.dwAvailPageFile = (uint)Math.Min(ex.ullAvailPageFile, uint.MaxValue);
			}
		}

		#endregion
	}
}
