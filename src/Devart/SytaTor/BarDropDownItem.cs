/*
 * A toolbar button that shows as a drop-down with both caption and glyph, and whose CanDown getter
 * returns true.
 */
namespace Devart.SytaTor
{
	public class BarDropDownItem : DevExpress.XtraBars.BarButtonItem
	{
		public BarDropDownItem()
		{
			this.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
		}

		public override bool CanDown
		{
			get
			{
				return true;
			}
		}
	}
}
