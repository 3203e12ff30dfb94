using System;
using System.Collections;

namespace Devart.SytaTor
{
	/// <summary>
	/// A database object (database, table, column ...) of a connection.
	/// </summary>
	public interface IDbObject
	{
		string Name { get; }
		string Owner { get; }
		string FullName { get; }
		string ObjectType { get; }
		IDataConnectionSupport ConnectionSupport { get; }
	}

	public interface IDbTable : IDbObject
	{
		IList Columns { get; }
	}
}
