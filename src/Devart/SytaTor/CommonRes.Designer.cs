namespace Devart.SytaTor
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal partial class CommonRes {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal CommonRes() {
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.SytaTor.CommonRes", typeof(CommonRes).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static string AboutForm_btOkText {
			get {
				return ResourceManager.GetString("AboutForm_btOkText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbEmailText {
			get {
				return ResourceManager.GetString("AboutForm_lbEmailText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbForumAddressText {
			get {
				return ResourceManager.GetString("AboutForm_lbForumAddressText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbNameText {
			get {
				return ResourceManager.GetString("AboutForm_lbNameText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbOrderAddressText {
			get {
				return ResourceManager.GetString("AboutForm_lbOrderAddressText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbVersionText {
			get {
				return ResourceManager.GetString("AboutForm_lbVersionText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbWarningText {
			get {
				return ResourceManager.GetString("AboutForm_lbWarningText", resourceCulture);
			}
		}
		
		internal static string AboutForm_lbWebText {
			get {
				return ResourceManager.GetString("AboutForm_lbWebText", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btApplyHint {
			get {
				return ResourceManager.GetString("DbSecurityManager_btApplyHint", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btCancelHint {
			get {
				return ResourceManager.GetString("DbSecurityManager_btCancelHint", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btDeleteHint {
			get {
				return ResourceManager.GetString("DbSecurityManager_btDeleteHint", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btRefreshCaption {
			get {
				return ResourceManager.GetString("DbSecurityManager_btRefreshCaption", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btRefreshHint {
			get {
				return ResourceManager.GetString("DbSecurityManager_btRefreshHint", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btRevertHint {
			get {
				return ResourceManager.GetString("DbSecurityManager_btRevertHint", resourceCulture);
			}
		}
		
		internal static string DbSecurityManager_btShowSqlHint {
			get {
				return ResourceManager.GetString("DbSecurityManager_btShowSqlHint", resourceCulture);
			}
		}

		internal static string FindObjectControl_btSourseObjectsText {
			get {
				return ResourceManager.GetString("FindObjectControl_btSourseObjectsText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_btStartText {
			get {
				return ResourceManager.GetString("FindObjectControl_btStartText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_chkAllDatabasesText {
			get {
				return ResourceManager.GetString("FindObjectControl_chkAllDatabasesText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_chkCaseText {
			get {
				return ResourceManager.GetString("FindObjectControl_chkCaseText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_chkSelectAllText {
			get {
				return ResourceManager.GetString("FindObjectControl_chkSelectAllText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_chkTextOutputText {
			get {
				return ResourceManager.GetString("FindObjectControl_chkTextOutputText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_chkWholeWordText {
			get {
				return ResourceManager.GetString("FindObjectControl_chkWholeWordText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_chkWildCardsText {
			get {
				return ResourceManager.GetString("FindObjectControl_chkWildCardsText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_exFindOptionsText {
			get {
				return ResourceManager.GetString("FindObjectControl_exFindOptionsText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_exLookInText {
			get {
				return ResourceManager.GetString("FindObjectControl_exLookInText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_lbFindWhatText {
			get {
				return ResourceManager.GetString("FindObjectControl_lbFindWhatText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_lbNameText {
			get {
				return ResourceManager.GetString("FindObjectControl_lbNameText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_lbObjectTypeText {
			get {
				return ResourceManager.GetString("FindObjectControl_lbObjectTypeText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_lbOwnerText {
			get {
				return ResourceManager.GetString("FindObjectControl_lbOwnerText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_rbDataSearchText {
			get {
				return ResourceManager.GetString("FindObjectControl_rbDataSearchText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_rbFullTextSearchText {
			get {
				return ResourceManager.GetString("FindObjectControl_rbFullTextSearchText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_rbSimpleSearchText {
			get {
				return ResourceManager.GetString("FindObjectControl_rbSimpleSearchText", resourceCulture);
			}
		}
		
		internal static string FindObjectControl_Text {
			get {
				return ResourceManager.GetString("FindObjectControl_Text", resourceCulture);
			}
		}

		internal static string FindObjectResultsControl_btClearAllHint {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_btClearAllHint", resourceCulture);
			}
		}
		
		internal static string FindObjectResultsControl_btDropHint {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_btDropHint", resourceCulture);
			}
		}
		
		internal static string FindObjectResultsControl_btEditHint {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_btEditHint", resourceCulture);
			}
		}
		
		internal static string FindObjectResultsControl_btSearchCancelHint {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_btSearchCancelHint", resourceCulture);
			}
		}
		
		internal static string FindObjectResultsControl_colMatchValueColumnName {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_colMatchValueColumnName", resourceCulture);
			}
		}
		
		internal static string FindObjectResultsControl_colNameColumnName {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_colNameColumnName", resourceCulture);
			}
		}
		
		internal static string FindObjectResultsControl_colOwnerColumnName {
			get {
				return ResourceManager.GetString("FindObjectResultsControl_colOwnerColumnName", resourceCulture);
			}
		}

		internal static string IdeConnectionEditorForm_btCancelText {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_btOKText {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_btOKText", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_btTestConnectionText {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_btTestConnectionText", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_lbProviderText {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_lbProviderText", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_propertyGridText {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_propertyGridText", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_Text {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_Text", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_tpAllTitle {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_tpAllTitle", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_tpConnectionTitle {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_tpConnectionTitle", resourceCulture);
			}
		}
		
		internal static string IdeConnectionEditorForm_tpDataSourceTitle {
			get {
				return ResourceManager.GetString("IdeConnectionEditorForm_tpDataSourceTitle", resourceCulture);
			}
		}

		internal static string ListEditorForm_btAddText {
			get {
				return ResourceManager.GetString("ListEditorForm_btAddText", resourceCulture);
			}
		}
		
		internal static string ListEditorForm_btCancelText {
			get {
				return ResourceManager.GetString("ListEditorForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string ListEditorForm_btDeleteText {
			get {
				return ResourceManager.GetString("ListEditorForm_btDeleteText", resourceCulture);
			}
		}
		
		internal static string ListEditorForm_btHelpText {
			get {
				return ResourceManager.GetString("ListEditorForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string ListEditorForm_btOKText {
			get {
				return ResourceManager.GetString("ListEditorForm_btOKText", resourceCulture);
			}
		}
		
		internal static string ListEditorForm_btReplaceText {
			get {
				return ResourceManager.GetString("ListEditorForm_btReplaceText", resourceCulture);
			}
		}

		internal static string NewItemForm_btCancelText {
			get {
				return ResourceManager.GetString("NewItemForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string NewItemForm_btHelpText {
			get {
				return ResourceManager.GetString("NewItemForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string NewItemForm_lbCategoriesText {
			get {
				return ResourceManager.GetString("NewItemForm_lbCategoriesText", resourceCulture);
			}
		}
		
		internal static string NewItemForm_lbNameText {
			get {
				return ResourceManager.GetString("NewItemForm_lbNameText", resourceCulture);
			}
		}
		
		internal static string NewItemForm_lbTemplatesText {
			get {
				return ResourceManager.GetString("NewItemForm_lbTemplatesText", resourceCulture);
			}
		}

		internal static string OptionValueEditor_btCancelText {
			get {
				return ResourceManager.GetString("OptionValueEditor_btCancelText", resourceCulture);
			}
		}
		
		internal static string OptionValueEditor_btOkText {
			get {
				return ResourceManager.GetString("OptionValueEditor_btOkText", resourceCulture);
			}
		}
		
		internal static string OptionValueEditor_Text {
			get {
				return ResourceManager.GetString("OptionValueEditor_Text", resourceCulture);
			}
		}

		internal static string ProfileDdlOptionsControl_lbOptionsProfileText {
			get {
				return ResourceManager.GetString("ProfileDdlOptionsControl_lbOptionsProfileText", resourceCulture);
			}
		}
		
		internal static string ProfileDdlOptionsControl_lbSettingsText {
			get {
				return ResourceManager.GetString("ProfileDdlOptionsControl_lbSettingsText", resourceCulture);
			}
		}

		internal static string ProviderSelectionDialog_btCancelText {
			get {
				return ResourceManager.GetString("ProviderSelectionDialog_btCancelText", resourceCulture);
			}
		}
		
		internal static string ProviderSelectionDialog_btOKText {
			get {
				return ResourceManager.GetString("ProviderSelectionDialog_btOKText", resourceCulture);
			}
		}
		
		internal static string ProviderSelectionDialog_lbProvidersText {
			get {
				return ResourceManager.GetString("ProviderSelectionDialog_lbProvidersText", resourceCulture);
			}
		}
		
		internal static string ProviderSelectionDialog_Text {
			get {
				return ResourceManager.GetString("ProviderSelectionDialog_Text", resourceCulture);
			}
		}

		internal static string SaveNewProjectControl_chkCreateDirectoryText {
			get {
				return ResourceManager.GetString("SaveNewProjectControl_chkCreateDirectoryText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectControl_lLocationText {
			get {
				return ResourceManager.GetString("SaveNewProjectControl_lLocationText", resourceCulture);
			}
		}
		
		internal static string SaveNewProjectControl_lNameText {
			get {
				return ResourceManager.GetString("SaveNewProjectControl_lNameText", resourceCulture);
			}
		}

		internal static string SavePromptForm_btCancelText {
			get {
				return ResourceManager.GetString("SavePromptForm_btCancelText", resourceCulture);
			}
		}
		
		internal static string SavePromptForm_btHelpText {
			get {
				return ResourceManager.GetString("SavePromptForm_btHelpText", resourceCulture);
			}
		}
		
		internal static string SavePromptForm_btNoText {
			get {
				return ResourceManager.GetString("SavePromptForm_btNoText", resourceCulture);
			}
		}
		
		internal static string SavePromptForm_btYesText {
			get {
				return ResourceManager.GetString("SavePromptForm_btYesText", resourceCulture);
			}
		}
		
		internal static string SavePromptForm_lbPromptText {
			get {
				return ResourceManager.GetString("SavePromptForm_lbPromptText", resourceCulture);
			}
		}

		internal static string SchemaComparerConnectionControl_btHelpText {
			get {
				return ResourceManager.GetString("SchemaComparerConnectionControl_btHelpText", resourceCulture);
			}
		}
		
		internal static string SchemaComparerConnectionControl_lbLabelText {
			get {
				return ResourceManager.GetString("SchemaComparerConnectionControl_lbLabelText", resourceCulture);
			}
		}
		
		internal static string SchemaComparerConnectionControl_Text {
			get {
				return ResourceManager.GetString("SchemaComparerConnectionControl_Text", resourceCulture);
			}
		}

		internal static string StringsEditorForm_Text {
			get {
				return ResourceManager.GetString("StringsEditorForm_Text", resourceCulture);
			}
		}

		internal static string TrialForm_btCloseText {
			get {
				return ResourceManager.GetString("TrialForm_btCloseText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbFeedBackText {
			get {
				return ResourceManager.GetString("TrialForm_lbFeedBackText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbOrderText {
			get {
				return ResourceManager.GetString("TrialForm_lbOrderText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbProductNameText {
			get {
				return ResourceManager.GetString("TrialForm_lbProductNameText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbSecondsText {
			get {
				return ResourceManager.GetString("TrialForm_lbSecondsText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbTrialCenterText {
			get {
				return ResourceManager.GetString("TrialForm_lbTrialCenterText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbTrialFinishedText {
			get {
				return ResourceManager.GetString("TrialForm_lbTrialFinishedText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbTrialLeftText {
			get {
				return ResourceManager.GetString("TrialForm_lbTrialLeftText", resourceCulture);
			}
		}
		
		internal static string TrialForm_lbTrialRightText {
			get {
				return ResourceManager.GetString("TrialForm_lbTrialRightText", resourceCulture);
			}
		}
		
		internal static string TrialForm_Text {
			get {
				return ResourceManager.GetString("TrialForm_Text", resourceCulture);
			}
		}
	}
}
