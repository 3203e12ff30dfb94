/*
 * Typed list of command bars built on CollectionBase, with access by position, membership tests
 * and lookup by name. IndexOf(string) returns the first bar whose Name equals the string exactly,
 * or -1.
 */
#pragma warning disable 1591

using System.Collections;

internal class CommandBarCollection:CollectionBase, ICommandBarCollection
{
	public CommandBarCollection()
	{
	}
	public Devart.SytaTor.ICommandBar this[int index]
	{
		get
		{
			return (Devart.SytaTor.ICommandBar)List[index];
		}
	}

	public void Add(Devart.SytaTor.ICommandBar commandBar)
	{
		this.List.Add(commandBar);
	}
	public void Remove(Devart.SytaTor.ICommandBar commandBar)
	{
		List.Remove(commandBar);
	}
	public bool Contains(Devart.SytaTor.ICommandBar commandBar)
	{
		return List.Contains(commandBar);
	}
	public int IndexOf(string commandBarName)
	{
		int i;
		for (i = 0; i < Count; i++)
		{
			if (this[i].Name == commandBarName)
			{
				return i;
			}
		}
		return -1;
	}
}
