/*
 * Lists the tables of a DataSet by name and serves each table's default view as its single detail
 * list through IRelationList. Opening the detail for a table with more than 1000 records raises
 * DetailListLoading before the view is fetched and DetailListLoaded after it.
 */
using System;
using System.Collections;
using System.Data;
using JallaRel.Data;
using DevExpress.Data;
using Devart.SytaTor;

internal class DataTableNameList : ArrayList, IRelationList
{
  private DataSet dataSet;

  public event EventHandler DetailListLoading;
  public event EventHandler DetailListLoaded;

  public DataTableNameList(DataSet dataSet)
  {
    this.dataSet = dataSet;
    foreach (DataTable table in this.dataSet.Tables)
      Add(new DataTableName(table.TableName));
  }

  string IRelationList.GetRelationName(int index, int relationIndex)
  {
    return "";
  }

  int IRelationList.RelationCount
  {
    get { return 1; }
  }

  IList IRelationList.GetDetailList(int index, int relationIndex)
  {
    // Looks the table up by the name stored at this index, so the list only matches the DataSet as
    // it was at construction.
    DataTable table = dataSet.Tables[this[index].Name];
    // The table must implement IDbDataTable for its record count; a table of exactly 1000 records
    // raises neither event.
    if (DetailListLoading != null && ((IDbDataTable)table).RecordCount > 1000)
      DetailListLoading(this, new EventArgs());
    IList list = table.DefaultView;
    if (DetailListLoaded != null && ((IDbDataTable)table).RecordCount > 1000)
      DetailListLoaded(this, new EventArgs());
    return list;
  }

  bool IRelationList.IsMasterRowEmpty(int index, int relationIndex)
  {
    return false;
  }

  public new virtual DataTableName this[int index]
  {
    get { return (DataTableName)base[index]; }
  }
}
