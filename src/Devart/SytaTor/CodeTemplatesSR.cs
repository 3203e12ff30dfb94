namespace Devart.SytaTor {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class CodeTemplatesSR {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CodeTemplatesSR() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Devart.SytaTor.CodeTemplatesSR", typeof(CodeTemplatesSR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CodeTemplateManager_btDeleteHint {
            get {
                return ResourceManager.GetString("CodeTemplateManager_btDeleteHint", resourceCulture);
            }
        }
        
        internal static string CodeTemplateManager_btNewFolderHint {
            get {
                return ResourceManager.GetString("CodeTemplateManager_btNewFolderHint", resourceCulture);
            }
        }
        
        internal static string CodeTemplateManager_btPreviewHint {
            get {
                return ResourceManager.GetString("CodeTemplateManager_btPreviewHint", resourceCulture);
            }
        }
        
        internal static string CodeTemplateManager_btRefreshHint {
            get {
                return ResourceManager.GetString("CodeTemplateManager_btRefreshHint", resourceCulture);
            }
        }
        
        internal static string CodeTemplateManager_edChooseProviderHint {
            get {
                return ResourceManager.GetString("CodeTemplateManager_edChooseProviderHint", resourceCulture);
            }
        }
        
        internal static string CodeTemplateManager_lblPreviewText {
            get {
                return ResourceManager.GetString("CodeTemplateManager_lblPreviewText", resourceCulture);
            }
        }
        
        internal static string CodeTemplates_DragingNotExists {
            get {
                return ResourceManager.GetString("CodeTemplates_DragingNotExists", resourceCulture);
            }
        }
        
        internal static string CodeTemplates_TargetFolderNotExists {
            get {
                return ResourceManager.GetString("CodeTemplates_TargetFolderNotExists", resourceCulture);
            }
        }
        
        internal static string CodeTemplates_TargetInvalid {
            get {
                return ResourceManager.GetString("CodeTemplates_TargetInvalid", resourceCulture);
            }
        }
        
        internal static string CodeTemplates_TemplateDelete {
            get {
                return ResourceManager.GetString("CodeTemplates_TemplateDelete", resourceCulture);
            }
        }
        
        internal static string CodeTemplatesCaption {
            get {
                return ResourceManager.GetString("CodeTemplatesCaption", resourceCulture);
            }
        }
        
        internal static string ContextCodeTemplates {
            get {
                return ResourceManager.GetString("ContextCodeTemplates", resourceCulture);
            }
        }
        
        internal static string InsertIntoDocumentCmdText {
            get {
                return ResourceManager.GetString("InsertIntoDocumentCmdText", resourceCulture);
            }
        }
        
        internal static string InsertIntoDocumentCmdTooltip {
            get {
                return ResourceManager.GetString("InsertIntoDocumentCmdTooltip", resourceCulture);
            }
        }
        
        internal static string TogglePreviewCmdText {
            get {
                return ResourceManager.GetString("TogglePreviewCmdText", resourceCulture);
            }
        }
        
        internal static string TogglePreviewCmdTooltip {
            get {
                return ResourceManager.GetString("TogglePreviewCmdTooltip", resourceCulture);
            }
        }
        
        internal static string UserSettings_CodeTemplatesCaption {
            get {
                return ResourceManager.GetString("UserSettings_CodeTemplatesCaption", resourceCulture);
            }
        }
        
        internal static string UserSettings_CodeTemplatesDescription {
            get {
                return ResourceManager.GetString("UserSettings_CodeTemplatesDescription", resourceCulture);
            }
        }
        
        internal static string ViewCodeTemplatesCmdText {
            get {
                return ResourceManager.GetString("ViewCodeTemplatesCmdText", resourceCulture);
            }
        }
        
        internal static string ViewCodeTemplatesCmdToolTip {
            get {
                return ResourceManager.GetString("ViewCodeTemplatesCmdToolTip", resourceCulture);
            }
        }
    }
}
