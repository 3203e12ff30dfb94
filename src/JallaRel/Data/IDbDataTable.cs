using System;
using System.Data;
using System.Data.Common;

namespace JallaRel.Data
{
	/// <summary>
	/// A data table filled from a select command; it can post its changes back (Update) at once or
	/// cached, and tells about fetched rows.
	/// </summary>
	public interface IDbDataTable
	{
		DbCommand SelectCommand { get; }
		DbConnection Connection { get; }
		bool CachedUpdates { get; set; }
		bool IsFetchFinished { get; }
		int RecordCount { get; }
		PropertyCollection ExtendedProperties { get; }
		ConstraintCollection Constraints { get; }
		void Fill();
		void Update();
		void CancelFetch();
		void Close();
		event DataRowChangeEventHandler RowChanged;
		event DataRowChangeEventHandler RowDeleted;
		event EventHandler RowFetched;
		event EventHandler FetchFinished;
	}

	public interface IDbDataSet
	{
		void Clear();
	}

	/// <summary>
	/// A row view of a data table; Row is the data row behind it.
	/// </summary>
	public interface IDbDataRowView
	{
		DataRow Row { get; }
	}
}
