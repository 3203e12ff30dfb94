/*
 * Base class for tree nodes. It stores the node's object and icon, and by default its answers
 * refuse editing, deletion and nesting. SetText is the path for renaming: if the text differs from
 * EditText it calls Rename and then tells ParentHierarchy to update the node. Subclasses override
 * these hooks to allow more.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// Base of the hierarchy nodes: keeps parent, hierarchy, object and display state.
	/// </summary>
	public abstract class HierarchyNode : INode
	{
		private object nodeObject;
		private int iconIndex;
		/// <summary>
		/// Stays -1 unless a subclass sets it.
		/// </summary>
		protected int overlayIndex = -1;

		protected HierarchyNode(object nodeObject, int iconIndex)
		{
			this.nodeObject = nodeObject;
			this.iconIndex = iconIndex;
		}

		/// <summary>
		/// Text is also what ToString returns and what CreateDataObject puts on the clipboard or
		/// into a drag.
		/// </summary>
		[Browsable(false)]
		public abstract string Text { get; }

		[Browsable(false)]
		public virtual string EditText
		{
			get { return Text; }
		}

		[Browsable(false)]
		public virtual string ToolTip
		{
			get { return null; }
		}

		[Browsable(false)]
		public virtual int IconIndex
		{
			get { return iconIndex; }
		}

		[Browsable(false)]
		public virtual int OverlayIndex
		{
			get { return overlayIndex; }
		}

		[Browsable(false)]
		public INode ParentNode { get; set; }

		[Browsable(false)]
		public IHierarchy ParentHierarchy { get; set; }

		[Browsable(false)]
		public object NodeObject
		{
			get { return nodeObject; }
			protected set { nodeObject = value; }
		}

		[Browsable(false)]
		public bool IsExpanded { get; set; }

		[Browsable(false)]
		public virtual bool IsAlwaysLeaf
		{
			get { return false; }
		}

		[Browsable(false)]
		public virtual bool HasNestedHierarchy
		{
			get { return false; }
		}

		/// <summary>
		/// A subclass that returns true must also override Rename, because the base Rename throws
		/// and SetText would fail.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanEditText
		{
			get { return false; }
		}

		[Browsable(false)]
		public virtual bool CanDeleteNode
		{
			get { return false; }
		}

		public virtual IHierarchy GetNestedHierarchy()
		{
			return null;
		}

		public virtual object GetBrowseObject()
		{
			return this;
		}

		public virtual IDataObject CreateDataObject()
		{
			return new DataObject(DataFormats.Text, Text);
		}

		public virtual bool OnDoubleClick()
		{
			return false;
		}

		public virtual bool ConfirmDeleteNode()
		{
			return true;
		}

		public void SetText(string text)
		{
			// Text equal to EditText is a no-op, so Rename is not called and the hierarchy gets no
			// update.
			if (text == EditText)
				return;
			Rename(text);
			// The status update runs only after Rename has returned without throwing.
			if (ParentHierarchy != null)
				ParentHierarchy.UpdateNodeStatus(this);
		}

		protected virtual void Rename(string text)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws unless overridden; CanDeleteNode is false by default to match.
		/// </summary>
		public virtual void Delete()
		{
			throw new NotSupportedException();
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
