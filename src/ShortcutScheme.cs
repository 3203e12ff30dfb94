/*
 * Holds one named keyboard shortcut scheme as a set of per-context shortcut tables, and moves it
 * between XML, a user file under the shell's config folder and an embedded assembly resource. Load
 * tries the user file first. It falls back to the resource when the file is missing, fails to read
 * (if a resource is set) or declines to load. After a resource load it merges in each child
 * scheme, loaded in default mode. AssignCommandShortcut and RemoveCommandShortcut resolve the
 * command through the command service and edit only the table for the given context. SaveToFile
 * writes the XML and, when this scheme is the manager's active one, reloads the matching contexts.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Devart.SytaTor;

internal class ShortcutScheme : IShortcutScheme
{
	private string name;

	private string displayName;

	private ShortcutManager manager;

	private ShortcutTableCollection shortcutTables;

	private string filePath;

	/// <summary>
	/// Used together with resourceName by GetResourceStream; while either is null there is no
	/// resource fallback, and Load rethrows user-file read errors.
	/// </summary>
	private string assemblyPath = null;

	private string resourceName = null;

	/// <summary>
	/// Set to true only after a successful user-file load with loadDefault false; a resource load
	/// resets it to false.
	/// </summary>
	private bool isDefault = false;

	private Guid schemeId = Guid.Empty;

	/// <summary>
	/// Each child is loaded with Load(true) and merged into this scheme after a resource load;
	/// Unload clears their tables as well.
	/// </summary>
	private ArrayList childSchemes = new ArrayList();

	private int order = -1;

	/// <summary>
	/// This constructor leaves name and filePath null; only the other constructor derives the file
	/// path.
	/// </summary>
	public ShortcutScheme(ShortcutManager manager)
	{
		this.manager = manager;
		shortcutTables = new ShortcutTableCollection(this);
	}

	public ShortcutScheme(ShortcutManager manager, string name, string displayName, int order, Guid schemeId)
		: this(manager)
	{
		this.name = name;
		this.displayName = displayName;
		// For a name "Classic" the path becomes ConfigFolder\ShortcutSchemes\Classic.xml.
		filePath = Path.Combine(Path.Combine(ServiceManager.Shell.ConfigFolder, "ShortcutSchemes"), name + ".xml");
		this.order = order;
		this.schemeId = schemeId;
	}

	public string Name => name;

	public string DisplayName => displayName;

	public IShortcutTableCollection ShortcutTables => shortcutTables;

	public ArrayList GetChildSchemes() => childSchemes;

	public Guid GetSchemeId() => schemeId;

	public int GetOrder() => order;

	public string GetResourceName() => resourceName;

	public string GetAssemblyPath() => assemblyPath;

	public bool IsDefault() => isDefault;

	public void SetName(string value)
	{
		name = value;
	}

	public void SetSchemeName(string value)
	{
		name = value;
	}

	public void SetResourceLocation(string assemblyPath, string resourceName)
	{
		this.assemblyPath = assemblyPath;
		this.resourceName = resourceName;
	}

	public override string ToString()
	{
		return DisplayName;
	}

	/// <summary>
	/// An unknown command makes this a no-op, and a missing context table is created. If an entry
	/// already uses this key pair, it is replaced only when bound to another command. Otherwise any
	/// entries matching the keys are removed before the new binding is added.
	/// </summary>
	public void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
	{
		ICommandService commands = ServiceManager.Commands;
		ICommand command = commands.FindCommand(commandName, commandGroup);
		if (command != null)
		{
			IShortcutTableEntry shortcutTableEntry = null;
			ShortcutTable shortcutTable = shortcutTables.FindTableByContext(context) as ShortcutTable;
			if (shortcutTable == null)
			{
				shortcutTable = shortcutTables.Add(context) as ShortcutTable;
			}
			else
			{
				shortcutTableEntry = shortcutTable.FindEntry(firstKey, secondKey);
			}
			if (shortcutTableEntry != null)
			{
				if (shortcutTableEntry.Command != command)
				{
					shortcutTable.RemoveEntry(shortcutTableEntry);
					shortcutTable.AddEntry(command, firstKey, secondKey);
				}
			}
			else
			{
				shortcutTable.RemoveEntriesByKeys(firstKey, secondKey);
				shortcutTable.AddEntry(command, firstKey, secondKey);
			}
		}
	}

	/// <summary>
	/// Removes the binding only when the entry at these keys points to this same command; an
	/// unknown command, a missing table or a binding to another command leave the scheme unchanged.
	/// </summary>
	public void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey)
	{
		ICommandService commands = ServiceManager.Commands;
		ICommand command = commands.FindCommand(commandName, commandGroup);
		if (command == null)
		{
			return;
		}
		ShortcutTable shortcutTable = shortcutTables.FindTableByContext(context) as ShortcutTable;
		if (shortcutTable != null)
		{
			IShortcutTableEntry findEntry = shortcutTable.FindEntry(firstKey, secondKey);
			if (findEntry != null && findEntry.Command == command)
			{
				shortcutTable.RemoveEntry(findEntry);
			}
		}
	}

	/// <summary>
	/// Gathers conflicting entries from every context table into one list, then copies them into a
	/// typed array; an empty array means no conflicts.
	/// </summary>
	public IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey)
	{
		ArrayList arrayList = new ArrayList();
		foreach (ShortcutTable shortcutTable in shortcutTables)
		{
			shortcutTable.CollectConflicts(arrayList, firstKey, secondKey);
		}
		IShortcutTableEntry[] array = new IShortcutTableEntry[arrayList.Count];
		int i = 0;
		while (i < arrayList.Count)
		{
			array[i] = (IShortcutTableEntry)arrayList[i];
			int num = i + 1;
			i = num;
		}
		return array;
	}

	/// <summary>
	/// Returns false only when the file exists and its root element has Default equal to "false",
	/// ignoring case; a missing or unreadable file, or any other value, returns true.
	/// </summary>
	internal bool HasUserFile()
	{
		try
		{
			if (File.Exists(filePath))
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(filePath))
				{
					try
					{
						xmlTextReader.MoveToContent();
						string attribute = xmlTextReader.GetAttribute("Default");
						if (string.Compare("false", attribute, true) == 0)
						{
							return false;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	private Stream GetResourceStream()
	{
		if (resourceName == null || assemblyPath == null)
		{
			return null;
		}
		Assembly assembly = null;
		try
		{
			// With the "BDS" shell and an existing file, the assembly is loaded from that path;
			// otherwise assemblyPath is passed to Assembly.Load as an assembly name.
			if (ServiceManager.Shell.IdeType == "BDS" && File.Exists(assemblyPath))
			{
				assembly = Assembly.LoadFrom(assemblyPath);
			}
			else
			{
				assembly = Assembly.Load(assemblyPath);
			}
		}
		catch (Exception)
		{
		}
		// A failed load yields null, and GetManifestResourceStream also returns null when the
		// resource is absent, so callers must handle null.
		if (assembly == null)
		{
			return null;
		}
		return assembly.GetManifestResourceStream(resourceName);
	}

	public bool DeleteFile()
	{
		bool result = true;
		try
		{
			File.Delete(filePath);
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}

	public bool ReadFromStream(Stream source, bool loadDefault)
	{
		XmlTextReader xmlTextReader = new XmlTextReader(source);
		// MoveToContent places the reader on the root element so the KeyMapping check below sees
		// it.
		xmlTextReader.MoveToContent();
		return ReadXmlWithDefault(xmlTextReader, loadDefault);
	}

	public bool ReadXml(XmlReader reader)
	{
		return ReadXmlWithDefault(reader, false);
	}

	public bool ReadXmlWithDefault(XmlReader reader, bool loadDefault)
	{
		// Tables are cleared before validation, so a failed or declined read leaves the scheme
		// empty or partly filled.
		shortcutTables.Clear();
		if (!reader.IsStartElement("KeyMapping"))
		{
			throw new XmlException("Wrong keyboard mapping scheme format.");
		}
		displayName = reader.GetAttribute("DisplayName");
		if (displayName == null)
		{
			displayName = name;
		}
		string attribute = reader.GetAttribute("Version");
		if (string.Compare(attribute, ShortcutManager.SchemeVersion, StringComparison.CurrentCulture) != 0)
		{
			throw new Exception("Wrong version number. Default shortcuts were loaded");
		}
		// In default mode a file not marked Default="true" is declined with false, letting Load
		// fall back to the resource.
		if (loadDefault && string.Compare("true", reader.GetAttribute("Default"), StringComparison.OrdinalIgnoreCase) != 0)
		{
			return false;
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return false;
		}
		reader.ReadStartElement();
		while (reader.IsStartElement("ShortcutTable"))
		{
			ShortcutTable shortcutTable = new ShortcutTable(this, "");
			shortcutTable.ReadXml(reader);
			((IList)shortcutTables).Add(shortcutTable);
		}
		// The end tag is consumed only if the reader stopped on it, leaving the reader after the
		// KeyMapping element.
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			reader.ReadEndElement();
		}
		return true;
	}

	public void WriteToStream(Stream destination, bool isDefault)
	{
		XmlTextWriter xmlTextWriter = new XmlTextWriter(destination, Encoding.UTF8);
		try
		{
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.WriteStartDocument(false);
			WriteToXmlWithDefault(xmlTextWriter, isDefault);
			xmlTextWriter.Flush();
		}
		finally
		{
			// XmlTextWriter.Close also closes the destination stream.
			xmlTextWriter.Close();
		}
	}

	public void WriteToXmlWithDefault(XmlWriter writer, bool isDefault)
	{
		writer.WriteStartElement("KeyMapping");
		writer.WriteAttributeString("DisplayName", displayName);
		writer.WriteAttributeString("Version", ShortcutManager.SchemeVersion);
		// bool.ToString yields "True" or "False"; the readers compare case-insensitively, so these
		// round-trip.
		writer.WriteAttributeString("Default", isDefault.ToString());
		// Sorting by context name gives a stable table order in the file; two tables with the same
		// context name would make SortedList.Add throw.
		SortedList sortedList = new SortedList();
		for (int i = 0; i < shortcutTables.Count; i++)
		{
			sortedList.Add(shortcutTables[i].ContextName, shortcutTables[i]);
		}
		foreach (ShortcutTable shortcutTable in sortedList.Values)
		{
			shortcutTable.WriteXml(writer);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Source tables whose context is missing here get a new empty table first, then their entries
	/// are merged in.
	/// </summary>
	internal void MergeFrom(ShortcutScheme source)
	{
		foreach (ShortcutTable shortcutTable in source.shortcutTables)
		{
			ShortcutTable shortcutTable2 = shortcutTables.FindTableByContext(shortcutTable.ContextName);
			if (shortcutTable2 == null)
			{
				shortcutTable2 = (ShortcutTable)shortcutTables.Add(shortcutTable.ContextName);
			}
			shortcutTable2.MergeEntries(shortcutTable);
		}
	}

	internal void SaveToFile(bool isDefault)
	{
		string text = Path.Combine(ServiceManager.Shell.ConfigFolder, "ShortcutSchemes");
		// The old file is deleted and the folder created if needed before the new file is written
		// in Create mode.
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		if (!Directory.Exists(text))
		{
			Directory.CreateDirectory(text);
		}
		FileStream fileStream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
		try
		{
			WriteToStream(fileStream, isDefault);
			// Reloading each context of the active scheme lets saved changes take effect without
			// switching schemes.
			if (manager.ActiveScheme == this)
			{
				foreach (IShortcutTable shortcutTable in shortcutTables)
				{
					ShortcutContext shortcutContext = manager.Contexts[shortcutTable.ContextName] as ShortcutContext;
					if (shortcutContext != null)
					{
						shortcutContext.LoadShortcuts();
					}
				}
			}
		}
		finally
		{
			fileStream.Close();
		}
	}

	public void Save()
	{
		SaveToFile(false);
	}

	public void WriteXml(XmlWriter writer)
	{
		WriteToXmlWithDefault(writer, false);
	}

	/// <summary>
	/// A successful user-file read returns at once, so child schemes are merged only on the
	/// resource path. The finally block closes the file stream before the resource stream is
	/// assigned to the same variable.
	/// </summary>
	public void Load(bool loadDefault)
	{
		Stream stream = null;
		if (File.Exists(filePath))
		{
			try
			{
				try
				{
					stream = File.OpenRead(filePath);
					if (ReadFromStream(stream, loadDefault))
					{
						isDefault = !loadDefault;
						return;
					}
				}
				catch (Exception)
				{
					if (resourceName == null)
					{
						throw;
					}
				}
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}
		try
		{
			stream = GetResourceStream();
			// In default mode a scheme with no resource throws, which the parent's child loop
			// catches and skips.
			if (loadDefault && stream == null)
			{
				throw new InvalidOperationException();
			}
			ReadFromStream(stream, false);
			isDefault = false;
			foreach (ShortcutScheme shortcutScheme in childSchemes)
			{
				try
				{
					// Each child failure is swallowed so one broken child scheme does not stop the
					// others or the parent load.
					shortcutScheme.Load(true);
					MergeFrom(shortcutScheme);
				}
				catch (Exception)
				{
				}
			}
		}
		finally
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
	}

	public void Unload()
	{
		shortcutTables.Clear();
		foreach (ShortcutScheme shortcutScheme in childSchemes)
		{
			shortcutScheme.shortcutTables.Clear();
		}
	}

	/// <summary>
	/// The copy gets order -1 and cloned tables; its file path is rebuilt from the name. Child
	/// schemes, resource location and the isDefault flag are not copied.
	/// </summary>
	public object Clone()
	{
		ShortcutScheme shortcutScheme = new ShortcutScheme(manager, name, displayName, -1, schemeId);
		IList list = shortcutScheme.shortcutTables;
		foreach (ShortcutTable shortcutTable in shortcutTables)
		{
			list.Add(shortcutTable.Clone());
		}
		return shortcutScheme;
	}
}
