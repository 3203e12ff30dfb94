// Stand-in for Crownwood.DotNetMagic.Controls.TreeControl: the WinForms tree view with the extra settings the program sets.
using System;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	public enum TreeBorderStyle
	{
		None
	}

	public enum SelectMode
	{
		Single,
		Full
	}

	/// <summary>
	/// A tree node of the program's trees.
	/// </summary>
	public class Node : TreeNode
	{
		public Node()
		{
		}

		public Node(string text)
			: base(text)
		{
		}
	}

	public class TreeControl : TreeView
	{
		private TreeBorderStyle _borderStyle = TreeBorderStyle.None;
		private SelectMode _selectMode = SelectMode.Single;

		public TreeControl()
		{
			base.BorderStyle = System.Windows.Forms.BorderStyle.None;
			HideSelection = false;
		}

		public new TreeBorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set { _borderStyle = value; base.BorderStyle = System.Windows.Forms.BorderStyle.None; }
		}

		/// <summary>
		/// Full selects the whole row of a node.
		/// </summary>
		public SelectMode SelectMode
		{
			get { return _selectMode; }
			set
			{
				_selectMode = value;
				FullRowSelect = value == SelectMode.Full;
				ShowLines = !FullRowSelect;
			}
		}

		/// <summary>
		/// Whether several nodes may be selected; kept for the deriving control, which tracks
		/// its own selection list.
		/// </summary>
		public bool MultipleSelect { get; set; }

		/// <summary>
		/// A second click on the selected node starts label editing.
		/// </summary>
		public bool AutoEdit
		{
			get { return LabelEdit; }
			set { LabelEdit = value; }
		}

		/// <summary>
		/// Horizontal scrolling to bring a node into view is not done when set.
		/// </summary>
		public bool IgnoreEnsureDisplayedH { get; set; }
	}
}
