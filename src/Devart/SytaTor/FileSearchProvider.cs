/*
 * Collects, at construction, the distinct paths of the files that match each semicolon-separated
 * pattern in each folder, and hands them out one at a time as search targets. GetSearchTarget
 * restarts at the first path, GetNextTarget moves to the next, and null marks the end. A document
 * already open with a Text view is searched through its editor's target; any other path becomes a
 * FileSearchTarget that reads the file from disk. That target opens the file in an editor only
 * when a match must be shown or edited, and later calls go through that editor's target.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// Search targets for Find and Replace in Files: one per file of the folders that matches the
	/// file pattern ("*.sql;*.txt"). An open document is searched in its editor, any other file
	/// on disk.
	/// </summary>
	internal class FileSearchProvider : ITextSearchProvider
	{
		/// <summary>
		/// Paths in the order found: by folder, then by pattern, then as GetFiles lists them; the
		/// Contains check keeps a file that matches both "*.sql" and "*.*" from being searched
		/// twice.
		/// </summary>
		private List<string> files = new List<string>();
		/// <summary>
		/// Position of the current target in files; GetTarget returns null once it reaches
		/// files.Count.
		/// </summary>
		private int index;

		public FileSearchProvider(StringCollection directories, string pattern, bool recursive)
		{
			// A null or empty pattern means "*.*"; empty entries are dropped, so "*.sql;;*.txt"
			// yields two patterns, and each is trimmed below so "*.sql; *.txt" works as well.
			string[] patterns = (string.IsNullOrEmpty(pattern) ? "*.*" : pattern).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string directory in directories)
			{
				foreach (string filePattern in patterns)
				{
					// A missing or unreadable folder, or a malformed pattern, skips only that
					// folder and pattern pair; the files gathered from the others are kept.
					try
					{
						foreach (string file in Directory.GetFiles(directory, filePattern.Trim(), recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
							if (!files.Contains(file))
								files.Add(file);
					}
					catch (IOException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
					catch (ArgumentException)
					{
					}
				}
			}
		}

		public string SearchFilter
		{
			// The value is ignored, because the file list is fixed once the constructor has run.
			set { }
		}

		public ITextSearchProvider GetSearchTarget()
		{
			// Starting again at the first file lets a new pass go over every file once more.
			index = 0;
			return GetTarget();
		}

		public ITextSearchProvider GetNextTarget()
		{
			index++;
			return GetTarget();
		}

		private ITextSearchProvider GetTarget()
		{
			if (index >= files.Count)
				return null;
			// An open document is searched through its editor, so the editor's text is searched
			// rather than the copy on disk; passing false means no file is opened just to build
			// the list.
			ISearchable editorTarget = FindEditorTarget(files[index], false);
			return editorTarget != null ? (ITextSearchProvider)editorTarget : new FileSearchTarget(files[index]);
		}

		/// <summary>
		/// The search target of the editor of a document; with open set, the document is opened
		/// when it is not.
		/// </summary>
		internal static ISearchable FindEditorTarget(string moniker, bool open)
		{
			// An empty moniker returns null without asking the document service.
			if (string.IsNullOrEmpty(moniker))
				return null;
			IDocument document = ServiceManager.Documents.FindDocument(moniker);
			if (document == null && open)
			{
				// The document is opened in its "Text" view; a null window leaves document null,
				// so the method returns null.
				IDocumentWindow window = ServiceManager.UIShell.OpenEditor(moniker, "Text", Guid.Empty, null, null);
				document = window != null ? window.Document : null;
			}
			if (document == null || document.Views["Text"] == null)
				return null;
			// Only a view whose control is itself a search provider, with a target that is an
			// ISearchable, gives a result; otherwise null, and GetTarget falls back to a
			// FileSearchTarget.
			ITextSearchProvider provider = document.Views["Text"].Control as ITextSearchProvider;
			return provider != null ? provider.GetSearchTarget() as ISearchable : null;
		}

		/// <summary>
		/// A file that is not open: Find All and Replace All work on its text on disk; a match to
		/// show opens the file.
		/// </summary>
		private class FileSearchTarget : ITextSearchProvider, ISearchable, ITargetSelection
		{
			private string path;
			/// <summary>
			/// The editor target, set once Find, ReplaceAll with KeepFilesOpen or nothing else has
			/// opened the file; until then FindNext and ReplaceCurrent return false.
			/// </summary>
			private ISearchable opened;

			public FileSearchTarget(string path)
			{
				this.path = path;
			}

			public string SearchFilter
			{
				set { }
			}

			public ITextSearchProvider GetSearchTarget()
			{
				// A single file is its own only target, so GetNextTarget ends the sequence at
				// once.
				return this;
			}

			public ITextSearchProvider GetNextTarget()
			{
				return null;
			}

			public TextSearchOptions Options { get; set; }

			public FindReplaceOperations SupportedOperations
			{
				// Mark is left out, and MarkAll always returns 0.
				get { return FindReplaceOperations.Find | FindReplaceOperations.FindAll | FindReplaceOperations.Replace | FindReplaceOperations.GotoResult; }
			}

			public bool FirstSearch { get; set; }

			public string DocumentMoniker
			{
				get { return path; }
			}

			public string DocumentView
			{
				get { return "Text"; }
			}

			public string CurrentText
			{
				get { return string.Empty; }
			}

			public ITargetSelection TargetSelection
			{
				// Before the file is opened, the target is its own selection: always empty, an
				// empty rectangle, and an event that never fires.
				get { return opened != null ? opened.TargetSelection : this; }
			}

			public bool IsGutterVisible
			{
				get { return false; }
			}

			public Rectangle SelectionRectangle
			{
				get { return Rectangle.Empty; }
			}

			public bool IsEmpty
			{
				get { return true; }
			}

			public event EventHandler TargetSelectionChanged
			{
				add { }
				remove { }
			}

			public void Release()
			{
			}

			/// <summary>
			/// When the file has a match, opens it and finds the match in its editor.
			/// </summary>
			public bool Find(string what, TextSearchOptions options, Regex expression)
			{
				// The disk text is checked first, so a file without a match is never opened in an
				// editor.
				if (!FindReplaceUtils.CreateRegex(what, options, expression).IsMatch(ReadText()))
					return false;
				// The search then runs in the editor, so the match position and the selection come
				// from the opened document.
				opened = FindEditorTarget(path, true);
				if (opened == null)
					return false;
				return opened.Find(what, options, expression);
			}

			public bool FindNext()
			{
				return opened != null && opened.FindNext();
			}

			public bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
			{
				// ReadText gives empty text for an unreadable file.
				string text = ReadText();
				List<ISearchResult> entries = new List<ISearchResult>();
				new FindReplaceUtils(what, text, options, expression).GetAllEntries(entries);
				// Each entry gets a line and column span worked out against the same text it was
				// found in.
				foreach (SearchResult result in entries)
					AddResult(result, text, results);
				// True when this file had at least one match.
				return entries.Count > 0;
			}

			public int MarkAll(string what, TextSearchOptions options, Regex expression, bool clearPrevious)
			{
				return 0;
			}

			public bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
			{
				return opened != null && opened.ReplaceCurrent(replaceWith, options, match);
			}

			/// <summary>
			/// Replaces in the file on disk, or in its editor with KeepFilesOpen.
			/// </summary>
			public int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
			{
				string text = ReadText();
				// SearchReverse is cleared both for this count and for the entries built below, so
				// the search direction plays no part in replacing a whole file.
				Regex regex = FindReplaceUtils.CreateRegex(replaceWhat, options & ~TextSearchOptions.SearchReverse, expression);
				MatchCollection matches = regex.Matches(text);
				// With no match the file is neither written nor opened.
				if (matches.Count == 0)
					return 0;
				// With KeepFilesOpen the editor does the replacing and fills the results; this
				// method then writes nothing to disk itself.
				if ((options & TextSearchOptions.KeepFilesOpen) != 0)
				{
					opened = FindEditorTarget(path, true);
					return opened != null ? opened.ReplaceAll(replaceWhat, replaceWith, options, expression, results) : 0;
				}
				// Entries are collected from the text before replacement, so their offsets and
				// spans refer to the old content.
				List<ISearchResult> entries = new List<ISearchResult>();
				new FindReplaceUtils(replaceWhat, text, options & ~TextSearchOptions.SearchReverse, expression).GetAllEntries(entries);
				foreach (SearchResult result in entries)
					AddResult(result, text, results);
				Encoding encoding;
				// A StreamReader that detects byte order marks only knows its CurrentEncoding
				// after reading, which is why the whole text is read and thrown away.
				using (StreamReader reader = new StreamReader(path, Encoding.Default, true))
				{
					reader.ReadToEnd();
					encoding = reader.CurrentEncoding;
				}
				// Mono's default encoding writes a byte order mark; a file without one is kept without.
				byte[] preamble = encoding.GetPreamble();
				// Only the leading bytes are compared; an empty preamble always matches, so the
				// detected encoding is kept.
				if (!File.ReadAllBytes(path).Take(preamble.Length).SequenceEqual(preamble))
					encoding = new UTF8Encoding(false);
				// Without an expression each "$" is doubled so Regex.Replace inserts it literally:
				// a replacement "a$1" becomes "a$$1" and writes "a$1"; with an expression, "$1" is
				// taken as a group reference.
				File.WriteAllText(path, regex.Replace(text, expression != null ? replaceWith : replaceWith.Replace("$", "$$")), encoding);
				// The count comes from the matches in the text as it was before replacement.
				return matches.Count;
			}

			public void GotoResult(ISearchResult searchResult)
			{
				// Showing a result always opens the file, even when a match was found from disk.
				ISearchable target = FindEditorTarget(path, true);
				if (target != null)
					target.GotoResult(searchResult);
			}

			public void ScrollUp()
			{
			}

			private string ReadText()
			{
				try
				{
					// An IOException or UnauthorizedAccessException returns empty text, so the
					// file is treated as having no match instead of stopping the search.
					return File.ReadAllText(path, Encoding.Default);
				}
				catch (IOException)
				{
					return string.Empty;
				}
				catch (UnauthorizedAccessException)
				{
					return string.Empty;
				}
			}

			private void AddResult(SearchResult result, string text, IList<ISearchResult> results)
			{
				int line = 0;
				int lineStart = 0;
				for (int i = 0; i < result.StartOffset; i++)
				{
					if (text[i] == '\n')
					{
						line++;
						lineStart = i + 1;
					}
				}
				Point start = new Point(result.StartOffset - lineStart, line);
				// "\r\n" is collapsed so that each line break counts once; a match "b\r\nc"
				// becomes "b\nc", lastBreak is 1, so the end is column 1 on the following line,
				// while a single-line "cd" starting at (0,1) ends at (2,1).
				string matched = text.Substring(result.StartOffset, result.EndOffset - result.StartOffset).Replace("\r\n", "\n");
				int lastBreak = matched.LastIndexOf('\n');
				Point end = lastBreak < 0 ? new Point(start.X + matched.Length, line) : new Point(matched.Length - lastBreak - 1, line + matched.Split('\n').Length - 1);
				result.TextSpan = new TextSpan(start, end);
				result.Moniker = path;
				result.LocationInfo = string.Format("{0}({1},{2})", path, line + 1, start.X + 1);
				results.Add(result);
			}
		}
	}
}
