using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	/// <summary>
	/// Kind of a command bar. Toolbar: a docked bar; Menu: the main menu or a submenu; Popup: a
	/// context or drop-down menu; HistoryPopup: a drop-down list of a list command.
	/// </summary>
	public enum CommandBarType
	{
		Toolbar = 0,
		ToolBar = Toolbar,
		Standard = Toolbar,
		Panel = Toolbar,
		ContextMenu = Toolbar,
		Menu = 1,
		MenuDropDown = Menu,
		MainMenu = Menu,
		Popup = 2,
		StatusBar = Popup,
		HistoryPopup = 3,
		HistoryList = HistoryPopup,
		DropDownMenu = HistoryPopup
	}

	/// <summary>
	/// Kind of a bar control. CheckButton and MRUList are buttons with a drop-down arrow; an
	/// MRUList button takes over the command chosen in its drop-down. PopupMenu is a submenu.
	/// </summary>
	public enum CommandBarControlType
	{
		Button = 0,
		BarButtonItem = Button,
		Command = Button,
		MenuItem = Button,
		BarMenuItem = Button,
		CheckButton = 1,
		DropDownMenu = CheckButton,
		BarDropDownButton = CheckButton,
		List = CheckButton,
		MRUList = 2,
		MainMenu = MRUList,
		BarSubItem = MRUList,
		CommandAndPopup = MRUList,
		ComboBox = 3,
		DropDownComboBox = 4,
		ImageEdit = 5,
		PopupMenu = 6
	}

	/// <summary>
	/// How a bar's visibility follows the UI contexts.
	/// </summary>
	public enum Visibility
	{
		Undefined = 0,
		Never = 1,
		AtMenuLayout = 2,
		Neither = 3
	}

	public interface ICommandBarControl
	{
		ICommand Command { get; }
		int Position { get; set; }
		IShortcutTableEntry Shortcut { get; set; }
		CommandBarControlType Type { get; }
		ICommandBar ParentBar { get; }
	}

	public interface ICommandBarListBox : ICommandBarControl
	{
		string this[int index] { get; set; }
		int SelectedIndex { get; set; }
		int Width { get; set; }
		int AddItem(string item);
		void ClearItems();
	}

	public interface ICommandBarComboBox : ICommandBarListBox
	{
		bool CaptionVisible { get; set; }
		string Text { get; set; }
	}

	public interface ICommandBarControlCollection : ICollection
	{
	}

	public interface ICommandBar
	{
		string Name { get; }
		string DisplayName { get; }
		CommandBarType Type { get; }
		Visibility Visibility { get; set; }
		bool Visible { get; set; }
		ICommandBarControlCollection Controls { get; }
		ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position);
		void RemoveControl(ICommandBarControl control);
		void Delete();
	}

	[Guid("588F2432-60A5-4B7B-9EE1-1ACBCD313EB5")]
	public interface ICommandBarService : IEnumerable
	{
		ICommandBar this[string name] { get; }
		ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position);
		ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position, bool defaultVisible, string commandName, string commandGroup, Guid id);
		ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position);
		ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position, string popupBarName);
		ICommandBarComboBox AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position, int width, bool showCaption);
		void RegisterUIContext(string name, Guid id);
		void SetCommandBarAutoVisibility(string commandBarName, string contextName);
		void SetUIContextActive(string contextName, bool active);
		void SetUIContextChangesSuspense(bool suspend);
		void UpdateControls();
	}
}
