/*
 * Shows one or more hierarchies as a lazily loaded tree and keeps it in step with their change
 * events. Each tree node's Tag holds its INode, and treeNodes maps each INode back to its tree
 * node; both must be updated together whenever nodes are created or removed. A node that may have
 * children gets a single placeholder child, which is replaced by the real children on first
 * expansion. A node with a nested hierarchy instead shows that hierarchy's top nodes and records
 * itself in nestedOwners. Selection builds a back/forward history, and refresh events are counted
 * so that Lock and Unlock fire only at the outer edges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor.Controls
{
	public class HierarchyUnfoldingEventArgs : EventArgs
	{
		private INode parentNode;

		public HierarchyUnfoldingEventArgs(INode parentNode)
		{
			this.parentNode = parentNode;
		}

		public INode ParentNode
		{
			get { return parentNode; }
		}
	}

	public delegate void NodeStateChangeEventHandler(object sender, NodeStateChangeEventArgs e);

	/// <summary>
	/// A check box of a node changed; CheckedNode lists all checked nodes.
	/// </summary>
	public class NodeStateChangeEventArgs : EventArgs
	{
		private INode node;
		private IList checkedNode;

		public NodeStateChangeEventArgs(INode node, IList checkedNode)
		{
			this.node = node;
			this.checkedNode = checkedNode;
		}

		public INode Node
		{
			get { return node; }
		}

		public IList CheckedNode
		{
			get { return checkedNode; }
		}
	}

	/// <summary>
	/// Tree that shows hierarchies. Each tree node carries its INode in Tag; children are loaded
	/// when a node is first expanded, and a node with a nested hierarchy shows that hierarchy's
	/// top nodes. Label edit, delete, copy, drag and drop, context menus from the popup
	/// providers, check boxes and a selection history are offered.
	/// </summary>
	public class HierarchyControl : CustomTreeView, IHierarchyWindow
	{
		#region Fields
		/// <summary>
		/// Text of the placeholder child; IsLoaded recognizes a placeholder by this text together
		/// with a null Tag.
		/// </summary>
		private const string DummyText = "\u0001";
		private List<IHierarchy> hierarchies = new List<IHierarchy>();
		private Dictionary<INode, Node> treeNodes = new Dictionary<INode, Node>();
		/// <summary>
		/// Maps each attached nested hierarchy to the tree node that shows its top nodes. These
		/// hierarchies are attached and detached separately from the top-level ones.
		/// </summary>
		private Dictionary<IHierarchy, Node> nestedOwners = new Dictionary<IHierarchy, Node>();
		private List<INode> history = new List<INode>();
		/// <summary>
		/// Index of the current entry in history, or -1 when the history is empty. The back and
		/// forward properties compare against it.
		/// </summary>
		private int historyIndex = -1;
		private bool navigating;
		private TreeNode mouseDownNode;
		/// <summary>
		/// Counts refreshes that have started but not finished. Nested refreshes only raise and
		/// lower the count, and Locked is true while it is above zero.
		/// </summary>
		private int lockCount;
		/// <summary>
		/// Set while SetChecked changes check boxes itself, so that OnAfterCheck does not handle
		/// those changes a second time.
		/// </summary>
		private bool checking;
		#endregion

		public HierarchyControl()
		{
			// In design mode, or without the shared image service, the tree keeps no image list,
			// and UpdateTreeNode then skips setting icons.
			if (!ServiceManager.DesignMode && ServiceManager.Images != null)
				ImageList = ServiceManager.Images.ImageList;
		}

		#region Events
		public event EventHandler SelectionChanged;
		public event EventHandler Lock;
		public event EventHandler Unlock;
		public event EventHandler HierarchyAdded;
		public event EventHandler HierarchyRemoved;
		public event EventHandler CanNavigateChanged;
		public event EventHandler<HierarchyUnfoldingEventArgs> HierarchyUnfolding;
		public event EventHandler<HierarchyAsyncErrorEventArgs> HierarchyError;
		public event NodeStateChangeEventHandler NodeStateChanged;
		public event DataObjectCreatedEventHandler DataObjectCreated;
		#endregion

		#region Properties
		public bool AllowDefaultAction { get; set; } = true;

		public bool AllowPopupMenu { get; set; } = true;

		public bool AllowNodeChecks
		{
			get { return CheckBoxes; }
			set { CheckBoxes = value; }
		}

		public bool AllowHasNoSelection { get; set; }

		public bool ReadOnly { get; set; }

		public bool RecursiveCheck { get; set; }

		public bool Locked
		{
			get { return lockCount > 0; }
		}

		public INode EditNode { get; private set; }

		/// <summary>
		/// The tree has a single selection, so this list holds at most one node.
		/// </summary>
		public IList<INode> SelectedNodes
		{
			get
			{
				List<INode> nodes = new List<INode>();
				if (SelectedNode != null && SelectedNode.Tag is INode)
					nodes.Add((INode)SelectedNode.Tag);
				return nodes;
			}
		}

		public bool CanNavigateBack
		{
			get { return historyIndex > 0; }
		}

		public bool CanNavigateForward
		{
			get { return historyIndex < history.Count - 1; }
		}
		#endregion

		#region Hierarchies
		public void AddHierarchy(IHierarchy hierarchy)
		{
			// A duplicate or null hierarchy is ignored, so events are never subscribed twice.
			if (hierarchy == null || hierarchies.Contains(hierarchy))
				return;
			hierarchies.Add(hierarchy);
			Attach(hierarchy);
			// Top nodes are fetched at once rather than on expansion, since the root collection
			// has no placeholder.
			AddChildren(Nodes, hierarchy, null);
			Devart.SytaTor.Utils.HierarchyBase loading = hierarchy as Devart.SytaTor.Utils.HierarchyBase;
			if (loading != null && loading.AsyncLoading)
				loading.StartRefresh(null);
			if (HierarchyAdded != null)
				HierarchyAdded(hierarchy, EventArgs.Empty);
		}

		public void ClearHierarchies()
		{
			foreach (IHierarchy hierarchy in hierarchies)
			{
				// HierarchyRemoved is raised for every hierarchy before any of them is detached or
				// any of the maps is cleared.
				if (HierarchyRemoved != null)
					HierarchyRemoved(hierarchy, EventArgs.Empty);
			}
			// The keys are copied first because the dictionary is cleared afterwards, and the loop
			// must not walk a dictionary that is being changed.
			foreach (IHierarchy hierarchy in new List<IHierarchy>(nestedOwners.Keys))
				Detach(hierarchy);
			foreach (IHierarchy hierarchy in hierarchies)
				Detach(hierarchy);
			hierarchies.Clear();
			nestedOwners.Clear();
			treeNodes.Clear();
			history.Clear();
			historyIndex = -1;
			Nodes.Clear();
			OnCanNavigateChanged();
		}

		private void Attach(IHierarchy hierarchy)
		{
			hierarchy.HierarchyWindow = this;
			hierarchy.NodeAdded += Hierarchy_NodeAdded;
			hierarchy.NodeMoved += Hierarchy_NodeMoved;
			hierarchy.NodeChanged += Hierarchy_NodeChanged;
			hierarchy.NodeDeleted += Hierarchy_NodeDeleted;
			hierarchy.RefreshStarted += Hierarchy_RefreshStarted;
			hierarchy.Refreshed += Hierarchy_Refreshed;
		}

		private void Detach(IHierarchy hierarchy)
		{
			// HierarchyWindow is cleared only if it still points to this control, so a window that
			// took the hierarchy over in the meantime is left alone.
			if (hierarchy.HierarchyWindow == this)
				hierarchy.HierarchyWindow = null;
			hierarchy.NodeAdded -= Hierarchy_NodeAdded;
			hierarchy.NodeMoved -= Hierarchy_NodeMoved;
			hierarchy.NodeChanged -= Hierarchy_NodeChanged;
			hierarchy.NodeDeleted -= Hierarchy_NodeDeleted;
			hierarchy.RefreshStarted -= Hierarchy_RefreshStarted;
			hierarchy.Refreshed -= Hierarchy_Refreshed;
		}
		#endregion

		#region Tree nodes
		private Node CreateTreeNode(INode node)
		{
			Node treeNode = new Node(node.Text);
			treeNode.Tag = node;
			treeNodes[node] = treeNode;
			UpdateTreeNode(treeNode);
			// The placeholder makes an expand button appear; its children are fetched only when
			// the node is expanded.
			if (node.HasNestedHierarchy || !node.IsAlwaysLeaf)
				treeNode.Nodes.Add(new Node(DummyText));
			if (CheckBoxes && node.ParentNode != null && treeNodes.ContainsKey(node.ParentNode))
				treeNode.Checked = treeNodes[node.ParentNode].Checked && RecursiveCheck;
			return treeNode;
		}

		private void UpdateTreeNode(Node treeNode)
		{
			INode node = (INode)treeNode.Tag;
			if (treeNode.Text != node.Text)
				treeNode.Text = node.Text;
			treeNode.ToolTipText = node.ToolTip ?? string.Empty;
			if (ImageList != null && ServiceManager.Images != null)
			{
				// An overlay index of zero or more takes precedence over the icon; the chosen
				// index is then mapped through the image service.
				int image = ServiceManager.Images.GetImageIndex(node.OverlayIndex >= 0 ? node.OverlayIndex : node.IconIndex);
				treeNode.ImageIndex = treeNode.SelectedImageIndex = image;
			}
		}

		private static bool IsLoaded(TreeNode treeNode)
		{
			// For example, a node whose only child is a placeholder is not loaded. A node with no
			// children, with real children, or a null node counts as loaded.
			return treeNode == null || !(treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Tag == null && treeNode.Nodes[0].Text == DummyText);
		}

		private void AddChildren(TreeNodeCollection collection, IHierarchy hierarchy, INode node)
		{
			IList children;
			try
			{
				children = hierarchy.GetChildren(node);
			}
			catch (Exception ex)
			{
				// If GetChildren throws, no children are added, and the caller still removes the
				// placeholder, so the node ends up empty.
				OnHierarchyError(ex);
				return;
			}
			foreach (INode child in children)
				collection.Add(CreateTreeNode(child));
		}

		private void LoadChildren(Node treeNode)
		{
			if (IsLoaded(treeNode))
				return;
			INode node = (INode)treeNode.Tag;
			if (HierarchyUnfolding != null)
				HierarchyUnfolding(this, new HierarchyUnfoldingEventArgs(node));
			// The placeholder is kept until the real children have been added after it, and only
			// then removed, so the node keeps an expand button throughout.
			TreeNode placeholder = treeNode.Nodes[0];
			if (node.HasNestedHierarchy)
			{
				IHierarchy nested = node.GetNestedHierarchy();
				// A nested hierarchy is attached only once, and the first tree node that loads it
				// becomes its owner.
				if (!nestedOwners.ContainsKey(nested))
				{
					nestedOwners[nested] = treeNode;
					Attach(nested);
				}
				AddChildren(treeNode.Nodes, nested, null);
			}
			else
				AddChildren(treeNode.Nodes, node.ParentHierarchy, node);
			placeholder.Remove();
		}

		private void RemoveTreeNode(Node treeNode)
		{
			foreach (TreeNode child in treeNode.Nodes)
				if (child.Tag is INode)
					RemoveTreeNode((Node)child);
			INode node = (INode)treeNode.Tag;
			treeNodes.Remove(node);
			// Removing an entry at or before the current one moves the index down to keep the same
			// current node. For example, with history [a,b,c] and index 2, removing a leaves [b,c]
			// with index 1.
			int index = history.IndexOf(node);
			if (index >= 0)
			{
				history.RemoveAt(index);
				if (index <= historyIndex)
					historyIndex--;
			}
			if (node.HasNestedHierarchy)
			{
				IHierarchy nested = node.GetNestedHierarchy();
				// Only the owning tree node detaches the nested hierarchy, so another node showing
				// the same hierarchy does not cut it off.
				if (nestedOwners.ContainsKey(nested) && nestedOwners[nested] == treeNode)
				{
					nestedOwners.Remove(nested);
					Detach(nested);
				}
			}
			treeNode.Remove();
		}

		private Node FindTreeNode(INode node)
		{
			if (node == null)
				return null;
			Node treeNode;
			if (treeNodes.TryGetValue(node, out treeNode))
				return treeNode;
			// An INode that is not yet in the map is reached by finding its parent tree node
			// recursively and loading that parent's children. This is how a selection or expansion
			// deep in the tree materializes the whole path to it.
			Node parent = null;
			if (node.ParentNode != null)
				parent = FindTreeNode(node.ParentNode);
			else if (node.ParentHierarchy != null && !hierarchies.Contains(node.ParentHierarchy))
			{
				// A top node of a nested hierarchy has no ParentNode, so its parent is the tree
				// node whose nested hierarchy matches. If several nodes match, the last one found
				// is used.
				foreach (Node candidate in new List<Node>(treeNodes.Values))
				{
					INode owner = (INode)candidate.Tag;
					if (owner.HasNestedHierarchy && owner.GetNestedHierarchy() == node.ParentHierarchy)
						parent = candidate;
				}
			}
			if (parent == null)
				return null;
			LoadChildren(parent);
			treeNodes.TryGetValue(node, out treeNode);
			return treeNode;
		}

		private TreeNodeCollection GetTopCollection(IHierarchy hierarchy)
		{
			if (hierarchies.Contains(hierarchy))
				return Nodes;
			Node owner;
			// A nested hierarchy's top collection counts only once its owner is loaded; before
			// that, additions are left to the later load.
			if (nestedOwners.TryGetValue(hierarchy, out owner) && IsLoaded(owner))
				return owner.Nodes;
			return null;
		}
		#endregion

		#region Hierarchy events
		private void Hierarchy_NodeAdded(object sender, NodeAddedEventArgs e)
		{
			InsertNode((IHierarchy)sender, e);
		}

		private void Hierarchy_NodeMoved(object sender, NodeAddedEventArgs e)
		{
			Node treeNode;
			// A move is handled as a removal of the old tree node followed by an insertion at the
			// new place.
			if (treeNodes.TryGetValue(e.NewNode, out treeNode))
				RemoveTreeNode(treeNode);
			InsertNode((IHierarchy)sender, e);
		}

		private void InsertNode(IHierarchy hierarchy, NodeAddedEventArgs e)
		{
			// A node already present is not inserted again, so a NodeAdded for a node that was
			// already loaded is ignored.
			if (treeNodes.ContainsKey(e.NewNode))
				return;
			TreeNodeCollection collection;
			if (e.ParentNode == null)
				collection = GetTopCollection(hierarchy);
			else
			{
				Node parent;
				if (!treeNodes.TryGetValue(e.ParentNode, out parent))
					return;
				// An unloaded parent will fetch the new child on expansion, so only its own
				// appearance is refreshed here.
				if (!IsLoaded(parent))
				{
					UpdateTreeNode(parent);
					return;
				}
				collection = parent.Nodes;
			}
			if (collection == null)
				return;
			int index = 0;
			Node prev;
			// The new node goes right after its previous sibling when that sibling is in the same
			// collection, and otherwise at the front.
			if (e.PrevSiblingNode != null && treeNodes.TryGetValue(e.PrevSiblingNode, out prev) && collection.Contains(prev))
				index = prev.Index + 1;
			collection.Insert(index, CreateTreeNode(e.NewNode));
		}

		private void Hierarchy_NodeChanged(object sender, NodeEventArgs e)
		{
			Node treeNode;
			if (e.Node == null || !treeNodes.TryGetValue(e.Node, out treeNode))
				return;
			UpdateTreeNode(treeNode);
			// A node that may now have children but shows none gets a placeholder again and is
			// collapsed, so the next expansion loads it.
			if (treeNode.Nodes.Count == 0 && (e.Node.HasNestedHierarchy || !e.Node.IsAlwaysLeaf))
			{
				treeNode.Nodes.Add(new Node(DummyText));
				treeNode.Collapse();
			}
		}

		private void Hierarchy_NodeDeleted(object sender, NodeEventArgs e)
		{
			Node treeNode;
			if (e.Node != null && treeNodes.TryGetValue(e.Node, out treeNode))
				RemoveTreeNode(treeNode);
			// The event is raised even if the node was unknown, since RemoveTreeNode may have
			// shortened the history.
			OnCanNavigateChanged();
		}

		private void Hierarchy_RefreshStarted(object sender, NodeEventArgs e)
		{
			lockCount++;
			if (lockCount == 1 && Lock != null)
				Lock(this, EventArgs.Empty);
		}

		private void Hierarchy_Refreshed(object sender, EventArgs e)
		{
			// A Refreshed with no matching start is ignored, so the count never goes below zero.
			if (lockCount == 0)
				return;
			lockCount--;
			if (lockCount == 0 && Unlock != null)
				Unlock(this, EventArgs.Empty);
		}

		private void OnHierarchyError(Exception ex)
		{
			// If no one subscribes to HierarchyError, the exception goes to the application's
			// shared handler instead.
			if (HierarchyError != null)
				HierarchyError(this, new HierarchyAsyncErrorEventArgs(ex));
			else
				ServiceManager.HandleException(this, ex);
		}
		#endregion

		#region Public methods
		public INode GetSelectedNode()
		{
			return SelectedNode == null ? null : SelectedNode.Tag as INode;
		}

		public Node GetFirstNode()
		{
			return Nodes.Count > 0 ? (Node)Nodes[0] : null;
		}

		public void SelectNode(INode node, bool ensureVisible)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode == null)
				return;
			SelectedNode = treeNode;
			if (ensureVisible)
				treeNode.EnsureVisible();
		}

		public void SelectNode(Node node)
		{
			SelectedNode = node;
		}

		public void ExpandNode(INode node)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode != null)
				treeNode.Expand();
		}

		public void SetTopNode(INode node)
		{
			Node treeNode = FindTreeNode(node);
			if (treeNode != null)
				TopNode = treeNode;
		}

		public void SetTopNode(Node node)
		{
			if (node != null)
				TopNode = node;
		}

		public INode GetTopLevelNode(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode == null)
				return null;
			while (treeNode.Parent != null)
				treeNode = treeNode.Parent;
			return (INode)treeNode.Tag;
		}

		public string GetNodePath(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			string path = string.Empty;
			for (; treeNode != null; treeNode = treeNode.Parent)
				path = path.Length == 0 ? treeNode.Text : treeNode.Text + '\u0001' + path;
			return path;
		}

		public void RefreshNode()
		{
			INode node = GetSelectedNode();
			if (node == null)
				return;
			if (node.HasNestedHierarchy)
				node.GetNestedHierarchy().StartRefresh(null);
			else
				node.ParentHierarchy.StartRefresh(node.IsAlwaysLeaf ? node.ParentNode : node);
		}

		public void CancelOperation()
		{
			foreach (IHierarchy hierarchy in hierarchies)
				hierarchy.StopRefresh();
			foreach (IHierarchy hierarchy in nestedOwners.Keys)
				hierarchy.StopRefresh();
		}

		public void CopyNodes()
		{
			INode node = GetSelectedNode();
			if (node == null)
				return;
			IDataObject data = node.CreateDataObject();
			if (data == null)
				return;
			// The second argument keeps the data on the clipboard after the application exits.
			Clipboard.SetDataObject(data, true);
			OnDataObjectCreated(node);
		}

		public void DeleteNode(INode node)
		{
			if (node == null || ReadOnly || !node.CanDeleteNode)
				return;
			try
			{
				if (node.ConfirmDeleteNode())
					node.Delete();
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		public void NavigateBack()
		{
			Navigate(historyIndex - 1);
		}

		public void NavigateForward()
		{
			Navigate(historyIndex + 1);
		}

		public bool IsNodeChecked(INode node)
		{
			Node treeNode = FindTreeNode(node);
			return treeNode != null && treeNode.Checked;
		}

		public void SetNodeChecked(INode node, bool isChecked)
		{
			if (node == null)
			{
				// A null node means the whole tree: all root nodes are set.
				SetTreeNodesChecked(null, isChecked);
				return;
			}
			Node treeNode = FindTreeNode(node);
			if (treeNode == null)
				return;
			SetChecked(treeNode, isChecked);
			OnNodeStateChanged(node);
		}

		public void SetTreeNodesChecked(INode node, bool isChecked)
		{
			Node treeNode = FindTreeNode(node);
			// With no tree node found, the root collection is used, so this also covers the null
			// node case.
			foreach (TreeNode child in treeNode == null ? Nodes : treeNode.Nodes)
				if (child.Tag is INode)
					SetChecked((Node)child, isChecked);
			if (treeNode != null)
				treeNode.Checked = isChecked;
			OnNodeStateChanged(node);
		}
		#endregion

		#region Private methods
		private void SetChecked(Node treeNode, bool isChecked)
		{
			checking = true;
			try
			{
				treeNode.Checked = isChecked;
				if (RecursiveCheck)
				{
					// When checking recursively, unloaded children are loaded first so that they
					// can be checked too; unchecking leaves unloaded nodes unloaded.
					if (isChecked)
						LoadChildren(treeNode);
					foreach (TreeNode child in treeNode.Nodes)
						if (child.Tag is INode)
							SetChecked((Node)child, isChecked);
				}
			}
			finally
			{
				checking = false;
			}
		}

		private void OnNodeStateChanged(INode node)
		{
			if (NodeStateChanged == null)
				return;
			ArrayList checkedNodes = new ArrayList();
			foreach (KeyValuePair<INode, Node> pair in treeNodes)
				if (pair.Value.Checked && pair.Value.TreeView == this)
					checkedNodes.Add(pair.Key);
			NodeStateChanged(this, new NodeStateChangeEventArgs(node, checkedNodes));
		}

		private void OnDataObjectCreated(INode node)
		{
			if (DataObjectCreated != null)
				DataObjectCreated(node.ParentHierarchy, new DataObjectCreatedArgs());
		}

		private void Navigate(int index)
		{
			if (index < 0 || index >= history.Count)
				return;
			historyIndex = index;
			// The navigating flag stops OnAfterSelect from recording this selection as a new
			// history entry.
			navigating = true;
			try
			{
				SelectNode(history[index], true);
			}
			finally
			{
				navigating = false;
			}
			OnCanNavigateChanged();
		}

		private void OnCanNavigateChanged()
		{
			// The index is clamped to the end of the history after any removal, and then listeners
			// re-read the back and forward state.
			if (historyIndex >= history.Count)
				historyIndex = history.Count - 1;
			if (CanNavigateChanged != null)
				CanNavigateChanged(this, EventArgs.Empty);
		}

		private IHierarchy GetHierarchy(INode node)
		{
			if (node != null)
				return node.ParentHierarchy;
			// With no node, the first hierarchy is used, for example when right-clicking or
			// dropping on empty space.
			return hierarchies.Count > 0 ? hierarchies[0] : null;
		}

		private void ShowPopupMenu(object instance, Point location)
		{
			IPopupService popups = ServiceManager.CommandBars as IPopupService;
			PopupProvider provider = popups == null || instance == null ? null : popups.GetPopupProvider(instance.GetType());
			if (provider == null)
				return;
			ContextMenuStrip menu = new ContextMenuStrip();
			foreach (PopupProvider.CommandInfo info in provider.Commands)
			{
				ICommand command = ServiceManager.Commands.FindCommand(info.Name, info.Group);
				if (command == null)
					continue;
				// Each command is reset to visible and enabled before the provider updates it, so
				// the provider's UpdateCommand alone decides. Hidden commands get no item, and the
				// menu appears only if at least one item remains.
				command.Visible = command.Enabled = true;
				provider.UpdateCommand(command, instance);
				if (!command.Visible)
					continue;
				ToolStripMenuItem item = new ToolStripMenuItem(command.Text);
				item.Enabled = command.Enabled;
				if (info.ImageId >= 0 && ServiceManager.Images != null)
					item.Image = ServiceManager.Images.GetImage(info.ImageId);
				item.Click += delegate { provider.InvokeCommand(command, instance); };
				menu.Items.Add(item);
			}
			if (menu.Items.Count > 0)
				menu.Show(this, location);
		}
		#endregion

		#region Tree events
		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);
			if (e.Node is Node && e.Node.Tag is INode)
			{
				// Loading happens before expansion, so the tree expands onto the real children
				// rather than the placeholder.
				LoadChildren((Node)e.Node);
				((INode)e.Node.Tag).IsExpanded = true;
			}
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			if (e.Node.Tag is INode)
				((INode)e.Node.Tag).IsExpanded = false;
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			INode node = GetSelectedNode();
			if (!navigating && node != null)
			{
				// Selecting a new node discards every forward entry. For example, with history
				// [a,b,c] and index 1, selecting d gives [a,b,d] with index 2.
				history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
				history.Add(node);
				historyIndex = history.Count - 1;
				OnCanNavigateChanged();
			}
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);
			if (checking || !(e.Node.Tag is INode))
				return;
			SetChecked((Node)e.Node, e.Node.Checked);
			OnNodeStateChanged((INode)e.Node.Tag);
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnBeforeLabelEdit(e);
			INode node = e.Node.Tag as INode;
			e.CancelEdit = ReadOnly || node == null || !node.CanEditText;
			if (!e.CancelEdit)
				EditNode = node;
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			EditNode = null;
			INode node = e.Node.Tag as INode;
			if (node == null || e.Label == null)
				return;
			// The label typed by the user is canceled, and the node's own text is shown after
			// SetText, so the tree shows whatever text the node accepted.
			e.CancelEdit = true;
			try
			{
				node.SetText(e.Label);
				UpdateTreeNode((Node)e.Node);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			// A right click selects the node first, so the popup menu shown on release acts on
			// that node.
			if (e.Button == MouseButtons.Right)
				SelectedNode = e.Node;
		}

		protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseDoubleClick(e);
			INode node = e.Node.Tag as INode;
			// The node's own action (such as inserting a code template) runs whatever AllowDefaultAction says.
			if (node != null)
			{
				try
				{
					node.OnDoubleClick();
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The drag takes the node pressed on (the tree may report the node under the pointer
			// when the drag begins).
			mouseDownNode = GetNodeAt(e.Location);
			base.OnMouseDown(e);
			// A quick click that ends an open label edit has its release handled before the press (no
			// button is down here); the tree selects only on a release after a press, so select here.
			if (e.Button == MouseButtons.Left && Control.MouseButtons == MouseButtons.None && mouseDownNode != null)
				SelectedNode = mouseDownNode;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right || !AllowPopupMenu)
				return;
			TreeNode treeNode = GetNodeAt(e.Location);
			ShowPopupMenu(treeNode != null ? treeNode.Tag : GetHierarchy(null), e.Location);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Delete is not handled while a label is being edited, so the key deletes text in the
			// edit box instead.
			if (e.KeyCode == Keys.Delete && EditNode == null)
			{
				DeleteNode(GetSelectedNode());
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.F2 && SelectedNode != null && LabelEdit)
			{
				SelectedNode.BeginEdit();
				e.Handled = true;
			}
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			// The node recorded on mouse down takes precedence over the item the drag event
			// reports.
			INode node = (mouseDownNode ?? (TreeNode)e.Item).Tag as INode;
			IDataObject data = node == null ? null : node.CreateDataObject();
			if (data == null)
				return;
			OnDataObjectCreated(node);
			DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			TreeNode treeNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
			INode node = treeNode == null ? null : treeNode.Tag as INode;
			// The hierarchy under the pointer, or the first hierarchy over empty space, decides
			// the effect; without a drop target, no drop is allowed.
			IHierarchyDropTarget target = GetHierarchy(node) as IHierarchyDropTarget;
			DragDropEffects effect = DragDropEffects.None;
			if (target != null)
				target.DragOver(e.Data, e.KeyState, node, out effect);
			e.Effect = effect;
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			TreeNode treeNode = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
			INode node = treeNode == null ? null : treeNode.Tag as INode;
			IHierarchyDropTarget target = GetHierarchy(node) as IHierarchyDropTarget;
			DragDropEffects effect = DragDropEffects.None;
			if (target != null)
				target.Drop(e.Data, e.KeyState, node == null ? null : node.ParentNode, node, out effect);
			e.Effect = effect;
		}
		#endregion
	}
}
