/*
 * Wraps DevExpress bar items behind the host's command-bar control interfaces, so that commands
 * drive buttons, combo boxes, submenus and a list-box popup. BarItemWrapper holds the shared
 * state: the host bar, the bound command, and the link or persist info that places the item on a
 * bar. It creates the native BarItem lazily, on first read of the BarItem property, through the
 * subclass's CreateBarItem, which ends in AttachBarItem. UpdateState copies the command's state
 * onto the native item, and clicks and edits flow back through the host bar's OnItemClicked or
 * InvokeCommand. ListBoxPopupBar builds a popup container with one ListBoxCommandControl, refills
 * it before each popup and writes the picked index back to its list command.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

/// <summary>
/// Base for the bar-item wrappers. Created means the native BarItem exists; IsCreated means the
/// item has been placed on a bar through a link or persist info. The two can differ in either
/// direction.
/// </summary>
abstract class BarItemWrapper : IBarCommandBarControl {
  protected CommandBarControlType ControlType;
  protected IBarCommandBar HostBar = null;
  protected ICommand BoundCommand = null;
  /// <summary>
  /// Set once by the constructor; the Position setter always throws, so the position is fixed for
  /// the wrapper's lifetime.
  /// </summary>
  protected int BarPosition = -1;
  protected IShortcutTableEntry ShortcutEntry = null;
  protected LinkPersistInfo PersistInfo = null;
  protected BarItemLink ItemLink = null;
  protected BarItem NativeBarItem = null;
  /// <summary>
  /// Re-entrancy guard shared by the click handlers of subclasses, so a click raised while one is
  /// being handled is ignored.
  /// </summary>
  protected bool ClickInProgress = false;

  public BarItemWrapper(IBarCommandBar parentBar, CommandBarControlType type, ICommand command, int position) {
    HostBar = parentBar;
    ControlType = type;
    BoundCommand = command;
    BarPosition = position;
  }

  internal virtual bool Created {
    get { return NativeBarItem != null; }
  }

  protected virtual void CreateBarItem() { }

  /// <summary>
  /// Reading or writing Caption, Enabled or ToolTip goes through BarItem and so creates the native
  /// item if it does not exist yet.
  /// </summary>
  public virtual string Caption {
    get { return BarItem.Caption; }
    set { BarItem.Caption = value; }
  }

  public virtual ICommand Command {
    get { return BoundCommand; }
  }

  public virtual bool Enabled {
    get { return BarItem.Enabled; }
    set { BarItem.Enabled = value; }
  }

  public virtual int Position {
    get { return BarPosition; }
    set { throw new InvalidOperationException("Position changing is not allowed."); }
  }

  public virtual IShortcutTableEntry Shortcut {
    get { return ShortcutEntry; }
    // The entry is always stored, but it reaches the native item only if that item already exists.
    // A null entry removes the item's shortcut.
    set {
      ShortcutEntry = value;
      if (NativeBarItem != null) {
        if (ShortcutEntry != null)
          NativeBarItem.ItemShortcut = new BarShortcut((Keys)ShortcutEntry.FirstKey, (Keys)ShortcutEntry.SecondKey);
        else
          NativeBarItem.ItemShortcut = null;
      }
    }
  }

  public virtual string ToolTip {
    get { return BarItem.Hint; }
    set { BarItem.Hint = value; }
  }

  public virtual CommandBarControlType Type {
    get { return ControlType; }
  }

  public virtual bool Visible {
    // Precedence is the live link, then the persisted link, then the persisted flag. With neither
    // a link nor persist info the control reports hidden.
    get {
      if (ItemLink != null)
        return ItemLink.Visible;

      if (PersistInfo != null) {
        if (PersistInfo.Link != null)
          return PersistInfo.Link.Visible;
        else
          return PersistInfo.Visible;
      }
      else
        return false;
    }
    // Writes to every holder that exists, so the link and the persisted data agree whichever of
    // them is read later.
    set {
      if (ItemLink != null)
        ItemLink.Visible = value;

      if (PersistInfo != null) {
        PersistInfo.Visible = value;
        if (PersistInfo.Link != null)
          PersistInfo.Link.Visible = value;
      }
    }
  }

  public virtual ICommandBar ParentBar {
    get { return HostBar; }
  }

  public virtual bool IsCreated {
    get { return LinkPersistInfo != null || BarItemLink != null; }
  }

  public LinkPersistInfo LinkPersistInfo {
    get { return PersistInfo; }
    set { PersistInfo = value; }
  }

  public BarItemLink BarItemLink {
    get { return ItemLink; }
    set { ItemLink = value; }
  }

  public BarItem BarItem {
    // Lazy creation point: the subclass's CreateBarItem is expected to call AttachBarItem, which
    // fills NativeBarItem before the return.
    get {
      if (NativeBarItem == null)
        CreateBarItem();
      return NativeBarItem;
    }
  }

  public event EventHandler BarItemCreated;

  /// <summary>
  /// Names the item "Group.Name" from the command, e.g. group Edit and command Copy give
  /// "Edit.Copy". BarItemCreated fires after the assignment, so handlers can already read BarItem.
  /// </summary>
  public void AttachBarItem(BarItem item) {
    NativeBarItem = item;
    if (NativeBarItem != null && BoundCommand != null)
      NativeBarItem.Name = BoundCommand.Group + "." + BoundCommand.Name;
    if (BarItemCreated != null)
      BarItemCreated(this, EventArgs.Empty);
  }

  public virtual void SetBeginGroup(bool value) {
    if (LinkPersistInfo != null)
      LinkPersistInfo.BeginGroup = value;
    else if (BarItemLink != null)
      BarItemLink.BeginGroup = value;
  }

  /// <summary>
  /// Does nothing until the control is placed on a bar. With byDefault true, the icon, text and
  /// tooltip are copied unconditionally. Otherwise only commands flagged ToolTip update text and
  /// tooltip, and only with non-empty values, so blank strings never wipe an existing caption.
  /// </summary>
  public virtual void UpdateState(bool byDefault) {
    if ((BoundCommand == null) || !IsCreated)
      return;

    Enabled = BoundCommand.Enabled;
    Visible = BoundCommand.Visible;

    if (byDefault) {
      if (BarItem != null)
        BarItem.Glyph = BoundCommand.Icon;
      Caption = BoundCommand.Text;
      ToolTip = BoundCommand.ToolTip;
    }
    else {
      if ((BoundCommand.Flags & CommandFlags.ToolTip) != 0) {
        if (!String.IsNullOrEmpty(BoundCommand.Text))
          Caption = BoundCommand.Text;
        if (!String.IsNullOrEmpty(BoundCommand.ToolTip))
          ToolTip = BoundCommand.ToolTip;
      }
    }
  }
}

/// <summary>
/// Wraps a BarButtonItem. For MRU lists, the button can temporarily take on the command of an entry
/// clicked in its drop-down bar.
/// </summary>
sealed class ButtonBarItem : BarItemWrapper {
  private IBarCommandBar tempParentBar = null;
  /// <summary>
  /// The command given at construction. An MRU button reverts to it when a swapped-in command
  /// becomes unusable.
  /// </summary>
  private ICommand tempCommand = null;

  public ButtonBarItem(IBarCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
    : base(parentBar, type, command, position) {
    tempCommand = command;
  }

  /// <summary>
  /// On a toolbar (native item is a Bar), visibility is expressed through Enabled. Setting false
  /// disables the button, and setting true leaves it unchanged, so it stays disabled until
  /// something sets Enabled again.
  /// </summary>
  public override bool Visible {
    get {
      if (HostBar.NativeItem is Bar)
        return Enabled;
      else
        return base.Visible;
    }
    set {
      if (HostBar.NativeItem is Bar) {
        if (!value)
          Enabled = false;
      }
      else
        base.Visible = value;
    }
  }

  public override void UpdateState(bool byDefault) {
    base.UpdateState(byDefault);

    if (byDefault && NativeBarItem != null)
      BarItem.Description = ToolTip;

    if (BoundCommand != null) {
      BarButtonItem item = (BarButtonItem)BarItem;
      // The style switches to Check only when a checked command meets a button that is not already
      // down. Down then mirrors Checked on every update.
      if (!item.Down && BoundCommand.Checked)
        item.ButtonStyle = BarButtonStyle.Check;
      item.Down = BoundCommand.Checked;

      // An MRU button showing a swapped-in command falls back to the original command once the
      // current one is disabled or hidden. The reference comparison skips this when the original
      // is already bound.
      if ((!BoundCommand.Enabled || !BoundCommand.Visible) && Type == CommandBarControlType.MRUList && BoundCommand != tempCommand)
        ChangeCommand(tempCommand);
    }
  }

  /// <summary>
  /// Attaches the drop-down bar. For MRU lists, a click on any of that bar's items rebinds this
  /// button to the clicked control's command through SwitchMRULists.
  /// </summary>
  internal void SetCommandBar(ICommandBar value) {
    tempParentBar = value as IBarCommandBar;
    if (Type == CommandBarControlType.MRUList)
      tempParentBar.ItemClicked += new EventHandler(SwitchMRULists);

    SetHasPopup();
  }

  protected override void CreateBarItem() {
    BarButtonItem item = new BarButtonItem(HostBar.BarManager, "");
    item.Name = BoundCommand.Group + "." + BoundCommand.Name;
    item.Id = HostBar.BarManager.GetNewItemId();
    item.Tag = this;
    // Check buttons and MRU lists start as drop-down buttons with the drop-down disabled.
    // SetHasPopup enables it only once a drop-down bar is set and the native item exists.
    if (Type == CommandBarControlType.CheckButton || Type == CommandBarControlType.MRUList) {
      item.ButtonStyle = BarButtonStyle.DropDown;
      item.DropDownEnabled = false;
    }
    item.ItemClick += new ItemClickEventHandler(OnItemClick);
    item.BeforePopup += new EventHandler(OnBeforePopup);
    SetHasPopup();
    AttachBarItem(item);
  }

  private void SetHasPopup() {
    if (tempParentBar == null || NativeBarItem == null)
      return;
    ((BarButtonItem)NativeBarItem).DropDownEnabled = true;
  }

  /// <summary>
  /// Rename first, then let the host bar refresh its bookkeeping, then UpdateState(true), so the
  /// icon, caption and tooltip come from the new command.
  /// </summary>
  private void ChangeCommand(ICommand newCommand) {
    BoundCommand = newCommand;
    BarButtonItem item = (BarButtonItem)BarItem;
    item.Name = BoundCommand.Group + "." + BoundCommand.Name;
    HostBar.UpdateCommand(this);
    UpdateState(true);
  }

  private void OnItemClick(object sender, ItemClickEventArgs e) {
    // The finally block clears the guard even when the host's handler throws, so later clicks are
    // not lost.
    if (!ClickInProgress) {
      ClickInProgress = true;
      try {
        HostBar.OnItemClicked(this);
      }
      finally {
        ClickInProgress = false;
      }
    }
  }

  /// <summary>
  /// Lets the drop-down bar veto the popup. A veto clears DropDownControl so nothing opens.
  /// Otherwise the bar's native popup control is attached, only when none is set yet.
  /// </summary>
  private void OnBeforePopup(object sender, EventArgs e) {
    BarButtonItem item = (BarButtonItem)NativeBarItem;
    bool cancelPopup = false;
    tempParentBar.OnBeforePopup(ref cancelPopup);
    if (cancelPopup)
      item.DropDownControl = null;
    else if (item.DropDownControl == null)
      item.DropDownControl = (PopupControl)tempParentBar.NativeItem;
  }

  private void SwitchMRULists(object sender, EventArgs e) {
    ChangeCommand(((ICommandBarControl)sender).Command);
  }
}

/// <summary>
/// Wraps a BarEditItem whose in-place editor is a combo box, or an MRU edit for ImageEdit.
/// </summary>
sealed class ComboBoxBarItem : BarItemWrapper, ICommandBarComboBox {
  private bool clickFired = false;
  private RepositoryItemComboBox comboBox;
  /// <summary>
  /// Width and caption visibility are cached so they can be set before the native item exists;
  /// CreateBarItem applies them.
  /// </summary>
  private int width;
  private bool captionVisible;
  private int selectedIndex;
  /// <summary>
  /// Width and caption state saved when toolbar customization starts, restored when it ends.
  /// </summary>
  private int tempWidth;
  private bool tempBool;
  /// <summary>
  /// The entry drawn highlighted in bold by OnDrawItem, compared by reference. GetSelectedItem
  /// returns it, not the edit value.
  /// </summary>
  private object topmostLineTag;

  #region Constructor

  public ComboBoxBarItem(IBarCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
    : base(parentBar, type, command, position) {
  }

  protected override void CreateBarItem() {
    // ImageEdit uses an MRU edit with autocomplete. ImageEdit and DropDownComboBox are typed into
    // and invoke the command on validation. Every other type is a pick list: not focusable, with
    // the text editor hidden, and it raises on a buffered value change.
    if (ControlType == CommandBarControlType.ImageEdit)
      comboBox = new RepositoryItemMRUEdit();
    else
      comboBox = new RepositoryItemComboBox();

    comboBox.AutoComplete = ControlType == CommandBarControlType.ImageEdit;
    if (ControlType == CommandBarControlType.ImageEdit || ControlType == CommandBarControlType.DropDownComboBox)
      comboBox.Validating += new System.ComponentModel.CancelEventHandler(OnValidating);
    else {
      comboBox.AllowFocused = false;
      comboBox.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      comboBox.SelectedValueChanged += new EventHandler(comboBox_SelectedValueChanged);
      (comboBox as RepositoryItem).EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
    }
    // DropDownComboBox is the one type not wired to OnChange, so its cached SelectedIndex is not
    // updated from the editor.
    if (ControlType != CommandBarControlType.DropDownComboBox)
      comboBox.SelectedIndexChanged += new EventHandler(OnChange);

    comboBox.DrawItem += new ListBoxDrawItemEventHandler(OnDrawItem);

    // The repository item is registered with the manager before the BarEditItem that uses it is
    // built.
    HostBar.BarManager.RepositoryItems.Add(comboBox);

    // Customization handlers are hooked at creation, so they run only for combo boxes whose native
    // item exists.
    HostBar.BarManager.StartCustomization += new EventHandler(OnStartCustomization);
    HostBar.BarManager.EndCustomization += new EventHandler(OnEndCustomization);

    BarEditItem item = new BarEditItem(HostBar.BarManager, comboBox);
    item.Id = HostBar.BarManager.GetNewItemId();
    item.Tag = this;
    item.Name = BoundCommand.Group + "." + BoundCommand.Name;

    // Applies the values cached by Width and CaptionVisible before creation.
    item.Width = width;
    item.PaintStyle = captionVisible ? BarItemPaintStyle.Caption : BarItemPaintStyle.Standard;
    
    AttachBarItem(item);
  }

  #endregion

  private BarEditItem BarEditItem {
    get { return (BarEditItem)BarItem; }
  }

  #region ICommandBarComboBox Members

  public object GetSelectedItem() {
    return topmostLineTag;
  }

  public void SetSelectedItem(object value) {
    topmostLineTag = value;
  }

  public override bool Visible {
    get {
      if (HostBar.NativeItem is Bar)
        return Enabled;
      else
        return base.Visible;
    }
    set {
      if (HostBar.NativeItem is Bar) {
        if (!value)
          Enabled = false;
      }
      else
        base.Visible = value;
    }
  }

  /// <summary>
  /// Entries are cast to string, so an item of any other type would throw InvalidCastException.
  /// </summary>
  public string this[int index] {
    get { return (string)comboBox.Items[index]; }
    set { comboBox.Items[index] = value; }
  }

  public bool CaptionVisible {
    get {
      if (NativeBarItem == null)
        return captionVisible;
      return BarEditItem.PaintStyle != BarItemPaintStyle.Standard;
    }
    set {
      captionVisible = value;
      if (NativeBarItem != null) {
        if (value)
          BarEditItem.PaintStyle = BarItemPaintStyle.Caption;
        else
          BarEditItem.PaintStyle = BarItemPaintStyle.Standard;
      }
    }
  }

  public int ItemCount {
    get { return comboBox.Items.Count; }
  }

  /// <summary>
  /// The getter returns the cached index, not the editor's current one.
  /// </summary>
  public int SelectedIndex {
    get { return selectedIndex; }
    // A non-negative index puts that entry into EditValue. A negative one clears the text only for
    // plain ComboBox, and other types keep their value. The cache is updated in every case.
    set {
      if (value >= 0)
        BarEditItem.EditValue = comboBox.Items[value];
      else if (ControlType == CommandBarControlType.ComboBox)
        BarEditItem.EditValue = "";
      selectedIndex = value;
    }
  }

  public string Text {
    get {
      // While an in-place editor is open its value is read directly, giving the text being edited
      // rather than the item's committed EditValue.
      if (BarEditItem.Manager.ActiveEditor != null)
        return (string)((ComboBoxEdit)BarEditItem.Manager.ActiveEditor).EditValue;
      else
        return (string)BarEditItem.EditValue;
    }
    set {
      // Reference comparison: assigning the very same string object is skipped.
      if (BarEditItem.EditValue != (object)value)
        BarEditItem.EditValue = value;
    }
  }

  public int Width {
    get {
      if (NativeBarItem == null)
        return width;
      return BarEditItem.Width;
    }
    set {
      width = value;
      if (NativeBarItem != null)
        BarEditItem.Width = value;
    }
  }

  /// <summary>
  /// ImageEdit lists put new entries at the top once they hold anything, e.g. ["a"] plus "b" gives
  /// ["b","a"] and returns 0. The first entry, and every entry of other types, is appended and its
  /// index returned.
  /// </summary>
  public int AddItem(string item) {
    if (ControlType == CommandBarControlType.ImageEdit)
      if (comboBox.Items.Count > 0) {
        comboBox.Items.Insert(0, item);
        return 0;
      }
    return comboBox.Items.Add(item);
  }

  public void ClearItems() {
    comboBox.Items.Clear();
  }

  public void RemoveItem(int index) {
    comboBox.Items.RemoveAt(index);
  }

  #endregion

  public event EventHandler Change;

  /// <summary>
  /// clickFired stops a command invocation from re-entering while one is running. Change is raised
  /// every time, even without a command or when the invocation was skipped.
  /// </summary>
  private void Raise() {
    if (BoundCommand != null && !clickFired) {
      try {
        clickFired = true;
        HostBar.InvokeCommand(this);
      }
      finally {
        clickFired = false;
      }
    }
    if (Change != null)
      Change(this, EventArgs.Empty);
  }

  private void OnValidating(object sender, System.ComponentModel.CancelEventArgs c) {
    Raise();
  }

  private void comboBox_SelectedValueChanged(object sender, EventArgs e) {
    // Raises only while an in-place editor is open, so only changes made during editing invoke the
    // command.
    if (BarEditItem.Manager.ActiveEditor != null)
      Raise();
  }

  /// <summary>
  /// During customization the item is forced visible-with-caption, enabled and 90 wide, so it can
  /// be seen and handled. The real values are saved first.
  /// </summary>
  private void OnStartCustomization(object sender, EventArgs e) {
    tempWidth = BarEditItem.Width;
    tempBool = CaptionVisible;
    CaptionVisible = true;
    BarEditItem.Enabled = true;
    BarEditItem.Width = 90;
  }

  private void OnEndCustomization(object sender, EventArgs e) {
    BarEditItem.Width = tempWidth;
    CaptionVisible = tempBool;
    // Enabled is taken again from the command rather than restored, since the command state may
    // have changed meanwhile.
    BarEditItem.Enabled = BoundCommand.Enabled;
  }

  private void OnChange(object sender, EventArgs e) {
    if (BarEditItem.Manager.ActiveEditor != null) {
      SelectedIndex = ((ComboBoxEdit)BarEditItem.Manager.ActiveEditor).SelectedIndex;
      if (ControlType == CommandBarControlType.DropDownComboBox && SelectedIndex > -1)
        Raise();
    }
  }

  /// <summary>
  /// Only the entry equal to topmostLineTag is custom-drawn: the background in selection or window
  /// colours, then the text in bold, 2 pixels below the top. Handled suppresses the default drawing
  /// for that entry alone.
  /// </summary>
  private void OnDrawItem(object sender, ListBoxDrawItemEventArgs e) {
    if (e.Item == topmostLineTag) {
      System.Drawing.Brush brush;
      System.Drawing.Brush textBrush;
      if (e.State == DrawItemState.Selected) {
        brush = System.Drawing.SystemBrushes.Highlight;
        textBrush = System.Drawing.SystemBrushes.HighlightText;
      }
      else {
        brush = System.Drawing.SystemBrushes.Window;
        textBrush = System.Drawing.SystemBrushes.WindowText;
      }
      e.Graphics.FillRectangle(brush, e.Bounds);

      Devart.SytaTor.Utils.WinUtils.FixFPU();
      System.Drawing.Font boldFont = new System.Drawing.Font(e.Appearance.Font.FontFamily, e.Appearance.Font.Size, System.Drawing.FontStyle.Bold);
      e.Graphics.DrawString(e.Item.ToString(), boldFont, textBrush, e.Bounds.Left, e.Bounds.Top + 2);
      e.Handled = true;
    }
  }
}

/// <summary>
/// Wraps a BarSubItem whose menu content comes from another command bar.
/// </summary>
class SubMenuBarItem : BarItemWrapper {
  ICommandBar internalBar = null;

  public SubMenuBarItem(IBarCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
    : base(parentBar, type, command, position) {
  }

  internal ICommandBar GetCommandBar() {
    return internalBar;
  }

  internal void SetCommandBar(ICommandBar value) {
    internalBar = value;
  }

  /// <summary>
  /// Without a command, the item is enabled exactly when the submenu has controls, e.g. an empty
  /// bar gives a disabled item. An empty caption falls back to the bar's display name.
  /// </summary>
  public override void UpdateState(bool byDefault) {
    base.UpdateState(byDefault);

    if (byDefault && NativeBarItem != null) {
      if (BoundCommand != null)
        NativeBarItem.Name = BoundCommand.Group + "." + BoundCommand.Name;
      NativeBarItem.Description = NativeBarItem.Hint;
    }

    if (internalBar != null) {
      if (BoundCommand == null)
        Enabled = (internalBar.Controls.Count > 0);

      if (String.IsNullOrEmpty(Caption))
        Caption = internalBar.DisplayName;
    }
  }

  protected override void CreateBarItem() {
    BarSubItem item = new BarSubItem(HostBar.BarManager, "");
    item.Id = HostBar.BarManager.GetNewItemId();
    item.Tag = this;
    item.CanOpenMenu += new CanOpenMenuEventHandler(Button_CanOpenMenu);
    item.ItemClick += new ItemClickEventHandler(Button_Click);
    HostBar.BarManager.Items.Add(item);

    AttachBarItem(item);
  }

  /// <summary>
  /// The menu opens only if the item is enabled and a submenu bar with at least one control is set.
  /// </summary>
  protected virtual void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen) {
    canOpen = NativeBarItem.Enabled && internalBar != null && internalBar.Controls.Count > 0;
  }

  protected virtual void Button_Click(object sender, ItemClickEventArgs e) {
    if (!ClickInProgress) {
      ClickInProgress = true;
      try {
        HostBar.OnItemClicked(this);
      }
      finally {
        ClickInProgress = false;
      }
    }
  }
}

/// <summary>
/// Exposes a ListBoxInfoControl, which fills its popup, as a list-box command control bound to a
/// list command.
/// </summary>
class ListBoxCommandControl : ICommandBarListBox {
  protected CommandBarControlType ControlType;
  private ListBoxInfoControl control;
  private IListCommand commandList;
  private string caption;
  protected IBarCommandBar ParentHost = null;

  public ListBoxCommandControl(IBarCommandBar parentBar, CommandBarControlType type, IListCommand commandList) {
    this.commandList = commandList;
    ParentHost = parentBar;
    ControlType = type;
    control = new ListBoxInfoControl();
    // The list runs in Undo mode only for the command named "UndoListPopup".
    control.Undo = (Command as ICommand).Name == "UndoListPopup";
    control.Dock = DockStyle.Fill;
    control.ItemClick += new EventHandler(OnClickItem);
  }

  public ListBoxInfoControl GetListBox() {
    return control;
  }

  /// <summary>
  /// Rebuilds the list from the command's items, then sizes the popup container to the list's
  /// visible height and selects the first entry. The parent must be a ListBoxPopupBar whose native
  /// item is a PopupControlContainer, or the cast fails.
  /// </summary>
  public void RefreshItems() {
    control.Items.Clear();

    foreach (string item in commandList.Items) {
      control.Items.Add(item);
    }
    ((ParentHost as ListBoxPopupBar).NativeItem as PopupControlContainer).Height = control.VisibleHeight;
    SelectedIndex = 0;
  }

  #region ICommandBarListBox Members

  public string Caption {
    get { return caption; }
    set { caption = value; }
  }

  public ICommand Command {
    get { return commandList; }
  }

  public bool Enabled {
    get { return control.Enabled; }
    set { control.Enabled = value; }
  }

  /// <summary>
  /// Position, Shortcut and ToolTip are fixed: -1, null and "". The Position setter throws, and the
  /// others ignore assignments.
  /// </summary>
  public int Position {
    get { return -1; }
    set {throw new InvalidOperationException("Position changing is not allowed."); }
  }

  public IShortcutTableEntry Shortcut {
    get { return null; }
    set { }
  }

  public string ToolTip {
    get { return ""; }
    set { }
  }

  public CommandBarControlType Type {
    get { return ControlType; }
  }

  public bool Visible {
    get { return control.Visible; }
    set { control.Visible = value; }
  }

  public ICommandBar ParentBar {
    get { return ParentHost; }
  }

  #endregion

  #region ICommandBarListBox Members

  public string this[int index] {
    get { return (string)control.Items[index]; }
    set { control.Items[index] = value; }
  }

  public int ItemCount {
    get { return control.Items.Count; }
  }

  public int SelectedIndex {
    get { return control.SelectedIndex; }
    set { control.SelectedIndex = value; }
  }

  public int Width {
    get { return control.Width; }
    set { control.Width = value; }
  }

  public int AddItem(string item) {
    return control.Items.Add(item);
  }

  public void ClearItems() {
    control.Items.Clear();
  }

  public void RemoveItem(int index) {
    control.Items.RemoveAt(index);
  }

  #endregion

  /// <summary>
  /// The host bar, a ListBoxPopupBar, copies the selected index to the command before running it.
  /// </summary>
  private void OnClickItem(object sender, EventArgs e) {
    ParentHost.InvokeCommand(this);
  }
}

/// <summary>
/// Drop-down bar holding a single list-box control. Its content is fixed, so adding controls is not
/// supported and the Visible setter is ignored.
/// </summary>
internal class ListBoxPopupBar : CommandBarBase {
  private PopupControlContainer popupControl;
  private IListCommand commands;

  public ListBoxPopupBar(BarManager manager, string name, Guid typeId, IListCommand listCommands):
    base(manager, CommandBarType.DropDownMenu, name, name, typeId) {
    commands = listCommands;
  }

  #region Interface ICustomBar

  /// <summary>
  /// Reports the popup container's own visibility, and false before the container is built.
  /// </summary>
  public override bool Visible {
    get {
      if (popupControl != null)
        return popupControl.Visible;
      else
        return false;
    }
    set { }
  }

  public override ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position) {
    throw new NotSupportedException();
  }

  public override CommandStatus InvokeCommand(ICommandBarControl control) {
    // The chosen index is stored on the list command before the popup closes and the base invokes
    // it, so the command runs with that entry.
    commands.SelectedIndex = (control as ListBoxCommandControl).SelectedIndex;
    popupControl.HidePopup();
    return base.InvokeCommand(control);
  }

  #endregion Interface ICustomBar

  /// <summary>
  /// The command's status is refreshed first. The popup is cancelled unless the status is Enabled
  /// and the command is visible. Otherwise the list is refilled from ControlItems[0], the control
  /// that CreateNativeItem inserted.
  /// </summary>
  public override void OnBeforePopup(ref bool cancelPopup) {
    if (commands != null) {
      CommandStatus state = ServiceManager.Commands.UpdateCommand(commands as ICommand, null);
      cancelPopup = (state != CommandStatus.Enabled) || !commands.Visible;
    }
    if (!cancelPopup && NativeItem != null)
      ((ListBoxCommandControl)ControlItems[0]).RefreshItems();
  }

  #region CommandBarBase implementation

  protected override IBarCommandBarControl CreateBarControl(
    ICommand command, CommandBarControlType type, int position) {
    throw new NotSupportedException();
  }

  /// <summary>
  /// Builds the borderless container, puts the list control in it, records the control among this
  /// bar's items and registers it with the command. NativeItemRef is set last.
  /// </summary>
  protected override void CreateNativeItem() {
    popupControl = new PopupControlContainer();
    popupControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
    ListBoxCommandControl itemInfh = new ListBoxCommandControl(this, CommandBarControlType.PopupMenu, commands);
    popupControl.Controls.Add(itemInfh.GetListBox());
    ControlItems.InsertSorted(itemInfh);
    if (commands != null)
      ((CommandBase)commands).AddControl(itemInfh);
    NativeItemRef = popupControl;
  }

  #endregion
}
