/*
 * Control that paints a scaled preview of a printed page: a white sheet with a shadow, centered in
 * the control, with its margins drawn as a dashed rectangle filled with a faint line pattern, plus
 * lines for a header and footer. Page sizes and margins are kept in millimetres, and the public
 * margin and page-size properties convert to inches when IsMetric is false. Setting the
 * orientation, the format, a margin or a header or footer flag invalidates the control. Painting
 * recomputes the scale from the control's current size.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Devart.SytaTor.Wizards
{
  public class PagePreviewControl : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Sheet sizes in millimetres, width by height, in portrait; GetPageSize swaps them for
    /// landscape.
    /// </summary>
    private static readonly Size sizeA4 = new Size(210, 297);
    private static readonly Size sizeA3 = new Size(297, 420);
    private static readonly Size sizeB5 = new Size(184, 267);
    private static readonly Size sizeLetter = new Size(216, 280);
    private static readonly Size sizeLegal = new Size(216, 356);

    private enum DisplayMode
    {
      Default, Alternate
    };

    private Devart.Data.Export.PageOrientation pageOrientation;
    private Devart.Data.Export.PageFormat pageFormat;

    private bool hasHeader;
    private bool hasFooter;

    /// <summary>
    /// Pixel offset of the shadow from the sheet.
    /// </summary>
    int dx = 6;
    /// <summary>
    /// Changes only how margin and page-size values are read and written; the stored margins stay
    /// in millimetres and are not converted when this flag changes.
    /// </summary>
    private bool isMetric = true;

    /// <summary>
    /// Margins in millimetres, whatever IsMetric says.
    /// </summary>
    private float leftMargin = 15;
    private float rightMargin = 15;
    private float topMargin = 15;
    private float bottomMargin = 15;

    public PagePreviewControl()
    {
      InitializeComponent();
    }

    public bool IsMetric
    {
      set { isMetric = value; }
      get { return isMetric; }
    }

    public Devart.Data.Export.PageOrientation PageOrientation
    {
      set
      {
        pageOrientation = value;
        // Turns the four margins one place so that each moves with the sheet; see SwapMargins.
        SwapMargins();
        Invalidate();
      }
      get { return pageOrientation; }
    }

    public Devart.Data.Export.PageFormat PageFormat
    {
      set
      {
        pageFormat = value;
        Invalidate();
      }
      get { return pageFormat; }
    }

    public float LeftMargin
    {
      set
      {
        // In inch mode the value is converted before it is stored: 1 inch is kept as 25.4 mm and
        // read back as 1.
        leftMargin = isMetric ? value : InchToMillimeters(value);
        Invalidate();
      }
      get { return isMetric ? leftMargin : MillimetersToInch(leftMargin); }
    }

    public float RightMargin
    {
      set
      {
        rightMargin = isMetric ? value : InchToMillimeters(value);
        Invalidate();
      }
      get { return isMetric ? rightMargin : MillimetersToInch(rightMargin); }
    }

    public float TopMargin
    {
      set
      {
        topMargin = isMetric ? value : InchToMillimeters(value);
        Invalidate();
      }
      get { return isMetric ? topMargin : MillimetersToInch(topMargin); }
    }

    public float BottomMargin
    {
      set
      {
        bottomMargin = isMetric ? value : InchToMillimeters(value);
        Invalidate();
      }
      get { return isMetric ? bottomMargin : MillimetersToInch(bottomMargin); }
    }

    public bool HasHeader
    {
      set
      {
        hasHeader = value;
        Invalidate();
      }
      get { return hasHeader; }
    }

    public bool HasFooter
    {
      set
      {
        hasFooter = value;
        Invalidate();
      }
      get { return hasFooter; }
    }

    public float PageWidth
    {
      get { return isMetric ? GetPageSize().Width : MillimetersToInch(GetPageSize().Width); }
    }

    public float PageHeight
    {
      get { return isMetric ? GetPageSize().Height : MillimetersToInch(GetPageSize().Height); }
    }

    public static float MillimetersToInch(float millimeters)
    {
      return millimeters / 25.4f;
    }

    public static float InchToMillimeters(float inch)
    {
      return inch * 25.4f;
    }

    /// <summary>
    /// Sheet size in pixels is millimetres times the scale, truncated. For the default 178 by 201
    /// control with A4 portrait, the scale is (201 - 12) / 297 ≈ 0.636, which gives 133 by 189
    /// pixels.
    /// </summary>
    Size GetDrawPageSize()
    {
      Size size = GetPageSize();
      float scale = GetScaleFactor();
      size.Width = (int)(size.Width * scale);
      size.Height = (int)(size.Height * scale);

      return size;
    }

    /// <summary>
    /// Landscape moves right to top, bottom to right, left to bottom and top to left; Portrait
    /// moves them the other way. With top 10, right 20, bottom 30 and left 40, Landscape gives 20,
    /// 30, 40, 10, and Portrait then returns 10, 20, 30, 40.
    /// </summary>
    void SwapMargins()
    {
      float top = topMargin;
      float right = rightMargin;
      float bottom = bottomMargin;
      float left = leftMargin;

      if (pageOrientation == Data.Export.PageOrientation.Landscape)
      {
        topMargin = right;
        rightMargin = bottom;
        bottomMargin = left;
        leftMargin = top;
      }
      else if (pageOrientation == Data.Export.PageOrientation.Portrait)
      {
        topMargin = left;
        rightMargin = top;
        bottomMargin = right;
        leftMargin = bottom;
      }
    }

    Size GetPageSize()
    {
      Size res = new Size();
      switch (pageFormat)
      {
        case Data.Export.PageFormat.A4:
          res = sizeA4;
          break;

        case Data.Export.PageFormat.A3:
          res = sizeA3;
          break;

        case Data.Export.PageFormat.B5:
          res = sizeB5;
          break;

        case Data.Export.PageFormat.Letter:
          res = sizeLetter;
          break;

        case Data.Export.PageFormat.Legal:
          res = sizeLegal;
          break;
      }

      // Landscape swaps width and height, so A4 becomes 297 by 210.
      if (pageOrientation == Data.Export.PageOrientation.Landscape)
      {
        int temp = res.Width;
        res.Width = res.Height;
        res.Height = temp;
      }

      return res;
    }

    /// <summary>
    /// Pixels per millimetre: a portrait sheet is fitted to the control's height and a landscape
    /// one to its width, less 12 pixels, so the centered sheet and its 6-pixel shadow both fit
    /// along that side.
    /// </summary>
    float GetScaleFactor()
    {
      int dx = 12;
      Size pageSize = GetPageSize();

      if (pageOrientation == Data.Export.PageOrientation.Landscape)
        return (float)(Width - dx) / pageSize.Width;

      return (float)(Height - dx) / pageSize.Height;
    }

    void DrawMargins(Graphics g, Rectangle rect)
    {
      float scaleFactor = GetScaleFactor();

      Pen pen = new Pen(Color.Gray, 1);
      pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
      // The margin rectangle is the sheet inset by each margin scaled to pixels, with each term
      // truncated on its own.
      Rectangle rectMargins = new Rectangle(rect.Left + (int)(leftMargin * scaleFactor),
        rect.Top + (int)(topMargin * scaleFactor),
        rect.Width - (int)(rightMargin * scaleFactor) - (int)(leftMargin * scaleFactor),
        rect.Height - (int)(bottomMargin * scaleFactor) - (int)(topMargin * scaleFactor));
      g.DrawRectangle(pen, rectMargins);
      // Margins larger than the sheet give a negative size; the dashed outline is still drawn, but
      // the pattern and the header and footer lines are skipped.
      if (rectMargins.Width < 0 || rectMargins.Height < 0)
        return;

      Pen penSplash = new Pen(Color.FromArgb(20, 100, 100, 100), 1);

      int rows = 4;
      int cols = 10;
      // Vertical lines are 10 pixels apart and horizontal ones 4 apart, enough to span the area: a
      // width of 100 gives dw = 10 and 11 lines at offsets 0 to 100.
      int dw = rectMargins.Width / cols;
      int dh = rectMargins.Height / rows;

      int x = rectMargins.Left;
      int y = rectMargins.Top;

      for (int i = 0; i <= dw; i++)
      {
        g.DrawLine(penSplash, x, y, x, y + rectMargins.Height);
        x += cols;
      }

      x = rectMargins.Left;
      for (int i = 0; i <= dh; i++)
      {
        g.DrawLine(penSplash, x, y, x + rectMargins.Width, y);
        y += rows;
      }

      DrawHeaderFooter(g, rectMargins);
    }

    void DrawHeaderFooter(Graphics g, Rectangle rectMargins)
    {
      const int dy = 2;
      const int minOffset = 10;
      Pen pen = new Pen(Color.Gray);
      
      // A header or footer line is drawn 2 pixels outside the margin rectangle, and only when that
      // margin is at least 10 mm, as the default 15 is.
      if (topMargin >= minOffset && hasHeader)
        g.DrawLine(pen, rectMargins.Left, (rectMargins.Top - dy), rectMargins.Right, (rectMargins.Top - dy));
      
      if (bottomMargin >= minOffset && hasFooter)
        g.DrawLine(pen, rectMargins.Left, (rectMargins.Bottom + dy), rectMargins.Right, rectMargins.Bottom + dy);
    }

    #region Designer code
    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change this method's contents with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // PagePreviewControl
      // 
      this.Name = "PagePreviewControl";
      this.Size = new System.Drawing.Size(178, 201);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.PagePreviewControl_Paint);
      this.ResumeLayout(false);

    }
    #endregion

    private void PagePreviewControl_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      // The sheet and its shadow are both centered, and the shadow then moves 6 pixels right and
      // down; it is filled first so the sheet covers all of it but that offset.
      Rectangle rect = new Rectangle(new Point(0), GetDrawPageSize());
      Rectangle shadow = rect;
      shadow.Offset(this.Width / 2 - rect.Width / 2, this.Height / 2 - rect.Height / 2);
      shadow.X += dx;
      shadow.Y += dx;
      g.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.ControlDark)), shadow);
      
      rect.Offset(this.Width / 2 - rect.Width / 2, this.Height / 2 - rect.Height / 2);
      g.FillRectangle(new SolidBrush(Color.White), rect);
      Pen pen = new Pen(Color.Black);
      pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
      g.DrawRectangle(new Pen(Color.Black), rect);

      DrawMargins(g, rect);
    }
  }
}
