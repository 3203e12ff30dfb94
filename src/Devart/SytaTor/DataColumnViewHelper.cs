/*
 * Extends the column-view helper for grids bound to data by hooking the view's invalid-value,
 * invalid-row and column-populated events. Both error handlers clear row errors when a
 * single-table data set is not in cached-updates mode. They then report the problem and always
 * throw OperationAbortedException. The column handler widens card views to fit captions and picks
 * an editor per column from extended properties or the column type, reading table and size
 * metadata from the list source by reflection through GetProp. WrapUpdateException maps data-layer
 * exceptions to DbToolsException messages.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using System.Drawing;
using System.Collections;
using JallaRel.Data;

namespace Devart.SytaTor
{
	public class DataColumnViewHelper : Devart.SytaTor.Controls.ColumnViewHelper
	{
		public DataColumnViewHelper(ColumnView/*!*/ view) : base(view)
		{
			view.InvalidRowException += new InvalidRowExceptionEventHandler(InvalidRowException);
			view.InvalidValueException += new InvalidValueExceptionEventHandler(InvalidValueException);
			view.ColumnPopulated += new ColumnPopulatedDelegate(ColumnPopulated);
		}

		/// <summary>
		/// Clears errors on every errored row of every table except rows in the Added state, which
		/// keep theirs. Nothing happens when HasErrors is false.
		/// </summary>
		public static void ClearErrors(DataSet/*!*/ dataSet)
		{
			if (dataSet.HasErrors)
			{
				foreach (DataTable table in dataSet.Tables)
				{
					DataRow[] rows = table.GetErrors();
					if (rows != null && rows.Length > 0)
					{
						foreach (DataRow row in rows)
						{
							if (row.RowState != DataRowState.Added)
							{
								row.ClearErrors();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Provider, data and argument exceptions keep their message and become the inner
		/// exception. InvalidOperationException is replaced by a fixed message and the original is
		/// not kept. A concurrency exception is worded by the failed row's state: Added gives the
		/// insert message, Deleted the delete message, and anything else the update message. All
		/// other exceptions are returned unchanged.
		/// </summary>
		public static Exception WrapUpdateException(Exception e)
		{
			if (e is System.Data.Common.DbException || e is DataException || e is ArgumentException)
			{
				return new DbToolsException(e.Message, e);
			}
			if (e is InvalidOperationException)
			{
				return new DbToolsException(ErrorsRes.DataViewControl_CannotGenerateCommand);
			}
			if (e is DBConcurrencyException)
			{
				DataRow row = ((DBConcurrencyException) e).Row;
				if (row.RowState == DataRowState.Added)
				{
					return new DbToolsException(ErrorsRes.InsertCommandFailed, e);
				}
				if (row.RowState == DataRowState.Deleted)
				{
					return new DbToolsException(ErrorsRes.DeleteCommandFailed, e);
				}
				return new DbToolsException(ErrorsRes.UpdateCommandFailed, e);
			}
			return e;
		}

		/// <summary>
		/// Reads a named instance member, public or not, trying a field before a property. Returns
		/// null when neither exists, so callers cannot tell a missing member from a null value.
		/// </summary>
		static object GetProp(object o, string name)
		{
			FieldInfo info = o.GetType().GetField(name, 
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
			{
				return info.GetValue(o);
			}
			PropertyInfo prop = o.GetType().GetProperty(name, 
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (prop != null)
			{
				return prop.GetValue(o, null);
			}
			return null;
		}

		private void InvalidValueException(object sender, InvalidValueExceptionEventArgs e)
		{
			DataSet ds = view.GridControl.DataSource as DataSet;

			// Errors are cleared only for a data set with exactly one table that implements
			// IDbDataTable and is not in cached-updates mode; in cached mode the errors stay on
			// the rows.
			if (ds != null && ds.Tables.Count == 1)
			{
				IDbDataTable table = ds.Tables[0] as IDbDataTable;
				if (table != null)
				{
					if (!table.CachedUpdates)
					{
						ClearErrors(ds);
					}
				}
			}

			DataGridControl ctrl = view.GridControl as DataGridControl;
			// The grid control may show the error itself; a message box appears only when it
			// declines. If the grid is not a DataGridControl, nothing is displayed.
			if (ctrl != null && !ctrl.ShowEditorError(e.ErrorText))
			{
				ServiceManager.Messages.ShowError(view.GridControl, e.ErrorText);
			}
			// Always thrown, so the edit is aborted after the error is reported.
			throw new OperationAbortedException();
		}

		private void InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
		{
			DataSet ds = view.GridControl.DataSource as DataSet;

			if (ds != null && ds.Tables.Count == 1)
			{
				IDbDataTable table = ds.Tables[0] as IDbDataTable;
				if (table != null)
				{
					if (!table.CachedUpdates)
					{
						// Ignore is set only in the non-cached case, together with clearing the
						// errors.
						e.ExceptionMode = ExceptionMode.Ignore;
						ClearErrors(ds);
					}
				}
			}
		
			// The row exception is mapped by WrapUpdateException before the exception service gets
			// it, and then the operation is aborted.
			ServiceManager.HandleException(this, WrapUpdateException(e.Exception));
			throw new OperationAbortedException();
		}

		private void ColumnPopulated(GridColumn column, DataColumnInfo dc, int dataRowCount)
		{
			if (column == null || dc == null)
			{
				return;
			}

			DataGridControl ctrl = view.GridControl as DataGridControl;
			if (ctrl == null)
			{
				return;
			}

			// Example: a caption measuring 57.6 px gives (int)58.1 = 58, plus 100 = 158. The card
			// width only grows and never shrinks.
			CardView cardView = column.View as CardView;
			if (cardView != null)
			{
				Graphics g = Graphics.FromHwnd(ctrl.Handle);
				SizeF size = g.MeasureString(column.Caption, cardView.Appearance.FieldCaption.Font);
				int width = (int)(size.Width + 0.5) + 100;
				if (cardView.CardWidth < width)
				{
					cardView.CardWidth = width;
				}
			}

			// Setting editors
			RepositoryItem editor = null;

			DataTable dataTable = null;
			object listSource = view.DataController.ListSource;
			if (listSource != null)
			{
				// The list source is probed for a DataTable member, then a Table member. If
				// neither yields a DataTable, dataTable stays null.
				dataTable = GetProp(listSource, "DataTable") as DataTable;
				if (dataTable == null)
				{
					dataTable = GetProp(listSource, "Table") as DataTable;
				}
			}

			if (dataTable != null)
			{
				// Every populated column of a found table is set to accept DBNull.
				dataTable.Columns[dc.Name].AllowDBNull = true;
			}

			// An Editor extended property on the column wins. Otherwise byte arrays, strings,
			// dates and time spans get the grid control's shared editors, and other types keep the
			// default.
			if (dataTable != null && dataTable.Columns[dc.Name].ExtendedProperties.Contains("Editor"))
			{
				editor = (RepositoryItem)dataTable.Columns[dc.Name].ExtendedProperties["Editor"];
				ctrl.RegisterEditor(editor);
			}
			else if (dc.Type == typeof(Byte[]))
			{
				editor = ctrl.BinaryEdit;
			}
			else if (dc.Type == typeof(string))
			{
				editor = ctrl.LongStringEdit;

				// Strings start from a size of 200, and the long-string editor is kept only if the
				// final size is at least 200.
				long size = 200;
				if (dataTable != null)
				{
					DataColumn dataColumn = dataTable.Columns[dc.Name];
					if (dataColumn != null && dataColumn.ExtendedProperties.Contains("size"))
					{
						// The unboxing cast requires the stored value to be exactly a long.
						size = (long)dataColumn.ExtendedProperties["size"];
					}
					
					if (dataTable.ExtendedProperties.Contains("ConnectionSupport"))
					{
						IDataConnectionSupport connSupport = dataTable.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
						// Example: a size of 1000 becomes 250 and keeps the long editor, while 400
						// becomes 100 and loses it.
						if ((bool)connSupport.GetProperty("Unicode"))
						{
							// Convert from bytes to characters (Unicode chars in DbFx are UTF8 encoded and max 4 bytes length)
							size /= 4;
						}
					}
				}
				else if (listSource is IList && ((IList)listSource).Count > 1)
				{
					// A list source with more than one item gives size 0, so such string columns
					// never get the long-string editor.
					size = 0;
				}
				else
				{
					// Otherwise the size comes from the list source's Value, whose Attributes
					// entry with a Name equal to the column caption supplies dataSize. A non-int
					// value fails the cast, is caught, and leaves the size unchanged.
					object obj = GetProp(listSource, "Value");
					if (obj != null)
					{
						IList attrs = GetProp(obj, "Attributes") as IList;
						if (attrs != null)
						{
							foreach (object attr in attrs)
							{
								string name = GetProp(attr, "Name") as string;
								if (name != null && name == dc.Caption)
								{
									object val = GetProp(attr, "dataSize");
									try
									{
										if (val != null)
										{
											size = (int)val;
										}
										break;
									}
									catch
									{
										break;
									}
								}
							}
						}
					}
				}

				// Example: a size of 150 drops the editor, while 200 or more keeps LongStringEdit.
				if (size < 200)
				{
					editor = null;
				}
			}
			else if (dc.Type == typeof(DateTime))
			{
				editor = ctrl.DateEdit;
			}
			else if (dc.Type == typeof(TimeSpan))
			{
				editor = ctrl.TimeEdit;
			}

			if (editor != null)
			{
				column.ColumnEdit = editor;
				// "(null)" is shown for nulls in the explicit editor and, on the next step, in
				// whatever editor the column actually uses, including the default one.
				column.ColumnEdit.NullText = "(null)";
			}

			column.RealColumnEdit.NullText = "(null)";

			// Columns with a LOB editor cannot be filtered.
			if (column.ColumnEdit is RepositoryItemBaseLobEdit)
			{
				column.OptionsFilter.AllowFilter = false;
			}
		}
	}
}
