/*
 * Holds the data editor's settings as public fields, each set to its starting value and tagged
 * Persistent with a DefaultValue. The settings cover foreground and background colors for odd,
 * even, focused, selected and inactive rows, print flags, paging sizes and several view modes.
 * Each Color field also carries a ColorDataConvertor type converter, and its DefaultValue is the
 * color's name as text rather than a Color value.
 */
using System.ComponentModel;
using System.Drawing;

namespace Devart.SytaTor
{
  internal sealed class DataEditorOptionGroup : OptionGroup
  {
    /// <summary>
    /// In each color field, the DefaultValue text matches the name of the Color or SystemColors
    /// member used in the initializer, so a change to one must be made to the other or the two will
    /// disagree. C# attaches attributes the same way whatever their order, so the varying attribute
    /// order across fields has no effect.
    /// </summary>
    [DefaultValue("LightYellow")]
    [Persistent]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color OddRowBackColor = Color.LightYellow;
    [Persistent]
    [DefaultValue("ControlText")]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color OddRowForeColor = SystemColors.ControlText;
    [Persistent]
    [TypeConverter(typeof (ColorDataConvertor))]
    [DefaultValue("Window")]
    public Color EvenRowBackColor = SystemColors.Window;
    [DefaultValue("ControlText")]
    [Persistent]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color EvenRowForeColor = SystemColors.ControlText;
    /// <summary>
    /// The focused row starts Transparent for both colors, while the focused cell and the selected
    /// row below start with the system Highlight and HighlightText pair.
    /// </summary>
    [TypeConverter(typeof (ColorDataConvertor))]
    [DefaultValue("Transparent")]
    [Persistent]
    public Color FocusedRowBackColor = Color.Transparent;
    [DefaultValue("Transparent")]
    [Persistent]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color FocusedRowForeColor = Color.Transparent;
    [DefaultValue("Highlight")]
    [TypeConverter(typeof (ColorDataConvertor))]
    [Persistent]
    public Color FocusedCellBackColor = SystemColors.Highlight;
    [Persistent]
    [DefaultValue("HighlightText")]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color FocusedCellForeColor = SystemColors.HighlightText;
    [DefaultValue("Highlight")]
    [Persistent]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color SelectedRowBackColor = SystemColors.Highlight;
    [DefaultValue("HighlightText")]
    [Persistent]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color SelectedRowForeColor = SystemColors.HighlightText;
    /// <summary>
    /// Inactive rows take the system InactiveCaption colors, which follow the current system theme
    /// rather than a fixed named color.
    /// </summary>
    [TypeConverter(typeof (ColorDataConvertor))]
    [DefaultValue("InactiveCaption")]
    [Persistent]
    public Color InactiveRowBackColor = SystemColors.InactiveCaption;
    [Persistent]
    [DefaultValue("InactiveCaptionText")]
    [TypeConverter(typeof (ColorDataConvertor))]
    public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;
    /// <summary>
    /// Four of the five print flags start true. PrintSelectedCards is the only one that starts
    /// false.
    /// </summary>
    [DefaultValue(true)]
    [Persistent]
    public bool PrintVerticalLines = true;
    [DefaultValue(true)]
    [Persistent]
    public bool PrintHorizontalLines = true;
    [DefaultValue(true)]
    [Persistent]
    public bool PrintCardCaptions = true;
    [Persistent]
    [DefaultValue(true)]
    public bool PrintEmptyFields = true;
    [Persistent]
    [DefaultValue(false)]
    public bool PrintSelectedCards = false;
    [DefaultValue(true)]
    [Persistent]
    public bool AutoWidth = true;
    [DefaultValue("G")]
    [Persistent]
    public string DateEditFormat = "";
    [Persistent]
    [DefaultValue(false)]
    public bool BestFitColumns = false;
    [DefaultValue(false)]
    [Persistent]
    public bool ActivateDataWindow = false;
    /// <summary>
    /// The Default-prefixed paging and view fields sit beside same-named fields without the prefix,
    /// and their starting values differ. For example, DefaultPageLength is 1000 against PageLength
    /// 100, and DefaultPaginalMode is true against PaginalMode false.
    /// </summary>
    [Persistent]
    [DefaultValue(1000)]
    public int DefaultPageLength = 1000;
    [Persistent]
    [DefaultValue(true)]
    public bool DefaultPaginalMode = true;
    [Persistent]
    [DefaultValue(false)]
    public bool DefaultCachedUpdates = false;
    [DefaultValue(false)]
    [Persistent]
    public bool DefaultCardViewMode = false;
    [Persistent]
    [DefaultValue(false)]
    public bool DefaultAutoSearchMode = false;
    [Persistent]
    [DefaultValue(false)]
    public bool ShowDataView = false;
    [Persistent]
    [DefaultValue(true)]
    public bool ShowTableDataView = true;
    [DefaultValue(true)]
    [Persistent]
    public bool RedirectToDataWindow = true;
    [Persistent]
    [DefaultValue(false)]
    public bool AutoSearchMode = false;
    [Persistent]
    [DefaultValue(false)]
    public bool CachedUpdatesMode = false;
    [Persistent]
    [DefaultValue(false)]
    public bool ObserverMode = false;
    [DefaultValue(false)]
    [Persistent]
    public bool PaginalMode = false;
    [Persistent]
    [DefaultValue(100)]
    public int PageLength = 100;
    [DefaultValue(false)]
    [Persistent]
    public bool CardViewMode = false;
  }
}
