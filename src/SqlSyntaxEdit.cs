/*
 * A SQL code editor control built on a base code editor. It adds timer-driven hover hints,
 * completion and snippet handling, wavy underlines for error markers, outlines around highlighted
 * ranges, breakpoint toggling in the gutter and drag-and-drop of table metadata. Mouse moves
 * restart a 500 ms timer, and its tick calls ShowHoverInfo, which gets hint text from a marker
 * tooltip or the document source and stores the hinted range in hintRangeStart and hintRangeEnd.
 * Mouse moves, scrolling and source notifications later read that range to close or move the hint;
 * hintRangeEnd equal to Point.Empty means no mouse hint range is active. Parsing, delimiter setup
 * and formatting go through documentSource, so SetDocumentSource must be called before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor;

using VelneNo.Common;
using VelneNo.Syntax;
using VelneNo.Editor;

internal class SqlSyntaxEdit: CodeEditor
{
	#region Fields

	/// <summary>
	/// Mouse position (client coordinates) that last restarted the hover timer; if the timer is
	/// running and the mouse has not moved from here, OnMouseMove leaves it running.
	/// </summary>
	private Point lastMousePoint = Point.Empty;
	/// <summary>
	/// Start of the text range the current hint belongs to; with hintRangeEnd it decides whether
	/// the pointer is still over the hinted text.
	/// </summary>
	private Point hintRangeStart = Point.Empty;
	/// <summary>
	/// Point.Empty here means there is no active hint range, which is the condition OnMouseMove
	/// checks before arming the hover timer.
	/// </summary>
	private Point hintRangeEnd = Point.Empty;
	/// <summary>
	/// Screen mouse position when a hint was last shown or closed; a timer-driven ShowHoverInfo
	/// does nothing while the mouse is still here, and (-1,-1) means no position is blocked.
	/// </summary>
	private Point lastHintMousePosition = new Point(-1, -1);

	private ISource documentSource;
	private Timer hintTimer;
	
	/// <summary>
	/// Refreshed from the "Language/HighlightSelects" option in ApplyOptions; contours are drawn
	/// only when this and contourDrawingEnabled are both true.
	/// </summary>
	private bool highlightSelects = true;
	private bool contourDrawingEnabled = true;
	/// <summary>
	/// Colour of contour outlines, taken from the "Select Marker" font colour element in
	/// ApplyOptions.
	/// </summary>
	private Color selectMarkerColor = Color.Blue;
	
	#endregion

	#region Constructor, destructor

	public SqlSyntaxEdit(TextEditorControl textEditor, bool option)
		: base(textEditor, option)
	{
		// The base constructor has already received textEditor, so this check runs only after base
		// initialisation.
		if (textEditor == null)
			throw new InvalidOperationException("Cannot create SqlSyntaxEdit without SqlEditor");

		codeCompletionArgs = new CustomCompletionArgs();
		
		InternalInit();
		
		// Only an editor whose text editor has no parent attaches a SourceNotifier, which closes
		// or shifts open completion windows as the source changes.
		if (textEditor.Parent == null)
			((INotify)Source).AddNotifier(new SourceNotifier(this));
		
		// One-shot in practice: TimerTick stops it, and OnMouseMove restarts it, so it fires 500
		// ms after the mouse last moved.
		hintTimer = new Timer();
		hintTimer.Interval = 500;
		hintTimer.Tick += TimerTick;

		CustomDraw += SyntaxEditCustomDraw;
		Scrolling.VerticalScroll += VerticalScrollHandler;
		Scrolling.HorizontalScroll += HorizontalScrollHandler;
	}

	protected override void Dispose(bool disposing)
	{
		// The timer is stopped and unhooked before disposal so no further tick reaches this
		// control; TimerTick also checks IsDisposed.
		if (disposing)
		{
			hintTimer.Stop();
			hintTimer.Tick -= TimerTick;
			hintTimer.Dispose();
		}

		base.Dispose(disposing);
	}

	#endregion

	public ISource GetDocumentSource()
	{
		return documentSource;
	}

	/// <summary>
	/// Lexer is taken from the source with an "as" cast, so it becomes null when the source's lexer
	/// is not an ILexer.
	/// </summary>
	public void SetDocumentSource(ISource source)
	{
		documentSource = source;
		Lexer = documentSource.Lexer as ILexer;
	}

	public bool IsContourDrawingEnabled()
	{
		if (!contourDrawingEnabled)
			return false;
		else
			return highlightSelects;
	}

	public void SetContourDrawingEnabled(bool value)
	{
		contourDrawingEnabled = value;
	}

	override public string Text
	{
		get 
		{
			return base.Text;
		}
		set
		{
			base.Text = value;
		}
	}

	/// <summary>
	/// Skips the parse when the format timer reports no pending commands and the document is not
	/// dirty. The parser's Strings are pointed at the current lines before Parse, and the outline
	/// and block flags are set inside BeginUpdate/EndUpdate; EndUpdate runs in finally even if
	/// Parse throws.
	/// </summary>
	internal override void ImmediateParse(ParseRequest request)
	{
		if (Source == null)
			return;
	  
		TextSource s = Source as TextSource;
		bool hasCommands = s.EndFmtTimer();
				
		if (!hasCommands && !documentSource.IsDirty) 
			return; 
		
		s.BeginUpdate(UpdateReason.Edit);
		try
		{
			((IParser) Lexer as ISyntaxParser).Strings = s.Lines;
			documentSource.Parse(request);
				
			s.State |= NotifyState.BlockChanged | NotifyState.Outline | NotifyState.TextParsed;
		}
		finally
		{
			s.EndUpdate();
		}
	}

	#region Methods

	/// <summary>
	/// Sets brace-bound highlighting and enables outlining with lines, buttons and hints drawn in
	/// the ControlDark system colour.
	/// </summary>
	private void InternalInit()
	{
		Braces.BracesOptions = BracesOptions.HighlightBounds;
		Outlining.AllowOutlining = true;
		Outlining.OutlineOptions = OutlineOptions.DrawLines | OutlineOptions.DrawButtons | OutlineOptions.ShowHints;
		Outlining.OutlineColor = SystemColors.ControlDark;
	}

	/// <summary>
	/// Clearing hintRangeEnd lets OnMouseMove arm the timer again, while recording the mouse
	/// position stops the next tick from reopening a hint at the same spot.
	/// </summary>
	protected override void CloseCodeCompletionHint(object sender, ClosingEventArgs e)
	{
		base.CloseCodeCompletionHint(sender, e);
		hintRangeEnd = Point.Empty;
		lastHintMousePosition = Control.MousePosition;
	}

	protected override ICodeCompletionBox CreateCodeCompletionBox()
	{
		return new ListCompletionBox(this);
	}

	protected override ICodeCompletionHint CreateCodeCompletionHint()
	{
		return new CompletionHintWindow(this);
	}

	/// <summary>
	/// Further editors created by the base class are also SqlSyntaxEdit, built from this control's
	/// SyntaxEdit and editOption.
	/// </summary>
	protected override SyntaxEdit CreateSyntaxEdit()
	{
		return new SqlSyntaxEdit(SyntaxEdit, editOption);
	}

	/// <summary>
	/// A typed ')' does nothing unless a hint is already visible; otherwise the text is parsed with
	/// ParseRequest.Continue first so completion works from current parse data.
	/// </summary>
	protected override void DoCodeCompletion(ISyntaxParser parser, string text, Point position, CodeCompletionArgs e)
	{
		if (e.KeyChar == ')' && !CodeCompletionHint.Visible)
			return;

		ImmediateParse(ParseRequest.Continue);
		base.DoCodeCompletion(parser, text, position, e);
	}
	
	/// <summary>
	/// When the base reports invalid text, the lexer state decides instead: column 0 uses the
	/// line's PrevLexState, the end-of-line column uses its LexState, and an inner column checks
	/// the colour data of the character before it (X=5 reads ColorData[4]). Some of these cases
	/// also depend on lastKey being 0. When the base reports valid but the line is empty, the
	/// result depends only on LexState being 0.
	/// </summary>
	public override bool IsValidText(Point position)
	{
		bool ret = base.IsValidText(position);
		
		IStrItem item = Lines.GetItem(position.Y);
		if (!ret)
		{
			int ch = position.X;
			if (ch == 0)
				ret = (item.PrevLexState == 0);
			else if (ch == item.String.Length)
				ret = (item.LexState == 0) || (lastKey == 0 && item.LexState == 2);
			else
			{
				--ch;
				ret = Lexer.Scheme.IsPlainText((byte) item.ColorData[ch] - 1) ? lastKey == 0 && (byte) item.ColorData[ch] - 1 == 11 : true;
			}
		}
		else if (item.String == string.Empty)				
			ret = (item.LexState == 0);
		
		return ret;
	}
	
	/// <summary>
	/// An open list is kept only for a user request with an empty selection (after
	/// CloseIfExactMatch) or for Enter and Tab. In every other case, including user requests with a
	/// selection or a closed box, the base list-members path runs.
	/// </summary>
	protected override void ListMembers(CodeCompletionArgs e, CodeCompletionType completionType)
	{
		bool isOpened = CodeCompletionBox.Visible;

		if (isOpened)
		{
			if (completionType == CodeCompletionType.UserRequest)
			{
				if (Selection.IsEmpty)
				{
					((ListCompletionBox) CodeCompletionBox).CloseIfExactMatch();
				}
				else
					isOpened = false;
			}
			else if (completionType != CodeCompletionType.OnEnter && completionType != CodeCompletionType.OnTab)
			{
				isOpened = false;
			}
		}
		if (!isOpened)
			base.ListMembers(e, completionType);
	}
	
	protected override void OnSourceStateChanged(NotifyState state, int first, int last)
	{
		// Delimiters are rebuilt from the syntax schema whenever a syntax-change notification
		// arrives and a lexer is set, before the base reacts to the change.
		if (Lexer != null && (state & NotifyState.SyntaxChanged) == NotifyState.SyntaxChanged)
			this.InitDelimiters();
  
		base.OnSourceStateChanged(state, first, last);
	}

	protected override bool ProcessEnter()
	{
		// The first snippet is read before base.ProcessEnter because the base may change the
		// snippet list. If one existed, the statement at its start is formatted and Enter is
		// reported as handled.
		TextSource textSource = (TextSource)Source;
		SnippetRange snippet = textSource.CodeSnippets != null && textSource.CodeSnippets.Count > 0 ? (SnippetRange)textSource.CodeSnippets[0] : null;
		bool ret = base.ProcessEnter();
		
		if (snippet != null)
		{
			this.documentSource.LanguageService.Formatter.FormatStatement((Devart.SytaTor.ITextEditor)this.SyntaxEdit, snippet.StartPoint);
			ret = true;
		}
		
		return ret;
	}
  
	/// <summary>
	/// The parameter-info range is stored so mouse moves and scrolling can test against it and move
	/// the hint with it.
	/// </summary>
	protected override void ParameterInfo(CodeCompletionArgs e)
	{
		base.ParameterInfo(e);
		this.hintRangeStart = e.DisplayPosition;
		this.hintRangeEnd = e.EndPosition;
	}
	
	/// <summary>
	/// Returns true when handled. If position is inside a snippet, selection moves to the next or
	/// previous one; from the first snippet, moving forward unhighlights all snippets and returns
	/// false. Otherwise, if insertNew is set, a template is expanded at the caret word.
	/// </summary>
	protected override bool SelectSnippet(Point position, bool selectNext, bool insertNew)
	{
		base.SelectSnippet(position, selectNext, insertNew);
		
		int i;
		TextSource textSource = (TextSource)Source;
		if (textSource.CodeSnippets.FindSnippet(position, false, out i))
		{
			if (textSource.CodeSnippets.IsFirstSnippet(i))
			{
				if (!selectNext)
					return true;
				textSource.UnhighlightCodeSnippets();
				return false;
			}
			int j = (selectNext ? textSource.CodeSnippets.GetNextSnippet(i) : textSource.CodeSnippets.GetPrevSnippet(i));
			// j equal to i means there is no other snippet to move to; the selection is left as is
			// but the call still counts as handled.
			if (j != i)
			{
				IRange range = (IRange)(textSource.CodeSnippets)[j];
				MoveTo(range.StartPoint);
				Selection.SetSelection(SelectionType.Stream, range.StartPoint, range.EndPoint);
			}
			return true;
		}
		else if (insertNew)
		{
			if (ReadOnly || ((IEditEx)Source).IsLineReadonly(Position.Y))
				return false;
			
			string line = Lines[Position.Y];
			// Expansion needs a non-blank line, a source that wants completion, a caret within the
			// line, a non-delimiter before the caret, and either the line end or a delimiter at
			// the caret. For line "sel" with caret X=3: index 2 is 'l', X equals Length, so it
			// passes.
			if (!(line.Trim() != string.Empty && textSource.NeedCodeCompletion() &&
				Position.X <= line.Length &&
				!Lines.IsDelimiter(line, System.Math.Max(Position.X - 1, 0)) &&
				(Position.X == line.Length || Lines.IsDelimiter(Position.Y, System.Math.Max(Position.X, 0)))))
				return false;
			System.Drawing.Point startPos = position;
			// startPos is passed by ref, so the source can move it to where the template text
			// begins.
			IList<ICodeTemplate> templates = SyntaxEdit.Source.GetCodeTemplates(ref startPos);
			if (templates == null)
				return false;
			// Pending formatting is flushed under the wait indicator before anything is inserted.
			if (textSource != null && textSource.EndFmtTimer())
			{
				ServiceManager.Wait.Start();
				try
				{
					textSource.DoFormatText();
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
			// A single template is inserted directly. Several are offered through the completion
			// list, with Templates set on the args only for this call and cleared in finally so
			// later completions do not see them.
			if (templates.Count <= 1)
			{
				InsertCodeSnippet(templates[0], startPos, position, false);
				return true;
			}
			codeCompletionArgs.Init(CodeCompletionType.CodeSnippets, startPos);
			codeCompletionArgs.StartPosition = startPos;
			codeCompletionArgs.EndPosition = position;
			codeCompletionArgs.DisplayPosition = position;
			codeCompletionArgs.NeedShow = true;
			((CustomCompletionArgs)codeCompletionArgs).Templates = templates;
			try
			{
				if (textSource.NeedCodeCompletion())
					DoCodeCompletion(this.Lexer as ISyntaxParser, RemovePlainText(position.Y), position, codeCompletionArgs);
				OnNeedCompletion(codeCompletionArgs);
			}
			finally
			{
				((CustomCompletionArgs)codeCompletionArgs).Templates = null;
			}
			return true;
		}

		return false;
	}

	public override void InsertCodeSnippet(ICodeSnippet snippet, Point startPos, Point endPos, bool useIndent)
	{
	  // Templates are loaded and validated before insertion, and an invalid one raises
	  // DbToolsException with its title; other snippets go straight to the base.
	  if (snippet is ICodeTemplate)
	  {
		ICodeTemplate template = (ICodeTemplate)snippet;
		template.Load(false);
		if (!template.IsValid)
		{
		  throw new DbToolsException(string.Format(
			Devart.SytaTor.ErrorsRes.InvalidTemplate, template.Title));
		}
	  }
	  base.InsertCodeSnippet(snippet, startPos, endPos, useIndent);
	}

	/// <summary>
	/// For each line style with an entry of the same name in "Text/FontColorsOptions", copies the
	/// fore and back colours, and the pen colour for bordered elements. Styles without an entry
	/// keep their colours. It then reloads the select-highlight flag and marker colour and
	/// repaints.
	/// </summary>
	public override void ApplyOptions()
	{
		base.ApplyOptions();
		ISyntaxParser parser = Lexer as ISyntaxParser;

		if (parser == null)
			return;
		
		SortedList colorElems = (SortedList)ServiceManager.Options.GetValue("Text", "FontColorsOptions");
		for (int i=0; i<LinesStyles.Count; ++i)
		{
			if (colorElems[LinesStyles[i].Name] == null)
				continue;
			
			TextElement el = (TextElement)colorElems[LinesStyles[i].Name];
			LinesStyles[i].ForeColor = el.ForeColor;
			LinesStyles[i].BackColor = el.BackColor;

			if (el.Bordered)
				LinesStyles[i].PenColor = el.ForeColor;
		}

		IOptionService options = ServiceManager.Options;
		bool highlightSelectsOption = (bool) options.GetValue("Language", "HighlightSelects");
		Color markerColor = ((TextElement)colorElems["Select Marker"]).ForeColor;
		if (highlightSelectsOption != highlightSelects || markerColor != selectMarkerColor)
		{
			highlightSelects = highlightSelectsOption;
			selectMarkerColor = markerColor;
		}
		Refresh();
	}

	/// <summary>
	/// Only asks the source when there is text at position. The range refs are written only when
	/// info-tip text is found, but text itself is overwritten either way.
	/// </summary>
	protected bool TryGetHoverText(Point position, ref Point tokStart, ref Point tokEnd, ref string text)
	{
		if (!string.IsNullOrEmpty(Lines.GetTextAt(position)))
		{
			TextSpan tokenSpan;
			text = SyntaxEdit.Source.GetText(position, TextAction.InfoTip, out tokenSpan);

			if (!string.IsNullOrEmpty(text))
			{
				tokStart = tokenSpan.Start;
				tokEnd = tokenSpan.End;
				return true;
			}
		}
	
		return false;			
	}

	protected override void InitLineStyles()
	{
		base.InitLineStyles();

		// Breakpoint and statement line styles, and the gutter click handler, are registered only
		// when a debugger service exists.
		if (ServiceManager.IsServiceRegistered(typeof(IDebuggerService)))
		{
			LinesStyles.AddLineStyle(TextMarkerType.BreakPointEnabled.ToString(),
													 Color.White,
													 Color.DarkRed,
													 Color.Empty,
													 ServiceManager.Images.GetImageIndex(ImageId.Breakpoint),
													 LineStyleOptions.None
				);
			LinesStyles.AddLineStyle(TextMarkerType.BreakPointDisabledSet.ToString(),
														 Color.White,
														 Color.DarkRed,
														 Color.Empty,
														 ServiceManager.Images.GetImageIndex(ImageId.DisabledSetBreakPoint),
														 LineStyleOptions.None
														 );
			LinesStyles.AddLineStyle(TextMarkerType.BreakPointDisabled.ToString(),
														 Color.Empty,
														 Color.Empty,
														 Color.Empty,
														 ServiceManager.Images.GetImageIndex(ImageId.DisabledBreakpoint),
														 LineStyleOptions.None
														 );
			LinesStyles.AddLineStyle(TextMarkerType.BreakPointSet.ToString(),
														 Color.Empty,
														 Color.Empty,
														 Color.Empty,
														 ServiceManager.Images.GetImageIndex(ImageId.SetBreakpoint),
														 LineStyleOptions.None
														 );
			LinesStyles.AddLineStyle(TextMarkerType.NextStatement.ToString(),
													 Color.Black,
													 Color.Yellow,
													 Color.Empty,
													 ServiceManager.Images.GetImageIndex(ImageId.NextStatement),
													 LineStyleOptions.None
													 );
			LinesStyles.AddLineStyle(TextMarkerType.CurrentStatement.ToString(),
													 Color.Black,
													 Color.LightGreen,
													 Color.Empty,
													 ServiceManager.Images.GetImageIndex(ImageId.CurrentStatement),
													 LineStyleOptions.None
													 );
			GutterClick += SyntaxEditGutterClick;
		}
	}
  #endregion

	/// <summary>
	/// A marker's TextSpan holds text points: (Left,Top) is the start and (Right,Bottom) the end.
	/// The first marker on the line whose range contains posInText and has a non-empty tooltip
	/// supplies the text and range.
	/// </summary>
	protected virtual bool FindMarkerWithInfoTip(Point posInText, ref Point rangeStart, ref Point rangeEnd, 
		ref string text)
	{
		if (SyntaxEdit == null)
			return false;

		IList<ITextMarker> markers = ((TextMarkerCollection)SyntaxEdit.Markers).GetMarkers(posInText.Y);
		if (markers != null)
		{
			foreach (TextMarker marker in markers)
			{
				Rectangle textspan = marker.TextSpan;
				Point start = new Point(textspan.Left, textspan.Top);
				Point end = new Point(textspan.Right, textspan.Bottom);
				if (IsPointInRange(posInText, start, end) && marker.ToolTip != null && marker.ToolTip != string.Empty)
				{
					text = marker.ToolTip;
					rangeStart = start;
					rangeEnd = end;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Timer mode uses the mouse position and needs the mouse to have moved since the last hint; it
	/// tries marker tooltips before the source's info tip. Caret mode uses the caret, skips markers
	/// and clears CloseOnMouseLeave so the hint survives mouse movement. Bold tags are stripped
	/// from the text.
	/// </summary>
	public void ShowHoverInfo(bool workInTimer)
	{
		Point pos = Point.Empty;

		 if (workInTimer)
		 {
			if (lastHintMousePosition == Control.MousePosition || !ValidateEditorMousePosition(out pos))
				return;
		 }

		if (!workInTimer)
		{
			if (!IsCaretInText())
				return;
			else
				pos = Position;
		}

		string hintText = string.Empty;

		if (!workInTimer || !FindMarkerWithInfoTip(pos, ref this.hintRangeStart, ref this.hintRangeEnd, ref hintText))
		if (!TryGetHoverText(pos, ref hintRangeStart, ref hintRangeEnd, ref hintText))
		{
			this.hintRangeEnd = Point.Empty;
			return;
		}
		
		Point p;
		GetHintScreenLocation(hintRangeStart, hintRangeEnd, true, out p);
		
		if (workInTimer)
		{
			// In timer mode the hint is dropped when the pointer is not above the hint's top,
			// which lies one line below the hinted text.
			if (Control.MousePosition.Y >= p.Y)
			{
				this.hintRangeEnd = Point.Empty;
				return;
			}
		}
		
		lastHintMousePosition = System.Windows.Forms.Control.MousePosition; 
		
		QuickInfo provider = new QuickInfoProvider();
		provider.Text = hintText.Replace("<b>", "").Replace("</b>", "");
		
		if (!workInTimer)
			CodeCompletionHint.CompletionFlags &= ~CodeCompletionFlags.CloseOnMouseLeave;
		
		if (provider != null)
			this.ShowCodeCompletionHint(provider, p, hintRangeStart, hintRangeEnd, hintRangeStart, false, true, null);
		else
		{
			this.hintRangeStart = Point.Empty;
			this.hintRangeEnd = Point.Empty;
			p = Point.Empty;
			this.lastMousePoint = Point.Empty;
		}
	}

	/// <summary>
	/// Closes only mouse-driven hints, those with CloseOnMouseLeave; caret-requested hints stay
	/// open.
	/// </summary>
	private void HideQuickInfo()
	{
		if (this.CodeCompletionHint.Visible && (
			this.CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0)
		{
			this.CodeCompletionHint.Close(false);
			this.hintRangeEnd = Point.Empty;
		}
	}

	internal bool GetHintScreenLocation(Point rangeStart, Point rangeEnd, bool adjust, out Point position)
	{
		position = Point.Empty;

		Point start = TextToScreen(Math.Min(rangeStart.X, rangeEnd.X), rangeStart.Y);
		Point end = TextToScreen(Math.Min(rangeStart.X, rangeEnd.X), rangeEnd.Y);
				
		end.X = start.X;
		end.Y += FontHeight;

		Rectangle rect = this.GetTextAreaRect();
		if (!rect.Contains(end))
		{
			if (!adjust)
				return false;
		
			end = GetAdjustedPoint(end, rect);
		}
		
		position = PointToScreen(end);
		
		return true;
	}

	/// <summary>
	/// Does not open a hover hint while any completion hint is already visible.
	/// </summary>
	private void TimerTick(object sender, EventArgs e)
	{
		if (IsDisposed)
			return;

		hintTimer.Stop();

		if (!this.CodeCompletionHint.Visible)
			this.ShowHoverInfo(true);
	}
	
	/// <summary>
	/// Horizontal scrolling repaints the whole control, then applies the same hint handling as
	/// vertical scrolling.
	/// </summary>
	private void HorizontalScrollHandler(object sender, EventArgs e)
	{
		this.Invalidate();

		VerticalScrollHandler(sender, e);
	}

	
	/// <summary>
	/// A mouse-driven hint is rechecked by a synthetic mouse move, which closes it if the pointer
	/// has left its range. Other hints are moved to stay under their range.
	/// </summary>
	private void VerticalScrollHandler(object sender, EventArgs e)
	{
		if (!this.CodeCompletionHint.Visible)
			return;
		
		if ((this.CodeCompletionHint.CompletionFlags &
			CodeCompletionFlags.CloseOnMouseLeave) != 0)
		{
			OnMouseMove(
				new MouseEventArgs(MouseButtons.None, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
			return;
		}
		
		Point p;
		GetHintScreenLocation(hintRangeStart, hintRangeEnd, true, out p);
		
		this.CodeCompletionHint.Location = p;
	}
	
	/// <summary>
	/// Markers are painted after the normal drawing. Before control drawing, each contour node gets
	/// an outline when contour drawing is on and the source has contours.
	/// </summary>
	private void SyntaxEditCustomDraw(object sender, CustomDrawEventArgs e)
	{
		if (e.DrawStage == DrawStage.After)
			RenderMarkers(e);
		else if (IsContourDrawingEnabled() && e.DrawStage == DrawStage.Before && e.DrawState == DrawState.Control && SyntaxEdit != null && SyntaxEdit.Source != null && SyntaxEdit.Source.Contours != null)
			foreach (IOutlineNode outlineNode in SyntaxEdit.Source.Contours)
				DrawUnderline(e.Painter, outlineNode.Range, this.selectMarkerColor);
	}
	
	/// <summary>
	/// Screen points are clamped to the gutter's right edge, and an open-ended range (Right ==
	/// int.MaxValue) runs to the client's right edge. Each edge is excluded from the clip after
	/// drawing, so later painting in this pass does not cover it.
	/// </summary>
	private void DrawUnderline(IPainter painter, TextSpan range, Color color)
	{
		painter.ForeColor = color;
		Point position = this.TextToScreen(range.Start);
		Point point = this.TextToScreen(range.End);
		position.X = Math.Max(position.X, this.Gutter.Rect.Width);
		point.X = Math.Max(point.X, this.Gutter.Rect.Width);
		if (range.Right == int.MaxValue)
			point.X = this.ClientRect.Right - 1;
		Point[] pointArray = this.GetGlyphPoints(position, point, painter.FontHeight);
		if (pointArray == null)
			return;
		// A split range spans two lines and ends left of where it starts. When its end is also
		// scrolled out of view, only edges 0-2 and 7 are drawn.
		bool isSplitRange = range.Bottom - range.Top == 1 && range.Right < range.Left;
		bool isScrolledOut = isSplitRange && range.Right <= this.Scrolling.WindowOriginX;
		for (int index = 0; index < pointArray.Length; ++index)
		{
			if (!isScrolledOut || index <= 2 || index >= 7)
			{
				// The last index wraps back to point 0 to close the outline. Endpoints are swapped
				// so the clip rectangle always grows right and down from edgeStart.
				Point edgeStart = pointArray[index < pointArray.Length - 1 ? index : 0];
				Point edgeEnd = pointArray[index < pointArray.Length - 1 ? index + 1 : index];
				if (edgeStart.X > edgeEnd.X || edgeStart.Y > edgeEnd.Y)
				{
					edgeEnd = pointArray[index < pointArray.Length - 1 ? index : 0];
					edgeStart = pointArray[index < pointArray.Length - 1 ? index + 1 : index];
				}
				if (isSplitRange && index == 2)
					edgeStart.X = position.X;
				else if (isSplitRange && index == 6)
					edgeEnd.X = point.X;

				Rectangle clipRect = new Rectangle(edgeStart.X, edgeStart.Y, Math.Max(1, edgeEnd.X - edgeStart.X + 1), Math.Max(1, edgeEnd.Y - edgeStart.Y + 1));
				painter.DrawLine(edgeStart.X, edgeStart.Y, edgeEnd.X, edgeEnd.Y);
				painter.ExcludeClipRect(clipRect);
			}
		}
	}

	/// <summary>
	/// Returns eight outline corners in drawing order, or null for an empty range. On one row this
	/// is a box: start (50,20), end (120,20), height 15 gives corners 50..120 by 20..35. Across
	/// rows, the first row extends to the right edge and the last starts at the gutter. No height
	/// is added below an end that sits at the gutter.
	/// </summary>
	private Point[] GetGlyphPoints(Point range_start, Point range_end, int underline_height)
	{
		if (range_start == range_end)
			return null;

		int gutterWidth = this.Gutter.Rect.Width;
		int rightEdge = this.ClientRect.Right - 1;
		bool sameRow = range_start.Y == range_end.Y;
		bool rightIntersectionRange = range_end.X == gutterWidth;
		Point[] point_values = new Point[8];
		
		for(int i = 0; i < point_values.Length; ++i)
			switch(i)
			{
				case 0: point_values[i] = range_start; break;
		
				case 1: point_values[i] = new Point((sameRow) ? range_end.X : rightEdge, range_start.Y); break;
		
				case 2: point_values[i] = new Point((sameRow) ? range_end.X : rightEdge, range_end.Y); break;
		
				case 3: point_values[i] = range_end; break;
		
				case 4: point_values[i] = new Point(range_end.X, (rightIntersectionRange) ? range_end.Y : range_end.Y + underline_height); break;
		
				case 5: point_values[i] = new Point((sameRow) ? range_start.X : gutterWidth, (rightIntersectionRange) ? range_end.Y : range_end.Y + underline_height); break;
		
				case 6: point_values[i] = new Point((sameRow) ? range_start.X : gutterWidth, range_start.Y + underline_height); break;
		
				case 7: point_values[i] = new Point(range_start.X, range_start.Y + underline_height); break;
			}
			
		return point_values;
	}
	
	/// <summary>
	/// Draws wavy lines only for Error markers: red for SqlWarning and SyntaxError, navy otherwise.
	/// The Text stage underlines the part of a marker inside the text chunk being drawn. The
	/// BeyondEol stage draws a one-space wave past the line end when the marker ends beyond it.
	/// </summary>
	private void RenderMarkers(CustomDrawEventArgs args)
	{
		int line = args.DrawInfo.Line;
		TextMarkerCollection markers = (TextMarkerCollection) SyntaxEdit.Markers;
		if (markers == null || markers.Count == 0 || (args.DrawState & (DrawState.Text | DrawState.BeyondEol)) == DrawState.None)
			return;
	  
		int displayLinesIndex;
		if (!WordWrap) 
			displayLinesIndex = DisplayLines.DisplayPointToPoint(args.DrawInfo.Char, args.DrawInfo.Line).Y;
		else
			displayLinesIndex = DisplayLines.DisplayPointToPoint(args.DrawInfo.Char, args.DrawInfo.Line).Y;
		IList<ITextMarker> lineMarkers = markers.GetMarkers(displayLinesIndex);
		
		if (lineMarkers == null)
			return;
		
		if ((args.DrawState & DrawState.Text) != DrawState.None)
		{
			foreach (TextMarker marker in lineMarkers)
			{	  	
				Rectangle textSpan = RangeDisplayLines(marker.TextSpan);
				if (!(marker.VelneNoMarkerType == MarkerTypes.Error && line >= textSpan.Top && line <= textSpan.Bottom)) 						
					continue;
				
				// A multi-line marker is narrowed to the part on the line being drawn: its first
				// line, last line or whole middle line.
				if (textSpan.Top != textSpan.Bottom)
				{
					if (line == textSpan.Top)
						textSpan.Size = new Size(DisplayLines[line].Length - textSpan.X, 0);
					else if (line == textSpan.Bottom)
						textSpan.Location = new Point(0, textSpan.Bottom);
					else
						textSpan = new Rectangle(0, 0, DisplayLines[line].Length, 0);
				}
				
				// Skips markers that lie wholly outside the drawn chunk [Char, Char+Text.Length).
				if (textSpan.Right < args.DrawInfo.Char || (textSpan.X > args.DrawInfo.Char && textSpan.X >= args.DrawInfo.Char + args.DrawInfo.Text.Length))
					  continue;
				
				Rectangle rect = args.Rect;
				
				// Trims the rectangle by the pixel width of the chunk text before and after the
				// marker. For a chunk starting at char 10 with 8 chars and a marker ending at 15,
				// the left trim covers the text before the marker start and the right trim covers
				// 3 chars.
				if (textSpan.X > args.DrawInfo.Char)
				{
					rect.X += args.Painter.StringWidth(args.DrawInfo.Text, 0, textSpan.X - args.DrawInfo.Char);
					rect.Width = args.Rect.Width - (rect.X - args.Rect.X);
				}

				if (textSpan.Right < args.DrawInfo.Char + args.DrawInfo.Text.Length)
					rect.Width -= args.Painter.StringWidth(args.DrawInfo.Text, textSpan.Right - args.DrawInfo.Char, args.DrawInfo.Char + args.DrawInfo.Text.Length - textSpan.Right);
				
				args.Painter.DrawWave(rect, 
					marker.MarkerType == TextMarkerType.SqlWarning ||
					marker.MarkerType == TextMarkerType.SyntaxError? 
					Color.Red : Color.Navy);
			}
		}
		else if ((args.DrawState & DrawState.BeyondEol) != DrawState.None)
		{
			foreach (TextMarker marker in lineMarkers)
			{
				Rectangle textSpan = RangeDisplayLines(marker.TextSpan);
				if (marker.VelneNoMarkerType != MarkerTypes.Error || line != textSpan.Bottom ||
					textSpan.Right <= DisplayLines[args.DrawInfo.Line].Length)
					continue;
			  
				Rectangle spaceRect = new Rectangle(args.Rect.Location, 
					new Size(args.Painter.StringWidth(" "), 
					args.Rect.Height));
							   
				if (Convert.ToBoolean(ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces")) &&
					args.DrawInfo.Line == Lines.Count - 1)
					spaceRect.X -= args.Painter.CharWidth('\0', 1);
				args.Painter.DrawWave(
					spaceRect, (marker.MarkerType == TextMarkerType.SqlWarning ||
					 marker.MarkerType == TextMarkerType.SyntaxError ? Color.Red : Color.Navy));
			}
		}
	}

	/// <summary>
	/// Converts a text-coordinate rectangle (start at X,Y, end at Right,Bottom) into display-line
	/// coordinates.
	/// </summary>
	private Rectangle RangeDisplayLines(Rectangle range)
	{
		Point start = DisplayLines.PointToDisplayPoint(range.X, range.Y);
		Point end = DisplayLines.PointToDisplayPoint(range.Right, range.Bottom);

		Rectangle displayRange = new Rectangle(start, new Size(end.X - start.X, end.Y - start.Y));

		return displayRange;
	}

	/// <summary>
	/// On the clicked line, the first line style that is any breakpoint kind is removed and the
	/// change is announced inside an update. If there is none, a non-empty line gets an enabled
	/// breakpoint marker covering the whole line; empty lines are ignored.
	/// </summary>
	private void SyntaxEditGutterClick(object sender, EventArgs e)
	{
		int textLine = this.ScreenToText(this.PointToClient(Control.MousePosition)).Y;
		if (textLine < 0 || textLine >= this.Lines.Count)
			return;

		int enabledStyle = this.LinesStyles.IndexOfName(TextMarkerType.BreakPointEnabled.ToString());
		int setStyle = this.LinesStyles.IndexOfName(TextMarkerType.BreakPointSet.ToString());
		int disabledStyle = this.LinesStyles.IndexOfName(TextMarkerType.BreakPointDisabled.ToString());
		int disabledSetStyle = this.LinesStyles.IndexOfName(TextMarkerType.BreakPointDisabledSet.ToString());
		ArrayList lineStyles = new ArrayList();
		this.Source.LineStyles.GetLineStyles(textLine, lineStyles);
		for (int i = 0; i < lineStyles.Count; ++i)
		{
			BookMark bookMark = (BookMark)lineStyles[i];
			if (bookMark.Index == enabledStyle || bookMark.Index == setStyle || (bookMark.Index == disabledStyle || bookMark.Index == disabledSetStyle))
			{
				this.Source.BeginUpdate(UpdateReason.Edit);
				try
				{
					this.Source.LineStyles.Remove(bookMark);
					this.Source.State |= NotifyState.BookMarkChanged;
					this.Source.LinesChanged(textLine, textLine);
				}
				finally
				{
					this.Source.EndUpdate();
				}
				return;
			} 
		}
		if (this.Lines[textLine] != string.Empty)
		{
			Rectangle range = new Rectangle(0, textLine, this.Lines[textLine].Length, 1);
			this.SyntaxEdit.Markers.Add(TextMarkerType.BreakPointEnabled, range);
		}
	}

	protected override void DoEditorDragDrop(DragEventArgs e)
	{
		// After the base drop, table metadata replaces the selection and Effect is set to None.
		// Ctrl (KeyState bit 8) or an empty editor wraps the name, so "dbo.T" becomes "SELECT *
		// FROM dbo.T".
		base.DoEditorDragDrop(e);

		if (e.Effect == DragDropEffects.None || !e.Data.GetDataPresent("CF_META_DATA_TABLE"))
			return;

		string sText = GetMetadataText(e.Data, (e.KeyState & 8/*CTRL*/) == 8);
		Selection.Clear();
		Selection.SelectedText = sText;
		e.Effect = DragDropEffects.None;
	}

	private string GetMetadataText(IDataObject dataObject, bool fullSelect)
	{
		string text = null;
		IDbTable dbTable = dataObject.GetData("CF_META_DATA_TABLE") as IDbTable;
		// Data in the metadata format that is not an IDbTable yields an empty string.
		if (dbTable == null)
			return string.Empty;

		text = dbTable.FullName;
		if (base.Text == string.Empty || fullSelect)
			text = string.Format("SELECT * FROM {0}", text);

		return text;
	}

	/// <summary>
	/// Space and tab are always delimiters. Each default delimiter is added unless the syntax
	/// schema reports it as a signifier for the given arguments.
	/// </summary>
	private void InitDelimiters()
	{
		ISyntaxSchema syntaxSchema = documentSource.LanguageService.SyntaxSchema;

		ArrayList arrayList = new ArrayList(EditConsts.DefaultDelimiters.Length + 1);
		arrayList.Add(' ');
		arrayList.Add('\t');

		foreach (char c in EditConsts.DefaultDelimiters)
		{
			if (!syntaxSchema.GetIsSignifier(c, 7, 23))
				arrayList.Add(c);
		}

		char[] array = new char[arrayList.Count];
		arrayList.CopyTo(array);

		Lines.Delimiters = array;
	}
	
	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		
		// Stops the timer and closes any mouse-driven hint, then resets lastHintMousePosition so
		// the next hover is not blocked.
		hintTimer.Stop();

		HideQuickInfo();

		lastHintMousePosition = new System.Drawing.Point(-1, -1);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);

		Point position = Point.Empty;
		bool v = ValidateEditorMousePosition(out position);

		// A mouse-driven hint closes once the pointer is off the text area or outside the hinted
		// range.
		if (this.CodeCompletionHint.Visible && hintRangeEnd != Point.Empty && 
			(this.CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0)
				if (!v || !IsPointInRange(position, this.hintRangeStart, this.hintRangeEnd))
					HideQuickInfo();
		
		// Quick info is armed only when the option is on and the source has a moniker. With no
		// active hint range, the timer restarts whenever it is idle or the mouse has moved, so the
		// hint waits for 500 ms of stillness.
		if (Convert.ToBoolean(ServiceManager.Options.GetValue("Text", "ShowQuickInfo")) && this.SyntaxEdit.Source != null && !string.IsNullOrEmpty(SyntaxEdit.Source.Moniker))
		{
			if (this.hintRangeEnd == Point.Empty)
			{
				if ((!this.hintTimer.Enabled 
					|| e.X != this.lastMousePoint.X || e.Y != this.lastMousePoint.Y))
				{
					this.hintTimer.Stop();
					this.lastMousePoint = new Point(e.X, e.Y);
					this.hintTimer.Start();
				}
			}
		}
	}

	/// <summary>
	/// Routes source notifications to the source's ActiveEdit rather than to the stored owner.
	/// Position-change arguments shift open completion windows; other notices close mouse-driven
	/// hints when the PositionChanged state flag is set.
	/// </summary>
	private class SourceNotifier : VelneNo.Syntax.INotifier
	{
		private SqlSyntaxEdit edit;

		public SourceNotifier(SqlSyntaxEdit owner)
		{
			edit = owner;
		}


		public void Notification(object sender, EventArgs e)
		{
			TextSource textSource = sender as TextSource;

			if (e is PositionChangedEventArgs)
				Notification(textSource, e as PositionChangedEventArgs);
			else
			{
				if ((textSource.State & NotifyState.PositionChanged) != 0)
					Notification(textSource);
			}
		}

		private void Notification(TextSource textSource)
		{
			ISyntaxEdit edit = textSource.ActiveEdit;

			if (edit.CodeCompletionHint.Visible && (
				edit.CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0)
				edit.CodeCompletionHint.Close(false);
		}

		private void Notification(TextSource textSource, PositionChangedEventArgs args)
		{
			ISyntaxEdit edit = textSource.ActiveEdit;

			// A Clear update closes the completion box; other updates shift it. A visible
			// parameter-info hint is shifted the same way.
			if (edit.CodeCompletionBox.Visible)
			{
				if (args.Reason == UpdateReason.Clear)
					edit.CodeCompletionBox.Close(false);
				else
					Notification((ICodeCompletionWindow)edit.CodeCompletionBox, args);
			}

			if (edit.CodeCompletionHint.Visible && edit.CodeCompletionHint.Provider is VelneNo.Syntax.ParameterInfo)
				Notification((ICodeCompletionWindow)edit.CodeCompletionHint, args);
		}

		private void Notification(ICodeCompletionWindow window, PositionChangedEventArgs args)
		{
			// Undefined and Edit updates are ignored, and Navigation or Find updates are ignored
			// for the list but applied to hints. The end position moves by DeltaX and DeltaY, so
			// (8,3) with deltas 2 and 1 becomes (10,4); the owner's hint is then updated.
			if (args.Reason == UpdateReason.Undefined || args.Reason == UpdateReason.Edit ||
				((args.Reason == UpdateReason.Navigation || args.Reason == UpdateReason.Find) &&
				!(window is ICodeCompletionHint)))
				return;

			Point ep = window.EndPos;

			if (ep.Y == window.EndPos.Y)
				ep.X += args.DeltaX;
			ep.Y += args.DeltaY;
			window.EndPos = ep;

			(window.OwnerControl as ISyntaxEdit).CodeCompletionHint.Update();
		}
	}
}
