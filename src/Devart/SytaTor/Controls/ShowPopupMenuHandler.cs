using System.Drawing;

namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// Called before a control shows its context menu at a screen point.
	/// </summary>
	public delegate void ShowPopupMenuHandler(object sender, Point point);
}
