/*
 * Shows a fixed list of documentation topics read from an XML resource embedded in the assembly,
 * owner-drawing each item as a bold coloured heading above a regular-font line wrapped to the
 * control's width. Items are loaded lazily by Fill. CalcSize is shared by measuring, painting and
 * hit testing, so all three agree on where a heading is shortened and where SR.Points is drawn
 * after it. Item heights are recomputed on every WM_SIZE, backgrounds come from the Frame painter,
 * and only a click on an item's heading counts as a hit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;


internal sealed class DocumentationView : ActionListBox, IPanelContent {

  private readonly Font boldFont = null;
  private readonly Font regularFont = null;

  private readonly SolidBrush brushForKeyword = null;
  private readonly SolidBrush brushForDescription = null;

  private IItemPainter frame = null;
  /// <summary>
  /// Set once in the constructor to the width of SR.Points in the bold font, then used as the room
  /// to reserve after a heading that had to be shortened.
  /// </summary>
  private float HEIGHT_WITH_FONT;

  public DocumentationView() {
    BackColor = Color.White;
    BorderStyle = BorderStyle.None;
    DrawMode = DrawMode.OwnerDrawVariable;
    SetClickable(true);

    boldFont = WinUtils.FontTahomaBold;
    regularFont = WinUtils.FontTahoma;

    brushForKeyword = new SolidBrush(Color.FromArgb(82, 127, 189));
    brushForDescription = new SolidBrush(Color.FromArgb(0, 0, 0));

    this.Size = new Size(250, 300);
    SetActionEnabled(true);
    // Measuring needs a Graphics, which here comes from the control's own handle.
    using(Graphics g = CreateGraphics()) {
      HEIGHT_WITH_FONT = g.MeasureString(SR.Points, boldFont).Width;
    }
  }

  public Size MinimalSize {
    get { return new Size(250, 300); }
  }

  public IItemPainter Frame {
    get { return frame; }
    set { frame = value; }
  }

  /// <summary>
  /// Loads only while the list is empty, so later calls keep the first result, even when that
  /// result is the single error item.
  /// </summary>
  public void Fill() {
    if(Items.Count == 0)
      FillItems();
  }

  protected override void OnMeasureItem(MeasureItemEventArgs e) {
    if(e.Graphics != null && e.Index >= 0 && e.Index < Items.Count) {
      Size size = CalculateItemSize(e.Index, Width);
      e.ItemHeight = size.Height;
      e.ItemWidth = size.Width;
    }
    base.OnMeasureItem(e);
  }

  protected override void PaintItem(DrawItemEventArgs e, bool doNotDrawBackground) {
    Graphics g = e.Graphics;
    Rectangle bounds = e.Bounds;
    // Frame must be assigned before the first paint, because each item's background is painted
    // through it.
    frame.DrawBackground(this, g, bounds, Point.Empty);
    ActionItem topic = (ActionItem)Items[e.Index];

    // The scroll bar width is always subtracted, whether or not a scroll bar is showing.
    int itemWidth = Width - SystemInformation.VerticalScrollBarWidth;
    bool etcRequired;
    SizeF sizeForDescription = CalcSize(g, topic.GetText(), itemWidth, out etcRequired);
    SizeF sizeForText = g.MeasureString(topic.GetUrl(), regularFont, itemWidth);

    RectangleF rect = new RectangleF();
    rect.X = bounds.Left;
    rect.Y = bounds.Top;
    rect.Width = sizeForDescription.Width;
    rect.Height = sizeForDescription.Height;
    g.DrawString(topic.GetText(), boldFont, brushForKeyword, rect);

    // When CalcSize shortened the heading, SR.Points is drawn in the gap right after it, inside
    // the width that CalcSize reserved.
    if(etcRequired) {
      rect.X = rect.Right;
      rect.Width = HEIGHT_WITH_FONT;
      g.DrawString(SR.Points, boldFont, brushForKeyword, rect);
    }
    rect.X = bounds.Left;
    rect.Y = bounds.Top + sizeForDescription.Height;
    rect.Width = bounds.Width;
    rect.Height = sizeForText.Height;

    // The mode is restored after drawing the second line, so later drawing on the same Graphics is
    // unaffected.
    PixelOffsetMode oldMode = g.PixelOffsetMode;
    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
    g.DrawString(topic.GetUrl(), regularFont, brushForDescription, rect);
    g.PixelOffsetMode = oldMode;
    // The focus rectangle covers both lines; NoFocusRect is cleared from the state so that
    // DrawFocusRectangle actually draws.
    if(e.Index == SelectedIndex && Focused) {
      DrawItemEventArgs ed = new DrawItemEventArgs(g, e.Font,
        new Rectangle(bounds.Location, new Size(bounds.Width, (int)rect.Bottom - bounds.Top)),
        e.Index, e.State & ~DrawItemState.NoFocusRect, e.ForeColor, e.BackColor);
      ed.DrawFocusRectangle();
    }
  }

  protected override void PaintBackground(Graphics g, Rectangle bounds) {
    frame.DrawBackground(this, g, bounds, Point.Empty);
  }

  /// <summary>
  /// Narrows the base hit test to the heading: returns -1 when x lies right of the heading's width
  /// or y lies outside its height. A maxWidth of 65535 means the heading is not shortened here,
  /// unlike when it is painted.
  /// </summary>
  protected override int IndexFromPointCustom(int x, int y) {
    int index = IndexFromPoint(x, y);
    if(index >= 0) {
      using(Graphics g = CreateGraphics()) {
        bool etcRequired;
        SizeF sizeForDescription = CalcSize(g, ((ActionItem)Items[index]).GetText(), 65535, out etcRequired);        
        if(etcRequired)
          sizeForDescription.Width += HEIGHT_WITH_FONT;

        if((int)sizeForDescription.Width < x)
          index = -1;
        else {
          // Finds the clicked item's top edge by adding up the heights of the visible items above
          // it, starting at TopIndex.
          int itemHeight = 0;
          for(int i = TopIndex; i < index; i++)
            itemHeight += GetItemHeight(i);
          if(!(y >= itemHeight && y <= itemHeight + (int)sizeForDescription.Height))
            index = -1;
        }
      }
    }
    return index;
  }

#region WndProc

  protected override void WndProc(ref Message m) {
    const int WM_SIZE = 0x0005;

    const int LB_SETITEMHEIGHT = 0x01A0;

    switch(m.Msg) {
      case WM_SIZE:
        // The low word of lParam carries the new client width and the high word the new height.
        int itemWidth = m.LParam.ToInt32() & 0xffff;
        int itemHeight = m.LParam.ToInt32() >> 16;

        // Every item's height is set again for the new width, so wrapped text gets enough room
        // after a resize.
        for(int i = 0; i < Items.Count; i++) {
          Size size = CalculateItemSize(i, itemWidth);
          JallaRel.Common.UnsafeNativeMethods.SendMessage(Handle, LB_SETITEMHEIGHT, (uint)i, (uint)size.Height);
        }
        break;
    }
    base.WndProc(ref m);
  }

#endregion

  protected override void OnSizeChanged(EventArgs e) {
    Invalidate();
    base.OnSizeChanged(e);
  }

  /// <summary>
  /// If the bold text is too wide, it is cut back so that text plus the SR.Points space exactly
  /// fills maxWidth. Example: text 300 wide, maxWidth 250, HEIGHT_WITH_FONT 12 gives w = 50 and a
  /// width of 300 - 62 = 238, and 238 + 12 = 250.
  /// </summary>
  private SizeF CalcSize(Graphics g, string text, int maxWidth, out bool etcRequired) {
    etcRequired = false;
    SizeF size = g.MeasureString(text, boldFont);
    float w = size.Width - maxWidth;
    if(w > 0) {
      size.Width -= w + HEIGHT_WITH_FONT;
      etcRequired = true;
    }
    return size;
  }

  private Size CalculateItemSize(int index, int itemWidth) {
    Size result = new Size();
    ActionItem topic = (ActionItem)Items[index];
    Graphics g = CreateGraphics();
    try {
      bool etcRequired;
      SizeF size = CalcSize(g, topic.GetText(), itemWidth, out etcRequired);
      if(etcRequired)
        size.Width += HEIGHT_WITH_FONT;

      SizeF descSize = g.MeasureString(topic.GetUrl(), regularFont, itemWidth);
      // The height is heading plus wrapped description plus 10 pixels of padding; the width is the
      // wider of the two.
      result.Height = (int)(size.Height + descSize.Height + 10);
      result.Width = (int)Math.Max(size.Width, descSize.Width);
    }
    finally {
      if(g != null)
        g.Dispose();
    }
    return result;
  }

  /// <summary>
  /// Expects the reader on a Topic element and steps a fixed number of nodes to reach three text
  /// values. This only works with the exact element layout and with whitespace nodes suppressed;
  /// any other shape throws, and FillItems catches that.
  /// </summary>
  private ActionItem ReadTopicXml(System.Xml.XmlReader reader) {
    reader.Read();
    reader.Read();
    string plusMinus = reader.Value;
    reader.Read(); reader.Read(); reader.Read();
    string keyword = reader.Value;
    reader.Read(); reader.Read(); reader.Read();
    string description = reader.Value;
    reader.Read();
    if(reader.NodeType != System.Xml.XmlNodeType.EndElement)
      throw new ArgumentException("EndElement expected but not found");
    return new ActionItem(plusMinus, keyword, description, -1);
  }

  private void FillItems() {
    string filename = null;
    filename = "DocumentationTopicsQB.xml";

    System.IO.Stream stream = null;
    if(!String.IsNullOrEmpty(filename))
      stream = typeof(DocumentationView).Assembly.GetManifestResourceStream(filename);

    // A missing resource yields one error item in place of topics.
    if(stream == null) {
      Items.Add(new ActionItem("error", ServiceManager.Shell.ProductInfo.WebAddress, "No topics found.", -1));
      return;
    }
    try {
      System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(stream);
      // With no resolver set, external entities or DTDs are not fetched.
      reader.XmlResolver = null;
      reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

      reader.MoveToContent();

      if(reader.Name != "DocumentationTopics")
        throw new ArgumentException("First Root element must be 'DocumentationTopics'");

      // Each pass reads one node and stops at the closing root element or at any node not named
      // Topic. After a topic is read, the extra Read moves past its end tag.
      do {
        if(!reader.Read())
          throw new ArgumentException("An element was expected but could not be read in");

        // Stop at the end of the containing element
        if(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == "DocumentationTopics")
          break;

        if(reader.Name != "Topic")
          break;

        // Insert a topic into the listbox
        Items.Add(ReadTopicXml(reader));

        reader.Read();
      } while(!reader.EOF);
    }
    catch(Exception ex) {
      // A parse failure is only traced; topics added before the failure stay in the list.
      ServiceManager.TraceException(null, ex);
    }
    finally {
      if (stream != null) 
        stream.Close();
    }
  }

}
