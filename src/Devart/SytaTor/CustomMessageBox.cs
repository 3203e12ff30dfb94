/*
 * Builds a modal dialog by hand from an optional system icon, a label of the size the caller gives
 * and a row of buttons centred beneath it. Each button stores its own index as the result and then
 * closes the form. GetStringSize and GetScreenWidth measure in the same font, and a caller can use
 * them to choose textSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// A message box with buttons of any text; Show returns the index of the button pressed.
	/// </summary>
	internal static class CustomMessageBox
	{
		private const int Margin = 12;
		private const int ButtonHeight = 23;

		/// <summary>
		/// Shows the box; closing it without a button gives cancelButton. The text area has the
		/// given size.
		/// </summary>
		public static int Show(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts,
			int defaultButton, int cancelButton, MessageBoxIcon icon, Size textSize)
		{
			using (Form form = new Form())
			{
				form.Text = caption;
				form.Font = WinUtils.FontTahoma;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
				int left = Margin;
				Icon image = GetIcon(icon);
				if (image != null)
				{
					PictureBox picture = new PictureBox();
					picture.Image = image.ToBitmap();
					picture.SetBounds(Margin, Margin, 32, 32);
					form.Controls.Add(picture);
					left += 32 + Margin;
				}
				Label text = new Label();
				text.Text = message;
				// The label is at least 32 pixels tall, so it never ends above the bottom edge of
				// the icon.
				text.SetBounds(left, Margin, textSize.Width, Math.Max(textSize.Height, 32));
				form.Controls.Add(text);

				int result = cancelButton;
				int buttonsWidth = 0;
				Button[] buttons = new Button[buttonTexts.Length];
				for (int i = 0; i < buttonTexts.Length; i++)
				{
					// Each handler captures this per-iteration copy; capturing the shared loop
					// variable i would give every button the final loop value.
					int index = i;
					buttons[i] = new Button();
					buttons[i].Text = buttonTexts[i];
					buttons[i].Width = Math.Max(75, TextRenderer.MeasureText(buttonTexts[i], form.Font).Width + 16);
					buttons[i].Height = ButtonHeight;
					buttons[i].Click += delegate { result = index; form.Close(); };
					// Each button adds a 6-pixel gap, and the trailing gap is subtracted again
					// wherever the row width is used.
					buttonsWidth += buttons[i].Width + 6;
				}
				// Example: with an icon, left is 56; with a text width of 200 and two buttons 75
				// wide, buttonsWidth is 162, so width = max(256, 156 + 12) + 12 = 268, and the row
				// starts at x = (268 - 162 + 6) / 2 = 56.
				int width = Math.Max(left + textSize.Width, buttonsWidth - 6 + Margin) + Margin;
				int top = text.Bottom + Margin;
				int x = (width - buttonsWidth + 6) / 2;
				foreach (Button button in buttons)
				{
					button.Location = new Point(x, top);
					x += button.Width + 6;
					form.Controls.Add(button);
				}
				form.ClientSize = new Size(width, top + ButtonHeight + Margin);
				// An out-of-range defaultButton, such as -1, leaves the dialog without an accept
				// button or preset focus.
				if (defaultButton >= 0 && defaultButton < buttons.Length)
				{
					form.AcceptButton = buttons[defaultButton];
					form.ActiveControl = buttons[defaultButton];
				}
				// F1 help is wired only when a keyword is given, and the event counts as handled
				// only if the helper reports that it showed help.
				if (!string.IsNullOrEmpty(helpKeyword))
					form.HelpRequested += delegate(object sender, HelpEventArgs e) { e.Handled = MiscUtils.ShowHelpFromF1Keyword(helpKeyword); };
				form.ShowDialog(owner);
				return result;
			}
		}

		public static int GetScreenWidth()
		{
			// Two thirds of the primary screen's working width; for example, a working area 1800
			// wide gives 1200.
			return Screen.PrimaryScreen.WorkingArea.Width * 2 / 3;
		}

		/// <summary>
		/// The size of the text in the font of the box.
		/// </summary>
		public static Size GetStringSize(string text)
		{
			return TextRenderer.MeasureText(text ?? string.Empty, WinUtils.FontTahoma);
		}

		private static Icon GetIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Error:
					return SystemIcons.Error;
				case MessageBoxIcon.Warning:
					return SystemIcons.Warning;
				case MessageBoxIcon.Question:
					return SystemIcons.Question;
				case MessageBoxIcon.Information:
					return SystemIcons.Information;
				default:
					return null;
			}
		}
	}
}
