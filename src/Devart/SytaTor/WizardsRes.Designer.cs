namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the WizardsRes resources.
	/// </summary>
	internal class WizardsRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.WizardsRes", typeof(WizardsRes).Assembly);
				return resourceMan;
			}
		}

		internal static string AccessOptionsPage_btBrowseFileText { get { return ResourceManager.GetString("AccessOptionsPage_btBrowseFileText"); } }
		internal static string AccessOptionsPage_lbDescriptionText { get { return ResourceManager.GetString("AccessOptionsPage_lbDescriptionText"); } }
		internal static string AccessOptionsPage_lbFileNameText { get { return ResourceManager.GetString("AccessOptionsPage_lbFileNameText"); } }
		internal static string AccessOptionsPage_lbPasswordText { get { return ResourceManager.GetString("AccessOptionsPage_lbPasswordText"); } }
		internal static string ChooseItemsPage_btnAddText { get { return ResourceManager.GetString("ChooseItemsPage_btnAddText"); } }
		internal static string ChooseItemsPage_btnRemoveText { get { return ResourceManager.GetString("ChooseItemsPage_btnRemoveText"); } }
		internal static string ChooseItemsPage_chkKeepOpenText { get { return ResourceManager.GetString("ChooseItemsPage_chkKeepOpenText"); } }
		internal static string ChooseItemsPage_chkSubFoldersText { get { return ResourceManager.GetString("ChooseItemsPage_chkSubFoldersText"); } }
		internal static string ChooseItemsPage_lbFileMaskText { get { return ResourceManager.GetString("ChooseItemsPage_lbFileMaskText"); } }
		internal static string ChooseSourcePage_lbDirectoryModeDescriptionText { get { return ResourceManager.GetString("ChooseSourcePage_lbDirectoryModeDescriptionText"); } }
		internal static string ChooseSourcePage_lbFileModeDescriptionText { get { return ResourceManager.GetString("ChooseSourcePage_lbFileModeDescriptionText"); } }
		internal static string ChooseSourcePage_rbDirectoriesText { get { return ResourceManager.GetString("ChooseSourcePage_rbDirectoriesText"); } }
		internal static string ChooseSourcePage_rbFilesText { get { return ResourceManager.GetString("ChooseSourcePage_rbFilesText"); } }
		internal static string CsvOptionsPage_chShowTableHeaderText { get { return ResourceManager.GetString("CsvOptionsPage_chShowTableHeaderText"); } }
		internal static string CsvOptionsPage_chUseUnicodeText { get { return ResourceManager.GetString("CsvOptionsPage_chUseUnicodeText"); } }
		internal static string CsvOptionsPage_lbColumnSeparatorText { get { return ResourceManager.GetString("CsvOptionsPage_lbColumnSeparatorText"); } }
		internal static string CsvOptionsPage_lbCommentText { get { return ResourceManager.GetString("CsvOptionsPage_lbCommentText"); } }
		internal static string CsvOptionsPage_lbQuoteStringText { get { return ResourceManager.GetString("CsvOptionsPage_lbQuoteStringText"); } }
		internal static string DdlOptionsPage_chkSaveAsDefaultText { get { return ResourceManager.GetString("DdlOptionsPage_chkSaveAsDefaultText"); } }
		internal static string ExcelOptionsPage_lbBorderWidthText { get { return ResourceManager.GetString("ExcelOptionsPage_lbBorderWidthText"); } }
		internal static string ExportColumnsPage_lbBooleanText { get { return ResourceManager.GetString("ExportColumnsPage_lbBooleanText"); } }
		internal static string ExportColumnsPage_lbCurrencyText { get { return ResourceManager.GetString("ExportColumnsPage_lbCurrencyText"); } }
		internal static string ExportColumnsPage_lbDateText { get { return ResourceManager.GetString("ExportColumnsPage_lbDateText"); } }
		internal static string ExportColumnsPage_lbDateTimeText { get { return ResourceManager.GetString("ExportColumnsPage_lbDateTimeText"); } }
		internal static string ExportColumnsPage_lbFloatText { get { return ResourceManager.GetString("ExportColumnsPage_lbFloatText"); } }
		internal static string ExportColumnsPage_lbIntegerText { get { return ResourceManager.GetString("ExportColumnsPage_lbIntegerText"); } }
		internal static string ExportColumnsPage_lbNullStringText { get { return ResourceManager.GetString("ExportColumnsPage_lbNullStringText"); } }
		internal static string ExportColumnsPage_lbTimeText { get { return ResourceManager.GetString("ExportColumnsPage_lbTimeText"); } }
		internal static string ExportColumnsPage_tpColumnsTitle { get { return ResourceManager.GetString("ExportColumnsPage_tpColumnsTitle"); } }
		internal static string ExportColumnsPage_tpFormatsTitle { get { return ResourceManager.GetString("ExportColumnsPage_tpFormatsTitle"); } }
		internal static string ExportRangePage_btAllText { get { return ResourceManager.GetString("ExportRangePage_btAllText"); } }
		internal static string ExportRangePage_btRangeText { get { return ResourceManager.GetString("ExportRangePage_btRangeText"); } }
		internal static string ExportRangePage_btSelectedText { get { return ResourceManager.GetString("ExportRangePage_btSelectedText"); } }
		internal static string ExportRangePage_btTempFileText { get { return ResourceManager.GetString("ExportRangePage_btTempFileText"); } }
		internal static string ExportRangePage_lbCountText { get { return ResourceManager.GetString("ExportRangePage_lbCountText"); } }
		internal static string ExportRangePage_lbStartText { get { return ResourceManager.GetString("ExportRangePage_lbStartText"); } }
		internal static string ExportRangePage_lbTemplateText { get { return ResourceManager.GetString("ExportRangePage_lbTemplateText"); } }
		internal static string FileFormatPage_btBrowseFileText { get { return ResourceManager.GetString("FileFormatPage_btBrowseFileText"); } }
		internal static string FileFormatPage_btBrowseTemplateText { get { return ResourceManager.GetString("FileFormatPage_btBrowseTemplateText"); } }
		internal static string FileFormatPage_gbFormatsText { get { return ResourceManager.GetString("FileFormatPage_gbFormatsText"); } }
		internal static string FileFormatPage_lbFileNameText { get { return ResourceManager.GetString("FileFormatPage_lbFileNameText"); } }
		internal static string FileFormatPage_lbLoadTemplateText { get { return ResourceManager.GetString("FileFormatPage_lbLoadTemplateText"); } }
		internal static string FileFormatPage_rbAccessText { get { return ResourceManager.GetString("FileFormatPage_rbAccessText"); } }
		internal static string FileFormatPage_rbCsvText { get { return ResourceManager.GetString("FileFormatPage_rbCsvText"); } }
		internal static string FileFormatPage_rbDbfText { get { return ResourceManager.GetString("FileFormatPage_rbDbfText"); } }
		internal static string FileFormatPage_rbExcelText { get { return ResourceManager.GetString("FileFormatPage_rbExcelText"); } }
		internal static string FileFormatPage_rbHtmlText { get { return ResourceManager.GetString("FileFormatPage_rbHtmlText"); } }
		internal static string FileFormatPage_rbOdbcText { get { return ResourceManager.GetString("FileFormatPage_rbOdbcText"); } }
		internal static string FileFormatPage_rbPdfText { get { return ResourceManager.GetString("FileFormatPage_rbPdfText"); } }
		internal static string FileFormatPage_rbRtfText { get { return ResourceManager.GetString("FileFormatPage_rbRtfText"); } }
		internal static string FileFormatPage_rbTextText { get { return ResourceManager.GetString("FileFormatPage_rbTextText"); } }
		internal static string FileFormatPage_rbXmlText { get { return ResourceManager.GetString("FileFormatPage_rbXmlText"); } }
		internal static string FormatterAlertWindow_Text { get { return ResourceManager.GetString("FormatterAlertWindow_Text"); } }
		internal static string FormatterAlertWindow_btnNoText { get { return ResourceManager.GetString("FormatterAlertWindow_btnNoText"); } }
		internal static string FormatterAlertWindow_btnYesText { get { return ResourceManager.GetString("FormatterAlertWindow_btnYesText"); } }
		internal static string FormatterAlertWindow_chkKeepOpenText { get { return ResourceManager.GetString("FormatterAlertWindow_chkKeepOpenText"); } }
		internal static string FormatterAlertWindow_chkShowMessageText { get { return ResourceManager.GetString("FormatterAlertWindow_chkShowMessageText"); } }
		internal static string FormatterAlertWindow_lbText1Text { get { return ResourceManager.GetString("FormatterAlertWindow_lbText1Text"); } }
		internal static string FormatterAlertWindow_lbText2Text { get { return ResourceManager.GetString("FormatterAlertWindow_lbText2Text"); } }
		internal static string FormatterAlertWindow_lbText3Text { get { return ResourceManager.GetString("FormatterAlertWindow_lbText3Text"); } }
		internal static string GraphicsBaseOptionsPage_btHeaderFontText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_btHeaderFontText"); } }
		internal static string GraphicsBaseOptionsPage_btRowFontText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_btRowFontText"); } }
		internal static string GraphicsBaseOptionsPage_gbBordersText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_gbBordersText"); } }
		internal static string GraphicsBaseOptionsPage_gbHeaderText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_gbHeaderText"); } }
		internal static string GraphicsBaseOptionsPage_gbPreviewText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_gbPreviewText"); } }
		internal static string GraphicsBaseOptionsPage_gbRowsText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_gbRowsText"); } }
		internal static string GraphicsBaseOptionsPage_lbBorderColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbBorderColorText"); } }
		internal static string GraphicsBaseOptionsPage_lbBorderWidthText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbBorderWidthText"); } }
		internal static string GraphicsBaseOptionsPage_lbHeaderBackColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbHeaderBackColorText"); } }
		internal static string GraphicsBaseOptionsPage_lbHeaderTextColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbHeaderTextColorText"); } }
		internal static string GraphicsBaseOptionsPage_lbRowAltBackColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbRowAltBackColorText"); } }
		internal static string GraphicsBaseOptionsPage_lbRowAltTextColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbRowAltTextColorText"); } }
		internal static string GraphicsBaseOptionsPage_lbRowBackColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbRowBackColorText"); } }
		internal static string GraphicsBaseOptionsPage_lbRowTextColorText { get { return ResourceManager.GetString("GraphicsBaseOptionsPage_lbRowTextColorText"); } }
		internal static string ObjectSelectPage_chkShowAllText { get { return ResourceManager.GetString("ObjectSelectPage_chkShowAllText"); } }
		internal static string OdbcOptionsPage_bnBuildText { get { return ResourceManager.GetString("OdbcOptionsPage_bnBuildText"); } }
		internal static string OdbcOptionsPage_bnRefreshText { get { return ResourceManager.GetString("OdbcOptionsPage_bnRefreshText"); } }
		internal static string OdbcOptionsPage_bnTestConnectionText { get { return ResourceManager.GetString("OdbcOptionsPage_bnTestConnectionText"); } }
		internal static string OdbcOptionsPage_gbLoginText { get { return ResourceManager.GetString("OdbcOptionsPage_gbLoginText"); } }
		internal static string OdbcOptionsPage_gbSpecificationText { get { return ResourceManager.GetString("OdbcOptionsPage_gbSpecificationText"); } }
		internal static string OdbcOptionsPage_lbNameText { get { return ResourceManager.GetString("OdbcOptionsPage_lbNameText"); } }
		internal static string OdbcOptionsPage_lbPasswordText { get { return ResourceManager.GetString("OdbcOptionsPage_lbPasswordText"); } }
		internal static string OdbcOptionsPage_rbConnectionStringText { get { return ResourceManager.GetString("OdbcOptionsPage_rbConnectionStringText"); } }
		internal static string OdbcOptionsPage_rbSystemText { get { return ResourceManager.GetString("OdbcOptionsPage_rbSystemText"); } }
		internal static string PrintOptionsPage_chkRepeateHeaderText { get { return ResourceManager.GetString("PrintOptionsPage_chkRepeateHeaderText"); } }
		internal static string PrintOptionsPage_gbFooterHeaderText { get { return ResourceManager.GetString("PrintOptionsPage_gbFooterHeaderText"); } }
		internal static string PrintOptionsPage_gbMarginsText { get { return ResourceManager.GetString("PrintOptionsPage_gbMarginsText"); } }
		internal static string PrintOptionsPage_gbOrientationText { get { return ResourceManager.GetString("PrintOptionsPage_gbOrientationText"); } }
		internal static string PrintOptionsPage_gbPreviewText { get { return ResourceManager.GetString("PrintOptionsPage_gbPreviewText"); } }
		internal static string PrintOptionsPage_lbBottomText { get { return ResourceManager.GetString("PrintOptionsPage_lbBottomText"); } }
		internal static string PrintOptionsPage_lbFooterText { get { return ResourceManager.GetString("PrintOptionsPage_lbFooterText"); } }
		internal static string PrintOptionsPage_lbHeaderText { get { return ResourceManager.GetString("PrintOptionsPage_lbHeaderText"); } }
		internal static string PrintOptionsPage_lbLeftText { get { return ResourceManager.GetString("PrintOptionsPage_lbLeftText"); } }
		internal static string PrintOptionsPage_lbPageSizeText { get { return ResourceManager.GetString("PrintOptionsPage_lbPageSizeText"); } }
		internal static string PrintOptionsPage_lbRightText { get { return ResourceManager.GetString("PrintOptionsPage_lbRightText"); } }
		internal static string PrintOptionsPage_lbTopText { get { return ResourceManager.GetString("PrintOptionsPage_lbTopText"); } }
		internal static string PrintOptionsPage_rbLandscapeText { get { return ResourceManager.GetString("PrintOptionsPage_rbLandscapeText"); } }
		internal static string PrintOptionsPage_rbPortraitText { get { return ResourceManager.GetString("PrintOptionsPage_rbPortraitText"); } }
		internal static string RtfOptionsPage_chkUseUnicodeText { get { return ResourceManager.GetString("RtfOptionsPage_chkUseUnicodeText"); } }
		internal static string TextOptionsPage_chShowGridText { get { return ResourceManager.GetString("TextOptionsPage_chShowGridText"); } }
		internal static string TextOptionsPage_chShowTableHeaderText { get { return ResourceManager.GetString("TextOptionsPage_chShowTableHeaderText"); } }
		internal static string TextOptionsPage_chUseUnicodeText { get { return ResourceManager.GetString("TextOptionsPage_chUseUnicodeText"); } }
		internal static string TextOptionsPage_gbTabText { get { return ResourceManager.GetString("TextOptionsPage_gbTabText"); } }
		internal static string TextOptionsPage_lbColumnLengthText { get { return ResourceManager.GetString("TextOptionsPage_lbColumnLengthText"); } }
		internal static string TextOptionsPage_lbHorizontalHeaderText { get { return ResourceManager.GetString("TextOptionsPage_lbHorizontalHeaderText"); } }
		internal static string TextOptionsPage_lbHorizontalText { get { return ResourceManager.GetString("TextOptionsPage_lbHorizontalText"); } }
		internal static string TextOptionsPage_lbSampleText { get { return ResourceManager.GetString("TextOptionsPage_lbSampleText"); } }
		internal static string TextOptionsPage_lbTextAlignmentText { get { return ResourceManager.GetString("TextOptionsPage_lbTextAlignmentText"); } }
		internal static string TextOptionsPage_lbVerticalHeaderText { get { return ResourceManager.GetString("TextOptionsPage_lbVerticalHeaderText"); } }
		internal static string TextOptionsPage_lbVerticalText { get { return ResourceManager.GetString("TextOptionsPage_lbVerticalText"); } }
		internal static string TextOptionsPage_rbInsertSpacesText { get { return ResourceManager.GetString("TextOptionsPage_rbInsertSpacesText"); } }
		internal static string TextOptionsPage_rbKeepTabsText { get { return ResourceManager.GetString("TextOptionsPage_rbKeepTabsText"); } }
		internal static string WizardForm_Text { get { return ResourceManager.GetString("WizardForm_Text"); } }
		internal static string WizardForm_btBackText { get { return ResourceManager.GetString("WizardForm_btBackText"); } }
		internal static string WizardForm_btCancelText { get { return ResourceManager.GetString("WizardForm_btCancelText"); } }
		internal static string WizardForm_btHelpText { get { return ResourceManager.GetString("WizardForm_btHelpText"); } }
		internal static string WizardForm_btNextText { get { return ResourceManager.GetString("WizardForm_btNextText"); } }
		internal static string WizardForm_lbDescriptionText { get { return ResourceManager.GetString("WizardForm_lbDescriptionText"); } }
		internal static string WizardForm_lbStepText { get { return ResourceManager.GetString("WizardForm_lbStepText"); } }
		internal static string XmlOptionsPage_chUseUnicodeText { get { return ResourceManager.GetString("XmlOptionsPage_chUseUnicodeText"); } }
		internal static string XmlOptionsPage_chWriteSchemaText { get { return ResourceManager.GetString("XmlOptionsPage_chWriteSchemaText"); } }
		internal static string XmlOptionsPage_lbCommentText { get { return ResourceManager.GetString("XmlOptionsPage_lbCommentText"); } }
	}
}
