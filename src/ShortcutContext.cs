/*
 * Resolves keyboard shortcuts to commands for one named shortcut table of the manager's active
 * scheme. LoadShortcuts rebuilds both lookup tables. Single keys and chord first keys share one
 * table, where a chord prefix maps to the "Group" marker; full chords live in a second table keyed
 * by both keys packed into a long.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Devart.SytaTor;

internal class ShortcutContext : IShortcutContext
{
	string _name;
	string _displayName;
	ShortcutManager _shell;

	private Hashtable _singleKeyTable = new Hashtable();
	private Hashtable _doubleKeyTable = new Hashtable();

	public ShortcutContext(string name, string displayName, ShortcutManager shell)
	{
		_name = name;
		_displayName = displayName;
		_shell = shell;
	}

	public string Name
	{
		get { return _name; }
	}

	public void SetName(string name)
	{
		_name = name;
	}

	public string DisplayName
	{
		get { return _displayName; }
	}

	public void SetDisplayName(string displayName)
	{
		_displayName = displayName;
	}

	public ICommand GetCommand(Shortcut firstShortcut, out bool groupShortcut)
	{
		// Keys are always boxed as long, since a Hashtable would not match a boxed int against a
		// boxed long.
		object shortcut = _singleKeyTable[(long)(int)firstShortcut];
		groupShortcut = (shortcut is string && (string)shortcut == "Group");
		return shortcut as ICommand;
	}

	public ICommand GetChordCommand(Shortcut firstShortcut, Shortcut secondShortcut)
	{
		long keys = (int)firstShortcut;
		long keys2 = (int)secondShortcut;
		// The first key fills the low 32 bits and the second the high 32. For example, first
		// 0x20041 and second 0x44 give 0x4400020041.
		keys |= keys2 << 32;
		object command = _doubleKeyTable[keys];
		return command as ICommand;
	}

	public void LoadShortcuts()
	{
		_singleKeyTable.Clear();
		_doubleKeyTable.Clear();

		IShortcutTable shortcuts = _shell.ActiveScheme.ShortcutTables[_name];
		if (shortcuts != null)
		{
			for (int i = 0; i < shortcuts.Count; i++)
			{
				if (shortcuts[i].SecondKey == Shortcut.None)
				{
					// The first binding for a key wins. If a single-key command already exists, a
					// chord starting with that key gets no "Group" marker, so GetCommand returns
					// that command instead.
					if (!_singleKeyTable.Contains((long)(int)shortcuts[i].FirstKey))
						_singleKeyTable.Add((long)(int)shortcuts[i].FirstKey, shortcuts[i].Command);
				}
				else
				{
					long key1 = (int)shortcuts[i].FirstKey;
					long key2 = (int)shortcuts[i].SecondKey;
					if (!_singleKeyTable.Contains(key1))
						_singleKeyTable.Add(key1, "Group");
					// A chord repeated in the table makes Hashtable.Add throw ArgumentException.
					_doubleKeyTable.Add(key1 | key2 << 32, shortcuts[i].Command);
				}
			}
		}
	}

	public override string ToString()
	{
		return _displayName;
	}
}
