using DevExpress.XtraBars;
using Devart.SytaTor;

/// <summary>
/// Toolbar customization dialog of the main bar manager: the toolbars with their visibility.
/// </summary>
internal sealed class BarCustomizationForm : CustomizationForm
{
	public BarCustomizationForm()
	{
		ListLabel.Text = AppRes.BarCustomizationForm_lbToolbarCaptionText;
		CloseButton.Text = AppRes.BarCustomizationForm_btCloseText;
	}
}
