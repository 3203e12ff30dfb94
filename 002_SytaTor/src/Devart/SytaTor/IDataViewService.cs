using System;
using System.Data;

namespace Devart.SytaTor
{
	[System.Runtime.InteropServices.Guid("185762C8-409E-4420-9DE0-8579F2F5A892")]
	public interface IDataViewService
	{
		IDataView DefaultDataView { get; }
		IWindow Window { get; }
		IDataView CreateDataView();
		object EditLobData(object data);
	}

	/// <summary>
	/// A grid that shows query results and table data of one connection.
	/// </summary>
	public interface IDataView : IConnectable, IClipboardUser
	{
		IAsyncSqlOperation SqlExecutor { get; set; }
		IDocument CurrentDocument { get; set; }
		bool IsRefreshing { get; }
		void ViewData(DataSet dataSet);
		void RunSql(string sqlRequest, bool compileOnly);
		void CancelRefresh();
	}
}
