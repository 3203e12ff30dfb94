/*
 * Declares the service contracts for keyboard shortcuts, the error list, output panes, the
 * property browser and watched files. Shortcuts form a chain: the manager holds schemes and
 * contexts, each scheme holds tables keyed by context name, and each table holds entries that bind
 * a command to a first and a second key, with entries and tables pointing back to their owners. An
 * error carries a provider that the error list can call to navigate to it and to report its
 * removal. The interfaces marked with a Guid can be found through
 * IModuleServiceProvider.GetService by that Guid.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	#region Shortcuts
	public interface IShortcutTableEntry
	{
		ICommand Command { get; }
		Shortcut FirstKey { get; }
		Shortcut SecondKey { get; }
		/// <summary>
		/// Points back to the table that holds this entry, whose Scheme property in turn leads to
		/// the owning scheme.
		/// </summary>
		IShortcutTable Table { get; }
	}

	public interface IShortcutTable : ICollection
	{
		string ContextName { get; }
		IShortcutScheme Scheme { get; }
		IShortcutTableEntry this[int index] { get; }
		/// <summary>
		/// Two lookups: one by the key pair, the other by the bound command.
		/// </summary>
		IShortcutTableEntry FindEntry(Shortcut firstKey, Shortcut secondKey);
		IShortcutTableEntry FindEntry(ICommand command);
		int AddEntry(ICommand command, Shortcut firstKey, Shortcut secondKey);
		void RemoveEntry(IShortcutTableEntry entry);
	}

	public interface IShortcutTableCollection : ICollection
	{
		IShortcutTable this[int index] { get; }
		IShortcutTable this[string contextName] { get; }
		IShortcutTable Add(string context);
		void Remove(IShortcutTable table);
	}

	public interface IShortcutScheme
	{
		string Name { get; }
		string DisplayName { get; }
		IShortcutTableCollection ShortcutTables { get; }
		/// <summary>
		/// Works by names rather than by ICommand and IShortcutTable objects: the command is named
		/// by its name and group, and the table by its context name.
		/// </summary>
		void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
		void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
		/// <summary>
		/// Asked of a whole scheme rather than one table, it returns the entries that already use
		/// the given key pair.
		/// </summary>
		IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey);
		void Load(bool loadDefault);
		void Unload();
		void Save();
	}

	public interface IShortcutSchemeCollection : ICollection
	{
		IShortcutScheme this[int index] { get; }
		IShortcutScheme this[string name] { get; }
		IShortcutScheme Add(string name, string displayName);
		IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme);
		void Remove(IShortcutScheme shortcutScheme);
	}

	public interface IShortcutContext
	{
		string Name { get; }
		string DisplayName { get; }
	}

	public interface IShortcutContextCollection : ICollection
	{
		IShortcutContext this[int index] { get; }
		IShortcutContext this[string name] { get; }
		IShortcutContext AddContext(string name, string displayName);
		void RemoveContext(IShortcutContext context);
	}

	[Guid("3E21AFB0-7670-4F59-BC2D-F65917B641A2")]
	public interface IShortcutManager
	{
		IShortcutScheme ActiveScheme { get; set; }
		IShortcutSchemeCollection Schemes { get; }
		IShortcutContextCollection Contexts { get; }
	}
	#endregion

	#region Error list
	public enum ErrorCategory
	{
		Error = 0,
		Warning = 1,
		Info = 2,
		/// <summary>
		/// SyntaxError is a category of its own, apart from Error.
		/// </summary>
		SyntaxError = 3
	}

	public interface IError
	{
		ErrorCategory Category { get; }
		string Description { get; }
		/// <summary>
		/// Moniker and ErrorProvider are the only settable members, and they are the same kinds of
		/// key that the two RemoveErrors overloads of IErrorListService take.
		/// </summary>
		string Moniker { get; set; }
		int Line { get; }
		int Column { get; }
		Guid Provider { get; }
		IErrorProvider ErrorProvider { get; set; }
	}

	/// <summary>
	/// The owner of errors: it shows an error's place and hears when an error is removed.
	/// </summary>
	public interface IErrorProvider
	{
		void NavigateToError(IError error);
		void OnRemoveError(IError error);
	}

	/// <summary>
	/// Carries the one error that an ErrorAdded, ErrorChanged or ErrorRemoved event is about.
	/// </summary>
	public class ErrorListEventArgs : EventArgs
	{
		private IError error;

		public ErrorListEventArgs(IError error)
		{
			this.error = error;
		}

		public IError Error
		{
			get { return error; }
		}
	}

	public delegate void ErrorListEventHandler(object sender, ErrorListEventArgs e);

	[Guid("AB499329-344D-4516-A250-600D3D85A706")]
	public interface IErrorListService : IService
	{
		IError this[int index] { get; }
		int Count { get; }
		IWindow Window { get; }
		void Add(IError error);
		void Clear();
		void RemoveError(IError error);
		/// <summary>
		/// An error can be removed by reference or by its position in the list, the same position
		/// the indexer and Count use.
		/// </summary>
		void RemoveError(int index);
		void RemoveErrors(IErrorProvider errorProvider);
		void RemoveErrors(string moniker);
		void NavigateToError(IError error);
		void SelectError(IError error);
		event ErrorListEventHandler ErrorAdded;
		event ErrorListEventHandler ErrorChanged;
		event ErrorListEventHandler ErrorRemoved;
	}
	#endregion

	#region Output, property browser, file changes
	[Guid("26545DDE-3EE2-47F9-A8B7-64E85ECC999B")]
	public interface IOutputService : IService
	{
		string ActivePane { get; set; }
		IWindow Window { get; }
		object GetPane(string paneName);
		void OutputString(string paneName, string text);
		void OutputString(string paneName, string text, bool activatePane);
		/// <summary>
		/// Ties the text written to a pane to an IError.
		/// </summary>
		void OutputErrorString(string paneName, string text, IError error);
		void Clear(string paneName);
		void SetScroll(string paneName, bool enabled);
	}

	/// <summary>
	/// Receives the newly browsed object first and the previous one second.
	/// </summary>
	public delegate void BrowseObjectChangedEventHandler(object newObject, object oldObject);

	[Guid("3DCC3240-72EF-4BA8-B437-83C73B873683")]
	public interface IPropertyBrowserService
	{
		IWindow Window { get; }
		void ClearSelectedObject();
		void UpdateSelectedObject();
		event BrowseObjectChangedEventHandler SelectionChanged;
	}

	[Guid("012376A6-D3BA-4E57-8C54-BA2C1B9998FB")]
	public interface IFileChangeService
	{
		bool EnableRaisingEvents { get; set; }
		void AddFile(string fileName);
		void RemoveFile(string fileName);
		/// <summary>
		/// Takes a flag, so the same call can turn ignoring a file on and off.
		/// </summary>
		void IgnoreFile(string fileName, bool ignore);
		event FileSystemEventHandler FileChanged;
		event FileSystemEventHandler FileDeleted;
		/// <summary>
		/// Renames use RenamedEventHandler, so handlers get both the old and the new path.
		/// </summary>
		event RenamedEventHandler FileRenamed;
	}
	#endregion
}
