/*
 * Keeps a lazily filled tree of nodes for a hierarchy window, caching each parent's child list in
 * one table keyed by the parent node. Subclasses supply the child objects (CreateChildren) and
 * wrap them in nodes (CreateNode). GetChildren fills the cache the first time a parent is asked
 * for. StartRefresh re-queries the objects and matches them against the cached nodes, raising
 * added and deleted events only for the differences. Node deletions go through OnNodeDeleted,
 * which also prunes the cache, and ExpandPath walks the tree by node text, stepping into nested
 * hierarchies.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Base of the hierarchies: loads the children of a node on first request, refreshes them
	/// by comparing the new objects with the shown nodes, and raises the hierarchy events.
	/// Loading runs on the calling thread.
	/// </summary>
	public abstract class HierarchyBase : IHierarchy
	{
		#region Fields
		/// <summary>
		/// Stands in for the null parent, because a Hashtable cannot take a null key.
		/// </summary>
		private static readonly object RootKey = new object();
		/// <summary>
		/// Maps a parent node, or RootKey, to its IList of child nodes. A missing entry means that
		/// parent's children have not been loaded yet.
		/// </summary>
		private Hashtable loaded = new Hashtable();
		/// <summary>
		/// Cleared by StartRefresh and checked by RefreshNodes before it handles each child object,
		/// so a stop takes effect at the next object.
		/// </summary>
		private bool stopRequested;
		private bool asyncLoading;
		#endregion

		protected HierarchyBase(ImageList images, bool asyncLoading)
		{
			this.asyncLoading = asyncLoading;
		}

		/// <summary>
		/// A refresh of an async hierarchy starts at once and ends (Refreshed) after the caller's
		/// turn of the message loop.
		/// </summary>
		internal bool AsyncLoading
		{
			get { return asyncLoading; }
		}

		#region Properties
		public IHierarchyWindow HierarchyWindow { get; set; }

		public bool IsRefreshing { get; private set; }
		#endregion

		#region Events
		public event NodeAddedEventHandler NodeAdded;
		public event NodeAddedEventHandler NodeMoved;
		public event NodeEventHandler NodeChanged;
		public event NodeEventHandler NodeDeleted;
		public event NodeEventHandler RefreshStarted;
		public event EventHandler Refreshed;
		public event EventHandler<HierarchyAsyncErrorEventArgs> AsyncError;
		#endregion

		#region Public methods
		/// <summary>
		/// Loads at most once per parent, with force false, and returns the cached list itself
		/// rather than a copy. AddObject relies on this, because adding to the returned list
		/// changes the cache.
		/// </summary>
		public IList GetChildren(INode node)
		{
			IList nodes = GetNodes(node);
			if (nodes == null)
			{
				nodes = new ArrayList();
				foreach (object nodeObject in CreateChildren(node == null ? null : node.NodeObject, false, null))
					nodes.Add(NewNode(node, nodeObject));
				loaded[Key(node)] = nodes;
			}
			return nodes;
		}

		public virtual INode ExpandPath(string path, bool selectNode, bool expand)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			IHierarchy hierarchy = this;
			INode parent = null;
			INode node = null;
			foreach (string part in path.Split('\u0001'))
			{
				if (node != null)
				{
					if (expand && HierarchyWindow != null)
						HierarchyWindow.ExpandNode(node);
					if (node.HasNestedHierarchy)
					{
						hierarchy = node.GetNestedHierarchy();
						parent = null;
					}
					else
						parent = node;
				}
				node = null;
				foreach (INode child in hierarchy.GetChildren(parent))
				{
					if (string.Compare(child.Text, part, StringComparison.OrdinalIgnoreCase) == 0)
					{
						node = child;
						break;
					}
				}
				if (node == null)
					return null;
			}
			if (selectNode && HierarchyWindow != null)
				HierarchyWindow.SelectNode(node, true);
			return node;
		}

		/// <summary>
		/// A call made while a refresh is running is ignored. In async mode EndRefresh is queued
		/// with BeginInvoke, so this method returns before the nodes have changed.
		/// </summary>
		public void StartRefresh(INode node)
		{
			if (IsRefreshing)
				return;
			node = BeforeStartRefresh(node);
			IsRefreshing = true;
			stopRequested = false;
			OnRefreshStarted(node);
			if (asyncLoading)
				ServiceManager.MarshalingControl.BeginInvoke(new Action<INode>(EndRefresh), node);
			else
				EndRefresh(node);
		}

		/// <summary>
		/// An abort is swallowed silently, and any other error goes to AsyncError or, when nothing
		/// is subscribed, to ServiceManager. IsRefreshing is cleared before Refreshed is raised, so
		/// Refreshed fires even after an abort or an error, and its handlers may start another
		/// refresh.
		/// </summary>
		private void EndRefresh(INode node)
		{
			try
			{
				RefreshNodes(node);
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				HierarchyAsyncErrorEventArgs args = new HierarchyAsyncErrorEventArgs(ex);
				if (AsyncError == null)
					ServiceManager.HandleException(this, ex);
				else
					AsyncError(this, args);
			}
			finally
			{
				IsRefreshing = false;
			}
			OnRefreshed();
		}

		public void StopRefresh()
		{
			stopRequested = true;
		}

		public void UpdateNodeStatus(INode node)
		{
			OnNodeChanged(new NodeEventArgs(this, node));
		}

		/// <summary>
		/// The root list is taken before the cache is cleared, so NodeDeleted is raised for every
		/// root node. OnNodeDeleted then finds no cached lists left to prune.
		/// </summary>
		public void ClearHierarchy()
		{
			IList nodes = (IList)loaded[RootKey];
			loaded.Clear();
			if (nodes != null)
				foreach (INode node in nodes)
					OnNodeDeleted(new NodeEventArgs(this, node));
		}

		/// <summary>
		/// The root is loaded first. NodeAdded is raised even when an equal node is already listed,
		/// and its previous sibling is the node just before it. For example, adding C to [A, B]
		/// gives index 2 with previous sibling B.
		/// </summary>
		public virtual INode AddObject(object nodeObject)
		{
			IList nodes = GetChildren(null);
			INode node = NewNode(null, nodeObject);
			if (!nodes.Contains(node))
				nodes.Add(node);
			int index = nodes.IndexOf(node);
			OnNodeAdded(false, null, index > 0 ? (INode)nodes[index - 1] : null, node);
			return node;
		}

		public void RemoveNode(INode node)
		{
			OnNodeDeleted(new NodeEventArgs(this, node));
		}

		public virtual void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
		{
			if (NodeMoved != null)
				NodeMoved(this, new NodeAddedEventArgs(parentNode, prevSiblingNode, node));
		}
		#endregion

		#region Overridables
		protected abstract IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation);

		protected abstract INode CreateNode(INode parentNode, object nodeObject);

		/// <summary>
		/// Null means not yet loaded, and RefreshNodes then treats every child as new.
		/// </summary>
		protected virtual IList GetNodes(INode node)
		{
			return (IList)loaded[Key(node)];
		}

		/// <summary>
		/// RefreshNodes uses this to keep an existing node when its object is reloaded as an equal
		/// but different instance.
		/// </summary>
		protected virtual bool IsSameObject(object newObject, object oldObject)
		{
			return object.Equals(newObject, oldObject);
		}

		protected virtual void ChangeNodeObject(INode node, object newObject)
		{
		}

		protected virtual INode BeforeStartRefresh(INode node)
		{
			return node;
		}

		protected virtual void OnRefreshStarted(INode node)
		{
			if (RefreshStarted != null)
				RefreshStarted(this, new NodeEventArgs(this, node));
		}

		protected virtual void OnRefreshed()
		{
			if (Refreshed != null)
				Refreshed(this, EventArgs.Empty);
		}

		protected virtual void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node)
		{
			if (NodeAdded != null)
				NodeAdded(this, new NodeAddedEventArgs(parentNode, prevSiblingNode, node));
		}

		/// <summary>
		/// The node is removed from its parent's cached list, and its own child list is dropped,
		/// because that list is keyed by the node itself. An override that skips the base call
		/// leaves the cache holding the deleted node.
		/// </summary>
		protected virtual void OnNodeDeleted(NodeEventArgs e)
		{
			IList nodes = (IList)loaded[Key(e.Node.ParentNode)];
			if (nodes != null)
				nodes.Remove(e.Node);
			loaded.Remove(e.Node);
			if (NodeDeleted != null)
				NodeDeleted(this, e);
		}

		protected virtual void OnNodeChanged(NodeEventArgs e)
		{
			if (NodeChanged != null)
				NodeChanged(this, e);
		}
		#endregion

		#region Private methods
		private static object Key(INode node)
		{
			return node == null ? RootKey : node;
		}

		/// <summary>
		/// The parent hierarchy is set only when CreateNode left it null, so a node that CreateNode
		/// assigns to another hierarchy keeps it.
		/// </summary>
		private INode NewNode(INode parentNode, object nodeObject)
		{
			INode node = CreateNode(parentNode, nodeObject);
			if (node.ParentHierarchy == null)
				node.ParentHierarchy = this;
			return node;
		}

		/// <summary>
		/// Reloads with force true and pairs each new object with the first remaining old node that
		/// is the object itself or IsSameObject. Matched nodes are kept, with their expanded
		/// children refreshed too, and unmatched objects become new nodes, all in the new object
		/// order. For example, old [A, B, C] and objects [A, D, C] give [A, D, C]: B is deleted,
		/// then D is added after A. Matched nodes that only change position raise no event.
		/// </summary>
		private void RefreshNodes(INode parent)
		{
			IList old = GetNodes(parent);
			if (old == null)
			{
				INode prev = null;
				foreach (INode node in GetChildren(parent))
				{
					OnNodeAdded(false, parent, prev, node);
					prev = node;
				}
				return;
			}
			ArrayList rest = new ArrayList(old);
			ArrayList result = new ArrayList();
			ArrayList added = new ArrayList();
			foreach (object nodeObject in CreateChildren(parent == null ? null : parent.NodeObject, true, null))
			{
				if (stopRequested)
					throw new OperationAbortedException();
				INode match = null;
				foreach (INode node in rest)
				{
					if (node == nodeObject || IsSameObject(nodeObject, node.NodeObject))
					{
						match = node;
						break;
					}
				}
				if (match != null)
				{
					rest.Remove(match);
					if (match != nodeObject && match.NodeObject != nodeObject)
						ChangeNodeObject(match, nodeObject);
					result.Add(match);
					if (match.IsExpanded && !match.HasNestedHierarchy)
						RefreshNodes(match);
				}
				else
				{
					INode node = NewNode(parent, nodeObject);
					result.Add(node);
					added.Add(node);
				}
			}
			// The cache is replaced only when GetNodes still reads that cache entry, so an
			// override serving its own list leaves the cache alone.
			if (old != result && GetNodes(parent) == loaded[Key(parent)])
				loaded[Key(parent)] = result;
			foreach (INode node in rest)
				if (!result.Contains(node))
					OnNodeDeleted(new NodeEventArgs(this, node));
			// Nodes in added follow the result order, so a previous sibling that is itself new has
			// already been announced.
			foreach (INode node in added)
			{
				int index = result.IndexOf(node);
				OnNodeAdded(false, parent, index > 0 ? (INode)result[index - 1] : null, node);
			}
		}
		#endregion
	}
}
