/*
 * Hosts a tool window that shows code template hierarchies in a tree, with a toolbar and an
 * optional read-only preview of the selected template below a splitter. The constructor fetches
 * the template service, builds the layout, creates the preview editor and picks the hierarchy to
 * show. With several hierarchies, a provider combo box switches between them, and document
 * activation drives the combo box. Tree selection changes and NodeChanged events from the
 * subscribed hierarchy feed UpdateButtons and UpdatePreview. The preview height is held as a ratio
 * of the panel in 1/65536 units, shared by ShowPreview, HidePreview, the splitter handlers and the
 * deferred resize, and kept in the options under CodeTemplates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Devart.SytaTor;
using Devart.SytaTor.CodeTemplates;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

/// <summary>
/// Control with code templates hierarchy.
/// </summary>
sealed class CodeTemplatesControl : ToolWindowControl {
    private IContainer components;
    private HierarchyControl hierarchyControl;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private Bar toolBar;
    private BarButtonItem btRefresh;
    private BarButtonItem btDelete;
    private BarButtonItem btNewFolder;
    private BarButtonItem btPreview;
    private BarManager barManager;
    private BarAndDockingController barAndDockingController;
    private BarEditItem editHierarchy;
    /// <summary>
    /// Looked up by provider Guid through its indexer; GetHierarchyList supplies every hierarchy
    /// for the combo box and the one-hierarchy case.
    /// </summary>
    private CodeTemplateService _templates;
    private Panel pnArea;
    private Splitter splitter;
    private Control previewControl;
    private Label lblPreview;
    private ITextEditor previewEditor;
    /// <summary>
    /// Last node handled by hierarchyControl_SelectionChanged, compared with the new selection so
    /// repeats are skipped.
    /// </summary>
    private INode selectedNode;
    /// <summary>
    /// True while the constructor runs; it mutes selection handling and holds back the first-resize
    /// layout in OnResize.
    /// </summary>
    private bool initializing;
    private bool showPreview;
    /// <summary>
    /// Preview size as a fraction of pnArea height in 1/65536 units; set by the first resize,
    /// HidePreview and SplitterMoved.
    /// </summary>
    private int previewRatio;
    /// <summary>
    /// Set by SubscribeHierarchy so the next UpdatePreview creates a language source for the
    /// current provider.
    /// </summary>
    private bool resetSource;
    /// <summary>
    /// Stays null unless the constructor finds more than one hierarchy.
    /// </summary>
    private RepositoryItemComboBox providerComboBox;
    private bool firstResize = true;
    /// <summary>
    /// False only while UpdatePreview is running.
    /// </summary>
    private bool canUpdatePreview = true;

    /// <summary>
    /// The preview editor is created only after InitializeComponent, because it is parented to
    /// previewControl. SubscribeHierarchy runs before the combo box value is set, so with several
    /// hierarchies CurrentProvider reads an EditValue that has not yet been assigned here.
    /// </summary>
    public CodeTemplatesControl() {
        int traceId = Tracer.Enter("CodeTemplatesControl");
        initializing = true;
        // Cast to the concrete type, so a registered service of another type throws
        // InvalidCastException here.
        _templates = (CodeTemplateService)ServiceManager.GetService(typeof(ICodeTemplateManager));
        InitializeComponent();
        lblPreview.Text = CodeTemplatesSR.CodeTemplateManager_lblPreviewText;
        btPreview.Hint = CodeTemplatesSR.CodeTemplateManager_btPreviewHint;
        editHierarchy.Hint = CodeTemplatesSR.CodeTemplateManager_edChooseProviderHint;
        btRefresh.Hint = CodeTemplatesSR.CodeTemplateManager_btRefreshHint;
        btDelete.Hint = CodeTemplatesSR.CodeTemplateManager_btDeleteHint;
        btNewFolder.Hint = CodeTemplatesSR.CodeTemplateManager_btNewFolderHint;
        base.HelpKeyword = CommonHelpKeywords.CodeTemplates;
        VisualStyle style = ServiceManager.Windows.Style;
        // Bar painting follows the host's visual style, while the look and feel is fixed to
        // Style3D instead of the application default.
        barAndDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(style);
        barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
        barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
        MiscUtils.SetToolWindowControlLayout(this, pnArea);
        // A separate in-place SQL editor instance with undo and outlining off, docked to fill
        // previewControl above lblPreview.
        previewEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
        previewEditor.ReadOnly = true;
        ((IPropertyProvider)previewEditor).SetProperty("AllowUndo", false);
        ((IPropertyProvider)previewEditor).SetProperty("AllowOutlining", false);
        ((Control)previewEditor).Dock = DockStyle.Fill;
        ((Control)previewEditor).Parent = previewControl;
        SubscribeHierarchy();
        // With several providers a combo box is added to choose one. With exactly one, that
        // hierarchy is shown directly. With none, the tree stays empty.
        if (_templates.GetHierarchyList().Count > 1) {
            providerComboBox = new RepositoryItemComboBox();
            providerComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Index 3 places the combo box after Refresh, Delete and New Folder and before
            // Preview.
            barManager.Items.Insert(3, editHierarchy);
            barManager.RepositoryItems.Add(providerComboBox);
            toolBar.LinksPersistInfo.Insert(3, new LinkPersistInfo(editHierarchy));
            editHierarchy.Edit = providerComboBox;
            editHierarchy.EditValueChanged += new EventHandler(editHierarchy_EditValueChanged);
            // Setting EditValue raises EditValueChanged, which already adds the hierarchy;
            // AddHierarchy ignores the repeat.
            editHierarchy.EditValue = ResolveHierarchy;
            hierarchyControl.AddHierarchy((IHierarchy)editHierarchy.EditValue);
            // Subscribed only when there are several hierarchies, since only then is there a
            // choice to follow.
            ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(Documents_DocumentActivated);
            // Items are filled after the initial value is set, so the selection does not rely on
            // the item list.
            foreach (CodeTemplateHierarchy hierarchy in _templates.GetHierarchyList())
                providerComboBox.Items.Add(hierarchy);
        }
        else if (_templates.GetHierarchyList().Count == 1)
            hierarchyControl.AddHierarchy((IHierarchy)_templates.GetHierarchyList()[0]);

        barManager.Images = ServiceManager.Images.ImageList;
        btRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(207);
        btDelete.ImageIndex = ServiceManager.Images.GetImageIndex(209);
        btNewFolder.ImageIndex = ServiceManager.Images.GetImageIndex(128);
        btPreview.ImageIndex = ServiceManager.Images.GetImageIndex(426);
        // Refresh and New Folder need an existing root collection, and Delete needs a selection;
        // otherwise they keep the disabled state from InitializeComponent.
        if (CurrentHierarchy != null) {
            if (CurrentHierarchy.RootTemplateCollection.Exists) {
                btNewFolder.Enabled = true;
                btRefresh.Enabled = true;
            }
            if (hierarchyControl.SelectedNodes.Count > 0)
                btDelete.Enabled = true;
        }
        // Until this point, selection changes are ignored by hierarchyControl_SelectionChanged.
        initializing = false;
        Tracer.Leave(traceId);
    }

    /// <summary>
    /// barManager is disposed and nulled explicitly because it was created without the components
    /// container. barAndDockingController was created with it, so components.Dispose covers it.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if (barManager != null) {
                barManager.Dispose();
                barManager = null;
            }
            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Looks the hierarchy up again by the provider's Guid. The as cast yields null if that entry
    /// is not a CodeTemplateHierarchy.
    /// </summary>
    public CodeTemplateHierarchy CurrentHierarchy {
        get {
            var provider = this.CurrentProvider;
            if (provider != null)
                return _templates[provider.Guid] as CodeTemplateHierarchy;
            else
                return null;
        }
    }
    public override string ShortcutContext {
        get {
            return "CodeTemplates";
        }
    }
    /// <summary>
    /// Null when no hierarchies exist, or when the combo box value is empty or not a
    /// CodeTemplateHierarchy.
    /// </summary>
    public IDatabaseProvider CurrentProvider {
        get {
            CodeTemplateHierarchy hierarchy = null;
            // A single hierarchy is used regardless of the combo box, which exists only when there
            // are several.
            if (_templates.GetHierarchyList().Count == 1)
                hierarchy = (CodeTemplateHierarchy)_templates.GetHierarchyList()[0];
            else if (_templates.GetHierarchyList().Count > 0)
                hierarchy = editHierarchy.EditValue as CodeTemplateHierarchy;

            if (hierarchy != null)
                return hierarchy.Provider;

            return null;
        }
    }
    /// <summary>
    /// Provider priority is the active document's connection, then the current connection, then the
    /// first registered provider. The result is null when none is found.
    /// </summary>
    public ICodeTemplateHierarchy ResolveHierarchy {
        get {
            Guid guidProvider = Guid.Empty;

            // An IConnectable active document always decides, even if its Provider is Guid.Empty;
            // in that case the result is null and the current connection is never consulted.
            IConnectable connectable = ServiceManager.Documents.ActiveDocument as IConnectable;
            if (connectable != null)
                guidProvider = connectable.Provider;
            else {
                IDataConnection active = ServiceManager.Connections.CurrentConnection;

                if (active != null)
                    guidProvider = active.Provider;
                else if (ServiceManager.Providers.Count > 0)
                    guidProvider = ServiceManager.Providers[0].Guid;
            }

            if (guidProvider == Guid.Empty)
                return null;

            return _templates[guidProvider];
        }
    }
    public bool IsPreviewShown {
        get { return showPreview; }
    }

    /// <summary>
    /// Both the toolbar button and a splitter double-click come through here.
    /// </summary>
    internal void TogglePreview() {
        if (showPreview) {
            HidePreview();
            return;
        }
        ShowPreview();
    }

    protected override void OnResize(EventArgs e) {
        base.OnResize(e);
        // The panel height is only meaningful once the control is hosted and laid out, so the
        // saved layout is applied on the first resize after that.
        if (firstResize && !initializing && Window != null) {
            firstResize = false;
            // The stored value is -1 when never saved, 0 when the preview was hidden, and
            // otherwise the size ratio in 1/65536 units.
            previewRatio = (int)ServiceManager.Options.GetValue("CodeTemplates", "ShowTemplatePreview");
            // A negative value means the ratio was never saved. The default of 21845 is about a
            // third of the panel height.
            if (previewRatio < 0)
                previewRatio = 21845;
            // Set to the opposite of the wanted state because TogglePreview flips it.
            showPreview = previewRatio == 0;
            // With ratio 0, showPreview becomes true, so the toggle hides the pane. With any
            // positive ratio it becomes false, so the toggle shows the pane at that ratio.
            TogglePreview();
        }
    }

    private void ShowPreview() {
        showPreview = true;
        splitter.Visible = true;
        previewControl.Visible = true;
        // Inverse of the stored ratio: position = height * (ratio + 1) / 65536 minus half the
        // splitter height. With height 400, splitter 4 and ratio 21845: (400 * 21846 - 131072) >>
        // 16 = 131 pixels.
        splitter.SplitPosition = pnArea.Height * (previewRatio + 1) - (splitter.Height << 15) >> 16;
        // UpdatePreview returns early unless showPreview is true, so the flag has to be set first,
        // as above.
        UpdatePreview();
        btPreview.Down = true;
        // Puts the label at the bottom of previewControl's z-order so the editor covers it
        // whenever it is visible.
        lblPreview.SendToBack();
    }

    private void HidePreview() {
        showPreview = false;
        // The preview height plus half the splitter, as a fraction of the panel in units of
        // 1/65536. Computed before the splitter is zeroed so the next ShowPreview restores the
        // same size.
        previewRatio = ((splitter.SplitPosition << 1) + splitter.Height << 15) / pnArea.Height;
        previewControl.Visible = false;
        splitter.Visible = false;
        splitter.SplitPosition = 0;
        btPreview.Down = false;
        // A stored 0 means the preview was hidden, so the next session starts with it hidden.
        ServiceManager.Options.SetValue("CodeTemplates", "ShowTemplatePreview", 0);
    }

    /// <summary>
    /// Does nothing when no provider resolves, leaving resetSource unchanged.
    /// </summary>
    private void SubscribeHierarchy() {
        if (CurrentProvider != null) {
            resetSource = true;
            CurrentHierarchy.NodeChanged += new NodeEventHandler(hierarchy_NodeChanged);
        }
    }

    private void UpdatePreview() {
        if (!showPreview)
            return;
        if (!canUpdatePreview)
            return;
        // Guards against re-entry, since filling the editor can raise events that call back into
        // this method; the finally always clears it.
        canUpdatePreview = false;
        try {
            previewEditor.Text = string.Empty;
            // A folder or an empty selection is not a CodeTemplateNode, so it falls to the last
            // branch, which restores the default label text.
            CodeTemplateNode node = hierarchyControl.GetSelectedNode() as CodeTemplateNode;
            if (node != null && node.Template != null) {
                if (node.CheckValid()) {
                    // The language source is created once after each hierarchy subscription, not
                    // on every selection change.
                    if (resetSource) {
                        resetSource = false;
                        try {
                            // If the provider throws NotSupportedException, the editor gets no
                            // source. Because resetSource is already cleared, no retry happens
                            // until the next subscription.
                            ILanguageService languageService = CurrentProvider.CreateObject("LanguageService") as ILanguageService;
                            previewEditor.Source = languageService.CreateSource();
                        }
                        catch (NotSupportedException ex) {
                            Tracer.WriteException(ex);
                            previewEditor.Source = null;
                        }
                    }
                    ((Control)previewEditor).Visible = true;
                    // The editor is made writable only for the snippet insertion and locked again
                    // straight after.
                    previewEditor.ReadOnly = false;
                    previewEditor.InsertCodeSnippet(node.Template);
                    previewEditor.ReadOnly = true;
                    previewEditor.CaretPosition = Point.Empty;
                }
                else {
                    // An invalid template shows an error built from its title in the label, and
                    // the editor is hidden.
                    lblPreview.Text = string.Format(CultureInfo.InvariantCulture, ErrorsRes.InvalidTemplate, node.Template.Title);
                    ((Control)previewEditor).Visible = false;
                }
            }
            else {
                lblPreview.Text = CodeTemplatesSR.CodeTemplateManager_lblPreviewText;
                ((Control)previewEditor).Visible = false;
            }
        }
        finally {
            canUpdatePreview = true;
        }
    }

    /// <summary>
    /// Without a hierarchy, all three action buttons are disabled and the preview toggle is left
    /// alone. With a hierarchy whose root collection does not exist, Refresh and New Folder keep
    /// their current state rather than being disabled.
    /// </summary>
    private void UpdateButtons() {
        if (CurrentHierarchy != null) {
            if (CurrentHierarchy.RootTemplateCollection.Exists) {
                btRefresh.Enabled = true;
                btNewFolder.Enabled = true;
            }
        }
        else {
            btRefresh.Enabled = false;
            btDelete.Enabled = false;
            btNewFolder.Enabled = false;
            return;
        }
        if (hierarchyControl.SelectedNodes.Count > 0)
            btDelete.Enabled = true;
        else
            btDelete.Enabled = false;
        btPreview.Down = showPreview;
    }

    /// <summary>
    /// hierarchyControl is added to pnArea first, so it is docked last and fills what the
    /// bottom-docked splitter and preview leave. The toolbar starts with four buttons:
    /// editHierarchy is created here, but only the constructor inserts it, when several hierarchies
    /// exist. Refresh, Delete and New Folder start disabled.
    /// </summary>
    private void InitializeComponent() {
        components = new Container();
        hierarchyControl = new HierarchyControl();
        barManager = new BarManager();
        toolBar = new Bar();
        btRefresh = new BarButtonItem();
        btDelete = new BarButtonItem();
        btNewFolder = new BarButtonItem();
        btPreview = new BarButtonItem();
        editHierarchy = new BarEditItem();
        barAndDockingController = new BarAndDockingController(components);
        barDockControlTop = new BarDockControl();
        barDockControlBottom = new BarDockControl();
        barDockControlLeft = new BarDockControl();
        barDockControlRight = new BarDockControl();
        splitter = new Splitter();
        pnArea = new Panel();
        previewControl = new Control();
        lblPreview = new Label();
        ((ISupportInitialize)barManager).BeginInit();
        ((ISupportInitialize)barAndDockingController).BeginInit();
        pnArea.SuspendLayout();
        base.SuspendLayout();
        // pnArea
        pnArea.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        pnArea.Controls.Add(hierarchyControl);
        pnArea.Controls.Add(splitter);
        pnArea.Controls.Add(previewControl);
        pnArea.Location = new Point(1, 26);
        pnArea.Name = "pnArea";
        pnArea.Size = new Size(260, 400);
        pnArea.TabIndex = 1;
        pnArea.SizeChanged += new EventHandler(pnArea_SizeChanged);
        // hierarchyControl
        hierarchyControl.AllowDefaultAction = false;
        hierarchyControl.AllowDrop = true;
        hierarchyControl.Dock = DockStyle.Fill;
        hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
        hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
        hierarchyControl.LabelEdit = true;
        hierarchyControl.Location = new Point(0, 0);
        hierarchyControl.Name = "hierarchyControl";
        hierarchyControl.Size = new Size(260, 196);
        hierarchyControl.TabIndex = 0;
        hierarchyControl.SelectionChanged += new EventHandler(hierarchyControl_SelectionChanged);
        // previewControl
        previewControl.Name = "previewControl";
        previewControl.Dock = DockStyle.Bottom;
        previewControl.Location = new Point(0, 204);
        previewControl.Size = new Size(260, 196);
        previewControl.TabIndex = 2;
        previewControl.TabStop = true;
        previewControl.BackColor = SystemColors.Control;
        previewControl.Controls.Add(lblPreview);
        // lblPreview
        lblPreview.Name = "lblPreview";
        lblPreview.Location = new Point(20, 20);
        lblPreview.Size = new Size(220, 160);
        lblPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        lblPreview.AutoSize = false;
        lblPreview.TextAlign = ContentAlignment.TopCenter;
        // barManager
        barManager.AllowQuickCustomization = false;
        barManager.AllowCustomization = false;
        barManager.AllowShowToolbarsPopup = false;
        barManager.Bars.AddRange(new Bar[] { toolBar });
        barManager.Controller = barAndDockingController;
        barManager.DockControls.Add(barDockControlTop);
        barManager.DockControls.Add(barDockControlBottom);
        barManager.DockControls.Add(barDockControlLeft);
        barManager.DockControls.Add(barDockControlRight);
        barManager.Form = this;
        barManager.Items.AddRange(new BarItem[] { btRefresh, btDelete, btNewFolder, btPreview });
        barManager.MaxItemId = 2;
        barManager.MenuAnimationType = AnimationType.System;
        // toolBar
        toolBar.BarName = "toolBar";
        toolBar.CanDockStyle = BarCanDockStyle.Top;
        toolBar.DockCol = 0;
        toolBar.DockRow = 0;
        toolBar.DockStyle = BarDockStyle.Top;
        toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(btRefresh),
            new LinkPersistInfo(btDelete),
            new LinkPersistInfo(btNewFolder),
            new LinkPersistInfo(btPreview)
        });
        toolBar.OptionsBar.AllowQuickCustomization = false;
        toolBar.OptionsBar.DisableClose = true;
        toolBar.OptionsBar.DisableCustomization = true;
        toolBar.OptionsBar.DrawDragBorder = false;
        toolBar.OptionsBar.UseWholeRow = true;
        // btRefresh
        btRefresh.Enabled = false;
        btRefresh.Id = 1;
        btRefresh.Name = "btRefresh";
        btRefresh.ItemClick += new ItemClickEventHandler(btRefresh_ItemClick);
        // btDelete
        btDelete.Enabled = false;
        btDelete.Id = 2;
        btDelete.Name = "btDelete";
        btDelete.ItemClick += new ItemClickEventHandler(btDelete_ItemClick);
        // btNewFolder
        btNewFolder.Enabled = false;
        btNewFolder.Id = 3;
        btNewFolder.Name = "btNewFolder";
        btNewFolder.ItemClick += new ItemClickEventHandler(btNewFolder_ItemClick);
        // btPreview
        btPreview.Enabled = true;
        btPreview.Id = 4;
        btPreview.Name = "btPreview";
        btPreview.ButtonStyle = BarButtonStyle.Check;
        btPreview.ItemClick += new ItemClickEventHandler(btPreview_ItemClick);
        // editHierarchy
        editHierarchy.Width = 100;
        editHierarchy.Name = "edChooseProvider";
        editHierarchy.PaintStyle = BarItemPaintStyle.Standard;
        // barAndDockingController
        barAndDockingController.PaintStyleName = "Office2003";
        barAndDockingController.PropertiesBar.AllowLinkLighting = false;
        barAndDockingController.PropertiesBar.ScaleIcons = false;
        // splitter
        splitter.Location = new Point(0, 204);
        splitter.Dock = DockStyle.Bottom;
        splitter.Name = "splitter";
        splitter.Size = new Size(260, 4);
        splitter.MinSize = 30;
        splitter.MinExtra = 30;
        splitter.Paint += new PaintEventHandler(splitter_Paint);
        splitter.DoubleClick += new EventHandler(splitter_DoubleClick);
        splitter.SplitterMoved += new SplitterEventHandler(splitter_SplitterMoved);
        // CodeTemplatesControl
        this.BackColor = SystemColors.ControlDark;
        base.Controls.AddRange(new Control[] {
            pnArea,
            barDockControlLeft,
            barDockControlRight,
            barDockControlBottom,
            barDockControlTop
        });
        base.Name = "CodeTemplatesControl";
        ((ISupportInitialize)barManager).EndInit();
        ((ISupportInitialize)barAndDockingController).EndInit();
        base.Size = new Size(262, 427);
        pnArea.ResumeLayout(false);
        base.ResumeLayout(false);
    }

    /// <summary>
    /// Fills the splitter with the control colour and outlines it in dark; width and height minus
    /// one keep the outline inside the bounds.
    /// </summary>
    private void splitter_Paint(object sender, PaintEventArgs e) {
        e.Graphics.FillRectangle(SystemBrushes.Control, 0, 0, splitter.Width - 1, splitter.Height - 1);
        using (Pen pen = new Pen(SystemColors.ControlDark, 1f)) {
            e.Graphics.DrawRectangle(pen, 0, 0, splitter.Width - 1, splitter.Height - 1);
        }
    }

    private void splitter_DoubleClick(object sender, EventArgs e) {
        TogglePreview();
    }

    private void splitter_SplitterMoved(object sender, SplitterEventArgs e) {
        // Skipped at zero height to avoid a division by zero.
        if (pnArea.Height > 0) {
            previewRatio = ((splitter.SplitPosition << 1) + splitter.Height << 15) / pnArea.Height;
            // Unlike HidePreview, this stores the real ratio, so the next session opens the
            // preview at this size.
            ServiceManager.Options.SetValue("CodeTemplates", "ShowTemplatePreview", previewRatio);
        }
    }

    private void pnArea_SizeChanged(object sender, EventArgs e) {
        // Deferred so the split position is recomputed after the layout pass has finished resizing
        // the panel.
        if (base.IsHandleCreated)
            base.BeginInvoke(new EventHandler(UpdateSplitPosition), new object[] { sender, e });
    }

    /// <summary>
    /// Reapplies the stored ratio to the new panel height, using the same formula as ShowPreview. A
    /// hidden preview is left at zero.
    /// </summary>
    private void UpdateSplitPosition(object sender, EventArgs e) {
        if (showPreview)
            splitter.SplitPosition = pnArea.Height * (previewRatio + 1) - (splitter.Height << 15) >> 16;
    }

    /// <summary>
    /// With a hierarchy, the refresh starts and the buttons are left as they are. Only without one
    /// are the buttons updated, which disables them all.
    /// </summary>
    private void btRefresh_ItemClick(object sender, ItemClickEventArgs e) {
        IHierarchy hierarchy = CurrentHierarchy;
        if (hierarchy != null) {
            hierarchy.StartRefresh(null);
            return;
        }
        UpdateButtons();
    }

    /// <summary>
    /// Only the first selected node is deleted; SelectMode.Single makes it the only one.
    /// </summary>
    private void btDelete_ItemClick(object sender, ItemClickEventArgs e) {
        INode node = null;
        if (hierarchyControl.SelectedNodes.Count > 0)
            node = hierarchyControl.SelectedNodes[0];
        if (node != null) {
            hierarchyControl.DeleteNode(node);
            UpdateButtons();
        }
    }

    /// <summary>
    /// The folder goes under the selected collection, under the parent of a selected template, or
    /// under the root when nothing is selected.
    /// </summary>
    private void btNewFolder_ItemClick(object sender, ItemClickEventArgs e) {
        if (CurrentHierarchy == null) {
            UpdateButtons();
            return;
        }
        INode node = null;
        if (hierarchyControl.SelectedNodes.Count > 0)
            node = hierarchyControl.SelectedNodes[0];
        if (node != null) {
            // A template cannot hold folders, so the folder is created in its parent collection.
            if (node is CodeTemplateNode)
                node = node.ParentNode;
        }
        else
            node = CurrentHierarchy.RootTemplateCollection;
        ((CodeTemplateCollection)node).AddNewFolder();
    }

    private void btPreview_ItemClick(object sender, ItemClickEventArgs e) {
        TogglePreview();
    }

    private void hierarchyControl_SelectionChanged(object sender, EventArgs e) {
        if (initializing)
            return;
        INode node = null;
        if (hierarchyControl.SelectedNodes.Count > 0)
            node = hierarchyControl.SelectedNodes[0];
        // The browse object, buttons and preview are refreshed only when the selection actually
        // changes.
        if (selectedNode != node) {
            ((IWindow)Window).SelectedObject = node == null ? null : node.GetBrowseObject();
            UpdateButtons();
            UpdatePreview();
            selectedNode = node;
        }
    }

    private void hierarchy_NodeChanged(object sender, NodeEventArgs e) {
        // Only changes to the selected node affect the preview.
        if (e.Node == hierarchyControl.GetSelectedNode())
            UpdatePreview();
    }

    private void editHierarchy_EditValueChanged(object sender, EventArgs e) {
        // The old hierarchy is still current here only if EditValue already changed, so this
        // unsubscribes from the newly chosen hierarchy.
        IHierarchy hierarchy = CurrentHierarchy;
        if (hierarchy != null)
            hierarchy.NodeChanged -= new NodeEventHandler(hierarchy_NodeChanged);
        // The tree is emptied and refilled with the chosen value. Buttons are then updated, and
        // SubscribeHierarchy marks the language source for re-creation.
        hierarchyControl.ClearHierarchies();
        hierarchyControl.AddHierarchy((IHierarchy)editHierarchy.EditValue);
        UpdateButtons();
        SubscribeHierarchy();
    }

    private void Documents_DocumentActivated(IDocument document) {
        IConnectable connectable = document as IConnectable;
        // Follows the provider of the activated document. Documents without a connection leave the
        // choice unchanged.
        if (connectable != null)
            editHierarchy.EditValue = _templates[connectable.Provider];
    }
}
