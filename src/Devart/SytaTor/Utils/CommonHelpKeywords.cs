/*
 * Gives each window, dialog, wizard page and options page one F1 help keyword as a public string
 * constant. Each value is the namespace name, a dot and the constant's own name, which keeps all
 * values distinct, and the constants are kept in alphabetical order. Being constants, their values
 * are fixed into any assembly that uses them when it is built, so a changed value reaches other
 * assemblies only after they are rebuilt.
 */
namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// The F1 help keywords of the windows and dialogs.
	/// </summary>
	public static class CommonHelpKeywords
	{
		/// <summary>
		/// A new keyword follows the same pattern of namespace, dot and constant name, and goes in
		/// its alphabetical place.
		/// </summary>
		public const string AddKeywordTable = "Devart.SytaTor.AddKeywordTable";
		public const string AddNewFileForm = "Devart.SytaTor.AddNewFileForm";
		public const string AddWebKeywordTable = "Devart.SytaTor.AddWebKeywordTable";
		public const string ChooseDirectoriesPage = "Devart.SytaTor.ChooseDirectoriesPage";
		public const string ChooseFilesPage = "Devart.SytaTor.ChooseFilesPage";
		public const string ChooseSearchFoldersForm = "Devart.SytaTor.ChooseSearchFoldersForm";
		public const string ChooseSourcePage = "Devart.SytaTor.ChooseSourcePage";
		public const string CodeTemplates = "Devart.SytaTor.CodeTemplates";
		public const string CustomFilterDialog = "Devart.SytaTor.CustomFilterDialog";
		public const string DataView = "Devart.SytaTor.DataView";
		public const string DataWindow = "Devart.SytaTor.DataWindow";
		public const string DocumentOutline = "Devart.SytaTor.DocumentOutline";
		public const string ErrorList = "Devart.SytaTor.ErrorList";
		public const string Explorer = "Devart.SytaTor.Explorer";
		public const string ExportAccessOptionsPage = "Devart.SytaTor.ExportAccessOptionsPage";
		public const string ExportColumnsFormatStringsPage = "Devart.SytaTor.ExportColumnsFormatStringsPage";
		public const string ExportColumnsPage = "Devart.SytaTor.ExportColumnsPage";
		public const string ExportCsvOptionsPage = "Devart.SytaTor.ExportCsvOptionsPage";
		public const string ExportDbfOptionsPage = "Devart.SytaTor.ExportDbfOptionsPage";
		public const string ExportFileFormatPage = "Devart.SytaTor.ExportFileFormatPage";
		public const string ExportFinishPage = "Devart.SytaTor.ExportFinishPage";
		public const string ExportHtmlOptionsPage = "Devart.SytaTor.ExportHtmlOptionsPage";
		public const string ExportOdbcOptionsPage = "Devart.SytaTor.ExportOdbcOptionsPage";
		public const string ExportPdfOptionsPage = "Devart.SytaTor.ExportPdfOptionsPage";
		public const string ExportPrintOptionsPage = "Devart.SytaTor.ExportPrintOptionsPage";
		public const string ExportProgressPage = "Devart.SytaTor.ExportProgressPage";
		public const string ExportRangePage = "Devart.SytaTor.ExportRangePage";
		public const string ExportRtfOptionsPage = "Devart.SytaTor.ExportRtfOptionsPage";
		public const string ExportTxtOptionsPage = "Devart.SytaTor.ExportTxtOptionsPage";
		public const string ExportXlsOptionsPage = "Devart.SytaTor.ExportXlsOptionsPage";
		public const string ExportXmlOptionsPage = "Devart.SytaTor.ExportXmlOptionsPage";
		public const string FilterBuilderDialog = "Devart.SytaTor.FilterBuilderDialog";
		public const string FindReplaceForm = "Devart.SytaTor.FindReplaceForm";
		public const string FormatterProgressPage = "Devart.SytaTor.FormatterProgressPage";
		public const string LobViewForm = "Devart.SytaTor.LobViewForm";
		public const string LobViewToolWindow = "Devart.SytaTor.LobViewToolWindow";
		public const string NewItemForm = "Devart.SytaTor.NewItemForm";
		public const string OptionValueEditor = "Devart.SytaTor.OptionValueEditor";
		public const string OptionsDataEditorColors = "Devart.SytaTor.OptionsDataEditorColors";
		public const string OptionsDataEditorFormat = "Devart.SytaTor.OptionsDataEditorFormat";
		public const string OptionsDataEditorGeneral = "Devart.SytaTor.OptionsDataEditorGeneral";
		public const string OptionsDataEditorPrint = "Devart.SytaTor.OptionsDataEditorPrint";
		public const string OptionsDiagramGeneral = "Devart.SytaTor.OptionsDiagramGeneral";
		public const string OptionsEnvironment = "Devart.SytaTor.OptionsEnvironment";
		public const string OptionsEnvironmentKeyboard = "Devart.SytaTor.OptionsEnvironmentKeyboard";
		public const string OptionsEnvironmentOutput = "Devart.SytaTor.OptionsEnvironmentOutput";
		public const string OptionsTextEditorAdvanced = "Devart.SytaTor.OptionsTextEditorAdvanced";
		public const string OptionsTextEditorCompletion = "Devart.SytaTor.OptionsTextEditorCompletion";
		public const string OptionsTextEditorGeneral = "Devart.SytaTor.OptionsTextEditorGeneral";
		public const string OptionsTextEditorTabs = "Devart.SytaTor.OptionsTextEditorTabs";
		public const string Output = "Devart.SytaTor.Output";
		public const string Properties = "Devart.SytaTor.Properties";
		public const string SaveReadOnly = "Devart.SytaTor.SaveReadOnly";
		public const string SqlEditor = "Devart.SytaTor.SqlEditor";
		public const string StringsEditor = "Devart.SytaTor.StringsEditor";
		public const string TextEditor = "Devart.SytaTor.TextEditor";
		public const string WindowList = "Devart.SytaTor.WindowList";
		public const string XmlEditor = "Devart.SytaTor.XmlEditor";
	}
}
