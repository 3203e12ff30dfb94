namespace Devart.SytaTor
{
	/// <summary>
	/// The look of the windows, menus and editors.
	/// </summary>
	public enum VisualStyle
	{
		IDE,
		Standard,
		Office2003,
		Office2007,
		Office2010,
		Skin
	}
}
