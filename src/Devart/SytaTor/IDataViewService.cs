using System;
using System.Data;

namespace Devart.SytaTor
{
	[System.Runtime.InteropServices.Guid("185762C8-409E-4420-9DE0-8579F2F5A892")]
	public interface IDataViewService
	{
		IWindow Window { get; }
		IDataView CreateDataView();
	}

	/// <summary>
	/// A grid that shows query results and table data of one connection.
	/// </summary>
	public interface IDataView : IConnectable, IClipboardUser
	{
		void ViewData(DataSet dataSet);
	}
}
