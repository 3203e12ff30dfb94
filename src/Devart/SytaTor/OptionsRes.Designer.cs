namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the OptionsRes resources.
	/// </summary>
	internal class OptionsRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.OptionsRes", typeof(OptionsRes).Assembly);
				return resourceMan;
			}
		}

		internal static string DataEditorColorsOptions_label17Text { get { return ResourceManager.GetString("DataEditorColorsOptions_label17Text"); } }
		internal static string DataEditorColorsOptions_lbBackColorText { get { return ResourceManager.GetString("DataEditorColorsOptions_lbBackColorText"); } }
		internal static string DataEditorColorsOptions_lbForeColorText { get { return ResourceManager.GetString("DataEditorColorsOptions_lbForeColorText"); } }
		internal static string DataEditorColorsOptions_lbItemSampleText { get { return ResourceManager.GetString("DataEditorColorsOptions_lbItemSampleText"); } }
		internal static string DataEditorColorsOptions_lbSampleTextText { get { return ResourceManager.GetString("DataEditorColorsOptions_lbSampleTextText"); } }
		internal static string DataEditorColorsOptions_lbStyleText { get { return ResourceManager.GetString("DataEditorColorsOptions_lbStyleText"); } }
		internal static string DataEditorFormatOptions_lbDateFormatSettingsText { get { return ResourceManager.GetString("DataEditorFormatOptions_lbDateFormatSettingsText"); } }
		internal static string DataEditorFormatOptions_lbEditFormatText { get { return ResourceManager.GetString("DataEditorFormatOptions_lbEditFormatText"); } }
		internal static string DataEditorFormatOptions_lbPredefinedFormatsText { get { return ResourceManager.GetString("DataEditorFormatOptions_lbPredefinedFormatsText"); } }
		internal static string DataEditorFormatOptions_lbTestInputText { get { return ResourceManager.GetString("DataEditorFormatOptions_lbTestInputText"); } }
		internal static string DataEditorGeneralOptions_chkActivateDataText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkActivateDataText"); } }
		internal static string DataEditorGeneralOptions_chkAutoSearchModeText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkAutoSearchModeText"); } }
		internal static string DataEditorGeneralOptions_chkBestFitColumnsText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkBestFitColumnsText"); } }
		internal static string DataEditorGeneralOptions_chkCachedModeText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkCachedModeText"); } }
		internal static string DataEditorGeneralOptions_chkRedirectDataText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkRedirectDataText"); } }
		internal static string DataEditorGeneralOptions_chkShowDataViewText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkShowDataViewText"); } }
		internal static string DataEditorGeneralOptions_chkShowTableDataViewText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkShowTableDataViewText"); } }
		internal static string DataEditorGeneralOptions_chkUsePaginalModeText { get { return ResourceManager.GetString("DataEditorGeneralOptions_chkUsePaginalModeText"); } }
		internal static string DataEditorGeneralOptions_lbDataViewText { get { return ResourceManager.GetString("DataEditorGeneralOptions_lbDataViewText"); } }
		internal static string DataEditorGeneralOptions_lbPageSizeText { get { return ResourceManager.GetString("DataEditorGeneralOptions_lbPageSizeText"); } }
		internal static string DataEditorGeneralOptions_lbSettingsText { get { return ResourceManager.GetString("DataEditorGeneralOptions_lbSettingsText"); } }
		internal static string DataEditorPrintOptions_chkAutoWidthText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkAutoWidthText"); } }
		internal static string DataEditorPrintOptions_chkPrintCaptionsText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintCaptionsText"); } }
		internal static string DataEditorPrintOptions_chkPrintEmptyFiledsText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintEmptyFiledsText"); } }
		internal static string DataEditorPrintOptions_chkPrintFooterText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintFooterText"); } }
		internal static string DataEditorPrintOptions_chkPrintHeaderText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintHeaderText"); } }
		internal static string DataEditorPrintOptions_chkPrintHorLinesText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintHorLinesText"); } }
		internal static string DataEditorPrintOptions_chkPrintSelectedCardsText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintSelectedCardsText"); } }
		internal static string DataEditorPrintOptions_chkPrintVertLinesText { get { return ResourceManager.GetString("DataEditorPrintOptions_chkPrintVertLinesText"); } }
		internal static string DataEditorPrintOptions_label17Text { get { return ResourceManager.GetString("DataEditorPrintOptions_label17Text"); } }
		internal static string DataEditorPrintOptions_label1Text { get { return ResourceManager.GetString("DataEditorPrintOptions_label1Text"); } }
		internal static string DataEditorPrintOptions_label3Text { get { return ResourceManager.GetString("DataEditorPrintOptions_label3Text"); } }
		internal static string DiagramGeneralOptions_btDefaultsText { get { return ResourceManager.GetString("DiagramGeneralOptions_btDefaultsText"); } }
		internal static string DiagramGeneralOptions_chkEnableBackgroundText { get { return ResourceManager.GetString("DiagramGeneralOptions_chkEnableBackgroundText"); } }
		internal static string DiagramGeneralOptions_chkEnableGridSnapText { get { return ResourceManager.GetString("DiagramGeneralOptions_chkEnableGridSnapText"); } }
		internal static string DiagramGeneralOptions_chkEnableGridText { get { return ResourceManager.GetString("DiagramGeneralOptions_chkEnableGridText"); } }
		internal static string DiagramGeneralOptions_chkEnableShadowsText { get { return ResourceManager.GetString("DiagramGeneralOptions_chkEnableShadowsText"); } }
		internal static string DiagramGeneralOptions_edGridSizeText { get { return ResourceManager.GetString("DiagramGeneralOptions_edGridSizeText"); } }
		internal static string DiagramGeneralOptions_lbBackgroundColorText { get { return ResourceManager.GetString("DiagramGeneralOptions_lbBackgroundColorText"); } }
		internal static string DiagramGeneralOptions_lbGridSizeText { get { return ResourceManager.GetString("DiagramGeneralOptions_lbGridSizeText"); } }
		internal static string DiagramGeneralOptions_lbSettingsText { get { return ResourceManager.GetString("DiagramGeneralOptions_lbSettingsText"); } }
		internal static string EnvGeneralOptions_chkPinDocumentsByDefaultText { get { return ResourceManager.GetString("EnvGeneralOptions_chkPinDocumentsByDefaultText"); } }
		internal static string EnvGeneralOptions_chkPinDocumentsDbSourceObjectText { get { return ResourceManager.GetString("EnvGeneralOptions_chkPinDocumentsDbSourceObjectText"); } }
		internal static string EnvGeneralOptions_chkStopOnErrorText { get { return ResourceManager.GetString("EnvGeneralOptions_chkStopOnErrorText"); } }
		internal static string EnvGeneralOptions_label6Text { get { return ResourceManager.GetString("EnvGeneralOptions_label6Text"); } }
		internal static string EnvOutputOptions_chkInternalOperationsText { get { return ResourceManager.GetString("EnvOutputOptions_chkInternalOperationsText"); } }
		internal static string EnvOutputOptions_chkSchemaObjectsText { get { return ResourceManager.GetString("EnvOutputOptions_chkSchemaObjectsText"); } }
		internal static string EnvOutputOptions_chkShowEventTimeText { get { return ResourceManager.GetString("EnvOutputOptions_chkShowEventTimeText"); } }
		internal static string EnvOutputOptions_chkSqlDocumentText { get { return ResourceManager.GetString("EnvOutputOptions_chkSqlDocumentText"); } }
		internal static string EnvOutputOptions_chkTextDataViewText { get { return ResourceManager.GetString("EnvOutputOptions_chkTextDataViewText"); } }
		internal static string EnvOutputOptions_lbSettingsText { get { return ResourceManager.GetString("EnvOutputOptions_lbSettingsText"); } }
		internal static string EnvOutputOptions_lbSqlLogText { get { return ResourceManager.GetString("EnvOutputOptions_lbSqlLogText"); } }
		internal static string EnvShortcutOptions_btAssignText { get { return ResourceManager.GetString("EnvShortcutOptions_btAssignText"); } }
		internal static string EnvShortcutOptions_btRemoveText { get { return ResourceManager.GetString("EnvShortcutOptions_btRemoveText"); } }
		internal static string EnvShortcutOptions_btResetText { get { return ResourceManager.GetString("EnvShortcutOptions_btResetText"); } }
		internal static string EnvShortcutOptions_lbCommandSearchText { get { return ResourceManager.GetString("EnvShortcutOptions_lbCommandSearchText"); } }
		internal static string EnvShortcutOptions_lbContextText { get { return ResourceManager.GetString("EnvShortcutOptions_lbContextText"); } }
		internal static string EnvShortcutOptions_lbSchemeTextText { get { return ResourceManager.GetString("EnvShortcutOptions_lbSchemeTextText"); } }
		internal static string EnvShortcutOptions_lbSelectedText { get { return ResourceManager.GetString("EnvShortcutOptions_lbSelectedText"); } }
		internal static string EnvShortcutOptions_lbShortCutText { get { return ResourceManager.GetString("EnvShortcutOptions_lbShortCutText"); } }
		internal static string EnvShortcutOptions_lbUsedByText { get { return ResourceManager.GetString("EnvShortcutOptions_lbUsedByText"); } }
		internal static string OptionsForm_Text { get { return ResourceManager.GetString("OptionsForm_Text"); } }
		internal static string OptionsForm_btCancelText { get { return ResourceManager.GetString("OptionsForm_btCancelText"); } }
		internal static string OptionsForm_btHelpText { get { return ResourceManager.GetString("OptionsForm_btHelpText"); } }
		internal static string OptionsForm_btOKText { get { return ResourceManager.GetString("OptionsForm_btOKText"); } }
		internal static string OptionsForm_lbFailureMessageText { get { return ResourceManager.GetString("OptionsForm_lbFailureMessageText"); } }
		internal static string TextEditorAdvancedOptions_cbCollapseRegionsOnOpenText { get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbCollapseRegionsOnOpenText"); } }
		internal static string TextEditorAdvancedOptions_cbHighlightSelectsText { get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbHighlightSelectsText"); } }
		internal static string TextEditorAdvancedOptions_cbOuliningOnOpenText { get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbOuliningOnOpenText"); } }
		internal static string TextEditorAdvancedOptions_cbUnderlineSyntaxErrorsText { get { return ResourceManager.GetString("TextEditorAdvancedOptions_cbUnderlineSyntaxErrorsText"); } }
		internal static string TextEditorAdvancedOptions_lbOutliningText { get { return ResourceManager.GetString("TextEditorAdvancedOptions_lbOutliningText"); } }
		internal static string TextEditorAdvancedOptions_lbSyntaxText { get { return ResourceManager.GetString("TextEditorAdvancedOptions_lbSyntaxText"); } }
		internal static string TextEditorCompletionOptions_chkBreakLineText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkBreakLineText"); } }
		internal static string TextEditorCompletionOptions_chkLoadDbCompletionsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkLoadDbCompletionsText"); } }
		internal static string TextEditorCompletionOptions_chkSmartBuiltInsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartBuiltInsText"); } }
		internal static string TextEditorCompletionOptions_chkSmartIdentifiersText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartIdentifiersText"); } }
		internal static string TextEditorCompletionOptions_chkSmartKeywordsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartKeywordsText"); } }
		internal static string TextEditorCompletionOptions_chkSmartVarParamsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSmartVarParamsText"); } }
		internal static string TextEditorCompletionOptions_chkSortColumnsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSortColumnsText"); } }
		internal static string TextEditorCompletionOptions_chkSpaceCommitText { get { return ResourceManager.GetString("TextEditorCompletionOptions_chkSpaceCommitText"); } }
		internal static string TextEditorCompletionOptions_lbInsertOptionsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_lbInsertOptionsText"); } }
		internal static string TextEditorCompletionOptions_lbSettingsText { get { return ResourceManager.GetString("TextEditorCompletionOptions_lbSettingsText"); } }
		internal static string TextEditorCompletionOptions_lbSmartFormattingText { get { return ResourceManager.GetString("TextEditorCompletionOptions_lbSmartFormattingText"); } }
		internal static string TextEditorGeneralOptions_chkAutoListText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkAutoListText"); } }
		internal static string TextEditorGeneralOptions_chkBracketMatchingText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkBracketMatchingText"); } }
		internal static string TextEditorGeneralOptions_chkCharTypedText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkCharTypedText"); } }
		internal static string TextEditorGeneralOptions_chkHScrollText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkHScrollText"); } }
		internal static string TextEditorGeneralOptions_chkIndicatorMarginText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkIndicatorMarginText"); } }
		internal static string TextEditorGeneralOptions_chkLineNumbersText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkLineNumbersText"); } }
		internal static string TextEditorGeneralOptions_chkParameterInfoText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkParameterInfoText"); } }
		internal static string TextEditorGeneralOptions_chkQuickInfoText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkQuickInfoText"); } }
		internal static string TextEditorGeneralOptions_chkVScrollText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkVScrollText"); } }
		internal static string TextEditorGeneralOptions_chkVirtualWhitespaceText { get { return ResourceManager.GetString("TextEditorGeneralOptions_chkVirtualWhitespaceText"); } }
		internal static string TextEditorGeneralOptions_lbDisplayText { get { return ResourceManager.GetString("TextEditorGeneralOptions_lbDisplayText"); } }
		internal static string TextEditorGeneralOptions_lbSettingsText { get { return ResourceManager.GetString("TextEditorGeneralOptions_lbSettingsText"); } }
		internal static string TextEditorGeneralOptions_lbStatementCompletionText { get { return ResourceManager.GetString("TextEditorGeneralOptions_lbStatementCompletionText"); } }
		internal static string TextEditorTabsOptions_label2Text { get { return ResourceManager.GetString("TextEditorTabsOptions_label2Text"); } }
		internal static string TextEditorTabsOptions_label4Text { get { return ResourceManager.GetString("TextEditorTabsOptions_label4Text"); } }
		internal static string TextEditorTabsOptions_lbIndentSizeText { get { return ResourceManager.GetString("TextEditorTabsOptions_lbIndentSizeText"); } }
		internal static string TextEditorTabsOptions_lbTabSizeText { get { return ResourceManager.GetString("TextEditorTabsOptions_lbTabSizeText"); } }
		internal static string TextEditorTabsOptions_rbBlockIndentText { get { return ResourceManager.GetString("TextEditorTabsOptions_rbBlockIndentText"); } }
		internal static string TextEditorTabsOptions_rbInsertSpacesText { get { return ResourceManager.GetString("TextEditorTabsOptions_rbInsertSpacesText"); } }
		internal static string TextEditorTabsOptions_rbKeepTabsText { get { return ResourceManager.GetString("TextEditorTabsOptions_rbKeepTabsText"); } }
		internal static string TextEditorTabsOptions_rbNoneIndentText { get { return ResourceManager.GetString("TextEditorTabsOptions_rbNoneIndentText"); } }
		internal static string TextEditorTabsOptions_rbSmartIndentText { get { return ResourceManager.GetString("TextEditorTabsOptions_rbSmartIndentText"); } }
	}
}
