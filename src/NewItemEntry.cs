using System;
using System.Collections;
using Devart.SytaTor;

/// <summary>
/// A template of the New Item dialog: a file name pattern, a document factory and the text put
/// into the new document. caption is the description shown below the list.
/// </summary>
internal sealed class FileIconRequest
{
	public string Caption;
	public string caption;
	public string checkString;
	public Guid documentType;
	public string template;
	public object Snippet;
	public bool IsExistingFile;
	public string Name;
}

/// <summary>
/// A category of the New Item dialog, read from the registry key NewItemDialog. Its one item
/// creates a document of the category's factory, named after the category and the factory's
/// first extension.
/// </summary>
internal sealed class NewItemEntry
{
	public string Name;
	public string DisplayName;
	public string Description;
	public int DisplayOrder = int.MaxValue;
	public Guid FactoryId;
	private ArrayList itemInfos;

	public ArrayList ItemInfos
	{
		get
		{
			if (itemInfos == null)
			{
				itemInfos = new ArrayList();
				FileIconRequest item = new FileIconRequest();
				item.Caption = DisplayName;
				item.caption = Description;
				item.documentType = FactoryId;
				item.checkString = Name + "{0}" + GetExtension();
				itemInfos.Add(item);
			}
			return itemInfos;
		}
	}

	private string GetExtension()
	{
		WindowDescriptor factory = ((DocumentCollection)ServiceManager.Documents).GetFactoryDescriptor(FactoryId);
		NamedPriority first = null;
		if (factory != null)
			foreach (NamedPriority extension in factory.NamedEntries)
				if (first == null || extension.Rank < first.Rank)
					first = extension;
		return first == null ? string.Empty : "." + first.Name.TrimStart('.');
	}
}

/// <summary>
/// Orders the categories by DisplayOrder, then by display name.
/// </summary>
internal sealed class ShellEntryComparer : IComparer
{
	public int Compare(object x, object y)
	{
		NewItemEntry first = (NewItemEntry)x;
		NewItemEntry second = (NewItemEntry)y;
		int result = first.DisplayOrder.CompareTo(second.DisplayOrder);
		return result != 0 ? result : string.Compare(first.DisplayName, second.DisplayName, StringComparison.CurrentCulture);
	}
}
