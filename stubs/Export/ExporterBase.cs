// Stand-in for Devart.Data.Export: the export engine base (data source reading, columns, range, row events, option files).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Devart.Data.Export
{
	public enum RowErrorAction
	{
		None,
		Ignore,
		Retry,
		Cancel
	}

	public enum HorizontalAlignment
	{
		Left,
		Center,
		Right
	}

	public enum PageOrientation
	{
		Portrait,
		Landscape
	}

	public enum PageFormat
	{
		A3,
		A4,
		Executive,
		Legal,
		Letter,
		B5
	}

	public class RowExportingEventArgs : EventArgs
	{
	}

	public class RowErrorEventArgs : EventArgs
	{
		private Exception exception;

		public RowErrorEventArgs(Exception exception)
		{
			this.exception = exception;
			Action = RowErrorAction.Cancel;
		}

		public Exception Exception
		{
			get { return exception; }
		}

		public RowErrorAction Action { get; set; }
	}

	public class ExportColumn
	{
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public string Format { get; set; }
	}

	public class ExportColumnCollection : Collection<ExportColumn>
	{
		public string StringFormat { get; set; }
		public string BooleanFormat { get; set; }
	}

	public class TableStyle<TLineWidth>
	{
		public TableStyle()
		{
			HeaderTextColor = Color.Black;
			HeaderBackColor = Color.LightGray;
			RowTextColor = Color.Black;
			RowBackColor = Color.White;
			AltRowTextColor = Color.Black;
			AltRowBackColor = Color.WhiteSmoke;
			BorderColor = Color.Black;
			HeaderFont = new Font("Arial", 10f, FontStyle.Bold);
			RowFont = new Font("Arial", 10f);
		}

		public Color HeaderTextColor { get; set; }
		public Color HeaderBackColor { get; set; }
		public Color RowTextColor { get; set; }
		public Color RowBackColor { get; set; }
		public Color AltRowTextColor { get; set; }
		public Color AltRowBackColor { get; set; }
		public Color BorderColor { get; set; }
		public Font HeaderFont { get; set; }
		public Font RowFont { get; set; }
		public TLineWidth LineWidth { get; set; }

		public TLineWidth BorderWidth
		{
			get { return LineWidth; }
			set { LineWidth = value; }
		}
	}

	public class BasePageHeader
	{
		public BasePageHeader()
		{
			Text = string.Empty;
		}

		public string Text { get; set; }
	}

	public class PageOptions<TPageHeader, TSizeUnit, TDataUnit> where TPageHeader : new()
	{
		public PageOptions()
		{
			Format = PageFormat.A4;
			MarginTop = MarginBottom = MarginLeft = MarginRight = 15f;
			HeaderOptions = new TPageHeader();
			FooterOptions = new TPageHeader();
			IsMetric = true;
		}

		public PageOrientation Orientation { get; set; }
		public PageFormat Format { get; set; }
		public float MarginTop { get; set; }
		public float MarginBottom { get; set; }
		public float MarginLeft { get; set; }
		public float MarginRight { get; set; }
		public bool RepeatHeaderRow { get; set; }
		public TPageHeader HeaderOptions { get; set; }
		public TPageHeader FooterOptions { get; set; }
		public bool IsMetric { get; set; }

		public void SetUnit(TSizeUnit unit)
		{
			bool metric = Convert.ToInt32(unit, CultureInfo.InvariantCulture) == 0;
			if (metric == IsMetric)
				return;
			float factor = metric ? 25.4f : 1 / 25.4f;
			MarginTop *= factor;
			MarginBottom *= factor;
			MarginLeft *= factor;
			MarginRight *= factor;
			IsMetric = metric;
		}

		public float ToPoints(float value)
		{
			return IsMetric ? value * 72f / 25.4f : value * 72f;
		}

		public SizeF GetPaperSize()
		{
			SizeF size;
			switch (Format)
			{
				case PageFormat.A3: size = new SizeF(842, 1191); break;
				case PageFormat.Executive: size = new SizeF(522, 756); break;
				case PageFormat.Legal: size = new SizeF(612, 1008); break;
				case PageFormat.Letter: size = new SizeF(612, 792); break;
				case PageFormat.B5: size = new SizeF(499, 709); break;
				default: size = new SizeF(595, 842); break;
			}
			return Orientation == PageOrientation.Landscape ? new SizeF(size.Height, size.Width) : size;
		}
	}

	public class PrintableFormatOptions<TPageOptions> where TPageOptions : new()
	{
		public PrintableFormatOptions()
		{
			PageOptions = new TPageOptions();
		}

		public TPageOptions PageOptions { get; set; }
	}

	public abstract class ExporterBase
	{
		private ExportColumnCollection columns = new ExportColumnCollection();
		private volatile bool cancelled;

		protected ExporterBase()
		{
			CultureInfo = CultureInfo.CurrentCulture;
		}

		public object DataSource { get; set; }
		public int StartRecordIndex { get; set; }
		public int ExportRecordCount { get; set; }
		public CultureInfo CultureInfo { get; set; }

		public ExportColumnCollection Columns
		{
			get { return columns; }
		}

		public event EventHandler<RowExportingEventArgs> RowExporting;
		public event EventHandler<RowErrorEventArgs> RowError;

		protected abstract object OptionsObject { get; }

		public void Cancel()
		{
			cancelled = true;
		}

		public void Export(string fileName)
		{
			cancelled = false;
			IDataReader reader = DataSource as IDataReader;
			DataTable table = DataSource as DataTable;
			if (reader == null && table != null)
				reader = table.CreateDataReader();
			if (reader == null)
				throw new ArgumentException("No data source to export.");
			List<ExportColumn> exportColumns = new List<ExportColumn>(columns);
			if (exportColumns.Count == 0)
				for (int i = 0; i < reader.FieldCount; i++)
					exportColumns.Add(new ExportColumn { FieldName = reader.GetName(i), Caption = reader.GetName(i) });
			int[] ordinals = new int[exportColumns.Count];
			Type[] types = new Type[exportColumns.Count];
			for (int i = 0; i < ordinals.Length; i++)
			{
				ordinals[i] = reader.GetOrdinal(exportColumns[i].FieldName);
				types[i] = reader.GetFieldType(ordinals[i]);
			}
			BeginExport(fileName, exportColumns, types);
			try
			{
				long index = 0;
				long written = 0;
				while (!cancelled && reader.Read())
				{
					if (index++ < StartRecordIndex)
						continue;
					if (ExportRecordCount > 0 && written >= ExportRecordCount)
						break;
					object[] values = new object[ordinals.Length];
					for (int i = 0; i < ordinals.Length; i++)
						values[i] = reader.GetValue(ordinals[i]);
					if (RowExporting != null)
						RowExporting(this, new RowExportingEventArgs());
					if (!WriteRowChecked(values))
						break;
					written++;
				}
			}
			finally
			{
				if (table != null)
					reader.Close();
				EndExport();
			}
		}

		private bool WriteRowChecked(object[] values)
		{
			while (true)
			{
				try
				{
					WriteRow(values);
					return true;
				}
				catch (Exception ex)
				{
					if (RowError == null)
						throw;
					RowErrorEventArgs e = new RowErrorEventArgs(ex);
					RowError(this, e);
					if (e.Action == RowErrorAction.Retry)
						continue;
					return e.Action == RowErrorAction.Ignore;
				}
			}
		}

		protected abstract void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types);
		protected abstract void WriteRow(object[] values);
		protected abstract void EndExport();

		protected string FormatValue(object value, ExportColumn column)
		{
			if (value == null || value is DBNull)
				return string.Empty;
			if (value is bool && !string.IsNullOrEmpty(columns.BooleanFormat))
			{
				string[] parts = columns.BooleanFormat.Split(';', ',');
				if (parts.Length >= 2)
					return (bool)value ? parts[0] : parts[1];
			}
			if (value is byte[])
				return string.Empty;
			if (value is string)
				return !string.IsNullOrEmpty(columns.StringFormat) && columns.StringFormat.Contains("{0}") ?
					string.Format(CultureInfo, columns.StringFormat, value) : (string)value;
			IFormattable formattable = value as IFormattable;
			// The wizard's number formats ("# ##0") group the digits with a space.
			if (formattable != null)
				return formattable.ToString(string.IsNullOrEmpty(column.Format) ? null : column.Format.Replace("# #", "#,#"), CultureInfo);
			return Convert.ToString(value, CultureInfo);
		}

		#region Option files
		public void SaveOptions(string fileName)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement(OptionsObject.GetType().Name);
				writer.WriteElementString("StartRecordIndex", StartRecordIndex.ToString(CultureInfo.InvariantCulture));
				writer.WriteElementString("ExportRecordCount", ExportRecordCount.ToString(CultureInfo.InvariantCulture));
				WriteProperties(writer, OptionsObject);
				writer.WriteEndElement();
			}
		}

		public void LoadOptions(string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.PreserveWhitespace = true;
			document.Load(fileName);
			XmlElement root = document.DocumentElement;
			if (root == null || root.Name != OptionsObject.GetType().Name)
				throw new ArgumentException("The file does not hold options of this export format.");
			foreach (XmlNode node in root.ChildNodes)
			{
				if (node.Name == "StartRecordIndex")
					StartRecordIndex = int.Parse(node.InnerText, CultureInfo.InvariantCulture);
				else if (node.Name == "ExportRecordCount")
					ExportRecordCount = int.Parse(node.InnerText, CultureInfo.InvariantCulture);
			}
			ReadObject(root, OptionsObject);
		}

		private static bool IsValueType(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
				type == typeof(Color) || type == typeof(Font) || type == typeof(Encoding);
		}

		private static void WriteProperties(XmlWriter writer, object value)
		{
			foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.GetIndexParameters().Length > 0 || !property.CanRead)
					continue;
				object propertyValue = property.GetValue(value, null);
				if (propertyValue == null)
					continue;
				if (IsValueType(property.PropertyType) && property.CanWrite)
					writer.WriteElementString(property.Name, ToText(propertyValue));
				else if (!IsValueType(property.PropertyType) && property.PropertyType.IsClass)
				{
					writer.WriteStartElement(property.Name);
					WriteProperties(writer, propertyValue);
					writer.WriteEndElement();
				}
			}
		}

		private static void ReadObject(XmlElement element, object target)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
					continue;
				PropertyInfo property = target.GetType().GetProperty(child.Name, BindingFlags.Public | BindingFlags.Instance);
				if (property == null || property.GetIndexParameters().Length > 0)
					continue;
				if (IsValueType(property.PropertyType))
				{
					if (property.CanWrite)
						property.SetValue(target, FromText(child.InnerText, property.PropertyType), null);
				}
				else
				{
					object nested = property.GetValue(target, null);
					if (nested != null)
						ReadObject(child, nested);
				}
			}
		}

		private static string ToText(object value)
		{
			if (value is Encoding)
				return ((Encoding)value).CodePage.ToString(CultureInfo.InvariantCulture);
			return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
		}

		private static object FromText(string text, Type type)
		{
			if (type == typeof(Encoding))
				return Encoding.GetEncoding(int.Parse(text, CultureInfo.InvariantCulture));
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}
		#endregion
	}

	public abstract class ExportBase<TOptions> : ExporterBase where TOptions : new()
	{
		private TOptions options = new TOptions();

		public TOptions Options
		{
			get { return options; }
		}

		public TOptions k()
		{
			return options;
		}

		public TOptions GetOptions()
		{
			return options;
		}

		protected override object OptionsObject
		{
			get { return options; }
		}
	}
}
