using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.Common;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Fonts and window helpers of the UI.
	/// </summary>
	public static class WinUtils
	{
		private static Font fontTahoma;
		private static Font fontTahomaBold;
		private static Font fontCourier;

		public static Font FontTahoma
		{
			get { return fontTahoma ?? (fontTahoma = new Font("Tahoma", 8.25F)); }
		}

		public static Font FontTahomaBold
		{
			get { return fontTahomaBold ?? (fontTahomaBold = new Font(FontTahoma, FontStyle.Bold)); }
		}

		public static Font FontCourier
		{
			get { return fontCourier ?? (fontCourier = new Font(FontFamily.GenericMonospace, 9.75F)); }
		}

		/// <summary>
		/// True when the screen runs at more than 96 dpi.
		/// </summary>
		public static bool SystemHasLargeFonts
		{
			get
			{
				using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
					return g.DpiX > 96;
			}
		}

		public static bool IsUnderWin64()
		{
			return IntPtr.Size == 8;
		}

		/// <summary>
		/// Restores the floating point state that native code may change; managed code keeps it,
		/// so nothing is to be done.
		/// </summary>
		public static void FixFPU()
		{
		}

		/// <summary>
		/// The screen bounds of the window of the handle.
		/// </summary>
		public static Rectangle GetWindowRect(IntPtr handle)
		{
			Control control = Control.FromHandle(handle);
			if (control == null)
				return Rectangle.Empty;
			return control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
		}

		/// <summary>
		/// Processes the pending messages that the filter lets through (it returns 0 for them).
		/// Returns true when the application is asked to quit meanwhile.
		/// </summary>
		public static bool DoEvents(UnsafeNativeMethods.WndProc filter)
		{
			MessageFilter messageFilter = new MessageFilter(filter);
			Application.AddMessageFilter(messageFilter);
			try
			{
				Application.DoEvents();
			}
			finally
			{
				Application.RemoveMessageFilter(messageFilter);
			}
			return messageFilter.QuitRequested;
		}

		private class MessageFilter : IMessageFilter
		{
			private const int WM_QUIT = 0x0012;
			private UnsafeNativeMethods.WndProc filter;
			public bool QuitRequested;

			public MessageFilter(UnsafeNativeMethods.WndProc filter)
			{
				this.filter = filter;
			}

			public bool PreFilterMessage(ref Message m)
			{
				if (m.Msg == WM_QUIT)
					QuitRequested = true;
				return filter(m.HWnd, m.Msg, m.WParam, m.LParam) != 0;
			}
		}
	}
}
