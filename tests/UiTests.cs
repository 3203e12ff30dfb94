/*
 * Drives the running query builder shell through its services to check menus, toolbars, commands,
 * keyboard shortcuts, the Options dialog and document handling. Every call into the shell is
 * wrapped in the shared fixture's Invoke. Modal dialogs are answered by Answer, which queues a
 * poll before the dialog opens and then acts on the form once it is visible. Tests that add
 * commands, contexts or shortcuts, or change options, undo them in finally blocks because the
 * fixture and its state are shared by every test in the "App" collection.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor;
using Xunit;

namespace QueryBuilder.Tests
{
	// Menus, toolbars and UI contexts, keyboard shortcuts, the Options dialog and
	// documents.
	[Collection("App")]
	public class UiTests
	{
		/// <summary>
		/// Fixture that xUnit shares across the "App" collection, so open documents, registered
		/// commands and option values carry over between tests unless a test puts them back.
		/// </summary>
		private readonly AppFixture app;

		public UiTests(AppFixture app)
		{
			this.app = app;
		}

		#region Helpers
		// A command of the Standard group handled by the shell; counts its runs.
		private sealed class TestCommand : IDisposable
		{
			/// <summary>
			/// Created in the constructor under the given name in the "Standard" group, category
			/// "Tools", with no flags.
			/// </summary>
			public readonly ICommand Command;
			/// <summary>
			/// Counted by the execute handler, so a test sees how many times the shell actually ran
			/// the command rather than how many times it was invoked.
			/// </summary>
			public int Runs;
			/// <summary>
			/// Copied onto the command by the update handler, which lets a test disable the command
			/// without touching it directly.
			/// </summary>
			public bool Enabled = true;

			/// <summary>
			/// The first delegate runs when the command executes and the second when its status is
			/// updated; both read fields of this instance.
			/// </summary>
			public TestCommand(string name)
			{
				Command = ServiceManager.Commands.AddCommand(name, "Standard", "Tools", name, string.Empty, -1, CommandFlags.None);
				((ICommandTarget)ServiceManager.Shell).RegisterCommandHandlers(name, "Standard",
					delegate(ICommand c, ref CommandStatus s, object d) { Runs++; },
					delegate(ICommand c, ref CommandStatus s, object d) { c.Enabled = Enabled; });
			}

			public string Name
			{
				get { return Command.Name; }
			}

			/// <summary>
			/// Removes the command and its handlers so that names such as "UiTestKey" can be
			/// registered again by later tests.
			/// </summary>
			public void Dispose()
			{
				ServiceManager.Commands.RemoveCommand(Command);
				((CommandTargetHelper)ServiceManager.Shell).UnregisterCommandHandlers(Command.Name, "Standard");
			}
		}

		/// <summary>
		/// Any folder left by an earlier run is deleted with its contents first, so each test
		/// starts from an empty folder under the temp path with the "ui_" prefix.
		/// </summary>
		private static string TempDir(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "ui_" + name);
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Runs the NewSql command and returns whatever document is active afterwards, which is the
		/// new SQL document.
		/// </summary>
		private IDocument NewSql()
		{
			return app.Invoke(() =>
			{
				ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
				return ServiceManager.Documents.ActiveDocument;
			});
		}

		/// <summary>
		/// Closes only while the document is still registered under its moniker, so calling this
		/// twice, or after a test already closed it, does nothing; NoSave discards any edits
		/// without a prompt.
		/// </summary>
		private void Close(IDocument document)
		{
			app.Invoke(() =>
			{
				if (ServiceManager.Documents.FindDocument(document.Moniker) == document)
					ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave);
			});
		}

		/// <summary>
		/// The document's "Text" view hosts the editor control, and tests read and write its Text.
		/// </summary>
		private static ITextEditor Editor(IDocument document)
		{
			return (ITextEditor)document.Views["Text"].Control;
		}

		/// <summary>
		/// Returns the status from InvokeCommand, which tests compare against Ready, Unknown or
		/// UnknownCommand.
		/// </summary>
		private CommandStatus Run(string name)
		{
			return app.Invoke(() => ServiceManager.Commands.InvokeCommand(name, "Standard", null));
		}

		/// <summary>
		/// Searches all nested controls and takes the first match; a missing name fails with an
		/// index error.
		/// </summary>
		private static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Depth-first search through nested containers, returning the first button whose
		/// DialogResult matches, or null when there is none.
		/// </summary>
		private static Button ButtonOf(Control parent, DialogResult result)
		{
			foreach (Control control in parent.Controls)
			{
				Button button = control as Button;
				if (button != null && button.DialogResult == result)
					return button;
				button = ButtonOf(control, result);
				if (button != null)
					return button;
			}
			return null;
		}

		// Runs open, which shows a modal form of the given type, and answer on that form once it is up.
		private void Answer(string formType, Action<Form> answer, Action open)
		{
			// Shared between the poll, which runs inside the dialog's message loop, and this
			// method, which rethrows any failure once open has returned.
			Exception error = null;
			bool done = false;
			MethodInvoker poll = null;
			// Control.BeginInvoke queues the poll on the marshaling control's thread, so it runs
			// from within the modal loop that open starts; until the form is visible it queues
			// itself again.
			poll = delegate
			{
				// Once open has returned, the poll stops queuing itself, even if the form never
				// appeared.
				if (done)
					return;
				foreach (Form form in Application.OpenForms)
				{
					if (form.GetType().Name == formType && form.Visible)
					{
						try
						{
							answer(form);
						}
						catch (Exception e)
						{
							// Cancelling the form ends the modal loop so that open returns;
							// otherwise a failed assertion would leave the dialog up and the test
							// would hang.
							error = e;
							form.DialogResult = DialogResult.Cancel;
						}
						return;
					}
				}
				// The form is not up yet, so the poll is queued again for the next pass of the
				// message loop.
				ServiceManager.MarshalingControl.BeginInvoke(poll);
			};
			app.Invoke(() =>
			{
				// The poll has to be queued before open is called, because open blocks in the
				// modal dialog and nothing after it runs until the dialog closes.
				ServiceManager.MarshalingControl.BeginInvoke(poll);
				try
				{
					open();
				}
				finally
				{
					done = true;
				}
			});
			// A failure inside answer was caught on the dialog's thread, so it is raised here for
			// xUnit to report, with the original kept as the inner exception.
			if (error != null)
				throw new InvalidOperationException(error.Message, error);
		}

		// Presses the key in the main window as the message loop hands it to the shortcut manager.
		private bool Press(Keys key)
		{
			return app.Invoke(() =>
			{
				// Builds a message for the main window carrying the key in wParam, as the message
				// loop would deliver it.
				Message message = Message.Create(app.MainForm.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
				// PreFilterMessage returns true when the shortcut manager consumed the key, which
				// is what the shortcut tests assert.
				return ((IMessageFilter)ServiceManager.Shortcuts).PreFilterMessage(ref message);
			});
		}

		// Runs the test on the active scheme and puts the scheme file and live shortcuts back.
		private void WithScheme(Action<IShortcutScheme> test)
		{
			// The scheme object is captured before the test runs, so the restore below reloads the
			// same instance the shortcut manager uses.
			IShortcutScheme scheme = app.Invoke(() => ServiceManager.Shortcuts.ActiveScheme);
			string file = Path.Combine(Path.Combine(app.Invoke(() => ServiceManager.Shell.ConfigFolder), "ShortcutSchemes"), "Default.xml");
			// A null value means the file did not exist, and the restore then deletes it instead
			// of writing it back.
			byte[] saved = File.Exists(file) ? File.ReadAllBytes(file) : null;
			try
			{
				test(scheme);
			}
			finally
			{
				// Writing the file back first lets Load read the original bindings into the live
				// scheme.
				app.Invoke(() =>
				{
					if (saved != null)
						File.WriteAllBytes(file, saved);
					else
						File.Delete(file);
					scheme.Unload();
					scheme.Load(false);
					// Save rewrites the file from the loaded scheme, so the original bytes are
					// written (or the file deleted) once more to leave the disk exactly as it was.
					scheme.Save();
					if (saved != null)
						File.WriteAllBytes(file, saved);
					else
						File.Delete(file);
				});
			}
		}
		#endregion

		#region Commands, menus and toolbars
		[Fact]
		public void ViewToolbarsTogglesAToolbarAndResetToolbarsAsksFirst()
		{
			IDocument document = NewSql();
			try
			{
				// The SQL document opened above makes the "SQL" bar's context active, so the bar
				// starts out visible.
				ICommandBar sql = app.Invoke(() => ServiceManager.CommandBars["SQL"]);
				ICommand toggle = app.Invoke(() => ServiceManager.Commands.FindCommand("ToggleToolbarSQL", "Standard"));
				Assert.True(app.Invoke(() => sql.Visible));
				Run(toggle.Name);
				// The command's Checked state follows the bar only after an update, which is why
				// UpdateCommand runs before Checked is asserted.
				app.Invoke(() => ServiceManager.Commands.UpdateCommand(toggle, null));
				Assert.False(app.Invoke(() => sql.Visible));
				Assert.False(toggle.Checked);

				// The fixture's Answer decides the reply to the confirmation that ResetToolbars
				// shows; with false the reset is abandoned and the bar stays hidden.
				app.Answer = false;
				Run("ResetToolbars");
				Assert.False(app.Invoke(() => sql.Visible));
				app.Answer = true;
				Run("ResetToolbars");
				// Reset shows the bars of the active contexts only.
				Assert.True(app.Invoke(() => sql.Visible));
				Assert.False(app.Invoke(() => ServiceManager.CommandBars["Plan"].Visible));
			}
			finally
			{
				// Restores the yes answer that the other tests expect, even when an assertion
				// failed.
				app.Answer = true;
				Close(document);
			}
		}

		[Fact]
		public void ContextBarsFollowTheActiveViewAndKeepTheUsersChoice()
		{
			IDocument document = NewSql();
			try
			{
				// The Text view's context brings CRSqlMenu and SQL, and the Data view's context
				// brings DataMenu and Data; switching views swaps the two sets.
				app.Invoke(() =>
				{
					ICommandBarService bars = ServiceManager.CommandBars;
					Assert.True(bars["CRSqlMenu"].Visible && bars["SQL"].Visible);
					Assert.False(bars["DataMenu"].Visible);
					document.Window.ActiveView = document.Views["Data"];
					Assert.True(bars["DataMenu"].Visible && bars["Data"].Visible);
					Assert.False(bars["CRSqlMenu"].Visible || bars["SQL"].Visible);

					// A toolbar the user hides stays hidden when its context comes back...
					document.Window.ActiveView = document.Views["Text"];
					bars["SQL"].Visible = false;
					document.Window.ActiveView = document.Views["Data"];
					document.Window.ActiveView = document.Views["Text"];
					Assert.False(bars["SQL"].Visible);
					Assert.True(bars["CRSqlMenu"].Visible);
					// ...and one shown again comes back with it again.
					bars["SQL"].Visible = true;
					document.Window.ActiveView = document.Views["Data"];
					Assert.False(bars["SQL"].Visible);
					document.Window.ActiveView = document.Views["Text"];
					Assert.True(bars["SQL"].Visible);
				});
			}
			finally
			{
				Close(document);
			}
			// With the SQL document closed its context is gone, so its menu bar is hidden too.
			Assert.False(app.Invoke(() => ServiceManager.CommandBars["CRSqlMenu"].Visible));
		}

		[Fact]
		public void CommandRunsOnlyWhileItsUpdateLeavesItEnabled()
		{
			// Created inside Invoke because the constructor registers with the shell.
			TestCommand command = app.Invoke(() => new TestCommand("UiTestRun"));
			try
			{
				// This run executes the handler, leaving Runs at 1.
				Assert.Equal(CommandStatus.Ready, Run(command.Name));
				command.Enabled = false;
				// The update handler now disables the command, so this invoke does not execute it
				// and Runs stays at 1.
				Run(command.Name);
				Assert.Equal(1, command.Runs);
				Assert.False(command.Command.Enabled);
				// Enabled is reset from the flags before each update.
				command.Enabled = true;
				app.Invoke(() => ServiceManager.Commands.UpdateCommand(command.Command, null));
				Assert.True(command.Command.Enabled);
				// A name not found in a known group yields Unknown, while a group that does not
				// exist yields UnknownCommand.
				Assert.Equal(CommandStatus.Unknown, Run("UiTestMissing"));
				Assert.Equal(CommandStatus.UnknownCommand, app.Invoke(() => ServiceManager.Commands.InvokeCommand("x", "UiTestNoGroup", null)));
			}
			finally
			{
				app.Invoke(() => command.Dispose());
			}
		}
		#endregion

		#region Shortcuts
		[Fact]
		public void AssignedKeyIsSavedWithTheSchemeAndRunsItsCommand()
		{
			TestCommand command = app.Invoke(() => new TestCommand("UiTestKey"));
			try
			{
				// WithScheme restores the scheme file and the live bindings afterwards, so F11
				// does not stay bound.
				WithScheme(scheme =>
				{
					app.Invoke(() =>
					{
						scheme.AssignCommandShortcut(command.Name, "Standard", "Global", Shortcut.F11, Shortcut.None);
						scheme.Save();
						// Save, Unload and Load round-trip the binding through the scheme file
						// before the entry is looked up, so the check covers what was written to
						// disk.
						scheme.Unload();
						scheme.Load(false);
						IShortcutTableEntry entry = scheme.ShortcutTables["Global"].FindEntry(Shortcut.F11, Shortcut.None);
						Assert.Same(command.Command, entry.Command);
					});
					// Press returning true means the manager consumed F11, and the single run
					// shows it reached the command's handler.
					Assert.True(Press(Keys.F11));
					Assert.Equal(1, command.Runs);
				});
			}
			finally
			{
				app.Invoke(() => command.Dispose());
			}
		}

		[Fact]
		public void DefaultKeysReachModuleCommandsAndTheLiveCommands()
		{
			// Replace comes from the TextEditor module, set up after the shell made the manager;
			// Save is the shell's, whose command object the UI cache replaced.
			app.Invoke(() =>
			{
				ShortcutContext global = (ShortcutContext)ServiceManager.Shortcuts.Contexts["Global"];
				bool group;
				// Assert.Same checks the very command objects registered now, not just equal
				// names; the group flag from GetCommand is not checked.
				Assert.Same(ServiceManager.Commands.FindCommand("Replace", "TextEditor"), global.GetCommand(Shortcut.CtrlH, out group));
				Assert.Same(ServiceManager.Commands.FindCommand("Save", "Standard"), global.GetCommand(Shortcut.CtrlS, out group));
			});
		}

		[Fact]
		public void KeyOfTheActiveViewsContextComesFirstAndChordsWaitForTheSecondKey()
		{
			IDocument document = NewSql();
			// Three commands: F11 bound in DataView, F11 bound in Global, and the chord F12 then
			// F11 in Global.
			TestCommand[] commands = app.Invoke(() => new[] { new TestCommand("UiTestInView"), new TestCommand("UiTestGlobal"), new TestCommand("UiTestChord") });
			TestCommand inView = commands[0], global = commands[1], chord = commands[2];
			// The DataView context is added only when the shell has not already defined it.
			IShortcutContext context = app.Invoke(() => ServiceManager.Shortcuts.Contexts["DataView"] ?? ServiceManager.Shortcuts.Contexts.AddContext("DataView", "Data View"));
			try
			{
				WithScheme(scheme =>
				{
					app.Invoke(() =>
					{
						scheme.AssignCommandShortcut(inView.Name, "Standard", "DataView", Shortcut.F11, Shortcut.None);
						scheme.AssignCommandShortcut(global.Name, "Standard", "Global", Shortcut.F11, Shortcut.None);
						scheme.AssignCommandShortcut(chord.Name, "Standard", "Global", Shortcut.F12, Shortcut.F11);
						scheme.Save();
						document.Window.ActiveView = document.Views["Data"];
					});
					// With the Data view active its context is searched before Global, so only
					// inView runs: counts 1 and 0.
					Press(Keys.F11);
					Assert.Equal(new[] { 1, 0 }, new[] { inView.Runs, global.Runs });
					// A disabled command lets the key go on to the global context.
					inView.Enabled = false;
					Press(Keys.F11);
					Assert.Equal(new[] { 1, 1 }, new[] { inView.Runs, global.Runs });
					inView.Enabled = true;
					app.Invoke(() => document.Window.ActiveView = document.Views["Text"]);
					// In the Text view the DataView binding does not apply, so F11 falls to
					// Global: counts 1 and 2.
					Press(Keys.F11);
					Assert.Equal(new[] { 1, 2 }, new[] { inView.Runs, global.Runs });

					// F12 starts the chord; it is consumed but nothing runs until the second key.
					Assert.True(Press(Keys.F12));
					Assert.Equal(0, chord.Runs);
					// F11 now completes the chord, so the chord runs and Global's plain F11
					// binding does not: counts 1, 2, 1.
					Press(Keys.F11);
					Assert.Equal(new[] { 1, 2, 1 }, new[] { inView.Runs, global.Runs, chord.Runs });
					// A second key that ends no chord is swallowed.
					Press(Keys.F12);
					// F10 completes no chord after F12, yet the key is still consumed and every
					// count stays the same.
					Assert.True(Press(Keys.F10));
					Assert.Equal(new[] { 1, 2, 1 }, new[] { inView.Runs, global.Runs, chord.Runs });
				});
			}
			finally
			{
				app.Invoke(() =>
				{
					// Runs after WithScheme has already restored the bindings, so the commands are
					// removed only once no shortcut refers to them.
					ServiceManager.Shortcuts.Contexts.RemoveContext(context);
					foreach (TestCommand command in commands)
						command.Dispose();
				});
				Close(document);
			}
		}
		#endregion

		#region Options
		// Opens Tools > Options on Environment > Output, sets Show event time and closes with the button.
		private void EditShowEventTime(bool value, DialogResult button)
		{
			// The node loops select Environment > Output so that the page holding chkShowEventTime
			// is shown before the checkbox is found.
			Answer("OptionsDialog", dialog =>
			{
				TreeView tree = (TreeView)dialog.Controls.Find("treeView", true)[0];
				foreach (TreeNode node in tree.Nodes)
					if (node.Text == "Environment")
						foreach (TreeNode page in node.Nodes)
							if (page.Text == "Output")
								tree.SelectedNode = page;
				Find<CheckBox>(dialog, "chkShowEventTime").Checked = value;
				Find<Button>(dialog, button == DialogResult.OK ? "btOK" : "btCancel").PerformClick();
			}, () => ServiceManager.Options.EditOptions());
		}

		/// <summary>
		/// Flattens the tree in pre-order: each node, then all of its descendants.
		/// </summary>
		private static void AddNodes(TreeNodeCollection nodes, System.Collections.Generic.List<TreeNode> list)
		{
			foreach (TreeNode node in nodes)
			{
				list.Add(node);
				AddNodes(node.Nodes, list);
			}
		}

		[Fact]
		public void EveryOptionsPageOfTheTreeOpens()
		{
			System.Collections.Generic.List<string> failed = new System.Collections.Generic.List<string>();
			int count = 0;
			// Taken before the dialog opens, so any error that opening a page reports raises the
			// count and fails the last assertion.
			int errors = app.Errors.Count;
			Answer("OptionsDialog", dialog =>
			{
				TreeView tree = (TreeView)dialog.Controls.Find("treeView", true)[0];
				// A page that cannot be made shows the failure label in the page area instead.
				Control area = dialog.Controls.Find("pageArea", true)[0];
				System.Collections.Generic.List<TreeNode> nodes = new System.Collections.Generic.List<TreeNode>();
				AddNodes(tree.Nodes, nodes);
				// Counted on the dialog's thread and checked after the dialog closes; more than 15
				// nodes shows the whole tree was visited.
				count = nodes.Count;
				foreach (TreeNode node in nodes)
				{
					tree.SelectedNode = node;
					// After each selection, a visible Label in the page area marks a page that
					// could not be created, and its full tree path is recorded.
					foreach (Control page in area.Controls)
						if (page.GetType() == typeof(Label) && page.Visible)
							failed.Add(node.FullPath);
				}
				Find<Button>(dialog, "btCancel").PerformClick();
			}, () => ServiceManager.Options.EditOptions());
			// Environment, Text Editor, Data Editor, Diagram, Database Explorer, MySQL and their pages.
			Assert.True(count > 15, count.ToString());
			Assert.Empty(failed);
			Assert.Equal(errors, app.Errors.Count);
		}

		[Fact]
		public void F1InTheOptionsDialogAsksForHelpOnItsPage()
		{
			// Cleared so that the only message left afterwards is the one raised by F1.
			app.Messages.Clear();
			Answer("OptionsDialog", dialog =>
			{
				TreeView tree = (TreeView)dialog.Controls.Find("treeView", true)[0];
				// The first child of the first top-level node, a page and not a category.
				tree.SelectedNode = tree.Nodes[0].Nodes[0];
				Message key = Message.Create(tree.Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)Keys.F1, IntPtr.Zero);
				// PreProcessMessage returns true when the key was handled before it reached the
				// tree view itself.
				Assert.True(tree.PreProcessMessage(ref key));
				Find<Button>(dialog, "btCancel").PerformClick();
			}, () => ServiceManager.Options.EditOptions());
			// The help request produces exactly one message, the topic-not-found text.
			Assert.Equal(new[] { ErrorsRes.HelpTopicNotFound }, app.Messages);
		}

		[Fact]
		public void OptionsDialogAppliesOnOkDropsOnCancelAndStoresTheGroup()
		{
			// Reads the live option value on each call, so it shows whether the dialog applied the
			// change.
			Func<bool> value = () => app.Invoke(() => (bool)ServiceManager.Options.GetValue("Common", "ShowEventTime"));
			bool original = value();
			System.Collections.Generic.List<string> changed = new System.Collections.Generic.List<string>();
			OptionsChangedEventHandler listen = delegate(string groupId) { changed.Add(groupId); };
			app.Invoke(() => ServiceManager.Options.OptionsChanged += listen);
			try
			{
				// Cancel must leave the live value untouched.
				EditShowEventTime(!original, DialogResult.Cancel);
				Assert.Equal(original, value());
				// A group of the MySQL provider module is stored with the others on OK.
				app.Invoke(() => ServiceManager.Options.SetValue("MySqlFormatting", "NewLinesLimitInSelect", false));
				EditShowEventTime(!original, DialogResult.OK);
				Assert.Equal(!original, value());
				// Open editors and grids listen for the group under the name they spell.
				Assert.Contains("Common", changed);
				// The stored value is read back from the registry as the string "False".
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(app.Invoke(() => ServiceManager.Shell.RegistryRoot) + "Options\\MySqlFormatting"))
					Assert.Equal("False", key.GetValue("NewLinesLimitInSelect"));
				bool stored = app.Invoke(() =>
				{
					// A clone reset to defaults and then loaded from the registry shows what was
					// stored, independently of the live group's value.
					IOptionGroup group = (IOptionGroup)((ICloneable)ServiceManager.Options.GetOptionGroup("Common")).Clone();
					group.SetDefaults();
					using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Options\\Common"))
						group.Load(key);
					return (bool)group.GetValue("ShowEventTime");
				});
				Assert.Equal(!original, stored);
			}
			finally
			{
				// Unsubscribes and restores both option values so later tests see the original
				// settings.
				app.Invoke(() => ServiceManager.Options.OptionsChanged -= listen);
				app.Invoke(() => ServiceManager.Options.SetValue("MySqlFormatting", "NewLinesLimitInSelect", true));
				// A later session of the dialog applies as well.
				EditShowEventTime(original, DialogResult.OK);
			}
			Assert.Equal(original, value());
		}
		#endregion

		#region Documents
		[Fact]
		public void NewSqlSavedUnderANameReopensFromRecentFilesAndSaveAllWritesIt()
		{
			// TempDir empties the folder, so the file does not exist until SaveDocument writes it.
			string file = Path.Combine(TempDir("save"), "saved.sql");
			IDocument first = NewSql();
			IDocument second = NewSql();
			try
			{
				// Two new documents in a row get distinct generated names.
				Assert.NotEqual(first.Name, second.Name);
				app.Invoke(() =>
				{
					Editor(first).Text = "select 1";
					// ForceSave with a file name writes the document there and makes that path its
					// moniker, clearing IsNew and Modified.
					Assert.True(ServiceManager.Documents.SaveDocument(first, SaveOptions.ForceSave, file));
				});
				Assert.Equal("select 1", File.ReadAllText(file));
				Assert.Equal(file, first.Moniker);
				Assert.False(first.IsNew || first.Modified);
				Close(first);

				// RecentFile0 is the most recent entry; its tooltip is filled in by the update,
				// and it shows the saved path.
				ICommand recent = app.Invoke(() =>
				{
					ICommand command = ServiceManager.Commands.FindCommand("RecentFile0", "Standard");
					ServiceManager.Commands.UpdateCommand(command, null);
					return command;
				});
				Assert.Equal(file, recent.ToolTip);
				Run(recent.Name);
				first = app.Invoke(() => ServiceManager.Documents.FindDocument(file));
				Assert.Equal("select 1", app.Invoke(() => Editor(first).Text));

				// Save All writes the modified document (the new one would ask for a name).
				Close(second);
				// The second document is closed first because a new document would make SaveAll
				// ask for a file name.
				app.Invoke(() => Editor(first).Text = "select 2");
				Run("SaveAll");
				Assert.Equal("select 2", File.ReadAllText(file));
				Assert.False(first.Modified);
			}
			finally
			{
				Close(first);
				Close(second);
			}
		}

		[Fact]
		public void ClosingAModifiedDocumentAsksWhetherToSave()
		{
			IDocument document = NewSql();
			try
			{
				app.Invoke(() => Editor(document).Text = "select 1");
				// Starts at true so the assertion only passes if CloseDocument really returned
				// false.
				bool closed = true;
				Answer("SavePromptForm", form => ButtonOf(form, DialogResult.Cancel).PerformClick(),
					() => closed = ServiceManager.Documents.CloseDocument(document, SaveOptions.None));
				Assert.False(closed);
				Assert.Same(document, app.Invoke(() => ServiceManager.Documents.ActiveDocument));

				// Starts at true so the check fails unless the prompt's Cancel button was found
				// hidden.
				bool cancelShown = true;
				Answer("SavePromptForm", form =>
				{
					cancelShown = ButtonOf(form, DialogResult.Cancel).Visible;
					ButtonOf(form, DialogResult.No).PerformClick();
				}, () => closed = ServiceManager.Documents.CloseDocument(document, SaveOptions.NoCancel));
				Assert.False(cancelShown);
				Assert.True(closed);
				Assert.Null(app.Invoke(() => ServiceManager.Documents.FindDocument(document.Moniker)));
				// Answering No closes without saving, so no file exists at the document's moniker.
				Assert.False(File.Exists(document.Moniker));
			}
			finally
			{
				Close(document);
			}
		}

		[Fact]
		public void DocumentChangedOutsideIsReloadedAfterAsking()
		{
			// A folder with capitals: the watcher takes the path as it is.
			string file = Path.Combine(TempDir("Watched"), "Outside.sql");
			// The file exists on disk before it is opened, so the later write counts as a change
			// made outside the shell.
			File.WriteAllText(file, "select 1");
			IDocument document = app.Invoke(() =>
			{
				((Shell)ServiceManager.Shell).OpenFile(file);
				return ServiceManager.Documents.ActiveDocument;
			});
			try
			{
				File.WriteAllText(file, "select 2");
				// Waits up to 100 rounds of 100 ms, 10 seconds in all, pumping events so the
				// watcher's notice and the reload can run.
				for (int i = 0; i < 100 && app.Invoke(() => Editor(document).Text) != "select 2"; i++)
				{
					Thread.Sleep(100);
					app.DoEvents();
				}
				Assert.Equal("select 2", app.Invoke(() => Editor(document).Text));
				// Locks app.Messages while searching it; the reload must have left a message that
				// begins with the file's path.
				lock (app.Messages)
					Assert.Contains(app.Messages, m => m.StartsWith(file));
			}
			finally
			{
				Close(document);
			}
		}

		[Fact]
		public void NewItemDialogCreatesADocumentOfTheChosenTemplate()
		{
			// Set inside the open action and read after Answer returns.
			bool created = false;
			Answer("ImageResourceAnchor", form =>
			{
				ListView items = Find<ListView>(form, "lvNewItems");
				// Only the "Text File" template stays selected, since every other item is
				// deselected.
				foreach (ListViewItem item in items.Items)
					item.Selected = item.Text == "Text File";
				Find<Button>(form, "btAdd").PerformClick();
			}, () => created = ServiceManager.UIShell.ShowNewItemDialog(null, null, null));
			IDocument document = app.Invoke(() => ServiceManager.Documents.ActiveDocument);
			try
			{
				Assert.True(created);
				// A text template yields a .txt document that is not an SQL document.
				Assert.EndsWith(".txt", document.Name);
				Assert.False(document is ISqlDocument);
			}
			finally
			{
				Close(document);
			}
		}

		[Fact]
		public void XmlAndSnippetFilesOpenAsXmlDocumentsWithTheXmlScheme()
		{
			string dir = TempDir("xml");
			// Both extensions are checked, each in its own document that is closed before the next
			// one opens.
			foreach (string name in new string[] { "x1.xml", "x1.snippet" })
			{
				string file = Path.Combine(dir, name);
				File.WriteAllText(file, "<a/>");
				IDocument document = app.Invoke(() =>
				{
					((Shell)ServiceManager.Shell).OpenFile(file);
					return ServiceManager.Documents.ActiveDocument;
				});
				try
				{
					// The editor of an XML document is the host that uses the XML scheme lexer.
					Assert.IsType<XmlTextDocument>(document);
					Assert.IsType<XmlSchemeLexerHost>(Editor(document));
				}
				finally
				{
					Close(document);
				}
			}
		}

		#endregion
	}
}
