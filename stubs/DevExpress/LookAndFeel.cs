// Stand-in for DevExpress.LookAndFeel: the look-and-feel settings objects (kept, not drawn by a skin engine).
using System;

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

	public class UserLookAndFeel
	{
		public UserLookAndFeel(object owner)
		{
			UseDefaultLookAndFeel = true;
			Style = LookAndFeelStyle.Office2003;
		}

		public bool UseWindowsXPTheme { get; set; }
		public bool UseDefaultLookAndFeel { get; set; }
		public LookAndFeelStyle Style { get; set; }
	}
}
