/*
 * Declares the editor contract the rest of the application uses, the service that tracks the
 * active editor, and the argument types of the editor's events. An editor is linked to its
 * IDocument and to an ISource, which supplies parsing and language features. Property names for
 * the editor's GetProperty and SetProperty are kept as strings in TextEditorProperty. Text
 * changes, mouse actions and key presses reach listeners through the events on ITextEditor, and
 * most of the event data sits in readonly fields that the constructors set once.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// A text editor control as the rest of the application sees it. Positions are points of
	/// X = character and Y = line.
	/// </summary>
	public interface ITextEditor : IClipboardUser, IPropertyProvider, IHelpContextProvider
	{
		string Text { get; set; }
		bool Modified { get; set; }
		bool ReadOnly { get; set; }
		bool IsEmpty { get; }
		int LinesCount { get; }
		Point CaretPosition { get; set; }
		IDocument Document { get; set; }
		ISource Source { get; set; }
		ITextMarkerCollection Markers { get; }
		object UndoManager { get; }
		/// <summary>
		/// Takes a line index; LinesCount gives the number of lines it can read.
		/// </summary>
		string GetLine(int index);
		string GetText(Rectangle range);
		void AppendText(string text);
		/// <summary>
		/// Both ends are positions of X = character and Y = line, so one replacement can span
		/// several lines.
		/// </summary>
		void ReplaceText(Point startPos, Point endPos, string text);
		void InsertCodeSnippet(object codeSnippet);
		event TextChangedEventHandler TextChanged;
		event TextMouseEventHandler MouseAction;
		event KeyEventHandler KeyUp;
		event KeyEventHandler KeyDown;
	}

	[Guid("3E8C5A71-2B9D-4F6E-8A1C-7D5B3F9E2C40")]
	public interface ITextEditorService : IService
	{
		/// <summary>
		/// Settable; ActiveEditorChanged tells listeners when the active editor changes.
		/// </summary>
		ITextEditor ActiveEditor { get; set; }
		object CreateEditor(string editorType);
		event EventHandler ActiveEditorChanged;
	}

	/// <summary>
	/// The names of the properties of ITextEditor.GetProperty and SetProperty.
	/// </summary>
	public sealed class TextEditorProperty
	{
		/// <summary>
		/// The names are static readonly fields rather than constants, so each value is read from
		/// this type at run time.
		/// </summary>
		public static readonly string AllowOutlining = "AllowOutlining";
		public static readonly string AllowUndo = "AllowUndo";
		public static readonly string BackColor = "BackColor";
		public static readonly string BorderVisible = "BorderVisible";
		public static readonly string GutterVisible = "GutterVisible";
		public static readonly string HoldCaret = "HoldCaret";
		public static readonly string SelectWordEnabled = "SelectWordEnabled";
		public static readonly string WordWrap = "WordWrap";
		public static readonly string DrawLineModificators = "DrawLineModificators";
		public static readonly string ScrollBars = "ScrollBars";
		public static readonly string ShowNavigationBar = "ShowNavigationBar";
		public static readonly string PopupMenuBar = "PopupMenuBar";
		public static readonly string DrawStatementContours = "DrawStatementContours";

		/// <summary>
		/// The private constructor, together with sealed, means the class can't be created or
		/// subclassed, so it only provides its static names.
		/// </summary>
		private TextEditorProperty()
		{
		}
	}

	[Flags]
	public enum ScrollBars
	{
		None = 0,
		Horizontal = 0x1,
		Vertical = 0x2,
		/// <summary>
		/// ForcedBoth is 0x4 | 0x1 | 0x2 = 7, so it also carries the Horizontal and Vertical bits:
		/// for ForcedBoth, (value &amp; Horizontal) gives Horizontal.
		/// </summary>
		ForcedBoth = 0x4 | Horizontal | Vertical,
		Smooth = 0x8,
		CustomVertical = 0x10
	}

	/// <summary>
	/// A change of text from (StartLine, StartColumn) to the old and the new end; -1 everywhere
	/// means the range is unknown.
	/// </summary>
	public class TextChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Readonly and set only by the constructor, so a handler cannot change the range it is
		/// given.
		/// </summary>
		public readonly int StartLine;
		public readonly int StartColumn;
		public readonly int OldEndLine;
		public readonly int OldEndColumn;
		public readonly int NewEndLine;
		public readonly int NewEndColumn;

		public TextChangedEventArgs(int startLine, int startColumn, int oldEndLine, int oldEndColumn, int newEndLine, int newEndColumn)
		{
			StartLine = startLine;
			StartColumn = startColumn;
			OldEndLine = oldEndLine;
			OldEndColumn = oldEndColumn;
			NewEndLine = newEndLine;
			NewEndColumn = newEndColumn;
		}
	}

	public delegate void TextChangedEventHandler(ITextEditor sender, TextChangedEventArgs e);

	public class TextCaretEventArgs : EventArgs
	{
		public readonly int Line;

		public TextCaretEventArgs(int line)
		{
			Line = line;
		}
	}

	public delegate void TextCaretEventHandler(object sender, TextCaretEventArgs e);

	/// <summary>
	/// A mouse press, release or double click in an editor; X and Y are screen coordinates.
	/// </summary>
	public class TextMouseEventArgs : EventArgs
	{
		public readonly MouseButtons Button;
		public readonly bool MouseDown;
		public readonly bool DoubleClick;
		public readonly int X;
		public readonly int Y;
		/// <summary>
		/// Handled is the only writable field, so a handler can mark the mouse action as dealt
		/// with; the other fields are fixed at construction.
		/// </summary>
		public bool Handled;

		public TextMouseEventArgs(MouseButtons button, bool mouseDown, bool doubleClick, int x, int y)
		{
			Button = button;
			MouseDown = mouseDown;
			DoubleClick = doubleClick;
			X = x;
			Y = y;
		}
	}

	public delegate void TextMouseEventHandler(object sender, TextMouseEventArgs e);

	/// <summary>
	/// vertical tells which of the two scroll directions the change belongs to.
	/// </summary>
	public delegate void ScrollChangesEventHandler(object sender, bool vertical);

	public class StringEventArgs : EventArgs
	{
		public readonly string Text;

		public StringEventArgs(string text)
		{
			Text = text;
		}
	}

	public delegate void StringEventHandler(object sender, StringEventArgs e);
}
