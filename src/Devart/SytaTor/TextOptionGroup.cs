/*
 * Holds the persisted text editor settings and the table of element colors, together with the text
 * form that table is stored in. TextElement.Parse turns semicolon-separated
 * name:fore,back,bordered entries into a SortedList keyed by name, TextElement.ToString writes
 * such a list back, and TextElementsConverter routes string conversion through those two so the
 * FontColorsOptions field can be persisted as text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace Devart.SytaTor
{
	public enum IndentStyle
	{
		None,
		Block,
		Smart
	}

	/// <summary>
	/// The "Text" options of the text editors.
	/// </summary>
	internal sealed class TextOptionGroup : OptionGroup
	{
		#region Fields
		/// <summary>
		/// Each DefaultValue repeats the field's initializer; keep the two equal when a default
		/// changes.
		/// </summary>
		[DefaultValue(true), Persistent]
		public bool AutoListMembers = true;
		[DefaultValue(false), Persistent]
		public bool ShowAfterFirstCharTyped = false;
		[DefaultValue(true), Persistent]
		public bool ShowParameterInfo = true;
		[DefaultValue(true), Persistent]
		public bool ShowQuickInfo = true;
		[DefaultValue(false), Persistent]
		public bool VirtualWhitespace = false;
		[DefaultValue(true), Persistent]
		public bool BracketMatching = true;
		[DefaultValue(false), Persistent]
		public bool ShowLineNumbers = false;
		[DefaultValue(true), Persistent]
		public bool ShowIndicatorMargin = true;
		[DefaultValue(true), Persistent]
		public bool ShowVScroll = true;
		[DefaultValue(true), Persistent]
		public bool ShowHScroll = true;
		[DefaultValue(IndentStyle.Smart), Persistent]
		public IndentStyle IndentStyle = IndentStyle.Smart;
		[DefaultValue(4), Persistent]
		public int TabSize = 4;
		[DefaultValue(4), Persistent]
		public int IndentSize = 4;
		[DefaultValue(true), Persistent]
		public bool KeepTabs = true;
		[DefaultValue(false), Persistent]
		public bool ShowWhiteSpaces = false;
		[DefaultValue(false), Persistent]
		public bool WordWrap = false;
		[DefaultValue("Courier New"), Persistent]
		public string FontName = "Courier New";
		[DefaultValue(10f), Persistent]
		public float FontSize = 10f;
		/// <summary>
		/// The colors of the text elements, TextElement by name.
		/// </summary>
		[DefaultValue(TextElement.DefaultElements), Persistent, TypeConverter(typeof(TextElementsConverter))]
		public SortedList FontColorsOptions = TextElement.Parse(TextElement.DefaultElements);
		#endregion
	}

	/// <summary>
	/// The colors of one text element; Bordered draws a frame in the fore color.
	/// </summary>
	public class TextElement
	{
		/// <summary>
		/// Name:fore,back,bordered entries; a color of 0 is no color.
		/// </summary>
		public const string DefaultElements = "Text:-16777216,-1,0;Line Numbers:-16744320,0,0;Select Marker:-16776961,0,1";

		/// <summary>
		/// Color.Empty stands for no color and is stored as 0.
		/// </summary>
		public Color ForeColor;
		public Color BackColor;
		public bool Bordered;

		public TextElement(Color foreColor, Color backColor, bool bordered)
		{
			ForeColor = foreColor;
			BackColor = backColor;
			Bordered = bordered;
		}

		public static SortedList Parse(string text)
		{
			SortedList elements = new SortedList();
			// Empty entries are skipped, so the trailing semicolon that ToString writes reads back
			// cleanly.
			foreach (string entry in text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// The last colon splits the name from the values, so a name may itself contain
				// colons.
				int colon = entry.LastIndexOf(':');
				string[] values = entry.Substring(colon + 1).Split(',');
				// Only "1" sets Bordered, and a repeated name keeps its last entry. An entry
				// without a colon or with fewer than three values throws, as does a value
				// int.Parse cannot read.
				elements[entry.Substring(0, colon)] = new TextElement(ToColor(values[0]), ToColor(values[1]), values[2] == "1");
			}
			return elements;
		}

		public static string ToString(SortedList elements)
		{
			StringBuilder builder = new StringBuilder();
			foreach (DictionaryEntry entry in elements)
			{
				TextElement element = (TextElement)entry.Value;
				// Written with invariant culture in the list's sorted key order; an element with
				// an empty fore color, back color -1 and a border becomes Name:0,-1,1;
				builder.AppendFormat(CultureInfo.InvariantCulture, "{0}:{1},{2},{3};", entry.Key, element.ForeColor.IsEmpty ? 0 : element.ForeColor.ToArgb(),
					element.BackColor.IsEmpty ? 0 : element.BackColor.ToArgb(), element.Bordered ? 1 : 0);
			}
			return builder.ToString();
		}

		private static Color ToColor(string value)
		{
			int argb = int.Parse(value, CultureInfo.InvariantCulture);
			// Zero maps to Color.Empty, so a color whose ARGB value is 0 is written as 0 and reads
			// back as Empty.
			return argb == 0 ? Color.Empty : Color.FromArgb(argb);
		}
	}

	/// <summary>
	/// Converts the text element colors to and from their text form.
	/// </summary>
	public class TextElementsConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The culture argument is not used; Parse always reads invariant integers.
			return value is string ? TextElement.Parse((string)value) : base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only a SortedList converts to a string; every other request goes to the base
			// converter.
			return destinationType == typeof(string) && value is SortedList ? TextElement.ToString((SortedList)value) : base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
