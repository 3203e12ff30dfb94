/*
 * Hosts a tool window made of a multi-select hierarchy tree of data connections and a toolbar with
 * back, forward, add-connection, refresh, cancel and filter buttons. Tree events (selection
 * change, lock and unlock, node changes, navigation state) drive UpdateState and
 * UpdateCommandState, which enable the buttons. The same events drive the window's caption and the
 * object shown as selected. Toggling the filter sets refreshing and caches the current selection,
 * so GetSelectedNodes keeps reporting the old selection while the tree is rebuilt. The window also
 * acts as a clipboard user that can only copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;

internal class ExplorerControl : ToolWindowControl, IClipboardUser {

    private System.ComponentModel.IContainer components;
    private HierarchyControl hierarchyControl = null;

    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
    private DevExpress.XtraBars.Bar toolBar;
    private DevExpress.XtraBars.BarButtonItem btAddConnection;
    private DevExpress.XtraBars.BarButtonItem btRefresh;
    private DevExpress.XtraBars.BarButtonItem btCancel;
    private DevExpress.XtraBars.BarCheckItem btFilter;
    private DevExpress.XtraBars.BarButtonItem btBack;
    private DevExpress.XtraBars.BarButtonItem btForward;
    private bool refreshing = false;
    /// <summary>
    /// Holds the selection taken just before a filter refresh; it is non-null only while refreshing
    /// is true.
    /// </summary>
    private IList<INode> selectedNodesCashe;
    /// <summary>
    /// One stored delegate is added and removed per hierarchy, so each subscription can be undone.
    /// </summary>
    private NodeEventHandler nodeChanged;

    #region Constructors
    public ExplorerControl() {
      int t = Tracer.Enter("ExplorerControl");
      InitializeComponent();
      InitializeLocalization();
      HelpKeyword = CommonHelpKeywords.Explorer;
      VisualStyle style = ServiceManager.Windows.Style;
      barAndDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(style);
      barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
      barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
      MiscUtils.SetToolWindowControlLayout(this, this.hierarchyControl);
      barManager.Images = ServiceManager.Images.ImageList;
      btAddConnection.ImageIndex = ServiceManager.Images.GetImageIndex(206);
      btRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(207);
      btCancel.ImageIndex = ServiceManager.Images.GetImageIndex(208);
      btFilter.ImageIndex = ServiceManager.Images.GetImageIndex(218);
      btBack.ImageIndex = ServiceManager.Images.GetImageIndex(1200);
      btForward.ImageIndex = ServiceManager.Images.GetImageIndex(1201);
      nodeChanged = new NodeEventHandler(OnNodeChanged);
      IDataConnectionService currentSupports = ServiceManager.Connections;
      // Deleting the current connection changes it without a selection change.
      currentSupports.CurrentConnectionChanged += delegate { SetWindowFullCaption(); };
      hierarchyControl.AddHierarchy(currentSupports);
      // A connection that is already current becomes selected when the window opens.
      if(currentSupports.CurrentConnection != null)
        hierarchyControl.SelectNode(currentSupports.CurrentConnection, true);
    }
    #endregion

    public override string ShortcutContext {
      get { return "DatabaseExplorer"; }
    }

    #region Properties
    public override IToolWindow Window {
      // Assigning the window refreshes its caption and selected object, which both return early
      // while Window is null.
      set {
        base.Window = value;
        SetWindowFullCaption();
        SetSelectedObject(null);
      }
    }
    #endregion

    #region Disposing
    protected override void Dispose(bool disposing) {
      if(disposing) {
        if(barManager != null) {
          barManager.Dispose();
          barManager = null;
        }
        if(components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    public IHierarchyWindow GetHierarchyWindow() {
      return hierarchyControl;
    }

    #region Private methods

    /// <summary>
    /// Returns null rather than an empty list, so callers only test for null. During a filter
    /// refresh it returns the cached selection.
    /// </summary>
    private IList<INode> GetSelectedNodes() {
      if(refreshing)
        return selectedNodesCashe;
      IList<INode> nodes = hierarchyControl.SelectedNodes;
      return nodes.Count > 0 ? nodes : null;
    }

    #endregion

    #region IClipboardUser Members
    public void OnClipboardRelease() {
    }

    public bool CanCopy {
      get {
        IList<INode> nodes = GetSelectedNodes();
        // Copying is blocked while a tree label is being edited.
        return nodes != null && hierarchyControl.EditNode == null;
      }
    }

    public bool CanCut {
      get {
        return false;
      }
    }

    public bool CanPaste {
      get {
        return false;
      }
    }

    public void Copy() {
      hierarchyControl.CopyNodes();
    }

    public void Cut() {
    }

    public void Paste() {
    }

    #endregion

    #region Private methods

    private void SetWindowFullCaption() {
      if(Window == null) return;
      IDataConnection currentConnection = ServiceManager.Connections.CurrentConnection;
      // Example: caption "X" with connection "C" gives "X - C".
      if(currentConnection != null)
        Window.FullCaption = Window.Caption + " - " + currentConnection.Name;
      else
        Window.FullCaption = Window.Caption;
    }

    #endregion

    /// <summary>
    /// Refresh needs exactly one selected node, and if that node is a connection it must be valid.
    /// Cancel is enabled only while the tree is locked, and add-connection only while it is not.
    /// </summary>
    private void UpdateState(bool treeIsEnabled) {
      IList<INode> nodes = GetSelectedNodes();
      IDataConnection connection = null;
      if(nodes != null && nodes.Count == 1)
        connection = nodes[0] as IDataConnection;
      bool canRefresh = connection != null ? connection.IsValid : (nodes != null && nodes.Count == 1);
      btRefresh.Enabled = treeIsEnabled && canRefresh;
      btCancel.Enabled = !treeIsEnabled;
      btAddConnection.Enabled = treeIsEnabled;
      UpdateCommandState();
    }

    /// <summary>
    /// With no argument, it shows the browse object of a single selected node. With a node, it
    /// updates only when that node is the single selection. Zero or several selected nodes clear
    /// the selected object.
    /// </summary>
    private void SetSelectedObject(INode newSelectedNode) {
      if(Window == null) return;
      INode selectedNode = null;
      IList<INode> selectedNodes = hierarchyControl.SelectedNodes;
      if(selectedNodes.Count == 1) {
        selectedNode = selectedNodes[0];
      }
      if(selectedNode == null)
        Window.SelectedObject = null;
      else if(newSelectedNode == null || selectedNode == newSelectedNode) {
        Window.SelectedObject = selectedNode.GetBrowseObject();
      }
    }

    /// <summary>
    /// Filter is enabled only when not refreshing, at least one node is selected, every selected
    /// node has the same top-level node, that node is a connection, and add-connection is enabled.
    /// Its checked state mirrors the connection's ShowAllObjects.
    /// </summary>
    private void UpdateCommandState() {
      bool filterCommand = !refreshing;
      if(filterCommand) {
        INode topLevelNode = null;
        IList<INode> selectedNodes = hierarchyControl.SelectedNodes;
        for(int i = 0; i < selectedNodes.Count; i++) {
          if(topLevelNode == null)
            topLevelNode = hierarchyControl.GetTopLevelNode(selectedNodes[i]);
          else {
            INode parent = hierarchyControl.GetTopLevelNode(selectedNodes[i]);
            if(parent != topLevelNode) {
              filterCommand = false;
              break;
            }
          }
        }
        IDataConnection connection = topLevelNode as IDataConnection;
        filterCommand &= btAddConnection.Enabled && connection != null;
        btFilter.Checked = filterCommand && connection.ShowAllObjects;
      }
      btFilter.Enabled = filterCommand;
    }

    #region Initialize
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.hierarchyControl = new Devart.SytaTor.Controls.HierarchyControl();
      this.barManager = new DevExpress.XtraBars.BarManager();
      this.toolBar = new DevExpress.XtraBars.Bar();
      this.btAddConnection = new DevExpress.XtraBars.BarButtonItem();
      this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
      this.btCancel = new DevExpress.XtraBars.BarButtonItem();
      this.btFilter = new DevExpress.XtraBars.BarCheckItem();
      this.btBack = new DevExpress.XtraBars.BarButtonItem();
      this.btForward = new DevExpress.XtraBars.BarButtonItem();
      this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
      this.SuspendLayout();

      this.hierarchyControl.AllowDefaultAction = false;
      this.hierarchyControl.AllowDrop = true;
      this.hierarchyControl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
      this.hierarchyControl.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
      this.hierarchyControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Full;
      this.hierarchyControl.LabelEdit = true;
      this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
      this.hierarchyControl.MultipleSelect = true;
      this.hierarchyControl.Name = "hierarchyControl";
      this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
      this.hierarchyControl.TabIndex = 0;
      this.hierarchyControl.SelectionChanged += new System.EventHandler(this.hierarchyControl_SelectionChanged);
      this.hierarchyControl.Lock += new System.EventHandler(this.hierarchyControl_Lock);
      this.hierarchyControl.Unlock += new System.EventHandler(this.hierarchyControl_Unlock);
      this.hierarchyControl.HierarchyAdded += new System.EventHandler(this.hierarchyControl_HierarchyAdded);
      this.hierarchyControl.HierarchyRemoved += new System.EventHandler(this.hierarchyControl_HierarchyRemoved);
      this.hierarchyControl.CanNavigateChanged += new System.EventHandler(this.hierarchyControl_CanNavigateChanged);
      this.hierarchyControl.HierarchyUnfolding += new System.EventHandler<Devart.SytaTor.Controls.HierarchyUnfoldingEventArgs>(this.hierarchyControl_HierarchyUnfolding);

      this.barManager.AllowCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.AllowQuickCustomization = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
      this.barManager.Controller = this.barAndDockingController;
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btBack,
            this.btForward,
            this.btAddConnection,
            this.btRefresh,
            this.btCancel,
            this.btFilter});
      this.barManager.MaxItemId = 4;
      this.barManager.MenuAnimationType = AnimationType.Fade;
      this.toolBar.BarName = "toolBar";
      this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.toolBar.DockCol = 0;
      this.toolBar.DockRow = 0;
      this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.btForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAddConnection, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btCancel),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFilter, true)});
      this.toolBar.OptionsBar.AllowQuickCustomization = false;
      this.toolBar.OptionsBar.DisableClose = true;
      this.toolBar.OptionsBar.DisableCustomization = true;
      this.toolBar.OptionsBar.DrawDragBorder = false;
      this.toolBar.OptionsBar.UseWholeRow = true;

      this.btBack.Enabled = false;
      this.btBack.Id = 1;
      this.btBack.Name = "btBack";
      this.btBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btBack_ItemClick);

      this.btForward.Enabled = false;
      this.btForward.Id = 2;
      this.btForward.Name = "btForward";
      this.btForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btForward_ItemClick);

      this.btAddConnection.Id = 3;
      this.btAddConnection.Name = "btAddConnection";
      this.btAddConnection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddConnection_ItemClick);

      this.btRefresh.Enabled = false;
      this.btRefresh.Id = 4;
      this.btRefresh.Name = "btRefresh";
      this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);

      this.btCancel.Enabled = false;
      this.btCancel.Id = 5;
      this.btCancel.Name = "btCancel";
      this.btCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCancel_ItemClick);

      this.btFilter.Enabled = false;
      this.btFilter.Id = 6;
      this.btFilter.Name = "btFilter";
      this.btFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btFilter_ItemClick);

      this.barAndDockingController.PaintStyleName = "Office2003";
      this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
      this.barAndDockingController.PropertiesBar.ScaleIcons = false;
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.Add(this.hierarchyControl);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "ExplorerControl";
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
      this.ResumeLayout(false);
    }

    private void InitializeLocalization() {
      btBack.Hint = ServicesRes.ExplorerControl_btBackHint;
      btBack.Caption = ServicesRes.ExplorerControl_btBackCaption;
      btForward.Hint = ServicesRes.ExplorerControl_btForwardHint;
      btForward.Caption = ServicesRes.ExplorerControl_btForwardCaption;
      btFilter.Caption = ServicesRes.ExplorerControl_btFilterCaption;
      btFilter.Hint = ServicesRes.ExplorerControl_btFilterHint;
      btRefresh.Hint = ServicesRes.ExplorerControl_btRefreshHint;
      btRefresh.Caption = ServicesRes.ExplorerControl_btRefreshCaption;
      btCancel.Hint = ServicesRes.ExplorerControl_btCancelHint;
      btCancel.Caption = ServicesRes.ExplorerControl_btCancelCaption;
      btAddConnection.Hint = ServicesRes.ExplorerControl_btAddConnectionHint;
      this.toolBar.Text = ServicesRes.ExplorerControl_toolBarText;
    }
    #endregion

    #region Event Handlers
    private void btAddConnection_ItemClick(object sender, ItemClickEventArgs e) {
      ServiceManager.Connections.PromptAndAddConnection(Guid.Empty);
    }

    private void btRefresh_ItemClick(object sender, ItemClickEventArgs e) {
      hierarchyControl.RefreshNode();
    }

    private void btCancel_ItemClick(object sender, ItemClickEventArgs e) {
      hierarchyControl.CancelOperation();
      btCancel.Enabled = false;
    }

    private void btBack_ItemClick(object sender, ItemClickEventArgs e) {
      hierarchyControl.NavigateBack();
    }

    private void btForward_ItemClick(object sender, ItemClickEventArgs e) {
      hierarchyControl.NavigateForward();
    }

    /// <summary>
    /// Toggles whether all objects are shown for the current connection and then reselects the same
    /// node in the rebuilt tree. The finally block undoes the wait cursor, update mode and
    /// refreshing state, even after a thrown error.
    /// </summary>
    private void btFilter_ItemClick(object sender, ItemClickEventArgs e) {
      IDataConnection connection = ServiceManager.Connections.CurrentConnection;
      if (connection == null)
        return;
      ServiceManager.Wait.Start();
      try {

        selectedNodesCashe = GetSelectedNodes();
        refreshing = true;
        UpdateCommandState();
        btFilter.Refresh();
        
        hierarchyControl.BeginUpdate();
        // ShowAllObjects still holds the old value here, so the check refuses to leave show-all
        // mode when the connection cannot show the current schema.
        if(connection.ShowAllObjects && !(bool)connection.ConnectionSupport.GetProperty("CanShowCurrentSchema"))
         throw new DbToolsException(ErrorsRes.NotSupportCurrentUser);
        connection.ShowAllObjects = btFilter.Checked;
        hierarchyControl.AllowHasNoSelection = true;
        
        if(connection.IsOpen || connection.IsExpanded) {
          INode selectNode = null;
          string selectNodePath = "";
          
          if(connection.GroupObjects && hierarchyControl.SelectedNodes.Count > 0) {
            selectNode = hierarchyControl.SelectedNodes[0];
            if(selectNode != null)
              selectNodePath = hierarchyControl.GetNodePath(this.GetHierarchyWindow().SelectedNodes[0]);          
          }

          ((DataConnectionService)(object)ServiceManager.Connections).SmartRefresh(connection, connection.IsOpen, connection.IsExpanded);

          if(selectNodePath != "") {
            int ind = selectNodePath.IndexOf('\u0001');
            selectNodePath = selectNodePath.Substring(ind + 1);
            if(connection.ShowAllObjects)
              selectNodePath = connection.ConnectionSupport.Database + '\u0001' + selectNodePath;
            else
              selectNodePath = selectNodePath.Remove(0, selectNodePath.IndexOf('\u0001') + 1);
            selectNode = connection.GetNestedHierarchy().ExpandPath(selectNodePath, false, true);
            // If the path no longer resolves, the connection is expanded and then selected in
            // place of the node.
            if(selectNode == null)
              hierarchyControl.ExpandNode(connection);
          }
          
          if(selectNode == null)
            selectNode = connection;
          hierarchyControl.SelectNode(selectNode, true);
        
        }
        else
          ((DataConnectionService)(object)ServiceManager.Connections).SmartRefresh(connection, false, false);
      } catch (Exception x) {
        ServiceManager.Messages.ShowError(this, x);
      } finally {
        ServiceManager.Wait.Stop();
        hierarchyControl.AllowHasNoSelection = false;
        hierarchyControl.EndUpdate();
        selectedNodesCashe = null;
        refreshing = false;
        UpdateCommandState();
        SetSelectedObject(null);      
      }
    }

    private void hierarchyControl_SelectionChanged(object sender, EventArgs e) {
      ((DataConnectionService)(object)ServiceManager.Connections).UpdateCurrentConnection();
      SetWindowFullCaption();
      UpdateCommandState();

      UpdateState(!hierarchyControl.Locked);
      SetSelectedObject(null);
    }

    private void OnNodeChanged(object sender, NodeEventArgs e) {
      if(e.Node is IDataConnection) {
        UpdateCommandState();
        SetWindowFullCaption();
      }
      SetSelectedObject(e.Node);
    }

    private void hierarchyControl_Lock(object sender, EventArgs e) {
      UpdateState(false);
    }

    private void hierarchyControl_Unlock(object sender, EventArgs e) {
      UpdateState(true);
    }

    /// <summary>
    /// Every hierarchy added to the tree gets the shared node-change handler; HierarchyRemoved
    /// detaches it.
    /// </summary>
    private void hierarchyControl_HierarchyAdded(object sender, EventArgs e) {
      (sender as IHierarchy).NodeChanged += nodeChanged;
    }

    private void hierarchyControl_HierarchyRemoved(object sender, EventArgs e) {
      (sender as IHierarchy).NodeChanged -= nodeChanged;
    }

    private void hierarchyControl_CanNavigateChanged(object sender, EventArgs e) {
      btForward.Enabled = hierarchyControl.CanNavigateForward;
      btBack.Enabled = hierarchyControl.CanNavigateBack;
    }

    private void hierarchyControl_HierarchyUnfolding(object sender, HierarchyUnfoldingEventArgs e) {
      // Unfolding a connection that is not open selects it first.
      if(e.ParentNode is IDataConnection && !((IDataConnection)e.ParentNode).IsOpen)
        hierarchyControl.SelectNode(e.ParentNode, true);
    }
    #endregion
}
