using System;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.LookAndFeel;

namespace Devart.SytaTor.Controls
{
	/// <summary>
	/// Maps the visual style of the windows to the styles of the bar and editor controls.
	/// </summary>
	public static class ControlsHelper
	{
		/// <summary>
		/// The paint style name of the bars for the visual style.
		/// </summary>
		public static string GetDevExpressStyle(VisualStyle style)
		{
			switch (style)
			{
				case VisualStyle.Office2003:
					return "Office2003";
				case VisualStyle.Office2007:
				case VisualStyle.Office2010:
					return "Office2007";
				default:
					return "Default";
			}
		}

		/// <summary>
		/// The docking and tab controls' style of the same name.
		/// </summary>
		public static Crownwood.DotNetMagic.Common.VisualStyle GetDotNetMagicStyle(VisualStyle style)
		{
			return (Crownwood.DotNetMagic.Common.VisualStyle)Enum.Parse(typeof(Crownwood.DotNetMagic.Common.VisualStyle), style.ToString());
		}

		/// <summary>
		/// Gives the editors in the control and its children the look of the visual style.
		/// </summary>
		public static void SetDevExpressControlsStyle(Control control, VisualStyle style)
		{
			PropertyInfo property = control.GetType().GetProperty("LookAndFeel", typeof(UserLookAndFeel));
			UserLookAndFeel lookAndFeel = property == null ? null : property.GetValue(control, null) as UserLookAndFeel;
			if (lookAndFeel != null)
			{
				lookAndFeel.UseDefaultLookAndFeel = false;
				lookAndFeel.Style = style == VisualStyle.Office2003 ? LookAndFeelStyle.Office2003 : LookAndFeelStyle.Flat;
			}
			foreach (Control child in control.Controls)
				SetDevExpressControlsStyle(child, style);
		}
	}
}
