/*
 * Tests the data grid view. It shows rows either from in-memory data sets or from live queries
 * against a local MySQL database. The tests cover cell editing in cached and direct modes, card
 * and master-detail layouts, text search, paging, per-column editors, and the large-object value
 * and hex-search helpers behind them. Anything that touches a control runs through app.Invoke on
 * the fixture's UI thread. Rows, Show and MainView build a table, host a view on a new form and
 * reach its current grid view. Sql and Column open a new connection on every call, so database
 * checks only see what the server has actually stored.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.MySql;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using MySqlConnector;
using Xunit;

namespace QueryBuilder.Tests
{
	/// <summary>
	/// Every test class in the "App" collection shares one AppFixture, and xUnit never runs tests
	/// of the same collection in parallel, so they take turns on the one application instance.
	/// </summary>
	[Collection("App")]
	public class DataGridTests
	{
		/// <summary>
		/// Both the helper connections and the grid's own connection support use this string, so
		/// the database tests need a MySQL server on the loopback address with the named schema.
		/// </summary>
		private const string Server = "Server=127.0.0.1;Port=3306;User ID=qb;Password=qb;Database=qbtest";
		/// <summary>
		/// Its Invoke runs a delegate on the UI thread and returns its result, and its Errors list
		/// collects the errors the application reports during a test.
		/// </summary>
		private readonly AppFixture app;

		public DataGridTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Builds a one-table data set whose rows are (i, "row" + i); for example, Rows(3) gives
		/// (0, row0), (1, row1), (2, row2).
		/// </summary>
		private static MySqlDataSet Rows(int count)
		{
			MySqlDataSet set = new MySqlDataSet();
			MySqlDataTable table = new MySqlDataTable("Table1", "SELECT id, name FROM dxgrid_none", null);
			// With cached updates on, grid edits stay in the table as pending changes, which
			// DiscardingChangesRestoresTheRows relies on.
			table.CachedUpdates = true;
			table.ExtendedProperties.Remove("ConnectionSupport");
			table.Columns.Add("id", typeof(int));
			table.Columns.Add("name", typeof(string));
			for (int i = 0; i < count; i++)
				table.Rows.Add(i, "row" + i);
			// Marks the added rows as unchanged, so discarding later edits returns to these values
			// instead of removing the rows.
			table.AcceptChanges();
			set.Tables.Add(table);
			return set;
		}

		/// <summary>
		/// Must run on the UI thread; it creates the view through the data view service and fills
		/// the whole of a newly shown form.
		/// </summary>
		private static DataViewControl Show(DataSet data)
		{
			DataViewControl view = (DataViewControl)ServiceManager.DataView.CreateDataView();
			Form form = new Form();
			view.Dock = DockStyle.Fill;
			form.Controls.Add(view);
			form.Show();
			// A null data set leaves the view empty so that ShowQuery can attach a connection and
			// run a query itself.
			if (data != null)
				view.ViewData(data);
			// Processes pending window messages so the grid has built its view before the caller
			// inspects it.
			Application.DoEvents();
			return view;
		}

		/// <summary>
		/// Cast to ColumnView because both the grid and the card layouts derive from it; call it
		/// again after switching layouts, because the main view object changes.
		/// </summary>
		private static ColumnView MainView(DataViewControl view)
		{
			return (ColumnView)view.GetGridControl().MainView;
		}

		/// <summary>
		/// Runs the whole text as one command, so several statements separated by semicolons
		/// execute in a single call.
		/// </summary>
		private static void Sql(string text)
		{
			using (MySqlConnection connection = new MySqlConnection(Server))
			{
				connection.Open();
				new MySqlCommand(text, connection).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Joins the first column of every row with commas and writes DB nulls as NULL; for
		/// example, rows uno, null, four give "uno,NULL,four", and no rows give an empty string.
		/// </summary>
		private static string Column(string query)
		{
			using (MySqlConnection connection = new MySqlConnection(Server))
			{
				connection.Open();
				using (MySqlDataReader reader = new MySqlCommand(query, connection).ExecuteReader())
				{
					string result = string.Empty;
					while (reader.Read())
						result += (result.Length == 0 ? string.Empty : ",") + (reader.IsDBNull(0) ? "NULL" : reader.GetValue(0).ToString());
					return result;
				}
			}
		}

		/// <summary>
		/// Builds the view and runs the query on the UI thread, using a MySQL connection support
		/// object created by the provider.
		/// </summary>
		private DataViewControl ShowQuery(string sql)
		{
			DataViewControl view = app.Invoke(delegate
			{
				DataViewControl v = Show(null);
				IDataConnectionSupport connection = (IDataConnectionSupport)ServiceManager.Providers.FindProviderByGuid(MySqlModule.ProviderId).CreateObject("DataConnectionSupport");
				connection.ConnectionString = Server;
				v.ConnectionSupport = connection;
				v.RunSqlSynchronously(sql);
				return v;
			});
			// Polls the row count through the UI thread up to 100 times, 100 ms apart (about 10
			// s), until rows arrive; if none do, it still returns and the caller's assertions
			// fail.
			for (int i = 0; i < 100 && app.Invoke(() => MainView(view).RowCount) == 0; i++)
				Thread.Sleep(100);
			return view;
		}

		[Fact]
		public void EditsQueryResultsInCachedModeAndAppliesThemToTheServer()
		{
			// One table per test process: concurrent runs must not change each other's rows.
			string name = "dxgrid_t" + System.Diagnostics.Process.GetCurrentProcess().Id;
			// The rows include a blob, a date, and TIME values that are negative or above 24
			// hours, which the time-span editor must show unchanged.
			Sql("DROP TABLE IF EXISTS " + name + "; CREATE TABLE " + name + " (id INT PRIMARY KEY, name VARCHAR(20), data BLOB, born DATE, at TIME);" +
				"INSERT INTO " + name + " VALUES (1,'one',X'0102','2020-01-05','08:30:00'),(2,'two',NULL,NULL,'-01:00:00'),(3,'three',NULL,NULL,'100:00:00')");
			DataViewControl view = ShowQuery("SELECT * FROM " + name + " ORDER BY id");
			app.Invoke(delegate
			{
				ColumnView grid = MainView(view);
				Assert.Equal(3, grid.RowCount);
				Assert.IsType<RepositoryItemBlobEdit>(grid.Columns["data"].ColumnEdit);
				Assert.IsType<RepositoryItemDateTimeEdit>(grid.Columns["born"].ColumnEdit);
				Assert.IsType<RepositoryItemTimeSpanEdit>(grid.Columns["at"].ColumnEdit);
				Assert.Equal(new[] { "08:30:00", "-01:00:00", "100:00:00" }, new[] { grid.GetRowCellDisplayText(0, grid.Columns["at"]), grid.GetRowCellDisplayText(1, grid.Columns["at"]), grid.GetRowCellDisplayText(2, grid.Columns["at"]) });
				// Remembers the starting mode so the toggle at the end puts the view back into it.
				bool cached = view.IsCachedUpdatesMode();
				if (!cached)
					view.ToggleCachedUpdates();
				// Four pending edits follow: rename row 0, clear row 1's name to NULL, remove row
				// 2 with the navigator, and append a new row with id 4.
				grid.FocusedRowHandle = 0;
				grid.SetRowCellValue(0, grid.Columns["name"], "uno");
				grid.FocusedRowHandle = 1;
				grid.FocusedColumn = grid.Columns["name"];
				view.ClearCellValue();
				grid.FocusedRowHandle = 2;
				grid.ClearSelection();
				grid.SelectRow(2);
				view.HandleNavigatorButton(NavigatorButtonType.Remove);
				view.HandleNavigatorButton(NavigatorButtonType.Append);
				grid.SetRowCellValue(grid.FocusedRowHandle, grid.Columns["id"], 4);
				grid.SetRowCellValue(grid.FocusedRowHandle, grid.Columns["name"], "four");
				grid.UpdateCurrentRow();
				// The server still holds the old name, which shows that cached edits are not sent
				// before the commit.
				Assert.Equal("one", Column("SELECT name FROM " + name + " WHERE id = 1"));
				Assert.True(view.HasPendingEdits());
				view.CommitChanges();
				if (!cached)
					view.ToggleCachedUpdates();
				view.FindForm().Close();
			});
			// Read only after the form has closed and the commit has been applied.
			string names = Column("SELECT name FROM " + name + " ORDER BY id");
			// The table is dropped before the assertion so that a failing check does not leave it
			// behind.
			Sql("DROP TABLE " + name);
			Assert.Equal("uno,NULL,four", names);
		}

		/// <summary>
		/// The edit and the delete stay pending in the cached in-memory table, so discarding brings
		/// back all three rows and row 1's original name.
		/// </summary>
		[Fact]
		public void DiscardingChangesRestoresTheRows()
		{
			app.Invoke(delegate
			{
				DataViewControl view = Show(Rows(3));
				ColumnView grid = MainView(view);
				grid.FocusedRowHandle = 1;
				grid.SetRowCellValue(1, grid.Columns["name"], "changed");
				grid.UpdateCurrentRow();
				grid.DeleteRow(0);
				Assert.Equal(2, grid.RowCount);
				view.DiscardChanges();
				Assert.Equal(3, grid.RowCount);
				Assert.Equal("row1", grid.GetRowCellValue(1, grid.Columns["name"]));
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// Without cached updates, each row is posted on UpdateCurrentRow. Changing id 3 to 1
		/// collides with the primary key, so the post is refused and rolled back.
		/// </summary>
		[Fact]
		public void RefusedEditIsShownAndTakenBackWithoutCachedUpdates()
		{
			string name = "dxgrid_r" + System.Diagnostics.Process.GetCurrentProcess().Id;
			Sql("DROP TABLE IF EXISTS " + name + "; CREATE TABLE " + name + " (id INT PRIMARY KEY, name VARCHAR(20)); INSERT INTO " + name + " VALUES (1,'one'),(3,'three')");
			DataViewControl view = ShowQuery("SELECT * FROM " + name + " ORDER BY id");
			app.Invoke(delegate
			{
				ColumnView grid = MainView(view);
				if (view.IsCachedUpdatesMode())
					view.ToggleCachedUpdates();
				grid.FocusedRowHandle = 1;
				grid.SetRowCellValue(1, grid.Columns["id"], 1);
				// The refused post surfaces as OperationAbortedException, and the cell returns to
				// 3.
				Assert.Throws<Devart.SytaTor.OperationAbortedException>(() => grid.UpdateCurrentRow());
				Assert.Equal(3, grid.GetRowCellValue(1, grid.Columns["id"]));
				// A second, valid edit of the same row still succeeds after the refusal, giving
				// "3tres" on the server.
				grid.SetRowCellValue(1, grid.Columns["name"], "tres");
				grid.UpdateCurrentRow();
				view.FindForm().Close();
			});
			string rows = Column("SELECT CONCAT(id, name) FROM " + name + " ORDER BY id");
			Sql("DROP TABLE " + name);
			Exception[] errors;
			// The error list is copied and cleared under its own lock, so later tests start with
			// it empty.
			lock (app.Errors)
			{
				errors = app.Errors.ToArray();
				app.Errors.Clear();
			}
			// The server's duplicate-key message reaches the application as a DbToolsException.
			Assert.Contains(errors, e => e is DbToolsException && e.Message.StartsWith("Duplicate entry"));
			Assert.Equal("1one,3tres", rows);
		}

		/// <summary>
		/// Typing "abc" into the integer id column makes CloseEditor fail, leaving the editor open
		/// with an error mark.
		/// </summary>
		[Fact]
		public void InvalidCellValueKeepsTheEditorOpen()
		{
			app.Invoke(delegate
			{
				DataViewControl view = Show(Rows(2));
				ColumnView grid = MainView(view);
				grid.FocusedRowHandle = 0;
				grid.FocusedColumn = grid.Columns["id"];
				view.HandleNavigatorButton(NavigatorButtonType.Edit);
				((TextEdit)grid.ActiveEditor).MaskBox.Text = "abc";
				Assert.Throws<Devart.SytaTor.OperationAbortedException>(() => grid.CloseEditor());
				BaseEdit editor = grid.ActiveEditor;
				Assert.NotNull(editor);
				// Reads the grid's private errorProvider field by reflection, because the mark is
				// only visible through it.
				ErrorProvider marks = (ErrorProvider)typeof(DataGridControl).GetField("errorProvider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid.GridControl);
				Assert.NotEqual(string.Empty, marks.GetError(editor));
				// Cancelling the edit clears the mark and leaves the stored value at 0.
				grid.HideEditor();
				Assert.Equal(string.Empty, marks.GetError(editor));
				Assert.Equal(0, grid.GetRowCellValue(0, grid.Columns["id"]));
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// A DataException becomes a DbToolsException that keeps its message. An
		/// InvalidOperationException gets the command-generation resource text. Any other exception
		/// is returned as the very same instance.
		/// </summary>
		[Fact]
		public void UpdateErrorsAreWrappedForTheUser()
		{
			Exception wrapped = DataColumnViewHelper.WrapUpdateException(new DataException("bad row"));
			Assert.IsType<DbToolsException>(wrapped);
			Assert.Equal("bad row", wrapped.Message);
			Assert.Equal(ErrorsRes.DataViewControl_CannotGenerateCommand, DataColumnViewHelper.WrapUpdateException(new InvalidOperationException()).Message);
			Exception other = new IOException();
			Assert.Same(other, DataColumnViewHelper.WrapUpdateException(other));
		}

		/// <summary>
		/// Switching to cards and back keeps focus on row 3, and the card layout shows the two
		/// columns id and name.
		/// </summary>
		[Fact]
		public void CardViewShowsTheSameFocusedRow()
		{
			app.Invoke(delegate
			{
				DataViewControl view = Show(Rows(5));
				MainView(view).FocusedRowHandle = 3;
				view.SetCardViewMode(true);
				CardView cards = Assert.IsAssignableFrom<CardView>(MainView(view));
				Assert.Equal(3, cards.FocusedRowHandle);
				Assert.Equal(2, cards.Columns.Count);
				view.SetCardViewMode(false);
				Assert.Equal(3, MainView(view).FocusedRowHandle);
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// With two result tables, the main view lists the table names; expanding a name's row
		/// shows that table's rows as its detail.
		/// </summary>
		[Fact]
		public void SeveralResultTablesOpenAsDetailsOfTheirNames()
		{
			app.Invoke(delegate
			{
				MySqlDataSet data = Rows(2);
				DataTable second = Rows(4).Tables[0];
				// A DataTable can belong to only one DataSet, so it is removed from its own set
				// before being added here.
				second.DataSet.Tables.Remove(second);
				second.TableName = "Table2";
				data.Tables.Add(second);
				DataViewControl view = Show(data);
				GridView names = Assert.IsAssignableFrom<GridView>(MainView(view));
				Assert.Equal(2, names.RowCount);
				Assert.Equal("Table2", names.GetRowCellDisplayText(1, names.Columns[0]));
				names.SetMasterRowExpanded(1, true);
				ColumnView detail = (ColumnView)names.GetDetailView(1, 0);
				Assert.Equal(4, detail.RowCount);
				Assert.Equal("row3", detail.GetRowCellValue(3, detail.Columns["name"]));
				names.SetMasterRowExpanded(1, false);
				// Collapsing the row releases the detail view, so none is returned.
				Assert.Null(names.GetDetailView(1, 0));
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// Focus starts at row 15, and "row15" contains "row1", so the search also matches the
		/// focused cell itself before FindNext moves on to row 16.
		/// </summary>
		[Fact]
		public void FindsCellTextInGridAndWraps()
		{
			app.Invoke(delegate
			{
				DataViewControl view = Show(Rows(20));
				CustomGridControl grid = (CustomGridControl)view.GetGridControl();
				ColumnView columns = MainView(view);
				columns.FocusedRowHandle = 15;
				Assert.True(grid.Find("row1", TextSearchOptions.WraparoundSearch, null));
				Assert.Equal(15, columns.FocusedRowHandle);
				Assert.Equal("name", columns.FocusedColumn.FieldName);
				Assert.True(grid.FindNext());
				Assert.Equal(16, columns.FocusedRowHandle);
				Assert.False(grid.Find("absent", TextSearchOptions.None, null));
				// Find All: each result goes to its own cell, not to where the search ended.
				System.Collections.Generic.List<ISearchResult> results = new System.Collections.Generic.List<ISearchResult>();
				// Matches row1 and row10 through row19; the first result is row 1.
				Assert.True(grid.FindAll("row1", TextSearchOptions.None, null, results));
				grid.GotoResult(results[0]);
				Assert.Equal(1, columns.FocusedRowHandle);
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// With a page offset of 200 and 10 rows loaded, the control reports 200 + 10 = 210
		/// records; focused row 4 is reported as position 204.
		/// </summary>
		[Fact]
		public void PagedGridReportsAbsoluteRecordNumbers()
		{
			app.Invoke(delegate
			{
				DataViewControl view = Show(Rows(10));
				CustomGridControl grid = (CustomGridControl)view.GetGridControl();
				grid.CurrentPageOffset = 200;
				MainView(view).FocusedRowHandle = 4;
				INavigatableControl navigation = grid;
				Assert.Equal(210, navigation.RecordCount);
				Assert.Equal(204, navigation.Position);
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// A string column of size 100 keeps the default editor, a size of 70000 gets the CLOB
		/// editor, and the new column's empty cell is shown as "(null)".
		/// </summary>
		[Fact]
		public void ColumnEditorsFollowTypeAndSize()
		{
			app.Invoke(delegate
			{
				MySqlDataSet set = Rows(1);
				DataTable table = set.Tables[0];
				table.Columns.Add("short", typeof(string)).ExtendedProperties["size"] = 100L;
				table.Columns.Add("long", typeof(string)).ExtendedProperties["size"] = 70000L;
				DataViewControl view = Show(set);
				ColumnView grid = MainView(view);
				Assert.Null(grid.Columns["short"].ColumnEdit);
				Assert.IsType<RepositoryItemClobEdit>(grid.Columns["long"].ColumnEdit);
				Assert.Equal("(null)", grid.GetRowCellDisplayText(0, grid.Columns["long"]));
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// The type action opens the editor, enters the text one character at a time as typing
		/// would, and closes the editor.
		/// </summary>
		[Fact]
		public void DateCellEditsThroughItsEditorAndStaysNullUntilTyped()
		{
			app.Invoke(delegate
			{
				MySqlDataSet set = Rows(1);
				set.Tables[0].Columns.Add("born", typeof(DateTime));
				DataViewControl view = Show(set);
				ColumnView grid = MainView(view);
				grid.FocusedRowHandle = 0;
				grid.FocusedColumn = grid.Columns["born"];
				Action<string> type = text =>
				{
					view.HandleNavigatorButton(NavigatorButtonType.Edit);
					for (int i = 1; i <= text.Length; i++)
						((TextEdit)grid.ActiveEditor).MaskBox.Text = text.Substring(0, i);
					grid.CloseEditor();
				};
				// Opening and closing the date editor without typing must not turn DBNull into a
				// date.
				view.HandleNavigatorButton(NavigatorButtonType.Edit);
				Assert.IsType<DateTimeEdit>(grid.ActiveEditor);
				grid.CloseEditor();
				Assert.Equal(DBNull.Value, grid.GetRowCellValue(0, grid.Columns["born"]));
				// February 30 is not a date, so the cell stays DBNull; a valid short date in the
				// current culture is stored, and a later invalid entry keeps that date.
				type("02/30/2021");
				Assert.Equal(DBNull.Value, grid.GetRowCellValue(0, grid.Columns["born"]));
				type(new DateTime(2011, 5, 6).ToString("d"));
				Assert.Equal(new DateTime(2011, 5, 6), grid.GetRowCellValue(0, grid.Columns["born"]));
				type("02/30/2021");
				Assert.Equal(new DateTime(2011, 5, 6), grid.GetRowCellValue(0, grid.Columns["born"]));
				view.FindForm().Close();
			});
		}

		/// <summary>
		/// PNG bytes from a 4×3 bitmap are detected as an image of height 3, while three arbitrary
		/// bytes are detected as binary.
		/// </summary>
		[Fact]
		public void LobDetectsFormatsAndConverts()
		{
			byte[] png;
			using (Bitmap bitmap = new Bitmap(4, 3))
			using (MemoryStream stream = new MemoryStream())
			{
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				png = stream.ToArray();
			}
			Lob blob = new Lob(true);
			blob.Initialize(png);
			Assert.Equal(LobFormat.Image, blob.DetectedFormat);
			Assert.Equal(3, ((Image)blob.GetFormattedValue(LobFormat.Image)).Height);
			blob.Initialize(new byte[] { 0, 1, 2 });
			Assert.Equal(LobFormat.Binary, blob.DetectedFormat);
			// Initialize does not count as a change, whereas assigning a string marks the blob
			// modified, detects it as plain text and stores it as bytes.
			Assert.False(blob.Modified);
			blob.Value = "text";
			Assert.True(blob.Modified);
			Assert.Equal(LobFormat.PlainText, blob.DetectedFormat);
			Assert.IsType<byte[]>(blob.Value);

			// A text LOB starting with an RTF header is detected as RTF, cannot be read as an
			// image, and DBNull resets it to size 0 with no format.
			Lob clob = new Lob(false);
			clob.Initialize(@"{\rtf1 hello}");
			Assert.Equal(LobFormat.RtfText, clob.DetectedFormat);
			Assert.Throws<InvalidCastException>(() => clob.GetFormattedValue(LobFormat.Image));
			clob.Initialize(DBNull.Value);
			Assert.Equal(0L, clob.Size);
			Assert.Equal(LobFormat.NotSet, clob.DetectedFormat);
		}

		/// <summary>
		/// Hosts the LOB view on a form, loads the LOB into it, and edits through the first child
		/// that implements IHexEditor.
		/// </summary>
		[Fact]
		public void LobEditorWritesEditedTextBack()
		{
			app.Invoke(delegate
			{
				Lob lob = new Lob(false);
				lob.Initialize("old text");
				Form form = new Form();
				LobViewControl control = new LobViewControl(false);
				control.Dock = DockStyle.Fill;
				form.Controls.Add(control);
				form.Show();
				control.BeginEdit(lob);
				IHexEditor editor = null;
				foreach (Control child in control.Controls)
					editor = editor ?? child as IHexEditor;
				Assert.Equal("old text", editor.Text);
				editor.Text = "new text";
				// Marks the editor as modified, as typing would, before applying the text back to
				// the LOB.
				editor.Modified = true;
				control.ApplyChanges();
				Assert.Equal("new text", lob.Value);
				Assert.True(lob.Modified);
				// Clearing the data sets the LOB to DBNull.
				control.ClearData();
				Assert.Equal(DBNull.Value, lob.Value);
				form.Close();
			});
		}

		/// <summary>
		/// Text saved as plain text loads back into a binary LOB byte for byte, and back into a
		/// text LOB as the same string marked modified; the temporary file is always deleted.
		/// </summary>
		[Fact]
		public void LobSavesAndLoadsFiles()
		{
			string file = Path.GetTempFileName();
			try
			{
				Lob clob = new Lob(false);
				clob.Initialize("line one\nline two");
				clob.Save(file, LobFormat.PlainText);
				Lob blob = new Lob(true);
				blob.Load(file, LobFormat.NotSet);
				Assert.Equal(File.ReadAllBytes(file), (byte[])blob.Value);
				clob.Initialize(DBNull.Value);
				clob.Load(file, LobFormat.NotSet);
				Assert.Equal("line one\nline two", clob.Value);
				Assert.True(clob.Modified);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void HexDumpSearchFindsBytesAndWraps()
		{
			// The pattern 0A 1B occurs at offsets 1 and 4.
			byte[] data = { 0x10, 0x0A, 0x1B, 0x20, 0x0A, 0x1B };
			BinarySearcher searcher = new BinarySearcher(data, new byte[] { 0x0A, 0x1B }, TextSearchOptions.None);
			// Starting at offset 3, the search finds 4, then wraps to 1 and reports the bound as
			// passed; after that every match has been returned, so it gives null.
			searcher.StartPosition = 3;
			Assert.Equal(4, searcher.GetFirst().StartOffset);
			Assert.Equal(1, searcher.GetFirst().StartOffset);
			Assert.True(searcher.BoundPassed);
			Assert.Null(searcher.GetFirst());
			// The reverse search with no start position also returns 4 and then 1.
			BinarySearcher reverse = new BinarySearcher(data, new byte[] { 0x0A, 0x1B }, TextSearchOptions.SearchReverse);
			Assert.Equal(4, reverse.GetFirst().StartOffset);
			Assert.Equal(1, reverse.GetFirst().StartOffset);

			HexFormatter formatter = new HexFormatter();
			// Twenty zero bytes fill two rows. The second row starts at offset 10 hex, which is
			// 16, so each row holds 16 bytes and the row width includes the line break.
			formatter.Format(new byte[20]);
			string[] rows = formatter.FormattedText.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			Assert.Equal(formatter.RowWidth - Environment.NewLine.Length, rows[0].Length);
			Assert.StartsWith("00000010  00 00 00 00", rows[1]);
		}
	}
}
