using System;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// The rich text editor the hex editor shows in RTF mode.
	/// </summary>
	public class RtfEditor : RichTextBox
	{
		/// <summary>
		/// Setting the rich text raises TextChanged, which Mono's box leaves out.
		/// </summary>
		public new string Rtf
		{
			get { return base.Rtf; }
			set
			{
				base.Rtf = value;
				OnTextChanged(EventArgs.Empty);
			}
		}
	}
}
