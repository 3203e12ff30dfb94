/*
 * Keeps the list of saved connections, serves them as the root level of a hierarchy and tracks the
 * current one, raising CurrentConnectionChanged when it changes. The list is read from the current
 * user's registry in the constructor. Save rewrites the whole key after each add, edit, removal or
 * option change. Adding and editing go through ConnectionEditorForm, and the current connection
 * follows the tree selection through UpdateCurrentConnection.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// The stored connections: the top nodes of the database explorer. They are kept in the
	/// user's registry under Connections.
	/// </summary>
	public class DataConnectionService : HierarchyBase, IDataConnectionService, ICollection, IService
	{
		private ArrayList connections = new ArrayList();

		public DataConnectionService()
			: base(null, false)
		{
			// The first stored connection becomes current by direct assignment, so no
			// CurrentConnectionChanged event is raised for this initial choice.
			Load();
			if (connections.Count > 0)
				CurrentConnection = (IDataConnection)connections[0];
		}

		public event ConnectionEventHandler CurrentConnectionChanged;

		#region Properties
		public IDataConnection CurrentConnection { get; private set; }

		public IDatabaseProvider CurrentProvider
		{
			get
			{
				if (CurrentConnection != null)
					return ServiceManager.Providers.FindProviderByGuid(CurrentConnection.Provider);
				// With no current connection, the first registered provider is used, or null if
				// there are none.
				return ServiceManager.Providers.Count > 0 ? ServiceManager.Providers[0] : null;
			}
		}

		public int Count
		{
			get { return connections.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}
		#endregion

		#region Public methods
		public IDataConnection PromptAndAddConnection(Guid provider)
		{
			IDataConnection connection;
			using (ConnectionEditorForm form = new ConnectionEditorForm())
				connection = ((IDataConnectionEditorForm)form).CreateConnection(provider);
			// A cancelled editor yields null, and nothing is stored.
			if (connection == null)
				return null;
			AddObject(connection);
			Save();
			SetCurrentConnection(connection);
			if (HierarchyWindow != null)
				HierarchyWindow.SelectNode(connection, true);
			return connection;
		}

		public void ModifyConnection(IDataConnection connection)
		{
			bool modified;
			using (ConnectionEditorForm form = new ConnectionEditorForm())
				modified = ((IDataConnectionEditorForm)form).ModifyConnection(ref connection);
			if (!modified)
				return;
			Save();
			((HierarchyBase)connection.GetNestedHierarchy()).ClearHierarchy();
			UpdateNodeStatus(connection);
		}

		public void UpdateCurrentConnection()
		{
			IHierarchyWindow window = HierarchyWindow;
			if (window == null || window.SelectedNodes.Count == 0)
				return;
			INode node = window.SelectedNodes[0];
			IDataConnection connection = node as IDataConnection;
			if (connection == null)
			{
				// When a database object is selected instead of a connection, the owner is the
				// connection whose nested hierarchy is the node's parent hierarchy; the last match
				// wins.
				foreach (IDataConnection candidate in connections)
					if (candidate.GetNestedHierarchy() == node.ParentHierarchy)
						connection = candidate;
			}
			if (connection != null)
				SetCurrentConnection(connection);
		}

		public void SmartRefresh(IDataConnection connection, bool isOpen, bool isExpanded)
		{
			HierarchyBase nested = (HierarchyBase)connection.GetNestedHierarchy();
			nested.ClearHierarchy();
			UpdateNodeStatus(connection);
			// A connection that is closed and collapsed is only cleared; otherwise reloading
			// starts, and an expanded node is expanded again.
			if (isOpen || isExpanded)
			{
				nested.StartRefresh(null);
				if (isExpanded && HierarchyWindow != null)
					HierarchyWindow.ExpandNode(connection);
			}
		}

		public void Unload()
		{
			foreach (IDataConnection connection in connections)
				if (((DataConnection)connection).IsConnectionSupportCreated)
					connection.ConnectionSupport.Close();
		}

		public void CopyTo(Array array, int index)
		{
			connections.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return connections.GetEnumerator();
		}
		#endregion

		#region Internal methods
		internal void RemoveConnection(DataConnection connection)
		{
			connections.Remove(connection);
			RemoveNode(connection);
			Save();
			// If the removed connection was current, the first remaining one becomes current, or
			// none.
			if (CurrentConnection == connection)
				SetCurrentConnection(connections.Count > 0 ? (IDataConnection)connections[0] : null);
		}

		internal void Save()
		{
			string keyName = ServiceManager.Shell.RegistryRoot + "Connections";
			// The key is deleted and written again in full, so subkey names always run from 0 to
			// Count - 1 in list order; passing false avoids an error when the key is absent.
			Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
			{
				for (int i = 0; i < connections.Count; i++)
				{
					DataConnection connection = (DataConnection)connections[i];
					using (RegistryKey item = key.CreateSubKey(i.ToString()))
					{
						item.SetValue("Name", connection.Name);
						// The "B" format wraps the Guid in braces, and the Guid string constructor
						// in Load reads it back.
						item.SetValue("Provider", connection.Provider.ToString("B"));
						item.SetValue("ConnectionString", connection.ConnectionString);
						item.SetValue("ShowAllObjects", connection.ShowAllObjects ? 1 : 0);
					}
				}
			}
		}
		#endregion

		#region HierarchyBase
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// Only the root has children here; the objects of each connection come from its own
			// nested hierarchy.
			return nodeObject == null ? new ArrayList(connections) : new ArrayList();
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			return (INode)nodeObject;
		}

		public override INode AddObject(object nodeObject)
		{
			// The connection is added to the list first so that it is included in the next Save.
			connections.Add(nodeObject);
			return base.AddObject(nodeObject);
		}
		#endregion

		#region Private methods
		private void SetCurrentConnection(IDataConnection connection)
		{
			if (CurrentConnection == connection)
				return;
			CurrentConnection = connection;
			if (CurrentConnectionChanged != null)
				CurrentConnectionChanged(this, connection);
		}

		private void Load()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Connections"))
			{
				if (key == null)
					return;
				string[] names = key.GetSubKeyNames();
				// Names are compared as numbers so that the saved order comes back; for example 0,
				// 1, 2, 10 rather than 0, 1, 10, 2.
				Array.Sort(names, delegate(string a, string b) { return int.Parse(a).CompareTo(int.Parse(b)); });
				foreach (string subKeyName in names)
				{
					using (RegistryKey item = key.OpenSubKey(subKeyName))
					{
						try
						{
							connections.Add(new DataConnection(this, new Guid((string)item.GetValue("Provider")),
								(string)item.GetValue("Name", string.Empty), (string)item.GetValue("ConnectionString", string.Empty),
								(int)item.GetValue("ShowAllObjects", 1) != 0));
						}
						catch (FormatException ex)
						{
							Tracer.WriteException(ex);
						}
					}
				}
			}
		}
		#endregion
	}
}
