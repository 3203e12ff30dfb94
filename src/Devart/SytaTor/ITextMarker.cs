using System;
using System.Drawing;

namespace Devart.SytaTor
{
	public enum TextMarkerType
	{
		Other,
		Bookmark,
		Breakpoint,
		ConditionalBreakpoint,
		DisabledBreakpoint,
		DisabledConditionalBreakpoint,
		InvalidBreakpoint,
		BreakPointEnabled,
		BreakPointDisabled,
		BreakPointSet,
		BreakPointDisabledSet,
		CurrentStatement,
		NextStatement,
		StackFrame,
		Stepper,
		Error,
		Warning,
		SyntaxError,
		SqlWarning,
		GridRow,
		OtherCurrentLine,
		HexCurrentLine
	}

	/// <summary>
	/// The three kinds of editor line styles markers are shown with.
	/// </summary>
	public enum MarkerTypes
	{
		Bookmark,
		Breakpoint,
		Error
	}

	/// <summary>
	/// A marked range of text; TextSpan holds X = character and Y = line.
	/// </summary>
	public interface ITextMarker
	{
		TextMarkerType MarkerType { get; set; }
		Rectangle TextSpan { get; set; }
		void Delete();
	}

	public interface ITextMarkerCollection
	{
		ITextMarker this[int index] { get; }
		ITextMarker Add(TextMarkerType markerType, Rectangle textSpan);
	}

	public class TextMarkerEventArgs : EventArgs
	{
		public readonly ITextMarker TextMarker;
		/// <summary>
		/// Set by a TextMarkerAdding handler to refuse the marker.
		/// </summary>
		public bool Cancel;

		public TextMarkerEventArgs(ITextMarker textMarker)
		{
			TextMarker = textMarker;
		}
	}

	public delegate void TextMarkerEventHandler(object sender, TextMarkerEventArgs e);
}
