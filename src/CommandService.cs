/*
 * Keeps named command groups, each tied to a module id, and the commands registered in them, and
 * routes updates and invocations of those commands to handlers. Each update or invoke first builds
 * a target list from the active window, then adds the group's module. Targets are asked in that
 * order, and the first one answering Ready ends the search. That list is a single static instance
 * that is cleared and refilled on every call. The cache methods write and read groups and commands
 * in one shared field order, so the two must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Devart.SytaTor;

#region Class CommandService

internal class CommandService : ICommandService, ICacheable
{
	#region Fields

	/// <summary>
	/// Static, so it is shared by every instance; the list returned by CreateCommandTargetList
	/// stays valid only until the next update or invoke refills it.
	/// </summary>
	private static List<ICommandTarget> _commandTargetList = new List<ICommandTarget>(4);

	/// <summary>
	/// Maps a group name to its CommandGroup; entries are added only through RegisterCommandGroup.
	/// </summary>
	private Hashtable _commandGroups = new Hashtable();

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="CommandService"/> class.
	/// </summary>
	public CommandService()
	{
	}

	#region Methods

	/// <summary>
	/// Returns a new flat list of every command in every group, in hashtable enumeration order
	/// rather than registration order.
	/// </summary>
	internal IList<ICommand> GetAllCommands()
	{
		List<ICommand> list = new List<ICommand>();
		foreach (CommandGroup manager in _commandGroups.Values)
		{
			foreach (CommandBase command in manager.GetCommands().Values)
			{
				list.Add(command);
			}
		}

		return list;
	}

	/// <summary>
	/// The group's module is loaded only if it is already loaded or loadModule is true. An unknown
	/// group, or a module that is not an ICommandTarget, yields null.
	/// </summary>
	protected ICommandTarget GetGroupTarget(string commandGroup, bool loadModule)
	{
		ICommandTarget target = null;
		CommandGroup menuManager = _commandGroups[commandGroup] as CommandGroup;
		if (menuManager != null)
		{
			IModule module = null;
			if (ServiceManager.Modules.IsModuleLoaded(menuManager.GetId()) || loadModule)
				module = ServiceManager.Modules.LoadModule(menuManager.GetId());
			target = module as ICommandTarget;
		}
		return target;
	}

	/// <summary>
	/// Targets are collected in priority order. A tool window contributes its hosted control, but
	/// only once that control is created. A document window contributes its document and then its
	/// active view's control. The group's module always comes last.
	/// </summary>
	private IList<ICommandTarget> CreateCommandTargetList(ICommand command, bool loadModules)
	{
		// Required because the list is static and still holds the previous call's targets.
		_commandTargetList.Clear();

		IWindow window = ServiceManager.Windows.ActiveWindow;
		IToolWindow toolWindow = window as IToolWindow;
		if (toolWindow != null)
		{
			if (toolWindow.IsControlCreated)
			{
				ICommandTarget target = toolWindow.HostedControl as ICommandTarget;
				if (target != null)
					_commandTargetList.Add(target);
			}
		}
		else
		{
			IDocumentWindow docWindow = window as IDocumentWindow;
			if (docWindow != null)
			{
				ICommandTarget target = docWindow.Document as ICommandTarget;
				if (target != null)
					_commandTargetList.Add(target);
				IDocumentView view = docWindow.ActiveView;
				if (view != null)
				{
					target = view.Control as ICommandTarget;
					if (target != null)
						_commandTargetList.Add(target);
				}
			}
		}

		ICommandTarget t = GetGroupTarget(command.Group, loadModules);
		if (t != null)
			_commandTargetList.Add(t);

		return _commandTargetList;
	}

	#endregion

	#region ICommandService Members

	/// <summary>
	/// Throws DbToolsException if the group is not registered or already holds a command with this
	/// name. The Checked flag makes it build a ListCommand instead of a plain CommandBase.
	/// </summary>
	public ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, CommandFlags flags)
	{
		CommandGroup menuManager = _commandGroups[commandGroup] as CommandGroup;
		if (menuManager == null)
			throw new DbToolsException(string.Format("Unknown command group \"{0}\"", commandGroup));
		if (menuManager.FindCommand(commandName) != null)
			throw new DbToolsException(string.Format("Command group \"{0}\" already contains command \"{1}\"", commandGroup, commandName));

		CommandBase command;
		if ((flags & CommandFlags.Checked) > 0)
			command = new ListCommand(commandName, commandGroup, category, displayText, toolTipText, imageId, flags);
		else
			command = new CommandBase(commandName, commandGroup, category, displayText, toolTipText, imageId, flags);
		menuManager.AddCommand(command);

		return command;
	}

	/// <summary>
	/// Removes the entry only if the object registered under that name is this exact instance, so a
	/// different command sharing its name and group is left in place and false is returned.
	/// </summary>
	public bool RemoveCommand(ICommand command)
	{
		if (command == null)
			return false;

		CommandGroup menuManager = _commandGroups[command.Group] as CommandGroup;
		if (menuManager == null)
			return false;

		object registered = menuManager.GetCommands()[command.Name];
		if (registered != (object)command)
			return false;

		menuManager.GetCommands().Remove(command.Name);

		return true;
	}

	/// <summary>
	/// Two different statuses are returned: an unregistered group gives UnknownCommand, while a
	/// missing name in a known group gives Unknown.
	/// </summary>
	public CommandStatus InvokeCommand(string commandName, string commandGroup, object instance)
	{
		CommandGroup menuManager = _commandGroups[commandGroup] as CommandGroup;
		if (menuManager == null)
			return CommandStatus.UnknownCommand;

		ICommand command = menuManager.FindCommand(commandName);
		if (command != null)
			return InvokeCommand(command, instance);
		return CommandStatus.Unknown;
	}

	/// <summary>
	/// The update pass with remove set drops each target that does not answer Ready and stops at
	/// the first one that does. Invocation then runs only if the targets left Enabled true,
	/// stopping at the first Ready. Without that, the update status is returned.
	/// </summary>
	public CommandStatus InvokeCommand(ICommand command, object instance)
	{
		if (command == null)
			return CommandStatus.UnknownCommand;

		IList<ICommandTarget> commandTargets = CreateCommandTargetList(command, true);
		// Any ICommand that is not a CommandBase makes this cast throw InvalidCastException.
		CommandBase dbCommand = (CommandBase)command;

		CommandStatus result = UpdateCommandTargets(dbCommand, commandTargets, instance, true);
		if (command.Enabled)
		{
			for (int i = 0; i < commandTargets.Count; i++)
			{
				result = commandTargets[i].InvokeCommand(command, instance);
				if (result == CommandStatus.Ready)
					break;
			}
		}

		return result;
	}

	public CommandStatus UpdateCommand(string commandName, string commandGroup, object instance)
	{
		return UpdateCommand(FindCommand(commandName, commandGroup), instance);
	}

	/// <summary>
	/// Passes loadModules as false, so refreshing state never loads an unloaded module.
	/// </summary>
	public CommandStatus UpdateCommand(ICommand command, object instance)
	{
		CommandStatus result = CommandStatus.Unknown;
		if (command != null)
		{
			CommandBase dbCommand = (CommandBase)command;
			return UpdateCommandTargets(dbCommand, CreateCommandTargetList(command, false), instance, false);
		}
		return result;
	}

	/// <summary>
	/// Enabled, Visible and, for HotCommand, the text and tooltip are reset from defaults before
	/// any target adjusts them. The index advances only for a kept, non-Ready target. For example,
	/// with remove false, if A answers UnknownCommand it is removed, B answers Unknown so the index
	/// advances, and C answers Ready so the loop stops with Ready. An empty list gives Unknown.
	/// </summary>
	private CommandStatus UpdateCommandTargets(CommandBase command, IList<ICommandTarget> commandTargets, object instance, bool remove)
	{
		command.Enabled = (command.Flags & CommandFlags.Disabled) == 0;
		command.Visible = (command.Flags & CommandFlags.Hide) == 0;
		if ((command.Flags & CommandFlags.HotCommand) != 0)
		{
			command.Text = command.GetDefaultText();
			command.ToolTip = command.GetDefaultToolTip();
		}

		CommandStatus result = CommandStatus.Unknown;
		ICommandTarget target = null;
		for (int i = 0; i < commandTargets.Count; )
		{
			target = commandTargets[i];
			result = target.UpdateCommand(command, instance);
			if ((remove && result != CommandStatus.Ready) || result == CommandStatus.UnknownCommand)
				commandTargets.RemoveAt(i);
			else if (result == CommandStatus.Ready)
				break;
			else
				i++;
		}
		return result;
	}

	/// <summary>
	/// The null checks matter because a Hashtable indexer throws on a null key.
	/// </summary>
	public ICommand FindCommand(string commandName, string commandGroup)
	{
		if (commandGroup == null || commandName == null)
			return null;
		CommandGroup menuManager = _commandGroups[commandGroup] as CommandGroup;
		if (menuManager != null)
			return menuManager.FindCommand(commandName);
		return null;
	}

	public void RegisterCommandGroup(string commandGroup, Guid moduleId)
	{
		if (_commandGroups.ContainsKey(commandGroup))
			throw new DbToolsException(string.Format("Command group {0} already registered.", commandGroup));

		_commandGroups.Add(commandGroup, new CommandGroup(commandGroup, moduleId));
	}

	#endregion

	#region ICacheable Members

	public void ClearCache()
	{
		DiscardLoadedData();
	}

	/// <summary>
	/// Disposes each group but leaves it in the table; LoadFromCache clears the table afterwards.
	/// </summary>
	public void DiscardLoadedData()
	{
		if (_commandGroups != null)
		{
			foreach (CommandGroup menuManager in _commandGroups.Values)
			{
				menuManager.Dispose();
			}
		}
	}

	/// <summary>
	/// Reads a short group count, then per group its name, guid and a short command count. Per
	/// command it reads name, text, tooltip, category, image id, flags and image, mirroring
	/// SaveToCache. Rebuilding through RegisterCommandGroup and AddCommand means duplicate names in
	/// the stream throw.
	/// </summary>
	public void LoadFromCache(System.IO.Stream stream)
	{
		DiscardLoadedData();
		_commandGroups.Clear();

		int commandGroupCount = StreamHelper.ReadShort(stream);
		for (int group = 0; group < commandGroupCount; group++)
		{
			string groupName = StreamHelper.ReadString(stream);
			Guid moduleId = StreamHelper.ReadGuid(stream);
			RegisterCommandGroup(groupName, moduleId);

			int commandCount = StreamHelper.ReadShort(stream);
			for (int i = 0; i < commandCount; i++)
			{
				string commandName = StreamHelper.ReadString(stream);
				string commandText = StreamHelper.ReadString(stream);
				string commandToolTip = StreamHelper.ReadString(stream);
				string commandCategory = StreamHelper.ReadString(stream);
				int imageId = StreamHelper.ReadInt(stream);
				CommandFlags commandFlags = (CommandFlags)StreamHelper.ReadInt(stream);
				CommandBase command = (CommandBase)AddCommand(commandName, groupName, commandCategory, commandText, commandToolTip, imageId, commandFlags);
				command.SetImage(StreamHelper.ReadImage(stream));
			}
		}
	}

	public void SaveToCache(System.IO.Stream stream)
	{
		ICollection dbMenuManagers = _commandGroups.Values;
		StreamHelper.WriteShort(stream, dbMenuManagers.Count);
		foreach (CommandGroup menuManager in dbMenuManagers)
		{
			StreamHelper.WriteString(stream, menuManager.GetName());
			StreamHelper.WriteGuid(stream, menuManager.GetId());
			ICollection commands = menuManager.GetCommands().Values;
			StreamHelper.WriteShort(stream, commands.Count);
			foreach (CommandBase command in commands)
			{
				StreamHelper.WriteString(stream, command.Name);
				StreamHelper.WriteString(stream, command.Text);
				StreamHelper.WriteString(stream, command.ToolTip);
				StreamHelper.WriteString(stream, command.Category);
				StreamHelper.WriteInt(stream, command.ImageId);
				StreamHelper.WriteInt(stream, (int)command.Flags);
				StreamHelper.WriteImage(stream, command.Icon);
			}
		}
	}

	#endregion
}
#endregion
