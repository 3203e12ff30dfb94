/*
 * Holds the shortcut contexts of one ShortcutManager and finds them by position or by exact name.
 * A context's shortcuts are loaded as soon as it is inserted, but only while the manager has an
 * active scheme.
 */
using System.Collections;

using Devart.SytaTor;

internal class ShortcutContextCollection : CollectionBase, IShortcutContextCollection
{
    private ShortcutManager manager;
    
    public ShortcutContextCollection(ShortcutManager manager)
    {
        this.manager = manager;
    }

    public ShortcutContext this[int index]
    {
        get
        {
            return (ShortcutContext)List[index];
        }
    }

    public IShortcutContext this[string name]
    {
        get
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Linear search: the first context with an equal name wins, and null means there
                // is no match.
                if ((List[i] as IShortcutContext).Name == name)
                    return (List[i] as IShortcutContext);
            }
            return null;
        }
    }

    IShortcutContext IShortcutContextCollection.this[int index]
    {
        get
        {
            return (IShortcutContext) this.List[index];
        }
    }

    public IShortcutContext AddContext(string name, string displayName)
    {
        IShortcutContext r1 = new ShortcutContext(name, displayName, this.manager);
        this.List.Add(r1);
        return r1;
    }

    public void RemoveContext(IShortcutContext context)
    {
        // The context named Global can never be removed. Only indexes above 0 are removed, so an
        // absent context (index -1) and one at position 0 both stay.
        if (context.Name == "Global")
            throw new System.InvalidOperationException("Cannot delete global context.");
        int index = this.List.IndexOf(context);
        if (index > 0)
            this.RemoveAt(index);
    }

    public int AppendContext(IShortcutContext context)
    {
        return this.List.Add(context);
    }

    protected override void OnInsertComplete(int index, object value)
    {
        base.OnInsertComplete (index, value);
        // Runs after every insert, from AddContext and AppendContext alike. The value must be a
        // ShortcutContext or the cast throws, and without an active scheme nothing is loaded here.
        if (this.manager.ActiveScheme != null)
            ((ShortcutContext)value).LoadShortcuts();
    }
}
