/*
 * Implements a two-pane picker: a checkable tree of database objects on the left and a sorted list
 * of the checked leaf objects on the right. Checking or unchecking in the tree raises
 * NodeStateChanged, whose handler reconciles the list and the selectedObjects table (item type to
 * a SortedList of name to node) with the tree's checked set. The add and remove buttons, Delete
 * key and double-click mostly act by changing tree checks and letting that handler update the
 * list. StoreTree saves the checked nodes and selected path, and RestoreTree finds them again by
 * path in the current hierarchy and rechecks them. BeginUpdate/EndUpdate nest through a counter,
 * and Lock/Unlock events bracket longer operations.
 */
namespace Devart.SytaTor {
  using System;
  using System.Globalization;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Runtime.CompilerServices;
  using Crownwood.DotNetMagic.Controls;
  using DevExpress.XtraEditors;
  using Devart.SytaTor.Controls;
  using Devart.SytaTor.DbObjects;

  public class ObjectSelectControl : ScalableControl {

    IContainer components;
    Panel panelHeader;
    Panel pnSelect;
    Label lbLeftText;
    Label lbRightText;
    ImageList imageList;
    ImageListBoxControl lbxDbObjects;
    SimpleButton btRemove;
    SimpleButton btAdd;
    SimpleButton btRemoveAll;
    SimpleButton btAddAll;
    HierarchyControl hcObjects;
    ImageList imageList2;
    /// <summary>
    /// Path of the tree node selected when StoreTree ran; null skips selection on restore, empty
    /// means select the first node, and RestoreTreeState resets it to null.
    /// </summary>
    string linkedNodePath;
    IHierarchy hierarchy;
    /// <summary>
    /// Tree nodes that were checked at StoreTree; RestoreTreeState rechecks them by path and then
    /// empties the list.
    /// </summary>
    ArrayList savedNodes = new ArrayList();
    bool showHeader;
    /// <summary>
    /// True only inside SelectRootObjects, so checks made there leave Modified false.
    /// </summary>
    bool isSelectingRootObjects;
    /// <summary>
    /// True while SetNodesChecked rechecks saved nodes; UpdateButtons then keeps all four buttons
    /// disabled.
    /// </summary>
    bool isChangingTreeState;
    bool modified;
    /// <summary>
    /// Nesting depth of BeginUpdate calls; UpdateButtons does nothing while it is above zero.
    /// </summary>
    int lockCounter;

    /// <summary>
    /// Maps an item type string to a SortedList keyed by object name whose values are the checked
    /// tree nodes; SelectedObjects returns this same table.
    /// </summary>
    Hashtable selectedObjects = new Hashtable();
    EventHandler fireSelectedObjectsChanged;
    EventHandler fireLock;
    EventHandler fireUnlock;

    bool useFullName = true;
    
    #region Constructors and destructors

    public ObjectSelectControl() {
      InitializeComponent();
      btAdd.Image = (Image)ServiceManager.Images.GetImage(ImageType.RightArrowBmp).Clone();
      ((Bitmap)btAdd.Image).MakeTransparent(Color.Fuchsia);
      btRemove.Image = (Image)ServiceManager.Images.GetImage(ImageType.LeftArrowBmp).Clone();
      ((Bitmap)btRemove.Image).MakeTransparent(Color.Fuchsia);
      btAddAll.Image = (Image)ServiceManager.Images.GetImage(ImageType.AddAllBmp).Clone();
      ((Bitmap)btAddAll.Image).MakeTransparent(Color.Fuchsia);
      btRemoveAll.Image = (Image)ServiceManager.Images.GetImage(ImageType.RemoveAllBmp).Clone();
      ((Bitmap)btRemoveAll.Image).MakeTransparent(Color.Fuchsia);
    }

    #endregion


    #region Cleaning up

    protected override void Dispose(bool disposing) {
      if(disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #endregion



    #region Public

    public bool HasNodes {
      get { return hcObjects.Nodes.Count > 0; }
    }

    public Hashtable SelectedObjects {
      get { return selectedObjects; }
    }

    public bool ShowHeader {
      get { return showHeader; }
      set {
        showHeader = value;
        panelHeader.Height = showHeader ? 24 : 0;
      }
    }

    public string LeftText {
      get { return lbLeftText.Text; }
      set { lbLeftText.Text = value; }
    }

    public string RightText {
      get { return lbRightText.Text; }
      set { lbRightText.Text = value; }
    }

    /// <summary>
    /// Sums entries across every per-type list, e.g. two tables and one view give 3.
    /// </summary>
    public int SelectedObjectsCount {
      get {
        int count = 0;
        foreach(DictionaryEntry de in selectedObjects) {
          count += ((SortedList)de.Value).Count;
        }
        return count;
      }
    }

    public bool UseFullName {
      get { return useFullName; }
      set { useFullName = value; }
    }

    public bool Modified {
      get { return modified; }
    }

    /// <summary>
    /// Only the outermost call starts the wait indicator and suspends both controls; each call must
    /// be paired with EndUpdate.
    /// </summary>
    public void BeginUpdate() {
      if(lockCounter == 0) {
        ServiceManager.Wait.Start();
        hcObjects.BeginUpdate();
        lbxDbObjects.BeginUpdate();
      }
      lockCounter++;
    }

    /// <summary>
    /// Only the call that closes the outermost level resumes painting and stops the wait indicator;
    /// the counter is decremented after that check.
    /// </summary>
    public void EndUpdate() {
      if(lockCounter == 1) {
        hcObjects.EndUpdate();
        lbxDbObjects.EndUpdate();
        ServiceManager.Wait.Stop();
        UpdateButtons();
      }
      lockCounter--;
    }

    public void Clear() {
      hcObjects.ClearHierarchies();
      ClearObjects();
    }

    public void ClearObjects() {
      lbxDbObjects.Items.Clear();
      selectedObjects.Clear();
      OnSelectedObjectsChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Clears existing content only for a non-null hierarchy, but the argument is stored and added
    /// to the tree either way.
    /// </summary>
    public void InitializeTree(IHierarchy hierarchy) {
      if(hierarchy != null)
        Clear();
      this.hierarchy = hierarchy;
      hcObjects.AddHierarchy(hierarchy);
    }

    /// <summary>
    /// Unchecks everything, then expands each path and checks the nodes found; paths that do not
    /// resolve are skipped.
    /// </summary>
    public void SelectRootObjects(string[] objectNames) {
      isSelectingRootObjects = true;
      try {
        UnlockCheckedNodes();
        foreach(string objectName in objectNames) {
          INode node = hierarchy.ExpandPath(objectName, false, true);
          if(node != null)
            hcObjects.SetNodeChecked(node, true);
        }
      }
      finally {
        isSelectingRootObjects = false;
      }
    }

    /// <summary>
    /// The path is recorded only for a DbObjectNode; any other selection, or none, stores an empty
    /// string, which restore treats as "select first node".
    /// </summary>
    public string StoreTree() {
      IList<INode> nodes = hcObjects.SelectedNodes;
      INode selectedNode = ((nodes.Count > 0) ? nodes[0] : null);
      linkedNodePath = (selectedNode is DbObjectNode) ? ((DbObject)selectedNode.NodeObject).GetPath() : string.Empty;
      savedNodes.Clear();
      foreach(DictionaryEntry item in SelectedObjects) {
        foreach(DictionaryEntry childItem in (SortedList)item.Value)
          savedNodes.Add(childItem.Value);
      }
      return linkedNodePath;
    }

    public void RestoreTree(string expandPath) {
      RestoreTreeState(expandPath, true);
    }

    /// <summary>
    /// A non-empty path overrides the stored one. With no stored path (StoreTree not called) only
    /// the rechecking happens, and the finally block makes each restore one-shot.
    /// </summary>
    internal void RestoreTreeState(string path, bool collapseAll) {
      if(!string.IsNullOrEmpty(path))
        linkedNodePath = path;
      try {
        // Checks are restored before the selection path is expanded.
        SetNodesChecked(savedNodes);
        if(linkedNodePath != null) {
          INode selectedNode = null;
          if(string.IsNullOrEmpty(linkedNodePath)) {
            if(collapseAll)
              hcObjects.CollapseAll();
            if(hcObjects.GetFirstNode() != null)
              selectedNode = (INode)hcObjects.GetFirstNode().Tag;
          } else {
            // The path is expanded before collapsing, so the node is found and then selected after
            // the collapse.
            selectedNode = hierarchy.ExpandPath(linkedNodePath, false, true);
            if(collapseAll)
              hcObjects.CollapseAll();
          }
          if(selectedNode != null)
            hcObjects.SelectNode(selectedNode, true);
        }
      }
      finally {
        savedNodes.Clear();
        linkedNodePath = null;
      }
    }

    /// <summary>
    /// Accepts a DbObjectCollection, a list of items or a single item. The collection test comes
    /// first, so a collection is handled as one node rather than item by item. Returns true if any
    /// node was found.
    /// </summary>
    public bool CheckNode(object selectedItem) {
      ServiceManager.Wait.Start();
      OnLock();
      try {
        if(selectedItem is DbObjectCollection)
          return ExpandAndCheckNode(selectedItem, true);

        IList list = selectedItem as IList;
        if(list != null) {
          bool wasChecked = false;
          for(int i = 0; i < list.Count; i++) {
            // Non-short-circuit OR keeps processing every item; only the first one is selected and
            // scrolled into view.
            wasChecked |= ExpandAndCheckNode(list[i], (i == 0));
          }
          return wasChecked;
        }
        return ExpandAndCheckNode(selectedItem, true);
      }
      finally {
        OnUnlock();
        ServiceManager.Wait.Stop();
      }
    }


    /// <summary>
    /// Failures while expanding are swallowed; a found node is selected and scrolled to the top.
    /// </summary>
    public void ExpandNodeByPath(string path) {
      if(String.IsNullOrEmpty(path)) return;
      INode node = null;
      try {
        node = hierarchy.ExpandPath(path, true, true);
      }
      catch {
        return;
      }
      if(node != null) {
        hcObjects.SelectNode(node, false);
        hcObjects.SetTopNode(node);
      }
    }

    /// <summary>
    /// With wait true, pumps messages until the refresh ends; otherwise cancels a running refresh.
    /// </summary>
    public void StopRefresh(bool wait) {
      if(hierarchy == null)
        return;
      Cursor = Cursors.WaitCursor;
      try {
        if(wait) {
          while(hierarchy.IsRefreshing) Application.DoEvents();
        }
        else if(hierarchy.IsRefreshing) hierarchy.StopRefresh();
      }
      finally {
        Cursor = Cursors.Arrow;
      }
    }

    public void SelectFirstNode() {
      Node node = hcObjects.GetFirstNode();
      if(node != null) {
        hcObjects.SelectNode(node);
        hcObjects.SetTopNode(node);
      }
    }

    /// <summary>
    /// Lays out child controls before rethrowing when the base rejects the new bounds.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
      try {
        base.SetBoundsCore(x, y, width, height, specified);
      }
      catch(NotSupportedException) {
        AdjustControls();
        throw;
      }
    }

    #endregion

    /// <summary>
    /// Builds a lookup path for each item kind. A collection with an owner joins owner name and
    /// collection name with the '\x0001' separator used elsewhere for path segments, e.g. "dbo",
    /// sep, "Tables".
    /// </summary>
    bool ExpandAndCheckNode(object item, bool selectNode) {
      INode node = null;
      DbObject dbNode = item as DbObject;
      if(dbNode != null)
        node = ExpandAndSelect(dbNode, false);
      else {
        INode iNode = item as INode;
        if(iNode != null)
          node = ExpandAndSelect(iNode, false);
        else {
          IDbObjectCollection collection = item as IDbObjectCollection;
          if(collection != null) {
            string path = null;
            if(collection.OwnerObject == null)
              path = ((IContainerObject)collection).Name;
            else {
              path = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", collection.OwnerObject.Name, '\x0001', ((IContainerObject)collection).Name);
            }
            node = ExpandAndSelect(path, false);
          }
        }
      }
      if(node != null)
        SelectNode(node, selectNode);
      return (node != null);
    }

    /// <summary>
    /// Finds each saved node in the current tree by path and checks it only when the found node's
    /// NodeObject equals the saved one by ==, so objects that changed stay unchecked.
    /// </summary>
    void SetNodesChecked(IList objectsFromPrevSchema) {
      if(objectsFromPrevSchema.Count == 0)
        return;
      OnLock();
      isChangingTreeState = true;
      BeginUpdate();
      try {
        foreach(INode node in objectsFromPrevSchema) {
          INode selNode = ExpandAndSelect(node, false);
          if(selNode != null && selNode.NodeObject == node.NodeObject)
            hcObjects.SetNodeChecked(selNode, true);
        }
      }
      finally {
        isChangingTreeState = false;
        EndUpdate();
        OnUnlock();
      }
    }

    /// <summary>
    /// Unchecks the whole tree, empties both the table and the list, and raises
    /// SelectedObjectsChanged even when nothing was selected.
    /// </summary>
    void UnlockCheckedNodes() {
      ServiceManager.Wait.Start();
      try {
        hcObjects.SetTreeNodesChecked(null, false);
        selectedObjects.Clear();
        lbxDbObjects.Items.Clear();
        OnSelectedObjectsChanged(EventArgs.Empty);
      }
      finally {
        UpdateButtons();
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Only leaf nodes without a nested hierarchy affect the selection. The type key is "Text" for
    /// string objects and "Table" otherwise, unless a DbCollectionNode parent supplies its
    /// ItemType. Names already present under a type are ignored. Any call outside SelectRootObjects
    /// sets Modified.
    /// </summary>
    void LockOrUnlockTreeNode(INode node, bool isChecked) {
      modified = !isSelectingRootObjects;
      bool isTextObjects = node.NodeObject is string;
      if(node.IsAlwaysLeaf && !node.HasNestedHierarchy) {
        string itemType = isTextObjects ? "Text" : "Table";
        if(node.ParentNode != null && node.ParentNode is DbCollectionNode)
          itemType = ((IDbObjectCollection)node.ParentNode.NodeObject).ItemType;
        string objName = isTextObjects ? node.Text : GetNodeString((IDbObject)node.NodeObject);
        if(isChecked) {
          if(!selectedObjects.ContainsKey(itemType))
            selectedObjects.Add(itemType, new SortedList());
          SortedList objectList = (SortedList)selectedObjects[itemType];
          if(!objectList.ContainsKey(objName)) {
            objectList[objName] = node;
            lbxDbObjects.Items.Add(node);
          }
        }
        else {
          if(selectedObjects.ContainsKey(itemType)) {
            SortedList objectList = (SortedList)selectedObjects[itemType];
            if(objectList.ContainsKey(objName)) {
              // When the removed item lies above the current selection, the selection moves up one
              // to stay on the same item, e.g. selected 3, removing 1 selects 2.
              int indexToSelect = -1;
              INode nodeToRemove = (INode)objectList[objName];
              int indexOfNodeToRemove = lbxDbObjects.Items.IndexOf(nodeToRemove);
              if(indexOfNodeToRemove < lbxDbObjects.SelectedIndex) {
                indexToSelect = lbxDbObjects.SelectedIndex - 1;
                if(indexToSelect < 0)
                  indexToSelect = 0;
              }
              objectList.Remove(objName);
              lbxDbObjects.Items.Remove(nodeToRemove);
              if(lbxDbObjects.Items.Count > 0 && indexToSelect != -1)
                lbxDbObjects.SelectedIndex = indexToSelect;
            }
          }
        }
      }
    }

    /// <summary>
    /// First adds checked nodes missing from the list, then removes list items not in the checked
    /// set.
    /// </summary>
    void RemoveAllObjects(IList checkedObjects) {
      try {
        foreach(INode checkedNode in checkedObjects) {
          if(lbxDbObjects.Items.IndexOf(checkedNode) == -1)
            LockOrUnlockTreeNode(checkedNode, true);
        }
        for(int i = 0; i < lbxDbObjects.Items.Count; i++) {
          INode nodeToRemove = (INode)lbxDbObjects.Items[i];
          if(!checkedObjects.Contains(nodeToRemove)) {
            LockOrUnlockTreeNode(nodeToRemove, false);
            // Removal shifts later items down, so the index is stepped back; for [A,B,C] with
            // {A,C} checked, B is removed at 1 and C is then examined at 1.
            i--;
          }
        }
      }
      finally {
        UpdateButtons();
      }
    }

    /// <summary>
    /// Users always show the full name; other objects show it only when UseFullName is set.
    /// </summary>
    string GetNodeString(IDbObject dbObject) {
      return (UseFullName || dbObject.ObjectType == "User") ? dbObject.FullName : dbObject.Name;
    }

    /// <summary>
    /// Always checks the node; select and scroll only when doDoubleSelect is true.
    /// </summary>
    void SelectNode(INode node, bool doDoubleSelect) {
      hcObjects.SetNodeChecked(node, true);
      if(doDoubleSelect) {
        hcObjects.SelectNode(node, false);
        hcObjects.SetTopNode(node);
      }
    }

    void OnSelectedObjectsChanged(EventArgs e) {
      if(fireSelectedObjectsChanged != null)
        fireSelectedObjectsChanged(this, e);
    }

    /// <summary>
    /// Synchronized accessors lock on the control instance while changing the handler list.
    /// </summary>
    public event EventHandler SelectedObjectsChanged {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { fireSelectedObjectsChanged += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { fireSelectedObjectsChanged -= value; }
    }
    public event EventHandler Lock {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { fireLock += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { fireLock -= value; }
    }
    public event EventHandler Unlock {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { fireUnlock += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { fireUnlock -= value; }
    }

    /// <summary>
    /// Wires tree and list events to the handlers below; ShowHeader = false near the end collapses
    /// the header panel to height 0.
    /// </summary>
    void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.hcObjects = new Devart.SytaTor.Controls.HierarchyControl();
      this.lbLeftText = new System.Windows.Forms.Label();
      this.lbRightText = new System.Windows.Forms.Label();
      this.panelHeader = new System.Windows.Forms.Panel();
      this.pnSelect = new System.Windows.Forms.Panel();
      this.lbxDbObjects = new Devart.SytaTor.Controls.ImageListBoxControl();
      this.btRemove = new DevExpress.XtraEditors.SimpleButton();
      this.btAdd = new DevExpress.XtraEditors.SimpleButton();
      this.btRemoveAll = new DevExpress.XtraEditors.SimpleButton();
      this.btAddAll = new DevExpress.XtraEditors.SimpleButton();
      this.imageList2 = new System.Windows.Forms.ImageList(this.components);
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.panelHeader.SuspendLayout();
      this.pnSelect.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lbxDbObjects)).BeginInit();
      this.SuspendLayout();
      // 
      // lbLeftText
      // 
      this.lbLeftText.AutoSize = true;
      this.lbLeftText.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbLeftText.Location = new System.Drawing.Point(0, 8);
      this.lbLeftText.Name = "lbLeftText";
      // 
      // lbRightText
      // 
      this.lbRightText.AutoSize = true;
      this.lbRightText.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbRightText.Location = new System.Drawing.Point(263, 8);
      this.lbRightText.Name = "lbRightText";
      // 
      // panelHeader
      // 
      this.panelHeader.Controls.Add(this.lbLeftText);
      this.panelHeader.Controls.Add(this.lbRightText);
      this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelHeader.Location = new System.Drawing.Point(0, 0);
      this.panelHeader.Name = "pnHeader";
      this.panelHeader.Size = new System.Drawing.Size(488, 32);
      // 
      // pnSelect
      // 
      this.pnSelect.Controls.Add(this.lbxDbObjects);
      this.pnSelect.Controls.Add(this.btRemove);
      this.pnSelect.Controls.Add(this.btAdd);
      this.pnSelect.Controls.Add(this.btRemoveAll);
      this.pnSelect.Controls.Add(this.btAddAll);
      this.pnSelect.Controls.Add(this.hcObjects);
      this.pnSelect.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnSelect.Location = new System.Drawing.Point(0, 32);
      this.pnSelect.Name = "pnSelect";
      this.pnSelect.Size = new System.Drawing.Size(488, 344);
      // 
      // hcObjects
      // 
      this.hcObjects.AllowPopupMenu = false;
      this.hcObjects.AllowNodeChecks = true;
      this.hcObjects.Dock = System.Windows.Forms.DockStyle.Left;
      this.hcObjects.LabelEdit = false;
      this.hcObjects.Location = new System.Drawing.Point(0, 0);
      this.hcObjects.MultipleSelect = false;
      this.hcObjects.Name = "hcObjects";
      this.hcObjects.Size = new System.Drawing.Size(222, 251);
      this.hcObjects.ReadOnly = true;
      this.hcObjects.RecursiveCheck = true;
      this.hcObjects.TabIndex = 0;
      this.hcObjects.NodeStateChanged +=new NodeStateChangeEventHandler(TreeView_NodeStateChanged);
      this.hcObjects.SelectionChanged +=new EventHandler(TreeView_SelectionChanged);
      this.hcObjects.Lock +=new EventHandler(TreeView_Lock);
      this.hcObjects.Unlock +=new EventHandler(TreeView_Unlock);
      this.hcObjects.HierarchyError += new EventHandler<HierarchyAsyncErrorEventArgs>(OnHierarchyError);
      // 
      // lbxDbObjects
      // 
      this.lbxDbObjects.Dock = System.Windows.Forms.DockStyle.Right;
      this.lbxDbObjects.Location = new System.Drawing.Point(263, 0);
      this.lbxDbObjects.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.lbxDbObjects.LookAndFeel.UseDefaultLookAndFeel = false;
      this.lbxDbObjects.Name = "lbxDbObjects";
      this.lbxDbObjects.Size = new System.Drawing.Size(222, 252);
      this.lbxDbObjects.TabIndex = 5;
      this.lbxDbObjects.KeyDown +=new KeyEventHandler(lbxDbObjects_KeyDown);
      this.lbxDbObjects.DoubleClick +=new EventHandler(lbxDbObjects_DoubleClick);
      this.lbxDbObjects.SelectedIndexChanged +=new EventHandler(lbxDbObjects_SelectedIndexChanged);
      this.lbxDbObjects.MouseMove +=new MouseEventHandler(lbxDbObjects_MouseMove);
      // 
      // btRemove
      // 
      this.btRemove.Enabled = false;
      this.btRemove.Location = new System.Drawing.Point(236, 153);
      this.btRemove.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.btRemove.LookAndFeel.UseDefaultLookAndFeel = false;
      this.btRemove.Name = "btRemove";
      this.btRemove.Size = new System.Drawing.Size(24, 24);
      this.btRemove.TabIndex = 3;
      this.btRemove.Click +=new EventHandler(btRemove_Click);
      // 
      // btAdd
      // 
      this.btAdd.Enabled = false;
      this.btAdd.Location = new System.Drawing.Point(236, 115);
      this.btAdd.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.btAdd.LookAndFeel.UseDefaultLookAndFeel = false;
      this.btAdd.Name = "btAdd";
      this.btAdd.Size = new System.Drawing.Size(24, 24);
      this.btAdd.TabIndex = 2;
      this.btAdd.Click +=new EventHandler(btAdd_Click);
      // 
      // btRemoveAll
      // 
      this.btRemoveAll.Enabled = false;
      this.btRemoveAll.Location = new System.Drawing.Point(236, 191);
      this.btRemoveAll.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.btRemoveAll.LookAndFeel.UseDefaultLookAndFeel = false;
      this.btRemoveAll.Name = "btRemoveAll";
      this.btRemoveAll.Size = new System.Drawing.Size(24, 24);
      this.btRemoveAll.TabIndex = 4;
      this.btRemoveAll.Click +=new EventHandler(btRemoveAll_Click);
      // 
      // btAddAll
      // 
      this.btAddAll.Location = new System.Drawing.Point(236, 77);
      this.btAddAll.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.btAddAll.LookAndFeel.UseDefaultLookAndFeel = false;
      this.btAddAll.Name = "btAddAll";
      this.btAddAll.Size = new System.Drawing.Size(24, 24);
      this.btAddAll.TabIndex = 1;
      this.btAddAll.Click +=new EventHandler(btAddAll_Click);
      // 
      // imageList2
      // 
      this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Magenta;
      this.Controls.Add(this.pnSelect);
      this.Controls.Add(this.panelHeader);
      this.Name = "ObjectSelectControl";
      this.Size = new System.Drawing.Size(488, 344);
      this.ShowHeader = false;
      this.panelHeader.ResumeLayout(false);
      this.pnSelect.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.lbxDbObjects)).EndInit();
      this.ResumeLayout(false);
    }
    
    #region Control Events
    /// <summary>
    /// Unchecking the tree node lets NodeStateChanged remove the item from the list and table.
    /// </summary>
    void btRemove_Click(object sender, EventArgs e) {
      hcObjects.SetNodeChecked((INode)lbxDbObjects.SelectedValue, false);
    }

    void btAdd_Click(object sender, EventArgs e) {
      INode node = hcObjects.GetSelectedNode();
      if(node != null)
        hcObjects.SetNodeChecked(node, true);
    }

    void btRemoveAll_Click(object sender, EventArgs e) {
      UnlockCheckedNodes();
    }

    /// <summary>
    /// Lock/Unlock are raised around the call so listeners can block the UI while many nodes
    /// change.
    /// </summary>
    void btAddAll_Click(object sender, EventArgs e) {
      OnLock();
      try {
        hcObjects.SetNodeChecked(null, true);
      }
      finally {
        OnUnlock();
      }
    }

    /// <summary>
    /// Shows the item text as a tooltip only when its measured width plus 31 px reaches the client
    /// width, e.g. 200 + 31 ≥ 222 shows it.
    /// </summary>
    void lbxDbObjects_MouseMove(object sender, MouseEventArgs e) {
      int i = lbxDbObjects.IndexFromPoint(new Point(e.X, e.Y));
      if(i == -1) {
        lbxDbObjects.ToolTip = string.Empty;
        return;
      }
      string itemText = ((INode)lbxDbObjects.Items[i]).Text;
      Graphics graphics = Graphics.FromHwnd(lbxDbObjects.Handle);
      bool markupIsNeeded = graphics.MeasureString(itemText, lbxDbObjects.Font).Width + 31f >= lbxDbObjects.ClientSize.Width;
      graphics.Dispose();
      graphics = null;
      lbxDbObjects.ToolTip = markupIsNeeded ? itemText : string.Empty;
    }

    void lbxDbObjects_SelectedIndexChanged(object sender, EventArgs e) {
      UpdateButtons();
    }

    void lbxDbObjects_KeyDown(object sender, KeyEventArgs e) {
      if(e.KeyCode == Keys.Delete && lbxDbObjects.SelectedIndex > -1) {
        hcObjects.SetNodeChecked((INode)lbxDbObjects.SelectedValue, false);
        e.Handled = true;
      }
    }

    void lbxDbObjects_DoubleClick(object sender, EventArgs e) {
      hcObjects.SetNodeChecked((INode)lbxDbObjects.SelectedValue, false);
    }

    void TreeView_SelectionChanged(object sender, EventArgs e) {
      UpdateButtons();
    }

    /// <summary>
    /// The wait indicator is shown only for non-leaf nodes, where the recursive check can touch
    /// many children. Sorting is off during the rebuild and set back to ascending afterwards, even
    /// on failure.
    /// </summary>
    void TreeView_NodeStateChanged(object sender, NodeStateChangeEventArgs e) {
      bool needShowWaitMode = (e.Node != null && !e.Node.IsAlwaysLeaf);
      if(needShowWaitMode)
        ServiceManager.Wait.Start();

      OnLock();
      lbxDbObjects.BeginUpdate();
      lbxDbObjects.SortOrder = System.Windows.Forms.SortOrder.None;
      try {
        RemoveAllObjects(e.CheckedNode);
        OnSelectedObjectsChanged(EventArgs.Empty);
      }
      finally {
        lbxDbObjects.SortOrder = System.Windows.Forms.SortOrder.Ascending;
        lbxDbObjects.EndUpdate();
        OnUnlock();
        if(needShowWaitMode)
          ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Blocks the list and every button while the tree works.
    /// </summary>
    void TreeView_Lock(object sender, EventArgs e) {
      this.Cursor = Cursors.WaitCursor;
      lbxDbObjects.Enabled = btAdd.Enabled = btAddAll.Enabled = btRemove.Enabled = btRemoveAll.Enabled = false;
    }

    /// <summary>
    /// Makes sure some node is selected when the tree finishes, then re-enables the list and
    /// recalculates buttons.
    /// </summary>
    void TreeView_Unlock(object sender, EventArgs e) {
      if(hcObjects.SelectedNodes.Count == 0 && hcObjects.GetFirstNode() != null)
        hcObjects.SelectNode((INode)hcObjects.GetFirstNode().Tag, true);
      Cursor = Cursors.Arrow;
      lbxDbObjects.Enabled = true;
      UpdateButtons();
    }
    #endregion
    
    /// <summary>
    /// Enforces a 250 px minimum width and a 150 px minimum selection area. Tree and list each get
    /// (Width − button width)/2 − 6, e.g. (488 − 24)/2 − 6 = 226, and the buttons sit 6 px right of
    /// the tree.
    /// </summary>
    protected override void AdjustControls() {
      if(this.Width < 250)
        this.Width = 250;

      if(pnSelect.Height < 150)
        this.Height = 150 + panelHeader.Height;

      const int ind = 6; // offset from hcObjects
      int width = (this.Width - btAdd.Width) / 2 - ind;

      // Resizing controls
      hcObjects.Width = lbxDbObjects.Width = width;
      lbRightText.Left = lbxDbObjects.Left;
      btAdd.Left = btAddAll.Left = btRemove.Left = btRemoveAll.Left = hcObjects.Right + ind;

      int vCenter = pnSelect.Height / 2;

      int y = vCenter;
      // Tries a 14 px gap first; if the last button would pass the list's bottom, it retries with
      // 7.
      SetVerticalButtonsParams(y, 14);

      if(btRemoveAll.Bottom > lbxDbObjects.Bottom) {
        y = vCenter;
        SetVerticalButtonsParams(y, 7);
      }
    }

    /// <summary>
    /// Puts add buttons above center and remove buttons below; with center 172 and gap 14, tops are
    /// 96, 134, 186 and 224.
    /// </summary>
    void SetVerticalButtonsParams(int center, byte interval) {
      btAdd.Top = center - btAdd.Height - interval;
      btAddAll.Top = btAdd.Top - (btAdd.Height + interval);
      btRemove.Top = center + interval;
      btRemoveAll.Top = btRemove.Top + btAdd.Height + interval;
    }

    /// <summary>
    /// Skipped while an update is open. The hierarchy must already be set because IsRefreshing is
    /// read.
    /// </summary>
    void UpdateButtons() {
      if(lockCounter > 0)
        return;
      btAdd.Enabled = !hierarchy.IsRefreshing && hcObjects.GetSelectedNode() != null && !hcObjects.IsNodeChecked(hcObjects.GetSelectedNode()) && !isChangingTreeState;

      bool enableRemoveAll = false;
      // Add-all is enabled if any top-level node is still unchecked, despite the variable's name.
      foreach(Node node in hcObjects.Nodes) {
        if(!node.Checked) {
          enableRemoveAll = true;
          break;
        }
      }
      btAddAll.Enabled = (hierarchy.IsRefreshing || hcObjects.Nodes.Count <= 0 || isChangingTreeState) ? false : enableRemoveAll;

      btRemove.Enabled = lbxDbObjects.SelectedIndex > -1 && !isChangingTreeState;
      btRemoveAll.Enabled = lbxDbObjects.ItemCount > 0 && !isChangingTreeState;
    }

    /// <summary>
    /// A DbObject uses its object path; other nodes join texts from the root down with '\x0001',
    /// e.g. Db, Sales, Orders. An empty text is replaced by its parent's text.
    /// </summary>
    INode ExpandAndSelect(INode node, bool doDoubleSelect) {
      string path = string.Empty;
      if(node.NodeObject is DbObject)
        path = GetNodeString((DbObject)node.NodeObject);
      else {
        path = node.Text;
        for(INode i = node.ParentNode; i != null; i = i.ParentNode) {
          path = string.IsNullOrEmpty(path) ? i.Text : string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", i.Text, '\x0001', path);
        }
      }
      return ExpandAndSelect(path, doDoubleSelect);
    }

    INode ExpandAndSelect(DbObject dbNode, bool doDoubleSelect) {
      return ExpandAndSelect(GetNodeString(dbNode), doDoubleSelect);
    }

    /// <summary>
    /// Pumps pending messages first. Only HierarchyBase hierarchies can be searched, and errors are
    /// reported and give null.
    /// </summary>
    INode ExpandAndSelect(string path, bool selectNode) {
      Application.DoEvents();
      try {
        return (hierarchy is Devart.SytaTor.Utils.HierarchyBase) ? ((Devart.SytaTor.Utils.HierarchyBase)hierarchy).ExpandPath(path, selectNode, true) : null;
      }
      catch(Exception ex) {
        ServiceManager.HandleException(this, ex);
        return null;
      }
    }

    /// <summary>
    /// Dependencies are resolved to their target object. A path comes only from a
    /// DataConnectionHierarchy, with triggers using their alternative path; otherwise the result is
    /// empty.
    /// </summary>
    string GetNodeString(DbObject dbNode) {
      DbDependency dbDependency = dbNode as DbDependency;
      if(dbDependency != null) dbNode = dbDependency.DbObject;
      DataConnectionHierarchy dataConnectionHierarchy = hierarchy as DataConnectionHierarchy;
      if(dataConnectionHierarchy != null) {
        SchemaType dbSchemaType = dataConnectionHierarchy.SchemaType;

        DbTrigger trigger = dbNode as DbTrigger;
        if(trigger != null)
          return trigger.GetAlternativePath(dbSchemaType);

        else
          return dbNode.GetPath(dbSchemaType);
      }
      return string.Empty;
    }

    void OnLock() {
      if(fireLock != null)
        fireLock(this, EventArgs.Empty);
    }

    void OnUnlock() {
      if(fireUnlock != null)
        fireUnlock(this, EventArgs.Empty);
    }

    /// <summary>
    /// Maps the chosen button index: 0 aborts, 2 ignores further errors, and 1 or any other result
    /// continues.
    /// </summary>
    void OnHierarchyError(object sender, HierarchyAsyncErrorEventArgs e) {
      switch(ServiceManager.Messages.ShowCustomMessage(this, string.Format(CultureInfo.CurrentCulture,  WizardSR.HierarchyAsyncError, e.Exception.Message), ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.IgnoreAllErrors }, 0, 1, MessageBoxIcon.Warning)) {
        case 0:
          e.ErrorAction = HierarchyErrorAction.Abort;
          break;
        case 2:
          e.ErrorAction = HierarchyErrorAction.Ignore;
          break;
        case 1:
        default:
          e.ErrorAction = HierarchyErrorAction.Continue;
          break;
      }
    }
  }
}
