using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>
	/// Caption bar in the Office 2003 style: a gradient title with a dotted drag handle, and close,
	/// auto-hide and maximize buttons, drawn either along the top or down the left side.
	/// </summary>
	public class WindowDetailCaptionOffice2003 : WindowDetailCaption
	{
		// All fields set in static constructor
		private static ImageList _images;
		/// <summary>
		/// Shared by every instance and reset by each ApplyCaptionFont call, so the most recent
		/// font applied to any caption sets the size used by all of them.
		/// </summary>
		private static int _heightMax;

		// Constants for images
		private const int _iconWidth = 12;
		private const int _iconHeight = 11;
		/// <summary>
		/// Order must match the image order in the bitmap strip loaded by the static constructor.
		/// </summary>
		private enum ImageIndex
		{
			Close,
			EnabledVerticalMax,
			EnabledVerticalMin,
			AutoHide,
			AutoShow
		}

		// Constants for drawing
		private const int _buttonWidth = 14;
		private const int _buttonHeight = 13;
		private const int _dragHandlePixelBorder = 3;
		private const int _dragHandlePixelWidth = 6;

		// Instance fields
		private bool _atEdge;
		private ColorDetails _details;

		// Static constructor
		static WindowDetailCaptionOffice2003()
		{
			// The strip is sliced into 12x11 images, indexed by ImageIndex.
			_images = ResourceHelper.LoadBitmapStrip(typeof(WindowDetailCaptionIDE),
													 "Crownwood.DotNetMagic.Resources.ImagesCaptionOffice2003.bmp",
													 new Size(_iconWidth, _iconHeight),
													 new Point(0, 0));
		}

		// Instance constructor
		public WindowDetailCaptionOffice2003(DockingManager manager, WindowContent wc, EventHandler closeHandler,
				EventHandler restoreHandler, EventHandler invertAutoHideHandler, 
				ContextHandler contextHandler) : 
			base(manager, wc, new Size(_heightMax, _heightMax), 
				 closeHandler, restoreHandler, invertAutoHideHandler, contextHandler)
		{
			// Create new color details class
			_details = new ColorDetails();

			// Default to caption along top
			_atEdge = false;
			
			// Create a font object to calculate correct size
			ApplyCaptionFont(manager.CaptionFont);

			// Hook into system defined color changes
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnColorsChanged);
		}
		
		public ColorDetails ColorDetails
		{
			get { return _details; }
		}	
		
		/// <summary>
		/// Apply the base handling first, then the style-specific reaction to the changed setting.
		/// </summary>
		public override void PropogateNameValue(PropogateName name, object value)
		{
			base.PropogateNameValue(name, value);
			
			switch(name)
			{
				case PropogateName.CaptionFont:
					// Must calculate correct height again but we can only use
					// this font to do this if we create a temp Graphics object
					ApplyCaptionFont((Font)value);
					break;
				case PropogateName.ActiveTextColor:
				case PropogateName.InactiveTextColor:
					// Replace the settings held in the raw images
					DefineButtonRemapping();
					Invalidate();
					break;
			}
		}

		public override void WindowGotFocus()
		{
			// Must adjust the button attributes to get drawn highlighted!
			ApplyButtonImageAttributes();
			Invalidate();
		}

		public override void WindowLostFocus()
		{
			// Must adjust the button attributes to get drawn lowlighted!
			ApplyButtonImageAttributes();
			Invalidate();
		}
	
		public override void NotifyFullTitleText(string title)
		{
			// Must represent the full title of the Window if possible
			Text = title;
			Invalidate();
		}

		/// <summary>
		/// Windows docked top or bottom put the caption on the left edge when side captions are
		/// allowed, which keeps the vertical space for content. Floating and side-docked windows
		/// always use a top caption.
		/// </summary>
		public override void ParentStateChanged(State newState)
		{
			switch(newState)
			{
				case State.DockTop:
				case State.DockBottom:
					// Do we use code paths to allow for side captions?
					if (DockingManager.AllowSideCaptions)
					{
						_atEdge = true;
						Dock = DockStyle.Left;
					}
					else
					{
						_atEdge = false;
						Dock = DockStyle.Top;
					}
					break;
				case State.Floating:
				case State.DockLeft:
				case State.DockRight:
					_atEdge = false;
					Dock = DockStyle.Top;
					break;
			}

			// Remember if content window is floating so we can respond 
			// later when it is requested to AutoShow the window away again 
			_floating = (ParentWindow.State == State.Floating);
			
			// Need to change button layout
			RecalculateButtons();
			Invalidate();
		}

		public override void RemovedFromParent(Window parent)
		{
			// Reverses the increase made in AddedToParent. It uses the current _heightMax, so the
			// two only cancel out if the font has not changed in between.
			if ((parent != null) && (Dock != DockStyle.None))
			{
				// Adjust the minimum size for a Window while we are docked
				// so that we can control the visible size when we are not floating
				Size ms = parent.MinimalSize;
				// A side caption takes width from the window, while a top caption takes height.
				if (Dock == DockStyle.Left)
					ms.Width -= _heightMax;
				else
					ms.Height -= _heightMax;
				parent.MinimalSize = ms;
			}			
		}

		public override void AddedToParent(Window parent)
		{
			if ((parent != null) && (Dock != DockStyle.None))
			{
				// Adjust the minimum size for a Window while we are docked
				// so that we can control the visible size when we are not floating
				Size ms = parent.MinimalSize;
				// Reserve room for the caption in the window's minimum size. For example, with a
				// 14-pixel font height the caption is 24 pixels, so the minimum height grows by
				// 24.
				if (Dock == DockStyle.Left)
					ms.Width += _heightMax;
				else
					ms.Height += _heightMax;
				parent.MinimalSize = ms;
			}
		}

		protected override ImageList Images
		{
			get { return _images; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(OnColorsChanged);
				_details.Dispose();
			}
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only show the move cursor while the owning form has focus.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Form form = FindForm();
			if (form != null && form.ContainsFocus)
			{
				// Does this point lie on either drag handle?
				if ((!_atEdge && (e.X < (_dragHandlePixelBorder + _dragHandlePixelWidth))) ||
					(_atEdge && (e.Y > (Height - _dragHandlePixelBorder - _dragHandlePixelWidth))))
					Cursor = Cursors.SizeAll;
				else
					Cursor = Cursors.Default;
			}
			else
				Cursor = Cursors.Default;
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Cursor = Cursors.Default;
			base.OnMouseLeave (e);
		}		
		
		protected override void DefineButtonRemapping()
		{
			// Both tables map the same source colour, black, so the only difference between them
			// is the colour each one produces.
			System.Drawing.Imaging.ColorMap activeColorMap = new ColorMap();
			System.Drawing.Imaging.ColorMap inactiveColorMap = new ColorMap();
			
			// Remap the old text color into new active text color
			activeColorMap.OldColor = Color.Black;
			activeColorMap.NewColor = DockingManager.ActiveTextColor;
			
			// Remap the old text color into new inactive text color
			inactiveColorMap.OldColor = Color.Black;
			inactiveColorMap.NewColor = DockingManager.InactiveTextColor;
			
			// The check attributes are for the focused state and the non-check attributes are for
			// the unfocused state. ApplyButtonImageAttributes picks between them.
			_checkImageAttrs.SetRemapTable(new ColorMap[]{activeColorMap}, ColorAdjustType.Bitmap);
			_nonCheckImageAttrs.SetRemapTable(new ColorMap[]{inactiveColorMap}, ColorAdjustType.Bitmap);
		}

		protected override void OnAddMaximizeInterface()
		{
			// If we have created a maximize button then correct its attributes
			if (_buttonMax != null)
			{
				_buttonMax.Size = new Size(_buttonWidth, _buttonHeight);
				_buttonMax.Style = VisualStyle.Office2003;
				_buttonMax.ImageAttributes = _nonCheckImageAttrs;
				// A newly created maximize button must match the current focus state right away.
				ApplyButtonImageAttributes();
				Invalidate();
			}
		}

		protected override void UpdateAutoHideImage()
		{
			// Ensure the correct image is displayed
			if (_onAutoShow)
				_buttonAutoShow.Image = Images.Images[(int)ImageIndex.AutoShow];
			else
				_buttonAutoShow.Image = Images.Images[(int)ImageIndex.AutoHide];
		}

		protected override void UpdateMaximizeImage()
		{
			if ((_buttonMax != null) && (_manager != null))
			{
				// Test if maximize is available
				bool maxAvailable = _manager.IsMaximizeAvailable();

				// If maximization is not available then remove from display
				if (!maxAvailable)
				{
					// Hide only when visible, which avoids layout work on every paint, since
					// OnPaint calls this method.
					if (_buttonMax.Visible)
						_buttonMax.Hide();			
				}
				else
				{
					// Is the window maximized already?
					bool maximized = _manager.IsWindowMaximized(ParentWindow);

					// Ensure the window is visible
					if (!_buttonMax.Visible)
						_buttonMax.Show();
			
					// Update image to match
					if (maximized)			
						_buttonMax.Image = Images.Images[(int)ImageIndex.EnabledVerticalMin];				
					else
						_buttonMax.Image = Images.Images[(int)ImageIndex.EnabledVerticalMax];				
				}
			}
		}

		/// <summary>
		/// Buttons use the active text colour only when the window has focus and a custom active
		/// text colour is set. Otherwise they always use the inactive mapping.
		/// </summary>
		protected void ApplyButtonImageAttributes()
		{
			// Only update buttons when attached to a parent window
			if (ParentWindow != null)
			{
				// Define correct mapping to use for buttons
				if (ParentWindow.ContainsFocus && !DockingManager.DefaultActiveTextColor)
				{
					// Update buttons to match
					_buttonClose.ImageAttributes = _checkImageAttrs;
					_buttonClose.Invalidate();
					if (_buttonAutoShow != null)
					{
						_buttonAutoShow.ImageAttributes = _checkImageAttrs;
						_buttonAutoShow.Invalidate();
					}
					if (_buttonMax != null)
					{
						_buttonMax.ImageAttributes = _checkImageAttrs;
						_buttonMax.Invalidate();
					}
				}
				else
				{
					// Update buttons to match
					_buttonClose.ImageAttributes = _nonCheckImageAttrs;
					_buttonClose.Invalidate();
					if (_buttonAutoShow != null)
					{
						_buttonAutoShow.ImageAttributes = _nonCheckImageAttrs;
						_buttonAutoShow.Invalidate();
					}
					if (_buttonMax != null)
					{
						_buttonMax.ImageAttributes = _nonCheckImageAttrs;
						_buttonMax.Invalidate();
					}
				}
			}
		}
		
		protected override void RecalculateButtons()
		{
			// Do we need to change the orientation of buttons?
			if (_atEdge)
			{
				// Calculate correct start point to centre buttons
				int x = ((Width - _buttonWidth) / 2) + 1;
				
				int y = _dragHandlePixelBorder;
				
				// Position close button first at top
				if (_showClose)
				{
					_buttonClose.SetBounds(x, y, _buttonWidth, _buttonHeight);	
					_buttonClose.Anchor = AnchorStyles.Top;
					_buttonClose.Show();
					// Buttons stack downward from the top in the order close, auto-hide, maximize,
					// matching the space OnPaint removes from the text area.
					y += _buttonHeight;
				}
				else
					_buttonClose.Hide();
	
				// Position after close button the auto hide button
				if (_showPending && (!_floating))
				{
					_buttonAutoShow.SetBounds(x, y, _buttonWidth, _buttonHeight);
					_buttonAutoShow.Anchor = AnchorStyles.Top;
					_buttonAutoShow.Show();	
					y += _buttonHeight;
					UpdateAutoHideImage();
				}
				else
					_buttonAutoShow.Hide();
		
				// Position after auto hide the maximize button
				if (_buttonMax != null)
				{
					// Position button just in from title bar edge
					_buttonMax.SetBounds(x, y, _buttonWidth, _buttonHeight);
					_buttonMax.Anchor = AnchorStyles.Top;
					y += _buttonHeight;
					UpdateMaximizeImage();
				}
			}
			else
			{
				// Ensure the buttons are positioned centred on parent window size
				int x = Width - _buttonWidth - 3;
				int y = (Height - _buttonHeight) / 2;

				// Position close button first at right side
				if (_showClose)
				{
					_buttonClose.SetBounds(x, y, _buttonWidth, _buttonHeight);	
					_buttonClose.Anchor = AnchorStyles.Right;
					_buttonClose.Show();
					x -= _buttonWidth;
				}
				else
					_buttonClose.Hide();
	
				// Position after close button the auto hide button
				if (_showPending && (!_floating))
				{
					_buttonAutoShow.SetBounds(x, y, _buttonWidth, _buttonHeight);
					_buttonAutoShow.Anchor = AnchorStyles.Right;
					_buttonAutoShow.Show();	
					x -= _buttonWidth;
					UpdateAutoHideImage();
				}
				else
					_buttonAutoShow.Hide();
		
				// Position after auto hide the maximize button
				if (_buttonMax != null)
				{
					// Position button just in from title bar edge
					_buttonMax.SetBounds(x, y, _buttonWidth, _buttonHeight);
					_buttonMax.Anchor = AnchorStyles.Right;
					x -= _buttonWidth;
					UpdateMaximizeImage();
				}
			}
		}
		
		protected override void CreateMaxButton()
		{
			// Create a new maximize button for later use
			_buttonMax = DockingManager.Factory.CreateOffice2003CaptionButton(this);
		}

		protected override void CreateButtons()
		{
			// Only need to create buttons the first time
			if (_buttonClose == null)
			{
				// Create each new button style instance in turn
				_buttonClose = DockingManager.Factory.CreateOffice2003CaptionButton(this);
				_buttonClose.Image = Images.Images[(int)ImageIndex.Close];
				_buttonClose.Style = VisualStyle.Office2003;
				_buttonAutoShow = DockingManager.Factory.CreateOffice2003CaptionButton(this);
				_buttonAutoShow.Image = Images.Images[(int)ImageIndex.AutoHide];
				_buttonAutoShow.Style = VisualStyle.Office2003;

				// Set size and location parameters
				_buttonClose.Size = new Size(_buttonWidth, _buttonHeight);
				_buttonAutoShow.Size = new Size(_buttonWidth, _buttonHeight);
				
				// Define anchor attributes to use
				_buttonClose.Anchor = AnchorStyles.Right;
				_buttonAutoShow.Anchor = AnchorStyles.Right;
				
				// Set initial position
				_buttonClose.Location = new Point(_heightMax - _buttonWidth - _dragHandlePixelBorder, (_heightMax - _buttonHeight) / 2);
				_buttonAutoShow.Location = new Point(_heightMax - 22, (_heightMax - _buttonHeight) / 2);

				// Set some initial values
				_buttonClose.ImageAttributes = _nonCheckImageAttrs;
				_buttonAutoShow.ImageAttributes = _nonCheckImageAttrs;
				
				// Add to the collection
				Controls.Add(_buttonClose);
				Controls.Add(_buttonAutoShow);
			}

			base.CreateButtons ();
		}

		protected void ApplyCaptionFont(Font font)
		{
			// Calculate height from the font plus some padding
			int size = (Int32)font.GetHeight() + 10;
			// _atEdge is still false when this runs from the constructor, so the first size always
			// uses the top-caption floor.
			int borderThickness = _atEdge ? 15 : _buttonWidth;
			if (size < borderThickness)
				size = borderThickness;
			
			// Common height for either layout
			_heightMax = size;

			// Define the size of the control
			Size = new Size(_heightMax, _heightMax);

			// Reposition buttons depending on new size
			RecalculateButtons();
			Invalidate();
		}

		/// <summary>
		/// OnPaint covers the whole client area with the gradient, so skipping the background paint
		/// avoids flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Overridden to not do anything with the background
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Refresh the maximize state and focus mapping on every paint, because maximize
			// availability and focus can change without telling this caption.
			UpdateMaximizeImage();
			ApplyButtonImageAttributes();

			// Calculate colors to use for drawing
			Color startColor;
			Color endColor;
			Color textColor;
			bool active = false;
			if (ParentWindow != null)
				active= ParentWindow.ContainsFocus;
			if (active)
			{
				if (DockingManager.DefaultActiveColor)
				{
					startColor = _details.CaptionSelectColor1;
					endColor = _details.CaptionSelectColor2;
				}
				else
				{
					Color activeColor = DockingManager.ActiveColor;
					startColor = ControlPaint.Light(activeColor);
					endColor = ControlPaint.Dark(activeColor);
				}

				// When the default active text colour is used, the active caption draws its text
				// in the inactive text colour. This matches the non-check image mapping that
				// ApplyButtonImageAttributes chooses in that case.
				if (DockingManager.DefaultActiveTextColor)
					textColor = DockingManager.InactiveTextColor;
				else
					textColor = DockingManager.ActiveTextColor;
			}
			else
			{
				if (DockingManager.DefaultBackColor)
				{
					startColor = _details.CaptionColor1;
					endColor = _details.CaptionColor2;
				}
				else
				{
					Color backColor = DockingManager.BackColor;
					startColor = ControlPaint.Light(backColor);
					endColor = ControlPaint.Dark(backColor);
				}

				textColor = DockingManager.InactiveTextColor;
			}
			
			Color colorSpot1 = _details.SpotColor1;
			Color colorSpot2 = _details.SpotColor2;
			// A custom back colour replaces the default handle dots with darker and lighter shades
			// of that colour.
			if (!DockingManager.DefaultBackColor)
			{
				colorSpot1 = ControlPaint.DarkDark(DockingManager.BackColor);
				colorSpot2 = ControlPaint.LightLight(DockingManager.BackColor);
			}

			// Background is drawn from left to right
			Rectangle client = ClientRectangle;

			// Create a new color background
			if (client.Width > 0)
			{
				if (ClientRectangle.Height > 0)
				{
					using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(
						ClientRectangle,
						startColor,
						endColor,
						_atEdge ? 0f : 90f))
					{
						// Create a color blend that leans towards a selected focus color
						backgroundBrush.SetSigmaBellShape(1.0f, 1.0f);
						
						// Paint entire background
						e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);
					}	
				}
			}
	
			Size size = ClientSize;
			
			// Do we draw the caption bar as being at the edge or top/bottom?
			if (_atEdge)
			{
				// The handle and the bottom border take space at the far end. Buttons take space
				// from the top, and the text fills what remains.
				int vertSize = size.Height - _dragHandlePixelBorder - _buttonWidth;
				int horzSize = size.Width;
				
				Rectangle adjusted = new Rectangle(0, 0, horzSize + 1, vertSize);
				
				// Draw the little drag handle at the bottom
				CommandDraw.DrawHandles(e.Graphics, VisualStyle.Office2003, 
					new Rectangle(adjusted.X, adjusted.Bottom - _dragHandlePixelBorder - _dragHandlePixelWidth, 
								  adjusted.Width, _dragHandlePixelWidth),
					colorSpot1, colorSpot2, false);
				
				// Make base rectangle smaller
				adjusted.Height -= 15;
				adjusted.X += 1;
				adjusted.Width -= 2;

				// Remove display area for each button
				if (_showClose)
				{
					adjusted.Y += _buttonWidth;
					adjusted.Height -= _buttonWidth;
				}
				if (_showPending && (!_floating))
				{
					adjusted.Y += _buttonWidth;
					adjusted.Height -= _buttonWidth;
				}
				// The maximize button only takes space when it is shown, which mirrors the check
				// in UpdateMaximizeImage.
				if ((_buttonMax != null) && (_manager.IsMaximizeAvailable()))
				{
					adjusted.Y += _buttonWidth;
					adjusted.Height -= _buttonWidth;
				}

				// Create string formating control
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;

					// Get a brush based on the required color to draw in
					using(Brush drawBrush = new SolidBrush(textColor))
						// Draw caption text
						DrawHelper.DrawReverseString(e.Graphics, Text, DockingManager.CaptionFont, adjusted, drawBrush, format);
				}
			}
			else
			{
				int horzSize = size.Width - _buttonWidth - _dragHandlePixelBorder;
				int vertSize = size.Height;
				
				Rectangle adjusted = new Rectangle(0, 0, horzSize, vertSize + 1);

				// Draw the little drag handle at the left
				CommandDraw.DrawHandles(e.Graphics, VisualStyle.Office2003, 
					new Rectangle(adjusted.X + _dragHandlePixelBorder, adjusted.Y, _dragHandlePixelWidth, adjusted.Height),
					colorSpot1, colorSpot2, true);

				// Make base rectangle smaller
				adjusted.X += _dragHandlePixelBorder + _dragHandlePixelWidth;
				adjusted.Y += 1;
				adjusted.Height -= 2;

				// Remove display area for each button
				if (_showClose)
					adjusted.Width -= _buttonWidth;
				if (_showPending && (!_floating))
					adjusted.Width -= _buttonWidth;
				if ((_buttonMax != null) && (_manager.IsMaximizeAvailable()))
					adjusted.Width -= _buttonWidth;
				
				// Create string formating control
				using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
				{
					// Right-to-left layouts align the text to the far side.
					format.Alignment = (RightToLeft == RightToLeft.Yes) ? StringAlignment.Far : StringAlignment.Near;
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					format.FormatFlags = StringFormatFlags.NoWrap;

					// Get a brush based on the required color to draw in
					using(Brush drawBrush = new SolidBrush(textColor))
						// Draw caption text
						e.Graphics.DrawString(Text, DockingManager.CaptionFont, drawBrush, adjusted, format);
				}
			}

			// Ensure certain buttons always appear above the background gradient
			_buttonClose.Refresh();
		}
				
		private void OnColorsChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			// Force a new defintions of colors to take place
			_details.Reset();
		}
	}
}
