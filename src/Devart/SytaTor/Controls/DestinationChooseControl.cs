/*
 * Lets the user pick a destination: either a database connection with a schema name, or a project,
 * chosen with two radio buttons. The three combo boxes are filled lazily. Each combo's Tag holds a
 * bool that says whether its full list is loaded: ClearItems sets it false, the Update*List
 * methods set it true, and the DropDown handlers reload only when it is false. Property setters,
 * Swap and some handlers raise _duringLockState, so the selection handlers skip their work and
 * don't fire PropertyChanged. Selections made by the user update the backing fields and raise
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using JallaRel.Common;
using Devart.SytaTor;

namespace Devart.SytaTor.Controls
{
	public class DestinationChooseControl : ScalableControl
	{
		#region Fields

		private System.Windows.Forms.ComboBox _connectionCombo;
		private System.Windows.Forms.Label _connectionLabel;
		private System.Windows.Forms.GroupBox _groupBox;
		private System.Windows.Forms.Label _databaseLabel;
		private System.Windows.Forms.ComboBox _databasesCombobox;
		private System.Windows.Forms.Button _buttonNew;
		private System.Windows.Forms.Button _buttonEdit;
		private System.Windows.Forms.RadioButton _projectButton;
		private System.Windows.Forms.RadioButton _dataBaseButton;
		private System.Windows.Forms.ComboBox _projectsCombobox;

		private DataSourceType _dataSourceType;
		private string _databasesCombobox_selected_database;
		private IDataConnection _connection;
		private IProject _connectionsCombobox_selected_project;
		private bool _project_editing_allowed;
		/// <summary>
		/// While true, the SelectedIndexChanged, SelectedValueChanged and CheckedChanged handlers
		/// return at once.
		/// </summary>
		private bool _duringLockState;
		private System.ComponentModel.IContainer components;
		private EventHandler _propertyChanged;
		private EventHandler _dataSourceTypeChanged;
		private NodeEventHandler _connectionPropertyChanged;
		private bool _showProjectsPane = true;
		/// <summary>
		/// Guid.Empty disables filtering: the connection and project lists then accept every item.
		/// </summary>
		private Guid _provider = Guid.Empty;

		#endregion

		public DestinationChooseControl() : base()
		{
			InitializeComponent();

			// Must stay paired with the removal in Dispose, or the global connections list keeps
			// this control alive.
			ServiceManager.Connections.NodeAdded += new NodeAddedEventHandler(ConnectionsNodeAdded);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A new delegate removes the one added in the constructor, because delegate
				// equality compares target and method.
				ServiceManager.Connections.NodeAdded -= new NodeAddedEventHandler(ConnectionsNodeAdded);
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Properties

		public string Caption
		{
			get
			{
				return _groupBox.Text;
			}
			set
			{
				_groupBox.Text = value;
			}
		}

		public string EditText
		{
			get
			{
				return _buttonEdit.Text;
			}
			set
			{
				_buttonEdit.Text = value;
				// Edit is AutoSize, so new text can change its width. New is moved to stay 10
				// pixels to its right.
				_buttonNew.Left = _buttonEdit.Right + 10;
			}
		}

		public string NewText
		{
			get
			{
				return _buttonNew.Text;
			}
			set
			{
				_buttonNew.Text = value;
			}
		}

		public string ConnectionText
		{
			get
			{
				return _connectionLabel.Text;
			}
			set
			{
				_connectionLabel.Text = value;
			}
		}

		public string DatabaseGroupText
		{
			get
			{
				return _dataBaseButton.Text;
			}
			set
			{
				_dataBaseButton.Text = value;
			}
		}

		public string ProjectGroupText
		{
			get
			{
				return _projectButton.Text;
			}
			set
			{
				_projectButton.Text = value;
			}
		}

		public string DatabaseText
		{
			get
			{
				return _databaseLabel.Text;
			}
			set
			{
				_databaseLabel.Text = value;
			}
		}

		public bool ShowProjectsPane
		{
			get
			{
				return _showProjectsPane;
			}
			set
			{
				if (_showProjectsPane != value)
				{
					_showProjectsPane = value;
					// The designer layout assumes the pane is shown. Hiding it shifts every
					// remaining control by (-17, -20); for example, the connection label moves
					// from (25,40) to (8,20). The group box then shrinks to the database combo's
					// bottom plus 12: 118 + 21 + 12 = 151.
					_dataBaseButton.Visible = _projectButton.Visible = _projectsCombobox.Visible = _showProjectsPane;
					int deltaXForControls = (_showProjectsPane ? 1 : -1) * 17;
					int deltaYForControls = (_showProjectsPane ? 1 : -1) * 20;
					_connectionLabel.Location = new Point(_connectionLabel.Left + deltaXForControls, _connectionLabel.Top + deltaYForControls);
					_connectionCombo.Location = new Point(_connectionCombo.Left + deltaXForControls, _connectionCombo.Top + deltaYForControls);
					_buttonEdit.Location = new Point(_buttonEdit.Left + deltaXForControls, _buttonEdit.Top + deltaYForControls);
					_buttonNew.Location = new Point(_buttonNew.Left + deltaXForControls, _buttonNew.Top + deltaYForControls);
					_databaseLabel.Location = new Point(_databaseLabel.Left + deltaXForControls, _databaseLabel.Top + deltaYForControls);
					_databasesCombobox.Location = new Point(_databasesCombobox.Left + deltaXForControls, _databasesCombobox.Top + deltaYForControls);
					_groupBox.Height = _databasesCombobox.Top + _databasesCombobox.Height + 12;
					_connectionCombo.Width = _databasesCombobox.Width = _groupBox.Width - _connectionCombo.Left - 5;
				}
			}
		}

		public DataSourceType DataSourceType
		{
			get
			{
				return _dataSourceType;
			}
			set
			{
				if (_dataSourceType != value)
				{
					// Project mode needs the project radio button and combo, so it is refused
					// while they are hidden.
					if (!ShowProjectsPane && value == DataSourceType.Project)
					{
						throw new ArgumentException("Invalid DataSourceType");
					}

					_dataSourceType = value;
					// Checking the radio button here would otherwise re-enter
					// DataSourceButtonCheckedChanged.
					_duringLockState = true;
					try { if (_dataSourceType == DataSourceType.Database) _dataBaseButton.Checked = true; else _projectButton.Checked = true; }
					finally { _duringLockState = false; }

					_connectionLabel.Enabled = _connectionCombo.Enabled = _buttonNew.Enabled = _databaseLabel.Enabled = _databasesCombobox.Enabled = _dataSourceType == DataSourceType.Database;
					_projectsCombobox.Enabled = _project_editing_allowed && _dataSourceType == DataSourceType.Project;
					// Runs after the line that enables the database controls and overrides it, so
					// the schema combo and Edit also require a selected connection.
					_databasesCombobox.Enabled = _buttonEdit.Enabled = _dataSourceType == DataSourceType.Database && _connection != null;
				}
			}
		}

		public Guid Provider
		{
			get
			{
				return _provider;
			}
			set
			{
				if (_provider != value)
				{
					_provider = value;
					// Clearing resets every Tag to false, so each list is reloaded with the new
					// provider filter on its next drop-down. The selections are then dropped.
					ClearItems(_connectionCombo);
					ClearItems(_databasesCombobox);
					ClearItems(_projectsCombobox);

					this.Connection = null;
					this.Schema = null;
					this.Project = null;
				}
			}
		}

		public bool CanEditProject
		{
			get
			{
				return _project_editing_allowed;
			}
			set
			{
				_project_editing_allowed = value;
				_projectButton.Enabled = value;
				_projectsCombobox.Enabled = value && _dataSourceType == DataSourceType.Project;
			}
		}

		public string Schema
		{
			get
			{
				return _databasesCombobox_selected_database;
			}
			set
			{
				if (_databasesCombobox_selected_database != value)
				{
					_databasesCombobox_selected_database = value;

					// Schema is compared by string value, not by reference like Connection and
					// Project.
					SetObjectWithItems(_databasesCombobox, _databasesCombobox_selected_database, "Schema");
				}
			}
		}

		public IDataConnection Connection
		{
			get
			{
				return _connection;
			}
			set
			{
				if (!ReferenceEquals(_connection, value))
				{
					_connection = value;
					SetObjectWithItems(_connectionCombo, _connection, "Connection");
					_databasesCombobox.Enabled = _buttonEdit.Enabled = _dataSourceType == DataSourceType.Database && _connection != null;
				}
			}
		}

		public IProject Project
		{
			get
			{
				return _connectionsCombobox_selected_project;
			}
			set
			{
				if (!ReferenceEquals(_connectionsCombobox_selected_project, value))
				{
					_connectionsCombobox_selected_project = value;

					SetObjectWithItems(_projectsCombobox, _connectionsCombobox_selected_project, "Project");
				}
			}
		}

		public bool Valid
		{
			get
			{
				if (_dataSourceType == DataSourceType.Database)
				{
					// Database mode needs a connection with a ConnectionSupport and a non-empty
					// schema. Project mode needs only a project.
					return Connection != null && Connection.ConnectionSupport != null &&
						!string.IsNullOrEmpty(this.Schema);
				}
				else
				{
					return Project != null;
				}
			}
		}

		#endregion

		#region Events

		public event EventHandler PropertyChanged
		{
			// Synchronized add and remove take a lock on this instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_propertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_propertyChanged -= value;
			}
		}

		public event EventHandler DataSourceTypeChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_dataSourceTypeChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_dataSourceTypeChanged -= value;
			}
		}

		public event NodeEventHandler ConnectionPropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_connectionPropertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_connectionPropertyChanged -= value;
			}
		}

		#endregion

		#region Utils

		/// <summary>
		/// Exchanges the whole selection state of two controls: provider, item lists with their
		/// loaded flags, selections, data source type and CanEditProject. Both controls stay locked
		/// throughout, so no change events fire.
		/// </summary>
		public static void Swap(DestinationChooseControl source, DestinationChooseControl target)
		{
			source._duringLockState = target._duringLockState = true;

			Guid buffer;
			IDataConnection dataConnection;
			string selectedDatabase;
			IProject selectedProject;
			DataSourceType selectedDataSourceType;
			bool canEditProject;

			try
			{
				// Fields are swapped directly, because the Provider setter would clear both lists
				// and selections.
				if (source._provider != target._provider)
				{
					buffer = source._provider;
					source._provider = target._provider;
					target._provider = buffer;
				}

				//Swap connections. Swap items of both controls, then swap selected connections if they differ.
				source._connectionCombo.BeginUpdate();
				target._connectionCombo.BeginUpdate();
				try
				{
					// Items are swapped before the selections. SetObjectWithItems throws when a
					// non-empty list lacks the value being set, so each value must already sit in
					// its new list.
					SwapItemsInComboBox(source._connectionCombo, target._connectionCombo);

					if (!ReferenceEquals(source.Connection, target.Connection))
					{
						dataConnection = source.Connection;
						source.Connection = target.Connection;
						target.Connection = dataConnection;
					}
					else
					{
						// The setters return early when the value is unchanged, and clearing the
						// items dropped the selection, so the shared connection is reselected in
						// both combos directly.
						source._connectionCombo.SelectedItem = target._connectionCombo.SelectedItem = source.Connection;
					}
				}
				finally
				{
					source._connectionCombo.EndUpdate();
					target._connectionCombo.EndUpdate();
				}

				//Swap databases
				source._databasesCombobox.BeginUpdate();
				target._databasesCombobox.BeginUpdate();
				try
				{
					SwapItemsInComboBox(source._databasesCombobox, target._databasesCombobox);

					if (source.Schema != target.Schema)
					{
						selectedDatabase = source.Schema;
						source.Schema = target.Schema;
						target.Schema = selectedDatabase;
					}
					else
					{
						source._databasesCombobox.SelectedItem = target._databasesCombobox.SelectedItem = source.Schema;
					}
				}
				finally
				{
					source._databasesCombobox.EndUpdate();
					target._databasesCombobox.EndUpdate();
				}

				//Swap projects
				SwapItemsInComboBox(source._projectsCombobox, target._projectsCombobox);
				if (!ReferenceEquals(source.Project, target.Project))
				{
					selectedProject = source.Project;
					source.Project = target.Project;
					target.Project = selectedProject;
				}
				else
				{
					source._projectsCombobox.SelectedItem = target._projectsCombobox.SelectedItem = source.Project;
				}

				// The DataSourceType setter throws if a control whose projects pane is hidden
				// would receive Project.
				if (source.DataSourceType != target.DataSourceType)
				{
					selectedDataSourceType = source.DataSourceType;
					source.DataSourceType = target.DataSourceType;
					target.DataSourceType = selectedDataSourceType;
				}

				if (source.CanEditProject != target.CanEditProject)
				{
					canEditProject = source.CanEditProject;
					source.CanEditProject = target.CanEditProject;
					target.CanEditProject = canEditProject;
				}
			}
			finally
			{
				source._duringLockState = target._duringLockState = false;
			}
		}

		#endregion

		#region Protected methods

		protected override void AdjustControls()
		{
			// Skips while _groupBox is still null, that is, before InitializeComponent has created
			// the child controls.
			if (_groupBox != null)
			{
				_groupBox.Width = Width - 10;
				_groupBox.Height = Height;
				_connectionCombo.Width = _databasesCombobox.Width = _projectsCombobox.Width = _groupBox.Width - _connectionCombo.Left - 10;
			}
		}

		#endregion

		#region Private utils

		/// <summary>
		/// Selects newObject in the combo. If the list already has items, newObject must be one of
		/// them or ArgumentException is thrown. If the list is empty, newObject becomes its only
		/// item and Tag is left as it was, so a false Tag still makes the next drop-down load the
		/// full list. Null clears the list and its loaded flag.
		/// </summary>
		private void SetObjectWithItems(System.Windows.Forms.ComboBox combobox, object newObject, string argStr)
		{
			// The previous lock is restored rather than cleared, so a call made inside Swap or
			// another locked section doesn't unlock it early.
			bool wasLocked = _duringLockState;
			_duringLockState = true;
			try
			{
				//If new item is not null, then we set items content to new, and check whether new item in new list or not.
				if (newObject != null)
				{
					if (combobox.Items.Count > 0)
					{
						if (!combobox.Items.Contains(newObject))
						{
							throw new ArgumentException("Invalid " + argStr);
						}
					}
					else
					{
						combobox.Items.Add(newObject);
					}

					if (combobox.Items.Contains(newObject))
					{
						combobox.SelectedItem = newObject;
					}
				}
				else
				{
					//Same as clean all items
					ClearItems(combobox);
					//new item is null
					combobox.SelectedItem = null;
				}
			}
			finally
			{
				_duringLockState = wasLocked;
			}
		}

		//Precondition: Oth and 1st are different, only items should be swapped
		private static void SwapItemsInComboBox(ComboBox сombobox0, ComboBox сombobox1)
		{
			// Both lists are copied out before either is cleared. Tags travel with the items, so
			// each loaded flag stays true to its list.
			object[] items0 = new object[сombobox0.Items.Count];
			object[] items1 = new object[сombobox1.Items.Count];

			//Swap tags
			object buffer = сombobox0.Tag;
			сombobox0.Tag = сombobox1.Tag;
			сombobox1.Tag = buffer;

			сombobox0.Items.CopyTo(items0, 0);
			сombobox0.Items.Clear();

			сombobox1.Items.CopyTo(items1, 0);
			сombobox1.Items.Clear();

			сombobox0.Items.AddRange(items1);
			сombobox1.Items.AddRange(items0);
		}

		private void ClearItems(ComboBox comboBox)
		{
			comboBox.Items.Clear();
			// Marks the list as not loaded, so the next DropDown rebuilds it.
			comboBox.Tag = false;
		}

		private void UpdateConnectionsList()
		{
			ClearItems(_connectionCombo);
			foreach (IDataConnection dataConnection in ServiceManager.Connections)
			{
				//If connection provider id equals to our Provider Id
				if (this.Provider == dataConnection.Provider || this.Provider == Guid.Empty)
				{
					_connectionCombo.Items.Add(dataConnection);
				}
			}

			_connectionCombo.Tag = true;
		}

		private void UpdateCatalogsList()
		{
			ClearItems(_databasesCombobox);
			try
			{
				// If opening fails, the error is reported and the list stays empty with Tag false,
				// so the next drop-down tries again.
				Connection.ConnectionSupport.Open();
			}
			catch (Exception e)
			{
				//Show exception
				ServiceManager.HandleException(this, e);
				return;
			}

			//Take databases for current connection
			_databasesCombobox.Items.AddRange(Connection.ConnectionSupport.GetDatabaseNames(false));

			_databasesCombobox.Tag = true;
		}

		private void UpdateProjectsList()
		{
			ClearItems(_projectsCombobox);
			foreach (IProject project in ServiceManager.Projects.Projects)
			{
				//If project provider id is equals our provider Id, then we add the project to the list
				if (project.ProviderId == this.Provider || this.Provider == Guid.Empty)
				{
					_projectsCombobox.Items.Add(project);
				}
			}

			_projectsCombobox.Tag = true;
		}

		private void NotifyPropertyChanged(EventArgs args)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, args);
			}
		}

		private void NotifyDataSourceTypeChanged(EventArgs args)
		{
			if (_dataSourceTypeChanged != null)
			{
				_dataSourceTypeChanged(this, args);
			}
		}

		private void NotifyConnectionPropertyChanged(NodeEventArgs args)
		{
			if (_connectionPropertyChanged != null)
			{
				_connectionPropertyChanged(this, args);
			}
		}

		#endregion

		#region Event handlers

		private void ConnectionComboDropDown(object sender, EventArgs e)
		{
			// The list is already loaded, and the current selection is kept as it is.
			if ((bool)_connectionCombo.Tag)
			{
				return;
			}

			UpdateConnectionsList();
			// A stored connection that the rebuilt list no longer holds is dropped, so the field
			// and the combo agree.
			if (_connection != null && !_connectionCombo.Items.Contains(_connection))
			{
				_connection = null;
			}
			_connectionCombo.SelectedItem = _connection;
		}

		private void DatabasesComboDropDown(object sender, EventArgs e)
		{
			if ((bool)_databasesCombobox.Tag)
			{
				return;
			}

			UpdateCatalogsList();
			// Same reconciliation for the schema name after reloading database names.
			if (_databasesCombobox_selected_database != null && !_databasesCombobox.Items.Contains(_databasesCombobox_selected_database))
			{
				_databasesCombobox_selected_database = null;
			}
			_databasesCombobox.SelectedItem = _databasesCombobox_selected_database;
		}

		private void ProjectsComboDropDown(object sender, EventArgs e)
		{
			if ((bool)_projectsCombobox.Tag)
			{
				return;
			}

			UpdateProjectsList();
			if (_connectionsCombobox_selected_project != null && !_projectsCombobox.Items.Contains(_connectionsCombobox_selected_project))
			{
				_connectionsCombobox_selected_project = null;
			}
			_projectsCombobox.SelectedItem = _connectionsCombobox_selected_project;
		}

		private void ConnectionComboSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_duringLockState)
			{
				return;
			}

			// Only a real change of connection resets the schema. The schema list is cut to the
			// new connection's default database, and because its Tag is false, the full list loads
			// on the next drop-down.
			if (!ReferenceEquals(_connection, _connectionCombo.SelectedItem))
			{
				ClearItems(_databasesCombobox);
				IDataConnection selectedConnection = _connectionCombo.SelectedItem as IDataConnection;
				_databasesCombobox_selected_database = null;
				if (selectedConnection != null)
				{
					IDataConnectionSupport connectionSupport = selectedConnection.ConnectionSupport;
					if (connectionSupport != null)
					{
						//Preselect the default database of the new connection
						_databasesCombobox_selected_database = connectionSupport.Database;
						_databasesCombobox.Items.Add(_databasesCombobox_selected_database);
						_databasesCombobox.SelectedItem = _databasesCombobox_selected_database;
					}
				}
			}

			_connection = (IDataConnection)_connectionCombo.SelectedItem;
			_databasesCombobox.Enabled = _buttonEdit.Enabled = _dataSourceType == DataSourceType.Database;
			NotifyPropertyChanged(e);
		}

		private void DatabasesComboSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_duringLockState)
			{
				return;
			}

			_databasesCombobox_selected_database = (string)_databasesCombobox.SelectedItem;
			NotifyPropertyChanged(e);
		}

		private void ProjectsComboSelectedValueChanged(object sender, EventArgs e)
		{
			if (_duringLockState)
			{
				return;
			}

			_connectionsCombobox_selected_project = (IProject)_projectsCombobox.SelectedItem;
			NotifyPropertyChanged(e);
		}

		private void DataSourceButtonCheckedChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this handler. The one being unchecked also raises
			// CheckedChanged and is ignored here.
			if (!((RadioButton)sender).Checked || _duringLockState)
			{
				return;
			}

			_duringLockState = true;
			try
			{
				DataSourceType selectedDataSourceType = sender == _dataBaseButton ? DataSourceType.Database : DataSourceType.Project;
				this.DataSourceType = selectedDataSourceType;
				NotifyDataSourceTypeChanged(e);

				if (selectedDataSourceType == DataSourceType.Project)
				{
					if (!(bool)_projectsCombobox.Tag)
					{
						UpdateProjectsList();
					}
					// When Project mode opens with projects listed but none selected, the first
					// one is picked.
					if (_projectsCombobox.Items.Count > 0 && _projectsCombobox.SelectedIndex < 0)
					{
						_projectsCombobox.SelectedIndex = 0;
					}
				}
			}
			finally
			{
				_duringLockState = false;
			}
		}

		private void ButtonEditClick(object sender, EventArgs e)
		{
			if (_connection != null)
			{
				IDataConnectionSupport connectionSupport = _connection.ConnectionSupport;
				// The Unicode setting and the connection string are captured before
				// ModifyConnection and compared after it. A change to either drops the loaded
				// schema list and raises ConnectionPropertyChanged.
				bool unicode = (bool)connectionSupport.GetProperty("Unicode");
				string connectionString = connectionSupport.ConnectionString;

				ServiceManager.Connections.ModifyConnection(_connection);

				bool sameLogin = (bool)connectionSupport.GetProperty("Unicode") == unicode && connectionSupport.LoginEquivalentTo(connectionString);
				UpdateConnectionsList();
				_connectionCombo.SelectedItem = _connection;

				if (!sameLogin)
				{
					ClearItems(_databasesCombobox);
					NotifyConnectionPropertyChanged(new NodeEventArgs(_connection.ParentHierarchy, _connection));
				}
			}
		}

		private void ButtonNewClick(object sender, EventArgs e)
		{
			IDataConnection newConnection = null;

			// Unsubscribed so that ConnectionsNodeAdded doesn't rebuild the list during
			// PromptAndAddConnection. The list is rebuilt explicitly below, and finally
			// re-subscribes even if the prompt throws.
			ServiceManager.Connections.NodeAdded -= new NodeAddedEventHandler(ConnectionsNodeAdded);
			try
			{
				newConnection = ServiceManager.Connections.PromptAndAddConnection(this.Provider);
			}
			finally
			{
				ServiceManager.Connections.NodeAdded += new NodeAddedEventHandler(ConnectionsNodeAdded);
			}

			if (newConnection != null)
			{
				UpdateConnectionsList();
				// This selection is not locked, so ConnectionComboSelectedIndexChanged runs: it
				// stores the connection, preloads its default database and raises PropertyChanged.
				_connectionCombo.SelectedItem = newConnection;
				_databasesCombobox.Tag = false;

				if (!string.IsNullOrEmpty(newConnection.ConnectionSupport.Database))
				{
					// An empty default database becomes null, which clears the schema list.
					Schema = newConnection.ConnectionSupport.Database;
				}
				else
				{
					Schema = null;
				}
			}
		}

		private void ConnectionsNodeAdded(object sender, NodeAddedEventArgs e)
		{
			// An unloaded list picks up the new connection on its next drop-down anyway. A loaded
			// one is rebuilt now, locked, so keeping the current selection fires no
			// PropertyChanged.
			if ((bool)_connectionCombo.Tag)
			{
				_connectionCombo.BeginUpdate();
				_duringLockState = true;
				try
				{
					UpdateConnectionsList();
					_connectionCombo.SelectedItem = _connection;
				}
				finally
				{
					_duringLockState = false;
					_connectionCombo.EndUpdate();
				}
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Every combo's Tag starts as false, because the DropDown handlers unbox Tag to bool, and
		/// a null Tag would throw there. The project radio button stays disabled until
		/// CanEditProject enables it.
		/// </summary>
		private void InitializeComponent()
		{
			this._connectionCombo = new System.Windows.Forms.ComboBox();
			this._connectionLabel = new System.Windows.Forms.Label();
			this._groupBox = new System.Windows.Forms.GroupBox();
			this._projectsCombobox = new System.Windows.Forms.ComboBox();
			this._projectButton = new System.Windows.Forms.RadioButton();
			this._dataBaseButton = new System.Windows.Forms.RadioButton();
			this._buttonNew = new System.Windows.Forms.Button();
			this._buttonEdit = new System.Windows.Forms.Button();
			this._databaseLabel = new System.Windows.Forms.Label();
			this._databasesCombobox = new System.Windows.Forms.ComboBox();
			this._groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _dataBaseButton
			// 
			this._dataBaseButton.Checked = true;
			this._dataBaseButton.Location = new System.Drawing.Point(11, 18);
			this._dataBaseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._dataBaseButton.Name = "rbDatabase";
			this._dataBaseButton.TabIndex = 0;
			this._dataBaseButton.AutoSize = true;
			this._dataBaseButton.TabStop = true;
			this._dataBaseButton.CheckedChanged += new System.EventHandler(this.DataSourceButtonCheckedChanged);
			// 
			// _connectionLabel
			// 
			this._connectionLabel.AutoSize = true;
			this._connectionLabel.Enabled = true;
			this._connectionLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._connectionLabel.TabIndex = 1;
			this._connectionLabel.Location = new System.Drawing.Point(25, 40);
			this._connectionLabel.Name = "lbConnection";
			// 
			// _connectionCombo
			// 
			this._connectionCombo.Enabled = true;
			this._connectionCombo.Location = new System.Drawing.Point(26, 58);
			this._connectionCombo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._connectionCombo.Name = "cbConnection";
			this._connectionCombo.Size = new System.Drawing.Size(190, 21);
			this._connectionCombo.TabIndex = 2;
			this._connectionCombo.Tag = false;
			this._connectionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._connectionCombo.DropDown += new System.EventHandler(this.ConnectionComboDropDown);
			this._connectionCombo.SelectedIndexChanged += new System.EventHandler(this.ConnectionComboSelectedIndexChanged);
			// 
			// _buttonEdit
			// 
			this._buttonEdit.Enabled = false;
			this._buttonEdit.AutoSize = true;
			this._buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonEdit.Location = new System.Drawing.Point(25, 88);
			this._buttonEdit.Name = "btEdit";
			this._buttonEdit.TabIndex = 3;
			this._buttonEdit.Click += new System.EventHandler(this.ButtonEditClick);
			// 
			// _buttonNew
			// 
			this._buttonNew.Enabled = true;
			this._buttonNew.AutoSize = true;
			this._buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._buttonNew.Location = new System.Drawing.Point(25, 88);
			this._buttonNew.Name = "btNew";
			this._buttonNew.TabIndex = 4;
			this._buttonNew.Click += new System.EventHandler(this.ButtonNewClick);
			// 
			// _databaseLabel
			// 
			this._databaseLabel.Enabled = true;
			this._databaseLabel.AutoSize = true;
			this._databaseLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._databaseLabel.Location = new System.Drawing.Point(25, 120);
			this._databaseLabel.Name = "lbSchema";
			this._databaseLabel.TabIndex = 5;
			// 
			// _databasesCombobox
			// 
			this._databasesCombobox.Enabled = false;
			this._databasesCombobox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._databasesCombobox.Location = new System.Drawing.Point(26, 138);
			this._databasesCombobox.Name = "cbDatabase";
			this._databasesCombobox.Size = new System.Drawing.Size(190, 21);
			this._databasesCombobox.TabIndex = 6;
			this._databasesCombobox.Tag = false;
			this._databasesCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._databasesCombobox.DropDown += new System.EventHandler(this.DatabasesComboDropDown);
			this._databasesCombobox.SelectedIndexChanged += new System.EventHandler(this.DatabasesComboSelectedIndexChanged);
			// 
			// _projectButton
			// 
			this._projectButton.AutoSize = true;
			this._projectButton.Enabled = false;
			this._projectButton.Checked = false;
			this._projectButton.Location = new System.Drawing.Point(11, 168);
			this._projectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._projectButton.Name = "rbProject";
			this._projectButton.TabIndex = 7;
			this._projectButton.TabStop = true;
			this._projectButton.CheckedChanged += new System.EventHandler(this.DataSourceButtonCheckedChanged);
			// 
			// _projectsCombobox
			// 
			this._projectsCombobox.Enabled = false;
			this._projectsCombobox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._projectsCombobox.Location = new System.Drawing.Point(26, 188);
			this._projectsCombobox.Name = "cbProjects";
			this._projectsCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._projectsCombobox.Size = new System.Drawing.Size(190, 21);
			this._projectsCombobox.TabIndex = 8;
			this._projectsCombobox.Tag = false;
			this._projectsCombobox.DropDown += new System.EventHandler(this.ProjectsComboDropDown);
			this._projectsCombobox.SelectedValueChanged += new System.EventHandler(this.ProjectsComboSelectedValueChanged);
			// 
			// _groupBox
			// 
			this._groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._groupBox.Controls.Add(this._projectsCombobox);
			this._groupBox.Controls.Add(this._databasesCombobox);
			this._groupBox.Controls.Add(this._connectionCombo);
			this._groupBox.Controls.Add(this._projectButton);
			this._groupBox.Controls.Add(this._dataBaseButton);
			this._groupBox.Controls.Add(this._databaseLabel);
			this._groupBox.Controls.Add(this._connectionLabel);
			this._groupBox.Controls.Add(this._buttonNew);
			this._groupBox.Controls.Add(this._buttonEdit);
			this._groupBox.Location = new System.Drawing.Point(5, 0);
			this._groupBox.Name = "gbGroupBox";
			this._groupBox.Size = new System.Drawing.Size(220, 227);
			this._groupBox.TabIndex = 0;
			this._groupBox.TabStop = false;
			// 
			// DestinationChooseControl
			// 
			this.Controls.Add(this._groupBox);
			this.Name = "DestinationChooseControl";
			this.Size = new System.Drawing.Size(230, 230);
			this._groupBox.ResumeLayout(false);
			this._groupBox.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
