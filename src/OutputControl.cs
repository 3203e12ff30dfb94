/*
 * Hosts the output tool window: a read-only text editor showing the active output pane's buffer,
 * plus a bar of check-item tabs (one per pane) and a context menu that shows or hides those tabs.
 * The constructor builds the designer components, then the editor, then the tabs, and subscribes
 * to the output service's ActivePaneChanged and OutputInfoWritten events. ActivePaneChanged
 * reloads the editor from the pane's buffer and restores its saved caret. OutputInfoWritten
 * appends text and stores the caret back into the pane. Double-clicking a line, or the GoToError
 * command, looks the line up in the pane's Attributes and navigates to the matching error.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Drawing = System.Drawing;

using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.LookAndFeel;

internal class OutputControl : ToolWindowControl, IClipboardUser, ITextSearchProvider
{
	#region Fields

	/// <summary>
	/// Created by CreateEditor and stays null when no text editor service is available; the
	/// constructor skips all editor wiring in that case.
	/// </summary>
	private ITextEditor edOutput;
	private PopupMenu contextTabMenu;
	private BarManager barManager1;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private BarAndDockingController barController1;
	private Bar tabsBar;
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Receives the tab glyphs in pane order; each tab's ImageIndex points into this list.
	/// </summary>
	private ImageList ilTabImages = new ImageList();

	#endregion

	#region Init

	public OutputControl()
	{
		// The order matters: InitializeComponent creates barManager1, tabsBar and contextTabMenu,
		// which CreateTabMenu fills, and CreateEditor must set edOutput before the null check
		// below.
		this.InitializeComponent();
		this.InitResources();
		this.CreateEditor();

		this.HelpKeyword = CommonHelpKeywords.Output;

		VisualStyle style = ServiceManager.Windows.Style;
		// The paint style and look-and-feel are changed inside one BeginInit/EndInit pair, so the
		// controller applies them together.
		this.barController1.BeginInit();
		this.barController1.PaintStyleName = ControlsHelper.GetDevExpressStyle(style);
		this.barController1.LookAndFeel.UseDefaultLookAndFeel = false;
		this.barController1.LookAndFeel.Style = LookAndFeelStyle.Style3D;
		this.barController1.EndInit();
		this.barManager1.Images = ilTabImages;

		CreateTabMenu();

		if (edOutput != null)
		{
			ICommandBar popup = ServiceManager.CommandBars["PopupPlainTextEditor"];
			edOutput.SetProperty("PopupMenuBar", popup);

			this.RegisterCommandHandlers();
			MiscUtils.SetToolWindowControlLayout(this, edOutput as Control);
			// Replaces the editor's first help keyword so that help in the editor resolves to the
			// Output topic.
			if (edOutput.HelpContext != null)
				edOutput.HelpContext.Keywords[0] = new HelpKeyword(CommonHelpKeywords.Output, HelpKeywordUsage.Continued);
			((OutputService)ServiceManager.Output).ActivePaneChanged += new EventHandler(ActivePaneChanged);
			((OutputService)ServiceManager.Output).OutputInfoWritten += new OutputEventHandler(OutputInfoWritten);
			CommandHelper.AddCommandsFilter((ICommandTarget)edOutput);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// barManager1 is not created with the components container, so it is disposed here
			// explicitly and the field is cleared.
			if (barManager1 != null)
			{
				barManager1.Dispose();
				barManager1 = null;

			}
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	protected virtual void RegisterCommandHandlers()
	{
		// Cut and Paste share a handler that only hides the command. GoToError is enabled by
		// OnCommandsCutCopy only when the caret line carries an error.
		this.RegisterCommandHandlers("Cut", "Standard", null, new CommandHandler(OnCmdErrorListGoToLastError));
		this.RegisterCommandHandlers("Paste", "Standard", null, new CommandHandler(OnCmdErrorListGoToLastError));
		this.RegisterCommandHandlers("ClearAll", "Standard", new CommandHandler(OnCmdClearOutput), new CommandHandler(OnCmdClearOutputCheck));
		this.RegisterCommandHandlers("GoToError", "Standard", new CommandHandler(OnCmdErrorListGoToError), new CommandHandler(OnCommandsCutCopy));
	}

	#endregion

	#region IClipboardUser Members

	public string SearchFilter
	{
		set
		{
		}
	}

	
	/// <summary>
	/// Forwards the search to the editor when it implements ITextSearchProvider; otherwise returns
	/// null.
	/// </summary>
	public ITextSearchProvider GetSearchTarget()
	{
		ITextSearchProvider tsp = edOutput as ITextSearchProvider;
		if (tsp != null)
			return tsp.GetSearchTarget();
		return null;
	}

	public ITextSearchProvider GetNextTarget()
	{
		ITextSearchProvider tsp = edOutput as ITextSearchProvider;
		if (tsp != null)
			return tsp.GetNextTarget();
		return null;
	}

	public bool CanCopy
	{
		get
		{
			// True only while the editor is the focused child and itself has something to copy.
			return (ActiveControl == edOutput) && (((IClipboardUser)edOutput).CanCopy);
		}
	}

	public bool CanCut
	{
		get
		{
			return false;
		}
	}

	public bool CanPaste
	{
		get
		{
			return false;
		}
	}

	public void Copy()
	{
		((IClipboardUser)edOutput).Copy();
	}

	public void Cut()
	{
	}

	public void Paste()
	{
	}
	#endregion

	#region Auxiliary methods

	private void SelectTab(string tabName)
	{
		// Every item in tabsBar is a BarCheckItem made by CreateTabMenu. The matched tab is
		// checked and forced visible even if the user had hidden it, and all others are unchecked.
		foreach (LinkPersistInfo linkInfo in tabsBar.LinksPersistInfo)
		{
			BarCheckItem tabItem = linkInfo.Item as BarCheckItem;
			if (tabItem.Name == tabName)
			{
				tabItem.Checked = true;
				tabItem.Visibility = BarItemVisibility.Always;
			}
			else
				tabItem.Checked = false;
		}
	}

	private int GetCurrentLine()
	{
		return edOutput.CaretPosition.Y;
	}

	private void GotoLine(int line)
	{
		BufferedOutputPane pane = ServiceManager.Output.GetPane(ServiceManager.Output.ActivePane) as BufferedOutputPane;
		if (pane == null)
			return;

		// Attributes maps output line numbers to IError objects. Lines without an entry do
		// nothing.
		if (pane.Attributes.Contains(line))
			((ErrorListService)ServiceManager.ErrorList).NavigateToError((IError)pane.Attributes[line]);
	}

	private void CreateTabMenu()
	{
		// Each pane gets a check item in tabsBar, named after the pane with the pane in its Tag.
		// It also gets a drop-down button in contextTabMenu, named with a "Menu" suffix, whose Tag
		// is that check item.
		foreach (BufferedOutputPane pane in ((OutputService)ServiceManager.Output).Panes())
		{
			BarCheckItem tabItem = new BarCheckItem(barManager1);
			tabItem.Caption = pane.Caption;
			tabItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;

			if (pane.GetImage() != null)
			{
				ilTabImages.Images.Add(pane.GetImage());
				// Index of the image just added. For example, if the first pane has an image it
				// gets 0, a pane without one gets -1, and the next pane with an image gets 1.
				tabItem.ImageIndex = ilTabImages.Images.Count - 1;
			}
			else
				tabItem.ImageIndex = -1;

			tabItem.Name = pane.GetName();
			tabItem.ItemClick += new ItemClickEventHandler(tabItem_ItemClick);
			tabsBar.LinksPersistInfo.Add(new LinkPersistInfo(tabItem, true));
			tabItem.Tag = pane;
			// Tabs of hidden panes start out invisible, but they are still added so the context
			// menu can show them again.
			tabItem.Visibility = pane.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;

			BarButtonItem popupItem = new BarButtonItem(contextTabMenu.Manager, pane.Caption);
			popupItem.Name = pane.GetName() + "Menu";
			popupItem.Tag = tabItem;
			popupItem.ButtonStyle = BarButtonStyle.DropDown;
			popupItem.ItemClick += new ItemClickEventHandler(OnContextTabMenuItemClick);
			contextTabMenu.LinksPersistInfo.Add(new LinkPersistInfo(popupItem));
		}
	}

	#endregion

	#region Edit

	private void CreateEditor()
	{
		ITextEditorService svc = ServiceManager.TextEditors;
		if (svc != null)
		{
			Control ctrl = svc.CreateEditor("InplaceTextEditor") as Control;
			ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			ctrl.Font = WinUtils.FontCourier;
			ctrl.Name = "edOutput";
			ctrl.Size = new Size(148, 148);
			ctrl.TabIndex = 0;

			edOutput = ctrl as ITextEditor;
			edOutput.ReadOnly = true;
			// The popup menu is cleared here and later set to "PopupPlainTextEditor" by the
			// constructor, after the command bars have been looked up.
			edOutput.SetProperty("PopupMenuBar", null);
			edOutput.SetProperty("BorderVisible", false);
			edOutput.SetProperty("HoldCaret", true);
			edOutput.SetProperty("BackColor", SystemColors.Window);

			edOutput.MouseAction += new TextMouseEventHandler(OnEditMouseAction);

			this.SuspendLayout();
			this.Controls.Add(ctrl);
			this.ResumeLayout(false);
		}
	}
	#endregion

	#region Component Designer generated code

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.contextTabMenu = new PopupMenu();
		this.barManager1 = new BarManager();
		this.tabsBar = new Bar();
		this.barController1 = new BarAndDockingController(this.components);
		this.barDockControlTop = new BarDockControl();
		this.barDockControlBottom = new BarDockControl();
		this.barDockControlLeft = new BarDockControl();
		this.barDockControlRight = new BarDockControl();
		((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barController1)).BeginInit();
		this.SuspendLayout();
		// 
		// contextTabMenu
		// 
		this.contextTabMenu.Manager = this.barManager1;
		this.contextTabMenu.Name = "contextTabMenu";
		this.contextTabMenu.BeforePopup += new System.EventHandler(this.OnContextTabMenuBeforePopup);
		// 
		// barManager1
		// 
		this.barManager1.AllowCustomization = false;
		this.barManager1.AllowQuickCustomization = false;
		this.barManager1.AllowShowToolbarsPopup = false;
		this.barManager1.Bars.AddRange(new Bar[] { this.tabsBar});
		this.barManager1.Controller = this.barController1;
		this.barManager1.DockControls.Add(this.barDockControlTop);
		this.barManager1.DockControls.Add(this.barDockControlBottom);
		this.barManager1.DockControls.Add(this.barDockControlLeft);
		this.barManager1.DockControls.Add(this.barDockControlRight);
		this.barManager1.Form = this;
		this.barManager1.MaxItemId = 0;
		this.barManager1.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
		this.barManager1.QueryShowPopupMenu += new DevExpress.XtraBars.QueryShowPopupMenuEventHandler(this.OnTabsBarQueryShowPopupMenu);
		// 
		// tabsBar
		// 
		this.tabsBar.BarName = "toolBar";
		this.tabsBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		this.tabsBar.DockCol = 0;
		this.tabsBar.DockRow = 0;
		this.tabsBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.tabsBar.OptionsBar.AllowQuickCustomization = false;
		this.tabsBar.OptionsBar.DisableClose = true;
		this.tabsBar.OptionsBar.DisableCustomization = true;
		this.tabsBar.OptionsBar.DrawDragBorder = false;
		this.tabsBar.OptionsBar.UseWholeRow = true;
		// 
		// barController1
		// 
		this.barController1.PaintStyleName = "Office2003";
		this.barController1.PropertiesBar.AllowLinkLighting = false;
		this.barController1.PropertiesBar.ScaleIcons = false;
		// 
		// OutputControl
		// 
		this.BackColor = System.Drawing.SystemColors.ControlDark;
		this.Controls.Add(this.barDockControlLeft);
		this.Controls.Add(this.barDockControlRight);
		this.Controls.Add(this.barDockControlBottom);
		this.Controls.Add(this.barDockControlTop);
		this.Name = "OutputControl";
		this.HandleCreated += new System.EventHandler(this.OnControlHandleCreated);
		this.Resize += new System.EventHandler(this.OnEditorGotFocus);
		((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barController1)).EndInit();
		this.ResumeLayout(false);
	}

	#endregion

	#region Resources

	private void InitResources()
	{
	}

	#endregion

	#region UserHandlers

	/// <summary>
	/// Wired to Resize in InitializeComponent, so the editor repaints whenever the window is
	/// resized.
	/// </summary>
	private void OnEditorGotFocus(object sender, System.EventArgs e)
	{
		Control editor = edOutput as Control;
		if (editor != null)
			editor.Refresh();
	}

	#endregion

	#region CommandHandlers

	private void OnCmdErrorListGoToLastError(ICommand command, ref CommandStatus css, object extra)
	{
		command.Visible = false;
	}

	private void OnCmdClearOutput(ICommand command, ref CommandStatus css, object extra)
	{
		ServiceManager.Output.Clear(ServiceManager.Output.ActivePane);
	}

	private void OnCmdClearOutputCheck(ICommand command, ref CommandStatus css, object extra)
	{
		// ClearAll is available only when the editor holds text.
		command.Enabled = !edOutput.IsEmpty;
		command.Visible = true;
	}

	private void OnCmdErrorListGoToError(ICommand command, ref CommandStatus css, object extra)
	{
		GotoLine(GetCurrentLine());
	}

	private void OnCommandsCutCopy(ICommand command, ref CommandStatus css, object extra)
	{
		BufferedOutputPane activePane = ServiceManager.Output.GetPane(ServiceManager.Output.ActivePane) as BufferedOutputPane;
		// Enables GoToError only when the caret line has an error attached in the active pane's
		// Attributes.
		command.Enabled = activePane.Attributes.Contains(GetCurrentLine());
		command.Visible = true;
	}

	#endregion

	#region EventHandlers

	private void OnEditorLostFocus(object sender, System.EventArgs e)
	{
		Control editor = edOutput as Control;
		if (editor != null)
			editor.Focus();
	}

	private void OnContextTabMenuBeforePopup(object sender, System.EventArgs e)
	{
		foreach (BarButtonItemLink link in contextTabMenu.ItemLinks)
		{
			BarBaseButtonItem popupItem = (BarBaseButtonItem)link.Item;
			// Shows each menu button pressed when its tab, found by name through the Tag, is
			// currently visible.
			popupItem.Down = (barManager1.Items[((BarItem)popupItem.Tag).Name].Visibility == BarItemVisibility.Always);
		}
	}

	/// <summary>
	/// Occours after state of the tab has changed.
	/// </summary>
	private void OnContextTabMenuItemClick(object sender, ItemClickEventArgs e)
	{
		BarItem tabItem = e.Item.Tag as BarItem;
		int visibleTabCount = 0;
		foreach (LinkPersistInfo linkInfo in tabsBar.LinksPersistInfo)
		{
			if (linkInfo.Item.Visibility == BarItemVisibility.Always)
				visibleTabCount++;
		}

		// Toggling is skipped when it would hide the only visible tab, so at least one tab always
		// stays visible.
		if (!((visibleTabCount == 1) && (tabItem.Visibility == BarItemVisibility.Always)))	//prevent disabling a last tab
		{
			if (tabItem.Visibility == BarItemVisibility.Always)
			{
				tabItem.Visibility = BarItemVisibility.Never;
				((CommandBarItemBase)tabItem.Tag).Visible = false;
			}
			else
			{
				tabItem.Visibility = BarItemVisibility.Always;
				((CommandBarItemBase)tabItem.Tag).Visible = true;
			}
			//если переключается активная вкладка
			if (tabItem.Name == ServiceManager.Output.ActivePane)
			{
				//переключить на другую вкладку
				foreach (LinkPersistInfo linkInfo in tabsBar.LinksPersistInfo)
				{
					// Every visible tab is assigned in turn, so the last visible tab in bar order
					// wins. For example, with tabs A, B and C and the active tab B hidden, the
					// active pane becomes C.
					if (linkInfo.Item.Visibility == BarItemVisibility.Always)
						ServiceManager.Output.ActivePane = linkInfo.Item.Name;
				}
			}
			else
			{
				// A tab that was just made visible also becomes the active pane.
				if (tabItem.Visibility == BarItemVisibility.Always)
					ServiceManager.Output.ActivePane = tabItem.Name;
			}
		}
	}

	private void tabItem_ItemClick(object sender, ItemClickEventArgs e)
	{
		((BarCheckItem)e.Item).Checked = true;
		// Selecting a pane by name. The tab's Name equals the pane's GetName(), which is what
		// ActivePane uses.
		ServiceManager.Output.ActivePane = e.Item.Name;
	}

	private void OnTabsBarQueryShowPopupMenu(object sender, DevExpress.XtraBars.QueryShowPopupMenuEventArgs e)
	{
		// Cancels any popup menu whose click point lies outside the tab bar's screen rectangle, so
		// the tab context menu opens only over the tabs.
		if (!this.RectangleToScreen(((DevExpress.XtraBars.Utils.IDockableObject)tabsBar).Bounds).Contains(e.Position))
		{
			e.Cancel = true;
		}
	}

	private void OnControlHandleCreated(object sender, EventArgs e)
	{
		// Loads the active pane's content once the window has a handle.
		ActivePaneChanged(this, EventArgs.Empty);
	}

	private void OnEditMouseAction(object sender, TextMouseEventArgs e)
	{
		// A left double-click jumps to the error on the caret line. On any mouse-up, a pane that
		// reports IsSelected() has IsOpen set to false.
		if (e.MouseDown && (e.Button == MouseButtons.Left) && e.DoubleClick)
		{
			GotoLine(GetCurrentLine());
		}
		else if (!e.MouseDown)
		{
			BufferedOutputPane currentPane = ServiceManager.Output.GetPane(ServiceManager.Output.ActivePane) as BufferedOutputPane;
			if ((currentPane != null) && (currentPane.IsSelected()))
			{
				currentPane.IsOpen = false;
			}
		}
	}

	private void ActivePaneChanged(object sender, System.EventArgs e)
	{
		BufferedOutputPane currentPane = ServiceManager.Output.GetPane(ServiceManager.Output.ActivePane) as BufferedOutputPane;
		if (currentPane == null)
			return;

		SelectTab(currentPane.GetName());

		if (edOutput != null)
		{
			// The whole buffer replaces the editor text on each pane switch.
			edOutput.Text = currentPane.Buffer.ToString();
			Point Point = currentPane.Position;
			// A position of (-1, -1) means no caret was saved. The caret then goes to the last
			// line and keeps its column; for a 10-line buffer that is Y = 9.
			if ((Point.X == -1) && (Point.Y == -1))
				edOutput.CaretPosition = new Point(edOutput.CaretPosition.X, edOutput.LinesCount - 1);
			else
				edOutput.CaretPosition = Point;
		}
	}

	private void OutputInfoWritten(object sender, OutputEventArgs e)
	{
		if (e.Text != string.Empty)
		{
			// Empty text is not appended. A line of -1 leaves the caret where the append put it.
			edOutput.AppendText(e.Text);
			if (e.Line > -1)
				edOutput.CaretPosition = new Point(edOutput.CaretPosition.X, e.Line);
		}
		BufferedOutputPane pane = (BufferedOutputPane)ServiceManager.Output.GetPane(e.Pane);
		// Saves the caret into the pane named by the event, so that ActivePaneChanged can restore
		// it later.
		pane.Position = edOutput.CaretPosition;
	}
	#endregion
}
