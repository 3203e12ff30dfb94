/*
 * Keeps recently used strings newest first, limited to MaxCount, and stores them in a registry
 * subkey as numbered values. AddItem moves a repeated item to the front instead of listing it
 * twice. Every change made through this class raises MruListChanged, except a load from the
 * registry.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// A list of the most recently used strings, the latest first, kept in the registry as
	/// values ItemName1, ItemName2...
	/// </summary>
	public class MruList
	{
		public delegate void MruListChangedEventHandler(object sender, EventArgs e);

		private List<string> itemList = new List<string>();
		/// <summary>
		/// The default is 10. Setting it to 0 empties the list.
		/// </summary>
		private int maxCount = 10;
		private string itemName = "Item";
		private bool ignoreCase;

		public event MruListChangedEventHandler MruListChanged;

		public List<string> ItemList
		{
			get { return itemList; }
		}

		/// <summary>
		/// MruListChanged is raised only when lowering the limit actually removes items.
		/// </summary>
		public int MaxCount
		{
			get { return maxCount; }
			set
			{
				maxCount = value;
				if (Trim())
					OnChanged();
			}
		}

		public string ItemName
		{
			get { return itemName; }
			set { itemName = value; }
		}

		public bool IgnoreCase
		{
			get { return ignoreCase; }
			set { ignoreCase = value; }
		}

		/// <summary>
		/// Puts the item first; an equal item already listed is moved.
		/// </summary>
		public void AddItem(string item)
		{
			int index = IndexOf(item);
			if (index >= 0)
				itemList.RemoveAt(index);
			itemList.Insert(0, item);
			Trim();
			OnChanged();
		}

		public void RemoveItem(string item)
		{
			int index = IndexOf(item);
			if (index < 0)
				return;
			itemList.RemoveAt(index);
			OnChanged();
		}

		/// <summary>
		/// Reads ItemName1, ItemName2 and so on until the first value that is missing or not a
		/// string, so a gap ends the list. It neither trims to MaxCount nor raises MruListChanged.
		/// A missing subkey leaves the list empty.
		/// </summary>
		public void LoadFromRegistry(RegistryKey key, string subKeyName)
		{
			itemList.Clear();
			using (RegistryKey listKey = key.OpenSubKey(subKeyName, false))
			{
				if (listKey != null)
					for (int i = 1; ; i++)
					{
						string item = listKey.GetValue(itemName + i) as string;
						if (item == null)
							break;
						itemList.Add(item);
					}
			}
		}

		public void SaveToRegistry(RegistryKey key, string subKeyName)
		{
			// The subkey is deleted first so that higher-numbered values left by a longer list do
			// not survive. Numbering starts at 1 to match LoadFromRegistry.
			key.DeleteSubKey(subKeyName, false);
			using (RegistryKey listKey = key.CreateSubKey(subKeyName))
				for (int i = 0; i < itemList.Count; i++)
					listKey.SetValue(itemName + (i + 1), itemList[i]);
		}

		/// <summary>
		/// Uses ordinal comparison, folded for case when IgnoreCase is set.
		/// </summary>
		private int IndexOf(string item)
		{
			StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			return itemList.FindIndex(delegate(string s) { return string.Equals(s, item, comparison); });
		}

		private bool Trim()
		{
			if (itemList.Count <= maxCount)
				return false;
			itemList.RemoveRange(maxCount, itemList.Count - maxCount);
			return true;
		}

		private void OnChanged()
		{
			if (MruListChanged != null)
				MruListChanged(this, EventArgs.Empty);
		}
	}
}
