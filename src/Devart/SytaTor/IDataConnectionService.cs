using System;
using System.Collections;

namespace Devart.SytaTor
{
	/// <summary>
	/// The stored connections: a hierarchy of connection nodes, enumerable as IDataConnection.
	/// </summary>
	[System.Runtime.InteropServices.Guid("AAC1010E-1057-4DBF-99A6-55F0D0C3B3DA")]
	public interface IDataConnectionService : IHierarchy, IEnumerable
	{
		int Count { get; }
		IDataConnection CurrentConnection { get; }
		IDataConnection PromptAndAddConnection(Guid provider);
		void ModifyConnection(IDataConnection connection);
		event ConnectionEventHandler CurrentConnectionChanged;
	}
}
