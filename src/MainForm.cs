/*
 * Sets up the application's main window: a bar manager with a hidden bottom status bar, docking
 * panels and a title that reflects the active tool window or document. The form publishes itself
 * and its bar manager through ServiceManager. Caption refreshes are deferred: UpdateCaption sets a
 * flag and posts an empty message, and WndProc rebuilds the title on the next message. Registered
 * message hooks run before normal processing and can consume a message. The window size is
 * restored from the registry when the handle is created and saved on the first close; when the
 * handle is destroyed, only string data is kept on the clipboard.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using JallaRel.Common;
using Devart.SytaTor.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Controls;

internal sealed class MainForm : Form, IMainForm
{
	private ToolTip toolTip;
	private BarAndDockingController barAndDockingController;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private Bar statusBar;
	private BarManager barManager;
	private UserControl backgroundControl;
	private Panel dockingOuterControl;
	private Panel dockingInnerControl;
	private VisualStyle m_visualStyle;
	/// <summary>
	/// Hook chain called in WndProc before base processing; a hook that returns true consumes the
	/// message. It is changed only through AddMessageHook and RemoveMessageHook.
	/// </summary>
	private MessageFilterHandler m_wndProcPre;
	private IContainer components = null;
	private string m_baseCaption = string.Empty;
	/// <summary>
	/// Set by UpdateCaption and cleared in WndProc before the rebuild, so requests made while one
	/// is pending cause a single rebuild.
	/// </summary>
	private bool m_captionPending = false;
	private bool m_closed = false;

	#region Constructors

	public MainForm()
	{
		int timingInfo = Tracer.Enter("MainForm");

		InitializeComponent();
		Font = WinUtils.FontTahoma;

		barManager.UseF10KeyForMenu = false;
		Icon = new Icon(typeof(MainForm).Assembly.GetManifestResourceStream("App.ico"));
		// Starts at 80% of the primary screen work area, for example 1536x826 on a 1920x1032 area.
		// Saved registry size may replace this in CreateHandle.
		Width = Screen.PrimaryScreen.WorkingArea.Width * 80 / 100;
		Height = Screen.PrimaryScreen.WorkingArea.Height * 80 / 100;
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

		m_visualStyle = VisualStyle.Office2003;
		// Set after InitializeComponent, so the style mapped from VisualStyle replaces the paint
		// style name written there.
		barAndDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(VisualStyle);

		m_baseCaption = ServiceManager.Shell.ProductInfo.ProductName;

		// Makes the bar manager reachable through the shared globals for code that holds no
		// reference to this form.
		ServiceManager.Globals["BarManager"] = barManager;
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Title is the product name, then a debugging tag, then the active tool window caption or,
	/// failing that, the active document name with a read-only tag and a '*' when modified.
	/// </summary>
	void UpdateCaptionDirect()
	{
		StringBuilder sb = new StringBuilder(256);
		sb.Append(m_baseCaption);

		if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.HasDebugSession)
			sb.Append(" [" + GlossaryRes.Debugging + "]");


		bool captionSet = false;
		if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
		{
			Crownwood.DotNetMagic.Controls.TabPage activePage =
				((Crownwood.DotNetMagic.Controls.TabbedGroups)((AppWindowService)ServiceManager.Windows).DocumentManager).ActiveTabPage;
			// A tool window tab takes priority, so the document part is skipped when one is
			// active.
			if (activePage != null && activePage.Tag is IToolWindow)
			{
				sb.Append(" - " + ((IToolWindow)activePage.Tag).Caption);
				captionSet = true;
			}
		}

        if (ServiceManager.IsServiceLoaded(typeof(IDocumentService)) && !captionSet)
        {
            IDocument doc = ServiceManager.Documents.ActiveDocument;
            if (doc != null)
            {
                sb.Append(" - ");
                // The read-only tag is added only for a document with a non-empty name, while the
                // '*' for a modified document is added in both cases.
                if (doc.Name != "")
                {
                    sb.Append(doc.Name);
                    if (doc.ReadOnly)
                    {
                        sb.Append(' ');
                        sb.Append(SR.CaptionReadOnly);
                    }
                }
                else
                    sb.Append(doc.Name);
                if (doc.Modified)
                    sb.Append('*');
            }
        }
        Text = sb.ToString();
	}

	#endregion

	#region Event handlers

	/// <summary>
	/// Synchronized so that concurrent hook edits cannot lose a delegate in the read-combine-write
	/// sequence.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddMessageHook(MessageFilterHandler handler)
	{
		// Combine treats a null chain as empty, so the first hook added becomes the whole chain.
		m_wndProcPre = (MessageFilterHandler)System.Delegate.Combine(m_wndProcPre, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveMessageHook(MessageFilterHandler handler)
	{
		// Remove gives null once the last hook is gone, and WndProc checks for null before calling
		// the chain.
		m_wndProcPre = (MessageFilterHandler)System.Delegate.Remove(m_wndProcPre, handler);
	}

	#endregion

	#region Wnd stuff

	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams cp = base.CreateParams;
			cp.ExStyle |= 0x00000010; // WS_EX_ACCEPTFILES
			return cp;
		}
	}


	protected override void CreateHandle()
	{
		base.CreateHandle();
		// Registers the window for dropped files, together with the extended style set in
		// CreateParams.
		UnsafeNativeMethods.DragAcceptFiles(Handle, true);
		// Runs after the handle exists so the restored size from the registry overrides the
		// constructor size.
		RegUtils.LoadRegistryWindowInfo(
			ServiceManager.Shell.RegistryRoot + @"Windows\MainForm", this, LayoutInfo.SIZE);
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// Published only once a handle exists; OnHandleDestroyed clears it again.
		ServiceManager.MainWindow = this;
	}

	protected override void OnLoad(EventArgs e)
	{
		// In the designer nothing is sorted and base.OnLoad is not called.
		if (DesignMode) return;
		IComparer comparer = new ObjectToStringComparer();
		// Bars and categories are ordered by their string form; barManager_CreateToolbar keeps
		// this order for toolbars added later.
		barManager.Bars.Sort(comparer);
		barManager.Categories.Sort(comparer);
		base.OnLoad(e);
		// The handle exists by now, so this request posts the wake-up message right away.
		UpdateCaption();
	}

	const int WM_GETMINMAXINFO = 0x0024;
	const int SM_CXEDGE = 45;
	const int SM_CYEDGE = 46;
	protected override void WndProc(ref Message m)
	{
		// Any message, including the empty one posted by UpdateCaption, runs a deferred caption
		// refresh, so several requests collapse into one rebuild.
		if (m_captionPending)
		{
			m_captionPending = false;
			UpdateCaptionDirect();
		}

		// Handle preprocessar
		if (m_wndProcPre != null && m_wndProcPre(ref m))
			return;

		try
		{
			// The base handler runs first, so the maximized position written below is the value
			// that stays in the structure.
			base.WndProc(ref m);
			switch (m.Msg)
			{
				// Handle GetMinMaxInfo message
			case WM_GETMINMAXINFO:
				NativeMethods.MINMAXINFO minMaxInfo = (NativeMethods.MINMAXINFO)
					Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.MINMAXINFO));
				// Places the maximized window two edge widths beyond the screen corner.
				minMaxInfo.ptMaxPosition.X = -UnsafeNativeMethods.GetSystemMetrics(SM_CXEDGE) * 2;
				minMaxInfo.ptMaxPosition.Y = -UnsafeNativeMethods.GetSystemMetrics(SM_CYEDGE) * 2;
				// Copies the changed structure back into the buffer the message points to.
				Marshal.StructureToPtr(minMaxInfo, m.LParam, true);
				break;

			case 0x0015: // WM_SYSCOLORCHANGE
				// Only records the change as a flag in the shared globals; no repaint is done
				// here.
				ServiceManager.Globals["WM_SYSCOLORCHANGE"] = true;
				break;
			}
		}
		catch (ObjectDisposedException) { }
	}

	#endregion;

	protected override void OnClosed(EventArgs e)
	{
		// Guards against a second close so window info is saved only once.
		if (m_closed) return;
		m_closed = true;
		base.OnClosed(e);

		RegUtils.SaveRegistryWindowInfo(
			ServiceManager.Shell.RegistryRoot + @"Windows\MainForm", this, LayoutInfo.SIZE);
		// The window is hidden only after its size has been saved.
		Visible = false;
	}

	protected override void OnHandleDestroyed(EventArgs e)
	{
		base.OnHandleDestroyed(e);
		try
		{
			// Keep only text formats on the clipboard
			IDataObject clipData = MiscUtils.GetDataFromClipboard();
			if (clipData != null)
			{
				String[] formats = clipData.GetFormats();
				DataObject newData = new DataObject();
				foreach (string format in formats)
				{
					object val = clipData.GetData(format);
					// Values of any other type are not copied, so those formats are lost.
					if (val is string) newData.SetData(format, val);
				}
				MiscUtils.SetDataToClipboard(newData, true);
			}
		}
		finally
		{
			// In finally so the global reference is cleared even when the clipboard access throws.
			ServiceManager.MainWindow = null;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Disposed by hand because it is not added to components; setting it to null makes a
			// second Dispose skip it.
			if (barManager != null)
			{
				barManager.Dispose();
				barManager = null;
			}
			if (components != null) components.Dispose();
		}
		base.Dispose(disposing);
	}

	protected override void OnHelpRequested(HelpEventArgs e)
	{
		// Help opens only while the window is enabled. Otherwise the event stays unhandled and the
		// base handler is not called.
		if (UnsafeNativeMethods.IsWindowEnabled(Handle))
		{
			IWebBrowserService helpViewer = ServiceManager.GetService(typeof(IWebBrowserService)) as IWebBrowserService;
			if (helpViewer != null) helpViewer.ShowBrowser();

			e.Handled = true;
			base.OnHelpRequested(e);
		}
	}

	/// <summary>
	/// CommandBarHost.Initialize reads this through IMainForm and uses it as its own bar manager.
	/// </summary>
	public BarManager BarManager
	{
		get { return barManager; }
	}

	public Control DockingOuterControl
	{
		get { return dockingOuterControl; }
	}

	public Control DockingInnerControl
	{
		get { return dockingInnerControl; }
	}

	public ContainerControl DockingContainer
	{
		get { return backgroundControl; }
	}

	public ToolTip ToolTip
	{
		get { return toolTip; }
	}

	public VisualStyle VisualStyle
	{
		get { return m_visualStyle; }
	}

	/// <summary>
	/// Calls made while a refresh is already pending do nothing.
	/// </summary>
	public void UpdateCaption()
	{
		if (!m_captionPending)
		{
			m_captionPending = true;
			// Posts message 0 to wake WndProc. Without a handle the flag stays set and the refresh
			// waits for the first message.
			if (IsHandleCreated) UnsafeNativeMethods.PostMessage(Handle, 0, 0, 0);
		}
	}

	/// <summary>
	/// Builds the controls and wires the bar manager's events. BeginInit/EndInit and
	/// SuspendLayout/ResumeLayout bracket the setup so the settings are applied together. The
	/// docking panels and the four bar dock controls sit inside backgroundControl, which fills the
	/// form.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		toolTip = new ToolTip(components);
		barManager = new BarManager();
		statusBar = new Bar();
		barAndDockingController = new BarAndDockingController(components);
		barDockControlTop = new BarDockControl();
		barDockControlBottom = new BarDockControl();
		barDockControlLeft = new BarDockControl();
		barDockControlRight = new BarDockControl();
		backgroundControl = new UserControl();
		dockingOuterControl = new Panel();
		dockingInnerControl = new Panel();
		((ISupportInitialize)barManager).BeginInit();
		((ISupportInitialize)barAndDockingController).BeginInit();
		SuspendLayout();

		barManager.Bars.AddRange(new Bar[] { statusBar });
		barManager.Controller = barAndDockingController;
		barManager.DockControls.Add(barDockControlTop);
		barManager.DockControls.Add(barDockControlBottom);
		barManager.DockControls.Add(barDockControlLeft);
		barManager.DockControls.Add(barDockControlRight);
		barManager.Form = this;
		barManager.MaxItemId = 0;
		barManager.StatusBar = statusBar;
		barManager.CreateCustomizationForm += new CreateCustomizationFormEventHandler(barManager_CreateCustomizationForm);
		barManager.CreateToolbar += new CreateToolbarEventHandler(barManager_CreateToolbar);
		barManager.ShortcutItemClick += new ShortcutItemClickEventHandler(barManager_ShortcutItemClick);

		statusBar.BarName = "StatusBar";
		statusBar.CanDockStyle = BarCanDockStyle.Bottom;
		statusBar.DockCol = 0;
		statusBar.DockRow = 0;
		statusBar.DockStyle = BarDockStyle.Bottom;
		statusBar.OptionsBar.AllowQuickCustomization = false;
		statusBar.OptionsBar.DisableClose = true;
		statusBar.OptionsBar.DisableCustomization = true;
		statusBar.OptionsBar.DrawDragBorder = false;
		statusBar.OptionsBar.DrawSizeGrip = true;
		statusBar.OptionsBar.Hidden = true;
		statusBar.OptionsBar.UseWholeRow = true;

		barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
		barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
		barAndDockingController.PaintStyleName = "Office2003";
		barAndDockingController.PropertiesBar.AllowLinkLighting = false;
		barAndDockingController.PropertiesBar.ScaleIcons = false;

		dockingOuterControl.Dock = DockStyle.Top;
		dockingOuterControl.Name = "dockingOuterControl";
		dockingOuterControl.Size = new Size(792, 0);
		dockingOuterControl.TabIndex = 4;

		dockingInnerControl.Dock = DockStyle.Fill;
		dockingInnerControl.Name = "dockingInnerControl";
		dockingInnerControl.Size = new Size(792, 573);
		dockingInnerControl.TabIndex = 5;

		backgroundControl.BackColor = SystemColors.ControlDark;
		backgroundControl.Dock = DockStyle.Fill;
		backgroundControl.Name = "backgroundControl";
		backgroundControl.TabIndex = 0;
		backgroundControl.Controls.AddRange(new Control[] {
			barDockControlLeft,
			barDockControlRight,
			barDockControlBottom,
			barDockControlTop,
			dockingInnerControl,
			dockingOuterControl });

		AutoScaleMode = AutoScaleMode.None;
		ClientSize = new Size(792, 573);
		Controls.AddRange(new Control[] { backgroundControl });
		MinimumSize = new Size(200, 200);
		Name = "MainForm";
		StartPosition = FormStartPosition.CenterScreen;
		((ISupportInitialize)barManager).EndInit();
		((ISupportInitialize)barAndDockingController).EndInit();
		ResumeLayout(false);
	}

	private void barManager_CreateCustomizationForm(object sender, CreateCustomizationFormEventArgs e)
	{
		// A new customization form is built for each request and bound to this form's bar manager.
		BarCustomizationForm customizationForm = new BarCustomizationForm();
		customizationForm.Init(barManager);
		e.CustomizationForm = customizationForm;
	}

	private void barManager_CreateToolbar(object sender, CreateToolbarEventArgs e)
	{
		// Keeps toolbars sorted by name once the form is shown, matching the sort done in OnLoad.
		if (Visible) barManager.Bars.Sort(new ObjectToStringComparer());
	}

	private void barManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
	{
		// Cancels all shortcut clicks that go through the bar manager.
		e.Cancel = true;
	}

	/// <summary>
	/// Exposes the Control property through the interface, so callers holding only IMainForm can
	/// check for a handle before using it.
	/// </summary>
	bool IMainForm.IsHandleCreated
	{
		get { return IsHandleCreated; }
	}
}
