using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySqlConnector;
using JallaRel.Data;

namespace Devart.SytaTor.MySql
{
	/// <summary>
	/// A result set of a query. With CachedUpdates off, every finished row edit and every delete
	/// is written to the database at once (a refused one is taken back and its error put on the
	/// row); otherwise Update writes all changes. A result that
	/// is not one whole table with a key is marked "ReadOnly".
	/// </summary>
	public class MySqlDataTable : DataTable, IDbDataTable
	{
		private TableCommand selectCommand;
		private bool posting;

		public MySqlDataTable(string tableName, string commandText, IDataConnectionSupport connectionSupport)
			: base(tableName)
		{
			selectCommand = new TableCommand(commandText);
			ExtendedProperties["ConnectionSupport"] = connectionSupport;
		}

		/// <summary>
		/// A copy (Clone, Copy) is a plain table: it holds rows and posts nothing.
		/// </summary>
		protected override DataTable CreateInstance()
		{
			return new DataTable();
		}

		#region IDbDataTable
		public DbCommand SelectCommand
		{
			get { return selectCommand; }
		}

		public DbConnection Connection
		{
			get { return selectCommand.Connection; }
		}

		public bool CachedUpdates { get; set; }

		public bool IsFetchFinished
		{
			get { return true; }
		}

		public int RecordCount
		{
			get { return Rows.Count; }
		}

		public event EventHandler RowFetched;
		public event EventHandler FetchFinished;

		public void Fill()
		{
		}

		public void CancelFetch()
		{
		}

		public void Close()
		{
		}

		public void Update()
		{
			Post(null, (LockedConnection)selectCommand.Connection);
		}
		#endregion

		internal void SetReadOnly(DataTable schema)
		{
			HashSet<string> tables = new HashSet<string>();
			bool hasKey = false;
			if (!schema.Columns.Contains("BaseTableName") || !schema.Columns.Contains("IsKey"))
			{
				ExtendedProperties["ReadOnly"] = true;
				return;
			}
			foreach (DataRow row in schema.Rows)
			{
				tables.Add((schema.Columns.Contains("BaseSchemaName") ? Convert.ToString(row["BaseSchemaName"]) : string.Empty) + "." + Convert.ToString(row["BaseTableName"]));
				if (row["IsKey"] is bool && (bool)row["IsKey"])
					hasKey = true;
			}
			ExtendedProperties["ReadOnly"] = tables.Count != 1 || tables.Contains(".") || !hasKey;
		}

		protected override void OnRowChanged(DataRowChangeEventArgs e)
		{
			base.OnRowChanged(e);
			if (!CachedUpdates && !posting && (e.Action == DataRowAction.Add || e.Action == DataRowAction.Change))
				PostAtOnce(e.Row);
		}

		protected override void OnRowDeleted(DataRowChangeEventArgs e)
		{
			base.OnRowDeleted(e);
			if (!CachedUpdates && !posting)
				PostAtOnce(e.Row);
		}

		private void PostAtOnce(DataRow row)
		{
			IDataConnectionSupport connectionSupport = ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
			if (connectionSupport == null)
				return;
			LockedConnection connection = (LockedConnection)connectionSupport.LockIDbConnection();
			try
			{
				Post(row, connection);
			}
			catch (Exception ex)
			{
				// A refused change is taken back, so the row holds what the database holds; the
				// error on the row tells the grid.
				row.RejectChanges();
				row.RowError = ex.Message;
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(connection);
			}
		}

		private void Post(DataRow row, LockedConnection connection)
		{
			posting = true;
			try
			{
				using (MySqlDataAdapter adapter = new MySqlDataAdapter(selectCommand.CommandText, connection.Connection))
				using (MySqlCommandBuilder builder = new MySqlCommandBuilder(adapter))
				{
					adapter.ContinueUpdateOnError = false;
					adapter.RowUpdated += OnRowUpdated;
					if (row == null)
						adapter.Update(this);
					else
						adapter.Update(new DataRow[] { row });
				}
			}
			finally
			{
				posting = false;
			}
		}

		/// <summary>
		/// The AUTO_INCREMENT key the server gave an inserted row goes back into the row.
		/// </summary>
		private void OnRowUpdated(object sender, MySqlRowUpdatedEventArgs e)
		{
			if (e.StatementType == StatementType.Insert && e.Command.LastInsertedId > 0)
				foreach (DataColumn column in Columns)
					if (true.Equals(column.ExtendedProperties["AutoIncrement"]) && e.Row[column] is DBNull)
						e.Row[column] = Convert.ChangeType(e.Command.LastInsertedId, column.DataType);
		}
	}

	/// <summary>
	/// The result sets of one run.
	/// </summary>
	public class MySqlDataSet : DataSet, IDbDataSet
	{
	}
}
