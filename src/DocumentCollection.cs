/*
 * Keeps the list of open documents and the registry of document factories, and decides which
 * factory opens a given moniker. Factory descriptors are read from the registry, written to a
 * cache stream by SaveToCache, and read back by LoadFromCache. Reading the cache builds an index
 * from file extension to factories, sorted by rank, and hooks the file-change watcher once.
 * Creating a document reuses an open one with the same moniker, or tries candidate factories in
 * order until one returns a document. Changes made to open files outside the editor are queued and
 * handled one by one, and the user is asked whether each file should be reloaded.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using mf = Devart.SytaTor;
using Utils = Devart.SytaTor.Utils;
using Devart.SytaTor;

/// <summary>
/// Subclasses supply closing and saving, and can override UpdateCount to delay activation of a
/// document.
/// </summary>
internal abstract class DocumentCollection : CollectionBase, IDocumentService, ICacheable
{
	protected const string WildcardFilterKey = "*";
	protected const string ExtensionSeparator = ".";
	/// <summary>
	/// The filter usage bit that BuildDialogFilter treats as asking for a combined entry holding
	/// the patterns of every filter marked with it.
	/// </summary>
	private const FilterUsage GenericFilterUsage = (FilterUsage)4;

	/// <summary>
	/// pendingDocument holds a document set as active while UpdateCount is above zero;
	/// SetActiveDocument clears it.
	/// </summary>
	protected IDocument activeDocument;
	protected IDocument pendingDocument;

	/// <summary>
	/// Keys are factory GUIDs and values are WindowDescriptor objects; filtersByExtension maps a
	/// lowercased extension, "*" or "." to an ArrayList of GuidPosition kept in ascending rank.
	/// </summary>
	protected Hashtable factoryEntries = new Hashtable();
	protected Hashtable filtersByExtension = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

	public abstract bool CloseDocument(IDocument document, SaveOptions saveOptions);
	public abstract bool CloseDocuments(ICollection documents, SaveOptions saveOptions);
	public abstract bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName);
	public abstract bool SaveDocuments(ICollection documents, SaveOptions saveOptions);

	public DocumentCollection()
	{
	}

	/// <summary>
	/// Set by the first LoadFromCache so that Initialize hooks the file-change event only once.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// processingChanges stops OnFileChanged from starting a second loop while a reload prompt is
	/// open; argArray is a synchronized wrapper over pendingChanges.
	/// </summary>
	private bool processingChanges = false;
	private ArrayList argArray;
	private ArrayList pendingChanges = new ArrayList();
	/// <summary>
	/// The order is Yes, Yes to all, No, No to all; OnFileChanged reads the value AskReload returns
	/// against this order.
	/// </summary>
	private string[] reloadButtons = new string[] {
			GlossaryRes.YesButton,
			GlossaryRes.YesToAllButton,
			GlossaryRes.NoButton,
			GlossaryRes.NoToAllButton};

	public virtual int Add(IDocument document)
	{
		return List.Add(document);
	}

	/// <summary>
	/// Returns 0 when the document was found and removed, and -1 when it is not in the list; only
	/// the first match by reference is removed.
	/// </summary>
	public virtual int Remove(IDocument document)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i] == document)
			{
				RemoveAt(i);
				return 0;
			}
		}
		return -1;
	}

	// builds the file dialog filter string from the filters of all registered factories
	internal string BuildDialogFilter(FilterUsage usage)
	{
		// Entry names are "description|pattern" strings. With entries "Text|*.txt" at order 1 and
		// "Log|*.log" at order 0, both carrying the generic bit, and a usage of only that bit, the
		// result is the generic caption plus "|*.txt;*.log", then "Log|*.log|Text|*.txt", then the
		// any-file filter.
		string filter = string.Empty;
		int count = 0;
		string genericFilter = null;
		// The generic bit is removed from usage before matching. If no other bit is left,
		// (entry.Usage & 0) == 0 holds, so every entry goes into the sorted part.
		bool includeGeneric = (usage & GenericFilterUsage) == GenericFilterUsage;
		if (includeGeneric)
			usage &= ~GenericFilterUsage;

		SortedList<int, string> sortedFilters = new SortedList<int, string>();
		foreach (WindowDescriptor descriptor in factoryEntries.Values)
		{
			foreach (FilterEntry entry in descriptor.Filters)
			{
				// Every bit left in usage must be set on the entry. Entries that share the same
				// Order are joined in one value, in the order they are found.
				if ((entry.Usage & usage) == usage)
				{
					string existing;
					if (sortedFilters.TryGetValue(entry.Order, out existing))
						sortedFilters[entry.Order] = existing + "|" + entry.Name;
					else
						sortedFilters.Add(entry.Order, entry.Name);
				}

				if (includeGeneric && (entry.Usage & GenericFilterUsage) == GenericFilterUsage)
				{
					if (genericFilter == null)
						genericFilter = GlossaryRes.GenericFileFilter + "|";
					else
						genericFilter += ";";
					// The pattern is the text after the first '|'. When the name has no '|',
					// IndexOf returns -1 and the whole name is used.
					genericFilter += entry.Name.Substring(entry.Name.IndexOf('|') + 1);
				}
			}
		}

		foreach (string text in sortedFilters.Values)
		{
			if (count != 0)
				filter += "|";
			filter += text;
			count++;
		}

		// The any-file filter always comes last, and the generic entry, when there is one, is put
		// before everything else.
		if (count != 0)
			filter += "|";
		filter += GlossaryRes.AnyFileFilter;

		if (genericFilter != null)
			filter = genericFilter + "|" + filter;

		return filter;
	}

	/// <summary>
	/// The base class never defers activation, because it reports 0 and ignores writes; a subclass
	/// that counts nested updates makes ActiveDocument store pendingDocument instead.
	/// </summary>
	protected virtual int UpdateCount
	{
		get { return 0; }
		set { }
	}

	protected virtual void Initialize()
	{
		// Runs once, from the first LoadFromCache.
		ServiceManager.FileChange.FileChanged +=
			new FileSystemEventHandler(OnFileChanged);
	}

	protected override void OnInsertComplete(int index, object value)
	{
		IDocument document = (IDocument)value;
		// Only saved documents that keep a file are watched, which makes OnFileChanged see changes
		// only for files that are open.
		if (document is IPersistFileFormat && !document.IsNew)
			ServiceManager.FileChange.AddFile(((IPersistFileFormat)document).FileName);
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		IDocument document = (IDocument)value;
		// DocumentClosed fires before the active document is cleared, so handlers still see the
		// previous ActiveDocument.
		OnDocumentClosed(document);
		// Only removing the last document clears the active document and the shell's active
		// window; otherwise the active document is left as it is.
		if (Count == 0)
		{
			ActiveDocument = null;
			if (ServiceManager.Windows.ActiveWindow == document.Window)
				ServiceManager.Windows.ActiveWindow = null;
		}
		ServiceManager.PropertyBrowser.UpdateSelectedObject();
		if (document is IPersistFileFormat && !document.IsNew)
			ServiceManager.FileChange.RemoveFile(((IPersistFileFormat)document).FileName);
	}

	// actual implementation of setting the active document
	protected void SetActiveDocument(IDocument document)
	{
		// activeDocument is changed before the events are raised, so the deactivation handler of
		// the old document already sees the new one as active.
		if (activeDocument != document)
		{
			IDocument doc = activeDocument;
			activeDocument = document;
			if (doc != null)
			{
				OnDocumentDeactivated(doc);
			}
			if (activeDocument != null)
			{
				OnDocumentActivated(activeDocument);
			}

			// Any deferred activation is dropped, because an explicit activation replaces it.
			pendingDocument = null;

			OnActiveDocumentChanged(EventArgs.Empty);
		}
	}

	internal IDocumentFactory GetFactory(Guid factoryId)
	{
		WindowDescriptor descriptor = factoryEntries[factoryId] as WindowDescriptor;

		// An unknown ID gives null, and callers such as InternalCreateDocument skip it. A known ID
		// with no factory available gives an exception instead.
		if (descriptor == null)
			return null;

		// If no instance of the factory is registered, load the plugin (if any),
		// query for the reuqired document factory service and instantiate it.
		// After that this class can fetch the plugin document factory itself.

		if (descriptor.Factory == null)
		{
			// The factory is created lazily: the module is loaded, its own service provider is
			// asked first, then the host. The result is cached on the descriptor for later calls.
			IModule module = ServiceManager.Modules.LoadModule(descriptor.ViewId);

			// ask the plugin (i.e. Module Manager)
			if (descriptor.Factory == null && module is IModuleServiceProvider)
				descriptor.Factory = ((IModuleServiceProvider)module).GetService(factoryId) as IDocumentFactory;

			// ask out host (i.e. Service Manager)
			if (descriptor.Factory == null && module != null)
				descriptor.Factory = ServiceManager.GetService(factoryId) as IDocumentFactory;
			
			// Reached when neither source supplied a factory. InternalCreateDocument calls this
			// outside its try block, so the exception goes on to its caller.
			if (descriptor.Factory == null)
				throw new OperationAbortedException();
		}

		return descriptor.Factory;
	}

	protected virtual void VerifyDocumentHierarchy(string moniker, ref IHierarchy hierarchy, ref INode item)
	{
	}

	internal WindowDescriptor GetFactoryDescriptor(Guid factoryId)
	{
		return factoryEntries[factoryId] as WindowDescriptor;
	}

	internal IList GetFactories(string moniker, Guid factoryId, bool createNew)
	{
		bool isFileBased = false;
		ArrayList factories = null;
		// An explicit factory ID skips the extension lookup and gives a list with just that ID at
		// rank 0.
		if (factoryId == Guid.Empty)
		{
			string ext = string.Empty;

			if (!string.IsNullOrEmpty(moniker) && DocumentUtils.IsDocumentFileBased(moniker))
			{
				try
				{
					string filename = Path.GetFileName(moniker);
					// A file name with invalid characters keeps ext empty, so the lookup uses the
					// "" key. An exception from Path leaves isFileBased false and falls back to
					// the "." list.
					if (filename.IndexOfAny(Utils.ConfigRes.InvalidCharacters) < 0)
						ext = Path.GetExtension(filename).TrimStart('.');

					isFileBased = true;
				}
				catch
				{
				}
			}

			if (!isFileBased)
				factories = (ArrayList)filtersByExtension["."];
			else
			{
				factories = new ArrayList();

				// Factories registered for the extension come before the "*" wildcard factories,
				// and then both are sorted together by the GuidPositionComparer.
				ArrayList extFactories = filtersByExtension[ext] as ArrayList;
				if (extFactories != null)
					factories.AddRange(extFactories);

				ArrayList wildcardFactories = filtersByExtension[WildcardFilterKey] as ArrayList;
				if (wildcardFactories != null)
					factories.AddRange(wildcardFactories);
			}
		}
		else
		{
			factories = new ArrayList(1);
			factories.Add(new GuidPosition(factoryId, 0));
		}

		if (factories != null && factories.Count > 0)
			factories.Sort(new GuidPositionComparer());

		return factories;
	}

	private void LoadFromRegistry()
	{
		RegistryKey registryKey = null;
		Exception e;

		try
		{
			// Each subkey of Editors is named by a factory GUID. Keys that fail to parse, fail to
			// open or name an unregistered module are skipped, and the errors are dropped.
			registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Editors", false);
		}
		catch (Exception error)
		{
			e = error;
		}

		if (registryKey == null)
			return;

		string[] registryKeyNames = null;
		try
		{
			registryKeyNames = registryKey.GetSubKeyNames();
		}
		catch (Exception error)
		{
			e = error;
		}

		try
		{
			if (registryKeyNames != null)
				foreach (string registryKeyName in registryKeyNames)
				{
					Guid factoryId = Guid.Empty;
					try
					{
						factoryId = new Guid(registryKeyName);
					}
					catch (Exception error)
					{
						e = error;
					}

					if (factoryId == Guid.Empty)
						continue;

					RegistryKey regKey = null;
					try
					{
						regKey = registryKey.OpenSubKey(registryKeyName, false);
					}
					catch (Exception error)
					{
						e = error;
					}

					if (regKey == null)
						continue;

					try
					{
						Guid moduleId = Guid.Empty;
						try
						{
							moduleId = new Guid(regKey.GetValue("Module", null) as string);
						}
						catch (Exception error)
						{
							e = error;
						}

						if (moduleId == Guid.Empty || ! ServiceManager.Modules.IsModuleRegistered(moduleId))
							continue;

						string defaultValue = regKey.GetValue(null, null) as string;
						string name = Utils.MiscUtils.GetStringResource(regKey, "Name", defaultValue);

						WindowDescriptor factory = new WindowDescriptor(defaultValue, name, factoryId, moduleId);
						// The descriptor is stored directly and not through RegisterFactory, so
						// the extension index stays unchanged until the cache is read back.
						factoryEntries[factoryId] = factory;

						RegistryKey extRegKey = null;
						try
						{
							extRegKey = regKey.OpenSubKey("Extensions", false);
						}
						catch (Exception error)
						{
							e = error;
						}

						if (extRegKey != null)
						{
							try
							{
								string[] valNames = null;
								try
								{
									valNames = extRegKey.GetValueNames();
								}
								catch (Exception error)
								{
									e = error;
								}

								if (valNames != null)
								{
									foreach (string valName in valNames)
									{
										int priority = int.MaxValue;
										try
										{
											// Each value name under Extensions is an extension,
											// and its data is the rank. A missing or non-integer
											// value gives int.MaxValue, which sorts last.
											priority = (int) extRegKey.GetValue(valName, priority);
										}
										catch
										{
										}

										factory.AddNamedEntry(valName, priority);
									}
								}
							}
							finally
							{
								extRegKey.Close();
							}
						}

						RegistryKey filterRegKey = null;
						try
						{
							filterRegKey = regKey.OpenSubKey("Filters", false);
						}
						catch (Exception error)
						{
							e = error;
						}

						if (filterRegKey != null)
						{
							try
							{
								string[] valNames = null;
								try
								{
									valNames = filterRegKey.GetSubKeyNames();
								}
								catch (Exception error)
								{
									e = error;
								}
									
								if (valNames != null)
								{
									foreach (string valName in valNames)
									{
										RegistryKey subRegKey = null;
										try
										{
											subRegKey = filterRegKey.OpenSubKey(valName, false);
										}
										catch (Exception error)
										{
											e = error;
										}

										if (subRegKey == null)
											continue;

										try
										{												
											// A filter subkey with no Filter text is ignored.
											// DisplayPriority falls back to int.MaxValue and Usage
											// falls back to 0.
											string dlgFilter = Utils.MiscUtils.GetStringResource(subRegKey, "Filter", null);
											if (!string.IsNullOrEmpty(dlgFilter))
											{
												int priority = int.MaxValue;
												FilterUsage usage = 0;
												try
												{
													priority = (int) subRegKey.GetValue("DisplayPriority", priority);
												}
												catch
												{
												}
												try
												{
													usage = (FilterUsage) subRegKey.GetValue("Usage", (int) usage);
												}
												catch
												{
												}

												factory.AddFilter(dlgFilter, priority, usage);
											}
										}
										finally
										{
											subRegKey.Close();
										}
									}
								}
							}
							finally
							{
								filterRegKey.Close();
							}
						}
					}
					finally
					{
						regKey.Close();
					}
				}
		}
		finally
		{
			registryKey.Close();
		}
	}

	private void RegisterFactory(WindowDescriptor factory)
	{
		// Descriptors with no module ID, such as those made by RegisterDocumentFactory, are
		// registered without the module check.
		if (factory.ViewId != Guid.Empty)
		{
			// Do not register the factory if its plug-in is not registered
			if (!ServiceManager.Modules.IsModuleRegistered(factory.ViewId))
				return;
		}

		// A duplicate ID throws. Reading the cache again therefore needs DiscardLoadedData first,
		// because the registry pass in SaveToCache already fills factoryEntries.
		if (factoryEntries[factory.Id] != null)
			throw new ArgumentException("Another factory with the same ID is already registered.");

		factoryEntries.Add(factory.Id, factory);

		foreach (NamedPriority item in factory.NamedEntries)
		{
			string key = item.Name.ToLower();

			ArrayList factories = filtersByExtension[key] as ArrayList;

			if (factories == null)
				filtersByExtension.Add(key, factories = new ArrayList());

			InsertByRank(factories, factory.Id, item.Rank);
		}
	}

	// add the factory to the array list at the appropriate position according to the display priority rank
	private void InsertByRank(ArrayList factories, Guid factoryId, int rank)
	{
		int i = 0;
		// New entries go before the existing ones of equal rank. Inserting rank 20 into [10, 20,
		// 30] stops at index 1 and gives [10, 20(new), 20, 30].
		while (i < factories.Count && rank > ((GuidPosition)factories[i]).Order)
			i++;
		factories.Insert(i, new GuidPosition(factoryId, rank));
	}

	public void DiscardLoadedData()
	{
		// Factory instances that were created are disposed before both tables are cleared, so
		// GetFactory will load them again later.
		foreach (WindowDescriptor fd in factoryEntries.Values)
		{
			if (fd.Factory is IDisposable)
				((IDisposable)fd.Factory).Dispose();
		}
		factoryEntries.Clear();
		filtersByExtension.Clear();
	}

	public void LoadFromCache(Stream stream)
	{
		int i;
		// The read order must match SaveToCache. The writer emits Name and then Caption, which are
		// read here as the first two arguments of the descriptor constructor.
		int c = StreamHelper.ReadInt(stream);
		for (i = 0; i < c; i++)
		{
			Guid factoryId = StreamHelper.ReadGuid(stream);
			Guid moduleId = StreamHelper.ReadGuid(stream);
			string defaultValue = StreamHelper.ReadString(stream);
			string name = StreamHelper.ReadString(stream);
			WindowDescriptor factory = new WindowDescriptor(defaultValue, name, factoryId, moduleId);

			int n;
			int nCount = StreamHelper.ReadInt(stream);
			for (n = 0; n < nCount; n++)
			{
				string key = StreamHelper.ReadString(stream);
				int priority = StreamHelper.ReadInt(stream);

				factory.AddNamedEntry(key, priority);
			}

			nCount = StreamHelper.ReadInt(stream);
			for (n = 0; n < nCount; n++)
			{
				string text = StreamHelper.ReadString(stream);
				int priority = StreamHelper.ReadInt(stream);
				FilterUsage usage = (FilterUsage) StreamHelper.ReadInt(stream);

				factory.AddFilter(text, priority, usage);
			}

			// This builds the extension index and skips descriptors whose module is no longer
			// registered.
			RegisterFactory(factory);
		}

		if (! initialized)
		{
			initialized = true;
			Initialize();
		}
	}

	public void SaveToCache(Stream stream)
	{
		// load factory descriptors
		LoadFromRegistry();

		// let the others know how many factories exists
		ICollection descriptors = factoryEntries.Values;
		StreamHelper.WriteInt(stream, descriptors.Count);

		foreach (WindowDescriptor fd in factoryEntries.Values)
		{
			StreamHelper.WriteGuid(stream, fd.Id);
			StreamHelper.WriteGuid(stream, fd.ViewId);
			StreamHelper.WriteString(stream, fd.Name);
			StreamHelper.WriteString(stream, fd.Caption);

			StreamHelper.WriteInt(stream, fd.NamedEntries.Count);
			foreach (NamedPriority item in fd.NamedEntries)
			{
				StreamHelper.WriteString(stream, item.Name);
				StreamHelper.WriteInt(stream, item.Rank);
			}

			StreamHelper.WriteInt(stream, fd.Filters.Count);
			foreach (FilterEntry filter in fd.Filters)
			{
				StreamHelper.WriteString(stream, filter.Name);
				StreamHelper.WriteInt(stream, filter.Order);
				StreamHelper.WriteInt(stream, (int) filter.Usage);
			}
		}
	}

	/// <summary>
	/// Gets or sets the current document.
	/// </summary>
	/// <value>An <see cref="mf.IDocument"/> that is currently active or <b>null</b> if no documents are open.</value>
	/// <remarks>Gets the document whose window currently has the focus
	/// or sets the focus to a document's window.</remarks>
	public virtual IDocument ActiveDocument
	{
		get { return activeDocument; }
		set
		{
			// While an update is in progress the document is only remembered; a subclass is
			// expected to apply pendingDocument once the count drops.
			if (UpdateCount > 0)
				pendingDocument = value;
			else
				SetActiveDocument(value);
		}
	}

	public virtual IDocument this[int index]
	{
		get { return (IDocument)this.List[index]; }
	}

	public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, IHierarchy hierarchy, INode item)
	{
		string v = view;
		return InternalCreateDocument(moniker, ref v, factoryId, createNew, hierarchy, item);
	}

	public IDocument FindDocument(string moniker)
	{
		// Null or empty monikers never match. Otherwise the first open document whose moniker
		// compares equal is returned.
		if (moniker == null || moniker == string.Empty)
			return null;

		foreach (IDocument document in this.List)
		{
			if (DocumentUtils.CompareMonikers(moniker, document.Moniker))
			{
				return document;
			}
		}
		return null;
	}

	public virtual IDocument InternalCreateDocument(string moniker, ref string view,
		Guid factoryId, bool createNew, IHierarchy hierarchy, INode item)
	{
		IDocument document = FindDocument(moniker);
		if (document != null)
		{
			// If the document is already open, set focus to it and return.
			if (document.Window != null)
			{
				// For a document that is already open, the requested view is shown when the
				// document has a window and knows that view; the document is returned in either
				// case.
				IDocumentView editor = document.Views[view];
				if (editor != null)
					document.Window.ActiveView = editor;
			}
			return document;
		}

		IList factories = GetFactories(moniker, factoryId, createNew);
		if (factories == null || factories.Count == 0)
			return null;

		// The hierarchy and item may be replaced by the subclass before any factory sees them.
		VerifyDocumentHierarchy(moniker, ref hierarchy, ref item);

		foreach (GuidPosition factoryItem in factories)
		{
			IDocumentFactory factory = GetFactory(factoryItem.Id);
			if (factory == null)
			{
				continue;
			}

			try
			{
				// The view is passed by reference, so a factory can report which view it opened.
				document = factory.CreateDocument(moniker, ref view, createNew, hierarchy, item);
			}
			catch (OperationAbortedException)
			{
				// An abort stops the search and returns null, because any earlier factory that
				// produced a document would already have ended the loop; NotSupportedException
				// just moves on to the next candidate.
				break;
			}
			catch (NotSupportedException)
			{
				continue;
			}

			if (document != null)
				break;
		}

		return document;
	}

	public void RegisterDocumentFactory(Guid factoryId, IDocumentFactory factory)
	{
		if (factoryId == Guid.Empty)
			throw new ArgumentException("Invalid factory ID.");

		if (factory == null)
			throw new ArgumentException("Factory cannot be null.");

		// A factory with no registry entry gets a fresh descriptor with no module ID, so
		// RegisterFactory accepts it and it has no extensions.
		WindowDescriptor factoryDescr = factoryEntries[factoryId] as WindowDescriptor;
		if (factoryDescr == null)
		{
			// no descriptor found; create a new one
			factoryDescr = new WindowDescriptor(null, null, factoryId, Guid.Empty);
			RegisterFactory(factoryDescr);
		}

		// A descriptor already holding an instance, whether registered here or loaded by
		// GetFactory, cannot be given another one.
		if (factoryDescr.Factory != null)
			throw new Exception("Factory instance is already set and cannot be overwritten.");

		factoryDescr.Factory = factory;
	}

	public virtual string GetFactoryName(Guid factoryId)
	{
		WindowDescriptor factoryDescr = factoryEntries[factoryId] as WindowDescriptor;

		if (factoryDescr == null)
			return null;

		// The caption is preferred, then the name, and an empty string is returned rather than
		// null for a known ID.
		string name = factoryDescr.Caption;
		if (string.IsNullOrEmpty(name))
			name = factoryDescr.Name;
		if (name == null)
			name = string.Empty;

		return name;
	}

	public virtual ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsage usageMask)
	{
		WindowDescriptor factoryDescr = factoryEntries[factoryId] as WindowDescriptor;
		if (factoryDescr == null)
			return null;

		ArrayList tmpCol = new ArrayList();
		foreach (FilterEntry filter in factoryDescr.Filters)
		{
			// Unlike BuildDialogFilter, a single shared usage bit is enough to match here.
			if ((filter.Usage & usageMask) != 0)
				tmpCol.Add(filter.Name);
		}
		return tmpCol;
	}

	public void NotifyDocumentChanged(IDocument document, bool reloaded)
	{
		// Notifications for documents that are not in this collection are ignored.
		if (!InnerList.Contains(document))
			return;

		if (reloaded)
			OnDocumentReloaded(document);
		else
			OnDocumentChanged(document);
	}

	// ends the life of the document service
	public virtual void Unload()
	{
	}

	public event EventHandler ActiveDocumentChanged;

	protected virtual void OnActiveDocumentChanged(EventArgs e)
	{
		if (this.ActiveDocumentChanged != null)
			this.ActiveDocumentChanged(this, e);
	}

	public event DocumentEventHandler DocumentActivated;

	protected virtual void OnDocumentActivated(IDocument document)
	{
		if (this.DocumentActivated != null)
			this.DocumentActivated(document);
	}

	public event DocumentClosingEventHandler DocumentClosing;

	// fires the DocumentClosing event, true if closing should be canceled
	internal bool RaiseDocumentClosing(IDocument document)
	{
		bool cancel = false;
		if (this.DocumentClosing != null)
			this.DocumentClosing(document, ref cancel);
		return cancel;
	}

	public event DocumentEventHandler DocumentClosed;

	protected virtual void OnDocumentClosed(IDocument document)
	{
		if (this.DocumentClosed != null)
			this.DocumentClosed(document);
	}

	public event DocumentEventHandler DocumentDeactivated;

	protected virtual void OnDocumentDeactivated(IDocument document)
	{
		if (this.DocumentDeactivated != null)
			this.DocumentDeactivated(document);
	}

	private List<DocumentSavingEventHandler> documentSaving;

	/// <summary>
	/// Handlers are kept in a list so OnDocumentSaving can call them in order and stop at the first
	/// one that cancels; the list is dropped when the last handler is removed.
	/// </summary>
	public event DocumentSavingEventHandler DocumentSaving
	{
		add
		{
			if (documentSaving == null)
				documentSaving = new List<DocumentSavingEventHandler>();
			documentSaving.Add(value);
		}
		remove
		{
			if (documentSaving != null)
			{
				documentSaving.Remove(value);
				if (documentSaving.Count == 0)
					documentSaving = null;
			}
		}	
	}

	protected virtual bool OnDocumentSaving(IDocument document, ref SaveOptions saveOptions,
		ref string targetMoniker)
	{
		bool cancel = false;
		if (documentSaving != null)
		{
			foreach (DocumentSavingEventHandler handler in documentSaving)
			{
				// Options, target and cancel are passed by reference, so each handler sees what
				// earlier handlers changed.
				handler(document, ref saveOptions, ref targetMoniker, ref cancel);
				if (cancel)
					break;
			}
		}
		return cancel;
	}

	public event DocumentSavedEventHandler DocumentSaved;

	internal virtual void OnDocumentSaved(IDocument document, string oldMoniker)
	{
		if (this.DocumentSaved != null)
			this.DocumentSaved(document, oldMoniker);
	}

	public event DocumentEventHandler DocumentChanged;

	protected virtual void OnDocumentChanged(IDocument document)
	{
		if (this.DocumentChanged != null)
			this.DocumentChanged(document);
	}

	public event DocumentEventHandler DocumentReloaded;

	protected virtual void OnDocumentReloaded(IDocument document)
	{
		// The hierarchy and item are rebuilt from null, so with the base VerifyDocumentHierarchy
		// both end up null.
		IHierarchy hierarchy = null;
		INode item = null;
		VerifyDocumentHierarchy(document.Moniker, ref hierarchy, ref item);
		document.Hierarchy = hierarchy;
		document.Item = item;

		if (this.DocumentReloaded != null)
			this.DocumentReloaded(document);
	}

	private void OnFileChanged(object sender, FileSystemEventArgs e)
	{
		bool isDocumentOpened = false;
		foreach (IDocument document in this)
		{
			// Monikers are compared with the changed path ignoring case; changes to files that are
			// not open are dropped.
			if (String.Compare(document.Moniker, e.FullPath, true) == 0)
			{
				isDocumentOpened = true;
				break;
			}
		}

		if (! isDocumentOpened)
			return;

		pendingChanges.Add(e);

		// A change that arrives while a prompt is open is only queued. The running loop picks it
		// up, because argArray wraps the same pendingChanges list.
		if (this.processingChanges)
			return;

		try
		{
			processingChanges = true;

			if (argArray == null)
				argArray = System.Collections.ArrayList.Synchronized(pendingChanges);

			// state holds the last answer: 0 and 1 reload, 1 also reloads later changes without
			// asking, 2 asks again with 2 as the default, and 3 or -1 skip the remaining changes.
			int state = 0;

			while (argArray.Count > 0)
			{
				try
				{
					FileSystemEventArgs change = (FileSystemEventArgs)argArray[0];

					// The finally block still removes the head entry, so continue here moves on
					// instead of looping on the same change.
					if (change == null)
						continue;

					switch (state)
					{
						case -1:
							continue;

						case 0:
						case 2:
							state = AskReload(change.FullPath, state);
							if (state == 0 || state == 1)
								ReloadDocument(change.FullPath);
							break;

						case 1:
							ReloadDocument(change.FullPath);
							break;

						case 3:
							continue;

						default:
							break;
					} // switch
				}
				finally
				{
					// Every pass removes the head of the queue, whatever the switch did, so the
					// loop ends when the queue is empty.
					argArray.RemoveAt(0);
				}

			} // while
		}
		catch (Exception)
		{
		}
		finally
		{
			// Any exception ends the loop and is dropped. Changes still queued stay in
			// pendingChanges until the next file event starts a new loop.
			processingChanges = false;
		}
	}

	private int AskReload(string fileName, int defaultButton)
	{
		StringBuilder message = new StringBuilder(fileName);
		message.Append(Environment.NewLine).Append(Environment.NewLine);
		message.Append(SR.OutsideEditorFileModification);
		message.Append(Environment.NewLine);
		message.Append(SR.ReloadQuestion);

		// The previous answer is passed as the default button, and the value returned becomes the
		// new state in OnFileChanged.
		return ServiceManager.Messages.ShowCustomMessage(
			null, message.ToString(), ServiceManager.Messages.DefaultCaption,
			reloadButtons, defaultButton, 2, MessageBoxIcon.Question);
	}

	private void ReloadDocument(string fileName)
	{
		// try to find the corrosponding document
		for (int i = 0; i < Count; i++)
		{
			// Every open document bound to the file is reloaded, not only the first one. A failed
			// load is reported and the remaining documents are still tried.
			IPersistFileFormat document = this[i] as IPersistFileFormat;
			if (document != null &&
			    string.Compare(document.FileName, fileName, true) == 0)
			{
				try
				{
					((IDocument)document).Load(document.FileName);
				}
				catch (Exception error)
				{
					// let user know what happened
					ServiceManager.HandleException(this, error);
				}
			}
		}
	}
}
