/*
 * A named command group identified by a Guid. It keeps its commands in a Hashtable keyed by
 * command name, which is created on first use, and disposing the group disposes every stored
 * command and empties the table.
 */
using System;
using System.Collections;
using Devart.SytaTor;

sealed class CommandGroup : IDisposable
{
  string name;
  Guid addinGroup;
  Hashtable commands;

  public CommandGroup(string name, Guid addinGroup)
  {
    this.name = name;
    this.addinGroup = addinGroup;
  }

  public string GetName()
  {
    return this.name;
  }

  public Guid GetId()
  {
    return this.addinGroup;
  }

  public Hashtable GetCommands()
  {
    if (this.commands == null)
      this.commands = new Hashtable();
    return commands;
  }

  public void AddCommand(ICommand command)
  {
    // Hashtable.Add throws ArgumentException if a command with the same Name is already stored.
    GetCommands().Add(command.Name, command);
  }

  public ICommand FindCommand(string name)
  {
    return GetCommands()[name] as ICommand;
  }

  #region Dipose Methods

  public void Dispose()
  {
    if (this.commands != null)
    {
      foreach (CommandBase command in this.commands.Values)
        command.Dispose();
      this.commands.Clear();
    }
  }

  #endregion
}
