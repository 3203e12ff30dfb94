// Stand-in for Crownwood.DotNetMagic.Controls.ButtonWithStyle: a flat image button with hot and pushed looks.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
	public class ButtonWithStyle : Control
	{
		private Image _image;
		private ImageAttributes _imageAttributes;
		private VisualStyle _style = VisualStyle.Office2003;
		private ButtonStyle _buttonStyle = ButtonStyle.Normal;
		private bool _pushed;
		private bool _hot;
		private bool _down;

		public ButtonWithStyle()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			TabStop = false;
		}

		public Image Image
		{
			get { return _image; }
			set { _image = value; Invalidate(); }
		}

		public ImageAttributes ImageAttributes
		{
			get { return _imageAttributes; }
			set { _imageAttributes = value; Invalidate(); }
		}

		public VisualStyle Style
		{
			get { return _style; }
			set { _style = value; Invalidate(); }
		}

		public ButtonStyle ButtonStyle
		{
			get { return _buttonStyle; }
			set { _buttonStyle = value; Invalidate(); }
		}

		public bool Pushed
		{
			get { return _pushed; }
			set { _pushed = value; Invalidate(); }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_hot = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_hot = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			_down = e.Button == MouseButtons.Left;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_down = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle frame = new Rectangle(0, 0, Width - 1, Height - 1);
			if (_pushed || _down || _hot)
			{
				Color fill = (_pushed || _down) ? Color.FromArgb(120, SystemColors.Highlight) : Color.FromArgb(60, SystemColors.Highlight);
				using (Brush brush = new SolidBrush(fill))
					e.Graphics.FillRectangle(brush, frame);
				e.Graphics.DrawRectangle(SystemPens.Highlight, frame);
			}
			if (_image != null)
			{
				int x = (Width - _image.Width) / 2 + (_down ? 1 : 0);
				int y = (Height - _image.Height) / 2 + (_down ? 1 : 0);
				e.Graphics.DrawImage(_image, new Rectangle(x, y, _image.Width, _image.Height), 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, _imageAttributes);
			}
			base.OnPaint(e);
		}
	}
}
