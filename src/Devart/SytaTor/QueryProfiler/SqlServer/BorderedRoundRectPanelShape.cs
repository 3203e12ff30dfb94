/*
 * Paints a rounded panel in two stages. The base class draws the fill, and this class then strokes
 * the shape path with an optional outer pen and the given pen, under anti-aliased, high-quality
 * settings that are restored afterwards.
 */
using Devart.Diagram;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Devart.Shell.Common;

namespace Devart.SytaTor.QueryProfiler.SqlServer
{
	internal class BorderedRoundRectPanelShape : RoundRectPanelShape
	{
		private Pen outerPen;
		public BorderedRoundRectPanelShape(ViewService viewService, Controller controller)
			: this(viewService, default(Response), controller)
		{
		}
		public BorderedRoundRectPanelShape(ViewService viewService, Response response, Controller controller)
			: base(viewService, response, controller)
		{
		}
		public Pen GetOuterPen()
		{
			return outerPen;
		}
		public void SetOuterPen(Pen value)
		{
			outerPen = value;
		}
		protected override void InternalPaint(GdiCanvas gc, Brush brush, Pen pen)
		{
			// The pen is kept from the base class and used only in the strokes below.
			base.InternalPaint(gc, brush, null);
			if (pen != null)
			{
				GraphicsState savedGraphicsState = gc.UsedGraphics.Save();
				try
				{
					gc.UsedGraphics.SmoothingMode = SmoothingMode.AntiAlias;
					gc.UsedGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					gc.UsedGraphics.CompositingQuality = CompositingQuality.HighQuality;

					// The outer pen is drawn first, so the given pen lands on top of it. When no
					// pen is passed, neither stroke happens.
					if (outerPen != null)
						DrawHelper.SafeDrawPath(gc, outerPen, base.ShapePath);
					DrawHelper.SafeDrawPath(gc, pen, base.ShapePath);
				}
				finally
				{
					gc.UsedGraphics.Restore(savedGraphicsState);
				}
			}
		}
	}
}
