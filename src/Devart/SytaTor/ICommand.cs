using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	/// <summary>
	/// Result of a command target: Ready stops the search for a handler, Unknown and Unsupported
	/// pass the command on, UnknownCommand drops the target.
	/// </summary>
	public enum CommandStatus
	{
		Unknown = 0,
		None = Unknown,
		Ready = 1,
		Supported = Ready,
		Enabled = Ready,
		Ok = Ready,
		Handled = Ready,
		Invalid = Ready,
		Unsupported = 2,
		NotSupported = Unsupported,
		UnknownCommand = 3
	}

	[Flags]
	public enum CommandFlags
	{
		None = 0,
		Default = None,
		Enabled = None,
		Disabled = 0x1,
		DefaultDisabled = Disabled,
		Hide = 0x2,
		Invisible = Hide,
		Checked = 0x4,
		Check = Checked,
		Popup = Checked,
		HotCommand = 0x8,
		ToolTip = 0x10,
		Global = 0x20,
		Ignored = 0x40,
		FilterOut = 0x80,
		Hideable = 0x100,
		Dockable = 0x200,
		Listed = 0x400,
		DropDown = 0x800,
		Dialog = 0x1000,
		Dynamic = ToolTip,
		Editor = 0x4000
	}

	public delegate void CommandHandler(ICommand command, ref CommandStatus status, object instance);

	public interface ICommand
	{
		string Name { get; }
		string Group { get; }
		string Category { get; }
		string Text { get; set; }
		string ToolTip { get; set; }
		Image Icon { get; }
		CommandFlags Flags { get; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		bool Checked { get; set; }
		System.Collections.ICollection Controls { get; }
	}

	public interface IListCommand : ICommand
	{
		int SelectedIndex { get; set; }
		IList<string> Items { get; }
	}

	public interface ICommandTarget
	{
		void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update);
		CommandStatus UpdateCommand(ICommand command, object instance);
		CommandStatus InvokeCommand(ICommand command, object instance);
	}

	/// <summary>
	/// A filter is a command target asked before the owner's own handlers.
	/// </summary>
	public interface IFilterCommands
	{
		void AddCommandsFilter(ICommandTarget target);
		void RemoveCommandsFilter(ICommandTarget target);
	}

	[Guid("CBC67B2A-F434-4A6E-87C6-7E79A0B108D4")]
	public interface ICommandService
	{
		ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, CommandFlags flags);
		bool RemoveCommand(ICommand command);
		ICommand FindCommand(string commandName, string commandGroup);
		CommandStatus InvokeCommand(string commandName, string commandGroup, object instance);
		CommandStatus InvokeCommand(ICommand command, object instance);
		CommandStatus UpdateCommand(ICommand command, object instance);
		void RegisterCommandGroup(string commandGroup, Guid moduleId);
	}

	public interface IClipboardUser
	{
		bool CanCut { get; }
		bool CanCopy { get; }
		bool CanPaste { get; }
		void Cut();
		void Copy();
		void Paste();
	}

	/// <summary>
	/// An object whose settings are read and written by name.
	/// </summary>
	public interface IPropertyProvider
	{
		bool IsPropertySupported(string propertyName);
		object GetProperty(string propertyName);
		void SetProperty(string propertyName, object value);
	}

	/// <summary>
	/// A control that shows its state on the status bar while it is active.
	/// </summary>
	public interface IStatusBarUser
	{
	}
}
