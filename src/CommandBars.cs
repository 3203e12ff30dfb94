using System;
using System.Collections;
using DevExpress.XtraBars;
using Devart.SytaTor;

/// <summary>
/// A bar of this file: its controls come from BarCommandItem.NewControl and show their shortcuts.
/// </summary>
internal abstract class LinkedCommandBar : CommandBarBase
{
	protected LinkedCommandBar(BarManager manager, CommandBarType type, string name, string displayName, Guid id)
		: base(manager, type, name, displayName, id)
	{
	}

	/// <summary>
	/// Links the controls not linked yet and shows their shortcuts.
	/// </summary>
	public override void CreateControls()
	{
		base.CreateControls();
		AssignShortcuts();
	}

	protected override IBarCommandBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position)
	{
		return BarCommandItem.NewControl(this, command, type, position);
	}
}

/// <summary>
/// A toolbar docked at the top of the main form; RowHintValue is its position, whose hundreds
/// choose the toolbar row.
/// </summary>
internal class BarCommandItem : LinkedCommandBar
{
	private int rowHint;
	private bool defaultVisible;

	public BarCommandItem(BarManager manager, string name, string displayName, int position, Guid id, bool defaultVisible)
		: base(manager, CommandBarType.Toolbar, name, displayName, id)
	{
		rowHint = position;
		this.defaultVisible = defaultVisible;
		CreateNativeItem();
	}

	public int RowHintValue
	{
		get { return rowHint; }
	}

	private Bar Bar
	{
		get { return (Bar)NativeItemRef; }
	}

	/// <summary>
	/// Clears the context marks and gives the visibility the bar was declared with.
	/// </summary>
	public bool InitBarVisibility()
	{
		Visibility = Visibility.Undefined;
		return defaultVisible;
	}

	public override bool Visible
	{
		get { return Bar.Visible; }
		set { Bar.Visible = value; }
	}

	public override LinksInfo LinksPersistInfo
	{
		get { return Bar.LinksPersistInfo; }
	}

	public override BarItemLinkCollection BarItemLinks
	{
		get { return Bar.ItemLinks; }
	}

	protected override void CreateNativeItem()
	{
		Bar bar = new Bar(OwnerManager, CommandName);
		bar.Text = DisplayCaption;
		bar.DockStyle = BarDockStyle.Top;
		bar.OptionsBar.AllowDelete = false;
		OwnerManager.Bars.Add(bar);
		bar.Visible = defaultVisible;
		NativeItemRef = bar;
	}

	/// <summary>
	/// Creates the wrapper of a bar control of the given type; buttons need a command.
	/// </summary>
	internal static IBarCommandBarControl NewControl(IBarCommandBar bar, ICommand command, CommandBarControlType type, int position)
	{
		switch (type)
		{
		case CommandBarControlType.ComboBox:
		case CommandBarControlType.DropDownComboBox:
		case CommandBarControlType.ImageEdit:
			return command == null ? null : new ComboBoxBarItem(bar, type, command, position);
		case CommandBarControlType.PopupMenu:
			return new SubMenuBarItem(bar, type, command, position);
		default:
			return command == null ? null : new ButtonBarItem(bar, type, command, position);
		}
	}
}

/// <summary>
/// The main menu bar of the bar manager.
/// </summary>
internal class RootCommandBar : LinkedCommandBar
{
	public RootCommandBar(BarManager manager, string name, string displayName, Guid id)
		: base(manager, CommandBarType.Menu, name, displayName, id)
	{
		CreateNativeItem();
	}

	private Bar Bar
	{
		get { return (Bar)NativeItemRef; }
	}

	public override bool Visible
	{
		get { return Bar.Visible; }
		set { Bar.Visible = value; }
	}

	public override LinksInfo LinksPersistInfo
	{
		get { return Bar.LinksPersistInfo; }
	}

	public override BarItemLinkCollection BarItemLinks
	{
		get { return Bar.ItemLinks; }
	}

	protected override void CreateNativeItem()
	{
		Bar bar = OwnerManager.MainMenu;
		if (bar == null)
		{
			bar = new Bar(OwnerManager, CommandName);
			bar.DockStyle = BarDockStyle.Top;
			bar.OptionsBar.AllowDelete = false;
			OwnerManager.Bars.Add(bar);
			OwnerManager.MainMenu = bar;
		}
		bar.Text = DisplayCaption;
		NativeItemRef = bar;
	}
}

/// <summary>
/// A submenu: a submenu item in the parent bar whose drop-down holds this bar's controls.
/// </summary>
internal class ChildCommandBar : LinkedCommandBar
{
	protected string name;
	protected bool hasPopupItems;
	private ICommandBar parent;
	private SubMenuBarItem menuItem;

	public ChildCommandBar(BarManager manager, ICommandBar parent, string name, string displayName, int position, ICommand command, Guid id)
		: base(manager, CommandBarType.Menu, name, displayName, id)
	{
		this.name = name;
		this.parent = parent;
		menuItem = (SubMenuBarItem)parent.AddControl(command, CommandBarControlType.PopupMenu, position);
		menuItem.SetCommandBar(this);
		CreateNativeItem();
		menuItem.UpdateState(true);
	}

	public override string ParentName
	{
		get { return parent.Name; }
	}

	public override bool Visible
	{
		get { return menuItem.Visible; }
		set { menuItem.Visible = value; }
	}

	public override LinksInfo LinksPersistInfo
	{
		get { return ((BarSubItem)NativeItemRef).LinksPersistInfo; }
	}

	public override BarItemLinkCollection BarItemLinks
	{
		get { return ((BarSubItem)NativeItemRef).ItemLinks; }
	}

	protected override void CreateNativeItem()
	{
		BarSubItem item = (BarSubItem)menuItem.BarItem;
		item.Popup += new EventHandler(subMenu_BeforePopup);
		NativeItemRef = item;
	}

	/// <summary>
	/// Refreshes the item states each time the submenu opens.
	/// </summary>
	protected virtual void subMenu_BeforePopup(object sender, EventArgs e)
	{
		UpdateControls();
		RaisePopup();
	}
}

/// <summary>
/// A popup menu bar: a context menu, or the drop-down of a button.
/// </summary>
internal class PopupCommandBar : LinkedCommandBar
{
	public PopupCommandBar(BarManager manager, string name, Guid id)
		: base(manager, CommandBarType.Popup, name, name, id)
	{
		CreateNativeItem();
	}

	private PopupMenu Menu
	{
		get { return (PopupMenu)NativeItemRef; }
	}

	public override bool Visible
	{
		get { return Menu.Visible; }
		set { }
	}

	public override LinksInfo LinksPersistInfo
	{
		get { return Menu.LinksPersistInfo; }
	}

	public override BarItemLinkCollection BarItemLinks
	{
		get { return Menu.ItemLinks; }
	}

	/// <summary>
	/// Copies this popup's controls into the given bar.
	/// </summary>
	public void AddPopupItems(ICommandBar bar, string name)
	{
		for (int i = 0; i < ControlItems.Count; i++)
			bar.AddControl(ControlItems[i].Command, ControlItems[i].Type, ControlItems[i].Position);
	}

	protected override void CreateNativeItem()
	{
		PopupMenu menu = new PopupMenu(OwnerManager);
		menu.Popup += new EventHandler(OnPopup);
		NativeItemRef = menu;
	}

	private void OnPopup(object sender, EventArgs e)
	{
		UpdateControls();
		RaisePopup();
	}
}

/// <summary>
/// Orders toolbars by their row hint.
/// </summary>
internal sealed class CommandBarComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return ((BarCommandItem)x).RowHintValue.CompareTo(((BarCommandItem)y).RowHintValue);
	}
}
