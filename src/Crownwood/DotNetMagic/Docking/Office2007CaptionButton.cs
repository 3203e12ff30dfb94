/*
 * Paints a caption button's background with the same gradient as the Office 2007 caption that owns
 * it, so the button blends into the bar behind it. The gradient is defined over the caption's
 * whole client rectangle, shifted by the button's own Left and Top, and then only the button's
 * client area is filled. This makes the button show exactly the slice of the caption gradient that
 * lies beneath it. The colors come from the same choice the caption's own OnPaint makes: focus of
 * the parent window, then the docking manager's default-color flags.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Docking
{
	[ToolboxItem(false)]
	public class Office2007CaptionButton : ButtonWithStyle
	{
        #region "Instance Fields"

        /// <summary>
        /// Owning caption; it supplies the area, the parent window focus state and the docking
        /// manager settings used for colors.
        /// </summary>
        private WindowDetailCaptionOffice2007 _caption;

        #endregion
        public Office2007CaptionButton(WindowDetailCaptionOffice2007 caption)
		{
			_caption = caption;
		}
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Moves the caption rectangle into button coordinates. For example, a button at Left
            // 183 gets a fill origin of X = -183, so its gradient continues the caption's
            // gradient.
            Rectangle fillRect = _caption.ClientRectangle;
            fillRect.X -= Left;
            fillRect.Y -= Top;

            // Get appropiate colors to use for color blending
            Color colorLight;
            Color colorDark;

            bool containsFocus = false;
            if (_caption.ParentWindow != null)
                containsFocus = _caption.ParentWindow.ContainsFocus;

            if (containsFocus)
            {
                if (_caption.DockingManager.DefaultActiveColor)
                {
                    colorLight = Office2007ColorTable.CheckedActiveLight(_caption.DockingManager.Style);
                    colorDark = Office2007ColorTable.CheckedActiveDark(_caption.DockingManager.Style);
                }
                else
                {
                    colorLight = ControlPaint.Light(_caption.DockingManager.ActiveColor);
                    colorDark = ControlPaint.Dark(_caption.DockingManager.ActiveColor);
                }
            }
            else
            {
                if (_caption.DockingManager.DefaultBackColor)
                {
                    colorLight = Office2007ColorTable.TitleActiveLight(_caption.DockingManager.Style);
                    colorDark = Office2007ColorTable.TitleActiveDark(_caption.DockingManager.Style);
                }
                else
                {
                    colorLight = ControlPaint.Light(_caption.DockingManager.BackColor);
                    colorDark = ControlPaint.Dark(_caption.DockingManager.BackColor);
                }
            }

            // If drawing onto caption along the left edge then set angle vertical, else use
            // horizontal angle of elaboration
            float angle = 90.0f;

            // A parent docked Left is the vertical side caption. Angle 0 blends left to right,
            // which matches the angle the caption uses when it paints itself in that mode.
            if ((Parent != null) && (Parent.Dock == DockStyle.Left))
                angle = 0.0f;

            // LinearGradientBrush rejects an empty rectangle, so nothing is painted while the
            // caption has no size.
            if ((fillRect.Width > 0) && (fillRect.Height > 0))
            {
                using(LinearGradientBrush brush = new LinearGradientBrush(fillRect, colorLight, 
                                colorDark, angle))
                {
                    // Only the button's own client area is filled. The brush extent still spans
                    // the whole caption.
                    pevent.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }
    }
}
