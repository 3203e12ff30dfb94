/*
 * Options page that edits the editor font name, the font size and the per-element colors and
 * border flag of the Text option group. LoadToControls opens the group for editing and fills the
 * controls from a copy of its element table, and the color buttons and the border check box change
 * that copy through SelectedElement. ApplyChanges writes the font and the copy back and commits
 * the group, while DiscardChanges ends the edit without saving, so one of the two must follow each
 * LoadToControls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// Options page for the editor font and the colors of the text elements, held in the "Text"
	/// option group.
	/// </summary>
	public class TextEditorFontColorsOptions : BaseOptionsControl
	{
		private ComboBox cbFont;
		private NumericUpDown edSize;
		private ListBox lbElements;
		private Button btnForeColor;
		private Button btnBackColor;
		private CheckBox chkBordered;
		private TextOptionGroup options;
		/// <summary>
		/// Element name to TextElement, filled by LoadToControls; the list box items are exactly
		/// its keys, so every selected item finds an entry.
		/// </summary>
		private SortedList elements;

		public TextEditorFontColorsOptions()
		{
			Label lbFont = new Label();
			Label lbSize = new Label();
			Label lbElementsCaption = new Label();
			cbFont = new ComboBox();
			edSize = new NumericUpDown();
			lbElements = new ListBox();
			btnForeColor = new Button();
			btnBackColor = new Button();
			chkBordered = new CheckBox();
			lbFont.Text = "&Font:";
			lbFont.SetBounds(8, 8, 200, 16);
			cbFont.SetBounds(8, 26, 220, 21);
			cbFont.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (FontFamily family in FontFamily.Families)
				cbFont.Items.Add(family.Name);
			lbSize.Text = "&Size:";
			lbSize.SetBounds(240, 8, 60, 16);
			edSize.SetBounds(240, 26, 60, 21);
			edSize.Minimum = 6;
			edSize.Maximum = 72;
			lbElementsCaption.Text = "&Display items:";
			lbElementsCaption.SetBounds(8, 56, 200, 16);
			lbElements.SetBounds(8, 74, 220, 150);
			lbElements.SelectedIndexChanged += delegate { UpdateButtons(); };
			btnForeColor.Text = "Item &foreground...";
			btnForeColor.SetBounds(240, 74, 150, 24);
			btnForeColor.Click += delegate { PickColor(true); };
			btnBackColor.Text = "Item &background...";
			btnBackColor.SetBounds(240, 104, 150, 24);
			btnBackColor.Click += delegate { PickColor(false); };
			chkBordered.Text = "&Bordered";
			chkBordered.SetBounds(240, 134, 150, 20);
			// When UpdateButtons changes Checked for a newly selected element, this handler fires
			// and writes that element's own value back, leaving it unchanged.
			chkBordered.CheckedChanged += delegate { if (SelectedElement != null) SelectedElement.Bordered = chkBordered.Checked; };
			Controls.AddRange(new Control[] { lbFont, cbFont, lbSize, edSize, lbElementsCaption, lbElements, btnForeColor, btnBackColor, chkBordered });
		}

		private TextElement SelectedElement
		{
			get { return lbElements.SelectedItem == null ? null : (TextElement)elements[lbElements.SelectedItem]; }
		}

		public override void LoadToControls()
		{
			options = (TextOptionGroup)ServiceManager.Options.StartEditGroup("Text");
			// A copy is edited, so Cancel leaves the group's list untouched.
			elements = new SortedList();
			foreach (DictionaryEntry entry in options.FontColorsOptions)
			{
				TextElement element = (TextElement)entry.Value;
				elements[entry.Key] = new TextElement(element.ForeColor, element.BackColor, element.Bordered);
			}
			// a font not installed here is still offered, so OK keeps it
			if (!cbFont.Items.Contains(options.FontName))
				cbFont.Items.Add(options.FontName);
			cbFont.SelectedItem = options.FontName;
			// Clamped because NumericUpDown rejects a Value outside 6 to 72: a stored size of 100
			// shows as 72 and one of 4 shows as 6.
			edSize.Value = Math.Max(edSize.Minimum, Math.Min(edSize.Maximum, (decimal)options.FontSize));
			lbElements.Items.Clear();
			foreach (string name in elements.Keys)
				lbElements.Items.Add(name);
			// Selecting the first item enables the color buttons; an empty table leaves them
			// disabled.
			if (lbElements.Items.Count > 0)
				lbElements.SelectedIndex = 0;
			UpdateButtons();
		}

		public override void ApplyChanges()
		{
			// With no font selected the previous FontName is kept.
			if (cbFont.SelectedItem != null)
				options.FontName = (string)cbFont.SelectedItem;
			options.FontSize = (float)edSize.Value;
			// The edited copy replaces the group's table only here.
			options.FontColorsOptions = elements;
			ServiceManager.Options.FinishEditGroup("Text", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup("Text", false);
		}

		private void UpdateButtons()
		{
			TextElement element = SelectedElement;
			btnForeColor.Enabled = btnBackColor.Enabled = chkBordered.Enabled = element != null;
			if (element == null)
				return;
			// An empty color, meaning no color, is shown in the system control color.
			btnForeColor.BackColor = element.ForeColor.IsEmpty ? SystemColors.Control : element.ForeColor;
			btnBackColor.BackColor = element.BackColor.IsEmpty ? SystemColors.Control : element.BackColor;
			chkBordered.Checked = element.Bordered;
		}

		private void PickColor(bool foreground)
		{
			// Reached only with a selection, since UpdateButtons disables both color buttons when
			// none is selected.
			TextElement element = SelectedElement;
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = foreground ? element.ForeColor : element.BackColor;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				if (foreground)
					element.ForeColor = dialog.Color;
				else
					element.BackColor = dialog.Color;
			}
			// Refreshes the button swatches so the newly picked color shows.
			UpdateButtons();
		}
	}
}
