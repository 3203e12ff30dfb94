namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the DocumentsRes resources.
	/// </summary>
	internal class DocumentsRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.DocumentsRes", typeof(DocumentsRes).Assembly);
				return resourceMan;
			}
		}

		internal static string ChooseFolderForm_Text { get { return ResourceManager.GetString("ChooseFolderForm_Text"); } }
		internal static string ChooseFolderForm_btnApplyText { get { return ResourceManager.GetString("ChooseFolderForm_btnApplyText"); } }
		internal static string ChooseFolderForm_btnCancelText { get { return ResourceManager.GetString("ChooseFolderForm_btnCancelText"); } }
		internal static string ChooseFolderForm_btnDeleteText { get { return ResourceManager.GetString("ChooseFolderForm_btnDeleteText"); } }
		internal static string ChooseFolderForm_btnOKText { get { return ResourceManager.GetString("ChooseFolderForm_btnOKText"); } }
		internal static string ChooseFolderForm_cbNamedFoldersText { get { return ResourceManager.GetString("ChooseFolderForm_cbNamedFoldersText"); } }
		internal static string ChooseFolderForm_gbAvailableFoldersText { get { return ResourceManager.GetString("ChooseFolderForm_gbAvailableFoldersText"); } }
		internal static string ChooseFolderForm_lbFolderSetText { get { return ResourceManager.GetString("ChooseFolderForm_lbFolderSetText"); } }
		internal static string ChooseFolderForm_lbSelectedFoldersText { get { return ResourceManager.GetString("ChooseFolderForm_lbSelectedFoldersText"); } }
		internal static string ChooseFolderForm_lbTextText { get { return ResourceManager.GetString("ChooseFolderForm_lbTextText"); } }
		internal static string FindReplaceControl_biFindCaption { get { return ResourceManager.GetString("FindReplaceControl_biFindCaption"); } }
		internal static string FindReplaceControl_biFindDescription { get { return ResourceManager.GetString("FindReplaceControl_biFindDescription"); } }
		internal static string FindReplaceControl_biFindInFilesCaption { get { return ResourceManager.GetString("FindReplaceControl_biFindInFilesCaption"); } }
		internal static string FindReplaceControl_biFindInFilesDescription { get { return ResourceManager.GetString("FindReplaceControl_biFindInFilesDescription"); } }
		internal static string FindReplaceControl_biRegexReplace_FindWhatCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_FindWhatCaption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE1Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE1Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE2Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE2Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE3Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE3Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE4Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE4Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE5Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE5Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE6Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE6Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE7Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE7Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE8Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE8Caption"); } }
		internal static string FindReplaceControl_biRegexReplace_TE9Caption { get { return ResourceManager.GetString("FindReplaceControl_biRegexReplace_TE9Caption"); } }
		internal static string FindReplaceControl_biRegex_AnyOneCharacterInTheSetCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_AnyOneCharacterInTheSetCaption"); } }
		internal static string FindReplaceControl_biRegex_AnyOneCharacterNotInTheSetCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_AnyOneCharacterNotInTheSetCaption"); } }
		internal static string FindReplaceControl_biRegex_AnySingleCharacterCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_AnySingleCharacterCaption"); } }
		internal static string FindReplaceControl_biRegex_BeginningOfLineCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_BeginningOfLineCaption"); } }
		internal static string FindReplaceControl_biRegex_BeginningOfWordCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_BeginningOfWordCaption"); } }
		internal static string FindReplaceControl_biRegex_ESCCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_ESCCaption"); } }
		internal static string FindReplaceControl_biRegex_EndOfLineCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_EndOfLineCaption"); } }
		internal static string FindReplaceControl_biRegex_EndOfWordCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_EndOfWordCaption"); } }
		internal static string FindReplaceControl_biRegex_IdentifierCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_IdentifierCaption"); } }
		internal static string FindReplaceControl_biRegex_IntegerCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_IntegerCaption"); } }
		internal static string FindReplaceControl_biRegex_LineBreakCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_LineBreakCaption"); } }
		internal static string FindReplaceControl_biRegex_OneOrMoreCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_OneOrMoreCaption"); } }
		internal static string FindReplaceControl_biRegex_OrCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_OrCaption"); } }
		internal static string FindReplaceControl_biRegex_QuotedStringCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_QuotedStringCaption"); } }
		internal static string FindReplaceControl_biRegex_SpaceOrTabCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_SpaceOrTabCaption"); } }
		internal static string FindReplaceControl_biRegex_TagExpressionCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_TagExpressionCaption"); } }
		internal static string FindReplaceControl_biRegex_ZeroOrMoreCaption { get { return ResourceManager.GetString("FindReplaceControl_biRegex_ZeroOrMoreCaption"); } }
		internal static string FindReplaceControl_biReplaceCaption { get { return ResourceManager.GetString("FindReplaceControl_biReplaceCaption"); } }
		internal static string FindReplaceControl_biReplaceDescription { get { return ResourceManager.GetString("FindReplaceControl_biReplaceDescription"); } }
		internal static string FindReplaceControl_biReplaceInFilesCaption { get { return ResourceManager.GetString("FindReplaceControl_biReplaceInFilesCaption"); } }
		internal static string FindReplaceControl_biReplaceInFilesDescription { get { return ResourceManager.GetString("FindReplaceControl_biReplaceInFilesDescription"); } }
		internal static string FindReplaceControl_biWC_AnyCharacterCaption { get { return ResourceManager.GetString("FindReplaceControl_biWC_AnyCharacterCaption"); } }
		internal static string FindReplaceControl_biWC_AnyOneCharacterInTheSetCaption { get { return ResourceManager.GetString("FindReplaceControl_biWC_AnyOneCharacterInTheSetCaption"); } }
		internal static string FindReplaceControl_biWC_AnyOneCharacterNotInTheSetCaption { get { return ResourceManager.GetString("FindReplaceControl_biWC_AnyOneCharacterNotInTheSetCaption"); } }
		internal static string FindReplaceControl_biWC_AnySingleCharacterCaption { get { return ResourceManager.GetString("FindReplaceControl_biWC_AnySingleCharacterCaption"); } }
		internal static string FindReplaceControl_biWC_AnySingleDigitCaption { get { return ResourceManager.GetString("FindReplaceControl_biWC_AnySingleDigitCaption"); } }
		internal static string FindReplaceControl_biWC_ESCCaption { get { return ResourceManager.GetString("FindReplaceControl_biWC_ESCCaption"); } }
		internal static string FindReplaceControl_btnChooseFolderText { get { return ResourceManager.GetString("FindReplaceControl_btnChooseFolderText"); } }
		internal static string FindReplaceControl_btnFindAllText { get { return ResourceManager.GetString("FindReplaceControl_btnFindAllText"); } }
		internal static string FindReplaceControl_btnFindText { get { return ResourceManager.GetString("FindReplaceControl_btnFindText"); } }
		internal static string FindReplaceControl_btnMarkText { get { return ResourceManager.GetString("FindReplaceControl_btnMarkText"); } }
		internal static string FindReplaceControl_btnPatternListFindText { get { return ResourceManager.GetString("FindReplaceControl_btnPatternListFindText"); } }
		internal static string FindReplaceControl_btnPatternListReplaceText { get { return ResourceManager.GetString("FindReplaceControl_btnPatternListReplaceText"); } }
		internal static string FindReplaceControl_btnReplaceAllText { get { return ResourceManager.GetString("FindReplaceControl_btnReplaceAllText"); } }
		internal static string FindReplaceControl_btnReplaceText { get { return ResourceManager.GetString("FindReplaceControl_btnReplaceText"); } }
		internal static string FindReplaceControl_chkCaseText { get { return ResourceManager.GetString("FindReplaceControl_chkCaseText"); } }
		internal static string FindReplaceControl_chkFileNamesOnlyText { get { return ResourceManager.GetString("FindReplaceControl_chkFileNamesOnlyText"); } }
		internal static string FindReplaceControl_chkIncludeSubFoldersText { get { return ResourceManager.GetString("FindReplaceControl_chkIncludeSubFoldersText"); } }
		internal static string FindReplaceControl_chkKeepOpenText { get { return ResourceManager.GetString("FindReplaceControl_chkKeepOpenText"); } }
		internal static string FindReplaceControl_chkSearchHiddenText { get { return ResourceManager.GetString("FindReplaceControl_chkSearchHiddenText"); } }
		internal static string FindReplaceControl_chkSearchUpText { get { return ResourceManager.GetString("FindReplaceControl_chkSearchUpText"); } }
		internal static string FindReplaceControl_chkUseText { get { return ResourceManager.GetString("FindReplaceControl_chkUseText"); } }
		internal static string FindReplaceControl_chkWordText { get { return ResourceManager.GetString("FindReplaceControl_chkWordText"); } }
		internal static string FindReplaceControl_exFindOptionsText { get { return ResourceManager.GetString("FindReplaceControl_exFindOptionsText"); } }
		internal static string FindReplaceControl_exResultOptionsText { get { return ResourceManager.GetString("FindReplaceControl_exResultOptionsText"); } }
		internal static string FindReplaceControl_lbFileTypesText { get { return ResourceManager.GetString("FindReplaceControl_lbFileTypesText"); } }
		internal static string FindReplaceControl_lbFindText { get { return ResourceManager.GetString("FindReplaceControl_lbFindText"); } }
		internal static string FindReplaceControl_lbLookInText { get { return ResourceManager.GetString("FindReplaceControl_lbLookInText"); } }
		internal static string FindReplaceControl_lbReplaceText { get { return ResourceManager.GetString("FindReplaceControl_lbReplaceText"); } }
		internal static string QueryResultsForm_Text { get { return ResourceManager.GetString("QueryResultsForm_Text"); } }
		internal static string QueryResultsForm_btCloseText { get { return ResourceManager.GetString("QueryResultsForm_btCloseText"); } }
	}
}
