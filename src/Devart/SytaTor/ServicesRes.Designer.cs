namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the ServicesRes resources.
	/// </summary>
	internal class ServicesRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.ServicesRes", typeof(ServicesRes).Assembly);
				return resourceMan;
			}
		}

		internal static string DataViewControl_miCardViewDescription { get { return ResourceManager.GetString("DataViewControl_miCardViewDescription"); } }
		internal static string DataViewControl_miPrintDescription { get { return ResourceManager.GetString("DataViewControl_miPrintDescription"); } }
		internal static string DataViewControl_toolControlText { get { return ResourceManager.GetString("DataViewControl_toolControlText"); } }
		internal static string DocumentDialog_btCancelText { get { return ResourceManager.GetString("DocumentDialog_btCancelText"); } }
		internal static string DocumentDialog_btHelpText { get { return ResourceManager.GetString("DocumentDialog_btHelpText"); } }
		internal static string DocumentDialog_btOKText { get { return ResourceManager.GetString("DocumentDialog_btOKText"); } }
		internal static string DocumentDialog_btResetText { get { return ResourceManager.GetString("DocumentDialog_btResetText"); } }
		internal static string ErrorListControl_btnErrorsCaption { get { return ResourceManager.GetString("ErrorListControl_btnErrorsCaption"); } }
		internal static string ErrorListControl_btnMessagesCaption { get { return ResourceManager.GetString("ErrorListControl_btnMessagesCaption"); } }
		internal static string ErrorListControl_btnWarningsCaption { get { return ResourceManager.GetString("ErrorListControl_btnWarningsCaption"); } }
		internal static string ErrorListControl_colColumnColumnName { get { return ResourceManager.GetString("ErrorListControl_colColumnColumnName"); } }
		internal static string ErrorListControl_colDescriptionColumnName { get { return ResourceManager.GetString("ErrorListControl_colDescriptionColumnName"); } }
		internal static string ErrorListControl_colImageColumnName { get { return ResourceManager.GetString("ErrorListControl_colImageColumnName"); } }
		internal static string ErrorListControl_colLineColumnName { get { return ResourceManager.GetString("ErrorListControl_colLineColumnName"); } }
		internal static string ErrorListControl_colLocationColumnName { get { return ResourceManager.GetString("ErrorListControl_colLocationColumnName"); } }
		internal static string ErrorListControl_colNumberColumnName { get { return ResourceManager.GetString("ErrorListControl_colNumberColumnName"); } }
		internal static string ErrorListControl_miClearCaption { get { return ResourceManager.GetString("ErrorListControl_miClearCaption"); } }
		internal static string ErrorListControl_miCopyCaption { get { return ResourceManager.GetString("ErrorListControl_miCopyCaption"); } }
		internal static string ErrorListControl_miGotoErrorCaption { get { return ResourceManager.GetString("ErrorListControl_miGotoErrorCaption"); } }
		internal static string ErrorListControl_miWordWrapCaption { get { return ResourceManager.GetString("ErrorListControl_miWordWrapCaption"); } }
		internal static string ExplorerControl_btAddConnectionHint { get { return ResourceManager.GetString("ExplorerControl_btAddConnectionHint"); } }
		internal static string ExplorerControl_btBackCaption { get { return ResourceManager.GetString("ExplorerControl_btBackCaption"); } }
		internal static string ExplorerControl_btBackHint { get { return ResourceManager.GetString("ExplorerControl_btBackHint"); } }
		internal static string ExplorerControl_btCancelCaption { get { return ResourceManager.GetString("ExplorerControl_btCancelCaption"); } }
		internal static string ExplorerControl_btCancelHint { get { return ResourceManager.GetString("ExplorerControl_btCancelHint"); } }
		internal static string ExplorerControl_btFilterCaption { get { return ResourceManager.GetString("ExplorerControl_btFilterCaption"); } }
		internal static string ExplorerControl_btFilterHint { get { return ResourceManager.GetString("ExplorerControl_btFilterHint"); } }
		internal static string ExplorerControl_btForwardCaption { get { return ResourceManager.GetString("ExplorerControl_btForwardCaption"); } }
		internal static string ExplorerControl_btForwardHint { get { return ResourceManager.GetString("ExplorerControl_btForwardHint"); } }
		internal static string ExplorerControl_btRefreshCaption { get { return ResourceManager.GetString("ExplorerControl_btRefreshCaption"); } }
		internal static string ExplorerControl_btRefreshHint { get { return ResourceManager.GetString("ExplorerControl_btRefreshHint"); } }
		internal static string ExplorerControl_toolBarText { get { return ResourceManager.GetString("ExplorerControl_toolBarText"); } }
		internal static string LobEditorForm_Text { get { return ResourceManager.GetString("LobEditorForm_Text"); } }
		internal static string LobEditorForm_btAcceptText { get { return ResourceManager.GetString("LobEditorForm_btAcceptText"); } }
		internal static string LobEditorForm_btCancelText { get { return ResourceManager.GetString("LobEditorForm_btCancelText"); } }
		internal static string LobEditorForm_btHelpText { get { return ResourceManager.GetString("LobEditorForm_btHelpText"); } }
		internal static string LobViewControl_btClearCaption { get { return ResourceManager.GetString("LobViewControl_btClearCaption"); } }
		internal static string LobViewControl_btClearHint { get { return ResourceManager.GetString("LobViewControl_btClearHint"); } }
		internal static string LobViewControl_btHexCaption { get { return ResourceManager.GetString("LobViewControl_btHexCaption"); } }
		internal static string LobViewControl_btHexHint { get { return ResourceManager.GetString("LobViewControl_btHexHint"); } }
		internal static string LobViewControl_btImageCaption { get { return ResourceManager.GetString("LobViewControl_btImageCaption"); } }
		internal static string LobViewControl_btImageHint { get { return ResourceManager.GetString("LobViewControl_btImageHint"); } }
		internal static string LobViewControl_btLoadCaption { get { return ResourceManager.GetString("LobViewControl_btLoadCaption"); } }
		internal static string LobViewControl_btLoadHint { get { return ResourceManager.GetString("LobViewControl_btLoadHint"); } }
		internal static string LobViewControl_btRtfCaption { get { return ResourceManager.GetString("LobViewControl_btRtfCaption"); } }
		internal static string LobViewControl_btRtfHint { get { return ResourceManager.GetString("LobViewControl_btRtfHint"); } }
		internal static string LobViewControl_btSaveCaption { get { return ResourceManager.GetString("LobViewControl_btSaveCaption"); } }
		internal static string LobViewControl_btSaveHint { get { return ResourceManager.GetString("LobViewControl_btSaveHint"); } }
		internal static string LobViewControl_btTextCaption { get { return ResourceManager.GetString("LobViewControl_btTextCaption"); } }
		internal static string LobViewControl_btTextHint { get { return ResourceManager.GetString("LobViewControl_btTextHint"); } }
		internal static string LobViewControl_miCopyCaption { get { return ResourceManager.GetString("LobViewControl_miCopyCaption"); } }
		internal static string LobViewControl_miCutCaption { get { return ResourceManager.GetString("LobViewControl_miCutCaption"); } }
		internal static string LobViewControl_miPasteCaption { get { return ResourceManager.GetString("LobViewControl_miPasteCaption"); } }
		internal static string LobViewControl_statusBarText { get { return ResourceManager.GetString("LobViewControl_statusBarText"); } }
		internal static string LobViewControl_toolBarText { get { return ResourceManager.GetString("LobViewControl_toolBarText"); } }
		internal static string ModuleLoadingErrorForm_btSendText { get { return ResourceManager.GetString("ModuleLoadingErrorForm_btSendText"); } }
		internal static string ModuleLoadingErrorForm_chkAdditionText { get { return ResourceManager.GetString("ModuleLoadingErrorForm_chkAdditionText"); } }
	}
}
