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
		}

		public new TreeBorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set { _borderStyle = value; base.BorderStyle = System.Windows.Forms.BorderStyle.None; }
		}

		public SelectMode SelectMode
		{
			get { return _selectMode; }
			set
			{
				_selectMode = value;
				FullRowSelect = value == SelectMode.Full;
			}
		}

		public bool MultipleSelect { get; set; }

		public bool AutoEdit
		{
			get { return LabelEdit; }
			set { LabelEdit = value; }
		}

		public bool IgnoreEnsureDisplayedH { get; set; }
	}
}
