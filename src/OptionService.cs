/*
 * Keeps the program's option groups and its tree of option pages, both backed by the Windows
 * registry. At construction it registers each group listed under the machine-wide Options\Groups
 * key, together with the GUID of the module that provides it. GetOptionGroup later loads that
 * module, creates the group and fills it from the per-user key. Edits go through StartEditGroup
 * and FinishEditGroup, which hand out a cloned copy and copy it back when the last nested edit
 * ends with changes applied. The page tree is read from Options\Pages, pruned and cached to a
 * stream; groups are saved to the user key on dialog OK and on unload.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class OptionService : IOptionService, ICacheable, IUserSettings
{
	/// <summary>
	/// Maps group id to OptionPageInfo. The comparer makes ids case-insensitive, so "Diagram" and
	/// "diagram" name one group.
	/// </summary>
	private Hashtable groups;
	private Type dialogType = null;
	/// <summary>
	/// Root of the page tree. It has no name, id or caption, and LoadFromCache replaces it.
	/// </summary>
	private PaneNode rootNode = new PaneNode(null, Guid.Empty, null, -1);

	public event OptionsChangedEventHandler OptionsChanged;

	public OptionService(Type dialogType)
	{
		this.dialogType = dialogType;
		groups = new Hashtable(32, StringComparer.OrdinalIgnoreCase);
		LoadGroups();
	}

	internal PaneNode GetRootNode()
	{
		return rootNode;
	}

	internal void RegisterGroup(Guid moduleId, string groupId)
	{
		// A repeated id throws. LoadGroups calls this inside a catch-all, so a repeated registry
		// entry is skipped there instead of ending startup.
		if (groups.ContainsKey(groupId))
			throw new InvalidOperationException(string.Format("Option group \"{0}\" already registered.", groupId));

		groups[groupId] = new OptionPageInfo(moduleId, groupId);
	}

	private void LoadGroups()
	{
		RegistryKey optionsKey = null;
		try
		{
			optionsKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options", false);
		}
		catch (Exception)
		{
		}

		// Each registry lookup below is wrapped on its own, so a missing or unreadable key just
		// ends loading with whatever groups were registered so far.
		if (optionsKey == null)
			return;

		try
		{
			RegistryKey groupsKey = null;
			try
			{
				groupsKey = optionsKey.OpenSubKey("Groups", false);
			}
			catch (Exception)
			{
			}

			if (groupsKey == null)
				return;

			try
			{
				string[] names = null;
				try
				{
					names = groupsKey.GetSubKeyNames();
				}
				catch (Exception)
				{
				}

				if (names == null)
					return;

				foreach (string name in names)
				{
					RegistryKey groupKey = null;
					try
					{
						groupKey = groupsKey.OpenSubKey(name, false);
					}
					catch (Exception)
					{
					}

					if (groupKey == null)
						continue;

					try
					{
						// The group key's default value holds the module GUID. A missing or
						// malformed value makes the Guid constructor throw, and the group is then
						// skipped.
						Guid moduleId = new Guid(groupKey.GetValue(null, null) as string);
						RegisterGroup(moduleId, name);
					}
					catch (Exception)
					{
					}
					finally
					{
						groupKey.Close();
					}
				}
			}
			finally
			{
				groupsKey.Close();
			}
		}
		finally
		{
			optionsKey.Close();
		}
	}

	private void LoadPages()
	{
		RegistryKey optionsKey = null;
		try
		{
			optionsKey = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options", false);
		}
		catch (Exception)
		{
		}

		if (optionsKey == null)
			return;

		try
		{
			RegistryKey pagesKey = null;
			try
			{
				pagesKey = optionsKey.OpenSubKey("Pages", false);
			}
			catch (Exception)
			{
			}

			if (pagesKey == null)
				return;

			try
			{
				LoadPages(pagesKey, rootNode);
			}
			finally
			{
				pagesKey.Close();
			}
		}
		finally
		{
			optionsKey.Close();
		}
	}

	/// <summary>
	/// Walks the registry depth-first and mirrors each subkey as a PaneNode under parent, so nested
	/// keys become nested pages.
	/// </summary>
	private void LoadPages(RegistryKey parentKey, PaneNode parent)
	{
		string[] names = null;
		try
		{
			names = parentKey.GetSubKeyNames();
		}
		catch (Exception)
		{
		}

		if (names == null)
			return;

		foreach (string name in names)
		{
			RegistryKey pageKey = null;
			try
			{
				pageKey = parentKey.OpenSubKey(name, false);
			}
			catch (Exception)
			{
			}

			if (pageKey == null)
				continue;

			// Any failure inside this block drops only that page and its subtree; the loop goes on
			// with the page's siblings.
			try
			{
				string pageId = pageKey.GetValue("PageId", null) as string;

				Guid moduleId = Guid.Empty;
				try
				{
					string module = pageKey.GetValue("Module", null) as string;
					if (module != null)
						moduleId = new Guid(module);
				}
				catch
				{
				}

				// Position stays -1 when the value is missing or is not a DWORD, because the cast
				// then throws.
				int position = -1;
				try
				{
					position = (int)pageKey.GetValue("Position");
				}
				catch
				{
				}

				string caption = MiscUtils.GetStringResource(pageKey, "Name", name);

				PaneNode node = new PaneNode(pageId, moduleId, caption, position);
				parent.AddChild(node);
				LoadPages(pageKey, node);
			}
			catch (Exception)
			{
			}
			finally
			{
				pageKey.Close();
			}
		}
	}

	private void RemoveEmptyNodes(PaneNode node)
	{
		// Iterates backwards so RemoveAt does not shift entries not yet visited. It recurses first
		// so that a node whose children were all pruned can itself be pruned. Example: a captioned
		// node with no page and one child whose caption is null loses that child; it then has no
		// page and no children, so it is removed too.
		for (int i = node.Children.Count - 1; i >= 0; i--)
		{
			PaneNode child = (PaneNode)node.Children[i];
			RemoveEmptyNodes(child);

			// A node counts as a page only if it has both a page id and a non-empty module GUID.
			bool hasPage = !string.IsNullOrEmpty(child.Name) && child.Id != Guid.Empty;
			if (child.Caption == null || (!hasPage && child.Children.Count == 0))
				node.Children.RemoveAt(i);
		}
	}

	private void WriteNode(Stream stream, PaneNode node)
	{
		// Pre-order layout: name, GUID, caption, order and child count, then each child the same
		// way. ReadNode must read the fields in exactly this order.
		StreamHelper.WriteString(stream, node.Name);
		StreamHelper.WriteGuid(stream, node.Id);
		StreamHelper.WriteString(stream, node.Caption);
		StreamHelper.WriteInt(stream, node.Order);
		StreamHelper.WriteInt(stream, node.Children.Count);

		foreach (PaneNode child in node.Children)
			WriteNode(stream, child);
	}

	private PaneNode ReadNode(Stream stream)
	{
		string name = StreamHelper.ReadString(stream);
		Guid id = StreamHelper.ReadGuid(stream);
		string caption = StreamHelper.ReadString(stream);
		int order = StreamHelper.ReadInt(stream);

		PaneNode node = new PaneNode(name, id, caption, order);

		int count = StreamHelper.ReadInt(stream);
		for (int i = 0; i < count; i++)
		{
			PaneNode child = ReadNode(stream);
			child.Parent = node;
			node.Children.Add(child);
		}

		return node;
	}

	private void LoadGroup(OptionPageInfo info)
	{
		if (info.PrimaryGroup == null)
			return;

		try
		{
			// Defaults are set first so that options absent from the user key keep their default
			// values.
			info.PrimaryGroup.SetDefaults();

			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options\\" + info.Name);
			}
			catch (Exception)
			{
			}

			if (key != null)
			{
				// A failure while loading leaves the defaults plus whatever was read before the
				// failure.
				try
				{
					info.PrimaryGroup.Load(key);
				}
				catch (Exception)
				{
				}
				key.Close();
			}
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, ex);
		}
	}

	private void SaveGroup(OptionPageInfo info)
	{
		if (info.PrimaryGroup == null)
			return;

		try
		{
			string keyName = ServiceManager.Shell.RegistryRoot + "Options\\" + info.Name;

			// Every existing value is cleared first, so options that Save no longer writes do not
			// linger in the key.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, true);
			if (key != null)
			{
				string[] valueNames = key.GetValueNames();
				if (valueNames != null)
				{
					foreach (string valueName in valueNames)
					{
						try
						{
							key.DeleteValue(valueName, false);
						}
						catch
						{
						}
					}
				}
				key.Close();
			}

			// CreateSubKey opens the key, or creates it on the first save.
			key = Registry.CurrentUser.CreateSubKey(keyName);
			if (key != null)
			{
				try
				{
					info.PrimaryGroup.Save(key);
				}
				catch (Exception)
				{
				}
				key.Close();
			}
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, ex);
		}
	}

	private void SaveAll()
	{
		// Groups that were never created have a null PrimaryGroup and are skipped by SaveGroup, so
		// only groups that were used get written.
		foreach (OptionPageInfo info in groups.Values)
			SaveGroup(info);
	}

	private void SaveAndNotify(string groupId)
	{
		OptionPageInfo info = (OptionPageInfo)groups[groupId];
		SaveGroup(info);
		RaiseOptionsChanged(info.Name);
	}

	public void EditOptions()
	{
		// dialogType comes from the constructor. It must have a public parameterless constructor
		// and derive from OptionsDialog for this cast to succeed.
		OptionsDialog dialog = (OptionsDialog)Activator.CreateInstance(dialogType);
		if (dialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
		{
			if (ServiceManager.Windows.ActiveWindow != null)
				ServiceManager.Windows.ActiveWindow.Activate();

			// Groups are saved only on OK; applied page edits have already reached the live groups
			// through FinishEditGroup.
			SaveAll();
		}
	}

	public object GetValue(string groupId, string optionName)
	{
		IOptionGroup group = GetOptionGroup(groupId);
		if (group == null)
			throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));

		return group.GetValue(optionName);
	}

	public void SetValue(string groupId, string optionName, object value)
	{
		IOptionGroup group = GetOptionGroup(groupId);
		if (group == null)
			throw new InvalidOperationException(string.Format("Unknown option group \"{0}\".", groupId));

		// The change is announced but not saved here. It reaches the registry on the next SaveAll
		// or SaveAndNotify.
		group.SetValue(optionName, value);
		RaiseOptionsChanged(groupId);
	}

	public void RaiseOptionsChanged(string groupId)
	{
		if (OptionsChanged != null)
			OptionsChanged(groupId);
	}

	public IOptionGroup GetOptionGroup(string groupId)
	{
		OptionPageInfo info = groups[groupId] as OptionPageInfo;
		if (info == null)
			return null;

		// IsDefault marks a group whose module produced no group. This keeps the module load from
		// being retried on every call, and such lookups return null.
		if (info.PrimaryGroup == null && !info.IsDefault)
		{
			IOptionProvider provider = ServiceManager.Modules.LoadModule(info.Id) as IOptionProvider;
			if (provider != null)
			{
				try
				{
					info.PrimaryGroup = provider.CreateOptionGroup(groupId);
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(provider, ex);
				}
			}

			if (info.PrimaryGroup == null)
				info.IsDefault = true;
			else
				LoadGroup(info);
		}

		return info.PrimaryGroup;
	}

	public IOptionGroup StartEditGroup(string groupId)
	{
		IOptionGroup group = GetOptionGroup(groupId);
		if (group == null)
			return null;

		OptionPageInfo info = groups[groupId] as OptionPageInfo;
		// Position counts open edits. Only the first caller clones the live group, and nested
		// callers share the same copy. Example: two pages calling this take Position from 0 to 1
		// (the clone is made) and then from 1 to 2 (the same copy is returned).
		if (info.Position++ == 0)
		{
			info.SecondaryGroup = (IOptionGroup)((ICloneable)info.PrimaryGroup).Clone();
			info.IsLoaded = false;
		}

		return info.SecondaryGroup;
	}

	public bool FinishEditGroup(string groupId, bool applyChanges)
	{
		OptionPageInfo info = groups[groupId] as OptionPageInfo;
		if (info == null)
			throw new ArgumentException("Invalid option group ID");

		// IsLoaded is sticky: once any nested caller applies, the shared copy is copied back even
		// if a later caller discards. Example: at Position 2, finishing with true sets IsLoaded
		// and drops the count to 1; finishing next with false drops it to 0 and still copies.
		info.IsLoaded |= applyChanges;

		// The Position > 0 guard keeps an extra finish from driving the count negative. The method
		// returns true once no edit remains open.
		if (info.Position > 0 && --info.Position == 0)
		{
			if (info.IsLoaded)
			{
				info.SecondaryGroup.CopyTo(info.PrimaryGroup);
				// The caller's spelling: Mono's registry gives the group key names in lower case.
				RaiseOptionsChanged(groupId);
			}

			info.SecondaryGroup = null;
			info.IsLoaded = false;
		}

		return info.Position == 0;
	}

	public void Unload()
	{
		SaveAll();
	}

	public void DiscardLoadedData()
	{
		rootNode.Children.Clear();
	}

	public void LoadFromCache(Stream stream)
	{
		rootNode = ReadNode(stream);
	}

	public void SaveToCache(Stream stream)
	{
		// The tree is rebuilt from the registry rather than taken from the cached copy, then
		// pruned, so the cache reflects the current registry entries.
		DiscardLoadedData();
		LoadPages();
		RemoveEmptyNodes(rootNode);
		WriteNode(stream, rootNode);
	}

	public void ExportSettings(string category, XmlTextWriter writer)
	{
		IOptionGroup group = GetOptionGroup(category);
		if (group == null)
			throw new ArgumentException(string.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", "category", "ExportSettings"), "category");

		// Output is an OptionGroup element carrying the category attribute. It holds a
		// GeneralValues element and then a SpecificValues element, which ImportSettings reads back
		// in that order.
		writer.WriteStartElement(ConfigRes.OptionGroup);
		writer.WriteAttributeString(ConfigRes.Category, category);

		writer.WriteStartElement(ConfigRes.GeneralValues);
		group.Save(writer);
		writer.WriteEndElement();

		writer.WriteStartElement(ConfigRes.SpecificValues);
		group.Save(writer);
		writer.WriteEndElement();

		writer.WriteEndElement();
	}

	public void ImportSettings(string category, XmlTextReader reader)
	{
		IOptionGroup group = GetOptionGroup(category);
		if (group == null)
			throw new ArgumentException(string.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", "category", "ImportSettings"), "category");

		// Each section is optional, and the reader must already be positioned on it. An empty
		// element is skipped without calling Load.
		if (reader.Name == ConfigRes.GeneralValues)
		{
			if (reader.IsEmptyElement)
				reader.Skip();
			else
			{
				reader.ReadStartElement();
				group.Load(reader);
				reader.ReadEndElement();
			}
		}

		if (reader.Name == ConfigRes.SpecificValues)
		{
			if (reader.IsEmptyElement)
				reader.Skip();
			else
			{
				reader.ReadStartElement();
				group.Load(reader);
				reader.ReadEndElement();
			}
		}

		// Imported values are written to the user key at once and then announced.
		SaveAndNotify(category);
	}

	public void ResetSettings(string category)
	{
		IOptionGroup group = GetOptionGroup(category);
		if (group == null)
			throw new ArgumentException(string.Format(ServiceManager.CultureInfo, "Invalid argument \"{0}\" in method \"{1}\".", "category", "ResetSettings"), "category");

		// The reset goes to the live group, so it is saved and announced right away rather than
		// waiting for a dialog.
		group.SetDefaults();
		SaveAndNotify(category);
	}
}
