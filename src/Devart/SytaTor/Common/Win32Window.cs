using System;
using System.Windows.Forms;

namespace Devart.SytaTor.Common
{
	/// <summary>
	/// A window known only by its handle.
	/// </summary>
	public class Win32Window : IWin32Window
	{
		private IntPtr handle;

		public Win32Window(IntPtr handle)
		{
			this.handle = handle;
		}

		public IntPtr Handle
		{
			get { return handle; }
		}
	}
}
