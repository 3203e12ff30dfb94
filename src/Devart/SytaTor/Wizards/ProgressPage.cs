/*
 * A wizard page that shows the wizard's progress. It subscribes to the wizard's Progress event
 * when built and unsubscribes on dispose; each event updates the progress control.
 */
using System.Windows.Forms;


namespace Devart.SytaTor.Wizards
{
	public class ProgressPage : WizardPage
	{
		private ProgressControl pbProgress;

		public ProgressPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			if (wizard != null)
			{
				Wizard.Progress += (new WizardProgressEventHandler(this.Wizard_Progress));
			}
			pbProgress.ShowAdditionalOperation = false;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && Wizard != null)
			{
				// A new delegate for the same instance and method removes the handler added in the
				// constructor.
				Wizard.Progress -= (new WizardProgressEventHandler(this.Wizard_Progress));
			}
		}

		private void InitializeComponent()
		{
			pbProgress = new ProgressControl();
			SuspendLayout();
			pbProgress.Location = new System.Drawing.Point(36, 75);
			pbProgress.Name = "pbProgress";
			pbProgress.Size = new System.Drawing.Size(416, 112);
			pbProgress.TabIndex = 0;
			Controls.AddRange(new System.Windows.Forms.Control[] { pbProgress });
			Name = "ProgressPage";
			ResumeLayout(false);
		}

		private void Wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			pbProgress.ShowProgress(e);
			// Processes pending window messages so the updated control can repaint before the
			// handler returns.
			Application.DoEvents();
		}
	}
}
