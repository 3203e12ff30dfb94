interface IPanelContent
{
	void Fill();
	System.Drawing.Size MinimalSize{get;}
	/// <summary>
	/// The panels in this program paint through Frame, so it must be set before they first draw.
	/// </summary>
	IItemPainter Frame{get;set;}
}

interface IItemPainter
{
	void DrawBackground(System.Windows.Forms.Control control, System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Point offset);
}
