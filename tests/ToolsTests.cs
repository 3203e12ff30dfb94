/*
 * Exercises the shell's tool windows and small dialogs against the shared running application held
 * by the fixture. Every access to controls or services goes through app.Invoke so that it runs on
 * the app thread, and Settle waits out timers and posted work before results are read. Private
 * state is reached by reflection: Field walks the type hierarchy for a named field, and protected
 * handlers such as OnClick or OnItemClicked are invoked directly in place of real input. Tests
 * that change stored options, documents, error-list entries or registry keys undo those changes
 * before returning, so later tests start from the same state.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace QueryBuilder.Tests
{
	/// <summary>
	/// Tool windows (Output, Error List, Properties, Document Outline, Start Page) and the small
	/// dialogs of the first part.
	/// </summary>
	[Collection("App")]
	public class ToolsTests
	{
		private readonly AppFixture app;

		public ToolsTests(AppFixture app)
		{
			this.app = app;
		}

		#region Helpers
		/// <summary>
		/// Walks up from the runtime type through each base type, because GetField with these flags
		/// does not return private fields declared on a base class. The cast throws if the field
		/// holds another type.
		/// </summary>
		private static T Field<T>(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return (T)field.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		/// <summary>
		/// Invokes the protected OnClick by reflection so the button's Click handlers run without a
		/// real mouse press.
		/// </summary>
		private static void Click(Button button)
		{
			typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Depth-first: a child is tested before its own descendants and before later siblings, so
		/// the first match in that order wins, and null comes back when nothing matches.
		/// </summary>
		private static T Find<T>(Control root) where T : class
		{
			foreach (Control child in root.Controls)
			{
				T found = child as T ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Runs a View menu command and gives the window's hosted control.
		/// </summary>
		private Control Open(string command, Guid windowId)
		{
			// Both steps run in one Invoke, so the window the command opened is there when
			// FindToolWindow looks it up; callers touch the returned control only inside further
			// Invoke calls.
			return app.Invoke(() =>
			{
				ServiceManager.Commands.InvokeCommand(command, "Standard", null);
				return ServiceManager.Windows.FindToolWindow(windowId).HostedControl;
			});
		}

		/// <summary>
		/// Lets the error list's 100 ms load timer and its posted removals run.
		/// </summary>
		private void Settle()
		{
			// Each 150 ms sleep is followed by an empty Invoke, which returns only once the app
			// thread has reached it. Three rounds give the timer time to fire and let work queued
			// behind it run.
			for (int i = 0; i < 3; i++)
			{
				Thread.Sleep(150);
				app.Invoke(() => { });
			}
		}

		private sealed class TestError : IError, IErrorProvider
		{
			private readonly ErrorCategory category;
			private readonly string description;
			public IError Navigated;

			public TestError(ErrorCategory category, string description)
			{
				this.category = category;
				this.description = description;
			}

			public ErrorCategory Category { get { return category; } }
			public string Description { get { return description; } }
			public string Moniker { get; set; }
			public int Line { get { return 3; } }
			public int Column { get { return 0; } }
			public Guid Provider { get { return Guid.Empty; } }
			public IErrorProvider ErrorProvider { get; set; }
			public void NavigateToError(IError error) { Navigated = error; }
			public void OnRemoveError(IError error) { }
		}
		#endregion

		#region Output
		[Fact]
		public void OutputShowsWrittenTextAndClears()
		{
			Control output = Open("Output", ConfigRes.OutputWindowId);
			ITextEditor editor = app.Invoke(() => (ITextEditor)output.Controls["edOutput"]);
			app.Invoke(() => ServiceManager.Output.OutputString("General", "tools: first line", false));
			// The written text is read only after Settle, so the check does not race the editor's
			// update.
			Settle();
			Assert.Contains("tools: first line", app.Invoke(() => editor.Text));

			// ClearAll acts on the active window, so Output is activated first; the Buffer check
			// shows the pane's stored text is emptied as well as the editor.
			app.Invoke(() =>
			{
				ServiceManager.Output.Window.Activate();
				ServiceManager.Commands.InvokeCommand("ClearAll", "Standard", null);
			});
			Assert.Equal(string.Empty, app.Invoke(() => editor.Text.Trim()));
			Assert.Equal(0, app.Invoke(() => ((BufferedOutputPane)ServiceManager.Output.GetPane("General")).Buffer.Length));
		}

		[Fact]
		public void OutputGoesToTheErrorOfTheCaretLine()
		{
			Control output = Open("Output", ConfigRes.OutputWindowId);
			ITextEditor editor = app.Invoke(() => (ITextEditor)output.Controls["edOutput"]);
			TestError error = new TestError(ErrorCategory.Error, "tools: output error");
			// With the error as its own provider, GoToError ends in this object's NavigateToError.
			error.ErrorProvider = error;
			app.Invoke(() =>
			{
				ServiceManager.Output.Window.Activate();
				ServiceManager.Output.Clear("General");
				// After the clear, the two written lines sit on rows 0 and 1, so the error text
				// lands on row 2: with the caret on row 1 nothing is navigated, and on row 2 the
				// error is reached.
				ServiceManager.Output.OutputString("General", "tools: two\nlines", false);
				ServiceManager.Output.OutputErrorString("General", "tools: the error", error);
				editor.CaretPosition = new Point(0, 1);
				ServiceManager.Commands.InvokeCommand("GoToError", "Standard", null);
			});
			Assert.Null(error.Navigated);
			app.Invoke(() =>
			{
				editor.CaretPosition = new Point(0, 2);
				ServiceManager.Commands.InvokeCommand("GoToError", "Standard", null);
			});
			Assert.Same(error, error.Navigated);
			app.Invoke(() => ServiceManager.Output.Clear("General"));
		}
		#endregion

		#region Error List
		[Fact]
		public void ErrorListCountsFiltersAndRemoves()
		{
			ErrorListControl list = (ErrorListControl)Open("ErrorList", ConfigRes.ErrorListWindowId);
			GridView view = Field<GridView>(list, "gridView");
			DataTable table = Field<DataTable>(list, "table");
			TestError e1 = new TestError(ErrorCategory.Error, "tools e1");
			TestError w1 = new TestError(ErrorCategory.Warning, "tools w1");
			TestError i1 = new TestError(ErrorCategory.Info, "tools i1");
			TestError e2 = new TestError(ErrorCategory.SyntaxError, "tools e2");
			// The list is shared with other tests and may already hold entries, so rows and counts
			// are read first and every later expectation is relative to them.
			int rows = app.Invoke(() => table.Rows.Count);
			int errorCount = app.Invoke(() => Field<int>(list, "errorsNum"));
			int warningCount = app.Invoke(() => Field<int>(list, "warningsNum"));
			app.Invoke(() =>
			{
				// SyntaxError counts toward the errors button along with Error, so its caption is
				// expected to rise by 2 (e1 and e2) and the warnings caption by 1.
				foreach (TestError e in new[] { e1, w1, i1, e2 })
					ServiceManager.ErrorList.Add(e);
			});
			Settle();
			Assert.Equal(rows + 4, app.Invoke(() => view.RowCount));
			Assert.Contains((errorCount + 2).ToString(), app.Invoke(() => Field<BarButtonItem>(list, "btnErrors").Caption));
			Assert.Contains((warningCount + 1).ToString(), app.Invoke(() => Field<BarButtonItem>(list, "btnWarnings").Caption));

			// Warnings up hides the warnings; all up hides everything.
			app.Invoke(() => Field<BarButtonItem>(list, "btnWarnings").PerformClick());
			// Hiding warnings removes any warnings that were already listed as well as w1.
			Assert.Equal(rows + 4 - warningCount - 1, app.Invoke(() => view.RowCount));
			app.Invoke(() =>
			{
				Field<BarButtonItem>(list, "btnErrors").PerformClick();
				Field<BarButtonItem>(list, "btnMessages").PerformClick();
			});
			Assert.Equal(0, app.Invoke(() => view.RowCount));
			// Clicking all three buttons again turns each filter back, so the later checks see
			// every row.
			app.Invoke(() =>
			{
				foreach (string name in new[] { "btnErrors", "btnWarnings", "btnMessages" })
					Field<BarButtonItem>(list, name).PerformClick();
			});

			// Removing one renumbers the rest in order.
			app.Invoke(() => ServiceManager.ErrorList.RemoveError(w1));
			Settle();
			// Column 1 holds the running number and column 2 the description. With w1 gone, the
			// remaining three are renumbered rows+1 to rows+3 in insert order.
			Assert.Equal(new object[] { rows + 1, "tools e1", rows + 2, "tools i1", rows + 3, "tools e2" },
				app.Invoke(() => new object[] { table.Rows[rows][1], table.Rows[rows][2], table.Rows[rows + 1][1], table.Rows[rows + 1][2], table.Rows[rows + 2][1], table.Rows[rows + 2][2] }));
			Assert.Contains(warningCount.ToString(), app.Invoke(() => Field<BarButtonItem>(list, "btnWarnings").Caption));

			app.Invoke(() =>
			{
				foreach (TestError e in new[] { e1, i1, e2 })
					ServiceManager.ErrorList.RemoveError(e);
			});
			Settle();
			// Removing the rest must bring the table and the error count back to their values from
			// before the test.
			Assert.Equal(rows, app.Invoke(() => table.Rows.Count));
			Assert.Equal(errorCount, app.Invoke(() => Field<int>(list, "errorsNum")));
		}

		[Fact]
		public void ErrorListGoesToCopiesAndWraps()
		{
			ErrorListControl list = (ErrorListControl)Open("ErrorList", ConfigRes.ErrorListWindowId);
			GridView view = Field<GridView>(list, "gridView");
			// The phrase is repeated 60 times to make the description long enough that word wrap
			// visibly changes the row height.
			TestError error = new TestError(ErrorCategory.Warning, "tools: go to me" + string.Concat(System.Linq.Enumerable.Repeat(" and wrap", 60)));
			error.ErrorProvider = error;
			error.Moniker = "tools.sql";
			app.Invoke(() => ServiceManager.ErrorList.Add(error));
			Settle();
			app.Invoke(() =>
			{
				ServiceManager.ErrorList.SelectError(error);
				// Go To acts on the error chosen by SelectError, and it reaches NavigateToError
				// through the error's own provider.
				Field<BarButtonItem>(list, "miGotoError").PerformClick();
			});
			Assert.Same(error, error.Navigated);

			string copied = app.Invoke(() =>
			{
				Field<BarButtonItem>(list, "miCopy").PerformClick();
				return Clipboard.GetText();
			});
			Assert.Contains("and wrap tools.sql 3", copied);

			// Word wrap gives the long description a taller row; the saved setting may start it off.
			System.Windows.Forms.DataGridView rows = app.Invoke(() => Find<System.Windows.Forms.DataGridView>(list));
			// Two toggles cover both states whatever the saved setting was, and leave it as it
			// started. In each state the description column must use a memo editor, and the
			// current row must be taller than the template, exactly when wrap is on.
			for (int i = 0; i < 2; i++)
			{
				app.Invoke(() => Field<BarCheckItem>(list, "miWordWrap").PerformClick());
				bool wrap = app.Invoke(() => Field<BarCheckItem>(list, "miWordWrap").Checked);
				Assert.Equal(wrap, app.Invoke(() => view.Columns[2].ColumnEdit is RepositoryItemMemoEdit));
				Assert.Equal(wrap, app.Invoke(() => rows.Rows[rows.CurrentCell.RowIndex].Height > rows.RowTemplate.Height));
			}

			app.Invoke(() => ServiceManager.ErrorList.RemoveErrors(error));
			Settle();
			Assert.Equal(0, app.Invoke(() => view.RowCount));
		}
		#endregion

		#region Properties and Document Outline
		[Fact]
		public void PropertiesShowTheSelectedObject()
		{
			Control browser = Open("Properties", ConfigRes.PropertyBrowserWindowId);
			PropertyGrid grid = app.Invoke(() => Find<PropertyGrid>(browser));
			// Any object with properties will do as the selection to show.
			Font selected = new Font("Arial", 9);
			app.Invoke(() =>
			{
				// The browser follows the selection of the active window, so Output is activated
				// before its SelectedObject is set.
				IWindow output = ServiceManager.Output.Window;
				output.Activate();
				output.SelectedObject = selected;
			});
			Assert.Same(selected, app.Invoke(() => grid.SelectedObject));

			// A browser control that missed the selection (one created after it) gets it when
			// the window is activated.
			app.Invoke(() =>
			{
				((PropertyBrowserControl)browser).SetSelectedObject(null);
				// Activating the Properties window must bring back the selection made in Output,
				// even though the control's own selection was just cleared.
				ServiceManager.PropertyBrowser.Window.Activate();
			});
			Assert.Same(selected, app.Invoke(() => grid.SelectedObject));
			app.Invoke(() =>
			{
				IWindow output = ServiceManager.Output.Window;
				output.Activate();
				output.SelectedObject = null;
			});
			Assert.Null(app.Invoke(() => grid.SelectedObject));
		}

		[Fact]
		public void DocumentOutlineShowsTheStatementsOfTheActiveDocument()
		{
			IDocument document = app.Invoke(() =>
			{
				// NewSql opens a fresh editor document, which becomes the active one and is closed
				// without saving in finally.
				ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
				return ServiceManager.Documents.ActiveDocument;
			});
			try
			{
				ITextEditor editor = app.Invoke(() => (ITextEditor)document.Window.ActiveView.Control);
				app.Invoke(() => editor.Text = "select 1;\r\n\r\nupdate t\r\n  set a = 1;\r\ndelete from t");
				DocumentOutlineControl outline = (DocumentOutlineControl)Open("DocOutline", ConfigRes.OutlineWindowId);
				Settle();
				ListBox statements = app.Invoke(() => outline.GetCurrentControl() as ListBox);
				Assert.NotNull(statements);
				Assert.Equal(new[] { "select 1;", "update t", "delete from t" },
					app.Invoke(() => new[] { statements.Items[0].ToString(), statements.Items[1].ToString(), statements.Items[2].ToString() }));
				app.Invoke(() =>
				{
					statements.SelectedIndex = 2;
					typeof(ListBox).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(statements, new object[] { EventArgs.Empty });
				});
				Assert.Equal(4, app.Invoke(() => editor.CaretPosition.Y));
			}
			finally
			{
				app.Invoke(() => ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave));
			}
		}
		#endregion

		#region Start Page
		[Fact]
		public void StartPageKeepsTheStartupActionAndListsTopics()
		{
			Control page = Open("StartPage", ConfigRes.StartPageWindowId);
			Settle();
			// The stored startup action is kept so finally can put it back.
			object stored = app.Invoke(() => ServiceManager.Options.GetValue("Shell", "StartupAction"));
			try
			{
				ComboBox combo = app.Invoke(() => Find<ComboBox>(Find<WorkspaceControl>(page)));
				// The combo shows index 0/1/2 for the stored actions 0/2/3.
				app.Invoke(() => combo.SelectedIndex = 1);
				// Both directions are checked: picking in the combo writes the option, and setting
				// the option through the service moves the combo.
				Assert.Equal(2, app.Invoke(() => (int)ServiceManager.Options.GetValue("Shell", "StartupAction")));
				app.Invoke(() => ServiceManager.Options.SetValue("Shell", "StartupAction", 3));
				Assert.Equal(2, app.Invoke(() => combo.SelectedIndex));
				app.Invoke(() => ServiceManager.Options.SetValue("Shell", "StartupAction", 0));
				Assert.Equal(0, app.Invoke(() => combo.SelectedIndex));
			}
			finally
			{
				app.Invoke(() => ServiceManager.Options.SetValue("Shell", "StartupAction", stored));
			}
			DocumentationView topics = app.Invoke(() => Find<DocumentationView>(page));
			Assert.True(app.Invoke(() => topics.Items.Count) >= 1);
			Assert.NotEqual("error", app.Invoke(() => ((ActionItem)topics.Items[0]).GetText()));
			// Messages is cleared so the check sees only what the topic click reports.
			app.Messages.Clear();
			app.Invoke(() => typeof(ActionListBox).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(topics, new object[] { 0 }));
			Assert.Contains(ErrorsRes.HelpTopicNotFound, app.Messages);
		}

		[Fact]
		public void StartPageListsRecentQueriesAndReopensThem()
		{
			// The temp file is rewritten on each run, so its content is known.
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tools_recent.sql");
			System.IO.File.WriteAllText(file, "select 1;");
			Control page = Open("StartPage", ConfigRes.StartPageWindowId);
			// Opening and then closing the file puts it in the recent list, and Fill reloads the
			// list so the file appears first.
			app.Invoke(() =>
			{
				((Shell)ServiceManager.Shell).OpenFile(file);
				ServiceManager.Documents.CloseDocument(ServiceManager.Documents.ActiveDocument, SaveOptions.NoSave);
			});
			ActionListBox queries = app.Invoke(() =>
			{
				RecentQueriesControl recent = Find<RecentQueriesControl>(page);
				recent.Fill();
				return Field<ActionListBox>(recent, "listQueries");
			});
			Assert.Equal("tools_recent.sql", app.Invoke(() => queries.Items[0].ToString()));
			IDocument document = app.Invoke(() =>
			{
				// Clicking the first recent entry must reopen the same file as the active
				// document.
				typeof(ActionListBox).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(queries, new object[] { 0 });
				return ServiceManager.Documents.ActiveDocument;
			});
			Assert.Equal(file, app.Invoke(() => ((IPersistFileFormat)document).FileName));
			app.Invoke(() => ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave));
		}
		#endregion

		#region Small dialogs
		[Fact]
		public void StringsEditorChangesTheCollectionOnlyOnOk()
		{
			StringCollection strings = new StringCollection();
			strings.AddRange(new[] { "a", "b" });
			app.Invoke(() =>
			{
				// The form edits its own copy of the list, and the assertion before OK shows the
				// collection stays unchanged until then.
				using (StringsEditorForm form = new StringsEditorForm(strings, true))
				{
					TextBox value = Field<TextBox>(form, "edValue");
					ListBox list = Field<ListBox>(form, "lbxValues");
					value.Text = "b";
					// A value already in the list disables Add.
					Assert.False(Field<Button>(form, "btAdd").Enabled);
					value.Text = "c";
					Click(Field<Button>(form, "btAdd"));
					// After adding c the list is a, b, c; replacing index 0 with z gives z, b, c,
					// and deleting index 1 gives z, c, which OK writes back.
					list.SelectedIndex = 0;
					value.Text = "z";
					Click(Field<Button>(form, "btReplace"));
					list.SelectedIndex = 1;
					Click(Field<Button>(form, "btDelete"));
					Assert.Equal(new[] { "a", "b" }, new[] { strings[0], strings[1] });
					Click(Field<Button>(form, "btOK"));
				}
			});
			Assert.Equal(new[] { "z", "c" }, new[] { strings[0], strings[1] });
			Assert.Equal(2, strings.Count);
		}

		[Fact]
		public void OptionValueEditorAcceptsOnlyWholeNumbersFromOne()
		{
			app.Invoke(() =>
			{
				// A string initial value throws, while the int 10 is accepted.
				Assert.Throws<ArgumentException>(() => new OptionValueEditor("10", "Rows"));
				using (OptionValueEditor editor = new OptionValueEditor(10, "Rows"))
				{
					ComboBox value = Field<ComboBox>(editor, "cbOptionValue");
					int errors = app.Errors.Count;
					// Both 0 and abc must each report one error and leave Result null, while 250
					// is accepted and closes with OK. The two reported errors are removed
					// afterwards so later counts start from the same list.
					foreach (string bad in new[] { "0", "abc" })
					{
						value.Text = bad;
						Click(Field<Button>(editor, "btOk"));
					}
					Assert.Equal(errors + 2, app.Errors.Count);
					Assert.Null(editor.Result);
					value.Text = "250";
					Click(Field<Button>(editor, "btOk"));
					Assert.Equal(250, editor.Result);
					Assert.Equal(DialogResult.OK, editor.DialogResult);
					app.Errors.RemoveRange(errors, 2);
				}
			});
		}

		[Fact]
		public void ExpandableControlCollapsesToItsHeaderAndBack()
		{
			app.Invoke(() =>
			{
				using (ExpandableControl panel = new ExpandableControl())
				{
					panel.Size = new Size(200, 120);
					TextBox child = new TextBox();
					panel.Controls.Add(child);
					// A child added to the panel is placed inside a GroupBox.
					Assert.IsType<GroupBox>(child.Parent);
					string events = string.Empty;
					panel.Collapse += delegate { events += "c"; };
					panel.Expand += delegate { events += "e"; };
					panel.IsExpanded = false;
					Assert.Equal(panel.CollapsedHeight, panel.Height);
					// The repeated collapse raises no second event, so the log reads exactly c
					// then e, and expanding restores the 120 height.
					panel.IsExpanded = false;
					panel.IsExpanded = true;
					Assert.Equal(120, panel.Height);
					Assert.Equal("ce", events);
				}
			});
		}

		/// <summary>
		/// Exposes the protected mouse handlers so a drag can be simulated: capture, press, move
		/// the real cursor by dx, then release.
		/// </summary>
		private sealed class DragSplitter : SplitterEx
		{
			public void Drag(int dx)
			{
				Point start = Cursor.Position;
				Capture = true;
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
				Cursor.Position = new Point(start.X + dx, start.Y);
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, dx, 0, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, dx, 0, 0));
			}
		}

		[Fact]
		public void SplitterExMovesOnRelease()
		{
			app.Invoke(() =>
			{
				using (Form form = new Form())
				{
					form.ClientSize = new Size(600, 300);
					Panel left = new Panel();
					left.Dock = DockStyle.Left;
					left.Width = 100;
					DragSplitter splitter = new DragSplitter();
					splitter.Dock = DockStyle.Left;
					form.Controls.Add(new Panel { Dock = DockStyle.Fill });
					form.Controls.Add(splitter);
					form.Controls.Add(left);
					form.Show();
					// The splitter starts right after the 100-wide left panel, so x 102 is on it.
					// A 30-pixel drag must make the panel 130 wide by the release.
					Cursor.Position = form.PointToScreen(new Point(102, 100));
					splitter.Drag(30);
					Assert.Equal(130, left.Width);
				}
			});
		}

		[Fact]
		public void QueryResultsFormShowsItsDataSet()
		{
			DataSet set = new DataSet();
			DataTable table = new Devart.SytaTor.MySql.MySqlDataTable("r", "select n", null);
			set.Tables.Add(table);
			table.Columns.Add("n", typeof(int));
			table.Rows.Add(1);
			table.Rows.Add(2);
			app.Invoke(() =>
			{
				using (QueryResultsForm form = new QueryResultsForm())
				{
					form.DataSet = set;
					form.Show();
					// OnActivated is raised directly, and the grid is then expected to show both
					// rows of the one table.
					typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { EventArgs.Empty });
					DevExpress.XtraGrid.GridControl grid = Find<DevExpress.XtraGrid.GridControl>(form);
					Assert.Equal(2, ((DevExpress.XtraGrid.Views.Base.ColumnView)grid.MainView).RowCount);
					form.Close();
				}
			});
		}

		[Fact]
		public void DestinationChooserSwapsSelections()
		{
			app.Invoke(() =>
			{
				using (DestinationChooseControl first = new DestinationChooseControl())
				using (DestinationChooseControl second = new DestinationChooseControl())
				{
					first.Schema = "one";
					second.Schema = "two";
					// A schema alone does not make the chooser valid.
					Assert.False(first.Valid);
					DestinationChooseControl.Swap(first, second);
					Assert.Equal("two", first.Schema);
					Assert.Equal("one", second.Schema);
					// With the projects pane hidden, choosing the project source type throws.
					first.ShowProjectsPane = false;
					Assert.Throws<ArgumentException>(() => first.DataSourceType = DataSourceType.Project);
				}
			});
		}

		[Fact]
		public void SaveNewProjectPanelBuildsTheFolderAndKeepsLocations()
		{
			app.Invoke(() =>
			{
				using (Devart.SytaTor.Projects.SaveNewProjectControl panel = new Devart.SytaTor.Projects.SaveNewProjectControl())
				{
					TextBox name = Field<TextBox>(panel, "edName");
					DevExpress.XtraEditors.MRUEdit location = Field<DevExpress.XtraEditors.MRUEdit>(panel, "edLocation");
					// CheckPath throws while the name and location are still empty.
					Assert.Throws<DbToolsException>(() => panel.CheckPath());
					location.Text = "/tmp/tools";
					name.Text = "Proj";
					// The label shows the location joined with the project name while a directory
					// is to be created, and the bare location once the box is cleared.
					Assert.EndsWith("/tmp/tools/Proj", Field<Label>(panel, "lCreatedIn").Text);
					Field<CheckBox>(panel, "chkCreateDirectory").Checked = false;
					Assert.EndsWith(" /tmp/tools", Field<Label>(panel, "lCreatedIn").Text);

					// The location list and checkbox state are saved to a scratch key under the
					// shell's registry root, changed, then loaded back; loading must restore both,
					// and the key is deleted afterwards.
					location.Properties.Items.Add("/tmp/tools");
					using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "ToolsTests"))
					{
						panel.SaveRegistryInfo(key);
						location.Properties.Items.Clear();
						Field<CheckBox>(panel, "chkCreateDirectory").Checked = true;
						panel.LoadRegistryInfo(key);
					}
					Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(ServiceManager.Shell.RegistryRoot + "ToolsTests");
					Assert.False(Field<CheckBox>(panel, "chkCreateDirectory").Checked);
					Assert.Equal("/tmp/tools", location.Properties.Items[0]);
				}
			});
		}

		// A tool window closed by its caption's X opens again from the View menu.
		[Fact]
		public void ClosedToolWindowOpensAgainFromTheViewMenu()
		{
			// Dialogs that other tests dispose unclosed leave modal mode on, which stops the idle check.
			FieldInfo modal = typeof(AppWindowService).GetField("modalCount", BindingFlags.Instance | BindingFlags.NonPublic);
			// The current modalCount is kept, zeroed for this test and put back in finally.
			app.Invoke(() =>
			{
				object leaked = modal.GetValue(ServiceManager.Windows);
				modal.SetValue(ServiceManager.Windows, 0);
				try
				{
					AppToolWindow errors = (AppToolWindow)ServiceManager.ErrorList.Window;
					errors.Activate();
					((Crownwood.DotNetMagic.Docking.DockingManager)((IAppWindowService)ServiceManager.Windows).DockingManager).HideContent(errors.GetContent());
					// RaiseIdle runs the idle check, which sees the hidden window before the
					// command is asked to show it again; the reopened window must be visible and
					// active.
					Application.RaiseIdle(EventArgs.Empty);
					ServiceManager.Commands.InvokeCommand("ErrorList", "Standard", null);
					Assert.True(errors.Visible);
					Assert.Same(errors, ServiceManager.Windows.ActiveWindow);
				}
				finally
				{
					modal.SetValue(ServiceManager.Windows, leaked);
				}
			});
		}

		// A template dragged into an empty folder is listed there.
		[Fact]
		public void TemplateDraggedIntoAnEmptyFolderIsListedThere()
		{
			// Any folder from an earlier run is deleted, so the tree starts with just Queries
			// holding the empty Mine folder and one copied snippet.
			string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tools_templates");
			if (System.IO.Directory.Exists(dir))
				System.IO.Directory.Delete(dir, true);
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dir, "Queries", "Mine"));
			System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snippets", "MySQL", "Queries", "SelectAll.snippet"),
				System.IO.Path.Combine(dir, "Queries", "SelectAll.snippet"));
			app.Invoke(() =>
			{
				Devart.SytaTor.CodeTemplates.CodeTemplateHierarchy hierarchy = new Devart.SytaTor.CodeTemplates.CodeTemplateHierarchy(
					ServiceManager.Providers[0], dir, ServiceManager.Images.ImageList);
				// The test relies on Mine being at index 0 under Queries and the snippet at index
				// 1.
				INode queries = (INode)hierarchy.GetChildren(null)[0];
				INode mine = (INode)hierarchy.GetChildren(queries)[0];
				INode template = (INode)hierarchy.GetChildren(queries)[1];
				IDataObject data = template.CreateDataObject();
				DragDropEffects effect;
				// DragOver runs before Drop, as in a real drag. The drop must report a move, list
				// the same node object under Mine and move the file on disk.
				hierarchy.DragOver(data, 0, mine, out effect);
				hierarchy.Drop(data, 0, queries, mine, out effect);
				Assert.Equal(DragDropEffects.Move, effect);
				Assert.Same(template, hierarchy.GetChildren(mine)[0]);
			});
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "Queries", "Mine", "SelectAll.snippet")));
		}

		// A quick click that ends an open label edit reaches the tree with its release handled
		// first (no button down at the press); F2 then edits the clicked node, not the one before.
		[Fact]
		public void F2EditsTheTemplateNodeClickedLast()
		{
			app.Invoke(() =>
			{
				ServiceManager.Commands.InvokeCommand("CodeTemplates", "CodeTemplates", null);
				HierarchyControl tree = Find<HierarchyControl>(ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId).HostedControl);
				TreeNode queries = tree.GetFirstNode();
				queries.Expand();
				tree.SelectedNode = queries;
				TreeNode template = queries.Nodes[0];
				// Only OnMouseDown is raised, with no release, at a point inside the template
				// node. F2 must then edit that node and not the Queries folder selected before.
				typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree,
					new object[] { new MouseEventArgs(MouseButtons.Left, 1, template.Bounds.X + 2, template.Bounds.Y + 2, 0) });
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree,
					new object[] { new KeyEventArgs(Keys.F2) });
				INode edited = tree.EditNode;
				// The edit is ended with cancel, so the template keeps its name.
				tree.SelectedNode.EndEdit(true);
				Assert.Same(template.Tag, edited);
			});
		}

		// A folder renamed to a name with a separator or to nothing is refused with the
		// program's message for folder names, and the folder stays as it is on disk.
		[Fact]
		public void FolderRenameRefusesAnInvalidName()
		{
			app.Invoke(() =>
			{
				ServiceManager.Commands.InvokeCommand("CodeTemplates", "CodeTemplates", null);
				HierarchyControl tree = Find<HierarchyControl>(ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId).HostedControl);
				TreeNode queries = tree.GetFirstNode();
				string path = ((IFileSystemObject)queries.Tag).Path;
				int errors = app.Errors.Count;
				// Each name is typed into the label edit box and committed with EndEdit(false);
				// each must report one error carrying the folder-name message built from the
				// invalid-character string.
				foreach (string name in new[] { "x/y", "" })
				{
					queries.BeginEdit();
					Find<TextBox>(tree).Text = name;
					queries.EndEdit(false);
				}
				Assert.Equal(errors + 2, app.Errors.Count);
				string message = string.Format(ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(false));
				Assert.All(app.Errors.GetRange(errors, 2), e => Assert.Equal(message, e.Message));
				// The folder's path and directory must be unchanged, and the two errors are then
				// removed from the shared list.
				Assert.Equal(path, ((IFileSystemObject)queries.Tag).Path);
				Assert.True(System.IO.Directory.Exists(path));
				app.Errors.RemoveRange(errors, 2);
			});
		}
		#endregion
	}
}
