/*
 * Exposes the program's localized text as static string properties, each of which fetches one
 * named entry from an embedded resource table at the moment it is read. One lazily created
 * ResourceManager, bound to the assembly that contains this class, serves every lookup. A shared
 * culture field chooses which language set that manager searches. Each text property runs its own
 * getter, then the ResourceManager getter, then GetString with its key and the current value of
 * the culture field. Setting Culture once changes the result of all later reads program-wide,
 * while leaving it null defers to the calling thread's UI culture.
 */
namespace Devart.SytaTor {
    /// <summary>
    /// Strongly typed access to the string table embedded under the base name
    /// "Devart.SytaTor.StringsRes". Every text property is static, so callers never need an
    /// instance. The attributes mark the class as generated from the .resx file, so hand edits here
    /// are lost when the resource designer regenerates it. Add or rename an entry in the .resx, not
    /// here. DebuggerNonUserCode lets the debugger step over these getters when Just My Code is on.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringsRes {
        
        /// <summary>
        /// Holds the one ResourceManager shared by all getters. It starts null and is filled on the
        /// first read of ResourceManager, and nothing in this class replaces it afterwards. The
        /// manager's internal cache of loaded resource sets therefore lives for the rest of the
        /// process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override passed to every GetString call. While it holds null, its default,
        /// GetString uses the calling thread's CurrentUICulture, so two threads with different UI
        /// cultures can receive different text from the same property. Any non-null value applies
        /// to every thread at once.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The suppression silences the analysis rule about uncalled private code. Because the
        /// constructor is internal, code outside this assembly cannot create instances. Every
        /// member is static, so an instance would carry no state of its own.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringsRes() {
        }

        /// <summary>
        /// Advanced browsability hides this member from default IntelliSense lists, but it stays
        /// public and callable. Code that needs a key not exposed as a property, or a non-string
        /// resource, can use this manager directly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals tests the stored reference directly. If two threads pass this
                // test together, each builds its own manager and the later assignment is kept.
                // Both are bound to the same base name and assembly, so they find the same
                // entries.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is a literal and must match the name under which the compiled
                    // string table is embedded. Moving or renaming the class does not change this
                    // string, and a mismatch surfaces only as MissingManifestResourceException on
                    // the first GetString call. typeof(StringsRes).Assembly makes the neutral
                    // resources come from the assembly holding this class, with satellite
                    // assemblies for other cultures resolved relative to it.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Devart.SytaTor.StringsRes", typeof(StringsRes).Assembly);
                    // The manager is built in a local and then stored. The field is written only
                    // here, once per creation, after the constructor has returned.
                    resourceMan = temp;
                }
                // Later reads skip construction and return the cached manager. Constructing a
                // ResourceManager does not load any resources, so a missing table is not detected
                // until a text property is read.
                return resourceMan;
            }
        }

        /// <summary>
        /// Any code can set this, and the value is stored as given with no validation. It takes
        /// effect on the next property read, because the getters read the field each time rather
        /// than keeping strings.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns null until something sets a culture, and null means "use the thread's UI
                // culture", not the invariant culture.
                return resourceCulture;
            }
            set {
                // With a specific culture such as "fr-CA", lookups try the fr-CA set, then fr,
                // then the neutral resources in this assembly, and take the first set that holds
                // the key. Assigning null goes back to per-thread behaviour. This is one static
                // field, so a change made for one window or thread is seen by every other caller.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each text property follows the same pattern: the key passed to GetString is the
        /// property's own name, character for character. The match is case-sensitive unless
        /// IgnoreCase is set on the manager, which this class does not do. A key present in no
        /// culture's table yields null rather than an exception.
        /// </summary>
        public static string AbortWizard {
            get {
                // The culture field is read at call time, so two reads of AbortWizard separated by
                // a Culture change can come from different resource sets. GetString throws
                // InvalidOperationException if the entry under this key is not a string.
                return ResourceManager.GetString("AbortWizard", resourceCulture);
            }
        }

        public static string AdditionalCancel {
            get {
                return ResourceManager.GetString("AdditionalCancel", resourceCulture);
            }
        }

        public static string AddLinkToProject {
            get {
                return ResourceManager.GetString("AddLinkToProject", resourceCulture);
            }
        }

        public static string AllColumns {
            get {
                return ResourceManager.GetString("AllColumns", resourceCulture);
            }
        }

        public static string AnonymousQuery {
            get {
                return ResourceManager.GetString("AnonymousQuery", resourceCulture);
            }
        }

        public static string BinaryFileFilter {
            get {
                return ResourceManager.GetString("BinaryFileFilter", resourceCulture);
            }
        }

        public static string BitmapFileFilter {
            get {
                return ResourceManager.GetString("BitmapFileFilter", resourceCulture);
            }
        }

        /// <summary>
        /// Underscores are ordinary key characters, and GetString does not treat them as a path or
        /// group separator. "ButtonEdit_Hint" is one flat entry in the table.
        /// </summary>
        public static string ButtonEdit_Hint {
            get {
                return ResourceManager.GetString("ButtonEdit_Hint", resourceCulture);
            }
        }

        /// <summary>
        /// When the chosen culture lacks this key but a parent culture has it, the parent's text
        /// comes back silently. Nothing reports to the caller that fallback took place.
        /// </summary>
        public static string CardCaptionFormat {
            get {
                return ResourceManager.GetString("CardCaptionFormat", resourceCulture);
            }
        }

        public static string ClickForExtendedHelp {
            get {
                return ResourceManager.GetString("ClickForExtendedHelp", resourceCulture);
            }
        }

        /// <summary>
        /// The stored text is returned unchanged, because this getter does no formatting or
        /// substitution. Any placeholders in the entry are left for the caller to fill.
        /// </summary>
        public static string ConfirmDeleteObjects {
            get {
                return ResourceManager.GetString("ConfirmDeleteObjects", resourceCulture);
            }
        }

        public static string ConfirmDropColumn {
            get {
                return ResourceManager.GetString("ConfirmDropColumn", resourceCulture);
            }
        }

        public static string ConfirmDropConstraint {
            get {
                return ResourceManager.GetString("ConfirmDropConstraint", resourceCulture);
            }
        }

        public static string ConfirmDropDatabase {
            get {
                return ResourceManager.GetString("ConfirmDropDatabase", resourceCulture);
            }
        }

        /// <summary>
        /// Lookups are exact, so "ConfirmDropDatabaseOpenObject" and "ConfirmDropDatabase" are
        /// distinct entries even though one name starts with the other. Neither falls back to the
        /// other when missing.
        /// </summary>
        public static string ConfirmDropDatabaseOpenObject {
            get {
                return ResourceManager.GetString("ConfirmDropDatabaseOpenObject", resourceCulture);
            }
        }

        public static string ConfirmDropFunction {
            get {
                return ResourceManager.GetString("ConfirmDropFunction", resourceCulture);
            }
        }

        public static string ConfirmDropIndex {
            get {
                return ResourceManager.GetString("ConfirmDropIndex", resourceCulture);
            }
        }

        public static string ConfirmDropProcedure {
            get {
                return ResourceManager.GetString("ConfirmDropProcedure", resourceCulture);
            }
        }

        public static string ConfirmDropTable {
            get {
                return ResourceManager.GetString("ConfirmDropTable", resourceCulture);
            }
        }

        public static string ConfirmDropUser {
            get {
                return ResourceManager.GetString("ConfirmDropUser", resourceCulture);
            }
        }

        public static string ConfirmDropView {
            get {
                return ResourceManager.GetString("ConfirmDropView", resourceCulture);
            }
        }

        public static string ConfirmFileReplace {
            get {
                return ResourceManager.GetString("ConfirmFileReplace", resourceCulture);
            }
        }

        public static string CreateButton {
            get {
                return ResourceManager.GetString("CreateButton", resourceCulture);
            }
        }

        public static string DatabaseAltered {
            get {
                return ResourceManager.GetString("DatabaseAltered", resourceCulture);
            }
        }

        public static string DatabaseDropped {
            get {
                return ResourceManager.GetString("DatabaseDropped", resourceCulture);
            }
        }

        /// <summary>
        /// After first use the manager keeps each culture's resource set, so later reads of this
        /// property do a table lookup rather than reloading from the assembly.
        /// </summary>
        public static string DataComparerConnectionsPage_Caption {
            get {
                return ResourceManager.GetString("DataComparerConnectionsPage_Caption", resourceCulture);
            }
        }

        public static string DataComparerConnectionsPage_Description {
            get {
                return ResourceManager.GetString("DataComparerConnectionsPage_Description", resourceCulture);
            }
        }

        public static string DataComparerMappingPage_Caption {
            get {
                return ResourceManager.GetString("DataComparerMappingPage_Caption", resourceCulture);
            }
        }

        public static string DataComparerMappingPage_Description {
            get {
                return ResourceManager.GetString("DataComparerMappingPage_Description", resourceCulture);
            }
        }

        public static string DataComparerOptionsPage_Caption {
            get {
                return ResourceManager.GetString("DataComparerOptionsPage_Caption", resourceCulture);
            }
        }

        public static string DataComparerOptionsPage_Description {
            get {
                return ResourceManager.GetString("DataComparerOptionsPage_Description", resourceCulture);
            }
        }

        /// <summary>
        /// When Culture names a language with no satellite assembly, the manager falls back to the
        /// neutral resources for a lookup like this one instead of failing.
        /// </summary>
        public static string DataConnectionSupport_CommitOnClose {
            get {
                return ResourceManager.GetString("DataConnectionSupport_CommitOnClose", resourceCulture);
            }
        }

        public static string DateExportFileFilter {
            get {
                return ResourceManager.GetString("DateExportFileFilter", resourceCulture);
            }
        }

        public static string DbCheckConstraint_Edit {
            get {
                return ResourceManager.GetString("DbCheckConstraint_Edit", resourceCulture);
            }
        }

        public static string DbCheckConstraint_View {
            get {
                return ResourceManager.GetString("DbCheckConstraint_View", resourceCulture);
            }
        }

        public static string DbColumn_EditColumn {
            get {
                return ResourceManager.GetString("DbColumn_EditColumn", resourceCulture);
            }
        }

        public static string DbColumn_ViewColumn {
            get {
                return ResourceManager.GetString("DbColumn_ViewColumn", resourceCulture);
            }
        }

        public static string DbForeignKey_Edit {
            get {
                return ResourceManager.GetString("DbForeignKey_Edit", resourceCulture);
            }
        }

        public static string DbForeignKey_View {
            get {
                return ResourceManager.GetString("DbForeignKey_View", resourceCulture);
            }
        }

        public static string DbIndex_Edit {
            get {
                return ResourceManager.GetString("DbIndex_Edit", resourceCulture);
            }
        }

        public static string DbIndex_View {
            get {
                return ResourceManager.GetString("DbIndex_View", resourceCulture);
            }
        }

        /// <summary>
        /// The result is null when the key is absent from every resource set. Concatenating that
        /// result simply drops it, while calls that need a non-null format string, such as
        /// string.Format, throw ArgumentNullException.
        /// </summary>
        public static string DbObject_CompileDebugMenu {
            get {
                return ResourceManager.GetString("DbObject_CompileDebugMenu", resourceCulture);
            }
        }

        public static string DbObject_CompileDebugSuccessful {
            get {
                return ResourceManager.GetString("DbObject_CompileDebugSuccessful", resourceCulture);
            }
        }

        public static string DbObject_CompileMenu {
            get {
                return ResourceManager.GetString("DbObject_CompileMenu", resourceCulture);
            }
        }

        public static string DbObject_CompileSuccessful {
            get {
                return ResourceManager.GetString("DbObject_CompileSuccessful", resourceCulture);
            }
        }

        public static string DbObject_ConfirmDrop {
            get {
                return ResourceManager.GetString("DbObject_ConfirmDrop", resourceCulture);
            }
        }

        public static string DbObject_Edit {
            get {
                return ResourceManager.GetString("DbObject_Edit", resourceCulture);
            }
        }

        public static string DbObject_MenuDebug {
            get {
                return ResourceManager.GetString("DbObject_MenuDebug", resourceCulture);
            }
        }

        /// <summary>
        /// Trace with Culture null on a thread whose UI culture is "de-DE": the manager tries the
        /// de-DE set, then de, then the neutral table. The first of those holding
        /// "DbObjectDocument_SavingObject" supplies the text.
        /// </summary>
        public static string DbObjectDocument_SavingObject {
            get {
                return ResourceManager.GetString("DbObjectDocument_SavingObject", resourceCulture);
            }
        }

        public static string DbObjectDocument_SavingObjectDone {
            get {
                return ResourceManager.GetString("DbObjectDocument_SavingObjectDone", resourceCulture);
            }
        }

        public static string DbPrimaryKey_Edit {
            get {
                return ResourceManager.GetString("DbPrimaryKey_Edit", resourceCulture);
            }
        }

        public static string DbPrimaryKey_View {
            get {
                return ResourceManager.GetString("DbPrimaryKey_View", resourceCulture);
            }
        }

        /// <summary>
        /// If the neutral table cannot be found under the base name in this assembly, this getter
        /// throws MissingManifestResourceException instead of returning null. In that case no
        /// fallback set is reachable at all.
        /// </summary>
        public static string DbTable_ConfirmTruncate {
            get {
                return ResourceManager.GetString("DbTable_ConfirmTruncate", resourceCulture);
            }
        }

        public static string DbTable_DataLost {
            get {
                return ResourceManager.GetString("DbTable_DataLost", resourceCulture);
            }
        }

        public static string DbTable_Edit {
            get {
                return ResourceManager.GetString("DbTable_Edit", resourceCulture);
            }
        }

        public static string DbTable_RetrieveData {
            get {
                return ResourceManager.GetString("DbTable_RetrieveData", resourceCulture);
            }
        }

        public static string DbTable_Truncate {
            get {
                return ResourceManager.GetString("DbTable_Truncate", resourceCulture);
            }
        }

        public static string DbTable_TruncateSuccess {
            get {
                return ResourceManager.GetString("DbTable_TruncateSuccess", resourceCulture);
            }
        }

        public static string DbTables_ConfirmTruncate {
            get {
                return ResourceManager.GetString("DbTables_ConfirmTruncate", resourceCulture);
            }
        }

        public static string DbTables_TruncateFailed {
            get {
                return ResourceManager.GetString("DbTables_TruncateFailed", resourceCulture);
            }
        }

        public static string DbTables_TruncateSuccess {
            get {
                return ResourceManager.GetString("DbTables_TruncateSuccess", resourceCulture);
            }
        }

        /// <summary>
        /// The key passed is the literal "DbTigger_Drop". The table entry must carry exactly that
        /// name, and renaming the property without also renaming the key, or the reverse, makes the
        /// getter return null.
        /// </summary>
        public static string DbTigger_Drop {
            get {
                return ResourceManager.GetString("DbTigger_Drop", resourceCulture);
            }
        }

        public static string DbTrigger_Edit {
            get {
                return ResourceManager.GetString("DbTrigger_Edit", resourceCulture);
            }
        }

        public static string DbUniqueKey_Edit {
            get {
                return ResourceManager.GetString("DbUniqueKey_Edit", resourceCulture);
            }
        }

        public static string DbUniqueKey_View {
            get {
                return ResourceManager.GetString("DbUniqueKey_View", resourceCulture);
            }
        }

        public static string DbView_Edit {
            get {
                return ResourceManager.GetString("DbView_Edit", resourceCulture);
            }
        }

        public static string DdlOptionsCategory_Data {
            get {
                return ResourceManager.GetString("DdlOptionsCategory_Data", resourceCulture);
            }
        }

        public static string DdlOptionsCategory_General {
            get {
                return ResourceManager.GetString("DdlOptionsCategory_General", resourceCulture);
            }
        }

        public static string DdlOptionsCategory_Global {
            get {
                return ResourceManager.GetString("DdlOptionsCategory_Global", resourceCulture);
            }
        }

        public static string DdlOptionsCategory_Partitions {
            get {
                return ResourceManager.GetString("DdlOptionsCategory_Partitions", resourceCulture);
            }
        }

        public static string DdlOptionsCategory_Tables {
            get {
                return ResourceManager.GetString("DdlOptionsCategory_Tables", resourceCulture);
            }
        }

        public static string DdlOptionsCategory_Users {
            get {
                return ResourceManager.GetString("DdlOptionsCategory_Users", resourceCulture);
            }
        }

        /// <summary>
        /// Like every text property here, this one has no setter. Its text can change only by
        /// editing the resource tables or switching Culture, not by assignment through this class.
        /// </summary>
        public static string DdlWizard {
            get {
                return ResourceManager.GetString("DdlWizard", resourceCulture);
            }
        }

        public static string DeleteAllBreakpointsQuestion {
            get {
                return ResourceManager.GetString("DeleteAllBreakpointsQuestion", resourceCulture);
            }
        }

        public static string DeleteBreakpointCmdText {
            get {
                return ResourceManager.GetString("DeleteBreakpointCmdText", resourceCulture);
            }
        }

        public static string DeleteBreakpointCmdToolTip {
            get {
                return ResourceManager.GetString("DeleteBreakpointCmdToolTip", resourceCulture);
            }
        }

        public static string DisableAllBreakpoints {
            get {
                return ResourceManager.GetString("DisableAllBreakpoints", resourceCulture);
            }
        }

        public static string DockingManager_HideAll {
            get {
                return ResourceManager.GetString("DockingManager_HideAll", resourceCulture);
            }
        }

        public static string DockingManager_ShowAll {
            get {
                return ResourceManager.GetString("DockingManager_ShowAll", resourceCulture);
            }
        }

        /// <summary>
        /// "Duplicate" matches only the entry with exactly that name. It is not a prefix search, so
        /// it never returns the text stored under "DuplicateQuickly" below.
        /// </summary>
        public static string Duplicate {
            get {
                return ResourceManager.GetString("Duplicate", resourceCulture);
            }
        }

        public static string DuplicateQuickly {
            get {
                return ResourceManager.GetString("DuplicateQuickly", resourceCulture);
            }
        }

        public static string EnableAllBreakpoints {
            get {
                return ResourceManager.GetString("EnableAllBreakpoints", resourceCulture);
            }
        }

        /// <summary>
        /// Read from a worker thread while Culture is null, this uses that worker's
        /// CurrentUICulture. That culture need not equal the UI thread's unless it was set on the
        /// worker.
        /// </summary>
        public static string ErrorReportForm_Apologize {
            get {
                return ResourceManager.GetString("ErrorReportForm_Apologize", resourceCulture);
            }
        }

        public static string ErrorReportForm_ErrorHeader {
            get {
                return ResourceManager.GetString("ErrorReportForm_ErrorHeader", resourceCulture);
            }
        }

        public static string ErrorReportForm_FatalErrorHeader {
            get {
                return ResourceManager.GetString("ErrorReportForm_FatalErrorHeader", resourceCulture);
            }
        }

        public static string ErrorReportForm_Improve {
            get {
                return ResourceManager.GetString("ErrorReportForm_Improve", resourceCulture);
            }
        }

        public static string ErrorReportForm_Restart {
            get {
                return ResourceManager.GetString("ErrorReportForm_Restart", resourceCulture);
            }
        }

        public static string ErrorReportForm_RestartWarning {
            get {
                return ResourceManager.GetString("ErrorReportForm_RestartWarning", resourceCulture);
            }
        }

        public static string ExpImpText {
            get {
                return ResourceManager.GetString("ExpImpText", resourceCulture);
            }
        }

        public static string ExportDataCmdText {
            get {
                return ResourceManager.GetString("ExportDataCmdText", resourceCulture);
            }
        }

        public static string ExportDataCmdToolTip {
            get {
                return ResourceManager.GetString("ExportDataCmdToolTip", resourceCulture);
            }
        }

        public static string ExportDataToOtherFormat {
            get {
                return ResourceManager.GetString("ExportDataToOtherFormat", resourceCulture);
            }
        }

        public static string ExportSqlCmdText {
            get {
                return ResourceManager.GetString("ExportSqlCmdText", resourceCulture);
            }
        }

        /// <summary>
        /// Setting Culture to CultureInfo.InvariantCulture makes this and every other getter skip
        /// the culture-specific sets and read the neutral table directly.
        /// </summary>
        public static string FindAllFooterFormat {
            get {
                return ResourceManager.GetString("FindAllFooterFormat", resourceCulture);
            }
        }

        public static string FindAllHeaderFormat {
            get {
                return ResourceManager.GetString("FindAllHeaderFormat", resourceCulture);
            }
        }

        public static string FindInDbExplorerCmdText {
            get {
                return ResourceManager.GetString("FindInDbExplorerCmdText", resourceCulture);
            }
        }

        public static string FindInDbExplorerCmdTooltip {
            get {
                return ResourceManager.GetString("FindInDbExplorerCmdTooltip", resourceCulture);
            }
        }

        public static string FindInSecurityManager {
            get {
                return ResourceManager.GetString("FindInSecurityManager", resourceCulture);
            }
        }

        public static string FindStatus {
            get {
                return ResourceManager.GetString("FindStatus", resourceCulture);
            }
        }

        public static string FolderNotExist {
            get {
                return ResourceManager.GetString("FolderNotExist", resourceCulture);
            }
        }

        public static string FolderNotExistWarning {
            get {
                return ResourceManager.GetString("FolderNotExistWarning", resourceCulture);
            }
        }

        public static string FunctionAltered {
            get {
                return ResourceManager.GetString("FunctionAltered", resourceCulture);
            }
        }

        public static string FunctionCreated {
            get {
                return ResourceManager.GetString("FunctionCreated", resourceCulture);
            }
        }

        public static string FunctionDropped {
            get {
                return ResourceManager.GetString("FunctionDropped", resourceCulture);
            }
        }

        public static string ImageFileFilter {
            get {
                return ResourceManager.GetString("ImageFileFilter", resourceCulture);
            }
        }

        public static string IncrementalSearchStatus {
            get {
                return ResourceManager.GetString("IncrementalSearchStatus", resourceCulture);
            }
        }

        public static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }

        public static string NewColumnCmdText {
            get {
                return ResourceManager.GetString("NewColumnCmdText", resourceCulture);
            }
        }

        public static string NewForeignKeyCmdText {
            get {
                return ResourceManager.GetString("NewForeignKeyCmdText", resourceCulture);
            }
        }

        public static string NewFunction {
            get {
                return ResourceManager.GetString("NewFunction", resourceCulture);
            }
        }

        /// <summary>
        /// The "Short" suffix makes this a separate entry from NewFunction. If it is missing in a
        /// culture, fallback walks up to parent cultures for this same key and never substitutes
        /// the longer entry's text.
        /// </summary>
        public static string NewFunctionShort {
            get {
                return ResourceManager.GetString("NewFunctionShort", resourceCulture);
            }
        }

        public static string NewIndexCmdText {
            get {
                return ResourceManager.GetString("NewIndexCmdText", resourceCulture);
            }
        }

        public static string NewMenu {
            get {
                return ResourceManager.GetString("NewMenu", resourceCulture);
            }
        }

        public static string NewPrimaryKeyCmdText {
            get {
                return ResourceManager.GetString("NewPrimaryKeyCmdText", resourceCulture);
            }
        }

        public static string NewProcedure {
            get {
                return ResourceManager.GetString("NewProcedure", resourceCulture);
            }
        }

        public static string NewProcedureShort {
            get {
                return ResourceManager.GetString("NewProcedureShort", resourceCulture);
            }
        }

        public static string NewSubQuery {
            get {
                return ResourceManager.GetString("NewSubQuery", resourceCulture);
            }
        }

        public static string NewTable {
            get {
                return ResourceManager.GetString("NewTable", resourceCulture);
            }
        }

        public static string NewTableShort {
            get {
                return ResourceManager.GetString("NewTableShort", resourceCulture);
            }
        }

        public static string NewTrigger {
            get {
                return ResourceManager.GetString("NewTrigger", resourceCulture);
            }
        }

        public static string NewTriggerShort {
            get {
                return ResourceManager.GetString("NewTriggerShort", resourceCulture);
            }
        }

        public static string NewUser {
            get {
                return ResourceManager.GetString("NewUser", resourceCulture);
            }
        }

        public static string NewView {
            get {
                return ResourceManager.GetString("NewView", resourceCulture);
            }
        }

        public static string NewViewShort {
            get {
                return ResourceManager.GetString("NewViewShort", resourceCulture);
            }
        }

        /// <summary>
        /// Example of partial translation: with Culture "pt-BR", if only the pt set defines
        /// "NotFoundStatus", the pt-BR lookup misses, pt supplies the text, and the neutral value
        /// is never consulted.
        /// </summary>
        public static string NotFoundStatus {
            get {
                return ResourceManager.GetString("NotFoundStatus", resourceCulture);
            }
        }

        public static string ObjectAltered {
            get {
                return ResourceManager.GetString("ObjectAltered", resourceCulture);
            }
        }

        public static string ObjectCreated {
            get {
                return ResourceManager.GetString("ObjectCreated", resourceCulture);
            }
        }

        public static string ObjectDropped {
            get {
                return ResourceManager.GetString("ObjectDropped", resourceCulture);
            }
        }

        /// <summary>
        /// An entry stored as an empty string comes back as "", which differs from the null
        /// returned for a missing key, so callers can tell the two cases apart.
        /// </summary>
        public static string ObjectDuplicatedTo {
            get {
                return ResourceManager.GetString("ObjectDuplicatedTo", resourceCulture);
            }
        }

        public static string ObjectRenamed {
            get {
                return ResourceManager.GetString("ObjectRenamed", resourceCulture);
            }
        }

        public static string OpenCmdText {
            get {
                return ResourceManager.GetString("OpenCmdText", resourceCulture);
            }
        }

        public static string OpenCmdTooltip {
            get {
                return ResourceManager.GetString("OpenCmdTooltip", resourceCulture);
            }
        }

        public static string PassedEnd {
            get {
                return ResourceManager.GetString("PassedEnd", resourceCulture);
            }
        }

        public static string PlainTextFileFilter {
            get {
                return ResourceManager.GetString("PlainTextFileFilter", resourceCulture);
            }
        }

        public static string PrintWarning {
            get {
                return ResourceManager.GetString("PrintWarning", resourceCulture);
            }
        }

        public static string Privileges {
            get {
                return ResourceManager.GetString("Privileges", resourceCulture);
            }
        }

        public static string ProcedureAltered {
            get {
                return ResourceManager.GetString("ProcedureAltered", resourceCulture);
            }
        }

        public static string ProcedureCreated {
            get {
                return ResourceManager.GetString("ProcedureCreated", resourceCulture);
            }
        }

        public static string ProcedureExecute {
            get {
                return ResourceManager.GetString("ProcedureExecute", resourceCulture);
            }
        }

        public static string PropertiesCaption {
            get {
                return ResourceManager.GetString("PropertiesCaption", resourceCulture);
            }
        }

        public static string RenameObject {
            get {
                return ResourceManager.GetString("RenameObject", resourceCulture);
            }
        }

        public static string ReplaceAllDone {
            get {
                return ResourceManager.GetString("ReplaceAllDone", resourceCulture);
            }
        }

        public static string ReplaceAllHeaderFormat {
            get {
                return ResourceManager.GetString("ReplaceAllHeaderFormat", resourceCulture);
            }
        }

        public static string ResultFindComplete {
            get {
                return ResourceManager.GetString("ResultFindComplete", resourceCulture);
            }
        }

        public static string ResultNoMoreOccurrences {
            get {
                return ResourceManager.GetString("ResultNoMoreOccurrences", resourceCulture);
            }
        }

        public static string ResultNotFound {
            get {
                return ResourceManager.GetString("ResultNotFound", resourceCulture);
            }
        }

        public static string RichTextFileFilter {
            get {
                return ResourceManager.GetString("RichTextFileFilter", resourceCulture);
            }
        }

        public static string RootQuery {
            get {
                return ResourceManager.GetString("RootQuery", resourceCulture);
            }
        }

        public static string SaveReadOnlyFileCaption {
            get {
                return ResourceManager.GetString("SaveReadOnlyFileCaption", resourceCulture);
            }
        }

        public static string SaveReadOnlyFileText {
            get {
                return ResourceManager.GetString("SaveReadOnlyFileText", resourceCulture);
            }
        }

        public static string SchemaExportMenuText {
            get {
                return ResourceManager.GetString("SchemaExportMenuText", resourceCulture);
            }
        }

        public static string SchemaImportMenuText {
            get {
                return ResourceManager.GetString("SchemaImportMenuText", resourceCulture);
            }
        }

        /// <summary>
        /// Culture here only decides which resource set supplies the text. Formatting numbers into
        /// the returned string follows whatever culture the caller hands to the formatting call,
        /// not this field.
        /// </summary>
        public static string SizeFormat {
            get {
                return ResourceManager.GetString("SizeFormat", resourceCulture);
            }
        }

        public static string SortAscCmdText {
            get {
                return ResourceManager.GetString("SortAscCmdText", resourceCulture);
            }
        }

        public static string SortAscCmdToolTip {
            get {
                return ResourceManager.GetString("SortAscCmdToolTip", resourceCulture);
            }
        }

        public static string SortDescCmdText {
            get {
                return ResourceManager.GetString("SortDescCmdText", resourceCulture);
            }
        }

        public static string SortDescCmdToolTip {
            get {
                return ResourceManager.GetString("SortDescCmdToolTip", resourceCulture);
            }
        }

        public static string SourceControl_ConnectionText {
            get {
                return ResourceManager.GetString("SourceControl_ConnectionText", resourceCulture);
            }
        }

        public static string SourceControl_DatabaseText {
            get {
                return ResourceManager.GetString("SourceControl_DatabaseText", resourceCulture);
            }
        }

        public static string SourceControl_EditText {
            get {
                return ResourceManager.GetString("SourceControl_EditText", resourceCulture);
            }
        }

        public static string SourceControl_NewText {
            get {
                return ResourceManager.GetString("SourceControl_NewText", resourceCulture);
            }
        }

        public static string SourceControl_ProjectText {
            get {
                return ResourceManager.GetString("SourceControl_ProjectText", resourceCulture);
            }
        }

        public static string SourceControl_SchemaText {
            get {
                return ResourceManager.GetString("SourceControl_SchemaText", resourceCulture);
            }
        }

        public static string SourceDatabase {
            get {
                return ResourceManager.GetString("SourceDatabase", resourceCulture);
            }
        }

        public static string SourceSchema {
            get {
                return ResourceManager.GetString("SourceSchema", resourceCulture);
            }
        }

        public static string SqlDE {
            get {
                return ResourceManager.GetString("SqlDE", resourceCulture);
            }
        }

        public static string TableAltered {
            get {
                return ResourceManager.GetString("TableAltered", resourceCulture);
            }
        }

        public static string TableCreated {
            get {
                return ResourceManager.GetString("TableCreated", resourceCulture);
            }
        }

        public static string TableDropped {
            get {
                return ResourceManager.GetString("TableDropped", resourceCulture);
            }
        }

        /// <summary>
        /// These TargetControl_ keys form a group separate from the SourceControl_ keys that share
        /// their suffixes. Each getter resolves only its own key, so adding one group's entries to
        /// a culture does not fill in the other group.
        /// </summary>
        public static string TargetControl_ConnectionText {
            get {
                return ResourceManager.GetString("TargetControl_ConnectionText", resourceCulture);
            }
        }

        public static string TargetControl_DatabaseText {
            get {
                return ResourceManager.GetString("TargetControl_DatabaseText", resourceCulture);
            }
        }

        public static string TargetControl_EditText {
            get {
                return ResourceManager.GetString("TargetControl_EditText", resourceCulture);
            }
        }

        public static string TargetControl_NewText {
            get {
                return ResourceManager.GetString("TargetControl_NewText", resourceCulture);
            }
        }

        public static string TargetControl_ProjectText {
            get {
                return ResourceManager.GetString("TargetControl_ProjectText", resourceCulture);
            }
        }

        public static string TargetControl_SchemaText {
            get {
                return ResourceManager.GetString("TargetControl_SchemaText", resourceCulture);
            }
        }

        public static string TargetDatabase {
            get {
                return ResourceManager.GetString("TargetDatabase", resourceCulture);
            }
        }

        public static string TargetSchema {
            get {
                return ResourceManager.GetString("TargetSchema", resourceCulture);
            }
        }

        public static string TemplateListDescription {
            get {
                return ResourceManager.GetString("TemplateListDescription", resourceCulture);
            }
        }

        public static string TemplateShortcutInDescFormat {
            get {
                return ResourceManager.GetString("TemplateShortcutInDescFormat", resourceCulture);
            }
        }

        /// <summary>
        /// The first read in a culture not yet used can make the manager load a satellite assembly
        /// from disk. That read costs more than later ones, which are served from the cached set.
        /// </summary>
        public static string TreeNodeLoading {
            get {
                return ResourceManager.GetString("TreeNodeLoading", resourceCulture);
            }
        }

        public static string TriggerAltered {
            get {
                return ResourceManager.GetString("TriggerAltered", resourceCulture);
            }
        }

        public static string TriggerCreated {
            get {
                return ResourceManager.GetString("TriggerCreated", resourceCulture);
            }
        }

        public static string TriggerDropped {
            get {
                return ResourceManager.GetString("TriggerDropped", resourceCulture);
            }
        }

        public static string UserAltered {
            get {
                return ResourceManager.GetString("UserAltered", resourceCulture);
            }
        }

        public static string UserCreated {
            get {
                return ResourceManager.GetString("UserCreated", resourceCulture);
            }
        }

        public static string UserDropped {
            get {
                return ResourceManager.GetString("UserDropped", resourceCulture);
            }
        }

        public static string ViewAltered {
            get {
                return ResourceManager.GetString("ViewAltered", resourceCulture);
            }
        }

        public static string ViewCreated {
            get {
                return ResourceManager.GetString("ViewCreated", resourceCulture);
            }
        }

        /// <summary>
        /// An entry added to the table without a matching property here can still be read through
        /// ResourceManager.GetString with its key. Only the typed getter is absent.
        /// </summary>
        public static string ViewDropped {
            get {
                return ResourceManager.GetString("ViewDropped", resourceCulture);
            }
        }
    }
}
