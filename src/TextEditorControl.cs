/*
 * Hosts a syntax-highlighting code editor inside a tool window and exposes it through the text
 * editor, status bar, search and command-filter interfaces used by the rest of the application.
 * The constructor builds the editor and wires its events, and it registers execute and update
 * handlers for every text command, most of which act on the active split view returned by
 * EditorContext. Editor events are turned into this control's own events (TextChanged,
 * CaretPosChanged, MouseAction, ScrollChanged and others), while the Source and its IsDirty flag
 * record unsaved edits. An optional custom vertical scroll bar on the left edge mirrors the
 * editor's own vertical bar. Its layout lives in OnSizeChanged, its values in SyncScrollBar, and
 * the scrollBarUpdating flag stops the two bars from feeding back into each other.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using global::VelneNo.Common;
using global::VelneNo.Editor;
using global::VelneNo.Syntax;
using ScrollBars = Devart.SytaTor.ScrollBars;

/// <summary>
/// Text, lines and bookmarks come from the editor's shared Source, so settings that must reach
/// every split view loop over Source.Edits instead of touching only mainEdit.
/// </summary>
internal class TextEditorControl : ToolWindowControl, ITextEditor, IStatusBarUser, ITextSearchProvider, IFilterCommands
{
	// Fields
	private IDocument document;
	/// <summary>
	/// True unless the control was built for in-place use. SetInfo writes caret details to the
	/// status bar only while this is set.
	/// </summary>
	private bool useStatusBar;
	protected CodeEditor mainEdit;
	private ISource source;
	/// <summary>
	/// Markers owned by this control; the Text setter deletes all of them before replacing the
	/// text.
	/// </summary>
	protected TextMarkerCollection markers;
	/// <summary>
	/// Custom vertical scroll bar docked at the left; it is null unless the ScrollBars value
	/// includes CustomVertical.
	/// </summary>
	private VScrollBar vScrollBar;
	/// <summary>
	/// Set while OnScrollBarValueChanged scrolls the editor, so that the editor's vertical-scroll
	/// event does not resync the bar during its own change.
	/// </summary>
	private bool scrollBarUpdating;
	private bool inplaced;
	protected IContainer components;
	private TextUndoManager undoManager;
	private IHelpContext helpContext;
	private TextChangedEventHandler textChanged;
	private TextCaretEventHandler caretPosChanged;
	private TextMouseEventHandler mouseAction;
	private PaintEventHandler textPainted;
	private EventHandler keyPressed;
	private ScrollChangesEventHandler scrollChanged;
	/// <summary>
	/// These start true and are cleared on the first split in each direction, so split-view editor
	/// events are subscribed only once.
	/// </summary>
	private bool firstHorzSplit;
	private bool firstVertSplit;
	/// <summary>
	/// Starts without CustomVertical, so no custom bar exists until the ScrollBars property is set
	/// through SetProperty.
	/// </summary>
	private ScrollBars scrollBars;

	// Methods
	static TextEditorControl()
	{
		// The static constructor sets the end-of-file and end-of-line glyphs on the shared
		// EditConsts, so the settings apply to every editor in the process and not to this
		// instance alone.
		EditConsts.EofSymbol = '▫';
		EditConsts.EolSymbol = '\0';
	}

	public TextEditorControl() : this(false)
	{
	}

	/// <summary>
	/// In-place editors skip the status bar and the split handlers; every instance gets the same
	/// event wiring and command table.
	/// </summary>
	public TextEditorControl(bool inplace)
	{
		this.firstHorzSplit = true;
		this.firstVertSplit = true;
		this.scrollBars = ScrollBars.ForcedBoth | ScrollBars.Smooth;
		// InitializeComponent must run first: it creates the components container and sets docking
		// before the editor is added as a child.
		this.InitializeComponent();
		this.inplaced = inplace;
		// The marker collection is created before the editor so it exists by the time any editor
		// event could reach this control.
		this.markers = new TextMarkerCollection(this);
		this.CreateSyntaxEdit(inplace);
		if (inplace == false)
		{
			this.useStatusBar = true;
			this.mainEdit.SplitHorz += new EventHandler(this.OnEditSplitHorz);
			this.mainEdit.SplitVert += new EventHandler(this.OnEditSplitVert);
		}
		this.mainEdit.SourceStateChanged += new NotifyEvent(this.OnSourceStateChanged);
		this.mainEdit.TextChanged += new EventHandler(this.OnEditTextChanged);
		this.mainEdit.Paint += new PaintEventHandler(this.OnEditPaint);
		this.mainEdit.Scrolling.HorizontalScroll += new EventHandler(this.OnEditHorizontalScroll);
		this.mainEdit.Scrolling.VerticalScroll += new EventHandler(this.OnEditVerticalScroll);
		this.mainEdit.HandleCreated += new EventHandler(this.OnEditHandleCreated);
		this.SubscribeEditorEvents(this.mainEdit);
		// Each registration pairs a command name and its category with an execute handler and an
		// update handler that sets Enabled, Visible or Checked. Most commands use the "TextEditor"
		// category, which matches ShortcutContext.
		RegisterCommandHandlers("Delete", "Standard", new CommandHandler(this.OnDeleteExecute), new CommandHandler(this.OnTextCommandUpdate));
		RegisterCommandHandlers("SelectAll", "Standard", new CommandHandler(this.OnSelectAllExecute), new CommandHandler(this.OnTextCommandUpdate));
		RegisterCommandHandlers("Print", "Standard", new CommandHandler(this.OnPrintExecute), new CommandHandler(this.OnPrintUpdate));
		RegisterCommandHandlers("Goto", "TextEditor", new CommandHandler(this.OnGotoExecute), new CommandHandler(this.OnGotoUpdate));
		RegisterCommandHandlers("ToggleExpansion", "TextEditor", new CommandHandler(this.OnToggleExpansionExecute), new CommandHandler(this.OnOutliningUpdate));
		RegisterCommandHandlers("ToggleAllOutlining", "TextEditor", new CommandHandler(this.OnToggleAllOutliningExecute), new CommandHandler(this.OnOutliningUpdate));
		RegisterCommandHandlers("StopOutlining", "TextEditor", new CommandHandler(this.OnStopOutliningExecute), new CommandHandler(this.OnOutliningUpdate));
		RegisterCommandHandlers("StartOutlining", "TextEditor", new CommandHandler(this.OnStartOutliningExecute), new CommandHandler(this.OnOutliningUpdate));
		RegisterCommandHandlers("MakeUpper", "TextEditor", new CommandHandler(this.OnMakeUpperExecute), new CommandHandler(this.OnChangeCaseUpdate));
		RegisterCommandHandlers("MakeLower", "TextEditor", new CommandHandler(this.OnMakeLowerExecute), new CommandHandler(this.OnChangeCaseUpdate));
		RegisterCommandHandlers("FindPrevious", "TextEditor", new CommandHandler(this.OnFindPreviousExecute), new CommandHandler(this.OnSearchUpdate));
		RegisterCommandHandlers("IncSearch", "TextEditor", new CommandHandler(this.OnIncSearchExecute), new CommandHandler(this.OnSearchUpdate));
		RegisterCommandHandlers("IncSearchReverse", "TextEditor", new CommandHandler(this.OnIncSearchReverseExecute), new CommandHandler(this.OnSearchUpdate));
		RegisterCommandHandlers("IncSearchFromBegin", "TextEditor", new CommandHandler(this.OnIncSearchFromBeginExecute), new CommandHandler(this.OnSearchUpdate));
		RegisterCommandHandlers("DecreaseIndent", "TextEditor", new CommandHandler(this.OnDecreaseIndentExecute), new CommandHandler(this.OnIndentUpdate));
		RegisterCommandHandlers("IncreaseIndent", "TextEditor", new CommandHandler(this.OnIncreaseIndentExecute), new CommandHandler(this.OnIndentUpdate));
		RegisterCommandHandlers("ToggleBookmark", "TextEditor", new CommandHandler(this.OnToggleBookmarkExecute), new CommandHandler(this.OnToggleBookmarkUpdate));
		RegisterCommandHandlers("PrevBookmark", "TextEditor", new CommandHandler(this.OnPrevBookmarkExecute), new CommandHandler(this.OnBookmarkNavigationUpdate));
		RegisterCommandHandlers("NextBookmark", "TextEditor", new CommandHandler(this.OnNextBookmarkExecute), new CommandHandler(this.OnBookmarkNavigationUpdate));
		RegisterCommandHandlers("ClearBookmarks", "TextEditor", new CommandHandler(this.OnClearBookmarksExecute), new CommandHandler(this.OnBookmarkNavigationUpdate));
		RegisterCommandHandlers("ViewSpaces", "TextEditor", new CommandHandler(this.OnViewSpacesExecute), new CommandHandler(this.OnViewSpacesUpdate));
		RegisterCommandHandlers("WordWrap", "TextEditor", new CommandHandler(this.OnWordWrapExecute), new CommandHandler(this.OnWordWrapUpdate));
		// ImmediateReparse has no update handler, so nothing here changes its enabled state.
		RegisterCommandHandlers("ImmediateReparse", "TextEditor", new CommandHandler(this.OnImmediateReparseExecute), null);
		return ;
	}

	/// <summary>
	/// Disposes the components container and the Source. Assigning null goes through the Source
	/// setter, so the help sub-contexts are refreshed as well.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (this.components != null)
			{
				this.components.Dispose();
				this.components = null;
			}
			if (this.Source != null)
			{
				((IDisposable) this.Source).Dispose();
				this.Source = null;
			}
		}
		base.Dispose(disposing);
		return ;
	}

	public override string ShortcutContext
	{
		get
		{
			return "TextEditor";
		}
	}

	/// <summary>
	/// Focus lives in the child editor, so this reports the editor's focus once it exists.
	/// </summary>
	public override bool Focused
	{
		get
		{
			if (this.mainEdit != null)
				return this.mainEdit.IsFocused();
			return base.Focused;
		}
	}

	public override Font Font
	{
		get
		{
			if (this.mainEdit != null)
				return this.mainEdit.Font;
			return base.Font;
		}
		// A new font goes to every edit that shares the source, so all split views stay alike.
		// Before the editor exists, it falls back to the base control.
		set
		{
			if (this.mainEdit != null)
			{
				foreach (Control edit in this.mainEdit.Source.Edits)
				{
					edit.Font = value;
				}
			}
			else
			{
				base.Font = value;
			}
		}
	}

	internal IBookMarks BookMarks
	{
		get
		{
			return this.mainEdit.Source.BookMarks;
		}
	}

	/// <summary>
	/// Returns the split view that is active, or mainEdit when there is no split or no active edit.
	/// Most commands and caret operations go through this.
	/// </summary>
	internal CodeEditor EditorContext
	{
		get
		{
			if (this.mainEdit == null || this.mainEdit.Source.ActiveEdit == null)
				return this.mainEdit;
			return this.mainEdit.Source.ActiveEdit as CodeEditor;
		}
	}

	internal IncrementalSearchHelper GetIncrementalSearchHelper()
	{
		return new IncrementalSearchHelper(this.EditorContext);
	}

	/// <summary>
	/// Turns a character index into a visual column, moving each tab to the next multiple of
	/// TabSize. Indexes past the line end add one column per missing character. With TabSize 4,
	/// line "\tab" and position 2: the tab moves 0 to 4 and 'a' gives 5, so the result is 5. For
	/// line "ab" and position 5, current is 2, and the result is 2 + 3 = 5.
	/// </summary>
	internal int ColumnFromPosition(int line, int position)
	{
		int calcindex = 0;
		string strLine = this.mainEdit.Lines[line];
		int current = ((position > strLine.Length) ? strLine.Length : position);
		int tabsize = (int) ServiceManager.Options.GetValue("Text", "TabSize");
		for (int index = 0; index < current; index++)
		{
			if (strLine[index] == '\t')
			{
				calcindex += tabsize - (calcindex % tabsize);
			}
			else
			{
				calcindex++;
			}
		}

		return (calcindex + (position - current));
	}

	/// <summary>
	/// This is the reverse of ColumnFromPosition. It counts characters until the visual column
	/// reaches the target, so a column that falls inside a tab maps to the position just after the
	/// tab. With TabSize 4, line "\tab" and column 2, the tab jumps to 4 and the result is 1. A
	/// column past the line end yields the line length.
	/// </summary>
	internal int PositionFromColumn(int line, int column)
	{
		int position;
		int calcindex = 0;
		string strLine = this.mainEdit.Lines[line];
		int tabsize = (int) ServiceManager.Options.GetValue("Text", "TabSize");
		position = 0;
		for (; ((position < strLine.Length) && (calcindex < column)); position++)
		{
			if (strLine[position] == '\t')
			{
				calcindex += tabsize - (calcindex % tabsize);
			}
			else
			{
				calcindex++;
			}
		}

		return position;
	}

	protected virtual bool ShowNavigationBar
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	/// <summary>
	/// Focus given to this container goes straight on to the active editor view.
	/// </summary>
	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		this.EditorContext.Focus();
		return ;
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		if (this.Visible)
		{
			// Passing null re-runs the layout without raising the base SizeChanged event, since
			// the size has not changed.
			this.OnSizeChanged(null);
		}
		return ;
	}

	protected override void Select(bool directed, bool forward)
	{
		this.EditorContext.Select();
		return ;
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		this.UpdateVerticalScrollBar();
		return ;
	}

	/// <summary>
	/// Lays out the editor to the right of the custom scroll bar. When the editor has its own
	/// vertical bar, the editor keeps the full width and so reaches past the right edge by the
	/// custom bar's width. Without one, it is narrowed to fit. For example, with Width 500 and a
	/// 17-pixel bar, the editor starts at x 17 and is 500 wide in the first case and 483 wide in
	/// the second.
	/// </summary>
	protected override void OnSizeChanged(EventArgs e)
	{
		if (e != null)
		{
			base.OnSizeChanged(e);
		}
		if (this.mainEdit != null)
		{
			int scrollBarWidth = 0;
			int rightIndent = 0;
			int bottomIndent = 0;
			if (this.vScrollBar != null)
			{
				scrollBarWidth = this.vScrollBar.Width;
				if (this.mainEdit.Scrolling.HasHScrollBar)
				{
					bottomIndent = this.mainEdit.Scrolling.HScrollBar.Height;
				}
				if (this.mainEdit.Scrolling.HasVScrollBar == false)
				{
					rightIndent = scrollBarWidth;
				}
			}
			this.mainEdit.Location = new System.Drawing.Point(scrollBarWidth, this.mainEdit.Top);
			this.mainEdit.Size = new System.Drawing.Size((base.Width - rightIndent), (base.Height - this.mainEdit.Top));
			if (this.vScrollBar != null)
			{
				// The custom bar stops above the editor's horizontal scroll bar, so the two do not
				// overlap in the bottom-left corner.
				this.vScrollBar.Height = ((base.Height - this.mainEdit.Top) - bottomIndent);
				this.SyncScrollBar();
			}
		}
		return ;
	}

	/// <summary>
	/// Virtual so derived editors can supply their own CodeEditor before the base wiring. The null
	/// check keeps an editor that an override has already created.
	/// </summary>
	protected virtual void CreateSyntaxEdit(bool inplace)
	{
		if (this.mainEdit == null)
		{
			this.mainEdit = new CodeEditor(this, inplace);
		}
		base.SuspendLayout();
		this.mainEdit.Name = "mainSyntaxEdit";
		this.mainEdit.Size = new System.Drawing.Size(148, 148);
		base.Controls.Add(this.mainEdit);
		base.ResumeLayout(false);
		return ;
	}

	/// <summary>
	/// Used for mainEdit and again for split views the first time they appear, so mouse and key
	/// events from any view reach this control.
	/// </summary>
	protected virtual void SubscribeEditorEvents(CodeEditor editor)
	{
		editor.MouseDown += new MouseEventHandler(this.OnEditMouseDown);
		editor.MouseUp += new MouseEventHandler(this.OnEditMouseUp);
		editor.DoubleClick += new EventHandler(this.OnEditDoubleClick);
		editor.KeyDown += new KeyEventHandler(this.OnEditKeyDown);
		editor.KeyUp += new KeyEventHandler(this.OnEditKeyUp);
		editor.KeyPressed += new EventHandler(this.OnEditKeyPressed);
		return ;
	}

	/// <summary>
	/// Rebuilds the help sub-contexts from scratch so that only the current source's context, if it
	/// has one, is listed. It does nothing until the HelpContext getter has created the context.
	/// </summary>
	private void UpdateHelpSubContexts()
	{
		if (this.helpContext == null)
		{
			return ;
		}
		this.helpContext.SubContexts.Clear();
		if (this.source != null)
		{
			IHelpContextProvider provider = this.source as IHelpContextProvider;
			if (provider != null)
			{
				IHelpContext sourceContext = provider.HelpContext;
				if (sourceContext != null)
					this.helpContext.SubContexts.Add(sourceContext);
			}
		}
		return ;
	}

	/// <summary>
	/// Creates or disposes the custom vertical bar to match the CustomVertical flag. It returns
	/// early when the bar's presence already matches, and ends with a relayout so the editor moves
	/// to fit.
	/// </summary>
	private void UpdateVerticalScrollBar()
	{
		if (this.mainEdit == null)
		{
			return ;
		}
		bool showScrollBar = (this.scrollBars & ScrollBars.CustomVertical) != 0;
		if (showScrollBar == (this.vScrollBar != null))
		{
			return ;
		}
		if (showScrollBar == false)
		{
			if (this.vScrollBar != null)
			{
				this.vScrollBar.Dispose();
				this.vScrollBar = null;
			}
		}
		else
		{
			if (this.vScrollBar == null)
			{
				this.vScrollBar = new VScrollBar();
				this.vScrollBar.Location = System.Drawing.Point.Empty;
				this.vScrollBar.Parent = this;
				// The bar is synced before ValueChanged is hooked, so setting its first Value does
				// not scroll the editor.
				this.SyncScrollBar();
				this.vScrollBar.ValueChanged += new EventHandler(this.OnScrollBarValueChanged);
			}
		}
		this.OnSizeChanged(null);
		return ;
	}

	/// <summary>
	/// Copies range, position and page size from the editor's built-in vertical bar. The bar is
	/// enabled when one page is no larger than the maximum, and when the editor has no vertical
	/// bar, all four values are zero.
	/// </summary>
	private void SyncScrollBar()
	{
		int minimum;
		int maximum;
		int position;
		int visibleUnits;
		this.GetScrollInfo(true, out minimum, out maximum, out position, out visibleUnits);
		this.vScrollBar.Minimum = minimum;
		this.vScrollBar.Maximum = maximum;
		this.vScrollBar.Value = position;
		this.vScrollBar.SmallChange = 1;
		this.vScrollBar.LargeChange = visibleUnits;
		this.vScrollBar.Enabled = (visibleUnits <= maximum);
		return ;
	}

	private void RaiseTextPainted(PaintEventArgs e)
	{
		if (this.textPainted != null)
		{
			this.textPainted(this, e);
		}
		return ;
	}

	/// <summary>
	/// Returns whether a subscriber set Handled; with no subscribers it returns false.
	/// </summary>
	private bool RaiseMouseAction(TextMouseEventArgs e)
	{
		if (this.mouseAction != null)
		{
			this.mouseAction(this, e);
			return e.Handled;
		}
		return false;
	}

	protected virtual void OnCaretPosChanged(TextCaretEventArgs e)
	{
		if (this.caretPosChanged != null)
			this.caretPosChanged(this, e);
		return ;
	}

	/// <summary>
	/// Keeps the custom bar in step with the new line count, then notifies subscribers and finally
	/// raises the base Control.TextChanged.
	/// </summary>
	private void RaiseTextChanged(int startLine, int startColumn, int oldEndLine, int oldEndColumn, int newEndLine, int newEndColumn)
	{
		if (this.vScrollBar != null)
		{
			this.SyncScrollBar();
		}
		if (this.textChanged != null)
			this.textChanged(this, new TextChangedEventArgs(startLine, startColumn, oldEndLine, oldEndColumn, newEndLine, newEndColumn));
		this.OnTextChanged(EventArgs.Empty);
		return ;
	}

	// Properties
	public System.Drawing.Point CaretPosition
	{
		get
		{
			return this.EditorContext.Position;
		}
		// MakeVisible is called before Position is set, so the target caret position is scrolled
		// into view.
		set
		{
			this.EditorContext.MakeVisible(value, true);
			this.EditorContext.Position = value;
		}
	}

	public bool Modified
	{
		get
		{
			return this.mainEdit.Modified;
		}
		set
		{
			this.mainEdit.Modified = value;
		}
	}

	public virtual bool ReadOnly
	{
		get
		{
			return this.mainEdit.ReadOnly;
		}
		set
		{
			this.mainEdit.ReadOnly = value;
		}
	}

	public virtual ISource Source
	{
		get
		{
			return this.source;
		}
		set
		{
			if (this.source != value)
			{
				this.source = value;
				this.UpdateHelpSubContexts();
			}
		}
	}

	/// <summary>
	/// An empty source still reports one line, matching an editor that shows a single blank line.
	/// </summary>
	public int LinesCount
	{
		get
		{
			int lineCount = this.mainEdit.Source.Lines.Count;
			if (lineCount == 0)
			{
				return 1;
			}
			return lineCount;
		}
	}

	public ICollection Items
	{
		get
		{
			return this.mainEdit.Source.Lines;
		}
	}

	public override string Text
	{
		get
		{
			return this.mainEdit != null ? this.mainEdit.Text : base.Text;
		}
		// Assigning the same text does nothing, so markers and caret are kept.
		set
		{
			if (this.Text != value)
			{
				// Markers are deleted from the last index down, inside one TextReplaced update, so
				// the earlier indexes stay valid as the loop goes on.
				int markerIndex = (this.markers.Count - 1);
				if (markerIndex >= 0)
				{
					this.mainEdit.Source.BeginUpdate(UpdateReason.TextReplaced);
					try
					{
						while (markerIndex >= 0)
						{
							this.markers[markerIndex--].Delete();
						}
					}
					finally
					{
						this.mainEdit.Source.EndUpdate();
					}
				}
				this.mainEdit.Text = value;
				// The old caret position is clamped to the new text. If its line no longer exists,
				// it moves to the last line. If its column is past the end of that line, it moves
				// to the end of that line.
				System.Drawing.Point caret = this.CaretPosition;
				if (caret.Y >= this.mainEdit.Lines.Count)
				{
					caret.Y = (this.mainEdit.Lines.Count - 1);
				}
				int lineLength = this.GetLine(caret.Y).Length;
				if (caret.X > lineLength)
				{
					caret.X = lineLength;
				}
				this.CaretPosition = caret;
			}
			return ;
		}
	}

	/// <summary>
	/// Sums the line lengths plus one terminator between each pair of lines, with none after the
	/// last line. For lines "ab" and "c" with a two-character terminator, the total is 2 + 1 + 2 =
	/// 5. With no lines it is 0.
	/// </summary>
	public int TextLength
	{
		get
		{
			int result = 0;
			ISyntaxStrings lines = this.mainEdit.Source.Lines;
			if (lines != null)
			{
				for (int i = 0; i < lines.Count; i++)
				{
					result += lines[i].Length;
				}
				result += (lines.LineTerminator.Length * Math.Max(lines.Count - 1, 0));
			}
			return result;
		}
	}

	/// <summary>
	/// Treats both zero lines and a single empty line as empty; OnTextCommandUpdate uses this to
	/// disable Delete and SelectAll.
	/// </summary>
	public virtual bool IsEmpty
	{
		get
		{
			ISyntaxStrings lines = this.mainEdit.Source.Lines;
			return (((lines.Count == 0) || ((lines.Count == 1) && (lines[0].Length == 0))));
		}
	}

	public bool IsInplaced
	{
		get
		{
			return this.inplaced;
		}
	}

	public virtual string SelectedText
	{
		get
		{
			return this.EditorContext.Selection.SelectedText;
		}
	}

	public System.Drawing.Rectangle Selection
	{
		get
		{
			return this.EditorContext.Selection.SelectionRect;
		}
		// An empty rectangle clears the selection without scrolling. Any other value is first
		// scrolled into view and then set as a stream selection.
		set
		{
			if (value != System.Drawing.Rectangle.Empty)
			{
				this.EditorContext.MakeVisible(value.Location, true);
			}
			this.EditorContext.Selection.SetSelection(SelectionType.Stream, value);
			return ;
		}
	}

	public virtual ITextMarkerCollection Markers
	{
		get
		{
			return this.markers;
		}
	}

	public virtual IDocument Document
	{
		get
		{
			return this.document;
		}
		// Each time the document changes, ShowTargetResults is called on the main editor with
		// false.
		set
		{
			this.document = value;
			FindReplaceHelper.ShowTargetResults(this.mainEdit, false);
		}
	}

	/// <summary>
	/// Created lazily. If no help service exists the field stays null, and the next read tries
	/// again.
	/// </summary>
	public override IHelpContext HelpContext
	{
		get
		{
			if (this.helpContext == null)
			{
				IHelpService helpService = ServiceManager.Help;
				if (helpService != null)
				{
					this.helpContext = helpService.CreateEmptyHelpContext();
				}
				this.UpdateHelpSubContexts();
			}
			return this.helpContext;
		}
	}

	/// <summary>
	/// Created on first use over the main editor's source; it returns null when there is no editor.
	/// </summary>
	public object UndoManager
	{
		get
		{
			if (this.undoManager == null && this.mainEdit != null)
			{
				this.undoManager = new TextUndoManager(this.mainEdit.Source);
			}
			return this.undoManager;
		}
	}

	/// <summary>
	/// Grows a run of characters with the same color kind out from the caret in both directions.
	/// With color data 1,1,2,1,1 for "ab cd" and the caret at X 4, right starts at 5, and left
	/// moves from 4 to 3, stopping at the 2, so the result is "cd". A caret at or past the end of
	/// the color data returns an empty string.
	/// </summary>
	public string GetCurrentWord()
	{
		string result = string.Empty;
		SyntaxStrings tx = (SyntaxStrings) this.EditorContext.Source.Lines;
		StrItem item = (StrItem) tx.Items[this.CaretPosition.Y];
		if (item != null)
		{
			if (this.CaretPosition.X < item.ColorData.Length)
			{
				int left = this.CaretPosition.X;
				int right = (left + 1);
				short kind = item.ColorData[left];
				// For one color kind, when the caret sits at the start of a run of that kind, the
				// word is taken from the character before the caret instead.
				if (((byte) kind - 1 == 5) && (left != 0) && ((byte) item.ColorData[left - 1] - 1 != 5))
				{
					left--;
					right--;
					kind = item.ColorData[left];
				}
				for (int i = (left + 1); i < item.ColorData.Length; i++)
				{
					if (item.ColorData[i] != kind)
					{
						break;
					}
					right++;
				}
				for (int i = (left - 1); i >= 0; i--)
				{
					if (item.ColorData[i] != kind)
					{
						break;
					}
					left--;
				}
				result = item.String.Substring(left, right - left);
			}
		}
		return result;
	}

	/// <summary>
	/// Out-of-range indexes give 0 instead of an exception.
	/// </summary>
	public int GetLineLength(int lineIndex)
	{
		if ((lineIndex < 0) || (lineIndex >= this.mainEdit.Lines.Count))
		{
			return 0;
		}
		return this.mainEdit.Lines[lineIndex].Length;
	}

	/// <summary>
	/// Out-of-range indexes return null. When the editor has no lines at all, they return an empty
	/// string.
	/// </summary>
	public virtual string GetLine(int index)
	{
		int lineCount = this.mainEdit.Lines.Count;
		if ((index < 0) || (index >= lineCount))
		{
			if (lineCount != 0)
			{
				return null;
			}
			return string.Empty;
		}
		return this.mainEdit.Source.Lines[index];
	}

	public string GetText(System.Drawing.Rectangle range)
	{
		string result = string.Empty;
		System.Drawing.Point begin = new System.Drawing.Point(range.Left, range.Top);
		System.Drawing.Point end = new System.Drawing.Point(((range.Left < range.Right)) ? range.Right : (range.Left + range.Width), range.Bottom);
		if ((begin.Y < 0) || ((begin.Y + 1) > this.mainEdit.Lines.Count))
		{
			return null;
		}
		if (begin.Y == end.Y)
		{
			result = this.mainEdit.Lines[begin.Y].Substring(begin.X, end.X - begin.X);
		}
		else
		{
			StringBuilder text = new StringBuilder();
			int i = begin.Y;
			while (i <= end.Y)
			{
				if (i == begin.Y)
				{
					text.Append(this.mainEdit.Lines[i].Substring(begin.X));
				}
				else
				{
					text.Append(Environment.NewLine);
					if (i == end.Y)
					{
						text.Append(this.mainEdit.Lines[i].Substring(0, end.X));
					}
					else
					{
						text.Append(this.mainEdit.Lines[i]);
					}
				}
				i++;
			}
			result = text.ToString();
		}
		return result;
	}

	public virtual void AppendText(string text)
	{
		this.mainEdit.Prompt(text);
		return ;
	}

	public bool IsPlainText(System.Drawing.Point position)
	{
		return this.mainEdit.IsValidText(position) == false;
	}

	/// <summary>
	/// Edits through the active view and marks the source dirty, since this path does not depend on
	/// the editor's TextChanged.
	/// </summary>
	public virtual void ReplaceText(System.Drawing.Point startPos, System.Drawing.Point endPos, string text)
	{
		this.EditorContext.ReplaceText(startPos, endPos, text);
		if (this.source != null)
		{
			this.source.IsDirty = true;
		}
		return ;
	}

	/// <summary>
	/// Starts one update on the source. A TextSource gets the given name, presumably so the grouped
	/// edit can be labelled as a single undo step. Calls must be paired with FinishCompoundAction,
	/// as the case and indent handlers do in try/finally.
	/// </summary>
	public void StartCompoundAction(string name)
	{
		TextSource textSource = this.mainEdit.Source as TextSource;
		if (textSource != null)
		{
			textSource.BeginUpdate(name);
			return ;
		}
		this.mainEdit.Source.BeginUpdate();
		return ;
	}

	/// <summary>
	/// Ends the update that StartCompoundAction began. A non-empty selection is held in its own
	/// update meanwhile, so it is not redrawn partway through.
	/// </summary>
	public void FinishCompoundAction()
	{
		bool hasSelection = this.mainEdit.Selection.IsEmpty == false;
		if (hasSelection)
		{
			this.mainEdit.Selection.BeginUpdate();
		}
		try
		{
			if ((this.source != null) && this.source.IsDirty)
			{
				// When the source is already dirty, the ModifiedChanged bit is cleared before
				// EndUpdate, so closing the update does not report that state change.
				this.mainEdit.Source.State &= ~NotifyState.ModifiedChanged;
			}
			this.mainEdit.Source.EndUpdate();
		}
		finally
		{
			if (hasSelection)
			{
				this.mainEdit.Selection.EndUpdate();
			}
		}
	}

	/// <summary>
	/// The editor takes column before line, so the arguments are swapped here; the same
	/// Point(column, line) order applies to the offset conversions below.
	/// </summary>
	public System.Drawing.Point PosToClient(int line, int column)
	{
		return this.mainEdit.TextToScreen(column, line);
	}

	public System.Drawing.Point OffsetToLineColumn(int offset)
	{
		return this.mainEdit.Source.AbsolutePositionToTextPoint(offset);
	}

	public int LineColumnToOffset(int line, int column)
	{
		return this.mainEdit.Source.TextPointToAbsolutePosition(new System.Drawing.Point(column, line));
	}

	/// <summary>
	/// All outputs stay zero when the editor lacks the requested built-in bar.
	/// </summary>
	public void GetScrollInfo(bool vertical, out int minimum, out int maximum, out int position, out int visibleUnits)
	{
		minimum = 0;
		maximum = 0;
		position = 0;
		visibleUnits = 0;
		if (vertical)
		{
			ScrollBar vertScrollBar = this.mainEdit.Scrolling.VScrollBar;
			if (vertScrollBar != null)
			{
				minimum = vertScrollBar.Minimum;
				maximum = vertScrollBar.Maximum;
				position = vertScrollBar.Value;
				visibleUnits = vertScrollBar.LargeChange;
			}
		}
		else
		{
			ScrollBar horzScrollBar = this.mainEdit.Scrolling.HScrollBar;
			if (horzScrollBar != null)
			{
				minimum = horzScrollBar.Minimum;
				maximum = horzScrollBar.Maximum;
				position = horzScrollBar.Value;
				visibleUnits = horzScrollBar.LargeChange;
			}
		}
		return ;
	}

	public void SetScrollPosition(bool vertical, int position)
	{
		if (vertical)
		{
			this.mainEdit.Scrolling.WindowOriginY = position;
		}
		else
		{
			this.mainEdit.Scrolling.WindowOriginX = position;
		}
		return ;
	}

	/// <summary>
	/// A null snippet calls CodeSnippets on the active editor. Otherwise the snippet is inserted at
	/// the caret with equal start and end, so no text is replaced. An object that is not an
	/// ICodeSnippet arrives as null.
	/// </summary>
	public void InsertCodeSnippet(object codeSnippet)
	{
		if (codeSnippet == null)
		{
			this.EditorContext.CodeSnippets();
		}
		else
		{
			this.EditorContext.InsertCodeSnippet(codeSnippet as ICodeSnippet, this.EditorContext.Position, this.EditorContext.Position, false);
		}
		return ;
	}

	public event TextChangedEventHandler TextChanged
	{
		// The Synchronized attribute locks on this instance for each add and remove, so handlers
		// attached from other threads are not lost.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.textChanged += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.textChanged -= value;
		}
	}

	public event TextCaretEventHandler CaretPosChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.caretPosChanged += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.caretPosChanged -= value;
		}
	}

	public event TextMouseEventHandler MouseAction
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.mouseAction += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.mouseAction -= value;
		}
	}

	public event PaintEventHandler TextPainted
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.textPainted += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.textPainted -= value;
		}
	}

	public event EventHandler KeyPressed
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.keyPressed += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.keyPressed -= value;
		}
	}

	/// <summary>
	/// Forwards to the main editor's selection, so paste in split views does not reach these
	/// handlers.
	/// </summary>
	public event StringEventHandler AfterPaste
	{
		add
		{
			(this.mainEdit.Selection as CustomSelection).AfterPaste += value;
		}
		remove
		{
			(this.mainEdit.Selection as CustomSelection).AfterPaste -= value;
		}
	}

	public event ScrollChangesEventHandler ScrollChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			this.scrollChanged += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			this.scrollChanged -= value;
		}
	}

	/// <summary>
	/// These forward to Control's own KeyUp and KeyDown, which OnEditKeyUp and OnEditKeyDown raise
	/// for keys typed in any subscribed editor view.
	/// </summary>
	event KeyEventHandler ITextEditor.KeyUp
	{
		add
		{
			this.KeyUp += value;
		}
		remove
		{
			this.KeyUp -= value;
		}
	}

	event KeyEventHandler ITextEditor.KeyDown
	{
		add
		{
			this.KeyDown += value;
		}
		remove
		{
			this.KeyDown -= value;
		}
	}

	/// <summary>
	/// Looks through the public fields of TextEditorProperty by reflection and matches their static
	/// string values against the name.
	/// </summary>
	public bool IsPropertySupported(string propertyName)
	{
		FieldInfo[] fields = typeof(TextEditorProperty).GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			if (((string) fields[i].GetValue(null)) == propertyName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unknown names throw ArgumentException.
	/// </summary>
	public virtual object GetProperty(string propertyName)
	{
		switch (propertyName)
		{
			case "AllowOutlining":
				return this.mainEdit.Outlining.AllowOutlining;
			case "AllowUndo":
				return (this.mainEdit.Source.UndoOptions & UndoOptions.AllowUndo) != 0;
			case "BorderVisible":
				return this.mainEdit.BorderStyle != EditBorderStyle.None;
			case "GutterVisible":
				return this.mainEdit.Gutter.Visible;
			case "HoldCaret":
				return (this.mainEdit.NavigateOptions & NavigateOptions.LeaveCaretOnStringsChanged) != 0;
			case "SelectWordEnabled":
				return (this.mainEdit.Selection.Options & SelectionOptions.DeselectOnDblClick) == 0;
			case "WordWrap":
				return this.mainEdit.WordWrap;
			case "BackColor":
				return this.mainEdit.BackColor;
			case "ScrollBars":
				return this.scrollBars;
			case "ShowNavigationBar":
				return this.ShowNavigationBar;
			case "PopupMenuBar":
				return this.mainEdit.GetPopupMenuBar();
			default:
				throw new ArgumentException("Try to read unknown TextEditorProperty.");
		}
	}

	/// <summary>
	/// Applies the value to every edit sharing the source. Control-level cases such as ScrollBars
	/// run once per edit, and names with no case are ignored.
	/// </summary>
	public virtual void SetProperty(string propertyName, object value)
	{
		foreach (CodeEditor edit in this.mainEdit.Source.Edits)
		{
			switch (propertyName)
			{
				case "AllowOutlining":
					edit.Outlining.AllowOutlining = (bool) value;
					break;
				case "AllowUndo":
					if ((bool) value)
					{
						edit.Source.UndoOptions |= UndoOptions.AllowUndo;
					}
					else
					{
						edit.Source.UndoOptions &= ~UndoOptions.AllowUndo;
					}
					break;
				case "BackColor":
					edit.BackColor = (System.Drawing.Color) value;
					break;
				case "BorderVisible":
					if ((bool) value)
					{
						edit.BorderStyle = EditBorderStyle.Fixed3D;
					}
					else
					{
						edit.BorderStyle = EditBorderStyle.None;
					}
					break;
				case "GutterVisible":
					edit.SetGutterVisible((bool) value);
					break;
				case "HoldCaret":
					if ((bool) value)
					{
						edit.NavigateOptions |= NavigateOptions.LeaveCaretOnStringsChanged;
					}
					else
					{
						edit.NavigateOptions &= ~NavigateOptions.LeaveCaretOnStringsChanged;
					}
					break;
				// The flag is inverted: enabling word selection clears DeselectOnDblClick.
				case "SelectWordEnabled":
					if ((bool) value)
					{
						edit.Selection.Options &= ~SelectionOptions.DeselectOnDblClick;
					}
					else
					{
						edit.Selection.Options |= SelectionOptions.DeselectOnDblClick;
					}
					break;
				case "WordWrap":
					edit.WordWrap = (bool) value;
					break;
				case "DrawLineModificators":
					if ((bool) value)
					{
						edit.Gutter.Options |= GutterOptions.PaintLineModificators;
					}
					else
					{
						edit.Gutter.Options &= ~GutterOptions.PaintLineModificators;
					}
					break;
				case "ScrollBars":
					this.scrollBars = (ScrollBars) value;
					this.UpdateVerticalScrollBar();
					break;
				case "ShowNavigationBar":
					this.ShowNavigationBar = (bool) value;
					break;
				case "PopupMenuBar":
					this.mainEdit.SetPopupMenuBar((ICommandBar) value);
					break;
			}
		}
		return ;
	}

	public void AddCommandsFilter(ICommandTarget target)
	{
		this.commandHelper.AddCommandsFilter(target);
	}

	public void RemoveCommandsFilter(ICommandTarget target)
	{
		this.commandHelper.RemoveCommandsFilter(target);
	}

	public bool UseStatusBar
	{
		get
		{
			return this.useStatusBar;
		}
		set
		{
			this.useStatusBar = value;
		}
	}

	/// <summary>
	/// Line and character are the caret's zero-based Y and X plus one. The column is passed through
	/// the lines' TabPosToPos before the plus one.
	/// </summary>
	public void SetInfo()
	{
		if (this.useStatusBar)
		{
			ISyntaxEdit se = this.EditorContext;
			int line;
			int column;
			int character;
			line = (se.Position.Y + 1);
			column = se.Lines.TabPosToPos(se.Lines[se.Position.Y], se.Position.X) + 1;
			character = (se.Position.X + 1);
			ServiceManager.StatusBar.SetLineColumnChar(line, column, character);
		}
		return ;
	}

	public bool CanCopy
	{
		get
		{
			return this.EditorContext.Selection.CanCopy();
		}
	}

	public void Copy()
	{
		this.EditorContext.Selection.Copy();
		return ;
	}

	public bool CanPaste
	{
		get
		{
			// Paste also needs a writable editor, not only clipboard content the selection
			// accepts.
			return (this.ReadOnly == false) && this.EditorContext.Selection.CanPaste();
		}
	}

	public void Paste()
	{
		this.EditorContext.Selection.Paste();
		return ;
	}

	public bool CanCut
	{
		get
		{
			return this.EditorContext.Selection.CanCut();
		}
	}

	public void Cut()
	{
		this.EditorContext.Selection.Cut();
		return ;
	}

	public string SearchFilter
	{
		set
		{
		}
	}

	public virtual ITextSearchProvider GetSearchTarget()
	{
		return this.EditorContext;
	}

	/// <summary>
	/// Returns null, so searches never move on to another target after this editor.
	/// </summary>
	public ITextSearchProvider GetNextTarget()
	{
		return null;
	}

	private void InitializeComponent()
	{
		this.components = new Container();
		base.SuspendLayout();
		this.Dock = DockStyle.Fill;
		base.Location = new System.Drawing.Point(1, 1);
		base.Size = new System.Drawing.Size(148, 148);
		base.Name = "TextEditor";
		base.TabIndex = 0;
		base.ResumeLayout(false);
		return ;
	}

	private void OnDeleteExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.EditorContext.ProcessKey(Keys.Delete);
		return ;
	}

	private void OnSelectAllExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.EditorContext.SelectAll();
		return ;
	}

	private void OnTextCommandUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Visible = true;
		command.Enabled = (this.IsEmpty == false);
		return ;
	}

	private void OnPrintUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Visible = true;
		command.Enabled = true;
		return ;
	}

	private void OnPrintExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		try
		{
			if (this.Document != null)
			{
				// The document name becomes the centered page header; without a document, the
				// printing header is left as it was.
				PageHeader ph = new PageHeader();
				ph.CenterText = this.Document.Name;
				this.mainEdit.Printing.Header = ph;
			}
			if (this.mainEdit.Printing.ExecutePrintDialog() == DialogResult.OK)
			{
				this.mainEdit.Printing.Print();
			}
		}
		catch (InvalidPrinterException ex)
		{
			// Printer errors are wrapped in the application's DbToolsException, keeping the
			// message and inner exception.
			throw new DbToolsException(ex.Message, ex);
		}
		return ;
	}

	private void OnGotoUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = command.Visible = true;
		return ;
	}

	private void OnGotoExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.EditorContext.DisplayGotoLineDialog();
		return ;
	}

	private void OnOutliningUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		// Outlining commands are enabled only when a Source is attached.
		command.Enabled = (this.Source == null) == false;
		return ;
	}

	private void OnToggleExpansionExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		// Each view toggles the region at its own caret line, so split views may expand and
		// collapse different regions.
		foreach (ISyntaxEdit edit in this.mainEdit.Source.Edits)
		{
			if (edit.Outlining.IsCollapsed(edit.Position.Y))
			{
				edit.Outlining.Expand(edit.Position.Y);
				continue;
			}
			edit.Outlining.Collapse(edit.Position.Y);
		}
		return ;
	}

	private void OnToggleAllOutliningExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		foreach (ISyntaxEdit edit in this.mainEdit.Source.Edits)
		{
			edit.Outlining.ToggleOutlining();
		}
		return ;
	}

	private void OnStopOutliningExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		// Goes through SetProperty so every split view stops outlining, not only the main one.
		this.SetProperty("AllowOutlining", false);
		return ;
	}

	private void OnStartOutliningExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.SetProperty("AllowOutlining", true);
		return ;
	}

	private void OnChangeCaseUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = this.ReadOnly == false;
		return ;
	}

	private void OnMakeUpperExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.StartCompoundAction(TextSR.ChangeCaseAction);
		try
		{
			this.EditorContext.Selection.UpperCase();
		}
		finally
		{
			this.FinishCompoundAction();
		}
		return ;
	}

	private void OnMakeLowerExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.StartCompoundAction(TextSR.ChangeCaseAction);
		try
		{
			this.EditorContext.Selection.LowerCase();
		}
		finally
		{
			this.FinishCompoundAction();
		}
		return ;
	}

	private void OnSearchUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = true;
		return ;
	}

	private void OnIncSearchExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		// Incremental search runs on the application's active editor, which is not necessarily
		// this control. The two flags choose reverse and from-beginning.
		FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, false, false);
		return ;
	}

	private void OnIncSearchReverseExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, true, false);
		return ;
	}

	private void OnIncSearchFromBeginExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		FindReplaceHelper.StartIncrementalSearch(ServiceManager.TextEditors.ActiveEditor, false, true);
		return ;
	}

	private void OnFindPreviousExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.EditorContext.FindPrevious();
		return ;
	}

	private void OnIndentUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = this.ReadOnly == false;
		return ;
	}

	private void OnDecreaseIndentExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.StartCompoundAction(TextSR.DecreaseIndentAction);
		try
		{
			this.EditorContext.Selection.UnIndent();
		}
		finally
		{
			this.FinishCompoundAction();
		}
		return ;
	}

	private void OnIncreaseIndentExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.StartCompoundAction(TextSR.IncreaseIndentAction);
		try
		{
			this.EditorContext.Selection.Indent();
		}
		finally
		{
			this.FinishCompoundAction();
		}
		return ;
	}

	private void OnToggleBookmarkExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.mainEdit.ToggleBookmark();
		return ;
	}

	private void OnToggleBookmarkUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		// The IsWindowEnabled call on the main window's handle also disables the command while the
		// main window is disabled.
		command.Enabled = (this.ReadOnly == false) && UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle);
		return ;
	}

	private void OnPrevBookmarkExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.mainEdit.Source.BookMarks.GotoPrevBookMark();
		return ;
	}

	private void OnBookmarkNavigationUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		// Shared by previous, next and clear, so all three need a writable editor and at least one
		// bookmark.
		command.Enabled = (this.ReadOnly == false) && (this.BookMarks.Count > 0);
		return ;
	}

	private void OnNextBookmarkExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.mainEdit.Source.BookMarks.GotoNextBookMark();
		return ;
	}

	private void OnClearBookmarksExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.mainEdit.Source.BookMarks.ClearAllBookMarks();
		return ;
	}

	private void OnViewSpacesUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		// Enabled only when the active window is a document window. It shows as checked only while
		// enabled and the global ShowWhiteSpaces option is set.
		command.Enabled = ServiceManager.Windows.ActiveWindow is IDocumentWindow;
		command.Checked = command.Enabled && ((bool) ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces"));
		return ;
	}

	private void OnViewSpacesExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		// Toggles the global option rather than this editor's state, so the change applies
		// wherever that option is read.
		bool showWhiteSpaces = (bool) ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces");
		ServiceManager.Options.SetValue("Text", "ShowWhiteSpaces", !showWhiteSpaces);
		return ;
	}

	private void OnWordWrapUpdate(ICommand command, ref CommandStatus status, object parameter)
	{
		command.Enabled = true;
		command.Checked = command.Enabled && ((bool) ServiceManager.Options.GetValue("Text", "WordWrap"));
		return ;
	}

	private void OnWordWrapExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		// Like ViewSpaces, this flips the global WordWrap option instead of setting it on this
		// editor directly.
		bool wordWrap = (bool) ServiceManager.Options.GetValue("Text", "WordWrap");
		ServiceManager.Options.SetValue("Text", "WordWrap", !wordWrap);
		return ;
	}

	private void OnImmediateReparseExecute(ICommand command, ref CommandStatus status, object parameter)
	{
		this.mainEdit.ImmediateParse(ParseRequest.Optimized);
		return ;
	}

	/// <summary>
	/// Split handlers are attached only on the first horizontal split, because firstHorzSplit is
	/// cleared afterwards. Every split then moves focus to the new view.
	/// </summary>
	private void OnEditSplitHorz(object sender, EventArgs e)
	{
		CodeEditor splitEdit = this.mainEdit.HorzSplitEdit as CodeEditor;
		if (splitEdit != null && this.firstHorzSplit)
		{
			this.SubscribeEditorEvents(splitEdit);
		}
		this.firstHorzSplit = false;
		if (splitEdit != null)
		{
			splitEdit.Focus();
		}
		return ;
	}

	private void OnEditSplitVert(object sender, EventArgs e)
	{
		CodeEditor splitEdit = this.mainEdit.VertSplitEdit as CodeEditor;
		if (splitEdit != null && this.firstVertSplit)
		{
			this.SubscribeEditorEvents(splitEdit);
		}
		this.firstVertSplit = false;
		if (splitEdit != null)
		{
			splitEdit.Focus();
		}
		return ;
	}

	/// <summary>
	/// Reacts only to caret moves: it refreshes the status bar, marks the source's help context
	/// dirty and raises CaretPosChanged with the main editor's line.
	/// </summary>
	private void OnSourceStateChanged(object sender, NotifyEventArgs e)
	{
		if ((e.State & NotifyState.PositionChanged) == NotifyState.PositionChanged)
		{
			this.SetInfo();
			if (this.helpContext != null && this.helpContext.SubContexts.Count > 0)
			{
				this.helpContext.SubContexts[0].IsDirty = true;
			}
			this.OnCaretPosChanged(new TextCaretEventArgs(this.mainEdit.Position.Y));
		}
		return ;
	}

	/// <summary>
	/// Any text change marks the source dirty. The editor's event carries no range, so every
	/// coordinate passed on is -1.
	/// </summary>
	private void OnEditTextChanged(object sender, EventArgs e)
	{
		if (this.source != null)
		{
			this.source.IsDirty = true;
		}
		if (this.vScrollBar != null)
		{
			this.SyncScrollBar();
		}
		this.RaiseTextChanged(-1, -1, -1, -1, -1, -1);
		return ;
	}

	private void OnEditPaint(object sender, PaintEventArgs e)
	{
		this.RaiseTextPainted(e);
		return ;
	}

	/// <summary>
	/// Editor-relative coordinates are converted to screen coordinates through this control before
	/// MouseAction is raised; the flags mark a press.
	/// </summary>
	private void OnEditMouseDown(object sender, MouseEventArgs e)
	{
		System.Drawing.Point screenPoint = base.PointToScreen(new System.Drawing.Point(e.X, e.Y));
		this.RaiseMouseAction(new TextMouseEventArgs(e.Button, true, false, screenPoint.X, screenPoint.Y));
		return ;
	}

	private void OnEditMouseUp(object sender, MouseEventArgs e)
	{
		System.Drawing.Point screenPoint = base.PointToScreen(new System.Drawing.Point(e.X, e.Y));
		this.RaiseMouseAction(new TextMouseEventArgs(e.Button, false, false, screenPoint.X, screenPoint.Y));
		return ;
	}

	private void OnEditDoubleClick(object sender, EventArgs e)
	{
		// Control.MousePosition is already in screen coordinates, so no conversion is needed for
		// double clicks.
		this.RaiseMouseAction(new TextMouseEventArgs(MouseButtons.Left, false, true, Control.MousePosition.X, Control.MousePosition.Y));
		return ;
	}

	private void OnEditKeyDown(object sender, KeyEventArgs e)
	{
		this.OnKeyDown(e);
	}

	private void OnEditKeyUp(object sender, KeyEventArgs e)
	{
		this.OnKeyUp(e);
	}

	private void OnEditKeyPressed(object sender, EventArgs e)
	{
		if (this.keyPressed != null)
			this.keyPressed(this, EventArgs.Empty);
		return ;
	}

	private void OnEditHorizontalScroll(object sender, EventArgs e)
	{
		if (this.scrollChanged != null)
			this.scrollChanged(this, false);
		return ;
	}

	private void OnEditVerticalScroll(object sender, EventArgs e)
	{
		// Skipped while scrollBarUpdating is set, since the custom bar caused this scroll and
		// already holds the value. Subscribers are notified either way.
		if (this.vScrollBar != null && this.scrollBarUpdating == false)
		{
			this.SyncScrollBar();
		}
		if (this.scrollChanged != null)
			this.scrollChanged(this, true);
		return ;
	}

	/// <summary>
	/// The flag is set around SetScrollPosition so the editor's resulting vertical-scroll event
	/// does not write back into the bar.
	/// </summary>
	private void OnScrollBarValueChanged(object sender, EventArgs e)
	{
		this.scrollBarUpdating = true;
		this.SetScrollPosition(true, this.vScrollBar.Value);
		this.scrollBarUpdating = false;
		return ;
	}

	/// <summary>
	/// The editor's scroll ranges are only meaningful once its handle exists, so the bar and layout
	/// are refreshed here.
	/// </summary>
	private void OnEditHandleCreated(object sender, EventArgs e)
	{
		if (this.vScrollBar != null)
		{
			this.SyncScrollBar();
		}
		this.OnSizeChanged(null);
	}
}
