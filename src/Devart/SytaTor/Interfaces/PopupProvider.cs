/*
 * Collects the context-menu commands of one provider as name and group entries with an image id
 * and two handlers. The list is built lazily on the first read of Commands, which calls the
 * subclass's Initialize to register entries. RegisterCommandHandlers attaches the handlers later
 * and creates an entry without an image if there is none. UpdateCommand and InvokeCommand both
 * look the command up by name and group and run the matching handler.
 */
using System;
using System.Collections;

namespace Devart.SytaTor.Interfaces
{
	/// <summary>
	/// Supplies the context menu commands for the nodes of one type: each command is shown with
	/// its image and runs through the handlers registered for it.
	/// </summary>
	public abstract class PopupProvider : ICommandTarget
	{
		/// <summary>
		/// One menu command of the provider.
		/// </summary>
		public class CommandInfo
		{
			public string Name;
			public string Group;
			public int ImageId;
			public CommandHandler Invoke;
			public CommandHandler Update;
		}

		private string commandGroup;
		private string commandPrefix;
		private ArrayList commands;

		protected PopupProvider(Type objectType, string commandGroup, string commandPrefix)
		{
			this.commandGroup = commandGroup;
			this.commandPrefix = commandPrefix;
		}

		public IList Commands
		{
			get
			{
				// The list is assigned before Initialize runs, so RegisterCommandInfo's lookup,
				// which reads Commands, finds a list and does not start Initialize again.
				if (commands == null)
				{
					commands = new ArrayList();
					Initialize(commandGroup, commandPrefix);
				}
				return commands;
			}
		}

		protected abstract void Initialize(string commandGroup, string commandPrefix);

		protected void RegisterCommandInfo(string commandName, string commandGroup, int imageId, CommandBarControlType controlType)
		{
			// Registering a name and group pair again only replaces the image id of the existing
			// entry.
			CommandInfo info = Find(commandName, commandGroup);
			if (info == null)
			{
				info = new CommandInfo();
				info.Name = commandName;
				info.Group = commandGroup;
				commands.Add(info);
			}
			info.ImageId = imageId;
		}

		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			CommandInfo info = Find(commandName, commandGroup);
			if (info == null)
			{
				// An entry created here gets image id -1 and is then fetched again to receive the
				// handlers.
				RegisterCommandInfo(commandName, commandGroup, -1, CommandBarControlType.MenuItem);
				info = Find(commandName, commandGroup);
			}
			info.Invoke = invoke;
			info.Update = update;
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			return Run(command, instance, false);
		}

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			return Run(command, instance, true);
		}

		private CommandStatus Run(ICommand command, object instance, bool invoke)
		{
			CommandInfo info = Find(command.Name, command.Group);
			// Unsupported is returned when no entry exists or the entry has no handler of the
			// requested kind. Otherwise the handler starts from Supported and may change the
			// status through the ref argument.
			CommandHandler handler = info == null ? null : (invoke ? info.Invoke : info.Update);
			if (handler == null)
				return CommandStatus.Unsupported;
			CommandStatus status = CommandStatus.Supported;
			handler(command, ref status, instance);
			return status;
		}

		private CommandInfo Find(string commandName, string commandGroup)
		{
			// Linear search; both name and group must match exactly by string equality, so the
			// same name in another group is a different command.
			foreach (CommandInfo info in Commands)
				if (info.Name == commandName && info.Group == commandGroup)
					return info;
			return null;
		}
	}
}
