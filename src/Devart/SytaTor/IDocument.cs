using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// The low bits (SaveMask) tell what to do with a document: None saves it when needed, NoSave
	/// leaves it, ForceSave writes it, SaveByPrompt asks for a file name. Prompt and NoCancel
	/// change the save prompt.
	/// </summary>
	[Flags]
	public enum SaveOptions
	{
		None = 0,
		NoSave = 1,
		DiscardChanges = NoSave,
		Save = NoSave,
		ForceSave = 2,
		SaveChanges = ForceSave,
		SaveByPrompt = 3,
		SaveAsForced = SaveByPrompt,
		SaveMask = 0xF,
		Prompt = 0x10,
		NoCancel = 0x20
	}

	/// <summary>
	/// Where a file filter of a document factory is offered; the values come from the registry.
	/// </summary>
	[Flags]
	public enum FilterUsage
	{
	}

	public delegate void DocumentEventHandler(IDocument document);
	public delegate void DocumentClosingEventHandler(IDocument document, ref bool cancel);
	public delegate void DocumentSavingEventHandler(IDocument document, ref SaveOptions saveOptions, ref string targetMoniker, ref bool cancel);
	public delegate void DocumentSavedEventHandler(IDocument document, string oldMoniker);

	public interface IDocumentView
	{
		string Name { get; set; }
		string Caption { get; }
		string CommandBarContext { get; set; }
		string ShortcutContext { get; }
		int ImageId { get; }
		int SmallIconId { get; }
		Control Control { get; set; }
		bool Visible { get; set; }
	}

	public interface IDocumentViewCollection : ICollection
	{
		IDocumentView this[int index] { get; }
		IDocumentView this[string name] { get; }
	}

	public interface IDocument
	{
		string Name { get; set; }
		string Moniker { get; }
		int ImageId { get; }
		INode Item { get; set; }
		IHierarchy Hierarchy { get; set; }
		IDocumentViewCollection Views { get; }
		string InitialView { get; }
		IDocumentWindow Window { get; set; }
		bool IsNew { get; set; }
		bool ReadOnly { get; set; }
		bool Modified { get; }
		bool CanUndo { get; }
		bool CanRedo { get; }
		bool Virtual { get; set; }
		object UndoManager { get; }
		void OnClose();
		void OnActivate();
		void OnClosing(ref SaveOptions saveOptions);
		void OnActiveViewChanging(IDocumentView view, ref bool cancel);
		void OnActiveViewChanged(IDocumentView view);
		void OpenView(IDocumentView view);
		void Load(string moniker);
		void Save();
		void Undo();
		void Redo();
		Control GetOutline();
	}

	/// <summary>
	/// A document kept in a file that can be written in one of several formats.
	/// </summary>
	public interface IPersistFileFormat
	{
		string FileName { get; set; }
		void GetFormatList(IList formatList, ref int currentFormatIndex);
		void Save(string targetFilePath, int formatIndex, bool saveCopy);
	}

	/// <summary>
	/// A document that edits a database object rather than a file.
	/// </summary>
	public interface IDbObjectDocument : IDocument
	{
	}

	public interface IDocumentFactory
	{
		IDocument CreateDocument(string moniker, ref string view, bool createNew, IHierarchy hierarchy, INode item);
	}

	[Guid("5FFEFFE5-8CA9-4262-86D8-6CBFAA6B24AA")]
	public interface IDocumentService : ICollection, IService
	{
		IDocument ActiveDocument { get; set; }
		IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, IHierarchy hierarchy, INode item);
		IDocument FindDocument(string moniker);
		void NotifyDocumentChanged(IDocument document, bool reloaded);
		bool CloseDocument(IDocument document, SaveOptions saveOptions);
		bool CloseDocuments(ICollection documents, SaveOptions saveOptions);
		bool SaveDocument(IDocument document, SaveOptions saveOptions, string newFileName);
		bool SaveDocuments(ICollection documents, SaveOptions saveOptions);
		event EventHandler ActiveDocumentChanged;
		event DocumentEventHandler DocumentActivated;
		event DocumentClosingEventHandler DocumentClosing;
		event DocumentEventHandler DocumentClosed;
		event DocumentSavedEventHandler DocumentSaved;
		event DocumentEventHandler DocumentChanged;
		event DocumentEventHandler DocumentReloaded;
	}
}
