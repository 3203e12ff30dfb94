/*
 * Provides an Office 2007 style caption bar for a docked window. It docks along the top, or down
 * the left side when the window is docked top or bottom and side captions are allowed. Its height
 * comes from the caption font, held in a static field that every instance shares and overwrites.
 * Close, auto-hide and maximize buttons are laid out in a row or a column depending on that mode.
 * OnPaint draws a gradient, a border, a grip and the title in the space the visible buttons leave.
 * Button glyphs come from one static bitmap strip, and their black pixels are remapped to the
 * active or inactive text color according to the focus of the parent window.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using ResourceHelper = Crownwood.DotNetMagic.Common.ResourceHelper;

namespace Crownwood.DotNetMagic.Docking
{
    public class WindowDetailCaptionOffice2007 : WindowDetailCaption
    {
        #region Instance Fields

        /// <summary>
        /// Gap from the caption edge to the first button, also used as the offset of the grip from
        /// the edge.
        /// </summary>
        private const int captionButtonGapX = 3;
        /// <summary>
        /// Thickness of the grip drawn in OnPaint. It also sets the size of the zone where
        /// OnMouseMove shows the move cursor.
        /// </summary>
        private const int captionResizeBarWidth = 6;
        private const int captionResizeBarOffsetFromEdge = 0;
        private const int captionResizeBarGripOffsetFromTop = 5;
        /// <summary>
        /// Cell size used to slice the image strip. The button controls themselves use the larger
        /// vertical sizes below.
        /// </summary>
        private const int captionButtonWidth = 12;
        private const int captionButtonHeight = 11;
        /// <summary>
        /// Size given to every button control and the step between neighbouring buttons when laying
        /// them out.
        /// </summary>
        private const int captionButtonVerticalWidth = 14;
        private const int captionButtonVerticalHeight = 13;
        private const int captionButtonHorizontalGap = 3;
        /// <summary>
        /// One strip shared by all instances, loaded once in the static constructor.
        /// </summary>
        private static  ImageList _images;
        /// <summary>
        /// Static, so ApplyCaptionFont on any instance changes the height seen by all others,
        /// including the minimal-size adjustments in AddedToParent and RemovedFromParent.
        /// </summary>
        private static  int _captionHeight;
        /// <summary>
        /// True while the caption is docked Left as a vertical bar. It switches layout, painting
        /// and cursor hit-testing.
        /// </summary>
        private   bool  _captionSide;
        private   bool  _apply2007ClearType;
        /// <summary>
        /// Disposed in Dispose and reset whenever system user preferences change.
        /// </summary>
        private   ColorDetails _color;

        #endregion
       
        /// <summary>
        /// Values are used directly as indexes into the image strip, so each one names a position
        /// in that bitmap.
        /// </summary>
        private enum ImageIndex
        {
            Close = 0,              // Normal buttons
            EnabledVerticalMax,     // Enabled for docking state
            EnabledVerticalMin,
            AutoHide,
            AutoShow
        }

        #region Static Constructor

        /// <summary>
        /// Cuts the bitmap strip into 12x11 images and keeps them for every instance.
        /// </summary>
        static  WindowDetailCaptionOffice2007()
        {
            // Create the strip of images from the resource assembly
            _images = ResourceHelper.LoadBitmapStrip(Type.GetType("Crownwood.DotNetMagic.Docking.WindowDetailCaptionIDE"),
                                                     "Crownwood.DotNetMagic.Resources.ImagesCaptionOffice2003.bmp",
                                                     new Size(captionButtonWidth, captionButtonHeight),
                                                     new Point(0, 0));
        }
        #endregion
       
        /// <summary>
        /// The base is built with the current shared height. ApplyCaptionFont then recomputes that
        /// height from the manager's caption font and resizes the caption.
        /// </summary>
        public WindowDetailCaptionOffice2007(  DockingManager manager, WindowContent wc,
                                                   EventHandler closeHandler,
                                                   EventHandler restoreHandler,
                                                   EventHandler invertAutoHideHandler,
                                                   ContextHandler contextHandler)
            :  base(manager, wc, new Size(_captionHeight, _captionHeight),
                closeHandler, restoreHandler, invertAutoHideHandler, contextHandler)
        {
            _color = new ColorDetails();
            _captionSide = false;
            _apply2007ClearType = true;

            Font f = manager.CaptionFont;

            // Must run after the fields above are set, because it calls RecalculateButtons, which
            // reads _captionSide.
            ApplyCaptionFont(f);

            // Listen for changes in user preferences
            SystemEvents.UserPreferenceChanged +=  OnUserPreferenceChanged;
        }

        /// <summary>
        /// Read-only access to the color details, which are refreshed on system preference changes.
        /// </summary>
        public ColorDetails ColorDetails        
        {
            get { return _color; }
        }

        public   bool  Apply2007ClearType
        {
            set {  _apply2007ClearType = value; }
            get {  return _apply2007ClearType; }
        }

        /// <summary>
        /// Lets the base handle the value first, then reacts to the parts that affect this style's
        /// size, glyph colors or text rendering.
        /// </summary>
        public override void PropogateNameValue(PropogateName name, object value)
        {
            base.PropogateNameValue(name, value);

            switch(name)
            {
                case PropogateName.CaptionFont:
                    ApplyCaptionFont((Font)value);
                    break;
                // Either text color change rebuilds both remap tables, so the button glyphs follow
                // the new colors.
                case PropogateName.ActiveTextColor:
                case PropogateName.InactiveTextColor:
                    DefineButtonRemapping();
                    Invalidate();
                    break;
                case PropogateName.Apply2007ClearType:
                    Apply2007ClearType = (bool)value;
                    Invalidate();
                    break;
                case PropogateName.ResizeBarColor:
                case PropogateName.ResizeBarVector:
                    // Nothing at this level
                    break;
            }
        }

        /// <summary>
        /// UpdateButtonImageAttributes reads ContainsFocus, so calling it on both gaining and
        /// losing focus switches the glyph colors.
        /// </summary>
        public override void WindowGotFocus()
        {
            UpdateButtonImageAttributes();
            Invalidate();
        }

        public override void WindowLostFocus()
        {
            UpdateButtonImageAttributes();
            Invalidate();
        }

        /// <summary>
        /// Stores the full title as the control text and repaints. OnPaint trims the text with an
        /// ellipsis when the space is too small.
        /// </summary>
        public override void NotifyFullTitleText(string title)
        {
            Text = title;
            Invalidate();
        }
        
        /// <summary>
        /// Chooses top or left docking from the new state, records whether the window floats,
        /// re-lays out the buttons and repaints. States not listed keep the current Dock but still
        /// update the floating flag and the layout.
        /// </summary>
        public override void ParentStateChanged(State newState)
        {
            switch(newState)
            {
                case State.DockTop:
                case State.DockBottom:
                    // A vertical caption on the left edge saves height when the window is docked
                    // along the top or bottom of the form.
                    if (DockingManager.AllowSideCaptions)
                    {
                        _captionSide = true;
                        Dock = DockStyle.Left;
                    }
                    else
                    {
                        _captionSide = false;
                        Dock = DockStyle.Top;
                    }
                    break;
                // A floating window later hides the auto-hide button, because RecalculateButtons
                // checks _captionFloating.
                case State.Floating:
                case State.DockLeft:
                case State.DockRight:
                    _captionSide = false;
                    Dock = DockStyle.Top;
                    break;
            }

            // Maintain state
            _captionFloating = (ParentWindow.State == State.Floating);

            // Place the buttons within the caption
            RecalculateButtons();

            // Redraw changed caption appearance
            Invalidate();
        }
        
        /// <summary>
        /// Undoes AddedToParent by taking the caption's thickness back out of the parent's minimal
        /// size. With a height of 25 docked Top, the minimal height drops by 25.
        /// </summary>
        public override void RemovedFromParent(Window parent)
        {
            if ((parent != null) && (Dock != DockStyle.None))
            {
                // Remove the caption size from the size constraint
                Size minSize = parent.MinimalSize;

                // A left-docked caption uses width, so the height value is applied to the width.
                if (Dock == DockStyle.Left)
                    minSize.Width -= _captionHeight;
                else
                    minSize.Height -= _captionHeight;

                parent.MinimalSize = minSize;
            }
        }

        /// <summary>
        /// Grows the parent's minimal size by the caption thickness so the parent cannot shrink
        /// below the caption. Nothing changes when the caption is not docked.
        /// </summary>
        public override void AddedToParent(Window parent)
        {
            if ((parent != null) && (Dock != DockStyle.None))
            {
                // Update size constraint with the size of the caption
                Size minSize = parent.MinimalSize;

                if (Dock == DockStyle.Left)
                    minSize.Width += _captionHeight;
                else
                    minSize.Height += _captionHeight;

                parent.MinimalSize = minSize;
            }        
        }

        protected override ImageList Images
        {
            get {  return _images; }
        }
        
        /// <summary>
        /// Detaching from SystemEvents matters because that static event would otherwise keep this
        /// control reachable after disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;
           
                _color.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Shows the move cursor over the grip only while the containing form has focus. For a top
        /// caption the zone is X &lt; 9 (6 + 3). For a side caption with Height 200, it is Y &gt;
        /// 191 (200 - 3 - 6).
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Form f = FindForm();
            if ((f != null) && f.ContainsFocus)
            {
                if ((!_captionSide && e.X < (captionResizeBarWidth + 3)) || 
                    (_captionSide && e.Y > (Height - captionButtonGapX - captionResizeBarWidth)))
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
            }
            else
            {
                Cursor = Cursors.Default;
            }

            base.OnMouseMove (e);
        }

        /// <summary>
        /// Resets the cursor so the move cursor does not linger after the pointer leaves over the
        /// grip.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            Cursor = Cursors.Default;
            base.OnMouseLeave (e);
        }

        /// <summary>
        /// The glyphs are drawn in black. Each remap table replaces black with the relevant text
        /// color: the theme's tab text color or a custom color when focused, and the theme's title
        /// text color or a custom color otherwise.
        /// </summary>
        protected override void DefineButtonRemapping()
        {
            ColorMap ActiveRemapColor = new ColorMap();
            ColorMap InactiveRemapColor = new ColorMap();

            ActiveRemapColor.OldColor = Color.Black;
            if (DockingManager.DefaultActiveTextColor)
            {
                ActiveRemapColor.NewColor = DotNetMagic.Common.Office2007ColorTable.TabActiveTextColor(
                                                        DockingManager.Style, OfficeStyle.LightEnhanced);
            }
            else
            {
                ActiveRemapColor.NewColor = DockingManager.ActiveTextColor;
            }

            InactiveRemapColor.OldColor = Color.Black;
            if (DockingManager.DefaultInactiveTextColor)
            {
                InactiveRemapColor.NewColor = DotNetMagic.Common.Office2007ColorTable.TitleActiveTextColor(
                                                        DockingManager.Style);
            }
            else
            {
                InactiveRemapColor.NewColor = DockingManager.InactiveTextColor;
            }

            // Only bitmap drawing is remapped, and each table holds a single black-to-color entry.
            _activeImageAttributes.SetRemapTable(new ColorMap[] { ActiveRemapColor }, 
                                                    ColorAdjustType.Bitmap);
            _inactiveImageAttributes.SetRemapTable(new ColorMap[] { InactiveRemapColor }, 
                                                    ColorAdjustType.Bitmap);
        }
        
        /// <summary>
        /// Gives the maximize button the same size, style and glyph coloring as the other buttons,
        /// then repaints.
        /// </summary>
        protected override void OnAddMaximizeInterface()
        {
            if (_maxButton != null)
            {
                _maxButton.Size = new Size(captionButtonVerticalWidth, captionButtonVerticalHeight);
                _maxButton.Style = VisualStyle.Office2003;

                // New images to display when functionality is added
                _maxButton.ImageAttributes = _inactiveImageAttributes;

                // Set correct set of images
                UpdateButtonImageAttributes();

                // Redraw changed caption appearance
                Invalidate();
            }
        }
        
        /// <summary>
        /// Shows the AutoShow glyph while the window is auto-hidden and the AutoHide glyph
        /// otherwise.
        /// </summary>
        protected override void UpdateAutoHideImage()
        {
            if (_captionAutoHidden)
                _autoButton.Image = Images.Images[(int)ImageIndex.AutoShow];
            else
                _autoButton.Image = Images.Images[(int)ImageIndex.AutoHide];
        }
        
        /// <summary>
        /// Shows or hides the maximize button from the manager's availability. When it is shown, it
        /// picks the restore or maximize glyph from the window's maximized state. OnPaint calls
        /// this on every paint, so visibility stays current.
        /// </summary>
        protected override void UpdateMaximizeImage()
        {
            // Decide if buttons should be visible
            if ((_maxButton != null) && (Manager != null))
            {
                bool Available = Manager.IsMaximizeAvailable();
                if (!Available)
                {
                    // Do we need to turn off the maximize button
                    if (_maxButton.Visible)
                        _maxButton.Hide();
                }
                else
                {
                    // Current state of the window being represent
                    bool Maximized = Manager.IsWindowMaximized(ParentWindow);

                    // Do we need to turn on the maximize button
                    if (!_maxButton.Visible)
                        _maxButton.Show();

                    // A maximized window shows the EnabledVerticalMin glyph to offer restore.
                    // Otherwise it shows EnabledVerticalMax.
                    if (Maximized)
                        _maxButton.Image = Images.Images[(int)ImageIndex.EnabledVerticalMin];
                    else
                        _maxButton.Image = Images.Images[(int)ImageIndex.EnabledVerticalMax];
                }
            }        
        }

        /// <summary>
        /// Switches every existing button between the active and inactive glyph tables. The close
        /// button must already exist. Active tables are used only when the parent has focus and a
        /// custom active text color is set; with the default, the inactive tables stay even when
        /// focused.
        /// </summary>
        protected   void  UpdateButtonImageAttributes()
        {
            if (ParentWindow != null)
            {
                // Is parent window active?
                if (ParentWindow.ContainsFocus && !DockingManager.DefaultActiveTextColor)
                {
                    // Active appearance
                    _closeButton.ImageAttributes = _activeImageAttributes;
                    _closeButton.Invalidate();

                    if (_autoButton != null)
                    {
                        _autoButton.ImageAttributes = _activeImageAttributes;
                        _autoButton.Invalidate();
                    }

                    if (_maxButton != null)
                    {
                        _maxButton.ImageAttributes = _activeImageAttributes;
                        _maxButton.Invalidate();
                    }
                }
                else
                {
                    // Inactive appearance
                    _closeButton.ImageAttributes = _inactiveImageAttributes;
                    _closeButton.Invalidate();

                    if (_autoButton != null)
                    {
                        _autoButton.ImageAttributes = _inactiveImageAttributes;
                        _autoButton.Invalidate();
                    }

                    if (_maxButton != null)
                    {
                        _maxButton.ImageAttributes = _inactiveImageAttributes;
                        _maxButton.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Places the visible buttons in order: close, auto-hide, then maximize. It hides close or
        /// auto-hide when they are disabled, and hides auto-hide while floating. The maximize
        /// button gets the next slot, but UpdateMaximizeImage decides whether it shows.
        /// </summary>
        protected override void RecalculateButtons()
        {
            if (_captionSide)
            {
                // Centers the column in the side bar. With Width 25, x = (25 - 14) / 2 + 1 = 6,
                // and y starts at 3 and grows by 13 for each button placed.
                int x = (Width - captionButtonVerticalWidth) / 2 + 1;
                int y = captionButtonGapX;

                if (CloseEnabled)
                {
                    _closeButton.SetBounds(x, y, captionButtonVerticalWidth, captionButtonVerticalHeight);
                    _closeButton.Anchor = AnchorStyles.Top;
                    _closeButton.Show();
                    y += captionButtonVerticalHeight;
                }
                else
                {
                    // Turn off inapplicable buttons
                    _closeButton.Hide();
                }

                // Auto-hide has no meaning for a floating window, so its button is hidden there.
                if (AutoHideEnabled && !_captionFloating)
                {
                    _autoButton.SetBounds(x, y, captionButtonVerticalWidth, captionButtonVerticalHeight);
                    _autoButton.Anchor = AnchorStyles.Top;
                    _autoButton.Show();
                    y += captionButtonVerticalHeight;
                    UpdateAutoHideImage();
                }
                else
                {
                    // Turn off inapplicable buttons
                    _autoButton.Hide();
                }

                if (_maxButton != null)
                {
                    _maxButton.SetBounds(x, y, captionButtonVerticalWidth, captionButtonVerticalHeight);
                    _maxButton.Anchor = AnchorStyles.Top;
                    UpdateMaximizeImage();
                }
            }
            else
            {
                // Buttons fill leftward from the right edge. With Width 200, close sits at x = 183
                // and auto-hide at 169.
                int x = Width - captionButtonVerticalWidth - captionButtonGapX;
                // Centers the row vertically. With Height 25, y = (25 - 13) / 2 = 6.
                int y = (Height - captionButtonVerticalHeight) / 2;

                if (CloseEnabled)
                {
                    _closeButton.SetBounds(x, y, captionButtonVerticalWidth, captionButtonVerticalHeight);
                    _closeButton.Anchor = AnchorStyles.Right;
                    _closeButton.Show();
                    x -= captionButtonVerticalWidth;
                }
                else
                {
                    // Turn off inapplicable buttons
                    _closeButton.Hide();
                }

                if (AutoHideEnabled && !_captionFloating)
                {
                    _autoButton.SetBounds(x, y, captionButtonVerticalWidth, captionButtonVerticalHeight);
                    _autoButton.Anchor = AnchorStyles.Right;
                    _autoButton.Show();
                    x -= captionButtonVerticalWidth;
                    UpdateAutoHideImage();
                }
                else
                {
                    // Turn off inapplicable buttons
                    _autoButton.Hide();
                }

                // The maximize button takes the slot after the last visible button. Right
                // anchoring keeps it in place as the width changes.
                if (_maxButton != null)
                {
                    _maxButton.SetBounds(x, y, captionButtonVerticalWidth, captionButtonVerticalHeight);
                    _maxButton.Anchor = AnchorStyles.Right;
                    x -= captionButtonVerticalWidth;
                    UpdateMaximizeImage();
                }
            }
        }

        /// <summary>
        /// Built through the manager's factory, like the other buttons, so it paints its background
        /// from this caption's gradient.
        /// </summary>
        protected override void CreateMaxButton()
        {
            _maxButton = DockingManager.Factory.CreateOffice2007CaptionButton(this);
        }
        
        /// <summary>
        /// Creates the close and auto-hide buttons once, sets their glyphs, style, size and
        /// inactive coloring, and adds them as child controls before the base adds anything of its
        /// own.
        /// </summary>
        protected override void CreateButtons()
        {
            if (_closeButton == null)
            {
                _closeButton = DockingManager.Factory.CreateOffice2007CaptionButton(this);            
                _closeButton.Image = Images.Images[(int)ImageIndex.Close];
                _closeButton.Style = VisualStyle.Office2003;

                _autoButton = DockingManager.Factory.CreateOffice2007CaptionButton(this);                       
                _autoButton.Image = Images.Images[(int)ImageIndex.AutoHide];
                _autoButton.Style = VisualStyle.Office2003;

                _closeButton.Size = new System.Drawing.Size(captionButtonVerticalWidth, captionButtonVerticalHeight);
                _autoButton.Size = new System.Drawing.Size(captionButtonVerticalWidth, captionButtonVerticalHeight);

                _closeButton.Anchor = AnchorStyles.Right;
                _autoButton.Anchor = AnchorStyles.Right;

                // These starting positions assume a square caption. With _captionHeight 25, close
                // sits at (8, 6) and auto-hide at (3, 6). RecalculateButtons replaces them
                // whenever the layout is computed.
                _closeButton.Location = new Point((_captionHeight - captionButtonVerticalWidth) - captionButtonGapX, (_captionHeight - captionButtonVerticalHeight) / 2);
                _autoButton.Location = new Point((_captionHeight - 22), (_captionHeight - captionButtonVerticalHeight) / 2);

                _closeButton.ImageAttributes = _inactiveImageAttributes;
                _autoButton.ImageAttributes = _inactiveImageAttributes;

                // Add to the collection that will be displayed when drawing
                Controls.Add(_closeButton);
                Controls.Add(_autoButton);
            }

            base.CreateButtons();
        }

        /// <summary>
        /// Height is the font height plus 10, but never less than 14, or 15 for a side caption. For
        /// a font height of 13.6, (int)13.6 + 10 = 23. The square size it sets is stretched along
        /// the docked edge by the Dock setting.
        /// </summary>
        protected   void  ApplyCaptionFont(Font f)
        {
            _captionHeight = (int)f.GetHeight() + 10;

            // (14 = captionButtonVerticalWidth) is the basic bar height when there isn't text to space it out
            int minHeight = _captionSide ? captionButtonVerticalWidth + 1 : captionButtonVerticalWidth;

            if (_captionHeight < minHeight)
                _captionHeight = minHeight;

            // Use new height
            Size = new Size(_captionHeight, _captionHeight);

            // figure out new positions of buttons in bar
            RecalculateButtons();

            // Correct position drawing of caption text
            Invalidate();
        }
        /// <summary>
        /// OnPaint fills the whole client area, so erasing the background first would only paint it
        /// twice.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing as we will draw everything as part of OnPaint
        }

        /// <summary>
        /// Refreshes the button visibility and glyph coloring, picks colors from focus and the
        /// manager's flags, then draws the gradient, border, grip and title. The title goes into
        /// the space left after the grip and each visible button. Finally, the close button is
        /// repainted at once so it picks up the colors just used.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Reflect current state
            UpdateMaximizeImage();
            UpdateButtonImageAttributes();

            // Get appropiate colors to use for color blending
            Color colorLight;
            Color colorDark;
            Color textColor;
            Color borderColor;

            // Focus decides both the gradient and the text color. These choices must stay in step
            // with Office2007CaptionButton, or the buttons will not blend into the bar.
            bool containsFocus = false;
            if (ParentWindow != null)
                containsFocus = ParentWindow.ContainsFocus;

            if (containsFocus)
            {
                if (DockingManager.DefaultActiveColor)
                {
                    colorLight = DotNetMagic.Common.Office2007ColorTable.CheckedActiveLight(DockingManager.Style);
                    colorDark = DotNetMagic.Common.Office2007ColorTable.CheckedActiveDark(DockingManager.Style);
                }
                else
                {
                    colorLight = ControlPaint.Light(DockingManager.ActiveColor);
                    colorDark = ControlPaint.Dark(DockingManager.ActiveColor);
                }

                // Note which alternative text color to use
                textColor = DotNetMagic.Common.Office2007ColorTable.TabActiveTextColor(
                                            DockingManager.Style, OfficeStyle.LightEnhanced);
                borderColor = DotNetMagic.Common.Office2007ColorTable.BorderColor(
                                            DockingManager.Style);
            }
            else
            {
                if (DockingManager.DefaultBackColor)
                {
                    colorLight = DotNetMagic.Common.Office2007ColorTable.TitleActiveLight(
                                                DockingManager.Style);
                    colorDark = DotNetMagic.Common.Office2007ColorTable.TitleActiveDark(
                                                DockingManager.Style);
                }
                else
                {
                    colorLight = ControlPaint.Light(DockingManager.BackColor);
                    colorDark = ControlPaint.Dark(DockingManager.BackColor);
                }

                // Default back color except for draw arrow images
                textColor = DotNetMagic.Common.Office2007ColorTable.TitleActiveTextColor(
                                                DockingManager.Style);
                borderColor = DotNetMagic.Common.Office2007ColorTable.BorderColor(
                                                DockingManager.Style);
            }

            Color handle1;
            Color handle2;

            // Grip colors depend only on DefaultBackColor and not on focus.
            if (DockingManager.DefaultBackColor)
            {
                handle1 = DotNetMagic.Common.Office2007ColorTable.StatusBarGripDark(
                                                DockingManager.Style);
                handle2 = DotNetMagic.Common.Office2007ColorTable.StatusBarGripLight(
                                                DockingManager.Style);
            }
            else
            {
                handle1 = ControlPaint.DarkDark(DockingManager.BackColor);
                handle2 = ControlPaint.LightLight(DockingManager.BackColor);
            }

            // A zero-sized rectangle would make LinearGradientBrush throw, so nothing is filled
            // while the caption has no size.
            if ((ClientRectangle.Width > 0) && (ClientRectangle.Height > 0))
            {
                using(LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, colorLight, 
                                                colorDark, _captionSide ? 0.0f : 90.0f))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
            }

            Size capSize = ClientSize;

            // Side caption: the border spans _captionHeight across and the full height. The grip
            // runs across near the bottom, and the text runs vertically down from the top past the
            // buttons.
            if (_captionSide)
            {
                using(Pen borderPen = new Pen(borderColor))
                    e.Graphics.DrawRectangle(borderPen, new Rectangle(0, 0, _captionHeight - 1, Height - 1));

                // With Height 200, length = 200 - 14 - 3 = 183, so the grip rectangle starts at
                // 183 - 3 - 6 = 174 and is 6 high.
                int length = capSize.Height - captionButtonVerticalWidth - captionButtonGapX;
                int width = capSize.Width;

                Rectangle resizeBarRect = new Rectangle(0, 0, width + 1, length);
                CommandDraw.DrawHandles(e.Graphics, VisualStyle.Office2003, 
                    new Rectangle(resizeBarRect.X, resizeBarRect.Bottom - captionButtonGapX - captionResizeBarWidth, 
                    resizeBarRect.Width, captionResizeBarWidth), 
                    handle1, handle2, false);

                // Restrict size so that buttons do not get caption text area
                resizeBarRect.Height -= 15;
                // Keeps the text off the border. Each visible button then moves the text start
                // down by 14 and shortens it by the same amount.
                resizeBarRect.X += 1;
                resizeBarRect.Width -= 2;

                if (CloseEnabled)
                {
                    resizeBarRect.Y += captionButtonVerticalWidth;
                    resizeBarRect.Height -= captionButtonVerticalWidth;
                }

                if (AutoHideEnabled && !_captionFloating)
                {
                    resizeBarRect.Y += captionButtonVerticalWidth;
                    resizeBarRect.Height -= captionButtonVerticalWidth;
                }

                // The maximize slot is reserved only when the manager reports maximize as
                // available, matching UpdateMaximizeImage.
                if ((_maxButton != null) && (Manager.IsMaximizeAvailable()))
                {
                    resizeBarRect.Y += captionButtonVerticalWidth;
                    resizeBarRect.Height -= captionButtonVerticalWidth;
                }

                // Define how string is to display
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    // Vertical, unwrapped text. It is passed to DrawHelper.DrawReverseString
                    // rather than drawn directly.
                    format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;

                    using (SolidBrush textBrush = new SolidBrush(textColor))
                        DrawHelper.DrawReverseString(e.Graphics, Text, DockingManager.CaptionFont, resizeBarRect, textBrush, format);
                }
            }
            else
            {
                using(Pen borderPen = new Pen(borderColor))
                    e.Graphics.DrawRectangle(borderPen, new Rectangle(0, 0, Width - 1, _captionHeight - 1));

                // Horizontal caption: with Width 200, length = 200 - 14 - 3 = 183, and the grip is
                // drawn 6 wide starting at x = 3.
                int length = capSize.Width - captionButtonVerticalWidth - captionButtonGapX;
                int width = capSize.Height;

                Rectangle resizeBarRect = new Rectangle(0, 0, length, width + 1);

                CommandDraw.DrawHandles(e.Graphics, VisualStyle.Office2003, 
                    new Rectangle(resizeBarRect.X + captionButtonGapX, resizeBarRect.Y, 
                    captionResizeBarWidth, resizeBarRect.Height), 
                    handle1, handle2, true);

                // Restrict size so that buttons do not get caption text area
                resizeBarRect.X += (captionResizeBarWidth + captionButtonGapX);
                // Keeps the text off the top and bottom border lines.
                resizeBarRect.Y += 1;
                resizeBarRect.Height -= 2;

                // Each visible button takes 14 off the text width. With Width 200, the text starts
                // at x = 9, and with close and auto-hide visible its width is 183 - 28 = 155.
                if (CloseEnabled)
                    resizeBarRect.Width -= captionButtonVerticalWidth;

                if (AutoHideEnabled && !_captionFloating)
                    resizeBarRect.Width -= captionButtonVerticalWidth;

                if ((_maxButton != null) && (Manager.IsMaximizeAvailable()))
                    resizeBarRect.Width -= captionButtonVerticalWidth;

                // Define how string is to display
                using (StringFormat format = new StringFormat(StringFormatFlags.NoClip))
                {
                    // Right-to-left layouts align the title to the far side of the text area.
                    format.Alignment = (RightToLeft == RightToLeft.Yes) ? StringAlignment.Far : StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags = StringFormatFlags.NoWrap;

                    using(SolidBrush textBrush = new SolidBrush(textColor))
                    {
                        // ClearType grid fitting is applied only while drawing this string, when
                        // the Apply2007ClearType setting is on.
                        if (_apply2007ClearType)
                            using(new UseClearTypeGridFit(e.Graphics))
                                e.Graphics.DrawString(Text, DockingManager.CaptionFont, textBrush, resizeBarRect, format);
                        else
                            e.Graphics.DrawString(Text, DockingManager.CaptionFont, textBrush, resizeBarRect, format);
                    }
                }
            }

            // Force actual painting of caption buttons
            _closeButton.Refresh();
        }
        #region "Implementation"
        
        /// <summary>
        /// System color or theme changes can alter the derived colors, so the cached color details
        /// are reset.
        /// </summary>
        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Refresh the color details
            _color.Reset();
        }
        #endregion
    }
}
