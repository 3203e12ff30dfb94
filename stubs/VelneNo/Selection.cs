// Stand-in for VelneNo.Editor.Selection: the stream selection of an editor and the commands on it (clipboard, case, indent, line comments).
using System;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Syntax;

namespace VelneNo.Editor
{
	public class Selection
	{
		private const string LineComment = "--";
		private SyntaxEdit owner;
		private Point start;
		private Point end;
		private int updateCount;

		public Selection()
		{
		}

		public Selection(ISyntaxEdit owner) => this.owner = (SyntaxEdit)owner;

		public SelectionOptions Options { get; set; }
		public AllowedSelectionMode AllowedSelectionMode { get; set; }

		internal Point Start => start;

		internal Point End => end;

		private TextSource Source => (TextSource)owner.Source;

		public bool IsEmpty => start == end;

		public Rectangle SelectionRect => new Rectangle(start.X, start.Y, end.X - start.X, end.Y - start.Y);

		public string SelectedText
		{
			get { return IsEmpty ? string.Empty : Source.GetText(start, end); }
			set
			{
				if (owner.ReadOnly)
					return;
				owner.InsertTyped(value, UpdateReason.InsertBlock);
			}
		}

		public short[][] SelectedColorData => null;

		public int SelectionStart
		{
			get { return Source.TextPointToAbsolutePosition(start); }
			set
			{
				Point p = Source.AbsolutePositionToTextPoint(value);
				SetSelection(SelectionType.Stream, p, p);
				owner.Position = p;
			}
		}

		public int SelectionLength
		{
			get { return Source.TextPointToAbsolutePosition(end) - Source.TextPointToAbsolutePosition(start); }
			set
			{
				Point p = Source.AbsolutePositionToTextPoint(SelectionStart + value);
				SetSelection(SelectionType.Stream, start, p);
				owner.Position = p;
			}
		}

		public void BeginUpdate() => updateCount++;

		public void EndUpdate()
		{
			if (--updateCount <= 0)
			{
				updateCount = 0;
				Changed();
			}
		}

		public void Clear() => SetSelection(SelectionType.None, owner.Position, owner.Position);

		public void SetSelection(SelectionType selectionType, Rectangle rect) => SetSelection(selectionType, rect.Location, new Point(rect.Right, rect.Bottom));

		public void SetSelection(SelectionType selectionType, Point from, Point to)
		{
			from = Source.Validate(from);
			to = Source.Validate(to);
			bool ordered = SnippetRanges.ComparePoints(from, to) <= 0;
			Point newStart = ordered ? from : to;
			Point newEnd = ordered ? to : from;
			if (newStart == start && newEnd == end)
				return;
			start = newStart;
			end = newEnd;
			Changed();
		}

		internal void Extend(Point caret, Point point)
		{
			Point anchor = IsEmpty ? caret : (caret == start ? end : start);
			SetSelection(SelectionType.Stream, anchor, point);
		}

		// An empty selection stays at the caret.
		internal void Follow(Point caret)
		{
			if (IsEmpty)
				start = end = caret;
		}

		internal void Delete()
		{
			if (IsEmpty || owner.ReadOnly)
				return;
			owner.InsertTyped(string.Empty, UpdateReason.DeleteBlock);
		}

		public void SelectLine()
		{
			int line = owner.Position.Y;
			SetSelection(SelectionType.Stream, new Point(0, line), new Point(owner.Lines[line].Length, line));
		}

		public void SelectLineEnd() => SetSelection(SelectionType.Stream, start, new Point(owner.Lines[end.Y].Length, end.Y));

		public bool GetSelectionForLine(int line, out int first, out int last)
		{
			first = last = 0;
			if (IsEmpty || line < start.Y || line > end.Y)
				return false;
			first = line == start.Y ? start.X : 0;
			last = line == end.Y ? end.X : owner.Lines[line].Length;
			return last > first || line < end.Y;
		}

		public bool CanCopy() => !IsEmpty;

		public bool CanCut() => !IsEmpty && !owner.ReadOnly;

		public bool CanPaste() => !owner.ReadOnly && Clipboard.ContainsText();

		public void Copy()
		{
			if (!IsEmpty)
				WriteToClipboard();
		}

		public void Cut()
		{
			if (!CanCut())
				return;
			WriteToClipboard();
			Delete();
		}

		public virtual void Paste()
		{
			if (owner.ReadOnly)
				return;
			IDataObject data = GetDataObject();
			if (data != null && data.GetDataPresent(DataFormats.Text))
				owner.InsertTyped((string)data.GetData(DataFormats.UnicodeText) ?? (string)data.GetData(DataFormats.Text), UpdateReason.InsertBlock);
		}

		protected virtual void WriteToClipboard() => Clipboard.SetDataObject(new DataObject(DataFormats.UnicodeText, SelectedText), true);

		protected IDataObject GetDataObject() => Clipboard.GetDataObject();

		public void UpperCase() => ChangeText(SelectedText.ToUpper());

		public void LowerCase() => ChangeText(SelectedText.ToLower());

		public void Indent()
		{
			ChangeLines(delegate(string line) { return "\t" + line; });
		}

		public void UnIndent()
		{
			int tabSize = owner.Lines.TabSize;
			ChangeLines(delegate(string line)
			{
				if (line.StartsWith("\t"))
					return line.Substring(1);
				int spaces = 0;
				while (spaces < tabSize && spaces < line.Length && line[spaces] == ' ')
					spaces++;
				return line.Substring(spaces);
			});
		}

		public void CommentSelection()
		{
			ChangeLines(delegate(string line) { return LineComment + " " + line; });
		}

		public void UncommentSelection()
		{
			ChangeLines(delegate(string line)
			{
				string trimmed = line.TrimStart();
				if (!trimmed.StartsWith(LineComment))
					return line;
				string rest = trimmed.Substring(LineComment.Length);
				return line.Substring(0, line.Length - trimmed.Length) + (rest.StartsWith(" ") ? rest.Substring(1) : rest);
			});
		}

		private void ChangeText(string text)
		{
			if (IsEmpty || owner.ReadOnly)
				return;
			Point from = start;
			Point to = Source.ReplaceText(start, end, text, UpdateReason.Edit);
			SetSelection(SelectionType.Stream, from, to);
			owner.Position = to;
		}

		private void ChangeLines(Converter<string, string> change)
		{
			if (owner.ReadOnly)
				return;
			int first = IsEmpty ? owner.Position.Y : start.Y;
			int last = IsEmpty ? owner.Position.Y : (end.X == 0 && end.Y > start.Y ? end.Y - 1 : end.Y);
			bool wasEmpty = IsEmpty;
			Source.BeginUpdate(UpdateReason.Edit);
			try
			{
				for (int i = first; i <= last; i++)
				{
					string line = owner.Lines[i];
					string changed = change(line);
					if (changed != line)
						Source.ReplaceText(new Point(0, i), new Point(line.Length, i), changed, UpdateReason.Edit);
				}
				if (!wasEmpty)
					SetSelection(SelectionType.Stream, new Point(0, first), new Point(owner.Lines[last].Length, last));
				owner.Position = wasEmpty ? new Point(Math.Min(owner.Position.X, owner.Lines[first].Length), first) : end;
			}
			finally
			{
				Source.EndUpdate();
			}
		}

		private void Changed()
		{
			if (updateCount > 0 || owner == null)
				return;
			owner.Invalidate();
			owner.Source.State |= NotifyState.SelectionChanged;
		}
	}
}
