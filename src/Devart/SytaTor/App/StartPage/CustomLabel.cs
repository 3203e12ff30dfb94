using System;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.Common;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.App.StartPage {
  /// <summary>
  /// Represents the label for start page.
  /// </summary>
  public class CustomLabel : Control {
	#region Fields

	private Image icon;
	private PaintEventHandler paintBackground;
	private bool autoSizeField = false;
	private int imageId = -1;

	#endregion
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the CustomLabel class.
	/// </summary>
	public CustomLabel() {
	  AutoSize = true;

	  // Called before the font is created below.
	  WinUtils.FixFPU();
	  
	  // The size is given in pixels, so the text does not grow with the screen's DPI setting.
	  Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
	  TabStop = false;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the image to display next to the label.
	/// </summary>
	public int ImageId {
	  get { return imageId; }
	  set {
		imageId = value;
		// The image is looked up once here for sizing; OnPaint looks it up again by id each time
		// it paints.
		icon = ServiceManager.Images.GetImage(imageId);
		UpdateSize();
	  }
	}

	/// <summary>
	/// Gets the icon.
	/// </summary>
	public Image Icon {
	  get { return icon; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the label should resize to fit its content.
	/// </summary>
	public override bool AutoSize {
	  get { return autoSizeField; }
	  set {
		autoSizeField = value;
		if(autoSizeField)
		  UpdateSize();
	  }
	}

	/// <summary>
	/// Gets or sets the caption.
	/// </summary>
	public override string Text {
	  get { return base.Text; }
	  set {
		base.Text = value;
		UpdateSize();
	  }
	}

	/// <summary>
	/// Gets or sets the font.
	/// </summary>
	public override Font Font {
	  get { return base.Font; }
	  set {
		base.Font = value;
		UpdateSize();
	  }
	}
	#endregion
	#region Protected Methods

	/// <summary>
	/// Calculates the size of the control.
	/// </summary>
	/// <returns>Calculated size.</returns>
	protected Size CalculateSize() {
	  // Reading Handle creates the window handle if it does not exist yet, so setting Text or Font
	  // on a new label does that early.
	  Graphics graphics = Graphics.FromHwnd(Handle);
	  Size rSize = GetTextExt(graphics);
	  graphics.Dispose();
	  if(icon != null) {
		// The 4 pixels are the gap between icon and text; a 16-wide icon beside 60-wide text gives
		// 80.
		rSize.Width += icon.Width + 4;
		if(icon.Height > rSize.Height) rSize.Height = icon.Height;
	  }
	  return rSize;
	}

	/// <summary>
	/// Gets the size of label text.
	/// </summary>
	/// <param name="g">Graphics to measure.</param>
	/// <returns>Label text size.</returns>
	protected Size GetTextExt(Graphics g) {
	  SizeF textSize = g.MeasureString(Text, Font, int.MaxValue);
	  // Truncation can drop up to one pixel of the measured width.
	  return new Size((int) textSize.Width, (int) textSize.Height);
	}

	/// <summary>
	/// Gets the label text color.
	/// </summary>
	/// <returns>Text color.</returns>
	protected virtual Color GetTextColor() {
	  return ForeColor;
	}
	#endregion
	#region Private Methods

	private void UpdateSize() {
	  if(autoSizeField)
		Size = CalculateSize();
	}
	#endregion
	#region Event Raising Methods

	/// <summary>
	/// Raises the <b>SizeChanged</b> event.
	/// </summary>
	/// <param name="e">Event arguments.</param>
	protected override void OnSizeChanged(EventArgs e) {
	  base.OnSizeChanged(e);
	  // Resizing recomputes the size when auto-size is on, so the label snaps back to fit its
	  // content.
	  UpdateSize();
	}

	/// <summary>
	/// Raises the <b>PaintBackground</b> event and paints the label.
	/// </summary>
	/// <param name="e">Event arguments.</param>
	protected override void OnPaint(PaintEventArgs e) {
	  if(paintBackground != null)
		paintBackground(this, e);
	  int offset = 0;
	  if(imageId >= 0) {
		Image image = ServiceManager.Images.GetImage(imageId);
		if(image != null) {
		  // The icon is centered vertically within the whole control, not the area being
		  // repainted.
		  e.Graphics.DrawImage(image, 0, (Height - image.Height) / 2, image.Width, image.Height);
		  offset = image.Width + 4;
		}
	  }
	  Size textSize = GetTextExt(e.Graphics);
	  SolidBrush b = new SolidBrush(GetTextColor());
	  e.Graphics.DrawString(Text, Font, b, offset, (Height - textSize.Height) / 2);
	  b.Dispose();
	}

	/// <summary>
	/// Processes Windows messages.
	/// </summary>
	/// <param name="m">The windows <see cref="Message"/>.</param>
	protected override void WndProc(ref Message m) {
	  if(m.Msg == NativeMethods.WM_PAINT) {
		Rectangle updateRect = Rectangle.Empty;
		if(UnsafeNativeMethods.GetUpdateRect(Handle, ref updateRect, 0) != 0) {
		  NativeMethods.PAINTSTRUCT ps = new NativeMethods.PAINTSTRUCT();
		  IntPtr hdc = UnsafeNativeMethods.BeginPaint(Handle, ref ps);
		  if(hdc != IntPtr.Zero) {
			// An empty update rectangle is treated as the whole client area so a full repaint
			// still happens.
			if(updateRect.Size == Size.Empty)
			  updateRect = new Rectangle(Point.Empty, Size);
			Graphics g = Graphics.FromHdc(hdc);
			OnPaint(new PaintEventArgs(g, updateRect));
			g.Dispose();
		  }
		  // EndPaint runs even when BeginPaint gave no device context, to finish the paint cycle
		  // it began.
		  UnsafeNativeMethods.EndPaint(Handle, ref ps);
		  m.Result = new IntPtr(0);
		  return;
		}
	  }
	  if(m.Msg == NativeMethods.WM_ERASEBKGND) {
		// When a PaintBackground handler exists, erasing is skipped and OnPaint lets that handler
		// draw the background, avoiding a flash.
		if(paintBackground == null) {
		  Graphics g = Graphics.FromHwnd(m.HWnd);
		  SolidBrush b = new SolidBrush(BackColor);
		  g.FillRectangle(b, new Rectangle(Point.Empty, Size));
		  b.Dispose();
		  g.Dispose();
		}
		m.Result = new IntPtr(0);
		return;
	  }
	  base.WndProc(ref m);
	}
	#endregion

	#region Events

	/// <summary>
	/// Raised when the background of the control is painted.
	/// </summary>
	public event PaintEventHandler PaintBackground {
	  add { paintBackground += value; }
	  remove { paintBackground -= value; }
	}

	#endregion
  }
}
