/*
 * Keeps a list of bar groups, here called contexts, in which no two share a name. Groups can be
 * added directly or created through the host. A name lookup by linear scan is shared by both add
 * paths and by the string indexer.
 */
#pragma warning disable 1591

using System;
using System.Collections;

internal class ContextCollection:CollectionBase, IBarGroupCollection
{
	private CommandBarHostBase host = null;

	public ContextCollection(CommandBarHostBase host)
	{
		this.host = host;
	}
	/// <summary>
	/// Compares names with case-sensitive string equality and returns -1 when no context matches.
	/// </summary>
	private int IndexOfName(string name)
	{
		int i;
		for (i = 0; i < Count; i++)
		{
			if (this[i].Name == name)
			{
				return i;
			}
		}
		return -1;
	}

	public int AddContext(IBarGroup context)
	{
		if (IndexOfName(context.Name) > -1)
		{
			throw new Exception(string.Format("Context {0} already exists.", context.Name));
		}
		return List.Add(context);
	}
	public IBarGroup CreateNewContext(string name, Guid id)
	{
		if (IndexOfName(name) > -1)
		{
			throw new Exception(string.Format("Context {0} already exists.", name));
		}
		// The duplicate check runs before the host is asked, so no group is created for a name
		// already in use.
		IBarGroup result = host.CreateContext(this, name, id);
		List.Add(result);
		return result;
	}

	public void RemoveContext(IBarGroup context)
	{
		List.Remove(context);
	}
	public IBarGroup this[int index]
	{
		get
		{
			return (IBarGroup)List[index];
		}
	}
	public IBarGroup this[string name]
	{
		get
		{
			int i = IndexOfName(name);
			if (i > -1)
			{
				return this[i];
			}
			return null;
		}
	}
}
