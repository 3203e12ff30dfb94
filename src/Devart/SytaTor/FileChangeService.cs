using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Forms;
using Devart.SytaTor;

namespace Devart.SytaTor {
  /// <summary>
  /// Represents class for file changes tracking.
  /// </summary>
  public class FileChangeService : IFileChangeService {

	#region Private Fields

	private Control marshalControl = null;

	private FileSystemEventHandler fsFileChanged;
	private FileSystemEventHandler fsFileDeleted;
	private RenamedEventHandler fsFileRenamed;

	/// <summary>
	/// Contains file watchers.
	/// </summary>
	private Hashtable watchers = new Hashtable();

	/// <summary>
	/// Indicates whether the raising of file change events tracking is enabled.
	/// </summary>
	private bool enableRaisingEvents = true;

	/// <summary>
	/// Indicates whether track file in sub dirs.
	/// </summary>
	private bool includeSubDirs = false;

	/// <summary>
	/// The filter criteria to watch for.
	/// </summary>
	private NotifyFilters notifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;

	private string lastFileEventFullPath = String.Empty;

	/// <summary>
	/// Contains data for raising file change events.
	/// </summary>
	private SortedList reUseEventData = new SortedList();

	/// <summary>
	/// Contains file event arguments whose changes in time raising event FileChanged.
	/// </summary>
	private ArrayList raisingEventList = new ArrayList();

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the FileChangeService class.
	/// </summary>
	/// <param name="marshalControl">A control that has current thread.</param>
	public FileChangeService(Control marshalControl) {
	  this.marshalControl = marshalControl;
	}

	#endregion

	#region Public Properties

	/// <summary>
	/// Gets or sets a value indicating whether file changes tracking is enabled.
	/// </summary>
	public bool EnableRaisingEvents {
	  get { return enableRaisingEvents; }
	  set {
		if(value == enableRaisingEvents) return;
		SetEnableRaisingEvents(value);
	  }
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Adds file to list of changes tracking.
	/// </summary>
	/// <param name="fileName">The path to file.</param>
	public void AddFile(string fileName) {
	  if(fileName == null || fileName.Equals(String.Empty)) return;
	  // The whole lookup and insert run under the table's lock, so two callers cannot both pass
	  // the duplicate check and add the same file twice.
	  lock(this.watchers.SyncRoot) {
		try {
		  // The duplicate check compares full names without regard to case, so mixed-case calls
		  // still match.
		  FileInfo fileInfo = GetFileInfo(fileName);
		  foreach(FileInfo f in this.watchers.Keys) {
			// A file already watched is left as it is, so each path has at most one watcher.
			if(IsFileExists(fileInfo, f)) return;
		  }
		  // Each file gets its own watcher on its directory, filtered to that one name.
		  FileSystemWatcher fsw = CreateFileWatcher(fileInfo.DirectoryName, fileInfo.Name);
		  this.watchers.Add(fileInfo, fsw);
		}
		catch { }
	  }
	}

	/// <summary>
	/// Removes file from list of changes tracking.
	/// </summary>
	/// <param name="fileName">The path to file.</param>
	public void RemoveFile(string fileName) {
	  if(fileName == null || fileName.Equals(String.Empty)) return;
	  lock(this.watchers.SyncRoot) {
		try {
		  FileInfo fi = GetFileInfo(fileName);
		  bool find = true;
		  // The scan restarts after every removal because the Keys collection cannot be changed
		  // while it is being enumerated.
		  while(find) {
			FileInfo findFile = null;
			find = false;
			foreach(FileInfo f in this.watchers.Keys) {
			  if(IsFileExists(fi, f)) {
				findFile = f;
				find = true;
				break;
			  }
			}
			if(findFile != null) {
			  FileSystemWatcher fsw = (FileSystemWatcher)watchers[findFile];
			  // Events are stopped before Dispose so no further notices come from this watcher.
			  fsw.EnableRaisingEvents = false;
			  fsw.Dispose();
			  this.watchers.Remove(findFile);
			}
		  }
		}
		catch { }
	  }
	}

	/// <summary>
	/// Disables processing file change events.
	/// </summary>
	/// <param name="fileName">The path to file.</param>
	/// <param name="ignore">False - process file changes tracking; otherwise, ignore.</param>
	public void IgnoreFile(string fileName, bool ignore) {
	  if(fileName == null || fileName.Equals(String.Empty)) return;
	  try {
		FileInfo fileInfo = GetFileInfo(fileName);
		// Runs without the lock that AddFile and RemoveFile take, so it can race with them.
		foreach(FileInfo f in this.watchers.Keys) {
		  if(IsFileExists(fileInfo, f)) {
			FileSystemWatcher fsw = (FileSystemWatcher)this.watchers[f];
			if(fsw != null) fsw.EnableRaisingEvents = !ignore;
		  }
		}
	  }
	  catch {} 
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Creates watcher for file.
	/// </summary>
	/// <param name="pathToFile">The path to file.</param>
	/// <param name="fileName">The file name.</param>
	/// <returns>The file watcher object.</returns>
	private FileSystemWatcher CreateFileWatcher(string pathToFile, string fileName) {
	  FileSystemWatcher fsw = new FileSystemWatcher(pathToFile, fileName);
	  // Setting the synchronizing object makes the watcher deliver its events on the thread that
	  // owns the control.
	  fsw.SynchronizingObject = marshalControl;
	  fsw.EnableRaisingEvents = true;
	  fsw.Filter = fileName;
	  fsw.Path = pathToFile;
	  fsw.NotifyFilter = this.notifyFilter;
	  fsw.IncludeSubdirectories = this.includeSubDirs;
	  fsw.Changed += new FileSystemEventHandler(OnFileChanged);
	  fsw.Deleted += new FileSystemEventHandler(OnFileDeleted);
	  fsw.Renamed += new RenamedEventHandler(OnFileRenamed);
	  return fsw;
	}

	/// <summary>
	/// Sets EnableRaisingEvents property.
	/// </summary>
	/// <param name="enable">If true - enable track changes; otherwise - disable.</param>
	private void SetEnableRaisingEvents(bool enable) {
	  lock(this.watchers.SyncRoot) {
		try {
		  this.enableRaisingEvents = enable;
		  // Turning tracking back on replays every notice held while it was off.
		  if(enable) RejectRedundantEvent();
		}
		catch(Exception) {}
	  }
	}

	#region FileInfo
	/// <summary>
	/// Gets file info structure.
	/// </summary>
	/// <param name="fileName">The file path.</param>
	/// <returns></returns>
	private FileInfo GetFileInfo(string fileName) {
	  try {
		return new FileInfo(fileName);
	  }
	  catch(ArgumentNullException e) {
		// All path-format failures map to one invalid-name error; access failures below carry the
		// file name instead.
		throw new DbToolsException(ErrorsRes.InvalidFileName, e);
	  }
	  catch(ArgumentException e) {
		throw new DbToolsException(ErrorsRes.InvalidFileName, e);
	  }
	  catch(PathTooLongException e) {
		throw new DbToolsException(ErrorsRes.InvalidFileName, e);
	  }
	  catch(NotSupportedException e) {
		throw new DbToolsException(ErrorsRes.InvalidFileName, e);
	  }
	  catch(UnauthorizedAccessException uae) {
		throw new DbToolsException(
		  string.Format(ErrorsRes.AccessDenied, fileName), uae);
	  }
	  catch(SecurityException se) {
		throw new DbToolsException(
		  string.Format(ErrorsRes.AccessDenied, fileName), se);
	  }
	}

	/// <summary>
	/// Compares for identity two file info structs.
	/// </summary>
	/// <param name="fileInfo1">The first file.</param>
	/// <param name="fileInfo2">The second file.</param>
	/// <returns>True - if these structs<br/>
	/// are same file, otherwise - false.
	/// </returns>
	private bool IsFileExists(FileInfo fileInfo1, FileInfo fileInfo2) {
	  if(fileInfo1 != null && fileInfo2 != null) {
		// The third argument makes the comparison ignore case, so "A.SQL" and "a.sql" count as one
		// file.
		return string.Compare(fileInfo1.FullName,
		  fileInfo2.FullName, true) == 0;
	  }
	  return false;
	}
	#endregion

	/// <summary>
	/// Compares for identity two data structures.
	/// </summary>
	/// <param name="tempData1">The first data structure.</param>
	/// <param name="tempData2">The second data structure.</param>
	/// <returns>True - if structure is identity, otherwise - false.</returns>
	private bool IsEqualsData(EventArgs tempData1, EventArgs tempData2) {
	  if(tempData1 == null || tempData2 == null) return false;
	  if(!tempData1.GetType().Equals(tempData2.GetType())) return false;
	  // RenamedEventArgs derives from FileSystemEventArgs, so renames take this branch and their
	  // old names are never compared.
	  if(tempData1 is FileSystemEventArgs) {
		FileSystemEventArgs f1 = (FileSystemEventArgs)tempData1;
		FileSystemEventArgs f2 = (FileSystemEventArgs)tempData2;
		return f1.ChangeType.Equals(f2.ChangeType) &&
		  f1.FullPath.Equals(f2.FullPath) && f1.Name.Equals(f2.Name);
	  }
	  if(tempData1 is RenamedEventArgs) {
		RenamedEventArgs f1 = (RenamedEventArgs)tempData1;
		RenamedEventArgs f2 = (RenamedEventArgs)tempData2;
		return f1.ChangeType.Equals(f2.ChangeType) &&
		  f1.FullPath.Equals(f2.FullPath) && f1.Name.Equals(f2.Name) &&
		  f1.OldFullPath.Equals(f2.OldFullPath) && f1.OldName.Equals(f2.OldName);
	  }
	  return false;
	}

	/// <summary>
	/// Raises all cached events and clears the cache.
	/// </summary>
	private void RejectRedundantEvent() {
	  lock(this.reUseEventData.SyncRoot) {
		try {
		  // Entries are replayed in the list's key order, which is the path, not the order they
		  // arrived.
		  for(int i = 0; i < this.reUseEventData.Count; i++) {
			QueuedEvent data = (QueuedEvent)this.reUseEventData.GetByIndex(i);
			if(data == null) continue;
			Delegate d = data.GetHandler();
			object[] args = new object[2] { this, data.GetArgs() };
			RaiseFileChangedEvent(d, args);
		  }
		  // Cleared only after all entries are raised; if a raise throws, the catch skips this and
		  // the held notices stay queued.
		  this.reUseEventData.Clear();
		}
		catch(Exception) {}
	  }
	}

	/// <summary>
	/// Checks an event, caches its or removes existing.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="del">The delegate which the event must call.</param>
	/// <param name="args">An System.EventArgs that contains the event data.</param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	private void ReUseReRaiseEvent(object sender, Delegate del, EventArgs args) {
	  if(sender == null) return;
	  string fullPath = String.Empty;
	  // A rename also matches this test, since RenamedEventArgs is a FileSystemEventArgs.
	  if(args is FileSystemEventArgs) fullPath = ((FileSystemEventArgs)args).FullPath;
	  else {
		if(args is RenamedEventArgs) fullPath = ((RenamedEventArgs)args).FullPath;
	  }
	  if(args.Equals(String.Empty)) return;
	  lock(this.reUseEventData.SyncRoot) {
		try {
		  // Removing first keeps only the latest notice per path, so a change followed by a delete
		  // queues just the delete.
		  if(args is FileSystemEventArgs) this.reUseEventData.Remove(fullPath);
		  this.reUseEventData.Add(fullPath, new QueuedEvent(sender, del, args));
		}
		catch(Exception) { return; }
	  }
	}


	/// <summary>
	/// Checks an opportunity of event raising.
	/// </summary>
	/// <param name="del">The delegate which should handle event.</param>
	/// <param name="args">The event arguments.</param>
	private void RaiseFileChangedEvent(Delegate del, params object[] args) {
	  // Expects args to be sender followed by event data, the shape both callers pass.
	  FileSystemEventArgs e = args[1] as FileSystemEventArgs;
	  lock(this.raisingEventList.SyncRoot) {
		foreach(FileSystemEventArgs f in this.raisingEventList) {
		  // A notice for a path that is already being raised is dropped instead of raised twice.
		  if(f.FullPath.Equals(e.FullPath)) return;
		}
	  }
	  lock(this.raisingEventList.SyncRoot) {
		this.raisingEventList.Add(e);
	  }
	  // Without a created handle BeginInvoke would throw, so the notice is dropped instead.
	  if(del != null && marshalControl != null && marshalControl.IsHandleCreated) {
		// BeginInvoke only posts the call, so the path leaves the in-progress list before handlers
		// actually run.
		marshalControl.BeginInvoke(del, args);
	  }
	  lock(this.raisingEventList.SyncRoot) {
		this.raisingEventList.Remove(e);
	  }
	}
	#endregion

	#region Events raising methods

	/// <summary>
	/// Raised on file change event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An System.FileSystemEventArgs that contains the event data.</param>
	private void OnFileChanged(object sender, FileSystemEventArgs e) {
	  // While paused, notices are queued and replayed later rather than lost.
	  if(this.enableRaisingEvents)
		RaiseFileChangedEvent(fsFileChanged, sender, e);
	  else
		ReUseReRaiseEvent(sender, fsFileChanged, e);
	}

	/// <summary>
	/// Raised on file deleted event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An System.FileSystemEventArgs that contains the event data.</param>
	private void OnFileDeleted(object sender, FileSystemEventArgs e) {
	  if(this.enableRaisingEvents)
		RaiseFileChangedEvent(fsFileDeleted, sender, e);
	  else
		ReUseReRaiseEvent(sender, fsFileDeleted, e);
	}

	/// <summary>
	/// Raised on file renamed event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An System.RenamedEventArgs that contains the event data.</param>
	private void OnFileRenamed(object sender, RenamedEventArgs e) {
	  if(this.enableRaisingEvents)
		RaiseFileChangedEvent(fsFileRenamed, sender, e);
	  else
		ReUseReRaiseEvent(sender, fsFileRenamed, e);
	}
	#endregion

	#region Public Events

	/// <summary>
	/// Occurs when a file changed.
	/// </summary>
	public event FileSystemEventHandler FileChanged {
	  // Synchronized accessors lock the instance, so adding and removing handlers from several
	  // threads cannot lose a subscriber.
	  [MethodImpl(MethodImplOptions.Synchronized)]
	  add {
		fsFileChanged += value;
	  }
	  [MethodImpl(MethodImplOptions.Synchronized)]
	  remove {
		fsFileChanged -= value;
	  }
	}

	/// <summary>
	/// Occurs when a file deleted.
	/// </summary>
	public event FileSystemEventHandler FileDeleted {
	  [MethodImpl(MethodImplOptions.Synchronized)]
	  add {
		fsFileDeleted += value;
	  }
	  [MethodImpl(MethodImplOptions.Synchronized)]
	  remove {
		fsFileDeleted -= value;
	  }
	}

	/// <summary>
	/// Occurs when a file renamed.
	/// </summary>
	public event RenamedEventHandler FileRenamed {
	  [MethodImpl(MethodImplOptions.Synchronized)]
	  add {
		fsFileRenamed += value;
	  }
	  [MethodImpl(MethodImplOptions.Synchronized)]
	  remove {
		fsFileRenamed -= value;
	  }
	}
	#endregion
  }
}
