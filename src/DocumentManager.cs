using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

using Devart.SytaTor.Controls;

/// <summary>
/// Represents the document manager service.
/// </summary>
internal class DocumentManager : DocumentCollection, ITextSearchProvider, ICacheable, ICommandTarget
{
	#region Private constants

	private int _updateCount;

	#endregion

	#region Variables
	
	private MruList	_recentFiles = null;
	private Hashtable _recentFilesTable = null;
	private CommandTargetHelper _cmdTargetHelper = null;
	private ICommandBar _viewMenu = null;
	private Hashtable _documentViews = new Hashtable();

	private ArrayList _viewCommands = new ArrayList();

	private IDocument _savingDocument = null;
	private ArrayList _savedDocumentExtensions = null;
	private ArrayList _beingSavedDocuments = new ArrayList();

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentManager"/> class.
	/// </summary>
	public DocumentManager()
	{
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Retrieves default directory where new documents and projects are created.
	/// </summary>
	/// <returns>Default directory.</returns>
	/// <remarks>
	/// Returns value stored in the current user registry hive. If it is not set or the
	/// stored directory does not exist returns the user's documents folder.
	/// </remarks>
	internal string GetDocumentsFolder()
	{
		// An unreadable key, a missing or empty value, or a path that does not exist all fall back
		// to the user's documents folder.
		string dir = null;
		RegistryKey key = null;
		try
		{
			key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Folders\", false);
		}
		catch (Exception)
		{}

		if (key != null)
		{
			try
			{
				dir = key.GetValue("Documents", null) as string;
			}
			finally
			{
				key.Close();
			}
		}

		try
		{
			// skip and use default directory if the stored value points to not existent path
			if (String.IsNullOrEmpty(dir) || !Directory.Exists(dir))
				dir = null;
		}
		catch (IOException)
		{
			//The directory name is invalid or contains invalid characters.
			dir = null;
		}

		if (String.IsNullOrEmpty(dir))
		{
			// no value found in the registry
			dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		return dir;
	}

	/// <summary>
	/// Store default directory where new documents and projects are created.
	/// </summary>
	/// <param name="dir">Default directory to store.</param>
	/// <remarks>
	/// This implementation stores the value into the current user registry hive.
	/// </remarks>
	internal void SetDocumentsFolder(string dir)
	{
		RegistryKey key = null;
		try
		{
			// If the key cannot be created, the folder is silently not stored.
			key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Folders\");
		}
		catch (Exception)
		{}

		if (key != null)
		{
			try
			{
				key.SetValue("Documents", dir);
			}
			finally
			{
				key.Close();
			}
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets a count of updates.
	/// </summary>
	/// <value>Current update count.</value>
	protected override int UpdateCount
	{
		get
		{
			return _updateCount;
		}
		set
		{
			_updateCount = value;
		}
	}

	#endregion


	#region Overridden methods
	
	/// <summary>
	/// Initializes object.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		RegisterDocumentFactory(typeof(DocumentFactory).GUID, new DocumentFactory());

		_recentFiles = new MruList();
		_recentFiles.IgnoreCase = true;
		_recentFiles.MruListChanged += new Devart.SytaTor.Utils.MruList.MruListChangedEventHandler(this.OnMruListChanged);			
		
		// Called before loading so the item limit is set before stored items are read.
		OnOptionsChanged("Shell");

		ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(this.OnOptionsChanged);

		RegistryKey key = Registry.CurrentUser.OpenSubKey(string.Concat(ServiceManager.Shell.RegistryRoot, @"MRU Lists\"));
		if (key != null)
		{
			try
			{
				_recentFiles.LoadFromRegistry(key, "Recent Files");
			}
			finally
			{
				key.Close();
			}
		}

		_viewMenu = ServiceManager.CommandBars["CRViewMenu"];

		_cmdTargetHelper = new CommandTargetHelper();
		((IFilterCommands)ServiceManager.UIShell).AddCommandsFilter(this);

		ICommandService cs = ServiceManager.Commands;
		_recentFilesTable = new Hashtable();
		// Recent-file slots are discovered as RecentFile0, RecentFile1 and so on, until the first
		// missing command. Each slot keeps its index for the menu handlers.
		for (int i = 0; true; i++)
		{
			ICommand cmd = cs.FindCommand(string.Concat("RecentFile", i), "Standard");
			if (cmd == null)
				break;
			this.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(this.OnOpenRecentInvoke), new CommandHandler(this.OnOpenRecentUpdate));
			_recentFilesTable.Add(cmd, i);
		}
		this.RegisterCommandHandlers("RecentFilesMenu", "Standard", null, new CommandHandler(this.OnOpenRecentFilesMenuUpdate));
	}

	/// <summary>
	/// Verifies document hierarchy, verify the node isn't project item etc.
	/// This method is called when calling <see cref="O:Devart.SytaTor.IDocumentManager.GetDocument"/>
	/// methods.
	/// </summary>
	/// <param name="moniker">Document's moniker.</param>
	/// <param name="hierarchy">Reference to node's hierarchy. Can be <c>null</c> if node is
	/// not located in hierachy.</param>
	/// <param name="item">Hierarchy node or <c>null</c> value if document is module item.</param>
	protected override void VerifyDocumentHierarchy(string moniker, ref IHierarchy hierarchy,
		ref INode item)
	{
		// always create document for project item
		if (item != null)
			hierarchy = item.ParentHierarchy;
	}

	/// <summary>
	/// Called after item was inserted into collection.
	/// </summary>
	/// <param name="index">New item index.</param>
	/// <param name="value">Inserted object.</param>
	protected override void OnInsertComplete(int index, object value)
	{
		IPersistFileFormat pt = value as IPersistFileFormat;
		// Both opening and closing an existing file record it in the recent list, keeping it near
		// the top.
		if (pt != null && File.Exists(pt.FileName))
			this._recentFiles.AddItem(pt.FileName);

		base.OnInsertComplete (index, value);
	}

	/// <summary>
	/// Called after item was removed from collection.
	/// </summary>
	/// <param name="index">Removed item index.</param>
	/// <param name="value">Removed object.</param>
	protected override void OnRemoveComplete(int index, object value)
	{
		IPersistFileFormat pt = value as IPersistFileFormat;
		if (pt != null && File.Exists(pt.FileName))
			this._recentFiles.AddItem(pt.FileName);

		base.OnRemoveComplete (index, value);
	}

	/// <summary>
	/// Called after a document has been saved.
	/// </summary>
	/// <param name="document">Saved document.</param>
	/// <param name="oldMoniker">Document's moniker before saving.</param>
	internal override void OnDocumentSaved(IDocument document, string oldMoniker)
	{
		IPersistFileFormat pt = document as IPersistFileFormat;
		if (pt != null && File.Exists(pt.FileName))
			this._recentFiles.AddItem(pt.FileName);

		base.OnDocumentSaved(document, oldMoniker);
	}

	protected override void OnDocumentActivated(IDocument document)
	{
		ICommandService cs = ServiceManager.Commands;
		// One checkable View menu entry is added per view of the activated document. Deactivation
		// removes these entries, their handlers and their commands, so the two calls must stay
		// paired.
		for (int i = 0; i < document.Views.Count; i++)
		{
			IDocumentView dv = document.Views[i];
			ICommand cmd = cs.AddCommand("MenuViewActivateDocumentView" + dv.Name, "Standard", (string)null, dv.Caption, dv.Caption, dv.ImageId, CommandFlags.Check);
			_documentViews.Add(cmd, dv);
			object o = _viewMenu.AddControl(cmd, CommandBarControlType.MenuItem, i);
			_viewCommands.Add(o);
			this.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(this.OnActivateDocumentView), new CommandHandler(this.OnActivateDocumentViewUpdate));
		}


		base.OnDocumentActivated(document);
	}

	protected override void OnDocumentDeactivated(IDocument document)
	{
		// The status bar is reset only when no documents remain.
		if (ServiceManager.Documents.Count == 0)
			ServiceManager.StatusBar.SetText(GlossaryRes.Ready);

		foreach (ICommandBarControl c in _viewCommands)
		{
			_viewMenu.RemoveControl(c);
		}
		_viewCommands.Clear();
		
		ICommandService cs = ServiceManager.Commands;
		foreach (ICommand cmd in _documentViews.Keys)
		{
			_cmdTargetHelper.UnregisterCommandHandlers(cmd.Name, cmd.Group);
			cs.RemoveCommand(cmd);
		}
		_documentViews.Clear();

		base.OnDocumentDeactivated(document);
	}


	#region IDocumentManager methods
	#region Private methods
	/// <summary>
	/// Nested blocks: only the outermost increment records the document to reactivate. Only the
	/// matching final decrement activates it. For example, two increments and two decrements
	/// activate it once, on the second decrement.
	/// </summary>
	private void IncrementBlockCounter()
	{
		if (this._updateCount == 0)
			this.pendingDocument = activeDocument;
		this._updateCount++;
	}

	private void DecrementBlockCounter()
	{
		// Extra decrements at zero are ignored, so the counter never goes negative.
		if (this._updateCount > 0)
		{
			this._updateCount--;
			if (this._updateCount == 0)
			{
				this.SetActiveDocument(pendingDocument);
			}
		}
	}
	#endregion

	#region Overrided methods
	/// <summary>
	/// Returns the dialog filters to be shown in open/save dialog.
	/// </summary>
	/// <param name="factoryId">Factory for which to return filters.</param>
	/// <param name="usageMask">Mask for the filters (Open or Save As).</param>
	/// <returns>The collection of string filters in MFC format.</returns>
	/// <remarks>
	/// Filter consists of any number of two paired strings.<br/>
	/// The first string of each pair is a display name (such as "Text Files") and the second is the extensions for that pattern like "*.txt".
	/// Entries in the combo box are converted to "PatternName (*.txt)" and the corresponding pattern string used internally is "*.txt".
	/// If you need a new command, do something like this:
	/// <code>
	/// ArrayList filters = new ArrayList();
	/// filters.Add("HTML Files");
	/// filters.Add("*.htm;*.html");
	/// filters.Add("Extensible Markup Language Files (*.xml)");
	/// filters.Add("*.xml");
	/// filters.Add(Constants.AnyFileFilter);
	/// </code>
	/// This filter is the same as this string:
	/// <code>
	/// "HTML Files (*.htm,*.html)|*.htm;*.html|Extensible Markup Language Files (*.xml)|*.xml||"
	/// </code>
	/// You may insert "!" sign in the description to mark custom filter that does not display
	/// in predefined list, e.g.:
	/// <code>
	/// filters.Add(Constants.AnyFileFilter);
	/// filters.Add("!UserDefinedDescription");
	/// filters.Add("*.*");
	/// </code>
	/// </remarks>
	public override ICollection GetFactoryDialogFilters(Guid factoryId, FilterUsage usageMask)
	{
		// An empty factory id means the default document factory.
		if (factoryId == Guid.Empty)
			factoryId = typeof(DocumentFactory).GUID;

		return base.GetFactoryDialogFilters(factoryId, usageMask);
	}

	/// <summary>
	/// Returns factory name by its id.
	/// </summary>
	/// <param name="factoryId">Factory ID for which to return name.</param>
	/// <returns>Factory name.</returns>
	public override string GetFactoryName(Guid factoryId)
	{
		if (factoryId == Guid.Empty)
			factoryId = typeof(DocumentFactory).GUID;

		return base.GetFactoryName(factoryId);
	}

	/// <summary>
	/// Saves the document that satisfy the options.
	/// </summary>
	/// <param name="document">Document to save.</param>
	/// <param name="saveOptions">
	/// Save options that determine which documents should be saved.
	/// Options can be combined with '|' operator.</param>
	/// <param name="newFileName">Used for "Save As" operation</param>
	/// <returns>
	/// Returns <c>true</c> if the document was saved successfully, otherwise returns <c>false</c>.
	/// </returns>
	/// <remarks>
	/// The method is similar to <see cref="IDocument.Save()"/> and <see cref="IDocument.SaveAs"/>
	/// methods, but allows save multiple documents at once motivated by save options and
	/// document modification status.
	/// </remarks>
	public override bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName)
	{
		// The public overload returns false for null; the private one throws.
		if (document == null) return false;

		ArrayList docsToSave = new ArrayList(1);
		docsToSave.Add(new PendingSave(document, saveOptions, newFileName));
		return this.SaveDocumentItems(docsToSave, saveOptions, false, false);
	}

	/// <summary>
	/// Saves multiple documents.
	/// </summary>
	/// <param name="documents">Collection of documents to save or <c>null</c> value. If <paramref name="documents"/>
	/// collection is <c>null</c> then document manager collection is used.</param>
	/// <param name="saveOptions">Save options that determine which documents should be saved.
	/// Options can be combined with '|' operator.</param>
	/// <returns>
	/// <c>true</c> if all documents is saved successfully othrwise returns
	/// <c>false</c>.
	/// </returns>
	public override bool SaveDocuments(ICollection documents, SaveOptions saveOptions)
	{
		ArrayList docsToSave = new ArrayList();

		if (documents != null)
		{
			// save specified documents
			foreach (IDocument document in documents)
				docsToSave.Add(new PendingSave(document, saveOptions, null));
		}
		else
		{
			// save documents that already belongs to document manager
			foreach (IDocument document in this.InnerList)
				docsToSave.Add(new PendingSave(document, saveOptions, null));
		}

		return this.SaveDocumentItems(docsToSave, saveOptions, false, false);
	}

	/// <summary>
	/// Closes the document.
	/// </summary>
	/// <param name="document">Document to close.</param>
	/// <param name="saveOptions">
	/// Save option that determine how document should be closed. Options can be
	/// combined with '|' operator.</param>
	/// <returns><c>true</c> if document was closed, <c>false</c> if document was not
	/// closed or <paramref name="document"/> is null reference.</returns>
	/// <remarks>
	/// <para>
	/// The method is similar to <see cref="IDocument.Close"/> method except that save
	/// options are used to select whether modified document should be saved or not.
	/// </para>
	/// <para>
	/// The document will only be closed if it already belongs to document manager.
	/// </para>
	/// </remarks>
	public override bool CloseDocument(IDocument document, SaveOptions saveOptions)
	{
		// Only documents owned by this manager are closed.
		if (document == null || this.InnerList.IndexOf(document) < 0)
			return false;

		ArrayList docsToSave = new ArrayList(1);
		docsToSave.Add(new PendingSave(document, saveOptions, null));
		return this.SaveDocumentItems(docsToSave, saveOptions, true, false);
	}

	/// <summary>
	/// Closes multiple documents.
	/// </summary>
	/// <param name="documents">Collection of documents to close or <c>null</c> value. If <paramref name="documents"/>
	/// collection is <c>null</c> then all document manager documents are closed.</param>
	/// <param name="saveOptions">Save options that determine which documents should be saved
	/// before close. Options can be combined with '|' operator.</param>
	/// <returns>
	/// <c>true</c> if all documents is closed successfully othrwise returns
	/// <c>false</c>.
	/// </returns>
	public override bool CloseDocuments(ICollection documents, SaveOptions saveOptions)
	{
		ArrayList docsToSave = new ArrayList();

		if (documents != null)
		{
			// close specified documents
			foreach (IDocument document in documents)
				docsToSave.Add(new PendingSave(document, saveOptions, null));
		}
		else
		{
			// close documents that already belongs to document manager
			foreach (IDocument document in this.InnerList)
				docsToSave.Add(new PendingSave(document, saveOptions, null));
		}

		return this.SaveDocumentItems(docsToSave, saveOptions, true, false);
	}
	#endregion
	#endregion

	/// <summary>
	/// Unloads the service.
	/// </summary>
	public override void Unload()
	{
		((IFilterCommands)ServiceManager.UIShell).RemoveCommandsFilter(this);

		base.Unload();
	}

	#endregion

	#region ITextSearchProvider Members

	public string SearchFilter
	{
		set {}
	}

	private IDocument _searchDocument = null;
	private IDocument _currentIteratorDocument = null;
	private bool _operationInProgress = false;

	/// <summary>
	/// Gets ITextSearchProvider interface that currently exposed by active document view.
	/// </summary>
	/// <returns>Reference to ITextSearchProvider interface or <c>null</c> value.</returns>
	public ITextSearchProvider GetSearchTarget()
	{
		// ensure there is such a document and it supports searching
		ITextSearchProvider tp = ServiceManager.TextEditors.ActiveEditor as ITextSearchProvider;
		_searchDocument = tp is ISearchable?
			FindDocument(((ISearchable)tp).DocumentMoniker) : null;
		// While a close is in progress the active document is not used as a fallback. This keeps a
		// search from being started on a window that is being torn down.
		if (!_operationInProgress && _searchDocument == null && activeDocument != null && activeDocument.Window != null)
		{
			// even there is no an active document view then allow  to search in the documents
			// tool windows supporting text search
			tp = SearchTargetFromDocument(activeDocument);
			_searchDocument = activeDocument;
		}
		_currentIteratorDocument = _searchDocument;
		if (_searchDocument != null && tp != null)
			return tp.GetSearchTarget();
		return null;
	}

	/// <summary>
	/// Gets next search target.
	/// </summary>
	/// <returns>Reference to ITextSearchProvider interface that specifies another 
	/// search target or <c>null</c> value.</returns>
	public ITextSearchProvider GetNextTarget()
	{
		// Search walks the open documents in manager order, starting just after the document last
		// returned and wrapping round to index 0. It ends when it gets back to the document the
		// search started from. With fewer than two documents there is nothing else to visit.
		IDocument currentTarget = _currentIteratorDocument;
		if (this.Count < 2 || currentTarget == null)
			return null;
  
		// Search order is:
		// Start document view, for instance the one invoking search, is
		// searched first. Then next documents in document manager in order given by document manager.
		bool pass = false;
		for (int i = 0; i < this.Count; i++)
		{
			IDocument document = this[i];
			if (pass)
			{
				// Reaching the starting document ends the cycle with null, so the search never
				// loops forever. Documents without a searchable view are skipped, and iteration
				// stays anchored to the last returned document.
				bool iterDocumentIsSearchDocument = document == _searchDocument;
				ITextSearchProvider tp = iterDocumentIsSearchDocument? 
					null : SearchTargetFromDocument(document);
				// A null here means iteration has finished; the next call returns null at once.
				_currentIteratorDocument = tp != null? document : null;
				if (tp != null || iterDocumentIsSearchDocument)
					return tp;  
			}
			else 
			{
				// The first pass only looks for the current target. Setting i to -1 at the last
				// index restarts the loop at 0, so documents placed before the current one are
				// still visited after the wrap.
				pass = (document == currentTarget);
			}
			if (i == this.Count - 1)
				i = -1;
		}

		return null;
	}
	#endregion

	private ITextSearchProvider SearchTargetFromDocument(IDocument document)
	{
		if (document == null)
			return null;
		
		// Assumes the document has a window with an active view; only a null document is guarded.
		ITextSearchProvider tp = document.Window.ActiveView.Control as ITextSearchProvider;
		return tp != null? tp.GetSearchTarget() : null;
	}

	#region Command handlers

	#region View

	private void OnActivateDocumentView(ICommand command, ref CommandStatus status, object data)
	{
		IDocumentView view = (IDocumentView)_documentViews[command];
		if (view == null) return;

		IDocument doc = this.ActiveDocument;
		if (doc == null || doc.Window == null) return;

		doc.Window.ActiveView = view;
		doc.Window.Activate();
	}

	private void OnActivateDocumentViewUpdate(ICommand command, ref CommandStatus status, object data)
	{
		IDocumentView view = (IDocumentView)_documentViews[command];
		if (view == null) return;

		IDocument doc = this.ActiveDocument;
		if (doc == null || doc.Window == null) return;

		command.Checked = (doc.Window.ActiveView == view);
	}

	#endregion

	#region My Recent Documents

	private void OnOpenRecentFilesMenuUpdate(ICommand command, ref CommandStatus status, object data)
	{
		command.Enabled = _recentFiles.ItemList.Count > 0;
	}

	private void OnOpenRecentUpdate(ICommand command, ref CommandStatus status, object data)
	{
		// The slot index is shown as the menu access key. For example, slot 0 shows "&1 <path>".
		// Slots beyond the list length are hidden.
		int idx = (int)_recentFilesTable[command];
		if (idx < _recentFiles.ItemList.Count)
		{
			string file = _recentFiles.ItemList[idx];
			command.Enabled = true;
			command.Visible = true;
			command.ToolTip = file;
			command.Text = string.Format("&{0} {1}", 
				(idx + 1), FileUtils.GetShortPath(FileUtils.DuplicateMnemonicChar (file)));
		}
		else
		{
			command.Enabled = false;
			command.Visible = false;
		}
	}

	private void OnOpenRecentInvoke(ICommand command, ref CommandStatus status, object data)
	{
		int idx = (int)_recentFilesTable[command];
		string file = _recentFiles.ItemList[idx];
		// A recent file that no longer exists is reported and removed from the list, and it is not
		// opened.
		if (!File.Exists(file))
		{
			ServiceManager.Messages.ShowError(null, SR.InvalidRecentFile, new object[] { file });
			_recentFiles.RemoveItem(file);
			return;
		}

		ServiceManager.UIShell.OpenEditor(file, null, Guid.Empty, null, null);
	}
	#endregion

	#region MRU Event handlers
	private void OnMruListChanged(object sender, EventArgs e)
	{
		RegistryKey key = null;
		try
		{
			key = Registry.CurrentUser.CreateSubKey(string.Concat(ServiceManager.Shell.RegistryRoot, @"MRU Lists\"));
		}
		catch (Exception)
		{}

		if (key != null)
		{
			try
			{
				// Every change to the recent list is written straight back to the registry.
				_recentFiles.SaveToRegistry(key, "Recent Files");
			}
			finally
			{
				key.Close();
			}
		}
	}

	private void OnOptionsChanged(string category)
	{
		if (category == "Shell")
			_recentFiles.MaxCount = (int)ServiceManager.Options.GetValue(category, "MruItemsCount");
	}
	#endregion
	#endregion

	#region SaveChangesPrompt

	/// <summary>
	/// Grouping, prompt, save and close run in this order. A cancel in the closing notification or
	/// in the prompt returns false before anything is saved or closed.
	/// </summary>
	internal bool SaveDocumentItems(IList docsToSave, SaveOptions saveOptions, bool closeDocs,
		bool startedFromNonDocument)
	{
		// An empty list counts as success.
		if (docsToSave.Count == 0)
			return true;

		#region Sort saving documents
		ArrayList standAlone = new ArrayList ();
		Hashtable projects = new Hashtable();

		// extract projects from the saving list and sort saving documents
		// by the owner projects - it will be easier to save the hole projects
		// at once
		for (int i = 0; i < docsToSave.Count; i++)
		{
			PendingSave info = (PendingSave)docsToSave[i];
			IProject ownerProject = info.document as IProject;
			IDocument document = info.document as IDocument;

			if (closeDocs)
			{
				try
				{
					// Project closing notifications are sent only when the operation did not start
					// from a document. Either notification may change the item's options or abort
					// the whole operation.
					if (startedFromNonDocument && ownerProject != null)
						ownerProject.OnClosing(ref info.saveOptions);

					if (document != null)
						document.OnClosing(ref info.saveOptions);

				}
				catch (OperationAbortedException)
				{
					return false;
				}
			}

			// if document can be retrieved from document manager...
			if (document != null && document.Item != null &&
				document.Item.ParentHierarchy is IProject)
				ownerProject = document.Hierarchy as IProject;

			if (ownerProject != null)
			{
				DictionaryEntry projectEntry;
				if (projects[ownerProject] == null)
				{
					PendingSave pinfo;
					if (document == null)
						pinfo = info;
					else
					{
						// A document owned by a project gets a synthetic NoSave entry for that
						// project, inserted at the front of the list. Incrementing i keeps the
						// loop on the same item after the shift, so nothing is processed twice.
						pinfo = new PendingSave(ownerProject, SaveOptions.NoSave, null);
						docsToSave.Insert(0, pinfo);
						i++;
					}

					projectEntry = new DictionaryEntry(pinfo, new ArrayList());
					projects[ownerProject] = projectEntry;

				}
				else
					projectEntry = (DictionaryEntry)projects[ownerProject];

				if (document != null)
				{
					((ArrayList)projectEntry.Value).Add(info);
				}
				else if (projectEntry.Key != info)
				{
					// replace the owner project with more detailed options
					// this says that project should be saved as-is because the items
					// are selected to saved as-is
					docsToSave.Remove(projectEntry.Key);
					projectEntry.Key = info;
					projects[ownerProject] = projectEntry;

				}
			}
			else
				standAlone.Add(info);
		}
		#endregion

		#region Prompt user to decide which documents to save
		if (closeDocs)
		{
			using (SavePromptForm form = new SavePromptForm())
			{
				form.AllowSelectItems = false;
				form.ShowCancelButton = (saveOptions & SaveOptions.NoCancel) == 0;

				ArrayList dirtyDocs = new ArrayList();
				bool hasDocuments = false;
				foreach (IProject project in projects.Keys)
				{
					DictionaryEntry projectEntry = (DictionaryEntry)projects[project];
					PendingSave pinfo = (PendingSave)projectEntry.Key;
					// A project is listed when it is new or modified and has no explicit choice,
					// or when it is explicitly marked for prompting.
					SaveOptions projectSaveOptions = (SaveOptions)(pinfo.saveOptions & SaveOptions.SaveMask);
					bool projectDirty = 
						((project.IsNew || project.Modified) && projectSaveOptions == SaveOptions.None) ||
						projectSaveOptions == SaveOptions.SaveByPrompt;

					// suppress project item for sake of showing the project intself
					bool projectEntryWrote = false;
					ArrayList itemNodes = (ArrayList)projectEntry.Value;
					itemNodes.Sort(new CaseInsensitiveComparer());

					foreach (PendingSave info in itemNodes)
					{
						SaveOptions itemSaveOptions = info.saveOptions & SaveOptions.SaveMask;
						// Without the Prompt flag, an item is listed only if it is modified with
						// no explicit choice, or if it is marked SaveByPrompt. Items with an
						// explicit NoSave or ForceSave keep that choice and are not listed.
						if ((saveOptions & SaveOptions.Prompt) == 0 &&
							!(((IDocument)info.document).Modified && itemSaveOptions == SaveOptions.None) &&
							itemSaveOptions != SaveOptions.SaveByPrompt)
							// skip this entry since the project item is modified and it's
							// save status was previously defined
							continue;

						// The project row is written once, before its first listed item, so items
						// always appear under their project.
						if (!projectEntryWrote)
						{
							form.AddItem(pinfo, false,
								projectSaveOptions != SaveOptions.NoSave);

							dirtyDocs.Add(pinfo);
							projectEntryWrote = true;
							hasDocuments = true;
						}
						form.AddItem(info, true, true);
						dirtyDocs.Add(info);
					}

					// Create new project save entry in the SavePromptForm if 
					// the project is dirty but none of its documents could be asked for typing.
					if (projectDirty && !projectEntryWrote)
					{
						form.AddItem(pinfo, false, true);
						dirtyDocs.Add(pinfo);
						hasDocuments = true;
					}
				}

				// 'Miscellaneous Files' header is shown only when project entries are listed.
				bool miscHeader = false;
				standAlone.Sort(new CaseInsensitiveComparer ());
				foreach (PendingSave info in standAlone)
				{
					SaveOptions documentSaveOptions = info.saveOptions & SaveOptions.SaveMask;
					// Stand-alone documents are also listed when new, not just when modified.
					if ((saveOptions & SaveOptions.Prompt) == 0 &&
						!((((IDocument)info.document).IsNew || ((IDocument)info.document).Modified) && documentSaveOptions == SaveOptions.None) &&
						documentSaveOptions != SaveOptions.SaveByPrompt)
						// skip this entry since the document is not modified or it's
						// save status was previously defined
						continue;

					if (!miscHeader && hasDocuments)
					{
						form.AddItem(SR.MiscellaneousFiles,
							false, true);

						miscHeader = true;
					}
					
					form.AddItem(info, hasDocuments, true);
					dirtyDocs.Add(info);
				}	

				if (dirtyDocs.Count > 0)
				{
					DialogResult dr = form.ShowDialog(ServiceManager.MainWindow);

					// cancel pressed
					if (dr == DialogResult.Cancel)
						return false;

					// Every listed entry is reset to NoSave first. Only the rows checked in the
					// dialog are then switched to None, which saves them if needed. Unlisted
					// entries keep their options. Answering No therefore saves none of the listed
					// entries.
					foreach (PendingSave info in dirtyDocs)
						info.saveOptions = SaveOptions.NoSave;

					if (dr == DialogResult.Yes)
					{
						// only selected documents should be saved
						foreach (SaveItem item in form.GetSelectedItems ())
						{
							if (item.Item is PendingSave)
								((PendingSave)item.Item).saveOptions = SaveOptions.None;
						}

					}
				}

			}

		}
		#endregion

		IToolWindow activeWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
		// Counts are taken before closing. The tool window is reactivated only if every listed
		// document actually left the collection. For example, with 5 documents and 2 closed, 5 ==
		// 3 + 2.
		int docCount = this.Count;
		int dvCount = 0;
		IncrementBlockCounter();
		// UI context updates stay suspended for the whole save and close. The finally block always
		// resumes them, even when a save fails or an exception is thrown.
		ServiceManager.CommandBars.SetUIContextChangesSuspense(true);

		try
		{
			// save stand alone documents
			if (!SaveDocumentList(standAlone, String.Empty))
				return false;

			// close documents that satisfy the saveOptions
			if (closeDocs)
			{
				foreach (PendingSave info in docsToSave)
				{
					IDocument document = info.document as IDocument;
					if (document == null)
						continue;

					// The first document that refuses to close stops the loop, and documents after
					// it stay open.
					if (!CloseDocument(document))
						return false;
					dvCount++;
				}

			}
		}
		finally
		{
			// Failures while restoring focus or activating the pending document are swallowed, so
			// the suspension below is always lifted.
			try
			{
				if (activeWindow != null && docCount == this.Count + dvCount)
					activeWindow.Activate();

				DecrementBlockCounter();
			}
			catch (Exception)
			{
			}

			ServiceManager.CommandBars.SetUIContextChangesSuspense(false);

		}

		return true;
	}

	/// <summary>
	/// Saves all modified documents that are marked thru the prompt dialog
	/// are to be saved.
	/// </summary>
	/// <param name="docsToSave">List of documents for walk through.</param>
	/// <param name="targetPath">Directory where new documents are stored.</param>
	/// <returns><c>true</c> if all documents are saved successfully, otherwise <c>false</c>.</returns>
	private bool SaveDocumentList(IList docsToSave, string targetPath)
	{

		// When no usable target folder is given, the stored default folder is used instead.
		// Whatever folder the last save used is then written back as the new default, even if a
		// later save fails.
		bool prompt = false;
		if (targetPath == null || !Directory.Exists(targetPath))
		{
			targetPath = GetDocumentsFolder();
			prompt = true;
		}

		try
		{
			foreach (PendingSave info in docsToSave)
			{
				IDocument document = info.document as IDocument;
				if (document == null)
					continue;

				if (!this.SaveDocument(document, info.saveOptions, info.newFileName, ref targetPath))
					return false;
			}
			
		}
		finally
		{
			// the default folder was used - remember the last target folder
			if (prompt)
				SetDocumentsFolder(targetPath);
		}
		return true;
	}

	/// <summary>
	/// Saves a single document.
	/// </summary>
	/// <param name="document">Document to save.</param>
	/// <param name="saveOptions">
	/// Save options that should be used to save a document.
	/// </param>
	/// <param name="newFileName">
	/// <c>null</c> or empty string value if a document should be saved with
	/// its current path. Otherwise it is used to save document at different
	/// path.
	/// </param>
	/// <param name="targetDir">New documents are stored into this directory.</param>
	/// <returns>
	/// <c>true</c> if document is saved successfully otherwise returns <c>false</c>.
	/// </returns>
	private bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName, ref string targetDir)
	{
		if (document == null)
			throw new ArgumentException("Document cannot be null.");

		// Re-entrant saves of the same document, such as from saving or saved handlers, report
		// success without saving again. The finally block always removes the document from the
		// guard list.
		if (this._beingSavedDocuments.Contains(document))
			return true;

		this._beingSavedDocuments.Add(document);
		try
		{
			string oldMoniker = document.Moniker;

			IPersistFileFormat pt = document as IPersistFileFormat;
			// A new file-backed document without a given name is named after its moniker, inside
			// the current target folder. This runs before the NoSave check, so the name is set
			// even when nothing is written.
			if (pt != null && document.IsNew && string.IsNullOrEmpty(newFileName))
				newFileName = Path.Combine (targetDir, Path.GetFileName(document.Moniker));

			if (saveOptions == SaveOptions.NoSave)
				return true;

			// None means save only when needed: an unmodified, already existing document is left
			// alone.
			if (saveOptions == SaveOptions.None && !document.Modified && !document.IsNew)
				return true;

			// Notify about save operation
			if (OnDocumentSaving(document, ref saveOptions, ref newFileName))
				return false;

			if (pt == null)
			{
				// Documents that are not file-backed save themselves and are written only when
				// modified or forced.
				if (document.Modified || saveOptions == SaveOptions.ForceSave)
				{
					try
					{
						document.Save();
					}

					catch (OperationAbortedException)
					{
						return false;
					}
				}
			}
			else
			{
				// we must prompt the user for new document name
				bool prompt = (document.IsNew &&
					(string.IsNullOrEmpty(newFileName) || saveOptions == SaveOptions.None)) ||
					saveOptions == SaveOptions.SaveByPrompt;

				// if source file is read only show a warning that it cannot be overwritten
				if (!prompt && !document.IsNew && File.Exists(pt.FileName))
				{
					FileAttributes attrs = File.GetAttributes(pt.FileName);

					document.ReadOnly = (attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
					if (document.ReadOnly)
					{
						string text = string.Format(StringsRes.SaveReadOnlyFileText,
							document.Name, Application.SafeTopLevelCaptionFormat);

						int result = ServiceManager.Messages.ShowCustomMessage(null, 
							text, StringsRes.SaveReadOnlyFileCaption, Devart.SytaTor.Utils.CommonHelpKeywords.SaveReadOnly, new string[] {
							GlossaryRes.SaveAsButton,
							GlossaryRes.OverwriteButton,
							GlossaryRes.CancelButton}, 0, 2, MessageBoxIcon.Warning);
						// Button 0 is Save As, 1 clears the read-only attribute and overwrites,
						// and anything else, including Cancel, aborts.
						if (result == 0)
							prompt = true;
						else if (result == 1)
						{
							FileUtils.ClearReadOnlyAttribute(pt.FileName);
							document.ReadOnly = false;
						}
						else
							return false;
					}
				}

				// -1 is passed to the save when no format was chosen in a dialog.
				int filterIndex = -1;
				if (prompt)
				{
					if (!PromptForFileName(document, pt, ref newFileName, ref filterIndex))
						return false;
				}

				// The file is unwatched during the write and watched again in finally, so this
				// save is not reported back as an outside change.
				ServiceManager.FileChange.RemoveFile(pt.FileName);

				try
				{
					string path = string.IsNullOrEmpty(newFileName)? oldMoniker : newFileName;
					pt.Save(path, filterIndex, false);
				}
				catch (OperationAbortedException)
				{
					return false;
				}
				finally
				{
					ServiceManager.FileChange.AddFile(pt.FileName);
				}
				// The next new document in the same batch is placed next to this one.
				targetDir = Path.GetDirectoryName (document.Moniker);
			}

			try
			{
				this.OnDocumentSaved(document, oldMoniker);
			}
			catch (OperationAbortedException)
			{
				return false;
			}


		}
		finally
		{
			this._beingSavedDocuments.Remove(document);
		}
		return true;
	}

	private bool PromptForFileName(IDocument document, IPersistFileFormat ptersistFile,
		ref string newFileName, ref int filterIndex)
	{
		int defFilter = 0;
		ArrayList filters = new ArrayList(8);
		// The any-file filter always comes first, so a document's formats start at index 1.
		filters.Add(GlossaryRes.AnyFileFilter);

		try
		{
			ptersistFile.GetFormatList(filters, ref defFilter);
			if (filters.Count == 0)
				// no formats exposed by the document.
				return true;
		}
		catch (NotImplementedException)
		{
			return false;
		}
		catch (OperationAbortedException)
		{
			return false;

		}

		// An out-of-range default from the document falls back to the first filter.
		if (defFilter < 0 || defFilter >= filters.Count)
			defFilter = 0;

		if (string.IsNullOrEmpty(newFileName))
			newFileName = ptersistFile.FileName;



		_savedDocumentExtensions = new ArrayList ();
		string sFilter = "";
		// Each entry containing a dot adds its text from the last dot, lowercased, in filter
		// order. For example "*.sql" gives ".sql". FileOk relies on this order to map the dialog's
		// FilterIndex to an extension.
		foreach(string str in filters)
		{
			int i = str.LastIndexOf('.');
			if(i >= 0)
			{
				string sExt = str.Substring(i).ToLower();
				_savedDocumentExtensions.Add(sExt);
				
				if(sFilter == "")
					sFilter = str;
				else
					sFilter = sFilter + "|" + str;
			}				
		}					

		SaveFileDialog dialog = new SaveFileDialog();
		// Overwrite confirmation is done in FileOk, after the read-only and in-use checks.
		dialog.OverwritePrompt = false;
		dialog.FileOk += new CancelEventHandler (this.FileSaveDlg_FileOk);

		dialog.Filter = sFilter;
		dialog.InitialDirectory = Path.GetDirectoryName(newFileName);
		dialog.FileName = newFileName;
		dialog.AddExtension = false;
		// FilterIndex is 1-based and filterIndex is 0-based, hence the +1 here and the -1 below.
		dialog.FilterIndex = defFilter+1;
		dialog.FileName = newFileName;
		dialog.DefaultExt  = "";
		dialog.RestoreDirectory = true;			

		// FileOk needs this document to exclude it from the in-use check; it is cleared once the
		// dialog closes.
		_savingDocument = document;
		// Mono (without a window manager) gives the focus back to no control when the dialog closes.
		IntPtr focused = JallaRel.Common.UnsafeNativeMethods.GetFocus();
		DialogResult res  = dialog.ShowDialog(ServiceManager.MainWindow);
		JallaRel.Common.UnsafeNativeMethods.SetFocus(focused);
		_savingDocument = null;
		_savedDocumentExtensions.Clear();
		_savedDocumentExtensions = null;

		if(res != DialogResult.OK)
			return false;

		newFileName = dialog.FileName;
		filterIndex = dialog.FilterIndex - 1;
		return true;			

	}

	private void FileSaveDlg_FileOk(object sender, CancelEventArgs args)
	{
		SaveFileDialog dialog = (SaveFileDialog) sender;
		string sFile = dialog.FileName;

		// Add extension when appropriate
		if(dialog.FilterIndex <= _savedDocumentExtensions.Count)
		{
			string sCurExt = (String)_savedDocumentExtensions[dialog.FilterIndex - 1];
			if(sCurExt.IndexOf('*') < 0)
			{
				// Get file ext
				string sExt = Path.GetExtension(sFile).ToLower();

				// For example, with ".sql" selected: "a" becomes "a.sql". "a.txt" becomes "a.sql"
				// if ".txt" is one of the offered extensions, and "a.txt.sql" otherwise.
				if(string.IsNullOrEmpty(sExt))
					sFile += sCurExt;
				else if(sCurExt != sExt)
				{
					if(_savedDocumentExtensions.Contains(sExt))
						sFile = sFile.Substring (0, sFile.Length-sExt.Length) + sCurExt;
					else
						sFile += sCurExt;
				}
				dialog.FileName = sFile;			
			}
		}

		bool fileExists = File.Exists(sFile);
		if(fileExists)
		{
			FileAttributes attrs = File.GetAttributes(sFile);
			if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				ServiceManager.Messages.ShowWarning (null, SR.CannotSaveReadOnlyFile, new object[] {sFile});
				args.Cancel = true;
				return;
			}
		}

		// Check whether the file is not opened by some other document
		foreach(IDocument document in this)
		{
			// Monikers are compared with the chosen path ignoring case. The document being saved
			// is allowed to keep its own path.
			if (document == _savingDocument ||
				string.Compare(document.Moniker, sFile, true) != 0)
				continue;

			ServiceManager.Messages.ShowWarning (null, SR.FileInUse);
			args.Cancel = true;
			return;
		}

		// Only an existing file needs confirmation; a no answer keeps the dialog open.
		args.Cancel = fileExists &&
			!ServiceManager.Messages.AskQuestionFormatted (null, SR.AskFileOverwrite, new object[] {sFile});
	}

	/// <summary>
	/// Steps run in order: notify the document, then its window, then remove it and dispose it. An
	/// abort in a notification leaves the document open and in the collection.
	/// </summary>
	private bool CloseDocument (IDocument document)
	{
		if (_beingSavedDocuments.Contains(document))
			return false;

		// Blocks the active-document search fallback while the document is being removed.
		_operationInProgress = true;
		try
		{
			try
			{
				// notify the document
				document.OnClose();

				// notify its owning window
				document.Window.OnDocumentClosed();

				// remove from the document manager instance
				this.Remove(document);

				((IDisposable)document).Dispose();
			}
			catch (OperationAbortedException)
			{
				return false;
			}
		}
		finally
		{
			_operationInProgress = false;
		}
		return true;
	}
	#endregion

	#region ICommandTarget Members

	public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
	{
		_cmdTargetHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
	}

	public CommandStatus UpdateCommand(ICommand command, object instance)
	{
		return _cmdTargetHelper.UpdateCommand(command, instance);
	}

	public CommandStatus InvokeCommand(ICommand command, object instance)
	{
		return _cmdTargetHelper.InvokeCommand(command, instance);
	}

	#endregion
}
