/*
 * Pairs a command with up to two shortcuts for a shortcut table, stores them as a Shortcut XML
 * element and formats them as text. A static KeysConverter, created on first use by ReadXml or
 * FormatKey, also supplies the Ctrl, Shift and Alt names used in description mode; plain mode
 * produces the XML attribute values.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Devart.SytaTor;

internal class ShortcutEntry : IShortcutTableEntry
{
	#region Fields


	/// <summary>
	/// Null until InitializeMetrics runs; its null check shows whether the modifier names are set.
	/// </summary>
	private static KeysConverter Converter;

	private static string altDescription;
	private static string ctrlDescription;
	private static string shiftDescription;

	private ICommand command;
	private Shortcut firstShortcut;
	private Shortcut secondShortcut;

	private IShortcutTable table;

	#endregion


	#region Ctor

	public ShortcutEntry(IShortcutTable table)
	{
		this.table = table;
	}

	public ShortcutEntry(ICommand command, Shortcut firstShortcut, Shortcut secondShortcut, IShortcutTable table)
	{
		this.command = command;
		this.firstShortcut = firstShortcut;
		this.secondShortcut = secondShortcut;
		this.table = table;
	}

	#endregion


	#region IShortcutTableEntry Members

	public ICommand Command
	{
		get { return command; }
	}

	public Shortcut FirstKey
	{
		get { return firstShortcut; }
	}

	public void SetFirstKey(Shortcut value)
	{
		firstShortcut = value;
	}

	public Shortcut SecondKey
	{
		get { return secondShortcut; }
	}

	public void SetSecondKey(Shortcut value)
	{
		secondShortcut = value;
	}

	public IShortcutTable Table
	{
		get { return table; }
	}

	#endregion


	#region ICloneable Members

	public object Clone()
	{
		return new ShortcutEntry(command, firstShortcut, secondShortcut, table);
	}

	#endregion


	#region Internal Methods

	public bool ReadXml(XmlReader reader)
	{
		string commandName = reader.GetAttribute("Name");
		string groupName = reader.GetAttribute("Group");
		// A missing command leaves command null, which makes ReadXml return false.
		command = ServiceManager.Commands.FindCommand(commandName, groupName);

		string str = reader.GetAttribute("FirstKey");
		// SecondKey is read only when FirstKey exists; a missing attribute leaves the field as it
		// was, Shortcut.None for an entry built from a table alone.
		if (str != null)
		{
			if (Converter == null)
				InitializeMetrics();

			firstShortcut = (Shortcut)Converter.ConvertFromString(str);
			str = reader.GetAttribute("SecondKey");
			if (str != null)
				secondShortcut = (Shortcut)Converter.ConvertFromString(str);
		}
		reader.Read();
		return (command != null && firstShortcut != Shortcut.None);
	}

	public void WriteXml(XmlWriter writer)
	{
		writer.WriteStartElement("Shortcut");

		writer.WriteAttributeString("Name", command.Name);
		writer.WriteAttributeString("Group", command.Group);
		writer.WriteAttributeString("FirstKey", FormatKey((Keys)firstShortcut, false));
		// SecondKey is written only when set; ReadXml accepts its absence.
		if (secondShortcut != Shortcut.None)
			writer.WriteAttributeString("SecondKey", FormatKey((Keys)secondShortcut, false));
		writer.WriteEndElement();
	}
	
	public override string ToString()
	{
		// Builds the first key, a comma and the second key, then the context in parentheses.
		string buffer = FormatKey((Keys)firstShortcut, true);
		if (secondShortcut != Shortcut.None)
			buffer += ", " + FormatKey((Keys)secondShortcut, true);

        string context = Table.ContextName;
        IShortcutContext cntx = null;
        // The context's display name replaces the raw name only when the command bar service is
        // loaded and the context is found.
        if (ServiceManager.IsServiceLoaded(typeof(ICommandBarService)))
            cntx = ServiceManager.Shortcuts.Contexts[context];

        if (cntx != null)
            context = cntx.DisplayName;				
		
		buffer += " (" + context + ")";

		return buffer;
	}
	#endregion


	public static string FormatKey(Keys key, bool description)
	{
		string keys = "";

		if (key == Keys.None)
			return keys;

		if (Converter == null)
			InitializeMetrics();

		// Modifiers are appended in the fixed order Ctrl, Shift, Alt, joined by '+':
		// Control|Shift|F5 in plain mode gives Control+Shift+F5.
		if ((key & Keys.Control) != 0 || key == Keys.ControlKey)
			keys = description ? ctrlDescription : Keys.Control.ToString();

		if ((key & Keys.Shift) != 0 || key == Keys.ShiftKey)
		{
			keys += keys != "" ? "+" : "";
			keys += description ? shiftDescription : Keys.Shift.ToString();
		}

		if ((key & Keys.Alt) != 0 || key == Keys.Alt)
		{
			keys += keys != "" ? "+" : "";
			keys += description ? altDescription : Keys.Alt.ToString();
		}

		key = (key & Keys.KeyCode);
		if (key != Keys.None)
		{
			keys += keys != "" ? "+" : "";

			// In description mode the period key shows as '.' instead of the converter's text.
			if (key == Keys.OemPeriod && description)
				keys += ".";
			else
				keys += description ? Converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, key) : key.ToString();
		}

		return keys;
	}


	private static void InitializeMetrics()
	{
		// Converter must be assigned before GetShortcutPart, which reads it.
		Converter = new KeysConverter();

		altDescription = GetShortcutPart(Keys.Alt);
		ctrlDescription = GetShortcutPart(Keys.Control);
		shiftDescription = GetShortcutPart(Keys.Shift);
	}

	private static string GetShortcutPart(Keys key)
	{
		string str = Converter.ConvertToString(key);
		// Keeps only the text before the first '+', dropping whatever the converter appends after
		// the modifier name.
		int n = str.IndexOf('+');
		if (n == -1)
			return str;

		return str.Substring(0, n);
	}
}
