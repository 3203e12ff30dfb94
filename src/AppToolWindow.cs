/*
 * Hosts a tool window in one of two modes, chosen by Linkable: as a Content in the docking
 * manager, or as a tab page in the document tab groups. The Content wraps an empty placeholder
 * control. EnsureControl creates the real hosted control from a module and puts it in the
 * placeholder, when the placeholder becomes visible, when HostedControl is read, or when a tab is
 * registered. Windows that share an Id are chained in creation order through previous/next links,
 * and Close unlinks them. ToolWindowDockingManager builds the docking context menu, which reads
 * and toggles Linkable and AutoHides on the active tool window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;

using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Utils;

using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using VisualStyle = Crownwood.DotNetMagic.Common.VisualStyle;

#region Service implementation
internal sealed class ToolWindowDockingManager : DockingManager
{
  public ToolWindowDockingManager(ContainerControl owner, VisualStyle visualStyle)
    : base(owner, visualStyle)
  {
    this.TextShowAll = StringsRes.DockingManager_ShowAll;
    this.TextHideAll = StringsRes.DockingManager_HideAll;
  }

  public override void OnShowContextMenu(ContentCollection cc, Point screenPos)
  {
    ContextMenuStrip ctxMenu = new ContextMenuStrip();
    // Builds a copy of Contents sorted by Order using insertion. The scan stops only at a strictly
    // larger Order, so equal Orders keep enumeration order. For example, Orders 3, 1, 3 give 1, 3,
    // 3.
    ContentCollection sortedCollection = new ContentCollection();
    foreach (Content content in Contents)
    {
      int cnt = sortedCollection.Count;
      int i = 0;
      for (; i < cnt; i++)
        if (content.Order < sortedCollection[i].Order)
          break;
      sortedCollection.Insert(i, content);
    }

    // Check marks come from the window that is active when the menu opens. Each handler reads the
    // active window again when clicked, so it acts on whatever is active at click time.
    AppToolWindow window = ServiceManager.Windows.ActiveWindow as AppToolWindow;

    ToolStripMenuItem menuItem = new ToolStripMenuItem(SR.AppWindowService_Hide, null, delegate(object sender, EventArgs e)
    {
      AppToolWindow target = ServiceManager.Windows.ActiveWindow as AppToolWindow;
      if (sender is ToolStripMenuItem && target != null)
        foreach (Content item in Contents)
          if (item == target.GetContent())
          {
            HideContent(item);
            break;
          }
    });
    ctxMenu.Items.Add(menuItem);

    // Dockable and Tabbed are opposite check marks over the same Linkable flag. Each handler
    // writes the flag only when it would change.
    menuItem = new ToolStripMenuItem(SR.AppWindowService_Dockable, null, delegate(object sender, EventArgs e)
    {
      AppToolWindow target = ServiceManager.Windows.ActiveWindow as AppToolWindow;
      if (sender is ToolStripMenuItem && target != null)
        if (!target.Linkable)
          target.Linkable = true;
    });
    if (window != null)
      menuItem.Checked = window.Linkable;
    ctxMenu.Items.Add(menuItem);

    menuItem = new ToolStripMenuItem(SR.AppWindowService_Tabbed, null, delegate(object sender, EventArgs e)
    {
      AppToolWindow target = ServiceManager.Windows.ActiveWindow as AppToolWindow;
      if (sender is ToolStripMenuItem && target != null)
        if (target.Linkable)
          target.Linkable = false;
    });
    if (window != null)
      menuItem.Checked = !window.Linkable;
    ctxMenu.Items.Add(menuItem);

    menuItem = new ToolStripMenuItem(SR.AppWindowService_AutoHide, null, delegate(object sender, EventArgs e)
    {
     AppToolWindow target = ServiceManager.Windows.ActiveWindow as AppToolWindow;
     if (sender is ToolStripMenuItem && target != null)
       target.AutoHides = !target.AutoHides;
    });
    if (window != null)
      menuItem.Checked = window.AutoHides;
    ctxMenu.Items.Add(menuItem);

    // The menu is shown only when the base handler returns true for this collection and menu.
    if (base.OnContextMenu(cc, ctxMenu))
      ctxMenu.Show(screenPos);
  }
}

/// <summary>
/// Each instance owns one docking Content whose Tag points back to it. In tabbed mode it also owns
/// a tab page from the base class, and it can create its hosted control lazily.
/// </summary>
internal sealed class AppToolWindow : AppWindowBase, IAppToolWindow
{
  private DockingManager m_docker;
  private Content m_content;
  private Control m_ctrl;
  private Image m_icon;
  private Guid m_id;
  /// <summary>
  /// Stays Empty for windows made by the constructor that takes no module id.
  /// </summary>
  private Guid m_moduleId = Guid.Empty;
  /// <summary>
  /// Links in a doubly linked chain of windows that share the same Id, ordered by creation.
  /// </summary>
  private AppToolWindow m_insertNext;
  private AppToolWindow m_insertPrev;
  /// <summary>
  /// Set once creating the hosted control has failed. EnsureControl never retries after that.
  /// </summary>
  private bool m_loadFailed;
  /// <summary>
  /// Guards EnsureControl against reentry while the module is creating the control.
  /// </summary>
  private bool m_isloading;
  /// <summary>
  /// True means the window lives in the docking manager. False means it is shown as a tab page in
  /// the document groups.
  /// </summary>
  private bool m_linkable = true;
  private bool m_isSuspended;
  private WindowVisibility m_defaultVisibility = WindowVisibility.None;
  /// <summary>
  /// The delegates are kept in fields so that Dispose can unsubscribe the same instances.
  /// </summary>
  private EventHandler HostedControl_Activated;
  private EventHandler HostedControl_FloatingSizeChanged;

  public AppToolWindow(AppWindowService service, Guid id, string fullName, Image icon)
    : base(service)
  {
    // When this is null, no Content is created, and the members guarded by m_docker do nothing.
    m_docker = (DockingManager)service.DockingManager;
    m_id = id;
    m_icon = icon;
    if (m_docker != null)
    {
      HostedControl_Activated = new EventHandler(HostedControl_Activated_EventHandler);
      HostedControl_FloatingSizeChanged = new EventHandler(HostedControl_FloatingSizeChanged_EventHandler);
      // The placeholder serves as the Content's control before the real control exists. Its focus
      // is forwarded to the hosted control, and becoming visible triggers creation of that
      // control.
      Control pseudoControl = new Control();
      pseudoControl.TabStop = false;
      pseudoControl.GotFocus += new EventHandler(PseudoControl_GotFocus);
      pseudoControl.VisibleChanged += new EventHandler(PseudoControl_VisibleChanged);
      m_content = new Content(m_docker, pseudoControl, fullName);
      m_content.PropertyChanged += new Content.PropChangeHandler(m_content_PropertyChanged);
      // The Id is formatted with braces and upper-cased, so windows with the same Id get the same
      // unique name.
      m_content.UniqueName = id.ToString("B").ToUpper();
      if (icon != null)
      {
        m_content.ImageList = service.ImageList;
        // The icon is appended to the shared image list, so its index is the last position, Count
        // - 1.
        service.ImageList.Images.Add(icon);
        m_content.ImageIndex = service.ImageList.Images.Count - 1;
      }

      m_docker.Contents.Add(m_content);
      // Lets code that holds only the Content find this window.
      m_content.Tag = this;
    }

    // If the service already holds a window with this Id, walk to the end of its chain and append
    // this one. Same-Id windows thus form a list in creation order.
    AppToolWindow prevCandidate = null;
    foreach (IWindow window in service)
    {
      if (window is IToolWindow && ((IToolWindow)window).Id == id)
      {
        prevCandidate = window as AppToolWindow;
        break;
      }
    }
    if (prevCandidate != null)
    {
      while (prevCandidate.m_insertNext != null)
        prevCandidate = prevCandidate.m_insertNext;
      prevCandidate.m_insertNext = this;
      m_insertPrev = prevCandidate;
    }
  }

  public AppToolWindow(AppWindowService service, Guid id, Guid moduleId, string fullName, Image icon)
    : this(service, id, fullName, icon)
  {
    m_moduleId = moduleId;
  }

  public override void Dispose()
  {
    // The hosted control is unhooked before it is disposed, so its events no longer reach this
    // window.
    UnsubscribeCaptionMouse();

    if (m_ctrl != null)
    {
      ((IToolWindowControl)m_ctrl).Window = null;
      ((IToolWindowControl)m_ctrl).Activated -= HostedControl_Activated;
      ((IToolWindowControl)m_ctrl).FloatingSizeChanged -= HostedControl_FloatingSizeChanged;
      m_ctrl.Dispose();
      m_ctrl = null;
    }

    if (m_icon != null)
    {
      m_icon.Dispose();
      m_icon = null;
    }

    m_docker = null;
    tabPage = null;
    m_id = Guid.Empty;
    m_content = null;
    GC.SuppressFinalize(this);
  }

  public override string Caption
  {
    get { return m_content.Title; }
    set { m_content.Title = value; }
  }

  public override bool Visible
  {
    get
    {
      // Visibility is read from the host in use: the Content in linkable mode, otherwise whether
      // the tab page has a parent tab control.
      if (Linkable)
        return m_content != null && m_content.Visible;
      else
        return tabPage != null && tabPage.Parent != null;
    }
    set
    {
      // Does nothing when the state already matches or when there is no docking manager.
      if (Visible != value && m_docker != null)
        if (Linkable)
          if (value)
            m_docker.ShowContent(m_content);
          else
            m_docker.HideContent(m_content);
        else
          if (value)
            RegisterTab();
          else
            UnregisterTab();
    }
  }

  public bool AutoHides
  {
    get
    {
      // Tabbed windows never auto-hide.
      if (Linkable)
        return m_content != null && m_content.IsAutoHidden;
      return false;
    }
    set
    {
      // ToggleContentAutoHide flips the state, so it is called only when the current state differs
      // from the requested one.
      if (m_content != null && Linkable && m_content.IsAutoHidden != value)
        m_docker.ToggleContentAutoHide(m_content);
    }
  }

  public Image Icon
  {
    get { return m_icon; }
  }

  public Guid Id
  {
    get { return m_id; }
  }

  public bool IsControlCreated
  {
    get { return m_ctrl != null; }
  }

  public bool IsFloating
  {
    get { return m_content != null && !m_content.IsDocked; }
    // The value is ignored, because floating is derived from the Content's docked state.
    set { }
  }

  /// <summary>
  /// Reading this may load the module and create the control. It returns null if creation failed.
  /// </summary>
  public Control HostedControl
  {
    get
    {
      EnsureControl();
      return m_ctrl;
    }
  }

  public bool GetIsSuspended()
  {
    return m_isSuspended;
  }

  public void SetIsSuspended(bool value)
  {
    m_isSuspended = value;
  }

  public bool Linkable
  {
    get { return m_linkable; }
    set
    {
      if (m_linkable != value && m_docker != null)
      {
        // Visibility and activation are captured before the switch and restored in the new host
        // after m_linkable changes. Visible and Activate both read m_linkable, so they must run
        // after it is set.
        bool visible = Visible;
        bool active = (this == appWindowService.ActiveWindow);
        if (m_linkable)
        {
          m_docker.Contents.Remove(m_content);
        }
        else
        {
          UnregisterTab();
          // RegisterTab set Fill for the tab page, so docking is reset before the control goes
          // back to the docking manager.
          m_content.Control.Dock = DockStyle.None;
          m_docker.Contents.Add(m_content);
        }
        m_linkable = value;
        if (visible)
          Visible = true;
        if (active)
          Activate();
      }
    }
  }

  public Guid GetModuleId()
  {
    return m_moduleId;
  }

  public string FullCaption
  {
    get { return m_content != null ? m_content.FullTitle : string.Empty; }
    set { if (m_content != null) m_content.FullTitle = value; }
  }

  internal Content GetContent()
  {
    return m_content;
  }

  public DockingManager GetDockingManager()
  {
    return m_docker;
  }

  public string UniqueName
  {
    get { return m_content != null ? m_content.UniqueName : string.Empty; }
  }

  public AppToolWindow GetPreviousWindow()
  {
    return m_insertPrev;
  }

  public AppToolWindow GetNextWindow()
  {
    return m_insertNext;
  }

  public WindowVisibility DefaultVisibility
  {
    get { return m_defaultVisibility; }
    set { m_defaultVisibility = value; }
  }

  /// <summary>
  /// Routes activation by mode. A linkable window is shown, its auto-hide panel is slid out, and it
  /// is brought to front and focused. A tabbed window gets its tab registered and uses the base tab
  /// activation. Activating the window that is already active only refreshes content focus.
  /// </summary>
  public override void Activate()
  {
    if (appWindowService.ActiveWindow != this)
    {
      if (this.Linkable)
      {
        Visible = true;
        if (Visible)
        {
          EnsureContentAutoHideShown(true);
          m_content.BringToFront();
          EnsureContentActivated();
          appWindowService.ActiveWindow = this;
        }
        else
          appWindowService.ActiveWindow = null;//no tool window can be activated (this might happen during unloading when app ends)
      }
      else
      {
        if (!Visible)
          RegisterTab();
        if (Visible)
          base.Activate();
      }
    }
    else
      EnsureContentActivated();
  }

  public override void ShowNoActivate()
  {
    // When the window is auto-hidden, a hover over its stub is simulated instead. Otherwise the
    // base method activates the window and then restores the native focus.
    if (!EnsureContentAutoHideShown(false))
      base.ShowNoActivate();
  }

  public override void Close()
  {
    // The tab is torn down first. The window is removed from the service only when it belongs to a
    // same-Id chain, after splicing itself out of that chain. A lone window stays registered.
    this.UnregisterTab();
    if (m_insertPrev != null || m_insertNext != null)
    {
      if (m_insertPrev != null)
        m_insertPrev.m_insertNext = m_insertNext;
      if (m_insertNext != null)
        m_insertNext.m_insertPrev = m_insertPrev;
      appWindowService.Remove(this);
    }
    if (m_ctrl != null)
      ((IToolWindowControl)m_ctrl).OnToolWindowClosed();
  }

  /// <summary>
  /// Unlike the Linkable setter, this does not restore visibility or activation. The Content is
  /// re-added hidden, with the manager's visible events suppressed around the add.
  /// </summary>
  public void EnableLinking()
  {
    if (m_linkable)
      return;
    UnregisterTab();
    m_linkable = true;
    m_content.Control.Dock = DockStyle.None;
    m_content.Visible = false;
    m_docker.SurpressVisibleEvents += 1;
    m_docker.Contents.Add(m_content);
    m_docker.SurpressVisibleEvents -= 1;
  }

  public void DisableLinking()
  {
    if (!m_linkable)
      return;
    // The counter is raised and lowered rather than set, so any suppression already in effect
    // stays in effect.
    m_docker.SurpressVisibleEvents += 1;
    UnregisterTab();
    m_docker.Contents.Remove(m_content);
    m_docker.SurpressVisibleEvents -= 1;
    m_linkable = false;
  }

  /// <summary>
  /// In linkable mode this hides the Content in the dock. In tabbed mode it detaches the control
  /// from the page, removes the page, and then reports the window as hidden.
  /// </summary>
  private void UnregisterTab()
  {
    if (m_linkable)
    {
      m_docker.HideContent(m_content);
    }
    else
    {
      if (!Visible)
        return;
      if (m_ctrl != null)
        tabPage.Controls.Remove(m_content.Control);
      RemoveTabPage();
      appWindowService.FireWindowHidden(this);
    }
  }

  /// <summary>
  /// The tab page is created once and reused on later registrations. Caption mouse handling is
  /// subscribed only at creation, so it is never added twice.
  /// </summary>
  private void RegisterTab()
  {
    if (tabPage == null)
    {
      tabPage = new TabPage(m_content.FullTitle);
      tabPage.Tag = this;
      tabPage.ImageList = m_content.ImageList;
      tabPage.ImageIndex = m_content.ImageIndex;
      SubscribeCaptionMouse();
    }

    // The control may be created here, so the placeholder holds the real control before it is
    // added to the tab.
    EnsureControl();
    tabPage.Controls.Add(m_content.Control);
    m_content.Control.Visible = true;
    m_content.Control.Dock = DockStyle.Fill;
    m_content.Control.Refresh();

    // insert the tab at the start of the collection
    GetTabbedGroups().ActiveLeaf.TabPages.Insert(0, tabPage);
    GetTabbedGroups().Visible = true;
  }

  /// <summary>
  /// Creates the hosted control at most once. m_isloading blocks reentry from events raised during
  /// creation. Any failure is reported and sets m_loadFailed, and later calls then return at once.
  /// A created control is wired to this window and filled into the placeholder.
  /// </summary>
  private void EnsureControl()
  {
    if (m_ctrl == null && !m_loadFailed)
    {
      if (m_isloading)
        return;
      m_isloading = true;
      try
      {
        if (m_moduleId != Guid.Empty)
        {
          IModule module = ServiceManager.Modules.LoadModule(m_moduleId);
          // A null module aborts through the catch below, which marks the load as failed.
          if (module == null)
            throw new OperationAbortedException();
          m_ctrl = (Control)module.CreateToolWindowControl(m_id);
          if (m_ctrl == null)
            throw new DbToolsException(string.Format("Failed to initialize tool window \"{0}\".", Caption));
        }
        m_ctrl.TabStop = true;
        ((IToolWindowControl)m_ctrl).Window = this;
        ((IToolWindowControl)m_ctrl).Activated += HostedControl_Activated;
        ((IToolWindowControl)m_ctrl).FloatingSizeChanged += HostedControl_FloatingSizeChanged;
        m_ctrl.Dock = DockStyle.Fill;

        // For example, a control named Output gives a placeholder named ccOutput.
        m_content.Control.Name = "cc" + m_ctrl.Name;
        m_content.Control.Controls.Add(m_ctrl);
      }
      catch (Exception e)
      {
        ServiceManager.HandleException(this, e);
        m_loadFailed = true;
      }
      finally
      {
        m_isloading = false;
      }
    }
  }

  private void EnsureContentActivated()
  {
    // A docked Content is focused through the first detail of its parent window. A tabbed window
    // is registered if needed and then activated as a tab. A linkable Content with no parent
    // window gets nothing here.
    if (m_content.ParentWindowContent != null)
    {
      m_content.ParentWindowContent.WindowDetailGotFocus(m_content.ParentWindowContent.WindowDetails[0]);
    }
    else if (!Linkable)
    {
      if (!Visible)
        RegisterTab();
      base.Activate();
    }
  }


  private void PseudoControl_GotFocus(object sender, EventArgs e)
  {
    // Focus that lands on the placeholder is forwarded to the hosted control once that control has
    // a handle.
    if ((m_ctrl != null) && m_ctrl.IsHandleCreated)
    {
      m_ctrl.Focus();
    }
  }

  //IToolWindowControl is not created when the content is hidden so we need to start loading it
  //as soon as the content becomes visible
  private void PseudoControl_VisibleChanged(object sender, EventArgs e)
  {
    // Creation is skipped while a layout is loading or while the service is unloading.
    if (!AppLayoutManager.IsLoading && (sender as Control).Visible && !appWindowService.Unloading)
    {
      this.EnsureControl();
    }
  }

  private void HostedControl_Activated_EventHandler(object sender, EventArgs e)
  {
    // Activation coming from the hosted control is mirrored into the host only when this window is
    // not already the active one.
    if (appWindowService.ActiveWindow != this)
      EnsureContentActivated();
  }

  private void HostedControl_FloatingSizeChanged_EventHandler(object sender, EventArgs e)
  {
    IToolWindowControl ctrl = sender as IToolWindowControl;
    if (ctrl != null)
    {
      // An empty size is ignored, so only real sizes are stored in the service.
      if (ctrl.FloatingSize == Size.Empty)
        return;
      appWindowService.SetFloatingSize(this, ctrl.FloatingSize);
    }
  }

  private bool EnsureContentAutoHideShown(bool useClick)
  {
    // Returns false when the window is not auto-hidden or when its stub or page cannot be found.
    // Otherwise it simulates a click or a hover on that page in the auto-hide panel and returns
    // true.
    if (!AutoHides || m_content == null || m_content.AutoHidePanel == null)
      return false;
    TabStub tabStub = m_content.AutoHidePanel.TabStubForContent(m_content);
    TabPage tabPage = m_content.AutoHidePanel.TabPageForContent(m_content);
    if (tabStub == null || tabPage == null)
      return false;
    if (useClick)
      m_content.AutoHidePanel.OnPageClicked(tabStub, tabStub.TabPages.IndexOf(tabPage));
    else
      m_content.AutoHidePanel.OnPageOver(tabStub, tabStub.TabPages.IndexOf(tabPage));
    return true;
  }

  private void m_content_PropertyChanged(Content sender, Content.Property prop)
  {
    // Only title changes of a tabbed window are handled. The tab gets a shortened title, and the
    // full title becomes the caption and the tooltip. The main form caption is then refreshed.
    if (tabPage != null && prop == Content.Property.FullTitle)
    {
      tabPage.Title = MiscUtils.GetShortCaption(sender.FullTitle, GetTabbedGroups());
      Caption = sender.FullTitle;
      tabPage.ToolTip = sender.FullTitle;
      appWindowService.MainForm.UpdateCaption();
    }
  }

}
#endregion
