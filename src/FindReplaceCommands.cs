/*
 * Registers five commands under the "TextEditor" scope. Four of their handlers open
 * FindReplaceHelper in a matching SearchMode, and the fifth shows the find results. Every handler
 * ignores its command, status and data arguments.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor;

internal sealed class FindReplaceCommands
{
	/// <summary>
	/// Each call registers all five handlers on the given target, with null passed as the final
	/// argument.
	/// </summary>
	public static void RegisterCommands(ICommandTarget cmdTarget)
	{
		cmdTarget.RegisterCommandHandlers("Find", "TextEditor", new CommandHandler(OnCommandFind), null);
		cmdTarget.RegisterCommandHandlers("Replace", "TextEditor", new CommandHandler(OnCommandReplace), null);
		cmdTarget.RegisterCommandHandlers("FindInFiles", "TextEditor", new CommandHandler(OnCommandFindInFiles), null);
		cmdTarget.RegisterCommandHandlers("ReplaceInFiles", "TextEditor", new CommandHandler(OnCommandReplaceInFiles), null);
		cmdTarget.RegisterCommandHandlers("FindTextResults", "TextEditor", new CommandHandler(OnCommandFindInFilesResults), null);
	}

	#region Text Editor's Commands

	private static void OnCommandFind(Devart.SytaTor.ICommand button, ref Devart.SytaTor.CommandStatus status, object data)
	{
		FindReplaceHelper.StartSearch(SearchMode.Find);
	}

	private static void OnCommandReplace(Devart.SytaTor.ICommand button, ref Devart.SytaTor.CommandStatus status, object data)
	{
		FindReplaceHelper.StartSearch(SearchMode.Replace);
	}

	private static void OnCommandFindInFiles(Devart.SytaTor.ICommand button, ref Devart.SytaTor.CommandStatus status, object data)
	{
		FindReplaceHelper.StartSearch(SearchMode.FindInFiles);
	}

	private static void OnCommandReplaceInFiles(Devart.SytaTor.ICommand button, ref Devart.SytaTor.CommandStatus status, object data)
	{
		FindReplaceHelper.StartSearch(SearchMode.ReplaceInFiles);
	}

	private static void OnCommandFindInFilesResults(Devart.SytaTor.ICommand button, ref Devart.SytaTor.CommandStatus status, object data)
	{
		// Opens the results view with fixed arguments, whatever data the command carries.
		FindReplaceHelper.ShowResults(null, true);
	}


	#endregion
}
