/*
 * Extends the syntax editor with application options, marker line styles, bookmarks, printing, a
 * go-to-line dialog and the text search used by the find and replace window. When a host
 * TextEditorControl is given, the editor follows the Text options of the option service and
 * reports focus, markers and completion templates to that host; without one it is a bare editor,
 * like the one made for printing. Searches keep state between calls: Find stores the term, scope
 * and start offset in a FindReplaceUtils, and FindNext, FindPrevious and ReplaceCurrent go on from
 * it until Release resets it. Search offsets are absolute text positions that are mapped back to
 * line and column through the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Devart.SytaTor;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Syntax;

/// <summary>
/// The application's editor view on top of SyntaxEdit: options, markers, bookmarks, printing,
/// go to line and text search for the find and replace window.
/// </summary>
internal class CodeEditor : SyntaxEdit, ITextSearchProvider, ISearchable, ITargetSelection
{
	#region Fields

	private TextEditorControl textEditor;
	/// <summary>
	/// True for an in-place editor.
	/// </summary>
	protected bool editOption;
	private int undoCounter;
	private IOptionService optionService;
	private ICommandBar popupMenuBar;
	private EditorPrinting printing;
	/// <summary>
	/// Options of the last Find; FindPrevious adds SearchReverse for one call and then puts them
	/// back.
	/// </summary>
	private TextSearchOptions searchOptions;
	/// <summary>
	/// True until Find starts a search, and again after a search finds nothing or Release runs.
	/// </summary>
	private bool firstSearch = true;
	private FindReplaceUtils searchUtils;
	/// <summary>
	/// Start of the selection searched by Find, or Point.Empty for the whole text; ToTextPoint adds
	/// it to match offsets, which are relative to the searched text.
	/// </summary>
	private Point searchOffset;
	/// <summary>
	/// Term and expression of the last Find, reused by FindPrevious.
	/// </summary>
	private string lastWhat;
	private Regex lastExpression;

	#endregion

	#region Constructors

	public CodeEditor()
		: this(null, false)
	{
	}

	public CodeEditor(TextEditorControl textEditor, bool inplace)
	{
		this.textEditor = textEditor;
		this.editOption = inplace;
		// Line styles are created before ApplyOptions, which colors them by name.
		InitLineStyles();
		// Only a hosted editor follows the option service; a bare editor keeps its defaults.
		optionService = textEditor != null ? ServiceManager.Options : null;
		if (optionService != null)
		{
			ApplyOptions();
			optionService.OptionsChanged += OnOptionsChanged;
		}
		// Passes each selection change on as the TargetSelectionChanged event of ITargetSelection.
		SelectionChanged += delegate
		{
			if (TargetSelectionChanged != null)
				TargetSelectionChanged(this, EventArgs.Empty);
		};
	}

	protected override void Dispose(bool disposing)
	{
		// Unsubscribing stops the option service from keeping a reference to the disposed editor
		// and calling it.
		if (disposing && optionService != null)
			optionService.OptionsChanged -= OnOptionsChanged;
		base.Dispose(disposing);
	}

	#endregion

	#region Properties

	/// <summary>
	/// The editor control that hosts this view; null for a view of its own.
	/// </summary>
	public TextEditorControl SyntaxEdit
	{
		get { return textEditor; }
	}

	public EditorPrinting Printing
	{
		get
		{
			// Created on first use and then kept for the editor's lifetime.
			if (printing == null)
				printing = new EditorPrinting(this);
			return printing;
		}
	}

	public event EventHandler KeyPressed;
	public event EventHandler<CustomDrawEventArgs> CustomDraw;

	#endregion

	#region Options

	private void OnOptionsChanged(string groupId)
	{
		// Changes to other option groups do not affect the editor and are ignored.
		if (groupId == "Text" || groupId == "Language")
			ApplyOptions();
	}

	/// <summary>
	/// Applies the "Text" options: font, colors, tabs, word wrap, white space and line numbers.
	/// </summary>
	public virtual void ApplyOptions()
	{
		// Everything is read from the Text group, so nothing changes when that group is missing or
		// is not a TextOptionGroup.
		TextOptionGroup text = ServiceManager.Options.GetOptionGroup("Text") as TextOptionGroup;
		if (text == null)
			return;
		// A new Font is built on each call from the configured name and size.
		Font = new Font(text.FontName, text.FontSize);
		Lines.TabSize = text.TabSize;
		Lines.UseSpaces = !text.KeepTabs;
		WordWrap = text.WordWrap;
		WhiteSpaceVisible = text.ShowWhiteSpaces;
		// Only the LineNumbers flag is set or cleared; the other gutter options stay as they were.
		Gutter.Options = text.ShowLineNumbers ? Gutter.Options | GutterOptions.LineNumbers : Gutter.Options & ~GutterOptions.LineNumbers;
		// An in-place editor keeps its gutter visibility; only a full editor follows the indicator
		// margin option.
		if (!editOption)
			Gutter.Visible = text.ShowIndicatorMargin;
		// A missing color entry gives null from the SortedList and leaves the current colors in
		// place.
		SortedList colors = text.FontColorsOptions;
		TextElement element = colors["Text"] as TextElement;
		if (element != null)
		{
			ForeColor = element.ForeColor;
			BackColor = element.BackColor;
		}
		element = colors["Line Numbers"] as TextElement;
		if (element != null)
			Gutter.LineNumbersForeColor = element.ForeColor;
		// InitLineStyles names each line style after a marker type, so a color entry with that
		// name recolors the lines of that marker type.
		for (int i = 0; i < LinesStyles.Count; i++)
		{
			element = colors[LinesStyles[i].Name] as TextElement;
			if (element == null)
				continue;
			LinesStyles[i].ForeColor = element.ForeColor;
			LinesStyles[i].BackColor = element.BackColor;
		}
		Invalidate();
	}

	/// <summary>
	/// Adds a line style for each marker type, named after it.
	/// </summary>
	protected virtual void InitLineStyles()
	{
		// One style is made per TextMarkerType value, so IndexOfName in InternalCreateMarker finds
		// a style for every marker type.
		foreach (TextMarkerType type in Enum.GetValues(typeof(TextMarkerType)))
		{
			Color back = Color.Empty;
			Color pen = Color.Empty;
			switch (type)
			{
				case TextMarkerType.Bookmark:
					pen = Color.SteelBlue;
					break;
				case TextMarkerType.Error:
				case TextMarkerType.SyntaxError:
				case TextMarkerType.SqlWarning:
				case TextMarkerType.Warning:
				case TextMarkerType.InvalidBreakpoint:
					pen = Color.Red;
					break;
				case TextMarkerType.OtherCurrentLine:
				case TextMarkerType.CurrentStatement:
				case TextMarkerType.Stepper:
					back = Color.Yellow;
					break;
				case TextMarkerType.HexCurrentLine:
				case TextMarkerType.GridRow:
				case TextMarkerType.StackFrame:
					back = Color.LightBlue;
					break;
				// Any type not listed above gets a dark red pen on light coral.
				default:
					back = Color.LightCoral;
					pen = Color.DarkRed;
					break;
			}
			// Color.Empty leaves that part uncolored; the style name is the enum value's text,
			// which is the key used by ApplyOptions and InternalCreateMarker.
			LinesStyles.AddLineStyle(type.ToString(), Color.Empty, back, pen, -1, LineStyleOptions.None);
		}
	}

	public void SetGutterVisible(bool visible)
	{
		Gutter.Visible = visible;
	}

	public ICommandBar GetPopupMenuBar()
	{
		return popupMenuBar;
	}

	public void SetPopupMenuBar(ICommandBar bar)
	{
		popupMenuBar = bar;
	}

	#endregion

	#region Editing

	protected override Selection CreateSelection()
	{
		return new CustomSelection(this);
	}

	/// <summary>
	/// Whether the position lies in the text of an existing line.
	/// </summary>
	public virtual bool IsValidText(Point position)
	{
		// Y must be a line index from 0 to Count - 1, and X may equal the line length, the spot
		// just after the last character: for a 5-character line, X from 0 to 5 is valid.
		return position.Y >= 0 && position.Y < Lines.Count && position.X >= 0 && position.X <= Lines[position.Y].Length;
	}

	internal virtual void ImmediateParse(ParseRequest request)
	{
		// Does nothing for a bare editor or for a host without a source.
		if (textEditor != null && textEditor.Source != null)
			textEditor.Source.Parse(request);
	}

	/// <summary>
	/// Counts undo or redo steps in progress.
	/// </summary>
	public void IncUndoCounter()
	{
		undoCounter++;
	}

	public void DecUndoCounter()
	{
		undoCounter--;
	}

	public void ReplaceText(Point startPos, Point endPos, string text)
	{
		// The selection is cleared first; the caret then moves to the end of the inserted text, as
		// returned by ReplaceText.
		Selection.Clear();
		Position = ((TextSource)Source).ReplaceText(startPos, endPos, text, UpdateReason.Edit);
	}

	/// <summary>
	/// Appends text at the end; the caret follows unless the editor holds it.
	/// </summary>
	public void Prompt(string text)
	{
		// The end of the text uses the last line's length as its column: with 3 lines and 7
		// characters on the last one, this is (7, 2).
		Point end = new Point(Lines[Lines.Count - 1].Length, Lines.Count - 1);
		Point newEnd = ((TextSource)Source).ReplaceText(end, end, text, UpdateReason.Other);
		// The caret stays where it is when the LeaveCaretOnStringsChanged navigate option is set.
		if ((NavigateOptions & NavigateOptions.LeaveCaretOnStringsChanged) == 0)
			MoveTo(newEnd);
	}

	public void SaveFile(string fileName)
	{
		// File.WriteAllText writes UTF-8 without a byte order mark and overwrites an existing
		// file.
		File.WriteAllText(fileName, Text);
	}

	public void ToggleBookmark()
	{
		// Toggles the bookmark on the caret's line, whatever the caret's column.
		Source.BookMarks.ToggleBookMark(Position.Y);
	}

	internal void InternalCreateMarker(TextMarker marker)
	{
		// The span's Y is the line and X the column where the style starts; the style index is
		// looked up by the marker type's name, as InitLineStyles named the styles.
		Rectangle span = marker.TextSpan;
		LStyle style = new LStyle(span.Y, span.X, LinesStyles.IndexOfName(marker.MarkerType.ToString()), marker.Priority, null);
		// The style is kept on the marker, so InternalDeleteMarker can remove exactly the styles
		// that were added for it.
		marker.NativeObjects.Add(style);
		// The finally block ends the update even when adding the style throws.
		Source.BeginUpdate(UpdateReason.Other);
		try
		{
			Source.LineStyles.Add(style);
			// The BookMarkChanged state and LinesChanged mark the marker's line as changed in the
			// source.
			Source.State |= NotifyState.BookMarkChanged;
			Source.LinesChanged(span.Y, span.Y);
		}
		finally
		{
			Source.EndUpdate();
		}
		// Needs a host editor: textEditor is used without a null check, and its marker collection
		// must be a TextMarkerCollection.
		TextMarkerCollection markers = (TextMarkerCollection)textEditor.Markers;
		markers.Add(marker);
		// The added event is raised only after the source update has ended.
		markers.OnTextMarkerAdded(new TextMarkerEventArgs(marker));
	}

	internal void InternalDeleteMarker(TextMarker marker)
	{
		Source.BeginUpdate(UpdateReason.Other);
		try
		{
			// Removes every style the marker holds and then empties its list, so a second delete
			// removes nothing more from the source.
			foreach (object style in marker.NativeObjects)
				Source.LineStyles.Remove(style);
			marker.NativeObjects.Clear();
			Source.State |= NotifyState.BookMarkChanged;
			Source.LinesChanged(marker.TextSpan.Y, marker.TextSpan.Y);
		}
		finally
		{
			Source.EndUpdate();
		}
		TextMarkerCollection markers = (TextMarkerCollection)textEditor.Markers;
		markers.Remove(marker);
		markers.OnTextMarkerDeleted(new TextMarkerEventArgs(marker));
	}

	/// <summary>
	/// Asks for a line number and moves the caret to that line.
	/// </summary>
	public void DisplayGotoLineDialog()
	{
		// The using block disposes the form and its controls when the dialog closes.
		using (Form form = new Form())
		{
			Label label = new Label();
			NumericUpDown number = new NumericUpDown();
			Button ok = new Button();
			Button cancel = new Button();
			form.Text = "Go To Line";
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.ClientSize = new Size(260, 96);
			label.Text = string.Format("Line number (1 - {0}):", Lines.Count);
			label.SetBounds(10, 10, 240, 18);
			number.SetBounds(10, 30, 240, 20);
			// Minimum and Maximum are set before Value because NumericUpDown rejects a value
			// outside its range; the caret line is shown 1-based.
			number.Minimum = 1;
			number.Maximum = Lines.Count;
			number.Value = Position.Y + 1;
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(94, 62, 75, 24);
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(175, 62, 75, 24);
			form.Controls.AddRange(new Control[] { label, number, ok, cancel });
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			// Cancel, or closing the window, leaves the caret and the selection unchanged.
			if (form.ShowDialog(FindForm()) != DialogResult.OK)
				return;
			Selection.Clear();
			// Converts back to 0-based at column 0: entering 10 moves the caret to (0, 9).
			Position = new Point(0, (int)number.Value - 1);
			MakeVisible(Position, true);
			Focus();
		}
	}

	#endregion

	/// <summary>
	/// Offers the templates of a Tab shortcut, or for Insert Template all templates of the source,
	/// as the completion list.
	/// </summary>
	protected override void DoCodeCompletion(ISyntaxParser parser, string text, Point position, CodeCompletionArgs e)
	{
		base.DoCodeCompletion(parser, text, position, e);
		// Templates passed in CustomCompletionArgs take precedence; the source is asked only for a
		// code snippet request that brought none.
		IList<ICodeTemplate> templates = e is CustomCompletionArgs ? ((CustomCompletionArgs)e).Templates : null;
		if (templates == null && e.CompletionType == CodeCompletionType.CodeSnippets && textEditor != null && textEditor.Source != null)
		{
			// The lookup starts at column 0 of the caret's line, and start is passed to
			// GetCodeTemplates by reference.
			Point start = new Point(0, position.Y);
			templates = textEditor.Source.GetCodeTemplates(ref start);
		}
		// Without templates, the provider set by the base call stays in place.
		if (templates != null)
			e.Provider = new TemplateList(templates);
	}

	#region Events

	/// <summary>
	/// The focused editor becomes the active editor of the text editor service.
	/// </summary>
	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		// A bare editor has no host to make active.
		ITextEditorService service = textEditor != null ? ServiceManager.TextEditors : null;
		if (service != null)
			service.ActiveEditor = textEditor;
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);
		// Raised after the base handling and carries no key data.
		if (KeyPressed != null)
			KeyPressed(this, EventArgs.Empty);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		// Only a right click opens the popup, and only after SetPopupMenuBar has supplied a bar.
		if (e.Button != MouseButtons.Right || popupMenuBar == null)
			return;
		// The bar's native item must be a popup menu, or nothing is shown; the menu opens at the
		// mouse's screen position.
		DevExpress.XtraBars.PopupMenu menu = ((IBarCommandBar)popupMenuBar).NativeItem as DevExpress.XtraBars.PopupMenu;
		if (menu != null)
			menu.ShowPopup(Control.MousePosition);
	}

	protected override bool OnCustomDraw(IPainter painter, DrawStage stage, DrawState state, Rectangle rect, DrawInfo info)
	{
		// With no subscribers this returns false, the same result as when no handler sets Handled.
		if (CustomDraw == null)
			return false;
		CustomDrawEventArgs e = new CustomDrawEventArgs();
		e.Painter = painter;
		e.DrawStage = stage;
		e.DrawState = state;
		e.Rect = rect;
		e.DrawInfo = info;
		CustomDraw(this, e);
		return e.Handled;
	}

	#endregion

	#region ITextSearchProvider, ISearchable, ITargetSelection

	public string SearchFilter
	{
		set { }
	}

	public ITextSearchProvider GetSearchTarget()
	{
		return this;
	}

	public ITextSearchProvider GetNextTarget()
	{
		// This editor is the only target, so a search does not continue into another document.
		return null;
	}

	public TextSearchOptions Options
	{
		get { return searchOptions; }
		set { searchOptions = value; }
	}

	public FindReplaceOperations SupportedOperations
	{
		get { return FindReplaceOperations.Find | FindReplaceOperations.FindAll | FindReplaceOperations.Replace | FindReplaceOperations.Mark | FindReplaceOperations.GotoResult; }
	}

	public bool FirstSearch
	{
		get { return firstSearch; }
		set { firstSearch = value; }
	}

	public string DocumentMoniker
	{
		// Null for a bare editor or for a host without a document.
		get { return textEditor != null && textEditor.Document != null ? textEditor.Document.Moniker : null; }
	}

	/// <summary>
	/// The name of the document view that shows this editor.
	/// </summary>
	public string DocumentView
	{
		get
		{
			// Returns the name of the first view whose control is the host editor.
			if (textEditor != null && textEditor.Document != null)
				foreach (IDocumentView view in textEditor.Document.Views)
					if (view.Control == textEditor)
						return view.Name;
			return null;
		}
	}

	/// <summary>
	/// The selected text when it is on one line, otherwise the word at the caret.
	/// </summary>
	public string CurrentText
	{
		get
		{
			// Height 0 means the selection starts and ends on one line; a selection over several
			// lines falls back to the word at the caret.
			if (!Selection.IsEmpty && Selection.SelectionRect.Height == 0)
				return Selection.SelectedText;
			return Lines.GetTextAt(Position);
		}
	}

	public ITargetSelection TargetSelection
	{
		get { return this; }
	}

	public bool IsGutterVisible
	{
		get { return Gutter.Visible; }
	}

	public Rectangle SelectionRectangle
	{
		get
		{
			// Min and Max are needed because the end column of a multi-line stream selection can
			// lie left of its start column; one font height is added so the last line is covered,
			// and the result is in screen coordinates.
			Rectangle rect = Selection.SelectionRect;
			Point start = TextToScreen(rect.Location);
			Point end = TextToScreen(rect.Right, rect.Bottom);
			return RectangleToScreen(Rectangle.FromLTRB(Math.Min(start.X, end.X), start.Y, Math.Max(start.X, end.X) + 1, end.Y + Painter.FontHeight));
		}
	}

	bool ITargetSelection.IsEmpty
	{
		get { return Selection.IsEmpty; }
	}

	public event EventHandler TargetSelectionChanged;

	public void Release()
	{
		// After this, FindNext returns false until Find starts a new search.
		searchUtils = null;
		firstSearch = true;
	}

	/// <summary>
	/// Starts a search from the caret (or in the selection) and finds the first match.
	/// </summary>
	public bool Find(string what, TextSearchOptions options, Regex expression)
	{
		// The term and expression are kept so that FindPrevious can repeat the search.
		searchOptions = options;
		lastWhat = what;
		lastExpression = expression;
		// Searching in the selection needs both the option and a non-empty selection; otherwise
		// the whole text is searched.
		bool inSelection = (options & TextSearchOptions.SearchSelection) != 0 && !Selection.IsEmpty;
		string text = inSelection ? Selection.SelectedText : Text;
		// Match offsets are relative to the searched text, so the selection start is kept for
		// ToTextPoint to map them back.
		searchOffset = inSelection ? Selection.SelectionRect.Location : Point.Empty;
		searchUtils = new FindReplaceUtils(what, text, options, expression);
		if (!inSelection)
		{
			bool reverse = (options & TextSearchOptions.SearchReverse) != 0;
			Rectangle selection = Selection.SelectionRect;
			// A forward search starts after the current selection and a reverse search before it,
			// so repeating Find skips the match just selected: with (3,1)-(8,1) selected, forward
			// starts at (8,1) and reverse at (3,1).
			Point from = Selection.IsEmpty ? Position : (reverse ? selection.Location : new Point(selection.Right, selection.Bottom));
			searchUtils.StartOffset = Source.TextPointToAbsolutePosition(from);
		}
		firstSearch = false;
		return FindNext();
	}

	public bool FindNext()
	{
		if (searchUtils == null)
			return false;
		ITextAddress address = searchUtils.GetFirst();
		// A null address means no match, so the search is reset and the next one starts anew.
		if (address == null)
		{
			firstSearch = true;
			searchUtils.ProcessResult(SearchStatus.NotFound);
			return false;
		}
		// The match is selected, the caret moves to its end and its start is scrolled into view.
		Point start = ToTextPoint(address.StartOffset);
		Point end = ToTextPoint(address.EndOffset);
		Selection.SetSelection(SelectionType.Stream, start, end);
		Position = end;
		MakeVisible(start, true);
		return true;
	}

	/// <summary>
	/// Finds the previous match of the last search, or of the word at the caret.
	/// </summary>
	public void FindPrevious()
	{
		// Uses the last term, or the current text when nothing was searched yet; with neither,
		// nothing happens.
		string what = lastWhat ?? CurrentText;
		if (string.IsNullOrEmpty(what))
			return;
		TextSearchOptions options = searchOptions;
		// SearchReverse applies to this call only, and the Options property gets the caller's
		// options back afterwards.
		Find(what, options | TextSearchOptions.SearchReverse, lastExpression);
		searchOptions = options;
	}

	/// <summary>
	/// The searched part of the text: the selection with SearchSelection, else all of it.
	/// </summary>
	private bool GetScope(TextSearchOptions options, out int from, out int to)
	{
		from = 0;
		to = Text.Length;
		// When not searching in a non-empty selection, returns false with the whole text: 0 and
		// 120 for a 120-character text.
		if ((options & TextSearchOptions.SearchSelection) == 0 || Selection.IsEmpty)
			return false;
		Rectangle r = Selection.SelectionRect;
		// Otherwise returns true with the absolute offsets of the selection's start and end.
		from = Source.TextPointToAbsolutePosition(r.Location);
		to = Source.TextPointToAbsolutePosition(new Point(r.Right, r.Bottom));
		return true;
	}

	private List<ISearchResult> FindInScope(string what, TextSearchOptions options, Regex expression)
	{
		List<ISearchResult> entries = new List<ISearchResult>();
		// The whole text is searched so offsets are absolute, then matches not wholly inside the
		// scope are dropped: with scope 10 to 40, a match from 38 to 42 is removed.
		new FindReplaceUtils(what, Text, options, expression).GetAllEntries(entries);
		int from, to;
		GetScope(options, out from, out to);
		entries.RemoveAll(e => ((SearchResult)e).StartOffset < from || ((SearchResult)e).EndOffset > to);
		return entries;
	}

	public bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
	{
		List<ISearchResult> entries = FindInScope(what, options, expression);
		foreach (SearchResult result in entries)
		{
			Point start = Source.AbsolutePositionToTextPoint(result.StartOffset);
			result.TextSpan = new TextSpan(start, Source.AbsolutePositionToTextPoint(result.EndOffset));
			result.Moniker = DocumentMoniker;
			result.LocationInfo = string.Format("{0}({1},{2})", DocumentMoniker, start.Y + 1, start.X + 1);
			results.Add(result);
		}
		// Results are appended to the caller's list; the return value only tells whether this
		// document had any.
		return entries.Count > 0;
	}

	/// <summary>
	/// Bookmarks each line with a match; returns the number of matches.
	/// </summary>
	public int MarkAll(string what, TextSearchOptions options, Regex expression, bool clearPrevious)
	{
		// When clearPrevious is false, existing bookmarks stay and are not added a second time.
		if (clearPrevious)
			Source.BookMarks.ClearAllBookMarks();
		List<ISearchResult> entries = FindInScope(what, options, expression);
		int lastLine = -1;
		foreach (SearchResult result in entries)
		{
			Point start = Source.AbsolutePositionToTextPoint(result.StartOffset);
			// lastLine skips further matches on the line just marked, and HasBookmark skips lines
			// that were bookmarked before.
			if (start.Y != lastLine && !HasBookmark(start.Y))
				Source.BookMarks.SetBookMark(new Point(0, start.Y), int.MaxValue);
			lastLine = start.Y;
		}
		// Counts matches, not marked lines.
		return entries.Count;
	}

	/// <summary>
	/// Replaces the selected match; with a regular expression match, $1 and the like are filled.
	/// </summary>
	public bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
	{
		if (ReadOnly || Selection.IsEmpty)
			return false;
		// The match is used only when Find has run and the regular expression option is set;
		// otherwise replaceWith is inserted as given.
		Match selected = searchUtils != null && (options & TextSearchOptions.RegularExpression) != 0 ? match : null;
		Rectangle rect = Selection.SelectionRect;
		// Replaces exactly the selected span, whether or not it holds a match.
		Point end = ((TextSource)Source).ReplaceText(rect.Location, new Point(rect.Right, rect.Bottom), selected != null ? selected.Result(replaceWith) : replaceWith, UpdateReason.Edit);
		Selection.Clear();
		Position = end;
		// Refreshes the kept text and moves the start offset past the replacement, so FindNext
		// continues after it.
		if (searchUtils != null)
		{
			searchUtils.Text = Text;
			searchUtils.StartOffset = Source.TextPointToAbsolutePosition(end);
		}
		return true;
	}

	public int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
	{
		if (ReadOnly)
			return 0;
		// Reverse is removed so that Matches lists the matches from front to back.
		Regex regex = FindReplaceUtils.CreateRegex(replaceWhat, options & ~TextSearchOptions.SearchReverse, expression);
		int from, to;
		bool inSelection = GetScope(options, out from, out to);
		List<Match> matches = new List<Match>();
		// Only matches lying wholly inside the scope are kept.
		foreach (Match match in regex.Matches(Text))
			if (match.Index >= from && match.Index + match.Length <= to)
				matches.Add(match);
		// Nothing is edited and no update is opened when there is no match.
		if (matches.Count == 0)
			return 0;
		TextSource source = (TextSource)Source;
		// One update wraps all replacements, and EndUpdate in the finally block runs even if a
		// replacement throws.
		source.BeginUpdate(UpdateReason.Edit);
		try
		{
			// Replaces from back to front: each replacement shifts only the text after it, so the
			// offsets of earlier matches still point at their text. Results are therefore added in
			// reverse text order.
			for (int i = matches.Count - 1; i >= 0; i--)
			{
				Match match = matches[i];
				Point start = source.AbsolutePositionToTextPoint(match.Index);
				// Group references are expanded only when a Regex was passed; a plain search
				// inserts replaceWith unchanged.
				string value = expression != null ? match.Result(replaceWith) : replaceWith;
				source.ReplaceText(start, source.AbsolutePositionToTextPoint(match.Index + match.Length), value, UpdateReason.Edit);
				SearchResult result = new SearchResult(match.Index, match.Index + value.Length);
				result.Moniker = DocumentMoniker;
				result.TextSpan = new TextSpan(start, start);
				result.LocationInfo = string.Format("{0}({1},{2})", DocumentMoniker, start.Y + 1, start.X + 1);
				result.MatchTextLine = Lines[start.Y];
				results.Add(result);
				// Keeps the scope end in step with the edits: replacing a 3-character match with 5
				// characters moves to from 50 to 52.
				to += value.Length - match.Length;
			}
		}
		finally
		{
			source.EndUpdate();
		}
		// a replaced selection stays selected, grown or shrunk by the changes
		if (inSelection)
			Selection.SetSelection(SelectionType.Stream, ToTextPoint(from), ToTextPoint(to));
		return matches.Count;
	}

	public void GotoResult(ISearchResult searchResult)
	{
		// Results of another type and results without a text span are ignored.
		SearchResult result = searchResult as SearchResult;
		if (result == null || result.TextSpan == null)
			return;
		Selection.SetSelection(SelectionType.Stream, result.TextSpan.Start, result.TextSpan.End);
		Position = result.TextSpan.End;
		MakeVisible(result.TextSpan.Start, true);
		Focus();
	}

	public void ScrollUp()
	{
		// Moves the window origin by a third of the visible lines, at least one: 30 visible lines
		// move 10, and 2 lines move 1.
		Scrolling.WindowOriginY += Math.Max(1, LinesInHeight() / 3);
	}

	private Point ToTextPoint(int offset)
	{
		// Adds the offset to the absolute position of searchOffset: after a search in a selection
		// starting at absolute position 200, offset 5 maps to position 205.
		Point p = Source.AbsolutePositionToTextPoint(Source.TextPointToAbsolutePosition(searchOffset) + offset);
		return p;
	}

	private bool HasBookmark(int line)
	{
		// A linear scan over all bookmarks of the source.
		foreach (IBookMark bookMark in Source.BookMarks)
			if (bookMark.Line == line)
				return true;
		return false;
	}

	#endregion

	/// <summary>
	/// Code templates as a completion list; choosing one inserts it.
	/// </summary>
	private class TemplateList : List<ICodeTemplate>, ICodeCompletionList
	{
		public TemplateList(IList<ICodeTemplate> templates)
			: base(templates)
		{
		}

		public bool MaxMatch
		{
			get { return true; }
		}

		public string GetText(int index)
		{
			// The template title is the text shown in the list.
			return this[index].Title;
		}

		public int FindMember(string text, ref bool exactMatch)
		{
			// Picks the first title that starts with the typed text, ignoring case, and exactMatch
			// tells whether the two are equal. With titles for and then foreach, fo gives 0 and
			// false, FOR gives 0 and true, and no match gives -1.
			int index = FindIndex(delegate(ICodeTemplate template) { return template.Title.StartsWith(text, StringComparison.OrdinalIgnoreCase); });
			exactMatch = index >= 0 && string.Equals(this[index].Title, text, StringComparison.OrdinalIgnoreCase);
			return index;
		}

		public bool GetFullMatch(int index)
		{
			return false;
		}
	}

	/// <summary>
	/// Printing of an editor's text with the print dialog, or a preview when no printer is installed.
	/// </summary>
	internal class EditorPrinting : IPrinting
	{
		private CodeEditor owner;
		private CodeEditor printEdit;
		private EditorPrintDocument document;

		public EditorPrinting(CodeEditor owner)
		{
			this.owner = owner;
			Header = new PageHeader();
			Footer = new PageHeader();
			// Header, page numbers, syntax colors and word wrap are on by default; Print sets or
			// clears PrintSelection for each job.
			Options = PrintOptions.UseHeader | PrintOptions.PageNumbers | PrintOptions.UseSyntax | PrintOptions.UseColors | PrintOptions.WordWrap;
		}

		public PageHeader Header { get; set; }
		public PageHeader Footer { get; set; }
		public PrintOptions Options { get; set; }

		public ISyntaxEdit OnCreatePrintEdit()
		{
			// Each call disposes the previous print editor and returns a new bare CodeEditor, with
			// no host and no options.
			if (printEdit != null)
				printEdit.Dispose();
			printEdit = new CodeEditor();
			return printEdit;
		}

		public void OnInitialized()
		{
		}

		public DialogResult ExecutePrintDialog()
		{
			// A new document is made on every call, so settings from an earlier dialog are not
			// kept.
			document = new PageDocument(this);
			// Mono prints, to a file too, only through an installed (CUPS) printer; without one the pages are previewed.
			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				DevExpress.XtraPrinting.PrintableComponentLink link = new DevExpress.XtraPrinting.PrintableComponentLink();
				link.Component = document;
				Print(delegate { link.ShowPreviewDialog(owner.FindForm(), null); });
				// Cancel is returned after the preview, so the caller does not start a print of
				// its own.
				return DialogResult.Cancel;
			}
			using (PrintDialog dialog = new PrintDialog())
			{
				dialog.Document = document;
				dialog.AllowSomePages = true;
				// The Selection range is offered only when some text is selected.
				dialog.AllowSelection = !owner.Selection.IsEmpty;
				dialog.UseEXDialog = true;
				return dialog.ShowDialog(owner.FindForm());
			}
		}

		public void Print()
		{
			// Uses the document set up by ExecutePrintDialog, with the settings chosen there, or a
			// new one.
			if (document == null)
				document = new PageDocument(this);
			Print(document.Print);
		}

		private void Print(Action print)
		{
			// PrintSelection follows the print range chosen in the dialog.
			Options = document.PrinterSettings.PrintRange == PrintRange.Selection ? Options | PrintOptions.PrintSelection : Options & ~PrintOptions.PrintSelection;
			document.Init(owner);
			try
			{
				print();
			}
			finally
			{
				// Disposes the print editor and drops the document, so the next print builds both
				// anew.
				printEdit.Dispose();
				printEdit = null;
				document = null;
			}
		}

		/// <summary>
		/// The print document that also renders its pages one by one for the preview.
		/// </summary>
		private class PageDocument : EditorPrintDocument, DevExpress.XtraPrinting.IPrintable
		{
			public PageDocument(IPrinting printing)
				: base(printing, new PrinterSettings())
			{
			}

			public bool PrintPage(Graphics graphics, Rectangle bounds, int pageIndex)
			{
				// The first page calls OnBeginPrint, so the document is prepared before any page
				// is rendered.
				if (pageIndex == 0)
					OnBeginPrint(new PrintEventArgs());
				PrintPageEventArgs e = new PrintPageEventArgs(graphics, bounds, bounds, null);
				OnPrintPage(e);
				// The preview keeps asking for pages until this returns false.
				return e.HasMorePages;
			}
		}
	}
}
