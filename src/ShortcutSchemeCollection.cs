/*
 * Keeps the keyboard mapping schemes of one manager in a list, rejects duplicate names, and finds
 * schemes by name or position. InsertScheme keeps the list ordered by each scheme's order value,
 * while cloned schemes are appended at the end.
 */
using System.Collections;

using Devart.SytaTor;

internal class ShortcutSchemeCollection : CollectionBase, IShortcutSchemeCollection
{
    private ShortcutManager manager;

    public ShortcutSchemeCollection(ShortcutManager manager)
    {
        this.manager = manager;
    }

    // Indexers
    public IShortcutScheme this[string name]
    {
        get
        {
            return this.FindScheme(name);
        }
    }

    public IShortcutScheme this[int index]
    {
        get
        {
            return (IShortcutScheme)List[index];
        }
    }

    // internal subs
    internal IShortcutScheme InsertScheme(string name, string displayName, int order)
    {
        // A negative order becomes Int32.MaxValue, so Add, which passes -1, places the new scheme
        // after all others.
        if (order < 0)
            order = System.Int32.MaxValue;
        this.EnsureNameIsUnique(name);
        IShortcutScheme r1 = new ShortcutScheme(this.manager, name, displayName, order, System.Guid.Empty);
        int index = 0;
        // Skips every scheme whose order is less than or equal to the new one, so ties keep
        // insertion order. For example, with orders 1, 3, 3, 5, a new 3 stops at index 3, just
        // before the 5.
        while ((index < (this.List.Count)) && (order >= ((ShortcutScheme) this.List[index]).GetOrder()))
        {
            ++index;
        }
        this.List.Insert(index, r1);
        return r1;
    }

    // Public subs
    public IShortcutScheme Add(string name, string displayName)
    {
        return this.InsertScheme(name, displayName, -1);
    }

    public IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme)
    {
        this.EnsureNameIsUnique(name);
        // originalScheme must implement ICloneable and clone to a ShortcutScheme. The copy is
        // renamed and appended at the end whatever its order value.
        ShortcutScheme r1 =(ShortcutScheme)((System.ICloneable) originalScheme).Clone();
        r1.SetName(name);
        r1.SetSchemeName(displayName);
        List.Add(r1);
        return r1;
    }

    private void EnsureNameIsUnique(string name)
    {
        if (this.FindScheme(name) != null)
            throw new System.ArgumentOutOfRangeException("name", name, "Specified keyboard mapping scheme already exists");
    }

    public void Remove(IShortcutScheme shortcutScheme)
    {
        int index = List.IndexOf(shortcutScheme);
        if (index != -1)
            RemoveAt(index);
    }

    // Private subs
    private IShortcutScheme FindScheme(string name)
    {
        for (int i = 0; i < this.Count; i++)
        {
            IShortcutScheme result = (IShortcutScheme)this.List[i];
            // Names are compared with ==, which is ordinal and case-sensitive.
            if (result.Name == name)
                return result;
        }
        return null;
    }
}
