/*
 * Presents one document as a tab page in the active tabbed group, with the document's visible
 * views held in a DocumentPanel. The constructor links the document back to this window, fills the
 * panel and inserts the tab first in the group. After that, the document drives the window through
 * OnViewOpen, CloseView, OnDocumentStateChanged and OnDocumentClosed. Closing from the window goes
 * through the document service rather than removing the tab directly, and Dispose releases the
 * panel and the tab and drops the document reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Utils;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

#region DocumentWindow

internal sealed class DocumentWindow : AppWindowBase, IDocumentWindow
{
    private DocumentPanel panel;
    private IDocument document;

    #region Constructors

    /// <summary>
    /// Initialize a new instance of the <see cref="DocumentWindow"/> class.
    /// </summary>
    public DocumentWindow(AppWindowService environment, IDocument document)
        : base(environment)
    {
        this.document = document;
        // The document keeps a back reference to its window; the window list dialog reads
        // doc.Window.Caption through it after saving.
        document.Window = this;

        tabPage = new TabPage();
        SubscribeCaptionMouse();
        // Must follow the tab page creation because it writes the tab's title and tooltip.
        OnDocumentStateChanged();
        tabPage.Tag = this;

        panel = new DocumentPanel(document);
        panel.TabStop = true;

        gone = new EventHandler(this.OnDocumentGotFocus);

        // Views that are hidden or have no control are left out, and ActiveView opens them later
        // on demand; the view named by InitialView becomes active.
        foreach (IDocumentView view in document.Views)
        {
            if (!view.Visible || view.Control == null)
                continue;
            panel.AddView(view);
            if (document.InitialView == view.Name)
                panel.ActiveView = view;
        }

        tabPage.Controls.Add(panel);

        if (document.ImageId >= 0)
            tabPage.Image = ServiceManager.Images.GetImage(document.ImageId);

        TabControl tabControl = GetTabbedGroups().ActiveLeaf.TabControl;

        // Page selection is turned off while the first tab goes into an empty control, and it is
        // switched back on afterwards in every case.
        if (tabControl.TabPages.Count == 0)
            tabControl.EnableSelectPage = false;
        // Index 0 puts the new document's tab first in the active leaf.
        GetTabbedGroups().ActiveLeaf.TabPages.Insert(0, tabPage);
        if (!tabControl.EnableSelectPage)
            tabControl.EnableSelectPage = true;
    }

    #endregion

    #region Software Architecture

    #region Dispoze

    /// <summary>
    /// Releases the resources of the window.
    /// </summary>
    public override void Dispose()
    {
        // Caption mouse subscriptions are removed before the tab page and panel are disposed.
        UnsubscribeCaptionMouse();

        panel.Dispose();
        tabPage.Dispose();

        // Clearing the document makes Document return null afterwards; the window list uses this
        // to decide which closed windows to drop from its rows.
        document = null;
        panel = null;

        tabPage = null;

        GC.SuppressFinalize(this);
    }
    #endregion

    #endregion

    #region Properties

    #region Document

    /// <summary>
    /// Gets current window document.
    /// </summary>
    public IDocument Document
    {
        get
        {
            return document;
        }
    }

    #endregion

    #region ActiveView

    /// <summary>
    /// Gets or sets the currently active view within the window.
    /// </summary>
    public IDocumentView ActiveView
    {
        get { return panel.ActiveView; }
        set
        {
            // Hidden views are not in the panel, so the document opens them before the switch;
            // assigning the current view again does nothing.
            if (panel.ActiveView != value)
            {
                if (!value.Visible)
                    document.OpenView(value);

                panel.ActiveView = value;
            }
        }
    }
    #endregion

    #region Visible

    public override bool Visible
    {
        get
        {
            return tabPage.Visible;
        }
        set
        {
            tabPage.Visible = value;
        }
    }
    #endregion

    #region Caption

    /// <summary>
    /// Gets or sets the label of the window.
    /// </summary>
    public override string Caption
    {
        get { return tabPage.Title; }
        // Assignments are ignored; the title always comes from the document in
        // OnDocumentStateChanged.
        set { }
    }
    #endregion

    #region Hierarchy

    public IHierarchy Hierarchy
    {
        get { return document.Hierarchy; }
    }
    #endregion

    #region Item

    public INode Item
    {
        get { return document.Item; }
    }
    #endregion

    #endregion

    #region Methods

    #region OnViewOpen

    public void OnViewOpen(IDocumentView view)
    {
        // Keeps the panel in step when the document opens a view after construction.
        panel.AddView(view);
    }
    #endregion

    #region OnViewClose

    public void CloseView(IDocumentView view)
    {
        panel.RemoveView(view);
    }
    #endregion

    #region OnDocumentStateChanged

    public void OnDocumentStateChanged()
    {
        // The name is shortened for the tab groups control, then a modified document gets a
        // trailing asterisk, so Query1 becomes Query1*.
        string shortCaption = MiscUtils.GetShortCaption(document.Name, (Control)GetTabbedGroups());
        if (document.Modified)
            shortCaption += '*';
        tabPage.Title = FileUtils.DuplicateMnemonicChar(shortCaption);
        // File-backed documents show their moniker as the tooltip, with the read-only label added
        // when read-only; other documents show their name.
        if (document is IPersistFileFormat)
            tabPage.ToolTip = document.Moniker + (document.ReadOnly ? " " + SR.CaptionReadOnly : string.Empty);
        else
            tabPage.ToolTip = document.Name;
        // The main form caption is refreshed after every change to the tab's title.
        appWindowService.MainForm.UpdateCaption();
    }
    #endregion

    #region OnDocumentClosed

    /// <summary>
    /// Closes the window and removes relevant data from the environment's stack.
    /// </summary>
    public void OnDocumentClosed()
    {
        // The active view's command bar context is turned off before the tab is removed, while
        // ActiveView can still be read from the panel.
        if (ActiveView != null)
        {
            ServiceManager.CommandBars.SetUIContextActive(ActiveView.CommandBarContext, false);
        }

        RemoveTabPage();
        appWindowService.Remove(this);

        // When a tool window has focus and this was the active document, the first document window
        // found in the window stack supplies the new active document.
        if (appWindowService.ActiveWindow is IToolWindow && Document == ServiceManager.Documents.ActiveDocument)
        {
            foreach (IWindow window in appWindowService.WindowStack)
            {
                if (window is IDocumentWindow)
                {
                    IDocument document = ((IDocumentWindow)window).Document;
                    ServiceManager.Documents.ActiveDocument = document;
                    break;
                }
            }
        }
    }
    #endregion

    #region Close

    /// <summary>
    /// Closes current window.
    /// </summary>
    public override void Close()
    {
        // Goes through the document service with SaveOptions.None instead of removing the tab
        // here, so closing follows the document's own close path.
        ServiceManager.Documents.CloseDocuments(new IDocument[] { document }, SaveOptions.None);
    }
    #endregion

    #region OnDocumentGotFocus

    private EventHandler gone;

    private void OnDocumentGotFocus(object sender, EventArgs e)
    {
        // Activates only when another window is active, avoiding a redundant activation on each
        // focus event.
        if (appWindowService.ActiveWindow != this)
            Activate();
    }
    #endregion

    #endregion
    }
#endregion
