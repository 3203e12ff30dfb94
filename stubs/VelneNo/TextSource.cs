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
	/// <summary>
	/// Keeps editor text as a list of line items inside TextSource, which applies inserts and
	/// deletes, records each one as an undo entry, and then shifts bookmarks, line styles and
	/// snippet ranges by the change. Changes made between BeginUpdate and EndUpdate gather their
	/// NotifyState flags, and the outermost EndUpdate passes them first to the attached editors and
	/// then to the registered notifiers. Undo and Redo replay the top step of one list from its
	/// newest entry down and push the inverse entries onto the other list.
	/// </summary>
	public enum UpdateReason { None, Undefined, Other, Edit, Insert, Delete, Break, UnBreak, InsertBlock, DeleteBlock, Navigation, Find, Clear, TextReplaced }

	public enum UndoOperation { Insert, Delete, Break, UnBreak, InsertBlock, DeleteBlock, UndoBlock, Navigate, NavigateEx }

	[Flags]
	public enum UndoFlags { None = 0, SingleUndo = 1, UserStep = 2 }

	// A step is a run of entries whose lowest entry has SingleUndo and UpdateCount 0.
	public class UndoData
	{
		public UndoOperation Operation;
		public UpdateReason Reason;
		public Point Position;
		public object Data;
		public int UpdateCount;
		public int CompoundGroupId;
		public UndoFlags UndoFlag;
		public string CompoundName;

		public string DataText => CompoundGroupId > 0 ? CompoundName : Data as string;

		internal UndoData Clone() => (UndoData)MemberwiseClone();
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
	}

	public class PositionChangedEventArgs : EventArgs
	{
		public readonly int DeltaX;
		public readonly int DeltaY;
		public readonly UpdateReason Reason;

		public PositionChangedEventArgs(int deltaX, int deltaY, UpdateReason reason)
		{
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

	// Without a lexer ColorData gives each character a plain class: word, blank or other.
	public class StrItem : IStrItem
	{
		private short[] colorData;

		public StrItem(string text) => String = text;

		public string String { get; }
		public int LexState => 0;
		public int PrevLexState => 0;

		public short[] ColorData
		{
			get
			{
				if (colorData == null)
				{
					colorData = new short[String.Length];
					for (int i = 0; i < String.Length; i++)
						colorData[i] = (short)(char.IsLetterOrDigit(String[i]) || String[i] == '_' ? 1 : char.IsWhiteSpace(String[i]) ? 2 : 3);
				}
				return colorData;
			}
		}
	}

	public interface ISyntaxStrings : ICollection
	{
		string this[int index] { get; }
		string LineTerminator { get; }
	}

	public class SyntaxStrings : ISyntaxStrings
	{
		private int tabSize = 4;

		public SyntaxStrings() => Items.Add(new StrItem(string.Empty));

		public ArrayList Items { get; } = new ArrayList();
		public int Count => Items.Count;
		public string LineTerminator => Environment.NewLine;
		public char[] Delimiters { get; set; } = EditConsts.DefaultDelimiters;
		public object SyncRoot => Items;
		public bool IsSynchronized => false;

		public string this[int index]
		{
			get { return ((StrItem)Items[index]).String; }
			set { Items[index] = new StrItem(value); }
		}

		public int TabSize
		{
			get { return tabSize; }
			set { tabSize = Math.Max(1, value); }
		}

		public bool UseSpaces { get; set; }

		public string Text
		{
			get { return string.Join(LineTerminator, (string[])new ArrayList(this).ToArray(typeof(string))); }
			set
			{
				Items.Clear();
				foreach (string line in SplitLines(value))
					Items.Add(new StrItem(line));
			}
		}

		public static string[] SplitLines(string text) => (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

		public IStrItem GetItem(int index) => (IStrItem)Items[index];

		public void SetTextAndData(string text, short[][] colorData) => Text = text;

		public int TabPosToPos(string line, int pos)
		{
			int column = 0;
			for (int i = 0; i < pos; i++)
				column += (i < line.Length && line[i] == '\t') ? tabSize - column % tabSize : 1;
			return column;
		}

		public int PosToTabPos(string line, int column)
		{
			int pos = 0;
			int current = 0;
			for (; pos < line.Length; pos++)
			{
				int width = line[pos] == '\t' ? tabSize - current % tabSize : 1;
				if (current + (width + 1) / 2 > column)
					return pos;
				current += width;
			}
			return pos + Math.Max(0, column - current);
		}

		public bool IsDelimiter(string line, int pos) => pos < 0 || pos >= line.Length || Array.IndexOf(Delimiters, line[pos]) >= 0 || char.IsWhiteSpace(line[pos]);

		public bool IsDelimiter(int line, int pos) => IsDelimiter(this[line], pos);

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
			for (int i = 0; i < Count; i++)
				array.SetValue(this[i], index + i);
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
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

	// A lexer read from an XML scheme; it colors nothing.
	public class Parser : ILexer, ILexScheme
	{
		private XmlDocument scheme = new XmlDocument();

		public ILexScheme Scheme => this;

		public void LoadScheme(TextReader reader) => scheme.Load(reader);

		public bool IsPlainText(int style) => true;
	}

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

	// $id$ in Code stands for the literal with that ID, $end$ for the caret, $selected$ for the selection.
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
		ICodeSnippetMembers Parent { get; set; }
		string EditPath { get; }
	}

	public interface ICodeSnippetMembers
	{
		ICodeSnippetMember Parent { get; }
	}

	public class SnippetRange : Range
	{
		public SnippetRange(Point startPoint, Point endPoint)
			: base(startPoint, endPoint)
		{
		}
	}

	// The literal ranges of the last inserted snippet, in text order.
	public class SnippetRanges : RangeList
	{
		// Range 0 is the whole inserted snippet, the others its literals; a literal is found first.
		public bool FindSnippet(Point position, bool exact, out int index)
		{
			for (index = Count - 1; index >= 0; index--)
			{
				IRange range = (IRange)this[index];
				if (ComparePoints(range.StartPoint, position) <= 0 && ComparePoints(position, range.EndPoint) <= 0 && (!exact || range.StartPoint == position))
					return true;
			}
			return false;
		}

		public bool IsFirstSnippet(int index) => index == 0;

		public int GetNextSnippet(int index) => Count < 2 ? index : (index >= Count - 1 ? 1 : index + 1);

		public int GetPrevSnippet(int index) => Count < 2 ? index : (index <= 1 ? Count - 1 : index - 1);

		public static int ComparePoints(Point a, Point b) => a.Y != b.Y ? a.Y - b.Y : a.X - b.X;
	}
}

namespace VelneNo.Editor
{
	using VelneNo.Syntax;

	[Flags]
	public enum NotifyState
	{
		None = 0, PositionChanged = 0x1, SelectionChanged = 0x2, TextChanged = 0x4, ModifiedChanged = 0x8, BlockChanged = 0x10,
		Outline = 0x20, TextParsed = 0x40, SyntaxChanged = 0x80, BookMarkChanged = 0x100
	}

	public class NotifyEventArgs : EventArgs
	{
		public readonly NotifyState State;

		public NotifyEventArgs(NotifyState state) => State = state;
	}

	public delegate void NotifyEvent(object sender, NotifyEventArgs e);

	[Flags]
	public enum UndoOptions { None = 0, AllowUndo = 1, GroupUndo = 2, SingleBreakUndo = 4 }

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

	// Index is a bookmark number or a line style index.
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

	// A line style on a line, or on a range when EndPoint is not empty.
	public class LStyle : BookMark
	{
		public Point EndPoint;

		public LStyle(int line, int pos, int index, int priority, object data)
			: base(line, pos, index)
		{
		}
	}

	public class LineStyles : ArrayList
	{
		private TextSource owner;

		internal LineStyles(TextSource owner) => this.owner = owner;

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

	public class BookMarks : ArrayList, IBookMarks
	{
		private TextSource owner;

		internal BookMarks(TextSource owner) => this.owner = owner;

		public void SetBookMark(Point position, int index)
		{
			Add(new BookMark(position.Y, position.X, index));
			Sort(Comparer<BookMark>.Create((x, y) => x.Line - y.Line));
			Changed(position.Y);
		}

		public void ToggleBookMark(int line)
		{
			foreach (BookMark bookMark in this)
			{
				if (bookMark.Line == line)
				{
					Remove(bookMark);
					Changed(line);
					return;
				}
			}
			SetBookMark(new Point(0, line), int.MaxValue);
		}

		public void GotoNextBookMark() => Goto(1);

		public void GotoPrevBookMark() => Goto(-1);

		public void ClearAllBookMarks()
		{
			Clear();
			Changed(owner.Lines.Count - 1);
		}

		private void Changed(int line)
		{
			owner.State |= NotifyState.BookMarkChanged;
			owner.LinesChanged(line, line);
		}

		// Moves the caret to the next (or previous) bookmark line, wrapping around.
		private void Goto(int direction)
		{
			ISyntaxEdit edit = owner.ActiveEdit;
			if (Count == 0 || edit == null)
				return;
			BookMark target = (BookMark)this[direction > 0 ? 0 : Count - 1];
			for (int i = 0; i < Count; i++)
			{
				BookMark bookMark = (BookMark)this[direction > 0 ? i : Count - 1 - i];
				if (direction > 0 ? bookMark.Line > edit.Position.Y : bookMark.Line < edit.Position.Y)
				{
					target = bookMark;
					break;
				}
			}
			edit.Position = new Point(target.Pos, target.Line);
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

	// The text shared by the editors that show it. Changes between BeginUpdate and EndUpdate form
	// one undo step and are announced once, at the last EndUpdate.
	public class TextSource : ITextSource, IEditEx, INotify
	{
		private ArrayList edits = new ArrayList();
		private ISyntaxEdit activeEdit;
		private BookMarks bookMarks;
		private ArrayList undoList = new ArrayList();
		private ArrayList redoList = new ArrayList();
		private ArrayList notifiers = new ArrayList();
		private NotifyState state;
		private int updateCount;
		private int stepEntries;
		private int compoundGroup;
		private string compoundName;
		private bool compound;
		private UpdateReason updateReason;
		private bool undoing;
		private bool modified;
		private bool changed;

		public TextSource()
		{
			bookMarks = new BookMarks(this);
			LineStyles = new LineStyles(this);
		}

		public SyntaxStrings Lines { get; } = new SyntaxStrings();
		public IList Edits => edits;
		public IBookMarks BookMarks => bookMarks;
		public LineStyles LineStyles { get; }
		public SnippetRanges CodeSnippets { get; } = new SnippetRanges();
		public IList UndoList => undoList;
		public IList RedoList => redoList;
		public UndoOptions UndoOptions { get; set; } = UndoOptions.AllowUndo | UndoOptions.GroupUndo;
		public object Lexer { get; set; }
		public bool ReadOnly { get; set; }

		public ISyntaxEdit ActiveEdit
		{
			get { return activeEdit ?? (edits.Count > 0 ? (ISyntaxEdit)edits[0] : null); }
			set { activeEdit = value; }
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

		// Changes not yet announced; outside an update they are announced at once.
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
			get { return Lines.Text; }
			set
			{
				BeginUpdate(UpdateReason.TextReplaced);
				Lines.Text = value;
				undoList.Clear();
				redoList.Clear();
				CodeSnippets.Clear();
				bookMarks.Clear();
				LineStyles.Clear();
				Changed(NotifyState.TextChanged | NotifyState.BookMarkChanged);
				foreach (ISyntaxEdit edit in edits)
					edit.Position = Point.Empty;
				EndUpdate();
			}
		}

		public bool IsLineReadonly(int line) => ReadOnly;

		public void AddNotifier(INotifier notifier) => notifiers.Add(notifier);

		public void BeginUpdate() => BeginUpdate(UpdateReason.Other);

		public void BeginUpdate(UpdateReason reason)
		{
			if (updateCount++ == 0)
			{
				updateReason = reason;
				stepEntries = 0;
			}
		}

		// The changes until the matching EndUpdate undo as one step with this name.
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
				// the top entry of a step counts 0 like its bottom one (the undo manager's rule)
				if (!undoing && stepEntries > 1)
					((UndoData)undoList[undoList.Count - 1]).UpdateCount = 0;
				compound = false;
				Notify();
			}
		}

		public void LinesChanged(int first, int last) => Changed(NotifyState.None);

		public bool NeedParse() => false;

		public bool NeedCodeCompletion() => Lexer is ISyntaxParser;

		// Nothing formats text in the background, so no format is ever pending.
		public bool EndFmtTimer() => false;

		public void DoFormatText()
		{
		}

		public void UnhighlightCodeSnippets()
		{
			CodeSnippets.Clear();
			Changed(NotifyState.None);
		}

		public Point AbsolutePositionToTextPoint(int position)
		{
			for (int i = 0; i < Lines.Count; i++)
			{
				if (position <= Lines[i].Length || i == Lines.Count - 1)
					return new Point(Math.Min(Math.Max(position, 0), Lines[i].Length), i);
				position -= Lines[i].Length + Lines.LineTerminator.Length;
			}
			return Point.Empty;
		}

		public int TextPointToAbsolutePosition(Point position)
		{
			int result = position.X;
			for (int i = 0; i < Math.Min(position.Y, Lines.Count); i++)
				result += Lines[i].Length + Lines.LineTerminator.Length;
			return result;
		}

		public Point Validate(Point position)
		{
			int y = Math.Max(0, Math.Min(position.Y, Lines.Count - 1));
			return new Point(Math.Max(0, Math.Min(position.X, Lines[y].Length)), y);
		}

		public string GetText(Point start, Point end)
		{
			start = Validate(start);
			end = Validate(end);
			if (start.Y == end.Y)
				return Lines[start.Y].Substring(start.X, Math.Max(0, end.X - start.X));
			StringBuilder builder = new StringBuilder(Lines[start.Y].Substring(start.X));
			for (int i = start.Y + 1; i < end.Y; i++)
				builder.Append(Lines.LineTerminator).Append(Lines[i]);
			return builder.Append(Lines.LineTerminator).Append(Lines[end.Y].Substring(0, end.X)).ToString();
		}

		// Replaces the text between two points (in any order); returns the end of the new text.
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

		// A Navigate entry alone is no step of its own: the step below it goes with it.
		public void Undo()
		{
			while (Step(undoList, redoList)) { }
		}

		public void Redo()
		{
			while (Step(redoList, undoList)) { }
		}

		private Point Insert(Point position, string text)
		{
			string[] parts = SyntaxStrings.SplitLines(text);
			string line = Lines[position.Y];
			Lines[position.Y] = line.Substring(0, position.X) + parts[0];
			for (int i = 1; i < parts.Length; i++)
				Lines.Items.Insert(position.Y + i, new StrItem(parts[i]));
			Point end = new Point(Lines[position.Y + parts.Length - 1].Length, position.Y + parts.Length - 1);
			Lines[end.Y] += line.Substring(position.X);
			Record(UndoOperation.Insert, position, string.Join(Lines.LineTerminator, parts));
			Moved(position, end.X - position.X, end.Y - position.Y);
			return end;
		}

		private void Delete(Point start, Point end)
		{
			string text = GetText(start, end);
			Lines[start.Y] = Lines[start.Y].Substring(0, start.X) + Lines[end.Y].Substring(end.X);
			Lines.Items.RemoveRange(start.Y + 1, end.Y - start.Y);
			Record(UndoOperation.Delete, start, text);
			Moved(end, start.X - end.X, start.Y - end.Y);
		}

		private void Record(UndoOperation operation, Point position, string text)
		{
			Modified = true;
			if (undoing || (UndoOptions & UndoOptions.AllowUndo) == 0)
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
			// GroupUndo joins steps of one reason into one undo unit; only typing that goes on
			// where the last key left off stays joined, a Navigate entry parts the rest.
			UndoData last = undoList.Count > 0 ? (UndoData)undoList[undoList.Count - 1] : null;
			if (last != null && data.UpdateCount == 0 && last.Reason == data.Reason && last.CompoundGroupId == data.CompoundGroupId && !Continues(last, data))
				undoList.Add(new UndoData { Operation = UndoOperation.Navigate, Position = position, UndoFlag = UndoFlags.SingleUndo });
			undoList.Add(data);
		}

		private static bool Continues(UndoData last, UndoData data)
		{
			string lastText = (string)last.Data, text = (string)data.Data;
			if (last.Position.Y != data.Position.Y || lastText.IndexOf('\n') >= 0 || text.IndexOf('\n') >= 0)
				return false;
			if (data.Reason == UpdateReason.Insert)
				return last.Operation == UndoOperation.Insert && data.Position.X == last.Position.X + lastText.Length;
			// Backspace or Delete key
			return data.Reason == UpdateReason.Delete && (data.Position.X + text.Length == last.Position.X || data.Position.X == last.Position.X);
		}

		// Undoes (or redoes) the top step of one list and records its inverse on the other.
		private bool Step(ArrayList from, ArrayList to)
		{
			if (from.Count == 0)
				return false;
			int first = from.Count - 1;
			bool navigate = ((UndoData)from[first]).Operation == UndoOperation.Navigate;
			while (first > 0 && (((UndoData)from[first]).UndoFlag & UndoFlags.SingleUndo) == 0)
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
					if (data.Operation == UndoOperation.Navigate)
						caret = data.Position;
					else if (data.Operation == UndoOperation.Insert)
					{
						string[] parts = SyntaxStrings.SplitLines(text);
						Delete(data.Position, new Point(parts.Length > 1 ? parts[parts.Length - 1].Length : data.Position.X + text.Length, data.Position.Y + parts.Length - 1));
						caret = data.Position;
					}
					else
						caret = Insert(data.Position, text);
					UndoData inverse = data.Clone();
					if (data.Operation != UndoOperation.Navigate)
						inverse.Operation = data.Operation == UndoOperation.Insert ? UndoOperation.Delete : UndoOperation.Insert;
					inverse.UpdateCount = from.Count - 1 - i;
					inverse.UndoFlag = inverse.UpdateCount == 0 ? UndoFlags.SingleUndo : UndoFlags.None;
					to.Add(inverse);
				}
				((UndoData)to[to.Count - 1]).UpdateCount = 0;
				from.RemoveRange(first, from.Count - first);
				if (ActiveEdit != null)
					ActiveEdit.Position = caret;
			}
			finally
			{
				undoing = false;
				EndUpdate();
			}
			return navigate && from.Count > 0;
		}

		// Moves the marks after an edit at a position by the change of the text.
		private void Moved(Point position, int deltaX, int deltaY)
		{
			foreach (BookMark mark in bookMarks)
				Shift(mark, position, deltaX, deltaY);
			foreach (BookMark mark in LineStyles)
				Shift(mark, position, deltaX, deltaY);
			CodeSnippets.PositionChanged(position.X, position.Y, deltaX, deltaY);
			foreach (INotifier notifier in notifiers.ToArray())
				notifier.Notification(this, new PositionChangedEventArgs(deltaX, deltaY, updateCount > 0 ? updateReason : UpdateReason.Edit));
			Changed(NotifyState.TextChanged);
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

		private void Changed(NotifyState changes)
		{
			changed = true;
			State |= changes;
		}

		private void Notify()
		{
			NotifyState changes = state;
			state = NotifyState.None;
			if (changes == NotifyState.None && !changed)
				return;
			changed = false;
			foreach (SyntaxEdit edit in edits.ToArray())
				edit.SourceChanged(changes);
			foreach (INotifier notifier in notifiers.ToArray())
				notifier.Notification(this, EventArgs.Empty);
		}
	}
}
