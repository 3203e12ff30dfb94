// Stand-in for VelneNo.Editor constants, style names, printing options and the outline/popup helper types.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Common;

namespace VelneNo.Editor
{
	public static class EditConsts
	{
		public static char EofSymbol = '\0';
		public static char EolSymbol = '\0';
		public static readonly char[] DefaultDelimiters = ".,;:()[]{}<>=+-*/%&|^!~'\"`@#?\\".ToCharArray();
		public static readonly FontStyle DefaultUrlFontStyle = FontStyle.Underline;
		public static readonly Color DefaultReswordForeColor = Color.Blue;
		public static readonly Color DefaultCommentsForeColor = Color.Green;
		public static readonly Color DefaultStringsForeColor = Color.Maroon;
		public static readonly Color DefaultDirectivesForeColor = Color.Blue;
		public static readonly Color DefaultXmlCommentsForeColor = Color.Gray;
		public static readonly Color DefaultHtmlTagsForeColor = Color.Maroon;
		public static readonly Color DefaultLineNumbersForeColor = Color.Teal;
		public static readonly Color DefaultHyperTextForeColor = Color.Blue;
		public static readonly Color DefaultSpellForeColor = Color.Red;
		public static readonly Color DefaultBracesForeColor = Color.Black;
		public static readonly Color DefaultBracesBackColor = Color.LightGray;
		public static readonly Color DefaultGutterForeColor = Color.Gray;
		public static readonly Color DefaultGutterBackColor = SystemColors.Control;
		public static readonly Color DefaultLineModificatorChangedColor = Color.Yellow;
		public static readonly Color DefaultLineModificatorSavedColor = Color.LimeGreen;
		public static readonly Color DefaultLineSeparatorLineColor = Color.Gray;
		public static readonly Color DefaultOutlineForeColor = Color.Gray;
		public static readonly Color DefaultHighlightForeColor = SystemColors.HighlightText;
		public static readonly Color DefaultHighlightBackColor = SystemColors.Highlight;
		public static readonly Color DefaultInactiveHighlightForeColor = SystemColors.ControlText;
		public static readonly Color DefaultInactiveHighlightBackColor = SystemColors.ControlLight;
	}

	public static class StringConsts
	{
		public const string SymbolsName = "Symbols", SymbolsInternalName = "Symbols";
		public const string BracesName = "Braces", BracesInternalName = "Braces";
		public const string OperatorsName = "Operators", OperatorsInternalName = "Operators";
		public const string FunctionsName = "Functions", FunctionsInternalName = "Functions";
		public const string ObjectsName = "Objects", ObjectsInternalName = "Objects";
		public const string NewObjectsName = "New Objects", NewObjectsInternalName = "NewObjects";
		public const string IdentsName = "Identifiers", IdentsInternalName = "Identifiers";
		public const string NumbersName = "Numbers", NumbersInternalName = "Numbers";
		public const string ReswordsName = "Reserved Words", ReswordsInternalName = "ReservedWords";
		public const string CommentsName = "Comments", CommentsInternalName = "Comments";
		public const string StringsName = "Strings", StringsInternalName = "Strings";
		public const string DirectivesName = "Directives", DirectivesInternalName = "Directives";
		public const string XMLCommentsName = "XML Comments", XMLCommentsInternalName = "XmlComments";
		public const string HTMLTagsName = "HTML Tags", HTMLTagsInternalName = "HtmlTags";
		public const string WhiteSpaceName = "White Space", WhiteSpaceInternalName = "WhiteSpace";
		public const string LineNumbersName = "Line Numbers", LineNumbersInternalName = "LineNumbers";
		public const string HyperTextName = "Hypertext", HyperTextInternalName = "HyperText";
		public const string MisspelledWordsName = "Misspelled Words", MisspelledWordsInternalName = "MisspelledWords";
		public const string WindowColorName = "Window", WindowColorInternalName = "Window";
		public const string BraceMatchingName = "Brace Matching", BraceMatchingInternalName = "BraceMatching";
		public const string GutterPenColorName = "Gutter", GutterPenColorInternalName = "Gutter";
		public const string LineModificatorChangedName = "Changed Lines", LineModificatorChangedInternalName = "LineModificatorChanged";
		public const string LineModificatorSavedName = "Saved Lines", LineModificatorSavedInternalName = "LineModificatorSaved";
		public const string LineSeparatorName = "Line Separator", LineSeparatorInternalName = "LineSeparator";
		public const string CodeOutlinePenColorName = "Code Outline", CodeOutlinePenColorInternalName = "CodeOutline";
		public const string ActiveSelectionName = "Selected Text", ActiveSelectionInternalName = "ActiveSelection";
		public const string InactiveSelectionName = "Inactive Selected Text", InactiveSelectionInternalName = "InactiveSelection";
	}

	public class LexStyleItem
	{
		public string Name;
		public string InternalName;
		public Color ForeColor;
		public Color BackColor;
		public FontStyle FontStyle;
		public bool PlainText;

		public LexStyleItem(string name, string internalName)
			: this(name, internalName, Color.Empty, Color.Empty, FontStyle.Regular, false)
		{
		}

		public LexStyleItem(string name, string internalName, Color foreColor)
			: this(name, internalName, foreColor, Color.Empty, FontStyle.Regular, false)
		{
		}

		public LexStyleItem(string name, string internalName, Color foreColor, Color backColor)
			: this(name, internalName, foreColor, backColor, FontStyle.Regular, false)
		{
		}

		public LexStyleItem(string name, string internalName, Color foreColor, Color backColor, FontStyle fontStyle, bool plainText)
		{
			Name = name;
			InternalName = internalName;
			ForeColor = foreColor;
			BackColor = backColor;
			FontStyle = fontStyle;
			PlainText = plainText;
		}
	}

	[Flags]
	public enum PrintOptions
	{
		None = 0,
		UseHeader = 0x1,
		UseFooter = 0x2,
		PageNumbers = 0x4,
		LineNumbers = 0x8,
		PrintSelection = 0x10,
		UseSyntax = 0x20,
		UseColors = 0x40,
		WordWrap = 0x80
	}

	public class PageHeader
	{
		public string LeftText = string.Empty;
		public string CenterText = string.Empty;
		public string RightText = string.Empty;
		public Point Offset = Point.Empty;
		public Font Font = new Font(FontFamily.GenericSansSerif, 8f);

		public void Paint(IPainter painter, Rectangle rect, int page, int pages, bool pageNumbers)
		{
			Graphics g = ((Painter)painter).Graphics;
			string right = pageNumbers ? string.Format("{0} / {1}", page + 1, pages) : RightText;
			TextRenderer.DrawText(g, LeftText, Font, rect, Color.Black, TextFormatFlags.Left | TextFormatFlags.NoPrefix);
			TextRenderer.DrawText(g, CenterText, Font, rect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix);
			TextRenderer.DrawText(g, right, Font, rect, Color.Black, TextFormatFlags.Right | TextFormatFlags.NoPrefix);
		}
	}

	public interface IPrinting
	{
		PageHeader Header { get; set; }
		PageHeader Footer { get; set; }
		PrintOptions Options { get; set; }
		ISyntaxEdit OnCreatePrintEdit();
		void OnInitialized();
	}

	public class SortRange
	{
		public readonly IRange Range;
		public readonly int Index;

		public SortRange(IRange range, int index)
		{
			Range = range;
			Index = index;
		}
	}

	public class OutlineList : RangeList
	{
	}

	public class OutRange : Range
	{
		public readonly OutlineList Owner;
		public readonly int Level;
		public readonly string DisplayText;

		public OutRange(OutlineList owner, Point startPoint, Point endPoint, int level, string displayText)
			: base(startPoint, endPoint)
		{
			Owner = owner;
			Level = level;
			DisplayText = displayText;
		}
	}

	public class PopupWnd
	{
		public ICodeCompletionWindow Popup;
		public Form Form;

		public PopupWnd(ICodeCompletionWindow popup, Form form)
		{
			Popup = popup;
			Form = form;
		}

		public void Release()
		{
			Popup = null;
			Form = null;
		}
	}
}
