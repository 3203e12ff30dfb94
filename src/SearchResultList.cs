/*
 * A list of search results that also keeps the query text that produced them, which GetQueryText
 * returns.
 */
using System.Collections.Generic;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class SearchResultList: List< ISearchResult >
{
	private string _text;
	/// <summary>
	/// Constructor
	/// </summary>
	public SearchResultList( string _text, List< ISearchResult > _result ): base( _result )
	{
		this._text = _text;
	}

	public string GetQueryText()
	{
		return _text;
	}
}
