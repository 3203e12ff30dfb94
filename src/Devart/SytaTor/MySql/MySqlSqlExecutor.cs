using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading;
using MySqlConnector;

namespace Devart.SytaTor.MySql
{
	/// <summary>
	/// Runs SQL text (one or more statements) on a lent connection and hands every result set
	/// over as a table of one data set. With a page length, only the rows from PageOffset on, at
	/// most PageLength of them, are read. Events are raised on the UI thread.
	/// </summary>
	public class MySqlSqlExecutor : IAsyncSqlOperation
	{
		private string sql = string.Empty;
		private volatile bool isDone = true;
		private volatile bool cancelled;
		private MySqlCommand command;
		private System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();
		// A statement ends at a semicolon outside quotes, comments and BEGIN ... END (up to its own
		// END: nested BEGIN or CASE ... END stay inside, as do END IF / LOOP / WHILE / REPEAT).
		private static readonly Regex Statements = new Regex(@"(?:'(?:[^'\\]|\\.)*'|""(?:[^""\\]|\\.)*""|`[^`]*`|(?:--|#)[^\n]*|/\*[\s\S]*?\*/|\bBEGIN\b(?>(?:'(?:[^'\\]|\\.)*'|""(?:[^""\\]|\\.)*""|`[^`]*`|(?:--|#)[^\n]*|/\*[\s\S]*?\*/|(?<d>\bBEGIN\b|(?<!\bEND\s+)\bCASE\b)|(?<-d>\bEND\b(?!\s+(?:IF|LOOP|WHILE|REPEAT)\b))|(?!\bEND\b(?!\s+(?:IF|LOOP|WHILE|REPEAT)\b))(?:\w+|[\s\S]))*)\bEND\b|[^;])+", RegexOptions.IgnoreCase);

		#region Properties
		public string Name { get; set; } = string.Empty;

		public string Sql
		{
			get { return sql; }
			set { sql = value; }
		}

		public string Moniker { get; set; }

		public int PageLength { get; set; }

		public int PageOffset { get; set; }

		public bool IsFragmentaryExecute { get; set; }

		public IDataConnectionSupport ConnectionSupport { get; set; }

		public bool IsDone
		{
			get { return isDone; }
		}
		#endregion

		public event EventHandler<ShowDataEventArgs> ShowData;
		public event AsyncOperationEventHandler Done;
		public event AsyncExceptionEventHandler Failed;

		#region Methods
		public void Start()
		{
			Begin();
			Thread thread = new Thread(Run);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Invoke()
		{
			Begin();
			Run();
		}

		public void Cancel()
		{
			cancelled = true;
			MySqlCommand running = command;
			if (running != null)
				running.Cancel();
		}

		private void Begin()
		{
			if (!isDone)
				throw new InvalidOperationException();
			ConnectionSupport.Open();
			isDone = false;
			cancelled = false;
			messages.Clear();
			if (ServiceManager.AsyncOperations != null)
				ServiceManager.AsyncOperations.RegisterOperation(this);
		}

		private void Run()
		{
			MySqlDataSet dataSet = new MySqlDataSet();
			Exception error = null;
			IDbConnectionExtension connection = null;
			try
			{
				connection = ConnectionSupport.LockIDbConnection();
				ReadResults(((LockedConnection)connection).Connection, dataSet);
				if (cancelled)
					error = new OperationAbortedException();
			}
			catch (Exception ex)
			{
				error = cancelled ? new OperationAbortedException() : ex;
			}
			finally
			{
				if (connection != null)
					ConnectionSupport.UnlockIDbConnection(connection);
			}
			RaiseOnUIThread(new Action<MySqlDataSet, Exception>(Finish), dataSet, error);
		}

		/// <summary>
		/// Runs the statements one by one, so that a failure names its statement: the exception
		/// gets the statement's offset in the SQL text as Data["Offset"].
		/// </summary>
		private void ReadResults(MySqlConnection connection, MySqlDataSet dataSet)
		{
			foreach (Match statement in Statements.Matches(sql))
			{
				string text = statement.Value.Trim();
				if (cancelled)
					break;
				if (text.Length == 0)
					continue;
				try
				{
					ReadResults(connection, dataSet, text);
				}
				catch (Exception ex)
				{
					ex.Data["Offset"] = statement.Index + statement.Value.Length - statement.Value.TrimStart().Length;
					throw;
				}
			}
		}

		private void ReadResults(MySqlConnection connection, MySqlDataSet dataSet, string text)
		{
			using (command = new MySqlCommand(text, connection))
			using (MySqlDataReader reader = command.ExecuteReader())
			{
				do
				{
					if (reader.FieldCount == 0)
						continue;
					MySqlDataTable table = new MySqlDataTable("Table" + (dataSet.Tables.Count + 1), text, ConnectionSupport);
					DataTable schema = reader.GetSchemaTable();
					foreach (DataRow column in schema.Rows)
					{
						string columnName = (string)column["ColumnName"];
						while (table.Columns.Contains(columnName))
							columnName += "_";
						DataColumn dataColumn = table.Columns.Add(columnName, (Type)column["DataType"]);
						// The grid picks the LOB editor for long text by this size.
						dataColumn.ExtendedProperties["size"] = Convert.ToInt64(column["ColumnSize"]);
						dataColumn.ExtendedProperties["AutoIncrement"] = column["IsAutoIncrement"];
					}
					table.SetReadOnly(schema);
					// Rows read from the server are not posted back to it.
					table.CachedUpdates = true;
					object[] values = new object[reader.FieldCount];
					for (int row = 0; reader.Read() && !cancelled; row++)
					{
						if (row < PageOffset)
							continue;
						if (PageLength > 0 && row >= PageOffset + PageLength)
							break;
						reader.GetValues(values);
						table.Rows.Add(values);
					}
					table.AcceptChanges();
					table.CachedUpdates = false;
					dataSet.Tables.Add(table);
					messages.Add(string.Format("{0}: {1} row(s) fetched.", table.TableName, table.Rows.Count));
				}
				while (!cancelled && reader.NextResult());
				if (reader.RecordsAffected >= 0)
					messages.Add(string.Format("{0} row(s) affected.", reader.RecordsAffected));
			}
			command = null;
		}

		private void Finish(MySqlDataSet dataSet, Exception error)
		{
			isDone = true;
			if (ServiceManager.AsyncOperations != null)
				ServiceManager.AsyncOperations.UnregisterOperation(this);
			if (error is OperationAbortedException)
				messages.Add("Execution stopped.");
			else if (error != null)
				messages.Add(error.Message);
			foreach (string message in messages)
				ServiceManager.Output.OutputString("General", message);
			// Results read before a failure are shown too.
			if (dataSet.Tables.Count > 0 && ShowData != null)
				ShowData(this, new ShowDataEventArgs(dataSet));
			if (error != null)
			{
				if (Failed != null)
					Failed(this, new AsyncExceptionEventArgs(error));
				// A SQL document's run (it sets Moniker) reports its errors in the Error List.
				if (!(error is OperationAbortedException) && string.IsNullOrEmpty(Moniker))
					ServiceManager.HandleException(this, error);
				return;
			}
			if (Done != null)
				Done(this, new AsyncOperationEventArgs(this));
		}

		private static void RaiseOnUIThread(Delegate method, params object[] args)
		{
			System.Windows.Forms.Control target = ServiceManager.MarshalingControl;
			if (target.InvokeRequired)
				target.BeginInvoke(method, args);
			else
				method.DynamicInvoke(args);
		}
		#endregion
	}
}
