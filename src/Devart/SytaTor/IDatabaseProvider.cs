using System;
using System.Collections;

namespace Devart.SytaTor
{
	public interface IDatabaseProvider
	{
		string DisplayName { get; }
		Guid Guid { get; }
		object CreateObject(string objectType);
	}

	/// <summary>
	/// Creates the objects a database provider offers, by name; an unknown name throws
	/// NotSupportedException.
	/// </summary>
	public interface IDatabaseProviderObjectFactory
	{
		object CreateObject(string objectType);
	}

	[System.Runtime.InteropServices.Guid("90A21DE1-7200-4D02-82EF-5B0C4FA4016A")]
	public interface IDatabaseProviderService : IEnumerable
	{
		int Count { get; }
		IDatabaseProvider this[object index] { get; }
		IDatabaseProvider FindProviderByGuid(Guid providerGuid);
	}
}
