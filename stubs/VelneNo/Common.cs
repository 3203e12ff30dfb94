// Stand-in for VelneNo.Common: ranges, the painter over a Graphics, border style, shared constants.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VelneNo.Common
{
	public enum EditBorderStyle
	{
		None,
		Fixed3D
	}

	public interface IRange
	{
		Point StartPoint { get; set; }
		Point EndPoint { get; set; }
	}

	public class Range : IRange
	{
		public Range(Point startPoint, Point endPoint)
		{
			StartPoint = startPoint;
			EndPoint = endPoint;
		}

		public Point StartPoint { get; set; }
		public Point EndPoint { get; set; }
	}

	public class RangeList : ArrayList
	{
		private ArrayList topRange = new ArrayList();

		protected ArrayList TopRange => topRange;

		protected IRange FindRange(Point point, IComparer comparer)
		{
			foreach (VelneNo.Editor.SortRange sortRange in topRange)
			{
				if (comparer.Compare(sortRange, point) == 0)
					return sortRange.Range;
			}
			return null;
		}

		protected virtual bool UpdatePosition(IRange range, int x, int y, int deltaX, int deltaY)
		{
			// Text inserted at a range's start joins the range, so a range typed over keeps the new text.
			bool inserted = deltaY > 0 || (deltaY == 0 && deltaX > 0);
			Point start = inserted && range.StartPoint == new Point(x, y) ? range.StartPoint : Shift(range.StartPoint, x, y, deltaX, deltaY);
			Point end = Shift(range.EndPoint, x, y, deltaX, deltaY);
			bool changed = start != range.StartPoint || end != range.EndPoint;
			range.StartPoint = start;
			range.EndPoint = end;
			return changed;
		}

		public void PositionChanged(int x, int y, int deltaX, int deltaY)
		{
			foreach (IRange range in this)
				UpdatePosition(range, x, y, deltaX, deltaY);
		}

		private static Point Shift(Point p, int x, int y, int deltaX, int deltaY)
		{
			if (p.Y > y)
				p.Y += deltaY;
			else if (p.Y == y && p.X >= x)
			{
				p.X += deltaX;
				p.Y += deltaY;
			}
			return p;
		}
	}

	public interface IPainter
	{
		Color ForeColor { get; set; }
		int FontHeight { get; }
		int FontWidth { get; }
		void BeginPaint(Graphics graphics);
		void EndPaint();
		void Transform(int x, int y, float scaleX, float scaleY);
		void EndTransform();
		int StringWidth(string text);
		int StringWidth(string text, int pos, int len);
		int CharWidth(char ch, int count);
		void DrawLine(int x1, int y1, int x2, int y2);
		void DrawWave(Rectangle rect, Color color);
		void ExcludeClipRect(Rectangle rect);
	}

	public class Painter : IPainter
	{
		private Font font;
		private Graphics graphics;
		private GraphicsState transformState;
		private int fontHeight;
		private int fontWidth;

		public Painter(Font font) => Font = font;

		public Graphics Graphics => graphics;

		public Font Font
		{
			get { return font; }
			set
			{
				font = value;
				fontHeight = font.Height;
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bitmap))
					fontWidth = Math.Max(1, (int)Math.Round(g.MeasureString(new string('M', 20), font, PointF.Empty, StringFormat.GenericTypographic).Width / 20));
			}
		}

		public Color ForeColor { get; set; }
		public int FontHeight { get { return fontHeight; } }
		public int FontWidth { get { return fontWidth; } }

		public void BeginPaint(Graphics graphics) => this.graphics = graphics;

		public void EndPaint() => graphics = null;

		public void Transform(int x, int y, float scaleX, float scaleY)
		{
			transformState = graphics.Save();
			graphics.TranslateTransform(x, y);
			graphics.ScaleTransform(scaleX, scaleY);
		}

		public void EndTransform()
		{
			if (transformState != null)
				graphics.Restore(transformState);
			transformState = null;
		}

		public int StringWidth(string text) => text.Length * fontWidth;

		public int StringWidth(string text, int pos, int len) => Math.Max(0, Math.Min(len, text.Length - pos)) * fontWidth;

		public int CharWidth(char ch, int count) => count * fontWidth;

		public void DrawLine(int x1, int y1, int x2, int y2)
		{
			using (Pen pen = new Pen(ForeColor))
				graphics.DrawLine(pen, x1, y1, x2, y2);
		}

		public void DrawWave(Rectangle rect, Color color)
		{
			int y = rect.Bottom - 2;
			using (Pen pen = new Pen(color))
			{
				for (int x = rect.Left; x < rect.Right - 1; x += 2)
					graphics.DrawLine(pen, x, y + ((x - rect.Left) % 4 == 0 ? 0 : 1), x + 2, y + ((x - rect.Left) % 4 == 0 ? 1 : 0));
			}
		}

		public void ExcludeClipRect(Rectangle rect) => graphics.ExcludeClip(rect);

		public void DrawText(string text, Color color, int x, int y) => TextRenderer.DrawText(graphics, text, font, new Point(x, y), color, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);

		public void FillRectangle(Color color, Rectangle rect)
		{
			using (SolidBrush brush = new SolidBrush(color))
				graphics.FillRectangle(brush, rect);
		}
	}

	public static class Consts
	{
		public static readonly Color DefaultControlBackColor = SystemColors.Window;
	}

	public delegate IntPtr HookHandler(int code, IntPtr wparam, IntPtr lparam);

	public static class OSUtils
	{
		public const int WM_MOUSEMOVE = 0x200;

		public static IntPtr SetMouseHook(HookHandler hook) => IntPtr.Zero;

		public static void ReleaseHook(IntPtr hook)
		{
		}

		public static IntPtr CallNextHook(IntPtr hook, int code, IntPtr wparam, IntPtr lparam) => IntPtr.Zero;

		public static IntPtr GetMouseHookHandle(IntPtr lparam, ref Point point)
		{
			point = Control.MousePosition;
			return IntPtr.Zero;
		}

		public static bool IsMouseMsg(int msg) => msg >= 0x201 && msg <= 0x20D;
	}
}
