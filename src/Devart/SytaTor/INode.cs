using System;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// One item of a hierarchy (a tree) as a hierarchy window shows it.
	/// </summary>
	public interface INode
	{
		string Text { get; }
		string ToolTip { get; }
		int IconIndex { get; }
		int OverlayIndex { get; }
		INode ParentNode { get; set; }
		IHierarchy ParentHierarchy { get; set; }
		object NodeObject { get; }
		bool IsExpanded { get; set; }
		bool IsAlwaysLeaf { get; }
		bool HasNestedHierarchy { get; }
		bool CanEditText { get; }
		bool CanDeleteNode { get; }
		IHierarchy GetNestedHierarchy();
		object GetBrowseObject();
		IDataObject CreateDataObject();
		bool OnDoubleClick();
		bool ConfirmDeleteNode();
		void SetText(string text);
		void Delete();
	}
}
