/*
 * Narrows a Graphics clip to the overlap of its current clip and a path or region while the object
 * lives. Dispose restores the saved clip, so wrap its use in a using block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Crownwood.DotNetMagic.Common
{
	public class UseClipping : IDisposable
	{
		private Graphics graphics;

		private Region previousClip;

		public UseClipping(Graphics g, GraphicsPath path)
		{
			graphics = g;
			previousClip = g.Clip;
			Region region = previousClip.Clone();
			region.Intersect(path);
			graphics.Clip = region;
		}

		public UseClipping(Graphics g, Region region)
		{
			graphics = g;
			previousClip = g.Clip;
			Region region2 = previousClip.Clone();
			region2.Intersect(region);
			graphics.Clip = region2;
		}

		public void Dispose()
		{
			graphics.Clip = previousClip;
		}
	}
}
