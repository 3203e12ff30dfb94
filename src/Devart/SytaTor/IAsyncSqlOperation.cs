using System;
using System.Data;

namespace Devart.SytaTor
{
	/// <summary>
	/// Runs SQL text on a connection, in the background (Start) or at once (Invoke), and hands
	/// the result sets over through ShowData.
	/// </summary>
	public interface IAsyncSqlOperation : IAsyncOperation
	{
		IDataConnectionSupport ConnectionSupport { get; set; }
		string Sql { get; set; }
		int PageLength { get; set; }
		int PageOffset { get; set; }
		bool IsFragmentaryExecute { get; set; }
		string Moniker { get; set; }
		event EventHandler<ShowDataEventArgs> ShowData;
	}

	public class ShowDataEventArgs : EventArgs
	{
		private DataSet dataSet;

		public ShowDataEventArgs(DataSet dataSet)
		{
			this.dataSet = dataSet;
		}

		public DataSet DataSet
		{
			get { return dataSet; }
		}
	}
}
