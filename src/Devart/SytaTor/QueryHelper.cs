using System;
using System.Data;

namespace Devart.SytaTor
{
	[Flags]
	public enum ValidateOptions
	{
		AddSchemaName = 1
	}

	/// <summary>
	/// Turns object names into identifiers for the provider's SQL text.
	/// </summary>
	public interface ISchemaObjectNameConverter
	{
		string Validate(string name, ValidateOptions options);
	}

	/// <summary>
	/// Runs a query text on a connection.
	/// </summary>
	public static class QueryHelper
	{
		public static IDataReader ExecuteReader(IDbConnectionExtension connection, string sql)
		{
			using (IDbCommand command = connection.CreateCommand())
			{
				command.CommandText = sql;
				return command.ExecuteReader();
			}
		}

		public static object ExecuteScalar(IDataConnectionSupport connectionSupport, string sql)
		{
			connectionSupport.Open();
			IDbConnectionExtension connection = connectionSupport.LockIDbConnection();
			try
			{
				using (IDbCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					return command.ExecuteScalar();
				}
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(connection);
			}
		}
	}
}
