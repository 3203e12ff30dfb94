/*
 * Turns a search string written in a token syntax (such as :i, :q, :b, { }, < and >) into .NET
 * regular expression text, and rewrites \N back-references in replacement text into .NET ${N}
 * form. TranslatePattern walks the input once, asks CharIndex which token starts at each position,
 * and swaps each token for its pattern from _charMap or a fixed string. Characters that start no
 * token are copied unchanged. TranslatePattern also counts the { } groups, and
 * ConvertBackReferences takes a highest group number and drops any reference above it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal static class WildcardRegex
{
	public const int HighBitFlag = 32768;

	// Token indexes for the GetTokenStrings array
	public const int TokenStar = 0;
	public const int TokenDot = 1;
	public const int TokenQuestion = 2;
	public const int TokenHash = 3;
	public const int TokenCaret = 4;
	public const int TokenLessThan = 5;
	public const int TokenCloseParen = 6;
	public const int TokenCloseBracket = 7;
	public const int TokenCloseBrace = 8;
	public const int EndAnchor = 9;
	public const int TokenGreaterThan = 10;
	public const int TokenBackslash = 11;
	public const int TokenIdentifier = 12;
	public const int TokenNumber = 13;
	public const int TokenNewLine = 14;
	public const int TokenPlus = 15;
	public const int TokenOpenBracket = 16;
	public const int TokenNegatedBracket = 17;
	public const int TokenExclusionBracket = 18;
	public const int TokenOpenParen = 19;
	public const int TokenOpenBrace = 20;
	public const int TokenPipe = 21;
	public const int TokenStringLiteral = 22;
	public const int TokenWhitespace = 23;
	public const int TokenAsterisk = 24;

	private const int MaxGroupCount = 9;

	/// <summary>
	/// Regex text for translated tokens, keyed by their Token index and filled once by the static
	/// constructor.
	/// </summary>
	private static Hashtable _charMap = new Hashtable();
	private static string[] _charInfos = {
							"*", 
							".", 
							"?", 
							"#", 
							"^", 
							"<", 
							")", 
							"]", 
							"}", 
							"$", 
							">", 
							"\\", 
							":i", 
							":z", 
							"\\n", 
							"+", 
							"[", 
							"[^", 
							"[!", 
							"(", 
							"{", 
							"|", 
							":q", 
							":b", 
							"*" };

	private static string _octalAllowedChars = "pPwWsSdD";
	/// <summary>
	/// This is a verbatim string, so the trailing \t is two characters, a backslash and 't'. An
	/// escape before any of these characters is kept, so "\." stays "\." and "\\" stays "\\".
	/// </summary>
	private static string _specialChars = @".$^{[(|)*+?\t";

	static WildcardRegex()
	{
		_charMap.Add(TokenLessThan, @"\b");
		// "$" matches a line break of either style, or the end of input.
		_charMap.Add(EndAnchor, @"(?:\r\n|\n|$)");
		_charMap.Add(TokenGreaterThan, @"\b");
		_charMap.Add(TokenNewLine, @"\r\n");
		_charMap.Add(TokenIdentifier, @"[a-zA-Z_$][a-zA-Z0-9_$]*");
		// A run quoted with double or single quotes that contains no quote of the same kind.
		_charMap.Add(TokenStringLiteral, @"(?:""[^""]*""|'[^']*')");
		_charMap.Add(TokenWhitespace, @"\s");
		_charMap.Add(TokenNumber, @"[0-9]+");
		// A single backslash; TranslatePattern uses its length of 1 to find the escaped character.
		_charMap.Add(TokenBackslash, @"\");
	}

	#region Internal methods

	/// <summary>
	/// Returns the static array itself, so a caller that changes it also changes what CharIndex and
	/// TranslatePattern see.
	/// </summary>
	public static string[] GetTokenStrings()
	{
		return _charInfos;
	}

	/// <summary>
	/// Example: "{:i}$" translates to "([a-zA-Z_$][a-zA-Z0-9_$]*)(?:\r\n|\n|$)" with groupCount 1.
	/// "{" becomes "(", ":i" becomes the identifier pattern with i skipping its second character,
	/// "}" becomes ")", and "$" becomes the line-end group.
	/// </summary>
	public static string TranslatePattern(string searchText, out int groupCount)
	{
		int charIndex;
		int currentGroupDelta = 0;
		groupCount = 0;
		StringBuilder builder = new StringBuilder(string.Empty);
		for (int i = 0; i < searchText.Length; i++)
		{
			if ((charIndex = CharIndex(searchText.Substring(i))) != -1)
			{
				switch (charIndex)
				{
					case TokenBackslash:
						int nextCharIndex = i + ((string)_charMap[TokenBackslash]).Length;

						// A trailing backslash adds nothing to the output.
						if (nextCharIndex >= searchText.Length)
							continue;

						if (_octalAllowedChars.IndexOf(searchText[nextCharIndex]) >= 0)
						{
							builder.Append(searchText[nextCharIndex]);
							i = nextCharIndex;
							continue;
						}
						else if (_specialChars.IndexOf(searchText[nextCharIndex]) >= 0)
						{
							// Keeps both the backslash and the character, for example "\." or
							// "\t".
							builder.Append(searchText.Substring(i, nextCharIndex - i + 1));
							i = nextCharIndex;
							continue;
						}
						// A backslash before any other character is dropped and that character is
						// kept as a literal, as i then moves past the escaped character.
						builder.Append(Regex.Escape(searchText[nextCharIndex].ToString()));
						i = nextCharIndex;
						continue;

					case TokenLessThan:
						builder.Append((string)_charMap[charIndex]);

						// A "<" at the very end also requires a non-space character, so "ab<"
						// gives "ab\b\S".
						if ((i + _charInfos[charIndex].Length) == searchText.Length)
							builder.Append(@"\S");

						i += _charInfos[charIndex].Length - 1;
						continue;

					case EndAnchor:
						builder.Append((string)_charMap[charIndex]);
						i += _charInfos[charIndex].Length - 1;
						continue;

					case TokenGreaterThan:
						// A ">" at the very start gets \S before the boundary, so ">ab" gives
						// "\S\bab".
						if (i == 0)
							builder.Append(@"\S");

						builder.Append((string)_charMap[charIndex]);
						i += _charInfos[charIndex].Length - 1;
						continue;

					case TokenCloseBrace:
						builder.Append(_charInfos[TokenCloseParen]);
						// currentGroupDelta tracks opens minus closes and groupCount counts opens;
						// both are checked after the loop.
						currentGroupDelta--;
						continue;

					case TokenOpenBrace:
						groupCount++;
						builder.Append(_charInfos[TokenOpenParen]);
						currentGroupDelta++;
						continue;
				}

				// Tokens with a _charMap entry not handled above, for example ":b" to "\s" and
				// backslash-n to "\r\n". The i step skips the rest of a two-character token.
				builder.Append((string)_charMap[charIndex]);
				i += (_charInfos[charIndex]).Length - 1;
				continue;
			}
			// Characters such as * . ? + [ ] ( ) | that start no token are copied, so they keep
			// their regex meaning.
			builder.Append(searchText[i]);
		}

		// Rejected when the counts of { and } differ, when the output is empty (for example input
		// that is only a trailing backslash), or when there are more than 9 groups. An error is
		// shown before the throw.
		if (currentGroupDelta != 0 || builder.Length <= 0 || groupCount > MaxGroupCount)
		{
			ServiceManager.Messages.ShowError(null, ErrorsRes.InvalidRegex, searchText);
			throw new OperationAbortedException();
		}

		return builder.ToString();
	}

	/// <summary>
	/// Reads one digit after a backslash: "\1" gives "${1}" when 1 &lt;= maxGroupNumber, otherwise
	/// both characters are dropped, so "a\2b" with a maximum of 1 gives "ab". A backslash that no
	/// digit follows is copied.
	/// </summary>
	public static string ConvertBackReferences(string replaceWith,	int maxGroupNumber)
	{
		StringBuilder result = new StringBuilder(replaceWith.Length);
		for (int i = 0; i < replaceWith.Length; i++)
		{
			if (replaceWith[i] == '\\' && (i + 1 < replaceWith.Length) && Char.IsDigit(replaceWith[i + 1]))
			{
				i = i + 1;
				int groupNumber = Int32.Parse(replaceWith[i].ToString(), CultureInfo.CurrentCulture);

				if (groupNumber <= maxGroupNumber)
					result.Append(string.Format(CultureInfo.CurrentCulture, "${{{0}}}", replaceWith[i]));
			}
			else
			{
				result.Append(replaceWith[i]);
			}
		}
		return result.ToString();
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Returns the index of the token the given text starts with, or -1 if there is none.
	/// </summary>
	private static int CharIndex(string text)
	{
		// Backslash-n is tested before the lone backslash, so it becomes a newline token rather
		// than an escaped 'n'. Only these eleven tokens are recognized.
		if (text.StartsWith(_charInfos[TokenLessThan])) 
			return TokenLessThan;
		else if (text.StartsWith(_charInfos[EndAnchor])) 
			return EndAnchor;
		else if (text.StartsWith(_charInfos[TokenGreaterThan])) 
			return TokenGreaterThan;
		else if (text.StartsWith(_charInfos[TokenNewLine])) 
			return TokenNewLine;
		else if (text.StartsWith(_charInfos[TokenIdentifier])) 
			return TokenIdentifier;
		else if (text.StartsWith(_charInfos[TokenNumber])) 
			return TokenNumber;
		else if (text.StartsWith(_charInfos[TokenStringLiteral])) 
			return TokenStringLiteral;
		else if (text.StartsWith(_charInfos[TokenWhitespace])) 
			return TokenWhitespace;
		else if (text.StartsWith(_charInfos[TokenBackslash]))
			return TokenBackslash;
		else if (text.StartsWith(_charInfos[TokenOpenBrace])) 
			return TokenOpenBrace;
		else if (text.StartsWith(_charInfos[TokenCloseBrace])) 
			return TokenCloseBrace;
		// The caller then copies the current character unchanged.
		return -1;
	}

	#endregion
}
