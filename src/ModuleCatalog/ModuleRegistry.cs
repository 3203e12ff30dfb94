using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace ModuleCatalog {
  /// <summary>
  /// Represents a class that contains constant module identifiers.
  /// </summary>
  internal static class ModuleRegistry {
    /// <summary>
    /// The module id of the Text Editor module.
    /// </summary>
    public static readonly Guid ModuleIdTextEditor = new Guid("{A400785A-ABFC-4E69-AC95-047527AEF76A}");
    /// <summary>
    /// The module id of the Schema Compare module.
    /// </summary>
    public static readonly Guid ModuleIdSchemaCompare = new Guid("{304B2744-D8B8-45a7-AAD6-D77D64DC8934}");
    /// <summary>
    /// The module id of the Report Designer module.
    /// </summary>
    public static readonly Guid ModuleIdReportDesigner = new Guid("{5BB66C15-B1AC-472b-A260-E9A338FC5AE6}");
    /// <summary>
    /// The module id of the Shell module.
    /// </summary>
    public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");
    /// <summary>
    /// The module id of the Session Host module.
    /// </summary>
    public static readonly Guid ModuleIdSessionHost = new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");
    /// <summary>
    /// Characters that are not allowed in filename
    /// </summary>
    public static readonly char[] InvalidFileNameChars = new [] { '\\', '|', '/', ':', '*', '?', '"', '<', '>' };
    /// <summary>
    /// The module id of the Data Editor module.
    /// </summary>
    public static readonly Guid ModuleIdDataEditor = new Guid("{B412224F-E813-435A-BD94-C19D99DAF1E3}");

    /// <summary>
    /// Clipboard format for DataEditor RowSource transfers
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
    public static string GetClipboardFormatName() { return DataFormats.GetFormat("sytaTor.DataEditor").Name; }
  }
}
