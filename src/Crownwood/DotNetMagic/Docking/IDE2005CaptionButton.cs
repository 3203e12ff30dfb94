using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>
	/// Caption button that paints the caption's own gradient behind itself, so the button looks
	/// like part of the caption bar rather than a separate box.
	/// </summary>
	[ToolboxItem(false)]
	public class IDE2005CaptionButton : ButtonWithStyle
	{
		// Instance fields
		private WindowDetailCaptionIDE2005 _owner;

		// Instance constructor
		public IDE2005CaptionButton(WindowDetailCaptionIDE2005 caption)
		{
			_owner = caption;
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// We need to cover the background area that we are drawing into
			Rectangle target = _owner.ClientRectangle;
			// Shift the caption's rectangle into this button's coordinates so the gradient lines
			// up with the one painted by the caption.
			target.X -= Left;
			target.Y -= Top;
			// Is the button in an active window caption?
			bool active = false;
			if (_owner.ParentWindow != null)
				active = _owner.ParentWindow.ContainsFocus;
			// If not active, draw background of this button to be larger so that it
			// covers and buttons displayed to the left of this button
			if (!active)
				target.Width += 15;
			// Calculate colors to use for drawing
			Color startColor, endColor;
			if (active)
			{
				Color activeColor = _owner.DockingManager.ActiveColor;
				// Active colours come from the system highlight colour, so the manager's active
				// colour read just above does not affect this button.
				startColor = ControlPaint.Light(SystemColors.Highlight);
				endColor = SystemColors.Highlight;
			}
			else
			{
				// Inactive background is a flat half-and-half mix of Control and ControlDark, so
				// start and end colours are equal.
				startColor = ColorHelper.MergeColors(SystemColors.Control, 0.5f, SystemColors.ControlDark, 0.5f);
				endColor = startColor;
			}
			// Is the caption displayed down the left docking edge (gradient is 
			// from left to right else top to bottom)
			float gradientOrientation = 90f;
			// A caption docked Left runs down a side edge, so the gradient runs left to right (0
			// degrees) instead of top to bottom (90 degrees).
			if ((Parent != null) && (Parent.Dock == DockStyle.Left))
				gradientOrientation = 0f;
			// Only draw if the target area is valid
			if ((target.Width > 0) && (target.Height > 0))
			{
				// Draw gradient filled background for whole button
				using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(
					target,
					startColor,
					endColor,
					gradientOrientation))
					pevent.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
			}
		}
	}
}
