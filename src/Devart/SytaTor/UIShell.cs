using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	/// <summary>
	/// The document side of the shell: opens editors, shows the New Item dialog and saves. Its
	/// command filters are those of the shell.
	/// </summary>
	[Guid("B7D8686D-18B4-4885-98E6-1028BBEB7872")]
	public class UIShell : IFilterCommands
	{
		/// <summary>
		/// Opens the document in a window of its editor and activates it; null when no factory
		/// opens it.
		/// </summary>
		public IDocumentWindow OpenEditor(string moniker, string view, Guid factoryId, IHierarchy hierarchy, INode item)
		{
			IDocument document = ServiceManager.Documents.CreateDocument(moniker, view, factoryId, false, hierarchy, item);
			if (document == null)
				return null;
			IDocumentWindow window = ServiceManager.Windows.CreateDocumentWindow(document);
			window.Activate();
			return window;
		}

		public bool ShowNewItemDialog(string[] types, IProject project, INode parentFolder)
		{
			return ImageResourceAnchor.CreateNewItem(types, project, parentFolder);
		}

		/// <summary>
		/// Saves the open documents; with a project, those of the project.
		/// </summary>
		public bool SaveProject(IProject project, SaveOptions saveOptions)
		{
			ArrayList documents = new ArrayList();
			foreach (IDocument document in ServiceManager.Documents)
				if (project == null || document.Hierarchy == project)
					documents.Add(document);
			return ServiceManager.Documents.SaveDocuments(documents, saveOptions);
		}

		public void AddCommandsFilter(ICommandTarget target)
		{
			((IFilterCommands)ServiceManager.Shell).AddCommandsFilter(target);
		}

		public void RemoveCommandsFilter(ICommandTarget target)
		{
			((IFilterCommands)ServiceManager.Shell).RemoveCommandsFilter(target);
		}
	}
}
