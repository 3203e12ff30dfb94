/*
 * Base control for wizard pages that holds the caption, description, help keyword and id, and
 * gives derived pages a hook to load their state. LoadState passes a one-time reload flag to
 * LoadStateInternal and keeps IsLoading true for that call. NextTimeReload sets the flag again.
 * Scaling can be turned off for each page, and a style is applied once the handle exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Controls;

namespace Devart.SytaTor.Wizards
{
    public abstract class WizardPage : ScalableControl, IWizardPage
    {
        #region Fields

        private string caption;
        private string description;
        private bool disableScaling = false;
        private string helpKeyword;
        private bool isLoading = false;
        private IWizard wizard;
        private string id;
        /// <summary>
        /// Starts true, so the first LoadState call passes true to LoadStateInternal; LoadState
        /// clears it afterwards.
        /// </summary>
        private bool reload = true;

        #endregion

        #region Constructor

        public WizardPage(IWizard wizard)
        {
            this.wizard = wizard;

            InitializeComponent();
        }

        #endregion

        #region Properties


        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public bool DisableScaling
        {
            get { return disableScaling; }
            set { disableScaling = value; }
        }

        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        protected IWizard Wizard
        {
            get { return wizard; }
        }

        #region IWizardPage Members

        protected virtual bool CanContinue
        {
            get { return true; }
            // The setter discards values; derived pages override both accessors to supply their
            // own rule.
            set { }
        }

        protected bool IsLoading
        {
            get { return isLoading; }
        }

        #endregion

        #endregion

        #region IWizardPage Members

        public void LoadState()
        {
            // Reads the flag before clearing it. After NextTimeReload the next call gets true, and
            // calls after that get false.
            bool reload = this.reload;
            this.reload = false;
            isLoading = true;
            try
            {
                LoadStateInternal(reload);
            }
            finally
            {
                // The finally block resets the flag even if LoadStateInternal throws, so IsLoading
                // does not stay true.
                isLoading = false;
            }
        }

        public virtual void SaveState()
        {
        }

        public void NextTimeReload()
        {
            this.reload = true;
        }

        protected virtual void LoadStateInternal(bool reload)
        {
        }
        #endregion

        protected virtual void UpdateButtons()
        {
            // Next is enabled only when CanContinue is true; the base class always returns true.
            Wizard.SetButtonsState(WizardButtons.Next, CanContinue);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            SytaTor.Controls.ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            // When DisableScaling is set, scale factors are ignored and the page keeps its
            // unscaled size.
            if (!disableScaling)
                base.ScaleControl(factor, specified);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPage
            // 
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "WizardPage";
            this.Size = new System.Drawing.Size(488, 270);
            this.ResumeLayout(false);

        }
    }
}
