using System.ComponentModel;

namespace Devart.SytaTor.App
{
	/// <summary>
	/// The options of the "Shell" group.
	/// </summary>
	internal sealed class AppShellOptionGroup : OptionGroup
	{
		[DefaultValue(true)]
		[Persistent]
		public bool ShowSplash = true;

		/// <summary>
		/// 0 shows the start page, 2 creates a new query, 3 shows an empty environment.
		/// </summary>
		[DefaultValue(0)]
		[Persistent]
		public int StartupAction = 0;

		[DefaultValue(10)]
		[Persistent]
		public int MruItemsCount = 10;
	}
}
