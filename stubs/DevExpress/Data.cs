// Stand-in for DevExpress.Data: sort order, selection events, column descriptions and the relation list the grid views use.
using System;
using System.Collections;
using System.ComponentModel;

namespace DevExpress.Data
{
	public enum ColumnSortOrder { None, Ascending, Descending }

	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

	public class SelectionChangedEventArgs : EventArgs
	{
		public SelectionChangedEventArgs(CollectionChangeAction action)
		{
			Action = action;
		}

		public CollectionChangeAction Action { get; private set; }
	}

	public class DataColumnInfo
	{
		private readonly PropertyDescriptor descriptor;

		public DataColumnInfo(PropertyDescriptor descriptor)
		{
			this.descriptor = descriptor;
		}

		public string Name { get { return descriptor.Name; } }
		public string Caption { get { return descriptor.DisplayName; } }
		public Type Type { get { return Nullable.GetUnderlyingType(descriptor.PropertyType) ?? descriptor.PropertyType; } }
	}

	public interface IRelationList
	{
		int RelationCount { get; }
		string GetRelationName(int index, int relationIndex);
		IList GetDetailList(int index, int relationIndex);
		bool IsMasterRowEmpty(int index, int relationIndex);
	}
}
