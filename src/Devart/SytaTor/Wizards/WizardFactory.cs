using System.Resources;
using Devart.SytaTor;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Wizard factory.
	/// </summary>
	public abstract class WizardFactory : IWizardFactory
	{
		/// <summary>
		/// Creates specified wizard.
		/// </summary>
		/// <param name="wizardType">Wizard or a set of wizards to create.</param>
		public virtual IWizard CreateWizard(string wizardType, IDataConnectionSupport dataConnectionSupport)
		{
			// Unknown wizard types yield null rather than an exception, so callers must check the
			// result.
			switch (wizardType)
			{
				case "DataExportWizard":
					return new DataExportWizard(dataConnectionSupport);

				default:
					return null;
			}
		}
	}
}
