// Stand-in for Crownwood.DotNetMagic.Common: visual styles, colour tables and drawing helpers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Common
{
	public enum VisualStyle
	{
		IDE,
		Standard,
		Office2003,
		Office2007,
		Office2010,
		Skin
	}

	public enum ButtonStyle
	{
		Normal
	}

	public enum OfficeColor
	{
		Disable
	}

	public enum OfficeStyle
	{
		LightEnhanced
	}

	public static class ColorHelper
	{
		public static Color MergeColors(Color color1, float percent1, Color color2, float percent2)
		{
			return Color.FromArgb(
				Clamp(color1.R * percent1 + color2.R * percent2),
				Clamp(color1.G * percent1 + color2.G * percent2),
				Clamp(color1.B * percent1 + color2.B * percent2));
		}

		private static int Clamp(float value)
		{
			return Math.Max(0, Math.Min(255, (int)value));
		}
	}

	public static class DrawHelper
	{
		public static void DrawReverseString(Graphics g, string text, Font font, Rectangle rect, Brush brush, StringFormat format)
		{
			GraphicsState state = g.Save();
			using (StringFormat horizontal = (StringFormat)format.Clone())
			{
				horizontal.FormatFlags &= ~StringFormatFlags.DirectionVertical;
				g.TranslateTransform(rect.Left, rect.Bottom);
				g.RotateTransform(-90f);
				g.DrawString(text, font, brush, new RectangleF(0, 0, rect.Height, rect.Width), horizontal);
			}
			g.Restore(state);
		}
	}

	public static class ResourceHelper
	{
		public static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize, Point transparentPixel)
		{
			ImageList images = new ImageList();
			images.ImageSize = imageSize;
			images.ColorDepth = ColorDepth.Depth24Bit;
			Assembly assembly = (assemblyType ?? typeof(ResourceHelper)).Assembly;
			Stream stream = assembly.GetManifestResourceStream(imageName) ?? typeof(ResourceHelper).Assembly.GetManifestResourceStream(imageName);
			Bitmap strip = stream != null ? new Bitmap(stream) : new Bitmap(imageSize.Width * 8, imageSize.Height);
			images.TransparentColor = strip.GetPixel(transparentPixel.X, transparentPixel.Y);
			images.Images.AddStrip(strip);
			return images;
		}
	}

	public static class Office2007ColorTable
	{
		public static Color CheckedActiveLight(VisualStyle style) { return Color.FromArgb(255, 217, 170); }
		public static Color CheckedActiveDark(VisualStyle style) { return Color.FromArgb(255, 187, 110); }
		public static Color TitleActiveLight(VisualStyle style) { return Color.FromArgb(227, 239, 255); }
		public static Color TitleActiveDark(VisualStyle style) { return Color.FromArgb(175, 210, 255); }
		public static Color TitleActiveTextColor(VisualStyle style) { return Color.FromArgb(21, 66, 139); }
		public static Color BorderColor(VisualStyle style) { return Color.FromArgb(101, 147, 207); }
		public static Color StatusBarGripDark(VisualStyle style) { return Color.FromArgb(86, 125, 176); }
		public static Color StatusBarGripLight(VisualStyle style) { return Color.White; }

		public static Color TabActiveTextColor(VisualStyle style, OfficeStyle officeStyle)
		{
			return Color.Black;
		}
	}

	public class ColorDetails : IDisposable
	{
		private Color _caption1, _caption2, _select1, _select2, _spot1, _spot2;

		public ColorDetails()
		{
			Reset();
		}

		public Color CaptionColor1 { get { return _caption1; } }
		public Color CaptionColor2 { get { return _caption2; } }
		public Color CaptionSelectColor1 { get { return _select1; } }
		public Color CaptionSelectColor2 { get { return _select2; } }
		public Color SpotColor1 { get { return _spot1; } }
		public Color SpotColor2 { get { return _spot2; } }

		public void Reset()
		{
			_caption1 = ControlPaint.LightLight(SystemColors.InactiveCaption);
			_caption2 = SystemColors.InactiveCaption;
			_select1 = Color.FromArgb(255, 242, 200);
			_select2 = Color.FromArgb(255, 212, 151);
			_spot1 = SystemColors.ControlDark;
			_spot2 = SystemColors.ControlLightLight;
		}

		public void Dispose()
		{
		}
	}

	public static class CommandDraw
	{
		public static void DrawHandles(Graphics g, VisualStyle style, Rectangle rect, Color dark, Color light, bool vertical)
		{
			using (Brush darkBrush = new SolidBrush(dark))
			using (Brush lightBrush = new SolidBrush(light))
			{
				int length = vertical ? rect.Height : rect.Width;
				int across = (vertical ? rect.Width : rect.Height) / 2 - 1;
				for (int pos = 3; pos + 2 < length - 2; pos += 4)
				{
					int x = vertical ? rect.X + across : rect.X + pos;
					int y = vertical ? rect.Y + pos : rect.Y + across;
					g.FillRectangle(lightBrush, x + 1, y + 1, 2, 2);
					g.FillRectangle(darkBrush, x, y, 2, 2);
				}
			}
		}
	}

	public class UseClearTypeGridFit : IDisposable
	{
		private Graphics _graphics;
		private TextRenderingHint _old;

		public UseClearTypeGridFit(Graphics g)
		{
			_graphics = g;
			_old = g.TextRenderingHint;
			g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
		}

		public void Dispose()
		{
			_graphics.TextRenderingHint = _old;
		}
	}
}
