/*
 * Holds fixed identifiers that other code looks things up by. These are the GUIDs of the tool
 * windows, the GUIDs of the UI contexts and of one editor menu, the element names used in stored
 * settings, and the characters refused in file or item names. The Guid fields are static readonly,
 * so each is built once when the class is first touched and never changes afterwards.
 */
using System;

namespace Devart.SytaTor.Utils
{
	/// <summary>
	/// Identifiers of the tool windows, UI contexts and menus, and the names of the settings
	/// elements.
	/// </summary>
	public static class ConfigRes
	{
		#region Tool windows
		/// <summary>
		/// Anything registered or saved under one of these window GUIDs is found only by this exact
		/// value, so changing a digit cuts it off from what was stored before.
		/// </summary>
		public static readonly Guid StartPageWindowId = new Guid("7168FE9F-AF86-4C2A-A3FE-C874FCF97CB9");
		public static readonly Guid OutlineWindowId = new Guid("22F49F4F-DA67-479C-9A8F-271C4DB33507");
		public static readonly Guid OutputWindowId = new Guid("F65C73D1-5CFC-4E75-B0E7-7BDB15F0760B");
		public static readonly Guid PropertyBrowserWindowId = new Guid("E844DC25-2AF0-4E42-9DC9-7C3F10C6D986");
		public static readonly Guid ErrorListWindowId = new Guid("ACB1E186-FE3C-4F1C-ADB2-B4C2C353338F");
		public static readonly Guid ExplorerWindowId = new Guid("2516A9C4-9B5B-4ACA-9C45-38CF53115ABA");
		public static readonly Guid DataWindowId = new Guid("4D43A701-2AA8-4A01-AA5A-7EA5769B807B");
		public static readonly Guid LobWindowId = new Guid("2D6B7F40-B72D-423A-B8D7-B6430E47F7C2");
		public static readonly Guid FindReplaceWindowId = new Guid("1202B8BF-1EF9-4B5F-B9CF-F2B7545F1ADA");
		public static readonly Guid FindResultsWindowId = new Guid("4AD79FBD-9594-4AA6-B05B-25851ED0AD2D");
		public static readonly Guid CodeTemplatesWindowId = new Guid("5ECB7761-DF1D-4993-AFC8-537DB174C842");
		#endregion

		#region UI contexts and menus
		/// <summary>
		/// Guid equality compares the value, not the instance, so another Guid built from the same
		/// text matches these fields.
		/// </summary>
		public static readonly Guid UIContextIdSql = new Guid("BFCA92F0-414A-4003-8EEA-BF6839B27A19");
		public static readonly Guid UIContextIdData = new Guid("9C9D7265-E127-4C7F-9F45-F5A6672E19C0");
		public static readonly Guid UIContextIdQuery = new Guid("7B070DCE-02CD-4FA7-92C9-963A5E40FAFB");
		public static readonly Guid UIContextIdPlan = new Guid("DB8B3F21-B0DC-4CE7-8FE5-DA447B3DF3AE");
		public static readonly Guid SqlEditorMenuId = new Guid("59FAD0E3-ACE8-4C33-9A27-78131A684039");
		#endregion

		#region Settings
		/// <summary>
		/// These names are const, so their text is copied into every assembly that uses them at
		/// compile time. Renaming one changes which stored settings elements are read, and elements
		/// saved under the old name are no longer found.
		/// </summary>
		public const string Category = "Category";
		public const string Shortcuts = "Shortcuts";
		public const string ToolbarCustomization = "ToolbarCustomization";
		public const string WindowLayouts = "WindowLayouts";
		public const string OptionGroup = "OptionGroup";
		public const string GeneralValues = "GeneralValues";
		public const string SpecificValues = "SpecificValues";
		#endregion

		/// <summary>
		/// Characters a file or item name may not hold.
		/// </summary>
		public static readonly char[] InvalidCharacters = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
	}
}
