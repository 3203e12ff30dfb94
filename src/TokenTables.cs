/*
 * Four static tables mapping strings to integer codes. Each stays null until assigned.
 */
using System.Collections.Generic;

internal class TokenTables
{
	internal static Dictionary<string, int> KeywordCodes;
	internal static Dictionary<string, int> OperatorCodes;
	internal static Dictionary<string, int> FunctionCodes;
	internal static Dictionary<string, int> DataTypeCodes;
}
