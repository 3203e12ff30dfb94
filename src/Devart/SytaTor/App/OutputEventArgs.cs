using System;

namespace Devart.SytaTor.App
{
	/// <summary>
	/// Provides data for an output event.
	/// </summary>
	public class OutputEventArgs : EventArgs
	{
		/// <summary>
		/// Values are fixed at construction; the class exposes no setters.
		/// </summary>
		private string _pane;
		private string _text;
		private int _line;

		/// <summary>
		/// Initializes a new instance of the OutputEventArgs class.
		/// </summary>
		/// <param name="pane">Output pane name.</param>
		/// <param name="text">Text to print to pane.</param>
		/// <param name="line">Line number.</param>
		public OutputEventArgs(string pane, string text, int line)
		{
			_pane = pane;
			_text = text;
			this._line = line;
		}

		/// <summary>
		/// Output pane name.
		/// </summary>
		public string Pane
		{
			get { return _pane; }
		}

		/// <summary>
		/// Text to print to output.
		/// </summary>
		public string Text
		{
			get { return _text; }
		}

		/// <summary>
		/// Line number.
		/// </summary>
		public int Line
		{
			get { return this._line; }
		}
	}
}
