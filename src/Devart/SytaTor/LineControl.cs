/*
 * Draws a two-pixel horizontal separator that cannot take focus: a dark system line over a light
 * one at the vertical middle, redrawn when resized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// A horizontal etched line that separates groups of controls.
	/// </summary>
	public class LineControl : Control
	{
		public LineControl()
		{
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			TabStop = false;
			Height = 2;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// With the default Height of 2, y is 0, so the dark line is at row 0 and the light one
			// at row 1.
			int y = Height / 2 - 1;
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, Width, y);
			e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, y + 1, Width, y + 1);
		}
	}
}
