using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Devart.SytaTor
{
	/// <summary>
	/// A text range: X is the character, Y the line.
	/// </summary>
	public class TextSpan
	{
		public Point Start;
		public Point End;

		public TextSpan(Point start, Point end)
		{
			Start = start;
			End = end;
		}

		public int Left { get { return Start.X; } }
		public int Top { get { return Start.Y; } }
		public int Right { get { return End.X; } }
		public int Bottom { get { return End.Y; } }

		public Rectangle ToRect()
		{
			return new Rectangle(Start.X, Start.Y, End.X - Start.X, End.Y - Start.Y);
		}
	}

	/// <summary>
	/// One match: its offsets in the searched text and where it was found.
	/// </summary>
	public class SearchResult : ISearchResult, ITextAddress
	{
		private int startOffset;
		private int endOffset;

		public SearchResult(int startOffset, int endOffset)
		{
			this.startOffset = startOffset;
			this.endOffset = endOffset;
		}

		public int StartOffset { get { return startOffset; } }
		public int EndOffset { get { return endOffset; } set { endOffset = value; } }
		public TextSpan TextSpan { get; set; }
		public string Moniker { get; set; }
		public string LocationInfo { get; set; }
		public string MatchTextLine { get; set; }
		public List<int> ViewLocation { get; set; }
		public int ColumnNumber { get; set; }
	}

	/// <summary>
	/// Finds the matches of a search string or expression in a text, one after another from
	/// StartOffset in the search direction, wrapping once around the text.
	/// </summary>
	public class FindReplaceUtils
	{
		private Regex regex;
		private string text;
		private bool reverse;
		private int startOffset;
		private int position;
		private bool boundPassed;
		private SearchResult searchResult;

		public FindReplaceUtils(string what, string text, TextSearchOptions options, Regex expression)
		{
			reverse = (options & TextSearchOptions.SearchReverse) != 0;
			regex = CreateRegex(what, options, expression);
			Text = text;
		}

		/// <summary>
		/// Builds the expression for a plain search string, or returns the given one.
		/// </summary>
		public static Regex CreateRegex(string what, TextSearchOptions options, Regex expression)
		{
			RegexOptions regexOptions = RegexOptions.Multiline;
			if ((options & TextSearchOptions.MatchCase) == 0)
				regexOptions |= RegexOptions.IgnoreCase;
			if ((options & TextSearchOptions.SearchReverse) != 0)
				regexOptions |= RegexOptions.RightToLeft;
			string pattern = expression != null ? expression.ToString() : Regex.Escape(what ?? string.Empty);
			if ((options & TextSearchOptions.MatchWholeWord) != 0)
				pattern = @"(?<!\w)(?:" + pattern + @")(?!\w)";
			return new Regex(pattern, regexOptions);
		}

		/// <summary>
		/// Setting the text starts the search over from its beginning (its end when reversed).
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? string.Empty;
				StartOffset = reverse ? text.Length : 0;
			}
		}

		public int StartOffset
		{
			get { return startOffset; }
			set
			{
				startOffset = Math.Max(0, Math.Min(value, text.Length));
				position = startOffset;
				boundPassed = false;
				searchResult = null;
			}
		}

		/// <summary>
		/// True once the search has wrapped past the end of the text.
		/// </summary>
		public bool BoundPassed
		{
			get { return boundPassed; }
		}

		public ITextAddress SearchResult
		{
			get { return searchResult; }
		}

		/// <summary>
		/// Returns the next match, or null once the search has come back to StartOffset.
		/// </summary>
		public ITextAddress GetFirst()
		{
			Match match = NextMatch();
			if (match == null && !boundPassed)
			{
				boundPassed = true;
				position = reverse ? text.Length : 0;
				match = NextMatch();
			}
			if (match != null && boundPassed && (reverse ? match.Index + match.Length <= startOffset : match.Index >= startOffset))
				match = null;
			if (match == null)
			{
				searchResult = null;
				return null;
			}
			// An empty match still moves on by one character, so the search cannot stall.
			position = reverse ? match.Index : match.Index + Math.Max(match.Length, 1);
			searchResult = CreateResult(match);
			return searchResult;
		}

		/// <summary>
		/// Adds every match of the text to the list.
		/// </summary>
		public void GetAllEntries(IList<ISearchResult> entries)
		{
			for (Match match = regex.Match(text); match.Success; match = match.NextMatch())
				entries.Add(CreateResult(match));
		}

		/// <summary>
		/// Ends a search pass: the next search starts again from StartOffset.
		/// </summary>
		public void ProcessResult(SearchStatus status)
		{
			StartOffset = startOffset;
		}

		private Match NextMatch()
		{
			if (position < 0 || position > text.Length)
				return null;
			Match match = regex.Match(text, position);
			return match.Success ? match : null;
		}

		private SearchResult CreateResult(Match match)
		{
			SearchResult result = new SearchResult(match.Index, match.Index + match.Length);
			int lineStart = text.LastIndexOf('\n', Math.Max(match.Index - 1, 0)) + 1;
			if (match.Index == 0)
				lineStart = 0;
			int lineEnd = text.IndexOf('\n', match.Index);
			result.MatchTextLine = text.Substring(lineStart, (lineEnd < 0 ? text.Length : lineEnd) - lineStart).TrimEnd('\r');
			return result;
		}
	}
}
