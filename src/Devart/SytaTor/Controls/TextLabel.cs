using System.Windows.Forms;

namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// A text box shown as a label whose text can be selected and copied.
	/// </summary>
	public class TextLabel : TextBox
	{
	}
}
