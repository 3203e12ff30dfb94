using System;
using System.IO;
using System.Windows.Forms;

namespace Devart.SytaTor.Utils
{
	[Flags]
	public enum ValidatePathOptions
	{
		None = 0,
		/// <summary>The path names a folder.</summary>
		IsDirectory = 1,
		/// <summary>The file may not exist yet (a file to write).</summary>
		AcceptFileName = 2,
		/// <summary>An existing file is replaced only when the user agrees.</summary>
		FileMustNotExist = 4
	}

	public enum ValidatePathResult
	{
		Valid,
		AcceptedWithQuestion,
		Declined,
		FileNotExists,
		InvalidFilename,
		InvalidDirectoryName
	}

	/// <summary>
	/// Checks and shortens paths and file names.
	/// </summary>
	public static class FileUtils
	{
		private const char Separator = '\\';
		private static readonly char[] invalidNameChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

		/// <summary>
		/// The characters a name may not hold, for messages; a folder path may hold separators.
		/// </summary>
		public static string GetInvalidCharsString(bool forPath)
		{
			string result = string.Empty;
			foreach (char c in invalidNameChars)
				if (!forPath || (c != '\\' && c != '/' && c != ':'))
					result += (result.Length > 0 ? " " : string.Empty) + c;
			return result;
		}

		private static bool IsNameValid(string name)
		{
			return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(invalidNameChars) < 0
				&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		/// <summary>
		/// Checks a folder name; when it is not valid, throws DbToolsException with the message
		/// if throwError is set, or returns false.
		/// </summary>
		public static bool IsDirectoryNameValid(string name, bool throwError, string message)
		{
			bool valid = IsNameValid(name) && name.Trim('.').Length > 0;
			if (!valid && throwError)
				throw new DbToolsException(message);
			return valid;
		}

		public static bool IsFileOrFolderPathValid(string path)
		{
			if (string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				return false;
			foreach (string part in path.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
				if (part.Length > 0 && !IsNameValid(part) && !(part.Length == 2 && part[1] == ':'))
					return false;
			return true;
		}

		/// <summary>
		/// Checks the path (or the result's value when path is empty) and gives its full form in
		/// result.
		/// </summary>
		public static ValidatePathResult ValidatePath(ref string result, string path, ValidatePathOptions options)
		{
			if (string.IsNullOrEmpty(path))
				path = result;
			bool isDirectory = (options & ValidatePathOptions.IsDirectory) != 0;
			if (string.IsNullOrEmpty(path) || !IsFileOrFolderPathValid(path))
				return isDirectory || string.IsNullOrEmpty(path) || IsNameValid(Path.GetFileName(path)) ? ValidatePathResult.InvalidDirectoryName : ValidatePathResult.InvalidFilename;
			string fullPath = Path.GetFullPath(path);
			if (isDirectory)
			{
				if (!Directory.Exists(fullPath))
					return ValidatePathResult.InvalidDirectoryName;
				result = fullPath;
				return ValidatePathResult.Valid;
			}
			if (!IsNameValid(Path.GetFileName(fullPath)))
				return ValidatePathResult.InvalidFilename;
			string folder = Path.GetDirectoryName(fullPath);
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
				return ValidatePathResult.InvalidDirectoryName;
			result = fullPath;
			bool exists = File.Exists(fullPath);
			if (!exists && (options & ValidatePathOptions.AcceptFileName) == 0)
				return ValidatePathResult.FileNotExists;
			if (exists && (options & ValidatePathOptions.FileMustNotExist) != 0)
				return ServiceManager.Messages.AskQuestion(null, string.Format(ErrorsRes.FileAlreadyExists, fullPath))
					? ValidatePathResult.AcceptedWithQuestion : ValidatePathResult.Declined;
			return ValidatePathResult.Valid;
		}

		public static string GetShortPath(string path)
		{
			return GetShortPath(path, 60);
		}

		/// <summary>
		/// Shortens a long path by putting "..." for its middle folders.
		/// </summary>
		public static string GetShortPath(string path, int maxLength)
		{
			if (path == null || path.Length <= maxLength)
				return path;
			char separator = path.IndexOf(Separator) >= 0 ? Separator : Path.DirectorySeparatorChar;
			int first = path.IndexOf(separator, path.StartsWith(separator.ToString()) ? 1 : 0);
			int last = path.LastIndexOf(separator);
			if (first < 0 || last <= first)
				return "..." + path.Substring(path.Length - maxLength + 3);
			string head = path.Substring(0, first + 1) + "...";
			string tail = path.Substring(last);
			for (int i = last - 1; i > first; i--)
				if (path[i] == separator && head.Length + path.Length - i <= maxLength)
					tail = path.Substring(i);
			return head + tail;
		}

		/// <summary>
		/// Doubles the ampersands, so that a name shows in a menu or caption as it is.
		/// </summary>
		public static string DuplicateMnemonicChar(string text)
		{
			return text == null ? null : text.Replace("&", "&&");
		}

		public static void ClearReadOnlyAttribute(string fileName)
		{
			if (File.Exists(fileName))
				File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
		}

		/// <summary>
		/// The temporary folder of the application.
		/// </summary>
		public static string GetTempFolderPath(bool create)
		{
			string path = Path.Combine(Path.GetTempPath(), Application.ProductName);
			if (create)
				Directory.CreateDirectory(path);
			return path;
		}

		public static int GetFileLength(string fileName)
		{
			return (int)new FileInfo(fileName).Length;
		}

		/// <summary>
		/// The extension without its dot; empty when there is none or the name is not a path.
		/// </summary>
		public static string GetExtension(string fileName)
		{
			int dot = fileName.LastIndexOf('.');
			if (dot < 0 || fileName.IndexOfAny(new char[] { '\\', '/' }, dot) >= 0)
				return string.Empty;
			return fileName.Substring(dot + 1);
		}
	}
}
