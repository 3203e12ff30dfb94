/*
 * Stores a file path with a read-only flag, deriving the bare file name once at construction so
 * ToString can show it while GetFullPath still returns the path as given.
 */
using System.Runtime.CompilerServices;

namespace SourceFiles
{
	internal class SourceFileEntry
	{
		private string fileName;

		private string fullPath;

		private bool isReadOnly;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SourceFileEntry(string path, bool readOnly)
		{
			isReadOnly = readOnly;
			fullPath = path;
			// Keeps only the text after the last directory separator, so "src/app/Main.cs" yields
			// "Main.cs".
			fileName = System.IO.Path.GetFileName(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return fileName;
		}

		[MethodImpl(MethodImplOptions.NoInlining), SpecialName]
		public string GetFullPath() { return fullPath; }

		[MethodImpl(MethodImplOptions.NoInlining), SpecialName]
		public bool IsReadOnly() { return isReadOnly; }
	}
}
