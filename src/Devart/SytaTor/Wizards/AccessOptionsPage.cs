/*
 * Lets the user enter the target file name and password for an Access export, kept in the options
 * of the wizard's export instance. LoadStateInternal copies the stored options into the text
 * boxes, and SaveState writes the text boxes back into the options. CanContinue allows moving on
 * only when a file name is present. Edits to the file name re-check the buttons and, outside
 * loading, set the wizard's CheckAccessFileName flag.
 */
namespace Devart.SytaTor.Wizards
{
    public class AccessOptionsPage : WizardPage
    {
        private System.Windows.Forms.Label lbFileName;
        private System.Windows.Forms.Button bnBrowseFile;
        private System.Windows.Forms.TextBox edFileName;
        private System.Windows.Forms.TextBox edPassword;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.Label lbPassword;
        private DataExportWizard exportWizard;

        public AccessOptionsPage(IWizard wizard) : base(wizard)
        {
            // The cast throws if the wizard is not a DataExportWizard, so the page works only
            // inside that wizard.
            exportWizard = (DataExportWizard)wizard;
            InitializeComponent();
            LocalizeComponent();
        }

        protected override bool CanContinue
        {
            // Only an empty or null name blocks continuing; a name of spaces still passes.
            get { return !string.IsNullOrEmpty(edFileName.Text); }
        }

        public override void SaveState()
        {
            base.SaveState();
            // ExportInstance must be an AccessExport, or this cast throws.
            global::AccessExport accessExport = (global::AccessExport)exportWizard.ExportInstance;
            ((Devart.Data.Export.ExportBase<Devart.Data.Export.Access.AccessOptions>)accessExport).GetOptions().SetFileName(edFileName.Text);
            ((Devart.Data.Export.ExportBase<Devart.Data.Export.Access.AccessOptions>)accessExport).GetOptions().SetPassword(edPassword.Text);
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            global::AccessExport accessExport = (global::AccessExport)exportWizard.ExportInstance;
            edFileName.Text = ((Devart.Data.Export.ExportBase<Devart.Data.Export.Access.AccessOptions>)accessExport).GetOptions().GetFileName();
            edPassword.Text = ((Devart.Data.Export.ExportBase<Devart.Data.Export.Access.AccessOptions>)accessExport).GetOptions().GetPassword();
            // Re-evaluates the buttons against the file name just loaded.
            UpdateButtons();
        }

        private void InitializeComponent()
        {
            bnBrowseFile = new System.Windows.Forms.Button();
            edFileName = new System.Windows.Forms.TextBox();
            lbFileName = new System.Windows.Forms.Label();
            edPassword = new System.Windows.Forms.TextBox();
            lbPassword = new System.Windows.Forms.Label();
            lbDescription = new System.Windows.Forms.Label();
            SuspendLayout();
            // bnBrowseFile
            bnBrowseFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            bnBrowseFile.Location = new System.Drawing.Point(411, 48);
            bnBrowseFile.Name = "bnBrowseFile";
            bnBrowseFile.Size = new System.Drawing.Size(75, 23);
            bnBrowseFile.TabIndex = 3;
            bnBrowseFile.UseVisualStyleBackColor = true;
            bnBrowseFile.Click += new System.EventHandler(bnBrowseFile_Click);
            // edFileName
            edFileName.Location = new System.Drawing.Point(17, 49);
            edFileName.Name = "edFileName";
            edFileName.Size = new System.Drawing.Size(383, 20);
            edFileName.TabIndex = 2;
            edFileName.TextChanged += new System.EventHandler(edFileName_TextChanged);
            // lbFileName
            lbFileName.AutoSize = true;
            lbFileName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lbFileName.Location = new System.Drawing.Point(17, 33);
            lbFileName.Name = "lbFileName";
            lbFileName.Size = new System.Drawing.Size(0, 13);
            lbFileName.TabIndex = 1;
            // edPassword
            edPassword.Location = new System.Drawing.Point(17, 93);
            edPassword.Name = "edPassword";
            edPassword.Size = new System.Drawing.Size(209, 20);
            edPassword.TabIndex = 5;
            edPassword.MaxLength = 20;
            edPassword.UseSystemPasswordChar = true;
            // lbPassword
            lbPassword.AutoSize = true;
            lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lbPassword.Location = new System.Drawing.Point(17, 77);
            lbPassword.Name = "lbPassword";
            lbPassword.Size = new System.Drawing.Size(31, 13);
            lbPassword.TabIndex = 4;
            // lbDescription
            lbDescription.AutoSize = true;
            lbDescription.Location = new System.Drawing.Point(17, 8);
            lbDescription.Name = "lbDescription";
            lbDescription.Size = new System.Drawing.Size(27, 13);
            lbDescription.TabIndex = 0;
            // AccessOptionsPage
            Name = "AccessOptionsPage";
            Controls.Add(bnBrowseFile);
            Controls.Add(edFileName);
            Controls.Add(lbFileName);
            Controls.Add(lbDescription);
            Controls.Add(lbPassword);
            Controls.Add(edPassword);
            Location = new System.Drawing.Point(0, 72);
            Size = new System.Drawing.Size(495, 268);
            ResumeLayout(false);
        }

        private void LocalizeComponent()
        {
            lbFileName.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_lbFileNameText;
            bnBrowseFile.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_btBrowseFileText;
            lbPassword.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_lbPasswordText;
            lbDescription.Text = Devart.SytaTor.WizardsRes.AccessOptionsPage_lbDescriptionText;
        }

        private void bnBrowseFile_Click(object sender, System.EventArgs e)
        {
            edFileName.Text = FileFormatPage.ShowSaveFileDialog(edFileName.Text, ExportFormat.Access);
        }

        private void edFileName_TextChanged(object sender, System.EventArgs e)
        {
            UpdateButtons();
            // Changes made while IsLoading is true leave the flag untouched; any other change to
            // the name sets it.
            if (!IsLoading)
            {
                exportWizard.CheckAccessFileName = true;
            }
        }
    }
}
