/// <summary>
/// A panel content contract: fill items, report a minimal size, and hold an IItemPainter frame.
/// </summary>
interface IPanelContent
{
	void Fill();
	System.Drawing.Size MinimalSize{get;}
	IItemPainter Frame{get;set;}
}
