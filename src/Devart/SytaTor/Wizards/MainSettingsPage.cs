/*
 * A wizard page that only forwards its wizard to WizardPage.
 */
using System.Windows.Forms;


namespace Devart.SytaTor.Wizards
{
	public class MainSettingsPage: WizardPage
	{
		public MainSettingsPage( IWizard wizard ) : base(wizard)
		{
			
		}

	}
}
