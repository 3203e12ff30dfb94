// Stand-in for Devart.Data.Export.Pdf/.Rtf/.Excel: exporters that write PDF (through PDFsharp), RTF and XLS (through NPOI) tables.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Devart.Data.Export.Excel;
using Devart.Data.Export.Pdf;
using Devart.Data.Export.Rtf;

namespace Devart.Data.Export.Pdf
{
	public enum PdfSizeUnit
	{
		Metric,
		Imperial
	}

	public class PdfPageHeader : BasePageHeader
	{
		public PdfPageHeader()
		{
			Enabled = true;
		}

		public bool Enabled { get; set; }
	}

	public class PdfDocumentOptions
	{
		public PdfDocumentOptions()
		{
			Producer = string.Empty;
		}

		public string Producer { get; set; }
	}

	public class PdfOptions
	{
		public PdfOptions()
		{
			TableStyle = new TableStyle<int>();
			TableStyle.LineWidth = 1;
			DocumentOptions = new PdfDocumentOptions();
			PrintableFormatOptions = new PrintableFormatOptions<PageOptions<PdfPageHeader, PdfSizeUnit, float>>();
		}

		public TableStyle<int> TableStyle { get; set; }
		public PdfDocumentOptions DocumentOptions { get; set; }
		public PrintableFormatOptions<PageOptions<PdfPageHeader, PdfSizeUnit, float>> PrintableFormatOptions { get; set; }
	}

	public class PdfExporter : ExportBase<PdfOptions>
	{
		private string fileName;
		private IList<ExportColumn> columns;
		private List<string[]> rows;

		public PrintableFormatOptions<PageOptions<PdfPageHeader, PdfSizeUnit, float>> PrintableFormatOptions
		{
			get { return Options.PrintableFormatOptions; }
		}

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			this.fileName = fileName;
			columns = exportColumns;
			rows = new List<string[]>();
		}

		protected override void WriteRow(object[] values)
		{
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				texts[i] = FormatValue(values[i], columns[i]).Replace("\r", " ").Replace("\n", " ");
			rows.Add(texts);
		}

		protected override void EndExport()
		{
			if (rows == null)
				return;
			if (GlobalFontSettings.FontResolver == null)
				GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
			PageOptions<PdfPageHeader, PdfSizeUnit, float> page = PrintableFormatOptions.PageOptions;
			TableStyle<int> style = Options.TableStyle;
			XFont headerFont = ToXFont(style.HeaderFont);
			XFont rowFont = ToXFont(style.RowFont);
			XPen pen = new XPen(ToXColor(style.BorderColor), Math.Max(1, style.LineWidth) * 0.5);
			SizeF paper = page.GetPaperSize();
			double left = page.ToPoints(page.MarginLeft), top = page.ToPoints(page.MarginTop);
			double width = paper.Width - left - page.ToPoints(page.MarginRight);
			double bottom = paper.Height - page.ToPoints(page.MarginBottom);
			using (PdfDocument document = new PdfDocument())
			{
				document.Info.Creator = Options.DocumentOptions.Producer;
				// The deflate streams written under Mono fail their checksum, so nothing is compressed there.
				document.Options.NoCompression = Type.GetType("Mono.Runtime") != null;
				double[] widths = GetColumnWidths(width, headerFont, rowFont);
				double headerHeight = headerFont.GetHeight() + 4, rowHeight = rowFont.GetHeight() + 4;
				XGraphics graphics = null;
				double y = 0;
				for (int r = -1; r < rows.Count; r++)
				{
					bool isHeader = r < 0;
					double height = isHeader ? headerHeight : rowHeight;
					if (graphics == null || y + height > bottom)
					{
						if (graphics != null)
							graphics.Dispose();
						graphics = NewPage(document, paper, rowFont, left, top, width, bottom);
						y = top;
						if (!isHeader && page.RepeatHeaderRow)
						{
							DrawRow(graphics, null, left, y, widths, headerHeight, headerFont, style.HeaderTextColor, style.HeaderBackColor, pen);
							y += headerHeight;
						}
					}
					bool alternate = r % 2 == 1;
					DrawRow(graphics, isHeader ? null : rows[r], left, y, widths, height, isHeader ? headerFont : rowFont,
						isHeader ? style.HeaderTextColor : alternate ? style.AltRowTextColor : style.RowTextColor,
						isHeader ? style.HeaderBackColor : alternate ? style.AltRowBackColor : style.RowBackColor, pen);
					y += height;
				}
				graphics.Dispose();
				document.Save(fileName);
			}
			rows = null;
		}

		private XGraphics NewPage(PdfDocument document, SizeF paper, XFont font, double left, double top, double width, double bottom)
		{
			PageOptions<PdfPageHeader, PdfSizeUnit, float> page = PrintableFormatOptions.PageOptions;
			PdfPage pdfPage = document.AddPage();
			pdfPage.Width = XUnit.FromPoint(paper.Width);
			pdfPage.Height = XUnit.FromPoint(paper.Height);
			XGraphics graphics = XGraphics.FromPdfPage(pdfPage);
			if (page.HeaderOptions.Enabled && !string.IsNullOrEmpty(page.HeaderOptions.Text))
				graphics.DrawString(page.HeaderOptions.Text, font, XBrushes.Black, new XRect(left, 0, width, top), XStringFormats.Center);
			if (page.FooterOptions.Enabled && !string.IsNullOrEmpty(page.FooterOptions.Text))
				graphics.DrawString(page.FooterOptions.Text, font, XBrushes.Black, new XRect(left, bottom, width, paper.Height - bottom), XStringFormats.Center);
			return graphics;
		}

		private void DrawRow(XGraphics graphics, string[] texts, double x, double y, double[] widths, double height, XFont font, Color text, Color back, XPen pen)
		{
			XBrush textBrush = new XSolidBrush(ToXColor(text));
			XBrush backBrush = new XSolidBrush(ToXColor(back));
			for (int i = 0; i < widths.Length; i++)
			{
				XRect cell = new XRect(x, y, widths[i], height);
				graphics.DrawRectangle(pen, backBrush, cell);
				string value = texts == null ? columns[i].Caption : texts[i];
				XGraphicsState state = graphics.Save();
				graphics.IntersectClip(cell);
				graphics.DrawString(value, font, textBrush, new XRect(x + 2, y, widths[i] - 4, height), XStringFormats.CenterLeft);
				graphics.Restore(state);
				x += widths[i];
			}
		}

		private double[] GetColumnWidths(double width, XFont headerFont, XFont rowFont)
		{
			double[] widths = new double[columns.Count];
			using (PdfDocument measure = new PdfDocument())
			using (XGraphics graphics = XGraphics.FromPdfPage(measure.AddPage()))
			{
				double total = 0;
				for (int i = 0; i < widths.Length; i++)
				{
					widths[i] = graphics.MeasureString(columns[i].Caption, headerFont).Width + 6;
					for (int r = 0; r < rows.Count && r < 200; r++)
						widths[i] = Math.Max(widths[i], graphics.MeasureString(rows[r][i], rowFont).Width + 6);
					total += widths[i];
				}
				for (int i = 0; i < widths.Length; i++)
					widths[i] = widths[i] * width / Math.Max(total, 1);
			}
			return widths;
		}

		private static XFont ToXFont(Font font)
		{
			if (font == null)
				return new XFont("Arial", 10);
			XFontStyleEx style = (font.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (font.Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
			return new XFont(font.Name, font.SizeInPoints, style);
		}

		private static XColor ToXColor(Color color)
		{
			return XColor.FromArgb(color.R, color.G, color.B);
		}
	}
}

namespace Devart.Data.Export.Rtf
{
	public enum RtfSizeUnit
	{
		Metric,
		Imperial
	}

	public class RtfPageHeader : BasePageHeader
	{
	}

	public class RtfOptions
	{
		public RtfOptions()
		{
			TableStyle = new TableStyle<float>();
			TableStyle.LineWidth = 1f;
			PrintableFormatOptions = new PrintableFormatOptions<PageOptions<RtfPageHeader, RtfSizeUnit, float>>();
		}

		public bool UseUnicode { get; set; }
		public TableStyle<float> TableStyle { get; set; }
		public PrintableFormatOptions<PageOptions<RtfPageHeader, RtfSizeUnit, float>> PrintableFormatOptions { get; set; }
	}
}

namespace Devart.Data.Export
{
	public class RtfExporter : ExportBase<RtfOptions>
	{
		private StreamWriter writer;
		private IList<ExportColumn> columns;
		private int[] cellEdges;
		private readonly Encoding ansi = Encoding.Default;
		private int rowCount;

		public PrintableFormatOptions<PageOptions<RtfPageHeader, RtfSizeUnit, float>> PrintableFormatOptions
		{
			get { return Options.PrintableFormatOptions; }
		}

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			columns = exportColumns;
			rowCount = 0;
			PageOptions<RtfPageHeader, RtfSizeUnit, float> page = PrintableFormatOptions.PageOptions;
			TableStyle<float> style = Options.TableStyle;
			SizeF paper = page.GetPaperSize();
			int marginLeft = Twips(page.ToPoints(page.MarginLeft)), marginRight = Twips(page.ToPoints(page.MarginRight));
			int width = Twips(paper.Width) - marginLeft - marginRight;
			cellEdges = new int[columns.Count];
			for (int i = 0; i < cellEdges.Length; i++)
				cellEdges[i] = width * (i + 1) / cellEdges.Length;
			writer = new StreamWriter(fileName, false, Encoding.ASCII);
			writer.Write("{\\rtf1\\ansi" + (ansi.IsSingleByte ? "\\ansicpg" + ansi.CodePage : string.Empty) + "\\deff0{\\fonttbl{\\f0 " + FontName(style.RowFont) + ";}{\\f1 " + FontName(style.HeaderFont) + ";}}");
			writer.Write("{\\colortbl;" + RtfColor(style.HeaderTextColor) + RtfColor(style.HeaderBackColor) + RtfColor(style.RowTextColor) +
				RtfColor(style.RowBackColor) + RtfColor(style.AltRowTextColor) + RtfColor(style.AltRowBackColor) + RtfColor(style.BorderColor) + "}");
			writer.Write("\\paperw" + Twips(paper.Width) + "\\paperh" + Twips(paper.Height) + "\\margl" + marginLeft + "\\margr" + marginRight +
				"\\margt" + Twips(page.ToPoints(page.MarginTop)) + "\\margb" + Twips(page.ToPoints(page.MarginBottom)) +
				(page.Orientation == PageOrientation.Landscape ? "\\landscape" : string.Empty));
			if (!string.IsNullOrEmpty(page.HeaderOptions.Text))
				writer.Write("{\\header\\pard\\qc " + Escape(page.HeaderOptions.Text) + "\\par}");
			if (!string.IsNullOrEmpty(page.FooterOptions.Text))
				writer.Write("{\\footer\\pard\\qc " + Escape(page.FooterOptions.Text) + "\\par}");
			writer.WriteLine();
			string[] captions = new string[columns.Count];
			for (int i = 0; i < captions.Length; i++)
				captions[i] = columns[i].Caption;
			WriteTableRow(captions, true, 1, 2, style.HeaderFont);
		}

		protected override void WriteRow(object[] values)
		{
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				texts[i] = FormatValue(values[i], columns[i]);
			bool alternate = rowCount++ % 2 == 1;
			WriteTableRow(texts, false, alternate ? 5 : 3, alternate ? 6 : 4, Options.TableStyle.RowFont);
		}

		protected override void EndExport()
		{
			if (writer == null)
				return;
			writer.WriteLine("\\pard\\par}");
			writer.Dispose();
			writer = null;
		}

		private void WriteTableRow(string[] texts, bool header, int textColor, int backColor, Font font)
		{
			int border = Math.Max(1, (int)(Options.TableStyle.LineWidth * 15));
			StringBuilder row = new StringBuilder("\\trowd\\trgaph60" + (header && PrintableFormatOptions.PageOptions.RepeatHeaderRow ? "\\trhdr" : string.Empty));
			foreach (int edge in cellEdges)
				row.Append("\\clcbpat" + backColor + "\\clbrdrt\\brdrs\\brdrw" + border + "\\brdrcf7\\clbrdrl\\brdrs\\brdrw" + border + "\\brdrcf7\\clbrdrb\\brdrs\\brdrw" + border +
					"\\brdrcf7\\clbrdrr\\brdrs\\brdrw" + border + "\\brdrcf7\\cellx" + edge);
			string fontFormat = "\\f" + (header ? 1 : 0) + "\\fs" + (font == null ? 20 : (int)(font.SizeInPoints * 2)) + (font != null && font.Bold ? "\\b" : "\\b0") + "\\cf" + textColor + " ";
			foreach (string text in texts)
				row.Append("\\pard\\intbl" + fontFormat + Escape(text) + "\\cell");
			row.Append("\\row");
			writer.WriteLine(row.ToString());
		}

		private string Escape(string text)
		{
			StringBuilder result = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\\' || c == '{' || c == '}')
					result.Append('\\').Append(c);
				else if (c == '\n')
					result.Append("\\line ");
				else if (c == '\r')
					continue;
				else if (c > 127)
				{
					// Without Unicode a character of the system code page is written as its byte.
					byte[] bytes = ansi.GetBytes(new[] { c });
					result.Append(!Options.UseUnicode && ansi.IsSingleByte && bytes[0] != '?' ? "\\'" + bytes[0].ToString("x2") : "\\u" + (short)c + "?");
				}
				else
					result.Append(c);
			}
			return result.ToString();
		}

		private static string FontName(Font font)
		{
			return font == null ? "Arial" : font.Name;
		}

		private static string RtfColor(Color color)
		{
			return "\\red" + color.R + "\\green" + color.G + "\\blue" + color.B + ";";
		}

		private static int Twips(double points)
		{
			return (int)(points * 20);
		}
	}
}

namespace Devart.Data.Export.Excel
{
	public enum BorderLineStyle
	{
		None,
		Thin,
		Medium,
		Dashed,
		Dotted,
		Thick,
		Double,
		Hair
	}

	public enum ExcelSizeUnit
	{
		Metric,
		Imperial
	}

	public class ExcelPageHeader : BasePageHeader
	{
	}

	public class ExcelTableStyle : TableStyle<BorderLineStyle>
	{
		public ExcelTableStyle()
		{
			LineWidth = Excel.BorderLineStyle.Thin;
		}

		public BorderLineStyle BorderLineStyle
		{
			get { return LineWidth; }
			set { LineWidth = value; }
		}
	}

	public class ExcelOptions
	{
		public ExcelOptions()
		{
			TableStyle = new ExcelTableStyle();
			PrintableFormatOptions = new PrintableFormatOptions<PageOptions<ExcelPageHeader, ExcelSizeUnit, float>>();
		}

		public ExcelTableStyle TableStyle { get; set; }
		public PrintableFormatOptions<PageOptions<ExcelPageHeader, ExcelSizeUnit, float>> PrintableFormatOptions { get; set; }
	}

	public class ExcelExporter : ExportBase<ExcelOptions>
	{
		private const int MaxRows = 65536;
		private string fileName;
		private IList<ExportColumn> columns;
		private HSSFWorkbook workbook;
		private ISheet sheet;
		private ICellStyle headerStyle;
		private ICellStyle[] rowStyles;
		private ICellStyle[] dateStyles;
		private int[] widths;
		private int rowIndex;
		private int rowCount;

		public ExcelOptions ExportFormatOptions
		{
			get { return Options; }
		}

		public PrintableFormatOptions<PageOptions<ExcelPageHeader, ExcelSizeUnit, float>> PrintableFormatOptions
		{
			get { return Options.PrintableFormatOptions; }
		}

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			this.fileName = fileName;
			columns = exportColumns;
			rowCount = 0;
			workbook = new HSSFWorkbook();
			ExcelTableStyle style = Options.TableStyle;
			headerStyle = CreateStyle(style.HeaderTextColor, style.HeaderBackColor, style.HeaderFont, null);
			rowStyles = new ICellStyle[] { CreateStyle(style.RowTextColor, style.RowBackColor, style.RowFont, null), CreateStyle(style.AltRowTextColor, style.AltRowBackColor, style.RowFont, null) };
			dateStyles = new ICellStyle[] { CreateStyle(style.RowTextColor, style.RowBackColor, style.RowFont, "yyyy-mm-dd hh:mm:ss"), CreateStyle(style.AltRowTextColor, style.AltRowBackColor, style.RowFont, "yyyy-mm-dd hh:mm:ss") };
			widths = new int[columns.Count];
			NewSheet();
		}

		protected override void WriteRow(object[] values)
		{
			if (rowIndex >= MaxRows)
				NewSheet();
			IRow row = sheet.CreateRow(rowIndex++);
			int alternate = rowCount++ % 2;
			for (int i = 0; i < values.Length; i++)
			{
				ICell cell = row.CreateCell(i);
				object value = values[i];
				cell.CellStyle = rowStyles[alternate];
				if (value == null || value is DBNull)
					continue;
				if (value is DateTime)
				{
					cell.SetCellValue((DateTime)value);
					cell.CellStyle = dateStyles[alternate];
					widths[i] = Math.Max(widths[i], 19);
				}
				else if (value is bool)
					cell.SetCellValue((bool)value);
				else if (value is IConvertible && !(value is string) && !(value is char))
					cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				else
				{
					string text = FormatValue(value, columns[i]);
					cell.SetCellValue(text.Length > 32767 ? text.Substring(0, 32767) : text);
				}
				widths[i] = Math.Max(widths[i], Math.Min(FormatValue(value, columns[i]).Length, 80));
			}
		}

		protected override void EndExport()
		{
			if (workbook == null)
				return;
			for (int s = 0; s < workbook.NumberOfSheets; s++)
				for (int i = 0; i < widths.Length; i++)
					workbook.GetSheetAt(s).SetColumnWidth(i, Math.Min(255, widths[i] + 2) * 256);
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				workbook.Write(stream);
			workbook.Close();
			workbook = null;
		}

		private void NewSheet()
		{
			sheet = workbook.CreateSheet("Sheet" + (workbook.NumberOfSheets + 1));
			PageOptions<ExcelPageHeader, ExcelSizeUnit, float> page = PrintableFormatOptions.PageOptions;
			sheet.PrintSetup.Landscape = page.Orientation == PageOrientation.Landscape;
			sheet.PrintSetup.PaperSize = GetPaperSize(page.Format);
			sheet.SetMargin(MarginType.TopMargin, page.ToPoints(page.MarginTop) / 72);
			sheet.SetMargin(MarginType.BottomMargin, page.ToPoints(page.MarginBottom) / 72);
			sheet.SetMargin(MarginType.LeftMargin, page.ToPoints(page.MarginLeft) / 72);
			sheet.SetMargin(MarginType.RightMargin, page.ToPoints(page.MarginRight) / 72);
			sheet.Header.Center = page.HeaderOptions.Text;
			sheet.Footer.Center = page.FooterOptions.Text;
			if (page.RepeatHeaderRow)
				sheet.RepeatingRows = new CellRangeAddress(0, 0, 0, Math.Max(0, columns.Count - 1));
			IRow header = sheet.CreateRow(0);
			for (int i = 0; i < columns.Count; i++)
			{
				ICell cell = header.CreateCell(i);
				cell.SetCellValue(columns[i].Caption);
				cell.CellStyle = headerStyle;
				widths[i] = Math.Max(widths[i], columns[i].Caption.Length);
			}
			rowIndex = 1;
		}

		private ICellStyle CreateStyle(Color text, Color back, Font font, string format)
		{
			HSSFPalette palette = workbook.GetCustomPalette();
			ICellStyle style = workbook.CreateCellStyle();
			style.FillForegroundColor = palette.FindSimilarColor(back.R, back.G, back.B).Indexed;
			style.FillPattern = FillPattern.SolidForeground;
			BorderStyle border = (BorderStyle)(int)Options.TableStyle.BorderLineStyle;
			style.BorderTop = style.BorderBottom = style.BorderLeft = style.BorderRight = border;
			short borderColor = palette.FindSimilarColor(Options.TableStyle.BorderColor.R, Options.TableStyle.BorderColor.G, Options.TableStyle.BorderColor.B).Indexed;
			style.TopBorderColor = style.BottomBorderColor = style.LeftBorderColor = style.RightBorderColor = borderColor;
			IFont cellFont = workbook.CreateFont();
			cellFont.Color = palette.FindSimilarColor(text.R, text.G, text.B).Indexed;
			if (font != null)
			{
				cellFont.FontName = font.Name;
				cellFont.FontHeightInPoints = font.SizeInPoints;
				cellFont.IsBold = font.Bold;
				cellFont.IsItalic = font.Italic;
			}
			style.SetFont(cellFont);
			if (format != null)
				style.DataFormat = workbook.CreateDataFormat().GetFormat(format);
			return style;
		}

		private static short GetPaperSize(PageFormat format)
		{
			switch (format)
			{
				case PageFormat.A3: return 8;
				case PageFormat.Executive: return 7;
				case PageFormat.Legal: return 5;
				case PageFormat.Letter: return 1;
				case PageFormat.B5: return 13;
				default: return 9;
			}
		}
	}
}
