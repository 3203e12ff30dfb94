/*
 * Represents one saved connection as an explorer node that is its own node object, with a child
 * hierarchy of database objects built on first request. An instance either comes from storage with
 * only provider, name and connection string, or wraps a connection support that already exists.
 * Renaming or changing ShowAllObjects saves at once through the owning DataConnectionService.
 * Deleting closes any created support and then removes the node from that service.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor
{
	/// <summary>
	/// A stored connection. Its connection support is created from the provider on first use;
	/// its database objects form the nested hierarchy.
	/// </summary>
	public class DataConnection : HierarchyNode, IDataConnection
	{
		private const int ConnectionIconId = 200;
		private string name = string.Empty;
		private Guid provider;
		private string connectionString = string.Empty;
		private bool showAllObjects = true;
		private IDataConnectionSupport connectionSupport;
		private DataConnectionHierarchy nestedHierarchy;

		/// <summary>
		/// Takes the provider from the given support and registers this connection with it, so this
		/// instance never creates its support lazily.
		/// </summary>
		public DataConnection(IDataConnectionService service, IDataConnectionSupport connectionSupport)
			: base(null, ConnectionIconId)
		{
			NodeObject = this;
			ParentHierarchy = service;
			this.connectionSupport = connectionSupport;
			provider = connectionSupport.Provider;
			connectionSupport.DataConnection = this;
		}

		/// <summary>
		/// Called by Load for stored entries; the support stays null until ConnectionSupport is
		/// first read.
		/// </summary>
		internal DataConnection(IDataConnectionService service, Guid provider, string name, string connectionString, bool showAllObjects)
			: base(null, ConnectionIconId)
		{
			NodeObject = this;
			ParentHierarchy = service;
			this.provider = provider;
			this.name = name;
			this.connectionString = connectionString;
			this.showAllObjects = showAllObjects;
		}

		#region Properties
		[Browsable(true)]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[Browsable(false)]
		public override string Text
		{
			get { return name; }
		}

		[Browsable(false)]
		public Guid Provider
		{
			get { return provider; }
		}

		[Browsable(false)]
		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				// On first access, the provider registered under this Guid creates the support,
				// which is then given the stored connection string. Later reads return the same
				// object.
				if (connectionSupport == null)
				{
					connectionSupport = (IDataConnectionSupport)ServiceManager.Providers[provider].CreateObject("DataConnectionSupport");
					connectionSupport.ConnectionString = connectionString;
					connectionSupport.DataConnection = this;
				}
				return connectionSupport;
			}
		}

		[Browsable(false)]
		public bool IsConnectionSupportCreated
		{
			get { return connectionSupport != null; }
		}

		[Browsable(false)]
		public string ConnectionString
		{
			// Once the support exists, its string is the one returned, and so the one that Save
			// writes.
			get { return connectionSupport != null ? connectionSupport.ConnectionString : connectionString; }
		}

		[Browsable(true)]
		public string DisplayConnectionString
		{
			get
			{
				System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
				builder.ConnectionString = ConnectionString;
				// Removes any password or pwd entry before the string is shown; the builder
				// matches these keys without regard to case.
				foreach (string key in new string[] { "password", "pwd" })
					builder.Remove(key);
				return builder.ConnectionString;
			}
		}

		[Browsable(false)]
		public bool IsOpen
		{
			// Reports closed without touching ConnectionSupport, so asking never causes the
			// provider to create a support.
			get { return connectionSupport != null && connectionSupport.IsOpen; }
		}

		[Browsable(false)]
		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(ConnectionString); }
		}

		[Browsable(false)]
		public bool ShowAllObjects
		{
			get { return showAllObjects; }
			set
			{
				showAllObjects = value;
				// An already built nested hierarchy switches its arrangement here, but its
				// existing nodes are not rebuilt by this setter.
				if (nestedHierarchy != null)
					nestedHierarchy.SchemaType = value ? SchemaType.Db : SchemaType.DbSchema;
				Save();
			}
		}

		[Browsable(false)]
		public bool GroupObjects
		{
			get { return false; }
		}

		[Browsable(false)]
		public override bool HasNestedHierarchy
		{
			get { return true; }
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
		#endregion

		public override IHierarchy GetNestedHierarchy()
		{
			if (nestedHierarchy == null)
				nestedHierarchy = new DataConnectionHierarchy(this);
			return nestedHierarchy;
		}

		public override bool ConfirmDeleteNode()
		{
			return ServiceManager.Messages.AskQuestion(null, string.Format("Delete the connection '{0}'?", name));
		}

		protected override void Rename(string text)
		{
			name = text;
			Save();
		}

		public override void Delete()
		{
			// Listeners are notified before the support is closed and before the node leaves the
			// service.
			ConnectionListCommand.NotifyConnectionChanging(this, true);
			if (connectionSupport != null)
				connectionSupport.Close();
			((DataConnectionService)ParentHierarchy).RemoveConnection(this);
		}

		private void Save()
		{
			// Saving is skipped when the parent hierarchy is not a DataConnectionService.
			DataConnectionService service = ParentHierarchy as DataConnectionService;
			if (service != null)
				service.Save();
		}
	}
}
