/*
 * Represents one file on disk as a leaf node of a hierarchy tree, with Name taken from the file
 * part of its path and shown as the node's text. Delete removes the file, then takes the node out
 * of its parent list and out of the hierarchy. Drag and clipboard wrap the node itself under
 * dataFormat, and the delete confirmation formats confirmDropText with the node's text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Interfaces
{
	/// <summary>
	/// Leaf node for one file on disk.
	/// </summary>
	public abstract class FileItem : HierarchyNode, IFileSystemObject
	{
		/// <summary>
		/// The placeholder takes the node's text; with the plain "{0}" the question is just the
		/// file name.
		/// </summary>
		protected string confirmDropText = "{0}";
		protected string objectType = string.Empty;
		protected string dataFormat = DataFormats.Text;
		private string path;

		/// <summary>
		/// For "C:\work\query.sql", Name becomes "query.sql" while Path keeps the whole path.
		/// </summary>
		protected FileItem(string filePath, int iconIndex)
			: base(null, iconIndex)
		{
			Path = filePath;
			Name = System.IO.Path.GetFileName(filePath);
		}

		[Browsable(false)]
		public override string Text
		{
			get { return ToString(); }
		}

		[Browsable(true)]
		public virtual string Path
		{
			get { return path; }
			set { path = value; }
		}

		[Browsable(false)]
		public string Name { get; set; }

		[Browsable(false)]
		public bool Exists
		{
			get { return File.Exists(Path); }
		}

		[Browsable(false)]
		public IFileSystemObject Parent
		{
			get { return ParentNode as IFileSystemObject; }
			set { ParentNode = (INode)value; }
		}

		[Browsable(false)]
		public override bool CanEditText
		{
			get { return true; }
		}

		[Browsable(false)]
		public override bool CanDeleteNode
		{
			get { return true; }
		}

		[Browsable(false)]
		public override bool IsAlwaysLeaf
		{
			get { return true; }
		}

		/// <summary>
		/// Only Name is copied; the target keeps its own Path.
		/// </summary>
		public virtual void CopyTo(FileItem newFileItem)
		{
			newFileItem.Name = Name;
		}

		public override IDataObject CreateDataObject()
		{
			return new DataObject(dataFormat, this);
		}

		public override bool ConfirmDeleteNode()
		{
			return ServiceManager.Messages.AskQuestion(null, string.Format(confirmDropText, Text));
		}

		/// <summary>
		/// A file already gone from disk is skipped, and the node is still removed. ParentHierarchy
		/// must be a HierarchyBase, or the cast throws InvalidCastException.
		/// </summary>
		public override void Delete()
		{
			if (File.Exists(Path))
				File.Delete(Path);
			if (ParentNode is System.Collections.IList)
				((System.Collections.IList)ParentNode).Remove(this);
			((HierarchyBase)ParentHierarchy).RemoveNode(this);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
