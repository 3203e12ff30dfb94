/*
 * Defines the search contract. An ITextSearchProvider hands out targets in sequence, with
 * GetSearchTarget first, GetNextTarget after it and null at the end. Each ISearchable target
 * carries out find, find-all, mark and replace. TextSearchOptions flags tune each call, and
 * FindReplaceOperations tells the caller which of these calls a target supports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Devart.SytaTor
{
	/// <summary>
	/// Search flags; each member means one thing.
	/// </summary>
	[Flags]
	public enum TextSearchOptions
	{
		/// <summary>
		/// The values are single bits, so they combine with OR, for example MatchCase |
		/// RegularExpression is 0x5, and a single flag is cleared with "&amp; ~", as ReplaceAll
		/// does with SearchReverse.
		/// </summary>
		None = 0,
		MatchCase = 0x1,
		MatchWholeWord = 0x2,
		RegularExpression = 0x4,
		SearchReverse = 0x8,
		SearchSelection = 0x10,
		WraparoundSearch = 0x20,
		SearchHidden = 0x40,
		Search = 0x80,
		MarkAll = 0x100,
		IncludeSubfolders = 0x200,
		FileNamesOnly = 0x400,
		KeepFilesOpen = 0x800,
		NotSearchRegionStarts = 0x1000,
		SearchSingleMatch = 0x2000
	}

	/// <summary>
	/// The operations a search target supports.
	/// </summary>
	[Flags]
	public enum FindReplaceOperations
	{
		/// <summary>
		/// Bits combine the same way; a target reports the union of the operations it supports.
		/// </summary>
		None = 0,
		Find = 0x1,
		FindAll = 0x2,
		Replace = 0x4,
		Mark = 0x8,
		GotoResult = 0x10
	}

	public enum SearchMode
	{
		Find,
		Replace,
		FindInFiles,
		ReplaceInFiles
	}

	/// <summary>
	/// The order is the order of the look-in list.
	/// </summary>
	public enum LookInPlace
	{
		CurrentDocument,
		CurrentWindow,
		Selection,
		AllOpenDocuments,
		CurrentProject,
		FilesOnDisk,
		None
	}

	/// <summary>
	/// The values are the indexes of the pattern kinds in the find control's list.
	/// </summary>
	public enum SearchPattern
	{
		/// <summary>
		/// Simple is -1 so that it matches no index in the list.
		/// </summary>
		Simple = -1,
		Regex = 0,
		Wildcard = 1
	}

	public enum SearchStatus
	{
		Found,
		NotFound,
		PassedEnd,
		Complete,
		NoMatches
	}

	public interface ITextSearchProvider
	{
		/// <summary>
		/// The property is write-only; a provider may ignore the value.
		/// </summary>
		string SearchFilter { set; }
		/// <summary>
		/// Returns the first target, or null when there is none.
		/// </summary>
		ITextSearchProvider GetSearchTarget();
		/// <summary>
		/// Returns the next target after the current one, or null once the sequence is done.
		/// </summary>
		ITextSearchProvider GetNextTarget();
	}

	public interface ITargetSelection
	{
		/// <summary>
		/// The selection in screen coordinates.
		/// </summary>
		Rectangle SelectionRectangle { get; }
		bool IsEmpty { get; }
		event EventHandler TargetSelectionChanged;
	}

	public interface ISearchResult
	{
		string Moniker { get; }
		string LocationInfo { get; set; }
		string MatchTextLine { get; set; }
	}

	public interface ITextAddress
	{
		int StartOffset { get; }
		/// <summary>
		/// Only the end offset can be changed; the start is fixed once the address exists.
		/// </summary>
		int EndOffset { get; set; }
		TextSpan TextSpan { get; set; }
	}

	public interface ISearchable
	{
		TextSearchOptions Options { get; set; }
		FindReplaceOperations SupportedOperations { get; }
		bool FirstSearch { get; set; }
		string DocumentMoniker { get; }
		string DocumentView { get; }
		string CurrentText { get; }
		ITargetSelection TargetSelection { get; }
		bool IsGutterVisible { get; }
		void Release();
		bool Find(string what, TextSearchOptions options, Regex expression);
		bool FindNext();
		bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results);
		int MarkAll(string what, TextSearchOptions options, Regex expression, bool clearPrevious);
		bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match);
		int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results);
		void GotoResult(ISearchResult searchResult);
		void ScrollUp();
	}
}
