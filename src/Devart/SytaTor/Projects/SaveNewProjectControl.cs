/*
 * A control where the user names a new project and picks its location; it turns those inputs into
 * a full project file path and can create the folder for it. Assigning Project fills the name and
 * location from an existing project path. Each edit refreshes a label showing the target folder.
 * CheckPath validates the inputs and produces FullPath, and Project must be set before CheckPath
 * runs because the extension is looked up from the project's FactoryId. LoadRegistryInfo and
 * SaveRegistryInfo restore and store the create-directory choice and the recent-locations list
 * under the current user's registry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;

namespace Devart.SytaTor.Projects
{
	public class SaveNewProjectControl : ScalableControl
	{

		#region Fields

		/// <summary>
		/// Limit on how many recent locations are loaded: loading stops once the list holds more
		/// than this count.
		/// </summary>
		private const int MRULength = 10;

		System.Windows.Forms.Label lName;
		private System.Windows.Forms.TextBox edName;
		private DevExpress.XtraEditors.MRUEdit edLocation;
		private System.Windows.Forms.Label lLocation;
    private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.CheckBox chkCreateDirectory;
		private System.Windows.Forms.Label lCreatedIn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ToolTip ToolTip;

        /// <summary>
        /// Last path that CheckPath accepted; the overwrite question is skipped when the same path
        /// is checked again.
        /// </summary>
        private string Old_Path;
        /// <summary>
        /// Set only by CheckPath, so FullPath stays null until CheckPath has been called.
        /// </summary>
        private string NewPath;
        private IProject project;
        private bool forceCreateDirectory = true;

		#endregion

        #region Constructors/Destructors

        public SaveNewProjectControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            ApplyLanguage();

            btnBrowse.Text = "...";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Makes the fields read-only by hiding the location editor and its related controls, then
        /// placing a read-only TextBox with the same text at the editor's position, using the name
        /// box's size and anchor.
        /// </summary>
        public void DisableControls()
        {
            edName.ReadOnly = true;
            btnBrowse.Visible = false;
            edLocation.Visible = false;
            chkCreateDirectory.Visible = false;
            lCreatedIn.Visible = false;

            TextBox Text = new TextBox();
            Controls.Add(Text);
            Text.Location = edLocation.Location;
            Text.Size = edName.Size;
            Text.Anchor = edName.Anchor;
            Text.Text = edLocation.Text;
            Text.ReadOnly = true;
        }

        public bool ForceCreateDirectory
        {
            get { return forceCreateDirectory; }
            set { forceCreateDirectory = value; }
        }

        public string FullPath
        {
            get { return NewPath; }
        }

        public string ProjectDirectory
        {
            get { return (string)edLocation.SelectedItem; }
        }

        /// <summary>
        /// If the project file sits in a folder named like the file, such as Root\Demo\Demo.ext,
        /// the location becomes the parent Root with name Demo, so the create-directory option
        /// rebuilds the same folder.
        /// </summary>
        public IProject Project
        {
            set
            {
                project = value;
                string Path = System.IO.Path.GetDirectoryName(project.ProjectPath);
                string DirectoryName = System.IO.Path.GetFileName(Path); 
                string FileName = System.IO.Path.GetFileNameWithoutExtension(project.ProjectPath); 
                if (DirectoryName == FileName)
                    Path = System.IO.Path.GetDirectoryName(Path);
                    
                edLocation.Text = Path; 
                edName.Text = FileName;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false only when the user declines to overwrite an existing file; invalid input
        /// throws DbToolsException, and any ArgumentException is wrapped into one.
        /// </summary>
        public bool CheckPath() 
        {
            if (edName.Text == string.Empty)
                throw new DbToolsException(ControlsSR.ProjectNameIsEmpty);
            try
            {
                FileUtils.IsDirectoryNameValid(edName.Text, true,
                    string.Format(ControlsSR.InvalidProjectName, FileUtils.GetInvalidCharsString(false)));

                NewPath = CalculateFolderName();

                // The folder is created only when ForceCreateDirectory is set; otherwise a folder
                // that does not exist is left for the caller to handle.
                if (ForceCreateDirectory && 
                    !System.IO.Directory.Exists(NewPath))
                    System.IO.Directory.CreateDirectory(NewPath);

                // The file extension is the first one registered for the project's factory.
                NewPath = Path.Combine(NewPath, edName.Text + "." + ServiceManager.Projects.GetProjectExtensions(project.FactoryId)[0]);

                // The path length plus 5 must not exceed 259; for example, a 255-character path
                // gives 260 and throws, while 254 passes.
                if (NewPath.Length + 5 > 259)
                    throw new PathTooLongException();

                if (System.IO.File.Exists(NewPath) && Old_Path != NewPath) 
                {
                    if (!ServiceManager.Messages.AskQuestionFormatted(this, ErrorsRes.FileAlreadyExists, NewPath))
                        return false;
                }
                Old_Path = NewPath;
                return true;
            }
            catch (ArgumentException ex)
            {
                throw new DbToolsException(ex.Message, ex);
            }
        }

        public void LoadRegistryInfo(RegistryKey key)
        {
            // The current checkbox state is the default when the value is missing.
            chkCreateDirectory.Checked = Convert.ToBoolean(key.GetValue("Create Project Directory", chkCreateDirectory.Checked));

            // CreateSubKey opens the key if it exists or creates it, so the list can be read even
            // on first use.
            RegistryKey lists = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + "MRU Lists\\Project Locations");
            if (lists != null)
            {
                try
                {
                    edLocation.Properties.Items.Clear();
                    foreach (string valueName in lists.GetValueNames())
                    {
                        // Skips the key's unnamed default value.
                        if (valueName != "")
                        {
                            edLocation.Properties.Items.Add((string)lists.GetValue(valueName));
                            if (edLocation.Properties.Items.Count > MRULength)
                                break;
                        }
                    }
                }
                finally 
                {
                    lists.Close();
                }
            }
        }

        public void SaveRegistryInfo(RegistryKey key)
        {
            key.SetValue("Create Project Directory", chkCreateDirectory.Checked);

            string regName = ServiceManager.Shell.RegistryRoot + "MRU Lists\\Project Locations";
            // The key is deleted and recreated so entries left from a longer previous list do not
            // remain.
            RegistryKey mruKey = Registry.CurrentUser.CreateSubKey(regName);
            if (mruKey != null)
            {
                mruKey.Close();
                Registry.CurrentUser.DeleteSubKeyTree(regName);
            }
            mruKey = Registry.CurrentUser.CreateSubKey(regName);

            try
            {
                int i = 0;
                // Values are written as Location1, Location2 and so on, in the editor's item
                // order; loading reads every named value back.
                foreach (string location in edLocation.Properties.Items) 
                    mruKey.SetValue("Location" + ++i, location);
            }
            finally 
            {
                mruKey.Close();
            }
        }

        /// <summary>
        /// When the checkbox is on and the name is a valid directory name, the name is appended as
        /// a subfolder: a location of Root plus name Demo gives Root\Demo, and an empty location
        /// gives just Demo. Otherwise the location is returned as typed.
        /// </summary>
        private string CalculateFolderName()
        {
            string Result = edLocation.Text;
            if (chkCreateDirectory.Checked &&
                FileUtils.IsDirectoryNameValid(edName.Text, false, null))
            {
                if (Result.Length == 0)
                    return edName.Text;
                if (Result[Result.Length-1] != Path.DirectorySeparatorChar)
                    Result += Path.DirectorySeparatorChar;
                Result += edName.Text;
            }
            return Result;
        }

		/// <summary>
		/// The label shows the shortened form of the folder, and the full path appears as its
		/// tooltip only when shortening changed it.
		/// </summary>
		private void UpdateUI()
		{
			string s = CalculateFolderName();
			string ss = s;
      ss = FileUtils.GetShortPath(s);
			if (ss != s)
				ToolTip.SetToolTip(lCreatedIn, s);
			else
				ToolTip.SetToolTip(lCreatedIn, "");

			ToolTip.SetToolTip(edLocation, edLocation.Text);
			lCreatedIn.Text = string.Format("{0} {1}", ControlsSR.ProjectCreatedAt, ss);
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.lName = new System.Windows.Forms.Label();
      this.edName = new System.Windows.Forms.TextBox();
      this.edLocation = new DevExpress.XtraEditors.MRUEdit();
      this.lLocation = new System.Windows.Forms.Label();
      this.btnBrowse = new System.Windows.Forms.Button();
      this.chkCreateDirectory = new System.Windows.Forms.CheckBox();
      this.lCreatedIn = new System.Windows.Forms.Label();
      this.ToolTip = new System.Windows.Forms.ToolTip();
      this.SuspendLayout();
      // 
      // lName
      // 
      this.lName.AutoSize = true;
      this.lName.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lName.Location = new System.Drawing.Point(8, 24);
      this.lName.Name = "lName";
      this.lName.Size = new System.Drawing.Size(37, 17);
      this.lName.TabIndex = 0;
      // 
      // edName
      // 
      this.edName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.edName.Location = new System.Drawing.Point(88, 20);
      this.edName.Name = "edName";
      this.edName.Size = new System.Drawing.Size(360, 21);
      this.edName.TabIndex = 1;
      this.edName.TextChanged += new System.EventHandler(this.edName_TextChanged);
      // 
      // edLocation
      // 
      this.edLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.edLocation.Location = new System.Drawing.Point(88, 61);
      this.edLocation.Name = "edLocation";
      this.edLocation.Size = new System.Drawing.Size(334, 21);
      this.edLocation.TabIndex = 3;
      this.edLocation.Properties.ImmediatePopup = false;
      this.edLocation.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edLocation.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edLocation.TextChanged += new System.EventHandler(this.edLocation_TextChanged);
      // 
      // lLocation
      // 
      this.lLocation.AutoSize = true;
      this.lLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lLocation.Location = new System.Drawing.Point(8, 65);
      this.lLocation.Name = "lLocation";
      this.lLocation.Size = new System.Drawing.Size(50, 17);
      this.lLocation.TabIndex = 2;
      // 
      // btnBrowse
      // 
      this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnBrowse.Location = new System.Drawing.Point(424, 59);
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.Size = new System.Drawing.Size(24, 23);
      this.btnBrowse.TabIndex = 4;
      this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
      // 
      // chkCreateDirectory
      // 
      this.chkCreateDirectory.Checked = true;
      this.chkCreateDirectory.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkCreateDirectory.Location = new System.Drawing.Point(88, 94);
      this.chkCreateDirectory.Name = "chkCreateDirectory";
      this.chkCreateDirectory.Size = new System.Drawing.Size(300, 24);
      this.chkCreateDirectory.TabIndex = 5;
      this.chkCreateDirectory.CheckedChanged += new System.EventHandler(this.chkCreateDirectory_CheckedChanged);
      // 
      // lCreatedIn
      // 
      this.lCreatedIn.AutoSize = true;
      this.lCreatedIn.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lCreatedIn.Location = new System.Drawing.Point(8, 130);
      this.lCreatedIn.Name = "lCreatedIn";
      this.lCreatedIn.Size = new System.Drawing.Size(0, 17);
      this.lCreatedIn.TabIndex = 0;
      // 
      // SaveNewProjectControl
      // 
      this.ClientSize = new System.Drawing.Size(464, 154);
      this.Controls.Add(this.edLocation);
      this.Controls.Add(this.btnBrowse);
      this.Controls.Add(this.edName);
      this.Controls.Add(this.lName);
      this.Controls.Add(this.lLocation);
      this.Controls.Add(this.chkCreateDirectory);
      this.Controls.Add(this.lCreatedIn);
      this.Name = "SaveNewProjectControl";
      this.ResumeLayout(false);
    }

    private void ApplyLanguage()
    {
      lName.Text = Devart.SytaTor.CommonRes.SaveNewProjectControl_lNameText;
      lLocation.Text = Devart.SytaTor.CommonRes.SaveNewProjectControl_lLocationText;
      chkCreateDirectory.Text = Devart.SytaTor.CommonRes.SaveNewProjectControl_chkCreateDirectoryText;
    }

		#endregion

		#region Event handlers
		private void edLocation_TextChanged(object sender, System.EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// The name affects the target folder only when a subfolder is being created, so the label
		/// is refreshed only in that case.
		/// </summary>
		private void edName_TextChanged(object sender, System.EventArgs e)
		{
			if (chkCreateDirectory.Checked)
				UpdateUI();
		}

		/// <summary>
		/// The chosen folder is added to the recent list; setting the text then raises TextChanged,
		/// which refreshes the label.
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = edLocation.Text;
			dlg.Description = ControlsSR.SelectProjectLocation;
			if (dlg.ShowDialog(this) == DialogResult.OK) 
			{
        edLocation.Properties.Items.Add(dlg.SelectedPath);
				edLocation.Text = dlg.SelectedPath;
			}
		}

		private void chkCreateDirectory_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI();
		}

		#endregion
	}
}
