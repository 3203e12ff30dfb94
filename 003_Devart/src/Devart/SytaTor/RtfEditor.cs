using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// The rich text editor the hex editor shows in RTF mode.
	/// </summary>
	public class RtfEditor : RichTextBox
	{
	}
}
