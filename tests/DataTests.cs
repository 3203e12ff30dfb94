using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using NPOI.HSSF.UserModel;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.MySql;
using Devart.SytaTor.Wizards;
using MySqlConnector;
using Xunit;

namespace QueryBuilder.Tests
{
	[Collection("App")]
	public class DataTests
	{
		private const string Server = "Server=127.0.0.1;Port=3306;User ID=qb;Password=qb;Database=qbtest";
		private readonly AppFixture app;

		public DataTests(AppFixture app)
		{
			this.app = app;
		}

		#region Helpers
		private static void Sql(string text)
		{
			using (MySqlConnection connection = new MySqlConnection(Server))
			{
				connection.Open();
				new MySqlCommand(text, connection).ExecuteNonQuery();
			}
		}

		private static object Scalar(string query)
		{
			using (MySqlConnection connection = new MySqlConnection(Server))
			{
				connection.Open();
				return new MySqlCommand(query, connection).ExecuteScalar();
			}
		}

		private static void Click(Control button)
		{
			typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
		}

		private static Control Find(Control root, string name)
		{
			Control[] found = root.Controls.Find(name, true);
			return found.Length == 0 ? null : found[0];
		}

		private static IDataConnectionSupport NewSupport()
		{
			IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers.FindProviderByGuid(MySqlModule.ProviderId).CreateObject("DataConnectionSupport");
			support.ConnectionString = Server;
			return support;
		}

		/// <summary>
		/// Runs the test with a stored connection made by the connection service, then deletes it.
		/// </summary>
		private void WithConnection(bool showAllObjects, Action<DataConnection> test)
		{
			DataConnection connection = app.Invoke(() =>
			{
				DataConnection made = new DataConnection(ServiceManager.Connections, NewSupport());
				made.Name = "data_test@" + Guid.NewGuid().ToString("N");
				made.ShowAllObjects = showAllObjects;
				((DataConnectionService)ServiceManager.Connections).AddObject(made);
				return made;
			});
			try
			{
				test(connection);
			}
			finally
			{
				app.Invoke(() => connection.Delete());
			}
		}

		/// <summary>
		/// Runs the test on a new SQL document bound to a connection; closes it after.
		/// </summary>
		private void WithSqlDocument(Action<IDocument, DataViewControl> test)
		{
			IDocument document = app.Invoke(() =>
			{
				ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
				IDocument created = ServiceManager.Documents.ActiveDocument;
				((IConnectable)created).ConnectionSupport = NewSupport();
				return created;
			});
			try
			{
				test(document, app.Invoke(() => (DataViewControl)document.Views["Data"].Control));
			}
			finally
			{
				app.Invoke(() => ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave));
			}
		}

		/// <summary>
		/// Puts the text into the document and runs Execute through the command service; waits
		/// until the run has ended.
		/// </summary>
		private void Execute(IDocument document, DataViewControl view, string sql)
		{
			app.Invoke(() =>
			{
				((ITextEditor)document.Views["Text"].Control).Text = sql;
				ServiceManager.Commands.InvokeCommand("Execute", "Document", null);
			});
			WaitDone(view);
		}

		private void WaitDone(DataViewControl view)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (app.Invoke(() => view.IsRefreshing || !view.SqlExecutor.IsDone))
			{
				Assert.True(DateTime.Now < end, "The run did not end.");
				Thread.Sleep(50);
				app.DoEvents();
			}
			app.DoEvents();
		}

		private static DataTable Shown(DataViewControl view)
		{
			object source = view.GetGridControl().DataSource;
			if (source is DataSet)
				return ((DataSet)source).Tables[0];
			return source is DataView ? ((DataView)source).Table : (DataTable)source;
		}

		private string OutputText()
		{
			return app.Invoke(() => ((BufferedOutputPane)ServiceManager.Output.GetPane("General")).Buffer.ToString());
		}

		private IError ErrorOf(IDocument document)
		{
			return app.Invoke(() => Enumerable.Range(0, ServiceManager.ErrorList.Count).Select(i => ServiceManager.ErrorList[i]).Single(e => e.Moniker == document.Moniker));
		}
		/// <summary>
		/// Runs the action on the form once it shows (from within its modal loop). Call it on the
		/// UI thread.
		/// </summary>
		private static void WhenShown(Func<Form, bool> match, Action<Form> action)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			DateTime end = DateTime.Now.AddSeconds(20);
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
				if (form == null && DateTime.Now < end)
					return;
				timer.Dispose();
				if (form != null)
					action(form);
			};
			timer.Start();
		}

		/// <summary>
		/// Answers the next file dialog with the path (Save or Open).
		/// </summary>
		private static void AnswerFileDialog(string path)
		{
			WhenShown(f => f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm", dialog =>
			{
				dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
			});
		}

		/// <summary>
		/// Runs Export of the shown data through the export wizard: the action sets each page
		/// (its name given) before Next; the finish page's text is returned.
		/// </summary>
		private string RunExport(Action<Form, string> onPage)
		{
			string result = null;
			Exception error = null;
			app.Invoke(() =>
			{
				WhenShown(f => f is WizardForm, form =>
				{
					try
					{
						for (string last = null; ; )
						{
							WizardPage page = form.Controls.OfType<WizardPage>().First();
							// A page that refuses Next ends the run.
							if (page.Name == last || !Find(form, "btNext").Enabled)
								break;
							onPage(form, last = page.Name);
							Click(Find(form, "btNext"));
						}
						result = Find(form, "lbResult").Text;
						Click(Find(form, "btFinish"));
					}
					catch (Exception e)
					{
						error = e;
						form.Close();
					}
				});
				ServiceManager.Commands.InvokeCommand("ExportData", "DataView", null);
			});
			if (error != null)
				throw new InvalidOperationException(error.Message, error);
			return result;
		}

		private static string ExportFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "data_export");
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// A SQL document that shows the rows of data_exp (id, name, born, amount).
		/// </summary>
		private void WithExportData(Action test)
		{
			Sql("DROP TABLE IF EXISTS data_exp; CREATE TABLE data_exp (id INT PRIMARY KEY, name VARCHAR(20), born DATE, amount DECIMAL(8,2));" +
				"INSERT INTO data_exp VALUES (1,'Müller','1980-01-02',10.5),(2,'Bob','1975-05-06',20),(3,'Cy, \"q\"','1990-12-31',NULL)");
			WithSqlDocument((document, view) =>
			{
				Execute(document, view, "SELECT * FROM data_exp ORDER BY id");
				test();
			});
			Sql("DROP TABLE data_exp");
		}
		#endregion

		// Database > New connection: Test with a wrong password shows the server's error,
		// OK keeps the connection, and it is read back at the next start.
		[Fact]
		public void NewConnectionIsTestedAndKept()
		{
			app.Messages.Clear();
			IDataConnection connection = app.Invoke(() =>
			{
				WhenShown(f => f is ConnectionEditorForm, form =>
				{
					TextBox[] boxes = Find(form, "MySqlConnectionEditor").Controls.OfType<TextBox>().ToArray();
					boxes[0].Text = "127.0.0.1";
					boxes[1].Text = "qb";
					boxes[2].Text = "wrong";
					boxes[3].Text = "qbtest";
					Click(Find(form, "btTestConnection"));
					boxes[2].Text = "qb";
					Click(Find(form, "btTestConnection"));
					Click(Find(form, "btOK"));
				});
				ServiceManager.Commands.InvokeCommand("NewConnection", "Standard", null);
				return ServiceManager.Connections.CurrentConnection;
			});
			try
			{
				Assert.Contains(app.Messages, m => m.Contains("Access denied for user 'qb'"));
				Assert.Contains(SR.SuccessfullyConnected, app.Messages);
				Assert.Equal("qb@127.0.0.1/qbtest", connection.Name);
				DataConnection kept = app.Invoke(() => new DataConnectionService().Cast<DataConnection>().Last(c => c.Name == connection.Name));
				Assert.Equal(((DataConnection)connection).ConnectionString, kept.ConnectionString);
				Assert.Contains("qbtest", app.Invoke(() => kept.ConnectionSupport.GetDatabaseNames(false)));
			}
			finally
			{
				app.Invoke(() => ((DataConnection)connection).Delete());
			}
		}

		// The explorer lists the databases and their tables; refresh finds a new table; the
		// filter shows only the connection's database; a dragged table gives its name.
		[Fact]
		public void ExplorerListsRefreshesAndFilters()
		{
			Sql("DROP TABLE IF EXISTS data_ex2; CREATE TABLE IF NOT EXISTS data_ex1 (id INT)");
			WithConnection(true, connection =>
			{
				IHierarchy nested = app.Invoke(() => connection.GetNestedHierarchy());
				INode database = app.Invoke(() => nested.GetChildren(null).Cast<INode>().Single(n => n.Text == "qbtest"));
				Assert.Contains(app.Invoke(() => nested.GetChildren(null).Cast<INode>().Select(n => n.Text).ToList()), n => n == "mysql");
				INode table = app.Invoke(() => nested.GetChildren(database).Cast<INode>().Single(n => n.Text == "data_ex1"));
				Assert.Equal("id", app.Invoke(() => ((INode)nested.GetChildren(table)[0]).Text));
				Assert.Equal("`qbtest`.`data_ex1`", app.Invoke(() => table.CreateDataObject().GetData(DataFormats.Text)));

				Sql("CREATE TABLE data_ex2 (id INT)");
				Assert.DoesNotContain(app.Invoke(() => nested.GetChildren(database).Cast<INode>().Select(n => n.Text).ToList()), n => n == "data_ex2");
				app.Invoke(() => nested.StartRefresh(database));
				app.DoEvents();
				Assert.Contains(app.Invoke(() => nested.GetChildren(database).Cast<INode>().Select(n => n.Text).ToList()), n => n == "data_ex2");

				app.Invoke(() => connection.ShowAllObjects = false);
				app.Invoke(() => ((DataConnectionService)ServiceManager.Connections).SmartRefresh(connection, true, false));
				var top = app.Invoke(() => nested.GetChildren(null).Cast<INode>().Select(n => n.Text).ToList());
				Assert.Contains("data_ex1", top);
				Assert.DoesNotContain("mysql", top);
			});
			Sql("DROP TABLE IF EXISTS data_ex1, data_ex2");
		}

		// The SQL toolbar's connection list switches the active document's connection.
		[Fact]
		public void ConnectionListSwitchesTheDocumentConnection()
		{
			WithConnection(true, first => WithConnection(true, second => WithSqlDocument((document, view) =>
			{
				app.Invoke(() =>
				{
					((IConnectable)document).ConnectionSupport = first.ConnectionSupport;
					ServiceManager.CommandBars.UpdateControls();
					ICommand command = ServiceManager.Commands.FindCommand("ConnectionList", "Standard");
					ComboBoxBarItem list = command.Controls.OfType<ComboBoxBarItem>().First();
					int index = Enumerable.Range(0, list.ItemCount).Single(i => list[i] == second.Name);
					list.SelectedIndex = index;
					ServiceManager.Commands.InvokeCommand(command, null);
				});
				Assert.Same(second.ConnectionSupport, app.Invoke(() => ((IConnectable)document).ConnectionSupport));
			})));
		}

		// Execute of a SELECT shows the server's rows in the grid (and writes none back);
		// the row count goes to Output.
		[Fact]
		public void ExecuteSelectShowsRows()
		{
			Sql("DROP TABLE IF EXISTS data_sel; CREATE TABLE data_sel (id INT PRIMARY KEY, name VARCHAR(20)); INSERT INTO data_sel VALUES (1,'a'),(2,'b'),(3,NULL)");
			WithSqlDocument((document, view) =>
			{
				Execute(document, view, "SELECT * FROM data_sel ORDER BY id");
				DataTable shown = app.Invoke(() => Shown(view));
				Assert.Equal(3, shown.Rows.Count);
				Assert.Equal("b", shown.Rows[1]["name"]);
				Assert.Equal(DBNull.Value, shown.Rows[2]["name"]);
				Assert.Contains("3 row(s) fetched", OutputText());
			});
			Assert.Equal(3L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM data_sel")));
			Sql("DROP TABLE data_sel");
		}

		// INSERT and UPDATE change the server's rows; Output tells how many.
		[Fact]
		public void ExecuteInsertAndUpdateChangeTheServer()
		{
			Sql("DROP TABLE IF EXISTS data_upd; CREATE TABLE data_upd (id INT PRIMARY KEY, n INT)");
			WithSqlDocument((document, view) =>
			{
				Execute(document, view, "INSERT INTO data_upd VALUES (1, 10), (2, 20)");
				Assert.Contains("2 row(s) affected", OutputText());
				Execute(document, view, "UPDATE data_upd SET n = n + 1 WHERE id = 2");
				Assert.Contains("1 row(s) affected", OutputText());
			});
			Assert.Equal(31L, Convert.ToInt64(Scalar("SELECT SUM(n) FROM data_upd")));
			Sql("DROP TABLE data_upd");
		}

		// A faulty statement puts the server's error into the Error List.
		[Fact]
		public void FaultyStatementGoesToTheErrorList()
		{
			WithSqlDocument((document, view) =>
			{
				Execute(document, view, "SELECT 7 AS n; SELECT * FROM data_no_such_table");
				IError error = ErrorOf(document);
				Assert.Contains("data_no_such_table' doesn't exist", error.Description);
				Assert.Equal(ErrorCategory.Error, error.Category);
				// The rows read before the failure are shown.
				Assert.Equal(1, Shown(view).Rows.Count);
			});
		}

		// Stop cancels a running statement at once.
		[Fact]
		public void StopCancelsTheRun()
		{
			WithSqlDocument((document, view) =>
			{
				DateTime start = DateTime.Now;
				app.Invoke(() =>
				{
					((ITextEditor)document.Views["Text"].Control).Text = "SELECT SLEEP(20)";
					ServiceManager.Commands.InvokeCommand("Execute", "Document", null);
				});
				Thread.Sleep(500);
				app.Invoke(() => ServiceManager.Commands.InvokeCommand("StopExecution", "Document", null));
				WaitDone(view);
				Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(10));
				Assert.Contains("Execution stopped.", OutputText());
			});
		}
		// Export from the grid writes each format with the grid's rows.
		[Fact]
		public void ExportWritesEveryFormat()
		{
			string folder = ExportFolder();
			string[][] formats = { new[] { "rbCsv", "csv" }, new[] { "rbText", "txt" }, new[] { "rbXml", "xml" }, new[] { "rbHtml", "html" },
				new[] { "rbRtf", "rtf" }, new[] { "rbPdf", "pdf" }, new[] { "rbExcel", "xls" }, new[] { "rbDbf", "dbf" } };
			WithExportData(() =>
			{
				foreach (string[] format in formats)
				{
					string result = RunExport((form, page) =>
					{
						if (page == "FileFormatPage")
						{
							((RadioButton)Find(form, format[0])).Checked = true;
							Find(form, "edFileName").Text = Path.Combine(folder, "out." + format[1]);
						}
					});
					Assert.True(File.Exists(Path.Combine(folder, "out." + format[1])), format[1] + ": " + result);
				}
			});
			string[] csv = File.ReadAllLines(Path.Combine(folder, "out.csv"));
			Assert.Equal("id,name,born,amount", csv[0]);
			// The non-Unicode (system code page) choice keeps the non-ASCII letters.
			Assert.Contains(",Müller,", csv[1]);
			Assert.Contains(",Bob,", csv[2]);
			Assert.Contains(",\"Cy, \"\"q\"\"\",", csv[3]);
			Assert.Contains("Bob", File.ReadAllText(Path.Combine(folder, "out.txt")));
			DataSet xml = new DataSet();
			xml.ReadXml(Path.Combine(folder, "out.xml"));
			Assert.Equal("Bob", xml.Tables[0].Rows[1]["name"]);
			Assert.Contains("<td>Bob</td>", File.ReadAllText(Path.Combine(folder, "out.html")));
			Assert.StartsWith("{\\rtf1", File.ReadAllText(Path.Combine(folder, "out.rtf")));
			Assert.Contains("Bob", File.ReadAllText(Path.Combine(folder, "out.rtf")));
			Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "out.pdf")));
			using (FileStream file = File.OpenRead(Path.Combine(folder, "out.xls")))
			{
				NPOI.SS.UserModel.ISheet sheet = new HSSFWorkbook(file).GetSheetAt(0);
				Assert.Equal("name", sheet.GetRow(0).GetCell(1).StringCellValue);
				Assert.Equal("Bob", sheet.GetRow(2).GetCell(1).StringCellValue);
				Assert.Equal(20.0, sheet.GetRow(2).GetCell(3).NumericCellValue);
			}
			byte[] dbf = File.ReadAllBytes(Path.Combine(folder, "out.dbf"));
			Assert.Equal(3, BitConverter.ToInt32(dbf, 4));
			Assert.Contains("Bob", Encoding.ASCII.GetString(dbf));
		}

		// ODBC writes the rows into a table through the driver.
		[Fact]
		public void ExportToOdbcWritesATable()
		{
			Sql("DROP TABLE IF EXISTS data_odbc");
			WithExportData(() =>
			{
				RunExport((form, page) =>
				{
					if (page == "FileFormatPage")
					{
						((RadioButton)Find(form, "rbOdbc")).Checked = true;
						Find(form, "edFileName").Text = "data_odbc";
					}
					else if (page == "OdbcOptionsPage")
					{
						((RadioButton)Find(form, "rbConnectionString")).Checked = true;
						Find(form, "edConnectionString").Text = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qbtest";
						Find(form, "edName").Text = "qb";
						Find(form, "edPassword").Text = "qb";
					}
				});
			});
			Assert.Equal("Bob", Scalar("SELECT name FROM data_odbc WHERE id = 2"));
			Sql("DROP TABLE data_odbc");
		}

		// The PDF page setup, saved as an options template and loaded again in the next export.
		[Fact]
		public void ExportPageSetupAndTemplate()
		{
			string folder = ExportFolder();
			string template = Path.Combine(folder, "pdf-template.xml");
			WithExportData(() =>
			{
				RunExport((form, page) =>
				{
					if (page == "FileFormatPage")
					{
						((RadioButton)Find(form, "rbPdf")).Checked = true;
						Find(form, "edFileName").Text = Path.Combine(folder, "first.pdf");
					}
					else if (page == "PagePrintOptions")
					{
						((RadioButton)Find(form, "rbLandscape")).Checked = true;
						Find(form, "edHeader").Text = "data header";
					}
					else if (page == "ExportRangePage")
					{
						AnswerFileDialog(template);
						Click(Find(form, "btTempFile"));
					}
				});
				Assert.Contains("<Orientation>Landscape</Orientation>", File.ReadAllText(template));
				RunExport((form, page) =>
				{
					if (page == "FileFormatPage")
					{
						AnswerFileDialog(template);
						Click(Find(form, "bnBrowseTemplate"));
						Assert.True(((RadioButton)Find(form, "rbPdf")).Checked, "template format");
						Find(form, "edFileName").Text = Path.Combine(folder, "second.pdf");
					}
					else if (page == "PagePrintOptions")
						Assert.True(((RadioButton)Find(form, "rbLandscape")).Checked, "template orientation");
				});
				Assert.Equal(string.Empty, app.Invoke(() => string.Join("|", app.Errors.Select(e => e.Message))));
			});
			foreach (string name in new[] { "first.pdf", "second.pdf" })
				Assert.Contains("/MediaBox[0 0 842 595]", File.ReadAllText(Path.Combine(folder, name)).Replace(" [", "["));
		}

		// Only the chosen columns and the rows of the Start/Count range are written.
		[Fact]
		public void ExportChosenColumnsAndRange()
		{
			string file = Path.Combine(ExportFolder(), "range.csv");
			WithExportData(() => RunExport((form, page) =>
			{
				// Each page fits in the wizard (scaled once).
				Assert.True(Find(form, page == "FileFormatPage" ? "gbFormats" : page == "ExportColumnsPage" ? "tabControl" : "btNext").Right <= form.ClientSize.Width, page);
				if (page == "FileFormatPage")
				{
					((RadioButton)Find(form, "rbCsv")).Checked = true;
					Find(form, "edFileName").Text = file;
				}
				else if (page == "ExportColumnsPage")
					((DataTable)((DevExpress.XtraGrid.GridControl)Find(form, "gcColTypes")).DataSource).Rows[2][0] = false;
				else if (page == "ExportRangePage")
				{
					((RadioButton)Find(form, "btRange")).Checked = true;
					((DevExpress.XtraEditors.SpinEdit)Find(form, "edSkip")).Value = 2;
					((DevExpress.XtraEditors.SpinEdit)Find(form, "edCount")).Value = 1;
				}
			}));
			Assert.Equal(new[] { "id,name,amount", "2,Bob,20.00" }, File.ReadAllLines(file).Select(l => l.Trim()).ToArray());
			// Selected exports the grid's selected (focused) row.
			WithExportData(() => RunExport((form, page) =>
			{
				if (page == "FileFormatPage")
				{
					((RadioButton)Find(form, "rbCsv")).Checked = true;
					Find(form, "edFileName").Text = file;
				}
				else if (page == "ExportRangePage")
					((RadioButton)Find(form, "btSelected")).Checked = true;
			}));
			string[] selected = File.ReadAllLines(file);
			Assert.Equal(2, selected.Length);
			Assert.StartsWith("1,Müller,", selected[1]);
		}

		// A path that cannot be written ends the export with the system's message.
		[Fact]
		public void ExportToAnUnwritablePathTellsWhy()
		{
			WithExportData(() =>
			{
				string result = RunExport((form, page) =>
				{
					if (page == "FileFormatPage")
					{
						((RadioButton)Find(form, "rbCsv")).Checked = true;
						Find(form, "edFileName").Text = "/proc/data_out.csv";
					}
				});
				Assert.Contains("/proc/data_out.csv", result);
			});
			Assert.False(File.Exists("/proc/data_out.csv"));
		}
		// The SQL formatting wizard (its caller creates it with the provider's language
		// service) asks before it rewrites the chosen .sql files with the formatter's text.
		[Fact]
		public void FormattingWizardRewritesSqlFiles()
		{
			string folder = Path.Combine(Path.GetTempPath(), "data_format");
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "a.sql");
			File.WriteAllText(file, "select a from data_t where b = 'x from y'");
			// A file that starts with NUL is binary and stays as it is; a UTF-16 file keeps its encoding.
			string binary = Path.Combine(folder, "b.sql"), unicode = Path.Combine(folder, "c.sql");
			File.WriteAllText(binary, "\0select a from data_t");
			File.WriteAllText(unicode, "select a from data_t", Encoding.Unicode);
			bool asked = false;
			app.Invoke(() =>
			{
				ILanguageService language = (ILanguageService)ServiceManager.Providers.FindProviderByGuid(MySqlModule.ProviderId).CreateObject("LanguageService");
				SqlFormattingWizard wizard = new SqlFormattingWizard(language);
				WhenShown(f => f is WizardForm, form =>
				{
					try
					{
						Click(Find(form, "btNext"));
						((ListBox)Find(form, "lbxSelectedItems")).Items.AddRange(new object[] { file, binary, unicode });
						((CheckBox)Find(form, "chkKeepOpen")).Checked = false;
						WhenShown(f => f is ConfirmFormatDialog, dialog =>
						{
							asked = true;
							((Button)Find(dialog, "btnYes")).PerformClick();
						});
						Click(Find(form, "btNext"));
					}
					finally
					{
						form.Close();
					}
				});
				wizard.Execute();
			});
			Assert.True(asked);
			Assert.Equal(new[] { "SELECT a", "FROM data_t", "WHERE b = 'x from y'" }, File.ReadAllLines(file));
			Assert.Equal("\0select a from data_t", File.ReadAllText(binary));
			Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(unicode).Take(2));
			Assert.Equal(new[] { "SELECT a", "FROM data_t" }, File.ReadAllLines(unicode));
		}
		/// <summary>
		/// A wizard of another product that shows the object select page and the DDL options page.
		/// </summary>
		private sealed class DdlWizard : Wizard
		{
			private readonly IHierarchy hierarchy;
			private object initial;

			public DdlWizard(IHierarchy hierarchy, object initial)
				: base(null)
			{
				this.hierarchy = hierarchy;
				this.initial = initial;
			}

			protected override void RegisterPages()
			{
				base.RegisterPages();
				RegisterPage(typeof(ObjectSelectPage), "PageSelect", "Select", "Select objects", string.Empty);
				RegisterPage(typeof(DdlOptionsPage), "PageDdl", "Options", "DDL options", string.Empty);
				RegisterPage(typeof(ObjectSelectPage), "PageLast", "Select", "Select objects", string.Empty);
			}

			protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
			{
				return true;
			}

			public override bool IsPropertySupported(string propertyName)
			{
				return propertyName == "WizardPropertyStructureHierarchy" || propertyName == "WizardPropertySchemaType" || propertyName == "WizardPropertyAllowShowAll" ||
					propertyName == "WizardPropertyInitialObject" || propertyName == "WizardPropertyOptionGroup" || base.IsPropertySupported(propertyName);
			}

			public override object GetProperty(string propertyName)
			{
				switch (propertyName)
				{
					case "WizardPropertyStructureHierarchy": return hierarchy;
					case "WizardPropertySchemaType": return Devart.SytaTor.DbObjects.SchemaType.Db;
					case "WizardPropertyAllowShowAll": return true;
					case "WizardPropertyInitialObject": return initial;
					case "WizardPropertyOptionGroup": return "DataDdl";
				}
				return base.GetProperty(propertyName);
			}

			public override void SetProperty(string propertyName, object value)
			{
				if (propertyName == "WizardPropertyInitialObject")
					initial = value;
				else if (propertyName != "WizardPropertySchemaType")
					base.SetProperty(propertyName, value);
			}
		}

		/// <summary>
		/// DDL options of the test wizard's product.
		/// </summary>
		public sealed class DataDdlOptions : OptionGroup
		{
			[Persistent, Category("Tables/Views"), StringResource(typeof(GlossaryRes), "Data")]
			public bool IncludeData = true;
		}

		// The object select page (with the initial table checked) and the DDL options page
		// (listing the caller's option group, saved as default) work in a wizard that their caller makes.
		[Fact]
		public void ObjectSelectAndDdlOptionsPagesWorkInTheirWizard()
		{
			Sql("CREATE TABLE IF NOT EXISTS data_sel2 (id INT)");
			WithConnection(true, connection =>
			{
				DataDdlOptions options = new DataDdlOptions();
				Hashtable selected = null;
				int optionRows = 0;
				app.Invoke(() =>
				{
					OptionService service = (OptionService)ServiceManager.Options;
					service.RegisterGroup(MySqlModule.ModuleId, "DataDdl");
					((OptionPageInfo)((Hashtable)typeof(OptionService).GetField("groups", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service))["DataDdl"]).PrimaryGroup = options;
					IHierarchy nested = connection.GetNestedHierarchy();
					INode database = nested.GetChildren(null).Cast<INode>().Single(n => n.Text == "qbtest");
					object table = nested.GetChildren(database).Cast<INode>().Single(n => n.Text == "data_sel2").NodeObject;
					// A first run closed on the DDL page leaves no edit open.
					DdlWizard first = new DdlWizard(nested, table);
					WhenShown(f => f is WizardForm, form => { Click(Find(form, "btNext")); form.Close(); });
					first.Execute();
					DdlWizard wizard = new DdlWizard(nested, table);
					WhenShown(f => f is WizardForm, form =>
					{
						try
						{
							ObjectSelectPage page = form.Controls.OfType<ObjectSelectPage>().First();
							selected = page.SelectedObjects;
							Click(Find(form, "btNext"));
							DataTable rows = (DataTable)typeof(DdlOptionsControl).GetField("dtOptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find(form, "ddlOptions"));
							optionRows = rows.Rows.Count;
							// Save as default works also after a Back and Next.
							Click(Find(form, "btBack"));
							Click(Find(form, "btNext"));
							rows.Rows[0][0] = false;
							((CheckBox)Find(form, "chkSaveAsDefault")).Checked = true;
							Click(Find(form, "btNext"));
						}
						finally
						{
							form.Close();
						}
					});
					wizard.Execute();
				});
				// The selection holds the leaves under the checked table: its one column.
				Assert.Equal(new[] { "id" }, selected.Values.Cast<SortedList>().SelectMany(l => l.Values.Cast<INode>()).Select(n => ((IDbObject)n.NodeObject).Name).ToArray());
				Assert.Equal(1, optionRows);
				Assert.False(options.IncludeData);
			});
			Sql("DROP TABLE data_sel2");
		}

		// The Error List entry of a failing statement carries its line and column, and
		// going to it puts the caret there; the run stops at the first failure (the second line).
		[Fact]
		public void FailingStatementIsPlacedInTheErrorList()
		{
			WithSqlDocument((document, view) =>
			{
				Execute(document, view, "SELECT 1;\n  SELEKT 2;\nSELECT 3;\n SELEKT 4;");
				IError error = ErrorOf(document);
				Assert.Equal(new[] { 2, 3 }, new[] { error.Line, error.Column });
				app.Invoke(() => ((ErrorListService)ServiceManager.ErrorList).NavigateToError(error));
				Assert.Equal(new System.Drawing.Point(2, 1), app.Invoke(() => ((ITextEditor)document.Views["Text"].Control).CaretPosition));

				// A BEGIN ... END block ends at its own END: the statement after it fails on its own line.
				Sql("DROP PROCEDURE IF EXISTS data_proc_a");
				Execute(document, view, "create procedure data_proc_a() begin select 1; end;\nselekt 2;\ncreate procedure data_proc_b() begin select 2; end;");
				error = ErrorOf(document);
				Assert.Equal(new[] { 2, 1 }, new[] { error.Line, error.Column });
				Sql("DROP PROCEDURE data_proc_a");
			});
		}

		// An error renamed with its document by Save As keeps its Error List row, so the row
		// goes when the error is removed on the next run.
		[Fact]
		public void RenamedErrorLeavesTheErrorList()
		{
			string file = Path.Combine(Path.GetTempPath(), "data_renamed_" + Guid.NewGuid().ToString("N") + ".sql");
			WithSqlDocument((document, view) =>
			{
				Execute(document, view, "SELEKT 1");
				DataTable rows = app.Invoke(() => (DataTable)typeof(ErrorListControl).GetField("table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(((IToolWindow)ServiceManager.ErrorList.Window).HostedControl));
				app.Invoke(() =>
				{
					ServiceManager.Documents.SaveDocument(document, SaveOptions.ForceSave, file);
					// The failed run left the Error List active; Execute goes to the active document.
					document.Window.Activate();
				});
				Execute(document, view, "SELECT 1");
				app.DoEvents();
				Assert.DoesNotContain(file, app.Invoke(() => rows.Rows.Cast<DataRow>().Select(row => row[3].ToString()).ToArray()));
			});
			File.Delete(file);
		}
	}
}
