/*
 * Builds an editable list of export columns from either a DataTable or a database table, keeps a
 * format string per type name, and applies both to an exporter. Each row holds a selection flag,
 * the source field name, an alias that starts equal to the name, and a type name. Callers edit the
 * rows, check them with ValidateBooleanFormat, then call FillColumns or GetSelectedFields. Formats
 * come from ServiceManager.OriginalCulture when the map is built, and any other kind of source
 * leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.Data.Export;

internal class ColumnTypeMap : IDisposable
{
	public const string TypeInteger = "Integer";

	public const string TypeFloat = "Float";

	public const string TypeCurrency = "Currency";

	public const string TypeBoolean = "Boolean";

	public const string TypeDate = "Date";

	public const string TypeTime = "Time";

	public const string TypeDateTime = "DateTime";

	public const string TypeString = "String";

	/// <summary>
	/// Currency format before FillFormats adds the culture's currency symbol.
	/// </summary>
	public const string NumberFormatCurrency = "# ##0.00";

	public const string NumberFormatFloat = "# ##0.0##";

	public const string NumberFormatInteger = "# ##0";

	public const string FieldColumn = "Field";

	public const string AliasColumn = "Alias";

	public const string DataTypeColumn = "DataType";

	public const string ColumnsTableName = "ColumnsTable";

	/// <summary>
	/// Column list rows. The first column, named by a GUID string, is the bool selection flag read
	/// by validation, FillColumns and GetSelectedFields.
	/// </summary>
	private System.Data.DataTable table;

	/// <summary>
	/// Format strings keyed by type name; the keys are the eight type names, including "String" and
	/// "Boolean".
	/// </summary>
	private Dictionary<string, string> formats;

	private Dictionary<Type, string> typeNames;

	public ColumnTypeMap(object source)
	{
		table = new System.Data.DataTable("ColumnsTable");
		formats = new Dictionary<string, string>();
		typeNames = new Dictionary<Type, string>();
		FillFormats(this.formats);
		FillTypeNames(typeNames);
		// Every row starts with this flag set to true, so all columns begin selected.
		table.Columns.Add("{5A187EF9-D2FB-4B56-863A-C23A24D086AA}", typeof(bool));
		table.Columns.Add("Field", typeof(string));
		table.Columns.Add("Alias", typeof(string));
		table.Columns.Add("DataType", typeof(string));
		table.Rows.Clear();
		string typeName;
		if (source is System.Data.DataTable)
		{
			foreach (System.Data.DataColumn dataColumn in (source as System.Data.DataTable).Columns)
			{
				// Column types missing from the map, such as decimal or Guid, get the String type
				// name.
				typeName = (this.typeNames.ContainsKey(dataColumn.DataType) ? this.typeNames[dataColumn.DataType] : this.typeNames[typeof(string)]);
				// The column caption fills both the Field and the Alias.
				this.table.Rows.Add(true, dataColumn.Caption, dataColumn.Caption, typeName);
			}
			return;
		}
		if (source is IDbTable)
		{
			foreach (DbColumn column in (source as IDbTable).Columns)
			{
				// Database columns map only to Integer, Float, DateTime or String; Boolean and
				// Currency are never chosen here.
				if (column.DataType.IsInteger)
				{
					typeName = this.typeNames[typeof(int)];
				}
				else if (column.DataType.IsFloat)
				{
					typeName = this.typeNames[typeof(float)];
				}
				else if (column.DataType.IsDateTime)
				{
					typeName = this.typeNames[typeof(DateTime)];
				}
				else
				{
					typeName = this.typeNames[typeof(string)];
				}
				this.table.Rows.Add(true, column.Name, column.Name, typeName);
			}
		}
	}

	public System.Data.DataTable Table
	{
		get
		{
			return this.table;
		}
	}

	public Dictionary<string, string> Formats
	{
		get
		{
			return this.formats;
		}
	}

	/// <summary>
	/// Returns the first error message, or null when the checks pass. It checks that the Boolean
	/// format has at least two parts split by ';' or ','. It then checks that every selected row
	/// has a non-empty alias that is unique under current-culture comparison, and that at least one
	/// row is selected. For example, two selected rows both aliased "Id" give the same-alias
	/// message.
	/// </summary>
	public string ValidateBooleanFormat()
	{
		bool flag = false;
		Dictionary<string, bool> aliases = new Dictionary<string, bool>(StringComparer.CurrentCulture);
		// A format of "Yes" fails this test, while "Yes;No" passes.
		if (String.IsNullOrEmpty(this.Formats["Boolean"]) || this.Formats["Boolean"].Split(new Char[] { ';', ',' }).Length < 2)
		{
			return String.Format(CultureInfo.CurrentCulture, ErrorsRes.IncorrectBooleanFormat, this.Formats["Boolean"]);
		}
		foreach (System.Data.DataRow dataRow in this.Table.Rows)
		{
			if ((bool)dataRow["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"])
			{
				flag = true;
				string alias = (string)dataRow["Alias"];
				if (!String.IsNullOrEmpty(alias))
				{
					if (!aliases.ContainsKey(alias))
					{
						aliases[alias] = true;
					}
					else
					{
						return String.Format(CultureInfo.InvariantCulture, ErrorsRes.ColumnsHaveSameAlias, new Object[] { alias });
					}
				}
				else
				{
					return String.Format(CultureInfo.InvariantCulture, ErrorsRes.AliasIsNotSpecified, new Object[] { (string)dataRow["Field"] });
				}
			}
		}
		if (!flag)
		{
			return ErrorsRes.NoColumnsSelected;
		}
		return null;
	}

	/// <summary>
	/// Replaces the exporter's columns with one column per selected row, in table order. The String
	/// and Boolean formats are set once on the collection. Integer, Float, Currency, Date, Time and
	/// DateTime rows each get a format, and other types get none.
	/// </summary>
	public void FillColumns(ExporterBase exporter)
	{
		exporter.Columns.Clear();
		exporter.Columns.StringFormat = this.Formats["String"];
		exporter.Columns.BooleanFormat = this.Formats["Boolean"];
		ExportColumn column;
		string dataType = String.Empty;
		foreach (System.Data.DataRow dataRow in this.Table.Rows)
		{
			if ((bool)dataRow["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"])
			{
				column = new ExportColumn();
				column.Caption = (string)dataRow["Alias"];
				column.FieldName = (string)dataRow["Field"];
				dataType = (string)dataRow["DataType"];
				if (dataType == "Integer" || dataType == "Float" || dataType == "Currency" || dataType == "Date" || dataType == "Time" || dataType == "DateTime")
				{
					column.Format = this.Formats[dataType];
				}
				exporter.Columns.Add(column);
			}
		}
	}

	/// <summary>
	/// Returns the selected field names and deletes every unselected row from the table, then
	/// accepts the changes. Afterwards the table holds only selected rows.
	/// </summary>
	public IList<string> GetSelectedFields()
	{
		List<string> list = new List<string>();
		for (int i = 0; i < this.Table.Rows.Count; i++)
		{
			System.Data.DataRow dataRow = this.Table.Rows[i];
			if ((bool)dataRow["{5A187EF9-D2FB-4B56-863A-C23A24D086AA}"])
			{
				list.Add((string)dataRow["Field"]);
			}
			else
			{
				// Decrementing i keeps the loop on the row that moved into the removed slot.
				this.Table.Rows.RemoveAt(i--);
			}
		}
		this.Table.AcceptChanges();
		return list;
	}

	private static void FillTypeNames(Dictionary<Type, string> typeNames)
	{
		typeNames[typeof(sbyte)] = "Integer";
		typeNames[typeof(short)] = "Integer";
		typeNames[typeof(int)] = "Integer";
		typeNames[typeof(long)] = "Integer";
		typeNames[typeof(byte)] = "Integer";
		typeNames[typeof(ushort)] = "Integer";
		typeNames[typeof(uint)] = "Integer";
		typeNames[typeof(ulong)] = "Integer";
		typeNames[typeof(float)] = "Float";
		typeNames[typeof(double)] = "Float";
		typeNames[typeof(bool)] = "Boolean";
		typeNames[typeof(DateTime)] = "DateTime";
		typeNames[typeof(string)] = "String";
	}

	/// <summary>
	/// Places the culture's currency symbol according to CurrencyPositivePattern. Pattern 0 puts it
	/// in front, 1 behind, 2 in front with a space, and 3 behind with a space; for example, pattern
	/// 2 with "$" gives "$ # ##0.00". Any other pattern leaves the format without a symbol.
	/// </summary>
	private static void FillFormats(Dictionary<string, string> formats)
	{
		formats["Integer"] = "# ##0";
		formats["Float"] = "# ##0.0##";
		string integer = "# ##0.00";
		NumberFormatInfo numberFormat = ServiceManager.OriginalCulture.NumberFormat;
		DateTimeFormatInfo dateTimeFormat = ServiceManager.OriginalCulture.DateTimeFormat;
		switch (numberFormat.CurrencyPositivePattern)
		{
			case 0:
				integer = numberFormat.CurrencySymbol + integer;
				break;
			case 1:
				integer = integer + numberFormat.CurrencySymbol;
				break;
			case 2:
				integer = numberFormat.CurrencySymbol + " " + integer;
				break;
			case 3:
				integer = integer + " " + numberFormat.CurrencySymbol;
				break;
		}
		formats["Currency"] = integer;
		formats["Boolean"] = WizardSR.ExportColumnsPage_FormatBool;
		formats["Date"] = dateTimeFormat.ShortDatePattern;
		formats["Time"] = dateTimeFormat.ShortTimePattern;
		formats["DateTime"] = dateTimeFormat.FullDateTimePattern;
		formats["String"] = WizardSR.ExportColumnsPage_FormatString;
	}

	/// <summary>
	/// Disposes the same table that the Table property hands out.
	/// </summary>
	public void Dispose()
	{
		if (this.table != null)
		{
			this.table.Dispose();
		}
		GC.SuppressFinalize(this);
	}
}
