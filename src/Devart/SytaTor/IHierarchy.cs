using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor
{
	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
	public delegate void NodeAddedEventHandler(object sender, NodeAddedEventArgs e);

	public class NodeEventArgs : EventArgs
	{
		private IHierarchy hierarchy;
		private INode node;

		public NodeEventArgs(IHierarchy hierarchy, INode node)
		{
			this.hierarchy = hierarchy;
			this.node = node;
		}

		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		public INode Node
		{
			get { return node; }
		}
	}

	/// <summary>
	/// A node added to (or moved within) a hierarchy: it follows PrevSiblingNode under ParentNode;
	/// a null parent means the top level, a null sibling the first place.
	/// </summary>
	public class NodeAddedEventArgs : EventArgs
	{
		private INode parentNode;
		private INode prevSiblingNode;
		private INode newNode;

		public NodeAddedEventArgs(INode parentNode, INode prevSiblingNode, INode newNode)
		{
			this.parentNode = parentNode;
			this.prevSiblingNode = prevSiblingNode;
			this.newNode = newNode;
		}

		public INode ParentNode
		{
			get { return parentNode; }
		}

		public INode PrevSiblingNode
		{
			get { return prevSiblingNode; }
		}

		public INode NewNode
		{
			get { return newNode; }
		}
	}

	public enum HierarchyErrorAction
	{
		Continue,
		Abort,
		Ignore
	}

	/// <summary>
	/// An error met while a hierarchy loads; the handler picks what happens next.
	/// </summary>
	public class HierarchyAsyncErrorEventArgs : AsyncExceptionEventArgs
	{

		public HierarchyAsyncErrorEventArgs(Exception exception)
			: base(exception)
		{
		}

		public HierarchyErrorAction ErrorAction { get; set; } = HierarchyErrorAction.Continue;
	}

	/// <summary>
	/// A tree of nodes. A null node stands for the top level.
	/// </summary>
	public interface IHierarchy
	{
		IHierarchyWindow HierarchyWindow { get; set; }
		bool IsRefreshing { get; }
		IList GetChildren(INode node);
		INode ExpandPath(string path, bool selectNode, bool expand);
		void StartRefresh(INode node);
		void StopRefresh();
		void UpdateNodeStatus(INode node);
		event NodeAddedEventHandler NodeAdded;
		event NodeAddedEventHandler NodeMoved;
		event NodeEventHandler NodeChanged;
		event NodeEventHandler NodeDeleted;
		event NodeEventHandler RefreshStarted;
		event EventHandler Refreshed;
	}

	/// <summary>
	/// The window (tree control) that shows hierarchies.
	/// </summary>
	public interface IHierarchyWindow
	{
		IList<INode> SelectedNodes { get; }
		void SelectNode(INode node, bool ensureVisible);
		void ExpandNode(INode node);
		event EventHandler SelectionChanged;
		event DataObjectCreatedEventHandler DataObjectCreated;
	}

	/// <summary>
	/// A hierarchy or control that accepts dragged data; the methods return 0.
	/// </summary>
	public interface IHierarchyDropTarget
	{
		int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
		int DragLeave();
		int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
		int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect);
	}

	public delegate void DataObjectCreatedEventHandler(IHierarchy sender, DataObjectCreatedArgs e);

	/// <summary>
	/// Tells that a node put its data object on the clipboard or into a drag.
	/// </summary>
	public class DataObjectCreatedArgs : EventArgs
	{
	}

	public interface IPopupService
	{
		void RegisterPopupProvider(Type objectType, PopupProvider provider);
		PopupProvider GetPopupProvider(Type objectType);
	}
}
