/*
 * Saves and restores the application's user-interface layout: toolbar bars and their options,
 * toolbar visibility per command-bar context, and two docking layouts named Default and Debug.
 * SaveLayout writes one XML file with a Config root holding a ToolbarConfig section, a Contexts
 * section and the two docking sections, in that order; LoadLayout(int) reads the same sections
 * back in the same order and counts how many steps finished. Each docking layout is kept in its
 * own static memory stream as a standalone XML fragment. The live docking manager shows only one
 * of them at a time, and switching layouts first writes the live state to the stream of the layout
 * being left. A counter shared by every loader lets other code ask, through IsLoading, whether a
 * load is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Helpers.Docking;
using Devart.SytaTor.Utils;


namespace Devart.SytaTor.App
{
	/// <Summary>
	/// Saves and restores ToolBars and WindowDockingService(IDE).
	/// </Summary>

	public class AppLayoutManager
	{
		/// <summary>
		/// Root element name; LoadLayout rejects a file whose first element has any other name.
		/// </summary>
		private const string s_XmlElementRoot = "Config";
		private const string s_XmlElementToolbars = "ToolbarConfig";
		private const string s_XmlElementToolbar = "Toolbar";
		private const string s_XmlElementToolbarDock = "Dock";
		private const string s_XmlElementToolbarFloat = "FloatProperties";
		private const string s_XmlElementCommandBarIndent = "Indent";
		private const string s_XmlElementCommands = "Commands";
		private const string s_XmlElementCommand = "Command";
		private const string s_XmlElementContextsMap = "Contexts";
		private const string s_XmlElementContext = "Context";
		private const string s_XmlElementContextToolBars = "ContextToolBars";
		private const string s_XmlElementContextToolBar = "ToolBar";

		/// <summary>
		/// The loader compares the file's FormatVersion attribute with this value, and any
		/// difference at all makes it reject the file.
		/// </summary>
		private static string FormatVersion = "2.5";
		/// <summary>
		/// The serialized Default docking section, kept between layout switches and file saves; it
		/// is replaced whenever a file is loaded.
		/// </summary>
		private static Stream defaultLayoutStream;
		/// <summary>
		/// The serialized Debug docking section; while Default is the live layout, this holds the
		/// snapshot taken at the last switch or file load, and it may be empty.
		/// </summary>
		private static Stream debugLayoutStream;
		private static WindowsLayout windowsLayout;
		/// <summary>
		/// A counter rather than a flag, because loads nest: LoadLayout(int) raises it once and the
		/// docking load it calls raises it again.
		/// </summary>
		private static int loadersCount = 0;
		private static string layoutFilePath = null;
		/// <summary>
		/// Maps each WindowsLayout value to the root element name of its docking section; these
		/// names are both written on save and checked on load.
		/// </summary>
		internal static Hashtable configNames;

		static AppLayoutManager()
		{
			AppLayoutManager.configNames = new Hashtable();
			AppLayoutManager.configNames.Add(WindowsLayout.Default, "DefaultDockingConfig");
			AppLayoutManager.configNames.Add(WindowsLayout.Debug, "DebugDockingConfig");
		}

		/// <Summary>
		/// Gets a value indicating whether layout is loading.
		/// </Summary>
		public static bool IsLoading
		{
			get
			{
				// Any nested load that has not finished keeps this true, so it goes false only
				// when the outermost loader has decremented.
				return AppLayoutManager.loadersCount != 0;
			}
		}

		public static WindowsLayout Layout
		{
			get
			{
				return AppLayoutManager.windowsLayout;
			}
			set
			{
				// Setting the current value again does nothing, so the live layout is not saved
				// over and then reloaded.
				if (value == AppLayoutManager.windowsLayout)
					return;

				// SetWindowLayout decides which stream to save to by comparing against the new
				// value, so the field must still hold the old layout until it returns.
				AppLayoutManager.SetWindowLayout(value);
				AppLayoutManager.windowsLayout = value;
			}
		}

		private static string LayoutFilePath
		{
			get
			{
				// Built on first use and then cached, so later changes to the shell's config
				// folder do not move the file.
				if (AppLayoutManager.layoutFilePath == null)
					AppLayoutManager.layoutFilePath = System.IO.Path.Combine(ServiceManager.Shell.ConfigFolder, "Layout.xml");
				return AppLayoutManager.layoutFilePath;
			}
		}

		/// <summary>
		/// Switches the live docking layout: the layout being left is saved into its own stream,
		/// and then the target layout's stream is loaded into the docking manager. For example,
		/// switching to Debug truncates the Default stream, writes the current docking state into
		/// it under DefaultDockingConfig, and then loads the Debug stream. The window service's
		/// BeginLayout and EndLayout enclose the whole switch, and EndLayout runs even when a step
		/// throws.
		/// </summary>
		public static void SetWindowLayout(WindowsLayout layout)
		{
			IAppWindowService appWindowService = ServiceManager.Windows as IAppWindowService;
			DockingManager dm = (DockingManager)appWindowService.DockingManager;
			appWindowService.BeginLayout();
			// GetDefaultLayoutStream creates the stream on demand, as GetDebugLayoutStream
			// does, so it exists even before a layout has been loaded or saved.
			Stream defaultStream = AppLayoutManager.GetDefaultLayoutStream();
			Stream debugStream = AppLayoutManager.GetDebugLayoutStream();
			try
			{
				if (layout == WindowsLayout.Default)
				{
					// SetLength(0) empties the stream first so the new XML is not followed by
					// leftover bytes from a longer earlier save.
					debugStream.SetLength(0);
					AppLayoutManager.SaveLayoutToStream(dm, debugStream, AppLayoutManager.configNames[WindowsLayout.Debug].ToString());
					// Passing false means the saved active window is not reactivated and the
					// property browser is left as it is.
					AppLayoutManager.LoadLayoutFromStream(dm, defaultStream, false);
				}
				else
				{
					defaultStream.SetLength(0);
					AppLayoutManager.SaveLayoutToStream(dm, defaultStream, AppLayoutManager.configNames[WindowsLayout.Default].ToString());
					AppLayoutManager.LoadLayoutFromStream(dm, debugStream, false);
				}
			}
			finally
			{
				appWindowService.EndLayout();
			}
		}

		/// <summary>
		/// Saves a list of all toolbars and docking manager to memory stream.
		/// </summary>
		public static void SaveWindowLayoutsToXml(IToolWindow activeToolWindow, XmlWriter xmlOut)
		{
			// Writes both docking sections as raw XML into the file writer, Default first and then
			// Debug. Only the section for the current layout is taken fresh from the docking
			// manager; the other is copied unchanged from its stream, and if it was never filled
			// it adds nothing to the file.
			IAppWindowService appWindowService = ServiceManager.GetService(typeof(IWindowService)) as IAppWindowService;
			DockingManager dm = (DockingManager)appWindowService.DockingManager;
			// Both streams are made here if missing, so the copying steps below can read from them
			// even when no switch or load has happened yet.
			if (AppLayoutManager.defaultLayoutStream == null)
			{
				AppLayoutManager.defaultLayoutStream = new MemoryStream();
			}
			if (AppLayoutManager.debugLayoutStream == null)
			{
				AppLayoutManager.debugLayoutStream = new MemoryStream();
			}
			if (AppLayoutManager.Layout == WindowsLayout.Default)
			{
				AppLayoutManager.defaultLayoutStream.SetLength(0);
				AppLayoutManager.SaveLayoutToStream(dm, AppLayoutManager.defaultLayoutStream, AppLayoutManager.configNames[WindowsLayout.Default].ToString(), activeToolWindow);
			}
			else
			{
				AppLayoutManager.debugLayoutStream.SetLength(0);
				AppLayoutManager.SaveLayoutToStream(dm, AppLayoutManager.debugLayoutStream, AppLayoutManager.configNames[WindowsLayout.Debug].ToString(), activeToolWindow);
			}
			StreamReader reader = null;
			// The save helper rewinds the stream, but the stream that was not refreshed may still
			// sit at its end, so both are rewound before they are read.
			AppLayoutManager.defaultLayoutStream.Position = 0;
			reader = new StreamReader(AppLayoutManager.defaultLayoutStream);
			xmlOut.WriteRaw(reader.ReadToEnd());
			// Keeps the two sections on separate lines; because whitespace is kept while the
			// docking part is read, the loader moves past this separator with one extra Read after
			// copying the first section.
			xmlOut.WriteRaw(Environment.NewLine);
			AppLayoutManager.debugLayoutStream.Position = 0;
			reader = new StreamReader(AppLayoutManager.debugLayoutStream);
			xmlOut.WriteRaw(reader.ReadToEnd());
		}

		/// <summary>
		/// Loads DockingManager config
		/// </summary>
		internal static void LoadDockingLayout(XmlTextReader xmlIn)
		{
			IAppWindowService appWindowService = ServiceManager.GetService(typeof(IWindowService)) as IAppWindowService;
			DockingManager dm = (DockingManager)appWindowService.DockingManager;
			// Passing true means the active window named in the section is activated after the
			// load.
			AppLayoutManager.LoadLayout(dm, xmlIn, true);
		}

		/// <summary>
		/// Writes the whole layout file. An appCode of -1 leaves out the AppCode attribute, and a
		/// file without it loads for any application. Every exception, including a failure to clear
		/// the read-only flag, is caught and dropped, so a failed save can leave a truncated file
		/// that the next load rejects.
		/// </summary>
		public static void SaveLayout(int appCode, IToolWindow activeToolWindow)
		{
			IAppWindowService appWindowService = ServiceManager.GetService(typeof(IWindowService)) as IAppWindowService;
			// Lets the window service bring its windows into a savable state before their docking
			// state is read.
			appWindowService.PrepareToSave();

			XmlTextWriter writer = null;
			try
			{

				// The file is made writable first, because otherwise the XmlTextWriter constructor
				// would fail on a file marked read-only.
				if (File.Exists(AppLayoutManager.LayoutFilePath) && (File.GetAttributes(AppLayoutManager.LayoutFilePath) & System.IO.FileAttributes.ReadOnly) != 0)
					File.SetAttributes(AppLayoutManager.LayoutFilePath, System.IO.FileAttributes.Normal);
			}
			catch (Exception)
			{
			}
			try
			{
				writer = new XmlTextWriter(AppLayoutManager.LayoutFilePath, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteComment(" Devart (www.devart.com), the User Interface Config File ");
				writer.WriteComment(" Modifying this generated file will probably render it invalid ");
				// The literal matches s_XmlElementRoot, which the loader requires as the first
				// element.
				writer.WriteStartElement("Config");

				writer.WriteAttributeString("FormatVersion", FormatVersion);
				if (appCode != -1)
					writer.WriteAttributeString("AppCode", appCode.ToString());
				writer.WriteAttributeString("SavedAt", DateTime.Now.ToString());
				// The loader reads these three sections strictly in this order, so they must be
				// written in this order too.
				AppLayoutManager.SaveToolbarConfig(writer);
				AppLayoutManager.WriteCommandBarContextsCollection(writer);
				AppLayoutManager.SaveWindowLayoutsToXml(activeToolWindow, writer);
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			catch (Exception)
			{
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		/// <summary>
		/// Writes the ToolbarConfig section: one Options element with the bar manager's menu
		/// settings, then one Toolbar element per bar. The bars docked at the top come first, in
		/// row and then column order, followed by every other bar that is not a status bar and was
		/// not already written. lstPrintedBars keeps a top-docked bar from being written twice.
		/// </summary>
		internal static void SaveToolbarConfig(XmlTextWriter xmlOut)
		{
			BarManager bm = ((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager as BarManager;

			xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementToolbars);
			xmlOut.WriteStartElement("Options");
			xmlOut.WriteAttributeString("MenuAnimationType", bm.MenuAnimationType.ToString());
			xmlOut.WriteAttributeString("ShowFullMenus", bm.ShowFullMenus.ToString());
			xmlOut.WriteAttributeString("ShowFullMenusAfterDelay", bm.ShowFullMenusAfterDelay.ToString());
			xmlOut.WriteAttributeString("LargeIcons", bm.LargeIcons.ToString());
			xmlOut.WriteAttributeString("ShowScreenTipsInToolbars", bm.ShowScreenTipsInToolbars.ToString());
			xmlOut.WriteAttributeString("ShowShortcutInScreenTips", bm.ShowShortcutInScreenTips.ToString());
			xmlOut.WriteEndElement();

			DevExpress.XtraBars.Bar bar;
			ArrayList lstPrintedBars = new ArrayList();

			DevExpress.XtraBars.BarDockControl dockControl = bm.DockControls[BarDockStyle.Top];
			for (int rows = 0;rows < dockControl.Rows.Count;rows++)
			{
				DockRow dockRow = dockControl.Rows[rows];
				for (int i = 0;i < dockRow.Count;i++)
				{
					// A dock row can hold dockable items that are not bars; those are left out.
					bar = dockRow[i].Dockable as DevExpress.XtraBars.Bar;
					if (bar != null)
					{
						AppLayoutManager.WriteBarConfiguration(bar, xmlOut);
						lstPrintedBars.Add(bar);
					}
				}
			}

			for (int i = 0;i < bm.Bars.Count;i++)
			{
				bar = bm.Bars[i];
				if (!bar.IsStatusBar && !lstPrintedBars.Contains(bar))
					AppLayoutManager.WriteBarConfiguration(bar, xmlOut);
			}
			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Loads Toolbar config
		/// </summary>
		internal static void LoadToolbarConfig(XmlTextReader xmlIn)
		{
			BarManager bm = ((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager as BarManager;
			AppLayoutManager.ReadToolbars(bm, xmlIn, false);
		}

		/// <Summary>
		/// Saves a Dynamic Docking configuration to a Stream.
		/// </Summary>
		private static void SaveLayoutToStream(DockingManager dm, Stream s, string key)
		{
			// Saves without naming an active window, so the section's ActiveContent attribute is
			// empty and a later load activates no particular window.
			AppLayoutManager.SaveLayoutToStream(dm, s, key, null);
		}

		/// <summary>
		/// Wraps the stream in a UTF-8 XML writer, writes one docking section, and rewinds the
		/// stream so it can be read or loaded straight away.
		/// </summary>
		private static void SaveLayoutToStream(DockingManager dm, Stream s, string key, IToolWindow activeToolWindow)
		{
			XmlTextWriter xmlOut = new XmlTextWriter(s, System.Text.Encoding.UTF8);
			xmlOut.Formatting = Formatting.Indented;
			SaveLayoutToStream(dm, xmlOut, key, activeToolWindow);
			// The XML writer is flushed but not closed, because closing it would also close the
			// stream, which is kept as a static field.
			xmlOut.Flush();
			s.Flush();
			s.Seek(0, System.IO.SeekOrigin.Begin);
		}

		/// <summary>
		/// Writes one docking section whose root element is named by key. Window defaults are
		/// gathered into restoreHash first and override what the docking manager reports for
		/// visibility and tabbing. Contents are written from last to first; since the loader
		/// inserts each one at index 0, the original order comes back: A, B, C is written as C, B,
		/// A and read back as A, B, C.
		/// </summary>
		private static void SaveLayoutToStream(DockingManager dm, XmlTextWriter xmlOut, string key, IToolWindow activeToolWindow)
		{
			xmlOut.WriteRaw(string.Empty);
			xmlOut.WriteStartElement(key);

			string activeName = "";
			if (activeToolWindow != null)
				activeName = ((IAppToolWindow)activeToolWindow).UniqueName;

			Hashtable restoreHash = new Hashtable();
			foreach (object obj in ServiceManager.Windows)
			{
				AppToolWindow toolWindow = obj as AppToolWindow;
				// Windows that are hidden by default and not suspended get no entry, so their
				// saved state comes only from the docking manager.
				if (toolWindow == null || (toolWindow.DefaultVisibility == WindowVisibility.Hidden && !toolWindow.GetIsSuspended()))
					continue;

				// The second value, taken from GetIsSuspended, is what IsTabbed later returns for
				// this window.
				restoreHash[toolWindow.GetContent().UniqueName] = new AppLayoutManager.ContentVisibilityState(toolWindow.DefaultVisibility, toolWindow.GetIsSuspended());
			}

			xmlOut.WriteAttributeString("ActiveContent", activeName);

			dm.Container.SuspendLayout();
			ContentCollection hackContents = new ContentCollection();
			// A copy is iterated so the live collection can change during RecordRestore without
			// disturbing the loop.
			ContentCollection contents = dm.Contents.Copy();

			// stop it kicking off vis events
			dm.SurpressVisibleEvents++;

			int contentsCount = contents.Count;
			for (int i = contentsCount - 1;i >= 0;i--)
			{
				Content content = contents[i];

				xmlOut.Flush();
				// Called on each content just before its restore entries are serialized by
				// SaveLayoutOfContent.
				content.RecordRestore();

				AppLayoutManager.SaveLayoutOfContent(content, xmlOut, restoreHash[content.UniqueName] as AppLayoutManager.ContentVisibilityState);
			}

			// resume vis events
			dm.SurpressVisibleEvents--;
			dm.Container.ResumeLayout();

			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Writes one Content element with its attributes and then the four restore entries, in the
		/// same order that LoadContent reads them back.
		/// </summary>
		private static void SaveLayoutOfContent(Content content, XmlTextWriter xmlOut, AppLayoutManager.ContentVisibilityState state)
		{
			xmlOut.WriteStartElement("Content");
			xmlOut.WriteAttributeString("Name", content.Title);

			bool visible = content.Visible;
			bool tabbedVisible = content.TabbedVisible;
			// If the window has a default visibility other than Hidden, that default replaces the
			// live state. For example, a Visible default saves Visible=True and
			// TabbedVisible=True, and any other non-hidden default, such as Permanent, saves both
			// as False.
			if (state != null && state.GetVisibility() != WindowVisibility.Hidden)
			{
				visible = state.GetVisibility() == WindowVisibility.Visible;
				tabbedVisible = visible;
			}

			xmlOut.WriteAttributeString("Visible", visible.ToString());
			xmlOut.WriteAttributeString("Docked", content.Docked.ToString());
			xmlOut.WriteAttributeString("AutoHidden", content.AutoHidden.ToString());
			xmlOut.WriteAttributeString("CaptionBar", content.CaptionBar.ToString());
			xmlOut.WriteAttributeString("CloseButton", content.CloseButton.ToString());
			xmlOut.WriteAttributeString("DisplaySize", ConversionHelper.SizeToString(content.DisplaySize));
			xmlOut.WriteAttributeString("DisplayLocation", ConversionHelper.PointToString(content.DisplayLocation));
			xmlOut.WriteAttributeString("AutoHideSize", ConversionHelper.SizeToString(content.AutoHideSize));
			xmlOut.WriteAttributeString("FloatingSize", ConversionHelper.SizeToString(content.FloatingSize));
			xmlOut.WriteAttributeString("FullTitle", content.FullTitle);
			xmlOut.WriteAttributeString("Office2003BackColor", content.Office2003BackColor.ToString());
			xmlOut.WriteAttributeString("UniqueName", content.UniqueName);
			// A suspended window, or one the docking manager reports as tabbed, is saved as
			// tabbed.
			xmlOut.WriteAttributeString("Tabbed", ((state != null && state.IsTabbed()) || content.Tabbed).ToString());
			xmlOut.WriteAttributeString("TabbedVisible", tabbedVisible.ToString());
			xmlOut.Flush();

			xmlOut.WriteStartElement("DefaultRestore");
			AppLayoutManager.SaveRestore(content.DefaultRestore, xmlOut);
			xmlOut.WriteEndElement();

			xmlOut.WriteStartElement("AutoHideRestore");
			AppLayoutManager.SaveRestore(content.AutoHideRestore, xmlOut);
			xmlOut.WriteEndElement();

			xmlOut.WriteStartElement("DockingRestore");
			AppLayoutManager.SaveRestore(content.DockingRestore, xmlOut);
			xmlOut.WriteEndElement();

			xmlOut.WriteStartElement("FloatingRestore");
			AppLayoutManager.SaveRestore(content.FloatingRestore, xmlOut);
			xmlOut.WriteEndElement();

			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Writes a restore entry's type name and its own data, then a Child element that either
		/// holds the next entry in the chain, written recursively, or carries Type="null" to end
		/// the chain; LoadRestore reads this same shape.
		/// </summary>
		private static void SaveRestore(Restore restoreEntry, XmlTextWriter xmlOut)
		{
			xmlOut.WriteAttributeString("Type", AppLayoutManager.GetLayoutString(restoreEntry));
			restoreEntry.SaveInternalToXml(xmlOut);

			xmlOut.WriteStartElement("Child");
			if (restoreEntry.Child == null)
				xmlOut.WriteAttributeString("Type", "null");
			else
				AppLayoutManager.SaveRestore(restoreEntry.Child, xmlOut);
			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Maps a restore entry to the type name that LoadRestoreInst turns back into an instance.
		/// The first type in this chain that matches wins, so a type derived from one further down
		/// has to be checked before it. Anything that matches none of them is written as "Restore",
		/// which LoadRestoreInst has no case for.
		/// </summary>
		private static string GetLayoutString(Restore restoreEntry)
		{
			string handler = "Restore"; ;
			if (restoreEntry is RestoreAutoHideAffinity)
				handler = "RestoreAutoHideAffinity";
			else
				if (restoreEntry is RestoreAutoHideState)
					handler = "RestoreAutoHideState";
				else
					if (restoreEntry is RestoreContentDockingAffinity)
						handler = "RestoreContentDockingAffinity";
					else
						if (restoreEntry is RestoreContentFloatingAffinity)
							handler = "RestoreContentFloatingAffinity";
						else
							if (restoreEntry is RestoreZoneAffinity)
								handler = "RestoreZoneAffinity";
							else
								if (restoreEntry is RestoreWindowContent)
									handler = "RestoreWindowContent";
								else
									if (restoreEntry is RestoreContentState)
										handler = "RestoreContentState";
									else
										if (restoreEntry is RestoreContent)
											handler = "RestoreContent";

			return handler;
		}

		/// <summary>
		/// Writes one Toolbar element with child elements Dock, FloatProperties (holding
		/// FloatLocation and FloatSize), Indent and, if needed, Commands. ReadToolbars steps
		/// through these by position, so their order is part of the format.
		/// </summary>
		private static void WriteBarConfiguration(Bar bar, XmlTextWriter xmlOut)
		{
			xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementToolbar);
			xmlOut.WriteAttributeString("Name", bar.BarName);

			// The Custom attribute is the bar's AllowDelete flag; on load it sets AllowDelete
			// again and decides whether the bar is renamable and whether the bar list gets sorted.
			xmlOut.WriteAttributeString("Custom", bar.OptionsBar.AllowDelete.ToString());

			// The same condition guards reading Visibility back in ReadToolbars, so custom bars
			// and the main menu never carry this attribute. The value is stored as an
			// invariant-culture integer.
			if (!bar.OptionsBar.AllowDelete && !bar.IsMainMenu)
				xmlOut.WriteAttributeString("Visibility", ((int)ServiceManager.CommandBars[bar.BarName].Visibility).ToString(CultureInfo.InvariantCulture));

			xmlOut.WriteAttributeString("Visible", bar.Visible.ToString());

			xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementToolbarDock);
			xmlOut.WriteAttributeString("CanDockStyle", bar.CanDockStyle.ToString());
			xmlOut.WriteAttributeString("Col", bar.DockCol.ToString());
			xmlOut.WriteAttributeString("Row", bar.DockRow.ToString());
			xmlOut.WriteAttributeString("Offset", bar.Offset.ToString());
			xmlOut.WriteAttributeString("DockStyle", bar.DockStyle.ToString());
			xmlOut.WriteEndElement();

			xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementToolbarFloat);
			xmlOut.WriteAttributeString("IsFloating", bar.IsFloating.ToString());
			xmlOut.WriteStartElement("FloatLocation");
			xmlOut.WriteAttributeString("X", bar.FloatLocation.X.ToString());
			xmlOut.WriteAttributeString("Y", bar.FloatLocation.Y.ToString());
			xmlOut.WriteEndElement();
			xmlOut.WriteStartElement("FloatSize");
			xmlOut.WriteAttributeString("Width", bar.FloatSize.Width.ToString());
			xmlOut.WriteAttributeString("Height", bar.FloatSize.Height.ToString());
			xmlOut.WriteEndElement();
			xmlOut.WriteEndElement();

			xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementCommandBarIndent);
			xmlOut.WriteAttributeString("HorzIndent", bar.BarItemHorzIndent.ToString());
			xmlOut.WriteAttributeString("VertIndent", bar.BarItemVertIndent.ToString());
			xmlOut.WriteEndElement();

			// The link list is saved only for bars the user has customized; other bars keep
			// whatever links they are given when they are built.
			if (!bar.IsMainMenu && bar.IsCustomizedByUser)
			{
				xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementCommands);
				xmlOut.WriteAttributeString("Count", bar.LinksPersistInfo.Count.ToString());
				foreach (DevExpress.XtraBars.LinkPersistInfo info in bar.LinksPersistInfo)
				{
					xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementCommand);
					xmlOut.WriteAttributeString("Name", info.Item.Name);
					xmlOut.WriteAttributeString("BeginGroup", info.Link.BeginGroup.ToString());
					xmlOut.WriteAttributeString("Width", info.Link.UserWidth.ToString());
					xmlOut.WriteAttributeString("UserCaption", info.Link.UserCaption);
					xmlOut.WriteAttributeString("UserPaintStyle", info.Link.UserPaintStyle.ToString());
					xmlOut.WriteAttributeString("Visible", info.Link.Visible.ToString());
					xmlOut.WriteEndElement();
				}
				xmlOut.WriteEndElement();
			}
			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Write to StreamFile the CommandBarContextsCollection config.
		/// </summary>
		/// <param name="xmlOut"></param>
		private static void WriteCommandBarContextsCollection(XmlTextWriter xmlOut)
		{
			xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementContextsMap);
			CommandBarHostBase manager = ServiceManager.CommandBars as CommandBarHostBase;
			IBarGroupCollection array = manager.GetBarGroups();
			ICommandBarCollection barCollection, tbLayout;
			for (int i = 0;i < array.Count;i++)
			{
				xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementContext);
				xmlOut.WriteAttributeString("Name", array[i].Name);
				tbLayout = array[i].ToolsBarsLayout;
				barCollection = array[i].CommandBars;

				xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementContextToolBars);
				for (int j = 0;j < barCollection.Count;j++)
				{
					if (barCollection[j].Type == CommandBarType.Toolbar)
					{
						xmlOut.WriteStartElement(AppLayoutManager.s_XmlElementContextToolBar);
						xmlOut.WriteAttributeString("Name", barCollection[j].Name);
						xmlOut.WriteAttributeString("Visible", tbLayout.Contains(barCollection[j]).ToString());
						xmlOut.WriteEndElement();
					}
				}
				xmlOut.WriteEndElement();
				xmlOut.WriteEndElement();
			}
			xmlOut.WriteEndElement();
		}

		/// <summary>
		/// Loads a list of all toolbars and docking manager.
		/// </summary>
		public static void LoadDefaultLayout()
		{
			// Resets the docking layout to the one embedded in the assembly. Tabbed windows are
			// removed first, and the resource is loaded with no bar manager, so only the docking
			// sections are applied and the ToolbarConfig and Contexts sections are skipped. If the
			// resource is missing, the docking state is left as it was.
			IAppWindowService appWindowService = ServiceManager.Windows as IAppWindowService;
			appWindowService.BeginLayout();

			try
			{
				appWindowService.RemoveTabbedWindows();

				Stream s = typeof(AppLayoutManager).Assembly.GetManifestResourceStream("DefaultLayout.xml");
				if (s != null)
				{
					// The flagVisible argument is false so no window is activated, and -1 turns
					// off the application-code check.
					AppLayoutManager.LoadLayout((DockingManager)appWindowService.DockingManager, null, s, false, -1);
					s.Close();
				}

				// A window put on screen by the load saw its VisibleChanged while IsLoading, so one
				// whose control was never made gets it now.
				foreach (object obj in ServiceManager.Windows)
				{
					AppToolWindow toolWindow = obj as AppToolWindow;
					if (toolWindow != null && toolWindow.GetContent().Control.Visible)
						GC.KeepAlive(toolWindow.HostedControl);
				}

				// The resource is loaded as Default, so when Debug is the current layout, the
				// freshly loaded Default is saved to its stream and the Debug stream is loaded in
				// its place.
				if (AppLayoutManager.windowsLayout == WindowsLayout.Debug)
					AppLayoutManager.SetWindowLayout(AppLayoutManager.windowsLayout); // if debug layout 
			}
			finally
			{
				appWindowService.EndLayout();
			}
		}

		/// <summary>
		/// Loads a list of all toolbars and DOCKING manager.
		/// </summary>
		public static bool LoadLayout(int appCode)
		{
			// Returns true only when every step of the file load has finished; a missing file, a
			// failed read, or a partial load returns false, which leaves the caller to fall back
			// to another layout.
			if (!File.Exists(AppLayoutManager.LayoutFilePath))
				return false;

			IAppWindowService appWindowService = ServiceManager.GetService(typeof(IWindowService)) as IAppWindowService;
			DockingManager dm = (DockingManager)appWindowService.DockingManager;
			BarManager bm = ((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager as BarManager;
			FileStream fileStream = null;
			// Stays at -1 if the file cannot be opened, which is below the threshold checked after
			// the load.
			int inProcessCount = -1;

			try
			{
				fileStream = new FileStream(AppLayoutManager.LayoutFilePath, System.IO.FileMode.Open, FileAccess.Read, System.IO.FileShare.Read);
				inProcessCount = LoadLayout(dm, bm, fileStream, true, appCode);
			}
			catch (Exception ex)
			{
				ServiceManager.TraceException(null, ex);
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}

			// The inner LoadLayout counts six steps: the root checks, toolbars, contexts, the
			// Default section, the Debug section and applying the docking layout. For example, a
			// version mismatch throws before the first step and returns 0, and an error while
			// applying the docking layout returns 5, so both return false here.
			if (inProcessCount < 6)
				return false;

			// Reached only after a full load; this is the counterpart of the RemoveTabbedWindows
			// call in LoadDefaultLayout.
			appWindowService.RestoreTabbedWindows();
			return true;
		}

		/// <summary>
		/// Reads a layout file in the order SaveLayout wrote it and returns how many of its six
		/// steps finished. Every exception is traced and swallowed, and the count reached so far is
		/// returned. Both docking sections are copied into the static streams, and then only the
		/// Default section is applied to the docking manager.
		/// </summary>
		private static int LoadLayout(DockingManager dm, BarManager bm, Stream fileStream, bool flagVisible, int appCode)
		{
			int inProcessCount = 0;
			AppLayoutManager.loadersCount++;
			try
			{
				XmlTextReader reader = new XmlTextReader(fileStream);
				reader.WhitespaceHandling = WhitespaceHandling.None;
				// Clearing the resolver stops the reader from fetching any external entity or DTD
				// named in the file.
				reader.XmlResolver = null;
				reader.MoveToContent();

				if (reader.Name != AppLayoutManager.s_XmlElementRoot)
					throw new System.ArgumentException("First Root element must be '" + AppLayoutManager.s_XmlElementRoot + "'");

				string formatVersion = reader.GetAttribute("FormatVersion");
				// Uses a plain string comparison; a file without the attribute gives null, which
				// compares lower and is reported as the old format.
				int compareResult = String.Compare(formatVersion, AppLayoutManager.FormatVersion);
				if (compareResult < 0)
					throw new Exception("Layout was saved in the old format. Default configuration was loaded now.");
				else
					if (compareResult > 0)
						throw new Exception("Layout was saved in the new format. Default configuration was loaded now.");
				// An application code is checked only when the caller passes one and the file has
				// one; a file saved with -1 has no AppCode attribute and loads anywhere.
				if (appCode != -1)
				{
					string expectedAppCode = reader.GetAttribute("AppCode");
					if (!string.IsNullOrEmpty(expectedAppCode) && (expectedAppCode != appCode.ToString()))
						throw new Exception("The layout stream was saved for another application.");
				}
				reader.Read();
				inProcessCount++;

				// Any version mismatch has already thrown, so in practice this depends only on
				// whether a bar manager was supplied; LoadDefaultLayout passes null and reaches
				// the skip branch.
				if (bm != null && formatVersion == AppLayoutManager.FormatVersion)
				{
					AppLayoutManager.ReadToolbars(bm, reader, true);
					inProcessCount++;
					AppLayoutManager.ReadCommandbarContexts(reader);
					inProcessCount++;
				}
				else
				{
					if (reader.Name == AppLayoutManager.s_XmlElementToolbars)
					{
						// skip it
						reader.Skip();
					}
					inProcessCount++;
					if (reader.Name == AppLayoutManager.s_XmlElementContextsMap)
					{
						// skip it
						reader.Skip();
					}
					inProcessCount++;
				}

				// From here on whitespace nodes are kept, so the docking sections are copied with
				// their layout intact and the separating newline shows up as a node of its own.
				reader.WhitespaceHandling = WhitespaceHandling.All;

				// Reaching the end of Config here means the file has no docking sections, and the
				// streams held in memory are kept as they are.
				if (!(reader.Name == AppLayoutManager.s_XmlElementRoot && reader.NodeType == XmlNodeType.EndElement))
				{
					if (AppLayoutManager.defaultLayoutStream != null)
						AppLayoutManager.defaultLayoutStream.Close();

					// ReadStreamConfig throws if this element is not DefaultDockingConfig.
					AppLayoutManager.defaultLayoutStream = ReadStreamConfig(reader, fileStream);
					// Moves past the newline node written between the two sections, so the Debug
					// check below sees the next element.
					reader.Read();
				}
				inProcessCount++;

				if (!(reader.Name == AppLayoutManager.s_XmlElementRoot && reader.NodeType == XmlNodeType.EndElement))
				{
					if (AppLayoutManager.debugLayoutStream != null)
						AppLayoutManager.debugLayoutStream.Close();

					// Replaces the Debug stream, but the debug layout is not applied here; it is
					// shown only when SetWindowLayout switches to it.
					AppLayoutManager.debugLayoutStream = ReadDebugStreamConfig(reader, fileStream);
				}
				inProcessCount++;

				reader.Close();
				// Always applies the Default section, whatever the current layout is.
				LoadLayoutFromStream(dm, AppLayoutManager.defaultLayoutStream, flagVisible);
				inProcessCount++;
			}
			catch (Exception ex)
			{
				ServiceManager.TraceException(null, ex);
			}
			finally
			{
				AppLayoutManager.loadersCount--;
			}
			return inProcessCount;
		}

		/// <summary>
		/// Rewinds before reading, because a stream filled by ReadStreamConfig is left positioned
		/// at its end.
		/// </summary>
		private static void LoadLayoutFromStream(DockingManager dm, Stream s, bool flagVisible)
		{
			s.Flush();
			s.Position = 0;
			XmlTextReader reader = new XmlTextReader(s);
			reader.WhitespaceHandling = WhitespaceHandling.None;
			LoadLayout(dm, reader, flagVisible);
		}

		/// <summary>
		/// Copies the reader's current element, with its markup, into a new UTF-8 memory stream and
		/// leaves the reader on the node that follows it. The returned stream is positioned at its
		/// end; callers rewind it before use.
		/// </summary>
		private static Stream ReadStreamConfig(System.Xml.XmlReader reader, Stream stream, string key)
		{
			if (reader.Name != key)
				throw new System.ArgumentException("The node must be " + key);

			MemoryStream memoryStream = new MemoryStream();
			string res = reader.ReadOuterXml();
			TextWriter writer = new StreamWriter(memoryStream, System.Text.Encoding.UTF8);
			writer.Write(res);
			writer.Flush();

			return memoryStream;
		}

		private static Stream ReadStreamConfig(System.Xml.XmlReader reader, Stream stream)
		{
			return AppLayoutManager.ReadStreamConfig(reader, stream, configNames[WindowsLayout.Default].ToString());
		}

		private static Stream ReadDebugStreamConfig(System.Xml.XmlReader reader, Stream stream)
		{
			return AppLayoutManager.ReadStreamConfig(reader, stream, configNames[WindowsLayout.Debug].ToString());
		}

		private static Stream GetDefaultLayoutStream()
		{
			if (AppLayoutManager.defaultLayoutStream == null)
				AppLayoutManager.defaultLayoutStream = new MemoryStream();

			return AppLayoutManager.defaultLayoutStream;
		}

		private static Stream GetDebugLayoutStream()
		{
			if (AppLayoutManager.debugLayoutStream == null)
				AppLayoutManager.debugLayoutStream = new MemoryStream();

			return AppLayoutManager.debugLayoutStream;
		}

		/// <summary>
		/// Loads Dynamic Docking configuration from an XmlTextReader.
		/// </summary>
		private static void LoadLayout(DockingManager dm, XmlTextReader reader, bool flagVisible)
		{
			AppLayoutManager.loadersCount++;
			try
			{
				reader.MoveToContent();
				// Either section name is accepted, so the same method loads the Default and Debug
				// layouts.
				if (reader.Name != AppLayoutManager.configNames[WindowsLayout.Default].ToString() && reader.Name != AppLayoutManager.configNames[WindowsLayout.Debug].ToString())
					throw new System.ArgumentException("'DockingConfig' expected. Got " + reader.Name);

				// read the active window indicator
				string activeName = reader.GetAttribute("ActiveContent");

				// the contents we will be loading
				ContentCollection contents = new ContentCollection();

				if (!reader.IsEmptyElement)
				{
					if (!reader.Read())
						throw new System.ArgumentException("An element was expected but could not be read in");
					while (true)
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "DockingConfig")
							break;
						else
							if (reader.Name == "Content")
							{
								// create a default piece of content
								Content c = new Content(dm);

								// load it from the Reader
								LoadContent(c, reader);

								// if we are a WindowDockingService(IDE) we insert docked windows else ALL can be inserted
								if (!dm.AllowFloating)
								{
									if (!c.Docked)
										c.Docked = true;
								}

								// insert the content into our collection
								contents.Insert(0, c);
							}
							else
								break;

						if (reader.EOF)
							break;
					}
				}

				if (!reader.EOF)
					reader.ReadEndElement();

				// copy contents to the docking manager
				dm.Container.SuspendLayout();
				dm.SurpressVisibleEvents++;
				// Every content starts hidden, so only the ones shown below end up visible, and a
				// live window missing from the section stays hidden.
				dm.HideAllContents();

				foreach (Content content in contents)
				{
					Content dmContent = null;

					if (content.UniqueName != null && content.UniqueName.Length > 0)
					{
						dmContent = dm.Contents.FindUniqueName(content.UniqueName);
					}
					else
					{
						dmContent = dm.Contents[content.Title];
					}

					if (dmContent != null)
					{
						// apply saved settings
						dmContent.Docked = content.Docked;
						dmContent.AutoHidden = content.AutoHidden;
						dmContent.CaptionBar = content.CaptionBar;
						dmContent.CloseButton = content.CloseButton;
						dmContent.DisplaySize = content.DisplaySize;
						dmContent.DisplayLocation = content.DisplayLocation;
						dmContent.AutoHideSize = content.AutoHideSize;
						dmContent.FloatingSize = content.FloatingSize;
						dmContent.DefaultRestore = content.DefaultRestore;
						dmContent.AutoHideRestore = content.AutoHideRestore;
						dmContent.DockingRestore = content.DockingRestore;
						dmContent.FloatingRestore = content.FloatingRestore;
						dmContent.Tabbed = content.Tabbed;

						// the value that IDE should set the property TabbedVisible
						if (((IToolWindow)dmContent.Tag).DefaultVisibility == WindowVisibility.Permanent)
							dmContent.TabbedVisible = false;
						else
							dmContent.TabbedVisible = content.TabbedVisible;


						// inflate restore variables
						dmContent.ReconnectRestore();

						if (content.Visible && ((IToolWindow)dmContent.Tag).DefaultVisibility != WindowVisibility.Permanent)
						{
							dm.ShowContent(dmContent);
						}
					}
				}

				// resume DynamicDocking
				dm.Container.ResumeLayout();
				dm.SurpressVisibleEvents--;

				// The auto-hide panels on all four sides are repainted, because their tabs may
				// have changed while layout and visibility events were suspended.
				dm.AutoHidePanelForState(State.DockLeft).Invalidate();
				dm.AutoHidePanelForState(State.DockRight).Invalidate();
				dm.AutoHidePanelForState(State.DockTop).Invalidate();
				dm.AutoHidePanelForState(State.DockBottom).Invalidate();

				IAppWindowService appWindowService = (IAppWindowService)ServiceManager.Windows;
				bool bActivePanelSet = false;
				// Only loads that ask for it reactivate a window; layout switches pass false and
				// leave focus alone.
				if (flagVisible)
				{
					if (activeName != null && activeName != "")
					{
						for (int index = 0;index < appWindowService.Count;index++)
						{
							IAppToolWindow toolWnd = appWindowService[index] as IAppToolWindow;
							if (toolWnd == null || toolWnd.UniqueName != activeName)
								continue;
							// The property browser's selection is cleared before it is activated,
							// so it does not go on showing the object from before the load.
							if (toolWnd.Id == ConfigRes.PropertyBrowserWindowId)
								ServiceManager.PropertyBrowser.ClearSelectedObject();
							// An auto-hiding window is not activated, and so, after the loop, no
							// window is active and the property browser refreshes its selection.
							if (!toolWnd.AutoHides)
							{
								toolWnd.Activate();
								bActivePanelSet = true;
							}
							break;
						}
					}
					if (!bActivePanelSet)
					{
						appWindowService.ActiveWindow = null;
						ServiceManager.PropertyBrowser.UpdateSelectedObject();
					}
				}
			}
			finally
			{
				AppLayoutManager.loadersCount--;
			}
		}

		/// <summary>
		/// Reads one Content element written by SaveLayoutOfContent, then its four restore entries
		/// in the order Default, AutoHide, Docking, Floating, and finally consumes the element's
		/// end tag. A missing boolean attribute reads as false through Convert.ToBoolean, while a
		/// missing Office2003BackColor makes Enum.Parse throw.
		/// </summary>
		private static void LoadContent(Content content, XmlTextReader reader)
		{
			string name = reader.GetAttribute("Name");
			string visible = reader.GetAttribute("Visible");
			string docked = reader.GetAttribute("Docked");
			string autoHidden = reader.GetAttribute("AutoHidden");
			string captionBar = reader.GetAttribute("CaptionBar");
			string closeButton = reader.GetAttribute("CloseButton");
			string displaySize = reader.GetAttribute("DisplaySize");
			string displayLocation = reader.GetAttribute("DisplayLocation");
			string autoHideSize = reader.GetAttribute("AutoHideSize");
			string floatingSize = reader.GetAttribute("FloatingSize");
			string fullTitle = name;
			string officeBack = "Disable";
			string uniqueName = "";
			string tabbed = reader.GetAttribute("Tabbed");
			string tabbedVisible = reader.GetAttribute("TabbedVisible");

			fullTitle = reader.GetAttribute("FullTitle");
			officeBack = reader.GetAttribute("Office2003BackColor");
			uniqueName = reader.GetAttribute("UniqueName");

			// apply all the values
			content.Title = name;
			content.CaptionBar = Convert.ToBoolean(captionBar, CultureInfo.InvariantCulture);
			content.CloseButton = Convert.ToBoolean(closeButton, CultureInfo.InvariantCulture);
			content.DisplaySize = ConversionHelper.StringToSize(displaySize);
			content.DisplayLocation = ConversionHelper.StringToPoint(displayLocation);
			content.AutoHideSize = ConversionHelper.StringToSize(autoHideSize);
			content.FloatingSize = ConversionHelper.StringToSize(floatingSize);
			content.FullTitle = fullTitle;
			content.Office2003BackColor = (OfficeColor)Enum.Parse(typeof(OfficeColor), officeBack);
			content.UniqueName = uniqueName;
			content.Tabbed = Convert.ToBoolean(tabbed, CultureInfo.InvariantCulture);
			content.TabbedVisible = Convert.ToBoolean(tabbedVisible, CultureInfo.InvariantCulture);
			content.Docked = Convert.ToBoolean(docked, CultureInfo.InvariantCulture);
			content.AutoHidden = Convert.ToBoolean(autoHidden, CultureInfo.InvariantCulture);
			content.Visible = Convert.ToBoolean(visible, CultureInfo.InvariantCulture);

			// inflate restore variables
			content.DefaultRestore = LoadRestore(reader, true);
			content.AutoHideRestore = LoadRestore(reader, true);
			content.DockingRestore = LoadRestore(reader, true);
			content.FloatingRestore = LoadRestore(reader, true);

			if (!reader.Read())
				throw new System.ArgumentException("Could not read in next expected node");

			if (reader.NodeType != XmlNodeType.EndElement)
				throw new System.ArgumentException("EndElement expected but not found");

			reader.ReadEndElement();
		}

		/// <summary>
		/// Reads one restore entry and its chain of children. With readNext true the reader is
		/// first moved onto the entry's element; for a child, the reader already sits on the Child
		/// element, whose own Type attribute names the class. The chain ends at a Child whose Type
		/// is "null", and each level must close with an end element.
		/// </summary>
		private static Restore LoadRestore(XmlTextReader reader, bool readNext)
		{
			if (readNext)
			{
				if (!reader.Read())
					throw new System.ArgumentException("Could not read in next expected node");
			}

			string type = reader.GetAttribute("Type");
			Restore resRestore = LoadRestoreInst(type);
			resRestore.LoadInternalFromXml(reader, 8);

			if (!reader.Read())
				throw new System.ArgumentException("Could not read in next expected node");

			// An optional CurrentContent element between the entry data and Child is stepped over.
			if (reader.Name == "CurrentContent")
			{
				if (!reader.Read())
					throw new System.ArgumentException("Could not read in next expected node");
			}

			if (reader.Name != "Child")
				throw new System.ArgumentException("Node 'Child' expected but not found");

			string childType = reader.GetAttribute("Type");
			if (childType != "null")
				resRestore.Child = LoadRestore(reader, false);

			if (!reader.Read())
				throw new System.ArgumentException("Could not read in next expected node");

			if (reader.NodeType != XmlNodeType.EndElement)
				throw new System.ArgumentException("EndElement expected but not found");

			return resRestore;
		}

		/// <summary>
		/// The inverse of GetLayoutString; any other name, "Restore" included, returns null.
		/// </summary>
		private static Restore LoadRestoreInst(string type)
		{
			Restore restore = null;

			switch (type)
			{
				case "RestoreAutoHideAffinity":
					restore = new RestoreAutoHideAffinity();
					break;
				case "RestoreAutoHideState":
					restore = new RestoreAutoHideState();
					break;
				case "RestoreContentDockingAffinity":
					restore = new RestoreContentDockingAffinity();
					break;
				case "RestoreContentFloatingAffinity":
					restore = new RestoreContentFloatingAffinity();
					break;
				case "RestoreZoneAffinity":
					restore = new RestoreZoneAffinity();
					break;
				case "RestoreWindowContent":
					restore = new RestoreWindowContent();
					break;
				case "RestoreContentState":
					restore = new RestoreContentState();
					break;
				case "RestoreContent":
					restore = new RestoreContent();
					break;
			}
			return restore;
		}

		/// <summary>
		/// Reads the ToolbarConfig section: the Options element, then one Toolbar element per bar,
		/// reading each bar's child elements by position. When createMissingBars is true, names
		/// with no matching bar create new custom bars; otherwise those entries are skipped with
		/// reader.Skip, and bSkipRead stops the loop from reading past the next node. Once any
		/// custom bar is met, the bar list is sorted in the finally block, even when reading fails
		/// partway through.
		/// </summary>
		private static void ReadToolbars(BarManager bm, XmlTextReader reader, bool createMissingBars)
		{
			if (reader.Name != AppLayoutManager.s_XmlElementToolbars)
				throw new System.ArgumentException("Second subitem of the Root must be '" + AppLayoutManager.s_XmlElementToolbars + "'");

			bool bSorting = false;
			if (!reader.IsEmptyElement)
			{
				bool bOptionsNode = false;

				if (!reader.Read())
					throw new System.ArgumentException("Could not read in next expected node");

				if (reader.Name == "Options")
				{
					bOptionsNode = true;
					bm.MenuAnimationType = (AnimationType)Enum.Parse(typeof(AnimationType), reader.GetAttribute("MenuAnimationType"));
					bm.ShowFullMenus = Convert.ToBoolean(reader.GetAttribute("ShowFullMenus"));
					bm.ShowFullMenusAfterDelay = Convert.ToBoolean(reader.GetAttribute("ShowFullMenusAfterDelay"));
					bm.LargeIcons = Convert.ToBoolean(reader.GetAttribute("LargeIcons"));
					bm.ShowScreenTipsInToolbars = Convert.ToBoolean(reader.GetAttribute("ShowScreenTipsInToolbars"));
					bm.ShowShortcutInScreenTips = Convert.ToBoolean(reader.GetAttribute("ShowShortcutInScreenTips"));
				}

				bool bSkipRead = false;
				try
				{
					do
					{
						if (bOptionsNode)
						{
							if (!bSkipRead)
							{
								if (!reader.Read())
									throw new System.ArgumentException("An element was expected but could not be read in");
							}
						}
						bSkipRead = false;
						string barName;
						if (reader.NodeType == XmlNodeType.EndElement
							&& reader.Name == AppLayoutManager.s_XmlElementToolbars)
							break;
						if (reader.Name == AppLayoutManager.s_XmlElementToolbar)
						{
							barName = reader.GetAttribute("Name");
							Bar bar = bm.Bars[barName];
							if (bar == null)
							{ // Bar is not registered yet.
								// A bar named "Test" that does not already exist is never created.
								if (barName == "Test")
									continue;
								if (createMissingBars)
								{
									bar = bm.Bars[bm.Bars.Add(new Bar(bm, barName))];
									// A bar created here is marked custom, so it can be deleted
									// and renamed, and its Visibility attribute is not read.
									bar.OptionsBar.AllowDelete = true;
								}
								else
								{
									reader.Skip();
									bSkipRead = true; // Skip - Not need to read.
									continue;
								}
							}
							else
							{
								bar.OptionsBar.AllowDelete = Convert.ToBoolean(reader.GetAttribute("Custom"));
							}

							bSorting = bSorting || bar.OptionsBar.AllowDelete;
							bar.OptionsBar.AllowRename = bar.OptionsBar.AllowDelete;

							if (!bar.OptionsBar.AllowDelete && !bar.IsMainMenu)
								ServiceManager.CommandBars[bar.BarName].Visibility = (Visibility)Convert.ToInt32(reader.GetAttribute("Visibility"), CultureInfo.InvariantCulture);

							bool Visible = Convert.ToBoolean(reader.GetAttribute("Visible"));

							if (!reader.Read()) throw new System.ArgumentException("Could not read in next expected node");
							bar.CanDockStyle = (BarCanDockStyle)Enum.Parse(typeof(BarCanDockStyle), reader.GetAttribute("CanDockStyle"));
							bar.DockCol = Convert.ToInt32(reader.GetAttribute("Col"), CultureInfo.InvariantCulture);
							bar.DockRow = Convert.ToInt32(reader.GetAttribute("Row"), CultureInfo.InvariantCulture);
							bar.Offset = Convert.ToInt32(reader.GetAttribute("Offset"), CultureInfo.InvariantCulture);
							bar.DockStyle = (BarDockStyle)Enum.Parse(typeof(BarDockStyle), reader.GetAttribute("DockStyle"));

							// Assigning Visible re-docks a bar that changes state; a bar whose
							// visibility is unchanged needs ApplyDockRowCol to move it to the Row
							// and Col just read.
							if (bar.Visible != Visible)
								bar.Visible = Visible;
							else
								bar.ApplyDockRowCol();

							if (!reader.Read()) throw new System.ArgumentException("Could not read in next expected node");
							// The first Read lands on FloatProperties and the second on its
							// FloatLocation child.
							if (!reader.Read()) throw new System.ArgumentException("Could not read in next expected node");
							bar.FloatLocation = new Point(
								Convert.ToInt32(reader.GetAttribute("X"), CultureInfo.InvariantCulture),
								Convert.ToInt32(reader.GetAttribute("Y"), CultureInfo.InvariantCulture));

							if (!reader.Read()) throw new System.ArgumentException("Could not read in next expected node");
							bar.FloatSize = new Size(
								Convert.ToInt32(reader.GetAttribute("Width"), CultureInfo.InvariantCulture),
								Convert.ToInt32(reader.GetAttribute("Height"), CultureInfo.InvariantCulture));
							// Steps onto the FloatProperties end tag so the next Read reaches
							// Indent.
							reader.Read();

							if (!reader.Read()) throw new System.ArgumentException("Could not read in next expected node");
							bar.BarItemHorzIndent = Convert.ToInt32(reader.GetAttribute("HorzIndent"), CultureInfo.InvariantCulture);
							bar.BarItemVertIndent = Convert.ToInt32(reader.GetAttribute("VertIndent"), CultureInfo.InvariantCulture);

							if (!reader.Read())
								throw new System.ArgumentException("Could not read in next expected node");

							// Commands is present only for customized bars that are not the main
							// menu, matching the condition used when it was written.
							if (!(bar.IsMainMenu) && reader.Name == AppLayoutManager.s_XmlElementCommands)
							{
								AppLayoutManager.ReadBar(bar, reader);
								if (!reader.Read())
									throw new System.ArgumentException("Could not read in next expected node");
							}

							if (reader.NodeType != XmlNodeType.EndElement)
								throw new System.ArgumentException("EndElement expected but not found");
						}
						else
						{
							break;
						}
					}
					while (!reader.EOF);

					reader.ReadEndElement();
				}
				finally
				{
					if (bSorting)
					{
						bm.Bars.Sort(new Devart.SytaTor.Utils.ObjectToStringComparer());
					}
				}
			}
		}

		/// <summary>
		/// Replaces a bar's links with the ones listed in a Commands element. A Count of 0 returns
		/// at once and leaves the bar's current links alone. Commands whose item name is unknown to
		/// the bar manager are skipped. The list is first built in a temporary collection, and the
		/// bar's own links are cleared only after the whole element has been read.
		/// </summary>
		private static void ReadBar(DevExpress.XtraBars.Bar bar, XmlTextReader reader)
		{

			int cncIt = Convert.ToInt32(reader.GetAttribute("Count"));
			if (cncIt == 0) return;

			bool beginGroup;
			int width;
			string userCaption;
			BarItemPaintStyle userPaintStyle;
			DevExpress.XtraBars.BarItemLink link;
			bool visible;
			DevExpress.XtraBars.BarItemLinkCollection linksPersistInfo = new BarItemLinkCollection();

			do
			{
				if (!reader.Read())
					throw new System.ArgumentException("An element was expected but could not be read in");

				if (reader.NodeType == XmlNodeType.EndElement
					&& reader.Name == AppLayoutManager.s_XmlElementCommands)
					break;
				if (reader.Name == AppLayoutManager.s_XmlElementCommand)
				{
					BarItem item = bar.Manager.Items[reader.GetAttribute("Name")];

					if (item == null)
						continue;

					beginGroup = Convert.ToBoolean(reader.GetAttribute("BeginGroup"));
					width = Convert.ToInt32(reader.GetAttribute("Width"));
					userCaption = reader.GetAttribute("UserCaption");
					userPaintStyle = (BarItemPaintStyle)Enum.Parse(typeof(BarItemPaintStyle), reader.GetAttribute("UserPaintStyle"));
					visible = Convert.ToBoolean(reader.GetAttribute("Visible"));

					link = linksPersistInfo.Add(item);
					link.BeginGroup = beginGroup;
					link.UserWidth = width;
					link.UserCaption = userCaption;
					link.UserPaintStyle = userPaintStyle;
					link.Visible = visible;
				}
			} while (!reader.EOF);

			bar.ItemLinks.Clear();

			for (int i = 0;i < linksPersistInfo.Count;i++)
			{
				DevExpress.XtraBars.BarItemLink copyLink = linksPersistInfo[i];
				BarItemLink newLink = bar.ItemLinks.Add(copyLink.Item);
				newLink.BeginGroup = copyLink.BeginGroup;
				newLink.UserWidth = copyLink.UserWidth;
				newLink.UserCaption = copyLink.UserCaption;
				newLink.UserPaintStyle = copyLink.UserPaintStyle;
				newLink.Visible = copyLink.Visible;
			}

			linksPersistInfo.Clear();
		}

		/// <summary>
		/// Reads the Contexts section and can only hide toolbars: a bar is removed from its group's
		/// ToolsBarsLayout when it was saved as not visible and is visible now, and a bar saved as
		/// visible is never added back. Contexts and bars with no match in the running application
		/// are read past and ignored.
		/// </summary>
		private static void ReadCommandbarContexts(XmlTextReader reader)
		{
			if (reader.Name != AppLayoutManager.s_XmlElementContextsMap)
				throw new System.ArgumentException("Second subitem of the Root must be '" + AppLayoutManager.s_XmlElementContextsMap + "'");

			if (reader.IsEmptyElement)
				return;

			CommandBarHostBase manager = ServiceManager.CommandBars as CommandBarHostBase;
			IBarGroup ctx;
			int barId;
			do
			{
				if (!reader.Read())
					throw new System.ArgumentException("Could not read in next expected node");

				if (reader.NodeType == XmlNodeType.EndElement
					&& reader.Name == AppLayoutManager.s_XmlElementContextsMap)
					break;

				ctx = manager.GetBarGroups()[reader.GetAttribute("Name")];
				if (!reader.Read())
					throw new System.ArgumentException("Could not read in next expected node");

				if (reader.IsEmptyElement)
					continue;

				do
				{
					if (!reader.Read())
						throw new System.ArgumentException("Could not read in next expected node");

					if (reader.NodeType == XmlNodeType.EndElement
						&& reader.Name == AppLayoutManager.s_XmlElementContextToolBars)
						break;

					// A context name that matches no group leaves ctx null, and its entries are
					// still read so the reader stays in step.
					if (reader.Name == AppLayoutManager.s_XmlElementContextToolBar && ctx != null)
					{
						barId = ctx.CommandBars.IndexOf(reader.GetAttribute("Name"));

						if (barId > -1 && !Convert.ToBoolean(reader.GetAttribute("Visible")) && ctx.CommandBars[barId].Visible)
							ctx.ToolsBarsLayout.Remove(ctx.CommandBars[barId]);
					}
				} while (!reader.EOF);
				// Moves past the ContextToolBars end tag to the Context end tag, so the next outer
				// Read reaches the following Context or the end of Contexts.
				reader.Read();

			} while (!reader.EOF);

			if (!reader.EOF)
				reader.ReadEndElement();

			return;
		}

		/// <summary>
		/// Holds a window's default visibility and a second flag that SaveLayoutToStream fills from
		/// GetIsSuspended; SaveLayoutOfContent uses them to override the docking manager's visible
		/// and tabbed state.
		/// </summary>
		private class ContentVisibilityState
		{
			public ContentVisibilityState(WindowVisibility visibility, bool isTabbed)
			{
				this.visibility = visibility;
				this.isTabbed = isTabbed;
			}

			public WindowVisibility GetVisibility()
			{
				return this.visibility;
			}

			public bool IsTabbed()
			{
				return this.isTabbed;
			}

			private WindowVisibility visibility;

			private bool isTabbed;
		}

	}

}
