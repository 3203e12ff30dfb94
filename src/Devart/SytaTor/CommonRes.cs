#pragma warning disable 1591

namespace Devart.SytaTor {
    using System;
    
    
    internal partial class CommonRes {
        
        /// <summary>
        ///   Looks up a localized string similar to Schema:.
        /// </summary>
        internal static string DatabaseDestinationControl_lbSchema_Text {
            get {
                // Each property reads the string anew on every call, so a change to Culture takes
                // effect on the next read. GetString returns null when the key is missing for
                // every culture in the fallback chain.
                return ResourceManager.GetString("DatabaseDestinationControl_lbSchema_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination type:.
        /// </summary>
        internal static string DestinationChooseControl_lbType_Text {
            get {
                return ResourceManager.GetString("DestinationChooseControl_lbType_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit....
        /// </summary>
        internal static string DestinationControl_btEdit_Text {
            get {
                return ResourceManager.GetString("DestinationControl_btEdit_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New....
        /// </summary>
        internal static string DestinationControl_btNew_Text {
            get {
                return ResourceManager.GetString("DestinationControl_btNew_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection:.
        /// </summary>
        internal static string DestinationControl_lbConnection_Text {
            get {
                return ResourceManager.GetString("DestinationControl_lbConnection_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server version:.
        /// </summary>
        internal static string DestinationControl_lbServerVersion_Text {
            get {
                return ResourceManager.GetString("DestinationControl_lbServerVersion_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info:.
        /// </summary>
        internal static string ProjectDestinationControl_lbInfo_Text {
            get {
                return ResourceManager.GetString("ProjectDestinationControl_lbInfo_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project:.
        /// </summary>
        internal static string ProjectDestinationControl_lbProject_Text {
            get {
                return ResourceManager.GetString("ProjectDestinationControl_lbProject_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse....
        /// </summary>
        internal static string ScriptDestinationControl_btBrowse_Text {
            get {
                return ResourceManager.GetString("ScriptDestinationControl_btBrowse_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include subfolders.
        /// </summary>
        internal static string ScriptDestinationControl_chkIncludeSubfolders_Text {
            get {
                return ResourceManager.GetString("ScriptDestinationControl_chkIncludeSubfolders_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Settings for new files.
        /// </summary>
        internal static string ScriptDestinationControl_gbDefaultSettings_Text {
            get {
                return ResourceManager.GetString("ScriptDestinationControl_gbDefaultSettings_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collation:.
        /// </summary>
        internal static string ScriptDestinationControl_lbCollation_Text {
            get {
                return ResourceManager.GetString("ScriptDestinationControl_lbCollation_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder:.
        /// </summary>
        internal static string ScriptDestinationControl_lbFolder_Text {
            get {
                return ResourceManager.GetString("ScriptDestinationControl_lbFolder_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version:.
        /// </summary>
        internal static string ScriptDestinationControl_lbVersion_Text {
            get {
                return ResourceManager.GetString("ScriptDestinationControl_lbVersion_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse....
        /// </summary>
        internal static string SnapshotDestinationControl_btBrowse_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_btBrowse_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New....
        /// </summary>
        internal static string SnapshotDestinationControl_btNew_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_btNew_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created:.
        /// </summary>
        internal static string SnapshotDestinationControl_lbCreated_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_lbCreated_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database:.
        /// </summary>
        internal static string SnapshotDestinationControl_lbDatabase_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_lbDatabase_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server:.
        /// </summary>
        internal static string SnapshotDestinationControl_lbServer_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_lbServer_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server version:.
        /// </summary>
        internal static string SnapshotDestinationControl_lbServerVersion_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_lbServerVersion_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot:.
        /// </summary>
        internal static string SnapshotDestinationControl_lbSnapshot_Text {
            get {
                return ResourceManager.GetString("SnapshotDestinationControl_lbSnapshot_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Source To Target.
        /// </summary>
        internal static string SourceTargetControl_btCopySourceToTarget_Text {
            // Key names follow ControlName_memberName_Text, so renaming a control's member in the
            // designer also means renaming the resource key.
            get {
                return ResourceManager.GetString("SourceTargetControl_btCopySourceToTarget_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Target To Source.
        /// </summary>
        internal static string SourceTargetControl_btCopyTargetToSource_Text {
            get {
                return ResourceManager.GetString("SourceTargetControl_btCopyTargetToSource_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New table.
        /// </summary>
        internal static string TableDestinationControl_rbNewTable_Text {
            get {
                return ResourceManager.GetString("TableDestinationControl_rbNewTable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table.
        /// </summary>
        internal static string TableDestinationControl_rbTable_Text {
            get {
                return ResourceManager.GetString("TableDestinationControl_rbTable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reading tables....
        /// </summary>
        internal static string TableDestinationControl_waitControl_Text {
            get {
                return ResourceManager.GetString("TableDestinationControl_waitControl_Text", resourceCulture);
            }
        }
    }
}
