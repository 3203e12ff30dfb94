/*
 * Holds one scheme's shortcut entries for one context, each binding a command to a first key and
 * an optional second key, and answers lookups by keys or by command. The list keeps every entry in
 * order, while commandEntries maps each command to its first entry there; AddEntry and RemoveEntry
 * keep the two in step. CollectConflicts and MergeEntries decide which key pairs overlap. ReadXml
 * and WriteXml move a table to and from a ShortcutTable XML element, and ShortcutTableCollection
 * keeps one table per context name.
 */
using System;

using System.Xml;

using System.Windows.Forms;

using System.Collections;

internal class ShortcutTable : CollectionBase, Devart.SytaTor.IShortcutTable
{
    private string contextName;
    private Devart.SytaTor.IShortcutScheme scheme;
    /// <summary>
    /// Maps a command to the first entry added for it; later entries for the same command are
    /// reachable only through the list.
    /// </summary>
    private Hashtable commandEntries = new Hashtable();

    public ShortcutTable(Devart.SytaTor.IShortcutScheme scheme, string context)
    {
        this.scheme = scheme;
        this.contextName = context;
    }

    public Devart.SytaTor.IShortcutTableEntry this[int index]
    {
        get
        {
            return (Devart.SytaTor.IShortcutTableEntry)List[index];
        }
    }

    public string ContextName
    {
        get
        {
            return this.contextName;
        }
    }

    public Devart.SytaTor.IShortcutScheme Scheme
    {
        get
        {
            return this.scheme;
        }
    }

    public Devart.SytaTor.IShortcutTableEntry FindEntry(System.Windows.Forms.Shortcut firstKey, System.Windows.Forms.Shortcut secondKey)
    {
        for (int i = 0; i < this.Count; i++)
        {
            Devart.SytaTor.IShortcutTableEntry entry1 = (Devart.SytaTor.IShortcutTableEntry) this[i];
            if (entry1.FirstKey == firstKey && entry1.SecondKey == secondKey)
                return entry1;
        }
        return null;
    }

    public Devart.SytaTor.IShortcutTableEntry FindEntry(Devart.SytaTor.ICommand command)
    {
        // Hash lookup that returns only the first entry for the command, or null when it has none.
        return (this.commandEntries[command] as Devart.SytaTor.IShortcutTableEntry);
    }

    public int AddEntry(Devart.SytaTor.ICommand command, System.Windows.Forms.Shortcut firstKey, System.Windows.Forms.Shortcut secondKey)
    {
        return this.AddEntry(new ShortcutEntry(command, firstKey, secondKey, (Devart.SytaTor.IShortcutTable)this));
    }

    public void RemoveEntry(Devart.SytaTor.IShortcutTableEntry entry)
    {
        int index = this.List.IndexOf(entry);
        if (index >= 0)
        {
            this.RemoveAt(index);
            // After the removal, the map points at the first entry still listed for that command,
            // or drops the command when none is left.
            Devart.SytaTor.IShortcutTableEntry remaining = this.FindFirstEntry(entry.Command);
            if (remaining == null)
            {
                this.commandEntries.Remove(entry.Command);
                return;
            }
            this.commandEntries[remaining.Command] = remaining;
        }
    }

    public bool CollectConflicts(System.Collections.ArrayList conflicts, System.Windows.Forms.Shortcut firstKey, System.Windows.Forms.Shortcut secondKey)
    {
        for (int i = 0; i < this.Count; i++)
        {
            Devart.SytaTor.IShortcutTableEntry entry = this[i];
            // Keys overlap when the first keys match and either second key is None or the second
            // keys are equal. For example, an entry CtrlK with no second key conflicts with CtrlK
            // followed by CtrlC.
            if (entry.FirstKey == firstKey && (((entry.SecondKey == Shortcut.None) || (secondKey == Shortcut.None)) || (entry.SecondKey == secondKey)))
            {
                // Without a list, the caller only asks whether any conflict exists, so the first
                // match returns true.
                if (conflicts == null)
                    return true;
                int insertIndex = 0;
                while (insertIndex < conflicts.Count)
                {
                    // The insert position comes from an ordinal comparison of Category plus Name,
                    // stopping before the first larger key. On an equal key, the ToString texts
                    // decide whether the new entry goes just before or just after that entry.
                    int comparison = string.Compare(((Devart.SytaTor.IShortcutTableEntry) conflicts[insertIndex]).Command.Category + ((Devart.SytaTor.IShortcutTableEntry) conflicts[insertIndex]).Command.Name, entry.Command.Category + entry.Command.Name, StringComparison.Ordinal);
                    if (comparison > 0)
                        break;
                    if (comparison == 0)
                    {
                        if (string.Compare(conflicts[insertIndex].ToString(), entry.ToString(), StringComparison.Ordinal) < 0)
                            insertIndex++;
                        break;
                    }
                    insertIndex++;
                }
                conflicts.Insert(insertIndex, entry);
            }
        }
        // The result counts everything in the list, including entries that were already there
        // before this call.
        return ((conflicts != null) && (conflicts.Count > 0));
    }

    public void RemoveEntriesByKeys(System.Windows.Forms.Shortcut firstKey, System.Windows.Forms.Shortcut secondKey)
    {
        for (int i = 0; i < this.Count; )
        {
            // After a removal, i stays put because the next entry shifts into that index.
            if ((this[i].FirstKey == firstKey) && ((this[i].SecondKey == Shortcut.None) || (secondKey == Shortcut.None)))
                this.RemoveEntry(this[i]);
            else
                i++;
        }
    }

    internal void MergeEntries(ShortcutTable table)
    {
        // Only entries for whose keys the scheme reports no conflicts are copied, and each one is
        // recreated as a new entry of this table.
        foreach (ShortcutEntry entry in table)
            if (this.scheme.GetConflicts(entry.FirstKey, entry.SecondKey).Length == 0)
                this.AddEntry(entry.Command, entry.FirstKey, entry.SecondKey);
    }

    public object Clone()
    {
        // The clone shares this scheme and context name but holds entry clones, added through the
        // private AddEntry so the command map is rebuilt.
        ShortcutTable clone = new ShortcutTable(this.scheme, this.contextName);
        foreach (ShortcutEntry entry in this.List)
        {
            clone.AddEntry(entry.Clone() as ShortcutEntry);
        }
        return clone;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        this.contextName = reader.GetAttribute("ContextName");
        // A missing or empty ContextName attribute is rejected before any element is consumed.
        if (this.contextName == null || this.contextName == string.Empty)
            throw new XmlException("Shortcut context name is missing.");
        reader.ReadStartElement();
        while (reader.IsStartElement("Shortcut"))
        {
            ShortcutEntry entry = new ShortcutEntry((Devart.SytaTor.IShortcutTable)this);
            // Entries whose ReadXml returns false are dropped; the others are added to whatever
            // the table already holds.
            if (entry.ReadXml(reader))
                this.AddEntry(entry);
        }
        // The end tag is consumed only when present, so an empty ShortcutTable element, which has
        // no end tag, is also accepted.
        if (reader.NodeType == XmlNodeType.EndElement)
            reader.ReadEndElement();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement("ShortcutTable");
        writer.WriteAttributeString("ContextName", this.contextName);
        SortedList sortedEntries = new SortedList();
        foreach (ShortcutEntry entry in this.List)
        {
            string[] keyParts = new string[4] {
                entry.Command.Name,
                "~",
                entry.Command.Group,
                this.List.IndexOf(entry).ToString()
            };
            // Appending the list index makes each key unique, so SortedList.Add does not throw for
            // entries with the same command name and group. Output is ordered by name, then group,
            // then index as text, so index 10 sorts before 2.
            sortedEntries.Add(string.Concat(keyParts), entry);
        }
        foreach (ShortcutEntry entry in sortedEntries.Values)
        {
            entry.WriteXml(writer);
        }
        writer.WriteEndElement();
    }

    // private subs
    private int AddEntry(ShortcutEntry entry)
    {
        // Only the first entry for a command goes into the map; later ones are added to the list
        // alone.
        if (!this.commandEntries.ContainsKey(entry.Command))
            this.commandEntries[entry.Command] = entry;
        return this.List.Add(entry);
    }

    private Devart.SytaTor.IShortcutTableEntry FindFirstEntry(Devart.SytaTor.ICommand command)
    {
        for (int i = 0; i < this.Count; i++)
        {
            Devart.SytaTor.IShortcutTableEntry entry1 = (Devart.SytaTor.IShortcutTableEntry) this[i];
            if (entry1.Command == command)
                return entry1;
        }
        return null;
    }
}

/// <summary>
/// Keeps a scheme's tables and finds them by position or by exact context name.
/// </summary>
internal class ShortcutTableCollection : System.Collections.CollectionBase, Devart.SytaTor.IShortcutTableCollection
{
    private ShortcutScheme scheme;

    public ShortcutTableCollection(ShortcutScheme scheme)
    {
        this.scheme = scheme;
    }

    public ShortcutTable this[int index]
    {
        get
        {
            return (ShortcutTable)List[index];
        }
    }

    public ShortcutTable this[string contextName]
    {
        get
        {
            return this.FindTableByContext(contextName);
        }
    }

    Devart.SytaTor.IShortcutTable Devart.SytaTor.IShortcutTableCollection.this[int index]
    {
        get
        {
            return (Devart.SytaTor.IShortcutTable) this.List[index];
        }
    }

    Devart.SytaTor.IShortcutTable Devart.SytaTor.IShortcutTableCollection.this[string contextName]
    {
        get
        {
            return this[contextName];
        }
    }

    public Devart.SytaTor.IShortcutTable Add(string context)
    {
        Devart.SytaTor.IShortcutTable table = FindTableByContext(context);
        // A scheme may have only one table per context, so a second Add for the same name throws
        // ArgumentOutOfRangeException.
        if (table != null)
            throw new ArgumentOutOfRangeException("Shortcut table for the specified context already exists.");
        table = new ShortcutTable(this.scheme, context);
        this.List.Add(table);
        return table;
    }

    public void Remove(Devart.SytaTor.IShortcutTable table)
    {
        int index = this.List.IndexOf(table);
        if (index >= 0)
            this.RemoveAt(index);
    }

    // private subs
    internal ShortcutTable FindTableByContext(string contextName)
    {
        for (int i = 0; i < this.Count; i++)
        {
            // Exact, case-sensitive comparison; returns the first match, or null when there is
            // none.
            if (this[i].ContextName == contextName)
                return this[i];
        }
        return null;
    }
}
