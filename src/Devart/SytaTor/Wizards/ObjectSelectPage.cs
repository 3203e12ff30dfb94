/*
 * Wizard page where the user ticks database objects in a tree and, when the wizard allows it,
 * switches between the current schema and all databases. A reload takes a fresh connection
 * hierarchy from the wizard, hooks its refresh events and starts counting work in progress in
 * refreshCount. Hierarchy refreshes and tree-control locks also raise that count. While it is
 * above zero, the show-all box and Finish stay disabled. The first refresh that ends applies any
 * initial object passed by the wizard, and later ones restore the tree state saved before a schema
 * switch. Saving writes the chosen schema type back to the wizard.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Wizards
{
	public partial class ObjectSelectPage : WizardPage
	{
		#region Ctor & Dispose

		public ObjectSelectPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			LocalizeComponent();

			// With no wizard the page is only built and laid out: no hierarchy handlers are
			// created and the show-all setup is skipped.
			if (wizard == null)
				return;

			hierarchyDispatcher = new NodeEventHandler(OnHierarchyRefreshStarted);
			hierarchyHandler = new EventHandler(OnHierarchyRefreshed);
			asyncExceptionHandler = new EventHandler<HierarchyAsyncErrorEventArgs>(OnAsyncException);

			// The show-all box is live only when the wizard supports the property and it is true.
			// Otherwise the box is hidden, and the tree grows 24 pixels, from a bottom of 236 to
			// 260, into the space the box used at y 244.
			if (Wizard.IsPropertySupported("WizardPropertyAllowShowAll") &&
				(bool)Wizard.GetProperty("WizardPropertyAllowShowAll"))
			{
				allowChangeSchemaType = true;
				schemaTypeChangedHandler = new EventHandler(OnSchemaTypeChanged);
				chkShowAll.CheckedChanged += schemaTypeChangedHandler;
			}
			else
			{
				ocSelect.UseFullName = false;
				chkShowAll.Visible = chkShowAll.Enabled = false;

				SuspendLayout();
				ocSelect.Height += 24;
				ResumeLayout(false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Stops any counted control refresh, then unhooks from the hierarchy, which comes from
			// the wizard, so its events no longer reach this page.
			EndRefreshIfNeeded();

			if (dbHierarchy != null)
			{
				dbHierarchy.RefreshStarted -= hierarchyDispatcher;
				dbHierarchy.Refreshed -= hierarchyHandler;
				dbHierarchy.AsyncError -= asyncExceptionHandler;
			}

			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		public Hashtable SelectedObjects
		{
			get { return ocSelect.SelectedObjects; }
		}

		public bool HasSelectedObjects
		{
			get { return ocSelect.SelectedObjectsCount > 0; }
		}

		public bool Modified
		{
			get { return modified; }
		}

		protected override bool CanContinue
		{
			// Continuing needs at least one selected object and no lock, refresh-handler pass or
			// hierarchy refresh in progress.
			get { return !IsRunning && ocSelect.SelectedObjectsCount > 0; }
		}

		bool IsRunning
		{
			// dbHierarchy is read without a null check, so this requires a hierarchy already set
			// by LoadStateInternal with reload.
			get { return valueChangedByPr || suppressRefreshed || dbHierarchy.IsRefreshing; }
		}

		SchemaType SchemaType
		{
			get
			{
				SchemaType dbType = (SchemaType)Wizard.GetProperty("WizardPropertySchemaType");
				// Unchecked shows only the current schema. When checked, it keeps the wizard's
				// DatabaseDbSchema value if that is what the wizard holds, and otherwise lists all
				// databases as Db.
				if (!chkShowAll.Checked)
					return SchemaType.DbSchema;
				//Old metadata compatibility
				else if (dbType == SchemaType.DatabaseDbSchema)
					return SchemaType.DatabaseDbSchema;
				else
					return SchemaType.Db;
			}
		}

		#endregion

		public override void SaveState()
		{
			base.SaveState();

			// Clearing loading first makes later EndRefreshIfPossible calls do nothing, so the
			// counter is left alone once the page is left.
			loading = false;
			EndRefreshIfNeeded();

			if (Wizard.IsPropertySupported("WizardPropertySchemaType"))
			{
				Wizard.SetProperty("WizardPropertySchemaType", this.SchemaType);
			}
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			modified = false;
			loading = true;

			if (reload)
			{
				// The initial object is fetched only once and kept until the first finished
				// refresh applies it.
				if (initialObject == null && Wizard.IsPropertySupported("WizardPropertyInitialObject"))
					initialObject = Wizard.GetProperty("WizardPropertyInitialObject");

				hierarchyRefreshed = false;
				try
				{
					// Handlers come off the previous hierarchy before it is replaced, so after a
					// reload only one hierarchy calls this page.
					if (dbHierarchy != null)
					{
						dbHierarchy.RefreshStarted -= hierarchyDispatcher;
						dbHierarchy.Refreshed -= hierarchyHandler;
						dbHierarchy.AsyncError -= asyncExceptionHandler;
					}

					dbHierarchy = (DataConnectionHierarchy)GetNewHierarchy();
					// Makes the next OnSchemaTypeChanged build the tree from this hierarchy
					// instead of clearing and refreshing it.
					firstInitialization = true;
					// Counts the load as one refresh in progress, so the buttons stay locked until
					// EndRefreshIfPossible brings the count back to zero.
					StartRefreshIfNeeded();

					CheckShowAll();

					dbHierarchy.RefreshStarted += hierarchyDispatcher;
					dbHierarchy.Refreshed += hierarchyHandler;
					dbHierarchy.AsyncError += asyncExceptionHandler;
				}
				catch (Exception ex)
				{
					// On failure the page marks itself to reload next time and gives back the
					// count taken by StartRefreshIfNeeded.
					NextTimeReload();
					ServiceManager.HandleException(this, ex);
					EndRefreshIfPossible();
				}
			}
			else
				UpdateButtons();
		}

		protected override void UpdateButtons()
		{
			base.UpdateButtons();
			// Back is disabled for as long as IsRunning holds.
			Wizard.SetButtonsState(WizardButtons.Back, !IsRunning);
		}

		protected virtual object GetNewHierarchy()
		{
			// Subclasses can return another hierarchy, but LoadStateInternal casts the result to
			// DataConnectionHierarchy.
			return Wizard.GetProperty("WizardPropertyStructureHierarchy");
		}

		protected virtual void OnHierarchyRefreshed()
		{
			// suppressRefreshed blocks re-entry while the tree is being changed, and it also makes
			// IsRunning true for that span.
			if (suppressRefreshed)
				return;

			suppressRefreshed = true;

			try
			{
				// hierarchyRefreshed is false only for the first refresh after a reload.
				if (!hierarchyRefreshed)
				{
					// The initial object is ticked once and then cleared both here and in the
					// wizard, so later refreshes don't tick it again.
					if (initialObject != null)
					{
						ocSelect.CheckNode(initialObject);
						initialObject = null;

						if (Wizard.IsPropertySupported("WizardPropertyInitialObject"))
							Wizard.SetProperty("WizardPropertyInitialObject", null);
					}
					else if (allowChangeSchemaType)
					{
						if (useStructCurDB)
						{
							useStructCurDB = false;
							ocSelect.RestoreTreeState(dbHierarchy.ConnectionSupport.Database, false);
						}
					}
					lastDB = dbHierarchy.ConnectionSupport.Database;
					hierarchyRefreshed = true;
				}
				else
				{
					if (useStructCurDB)
					{
						useStructCurDB = false;
						// After a schema switch, the stored tree state is restored for the
						// remembered database when show-all is on, or under an empty key when it
						// is off.
						ocSelect.RestoreTreeState(chkShowAll.Checked ? lastDB : string.Empty, false);
					}
					lastDB = string.Empty;
				}
			}
			finally
			{
				suppressRefreshed = false;
			}
			UpdateButtons();
		}
		#region Private Methods
		#region Static

		/// <summary>
		/// Database and Schema nodes are their own schema name, User, Role and Profile have none,
		/// and any other type is named by its owner. For example, a table owned by HR yields HR.
		/// </summary>
		static string GetSchemaName(IDbObject node)
		{
			string externalType = node.ObjectType;
			if (externalType == "Database" || externalType == "Schema")
				return node.Name;
			else if (externalType == "User" || externalType == "Role" || externalType == "Profile")
				return null;
			return node.Owner;
		}
		#endregion

		void StartRefreshIfNeeded()
		{
			// Only the step from zero to one disables the show-all box and Finish; nested starts
			// just raise the count.
			if (refreshCount == 0)
			{
				if (allowChangeSchemaType)
					chkShowAll.Enabled = false;

				Wizard.SetButtonsState(WizardButtons.Finish, false);
			}

			refreshCount++;
		}

		void EndRefreshIfNeeded()
		{
			if (refreshCount != 0)
				ocSelect.StopRefresh(false);
		}

		void EndRefreshIfPossible()
		{
			// Decrements only while loading; at zero, the show-all box and the buttons are
			// re-enabled. For example, a load followed by a lock gives a count of 2, and only the
			// second end re-enables them.
			if (loading)
			{
				refreshCount--;
				if (refreshCount == 0)
				{
					if (allowChangeSchemaType)
						chkShowAll.Enabled = !schemaTypeChanging;

					UpdateButtons();
				}
			}
		}
		#endregion
		#region Designer Code

		private void InitializeComponent()
		{
			this.ocSelect = new ObjectSelectControl();
			this.chkShowAll = new CheckBox();
			this.SuspendLayout();
			// 
			// ocSelect
			// 
			this.ocSelect.Location = new System.Drawing.Point(8, 8);
			this.ocSelect.Name = "ocSelect";
			this.ocSelect.ShowHeader = false;
			this.ocSelect.Size = new System.Drawing.Size(479, 228);
			this.ocSelect.TabIndex = 0;
			this.ocSelect.UseFullName = true;
			this.ocSelect.Lock += new EventHandler(OnOCSelectLockChange);
			this.ocSelect.Unlock += new EventHandler(OnOCSelectUnLockChange);
			this.ocSelect.SelectedObjectsChanged += new EventHandler(OnObjectSelectChanged);
			// 
			// chkShowAll
			// 
			this.chkShowAll.FlatStyle = FlatStyle.System;
			this.chkShowAll.Location = new System.Drawing.Point(8, 244);
			this.chkShowAll.Name = "chkShowAll";
			this.chkShowAll.Size = new System.Drawing.Size(206, 16);
			this.chkShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowAll.TabIndex = 1;
			// 
			// ObjectSelectPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.ocSelect,
                    this.chkShowAll});
			this.Name = "ObjectSelectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}

		private void LocalizeComponent()
		{
			this.chkShowAll.Text = WizardsRes.ObjectSelectPage_chkShowAllText;
		}

		#endregion
		#region Event Handling

		private void OnHierarchyRefreshed(object sender, EventArgs e)
		{
			OnHierarchyRefreshed();
			EndRefreshIfPossible();
		}

		private void OnHierarchyRefreshStarted(object sender, NodeEventArgs e)
		{
			StartRefreshIfNeeded();
		}

		private void OnAsyncException(object sender, AsyncExceptionEventArgs e)
		{
			EndRefreshIfPossible();
		}

		private void OnObjectSelectChanged(object sender, EventArgs e)
		{
			// The page counts as modified when the selection becomes empty or is valid to continue
			// with.
			if (ocSelect.SelectedObjectsCount == 0 || this.CanContinue)
			{
				modified = true;
			}

			// While refreshes are counted, EndRefreshIfPossible updates the buttons instead.
			if (refreshCount == 0)
				UpdateButtons();
		}

		private void OnSchemaTypeChanged(object sender, EventArgs e)
		{
			// A real checkbox event keeps the key returned by StoreTree in lastDB. A call with
			// null arguments stores the tree without keeping that key.
			if (e != null)
				lastDB = ocSelect.StoreTree();
			else
				ocSelect.StoreTree();

			// A switch made during a refresh is undone. The handler is detached so that flipping
			// the box back doesn't run this method again.
			if (dbHierarchy.IsRefreshing)
			{
				chkShowAll.CheckedChanged -= this.schemaTypeChangedHandler;
				chkShowAll.Checked = !chkShowAll.Checked;
				chkShowAll.CheckedChanged += this.schemaTypeChangedHandler;
				return;
			}

			ServiceManager.Wait.Start();
			try
			{
				dbHierarchy.SchemaType = this.SchemaType;
				if (firstInitialization)
				{
					ocSelect.InitializeTree(dbHierarchy);
					firstInitialization = false;
				}
				else
				{
					// Later switches clear the selection and the hierarchy and start a new
					// refresh. useStructCurDB tells OnHierarchyRefreshed to restore the stored
					// tree once that refresh ends.
					ocSelect.ClearObjects();
					ocSelect.SelectFirstNode();

					dbHierarchy.ClearHierarchy();
					useStructCurDB = true;
					dbHierarchy.StartRefresh(null);
				}
			}
			catch (Exception)
			{
				// A failed switch marks the page for reload on its next visit, then the exception
				// goes on to the caller.
				NextTimeReload();
				throw;
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OnOCSelectLockChange(object sender, EventArgs e)
		{
			// A lock from the tree control counts as a refresh and keeps IsRunning true until the
			// matching unlock.
			valueChangedByPr = true;
			StartRefreshIfNeeded();
			UpdateButtons();
		}

		private void OnOCSelectUnLockChange(object sender, EventArgs e)
		{
			valueChangedByPr = false;
			EndRefreshIfPossible();
		}
		#endregion
		#region Fields

		protected ObjectSelectControl ocSelect;

		CheckBox chkShowAll;

		bool valueChangedByPr = false;

		DataConnectionHierarchy dbHierarchy;
		bool firstInitialization = false;

		/// <summary>
		/// Suppresses hierarchy OnHierarchyRefreshed event invocation
		/// </summary>
		bool suppressRefreshed = false;

		object initialObject = null;

		/// <summary>
		/// Value indicating whether hierarchy was refreshed or database were changed
		/// </summary>
		protected bool hierarchyRefreshed = false;
		/// <summary>
		/// Value indicating whether this page has been modified (database was changed). 
		/// </summary>
		protected bool modified = false;

		bool loading = false;
		bool schemaTypeChanging = false;
		bool allowChangeSchemaType = false;
		bool useStructCurDB = false;

		/// <summary>
		/// Refreshing items counter
		/// </summary>
		int refreshCount = 0;

		EventHandler schemaTypeChangedHandler;
		NodeEventHandler hierarchyDispatcher;
		EventHandler hierarchyHandler;
		EventHandler<HierarchyAsyncErrorEventArgs> asyncExceptionHandler;

		/// <summary>
		/// Key passed to RestoreTreeState; it is set to empty after each refresh that follows the
		/// first.
		/// </summary>
		string lastDB = string.Empty;

		private System.ComponentModel.Container components;

		#endregion
	}
}
