/*
 * Runs a WinForms/DevExpress dialog that exports a source (a database connection, a scripts folder
 * or a snapshot file) to a scripts folder or a snapshot file. Nearly every bindable property reads
 * and writes the shared DataSourceExportModel and raises PropertyChanged, so the form and the
 * model stay in step. Changing the database or destination type re-derives a default destination
 * path unless the user has edited the path. Pressing OK validates the source and destination,
 * resolves a DataSourceExport from the container, subscribes to its events and starts it; those
 * events then drive the progress bar, messages, the dialog result and closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.UI;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Compare;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using SR = Devart.SytaTor.SR;
using SRc = Devart.SytaTor.CompareSR;
using SRd = Devart.SytaTor.CompareRes;

namespace Devart.SytaTor.Compare
{
	public class DataSourceExportViewModel : ViewModelBase
	{
        protected DataSourceExportForm view;
        private readonly DataSourceExportModel model;
        private readonly List<StorageTypeItem> sources;
        /// <summary>
        /// Built only in SourceTypeChanged, so DestinationTypeIndex and FillDestinations(false)
        /// depend on that method having run first.
        /// </summary>
        private List<StorageTypeItem> destinations;
        /// <summary>
        /// Set when the user types in the path box or picks a different path in a dialog; while
        /// true, SetDefaultDestinationPath leaves the path alone. ChangeDestinationType clears it
        /// again.
        /// </summary>
        private bool isDestinationPathChanged;
        private ScriptsFolderSynchronizationOptionGroup synchronizationOptions;
        private string safeDatabaseName;
        private string caption;
        /// <summary>
        /// The operation type last reported by the exporter; None means the progress label has not
        /// been shown for this run. EndProgress resets it.
        /// </summary>
        private ProcessType progressOperation;
        private IIocContainer container;
        /// <summary>
        /// The exporter of the current run; it is kept after the run ends, so Cancel checks IsDone
        /// before asking the user anything.
        /// </summary>
        private DataSourceExport snapshotCreator;

        #region constructors

        /// <summary>
        /// The sources list is built before Bind and before any combo box is filled.
        /// SetDatabaseSafetyName runs last so a database already in the model gets its
        /// file-name-safe form at once.
        /// </summary>
        public DataSourceExportViewModel(DataSourceExportModel model, DataSourceExportForm view, IIocContainer container)
        {
            isDestinationPathChanged = false;
            this.model = model;
            this.view = view;
            Container = container;
            sources = new List<StorageTypeItem>(StorageTypeItem.GetLocalizedItems(SupportedSources));

            Bind();

            Caption = SRc.DataSourceExportForm_ScriptSnapshot_Text;
            SetDatabaseSafetyName();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets a ViewModel model.
        /// </summary>
        /// <value>The model.</value>
        
        public DataSourceExportModel Model
		{
			get { return model; }
		}

        /// <summary>
        /// Gets or sets a source data connection, if SourceType is Database.
        /// </summary>
        /// <value>The connection.</value>
        public virtual IDataConnectionSupport Connection
        {
            get { return model.Connection; }
            // A new connection also sets Database from it. A null connection hands null to
            // Database, which ignores null, so model.Database keeps its earlier value. The
            // validation task is started but not awaited.
            set
            {
                if (model.Connection != value)
                {
                    model.Connection = value;
                    Database = value != null ? value.Database : null;
                    this.OnPropertyChanged("Connection");
                    this.OnPropertyChanged("DataConnection");
                    ValidateViewModelAsync();
                }
            }
        }

        /// <summary>
        /// Gets or sets a source connection, if SourceType is Database.
        /// </summary>
        /// <value>The connection.</value>
        [Bindable(true)]
        public IDataConnection DataConnection
        {
            // Unwraps the support object, so binding to either property reaches the same
            // model.Connection.
            get { return this.Connection != null ? this.Connection.DataConnection : null; }
            set { this.Connection = value != null ? value.ConnectionSupport : null; }
        }

        /// <summary>
        /// Gets or sets a source database, if SourceType is Database.
        /// </summary>
        /// <value>The database.</value>
        [Bindable(true)]
        public string Database
        {
            get { return model.Database; }
            // Null and empty values are ignored, so this setter cannot clear the database. A real
            // change refreshes the safe name first, because SetDefaultDestinationPath builds the
            // new path from it.
            set
            {
                if (model.Database != value && !StringExtensions.IsNullOrEmpty(value))
                {
                    model.Database = value;
                    SetDatabaseSafetyName();
                    SetDefaultDestinationPath();
                    this.OnPropertyChanged("Database");
                }
            }
        }

        /// <summary>
        /// Gets save database name
        /// </summary>
        public string SafeDatabaseName
        {
            get { return safeDatabaseName; }
            private set { safeDatabaseName = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicates whether encrypted objects should be static decrypted, if SourceType is Database.
        /// </summary>
        /// <value><c>true</c> if decrypt objects; otherwise, <c>false</c>.</value>
        [Bindable(true)]
        public bool DecryptObjects
        {
            get { return model.DecryptObjects; }
            set
            {
                if (this.model.DecryptObjects != value)
                {
                    this.model.DecryptObjects = value;
                    this.OnPropertyChanged("DecryptObjects");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CanDecryptObjects;
        /// </summary>
        [Bindable(true)]
        public bool CanDecryptObjects
        {
            // Derived on every read; the setter discards its value.
            get { return this.IsDecriptionSupported && this.SourceType == StorageTypes.Database; }
            set { }
        }

        /// <summary>
        /// Gets or sets a flag indicates whether include data to storage or not.
        /// </summary>
        /// <value><c>true</c> if include table data; otherwise, <c>false</c>.</value>
        [Bindable(true)]
        public bool IncludeData
        {
            get { return this.model.IncludeData; }
            set
            {
                if (this.model.IncludeData != value)
                {
                    this.model.IncludeData = value;
                    this.OnPropertyChanged("IncludeData");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CanIncludeData.
        /// </summary>
        [Bindable(true)]
        public bool CanIncludeData
        {
            // Table data can only be included when a database is written out as a script folder.
            get { return this.SourceType == StorageTypes.Database && this.DestinationType == StorageTypes.Script; }
            set { }
        }

        /// <summary>
        /// Gets supported for storing sources.
        /// </summary>
        public virtual StorageTypes SupportedSources
        {
            get { return StorageTypes.Database | StorageTypes.ScriptsFolder | StorageTypes.Snapshot; }
        }

        /// <summary>
        /// Gets supported for storing destinations.
        /// </summary>
        public virtual StorageTypes SupportedDestinations
        {
            // Script is always offered; Snapshot is added unless the source is already a snapshot.
            // For a Database source the result is Script | Snapshot; for a Snapshot source it is
            // Script alone.
            get
            {
                var result = StorageTypes.Script;
                if (SourceType != StorageTypes.Snapshot)
                    result |= StorageTypes.Snapshot;
                return result;
            }
        }

        /// <summary>
        /// Gets or sets a source type.
        /// </summary>
        public StorageTypes SourceType
		{
			get { return model.SourceType; }
		}

		/// <summary>
		/// Gets or sets a source type index.
		/// </summary>
		[Bindable(true)]
		public int SourceTypeIndex
		{
			get
			{
				// Returns -1 when the model's source type is not in the list.
				return sources.FindIndex(a => a.StorageType == model.SourceType);
			}
			set
			{
				// The value must be a valid index into sources. SourceTypeChanged runs only when
				// the type really changes.
				StorageTypes sourceType = sources[value].StorageType;
				if (model.SourceType != sourceType)
				{
					model.SourceType = sourceType;
                    SourceTypeChanged();
				}
			}
		}

		/// <summary>
		/// Gets a destination storage type.
		/// </summary>
		public StorageTypes DestinationType
		{
			get { return model.DestinationType; }
            private set { ChangeDestinationType(value); }
		}

		/// <summary>
		/// Gets or sets a destination storage type index.
		/// </summary>
		[Bindable(true)]
		public int DestinationTypeIndex
		{
			// Returns -1 when the current destination type is not in the list.
			get { return destinations.FindIndex(a => a.StorageType == model.DestinationType); }
			set
			{
				// Unlike the private DestinationType setter, this skips ChangeDestinationType when
				// the type is unchanged, so the path is not reset.
				var destinationType = destinations[value].StorageType;
				if (model.DestinationType != destinationType)
					ChangeDestinationType(destinationType);
			}
		}

        /// <summary>
        /// Gets caption for LabelControl for destination path 
        /// </summary>
        [Bindable(true)]
	    public string PathLabelText
        {
            get
            {
                if (DestinationType != StorageTypes.Snapshot)
                    return SRd.DataSourceExportForm_lbDestinationPath_Text;

                return SRc.DataSourceExportForm_Snapshot_lbDestinationPath_Text;
            }
        }


        [Bindable(true)]
        public string Caption 
        {
            get { return caption; }
            protected set { caption = value; }
        }

		/// <summary>
		/// Gets or sets a destination path.
		/// </summary>
		[Bindable(true)]
		public string DestinationPath
		{
			get { return model.DestinationPath; }
			set
			{
				if (DestinationPath != value)
				{
					model.DestinationPath = value;
					OnPropertyChanged("DestinationPath");
				}
			}
		}
        
        public string SourcePath
        {
            get { return model.SourcePath; }
        }
        
        [Bindable(true)]
        public string SourceSnapshotPath
        {
            // Reads back through model.SourcePath while writing model.SourceSnapshotPath, so the
            // returned value is whatever the model derives from it.
            get { return model.SourcePath; }
            set
            {
                if (this.SourceSnapshotPath != value)
                {
                    model.SourceSnapshotPath = value;
                    OnPropertyChanged("SourceSnapshotPath");
                }
            }
        }

        [Bindable(true)]
        public string SourceFolderPath
        {
            // Reads back through model.SourcePath while writing model.SourceFolderPath.
            get { return model.SourcePath; }
            set
            {
                if (this.SourceFolderPath != value)
                {
                    model.SourceFolderPath = value;
                    OnPropertyChanged("SourceFolderPath");
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether compress snapshot.
        /// </summary>
        [Bindable(true)]
        public bool CompressSnapshot
        {
            get { return model.CompressSnapshot; }
            set
            {
                if (this.CompressSnapshot != value)
                {
                    model.CompressSnapshot = value;
                    OnPropertyChanged("CompressSnapshot");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether CanCompressSnapshot.
        /// </summary>
        [Bindable(true)]
        public bool CanCompressSnapshot
        {
            get { return DestinationType == StorageTypes.Snapshot; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether CanChangeScriptsFolderStructure.
        /// </summary>
        [Bindable(true)]
        public bool CanChangeScriptsFolderStructure
        {
            get { return DestinationType == StorageTypes.Script; }
        }

        /// <summary>
        /// Gets or sets a flag indicates whether decryption is supported or not.
        /// </summary>
        [Bindable(true)]
        public virtual bool IsDecriptionSupported { get; set; }

        /// <summary>
        /// Gets or sets a null value prompt.
        /// </summary>
        public string NullPathPrompt
        {
            get
            {
                if (DestinationType != StorageTypes.Snapshot)
                    return SR.ClickEllipsisToSelectFolder;
                return SR.ClickEllipsisToSelectFile;
            }
            // Derived from DestinationType; the setter discards its value.
            set { }
        }

        /// <summary>
        /// Gets or sets snapshot default path
        /// </summary>
        public string DefaultSnapshotPath { get; set; }

        /// <summary>
        /// Gets or sets scripts folder default path
        /// </summary>
        public string DefaultScriptFolderPath { get; set; } 

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container.</value>
        protected IIocContainer Container
        {
            get { return container; }
            private set { container = value; }
        }
        #endregion

	    #region methods

        /// <summary>
        /// Without force, the default is applied only when the path is empty. For Script the
        /// default is DefaultScriptFolderPath. Otherwise it is null when there is no safe name,
        /// else DefaultSnapshotPath plus "&lt;name&gt;.snap" when that path has no extension, or
        /// DefaultSnapshotPath as it stands. Example: "C:\Snaps" with "Sales" gives
        /// "C:\Snaps\Sales.snap".
        /// </summary>
        public void UpdateDestinationPath(bool force = false)
	    {
            //use default only it is empty (manual default overides)
	        if (string.IsNullOrEmpty(DestinationPath) | force)
	        {
	            DestinationPath = DestinationType == StorageTypes.Script
	                ? DefaultScriptFolderPath
                    : string.IsNullOrEmpty(SafeDatabaseName) ? null : Path.Combine(DefaultSnapshotPath, !Path.HasExtension(DefaultSnapshotPath) ? SafeDatabaseName + ".snap" : string.Empty);
                
	            // When forced, SetDefaultDestinationPath then replaces the last path segment with
	            // the database name. For a scripts folder "C:\Scripts" and "Sales" that yields
	            // "C:\Sales", since the last segment is swapped rather than a subfolder added.
	            if (force && !string.IsNullOrEmpty(DestinationPath) && !string.IsNullOrEmpty(SafeDatabaseName))
	                SetDefaultDestinationPath(); // Update file name if called after source selected
	        }
	    }

		/// <summary>
		/// The OK button is disabled while validation runs. The finally block restores the view and
		/// applies the result even when the check throws; in that case isvalid is still true and
		/// message is still empty.
		/// </summary>
		public async Task ValidateViewModelAsync()
		{
            view.BeginValidateSource();

            bool isvalid = true;
            string message = string.Empty;

		    try
		    {
		        // IsValidViewModel runs on a task; its result and message are captured through the
		        // lambda.
		        await Task.Factory.StartNew(() => isvalid = IsValidViewModel(out message));
		    }
		    finally
		    {
		        view.EndValidateSource();
		        ((Control)view.OkButton()).Enabled = isvalid;
		        view.Error = message;
		    }
		}

	    /// <summary>
	    /// The base check always passes with no message; derived classes override it to block the
	    /// OK button.
	    /// </summary>
	    protected virtual bool IsValidViewModel(out string error)
		{
			error = string.Empty;
			return true;
		}

        internal void SourceTypeChanged()
        {
            OnPropertyChanged("SourceTypeIndex");
            OnPropertyChanged("SourceType");
            OnPropertyChanged("CanCompressSnapshot");

            // Refills the source combo box before the destination list is rebuilt for the new
            // source type.
            FillDestinations( true);
            destinations = new List<StorageTypeItem>(StorageTypeItem.GetLocalizedItems(SupportedDestinations));
            FillDestinations( false );

            //reset selected item
            if ((DestinationType & SupportedDestinations) == 0)
            {
                if ((SupportedDestinations & StorageTypes.Script) == StorageTypes.Script)
                    DestinationType = StorageTypes.Script;

                if ((SupportedDestinations & StorageTypes.Snapshot) == StorageTypes.Snapshot)
                    DestinationType = StorageTypes.Snapshot;
            }
        }

        internal void FillDestinations(bool isSource)
        {
            // The same method serves both combo boxes; isSource picks the box and the list.
            // Clearing the items first keeps repeated calls from adding duplicates.
            var comboBox = isSource ? view.SourceComboBox() : view.DestinationComboBox();
            comboBox.Properties.SmallImages = Shell.ServiceManager.Images.ImageList;
            comboBox.Properties.Items.Clear();
            
            (isSource ? sources : destinations)
                .ForEach(x => comboBox.Properties.Items.Add(new ImageComboBoxItem(x, Shell.ServiceManager.Images.GetImageIndex((int) x.TypeImage.Tag))));
        }

		private void Bind()
		{
			// Subscribes to the form's buttons and closing event once, from the constructor;
			// nothing here unsubscribes.
			view.OkButton().Click += OnOKButtonClick;
			view.CloseButton().Click += OnCloseButtonClick;
			view.SynchronizationOptionsButton().Click += OnSynchronizationOptionsButtonClick;
			view.DestinationPathButtonEdit().ButtonClick += OnDestinationPathButtonDown;
			view.DestinationPathButtonEdit().KeyPress += ProcessStringFolder;
			view.FormClosing += OnFormClosing;
		}

		/// <summary>
		/// Returns true when nothing is running or a cancel is already pending. Otherwise the user
		/// is asked: Yes requests cancellation and returns true, No returns false so the caller
		/// keeps the form open.
		/// </summary>
		private bool Cancel()
		{
			if(snapshotCreator != null && !snapshotCreator.IsDone && !snapshotCreator.CancelRequested)
			{
				if(ServiceManager.Messages.AskQuestion(view, SR.CancelProcessQuestion))
					snapshotCreator.Cancel();
				else
					return false;
			}
			return true;
		}

		private void EndProgress()
		{
			view.EndProgress();
		    progressOperation = ProcessType.None;
		}

		private void BeginProgress()
		{
			view.BeginProgress();
		}

		/// <summary>
		/// A modal form closes through its button's DialogResult, so the form is closed here only
		/// when it is modeless. Setting DialogResult to None stops a modal form from closing when
		/// the user declines to cancel.
		/// </summary>
		void OnCloseButtonClick(object sender, EventArgs e)
		{
			if(Cancel())
			{
				if (!view.Modal)
					view.Close();
			}
			else
				view.DialogResult = DialogResult.None;
		}

		/// <summary>
		/// Closing by any route, such as the title bar, also goes through the cancel prompt.
		/// </summary>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = !Cancel();
		}

		private void OnOKButtonClick(object sender, EventArgs e)
		{
			// Validation may create folders, delete folder contents or clear a read-only flag
			// before the exporter is created.
			if(!CheckProperties())
				return;
			try
			{
				// A resolve failure that has an inner exception rethrows that inner exception.
				snapshotCreator = Container.Resolve<DataSourceExport>(model);
			}
			catch (Exception exception)
			{
				if (exception.InnerException != null)
					throw exception.InnerException;
				throw;
			}
			// Folder-structure options apply only to script output, and only once the options
			// dialog has been opened; otherwise the exporter keeps its own options.
			if( model.DestinationType == StorageTypes.Script && synchronizationOptions != null )
				((SchemaComparisonOptions)snapshotCreator.Options).ScriptsFolderStructureOptions.SetValue( "ScriptsFolderStructure", synchronizationOptions.FolderStructure );
			// Handlers are attached before Start so no event from the run is missed;
			// OnSnapshotCreatorDone detaches them again.
			SetCreateHandlers(true);
			BeginProgress();
			snapshotCreator.Start(false);
		}

		/// <summary>
		/// Any keystroke in the path box counts as a manual edit, even when the text ends up
		/// unchanged.
		/// </summary>
		private void ProcessStringFolder(object sender, KeyPressEventArgs e)
		{
	        isDestinationPathChanged = true;
		}

		/// <summary>
		/// Leaves the previous safe name in place when Database is empty.
		/// </summary>
		private void SetDatabaseSafetyName()
		{
			if (string.IsNullOrEmpty(Database))
				return;
			// Removes every character that is invalid in file names or paths. For example, on
			// Windows "Sales:2" becomes "Sales2".
			var invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
			var reg = new Regex($"[{Regex.Escape(invalidChars)}]");
			SafeDatabaseName = reg.Replace(Database, "");
		}

		private void OnDestinationPathButtonDown(object sender, ButtonPressedEventArgs e)
		{
			if (DestinationType == StorageTypes.Script)
			{
				// The folder browser starts at the current path, or at the default scripts folder
				// when the path is empty.
				var folderDialog = new FolderBrowserDialogExtended {DirectoryPath = !string.IsNullOrEmpty(DestinationPath) ? DestinationPath : DefaultScriptFolderPath};
				
				if (folderDialog.ShowDialog(view) == DialogResult.OK)
				{
					//if path updated, don't update it if database name changed
					if (DestinationPath != folderDialog.DirectoryPath)
						isDestinationPathChanged = true;
					DestinationPath = folderDialog.DirectoryPath;
				}
			}
			else
			{
				var saveFileDialog = new SaveFileDialog
				{
					Filter = string.Format(SRc.SchemaSnapshotFiles, ".snap"),
					FilterIndex = 1
				};

				//get or create default path
			    var path = string.IsNullOrEmpty(DestinationPath) ? DefaultSnapshotPath : DestinationPath;

                //split path to folder and file name
				saveFileDialog.InitialDirectory = Path.HasExtension(path) ? Path.GetDirectoryName(path) : path;
				// A path with an extension is split into its folder and file name. A path without
				// one is taken as a folder, and its last segment is still offered as the file
				// name. Only an empty file name falls back to "<safe name>.snap".
				var fileName = Path.GetFileName(path);
				
                //set default file name if empty
				if (string.IsNullOrEmpty(fileName))
					fileName = Path.Combine(saveFileDialog.InitialDirectory, SafeDatabaseName + ".snap");
				saveFileDialog.FileName = fileName;

				if (saveFileDialog.ShowDialog(view) == DialogResult.OK)
				{
					//if path updated, don't update it if database name changed
				    if (DestinationPath != saveFileDialog.FileName)
				    {
				        isDestinationPathChanged = true;
				    }

				    DestinationPath = saveFileDialog.FileName;
				}
			}
		}

		/// <summary>
		/// The option group is created once and reused, so later openings and the next OK click see
		/// the edits made earlier.
		/// </summary>
		private void OnSynchronizationOptionsButtonClick(object sender, EventArgs e)
		{
			if (synchronizationOptions == null)
				synchronizationOptions = CreateSynchronizationOption();
			ScriptsFolderStructureOptionsForm.Show(Container, synchronizationOptions);
		}

		/// <summary>
		/// Called with true before Start and with false from Done, so each run attaches its
		/// handlers exactly once.
		/// </summary>
		private void SetCreateHandlers(bool set)
		{
			if(set)
			{
				snapshotCreator.Progress += OnSnapshotCreatorProgress;
				snapshotCreator.Done += OnSnapshotCreatorDone;
				snapshotCreator.Completed += OnSnapshotCreatorCompleted;
				snapshotCreator.Error += OnSnapshotCreatorError;
				snapshotCreator.Failed += OnSnapshotCreatorFailed;
			}
			else
			{
				snapshotCreator.Progress -= OnSnapshotCreatorProgress;
				snapshotCreator.Done -= OnSnapshotCreatorDone;
				snapshotCreator.Completed -= OnSnapshotCreatorCompleted;
				snapshotCreator.Error -= OnSnapshotCreatorError;
				snapshotCreator.Failed -= OnSnapshotCreatorFailed;
			}
		}

		/// <summary>
		/// Shows the completion message and sets DialogResult to OK. When CloseAfterCreate is set,
		/// a modeless form is closed here; a modal form closes by having its DialogResult set.
		/// </summary>
		private void OnSnapshotCreatorCompleted(object sender, AsyncOperationEventArgs e)
		{
			if (snapshotCreator.CancelRequested)
				return ;

		    var message = DestinationType == StorageTypes.Script
		        ? SR.ScriptsFolderCreationComplete
		        : SR.SnapshotCreationComplete;
            ServiceManager.Messages.ShowMessage(view, message, MessageIcon.Information);
			// Close form if all right.
			if (!snapshotCreator.CancelRequested)
			{
				view.DialogResult = DialogResult.OK;
				if (view.CloseAfterCreate)
				{
					if (!view.Modal)
						view.Close();
				}
			}
		}

		/// <summary>
		/// Done ends the progress display and detaches every handler from this exporter.
		/// </summary>
		private void OnSnapshotCreatorDone(object sender, EventArgs e)
		{
			EndProgress();
			SetCreateHandlers(false);
		}

		private void OnSnapshotCreatorProgress(object sender, StorageProgressEventArgs e)
		{
			if (snapshotCreator.CancelRequested)
				return;

            // Avoid exceptions from progressBar.
			int progress = (int)e.Progress;
            if (e.Progress > view.ProgressBar().Properties.Maximum)
				view.ProgressBar().Properties.Maximum = progress;
            if (progress > view.ProgressBar().Position)
				view.ProgressBar().Position = progress;

			// The label is made visible on the first change away from None, and its text is
			// replaced each time the operation type changes to something other than None.
			if (progressOperation != e.Type)
			{
				if (progressOperation == ProcessType.None)
				{
					view.ProgressLabel().Visible = true;
				}
				progressOperation = e.Type;
				if (e.Type != ProcessType.None)
				{
					view.ProgressLabel().Text = GetOperationDescription(e.Type);
				}
			}
		}

		/// <summary>
		/// Describing and Storing have texts; any other type gets an empty label.
		/// </summary>
		protected virtual string GetOperationDescription(ProcessType type)
		{
			if (type == ProcessType.Describing)
				return SRc.SchemaSnapshotDescribingOperation;
			if (type == ProcessType.Storing)
				return SRc.SchemaSnapshotStoringOperation;

			return string.Empty;
		}

		/// <summary>
		/// Errors and failures are reported only while no cancel is pending, so a user-cancelled
		/// run ends silently.
		/// </summary>
		private void OnSnapshotCreatorError(object sender, MessageErrorEventArgs e)
		{
			if( snapshotCreator.CancelRequested)
				return;

			ServiceManager.Messages.ShowError( view, e.ErrorMessage );
		}

		private void OnSnapshotCreatorFailed(object sender, AsyncExceptionEventArgs e)
		{
			if (snapshotCreator.CancelRequested)
				return;

			ServiceManager.HandleException( this, e.Exception );
		}

		/// <summary>
		/// Works on the object returned by Clone instead of the registered
		/// "ScriptsFolderSynchronization" group itself.
		/// </summary>
		protected virtual ScriptsFolderSynchronizationOptionGroup CreateSynchronizationOption()
		{
			return (ScriptsFolderSynchronizationOptionGroup) ((ICloneable)ServiceManager.Options.GetOptionGroup("ScriptsFolderSynchronization")).Clone();
		}

		protected virtual bool CheckProperties()
		{
			// Clears the previous error first so only the first failing check leaves a message;
			// later checks are skipped.
			view.Error = String.Empty;
			if (!CheckSource())
				return false;

		    return DestinationType == StorageTypes.Snapshot
                ? CheckDestinationSnapshot()
                : CheckDestinationFolder();
		}

	    protected virtual bool CheckSource()
		{
			// Each source type needs its input: a connection and database name, an existing folder
			// or an existing file. Any other source type fails without a message.
			switch (SourceType)
			{
				case StorageTypes.Database:
					if (Connection == null)
					{
						view.Error = DbErrorsRes.NoConnection;
						return false;
					}
					if (String.IsNullOrEmpty(Database))
					{
						view.Error = DbErrorsRes.DbTableEditor_EmptyDatabase;
						return false;
					}
					break;
				case StorageTypes.ScriptsFolder:
			        if (string.IsNullOrEmpty(SourcePath) || !Directory.Exists(SourcePath))
			        {
			            view.Error = string.Format(Shell.ErrorsRes.FolderNotExists, SourcePath);
			            return false;
					}
					break;
				case StorageTypes.Snapshot:
                    if (string.IsNullOrEmpty(SourcePath) || !File.Exists(SourcePath))
                    {
                        view.Error = string.Format(Shell.ErrorsRes.FileNotExists, SourcePath);
						return false;
					}
					break;
				default:
					return false;
			}

			return true;
		}

		protected virtual bool CheckDestinationFolder()
		{
			// Order of checks: empty path, invalid characters, length of 259 or more, missing
			// folder and then a non-empty folder.
			var destinationFolder = DestinationPath;
			
			if (string.IsNullOrEmpty(destinationFolder))
			{
				view.Error = Shell.ErrorsRes.EmptyDirectory;
				return false;
			}
			
			if (!FileUtils.IsFileOrFolderPathValid(destinationFolder))
			{
				view.Error = string.Format(System.Globalization.CultureInfo.CurrentCulture, Shell.ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(false));
				return false;
			}

			if (destinationFolder.Length >= 259)
			{
				view.Error = SR.PathIsTooLong;
				return false;
			}
			
			// A missing folder is created only if the user agrees. A creation that fails with an
			// IO or access error is reported and returns false, as does a refusal.
			if (!Directory.Exists(destinationFolder))
			{
                if (ServiceManager.Messages.AskQuestion((IWin32Window)view, SR.CreateNonExistDirectoryQuestion, destinationFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(destinationFolder);
                        return true;
                    }
                    catch (IOException ex)
                    {
                        ServiceManager.Messages.ShowError(view, ex.Message);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ServiceManager.Messages.ShowError(view, ex.Message);
                    }
                }
                return false;
			}
		    //Check is folder has something before filling
			if (Directory.EnumerateFileSystemEntries(destinationFolder).Any())
			{
				if (ServiceManager.Messages.ShowMessage(view, SRc.ConfirmDeleteFolderContent, ServiceManager.Messages.DefaultCaption,
						new[] { GlossaryRes.YesButton, GlossaryRes.NoButton }, 1, 1, MessageIcon.Question) != 0
					|| !DeleteFolderContent(destinationFolder))
					return false;
			}
			return true;
		}

		protected virtual bool CheckDestinationSnapshot()
		{
			var destinationFile = DestinationPath;

            // An empty path fails the validity check and is reported as an empty directory; any
            // other invalid path gets the invalid-characters message.
            if (!FileUtils.IsFileOrFolderPathValid(destinationFile))
			{
				if (string.IsNullOrEmpty(destinationFile))
					view.Error = Shell.ErrorsRes.EmptyDirectory;
				else
					view.Error = string.Format(System.Globalization.CultureInfo.CurrentCulture, Shell.ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false));
				return false;
			}

		    // Any other extension gets ".snap" appended, case-insensitively: "C:\Out\db" becomes
		    // "C:\Out\db.snap", while "x.SNAP" is kept as it is.
		    if (Path.GetExtension(destinationFile).ToLowerInvariant() != ".snap")
		        destinationFile += ".snap";			
            var destinationFolder = Path.GetDirectoryName(destinationFile);
			
			// Measured after ".snap" is appended, so the extension counts toward the limit.
			if (destinationFile.Length >= 259)
			{
				view.Error = SR.PathIsTooLong;
				return false;
			}

			// The overwrite question names the path as typed, before ".snap" was added. After a
			// Yes, a read-only target has that flag cleared so the exporter can replace it.
			if (File.Exists(destinationFile))
			{
				if (!ServiceManager.Messages.AskQuestion(null, SR.AskFileOverwrite, Path.GetFileName(DestinationPath)))
					return false;

				var fileInfo = new FileInfo(destinationFile);
				if (fileInfo.IsReadOnly)
					fileInfo.IsReadOnly = false;
			}
			else if (!string.IsNullOrEmpty(destinationFolder) && !Directory.Exists(destinationFolder))
			{
				if (ServiceManager.Messages.AskQuestion((IWin32Window)view, SR.CreateNonExistDirectoryQuestion, destinationFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(destinationFolder);
                        // The stored path takes the added ".snap" extension before returning.
                        DestinationPath = destinationFile;
                        return true;
                    }
                    catch (IOException ex)
                    {
                        ServiceManager.Messages.ShowError(view, ex.Message);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ServiceManager.Messages.ShowError(view, ex.Message);
                    }
                }
                return false;
			}

		    // The model stores the path with ".snap" added, which is the path the exporter then
		    // receives.
		    DestinationPath = destinationFile;
			return true;
		}

        /// <summary>
        /// Deletes the top-level files and subdirectories. Failures deleting them are reported and
        /// return false, and the folder may then be left partly emptied.
        /// </summary>
        private bool DeleteFolderContent(string folder)
        {
            // Files go first, then each subdirectory with its whole tree. The first failure stops
            // the loop.
            var dir = new DirectoryInfo(folder);
            foreach (FileInfo fileInfo in dir.GetFiles())
            {
                try
                {
                    fileInfo.Delete();
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    ServiceManager.Messages.ShowError(null, string.Format(SR.DirectoryOrFileNotDelete, fileInfo.FullName));
                    return false;
                }
            }
            foreach (DirectoryInfo symlink in dir.GetDirectories())
            {
                try
                {
                    symlink.Delete(true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    ServiceManager.Messages.ShowError(null, string.Format(SR.DirectoryOrFileNotDelete, symlink.FullName));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clearing the path and the manual-edit flag before UpdateDestinationPath(true) makes the
        /// new type always get its default path, whatever the user had entered for the previous
        /// type. The null-value prompt is updated to say whether a folder or a file is expected.
        /// </summary>
        private void ChangeDestinationType(StorageTypes storageTypes)
		{
            model.DestinationType = storageTypes;
		    DestinationPath = null;
            OnPropertyChanged("DestinationTypeIndex");
			OnPropertyChanged("CanCompressSnapshot");
		    OnPropertyChanged("PathLabelText");
            ((RepositoryItemTextEdit)view.DestinationPathButtonEdit().Properties).NullValuePrompt = NullPathPrompt;
            isDestinationPathChanged = false;

            UpdateDestinationPath(true);
		}

		/// <summary>
		/// Keeps the folder of the current path and replaces its last segment with the safe
		/// database name, plus the old extension for snapshots. Example: "C:\Snaps\old.snap" with
		/// "Sales" becomes "C:\Snaps\Sales.snap". A manually chosen path is never touched.
		/// </summary>
		private void SetDefaultDestinationPath()
		{
		    if (isDestinationPathChanged)
		        return;

		    if (string.IsNullOrWhiteSpace(DestinationPath))
		        UpdateDestinationPath(false);

            if (!string.IsNullOrEmpty(DestinationPath))
                DestinationPath = Path.Combine(Path.GetDirectoryName(DestinationPath) ?? DestinationPath, SafeDatabaseName + (DestinationType == StorageTypes.Script ? string.Empty : Path.GetExtension(DestinationPath)));
		}

		#endregion
	}
}
