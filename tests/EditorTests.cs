/*
 * Drives the SQL, XML and plain text editors of the running application through the shared
 * AppFixture, and checks editing, undo, bookmarks, saving, code templates, printing, formatting,
 * and find and replace in documents and in files. Each step that touches the UI runs inside
 * app.Invoke, which returns the delegate's result. Commands are started by name, either through
 * ServiceManager.Commands, which acts on the active document, or through Run on one editor.
 * Keystrokes reach the editor by calling Control's protected handlers through Key. Temporary
 * folders and snippet files come from TempDir and WriteSnippet, and WithSqlEditor opens a new SQL
 * document for one test and always closes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Devart.SytaTor;
using Xunit;

namespace QueryBuilder.Tests
{
	// The text, SQL and XML editors, find and replace and code templates.
	[Collection("App")]
	public class EditorTests
	{
		/// <summary>
		/// Shared by the "App" collection. Invoke runs a delegate and hands back its result, and
		/// Messages gathers the messages shown, so tests clear it just before the step whose
		/// message they check.
		/// </summary>
		private readonly AppFixture app;

		public EditorTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Returns an empty folder named after the test, for example TempDir("save") gives
		/// editor_save under the temp path. Any folder left by an earlier run is deleted first, so
		/// the files a test finds are only the ones it writes.
		/// </summary>
		private static string TempDir(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "editor_" + name);
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Writes title.snippet holding one SQL template with two literals, table (default "tbl")
		/// and col (default "c1"). The code goes inside CDATA, so its $...$ markers stay as they
		/// are. Title and shortcut are joined into the XML as they stand, so they must not contain
		/// markup characters.
		/// </summary>
		private static string WriteSnippet(string dir, string title, string shortcut, string code)
		{
			string file = Path.Combine(dir, title + ".snippet");
			File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><CodeSnippets xmlns=\"http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet\">"
				+ "<CodeSnippet Format=\"1.0.0\"><Header><Title>" + title + "</Title><Shortcut>" + shortcut + "</Shortcut><Description>d</Description></Header>"
				+ "<Snippet><Declarations><Literal><ID>table</ID><Default>tbl</Default></Literal><Literal><ID>col</ID><Default>c1</Default></Literal></Declarations>"
				+ "<Code Language=\"SQL\"><![CDATA[" + code + "]]></Code></Snippet></CodeSnippet></CodeSnippets>");
			return file;
		}

		// Runs the test on a new SQL document's editor and closes the document.
		private void WithSqlEditor(string text, Action<TextEditorControl> test)
		{
			// The document made by NewSql is taken to be the active one straight after the command
			// runs.
			IDocument document = app.Invoke(() =>
			{
				ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
				return ServiceManager.Documents.ActiveDocument;
			});
			// The finally block closes the document without saving even when an assertion fails,
			// so later tests do not find it still open.
			try
			{
				app.Invoke(() =>
				{
					TextEditorControl editor = (TextEditorControl)document.Window.ActiveView.Control;
					editor.Text = text;
					test(editor);
				});
			}
			finally
			{
				app.Invoke(() => ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave));
			}
		}

		/// <summary>
		/// The group comes first here but second in FindCommand, which takes the name first.
		/// </summary>
		private static void Run(TextEditorControl editor, string group, string name)
		{
			editor.InvokeCommand(ServiceManager.Commands.FindCommand(name, group), null);
		}

		[Fact]
		public void EditCommandsChangeTheTextAndUndoAsNamedSteps()
		{
			WithSqlEditor("select a\r\nfrom t", editor =>
			{
				IUndoManager undo = (IUndoManager)editor.UndoManager;
				editor.Selection = new Rectangle(0, 0, 8, 0);
				Run(editor, "TextEditor", "MakeUpper");
				editor.Selection = new Rectangle(0, 0, 6, 1);
				Run(editor, "TextEditor", "IncreaseIndent");
				Run(editor, "Language", "CommentCode");
				// The tab from IncreaseIndent comes after the "-- " prefix because CommentCode
				// runs last.
				Assert.Equal(new[] { "-- \tSELECT A", "-- \tfrom t" }, new[] { editor.GetLine(0), editor.GetLine(1) });
				string description;
				undo.GetLastUndoDescription(out description);
				Assert.Equal(TextSR.CommentBlockAction, description);
				IEnumUndoUnit units;
				undo.EnumUndoable(out units);
				IUndoUnit[] list = new IUndoUnit[3];
				int count;
				// The three steps are upper case, indent and comment. Because UndoTo(list[2])
				// restores the original text, list[2] must be the first of them, so the
				// enumeration runs from newest to oldest.
				units.Next(3, list, out count);
				Assert.Equal(3, count);
				undo.UndoTo(list[2]);
				// The editor stores its line breaks as Environment.NewLine, so the expected text
				// is converted to match.
				Assert.Equal("select a\r\nfrom t".Replace("\r\n", Environment.NewLine), editor.Text);
				undo.RedoTo(null);
				Assert.Equal("SELECT A", editor.GetLine(0));
				// the undo drop-down selects the steps up to the chosen one, also when the pointer moves back up
				ListBoxInfoControl steps = new ListBoxInfoControl();
				steps.Items.AddRange(list);
				steps.SelectedIndex = 2;
				steps.SelectedIndex = 0;
				Assert.Equal(0, steps.SelectedIndex);
			});
		}

		[Fact]
		public void FolderSetSwitchCancelledAtTheSavePromptKeepsBothSets()
		{
			Dictionary<string, string[]> sets = app.Invoke(() =>
			{
				// Starts with set A current. Adding "/c" to A's folder list makes A changed, so
				// switching sets brings up a save prompt.
				using (ChooseFolderForm form = new ChooseFolderForm(new Dictionary<string, string[]> { { "A", new[] { "/a" } }, { "B", new[] { "/b" } } }, "A"))
				{
					form.Show();
					((ListBox)form.Controls.Find("lbxSelectedFolders", true)[0]).Items.Add("/c");
					// The timer checks every 100 ms. While the topmost open form is still the
					// folder form it waits. The first other form is taken as the save prompt and
					// cancelled, and the timer disposes itself so no later form is answered.
					Timer timer = new Timer { Interval = 100 };
					timer.Tick += delegate
					{
						Form prompt = Application.OpenForms[Application.OpenForms.Count - 1];
						if (prompt == form)
							return;
						timer.Dispose();
						prompt.DialogResult = DialogResult.Cancel;
					};
					timer.Start();
					DevExpress.XtraEditors.ComboBoxEdit combo = (DevExpress.XtraEditors.ComboBoxEdit)form.Controls.Find("cbNamedFolders", true)[0];
					combo.SelectedIndex = combo.Properties.Items.IndexOf("B");
					// Because the prompt was cancelled, the combo stays on A.
					Assert.Equal("A", combo.Text);
					((DevExpress.XtraEditors.SimpleButton)form.Controls.Find("btnOK", true)[0]).PerformClick();
					return form.GetNamedFolderSets();
				}
			});
			// OK keeps A's pending "/c", and B is left unchanged.
			Assert.Equal(new[] { "/b" }, sets["B"]);
			Assert.Equal(new[] { "/a", "/c" }, sets["A"]);
		}

		[Fact]
		public void F1InASqlDocumentAsksForHelpOnItsKeyword()
		{
			WithSqlEditor(string.Empty, editor =>
			{
				app.Messages.Clear();
				ServiceManager.Commands.InvokeCommand("F1Help", "Standard", null);
				// An empty document has no keyword under the caret, so exactly one message,
				// HelpTopicNotFound, is expected.
				Assert.Equal(new[] { ErrorsRes.HelpTopicNotFound }, app.Messages);
			});
		}

		[Fact]
		public void TypingUndoesAsOneStepUntilTheCaretMovesAway()
		{
			WithSqlEditor(string.Empty, editor =>
			{
				// Two key presses in a row merge into one undo step. Moving the caret to the start
				// breaks the merge, so 'c' becomes a second step and the text reads "cab".
				foreach (char ch in "ab")
					Key(editor.EditorContext, "OnKeyPress", new KeyPressEventArgs(ch));
				editor.CaretPosition = Point.Empty;
				Key(editor.EditorContext, "OnKeyPress", new KeyPressEventArgs('c'));
				ServiceManager.Commands.InvokeCommand("Undo", "Standard", null);
				Assert.Equal("ab", editor.Text);
				ServiceManager.Commands.InvokeCommand("Undo", "Standard", null);
				Assert.Equal(string.Empty, editor.Text);
				ServiceManager.Commands.InvokeCommand("Redo", "Standard", null);
				Assert.Equal("ab", editor.Text);
			});
		}

		[Fact]
		public void BookmarksToggleAndLeadFromLineToLine()
		{
			WithSqlEditor("a\r\nb\r\nc\r\nd", editor =>
			{
				foreach (int line in new[] { 1, 3 })
				{
					editor.CaretPosition = new Point(0, line);
					Run(editor, "TextEditor", "ToggleBookmark");
				}
				editor.CaretPosition = new Point(0, 2);
				Run(editor, "TextEditor", "NextBookmark");
				Assert.Equal(3, editor.CaretPosition.Y);
				Run(editor, "TextEditor", "NextBookmark");
				Assert.Equal(1, editor.CaretPosition.Y);
				Run(editor, "TextEditor", "ToggleBookmark");
				Assert.Equal(1, editor.BookMarks.Count);
				// Lines inserted above move the bookmark with its text.
				editor.ReplaceText(Point.Empty, Point.Empty, "x" + Environment.NewLine);
				editor.CaretPosition = Point.Empty;
				Run(editor, "TextEditor", "NextBookmark");
				Assert.Equal("d", editor.GetLine(editor.CaretPosition.Y));
			});
		}

		[Fact]
		public void SavedFileHoldsTheEditedText()
		{
			string file = Path.Combine(TempDir("save"), "a.sql");
			File.WriteAllText(file, "select 1");
			IDocument document = app.Invoke(() =>
			{
				((Shell)ServiceManager.Shell).OpenFile(file);
				return ServiceManager.Documents.ActiveDocument;
			});
			try
			{
				app.Invoke(() =>
				{
					ITextEditor editor = (ITextEditor)document.Views["Text"].Control;
					// Replaces the "1" between columns 7 and 8 with "2", a line break and "from
					// dual".
					editor.ReplaceText(new Point(7, 0), new Point(8, 0), "2" + Environment.NewLine + "from dual");
					Assert.True(document.Modified);
					ServiceManager.Commands.InvokeCommand("Save", "Standard", null);
					Assert.False(document.Modified);
				});
				// The file is read outside Invoke, after Save has cleared the Modified flag.
				Assert.Equal("select 2" + Environment.NewLine + "from dual", File.ReadAllText(file));
			}
			finally
			{
				app.Invoke(() => ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave));
			}
		}

		[Fact]
		public void TemplateInsertsLiteralsAndTabMovesBetweenThem()
		{
			// Literals appear in text order as col, then table, and $end$ marks where the caret
			// goes after the template.
			string file = WriteSnippet(TempDir("snippet"), "Select", "ssf", "SELECT $col$ FROM $table$$end$");
			WithSqlEditor(string.Empty, editor =>
			{
				CodeTemplate template = new CodeTemplate(file);
				editor.InsertCodeSnippet(template);
				// Each literal is filled with its default, and the first one, "c1", is left
				// selected for typing.
				Assert.Equal("SELECT c1 FROM tbl", editor.GetLine(0));
				Assert.Equal("c1", editor.SelectedText);
				editor.EditorContext.ProcessKey(Keys.Tab);
				Assert.Equal("tbl", editor.SelectedText);
				// A template whose file does not exist fails only when it is inserted, with a
				// DbToolsException.
				CodeTemplate broken = new CodeTemplate(Path.Combine(Path.GetDirectoryName(file), "missing.snippet"));
				Assert.Throws<DbToolsException>(() => editor.InsertCodeSnippet(broken));
			});
		}

		[Fact]
		public void XmlEditorLoadsItsSchemeAndHoldsText()
		{
			// An editor made straight from CreateEditor belongs to no document, so the test
			// disposes its control itself.
			ITextEditor editor = app.Invoke(() => (ITextEditor)ServiceManager.TextEditors.CreateEditor("XmlEditor"));
			app.Invoke(() =>
			{
				// Bare "\n" breaks still split the text into 3 lines, and leading spaces are kept.
				editor.Text = "<a>\n  <b/>\n</a>";
				Assert.Equal(3, editor.LinesCount);
				Assert.Equal("  <b/>", editor.GetLine(1));
				((Control)editor).Dispose();
			});
		}

		[Fact]
		public void PrintWithoutAPrinterPreviewsTheTextInPages()
		{
			// 200 lines of "select 1;" should be more than one page.
			WithSqlEditor(string.Join(Environment.NewLine, Array.ConvertAll(new int[200], i => "select 1;")), editor =>
			{
				int pages = 0;
				// Print shows a modal form and blocks. The timer's ticks still run inside that
				// modal loop, so the first modal form found is read and closed, which lets Print
				// return. Pages counts the first control's children only when the form is titled
				// "Print Preview", and is 0 otherwise.
				using (Timer timer = new Timer())
				{
					timer.Tick += delegate
					{
						foreach (Form form in Application.OpenForms)
							if (form.Modal)
							{
								timer.Stop();
								pages = form.Text == "Print Preview" ? form.Controls[0].Controls.Count : 0;
								form.Close();
								break;
							}
					};
					timer.Start();
					Run(editor, "Standard", "Print");
				}
				Assert.True(pages > 1);
			});
		}

		[Fact]
		public void FindFollowsCaseWordDirectionAndWraps()
		{
			WithSqlEditor("Abc abc xabc" + Environment.NewLine + "abc", editor =>
			{
				ISearchable target = (ISearchable)editor.GetSearchTarget();
				editor.CaretPosition = new Point(5, 0);
				Assert.True(target.Find("abc", TextSearchOptions.MatchWholeWord, null));
				Assert.Equal(new Rectangle(0, 1, 3, 0), editor.Selection);
				Assert.True(target.FindNext());
				// Without MatchCase, "Abc" at column 0 matches once the search wraps round.
				Assert.Equal(new Rectangle(0, 0, 3, 0), editor.Selection);
				Assert.True(target.FindNext());
				Assert.Equal(new Rectangle(4, 0, 3, 0), editor.Selection);
				// Back at the start: the search has gone round once.
				Assert.False(target.FindNext());
				editor.CaretPosition = new Point(0, 1);
				Assert.False(target.Find("ABC", TextSearchOptions.MatchCase | TextSearchOptions.SearchReverse, null));
				Assert.True(target.Find("Abc", TextSearchOptions.MatchCase | TextSearchOptions.SearchReverse, null));
				Assert.Equal(new Rectangle(0, 0, 3, 0), editor.Selection);
			});
		}

		[Fact]
		public void ReplaceAllUsesGroupsAndListsEachChange()
		{
			WithSqlEditor("a=1, b=22" + Environment.NewLine + "c=3", editor =>
			{
				ISearchable target = (ISearchable)editor.GetSearchTarget();
				List<ISearchResult> results = new List<ISearchResult>();
				int count = target.ReplaceAll(null, "$2:$1", TextSearchOptions.RegularExpression, new Regex(@"(\w)=(\d+)"), results);
				Assert.Equal(3, count);
				Assert.Equal("1:a, 22:b" + Environment.NewLine + "3:c", editor.Text);
				Assert.Equal(3, results.Count);
				Assert.Equal(3, target.MarkAll(":", TextSearchOptions.None, null, true));
				Assert.Equal(2, editor.BookMarks.Count);
			});
		}

		[Fact]
		public void ReplaceAllFromTheFindWindowChangesTheActiveDocument()
		{
			WithSqlEditor("select x from t where xx = 'x'", editor =>
			{
				FindReplaceHelper.StartSearch(SearchMode.Replace);
				FindReplaceControl control = FindReplaceHelper.FindReplaceControl;
				// Whole word matches the lone x and the quoted 'x' but not xx, which gives 2
				// replacements.
				control.FindWhat = "x";
				control.Controls.Find("cbReplace", true)[0].Text = "y";
				control.CurrentOptions = TextSearchOptions.MatchWholeWord;
				Assert.Equal(2, FindReplaceHelper.ReplaceAll(null));
				Assert.Equal("select y from t where xx = 'y'", editor.Text);
				// the window's own regex syntax: {..} tags a group, :z a number; \1 in the replacement
				editor.Text = "1-22 3-4";
				control.CurrentOptions = TextSearchOptions.None;
				control.CurrentPattern = SearchPattern.Regex;
				control.FindWhat = "{:z}-{:z}";
				control.Controls.Find("cbReplace", true)[0].Text = @"\2-\1";
				Assert.Equal(2, FindReplaceHelper.ReplaceAll(null));
				Assert.Equal("22-1 4-3", editor.Text);
				control.CurrentPattern = SearchPattern.Wildcard;
				// "2?-" matches "22-" only once, so "22-1 4-3" becomes "#1 4-3".
				control.FindWhat = "2?-";
				control.Controls.Find("cbReplace", true)[0].Text = "#";
				Assert.Equal(1, FindReplaceHelper.ReplaceAll(null));
				Assert.Equal("#1 4-3", editor.Text);
				control.CurrentPattern = SearchPattern.Simple;
				editor.Text = "x x x x";
				// Columns 2 to 4 of "x x x x" hold the middle "x x". Restarting the search picks
				// up that selection, and with Look In set to Selection only those 2 are replaced.
				editor.Selection = new Rectangle(2, 0, 3, 0);
				FindReplaceHelper.StartSearch(SearchMode.Replace);
				control.CurrentLookIn = LookInPlace.Selection;
				control.FindWhat = "x";
				control.Controls.Find("cbReplace", true)[0].Text = "y";
				Assert.Equal(2, FindReplaceHelper.ReplaceAll(null));
				Assert.Equal("x y y x", editor.Text);
				// Mark All stopped by an unbalanced group leaves later searches their messages
				control.CurrentPattern = SearchPattern.Regex;
				control.FindWhat = "{x";
				// "{x" opens a group it never closes, so this Mark All stops.
				FindReplaceHelper.MarkAll(true);
				control.CurrentPattern = SearchPattern.Simple;
				control.FindWhat = "zzz";
				app.Messages.Clear();
				FindReplaceHelper.Find(true);
				Assert.Equal(new[] { StringsRes.ResultNotFound }, app.Messages);
			});
		}

		/// <summary>
		/// Calls Control's protected instance handler by name, such as OnKeyDown or OnKeyPress, as
		/// if the key had come from the window.
		/// </summary>
		private static void Key(Control control, string handler, EventArgs e)
		{
			typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		[Fact]
		public void IncrementalSearchSelectsWhileTypingAndEndsOnEscape()
		{
			WithSqlEditor("abc select abd", editor =>
			{
				// Incremental search works on the active editor, so this one is made active, and
				// the previous editor is restored in finally.
				ITextEditor previous = ServiceManager.TextEditors.ActiveEditor;
				ServiceManager.TextEditors.ActiveEditor = editor;
				try
				{
					editor.CaretPosition = Point.Empty;
					Run(editor, "TextEditor", "IncSearch");
					foreach (char ch in "abd")
					{
						// Each character is sent as a KeyDown with its upper-case key code,
						// followed by a KeyPress.
						Key(editor.EditorContext, "OnKeyDown", new KeyEventArgs((Keys)char.ToUpper(ch)));
						Key(editor.EditorContext, "OnKeyPress", new KeyPressEventArgs(ch));
					}
					// "ab" first matches at column 0. Adding 'd' moves the match to "abd" at
					// column 11, so the caret ends at 14.
					Assert.Equal(new Point(14, 0), editor.CaretPosition);
					// Backspace drops 'd', and the match falls back to "ab" at column 0 with the
					// caret at 2.
					Key(editor.EditorContext, "OnKeyDown", new KeyEventArgs(Keys.Back));
					Assert.Equal("ab", editor.SelectedText);
					Assert.Equal(new Point(2, 0), editor.CaretPosition);
					Key(editor.EditorContext, "OnKeyDown", new KeyEventArgs(Keys.Escape));
					Key(editor.EditorContext, "OnKeyPress", new KeyPressEventArgs('X'));
					// After Escape the selected "ab" is still there, and typing 'X' replaces it.
					Assert.Equal("Xc select abd", editor.Text);
				}
				finally
				{
					ServiceManager.TextEditors.ActiveEditor = previous;
				}
			});
		}

		[Fact]
		public void FindInFilesSearchesTheMaskInSubfoldersAndReplacesOnDisk()
		{
			string dir = TempDir("files");
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			// a.sql holds 2 whole-word x's and sub/b.sql holds 1, while c.txt falls outside the
			// *.sql mask, which makes 3 results.
			File.WriteAllText(Path.Combine(dir, "a.sql"), "select x" + Environment.NewLine + "from x");
			File.WriteAllText(Path.Combine(dir, "sub", "b.sql"), "x");
			File.WriteAllText(Path.Combine(dir, "c.txt"), "x");
			System.Collections.Specialized.StringCollection dirs = new System.Collections.Specialized.StringCollection();
			dirs.Add(dir);
			app.Invoke(() =>
			{
				List<ISearchResult> results = new List<ISearchResult>();
				FileSearchProvider provider = new FileSearchProvider(dirs, "*.sql", true);
				// The provider hands out one target per file until GetNextTarget returns null.
				// With true, the walk reaches the sub folder.
				for (ISearchable target = (ISearchable)provider.GetSearchTarget(); target != null; target = (ISearchable)provider.GetNextTarget())
					target.FindAll("x", TextSearchOptions.MatchWholeWord, null, results);
				Assert.Equal(3, results.Count);
				// The location reads path(line,column) from 1, so "from x" gives (2,6).
				Assert.Contains(results, r => r.LocationInfo == Path.Combine(dir, "a.sql") + "(2,6)" && r.MatchTextLine == "from x");
				// The first target of the second provider is a.sql, and only that file is
				// replaced. b.sql keeps its x.
				ISearchable first = (ISearchable)new FileSearchProvider(dirs, "*.sql", false).GetSearchTarget();
				Assert.Equal(2, first.ReplaceAll("x", "y", TextSearchOptions.None, null, new List<ISearchResult>()));
			});
			Assert.Equal("select y" + Environment.NewLine + "from y", File.ReadAllText(Path.Combine(dir, "a.sql")));
			Assert.Equal("x", File.ReadAllText(Path.Combine(dir, "sub", "b.sql")));
		}

		[Fact]
		public void TemplatesAreFoundByTheShortcutBeforeTheCaret()
		{
			string dir = TempDir("templates");
			Directory.CreateDirectory(Path.Combine(dir, "Queries"));
			WriteSnippet(Path.Combine(dir, "Queries"), "Select", "ssf", "SELECT * FROM $table$");
			File.WriteAllText(Path.Combine(dir, "Queries", "Bad.snippet"), "<CodeSnippets>");
			app.Invoke(() =>
			{
				Devart.SytaTor.CodeTemplates.CodeTemplateHierarchy hierarchy = new Devart.SytaTor.CodeTemplates.CodeTemplateHierarchy(
					ServiceManager.Providers[0], dir, ServiceManager.Images.ImageList);
				int matchCount;
				// The shortcut is matched without regard to case among the words given, so "SSF"
				// finds "ssf" and "where" matches nothing.
				CodeTemplate found = hierarchy.FindSnippetByShortcut(new List<string> { "where", "SSF" }, out matchCount) as CodeTemplate;
				Assert.Equal(1, matchCount);
				Assert.Equal("SELECT * FROM $table$", found.Code);
				Assert.Equal("tbl", found.Declarations[0].Literals[0].Default);
				CodeTemplate bad = new CodeTemplate(Path.Combine(dir, "Queries", "Bad.snippet"));
				// A file that is not a complete snippet loads as invalid.
				bad.Load(true);
				Assert.False(bad.IsValid);
				// a second start reads the index written by the first: its paths must lead to the files
				hierarchy = new Devart.SytaTor.CodeTemplates.CodeTemplateHierarchy(ServiceManager.Providers[0], dir, ServiceManager.Images.ImageList);
				found = hierarchy.FindSnippetByShortcut(new List<string> { "ssf" }, out matchCount) as CodeTemplate;
				Assert.Equal(Path.Combine(dir, "Queries", "Select.snippet"), found.Path);
				// a broken index is scanned again from the folders
				File.WriteAllText(Path.Combine(dir, "SnippetsIndex.xml"), "<SnippetCollection><Language");
				hierarchy = new Devart.SytaTor.CodeTemplates.CodeTemplateHierarchy(ServiceManager.Providers[0], dir, ServiceManager.Images.ImageList);
				Assert.NotNull(hierarchy.FindSnippetByShortcut(new List<string> { "ssf" }, out matchCount));
			});
			Assert.True(File.Exists(Path.Combine(dir, "SnippetsIndex.xml")));
		}

		[Fact]
		public void FormatterBreaksClausesAndKeepsQuotedText()
		{
			ICodeFormatter formatter = new SqlLanguageService().CreateFormatter();
			// Keywords go to upper case, each clause starts a new line and runs of spaces
			// collapse, while the quoted 'from x' is left as written.
			Assert.Equal("SELECT a, 'from x'" + Environment.NewLine + "FROM t" + Environment.NewLine + "LEFT JOIN u" + Environment.NewLine + "ORDER BY a",
				formatter.FormatText("select a, 'from x' from t left  join u order   by a"));
		}

		[Fact]
		public void EnterInATemplateFormatsItAndTabAfterItInsertsATab()
		{
			string file = WriteSnippet(TempDir("snippet_tab"), "Select", "ssf", "select * from $table$$end$");
			WithSqlEditor(string.Empty, editor =>
			{
				// The formatter comes with the language service of the document's connection.
				((IConnectable)ServiceManager.Documents.ActiveDocument).ConnectionSupport = (IDataConnectionSupport)ServiceManager.Providers
					.FindProviderByGuid(Devart.SytaTor.MySql.MySqlModule.ProviderId).CreateObject("DataConnectionSupport");
				editor.InsertCodeSnippet(new CodeTemplate(file));
				// Replaces the selected table literal with "t1".
				editor.EditorContext.Selection.SelectedText = "t1";
				// Enter inside the template formats it with the MySQL formatter and leaves the
				// caret on a new line. There "zzq" is typed, and each Tab outside the template
				// inserts a plain tab character.
				editor.EditorContext.ProcessKey(Keys.Enter);
				editor.EditorContext.Selection.SelectedText = "zzq";
				editor.EditorContext.ProcessKey(Keys.Tab);
				editor.EditorContext.ProcessKey(Keys.Enter);
				editor.EditorContext.ProcessKey(Keys.Tab);
				Assert.Equal(string.Join(Environment.NewLine, "SELECT *", "FROM t1", "zzq\t", "\t"), editor.Text);
			});
		}

		[Fact]
		public void ReplaceInFilesListsTheLineOfEachMatch()
		{
			string dir = TempDir("replace_lines");
			File.WriteAllText(Path.Combine(dir, "a.sql"), "select x" + Environment.NewLine + "from x");
			// A file without a byte order mark is written back without one.
			File.WriteAllBytes(Path.Combine(dir, "b.txt"), new[] { (byte)'x' });
			System.Collections.Specialized.StringCollection dirs = new System.Collections.Specialized.StringCollection();
			dirs.Add(dir);
			app.Invoke(() =>
			{
				List<ISearchResult> results = new List<ISearchResult>();
				// Masks are separated by ';', and here a.sql comes first and b.txt second.
				FileSearchProvider provider = new FileSearchProvider(dirs, "*.sql;*.txt", false);
				((ISearchable)provider.GetSearchTarget()).ReplaceAll("x", "y", TextSearchOptions.None, null, results);
				// Results hold the matched lines as they read before replacement.
				Assert.Equal(new[] { "select x", "from x" }, results.ConvertAll(r => r.MatchTextLine));
				((ISearchable)provider.GetNextTarget()).ReplaceAll("x", "y", TextSearchOptions.None, null, new List<ISearchResult>());
			});
			// b.txt held one byte with no byte order mark, so it must come back as the single byte
			// 'y'.
			Assert.Equal(new[] { (byte)'y' }, File.ReadAllBytes(Path.Combine(dir, "b.txt")));
		}
	}
}
