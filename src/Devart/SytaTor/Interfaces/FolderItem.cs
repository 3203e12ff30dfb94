/*
 * Represents a folder on disk as a tree node that is itself the ArrayList of its child nodes, so
 * list operations on the folder are operations on its children. A root folder cannot be renamed or
 * deleted through the node flags. Renaming moves the directory on disk, then rewrites the paths of
 * all descendants through ChangePath and tells the hierarchy. AddNewFolder picks a free "New
 * Folder" name, creates it and lets a subclass build the node. GetPosition gives the index where
 * an item belongs so folders stay before files, and FolderConverter hides the list's own members
 * from the Properties window.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Interfaces
{
	/// <summary>
	/// Node for a folder on disk; the list holds its child nodes, folders before files.
	/// </summary>
	[TypeConverter(typeof(FolderItem.FolderConverter))]
	public abstract class FolderItem : ArrayList, INode, IFileSystemObject
	{
		/// <summary>
		/// IconIndex returns this constant in every state, expanded or not.
		/// </summary>
		private const int FolderIconId = 128;
		private const string ConfirmDeleteText = "Delete the folder '{0}' with all its contents?";
		protected string objectType = string.Empty;
		protected string dataFormat = DataFormats.Text;
		private string path;
		private INode parentNode;

		protected FolderItem(string folder, bool isRoot)
		{
			Path = folder;
			Name = System.IO.Path.GetFileName(folder);
			// A root gets false for both flags, so it can be neither renamed nor deleted as a
			// node.
			CanEditText = CanDeleteNode = !isRoot;
		}

		#region Properties
		[Browsable(false)]
		public string Text
		{
			get { return ToString(); }
		}

		[Browsable(false)]
		public string ToolTip
		{
			get { return Path; }
		}

		[Browsable(false)]
		public int IconIndex
		{
			get { return FolderIconId; }
		}

		[Browsable(false)]
		public int OverlayIndex { get; set; } = -1;

		[Browsable(true)]
		public virtual string Path
		{
			get { return path; }
			set { path = value; }
		}

		[Browsable(true)]
		public string Name { get; set; }

		[Browsable(false)]
		public bool Exists
		{
			get { return Directory.Exists(Path); }
		}

		[Browsable(false)]
		public IFileSystemObject Parent
		{
			get { return parentNode as IFileSystemObject; }
			set { parentNode = (INode)value; }
		}

		[Browsable(false)]
		public INode ParentNode
		{
			get { return parentNode; }
			set { parentNode = value; }
		}

		[Browsable(false)]
		public IHierarchy ParentHierarchy { get; set; }

		[Browsable(false)]
		public object NodeObject
		{
			get { return this; }
		}

		[Browsable(false)]
		public bool IsExpanded { get; set; }

		/// <summary>
		/// Follows the list itself, so items inserted without setting it (a moved template) count.
		/// </summary>
		[Browsable(false)]
		public bool HasNodes
		{
			get { return Count != 0; }
			set { }
		}

		[Browsable(false)]
		public bool IsAlwaysLeaf
		{
			get { return false; }
		}

		[Browsable(false)]
		public bool HasNestedHierarchy
		{
			get { return false; }
		}

		[Browsable(false)]
		public bool CanEditText { get; set; }

		[Browsable(false)]
		public bool CanDeleteNode { get; set; }

		/// <summary>
		/// The folder is its own list, so InnerList returns the object itself.
		/// </summary>
		protected ArrayList InnerList
		{
			get { return this; }
		}
		#endregion

		#region Methods
		public IHierarchy GetNestedHierarchy()
		{
			return null;
		}

		public object GetBrowseObject()
		{
			return this;
		}

		public virtual IDataObject CreateDataObject()
		{
			return new DataObject(dataFormat, this);
		}

		public bool OnDoubleClick()
		{
			return false;
		}

		public bool ConfirmDeleteNode()
		{
			return ServiceManager.Messages.AskQuestion(null, string.Format(ConfirmDeleteText, Name));
		}

		public void SetText(string text)
		{
			// Renaming to the same text returns before any check or disk change.
			if (text == Name)
				return;
			// The name check comes before the directory is moved or any state changes.
			FileUtils.IsDirectoryNameValid(text, true, string.Format(ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(false)));
			// The new path is a sibling of the old one: Path "C:\p\old" with text "new" gives
			// "C:\p\new".
			string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), text);
			Directory.Move(Path, newPath);
			Path = newPath;
			Name = text;
			// This must follow the Path update, because children's paths are rebuilt from
			// folder.Path: a child "a.sql" becomes "C:\p\new\a.sql".
			ChangePath(this);
			ParentHierarchy.UpdateNodeStatus(this);
		}

		/// <summary>
		/// Directory.Delete with true removes all contents. A directory already gone is skipped,
		/// and the node is still unlinked from its parent list and the hierarchy.
		/// </summary>
		public void Delete()
		{
			if (Directory.Exists(Path))
				Directory.Delete(Path, true);
			if (ParentNode is IList)
				((IList)ParentNode).Remove(this);
			((HierarchyBase)ParentHierarchy).RemoveNode(this);
		}

		/// <summary>
		/// A null list leaves the children as they are; any other list, empty included, replaces
		/// them completely.
		/// </summary>
		public virtual void CreateChildren(IList list)
		{
			if (list == null)
				return;
			Clear();
			AddRange(list);
			HasNodes = Count != 0;
		}

		protected abstract FolderItem CreateNewFolder(string path);

		public void AddNewFolder()
		{
			// Names are tried in order "New Folder", "New Folder 1", "New Folder 2" and so on
			// until one does not exist.
			string folderPath = System.IO.Path.Combine(Path, "New Folder");
			for (int i = 1; Directory.Exists(folderPath); i++)
				folderPath = System.IO.Path.Combine(Path, "New Folder " + i);
			Directory.CreateDirectory(folderPath);
			FolderItem folder = CreateNewFolder(folderPath);
			folder.ParentNode = this;
			folder.ParentHierarchy = ParentHierarchy;
			((HierarchyBase)ParentHierarchy).AddObject(folder);
			HasNodes = true;
		}

		/// <summary>
		/// Expects the list to be ordered folders first. A folder is placed at the first file or
		/// before the first folder that sorts after it; a file skips all folders and goes before
		/// the first file that sorts after it. Example: for [FolderA, FolderC, b.sql], a folder
		/// FolderB gets 1 and a file a.sql gets 2. Count is returned when nothing sorts after the
		/// item.
		/// </summary>
		public int GetPosition(object item)
		{
			IComparer comparer = new ObjectToStringComparer();
			for (int i = 0; i < Count; i++)
			{
				object current = this[i];
				bool currentIsFolder = current is FolderItem;
				bool itemIsFolder = item is FolderItem;
				if (currentIsFolder != itemIsFolder)
				{
					if (itemIsFolder)
						return i;
					continue;
				}
				if (comparer.Compare(item, current) < 0)
					return i;
			}
			return Count;
		}

		/// <summary>
		/// Recurses through every level, keeping each child's Name and prefixing it with its
		/// folder's new path. Every child must be an IFileSystemObject, or the foreach cast throws.
		/// </summary>
		public void ChangePath(FolderItem folder)
		{
			foreach (IFileSystemObject child in folder)
			{
				child.Path = System.IO.Path.Combine(folder.Path, child.Name);
				if (child is FolderItem)
					ChangePath((FolderItem)child);
			}
		}
		#endregion

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Gives the Properties window the folder's own properties, not those of the list it is.
		/// </summary>
		private sealed class FolderConverter : CollectionConverter
		{
			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Descriptors declared by ArrayList itself, such as Count and Capacity, are
				// dropped, so only the folder's own properties remain.
				PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value, attributes))
					if (property.ComponentType != typeof(ArrayList))
						properties.Add(property);
				return properties;
			}
		}
	}
}
