// Stand-in for VelneNo.Editor.SyntaxEdit: a plain text editor control drawn with a fixed-pitch font (caret, selection, scrolling, word wrap, gutter, line styles, undo through its TextSource); no syntax engine.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Syntax;

namespace VelneNo.Editor
{
	/// <summary>
	/// A Windows Forms control that draws its source's lines in fixed-width character cells,
	/// mapping text points to wrapped display lines through DisplayLines and then to pixels through
	/// the Scrolling scroll-bar values. Gutter, word wrap, font, resize and source changes all call
	/// LayoutChanged, which marks the wrap table stale, resizes the scroll bars and repaints. Keys
	/// and mouse work out a new caret point, extend or clear the selection, then set Position,
	/// which passes through TextSource.Validate, and scroll it into view. Edits go through
	/// TextSource.ReplaceText, and the point it returns becomes the caret.
	/// </summary>
	public enum SelectionType { None, Stream }

	public enum AllowedSelectionMode { Stream }

	[Flags]
	public enum SelectionOptions { None = 0, WordSelect = 1, DeselectOnDblClick = 2 }

	[Flags]
	public enum GutterOptions { None = 0, LineNumbers = 1, PaintLineModificators = 2 }

	[Flags]
	public enum NavigateOptions { None = 0, LeaveCaretOnStringsChanged = 1 }

	[Flags]
	public enum BracesOptions { None = 0, HighlightBounds = 1 }

	[Flags]
	public enum OutlineOptions { None = 0, DrawLines = 1, DrawButtons = 2, ShowHints = 4 }

	[Flags]
	public enum LineStyleOptions { None = 0 }

	public enum DrawStage { Before, After }

	[Flags]
	public enum DrawState { None = 0, Control = 1, Text = 2, BeyondEol = 4 }

	public class DrawInfo
	{
		public int Line;
		public int Char;
		public string Text;
	}

	public interface ISyntaxEdit
	{
		ITextSource Source { get; set; }
		SyntaxStrings Lines { get; }
		Point Position { get; set; }
		Selection Selection { get; }
		Scrolling Scrolling { get; }
		Gutter Gutter { get; }
		Outlining Outlining { get; }
		Braces Braces { get; }
		EditMargin EditMargin { get; }
		DisplayLines DisplayLines { get; }
		IPainter Painter { get; }
		ILexer Lexer { get; set; }
		ICodeCompletionBox CodeCompletionBox { get; }
		ICodeCompletionHint CodeCompletionHint { get; }
		EditBorderStyle BorderStyle { get; set; }
		bool WordWrap { get; set; }
		bool DisableColorPaint { get; set; }
		bool DisableSyntaxPaint { get; set; }
		Font Font { get; set; }
		Color ForeColor { get; set; }
		Color BackColor { get; set; }
		Rectangle Bounds { get; set; }
		int LinesInHeight();
		void UpdateMonospaced();
		void PaintWindow(IPainter painter, int startLine, Rectangle rect, Point location, float scaleX, float scaleY, bool drawBackground, bool drawGutter);
	}

	public class Braces
	{
		public BracesOptions BracesOptions { get; set; }
	}

	public class EditMargin
	{
		public bool Visible { get; set; }
	}

	public class Outlining
	{
		public bool AllowOutlining { get; set; }
		public OutlineOptions OutlineOptions { get; set; }
		public Color OutlineColor { get; set; }

		public bool IsCollapsed(int line) => false;

		public void Expand(int line) { }
		public void Collapse(int line) { }
		public void ToggleOutlining() { }
	}

	public class Gutter
	{
		private SyntaxEdit owner;
		private bool visible = true;
		private GutterOptions options;

		internal Gutter(SyntaxEdit owner)
		{
			this.owner = owner;
			LineNumbersForeColor = EditConsts.DefaultLineNumbersForeColor;
			LineNumbersBackColor = EditConsts.DefaultGutterBackColor;
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; owner.LayoutChanged(); }
		}

		public GutterOptions Options
		{
			get { return options; }
			set { options = value; owner.LayoutChanged(); }
		}

		public Color LineNumbersForeColor { get; set; }
		public Color LineNumbersBackColor { get; set; }
		public int LineNumbersStart { get; set; }

		public Rectangle Rect
		{
			get
			{
				int width = 0;
				if (visible)
					width = 18;
				if ((options & GutterOptions.LineNumbers) != 0)
					width += owner.CharWidth * Math.Max(3, (owner.Lines.Count + LineNumbersStart).ToString().Length + 1);
				return new Rectangle(0, 0, width, owner.ClientSize.Height);
			}
		}

		public void Assign(Gutter source)
		{
			visible = source.visible;
			options = source.options;
			LineNumbersForeColor = source.LineNumbersForeColor;
			LineNumbersBackColor = source.LineNumbersBackColor;
			LineNumbersStart = source.LineNumbersStart;
			owner.LayoutChanged();
		}
	}

	public class Scrolling
	{
		private SyntaxEdit owner;
		private HScrollBar hScrollBar = new HScrollBar();
		private VScrollBar vScrollBar = new VScrollBar();

		internal Scrolling(SyntaxEdit owner)
		{
			this.owner = owner;
			hScrollBar.Dock = DockStyle.Bottom;
			vScrollBar.Dock = DockStyle.Right;
			hScrollBar.Cursor = vScrollBar.Cursor = Cursors.Default;
			hScrollBar.ValueChanged += delegate { owner.Invalidate(); if (HorizontalScroll != null) HorizontalScroll(owner, EventArgs.Empty); };
			vScrollBar.ValueChanged += delegate { owner.Invalidate(); if (VerticalScroll != null) VerticalScroll(owner, EventArgs.Empty); };
			owner.Controls.Add(vScrollBar);
			owner.Controls.Add(hScrollBar);
		}

		public ScrollBar HScrollBar => hScrollBar;

		public ScrollBar VScrollBar => vScrollBar;

		public bool HasHScrollBar => hScrollBar.Visible;

		public bool HasVScrollBar => vScrollBar.Visible;

		public int WindowOriginX
		{
			get { return hScrollBar.Value; }
			set { hScrollBar.Value = Math.Max(hScrollBar.Minimum, Math.Min(value, hScrollBar.Maximum)); }
		}

		public int WindowOriginY
		{
			get { return vScrollBar.Value; }
			set { vScrollBar.Value = Math.Max(vScrollBar.Minimum, Math.Min(value, vScrollBar.Maximum)); }
		}

		public event EventHandler HorizontalScroll;
		public event EventHandler VerticalScroll;

		internal void Update(int lines, int columns, int pageLines, int pageColumns)
		{
			vScrollBar.LargeChange = Math.Max(1, pageLines);
			vScrollBar.Maximum = Math.Max(0, lines - 1);
			hScrollBar.LargeChange = Math.Max(1, pageColumns);
			hScrollBar.Maximum = Math.Max(0, columns);
			hScrollBar.Visible = !owner.WordWrap;
			if (owner.WordWrap)
				hScrollBar.Value = 0;
		}
	}

	public class DisplayLines
	{
		private SyntaxEdit owner;
		private ArrayList lineOf = new ArrayList();
		private ArrayList startOf = new ArrayList();
		private int[] firstDisplayLine = new int[0];
		private bool valid;

		internal DisplayLines(SyntaxEdit owner) => this.owner = owner;

		internal void Invalidate() => valid = false;

		public string this[int index]
		{
			get
			{
				ScanToEnd(true);
				if (index < 0 || index >= lineOf.Count)
					return string.Empty;
				string line = owner.Lines[(int)lineOf[index]];
				int start = (int)startOf[index];
				return line.Substring(start, LineEnd(index) - start);
			}
		}

		public int GetCount()
		{
			ScanToEnd(true);
			return lineOf.Count;
		}

		public void ScanToEnd(bool force)
		{
			if (valid)
				return;
			lineOf.Clear();
			startOf.Clear();
			SyntaxStrings lines = owner.Lines;
			firstDisplayLine = new int[lines.Count];
			int width = Math.Max(10, owner.TextColumns);
			for (int i = 0; i < lines.Count; i++)
			{
				firstDisplayLine[i] = lineOf.Count;
				string line = lines[i];
				int start = 0;
				do
				{
					lineOf.Add(i);
					startOf.Add(start);
					if (!owner.WordWrap || line.Length - start <= width)
						break;
					int end = line.LastIndexOf(' ', start + width - 1, width);
					start = end > start ? end + 1 : start + width;
				}
				while (start < line.Length);
			}
			valid = true;
		}

		public Point PointToDisplayPoint(Point point) => PointToDisplayPoint(point.X, point.Y);

		public Point PointToDisplayPoint(int x, int y)
		{
			ScanToEnd(true);
			if (y < 0 || firstDisplayLine.Length == 0)
				return new Point(x, y);
			if (y >= firstDisplayLine.Length)
				return new Point(x, lineOf.Count + y - firstDisplayLine.Length);
			int index = firstDisplayLine[y];
			while (index + 1 < lineOf.Count && (int)lineOf[index + 1] == y && (int)startOf[index + 1] <= x)
				index++;
			return new Point(x - (int)startOf[index], index);
		}

		public Point DisplayPointToPoint(int x, int y)
		{
			ScanToEnd(true);
			if (y < 0 || lineOf.Count == 0)
				return new Point(x, y);
			if (y >= lineOf.Count)
				return new Point(x, firstDisplayLine.Length + y - lineOf.Count);
			int start = (int)startOf[y];
			return new Point(Math.Min(start + x, Math.Max(start, LineEnd(y))), (int)lineOf[y]);
		}

		private int LineEnd(int index)
		{
			if (index + 1 < lineOf.Count && lineOf[index + 1].Equals(lineOf[index]))
				return (int)startOf[index + 1];
			return owner.Lines[(int)lineOf[index]].Length;
		}
	}

	public class LineStyle
	{
		public string Name;
		public Color ForeColor;
		public Color BackColor;
		public Color PenColor;
	}

	public class LineStylesEx : ArrayList
	{
		public new LineStyle this[int index] => (LineStyle)base[index];

		public int AddLineStyle(string name, Color foreColor, Color backColor, Color penColor, int imageIndex, LineStyleOptions options)
		{
			return Add(new LineStyle { Name = name, ForeColor = foreColor, BackColor = backColor, PenColor = penColor });
		}

		public int IndexOfName(string name)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}
	}

	public class SyntaxEdit : Control, ISyntaxEdit
	{
		private ITextSource source;
		private Selection selection;
		private Scrolling scrolling;
		private Gutter gutter;
		private DisplayLines displayLines;
		private Painter painter;
		private Point position;
		private EditBorderStyle borderStyle = EditBorderStyle.Fixed3D;
		private bool wordWrap;
		private bool mouseSelecting;
		private ICodeCompletionBox codeCompletionBox;
		private ICodeCompletionHint codeCompletionHint;
		private LineStylesEx linesStyles = new LineStylesEx();
		protected CodeCompletionArgs codeCompletionArgs = new CodeCompletionArgs();
		protected int lastKey;

		public SyntaxEdit()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			Cursor = Cursors.IBeam;
			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
			base.Font = new Font(FontFamily.GenericMonospace, 10f);
			painter = new Painter(base.Font);
			displayLines = new DisplayLines(this);
			gutter = new Gutter(this);
			scrolling = new Scrolling(this);
			selection = CreateSelection();
			Outlining = new Outlining();
			Braces = new Braces();
			EditMargin = new EditMargin();
			AcceptTabs = true;
			AllowDrop = true;
			Source = new TextSource();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && source != null)
				source.Edits.Remove(this);
			base.Dispose(disposing);
		}

		public ITextSource Source
		{
			get { return source; }
			set
			{
				if (source == value)
					return;
				if (source != null)
					source.Edits.Remove(this);
				source = value != null ? value : new TextSource();
				source.Edits.Add(this);
				position = ((TextSource)source).Validate(position);
				selection.Clear();
				LayoutChanged();
			}
		}

		public SyntaxStrings Lines => source.Lines;

		public override string Text
		{
			get { return source != null ? Lines.Text : base.Text; }
			set { ((TextSource)source).Text = value; }
		}

		public Point Position
		{
			get { return position; }
			set
			{
				Point p = ((TextSource)source).Validate(value);
				if (p == position)
					return;
				position = p;
				selection.Follow(p);
				Invalidate();
				source.State |= NotifyState.PositionChanged;
			}
		}

		public Selection Selection => selection;

		public Scrolling Scrolling => scrolling;

		public Gutter Gutter => gutter;

		public Outlining Outlining { get; private set; }
		public Braces Braces { get; private set; }
		public EditMargin EditMargin { get; private set; }

		public DisplayLines DisplayLines => displayLines;

		public IPainter Painter => painter;

		public LineStylesEx LinesStyles => linesStyles;

		public ILexer Lexer
		{
			get { return ((TextSource)source).Lexer as ILexer; }
			set
			{
				((TextSource)source).Lexer = value;
				source.State |= NotifyState.SyntaxChanged;
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (painter == null)
				return;
			painter.Font = Font;
			LayoutChanged();
		}

		public bool ReadOnly
		{
			get { return ((TextSource)source).ReadOnly; }
			set { ((TextSource)source).ReadOnly = value; }
		}

		public bool Modified
		{
			get { return source.Modified; }
			set { source.Modified = value; }
		}

		public bool WordWrap
		{
			get { return wordWrap; }
			set
			{
				wordWrap = value;
				LayoutChanged();
			}
		}

		public EditBorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				Invalidate();
			}
		}

		public bool AcceptTabs { get; set; }
		public bool WhiteSpaceVisible { get; set; }
		public NavigateOptions NavigateOptions { get; set; }
		public bool DisableColorPaint { get; set; }
		public bool DisableSyntaxPaint { get; set; }

		public ISyntaxEdit HorzSplitEdit => null;

		public ISyntaxEdit VertSplitEdit => null;

		public Rectangle ClientRect
		{
			get
			{
				Rectangle rect = ClientRectangle;
				if (scrolling.HasVScrollBar)
					rect.Width -= scrolling.VScrollBar.Width;
				if (scrolling.HasHScrollBar)
					rect.Height -= scrolling.HScrollBar.Height;
				return rect;
			}
		}

		public ICodeCompletionBox CodeCompletionBox
		{
			get
			{
				if (codeCompletionBox == null)
					codeCompletionBox = CreateCodeCompletionBox();
				return codeCompletionBox;
			}
		}

		public ICodeCompletionHint CodeCompletionHint
		{
			get
			{
				if (codeCompletionHint == null)
				{
					codeCompletionHint = CreateCodeCompletionHint();
					((CodeCompletionWindow)codeCompletionHint).Closing += CloseCodeCompletionHint;
				}
				return codeCompletionHint;
			}
		}

		internal int CharWidth => painter.FontWidth;

		internal int LineHeight => painter.FontHeight;

		internal int TextColumns => (ClientRect.Width - gutter.Rect.Width - 4) / CharWidth;

		public event NotifyEvent SourceStateChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler GutterClick;
		public event EventHandler SplitHorz;
		public event EventHandler SplitVert;

		public Rectangle GetTextAreaRect()
		{
			Rectangle rect = ClientRect;
			int gutterWidth = gutter.Rect.Width;
			return new Rectangle(rect.Left + gutterWidth, rect.Top, Math.Max(0, rect.Width - gutterWidth), rect.Height);
		}

		public Point TextToScreen(Point position) => TextToScreen(position.X, position.Y);

		public Point TextToScreen(int x, int y)
		{
			Point display = displayLines.PointToDisplayPoint(x, y);
			return DisplayToScreen(display.X, display.Y);
		}

		public Point DisplayToScreen(int x, int y)
		{
			string line = displayLines[y];
			int column = Lines.TabPosToPos(line, x) + Math.Max(0, x - line.Length);
			return new Point(gutter.Rect.Width + 2 + (column - scrolling.WindowOriginX) * CharWidth, (y - scrolling.WindowOriginY) * LineHeight);
		}

		public Point ScreenToText(Point point) => ScreenToText(point.X, point.Y);

		public Point ScreenToText(int x, int y)
		{
			int displayLine = scrolling.WindowOriginY + (int)Math.Floor((double)y / LineHeight);
			displayLine = Math.Max(0, Math.Min(displayLine, displayLines.GetCount() - 1));
			int column = scrolling.WindowOriginX + (int)Math.Round((double)(x - gutter.Rect.Width - 2) / CharWidth);
			string line = displayLines[displayLine];
			int pos = Math.Min(Lines.PosToTabPos(line, Math.Max(0, column)), line.Length);
			return displayLines.DisplayPointToPoint(pos, displayLine);
		}

		public static bool IsPointInRange(Point point, Point start, Point end) => SnippetRanges.ComparePoints(start, point) <= 0 && SnippetRanges.ComparePoints(point, end) <= 0;

		public Point GetAdjustedPoint(Point point, Rectangle rect) => new Point(Math.Max(rect.Left, Math.Min(point.X, rect.Right - 1)), Math.Max(rect.Top, Math.Min(point.Y, rect.Bottom - 1)));

		public bool ValidateEditorMousePosition(out Point position)
		{
			Point client = PointToClient(Control.MousePosition);
			position = ScreenToText(client);
			return GetTextAreaRect().Contains(client) && client.Y < displayLines.GetCount() * LineHeight - scrolling.WindowOriginY * LineHeight;
		}

		public bool IsCaretInText() => position.X < Lines[position.Y].Length;

		public int LinesInHeight() => Math.Max(1, ClientRect.Height / Math.Max(1, LineHeight));

		public void UpdateMonospaced()
		{
		}

		public bool IsFocused() => ContainsFocus;

		public void MakeVisible(Point position, bool centerLine)
		{
			Point display = displayLines.PointToDisplayPoint(((TextSource)source).Validate(position));
			int page = LinesInHeight();
			if (display.Y < scrolling.WindowOriginY || display.Y >= scrolling.WindowOriginY + page)
				scrolling.WindowOriginY = centerLine ? display.Y - page / 2 : (display.Y < scrolling.WindowOriginY ? display.Y : display.Y - page + 1);
			int column = Lines.TabPosToPos(displayLines[display.Y], display.X);
			int columns = Math.Max(1, TextColumns);
			if (column < scrolling.WindowOriginX)
				scrolling.WindowOriginX = column;
			else if (column >= scrolling.WindowOriginX + columns)
				scrolling.WindowOriginX = column - columns + 1;
		}

		public void MoveTo(Point position)
		{
			Position = position;
			MakeVisible(Position, false);
		}

		public void SelectAll() => selection.SetSelection(SelectionType.Stream, Point.Empty, new Point(Lines[Lines.Count - 1].Length, Lines.Count - 1));

		internal void LayoutChanged()
		{
			displayLines.Invalidate();
			UpdateScrollBars();
			Invalidate();
		}

		private void UpdateScrollBars()
		{
			int columns = 0;
			foreach (string line in Lines)
				columns = Math.Max(columns, Lines.TabPosToPos(line, line.Length));
			scrolling.Update(displayLines.GetCount(), columns + 1, LinesInHeight(), TextColumns);
		}

		internal void SourceChanged(NotifyState state)
		{
			LayoutChanged();
			OnSourceStateChanged(state, 0, Lines.Count - 1);
		}

		protected virtual void OnSourceStateChanged(NotifyState state, int first, int last)
		{
			if (SourceStateChanged != null)
				SourceStateChanged(this, new NotifyEventArgs(state));
			if ((state & (NotifyState.SelectionChanged | NotifyState.PositionChanged)) != 0 && SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
			if ((state & NotifyState.TextChanged) != 0)
				OnTextChanged(EventArgs.Empty);
		}

		protected virtual Selection CreateSelection() => new Selection(this);

		protected virtual SyntaxEdit CreateSyntaxEdit() => new SyntaxEdit();

		protected override void OnPaint(PaintEventArgs e)
		{
			painter.BeginPaint(e.Graphics);
			try
			{
				PaintWindow(painter, scrolling.WindowOriginY, ClientRect, Point.Empty, 1, 1, true, true);
				if (borderStyle == EditBorderStyle.Fixed3D)
					ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
			}
			finally
			{
				painter.EndPaint();
			}
			base.OnPaint(e);
		}

		protected virtual bool OnCustomDraw(IPainter painter, DrawStage stage, DrawState state, Rectangle rect, DrawInfo info) => false;

		public void PaintWindow(IPainter painter, int startLine, Rectangle rect, Point location, float scaleX, float scaleY, bool drawBackground, bool drawGutter)
		{
			Painter p = (Painter)painter;
			Graphics g = p.Graphics;
			int lineHeight = p.FontHeight;
			int charWidth = p.FontWidth;
			int gutterWidth = gutter.Rect.Width;
			int left = location.X + gutterWidth + 2;
			int originX = ReferenceEquals(painter, this.painter) ? scrolling.WindowOriginX : 0;
			g.SetClip(new Rectangle(location, rect.Size));
			if (drawBackground)
				p.FillRectangle(DisableColorPaint ? Color.White : BackColor, new Rectangle(location, rect.Size));
			if (drawGutter && gutterWidth > 0)
				p.FillRectangle(gutter.LineNumbersBackColor, new Rectangle(location.X, location.Y, gutterWidth, rect.Height));
			OnCustomDraw(painter, DrawStage.Before, DrawState.Control, new Rectangle(location, rect.Size), null);
			Point selStart = selection.Start;
			Point selEnd = selection.End;
			int count = displayLines.GetCount();
			ArrayList styles = new ArrayList();
			for (int line = startLine, y = location.Y; line < count && y < location.Y + rect.Height; line++, y += lineHeight)
			{
				Point textPoint = displayLines.DisplayPointToPoint(0, line);
				string text = displayLines[line];
				string shown = ExpandTabs(text);
				Rectangle lineRect = new Rectangle(left, y, rect.Width - gutterWidth - 2, lineHeight);
				styles.Clear();
				source.LineStyles.GetLineStyles(textPoint.Y, styles);
				foreach (BookMark mark in styles)
				{
					if (mark.Index < 0 || mark.Index >= linesStyles.Count || linesStyles[mark.Index].BackColor.IsEmpty)
						continue;
					LStyle style = mark as LStyle;
					Rectangle styleRect = lineRect;
					if (style != null && !style.EndPoint.IsEmpty)
					{
						int from = style.Line == textPoint.Y ? style.Pos - textPoint.X : 0;
						int to = style.EndPoint.Y == textPoint.Y ? style.EndPoint.X - textPoint.X : text.Length;
						styleRect = new Rectangle(left + (Lines.TabPosToPos(text, Math.Max(0, from)) - originX) * charWidth, y, Math.Max(0, Lines.TabPosToPos(text, Math.Max(0, to)) - Lines.TabPosToPos(text, Math.Max(0, from))) * charWidth, lineHeight);
					}
					p.FillRectangle(linesStyles[mark.Index].BackColor, styleRect);
				}
				Point lineStart = textPoint;
				Point lineEnd = new Point(textPoint.X + text.Length, textPoint.Y);
				if (selStart != selEnd && SnippetRanges.ComparePoints(selStart, lineEnd) <= 0 && SnippetRanges.ComparePoints(lineStart, selEnd) < 0)
				{
					int from = Math.Max(0, SnippetRanges.ComparePoints(selStart, lineStart) > 0 ? selStart.X - textPoint.X : 0);
					int to = SnippetRanges.ComparePoints(selEnd, lineEnd) < 0 ? selEnd.X - textPoint.X : text.Length + 1;
					int x1 = Lines.TabPosToPos(text, from);
					int x2 = Lines.TabPosToPos(text, Math.Min(to, text.Length)) + Math.Max(0, to - text.Length);
					p.FillRectangle(Focused ? SystemColors.Highlight : SystemColors.ControlLight, new Rectangle(left + (x1 - originX) * charWidth, y, (x2 - x1) * charWidth, lineHeight));
				}
				if (originX < shown.Length)
					p.DrawText(shown.Substring(originX), DisableColorPaint ? Color.Black : ForeColor, left, y);
				if (WhiteSpaceVisible)
				{
					string marks = WhiteSpaceMarks(text, line == count - 1);
					if (originX < marks.Length)
						p.DrawText(marks.Substring(originX), Color.Gray, left, y);
				}
				DrawInfo info = new DrawInfo();
				info.Line = line;
				info.Char = 0;
				info.Text = text;
				OnCustomDraw(painter, DrawStage.After, DrawState.Text, new Rectangle(left - originX * charWidth, y, shown.Length * charWidth, lineHeight), info);
				OnCustomDraw(painter, DrawStage.After, DrawState.BeyondEol, new Rectangle(left + (shown.Length - originX) * charWidth, y, charWidth, lineHeight), info);
				if (drawGutter && gutterWidth > 0)
					PaintGutter(p, new Rectangle(location.X, y, gutterWidth, lineHeight), textPoint, styles);
			}
			if (ReferenceEquals(painter, this.painter) && Focused)
			{
				Point caret = TextToScreen(position);
				p.ForeColor = ForeColor;
				p.DrawLine(caret.X, caret.Y, caret.X, caret.Y + lineHeight - 1);
			}
			g.ResetClip();
		}

		private void PaintGutter(Painter p, Rectangle rect, Point textPoint, ArrayList styles)
		{
			if (textPoint.X != 0)
				return;
			foreach (BookMark mark in source.BookMarks)
			{
				if (mark.Line == textPoint.Y)
					p.FillRectangle(Color.SteelBlue, new Rectangle(rect.Left + 3, rect.Top + 2, 11, rect.Height - 4));
			}
			foreach (BookMark mark in styles)
			{
				if (mark.Line == textPoint.Y && mark.Index >= 0 && mark.Index < linesStyles.Count && !linesStyles[mark.Index].PenColor.IsEmpty)
					p.FillRectangle(linesStyles[mark.Index].PenColor, new Rectangle(rect.Left + 4, rect.Top + 3, 9, rect.Height - 6));
			}
			if ((gutter.Options & GutterOptions.LineNumbers) != 0)
				p.DrawText((textPoint.Y + 1 + gutter.LineNumbersStart).ToString().PadLeft(Math.Max(0, (rect.Width - 18) / Math.Max(1, p.FontWidth) - 1)), gutter.LineNumbersForeColor, rect.Left + (gutter.Visible ? 18 : 0), rect.Top);
		}

		private string WhiteSpaceMarks(string text, bool lastLine)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (char c in text)
			{
				if (c == '\t')
					builder.Append('\u00BB').Append(' ', Lines.TabSize - (builder.Length - 1) % Lines.TabSize - 1);
				else
					builder.Append(c == ' ' ? '\u00B7' : ' ');
			}
			char end = lastLine ? EditConsts.EofSymbol : EditConsts.EolSymbol;
			if (end != '\0')
				builder.Append(end);
			return builder.ToString();
		}

		private string ExpandTabs(string text)
		{
			if (text.IndexOf('\t') < 0)
				return text;
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (char c in text)
			{
				if (c == '\t')
					builder.Append(' ', Lines.TabSize - builder.Length % Lines.TabSize);
				else
					builder.Append(c);
			}
			return builder.ToString();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutChanged();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			source.ActiveEdit = this;
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Tab:
					return AcceptTabs && (keyData & Keys.Control) == 0;
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Enter:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && ProcessKey(e.KeyData))
			{
				e.Handled = true;
				lastKey = 0;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || char.IsControl(e.KeyChar) || ReadOnly)
				return;
			lastKey = e.KeyChar;
			InsertTyped(e.KeyChar.ToString(), UpdateReason.Insert);
			e.Handled = true;
			if (codeCompletionBox != null && codeCompletionBox.Visible)
				((CodeCompletionBox)codeCompletionBox).TextTyped();
		}

		public bool ProcessKey(Keys keyData)
		{
			bool shift = (keyData & Keys.Shift) != 0;
			bool control = (keyData & Keys.Control) != 0;
			Point p = position;
			if (codeCompletionBox != null && codeCompletionBox.Visible && ((CodeCompletionBox)codeCompletionBox).ProcessListKey(keyData))
				return true;
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
					p = control ? WordStart(p, -1) : (p.X > 0 ? new Point(p.X - 1, p.Y) : (p.Y > 0 ? new Point(Lines[p.Y - 1].Length, p.Y - 1) : p));
					break;
				case Keys.Right:
					p = control ? WordStart(p, 1) : (p.X < Lines[p.Y].Length ? new Point(p.X + 1, p.Y) : (p.Y < Lines.Count - 1 ? new Point(0, p.Y + 1) : p));
					break;
				case Keys.Up:
				case Keys.Down:
				case Keys.PageUp:
				case Keys.PageDown:
					{
						int delta = (keyData & Keys.KeyCode) == Keys.Up ? -1 : (keyData & Keys.KeyCode) == Keys.Down ? 1 : ((keyData & Keys.KeyCode) == Keys.PageUp ? -LinesInHeight() : LinesInHeight());
						Point screen = TextToScreen(p);
						Point display = displayLines.PointToDisplayPoint(p);
						int target = Math.Max(0, Math.Min(display.Y + delta, displayLines.GetCount() - 1));
						p = ScreenToText(screen.X, (target - scrolling.WindowOriginY) * LineHeight);
						break;
					}
				case Keys.Home:
					p = control ? Point.Empty : new Point(p.X == FirstNonBlank(p.Y) ? 0 : FirstNonBlank(p.Y), p.Y);
					break;
				case Keys.End:
					p = control ? new Point(Lines[Lines.Count - 1].Length, Lines.Count - 1) : new Point(Lines[p.Y].Length, p.Y);
					break;
				case Keys.Delete:
				case Keys.Back:
					if (ReadOnly)
						return true;
					if (selection.IsEmpty)
					{
						Point other = (keyData & Keys.KeyCode) == Keys.Back ? (control ? WordStart(p, -1) : ProcessKeyTarget(p, -1)) : (control ? WordStart(p, 1) : ProcessKeyTarget(p, 1));
						bool joins = other.Y != p.Y;
						Position = ((TextSource)source).ReplaceText(p, other, string.Empty, joins ? UpdateReason.UnBreak : UpdateReason.Delete);
						if (SnippetRanges.ComparePoints(other, p) < 0)
							Position = other;
					}
					else
						selection.Delete();
					MakeVisible(position, false);
					return true;
				case Keys.Enter:
					if (ReadOnly)
						return true;
					if (codeCompletionBox != null && codeCompletionBox.Visible)
						return ((CodeCompletionBox)codeCompletionBox).Accept();
					return ProcessEnter();
				case Keys.Tab:
					if (ReadOnly || control)
						return false;
					if (SelectSnippet(position, !shift, !shift && selection.IsEmpty))
						return true;
					if (shift)
						selection.UnIndent();
					else if (!selection.IsEmpty && selection.Start.Y != selection.End.Y)
						selection.Indent();
					else
						InsertTyped(Lines.UseSpaces ? new string(' ', Lines.TabSize - Lines.TabPosToPos(Lines[position.Y], position.X) % Lines.TabSize) : "\t", UpdateReason.Insert);
					return true;
				case Keys.Escape:
					if (codeCompletionBox != null && codeCompletionBox.Visible)
						codeCompletionBox.Close(false);
					else if (codeCompletionHint != null && codeCompletionHint.Visible)
						codeCompletionHint.Close(false);
					else
						((TextSource)source).UnhighlightCodeSnippets();
					return true;
				case Keys.A:
					if (!control)
						return false;
					SelectAll();
					return true;
				case Keys.C:
				case Keys.Insert:
					if (!control)
						return false;
					selection.Copy();
					return true;
				case Keys.X:
					if (!control)
						return false;
					selection.Cut();
					return true;
				case Keys.V:
					if (!control)
						return false;
					selection.Paste();
					return true;
				case Keys.Z:
				case Keys.Y:
					if (!control || ReadOnly)
						return false;
					if ((keyData & Keys.KeyCode) == Keys.Y || shift)
						source.Redo();
					else
						source.Undo();
					MakeVisible(position, false);
					return true;
				default:
					return false;
			}
			if (shift)
				selection.Extend(position, p);
			else
				selection.Clear();
			Position = p;
			MakeVisible(p, false);
			return true;
		}

		private Point ProcessKeyTarget(Point p, int direction)
		{
			if (direction < 0)
				return p.X > 0 ? new Point(p.X - 1, p.Y) : (p.Y > 0 ? new Point(Lines[p.Y - 1].Length, p.Y - 1) : p);
			return p.X < Lines[p.Y].Length ? new Point(p.X + 1, p.Y) : (p.Y < Lines.Count - 1 ? new Point(0, p.Y + 1) : p);
		}

		private Point WordStart(Point p, int direction)
		{
			Point next = ProcessKeyTarget(p, direction);
			if (next.Y != p.Y)
				return next;
			string line = Lines[p.Y];
			int x = p.X;
			if (direction < 0)
			{
				while (x > 0 && char.IsWhiteSpace(line[x - 1]))
					x--;
				while (x > 0 && !Lines.IsDelimiter(line, x - 1))
					x--;
				return new Point(x == p.X ? x - 1 : x, p.Y);
			}
			while (x < line.Length && !Lines.IsDelimiter(line, x))
				x++;
			while (x < line.Length && char.IsWhiteSpace(line[x]))
				x++;
			return new Point(x == p.X ? x + 1 : x, p.Y);
		}

		private int FirstNonBlank(int line)
		{
			string text = Lines[line];
			int x = 0;
			while (x < text.Length && char.IsWhiteSpace(text[x]))
				x++;
			return x;
		}

		internal void InsertTyped(string text, UpdateReason reason)
		{
			Point start = selection.IsEmpty ? position : selection.Start;
			Point end = selection.IsEmpty ? position : selection.End;
			selection.Clear();
			Position = ((TextSource)source).ReplaceText(start, end, text, reason);
			MakeVisible(position, false);
		}

		protected virtual bool ProcessEnter()
		{
			string line = Lines[position.Y];
			string indent = line.Substring(0, Math.Min(FirstNonBlank(position.Y), position.X));
			InsertTyped(Lines.LineTerminator + indent, UpdateReason.Break);
			// Enter ends the snippet mode.
			((TextSource)source).UnhighlightCodeSnippets();
			return true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!Focused)
				Focus();
			if (e.Button != MouseButtons.Left)
				return;
			if (e.X < gutter.Rect.Width)
			{
				Position = ScreenToText(e.X, e.Y);
				if (GutterClick != null)
					GutterClick(this, EventArgs.Empty);
				return;
			}
			Point p = ScreenToText(e.X, e.Y);
			if ((Control.ModifierKeys & Keys.Shift) != 0)
				selection.Extend(position, p);
			else
				selection.Clear();
			Position = p;
			mouseSelecting = true;
			Capture = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor = e.X < gutter.Rect.Width ? Cursors.Arrow : Cursors.IBeam;
			if (!mouseSelecting)
				return;
			Point p = ScreenToText(e.X, e.Y);
			selection.Extend(position, p);
			Position = p;
			MakeVisible(p, false);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			mouseSelecting = false;
			Capture = false;
			base.OnMouseUp(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if ((selection.Options & SelectionOptions.DeselectOnDblClick) != 0)
				return;
			mouseSelecting = false;
			string line = Lines[position.Y];
			int start = position.X;
			int end = position.X;
			while (start > 0 && !Lines.IsDelimiter(line, start - 1))
				start--;
			while (end < line.Length && !Lines.IsDelimiter(line, end))
				end++;
			selection.SetSelection(SelectionType.Stream, new Point(start, position.Y), new Point(end, position.Y));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			scrolling.WindowOriginY -= Math.Sign(e.Delta) * 3;
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			OnDragOver(e);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			e.Effect = !ReadOnly && e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy & e.AllowedEffect : DragDropEffects.None;
			if (e.Effect != DragDropEffects.None)
				Position = ScreenToText(PointToClient(new Point(e.X, e.Y)));
		}

		// A derived editor that handles the drop itself sets e.Effect to None in DoEditorDragDrop.
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			DoEditorDragDrop(e);
			if (e.Effect == DragDropEffects.None || ReadOnly || !e.Data.GetDataPresent(DataFormats.Text))
				return;
			selection.Clear();
			InsertTyped((string)e.Data.GetData(DataFormats.Text), UpdateReason.InsertBlock);
		}

		protected virtual void DoEditorDragDrop(DragEventArgs e) => Position = ScreenToText(PointToClient(new Point(e.X, e.Y)));

		protected virtual ICodeCompletionBox CreateCodeCompletionBox() => new CodeCompletionBox(this);

		protected virtual ICodeCompletionHint CreateCodeCompletionHint() => new CodeCompletionHint(this);

		protected virtual void CloseCodeCompletionHint(object sender, ClosingEventArgs e)
		{
		}

		protected virtual void DoCodeCompletion(ISyntaxParser parser, string text, Point position, CodeCompletionArgs e)
		{
			if (parser != null)
				parser.Strings = Lines;
		}

		protected void OnNeedCompletion(CodeCompletionArgs e)
		{
			if (!e.NeedShow || e.Provider == null)
				return;
			Point screen = PointToScreen(TextToScreen(e.DisplayPosition));
			screen.Y += LineHeight;
			if (e.Provider is ICodeCompletionList)
				((CodeCompletionBox)CodeCompletionBox).Show(e.Provider, screen, e.StartPosition, e.EndPosition, e.DisplayPosition);
			else
				ShowCodeCompletionHint(e.Provider, screen, e.StartPosition, e.EndPosition, e.DisplayPosition, false, false, null);
		}

		public void ShowCodeCompletionHint(ICodeCompletionProvider provider, Point location, Point startPos, Point endPos, Point displayPos, bool focus, bool isQuickInfo, object data) => ((CodeCompletionHint)CodeCompletionHint).Show(provider, location, startPos, endPos, displayPos);

		public string RemovePlainText(int line) => Lines[line];

		private void StartCompletion(CodeCompletionType type)
		{
			codeCompletionArgs.Init(type, position);
			codeCompletionArgs.NeedShow = true;
			DoCodeCompletion(Lexer as ISyntaxParser, RemovePlainText(position.Y), position, codeCompletionArgs);
			OnNeedCompletion(codeCompletionArgs);
		}

		public void ListMembers() => ListMembers(codeCompletionArgs, CodeCompletionType.UserRequest);

		protected virtual void ListMembers(CodeCompletionArgs e, CodeCompletionType completionType) => StartCompletion(completionType);

		public void ParameterInfo() => ParameterInfo(codeCompletionArgs);

		protected virtual void ParameterInfo(CodeCompletionArgs e) => StartCompletion(CodeCompletionType.ParameterInfo);

		public void CompleteWord() => StartCompletion(CodeCompletionType.CompleteWord);

		public void CodeSnippets() => StartCompletion(CodeCompletionType.CodeSnippets);

		protected virtual bool SelectSnippet(Point position, bool selectNext, bool insertNew)
		{
			TextSource textSource = (TextSource)source;
			SnippetRanges snippets = textSource.CodeSnippets;
			int index;
			if (!snippets.FindSnippet(position, false, out index))
				return false;
			if (snippets.IsFirstSnippet(index) && selectNext)
			{
				textSource.UnhighlightCodeSnippets();
				return false;
			}
			IRange range = (IRange)snippets[selectNext ? snippets.GetNextSnippet(index) : snippets.GetPrevSnippet(index)];
			Position = range.StartPoint;
			selection.SetSelection(SelectionType.Stream, range.StartPoint, range.EndPoint);
			return true;
		}

		public virtual void InsertCodeSnippet(ICodeSnippet snippet, Point startPos, Point endPos, bool useIndent)
		{
			if (snippet == null || ReadOnly)
				return;
			TextSource textSource = (TextSource)source;
			string selected = selection.SelectedText;
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			ArrayList literals = new ArrayList();
			int caret = -1;
			string[] parts = (snippet.Code ?? string.Empty).Split('$');
			for (int i = 0; i < parts.Length; i++)
			{
				if (i % 2 == 0 || i == parts.Length - 1)
				{
					text.Append(i % 2 == 0 ? parts[i] : "$" + parts[i]);
					continue;
				}
				string id = parts[i];
				if (id.Length == 0)
					text.Append('$');
				else if (id == "end")
					caret = text.Length;
				else if (id == "selected")
					text.Append(selected);
				else
				{
					string value = id;
					if (snippet.Declarations != null)
						foreach (CodeSnippetDeclaration declaration in snippet.Declarations)
							foreach (CodeSnippetLiteral literal in declaration.Literals)
								if (literal.ID == id)
									value = literal.Default;
					literals.Add(new int[] { text.Length, value.Length });
					text.Append(value);
				}
			}
			string code = text.ToString();
			if (useIndent)
				code = code.Replace("\n", "\n" + Lines[startPos.Y].Substring(0, FirstNonBlank(startPos.Y)));
			selection.Clear();
			textSource.BeginUpdate(UpdateReason.InsertBlock);
			try
			{
				Point start = textSource.ReplaceText(startPos, endPos, string.Empty, UpdateReason.InsertBlock);
				int offset = textSource.TextPointToAbsolutePosition(start);
				Point end = textSource.ReplaceText(start, start, code, UpdateReason.InsertBlock);
				textSource.CodeSnippets.Clear();
				if (literals.Count > 0)
					textSource.CodeSnippets.Add(new SnippetRange(start, end));
				foreach (int[] literal in literals)
				{
					Point from = textSource.AbsolutePositionToTextPoint(offset + literal[0]);
					Point to = textSource.AbsolutePositionToTextPoint(offset + literal[0] + literal[1]);
					textSource.CodeSnippets.Add(new SnippetRange(from, to));
				}
				Position = caret >= 0 ? textSource.AbsolutePositionToTextPoint(offset + caret) : end;
				if (textSource.CodeSnippets.Count > 1)
				{
					IRange first = (IRange)textSource.CodeSnippets[1];
					Position = first.StartPoint;
					selection.SetSelection(SelectionType.Stream, first.StartPoint, first.EndPoint);
				}
			}
			finally
			{
				textSource.EndUpdate();
			}
			MakeVisible(position, false);
		}

	}
}
