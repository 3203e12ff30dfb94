/*
 * Provides the shared tab-page behaviour of application windows shown in the document tab groups:
 * finding and selecting a window's tab, moving focus into it, removing it, and closing it on a
 * middle click. Subclasses implement Caption, Visible, Close and Dispose and create the protected
 * tabPage, which this base reads when activating or removing. The tab groups come from the
 * service's DocumentManager and are cached on first use. Two helpers write private
 * ContainerControl fields by reflection, and their errors are only traced.
 */
using System;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using Devart.SytaTor;
using Devart.SytaTor.App;
using JallaRel.Common;

using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;

internal abstract class AppWindowBase : IWindow
{
  private object m_selectedObject;
  private IHelpContext m_helpContext;
  private TabbedGroups m_tabs;
  protected TabPage tabPage;
  protected AppWindowService appWindowService;

  public AppWindowBase(AppWindowService service)
  {
    appWindowService = service;
  }

  #region IWindow impl
  public abstract string Caption { get; set; }
  public abstract bool Visible { get; set; }
  public abstract void Close();
  public abstract void Dispose();

  public IHelpContext HelpContext
  {
    get { return m_helpContext; }
    set { m_helpContext = value; }
  }

  public object SelectedObject
  {
    get { return m_selectedObject; }
    set
    {
      // The property browser is refreshed only when the selected reference actually changes.
      if (m_selectedObject != value)
      {
        m_selectedObject = value;
        ServiceManager.PropertyBrowser.UpdateSelectedObject();
      }
    }
  }

  #endregion

  protected TabbedGroups GetTabbedGroups()
  {
    // Cached after the first call. The cast requires DocumentManager to be a TabbedGroups.
    if (m_tabs == null)
      m_tabs = (TabbedGroups)appWindowService.DocumentManager;
    return m_tabs;
  }

  public virtual void Activate()
  {
    // Taken before the selection changes, so the active-window notification fires only when a
    // different tab was active.
    bool firstTime = GetTabbedGroups().ActiveTabPage != tabPage;
    TabGroupLeaf leaf = GetTabbedGroups().FirstLeaf();
    // Walks the leaves from the first one until it finds the leaf whose tab control holds tabPage.
    // tabPage must already be hosted in one of the leaves.
    while (leaf.TabControl != tabPage.Parent)
    {
      leaf = GetTabbedGroups().NextLeaf(leaf);
    }

    GetTabbedGroups().ActiveLeaf = leaf;
    leaf.TabControl.SelectedTab = tabPage;
    // When the leaf holds a single page, that page is also written into its container's active and
    // focused control fields.
    if (leaf.TabPages.Count == 1)
      SetActiveControl(tabPage);

    UnsafeNativeMethods.SetFocus(tabPage.Handle);

    //In some cases, the TabPages collection is simply recreated and AttachControl method exits before the UniConTabPageView was replaced by TabPage.
    //To avoid this problem, call the AttachControl method of the tab control once again.
    if (leaf.TabPages.Count == 1)
      leaf.TabControl.ActivatePage(tabPage, tabPage, true);

    // Moves focus to the next tab-stop control inside the page, searching forward, including
    // nested children, without wrapping.
    tabPage.SelectNextControl(tabPage, true, true, true, false);

    if (firstTime)
      appWindowService.AppWindowService_ActiveWindowChanged(tabPage.Parent, EventArgs.Empty);
    appWindowService.ActiveWindow = this;
  }

  /// <summary>
  /// Clears the external active control reference from the current form
  /// </summary>
  private void ClearActiveControlRef()
  {
    try
    {
      System.Reflection.FieldInfo[] fieldInfos = typeof(System.Windows.Forms.ContainerControl).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
      if (fieldInfos == null)
        return;
      // Only the form's unvalidated and focused control fields are nulled, and only when they hold
      // a control.
      ContainerControl form = GetTabbedGroups().FindForm();
      foreach (System.Reflection.FieldInfo fieldInfo in fieldInfos)
      {
        if ((fieldInfo.Name == "unvalidatedControl") || (fieldInfo.Name == "focusedControl"))
        {
          System.Windows.Forms.Control ins = fieldInfo.GetValue(form) as System.Windows.Forms.Control;
          if (ins != null)
            fieldInfo.SetValue(form, null);
        }
      }
    }
    catch(Exception e)
    {
      ServiceManager.TraceException(this, e);
    }

  }

  /// <summary>
  /// Sets the given active control
  /// </summary>
  /// <param name="activeControl">A control to make active</param>
  private void SetActiveControl(System.Windows.Forms.Control activeControl)
  {
    try
    {
      System.Reflection.FieldInfo[] fieldInfos = typeof(System.Windows.Forms.ContainerControl).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
      if (fieldInfos == null)
        return;

      // The fields are written on the container returned by GetContainerControl, which may differ
      // from the top-level form.
      ContainerControl form = activeControl.GetContainerControl() as ContainerControl;
      if (form == null)
        return;

      foreach (System.Reflection.FieldInfo fieldInfo in fieldInfos)
      {
        if ((fieldInfo.Name == "activeControl") || (fieldInfo.Name == "focusedControl"))
        {
          System.Windows.Forms.Control ins = fieldInfo.GetValue(form) as System.Windows.Forms.Control;
          fieldInfo.SetValue(form, activeControl);
        }
      }
    }
    catch(Exception e)
    {
      ServiceManager.TraceException(this, e);
    }

  }

  protected void RemoveTabPage()
  {
    // Steps run in this order: remove the page, clear the active window if it was this one, hide
    // the groups when the active leaf is empty, announce the close, then clear stale focus
    // references.
    if (tabPage != null)
      ((TabControl)tabPage.Parent).TabPages.Remove(tabPage);

    if (appWindowService.ActiveWindow == this)
      appWindowService.ActiveWindow = null;

    TabGroupLeaf parentLeaf = null;
    if (GetTabbedGroups().ActiveLeaf != null)
      parentLeaf = GetTabbedGroups().ActiveLeaf;
    TabControl parentTab = null;
    if (parentLeaf != null)
      parentTab = parentLeaf.TabControl;
    if (parentTab != null && parentTab.TabPages.Count == 0)
      GetTabbedGroups().Visible = false;

    if (tabPage != null)
      appWindowService.FireWindowClosed(tabPage.Tag as IWindow);
    
    ClearActiveControlRef();
  }

  public virtual void ShowNoActivate()
  {
    // Native focus is saved and restored around Activate, so the window comes up while keyboard
    // focus stays where it was.
    IntPtr focused = UnsafeNativeMethods.GetFocus();
    Activate();
    UnsafeNativeMethods.SetFocus(focused);
  }

  protected void SubscribeCaptionMouse()
  {
    if (tabPage != null)
      tabPage.CaptionMouseUp += new MouseEventHandler(m_tab_CaptionMouseUp);
  }
  protected void UnsubscribeCaptionMouse()
  {
    if (tabPage != null)
      tabPage.CaptionMouseUp -= new MouseEventHandler(m_tab_CaptionMouseUp);
  }

  void m_tab_CaptionMouseUp(object sender, MouseEventArgs e)
  {
    // A middle click on the caption closes the window only when it is the active one, using the
    // standard close-document command.
    if (e.Button == MouseButtons.Middle && ServiceManager.Windows.ActiveWindow == this)
      ServiceManager.Commands.InvokeCommand("CloseDocumentWindow", "Standard", null);
  }
}
