/*
 * Shows a modal dialog in which the user picks a database provider, edits that provider's
 * connection properties in an editor control the provider supplies, and gets back a filled
 * connection. CreateConnection and ModifyConnection set provider and destination, call Init to
 * fill the provider list and load the chosen editor, then show the dialog. OKClick saves the
 * editor's properties into destination, which the caller reads back. The owner-drawn pager list on
 * the left drives tabControl, and tab changes away from Data Source are refused while no editor is
 * loaded. The provider of the last accepted connection is kept in the current user's registry and
 * preselected next time.
 */
using System;
using System.Drawing;
using System.Data;
using System.Globalization;
using Crownwood.DotNetMagic.Controls;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using System.Data.Common;
using System.Collections.Generic;
using Devart.SytaTor.Utils;

internal class ConnectionEditorForm : SizeableDialog, IDataConnectionEditorForm
{
	#region Fields

	/// <summary>
	/// Registry value name under which the last accepted provider's Guid is stored as a string.
	/// </summary>
	private const string regLastUsedProvider = "LastUsedProvider";

	private System.ComponentModel.IContainer components;
	protected System.Windows.Forms.Button OkButton;
	protected new System.Windows.Forms.Button CancelButton;
	private System.Windows.Forms.ListBox lbxPager;
	private Crownwood.DotNetMagic.Controls.TabControl tabControl;
	private System.Windows.Forms.PropertyGrid propertyGrid;
	private System.Windows.Forms.ListBox lbxProvider;
	private Crownwood.DotNetMagic.Controls.TabPage tpDataSource;
	private Crownwood.DotNetMagic.Controls.TabPage tpConnection;
	private Crownwood.DotNetMagic.Controls.TabPage tpAll;
	/// <summary>
	/// Editor control of the loaded provider; null before a load succeeds and again after one
	/// fails.
	/// </summary>
	private IDataConnectionEditor editor;
	private System.Windows.Forms.ImageList imageList;
	protected System.Windows.Forms.Button TestConnectionButton;
	private System.Windows.Forms.Label lbProvider;
	private System.Windows.Forms.Label lbSeparator;

	/// <summary>
	/// Position in lbxProvider of the loaded provider, or -1; GetListedProvider turns it back into
	/// a provider.
	/// </summary>
	private int lastProviderIndex = -1;
	private IDatabaseProvider provider = null;
	/// <summary>
	/// Connection being edited; ModifyConnection sets it on entry, OKClick may replace it, and
	/// callers read it after OK.
	/// </summary>
	private IDataConnection destination;
	/// <summary>
	/// False makes DrawItem draw the Connection and Parameters icons from their greyed copies.
	/// </summary>
	private bool lbEnabled = false;
    /// <summary>
    /// Load error held back because the form was not yet visible; OnVisibleChanged reports it.
    /// </summary>
    private Exception exception = null;
    private Size initSize = Size.Empty;
    #endregion

	public ConnectionEditorForm()
	{
		InitializeComponent();
		Localize();

		tabControl.Style = ControlsHelper.GetDotNetMagicStyle(VisualStyle.Office2010);
		LayoutInfo = LayoutInfo.BestSize;

		if (WinUtils.SystemHasLargeFonts)
			lbxPager.Width += 10;

        // The strip is cut into 48x48 images 0 to 2 for the three pager items; greyed copies of 1
        // and 2 are appended as 3 and 4, the +2 offset DrawItem uses.
        Image largeImages = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("Images.ConnectionDialog.bmp"));
		imageList.Images.AddStrip(largeImages);
		imageList.Images.Add(MiscUtils.DiscolorImage((Bitmap)imageList.Images[1]));
		imageList.Images.Add(MiscUtils.DiscolorImage((Bitmap)imageList.Images[2]));
        this.HelpKeyword = "Devart.SytaTor.ConnectionEditor";
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#region IDataConnectionEditorForm Members

	/// <summary>
	/// Returns null on cancel or on any error. A provider Guid that is empty, unknown or fails
	/// lookup just leaves no preselection.
	/// </summary>
	public IDataConnection CreateConnection(Guid targetProvider)
	{
		IDataConnection destinationConnection = null;
		IDatabaseProvider provider = null;

		try
		{
			Guid providerID = targetProvider;
			if (providerID == Guid.Empty)
				providerID = GetLastUsedProviderID();

			if (providerID != Guid.Empty)
				provider = ServiceManager.Providers[providerID];
		}
		catch
		{
			provider = null;
		}
		
		bool providerStartIsDone = false;
		try
		{
			// The flag is set right after this assignment, so errors from Init or ShowDialog are
			// always shown to the user.
			this.provider = provider;
			providerStartIsDone = true;
			Init();
			if (ShowDialog() == DialogResult.OK)
			{
				destinationConnection = destination;
			}

			if (destinationConnection != null)
				RememberLastUsedProviderID(destinationConnection.Provider);

		}
		catch (Exception ex)
		{
			if (providerStartIsDone)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		return destinationConnection;
	}

	/// <summary>
	/// Errors before Init finishes, including a null connection, an unknown provider or a rethrow
	/// from LoadProvider, return false silently; later errors are shown. The ref argument changes
	/// only when the user presses OK.
	/// </summary>
	public bool ModifyConnection(ref IDataConnection connection)
	{
		bool initIsDone = false;
		try
		{
			this.destination = connection;
			provider = ServiceManager.Providers[connection.Provider];
			Init();
			initIsDone = true;
			tabControl.SelectedTab = tpConnection;
			if (ShowDialog() == DialogResult.OK)
			{
				connection = destination;
				RememberLastUsedProviderID(connection.Provider);
				return true;
			}
		}
		catch (Exception ex)
		{
			if (initIsDone)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		return false;
	}

	#endregion

	#region Registry values

	private Guid GetLastUsedProviderID()
	{
		Guid retval = Guid.Empty;
		RegistryKey key = null;
        try
        {
            // CreateSubKey opens or creates the per-form key; any failure leaves key null and the
            // method returns Guid.Empty.
            key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Dialogs\" + this.Name);
        }
        catch (Exception)
        {
        }
        if (key != null)
        {
            try
            {
                string sLastUsedProvider = key.GetValue(regLastUsedProvider) as string;
                // A malformed stored value makes the Guid constructor throw; the catch turns that
                // into Guid.Empty.
                if (!string.IsNullOrEmpty(sLastUsedProvider))
                    retval = new Guid(sLastUsedProvider);
            }
            catch (Exception)
            {
            }
            key.Close();
        }

		return retval;
	}

	private void RememberLastUsedProviderID(Guid providerID)
	{
		RegistryKey key = null;
        try
        {
            key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + @"Dialogs\" + this.Name);
        }
        catch (Exception)
        {
        }
        if (key != null)
        {
            try
            {
                key.SetValue(regLastUsedProvider, providerID.ToString());
            }
            catch (Exception)
            {
            }
            key.Close();
        }
	}

	#endregion

	/// <summary>
	/// Fills the list only once per form instance. Providers with an empty DisplayName are skipped,
	/// so list positions can differ from positions in ServiceManager.Providers.
	/// </summary>
	private void Init()
	{
		if (lbxProvider.Items.Count > 0)
			return;

		if (provider == null && ServiceManager.Providers.Count == 1)
			provider = ServiceManager.Providers[0];

		foreach (IDatabaseProvider prov in ServiceManager.Providers)
		{
			if (prov.DisplayName == string.Empty)
				continue;
			lbxProvider.Items.Add(prov.DisplayName);
			if (prov == provider)
			{
				// The index is set before SelectedIndex, so the SelectedIndexChanged handler sees
				// no change and skips loading; the explicit LoadProvider below does it.
				lastProviderIndex = (lbxProvider.Items.Count - 1);
				lbxProvider.SelectedIndex = lastProviderIndex;
			}
		}
		if (lbxProvider.Items.Count == 0)
			OkButton.Enabled = false;
		else
			if (lastProviderIndex != -1)
			{
				LoadProvider(GetListedProvider(lastProviderIndex));
				if (editor != null)
					lbxPager.SelectedIndex = 1;
			}

	}

	/// <summary>
	/// Maps a list position back to a provider by skipping unnamed ones, e.g. providers [A, "", B]
	/// give list [A, B] and position 1 returns B. A position of -1 or past the end returns null.
	/// </summary>
	private IDatabaseProvider GetListedProvider(int listIndex)
	{
		foreach (IDatabaseProvider prov in ServiceManager.Providers)
		{
			if (prov.DisplayName == string.Empty)
				continue;
			if (listIndex-- == 0)
				return prov;
		}
		return null;
	}

	private void LoadProvider(IDatabaseProvider provider)
	{
		try
		{
			this.Text = CommonRes.IdeConnectionEditorForm_Text + " - " + provider.DisplayName;
			IDataConnectionEditor newEditor = (IDataConnectionEditor)provider.CreateObject("DataConnectionEditor");
			if (newEditor == null)
				throw new DbToolsException(string.Format(CultureInfo.InvariantCulture, "Failed to load database provider for {0}.", provider.DisplayName));
			// Removes the previous provider's editor control before the new one is docked.
			tpConnection.Controls.Clear();
			System.Windows.Forms.Control editorControl = (System.Windows.Forms.Control)newEditor;
			editorControl.Location = new Point(0, 0);
			tpConnection.Controls.Add(editorControl);
			editorControl.Dock = DockStyle.Fill;

			// Existing properties are reused only when destination belongs to this same provider;
			// otherwise the editor starts from a new empty DataConnection.
			if (destination != null && destination.Provider.Equals(provider.Guid))
				newEditor.LoadProperties(destination);
			else
			{
				IDataConnectionSupport support = (IDataConnectionSupport)provider.CreateObject("DataConnectionSupport");
				newEditor.LoadProperties(new DataConnection(ServiceManager.Connections, support));
			}
			newEditor.Change += new EventHandler(ConnectionPropertiesChanged);
					
			editor = newEditor;

			// A count of 1 means an earlier failed load removed the other two pages.
			if (tabControl.TabPages.Count == 1)
			{
				tabControl.TabPages.Add(tpConnection);
				tabControl.TabPages.Add(tpAll);
			}

			OkButton.Enabled = newEditor.IsConnectionStringUsable;

			if(!lbEnabled)
			{
				lbEnabled = true;
				lbxPager.Invalidate();
			}

		}
		catch (Exception ex)
		{
			if (lbEnabled)
			{
				lbEnabled = false;
				lbxPager.Invalidate();
			}
			editor = null;
			tabControl.SelectedTab = tpDataSource;

			if (tabControl.TabPages.Contains(tpConnection))
			    tabControl.TabPages.Remove(tpConnection);
			if (tabControl.TabPages.Contains(tpAll))
				tabControl.TabPages.Remove(tpAll);

			OkButton.Enabled = false;

			// Reports at once when the form is showing or there is no other provider to choose;
			// otherwise the error waits in exception until the form becomes visible.
			if (this.IsHandleCreated && (this.Visible || lbxProvider.Items.Count <= 1))
				ServiceManager.HandleException(this, ex);
			else exception = ex;

			// With fewer than two listed providers, the error goes up to Init and its caller. With
			// more, this method returns normally and editor stays null.
			if (lbxProvider.Items.Count < 2)
				throw;
		}
		finally
		{
			// The pager is usable only when pages besides Data Source exist.
			lbxPager.Enabled = tabControl.TabPages.Count > 1;
		}
	}

    /// <summary>
    /// Records the size the form has at this call, outside design mode, so OnLoad can put it back.
    /// </summary>
    protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
        if (!DesignMode)
            initSize = Size;
    }
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        if (!initSize.Equals(Size))
            Size = initSize;
        if (WinUtils.SystemHasLargeFonts)
            this.MinimumSize = new Size(601, 532);

        // Moves focus into the first selectable control of the opening page.
        if(tabControl.SelectedTab.Controls.Count > 0)
            tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab.Controls[0], true, true, true, true);
    }
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        // Shows a load error held by LoadProvider once the form is on screen, then clears it so it
        // appears only once.
        if (IsHandleCreated && Visible && exception != null)
        {
            this.Show();
            Application.DoEvents();
            ServiceManager.HandleException(this, exception);
            exception = null;
        }
    }

    #region InitializeComponent

    private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.OkButton = new System.Windows.Forms.Button();
		this.CancelButton = new System.Windows.Forms.Button();
		this.lbxPager = new System.Windows.Forms.ListBox();
		this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
		this.tpDataSource = new Crownwood.DotNetMagic.Controls.TabPage();
		this.lbxProvider = new System.Windows.Forms.ListBox();
		this.lbProvider = new System.Windows.Forms.Label();
		this.lbSeparator = new System.Windows.Forms.Label();
		this.imageList = new System.Windows.Forms.ImageList(this.components);
		this.tpConnection = new Crownwood.DotNetMagic.Controls.TabPage();
		this.tpAll = new Crownwood.DotNetMagic.Controls.TabPage();
		this.propertyGrid = new System.Windows.Forms.PropertyGrid();
		this.TestConnectionButton = new System.Windows.Forms.Button();
		this.tabControl.SuspendLayout();
		this.tpDataSource.SuspendLayout();
		this.tpAll.SuspendLayout();
		this.SuspendLayout();
		// 
		// btOK
		// 
		this.OkButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.OkButton.Location = new System.Drawing.Point(224, 382);
		this.OkButton.Name = "btOK";
		this.OkButton.Size = new System.Drawing.Size(75, 25);
		this.OkButton.TabIndex = 100;
		this.OkButton.Click += new System.EventHandler(this.OKClick);
		// 
		// btCancel
		// 
		this.CancelButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.CancelButton.Location = new System.Drawing.Point(305, 382);
		this.CancelButton.Name = "btCancel";
		this.CancelButton.Size = new System.Drawing.Size(75, 25);
		this.CancelButton.TabIndex = 101;
		// 
		// lbxPager
		// 
		this.lbxPager.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
		this.lbxPager.BackColor = System.Drawing.SystemColors.ControlLight;
		this.lbxPager.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
		this.lbxPager.ItemHeight = 76;
		this.lbxPager.Items.AddRange(new object[] {
													  "Data Source",
													  "Connection",
													  "Parameters"});
		this.lbxPager.Location = new System.Drawing.Point(8, 8);
		this.lbxPager.Name = "lbxPager";
		this.lbxPager.Size = new System.Drawing.Size(76, 366);
		this.lbxPager.SelectedIndex = 0;
		this.lbxPager.TabStop = false;
		this.lbxPager.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DrawItem);
		this.lbxPager.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PreventDefaultKeyDownAction);
		this.lbxPager.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
		// 
		// tabControl
		// 
		this.tabControl.AllowDragReorder = false;
		this.tabControl.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right);
		this.tabControl.IDEPixelBorder = false;
		this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideAlways;
		this.tabControl.Location = new System.Drawing.Point(94, 8);
		this.tabControl.Name = "tabControl";
		this.tabControl.OfficeDockSides = false;
		this.tabControl.PositionTop = true;
		this.tabControl.SelectedIndex = 0;
		this.tabControl.Size = new System.Drawing.Size(296, 366);
		this.tabControl.TabIndex = 103;
		this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																						   this.tpDataSource,
																						   this.tpConnection,
																						   this.tpAll});
		this.tabControl.TextTips = false;
		this.tabControl.SelectionChanging += new Crownwood.DotNetMagic.Controls.CancelSelectTabHandler(this.TabSelectionChanging);
		this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.TabSelectionChanged);
		// 
		// tpDataSource
		// 
		this.tpDataSource.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lbxProvider,
																				   this.lbProvider,
																				   this.lbSeparator});
		this.tpDataSource.ImageIndex = 0;
		this.tpDataSource.ImageList = this.imageList;
		this.tpDataSource.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpDataSource.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpDataSource.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpDataSource.Location = new System.Drawing.Point(2, 25);
		this.tpDataSource.Name = "tpDataSource";
		this.tpDataSource.SelectBackColor = System.Drawing.Color.Empty;
		this.tpDataSource.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpDataSource.SelectTextColor = System.Drawing.Color.Empty;
		this.tpDataSource.Size = new System.Drawing.Size(292, 339);
		this.tpDataSource.TabIndex = 2;
		// 
		// lbxProvider
		// 
		this.lbxProvider.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right));
		this.lbxProvider.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.lbxProvider.HorizontalScrollbar = true;
		this.lbxProvider.IntegralHeight = false;
		this.lbxProvider.Location = new System.Drawing.Point(0, 25);
		this.lbxProvider.Name = "lbxProvider";
		this.lbxProvider.Size = new System.Drawing.Size(294, 339);
		this.lbxProvider.TabIndex = 1;
		this.lbxProvider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ProviderListMouseDown);
		this.lbxProvider.SelectedIndexChanged += new System.EventHandler(this.ProviderListSelectedIndexChanged);
		// 
		// lbProvider
		// 
		this.lbProvider.AutoSize = true;
		this.lbProvider.Location = new System.Drawing.Point(0, 6);
		this.lbProvider.Name = "lbProvider";
		this.lbProvider.TabIndex = 0;
		this.lbProvider.Size = new System.Drawing.Size(294, 14);
		// 
		// lbSeparator
		// 
		this.lbSeparator.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left 
			| System.Windows.Forms.AnchorStyles.Right));
		this.lbSeparator.AutoSize = false;
		this.lbSeparator.Location = new System.Drawing.Point(0, 24);
		this.lbSeparator.Name = "lbProvider";
		this.lbSeparator.BackColor = System.Drawing.SystemColors.ControlDark;
		this.lbSeparator.Size = new System.Drawing.Size(294, 1);
		// 
		// imageList
		// 
		this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
		this.imageList.ImageSize = new System.Drawing.Size(48, 48);
		this.imageList.TransparentColor = System.Drawing.Color.Magenta;
		// 
		// tpConnection
		// 
		this.tpConnection.BackColor = System.Drawing.SystemColors.ControlDark;
		this.tpConnection.DockPadding.All = 1;
		this.tpConnection.ImageIndex = 1;
		this.tpConnection.ImageList = this.imageList;
		this.tpConnection.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpConnection.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpConnection.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpConnection.Location = new System.Drawing.Point(2, 25);
		this.tpConnection.Name = "tpConnection";
		this.tpConnection.SelectBackColor = System.Drawing.Color.Empty;
		this.tpConnection.Selected = false;
		this.tpConnection.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpConnection.SelectTextColor = System.Drawing.Color.Empty;
		this.tpConnection.Size = new System.Drawing.Size(292, 339);
		this.tpConnection.TabIndex = 3;
		// 
		// tpAll
		// 
		this.tpAll.Controls.AddRange(new System.Windows.Forms.Control[] {
																			this.propertyGrid});
		this.tpAll.ImageIndex = 2;
		this.tpAll.ImageList = this.imageList;
		this.tpAll.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpAll.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpAll.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpAll.Location = new System.Drawing.Point(2, 25);
		this.tpAll.Name = "tpAll";
		this.tpAll.SelectBackColor = System.Drawing.Color.Empty;
		this.tpAll.Selected = false;
		this.tpAll.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpAll.SelectTextColor = System.Drawing.Color.Empty;
		this.tpAll.Size = new System.Drawing.Size(292, 339);
		this.tpAll.TabIndex = 0;
		// 
		// propertyGrid
		// 
		this.propertyGrid.CommandsVisibleIfAvailable = true;
		this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
		this.propertyGrid.HelpVisible = false;
		this.propertyGrid.LargeButtons = false;
		this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
		this.propertyGrid.Name = "propertyGrid";
		this.propertyGrid.Size = new System.Drawing.Size(292, 339);
		this.propertyGrid.TabIndex = 103;
		this.propertyGrid.ToolbarVisible = false;
		this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
		this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
		this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.AllPropertyValueChanged);
		// 
		// btTestConnection
		// 
		this.TestConnectionButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
		this.TestConnectionButton.Enabled = false;
		this.TestConnectionButton.Location = new System.Drawing.Point(94, 382);
		this.TestConnectionButton.Name = "btTestConnection";
		this.TestConnectionButton.Size = new System.Drawing.Size(104, 25);
		this.TestConnectionButton.TabIndex = 104;
		this.TestConnectionButton.Click += new System.EventHandler(this.btTestConnection_Click);
		// 
		// IdeConnectionEditorForm
		// 
		this.AcceptButton = this.OkButton;
		base.CancelButton = this.CancelButton;
		this.ClientSize = new System.Drawing.Size(396, 415);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.CancelButton,
																	  this.OkButton,
																	  this.lbxPager,
																	  this.tabControl,
																	  this.TestConnectionButton});
		this.HelpButton = true;
		this.MinimumSize = new System.Drawing.Size(396, 415);
		this.Name = "IdeConnectionEditorForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.tabControl.ResumeLayout(false);
		this.tpDataSource.ResumeLayout(false);
		this.tpAll.ResumeLayout(false);
		this.ResumeLayout(false);
	}
	#endregion
	private void Localize()
	{
		OkButton.Text = CommonRes.IdeConnectionEditorForm_btOKText;
		CancelButton.Text = CommonRes.IdeConnectionEditorForm_btCancelText;
		tpDataSource.Title = CommonRes.IdeConnectionEditorForm_tpDataSourceTitle;
		lbProvider.Text = CommonRes.IdeConnectionEditorForm_lbProviderText;
		tpConnection.Title = CommonRes.IdeConnectionEditorForm_tpConnectionTitle;
		tpAll.Title = CommonRes.IdeConnectionEditorForm_tpAllTitle;
		propertyGrid.Text = CommonRes.IdeConnectionEditorForm_propertyGridText;
		TestConnectionButton.Text = CommonRes.IdeConnectionEditorForm_btTestConnectionText;
		this.Text = CommonRes.IdeConnectionEditorForm_Text;
	}

	private void ConnectionPropertiesChanged(object sender, EventArgs e)
	{
		OkButton.Enabled = editor.IsConnectionStringUsable;
	}


	private void ProviderListMouseDown(object sender, MouseEventArgs e)
	{
		// A left double-click on the selected provider moves to the Connection page.
		if (lbxProvider.SelectedIndex > -1 && e.Button == MouseButtons.Left && e.Clicks == 2 && lbxProvider.GetItemRectangle(lbxProvider.SelectedIndex).Contains(new Point(e.X, e.Y)))
			lbxPager.SelectedIndex = 1;
	}

	private void ProviderListSelectedIndexChanged(object sender, EventArgs e)
	{
		// Reselecting the loaded provider does not reload its editor.
		if (lbxProvider.SelectedIndex < 0 || (lbxProvider.SelectedIndex == lastProviderIndex)) return;

		try
		{
			LoadProvider(GetListedProvider(lbxProvider.SelectedIndex));
			// Reached even when LoadProvider failed quietly with two or more providers listed, so
			// the index moves on while editor is null.
			lastProviderIndex = lbxProvider.SelectedIndex;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
		}
	}

	private void HelpClick(object sender, EventArgs e)
	{
		ShowHelp();
	}

	private void OKClick(object sender, EventArgs e)
	{
		try
		{
			// Clearing the active control takes focus off the editor's field so that its pending
			// edit is committed before the string is read.
			ActiveControl = null;
			string s =editor.ConnectionString.ToString();

			// An empty string is reported through HandleException and the dialog stays open.
			if (s == "")
				throw new DbToolsException(SR.ConnectionEditorForm_EmptyConnectionString);

			IDatabaseProvider net = GetListedProvider(lastProviderIndex);

			// A new DataConnection is created only when there is none or the provider changed;
			// otherwise the properties go into the existing object, which for ModifyConnection is
			// the caller's own.
			if (destination == null || net.Guid != destination.Provider)
				destination = new DataConnection(ServiceManager.Connections, (IDataConnectionSupport)net.CreateObject("DataConnectionSupport"));
			editor.SaveProperties(destination);

			DialogResult = DialogResult.OK;
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, ex);
		}
	}
	
	private void AllPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
	{
		try
		{
			// The property grid edits editor.ConnectionString directly, so the editor is told to
			// resync its controls and OK is re-evaluated.
			editor.OnConnectionStringChanged();
			OkButton.Enabled = editor.IsConnectionStringUsable;
		}
		catch (Exception ex)
		{
				ServiceManager.Messages.ShowWarning(null, ex.Message);
		}
	}

	/// <summary>
	/// Opens and disposes a temporary connection from the selected provider's support object.
	/// Success gives a message and failure an error; the wait cursor is reset in every case.
	/// </summary>
	private void btTestConnection_Click(object sender, EventArgs e)
	{
		Cursor.Current = Cursors.WaitCursor;
		try
		{
			string s = editor.ConnectionString.ToString();
			if (s == "")
				throw new InvalidOperationException(SR.ConnectionEditorForm_EmptyConnectionString);

			IDataConnectionSupport connectionSupport = (IDataConnectionSupport)GetListedProvider(lbxProvider.SelectedIndex).CreateObject("DataConnectionSupport");
			using (IDbConnection dbConnection = connectionSupport.CreateIDbConnection())
			{
				dbConnection.ConnectionString = s;
				dbConnection.Open();
			}
			ServiceManager.Messages.ShowMessage(this, SR.SuccessfullyConnected);
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(this, ex);
		}
		finally
		{
			Cursor.Current = Cursors.Default;
		}
	}

	/// <summary>
	/// Paints one pager item as a bordered box with its icon centred above the text drawn at the
	/// bottom. A highlight border marks the selected item.
	/// </summary>
	private void DrawItem(object sender, DrawItemEventArgs e)
	{
		Pen borderPen;
		SolidBrush brush;

		if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
		{
			borderPen = new Pen(SystemColors.Highlight);
			brush = new SolidBrush(SystemColors.ControlLightLight);
		}
		else
		{
			borderPen = new Pen(lbxPager.BackColor);
			brush = new SolidBrush(SystemColors.ControlLight);
		}

		Rectangle borderRect = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, e.Bounds.Height - 2);

		e.Graphics.FillRectangle(brush, borderRect);
		e.Graphics.DrawRectangle(borderPen, borderRect);

		string itemText = lbxPager.Items[e.Index] as string;
		int imageIndex = e.Index;
		if (!lbEnabled && imageIndex != 0)
			imageIndex += 2;
		Image itemImage = imageList.Images[imageIndex];

		SizeF stringSize = e.Graphics.MeasureString(itemText, e.Font);
		int iconHeight = itemImage.Height +
			(int)System.Math.Ceiling(e.Graphics.MeasureString(itemText, e.Font).Height);

		int x = borderRect.X + (e.Bounds.Width - itemImage.Width) / 2;
		// With 76-pixel items, a 48-pixel icon and 16-pixel text give iconHeight 64, so item 1
		// starts at 76 + (76 - 64) / 2 = 82.
		int y = e.Index * lbxPager.ItemHeight + (e.Bounds.Height - iconHeight) / 2;

		e.Graphics.DrawImageUnscaled(itemImage, x, y);

		brush.Color = SystemColors.ControlText;

		StringFormat sf = new StringFormat();
		sf.Alignment = StringAlignment.Center;
		sf.LineAlignment = StringAlignment.Far;

		e.Graphics.DrawString(itemText, e.Font, brush, borderRect, sf);
	}

	private void PreventDefaultKeyDownAction(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
			case Keys.Up:
			case Keys.Down:
				// Up and Down move one item within range; the key is always marked handled, so the
				// ListBox's own handling is skipped.
				int newIndex = (e.KeyCode == Keys.Up) ? lbxPager.SelectedIndex - 1 : lbxPager.SelectedIndex + 1;
				if (newIndex > -1 && newIndex < lbxPager.Items.Count)
					lbxPager.SetSelected(newIndex, true);
				e.Handled = true;
				break;

			case Keys.PageUp:
			case Keys.PageDown:
			case Keys.End:
			case Keys.Home:
			case Keys.Left:
			case Keys.Right:					
				// Other navigation keys are swallowed so they cannot change the page.
				e.Handled = true;
				break;
		}
	}

	private void SelectedIndexChanged(object sender, EventArgs e)
	{
		// Mirrors the pager's selection into the tab control; TabSelectionChanging may refuse and
		// force Data Source back.
		if (tabControl.SelectedIndex != lbxPager.SelectedIndex)
			tabControl.SelectedIndex = lbxPager.SelectedIndex;
	}

	private void TabSelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage tabPageOld, Crownwood.DotNetMagic.Controls.TabPage tabPageNew)
	{
		// Testing needs a loaded editor, so it is offered only off the Data Source page.
		TestConnectionButton.Enabled = (tabControl.SelectedTab != tpDataSource);

		if (tabControl.SelectedTab.Controls.Count > 0)
			tabControl.SelectedTab.SelectNextControl(tabControl.SelectedTab.Controls[0], true, true, true, true);
		if (tabControl.SelectedTab == tpAll)
		{
			// The grid binds to the live connection-string object, so edits there change the
			// editor's data directly.
			this.propertyGrid.SelectedObject = editor.ConnectionString;
			this.propertyGrid.Refresh();
		}
	}

	private void TabSelectionChanging(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage tabPageOld, Crownwood.DotNetMagic.Controls.TabPage tabPageNew, ref bool cancel)
	{
		if (tabPageNew == tpDataSource || editor != null)
			return;

		// Sets the index if an attempt is made to move past the first
		// tab (data source tab) and no data provider has been selected
		cancel = true;
		tabControl.SelectedTab = tpDataSource;
	}
}
