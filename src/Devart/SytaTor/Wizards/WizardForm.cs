/*
 * Runs a modal wizard dialog that shows one page control at a time between a banner and a button
 * row, and moves an IWizard owner through its pages. StartExecution wires the owner's
 * button-change event, advances to the first page and then blocks in ShowDialog. The Next, Back
 * and Finish clicks call DoNext, DoBack and DoFinish, which ask the owner to move and then let
 * ShowPage swap the displayed control. The owner's UISequenceStep flags decide whether Finish
 * closes, executes or moves on, and _lastPageOnNext carries state between steps after an action.
 * Cancel either aborts through the owner or only sets the dialog result.
 */
namespace Devart.SytaTor.Wizards
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	using Devart.SytaTor;
	using Devart.SytaTor.Controls;
	using Devart.SytaTor.Utils;
	
	
	
	public class WizardForm: SizeableDialog
	{
		private System.Windows.Forms.Panel pnBanner;
		private Devart.SytaTor.LineControl upLine;
		private System.Windows.Forms.Label lbStep;
		private System.Windows.Forms.Label lbDescription;
		private Devart.SytaTor.LineControl bottomLine;
		private System.Windows.Forms.Button btBack;
		private System.Windows.Forms.Button btNext;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.Button btFinish;

		private IWizard _owner;
		
		/// <summary>
		/// Set after an action whose step has GoNextOnActionError; while true,
		/// CalcNextPageAfterAction returns None and the close on Flag16 is skipped.
		/// </summary>
		private bool _lastPageOnNext = false;
		/// <summary>
		/// Blocks re-entry into DoNext, for example a Next click handled during the
		/// Application.DoEvents call in DoNextStep.
		/// </summary>
		private bool _nextPressed = false;
		/// <summary>
		/// Text that DoBack puts back on btFinish after Finish was relabelled as Close;
		/// StartExecution replaces the default.
		/// </summary>
		private string actionBtnText = WizardSR.WizardExecuteBtnText;

		public WizardForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			LocAdditions();
			//
			this.Font = WinUtils.FontTahoma;
			this.lbStep.Font = WinUtils.FontTahomaBold;
			//
			this.LayoutInfo = LayoutInfo.Tahoma8;
			
		}

		public Size PageSize
		{
			// Height is the gap between the two lines: with the designer values (upLine at 70,
			// height 2, bottomLine at 342), 342 - 70 - 2 = 270, and the width is the client width,
			// 497.
			get { return new Size(this.ClientSize.Width, this.bottomLine.Location.Y - this.upLine.Location.Y - this.upLine.Height); }
		}
		
	
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				// The page comes from the owner, so it is detached first and the base Dispose does
				// not dispose it with the form's child controls.
				Controls.Remove(CurrentPage as UserControl);
			}
			base.Dispose( disposing );
		}

		protected override string HelpKeyword
		{
			get
			{
				if(CurrentPage != null)
					return CurrentPage.HelpKeyword;
				return base.HelpKeyword;
			}
		}
		
		private bool FinishAsClose
		{
			get
			{
				UISequenceStep uiSeqStep = _owner.GetUISequenceStep();
				// True only when the owner asks for the last page on Next and is not in the
				// executing step.
				if((uiSeqStep & UISequenceStep.GoLastPageOnNext) != 0 && (uiSeqStep & UISequenceStep.Executing) == 0)
					return true;
				return false;
			}
		}
		private IWizardPage CurrentPage
		{
			get { return _owner.CurrentPage; }
		}

		/// <summary>
		/// Assigns _owner before anything else reads it, and runs DoNext before ShowDialog, so the
		/// first page is added before the window handle exists.
		/// </summary>
		public void StartExecution(IWizard wizard, string actionText)
		{
			this._owner = wizard;
			this.Text = wizard.Caption;
			this.actionBtnText = actionText;
			btFinish.Text = actionText;
			wizard.ButtonsChange += new WizardButtonsChangeEventHandler(this.wizard_ButtonsChange);
			this.DoNext();
			this.ShowDialog(Devart.SytaTor.ServiceManager.Windows.DialogOwner);
		}

		protected override bool ProcessKeyPreview(ref Message msg)
		{
			// On Escape key-up the form closes directly only when Finish means Close; the message
			// is still passed on to the base.
			if (msg.Msg == 0x0101)  // WM_KEYUP
			{
				if((int)msg.WParam == (int)Keys.Escape && FinishAsClose)
				{
					this.Close();
				}
			}
			return base.ProcessKeyPreview(ref msg);
		}
		
		protected override void CreateHandle()
		{
			// Overrides the Manual start position that InitializeComponent sets.
			this.StartPosition = FormStartPosition.CenterScreen;
			base.CreateHandle();
		}
		
		private void DoNext()
		{
			DoNextStep(WizardFlags.None);
		}
		
		private void DoNextStep(WizardFlags doNextStep)
		{
			// The owner's flags are combined with the caller's, so DoFinish can force Flag1. For
			// example, Executing|GoNextPageAfterAction gives Flag1|Flag16: the page moves, the
			// action runs, and the form closes unless the step then sets GoNextOnActionError.
			WizardFlags nextPageAfterAction = CalcNextPageAfterAction() | doNextStep;
			bool calcNextPage = (nextPageAfterAction & WizardFlags.Flag8) == WizardFlags.Flag8;
			bool calcPrevPage = (nextPageAfterAction & WizardFlags.Flag16) == WizardFlags.Flag16;

			// calculate a next page 
			//
			try
			{
				_owner.NextPage();
			}
			catch (OperationAbortedException)
			{
				// The owner refused to move, so the page, buttons and form stay as they are.
				return;
			}
			
			// initialize a next page
			//
			if (CurrentPage != null)
			{
				// Reset _lastPageOnNext to avoid not desired next step after NextPage
				//
				_lastPageOnNext = false;
				
				ShowPage();

				// determine a form behaviour: "Finish Wizard" (close) or "Next Step"
				//
				if (FinishAsClose)
				{
					// make a "close" behaviour
					//
					this.btFinish.Text = GlossaryRes.FinishBtnText;
					this.AcceptButton = this.btFinish;
				}
				else if ((_owner.GetUISequenceStep() & UISequenceStep.Executing) == UISequenceStep.Executing)
				{
					// make an "execute" behaviour
					//
					this.AcceptButton = this.btFinish;
				}
			}
			// close the form if it's a cycle end (next step is a previous one)
			//
			else if (calcNextPage && !calcPrevPage)
			{
				this.Close();
			}

			// next step
			//
			UISequenceStep step = UISequenceStep.Unknown;
			bool execute = 
				(nextPageAfterAction & WizardFlags.Flag1) == WizardFlags.Flag1; 
			bool closeOnActionError = false;
			if (execute)
			{
				try
				{
					// Processes pending messages, such as painting the new page, before the action
					// runs.
					Application.DoEvents();

					((Wizard)_owner).DoExecute();	// really do an action for the current page
					step = _owner.GetUISequenceStep();
					bool goToNextStepAfterActionError = ((step & UISequenceStep.GoNextOnActionError) != 0);
					_lastPageOnNext = goToNextStepAfterActionError;
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
					closeOnActionError = true;
				}
			}
			// close the form if stay a current step
			//
			if (closeOnActionError || calcPrevPage && !_lastPageOnNext)
			{
				this.Close();
			}

			// step stays Unknown unless DoExecute succeeded, so this branch only follows a
			// successful action.
			if (execute && (int)step > (int)UISequenceStep.Unknown)
			{
				// we stay at the step after action
				//
				if ((step & UISequenceStep.RestartAfterAction) == UISequenceStep.RestartAfterAction)
				{
					// cycle begin (next step is a first one)
					//
					DoNext();
					return;
				}
				// we stay at the step after action then a restart occurs
				//
				else if(_lastPageOnNext)
				{
					// restart with the last one executed page
					//
					((Wizard)_owner).Restart();
					// Restart repositions the owner, and DoNext then shows the page it leads to.
					DoNext();
				}
			}
		}


		private void DoBack()
		{
			bool operationAborted = false;
			try
			{
				_owner.PrevPage();
			}
			catch (OperationAbortedException)
			{
				operationAborted = true;
			}
			if (operationAborted)
			{
				// Unlike DoNextStep, which only returns, an aborted move back closes the form.
				this.Close();
				return;
			}
				
			ShowPage();

			// When Finish had been relabelled as Close, its action text comes back and Next
			// becomes the default button again.
			if (!FinishAsClose && this.btFinish.Text != this.actionBtnText)
			{
				this.btFinish.Text = this.actionBtnText;
				this.AcceptButton = this.btNext;
				return;
			}
			if(this.AcceptButton == this.btFinish && this.btFinish.Text == this.actionBtnText)
				this.AcceptButton = this.btNext;
		}

		private void DoFinish()
		{
			if (FinishAsClose)
			{
				this.Close();
				return;
			}
			
			if ((_owner.GetUISequenceStep() & UISequenceStep.Executing) != 0)
			{
				DoNext();
			}
			else
			{
				if(_owner.PrepareToExecute())
					DoNextStep(WizardFlags.Flag1);
			}
		}

		private ScalableControl GetCurrentPage()
		{
			// Takes the first child that is an IWizardPage; the result is null if none is found or
			// it is not a ScalableControl.
			foreach (Control control in Controls)
			{
				if (control is IWizardPage)
				{
					return control as ScalableControl;
				}
			}
			return null;
		}
		
		
		private void ShowPage()
		{
			ScalableControl curCtrl = GetCurrentPage();
			// Skips everything when there is no page or the page is already shown.
			if ((CurrentPage == null) || curCtrl == CurrentPage)
			{
				return;
			}
			lbStep.Text = CurrentPage.Caption;
			lbDescription.Text = CurrentPage.Description;
			
			this.SuspendLayout();
			if (curCtrl != null)
			{
				Controls.Remove(curCtrl);
			}
			curCtrl = CurrentPage as ScalableControl;
			// Saved before the swap so that the page's previously focused child can get focus back
			// after focus moves to the page.
			Control pageActiveControl = curCtrl.ActiveControl;
			Controls.Add(curCtrl);
			curCtrl.TabIndex = 0;
			curCtrl.TabStop = true;
			curCtrl.Location = new Point(0, this.upLine.Top + this.upLine.Height);
			curCtrl.Size = this.PageSize;
			(curCtrl as WizardPage).DisableScaling = this.IsHandleCreated;
			
			this.ResumeLayout(false);

			// Scaling runs after ResumeLayout, once the page has its final location and size.
			curCtrl.PerformFontScaling();
			// Mono lays docked children out again only when asked; the scaling left them wider.
			curCtrl.PerformLayout();
			
			this.ActiveControl = curCtrl;
			curCtrl.Focus();

			if (pageActiveControl != null)
			{
				curCtrl.ActiveControl = pageActiveControl;
				pageActiveControl.Focus();
			}
		}
		
		private WizardFlags CalcNextPageAfterAction()
		{
			// Returns None without a page or right after an action-error continue, so the first
			// call from StartExecution yields None. Otherwise Executing maps to Flag1, and
			// GoNextPageAfterAction maps to Flag16, which takes priority over GoLastPageOnNext
			// mapping to Flag8.
			if (CurrentPage == null || _lastPageOnNext)
			{
				return WizardFlags.None;
			}

			WizardFlags nextPageAfterAction = WizardFlags.None;
			UISequenceStep uiSeqStep = _owner.GetUISequenceStep();
			if ((uiSeqStep & UISequenceStep.Executing) != 0)
			{
				nextPageAfterAction |= WizardFlags.Flag1;
			}
			if ((uiSeqStep & UISequenceStep.GoNextPageAfterAction) != 0)
			{
				nextPageAfterAction |= WizardFlags.Flag16;
			}
			else if ((uiSeqStep & UISequenceStep.GoLastPageOnNext) != 0)
			{
				nextPageAfterAction |= WizardFlags.Flag8;
			}
			return nextPageAfterAction;
		}
		
		
		/// <summary>
		/// Only the buttons named in wizardButtons change; the others keep their state, and Help is
		/// never touched.
		/// </summary>
		private void SetButtonsEnabled(WizardButtons wizardButtons, bool value)
		{
			if ((wizardButtons & WizardButtons.Next) != 0)
				btNext.Enabled = value;

			if ((wizardButtons & WizardButtons.Back) != 0)
				btBack.Enabled = value;

			if ((wizardButtons & WizardButtons.Finish) != 0)
				btFinish.Enabled = value;

			if ((wizardButtons & WizardButtons.Cancel) != 0)
				btCancel.Enabled = value;
		}
		
		
		private void OnCancel()
		{
			// Starts at None so the modal form stays open unless a branch below sets Cancel.
			DialogResult = DialogResult.None;
			
			try
			{
				if ((((Wizard)_owner).GetUISequenceStep() & UISequenceStep.AbortOnCancel)
					== UISequenceStep.AbortOnCancel)
				{
					_owner.Abort();
					// If Abort leaves Aborted false, the result stays None and the dialog remains
					// open; otherwise the catch below sets Cancel and rethrows.
					if (((Wizard)_owner).Aborted)
					{
						throw new OperationAbortedException();
					}
				}
				// close UI
				else
				{
					DialogResult = DialogResult.Cancel;
				}
			}
			catch (OperationAbortedException)
			{
				DialogResult = DialogResult.Cancel;
				throw;
			}
		}
		
		private void InitializeComponent()
		{
			this.upLine = new Devart.SytaTor.LineControl();
			this.lbStep = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.bottomLine = new Devart.SytaTor.LineControl();
			this.btBack = new System.Windows.Forms.Button();
			this.btNext = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.pnBanner = new System.Windows.Forms.Panel();
			this.btFinish = new System.Windows.Forms.Button();
			this.pnBanner.SuspendLayout();
			this.SuspendLayout();
			// 
			// upLine
			// 
			this.upLine.Location = new System.Drawing.Point(0, 70);
			this.upLine.Name = "upLine";
			this.upLine.Size = new System.Drawing.Size(498, 2);
			// 
			// lbStep
			// 
			this.lbStep.AutoSize = true;
			this.lbStep.BackColor = System.Drawing.Color.Transparent;
			this.lbStep.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStep.Location = new System.Drawing.Point(16, 8);
			this.lbStep.Name = "lbStep";
			this.lbStep.Size = new System.Drawing.Size(65, 14);
			this.lbStep.TabIndex = 0;
			this.lbStep.TabStop = false;
			// 
			// lbDescription
			// 
			this.lbDescription.BackColor = System.Drawing.Color.Transparent;
			this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDescription.Location = new System.Drawing.Point(48, 24);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(370, 35);
			this.lbDescription.TabIndex = 0;
			this.lbDescription.TabStop = false;
			// 
			// bottomLine
			// 
			this.bottomLine.Location = new System.Drawing.Point(0, 342);
			this.bottomLine.Name = "bottomLine";
			this.bottomLine.Size = new System.Drawing.Size(498, 2);
			// 
			// btBack
			// 
			this.btBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btBack.Location = new System.Drawing.Point(153, 355);
			this.btBack.Name = "btBack";
			this.btBack.Size = new System.Drawing.Size(75, 25);
			this.btBack.TabIndex = 4;
			this.btBack.Click += new System.EventHandler(this.btBack_Click);
			// 
			// btNext
			// 
			this.btNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btNext.Location = new System.Drawing.Point(233, 355);
			this.btNext.Name = "btNext";
			this.btNext.Size = new System.Drawing.Size(75, 25);
			this.btNext.TabIndex = 1;
			this.btNext.Click += new System.EventHandler(this.btNext_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(413, 355);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 3;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btHelp
			// 
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(10, 355);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 25);
			this.btHelp.TabIndex = 5;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// pnBanner
			// 
			this.pnBanner.BackColor = System.Drawing.Color.White;
			this.pnBanner.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lbDescription,
																					this.lbStep});
			this.pnBanner.Name = "pnBanner";
			this.pnBanner.Size = new System.Drawing.Size(498, 70);
			this.pnBanner.TabIndex = 0;
			this.pnBanner.TabStop = false;
			// 
			// btFinish
			// 
			this.btFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btFinish.Location = new System.Drawing.Point(328, 355);
			this.btFinish.Size = new System.Drawing.Size(75, 25);
			this.btFinish.Name = "btFinish";
			this.btFinish.TabIndex = 2;
			this.btFinish.Click += new System.EventHandler(this.btFinish_Click);
			// 
			// WizardForm
			// 
			this.AcceptButton = this.btNext;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(497, 389);
			this.Controls.Add(this.btFinish);
			this.Controls.Add(this.pnBanner);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btNext);
			this.Controls.Add(this.btBack);
			this.Controls.Add(this.bottomLine);
			this.Controls.Add(this.upLine);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.pnBanner.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
		
		
		private void btNext_Click(object sender, System.EventArgs e)
		{
			NextStep();
		}
		
		
		private void NextStep()
		{
			// The flag is cleared in finally, so an exception from DoNext does not leave Next
			// unusable.
			if (!_nextPressed)
			{
				_nextPressed = true;
				try
				{
					DoNext();
				} finally
				{
					_nextPressed = false;
				}
			}
		}
		
		private void btBack_Click(object sender, System.EventArgs e)
		{
			DoBack();
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			this.OnCancel();
		}

		private void btHelp_Click(object sender, System.EventArgs e)
		{
			ShowHelp();
		}

		private void btFinish_Click(object sender, System.EventArgs e)
		{
			DoFinish();
		}
		
		/// <summary>
		/// Applies the localized texts that InitializeComponent leaves unset; StartExecution later
		/// replaces the caption with the wizard's.
		/// </summary>
		private void LocAdditions()
		{
			this.lbStep.Text = WizardsRes.WizardForm_lbStepText;
			this.lbDescription.Text = WizardsRes.WizardForm_lbDescriptionText;
			this.btBack.Text = WizardsRes.WizardForm_btBackText;
			this.btNext.Text = WizardsRes.WizardForm_btNextText;
			this.btCancel.Text = WizardsRes.WizardForm_btCancelText;
			this.btHelp.Text = WizardsRes.WizardForm_btHelpText;
			this.Text = WizardsRes.WizardForm_Text;
		}
		
		private void wizard_ButtonsChange(object sender, WizardButtonsChangeEventArgs e)
		{
			// Raised by the owner while it changes state, so buttons are enabled or disabled
			// without the form polling.
			SetButtonsEnabled(e.Buttons, e.Enabled);
		}
	}
}
