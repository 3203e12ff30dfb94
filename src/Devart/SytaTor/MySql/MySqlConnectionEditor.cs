using System;
using System.Drawing;
using System.Windows.Forms;
using MySqlConnector;

namespace Devart.SytaTor.MySql
{
	/// <summary>
	/// The connection page of the connection dialog for MySQL: host, port, user, password and
	/// database. ConnectionString is the builder the dialog's property grid edits.
	/// </summary>
	public class MySqlConnectionEditor : UserControl, IDataConnectionEditor
	{
		private MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
		private TextBox edHost;
		private NumericUpDown edPort;
		private TextBox edUser;
		private TextBox edPassword;
		private TextBox edDatabase;
		private bool loading;

		public event EventHandler Change;

		public MySqlConnectionEditor()
		{
			InitializeComponent();
			builder.Server = "localhost";
			builder.Port = 3306;
			builder.UserID = "root";
			builder.ConvertZeroDateTime = true;
			ShowValues();
		}

		#region IDataConnectionEditor
		public object ConnectionString
		{
			get { return builder; }
		}

		public bool IsConnectionStringUsable
		{
			get { return !string.IsNullOrEmpty(builder.Server) && !string.IsNullOrEmpty(builder.UserID); }
		}

		public void LoadProperties(IDataConnection connection)
		{
			if (!string.IsNullOrEmpty(connection.ConnectionSupport.ConnectionString))
				builder = new MySqlConnectionStringBuilder(connection.ConnectionSupport.ConnectionString);
			ShowValues();
		}

		public void SaveProperties(IDataConnection connection)
		{
			connection.ConnectionSupport.ConnectionString = builder.ConnectionString;
			string name = builder.UserID + "@" + builder.Server;
			if (builder.Port != 3306)
				name += ":" + builder.Port;
			if (!string.IsNullOrEmpty(builder.Database))
				name += "/" + builder.Database;
			connection.Name = name;
		}

		public void OnConnectionStringChanged()
		{
			ShowValues();
			OnChange();
		}
		#endregion

		private void ShowValues()
		{
			loading = true;
			try
			{
				edHost.Text = builder.Server;
				edPort.Value = Math.Min(builder.Port, (uint)edPort.Maximum);
				edUser.Text = builder.UserID;
				edPassword.Text = builder.Password;
				edDatabase.Text = builder.Database;
			}
			finally
			{
				loading = false;
			}
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			if (loading)
				return;
			builder.Server = edHost.Text.Trim();
			uint port;
			// The typed text is read, as the editor's Value follows it only on validation.
			builder.Port = uint.TryParse(edPort.Text, out port) && port > 0 ? port : (uint)edPort.Value;
			builder.UserID = edUser.Text.Trim();
			builder.Password = edPassword.Text;
			builder.Database = edDatabase.Text.Trim();
			OnChange();
		}

		private void OnChange()
		{
			if (Change != null)
				Change(this, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			edHost = new TextBox();
			edPort = new NumericUpDown();
			edUser = new TextBox();
			edPassword = new TextBox();
			edDatabase = new TextBox();
			SuspendLayout();
			edPort.Maximum = 65535;
			edPort.Minimum = 1;
			edPassword.UseSystemPasswordChar = true;
			AddRow(0, "&Host:", edHost);
			AddRow(1, "P&ort:", edPort);
			AddRow(2, "&User:", edUser);
			AddRow(3, "&Password:", edPassword);
			AddRow(4, "&Database:", edDatabase);
			edPort.ValueChanged += ValueChanged;
			Name = "MySqlConnectionEditor";
			Size = new Size(292, 200);
			ResumeLayout(false);
		}

		private void AddRow(int row, string caption, Control editor)
		{
			Label label = new Label();
			label.Text = caption;
			label.AutoSize = true;
			label.Location = new Point(8, 15 + row * 30);
			editor.Location = new Point(90, 12 + row * 30);
			editor.Size = new Size(190, 20);
			editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			editor.TabIndex = row;
			editor.TextChanged += ValueChanged;
			// Under Mono a click here soon after one at the same point of the box above arrives as a
			// double click, which gives no focus.
			editor.MouseDown += delegate { editor.Focus(); };
			Controls.Add(label);
			Controls.Add(editor);
		}
	}
}
