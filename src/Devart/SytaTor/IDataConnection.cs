using System;
using System.Collections;
using System.Data;

namespace Devart.SytaTor
{
	public delegate void ConnectionEventHandler(object sender, IDataConnection connection);

	/// <summary>
	/// A stored connection to a database: a top node of the connections hierarchy.
	/// </summary>
	public interface IDataConnection : INode
	{
		string Name { get; set; }
		Guid Provider { get; }
		bool IsOpen { get; }
		bool IsValid { get; }
		bool ShowAllObjects { get; set; }
		bool GroupObjects { get; }
		string DisplayConnectionString { get; }
		IDataConnectionSupport ConnectionSupport { get; }
	}

	/// <summary>
	/// The provider side of one connection: opens it, lends its ADO.NET connection, runs
	/// transactions, reads the objects of the database and creates the provider's objects.
	/// </summary>
	public interface IDataConnectionSupport
	{
		Guid Provider { get; }
		IDataConnection DataConnection { get; set; }
		IHierarchy Hierarchy { get; }
		IDatabaseProviderObjectFactory Factory { get; }
		string ConnectionString { get; set; }
		string Database { get; }
		string ServerVersion { get; }
		bool IsOpen { get; }
		bool InTransaction { get; }
		void Open();
		void Close();
		void Commit();
		void Rollback();
		IDbConnection CreateIDbConnection();
		IDbConnectionExtension LockIDbConnection();
		void UnlockIDbConnection(IDbConnection connection);
		object GetProperty(string name);
		IList GetObjects(IDbObject owner);
		string[] GetDatabaseNames(bool includeSystemDatabases);
		bool LoginEquivalentTo(string connectionString);
	}

	/// <summary>
	/// The ADO.NET connection a connection support lends out.
	/// </summary>
	public interface IDbConnectionExtension : IDbConnection
	{
	}

	/// <summary>
	/// Something (a document, a data view) that works on one connection.
	/// </summary>
	public interface IConnectable
	{
		IDataConnectionSupport ConnectionSupport { get; set; }
		Guid Provider { get; }
		bool AllowChangeConnection { get; }
		void OnConnectionChanging(bool deleting);
		void OnClosing();
	}

	/// <summary>
	/// The provider's editor of connection properties, a control on the connection dialog.
	/// </summary>
	public interface IDataConnectionEditor
	{
		object ConnectionString { get; }
		bool IsConnectionStringUsable { get; }
		void LoadProperties(IDataConnection connection);
		void SaveProperties(IDataConnection connection);
		void OnConnectionStringChanged();
		event EventHandler Change;
	}
}
