/*
 * Wizard page that produces the ODBC connection string for the export in one of two ways: from a
 * system data source picked in a list, or from a string typed or built with the driver dialog.
 * User name and password boxes sit beside either mode. The handlers share m_OdbcBuilder as a
 * working copy: they parse into it, rebuild the string box from it and move uid and pwd into the
 * login boxes. SaveState and the test button both use GetFinalConnectionString.
 */
using System;
using System.Data.Odbc;
using System.Windows.Forms;
using Devart.Data.Export;
using Devart.Data.Export.Odbc;
using DevExpress.XtraEditors;
using static Devart.SytaTor.ServiceManager;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.Utils;

namespace Devart.SytaTor.Wizards
{
	public class OdbcOptionsPage : WizardPage
	{
		public OdbcOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			RefreshText();
			// Fills the data source list and selects its first entry before the mode handler runs,
			// so the initial string names that source.
			cbDsn_Enter(null, new EventArgs());
			// Passing rbSystem as sender selects list mode: the list and refresh button are
			// enabled, the string box and build button disabled.
			rbSystem_CheckedChanged(rbSystem, new EventArgs());

			// The Russian interface moves the login boxes from x=85 to x=120 and narrows them from
			// 377 to 340, so their right edge stays near 460.
			if (ServiceManager.Shell.ProductInfo.Language == LanguageType.Russian)
			{
				SuspendLayout();
				edName.Location = new System.Drawing.Point(120, 20);
				edPassword.Location = new System.Drawing.Point(120, 46);
				edPassword.Size = new System.Drawing.Size(340, 20);
				edName.Size = new System.Drawing.Size(340, 20);
				ResumeLayout();
			}
		}

		public override void SaveState()
		{
			var wizard = (DataExportWizard)Wizard;
			base.SaveState();
			var ex = (OdbcExporter)wizard.ExportInstance;
			ex.Options.ConnectionString = GetFinalConnectionString();
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			var wizard = (DataExportWizard)Wizard;
			var ex = (OdbcExporter)wizard.ExportInstance;
			OdbcConnectionStringBuilder csb = new OdbcConnectionStringBuilder(ex.Options.ConnectionString);
			// A Driver keyword selects string mode and loads the text unchanged, credentials
			// included. Otherwise a Dsn keyword selects list mode, with uid and pwd moved to the
			// login boxes. With neither keyword the controls keep their state.
			if (csb.Driver.Length > 0)
			{
				rbConnectionString.Checked = true;
				edConnectionString.Text = csb.ConnectionString;
			}
			else if (csb.Dsn.Length > 0)
			{
				object value;
				if (csb.TryGetValue(uid, out value))
					edName.Text = (string)value;
				if (csb.TryGetValue(pwd, out value))
					edPassword.Text = (string)value;
				cbDsn_Enter(bnRefresh, new EventArgs());
				rbSystem.Checked = true;
				cbDsn.SelectedIndex = cbDsn.FindStringExact(csb.Dsn);
			}
		}

		private void RefreshText()
		{
			bnBuild.Text = WizardsRes.OdbcOptionsPage_bnBuildText;
			bnRefresh.Text = WizardsRes.OdbcOptionsPage_bnRefreshText;
			gbSpecification.Text = WizardsRes.OdbcOptionsPage_gbSpecificationText;
			gbLogin.Text = WizardsRes.OdbcOptionsPage_gbLoginText;
			rbConnectionString.Text = WizardsRes.OdbcOptionsPage_rbConnectionStringText;
			rbSystem.Text = WizardsRes.OdbcOptionsPage_rbSystemText;
			lbPassword.Text = WizardsRes.OdbcOptionsPage_lbPasswordText;
			lbName.Text = WizardsRes.OdbcOptionsPage_lbNameText;
			bnTestConnection.Text = WizardsRes.OdbcOptionsPage_bnTestConnectionText;
		}

		private void bnBuild_Click(object sender, EventArgs e)
		{
		    // While the driver dialog is open, the page and every wizard button except Back stay
		    // disabled; the finally block re-enables them even if DriverConnect throws.
		    Wizard.SetButtonsState(WizardButtons.ALL & ~WizardButtons.BACK, false);
			this.Enabled = false;
		    string connectionString;
		    try
		    {
		        // unixODBC takes the window argument for its own prompt structure and crashes on a
		        // window handle; without one it answers with an error (the warning below).
		        connectionString = global::OdbcUtils.DriverConnect(Environment.OSVersion.Platform == PlatformID.Win32NT ? ServiceManager.Windows.DialogOwner.Handle : IntPtr.Zero);
		    }
		    finally
		    {
			    this.Enabled = true;
				Wizard.SetButtonsState(WizardButtons.ALL & ~WizardButtons.BACK, true);
		    }

			if (connectionString == null)
			{
                Messages.ShowWarning(null, WizardSR.OdbcOptionsPage_DSNError);
				return;
			}
			else if (connectionString.Length == 0)
			{
				return;
			}
		    connectionString = connectionString.Trim(new char[] { '\r', '\n' });
			edConnectionString.Text = connectionString;
			m_OdbcBuilder.ConnectionString = edConnectionString.Text;
			// With no data source selected, the list is reloaded and the entry starting with the
			// string's Dsn value is selected.
			if (this.cbDsn.SelectedIndex < 0)
			{
				this.cbDsn_Enter(this.bnRefresh, new EventArgs());
				this.cbDsn.SelectedIndex = this.cbDsn.FindString((string)this.m_OdbcBuilder["Dsn"]);
			}

			// update logon info
			if (edConnectionString.Text.Length > 0)
			{
				this.UpdateLogonParams();
				this.cbDsn.SelectedIndex = this.cbDsn.FindString((string)this.m_OdbcBuilder["Dsn"]);
			}
		}

		/// <summary>
		/// Also handles the refresh button's click. Reloads the names from OdbcUtils and selects
		/// the first one; that selection change rebuilds the string.
		/// </summary>
		private void cbDsn_Enter(object sender, EventArgs e)
		{
			this.cbDsn.Items.Clear();
			this.cbDsn.Items.AddRange(OdbcUtils.GetDataSourceNames());
		    if (cbDsn.Items.Count > 0)
		    {
		        cbDsn.SelectedIndex = 0;
		    }
		}

		private void rbSystem_CheckedChanged(object sender, EventArgs e)
		{
			// The mode follows which radio button raised the event, not its Checked value, so both
			// buttons can share this handler.
			bool IsCustomed = (sender == this.rbConnectionString);
			edConnectionString.Enabled = IsCustomed;
			bnBuild.Enabled = IsCustomed;
			cbDsn.Enabled = !IsCustomed;
			bnRefresh.Enabled = !IsCustomed;
			if (!IsCustomed)
				this.UpdateConnectionString();
		}

		private void bnTestConnection_Click(object sender, EventArgs e)
		{
			TryConnect(GetFinalConnectionString(), true);
		}

		private void edConnectionString_Leave(object sender, EventArgs e)
		{
			try
			{
				// Parses only to validate; an ArgumentException restores the last accepted text
				// kept in m_OdbcBuilder.
				new OdbcConnectionStringBuilder(edConnectionString.Text);
			}
			catch (ArgumentException ex)
			{
				Messages.ShowError(this, ex.Message);
				this.edConnectionString.Text = m_OdbcBuilder.ConnectionString;
				return;
			}
			m_OdbcBuilder.ConnectionString = edConnectionString.Text;
			this.UpdateLogonParams();
		}

		/// <summary>
		/// An empty string reports the no-properties text without opening a connection. An
		/// OdbcException becomes the error text, and the connection is closed in every case.
		/// Nothing is shown when reportOutcome is false.
		/// </summary>
		private static void TryConnect(string query, bool reportOutcome)
		{
			OdbcConnection connection = new OdbcConnection();
			string err = string.Empty;
		    try
		    {
		        if (query.Length != 0)
		        {
		            connection.ConnectionString = query;
		            connection.Open();
		        }
		        else
		        {
		            err = WizardSR.OdbcOptionsPage_NoProperties;
		        }
		    }
		    catch (OdbcException ex)
		    {
		        err = ex.Message;
		    }
		    finally
		    {
		        connection.Close();
		    }

		    if (err.Length == 0)
			{
				if (reportOutcome)
					Messages.ShowMessage(null, WizardSR.OdbcOptionsPage_ConnectionSuccess);
			}
			else
			{
				if (reportOutcome)
					Messages.ShowError(null, err);
			}
		}

		/// <summary>
		/// Adds uid and pwd from the login boxes only when they are non-empty, so an empty box
		/// keeps whatever the text already holds for that key.
		/// </summary>
		private string GetFinalConnectionString()
		{
			OdbcConnectionStringBuilder csb = new OdbcConnectionStringBuilder(edConnectionString.Text);
			if (edName.Text.Length > 0)
				csb.Add("uid", edName.Text);                // user name
			if (edPassword.Text.Length > 0)
				csb.Add("pwd", edPassword.Text);            // password
			return csb.ConnectionString;
		}

		/// <summary>
		/// In list mode the builder is rebuilt from the selected source alone, and the name box
		/// then adds uid. This method never writes the password, which is merged in later by
		/// GetFinalConnectionString.
		/// </summary>
		private void UpdateConnectionString()	// update connection string using logon information
		{
			if (rbConnectionString.Checked)
				m_OdbcBuilder.ConnectionString = edConnectionString.Text;
			else
			{
				m_OdbcBuilder.Clear();
				m_OdbcBuilder.Add("Dsn", this.cbDsn.SelectedItem);
			}
			if (edName.Text.Length > 0)
				m_OdbcBuilder["uid"] = edName.Text;
			edConnectionString.Text = m_OdbcBuilder.ConnectionString;
		}

		private void UpdateLogonParams()
		{
			object value;
			// get logon information
			if (m_OdbcBuilder.TryGetValue("uid", out value))
				edName.Text = (string)value;
			if (m_OdbcBuilder.TryGetValue("pwd", out value))
			{
				edPassword.Text = (string)value;
				m_OdbcBuilder.Remove("pwd");
			}
			this.edConnectionString.Text = m_OdbcBuilder.ConnectionString;
		}

		private void edConnectionString_TextChanged(object sender, EventArgs e)
		{
			this.UpdateButtons();
		}

		private const string pwd = "pwd";
		private const string uid = "uid";
		private const string Dsn = "Dsn";
		private System.Windows.Forms.TextBox edConnectionString;
		private System.Windows.Forms.GroupBox gbSpecification;
		private System.Windows.Forms.RadioButton rbConnectionString;
		private System.Windows.Forms.RadioButton rbSystem;
		private System.Windows.Forms.Button bnRefresh;
		private System.Windows.Forms.ComboBox cbDsn;
		private System.Windows.Forms.GroupBox gbLogin;
		private System.Windows.Forms.TextBox edPassword;
		private System.Windows.Forms.TextBox edName;
		private System.Windows.Forms.Label lbPassword;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Button bnTestConnection;
		private System.Windows.Forms.Button bnBuild;

		private OdbcConnectionStringBuilder m_OdbcBuilder = new OdbcConnectionStringBuilder();

        /// <summary>
        /// Besides layout, wires edName's Leave to the data-source handler so a changed name is
        /// folded into the string, and wires the refresh button to cbDsn_Enter.
        /// </summary>
        private void InitializeComponent()
        {
            this.edConnectionString = new System.Windows.Forms.TextBox();
            this.bnBuild = new System.Windows.Forms.Button();
            this.gbSpecification = new System.Windows.Forms.GroupBox();
            this.bnRefresh = new System.Windows.Forms.Button();
            this.cbDsn = new System.Windows.Forms.ComboBox();
            this.rbConnectionString = new System.Windows.Forms.RadioButton();
            this.rbSystem = new System.Windows.Forms.RadioButton();
            this.gbLogin = new System.Windows.Forms.GroupBox();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.edName = new System.Windows.Forms.TextBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbName = new System.Windows.Forms.Label();
            this.bnTestConnection = new System.Windows.Forms.Button();
            this.gbSpecification.SuspendLayout();
            this.gbLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // edConnectionString
            // 
            this.edConnectionString.Location = new System.Drawing.Point(32, 90);
            this.edConnectionString.Name = "edConnectionString";
            this.edConnectionString.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.edConnectionString.Size = new System.Drawing.Size(252, 20);
            this.edConnectionString.TabIndex = 1;
            this.edConnectionString.TextChanged += new System.EventHandler(this.edConnectionString_TextChanged);
            this.edConnectionString.Leave += new System.EventHandler(this.edConnectionString_Leave);
            // 
            // bnBuild
            // 
            this.bnBuild.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnBuild.Location = new System.Drawing.Point(287, 87);
            this.bnBuild.Name = "bnBuild";
            this.bnBuild.Size = new System.Drawing.Size(75, 23);
            this.bnBuild.TabIndex = 2;
            this.bnBuild.UseVisualStyleBackColor = true;
            this.bnBuild.Click += new System.EventHandler(this.bnBuild_Click);
            // 
            // gbSpecification
            // 
            this.gbSpecification.Controls.Add(this.bnRefresh);
            this.gbSpecification.Controls.Add(this.bnBuild);
            this.gbSpecification.Controls.Add(this.cbDsn);
            this.gbSpecification.Controls.Add(this.rbConnectionString);
            this.gbSpecification.Controls.Add(this.edConnectionString);
            this.gbSpecification.Controls.Add(this.rbSystem);
            this.gbSpecification.FlatStyle = FlatStyle.System;
            this.gbSpecification.Location = new System.Drawing.Point(11, 8);
            this.gbSpecification.Name = "gbSpecification";
            this.gbSpecification.Size = new System.Drawing.Size(474, 122);
            this.gbSpecification.TabIndex = 3;
            this.gbSpecification.TabStop = false;
            // 
            // bnRefresh
            // 
            this.bnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnRefresh.Location = new System.Drawing.Point(287, 39);
            this.bnRefresh.Name = "bnRefresh";
            this.bnRefresh.Size = new System.Drawing.Size(75, 23);
            this.bnRefresh.TabIndex = 4;
            this.bnRefresh.UseVisualStyleBackColor = true;
            this.bnRefresh.Click += new System.EventHandler(this.cbDsn_Enter);
            // 
            // cbDsn
            // 
            this.cbDsn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDsn.FlatStyle = FlatStyle.System;
            this.cbDsn.FormattingEnabled = true;
            this.cbDsn.Location = new System.Drawing.Point(32, 42);
            this.cbDsn.Name = "cbDsn";
            this.cbDsn.Size = new System.Drawing.Size(252, 21);
            this.cbDsn.TabIndex = 2;
            this.cbDsn.SelectedIndexChanged += new System.EventHandler(this.cbDsn_SelectedIndexChanged);
            // 
            // rbConnectionString
            // 
            this.rbConnectionString.AutoSize = true;
            this.rbConnectionString.FlatStyle = FlatStyle.System;
            this.rbConnectionString.Location = new System.Drawing.Point(16, 68);
            this.rbConnectionString.Name = "rbConnectionString";
            this.rbConnectionString.Size = new System.Drawing.Size(24, 5);
            this.rbConnectionString.TabIndex = 1;
            this.rbConnectionString.UseVisualStyleBackColor = true;
            this.rbConnectionString.CheckedChanged += new System.EventHandler(this.rbSystem_CheckedChanged);
            // 
            // rbSystem
            // 
            this.rbSystem.AutoSize = true;
            this.rbSystem.Checked = true;
            this.rbSystem.FlatStyle = FlatStyle.System;
            this.rbSystem.Location = new System.Drawing.Point(16, 20);
            this.rbSystem.Name = "rbSystem";
            this.rbSystem.Size = new System.Drawing.Size(24, 5);
            this.rbSystem.TabIndex = 0;
            this.rbSystem.TabStop = true;
            this.rbSystem.UseVisualStyleBackColor = true;
            this.rbSystem.CheckedChanged += new System.EventHandler(this.rbSystem_CheckedChanged);
            // 
            // gbLogin
            // 
            this.gbLogin.Controls.Add(this.edPassword);
            this.gbLogin.Controls.Add(this.edName);
            this.gbLogin.Controls.Add(this.lbPassword);
            this.gbLogin.Controls.Add(this.lbName);
            this.gbLogin.FlatStyle = FlatStyle.System;
            this.gbLogin.Location = new System.Drawing.Point(11, 140);
            this.gbLogin.Name = "gbLogin";
            this.gbLogin.Size = new System.Drawing.Size(474, 80);
            this.gbLogin.TabIndex = 4;
            this.gbLogin.TabStop = false;
            // 
            // edPassword
            // 
            this.edPassword.Location = new System.Drawing.Point(85, 46);
            this.edPassword.Name = "edPassword";
            this.edPassword.Size = new System.Drawing.Size(377, 20);
            this.edPassword.TabIndex = 4;
            this.edPassword.UseSystemPasswordChar = true;
            // Under Mono a click here soon after one at the same point of the name box arrives as a
            // double click, which gives no focus.
            this.edPassword.MouseDown += delegate { edPassword.Focus(); };
            // 
            // edName
            // 
            this.edName.Location = new System.Drawing.Point(85, 20);
            this.edName.Name = "edName";
            this.edName.Size = new System.Drawing.Size(377, 20);
            this.edName.TabIndex = 2;
            this.edName.Leave += new System.EventHandler(this.cbDsn_SelectedIndexChanged);
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.FlatStyle = FlatStyle.System;
            this.lbPassword.Location = new System.Drawing.Point(12, 49);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(0, 13);
            this.lbPassword.TabIndex = 3;
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.FlatStyle = FlatStyle.System;
            this.lbName.Location = new System.Drawing.Point(12, 23);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(0, 13);
            this.lbName.TabIndex = 1;
            // 
            // bnTestConnection
            // 
            this.bnTestConnection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bnTestConnection.Location = new System.Drawing.Point(385, 233);
            this.bnTestConnection.Name = "bnTestConnection";
            this.bnTestConnection.Size = new System.Drawing.Size(100, 23);
            this.bnTestConnection.TabIndex = 5;
            this.bnTestConnection.UseVisualStyleBackColor = true;
            this.bnTestConnection.Click += new System.EventHandler(this.bnTestConnection_Click);
            // 
            // OdbcOptionsPage
            // 
            this.Controls.Add(this.bnTestConnection);
            this.Controls.Add(this.gbLogin);
            this.Controls.Add(this.gbSpecification);
            this.Name = "OdbcOptionsPage";
            this.Location = new System.Drawing.Point(0, 72);
            this.Size = new System.Drawing.Size(495, 268);
            this.gbSpecification.ResumeLayout(false);
            this.gbSpecification.PerformLayout();
            this.ResumeLayout(false);

        }

        private void cbDsn_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateConnectionString();
        }
	}
}
