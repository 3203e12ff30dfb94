/*
 * Captures a grid column's layout (field name, width, group index, filter, sort settings and
 * visible position) in the constructor, and Update later writes it back onto a column whose field
 * name matches. Only VisibleIndex can be changed between capture and restore; every other value
 * stays as captured.
 */
#region Using

using System;

#endregion

namespace Devart.SytaTor.Controls
{
	#region ColumnInfo

	public class ColumnInfo
	{
		#region Variables

		private string fieldName;
		private int width;
		private int groupIndex;
		private DevExpress.XtraGrid.Columns.ColumnFilterInfo filterInfo;
		private DevExpress.XtraGrid.ColumnFilterMode filterMode;
		private DevExpress.XtraGrid.ColumnSortMode sortMode;
		private DevExpress.Data.ColumnSortOrder sortOrder;
		private int sortIndex;
		private int visibleIndex;

		#endregion

		#region Constructors and Destructors

		public ColumnInfo(DevExpress.XtraGrid.Columns.GridColumn column)
		{
			fieldName = column.FieldName;
			width = column.Width;
			this.groupIndex = column.GroupIndex;
			
			// Builds a separate ColumnFilterInfo from the column's filter string, display text,
			// value and type, rather than keeping the column's own instance.
			filterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo(
				column.FilterInfo.FilterString,
				column.FilterInfo.DisplayText,
				column.FilterInfo.Value,
				column.FilterInfo.Type);
			
			filterMode = column.FilterMode;
			sortIndex = column.SortIndex;
			sortMode = column.SortMode;
			sortOrder = column.SortOrder;
			visibleIndex = column.VisibleIndex;
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return fieldName; }
		}

		public int GroupIndex
		{
			get { return groupIndex; }
		}

		///<summary>
		/// The Visible index - the index in the visible columns collection of the target grid control.
		/// If the column is not visible, its Visible index equals -1 (the column is not within any of visible columns collections).  
		///</summary>
		public int VisibleIndex
		{
			get{ return visibleIndex; }
			set{ visibleIndex = value;}
		}
		#endregion
		
		
		public bool Update(DevExpress.XtraGrid.Columns.GridColumn column)
		{
			// A column for another field is left untouched and false is returned.
			if (column.FieldName != fieldName)
				return false;
			
			column.Width = width;
			
			// A negative group index means the column was not grouped, and then the target
			// column's grouping is left as it is.
			if( this.groupIndex >= 0 )
			{
				column.GroupIndex = this.groupIndex;
				column.Group();
			}
			
			column.FilterInfo = filterInfo;
			// The stored filter is handed to the column and then dropped, so a second Update on
			// the same instance assigns null filter info.
			filterInfo = null;
			
			column.FilterMode = filterMode;
			column.SortIndex = sortIndex;
			column.SortMode = sortMode;
			column.SortOrder = sortOrder;
			column.VisibleIndex = visibleIndex;
			return true;
		}
	}
	#endregion
}
