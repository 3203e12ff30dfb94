/*
 * Holds a set of boolean language-editing settings, each marked Persistent and given a
 * DefaultValue that matches its field initializer. The advanced text editor options page edits
 * four of them: OutliningOnFileOpen, CollapseRegions, HighlightSelects and UnderlineSyntaxErrors.
 */
using System.ComponentModel;

namespace Devart.SytaTor
{
	internal sealed class LanguageOptionGroup : OptionGroup
	{
		#region Fields
		/// <summary>
		/// Keep each DefaultValue equal to its initializer, since the two separately state the same
		/// default.
		/// </summary>
		[DefaultValue(true), Persistent]
		public bool LoadDbCompletions = true;
		[DefaultValue(true), Persistent]
		public bool SortColumns = true;
		[DefaultValue(false), Persistent]
		public bool CommittedBySpace = false;
		[DefaultValue(true), Persistent]
		public bool BreakAfterCommit = true;
		[DefaultValue(true), Persistent]
		public bool CollapseRegions = true;
		[DefaultValue(true), Persistent]
		public bool OutliningOnFileOpen = true;
		[DefaultValue(true), Persistent]
		public bool HighlightSelects = true;
		[DefaultValue(true), Persistent]
		public bool UnderlineSyntaxErrors = true;
		[DefaultValue(false), Persistent]
		public bool SmartKeywords = false;
		[DefaultValue(false), Persistent]
		public bool SmartBuiltins = false;
		[DefaultValue(true), Persistent]
		public bool SmartIdentifiers = true;
		[DefaultValue(false), Persistent]
		public bool SmartVariableAndParameters = false;
		#endregion
	}
}
