/*
 * Event argument classes that carry data between the editor and its event handlers through public,
 * writable fields. Several carry a Handled flag that a handler sets to stop further processing.
 * The classes without constructors start with default field values, so Handled is false and
 * reference fields are null until someone assigns them.
 */
using System;

namespace VelneNo.Editor
{
	/// <summary>
	/// Represents the args of URL jump.
	/// </summary>
	public class UrlJumpEventArgs : EventArgs
	{
		/// <summary>
		/// The text of URL to jump.
		/// </summary>
		public string Text;
		/// <summary>
		/// True, if this event is handled and no further processing is required.
		/// </summary>
		public bool Handled;

		/// <summary>
		/// Initailzes a class instance.
		/// </summary>
		/// <param name="text">The text to be assigned to Text property</param>
		/// <param name="handled">The handled flag</param>
		public UrlJumpEventArgs(string text, bool handled)
		{
			// The text is stored as given, with no check, so a null or empty string reaches
			// handlers unchanged.
			Text = text;
			// A caller can pass true here to mark the jump as already handled before any handler
			// runs.
			Handled = handled;
		}
	}

	/// <summary>
	/// Represents the arguments of a CustomDraw event handler.
	/// </summary>
	public class CustomDrawEventArgs : EventArgs
	{
		/// <summary>
		/// The text editor's painter.
		/// </summary>
		public Common.IPainter Painter;
		/// <summary>
		/// The draw stage.
		/// </summary>
		public DrawStage DrawStage;
		/// <summary>
		/// The text drawing state.
		/// </summary>
		public DrawState DrawState;
		/// <summary>
		/// The drawing rectangle.
		/// </summary>
		public System.Drawing.Rectangle Rect;
		/// <summary>
		/// The additional drawing info.
		/// </summary>
		public DrawInfo DrawInfo;
		/// <summary>
		/// True, if this event is handled and no further processing is required.
		/// </summary>
		public bool Handled;
	}

	/// <summary>
	/// Represents the arguments passed to the TextEditor's read formatted text event handler.
	/// </summary>
	public class ReadFormattedTextEventArgs : EventArgs
	{
		/// <summary>
		/// The text string.
		/// </summary>
		public string Text;
		/// <summary>
		/// The text's foreground color.
		/// </summary>
		public System.Drawing.Color ForeColor;
		/// <summary>
		/// The text's background color.
		/// </summary>
		public System.Drawing.Color BackColor;
		/// <summary>
		/// The text's font style.
		/// </summary>
		public System.Drawing.FontStyle FontStyle;
		/// <summary>
		/// Any user data.
		/// </summary>
		public object UserData;
	}

	/// <summary>
	/// Represents the arguments of KeyPreview events.
	/// </summary>
	public class KeyPreviewEventArgs : EventArgs
	{
		/// <summary>
		/// The processed window message.
		/// </summary>
		public System.Windows.Forms.Message Message;
		/// <summary>
		/// True, if this event is handled and no further processing is required.
		/// </summary>
		public bool Handled;

		/// <summary>
		/// Initializes a class instance.
		/// </summary>
		/// <param name="m">The event message.</param>
		public KeyPreviewEventArgs(System.Windows.Forms.Message m)
		{
			// Message is a struct, so this field holds a copy; a handler's changes reach the
			// sender only if it reads the field back. Handled is not set here and starts false.
			Message = m;
		}
	}

	/// <summary>
	/// Represents the arguments passed to some rule-related events.
	/// </summary>
	public class RulerEventArgs : EventArgs
	{
		/// <summary>
		/// The rule.
		/// </summary>
		public object Object;

		/// <summary>
		/// Initializes a class instance.
		/// </summary>
		/// <param name="obj">The object value.</param>
		public RulerEventArgs(object obj)
		{
			// The value is stored without a null check, and because it is typed as object,
			// handlers must cast it to the type they expect.
			Object = obj;
		}
	}
}
