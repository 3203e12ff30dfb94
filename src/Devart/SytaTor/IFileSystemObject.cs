using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// A node that stands for a file or folder on disk.
	/// </summary>
	public interface IFileSystemObject
	{
		string Path { get; set; }
		string Name { get; }
		bool Exists { get; }
		IFileSystemObject Parent { get; set; }
	}
}
