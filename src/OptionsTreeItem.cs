using System.Windows.Forms;
using Devart.SytaTor;

/// <summary>
/// A node of the Options dialog tree with the page created for it.
/// </summary>
internal sealed class OptionsTreeItem
{
	public PaneNode Node;
	public TreeNode TreeNode;
	public IOptionPage Page;
	public Control PageControl;
	public bool HasPage;
	public bool Failed;

	public OptionsTreeItem(PaneNode node, TreeNode treeNode)
	{
		Node = node;
		TreeNode = treeNode;
	}
}
