// Stand-in for Devart.Data.Export.Csv/.Text/.Xml/.Html: exporters that write CSV, fixed-width text, XML and HTML files.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Devart.Data.Export.Csv;
using Devart.Data.Export.Html;
using Devart.Data.Export.Text;
using Devart.Data.Export.Xml;

namespace Devart.Data.Export.Csv
{
	public class CsvOptions
	{
		public CsvOptions()
		{
			Encoding = Encoding.Default;
			ShowHeader = true;
			Delimiter = ',';
			TextQualifierString = "\"";
		}

		public Encoding Encoding { get; set; }
		public bool ShowHeader { get; set; }
		public char Delimiter { get; set; }
		public string TextQualifierString { get; set; }

		public char ColumnDelimiter
		{
			get { return Delimiter; }
			set { Delimiter = value; }
		}
	}

	public class CsvExporter : ExportBase<CsvOptions>
	{
		private StreamWriter writer;
		private IList<ExportColumn> columns;

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			columns = exportColumns;
			writer = new StreamWriter(fileName, false, Options.Encoding);
			if (Options.ShowHeader)
			{
				string[] captions = new string[columns.Count];
				for (int i = 0; i < captions.Length; i++)
					captions[i] = columns[i].Caption;
				WriteLine(captions);
			}
		}

		protected override void WriteRow(object[] values)
		{
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				texts[i] = FormatValue(values[i], columns[i]);
			WriteLine(texts);
		}

		protected override void EndExport()
		{
			if (writer != null)
				writer.Dispose();
			writer = null;
		}

		private void WriteLine(string[] texts)
		{
			string qualifier = Options.TextQualifierString ?? string.Empty;
			for (int i = 0; i < texts.Length; i++)
			{
				if (i > 0)
					writer.Write(Options.Delimiter);
				string text = texts[i];
				if (qualifier.Length > 0 && (text.IndexOf(Options.Delimiter) >= 0 || text.Contains(qualifier) || text.IndexOfAny(new char[] { '\r', '\n' }) >= 0))
					text = qualifier + text.Replace(qualifier, qualifier + qualifier) + qualifier;
				writer.Write(text);
			}
			writer.WriteLine();
		}
	}
}

namespace Devart.Data.Export.Text
{
	public class TextOptions
	{
		public TextOptions()
		{
			Encoding = Encoding.Default;
			ShowHeader = true;
			VerticalHeader = '|';
			HorizontalHeader = '-';
			VerticalBorder = '|';
			HorizontalBorder = '-';
			MaxColumn = 100;
			TextAlignment = HorizontalAlignment.Left;
			Indent = "\t";
		}

		public Encoding Encoding { get; set; }
		public bool ShowHeader { get; set; }
		public bool ShowGrid { get; set; }
		public char VerticalHeader { get; set; }
		public char HorizontalHeader { get; set; }
		public char VerticalBorder { get; set; }
		public char HorizontalBorder { get; set; }
		public int MaxColumn { get; set; }
		public HorizontalAlignment TextAlignment { get; set; }
		public string Indent { get; set; }

		public int VerLineCharCode
		{
			get { return VerticalBorder; }
		}

		public int HorLineCharCode
		{
			get { return HorizontalBorder; }
		}

		public int TopJointCharCode
		{
			get { return VerticalHeader; }
		}

		public int BottomJointCharCode
		{
			get { return HorizontalHeader; }
		}
	}

	public class TextExporter : ExportBase<TextOptions>
	{
		private string fileName;
		private IList<ExportColumn> columns;
		private List<string[]> rows;

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			this.fileName = fileName;
			columns = exportColumns;
			rows = new List<string[]>();
			File.WriteAllText(fileName, string.Empty);
		}

		protected override void WriteRow(object[] values)
		{
			string[] texts = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				texts[i] = FormatValue(values[i], columns[i]).Replace("\t", Options.Indent).Replace("\r", " ").Replace("\n", " ");
			rows.Add(texts);
		}

		protected override void EndExport()
		{
			int[] widths = new int[columns.Count];
			for (int i = 0; i < widths.Length; i++)
			{
				widths[i] = Options.ShowHeader ? columns[i].Caption.Length : 0;
				foreach (string[] row in rows)
					widths[i] = Math.Max(widths[i], row[i].Length);
				if (Options.MaxColumn > 0)
					widths[i] = Math.Min(widths[i], Options.MaxColumn);
			}
			int lineLength = widths.Length + 1;
			foreach (int width in widths)
				lineLength += width;
			bool grid = Options.ShowGrid;
			using (StreamWriter writer = new StreamWriter(fileName, false, Options.Encoding))
			{
				if (Options.ShowHeader)
				{
					string[] captions = new string[columns.Count];
					for (int i = 0; i < captions.Length; i++)
						captions[i] = columns[i].Caption;
					if (grid)
						writer.WriteLine(new string(Options.HorizontalHeader, lineLength));
					WriteLine(writer, captions, widths, grid ? Options.VerticalHeader : ' ');
					if (grid)
						writer.WriteLine(new string(Options.HorizontalHeader, lineLength));
				}
				else if (grid)
					writer.WriteLine(new string(Options.HorizontalBorder, lineLength));
				foreach (string[] row in rows)
					WriteLine(writer, row, widths, grid ? Options.VerticalBorder : ' ');
				if (grid)
					writer.WriteLine(new string(Options.HorizontalBorder, lineLength));
			}
			rows = null;
		}

		private void WriteLine(StreamWriter writer, string[] texts, int[] widths, char separator)
		{
			StringBuilder line = new StringBuilder();
			for (int i = 0; i < texts.Length; i++)
			{
				string text = texts[i].Length > widths[i] ? texts[i].Substring(0, widths[i]) : texts[i];
				int space = widths[i] - text.Length;
				int left = Options.TextAlignment == HorizontalAlignment.Right ? space : Options.TextAlignment == HorizontalAlignment.Center ? space / 2 : 0;
				line.Append(separator).Append(' ', left).Append(text).Append(' ', space - left);
			}
			line.Append(separator);
			writer.WriteLine(line.ToString());
		}
	}
}

namespace Devart.Data.Export.Xml
{
	public class XmlOptions
	{
		public XmlOptions()
		{
			Encoding = Encoding.UTF8;
			WriteSchema = true;
		}

		public Encoding Encoding { get; set; }
		public bool WriteSchema { get; set; }

		public void a(Encoding encoding)
		{
			Encoding = encoding;
		}

		public Encoding c()
		{
			return Encoding;
		}

		public void a(bool writeSchema)
		{
			WriteSchema = writeSchema;
		}

		public bool a()
		{
			return WriteSchema;
		}
	}
}

namespace Devart.Data.Export
{
	public class DataExportInstance : ExportBase<XmlOptions>
	{
		private string fileName;
		private DataTable table;

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			this.fileName = fileName;
			table = new DataTable("Row");
			for (int i = 0; i < exportColumns.Count; i++)
				table.Columns.Add(XmlConvert.EncodeLocalName(exportColumns[i].Caption), types[i] == typeof(byte[]) ? typeof(byte[]) : types[i]);
		}

		protected override void WriteRow(object[] values)
		{
			table.Rows.Add(values);
		}

		protected override void EndExport()
		{
			DataSet dataSet = new DataSet("Data");
			dataSet.Tables.Add(table);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = Options.Encoding;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
				dataSet.WriteXml(writer, Options.WriteSchema ? XmlWriteMode.WriteSchema : XmlWriteMode.IgnoreSchema);
			dataSet.Dispose();
			table = null;
		}
	}
}

namespace Devart.Data.Export.Html
{
	public class HtmlOptions
	{
		public HtmlOptions()
		{
			Title = string.Empty;
			Encoding = Encoding.UTF8;
			TableStyle = new TableStyle<int>();
			TableStyle.LineWidth = 1;
		}

		public string Title { get; set; }
		public Encoding Encoding { get; set; }
		public TableStyle<int> TableStyle { get; set; }
	}

	public class HtmlExporter : ExportBase<HtmlOptions>
	{
		private StreamWriter writer;
		private IList<ExportColumn> columns;
		private int rowCount;

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			columns = exportColumns;
			rowCount = 0;
			TableStyle<int> style = Options.TableStyle;
			writer = new StreamWriter(fileName, false, Options.Encoding);
			writer.WriteLine("<!DOCTYPE html>");
			writer.WriteLine("<html><head><meta charset=\"" + Options.Encoding.WebName + "\"><title>" + WebUtility.HtmlEncode(Options.Title) + "</title>");
			writer.WriteLine("<style>table{border-collapse:collapse}td,th{border:" + style.LineWidth + "px solid " + ColorTranslator.ToHtml(style.BorderColor) + ";padding:2px 4px}");
			writer.WriteLine("th{" + Css(style.HeaderTextColor, style.HeaderBackColor, style.HeaderFont) + "}");
			writer.WriteLine("tr.r0 td{" + Css(style.RowTextColor, style.RowBackColor, style.RowFont) + "}");
			writer.WriteLine("tr.r1 td{" + Css(style.AltRowTextColor, style.AltRowBackColor, style.RowFont) + "}</style></head><body>");
			writer.Write("<table><tr>");
			foreach (ExportColumn column in columns)
				writer.Write("<th>" + WebUtility.HtmlEncode(column.Caption) + "</th>");
			writer.WriteLine("</tr>");
		}

		protected override void WriteRow(object[] values)
		{
			writer.Write("<tr class=\"r" + (rowCount++ % 2) + "\">");
			for (int i = 0; i < values.Length; i++)
				writer.Write("<td>" + WebUtility.HtmlEncode(FormatValue(values[i], columns[i])) + "</td>");
			writer.WriteLine("</tr>");
		}

		protected override void EndExport()
		{
			if (writer == null)
				return;
			writer.WriteLine("</table></body></html>");
			writer.Dispose();
			writer = null;
		}

		private static string Css(Color text, Color back, Font font)
		{
			string css = "color:" + ColorTranslator.ToHtml(text) + ";background:" + ColorTranslator.ToHtml(back);
			if (font != null)
				css += ";font-family:'" + font.Name + "';font-size:" + font.SizeInPoints + "pt" + (font.Bold ? ";font-weight:bold" : string.Empty) + (font.Italic ? ";font-style:italic" : string.Empty);
			return css;
		}
	}
}
