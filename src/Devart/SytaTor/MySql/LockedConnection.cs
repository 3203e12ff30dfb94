/*
 * LockedConnection exposes a MySqlConnection as a DbConnection and forwards every member to it.
 * TableCommand keeps the text, timeout and parameters of a query and builds a new MySqlCommand for
 * each execution against the MySqlConnection of whatever connection it is given, unwrapping a
 * LockedConnection first. The last command built is kept so Cancel can stop it.
 */
using System;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Devart.SytaTor.MySql
{
	/// <summary>
	/// A connection lent out by MySqlConnectionSupport: the session connection, or an own one
	/// (IsOwn) that is closed when given back.
	/// </summary>
	internal class LockedConnection : DbConnection, IDbConnectionExtension
	{
		private MySqlConnection connection;
		private bool isOwn;

		public LockedConnection(MySqlConnection connection, bool isOwn)
		{
			this.connection = connection;
			this.isOwn = isOwn;
		}

		public MySqlConnection Connection
		{
			get { return connection; }
		}

		public bool IsOwn
		{
			get { return isOwn; }
		}

		public override string ConnectionString
		{
			get { return connection.ConnectionString; }
			set { connection.ConnectionString = value; }
		}

		public override string Database
		{
			get { return connection.Database; }
		}

		public override string DataSource
		{
			get { return connection.DataSource; }
		}

		public override string ServerVersion
		{
			get { return connection.ServerVersion; }
		}

		public override ConnectionState State
		{
			get { return connection.State; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			connection.ChangeDatabase(databaseName);
		}

		/// <summary>
		/// Closes the wrapped connection whatever IsOwn says.
		/// </summary>
		public override void Close()
		{
			connection.Close();
		}

		public override void Open()
		{
			connection.Open();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return connection.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			return connection.CreateCommand();
		}
	}

	/// <summary>
	/// The select command of a result table. It can be given any lent connection and runs its
	/// text on that connection's MySQL session.
	/// </summary>
	internal class TableCommand : DbCommand
	{
		private string commandText = string.Empty;
		private DbConnection connection;
		private MySqlCommand current;
		/// <summary>
		/// Parameters are held in the collection of an otherwise unused MySqlCommand, and each
		/// execution copies them into the command it builds.
		/// </summary>
		private MySqlParameterCollection parameters = new MySqlCommand().Parameters;

		public TableCommand(string commandText)
		{
			this.commandText = commandText;
		}

		public override string CommandText
		{
			get { return commandText; }
			set { commandText = value; }
		}

		public override int CommandTimeout { get; set; }

		/// <summary>
		/// The type is always Text; values set are ignored.
		/// </summary>
		public override CommandType CommandType
		{
			get { return CommandType.Text; }
			set { }
		}

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		public MySqlCommand CreateCommand()
		{
			LockedConnection locked = connection as LockedConnection;
			// A connection that is neither a LockedConnection nor a MySqlConnection fails this
			// cast with InvalidCastException.
			MySqlCommand command = new MySqlCommand(commandText, locked != null ? locked.Connection : (MySqlConnection)connection);
			command.CommandTimeout = CommandTimeout;
			foreach (MySqlParameter parameter in parameters)
				command.Parameters.Add(parameter.Clone());
			return command;
		}

		/// <summary>
		/// Cancels only the command built by the latest execution; before the first one there is
		/// nothing to cancel.
		/// </summary>
		public override void Cancel()
		{
			if (current != null)
				current.Cancel();
		}

		public override int ExecuteNonQuery()
		{
			// The command is disposed when the call returns, while current still refers to it.
			using (current = CreateCommand())
				return current.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			using (current = CreateCommand())
				return current.ExecuteScalar();
		}

		/// <summary>
		/// Nothing is prepared, because each execution builds a new MySqlCommand.
		/// </summary>
		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return new MySqlParameter();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			// The command is not disposed here, since the reader still needs it; it stays in
			// current so Cancel can stop it while rows are read.
			current = CreateCommand();
			return current.ExecuteReader(behavior);
		}
	}
}
