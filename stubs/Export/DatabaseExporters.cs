// Stand-in for Devart.Data.Export.Dbf/.Odbc/.Access: exporters that write a dBASE file, an ODBC table, and an Access stand-in that reports the missing Jet engine.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.Data.Export;
using Devart.Data.Export.Access;
using Devart.Data.Export.Dbf;
using Devart.Data.Export.Odbc;

namespace Devart.Data.Export.Dbf
{
	public class DbfOptions
	{
		public DbfOptions()
		{
			Scale = 2;
		}

		public byte Scale { get; set; }
	}
}

namespace Devart.Data.Export
{
	public class DbfExporter : ExportBase<DbfOptions>
	{
		private string fileName;
		private IList<ExportColumn> columns;
		private Type[] types;
		private List<object[]> rows;

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			this.fileName = fileName;
			columns = exportColumns;
			this.types = types;
			rows = new List<object[]>();
		}

		protected override void WriteRow(object[] values)
		{
			rows.Add(values);
		}

		protected override void EndExport()
		{
			if (rows == null)
				return;
			Encoding encoding = Encoding.Default;
			int count = columns.Count;
			char[] kinds = new char[count];
			int[] lengths = new int[count];
			int[] decimals = new int[count];
			string[][] texts = new string[rows.Count][];
			for (int r = 0; r < rows.Count; r++)
				texts[r] = new string[count];
			for (int i = 0; i < count; i++)
			{
				Type type = types[i];
				bool integer = type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort);
				bool fraction = type == typeof(float) || type == typeof(double) || type == typeof(decimal);
				kinds[i] = integer || fraction ? 'N' : type == typeof(DateTime) ? 'D' : type == typeof(bool) ? 'L' : 'C';
				decimals[i] = fraction ? Scale() : 0;
				lengths[i] = kinds[i] == 'D' ? 8 : kinds[i] == 'L' ? 1 : 1;
				for (int r = 0; r < rows.Count; r++)
				{
					object value = rows[r][i];
					string text;
					if (value == null || value is DBNull)
						text = string.Empty;
					else if (kinds[i] == 'N')
						text = Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString("F" + decimals[i], CultureInfo.InvariantCulture);
					else if (kinds[i] == 'D')
						text = ((DateTime)value).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
					else if (kinds[i] == 'L')
						text = (bool)value ? "T" : "F";
					else
						text = FormatValue(value, columns[i]);
					texts[r][i] = text;
					if (kinds[i] == 'N' || kinds[i] == 'C')
						lengths[i] = Math.Max(lengths[i], encoding.GetByteCount(text));
				}
				lengths[i] = Math.Min(lengths[i], kinds[i] == 'N' ? 20 : 254);
			}
			int recordLength = 1;
			foreach (int length in lengths)
				recordLength += length;
			using (BinaryWriter writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write)))
			{
				DateTime today = DateTime.Today;
				writer.Write((byte)3);
				writer.Write((byte)(today.Year - 1900));
				writer.Write((byte)today.Month);
				writer.Write((byte)today.Day);
				writer.Write(rows.Count);
				writer.Write((short)(32 + 32 * count + 1));
				writer.Write((short)recordLength);
				writer.Write(new byte[20]);
				HashSet<string> names = new HashSet<string>();
				for (int i = 0; i < count; i++)
				{
					byte[] name = new byte[11];
					byte[] nameBytes = Encoding.ASCII.GetBytes(GetFieldName(columns[i].Caption, i, names));
					Array.Copy(nameBytes, name, nameBytes.Length);
					writer.Write(name);
					writer.Write((byte)kinds[i]);
					writer.Write(0);
					writer.Write((byte)lengths[i]);
					writer.Write((byte)decimals[i]);
					writer.Write(new byte[14]);
				}
				writer.Write((byte)0x0D);
				for (int r = 0; r < rows.Count; r++)
				{
					writer.Write((byte)' ');
					for (int i = 0; i < count; i++)
					{
						byte[] field = new byte[lengths[i]];
						for (int b = 0; b < field.Length; b++)
							field[b] = (byte)' ';
						byte[] value = encoding.GetBytes(texts[r][i]);
						int length = Math.Min(value.Length, field.Length);
						Array.Copy(value, 0, field, kinds[i] == 'N' ? field.Length - length : 0, length);
						writer.Write(field);
					}
				}
				writer.Write((byte)0x1A);
			}
			rows = null;
		}

		private int Scale()
		{
			return Options.Scale;
		}

		private static string GetFieldName(string caption, int index, HashSet<string> names)
		{
			StringBuilder name = new StringBuilder();
			foreach (char c in caption.ToUpperInvariant())
				if (c < 128 && (char.IsLetterOrDigit(c) || c == '_') && name.Length < 10)
					name.Append(c);
			string result = name.Length == 0 || char.IsDigit(name[0]) ? "F" + index : name.ToString();
			if (result.Length > 10)
				result = result.Substring(0, 10);
			for (int n = 1; names.Contains(result); n++)
				result = result.Substring(0, Math.Min(result.Length, 10 - n.ToString(CultureInfo.InvariantCulture).Length)) + n;
			names.Add(result);
			return result;
		}
	}
}

namespace Devart.Data.Export.Odbc
{
	public class OdbcOptions
	{
		public OdbcOptions()
		{
			ConnectionString = string.Empty;
		}

		public string ConnectionString { get; set; }
	}

	public class OdbcExporter : ExportBase<OdbcOptions>
	{
		private OdbcConnection connection;
		private OdbcCommand insert;

		protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
		{
			connection = new OdbcConnection(Options.ConnectionString);
			connection.Open();
			StringBuilder create = new StringBuilder("CREATE TABLE " + fileName + " (");
			StringBuilder names = new StringBuilder();
			StringBuilder marks = new StringBuilder();
			insert = connection.CreateCommand();
			OdbcCommandBuilder builder = new OdbcCommandBuilder();
			for (int i = 0; i < exportColumns.Count; i++)
			{
				string name = builder.QuoteIdentifier(exportColumns[i].Caption, connection);
				string separator = i > 0 ? ", " : string.Empty;
				create.Append(separator + name + " " + GetSqlType(types[i]));
				names.Append(separator + name);
				marks.Append(separator + "?");
				insert.Parameters.Add(new OdbcParameter("p" + i, GetOdbcType(types[i])));
			}
			try
			{
				using (OdbcCommand command = connection.CreateCommand())
				{
					command.CommandText = create.Append(")").ToString();
					command.ExecuteNonQuery();
				}
			}
			catch (OdbcException)
			{
			}
			insert.CommandText = "INSERT INTO " + fileName + " (" + names + ") VALUES (" + marks + ")";
		}

		protected override void WriteRow(object[] values)
		{
			for (int i = 0; i < values.Length; i++)
				insert.Parameters[i].Value = values[i] ?? DBNull.Value;
			insert.ExecuteNonQuery();
		}

		protected override void EndExport()
		{
			if (insert != null)
				insert.Dispose();
			if (connection != null)
				connection.Dispose();
			insert = null;
			connection = null;
		}

		private static string GetSqlType(Type type)
		{
			if (type == typeof(int) || type == typeof(short) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(ushort))
				return "INTEGER";
			if (type == typeof(long) || type == typeof(uint) || type == typeof(ulong))
				return "BIGINT";
			if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				return "DOUBLE PRECISION";
			if (type == typeof(DateTime))
				return "TIMESTAMP";
			return "VARCHAR(255)";
		}

		private static OdbcType GetOdbcType(Type type)
		{
			switch (GetSqlType(type))
			{
				case "INTEGER": return OdbcType.Int;
				case "BIGINT": return OdbcType.BigInt;
				case "DOUBLE PRECISION": return OdbcType.Double;
				case "TIMESTAMP": return OdbcType.DateTime;
				default: return OdbcType.VarChar;
			}
		}
	}
}

namespace Devart.Data.Export.Access
{
	public class AccessOptions
	{
		public AccessOptions()
		{
			FileName = string.Empty;
			Password = string.Empty;
		}

		public string FileName { get; set; }
		public string Password { get; set; }

		public string GetFileName()
		{
			return FileName;
		}

		public void SetFileName(string fileName)
		{
			FileName = fileName;
		}

		public string GetPassword()
		{
			return Password;
		}

		public void SetPassword(string password)
		{
			Password = password;
		}
	}
}

public class AccessExport : ExportBase<AccessOptions>
{
	protected override void BeginExport(string fileName, IList<ExportColumn> exportColumns, Type[] types)
	{
		throw new InvalidOperationException("The 'Microsoft.Jet.OLEDB.4.0' provider that writes Access databases is not registered on this system.");
	}

	protected override void WriteRow(object[] values)
	{
	}

	protected override void EndExport()
	{
	}
}
