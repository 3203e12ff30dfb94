/// <summary>
/// Draws a background for control within bounds on g, given offset.
/// </summary>
interface IItemPainter
{
	void DrawBackground(System.Windows.Forms.Control control, System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Point offset);
}
