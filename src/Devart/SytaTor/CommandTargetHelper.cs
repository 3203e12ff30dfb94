using System;
using System.Collections;

namespace Devart.SytaTor
{
	/// <summary>
	/// A command target that keeps invoke and update handlers by command group and name. Filters
	/// added to it are asked first, the last added first.
	/// </summary>
	public class CommandTargetHelper : ICommandTarget, IFilterCommands
	{
		private Hashtable handlers = new Hashtable();
		private ArrayList filters = new ArrayList();

		private static string GetKey(string commandName, string commandGroup)
		{
			return commandGroup + "." + commandName;
		}

		#region ICommandTarget Members
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			handlers[GetKey(commandName, commandGroup)] = new CommandHandler[] { invoke, update };
		}

		public void UnregisterCommandHandlers(string commandName, string commandGroup)
		{
			handlers.Remove(GetKey(commandName, commandGroup));
		}

		public virtual CommandStatus UpdateCommand(ICommand command, object instance)
		{
			return Process(command, instance, 1);
		}

		public virtual CommandStatus InvokeCommand(ICommand command, object instance)
		{
			return Process(command, instance, 0);
		}
		#endregion

		#region IFilterCommands Members
		public void AddCommandsFilter(ICommandTarget target)
		{
			if (target != null && !filters.Contains(target))
				filters.Add(target);
		}

		public void RemoveCommandsFilter(ICommandTarget target)
		{
			filters.Remove(target);
		}
		#endregion

		/// <summary>
		/// Runs the filters, then the registered handler of the given kind (0 invoke, 1 update).
		/// A registered command without an update handler is Ready.
		/// </summary>
		private CommandStatus Process(ICommand command, object instance, int kind)
		{
			if (command == null)
				return CommandStatus.UnknownCommand;
			for (int i = filters.Count - 1; i >= 0; i--)
			{
				ICommandTarget filter = (ICommandTarget)filters[i];
				CommandStatus filterStatus = kind == 0 ? filter.InvokeCommand(command, instance) : filter.UpdateCommand(command, instance);
				if (filterStatus == CommandStatus.Ready)
					return filterStatus;
			}
			CommandHandler[] pair = handlers[GetKey(command.Name, command.Group)] as CommandHandler[];
			if (pair == null)
				return CommandStatus.UnknownCommand;
			CommandStatus status = CommandStatus.Ready;
			if (pair[kind] != null)
				pair[kind](command, ref status, instance);
			return status;
		}
	}
}
