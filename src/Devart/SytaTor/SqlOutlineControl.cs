using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// The outline of a SQL document for the Document Outline window: one item per statement (the
	/// text between semicolons), shown by its first line; a click puts the caret on that line.
	/// </summary>
	internal sealed class SqlOutlineControl : ListBox
	{
		private ITextEditor editor;

		public SqlOutlineControl(ITextEditor editor)
		{
			this.editor = editor;
			IntegralHeight = false;
			BorderStyle = BorderStyle.None;
			editor.TextChanged += delegate { Fill(); };
			Fill();
		}

		/// <summary>
		/// Lists the statements; an item's value is the line where its text starts.
		/// </summary>
		public void Fill()
		{
			BeginUpdate();
			Items.Clear();
			bool inStatement = false;
			for (int line = 0; line < editor.LinesCount; line++)
			{
				string text = editor.GetLine(line);
				if (!inStatement && text.Trim().Trim(';').Length > 0)
				{
					Items.Add(new Statement(text.Trim(), line));
					inStatement = true;
				}
				if (inStatement && text.TrimEnd().EndsWith(";"))
					inStatement = false;
			}
			EndUpdate();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			Statement statement = SelectedItem as Statement;
			if (statement == null)
				return;
			editor.CaretPosition = new Point(0, statement.Line);
			((Control)editor).Focus();
		}

		private sealed class Statement
		{
			public readonly string Text;
			public readonly int Line;

			public Statement(string text, int line)
			{
				Text = text;
				Line = line;
			}

			public override string ToString()
			{
				return Text;
			}
		}
	}
}
