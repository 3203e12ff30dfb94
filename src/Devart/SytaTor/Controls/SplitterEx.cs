/*
 * A Splitter that drags with its own rubber-band frame. A left press captures the mouse and
 * records the start point and SplitPosition, each mouse move paints a frame on the parent at the
 * clamped new place, and a left release (or a move of the splitter itself) erases the frame and
 * sets SplitPosition from the mouse travel. Drawing uses a cached pattern brush with the PATINVERT
 * raster operation, so painting the same rectangle twice restores the original pixels.
 */
#region Using

using System.Windows.Forms;
using System.Drawing;

using Devart.SytaTor.Utils;

#endregion

namespace Devart.SytaTor.Controls
{
	public class SplitterEx: Splitter
	{
		#region Variables

		/// <summary>
		/// GDI raster operation that XORs the selected brush pattern with the destination pixels.
		/// </summary>
		private const int PATINVERT = 0x005A0049;

		private bool splitting;
		/// <summary>
		/// The frame currently on screen, in parent coordinates; Empty means nothing is drawn.
		/// </summary>
		private Rectangle windowRect = Rectangle.Empty;
		/// <summary>
		/// Pattern brush built on first use by GetBrush and freed in Dispose.
		/// </summary>
		private System.IntPtr hBrush = System.IntPtr.Zero;
		private Point mPos;
		private int oldPosition;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (hBrush != System.IntPtr.Zero)
				{
					JallaRel.Common.UnsafeNativeMethods.DeleteObject(hBrush);
					hBrush = System.IntPtr.Zero;
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Protected

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if ((e.Button == MouseButtons.Left))
				StartSplit();
			else
				base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ((e.Button == MouseButtons.Left) && (this.splitting))
				EndSplit();
			else
				base.OnMouseUp(e);
		}

		/// <summary>
		/// If the splitter moves during a drag, the drag ends and the frame is erased first,
		/// because the frame's coordinates no longer match.
		/// </summary>
		protected override void OnMove(System.EventArgs e)
		{
			if (this.splitting)
				EndSplit();
			base.OnMove(e);
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			if (this.splitting)
				DrawSplitWindow();
			else
				base.OnMouseMove(e);
		}

		#endregion

		#region Private
		private void StartSplit()
		{
			splitting = true;
			// Mono captures the mouse at the press, and its Splitter then reports its own drag
			// position: release it before reading.
			Capture = false;
			oldPosition = SplitPosition;
			JallaRel.Common.UnsafeNativeMethods.SetCapture(this.Handle);
			mPos = Control.MousePosition;
		}

		private void EndSplit()
		{
			this.splitting = false;
			JallaRel.Common.UnsafeNativeMethods.ReleaseCapture();
			// Without a drawn frame, for example a press and release with no mouse move,
			// SplitPosition stays unchanged.
			if (windowRect != Rectangle.Empty)
			{
				InvertRectangle(ref windowRect);
				windowRect = Rectangle.Empty;
				switch (this.Dock)
				{
					case DockStyle.Left:
						// For left or top docking the pane grows with the mouse travel, and for
						// right or bottom it shrinks; for example, dragging a right-docked
						// splitter from x 600 to 550 with an old position of 200 gives 200 - 550 +
						// 600 = 250.
						this.SplitPosition = (Control.MousePosition.X - mPos.X) + oldPosition;
						break;
					case DockStyle.Right:
						this.SplitPosition = (oldPosition - Control.MousePosition.X) + mPos.X;
						break;
					case DockStyle.Top:
						this.SplitPosition = (Control.MousePosition.Y - mPos.Y) + oldPosition;
						break;
					case DockStyle.Bottom:
						this.SplitPosition = (oldPosition - Control.MousePosition.Y) + mPos.Y;
						break;
				}
			}
		}

		private void DrawSplitWindow()
		{
			//back Rectangle sizes
			Size backSize = this.Parent.Size;
			// n = left coordiante new Rectangle
			int n = 0;
			// left or up border
			int min = 0;
			// right or down
			int max = 0;
			Rectangle newRect;
			switch (this.Dock)
			{
				case DockStyle.Left:
					Point temp1 = Control.MousePosition;
					n = (temp1.X - mPos.X) + this.Left;
					min = this.MinSize;
					max = backSize.Width - this.MinExtra - this.Width;
					break;
				case DockStyle.Right:
					Point temp2 = Control.MousePosition;
					n = (temp2.X - mPos.X) + this.Left;
					min = this.MinExtra;
					max = backSize.Width - this.MinSize - this.Width;
					break;
				case DockStyle.Top:
					Point temp3 = Control.MousePosition;
					n = (temp3.Y - mPos.Y) + this.Top;
					min = this.MinSize;
					max = backSize.Height - this.MinExtra - this.Height;
					break;
				case DockStyle.Bottom:
					n = (Control.MousePosition.Y - mPos.Y) + this.Top;
					min = this.MinExtra;
					max = backSize.Height - this.MinSize - this.Height;
					break;
			} // switch
			// Clamps n into the range min to max - 1; for example, a parent width of 500, MinExtra
			// 25 and splitter width 3 give max 472, so a left-docked frame stops at x 471.
			if (n < min)
				n = min;
			if (n >= max)
				n = max - 1;

			// initialize newRectalngle
			newRect = System.Drawing.Rectangle.Empty;
			switch (this.Dock)
			{
				case DockStyle.Top:
				case DockStyle.Bottom:
					newRect = new Rectangle(0, n, backSize.Width, this.Height);
					break;
				case DockStyle.Left:
				case DockStyle.Right:
					newRect = new Rectangle(n, 0, this.Width, backSize.Height);
					break;
			} // switch
			if (windowRect != newRect)
			{
				if (windowRect != Rectangle.Empty)
				{
					// Overlapping frames are updated by inverting only the strips that differ:
					// with the old frame at x 100 and the new one at x 102, both 4 wide, inverting
					// 100–102 erases and inverting 104–106 draws, leaving 102–106 painted.
					if (windowRect.IntersectsWith(newRect))
					{
						//show summary frame
						Rectangle rInv = windowRect;
						Rectangle rNew = newRect;

						switch (this.Dock)
						{
							case DockStyle.Left:
							case DockStyle.Right:
								if (windowRect.Left > newRect.Left)
								{
									rNew.Width = windowRect.Left - newRect.Left;
									rInv.X = newRect.Right;
									rInv.Width = windowRect.Right - newRect.Right;
								}
								else
								{
									rInv.Width = newRect.Left - windowRect.Left;
									rNew.X = windowRect.Right;
									rNew.Width = newRect.Right - windowRect.Right;
								}
								break;
							case DockStyle.Top:
							case DockStyle.Bottom:
								if (windowRect.Top > newRect.Top)
								{
									rNew.Height = windowRect.Top - newRect.Top;
									rInv.Y = newRect.Bottom;
									rInv.Height = windowRect.Bottom - newRect.Bottom;
								}
								else
								{
									rInv.Height = newRect.Top - windowRect.Top;
									rNew.Y = windowRect.Bottom;
									rNew.Height = newRect.Bottom - windowRect.Bottom;
								}
								break;
						}
						InvertRectangle(ref rInv);
						InvertRectangle(ref rNew);
					}
					else
					{
						//old frame
						InvertRectangle(ref windowRect);
						//new frame
						InvertRectangle(ref newRect);
					}
				}
				else
					InvertRectangle(ref newRect);
				// Whichever branch ran, the frame now on screen is exactly newRect.
				windowRect = newRect;
			}
		}

		private System.IntPtr GetBrush()
		{
			if (hBrush != System.IntPtr.Zero)
				return hBrush;
			byte[] bits = new byte[16]
			{
				57, 50, 68, 00, 34, 81, 84, 00, 
				26, 83, 20, 00, 137, 25, 112, 00
			};
			// Builds a 2x2, 32-bit bitmap from the byte table as the brush pattern; the bitmap is
			// deleted once the brush exists.
			System.IntPtr hBitmap = JallaRel.Common.UnsafeNativeMethods.CreateBitmap(2, 2, 1, 32, bits);
			JallaRel.Common.NativeMethods.LOGBRUSH lb = new JallaRel.Common.NativeMethods.LOGBRUSH();
			lb.lbColor = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Black);
			lb.lbStyle = (int)JallaRel.Common.NativeMethods.BrushStyle.BS_PATTERN;
			lb.lbHatch = hBitmap.ToInt32();
			hBrush = JallaRel.Common.UnsafeNativeMethods.CreateBrushIndirect(ref lb);
			JallaRel.Common.UnsafeNativeMethods.DeleteObject(hBitmap);
			return hBrush;
		}

		private void InvertRectangle(ref Rectangle rect)
		{
			// Paints on a DC obtained for the parent window, so rectangles are in parent client
			// coordinates; the previous brush is selected back before the DC is released.
			System.IntPtr hBrush = GetBrush();
			System.IntPtr hWnd = this.Parent.Handle;
			System.IntPtr hDC = JallaRel.Common.UnsafeNativeMethods.GetDCEx(hWnd, System.IntPtr.Zero,
				(int)(JallaRel.Common.NativeMethods.DCX.DCX_CACHE | JallaRel.Common.NativeMethods.DCX.DCX_LOCKWINDOWUPDATE));
			System.IntPtr hOldBrush = JallaRel.Common.UnsafeNativeMethods.SelectObject(hDC, hBrush);
			JallaRel.Common.UnsafeNativeMethods.BitBlt(hDC, rect.X, rect.Y, rect.Width, rect.Height, hDC, 0, 0, PATINVERT);
			JallaRel.Common.UnsafeNativeMethods.SelectObject(hDC, hOldBrush);
			JallaRel.Common.UnsafeNativeMethods.ReleaseDC(hWnd, hDC);
		}

		#endregion
	}
}
