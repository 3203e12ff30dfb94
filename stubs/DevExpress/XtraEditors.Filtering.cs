// Stand-in for DevExpress.XtraEditors.Filtering: the columns a filter builder offers.
using System;
using System.Collections;

namespace DevExpress.XtraEditors.Filtering
{
	/// <summary>A column a filter can test: field name, caption and value type.</summary>
	public class FilterColumn
	{
		public FilterColumn(string fieldName, string caption, Type columnType)
		{
			FieldName = fieldName;
			ColumnCaption = caption;
			ColumnType = columnType;
		}

		public string FieldName { get; private set; }
		public string ColumnCaption { get; private set; }
		public Type ColumnType { get; private set; }
	}

	public class FilterColumnCollection : CollectionBase
	{
		public FilterColumn this[int index] { get { return (FilterColumn)List[index]; } }

		public int Add(FilterColumn column)
		{
			return List.Add(column);
		}
	}
}
