using System;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Editor;

namespace Devart.SytaTor
{
	/// <summary>
	/// Incremental search in an editor: typed characters extend the search text and the next match
	/// from the start point is selected; Backspace shortens the text; the search ends on a moving or
	/// command key, a click or loss of focus.
	/// </summary>
	internal class IncrementalSearchHelper
	{
		private CodeEditor editor;
		private bool reverse;
		private string text = string.Empty;
		/// <summary>
		/// Typing and Backspace always search from here, so a shortened text can match again at an
		/// earlier place.
		/// </summary>
		private int startOffset;

		public IncrementalSearchHelper(CodeEditor editor)
		{
			this.editor = editor;
		}

		public void StartIncrementalSearch(bool reverse)
		{
			this.reverse = reverse;
			startOffset = editor.Source.TextPointToAbsolutePosition(editor.Position);
			editor.KeyDown += OnKeyDown;
			editor.KeyPress += OnKeyPress;
			editor.MouseDown += OnStop;
			editor.LostFocus += OnStop;
			ShowStatus(true);
		}

		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			// Backspace and other control characters also arrive here; OnKeyDown handles them
			// instead.
			if (char.IsControl(e.KeyChar))
				return;
			text += e.KeyChar;
			Search(startOffset);
			e.Handled = true;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Back)
			{
				if (text.Length > 0)
					text = text.Substring(0, text.Length - 1);
				Search(startOffset);
			}
			else if (e.KeyCode == Keys.I && e.Control && text.Length > 0)
			{
				// Ctrl+I goes on to the next match.
				reverse = e.Shift;
				// A reverse search starts from the start of the selection and a forward one from
				// the caret at the match end, so the current match is not found again.
				Search(editor.Source.TextPointToAbsolutePosition(reverse ? editor.Selection.SelectionRect.Location : editor.Position));
			}
			else if (e.Control || e.Alt || e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab
				|| e.KeyCode == Keys.Delete || (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down))
			{
				// typed characters go on in OnKeyPress; commands and moves end the search
				if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Menu)
					return;
				Stop();
				// Only Escape and Enter are swallowed; other keys that end the search still act in
				// the editor.
				if (e.KeyCode != Keys.Escape && e.KeyCode != Keys.Enter)
					return;
			}
			else
				return;
			e.Handled = true;
		}

		private void OnStop(object sender, EventArgs e)
		{
			Stop();
		}

		private void Search(int offset)
		{
			// Empty text counts as found, so the status bar shows no "(not found)" and the
			// selection is left as it is.
			bool found = text.Length == 0;
			if (!found)
			{
				FindReplaceUtils utils = new FindReplaceUtils(text, editor.Text, reverse ? TextSearchOptions.SearchReverse : TextSearchOptions.None, null);
				utils.StartOffset = offset;
				ITextAddress address = utils.GetFirst();
				found = address != null;
				if (found)
				{
					Point start = editor.Source.AbsolutePositionToTextPoint(address.StartOffset);
					Point end = editor.Source.AbsolutePositionToTextPoint(address.EndOffset);
					editor.Selection.SetSelection(SelectionType.Stream, start, end);
					editor.Position = end;
					editor.MakeVisible(start, false);
				}
			}
			ShowStatus(found);
		}

		private void ShowStatus(bool found)
		{
			string status = (reverse ? "Reverse Incremental Search: " : "Incremental Search: ") + text;
			if (found)
				ServiceManager.StatusBar.SetText(status);
			else
				ServiceManager.StatusBar.SetText(status + " (not found)", SystemColors.HighlightText, SystemColors.Highlight);
		}

		private void Stop()
		{
			editor.KeyDown -= OnKeyDown;
			editor.KeyPress -= OnKeyPress;
			editor.MouseDown -= OnStop;
			editor.LostFocus -= OnStop;
			ServiceManager.StatusBar.SetText(string.Empty);
		}
	}
}
