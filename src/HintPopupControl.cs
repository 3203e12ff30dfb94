/*
 * Completion hint subclass that, on each provider change, hides every child control before running
 * the base handling.
 */
using System.Windows.Forms;

internal class HintPopupControl : VelneNo.Editor.CompletionHint
{
	private VelneNo.Editor.CodeCompletionHint owner;
	public HintPopupControl(VelneNo.Editor.CodeCompletionHint owner)
	{
		this.owner = owner;
	}
	protected override void ProviderChanged()
	{
		foreach (Control g in this.Controls)
		{
			g.Hide();
		}
		base.ProviderChanged();
	}
}
