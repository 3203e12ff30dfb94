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
	/// Caption button for the Office 2003 style that paints the caption's colours and bell-shaped
	/// blend behind itself, so the button blends into the bar.
	/// </summary>
	[ToolboxItem(false)]
	public class Office2003CaptionButton : ButtonWithStyle
	{
		// Instance fields
		private WindowDetailCaptionOffice2003 _owner;

		// Instance constructor
		public Office2003CaptionButton(WindowDetailCaptionOffice2003 caption)
		{
			_owner = caption;
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// We need to cover the background area that we are drawing into
			Rectangle target = _owner.ClientRectangle;
			// Move the caption's rectangle into this button's coordinates so the gradient
			// continues seamlessly across the button.
			target.X -= Left;
			target.Y -= Top;

			// Calculate colors to use for drawing
			Color startColor, endColor;
			bool active = false;
			if (_owner.ParentWindow != null)
				active = _owner.ParentWindow.ContainsFocus;
			// Colour rules match the caption's OnPaint, so both gradients agree in every focus and
			// colour setting.
			if (active)
			{
				if (_owner.DockingManager.DefaultActiveColor)
				{
					startColor = _owner.ColorDetails.CaptionSelectColor1;
					endColor = _owner.ColorDetails.CaptionSelectColor2;
				}
				else
				{
					Color activeColor = _owner.DockingManager.ActiveColor;
					startColor = ControlPaint.Light(activeColor);
					endColor = ControlPaint.Dark(activeColor);
				}
			}
			else
			{
				if (_owner.DockingManager.DefaultBackColor)
				{
					startColor = _owner.ColorDetails.CaptionColor1;
					endColor = _owner.ColorDetails.CaptionColor2;
				}
				else
				{
					Color backColor = _owner.DockingManager.BackColor;
					startColor = ControlPaint.Light(backColor);
					endColor = ControlPaint.Dark(backColor);
				}
			}

			// Is the caption displayed down the left docking edge (gradient is 
			// from left to right else top to bottom)
			float gradientOrientation = 90f;
			// Parent.Dock is Left for a side caption, which makes the gradient run horizontally.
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
				{
					// Create a color blend that leans towards a selected focus color
					backgroundBrush.SetSigmaBellShape(1.0f, 1.0f);
					
					// The full-caption gradient is clipped to this button's own area.
					pevent.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
				}
			}
		}
	}
}
