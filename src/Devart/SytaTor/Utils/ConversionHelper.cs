/*
 * Turns a Size or Point into "a,b" text and back with the invariant culture, so the text reads the
 * same on any locale. Both parse methods share one private parser.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Sizes and points as "a,b" text, independent of the culture.
	/// </summary>
	public static class ConversionHelper
	{
		public static string SizeToString(Size size)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1}", size.Width, size.Height);
		}

		public static string PointToString(Point point)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y);
		}

		public static Size StringToSize(string text)
		{
			int[] values = Parse(text);
			return new Size(values[0], values[1]);
		}

		public static Point StringToPoint(string text)
		{
			int[] values = Parse(text);
			return new Point(values[0], values[1]);
		}

		private static int[] Parse(string text)
		{
			// Only the first two comma-separated parts are read, each trimmed, so " 10, 20 " gives
			// 10 and 20 and any further parts are ignored. Text without a comma throws
			// IndexOutOfRangeException, and a non-numeric part throws FormatException.
			string[] parts = text.Split(',');
			return new int[] { int.Parse(parts[0].Trim(), CultureInfo.InvariantCulture), int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture) };
		}
	}
}
