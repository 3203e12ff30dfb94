/*
 * Builds the editor's list of style entries. Each entry pairs a name with an internal name, and
 * some also carry default colors, a font style and a boolean flag. The static Items array is
 * filled by InitStyles when the class is first used. Localize fills it again, so every name is
 * read from StringConsts once more. Entries built from only the two names get whatever defaults
 * the shorter LexStyleItem constructor supplies.
 */
using System.Drawing;

using VelneNo.Common;

namespace VelneNo.Editor.Dialogs
{
    internal class LexStyleItems
    {
        /// <summary>
        /// This is a public, writable static field. Code that kept a reference to the earlier array
        /// goes on seeing the old items after Localize assigns a new one.
        /// </summary>
        public static LexStyleItem[] Items = InitStyles();

        /// <summary>
        /// Each call creates a fresh array of new LexStyleItem instances. Changes made to the items
        /// of an earlier array are not carried over into the new one.
        /// </summary>
        public static LexStyleItem[] InitStyles()
        {
            // The six-argument entries pass a font style and a flag. Comments, strings and XML
            // comments pass FontStyle.Regular with true, and hyper text passes
            // EditConsts.DefaultUrlFontStyle with false. Entries given Color.Empty in one color
            // slot set only the other color.
            LexStyleItem[] lexStyles = new[] {
	            new LexStyleItem(StringConsts.SymbolsName, StringConsts.SymbolsInternalName),
				new LexStyleItem(StringConsts.BracesName, StringConsts.BracesInternalName),
				new LexStyleItem(StringConsts.OperatorsName, StringConsts.OperatorsInternalName),
				new LexStyleItem(StringConsts.FunctionsName, StringConsts.FunctionsInternalName),
				new LexStyleItem(StringConsts.ObjectsName, StringConsts.ObjectsInternalName),
				new LexStyleItem(StringConsts.NewObjectsName, StringConsts.NewObjectsInternalName),
				new LexStyleItem(StringConsts.IdentsName, StringConsts.IdentsInternalName),
				new LexStyleItem(StringConsts.NumbersName, StringConsts.NumbersInternalName),
				new LexStyleItem(StringConsts.ReswordsName, StringConsts.ReswordsInternalName, EditConsts.DefaultReswordForeColor),
				new LexStyleItem(StringConsts.CommentsName, StringConsts.CommentsInternalName, EditConsts.DefaultCommentsForeColor, Color.Empty, FontStyle.Regular, true),
				new LexStyleItem(StringConsts.StringsName, StringConsts.StringsInternalName, EditConsts.DefaultStringsForeColor, Color.Empty, FontStyle.Regular, true),
				new LexStyleItem(StringConsts.DirectivesName, StringConsts.DirectivesInternalName, EditConsts.DefaultDirectivesForeColor),
				new LexStyleItem(StringConsts.XMLCommentsName, StringConsts.XMLCommentsInternalName, EditConsts.DefaultXmlCommentsForeColor, Color.Empty, FontStyle.Regular, true),
				new LexStyleItem(StringConsts.HTMLTagsName, StringConsts.HTMLTagsInternalName, EditConsts.DefaultHtmlTagsForeColor),
				new LexStyleItem(StringConsts.WhiteSpaceName, StringConsts.WhiteSpaceInternalName),
				new LexStyleItem(StringConsts.LineNumbersName, StringConsts.LineNumbersInternalName, EditConsts.DefaultLineNumbersForeColor),
				new LexStyleItem(StringConsts.HyperTextName, StringConsts.HyperTextInternalName, EditConsts.DefaultHyperTextForeColor, Color.Empty, EditConsts.DefaultUrlFontStyle, false),
				new LexStyleItem(StringConsts.MisspelledWordsName, StringConsts.MisspelledWordsInternalName, EditConsts.DefaultSpellForeColor),
				new LexStyleItem(StringConsts.WindowColorName, StringConsts.WindowColorInternalName, Color.Empty, Consts.DefaultControlBackColor), 
				new LexStyleItem(StringConsts.BraceMatchingName, StringConsts.BraceMatchingInternalName,  EditConsts.DefaultBracesForeColor, EditConsts.DefaultBracesBackColor),
				new LexStyleItem(StringConsts.GutterPenColorName, StringConsts.GutterPenColorInternalName,  EditConsts.DefaultGutterForeColor, EditConsts.DefaultGutterBackColor),
				new LexStyleItem(StringConsts.LineModificatorChangedName, StringConsts.LineModificatorChangedInternalName,  EditConsts.DefaultLineModificatorChangedColor, Color.Empty),
				new LexStyleItem(StringConsts.LineModificatorSavedName, StringConsts.LineModificatorSavedInternalName,  EditConsts.DefaultLineModificatorSavedColor, Color.Empty),
				new LexStyleItem(StringConsts.LineSeparatorName, StringConsts.LineSeparatorInternalName,  EditConsts.DefaultLineSeparatorLineColor, Color.Empty),
				new LexStyleItem(StringConsts.CodeOutlinePenColorName, StringConsts.CodeOutlinePenColorInternalName,  EditConsts.DefaultOutlineForeColor, Color.Empty),
				new LexStyleItem(StringConsts.ActiveSelectionName, StringConsts.ActiveSelectionInternalName,  EditConsts.DefaultHighlightForeColor, EditConsts.DefaultHighlightBackColor),
				new LexStyleItem(StringConsts.InactiveSelectionName, StringConsts.InactiveSelectionInternalName,  EditConsts.DefaultInactiveHighlightForeColor, EditConsts.DefaultInactiveHighlightBackColor),
			};
            // The array is returned without being stored here. Only the initializer of Items and
            // Localize assign it.
            return lexStyles;
        }

        public static void Localize()
        {
            // Replaces the whole array rather than updating names in place. Any colors or styles
            // set on the previous items are dropped, and the defaults come back.
            Items = InitStyles();
        }

    /// <summary>
    /// All of the class's behavior is static, so this instance constructor does nothing.
    /// </summary>
    public LexStyleItems() {}
    }
}
