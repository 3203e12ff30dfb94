namespace Devart.SytaTor
{
	/// <summary>
	/// The strings of the ShellSR resources.
	/// </summary>
	internal class ShellSR
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Devart.SytaTor.ShellSR", typeof(ShellSR).Assembly);
				return resourceMan;
			}
		}

		internal static string AllItems { get { return ResourceManager.GetString("AllItems"); } }
		internal static string CmdLineAllParameters { get { return ResourceManager.GetString("CmdLineAllParameters"); } }
		internal static string CmdLineInvalid { get { return ResourceManager.GetString("CmdLineInvalid"); } }
		internal static string CmdLineNoParameters { get { return ResourceManager.GetString("CmdLineNoParameters"); } }
		internal static string CmdLineUnknownSwitch { get { return ResourceManager.GetString("CmdLineUnknownSwitch"); } }
		internal static string CmdLineUsage { get { return ResourceManager.GetString("CmdLineUsage"); } }
		internal static string MenuHelp_DisplayName { get { return ResourceManager.GetString("MenuHelp_DisplayName"); } }
		internal static string RedoActions { get { return ResourceManager.GetString("RedoActions"); } }
		internal static string RedoSingleAction { get { return ResourceManager.GetString("RedoSingleAction"); } }
		internal static string UndoActions { get { return ResourceManager.GetString("UndoActions"); } }
		internal static string UndoSingleAction { get { return ResourceManager.GetString("UndoSingleAction"); } }
	}
}
