// Stand-in for VelneNo text storage: lines, edits with undo/redo lists, bookmarks, line styles, snippet ranges.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using VelneNo.Common;
using VelneNo.Editor;

namespace VelneNo.Syntax
{
	public enum UpdateReason
	{
		None, Undefined, Other, Edit, Insert, Delete, Break, UnBreak, InsertBlock, DeleteBlock,
		Navigation, Find, Clear, TextReplaced
	}

	public enum UndoOperation
	{
		Insert, Delete, Break, UnBreak, InsertBlock, DeleteBlock, UndoBlock, Navigate, NavigateEx
	}

	[Flags]
	public enum UndoFlags
	{
		None = 0,
		SingleUndo = 1,
		UserStep = 2
	}

	/// <summary>
	/// One entry of an undo or redo list. A step is a run of entries whose lowest entry has
	/// SingleUndo set and UpdateCount 0; the entries above it have UpdateCount greater than 0.
	/// </summary>
	public class UndoData
	{
		public UndoOperation Operation;
		public UpdateReason Reason;
		/// <summary>
		/// Where the text was inserted or deleted.
		/// </summary>
		public Point Position;
		/// <summary>
		/// The inserted or deleted text.
		/// </summary>
		public object Data;
		public int UpdateCount;
		public int CompoundGroupId;
		public UndoFlags UndoFlag;
		public string CompoundName;

		/// <summary>
		/// The caption of a compound step, otherwise the text of the entry.
		/// </summary>
		public string DataText
		{
			get { return CompoundGroupId > 0 ? CompoundName : Data as string; }
		}
	}

	public interface IUndo
	{
		IList UndoList { get; }
		IList RedoList { get; }
		void Undo();
		void Redo();
	}

	public interface INotifier
	{
		void Notification(object sender, EventArgs e);
	}

	public interface INotify
	{
		void AddNotifier(INotifier notifier);
		void RemoveNotifier(INotifier notifier);
	}

	/// <summary>
	/// Tells notifiers how an edit moved the text after a position.
	/// </summary>
	public class PositionChangedEventArgs : EventArgs
	{
		public readonly int X;
		public readonly int Y;
		public readonly int DeltaX;
		public readonly int DeltaY;
		public readonly UpdateReason Reason;

		public PositionChangedEventArgs(int x, int y, int deltaX, int deltaY, UpdateReason reason)
		{
			X = x;
			Y = y;
			DeltaX = deltaX;
			DeltaY = deltaY;
			Reason = reason;
		}
	}

	public interface IStrItem
	{
		string String { get; }
		short[] ColorData { get; }
		int LexState { get; }
		int PrevLexState { get; }
	}

	/// <summary>
	/// One line. ColorData gives each character a plain class (word, blank or other), as no
	/// lexer colors the text.
	/// </summary>
	public class StrItem : IStrItem
	{
		private string text;
		private short[] colorData;

		public StrItem(string text)
		{
			this.text = text;
		}

		public string String
		{
			get { return text; }
		}

		public short[] ColorData
		{
			get
			{
				if (colorData == null)
				{
					colorData = new short[text.Length];
					for (int i = 0; i < text.Length; i++)
						colorData[i] = (short)(char.IsLetterOrDigit(text[i]) || text[i] == '_' ? 1 : char.IsWhiteSpace(text[i]) ? 2 : 3);
				}
				return colorData;
			}
		}

		public int LexState
		{
			get { return 0; }
		}

		public int PrevLexState
		{
			get { return 0; }
		}
	}

	public interface ISyntaxStrings : ICollection
	{
		string this[int index] { get; }
		string LineTerminator { get; }
		string Text { get; set; }
		char[] Delimiters { get; set; }
		IStrItem GetItem(int index);
		void SetTextAndData(string text, short[][] colorData);
		int TabPosToPos(string line, int pos);
		bool IsDelimiter(string line, int pos);
		bool IsDelimiter(int line, int pos);
		string GetTextAt(Point position);
	}

	/// <summary>
	/// The lines of a text; always at least one.
	/// </summary>
	public class SyntaxStrings : ISyntaxStrings
	{
		private ArrayList items = new ArrayList();
		private char[] delimiters = EditConsts.DefaultDelimiters;
		private int tabSize = 4;

		public SyntaxStrings()
		{
			items.Add(new StrItem(string.Empty));
		}

		public ArrayList Items
		{
			get { return items; }
		}

		public string this[int index]
		{
			get { return ((StrItem)items[index]).String; }
			set { items[index] = new StrItem(value); }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public string LineTerminator
		{
			get { return Environment.NewLine; }
		}

		public int TabSize
		{
			get { return tabSize; }
			set { tabSize = Math.Max(1, value); }
		}

		public char[] Delimiters
		{
			get { return delimiters; }
			set { delimiters = value; }
		}

		public string Text
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				for (int i = 0; i < items.Count; i++)
				{
					if (i > 0)
						builder.Append(LineTerminator);
					builder.Append(this[i]);
				}
				return builder.ToString();
			}
			set
			{
				items.Clear();
				foreach (string line in SplitLines(value))
					items.Add(new StrItem(line));
			}
		}

		public static string[] SplitLines(string text)
		{
			return (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		}

		public IStrItem GetItem(int index)
		{
			return (IStrItem)items[index];
		}

		/// <summary>
		/// Sets the text; color data is ignored as nothing colors the text.
		/// </summary>
		public void SetTextAndData(string text, short[][] colorData)
		{
			Text = text;
		}

		/// <summary>
		/// Converts a character index of the line into a display column, expanding tabs.
		/// </summary>
		public int TabPosToPos(string line, int pos)
		{
			int column = 0;
			for (int i = 0; i < pos; i++)
				column += (i < line.Length && line[i] == '\t') ? tabSize - column % tabSize : 1;
			return column;
		}

		/// <summary>
		/// Converts a display column of the line back into a character index.
		/// </summary>
		public int PosToTabPos(string line, int column)
		{
			int pos = 0;
			int current = 0;
			while (pos < line.Length)
			{
				int width = line[pos] == '\t' ? tabSize - current % tabSize : 1;
				if (current + (width + 1) / 2 > column)
					return pos;
				current += width;
				pos++;
			}
			return pos + Math.Max(0, column - current);
		}

		public bool IsDelimiter(string line, int pos)
		{
			return pos < 0 || pos >= line.Length || Array.IndexOf(delimiters, line[pos]) >= 0 || char.IsWhiteSpace(line[pos]);
		}

		public bool IsDelimiter(int line, int pos)
		{
			return IsDelimiter(this[line], pos);
		}

		/// <summary>
		/// Returns the word at the position, or an empty string.
		/// </summary>
		public string GetTextAt(Point position)
		{
			if (position.Y < 0 || position.Y >= Count)
				return string.Empty;
			string line = this[position.Y];
			int start = Math.Min(position.X, line.Length);
			int end = start;
			while (start > 0 && !IsDelimiter(line, start - 1))
				start--;
			while (end < line.Length && !IsDelimiter(line, end))
				end++;
			return line.Substring(start, end - start);
		}

		public void CopyTo(Array array, int index)
		{
			for (int i = 0; i < items.Count; i++)
				array.SetValue(this[i], index + i);
		}

		public object SyncRoot
		{
			get { return items; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < items.Count; i++)
				yield return this[i];
		}
	}

	public interface ILexScheme
	{
		bool IsPlainText(int style);
	}

	public interface ILexer
	{
		ILexScheme Scheme { get; }
	}

	public interface IParser : ILexer
	{
	}

	public interface ISyntaxParser : IParser
	{
		ISyntaxStrings Strings { get; set; }
	}

	/// <summary>
	/// A lexer read from an XML scheme. It keeps the scheme's style names; it colors nothing.
	/// </summary>
	public class Parser : ILexer, ILexScheme
	{
		private XmlDocument scheme;

		public ILexScheme Scheme
		{
			get { return this; }
		}

		public void LoadScheme(TextReader reader)
		{
			XmlDocument document = new XmlDocument();
			document.Load(reader);
			scheme = document;
		}

		public bool IsPlainText(int style)
		{
			return true;
		}
	}

	/// <summary>
	/// A parser that builds a syntax tree; the tree comes from the language that derives it.
	/// </summary>
	public class SyntaxParser : Parser, ISyntaxParser
	{
		public ISyntaxStrings Strings { get; set; }
		public object SyntaxTree { get; set; }
	}

	public static class SyntaxConsts
	{
		public const string DefaultSnippetPathSeparator = "\\";
	}

	public class CodeSnippetLiteral
	{
		public string ID = string.Empty;
		public string ToolTip = string.Empty;
		public string Default = string.Empty;
	}

	public class CodeSnippetDeclaration
	{
		public readonly List<CodeSnippetLiteral> Literals = new List<CodeSnippetLiteral>();
	}

	public class CodeSnippetDeclarations : List<CodeSnippetDeclaration>
	{
		public CodeSnippetDeclaration AddDeclaration()
		{
			CodeSnippetDeclaration declaration = new CodeSnippetDeclaration();
			Add(declaration);
			return declaration;
		}
	}

	/// <summary>
	/// A piece of code to insert; $name$ in the code stands for the literal with that ID, $end$
	/// for the caret and $selected$ for the selected text.
	/// </summary>
	public interface ICodeSnippet
	{
		string Code { get; }
		CodeSnippetDeclarations Declarations { get; }
	}

	public interface ICodeSnippets
	{
	}

	public interface ICodeSnippetsProvider
	{
	}

	public interface ICodeSnippetMember
	{
		string Name { get; }
		int ImageIndex { get; set; }
		ICodeSnippetMembers Parent { get; set; }
		ICodeSnippetMembers Members { get; }
		ICodeSnippets Snippets { get; }
		string EditPath { get; }
		ICodeSnippetsProvider SnippetsAndMembers { get; }
	}

	public interface ICodeSnippetMembers
	{
		ICodeSnippetMember Parent { get; }
	}

	/// <summary>
	/// The range of one literal of an inserted snippet.
	/// </summary>
	public class SnippetRange : Range
	{
		public readonly string ID;

		public SnippetRange(Point startPoint, Point endPoint, string id)
			: base(startPoint, endPoint)
		{
			ID = id;
		}
	}

	/// <summary>
	/// The literal ranges of the last inserted snippet, in text order.
	/// </summary>
	public class SnippetRanges : RangeList
	{
		public bool FindSnippet(Point position, bool exact, out int index)
		{
			for (index = 0; index < Count; index++)
			{
				IRange range = (IRange)this[index];
				if (ComparePoints(range.StartPoint, position) <= 0 && ComparePoints(position, range.EndPoint) <= 0 &&
					(!exact || range.StartPoint == position))
					return true;
			}
			index = -1;
			return false;
		}

		public bool IsFirstSnippet(int index)
		{
			return index == 0;
		}

		public int GetNextSnippet(int index)
		{
			return Count == 0 ? index : (index + 1) % Count;
		}

		public int GetPrevSnippet(int index)
		{
			return Count == 0 ? index : (index + Count - 1) % Count;
		}

		public static int ComparePoints(Point a, Point b)
		{
			return a.Y != b.Y ? a.Y - b.Y : a.X - b.X;
		}
	}
}

namespace VelneNo.Editor
{
	using VelneNo.Syntax;

	[Flags]
	public enum NotifyState
	{
		None = 0,
		PositionChanged = 0x1,
		SelectionChanged = 0x2,
		TextChanged = 0x4,
		ModifiedChanged = 0x8,
		BlockChanged = 0x10,
		Outline = 0x20,
		TextParsed = 0x40,
		SyntaxChanged = 0x80,
		BookMarkChanged = 0x100,
		UndoChanged = 0x200
	}

	public class NotifyEventArgs : EventArgs
	{
		public readonly NotifyState State;
		public readonly int FirstChanged;
		public readonly int LastChanged;

		public NotifyEventArgs(NotifyState state, int firstChanged, int lastChanged)
		{
			State = state;
			FirstChanged = firstChanged;
			LastChanged = lastChanged;
		}
	}

	public delegate void NotifyEvent(object sender, NotifyEventArgs e);

	[Flags]
	public enum UndoOptions
	{
		None = 0,
		AllowUndo = 1,
		GroupUndo = 2,
		SingleBreakUndo = 4
	}

	public interface IEdit
	{
		bool ReadOnly { get; set; }
	}

	public interface IEditEx : IEdit
	{
		bool IsLineReadonly(int line);
	}

	public interface IBookMark
	{
		int Line { get; }
		int Pos { get; }
		int Index { get; }
	}

	public interface IBookMarks : IEnumerable
	{
		int Count { get; }
		void SetBookMark(Point position, int index);
		void ToggleBookMark(int line);
		void GotoNextBookMark();
		void GotoPrevBookMark();
		void ClearAllBookMarks();
	}

	/// <summary>
	/// A mark at a text position; Index is a bookmark number or a line style index.
	/// </summary>
	public class BookMark : IBookMark
	{
		public BookMark(int line, int pos, int index)
		{
			Line = line;
			Pos = pos;
			Index = index;
		}

		public int Line { get; set; }
		public int Pos { get; set; }
		public int Index { get; set; }
	}

	/// <summary>
	/// A line style on a line, or on a range when EndPoint is not empty.
	/// </summary>
	public class LStyle : BookMark
	{
		public readonly int Priority;
		public Point EndPoint;

		public LStyle(int line, int pos, int index, int priority, object data)
			: base(line, pos, index)
		{
			Priority = priority;
		}
	}

	/// <summary>
	/// The line styles of a text.
	/// </summary>
	public class LineStyles : ArrayList
	{
		private TextSource owner;

		internal LineStyles(TextSource owner)
		{
			this.owner = owner;
		}

		public void GetLineStyles(int line, IList list)
		{
			foreach (BookMark style in this)
				if (style.Line == line || (style is LStyle && ((LStyle)style).EndPoint.Y >= line && style.Line < line))
					list.Add(style);
		}

		public void RemoveLineStyle(int line)
		{
			for (int i = Count - 1; i >= 0; i--)
				if (((BookMark)this[i]).Line == line)
					RemoveAt(i);
			owner.LinesChanged(line, line);
		}

		public void SetLineStyle(IRange range, int priority, int style)
		{
			LStyle lineStyle = new LStyle(range.StartPoint.Y, range.StartPoint.X, style, priority, null);
			lineStyle.EndPoint = range.EndPoint;
			Add(lineStyle);
			owner.LinesChanged(range.StartPoint.Y, range.EndPoint.Y);
		}
	}

	/// <summary>
	/// Bookmarks of a text; they move to the active editor's caret on navigation.
	/// </summary>
	public class BookMarks : ArrayList, IBookMarks
	{
		private TextSource owner;

		internal BookMarks(TextSource owner)
		{
			this.owner = owner;
		}

		public void SetBookMark(Point position, int index)
		{
			Add(new BookMark(position.Y, position.X, index));
			Sort(new LineComparer());
			owner.State |= NotifyState.BookMarkChanged;
			owner.LinesChanged(position.Y, position.Y);
		}

		public void ToggleBookMark(int line)
		{
			foreach (BookMark bookMark in this)
			{
				if (bookMark.Line == line)
				{
					Remove(bookMark);
					owner.State |= NotifyState.BookMarkChanged;
					owner.LinesChanged(line, line);
					return;
				}
			}
			SetBookMark(new Point(0, line), int.MaxValue);
		}

		public void GotoNextBookMark()
		{
			Goto(1);
		}

		public void GotoPrevBookMark()
		{
			Goto(-1);
		}

		public void ClearAllBookMarks()
		{
			Clear();
			owner.State |= NotifyState.BookMarkChanged;
			owner.LinesChanged(0, owner.Lines.Count - 1);
		}

		/// <summary>
		/// Moves the caret to the next bookmark line after (or before) the caret line, wrapping.
		/// </summary>
		private void Goto(int direction)
		{
			ISyntaxEdit edit = owner.ActiveEdit;
			if (Count == 0 || edit == null)
				return;
			int line = edit.Position.Y;
			BookMark target = null;
			for (int i = 0; i < Count; i++)
			{
				BookMark bookMark = (BookMark)this[direction > 0 ? i : Count - 1 - i];
				if (direction > 0 ? bookMark.Line > line : bookMark.Line < line)
				{
					target = bookMark;
					break;
				}
			}
			if (target == null)
				target = (BookMark)this[direction > 0 ? 0 : Count - 1];
			edit.Position = new Point(target.Pos, target.Line);
		}

		private class LineComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((BookMark)x).Line - ((BookMark)y).Line;
			}
		}
	}

	public interface ITextSource : IUndo
	{
		SyntaxStrings Lines { get; }
		IList Edits { get; }
		ISyntaxEdit ActiveEdit { get; set; }
		IBookMarks BookMarks { get; }
		LineStyles LineStyles { get; }
		UndoOptions UndoOptions { get; set; }
		NotifyState State { get; set; }
		bool Modified { get; set; }
		void BeginUpdate();
		void BeginUpdate(UpdateReason reason);
		void EndUpdate();
		void LinesChanged(int first, int last);
		bool NeedParse();
		Point AbsolutePositionToTextPoint(int position);
		int TextPointToAbsolutePosition(Point position);
	}

	/// <summary>
	/// The text shared by the editors that show it. Changes made between BeginUpdate and
	/// EndUpdate form one undo step and are announced once, at the last EndUpdate.
	/// </summary>
	public class TextSource : IDisposable, ITextSource, IEditEx, INotify
	{
		private SyntaxStrings lines = new SyntaxStrings();
		private ArrayList edits = new ArrayList();
		private ISyntaxEdit activeEdit;
		private BookMarks bookMarks;
		private LineStyles lineStyles;
		private ArrayList undoList = new ArrayList();
		private ArrayList redoList = new ArrayList();
		private ArrayList notifiers = new ArrayList();
		private SnippetRanges codeSnippets = new SnippetRanges();
		private UndoOptions undoOptions = UndoOptions.AllowUndo;
		private NotifyState state;
		private int updateCount;
		private int stepEntries;
		private int compoundGroup;
		private string compoundName;
		private bool compound;
		private UpdateReason updateReason;
		private bool undoing;
		private bool modified;
		private int firstChanged = int.MaxValue;
		private int lastChanged = -1;

		public TextSource()
		{
			bookMarks = new BookMarks(this);
			lineStyles = new LineStyles(this);
		}

		public SyntaxStrings Lines
		{
			get { return lines; }
		}

		public IList Edits
		{
			get { return edits; }
		}

		public ISyntaxEdit ActiveEdit
		{
			get { return activeEdit != null ? activeEdit : (edits.Count > 0 ? (ISyntaxEdit)edits[0] : null); }
			set { activeEdit = value; }
		}

		public IBookMarks BookMarks
		{
			get { return bookMarks; }
		}

		public LineStyles LineStyles
		{
			get { return lineStyles; }
		}

		public SnippetRanges CodeSnippets
		{
			get { return codeSnippets; }
		}

		public IList UndoList
		{
			get { return undoList; }
		}

		public IList RedoList
		{
			get { return redoList; }
		}

		public UndoOptions UndoOptions
		{
			get { return undoOptions; }
			set { undoOptions = value; }
		}

		public object Lexer { get; set; }

		public bool ReadOnly { get; set; }

		public bool IsLineReadonly(int line)
		{
			return ReadOnly;
		}

		public bool Modified
		{
			get { return modified; }
			set
			{
				if (modified != value)
				{
					modified = value;
					State |= NotifyState.ModifiedChanged;
				}
			}
		}

		/// <summary>
		/// The changes not yet announced; outside an update they are announced at once.
		/// </summary>
		public NotifyState State
		{
			get { return state; }
			set
			{
				state = value;
				if (updateCount == 0)
					Notify();
			}
		}

		public string Text
		{
			get { return lines.Text; }
			set
			{
				BeginUpdate(UpdateReason.TextReplaced);
				lines.Text = value;
				undoList.Clear();
				redoList.Clear();
				codeSnippets.Clear();
				bookMarks.Clear();
				lineStyles.Clear();
				Changed(0, int.MaxValue, NotifyState.TextChanged | NotifyState.BookMarkChanged);
				foreach (ISyntaxEdit edit in edits)
					edit.Position = Point.Empty;
				EndUpdate();
			}
		}

		public void AddNotifier(INotifier notifier)
		{
			notifiers.Add(notifier);
		}

		public void RemoveNotifier(INotifier notifier)
		{
			notifiers.Remove(notifier);
		}

		public void BeginUpdate()
		{
			BeginUpdate(UpdateReason.Other);
		}

		public void BeginUpdate(UpdateReason reason)
		{
			if (updateCount++ == 0)
			{
				updateReason = reason;
				stepEntries = 0;
			}
		}

		/// <summary>
		/// Starts a named step: the changes until the matching EndUpdate undo as one step with this
		/// name.
		/// </summary>
		public void BeginUpdate(string name)
		{
			if (updateCount == 0)
			{
				compound = true;
				compoundGroup++;
				compoundName = name;
			}
			BeginUpdate(UpdateReason.Edit);
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
			{
				compound = false;
				Notify();
			}
		}

		public void LinesChanged(int first, int last)
		{
			Changed(first, last, NotifyState.None);
		}

		public bool NeedParse()
		{
			return false;
		}

		public bool NeedCodeCompletion()
		{
			return Lexer is ISyntaxParser;
		}

		/// <summary>
		/// Nothing formats the text in the background, so no format is ever pending.
		/// </summary>
		public bool EndFmtTimer()
		{
			return false;
		}

		public void DoFormatText()
		{
		}

		public void UnhighlightCodeSnippets()
		{
			if (codeSnippets.Count > 0)
			{
				codeSnippets.Clear();
				LinesChanged(0, lines.Count - 1);
			}
		}

		public Point AbsolutePositionToTextPoint(int position)
		{
			int terminator = lines.LineTerminator.Length;
			for (int i = 0; i < lines.Count; i++)
			{
				if (position <= lines[i].Length || i == lines.Count - 1)
					return new Point(Math.Min(Math.Max(position, 0), lines[i].Length), i);
				position -= lines[i].Length + terminator;
			}
			return Point.Empty;
		}

		public int TextPointToAbsolutePosition(Point position)
		{
			int result = 0;
			int last = Math.Min(position.Y, lines.Count);
			for (int i = 0; i < last; i++)
				result += lines[i].Length + lines.LineTerminator.Length;
			return result + position.X;
		}

		/// <summary>
		/// Clamps a point to the text.
		/// </summary>
		public Point Validate(Point position)
		{
			int y = Math.Max(0, Math.Min(position.Y, lines.Count - 1));
			return new Point(Math.Max(0, Math.Min(position.X, lines[y].Length)), y);
		}

		public string GetText(Point start, Point end)
		{
			start = Validate(start);
			end = Validate(end);
			if (start.Y == end.Y)
				return lines[start.Y].Substring(start.X, Math.Max(0, end.X - start.X));
			StringBuilder builder = new StringBuilder(lines[start.Y].Substring(start.X));
			for (int i = start.Y + 1; i < end.Y; i++)
				builder.Append(lines.LineTerminator).Append(lines[i]);
			builder.Append(lines.LineTerminator).Append(lines[end.Y].Substring(0, end.X));
			return builder.ToString();
		}

		/// <summary>
		/// Replaces the text between two points (in any order); returns the end of the new text.
		/// </summary>
		public Point ReplaceText(Point start, Point end, string text, UpdateReason reason)
		{
			start = Validate(start);
			end = Validate(end);
			if (SnippetRanges.ComparePoints(end, start) < 0)
			{
				Point p = start;
				start = end;
				end = p;
			}
			BeginUpdate(reason);
			try
			{
				if (start != end)
					Delete(start, end);
				return string.IsNullOrEmpty(text) ? start : Insert(start, text);
			}
			finally
			{
				EndUpdate();
			}
		}

		public void Undo()
		{
			Step(undoList, redoList);
		}

		public void Redo()
		{
			Step(redoList, undoList);
		}

		public void Dispose()
		{
			edits.Clear();
			notifiers.Clear();
		}

		private Point Insert(Point position, string text)
		{
			string[] parts = SyntaxStrings.SplitLines(text);
			string line = lines[position.Y];
			string tail = line.Substring(position.X);
			lines[position.Y] = line.Substring(0, position.X) + parts[0];
			for (int i = 1; i < parts.Length; i++)
				lines.Items.Insert(position.Y + i, new StrItem(parts[i]));
			Point end = new Point(lines[position.Y + parts.Length - 1].Length, position.Y + parts.Length - 1);
			lines[end.Y] = lines[end.Y] + tail;
			Record(UndoOperation.Insert, position, string.Join(lines.LineTerminator, parts));
			Moved(position, end.X - position.X, end.Y - position.Y, parts.Length > 1 ? int.MaxValue : end.Y);
			return end;
		}

		private void Delete(Point start, Point end)
		{
			string text = GetText(start, end);
			lines[start.Y] = lines[start.Y].Substring(0, start.X) + lines[end.Y].Substring(end.X);
			lines.Items.RemoveRange(start.Y + 1, end.Y - start.Y);
			Record(UndoOperation.Delete, start, text);
			Moved(end, start.X - end.X, start.Y - end.Y, end.Y > start.Y ? int.MaxValue : start.Y);
		}

		private void Record(UndoOperation operation, Point position, string text)
		{
			Modified = true;
			if (undoing || (undoOptions & UndoOptions.AllowUndo) == 0)
				return;
			redoList.Clear();
			UndoData data = new UndoData();
			data.Operation = operation;
			data.Reason = updateCount > 0 && updateReason != UpdateReason.Other ? updateReason : (operation == UndoOperation.Insert ? UpdateReason.Insert : UpdateReason.Delete);
			data.Position = position;
			data.Data = text;
			data.UpdateCount = updateCount > 0 ? stepEntries++ : 0;
			data.UndoFlag = data.UpdateCount == 0 ? UndoFlags.SingleUndo : UndoFlags.None;
			if (compound)
			{
				data.CompoundGroupId = compoundGroup;
				data.CompoundName = compoundName;
			}
			undoList.Add(data);
			state |= NotifyState.UndoChanged;
		}

		/// <summary>
		/// Undoes (or redoes) the top step of one list and records its inverse on the other.
		/// </summary>
		private void Step(ArrayList from, ArrayList to)
		{
			if (from.Count == 0)
				return;
			int first = from.Count - 1;
			while (first > 0 && ((UndoData)from[first]).UpdateCount > 0)
				first--;
			BeginUpdate(UpdateReason.Edit);
			undoing = true;
			Point caret = Point.Empty;
			try
			{
				for (int i = from.Count - 1; i >= first; i--)
				{
					UndoData data = (UndoData)from[i];
					string text = (string)data.Data;
					if (data.Operation == UndoOperation.Insert)
					{
						Point end = data.Position;
						string[] parts = SyntaxStrings.SplitLines(text);
						end = new Point(parts.Length > 1 ? parts[parts.Length - 1].Length : end.X + text.Length, end.Y + parts.Length - 1);
						Delete(data.Position, end);
						caret = data.Position;
					}
					else
						caret = Insert(data.Position, text);
					UndoData inverse = new UndoData();
					inverse.Operation = data.Operation == UndoOperation.Insert ? UndoOperation.Delete : UndoOperation.Insert;
					inverse.Reason = data.Reason;
					inverse.Position = data.Position;
					inverse.Data = text;
					inverse.UpdateCount = from.Count - 1 - i;
					inverse.UndoFlag = inverse.UpdateCount == 0 ? UndoFlags.SingleUndo : UndoFlags.None;
					inverse.CompoundGroupId = data.CompoundGroupId;
					inverse.CompoundName = data.CompoundName;
					to.Add(inverse);
				}
				from.RemoveRange(first, from.Count - first);
				if (ActiveEdit != null)
					ActiveEdit.Position = caret;
			}
			finally
			{
				undoing = false;
				state |= NotifyState.UndoChanged;
				EndUpdate();
			}
		}

		/// <summary>
		/// Moves the marks after an edit at a position by the change of its text.
		/// </summary>
		private void Moved(Point position, int deltaX, int deltaY, int lastLine)
		{
			foreach (BookMark mark in bookMarks)
				Shift(mark, position, deltaX, deltaY);
			foreach (BookMark mark in lineStyles)
				Shift(mark, position, deltaX, deltaY);
			codeSnippets.PositionChanged(position.X, position.Y, deltaX, deltaY);
			foreach (INotifier notifier in notifiers.ToArray())
				notifier.Notification(this, new PositionChangedEventArgs(position.X, position.Y, deltaX, deltaY, updateCount > 0 ? updateReason : UpdateReason.Edit));
			Changed(Math.Min(position.Y, position.Y + deltaY), lastLine, NotifyState.TextChanged);
		}

		private static void Shift(BookMark mark, Point position, int deltaX, int deltaY)
		{
			if (mark.Line > position.Y)
				mark.Line = Math.Max(position.Y, mark.Line + deltaY);
			else if (mark.Line == position.Y && mark.Pos >= position.X)
			{
				mark.Pos = Math.Max(0, mark.Pos + deltaX);
				mark.Line += deltaY;
			}
		}

		private void Changed(int first, int last, NotifyState changes)
		{
			firstChanged = Math.Min(firstChanged, first);
			lastChanged = Math.Max(lastChanged, last);
			State |= changes;
		}

		private void Notify()
		{
			NotifyState changes = state;
			int first = firstChanged;
			int last = lastChanged;
			state = NotifyState.None;
			firstChanged = int.MaxValue;
			lastChanged = -1;
			if (changes == NotifyState.None && last < 0)
				return;
			foreach (SyntaxEdit edit in edits.ToArray())
				edit.SourceChanged(changes, first, last);
			foreach (INotifier notifier in notifiers.ToArray())
				notifier.Notification(this, EventArgs.Empty);
		}
	}
}
