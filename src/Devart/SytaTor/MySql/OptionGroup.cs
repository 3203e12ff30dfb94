/*
 * Maps text to one entry of MySqlOptionGroup.AdoNetProviders, which
 * MySqlOptionGroup.CurrentProvider uses as its type converter. Conversion in both directions goes
 * through ConvertFrom, so a value outside the list is replaced by the first entry.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace Devart.SytaTor.MySql
{
	#region ProviderName descriptor
	public class ProviderNameConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType.Equals(typeof(string));
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType.Equals(typeof(string));
		}
		/// <summary>
		/// Ignores destinationType and normalizes the value the same way as when parsing.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertFrom(context, culture, value);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			foreach (string ADOProvider in MySqlOptionGroup.AdoNetProviders)
				if ((string)value == ADOProvider)
					return ADOProvider;
			// Fallback for any unmatched value, including null: "ODBC Data Provider" is returned
			// as is, while "Foo" gives "MySQLDirect .NET".
			return MySqlOptionGroup.AdoNetProviders[0];
		}
	}
	#endregion

	/// <summary>
	/// OptionGroup.
	/// </summary>
	public class MySqlOptionGroup : OptionGroup
	{
		#region Member-variables
		[TypeConverter(typeof(ProviderNameConverter)), Persistent, DefaultValue("MySQLDirect .NET")]
		public string CurrentProvider = "MySQLDirect .NET";
		/// <summary>
		/// Order matters, since index 0 is the converter's default.
		/// </summary>
		public static string[] AdoNetProviders = new string[]
												{
													"MySQLDirect .NET",
												    "ODBC Data Provider",
													"OLE DB Data Provider"
												};
		#endregion
	}
}
