/*
 * Holds a display text, a command string, an extra string read back through GetUrl, and an image
 * index; the item displays as its text.
 */
#pragma warning disable 1591


internal class ActionItem
{
	private string _text;
	private string fAction;
	private string fAdditional;
	private int fImageIndex;
	public ActionItem(string text, string action, int imageIndex) : base()
	{
		_text = text;
		fAction = action;
		// Items made with three arguments get an empty extra string, so GetUrl never returns null
		// for them.
		fAdditional = string.Empty;
		fImageIndex = imageIndex;
	}
	public ActionItem(string text, string action, string additional, int imageIndex) : this(text, action, imageIndex)
	{
		fAdditional = additional;
	}
	public string GetText()
	{
		return _text;
	}
	public string GetCommand()
	{
		return fAction;
	}
	public string GetUrl()
	{
		return fAdditional;
	}
	public int GetImageIndex()
	{
		return fImageIndex;
	}
	public override string ToString()
	{
		return _text;
	}
}
