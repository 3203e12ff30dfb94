/*
 * Registers the text editor's commands and places most of them in Edit submenus. CreateResources
 * first adds three submenus under CREditMenu, then walks a flat table of name, menu and position
 * triples, registering each command in the TextEditor group with texts looked up from the
 * resources and adding a menu button wherever a menu is given.
 */
using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// The commands of the text editor and their places in the Edit menu; the texts come from
	/// TextEditorRes.resx (name + "CmdText" / "CmdToolTip").
	/// </summary>
	internal static class TextEditorRes
	{
		/// <summary>
		/// Command group shared by every command and button added from the table.
		/// </summary>
		private const string Group = "TextEditor";
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.TextEditorRes", typeof(TextEditorRes).Assembly);
				return resourceMan;
			}
		}

		// name, menu (null: no menu item), position in the menu
		private static readonly object[] commands = new object[] {
			"Find", "CRFindReplaceMenu", 510,
			"Replace", "CRFindReplaceMenu", 520,
			"FindInFiles", "CRFindReplaceMenu", 530,
			"ReplaceInFiles", "CRFindReplaceMenu", 540,
			"FindPrevious", "CRFindReplaceMenu", 560,
			"IncSearch", "CRFindReplaceMenu", 570,
			"IncSearchReverse", null, 0,
			"IncSearchFromBegin", null, 0,
			"FindTextResults", "CRViewOtherWindowsMenu", 530,
			"Goto", "CREditMenu", 2020,
			"MakeUpper", "CREditAdvancedMenu", 510,
			"MakeLower", "CREditAdvancedMenu", 520,
			"IncreaseIndent", "CREditAdvancedMenu", 1010,
			"DecreaseIndent", "CREditAdvancedMenu", 1020,
			"ViewSpaces", "CREditAdvancedMenu", 1510,
			"WordWrap", "CREditAdvancedMenu", 1520,
			"ToggleBookmark", "CREditBookmarksMenu", 510,
			"NextBookmark", "CREditBookmarksMenu", 520,
			"PrevBookmark", "CREditBookmarksMenu", 530,
			"ClearBookmarks", "CREditBookmarksMenu", 540,
			"ToggleExpansion", "CREditOutliningMenu", 510,
			"ToggleAllOutlining", "CREditOutliningMenu", 520,
			"StopOutlining", "CREditOutliningMenu", 530,
			"StartOutlining", "CREditOutliningMenu", 540,
			"ImmediateReparse", null, 0,
			"MoveToNavigationBar", null, 0 };

		/// <summary>
		/// Adds the commands and the submenus of the editor.
		/// </summary>
		public static void CreateResources()
		{
			ICommandService commandService = ServiceManager.Commands;
			ICommandBarService commandBarService = ServiceManager.CommandBars;
			// The three submenus sit under CREditMenu at positions 3010, 3020 and 3030 and are
			// added before the loop places buttons into them.
			commandBarService.AddCommandBar(CommandBarType.Menu, "CREditAdvancedMenu", ResourceManager.GetString("AdvancedMenu"), "CREditMenu", 3010, true, null, null, Guid.Empty);
			commandBarService.AddCommandBar(CommandBarType.Menu, "CREditBookmarksMenu", ResourceManager.GetString("BookmarksMenu"), "CREditMenu", 3020, true, null, null, Guid.Empty);
			commandBarService.AddCommandBar(CommandBarType.Menu, "CREditOutliningMenu", ResourceManager.GetString("OutliningMenu"), "CREditMenu", 3030, true, null, null, Guid.Empty);
			// Steps by three through the table: at i = 18 the name is IncSearchReverse and its
			// menu is null, so it becomes a command with no menu button. The table length must
			// stay a multiple of three.
			for (int i = 0; i < commands.Length; i += 3)
			{
				string name = (string)commands[i];
				// Texts are looked up by the name plus a suffix, so Find reads FindCmdText and
				// FindCmdToolTip.
				commandService.AddCommand(name, Group, "Edit", ResourceManager.GetString(name + "CmdText"), ResourceManager.GetString(name + "CmdToolTip"), -1, CommandFlags.None);
				if (commands[i + 1] != null)
					commandBarService.AddBarControl(CommandBarControlType.Button, name, Group, (string)commands[i + 1], (int)commands[i + 2]);
			}
			// FindNext is not in the table; it is placed using the Standard group at 550, between
			// ReplaceInFiles at 540 and FindPrevious at 560.
			commandBarService.AddBarControl(CommandBarControlType.Button, "FindNext", "Standard", "CRFindReplaceMenu", 550);
		}
	}
}
