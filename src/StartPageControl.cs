/*
 * Builds a start page whose full-size panel paints a stretched header and logo, with framed
 * sections in two columns: workspace, recent queries and resources on the left, documentation on
 * the right. Each ContentSection hosts one IPanelContent child and paints its frame by slicing a
 * shared group-box bitmap. The static HandlePanelMessage and HandleContentMessage take over erase,
 * paint and size messages for the panel and the sections. RefreshContent fills every section's
 * content and then calls LayoutContent, which sizes the sections to the panel. While either runs,
 * scrollEnabled is false, so this control's WM_PAINT is answered without painting.
 */
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

internal sealed class StartPageControl : Devart.SytaTor.Controls.ToolWindowControl
{
  #region Inner classes

  /// <summary>
  /// Frames one IPanelContent. The frame is a caption band groupboxHHeight tall, side borders
  /// margin2GroupBox wide and a bottom border margin16 tall.
  /// </summary>
  internal sealed class ContentSection : Control, IItemPainter
  {
    private IPanelContent frameContent = null;

    public ContentSection()
    {
      Size = new Size(128, 128);
    }

    public IPanelContent GetFrameContent()
    {
      return frameContent;
    }

    /// <summary>
    /// The old content is detached before the new one is attached, so a content object points back
    /// only to the section that currently holds it. The content must be a Control or the cast
    /// throws. With HiddenGroupBox at 0, a 200x100 content makes the section 232x159 and sits at
    /// (16,43).
    /// </summary>
    public void SetFrameContent(IPanelContent value)
    {
      if (frameContent != null)
        frameContent.Frame = null;
      frameContent = value;
      if (frameContent != null)
      {
        frameContent.Frame = this;

        Control control = (Control)(object)frameContent;
        control.Anchor =
          AnchorStyles.Top |
          AnchorStyles.Bottom |
          AnchorStyles.Left |
          AnchorStyles.Right;
        this.Size = new Size(
          control.Width + (margin2GroupBox - HiddenGroupBox) * 2,
          control.Height + groupboxHHeight + margin16 - HiddenGroupBox * 2
          );
        control.Location = new Point(margin2GroupBox - HiddenGroupBox, groupboxHHeight - HiddenGroupBox);
        control.Parent = this;
      }
    }

    /// <summary>
    /// Applies the same border arithmetic as SetFrameContent to the content's MinimalSize. With no
    /// content it returns the current size unchanged.
    /// </summary>
    public Size GetPreferredSize()
    {
      if (frameContent != null)
      {
        Size FSize = frameContent.MinimalSize;
        return new Size(FSize.Width + (margin2GroupBox - HiddenGroupBox) * 2, FSize.Height + groupboxHHeight + margin16 - HiddenGroupBox * 2);
      }
      else
        return Size;
    }

    #region IItemPainter Members

    /// <summary>
    /// Paints the frame interior behind a child by stretching the 2x2 pixel patch at (16,43) of the
    /// group-box image. The parent walk turns the child-relative offset into section coordinates.
    /// It ends only on reaching this section, so control must be this section or one of its
    /// descendants.
    /// </summary>
    public void DrawBackground(Control control, Graphics g, Rectangle bounds, Point offset)
    {
      Control tempControl = control;
      while (tempControl != this)
      {
        offset.X += tempControl.Location.X;
        offset.Y += tempControl.Location.Y;
        tempControl = tempControl.Parent;
      }

      Rectangle destRect = new Rectangle(-offset.X + margin2GroupBox, -offset.Y + groupboxHHeight, Width - margin2GroupBox * 2, Height - groupboxHHeight - margin16);
      // The previous clip is restored afterwards, so the caller's Graphics keeps its own clipping.
      RectangleF oldClip = g.ClipBounds;
      g.SetClip(bounds);
      g.DrawImage(
        groupBoxImage,
        destRect,
        margin2GroupBox, groupboxHHeight, 2, 2,
        GraphicsUnit.Pixel);
      g.SetClip(oldClip);
    }

    /// <summary>
    /// Erase, paint and size messages the shared handler consumes never reach the base control.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (StartPageControl.HandleContentMessage(this, ref m))
        return;
      base.WndProc(ref m);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Mono sends no WM_ERASEBKGND; the paint's DC goes to the same handler.
      e.Graphics.FillRectangle(headerBrush, ClientRectangle);
      // The HDC must be released before the Graphics is used again, which is why ReleaseHdc
      // follows the handler directly.
      IntPtr hdc = e.Graphics.GetHdc();
      Message m = Message.Create(Handle, WM_ERASEBKGND, hdc, IntPtr.Zero);
      StartPageControl.HandleContentMessage(this, ref m);
      e.Graphics.ReleaseHdc(hdc);
    }

    #endregion
  }

  #endregion

  #region Static members

  /// <summary>
  /// Standard Win32 message identifiers for the size, paint and erase-background messages.
  /// </summary>
  private const int WM_SIZE = 5;
  private const int WM_PAINT = 15;
  private const int WM_ERASEBKGND = 20;

  /// <summary>
  /// Bitmaps, brushes and font are shared by every instance and created only by the first
  /// constructor that finds them null.
  /// </summary>
  private static Bitmap headerImage;
  private static Bitmap groupBoxImage;
  private static Bitmap logoImage;
  private static SolidBrush headerBrush;
  private static SolidBrush groupBoxCaptionBrush;
  private static Font groupBoxCaptionFont;

  /// <summary>
  /// Caption text origin inside a section, and the caption font's pixel size.
  /// </summary>
  private static Point logoOffs = new Point(0, 14);
  private static float logoHeight = 13;

  /// <summary>
  /// Height of the header strip above the sections.
  /// </summary>
  private const int headerHeight = 92;
  /// <summary>
  /// Gap between sections and around the page edge.
  /// </summary>
  private const int margin2 = 10;
  /// <summary>
  /// Width or height of the one-step slice of the group-box image that is stretched along an edge.
  /// </summary>
  private const int margin = 2;
  private const int margin2GroupBox = 16;
  private const int groupboxHHeight = 43;
  private const int margin16 = 16;
  private const int HiddenGroupBox = 0;

  #endregion

  private ThemedPanel MainPanel;
  private ContentSection workspaceContent;
  private ContentSection projectsContent;
  private ContentSection queriesContent;
  private ContentSection resourcesContent;
  private ContentSection documentationContent;
  private Control internalHeaderPanel;
  private Control internalFooterPanel;
  /// <summary>
  /// False while contents are filled or laid out; WndProc then answers WM_PAINT without painting.
  /// </summary>
  private bool scrollEnabled = true;
  /// <summary>
  /// Set when a refresh was asked for while the control could not take focus; OnVisibleChanged
  /// carries it out later.
  /// </summary>
  private bool needFill = false;

  #region Construction

  public StartPageControl()
  {
    Assembly assem = typeof(StartPageControl).Assembly;
    if (headerImage == null)
      headerImage = MiscUtils.GetBitmap(assem, "header.png");
    if (groupBoxImage == null)
      groupBoxImage = MiscUtils.GetBitmap(assem, "groupbox.png");
    if (logoImage == null)
      logoImage = MiscUtils.GetBitmap(assem, "logo.png");
    // The page background matches the group-box image's top-left pixel.
    if (headerBrush == null)
      headerBrush = new SolidBrush(groupBoxImage.GetPixel(0, 0));
    if (groupBoxCaptionBrush == null)
      groupBoxCaptionBrush = new SolidBrush(Color.White);
    if (groupBoxCaptionFont == null)
    {
      WinUtils.FixFPU();
      groupBoxCaptionFont = new Font("Arial", logoHeight, FontStyle.Bold, GraphicsUnit.Pixel);
    }

    InitializeComponent();
    AssignLocalResources();
    workspaceContent.SetFrameContent(new WorkspaceControl());
    resourcesContent.SetFrameContent(new ResourceLinksControl());
    documentationContent.SetFrameContent(new DocumentationView());

    // The projects section has a caption but no content and is kept hidden at zero size.
    projectsContent.Size = new Size(0, 0);
    projectsContent.Visible = false;

    queriesContent.SetFrameContent(new RecentQueriesControl());

    // Workspace starts at (10,102). Queries sits 10 pixels below it, and documentation takes the
    // right column at workspace width plus 20. Resources gets only its left edge here;
    // LayoutContent sets its top and height.
    workspaceContent.Left = margin2;
    workspaceContent.Top = headerHeight + margin2;

    projectsContent.Left = workspaceContent.Left;
    projectsContent.Top = workspaceContent.Top + workspaceContent.Height;

    queriesContent.Left = workspaceContent.Left;
    queriesContent.Top = workspaceContent.Top + workspaceContent.Height;
    queriesContent.Top += margin2;
    resourcesContent.Left = workspaceContent.Left;

    documentationContent.Left = workspaceContent.Width + margin2 * 2;
    documentationContent.Top = workspaceContent.Top;

    // One-pixel-wide children of the scrolling control; the header panel's height is set in
    // LayoutContent, so with AutoScroll on it sets how far the page scrolls.
    internalHeaderPanel = new Control(this, "");
    internalHeaderPanel.Width = 1;
    internalHeaderPanel.TabStop = false;
    internalHeaderPanel.Location = new Point(0, 0);
    internalHeaderPanel.Visible = true;
    internalFooterPanel = new Control(this, "");
    internalFooterPanel.Height = 1;
    internalFooterPanel.TabStop = false;
    internalFooterPanel.Location = new Point(0, 0);
    internalFooterPanel.Visible = true;
    internalFooterPanel.Width = 500;
  }

  #endregion

  #region WndProc interceptor
  /// <summary>
  /// Returns true when the message has been fully handled and the caller must skip the base
  /// WndProc.
  /// </summary>
  public static bool HandlePanelMessage(ThemedPanel control, ref Message m)
  {
    switch (m.Msg)
    {
      case WM_ERASEBKGND:
        using (Graphics g = Graphics.FromHdc(m.WParam))
        {
          int headerWidth = headerImage.Width;
          int headerHeight = headerImage.Height;
          // The header image is drawn once at the origin. Its column at headerWidth-2 is stretched
          // to any extra width, and the area below it is filled with headerBrush.
          int controlWidth = control.Width - headerImage.Width;
          int controlHeight = control.Height - headerImage.Height;

          g.DrawImage(headerImage, 0, 0, headerWidth, headerHeight);
          if (controlWidth > 0)
            g.DrawImage(headerImage, new Rectangle(headerWidth, 0, controlWidth + 1, headerHeight), headerWidth - 2, 0, 1, headerHeight, GraphicsUnit.Pixel);
          if (controlHeight > 0)
            g.FillRectangle(headerBrush, 0, headerHeight, control.Width + 2, controlHeight + 1);

          if (logoImage != null)
          {
            controlWidth = control.Width - logoImage.Width;
            // The logo is right-aligned and centred vertically within the header image's height.
            controlHeight = (headerImage.Height - logoImage.Height) / 2;

            g.DrawImage(logoImage, controlWidth, controlHeight, logoImage.Width, logoImage.Height);
          }
        }
        m.Result = (IntPtr)1;
        return true;
      case WM_PAINT:
        {
          Rectangle invalidRect = Rectangle.Empty;
          // When an update region exists, BeginPaint and EndPaint validate it without drawing,
          // because erase has already painted everything. With no region, the message falls
          // through to the base handler.
          if (UnsafeNativeMethods.GetUpdateRect(control.Handle, ref invalidRect, 0) != 0)
          {
            NativeMethods.PAINTSTRUCT paintStruct = new NativeMethods.PAINTSTRUCT();
            UnsafeNativeMethods.BeginPaint(control.Handle, ref paintStruct);
            UnsafeNativeMethods.EndPaint(control.Handle, ref paintStruct);
            m.Result = IntPtr.Zero;
            return true;
          }
        }
        break;
      case WM_SIZE:
        {
          int width = control.Width;
          int height = control.Height;
          // The low word of lParam is the new width and the high word is the new height. The
          // strips invalidated along the right and bottom edges are widened by the logo and
          // header, because both are anchored to those edges.
          int newWidth = m.LParam.ToInt32() & 0xFFFF;
          int newHeight = m.LParam.ToInt32() >> 16;
          int clientWidth = Math.Abs(width - newWidth);
          int clientHeight = Math.Abs(height - newHeight);
          if (logoImage != null)
          {
            clientHeight += headerImage.Height;
            clientWidth += logoImage.Width;
          }

          control.Invalidate(new Rectangle(width - clientWidth, 0, clientWidth, height));
          control.Invalidate(new Rectangle(0, height - clientHeight, width - clientWidth, clientHeight));
        }
        break;
    }
    return false;
  }

  public static bool HandleContentMessage(StartPageControl.ContentSection control, ref Message m)
  {
    switch (m.Msg)
    {
      // Draws the frame in nine slices and leaves the interior to DrawBackground. The top row is
      // taken from source rows 0 to 42, with its middle stretched from the 2-pixel column at x=16.
      // The sides stretch the 2-pixel row at y=43, and the bottom row comes from y=45. The bitmap
      // must therefore be at least 34x61.
      case WM_ERASEBKGND:
        using (Graphics g = Graphics.FromHdc(m.WParam))
        {
          int controlWidth = control.Width;
          int controlHeight = control.Height;

          g.DrawImage(groupBoxImage,
            new Rectangle(0, 0, margin2GroupBox, groupboxHHeight),
            0, 0, margin2GroupBox, groupboxHHeight,
            GraphicsUnit.Pixel);
          g.DrawImage(groupBoxImage,
            new Rectangle(margin2GroupBox, 0, controlWidth - margin2GroupBox * 2 + 1, groupboxHHeight),
            margin2GroupBox, 0, margin, groupboxHHeight,
            GraphicsUnit.Pixel);
          g.DrawImage(groupBoxImage,
            new Rectangle(controlWidth - margin2GroupBox, 0, margin2GroupBox, groupboxHHeight),
            margin2GroupBox + margin, 0, margin2GroupBox, groupboxHHeight, GraphicsUnit.Pixel);

          g.DrawString(control.Text, groupBoxCaptionFont, groupBoxCaptionBrush, margin2GroupBox + logoOffs.X, logoOffs.Y);

          g.DrawImage(groupBoxImage,
            new Rectangle(0, groupboxHHeight, margin2GroupBox, (controlHeight - groupboxHHeight - margin16)),
            0, groupboxHHeight,
            margin2GroupBox, margin,
            GraphicsUnit.Pixel);
          g.DrawImage(groupBoxImage,
            new Rectangle(controlWidth - margin2GroupBox, groupboxHHeight, margin2GroupBox, (controlHeight - groupboxHHeight - margin16)),
            margin2GroupBox + margin, groupboxHHeight,
            margin2GroupBox, margin,
            GraphicsUnit.Pixel);

          g.DrawImage(groupBoxImage,
            new Rectangle(0, controlHeight - margin16, margin2GroupBox, margin16),
            0, groupboxHHeight + margin,
            margin2GroupBox, margin16,
            GraphicsUnit.Pixel);
          g.DrawImage(groupBoxImage,
            new Rectangle(margin2GroupBox, controlHeight - margin16, (controlWidth - margin2GroupBox * 2 + 1), margin16),
            margin2GroupBox, groupboxHHeight + margin,
            margin, margin16,
            GraphicsUnit.Pixel);
          g.DrawImage(groupBoxImage,
            new Rectangle(controlWidth - margin2GroupBox, controlHeight - margin16, margin2GroupBox, margin16),
            margin2GroupBox + margin, groupboxHHeight + margin,
            margin2GroupBox, margin16,
            GraphicsUnit.Pixel);
        }
        m.Result = (IntPtr)1;
        return true;
      case WM_PAINT:
        {
          Rectangle invalidRect = Rectangle.Empty;
          if (UnsafeNativeMethods.GetUpdateRect(control.Handle, ref invalidRect, 0) != 0)
          {
            NativeMethods.PAINTSTRUCT paintStruct = new NativeMethods.PAINTSTRUCT();
            UnsafeNativeMethods.BeginPaint(control.Handle, ref paintStruct);
            UnsafeNativeMethods.EndPaint(control.Handle, ref paintStruct);
            m.Result = IntPtr.Zero;
            return true;
          }
        }
        break;
      case WM_SIZE:
        {
          int controlWidth = control.Width;
          int controlHeight = control.Height;
          int newWidth = m.LParam.ToInt32() & 0xFFFF;
          int newHeight = m.LParam.ToInt32() >> 16;
          // The border widths are added so the right and bottom borders redrawn at their new
          // place. Example: a width change from 300 to 320 gives a 36-pixel strip.
          int clientWidth = Math.Abs(controlWidth - newWidth) + margin2GroupBox;
          int clientHeight = Math.Abs(controlHeight - newHeight) + Math.Max(groupboxHHeight, margin16);

          control.Invalidate(new Rectangle(controlWidth - clientWidth, 0, clientWidth, controlHeight));
          control.Invalidate(new Rectangle(0, controlHeight - clientHeight, controlWidth - clientWidth, clientHeight));
        }
        break;
    }
    return false;
  }
  #endregion

  /// <summary>
  /// Without force, a control that cannot take focus only records needFill and returns. The finally
  /// block turns painting back on even if a Fill throws.
  /// </summary>
  internal void RefreshContent(bool force)
  {
    if (!(force || CanFocus))
    {
      needFill = true;
      return;
    }
    needFill = false;
    scrollEnabled = false;

    try
    {
      // Every filled section must hold content, or GetFrameContent returns null and the call
      // throws.
      workspaceContent.GetFrameContent().Fill();
      queriesContent.GetFrameContent().Fill();
      resourcesContent.GetFrameContent().Fill();
      documentationContent.GetFrameContent().Fill();
      LayoutContent();
    }
    finally
    {
      scrollEnabled = true;
    }
  }

  internal void LayoutContent()
  {
    scrollEnabled = false;
    try
    {
      // Queries is first set to its preferred height, and resources starts 10 pixels below it.
      ContentSection projectsControl = queriesContent;
      Rectangle rect;
      if (projectsControl != null && projectsControl.Height != projectsControl.GetPreferredSize().Height)
        projectsControl.Height = projectsControl.GetPreferredSize().Height;
      rect = projectsControl != null ? projectsControl.Bounds : new Rectangle(workspaceContent.Left, workspaceContent.Bottom, 0, 0);
      resourcesContent.Top = rect.Bottom + margin2;


      // The space left for resources is the panel height minus the workspace, queries, four gaps
      // and the header. Example: 700 - 150 - 120 - 40 - 92 = 298. When that is below the preferred
      // height, the preferred height is used and the page scrolls.
      int resourceHeight = (MainPanel.Height - workspaceContent.Height - rect.Height - margin2 * 4 - headerHeight);
      if (projectsControl == null)
      {
        resourceHeight += margin2;
      }
      if (resourceHeight < resourcesContent.GetPreferredSize().Height)
      {
        internalHeaderPanel.Height = (resourcesContent.Top + resourcesContent.GetPreferredSize().Height + margin2);
        resourceHeight = resourcesContent.GetPreferredSize().Height;
      }
      else
      {
        internalHeaderPanel.Height = resourcesContent.Top + resourceHeight + margin2;
      }
      resourcesContent.Height = resourceHeight;

      internalHeaderPanel.Height = resourcesContent.Top + resourcesContent.GetPreferredSize().Height;
      // Documentation fills the right column: the panel width minus workspace and three gaps, and
      // the panel height minus two gaps and the header.
      documentationContent.Width = MainPanel.Size.Width - workspaceContent.Width - margin2 * 3;
      documentationContent.Height = MainPanel.Size.Height - margin2 * 2 - headerHeight;
    }
    finally
    {
      scrollEnabled = true;
    }
  }

  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
    RefreshContent(true);
  }

  protected override void WndProc(ref System.Windows.Forms.Message m)
  {
    // While a fill or layout is running, a paint message is marked handled without calling the
    // base WndProc.
    if (m.Msg == WM_PAINT && !scrollEnabled)
    {
      m.Result = (System.IntPtr)1;
    }
    else
      base.WndProc(ref m);
  }

  /// <summary>
  /// The sections are children of MainPanel, which docks to fill the control. AutoScroll is on for
  /// the control itself, and the anchors keep resources and documentation stretching when the panel
  /// resizes.
  /// </summary>
  private void InitializeComponent()
  {
    this.MainPanel = new ThemedPanel();
    this.workspaceContent = new ContentSection();
    this.projectsContent = new ContentSection();
    this.queriesContent = new ContentSection();
    this.resourcesContent = new ContentSection();
    this.documentationContent = new ContentSection();
    this.SuspendLayout();

    this.MainPanel.Name = "panel";
    this.MainPanel.Location = new System.Drawing.Point(0, 0);
    this.MainPanel.TabIndex = 0;
    this.MainPanel.TabStop = false;
    this.MainPanel.Dock = DockStyle.Fill;
    // 
    // workspaceContent
    // 
    this.workspaceContent.Name = "workspaceContent";
    this.workspaceContent.TabIndex = 0;
    this.workspaceContent.TabStop = false;
    // 
    // projectsContent
    // 
    this.projectsContent.Name = "projectsContent";
    this.projectsContent.TabIndex = 1;
    this.projectsContent.TabStop = false;
    // 
    // queriesContent
    // 
    this.queriesContent.Name = "queriesContent";
    this.queriesContent.TabIndex = 1;
    this.queriesContent.TabStop = false;
    // 
    // resourcesContent
    // 
    this.resourcesContent.Name = "resourcesContent";
    this.resourcesContent.TabIndex = 2;
    this.resourcesContent.TabStop = false;
    this.resourcesContent.Anchor = 
      AnchorStyles.Top |
      AnchorStyles.Bottom |
      AnchorStyles.Left;
    // 
    // documentationContent
    // 
    this.documentationContent.Name = "documentationContent";
    this.documentationContent.TabIndex = 3;
    this.documentationContent.TabStop = false;
    this.documentationContent.Anchor = 
      AnchorStyles.Top |
      AnchorStyles.Bottom |
      AnchorStyles.Left |
      AnchorStyles.Right;
    // 
    // Control
    // 
    this.Controls.Add(this.MainPanel);
    this.MainPanel.Controls.Add(this.workspaceContent);
    this.MainPanel.Controls.Add(this.projectsContent);
    this.MainPanel.Controls.Add(this.queriesContent);
    this.MainPanel.Controls.Add(this.resourcesContent);
    this.MainPanel.Controls.Add(this.documentationContent);
    this.Name = "StartPageControl";
    this.AutoScroll = true;
    this.ResumeLayout(false);
  }

  private void AssignLocalResources()
  {
    queriesContent.Text = AppRes.StartPageControl_queriesContentText;
    workspaceContent.Text = AppRes.StartPageControl_workspaceContentText;
    projectsContent.Text = AppRes.StartPageControl_projectsContentText;
    resourcesContent.Text = AppRes.StartPageControl_resourcesContentText;
    documentationContent.Text = AppRes.StartPageControl_documentationContentText;
  }

  /// <summary>
  /// Carries out a refresh that RefreshContent postponed.
  /// </summary>
  protected override void OnVisibleChanged(EventArgs e)
  {
    base.OnVisibleChanged(e);

    if (!needFill) return;

    RefreshContent(true);
  }

  protected override void OnHelpRequested(HelpEventArgs e)
  {
    // Marking the request handled before the base call stops it from being passed up to the parent
    // control.
    e.Handled = true;
    base.OnHelpRequested(e);
  }

}
