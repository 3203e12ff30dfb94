/*
 * Declares the export format choices and the row range options.
 */
using System;

namespace Devart.SytaTor.Wizards
{
	public enum ExportFormat
	{
		Csv,
		Text,
		Xml,
		Html,
		Rtf,
		Pdf,
		Excel,
		Dbf,
		Access,
		Odbc,
	}

	public enum RangeType
	{
		All,
		Selected,
		Range,
	}
}
