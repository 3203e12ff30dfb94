/*
 * Drives the window commands by name through the command service and checks the docking state they
 * leave: the State of the content holding each tool window, the leaves and tab pages of the
 * document manager, and what the layout file restores. Everything that touches windows runs
 * through app.Invoke. Layout-file tests save the layout, reload the default, then load the file
 * with LoadLayout(-1), whose result says whether the file was taken.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Utils;
using Xunit;

namespace QueryBuilder.Tests
{
	/// <summary>
	/// Window menu and docking: hide, dockable, tabbed, auto hide, document groups, the windows
	/// list, reset layout and the layout saved on exit. Each test starts and ends with the default
	/// layout.
	/// </summary>
	[Collection("App")]
	public class CrownTests : IDisposable
	{
		private readonly AppFixture app;

		public CrownTests(AppFixture app)
		{
			this.app = app;
			// xUnit builds a new instance for each test and disposes it afterwards, so this
			// constructor and Dispose wrap every test.
			app.Invoke(() => AppLayoutManager.LoadDefaultLayout());
		}

		public void Dispose()
		{
			app.Invoke(() => AppLayoutManager.LoadDefaultLayout());
		}

		#region Helpers
		/// <summary>
		/// The cast throws if the window found for the id is not an AppToolWindow.
		/// </summary>
		private static AppToolWindow Tool(Guid id)
		{
			return (AppToolWindow)ServiceManager.Windows.FindToolWindow(id);
		}

		/// <summary>
		/// Every window command is looked up in the "Standard" group and run without an argument.
		/// </summary>
		private static void Run(string command)
		{
			ServiceManager.Commands.InvokeCommand(command, "Standard", null);
		}

		/// <summary>
		/// Each tab page's Tag holds the window shown on it, which the tests compare with
		/// Assert.Same.
		/// </summary>
		private static TabbedGroups Documents
		{
			get { return (TabbedGroups)((IAppWindowService)ServiceManager.Windows).DocumentManager; }
		}

		/// <summary>
		/// The State of the window content holding the tool, such as DockBottom or DockLeft, tells
		/// which edge it is docked on.
		/// </summary>
		private static State Edge(AppToolWindow window)
		{
			return window.GetContent().ParentWindowContent.State;
		}

		private static string LayoutFile
		{
			get { return Path.Combine(ServiceManager.Shell.ConfigFolder, "Layout.xml"); }
		}

		/// <summary>
		/// Saves the layout as the program does on exit; the window service is then told it is not
		/// unloading, since the fixture's program goes on running.
		/// </summary>
		private static void SaveLayout()
		{
			AppLayoutManager.SaveLayout(-1, null);
			// The field is found by its private name; if it is renamed, GetField returns null and
			// SetValue throws a NullReferenceException.
			typeof(AppWindowService).GetField("unloading", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ServiceManager.Windows, false);
		}

		/// <summary>
		/// Runs the action with the user's saved layout file put aside and restored afterwards.
		/// </summary>
		private void WithLayoutFile(Action action)
		{
			string backup = LayoutFile + ".crowntest";
			if (File.Exists(LayoutFile))
				File.Copy(LayoutFile, backup, true);
			try
			{
				app.Invoke(action);
			}
			finally
			{
				// The file the test wrote is always removed; the user's copy comes back only if
				// one existed.
				File.Delete(LayoutFile);
				if (File.Exists(backup))
					File.Move(backup, LayoutFile);
			}
		}
		#endregion

		[Fact]
		public void WindowCommandsTabDockAutoHideAndHideTheActiveToolWindow()
		{
			app.Invoke(() =>
			{
				AppToolWindow output = Tool(ConfigRes.OutputWindowId);
				output.Activate();
				// Tabbed turns the active tool window into a document tab, shown by Linkable going
				// false.
				Run("Tabbed");
				Assert.False(output.Linkable);
				Assert.Same(output, Documents.ActiveTabPage.Tag);

				Run("Dockable");
				Assert.True(output.Linkable && output.Visible);
				Assert.Equal(State.DockBottom, Edge(output));

				Run("AutoHide");
				Assert.True(output.AutoHides);
				// A second AutoHide undoes the first and must leave the window on the bottom edge
				// again.
				Run("AutoHide");
				Assert.False(output.AutoHides);
				Assert.Equal(State.DockBottom, Edge(output));

				Run("Hide");
				Assert.False(output.Visible);
			});
		}

		[Fact]
		public void AutoHideAllAutoHidesEveryDockedWindow()
		{
			app.Invoke(() =>
			{
				Run("AutoHideAll");
				foreach (Guid id in new Guid[] { ConfigRes.ExplorerWindowId, ConfigRes.OutputWindowId, ConfigRes.ErrorListWindowId })
					Assert.True(Tool(id).Visible && Tool(id).AutoHides);
			});
		}

		[Fact]
		public void GroupCommandsSplitAndJoinTheDocumentTabs()
		{
			app.Invoke(() =>
			{
				AppToolWindow output = Tool(ConfigRes.OutputWindowId);
				AppToolWindow errors = Tool(ConfigRes.ErrorListWindowId);
				// Clearing Linkable puts both tools among the document tabs, so the group commands
				// below have tabs to move.
				output.Linkable = false;
				errors.Linkable = false;
				errors.Activate();

				// The active Error List tab moves into a new group, leaving the first group with
				// one page.
				Run("NewVerticalGroup");
				TabGroupLeaf second = Documents.NextLeaf(Documents.FirstLeaf());
				Assert.NotNull(second);
				Assert.Equal(Orientation.Vertical, Documents.Orientation);
				Assert.Same(errors, second.TabControl.SelectedTab.Tag);
				Assert.Equal(1, Documents.FirstLeaf().TabPages.Count);

				// Groups keep one orientation: a horizontal one cannot join vertical groups.
				ICommand horizontal = ServiceManager.Commands.FindCommand("NewHorizontalGroup", "Standard");
				// UpdateCommand refreshes Enabled before it is read.
				ServiceManager.Commands.UpdateCommand(horizontal, null);
				Assert.False(horizontal.Enabled);

				// Moving the tab back merges the two groups into one leaf of two pages.
				Run("PreviousGroup");
				Assert.Null(Documents.NextLeaf(Documents.FirstLeaf()));
				Assert.Equal(2, Documents.FirstLeaf().TabPages.Count);
				Assert.Same(errors, Documents.ActiveTabPage.Tag);

				Run("NewHorizontalGroup");
				Assert.Equal(Orientation.Horizontal, Documents.Orientation);
				Run("PreviousGroup");
				Assert.Null(Documents.NextLeaf(Documents.FirstLeaf()));
			});
		}

		[Fact]
		public void WindowsListClosesEverySelectedWindow()
		{
			app.Invoke(() =>
			{
				Run("NewSql");
				Run("NewSql");
				AppToolWindow output = Tool(ConfigRes.OutputWindowId);
				output.Linkable = false;
				output.Visible = true;
				using (OpenWindowListForm form = new OpenWindowListForm())
				{
					form.Show();
					ListView list = (ListView)form.Controls["listView"];
					Assert.Equal(3, list.Items.Count);
					foreach (ListViewItem item in list.Items)
						item.Selected = true;
					// The protected OnClick is invoked by reflection, raising Click directly
					// rather than through PerformClick.
					typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.Controls["btCloseWindow"], new object[] { EventArgs.Empty });
					Assert.Empty(list.Items);
				}
				// Closing every row must close both documents and hide the tabbed Output window.
				Assert.Empty((ICollection)ServiceManager.Documents);
				Assert.False(output.Visible);
			});
		}

		[Fact]
		public void WindowsListActivatesTheChosenWindow()
		{
			app.Invoke(() =>
			{
				Run("NewSql");
				IWindow first = ServiceManager.Windows.ActiveWindow;
				Run("NewSql");
				// Queued before the Windows command opens its list form; it selects only the row
				// whose Tag is the first document and presses Activate.
				ServiceManager.MarshalingControl.BeginInvoke(new MethodInvoker(delegate
				{
					Form form = Application.OpenForms["OpenWindowListForm"];
					foreach (ListViewItem item in ((ListView)form.Controls["listView"]).Items)
						item.Selected = item.Tag == first;
					((Button)form.Controls["btActivate"]).PerformClick();
				}));
				Run("Windows");
				Assert.Same(first, ServiceManager.Windows.ActiveWindow);
				// CloseAll leaves no documents behind for later tests.
				Run("CloseAll");
			});
		}

		[Fact]
		public void ResetLayoutBringsBackTheDefaultArrangement()
		{
			app.Invoke(() =>
			{
				Tool(ConfigRes.ExplorerWindowId).Visible = false;
				Tool(ConfigRes.OutputWindowId).Linkable = false;
				Tool(ConfigRes.PropertyBrowserWindowId).Visible = true;

				Run("ResetLayout");
				Assert.True(Tool(ConfigRes.ExplorerWindowId).Visible);
				Assert.Equal(State.DockLeft, Edge(Tool(ConfigRes.ExplorerWindowId)));
				Assert.True(Tool(ConfigRes.OutputWindowId).Linkable);
				Assert.Equal(State.DockBottom, Edge(Tool(ConfigRes.OutputWindowId)));
				Assert.False(Tool(ConfigRes.PropertyBrowserWindowId).Visible);
				AppToolWindow startPage = Tool(ConfigRes.StartPageWindowId);
				Assert.False(startPage.Linkable);
				Assert.Same(startPage, Documents.ActiveTabPage.Tag);
			});
		}

		[Fact]
		public void LayoutSavedOnExitComesBackAtTheNextStart()
		{
			WithLayoutFile(() =>
			{
				Tool(ConfigRes.ExplorerWindowId).AutoHides = true;
				Tool(ConfigRes.PropertyBrowserWindowId).Visible = true;
				Tool(ConfigRes.ErrorListWindowId).Visible = false;
				Tool(ConfigRes.OutputWindowId).Linkable = false;
				SaveLayout();

				AppLayoutManager.LoadDefaultLayout();
				// The default layout is loaded first so that only the file can bring the changes
				// back.
				Assert.True(AppLayoutManager.LoadLayout(-1));
				Assert.True(Tool(ConfigRes.ExplorerWindowId).Visible && Tool(ConfigRes.ExplorerWindowId).AutoHides);
				Assert.True(Tool(ConfigRes.PropertyBrowserWindowId).Visible);
				Assert.Equal(State.DockRight, Edge(Tool(ConfigRes.PropertyBrowserWindowId)));
				Assert.False(Tool(ConfigRes.ErrorListWindowId).Visible);
				Assert.True(Tool(ConfigRes.OutputWindowId).Visible && !Tool(ConfigRes.OutputWindowId).Linkable);
			});
		}

		[Fact]
		public void SavedLayoutKeepsTheNestingOfTheDockedEdges()
		{
			WithLayoutFile(() =>
			{
				// Tabbing Explorer and docking it again changes the dock nesting that the saved
				// file must then reproduce.
				Tool(ConfigRes.ExplorerWindowId).Linkable = false;
				Tool(ConfigRes.ExplorerWindowId).Linkable = true;
				SaveLayout();
				AppLayoutManager.LoadDefaultLayout();
				Assert.True(AppLayoutManager.LoadLayout(-1));
				// Explorer keeps the full height; the bottom windows stay beside it, under the documents.
				Control explorer = Tool(ConfigRes.ExplorerWindowId).GetContent().ParentWindowContent.Parent;
				Control output = Tool(ConfigRes.OutputWindowId).GetContent().ParentWindowContent.Parent;
				// Output starting at or right of Explorer's right edge, and ending no lower, shows
				// the bottom windows sit beside Explorer, not under it.
				Assert.True(output.Left >= explorer.Right && explorer.Bottom >= output.Bottom);
			});
		}

		[Fact]
		public void LayoutOfAnotherFormatVersionIsNotLoaded()
		{
			WithLayoutFile(() =>
			{
				Tool(ConfigRes.PropertyBrowserWindowId).Visible = true;
				SaveLayout();
				// Replace has an effect only if the saved file holds exactly FormatVersion="2.5";
				// otherwise the file loads and the assertions below fail.
				File.WriteAllText(LayoutFile, File.ReadAllText(LayoutFile).Replace("FormatVersion=\"2.5\"", "FormatVersion=\"2.4\""));

				AppLayoutManager.LoadDefaultLayout();
				Assert.False(AppLayoutManager.LoadLayout(-1));
				// Only the default layout is left, where the Property Browser is hidden.
				Assert.False(Tool(ConfigRes.PropertyBrowserWindowId).Visible);
			});
		}
	}
}
