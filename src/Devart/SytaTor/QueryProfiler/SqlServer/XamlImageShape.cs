/*
 * Paints a shape as an image rendered from XAML at the shape's scaled size. The image holder is
 * swapped between BeginUpdate and EndUpdate, and Paint draws nothing until a holder is set.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Devart.Diagram;
using Devart.SytaTor.Diagramming;

namespace Devart.SytaTor.QueryProfiler.SqlServer
{
	internal class XamlImageShape : Shape
	{
		private ImageAttributes imageAttributes;
		private XamlImageDiagram xamlImage;
		public XamlImageShape(ViewService viewService, Controller controller)
			: this(viewService, default(Response), controller)
		{
		}
		public XamlImageShape(ViewService viewService, Response response, Controller controller)
			: base(viewService, response, controller)
		{
			imageAttributes = new ImageAttributes();
		}
		public XamlImageDiagram GetXamlImage()
		{
			return xamlImage;
		}
		public void SetXamlImage(XamlImageDiagram value)
		{
			// Assigning the same instance skips the update pair.
			if (xamlImage != value)
			{
				BeginUpdate();
				xamlImage = value;
				EndUpdate();
			}
		}
		public override void Paint(GdiCanvas gc)
		{
			if (GetXamlImage() != null)
			{
				GraphicsState savedGraphicsState = gc.UsedGraphics.Save();
				try
				{
					RectangleF shapeRectangle = viewService.ViewUtils.RectangleFromLocationAndSize(Location, Size);
					gc.UsedGraphics.PixelOffsetMode = PixelOffsetMode.Half;
					// Scaling makes the requested bitmap grow with zoom. For example, a 100x40
					// shape at scale 1.5 asks for 150x60, and the casts drop fractions.
					Image image =
						GetXamlImage().GetImage((int)(shapeRectangle.Width * viewService.DrawService.Scale),
										(int)(shapeRectangle.Height * viewService.DrawService.Scale));

					// The top-left, top-right and bottom-left points map the whole source image
					// onto the shape rectangle.
					DrawHelper.SafeDrawImage(viewService, gc, image, new[] { shapeRectangle.Location, new PointF(shapeRectangle.X + shapeRectangle.Width, shapeRectangle.Y), new PointF(shapeRectangle.X, shapeRectangle.Y + shapeRectangle.Height) },
						new RectangleF(PointF.Empty, image.Size), GraphicsUnit.Pixel, imageAttributes);
				}
				finally
				{
					gc.UsedGraphics.Restore(savedGraphicsState);
				}
			}
		}
	}
}
