/*
 * Shows the options tree next to a page area. Each page is created on first selection by the
 * module named by its node Id, through IOptionProvider.CreateOptionPage. Leaving a node or
 * pressing OK validates every page created so far, and a failure keeps the user where they are. OK
 * applies all pages. Closing any other way discards all changes. The last page shown is saved to
 * the registry and selected again when the handle is created.
 */
using System;
using Microsoft.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Controls;

class OptionsDialog : SizeableDialog
{

	System.ComponentModel.IContainer components;
	System.Windows.Forms.Button btOK;
	System.Windows.Forms.Button btCancel;
	System.Windows.Forms.TreeView treeView;
	LineControl lbFooterPan;
	System.Windows.Forms.Button btHelp;
	System.Windows.Forms.Control pageArea;
	System.Windows.Forms.Label lbFailureMessage;

	/// <summary>
	/// Flattened tree items in depth-first order, each parent followed by its children. ShowPage
	/// and the Ctrl+Tab cycling rely on this order.
	/// </summary>
	System.Collections.ArrayList items = new System.Collections.ArrayList();
	OptionsTreeItem selectedItem = null;
	OptionsTreeItem activeItem = null;
	string activePage = string.Empty;
	/// <summary>
	/// Stays true until OK has applied the changes, so closing with Cancel or the caption button
	/// discards them.
	/// </summary>
	bool cancelOnClose = true;

    public OptionsDialog()
    {
		useRegistrySaving = true;
		this.InitializeComponent();
		this.LocalizeComponent();
		ControlsHelper.GetDevExpressStyle(ServiceManager.Windows.Style);
		JallaRel.Common.UnsafeNativeMethods.ShowScrollBar(this.treeView.Handle, 0x3, false);
		if (!ServiceManager.DesignMode)
			this.FillTree(((OptionService) (ServiceManager.Options)).GetRootNode(), this.treeView.Nodes, null);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();

			// Pages are created only when first shown, so only those have a control to dispose
			// here.
			foreach (OptionsTreeItem pageItem in items)
			{
				if (pageItem.PageControl != null)
				{
					pageItem.PageControl.Dispose();
					pageItem.PageControl = null;
					pageItem.Page = null;
				}
			}
		}
		base.Dispose(disposing);
	}

    protected override string HelpKeyword
    {
        get
        {
            if (activeItem == null || activeItem.Page == null)
                return string.Empty;
            return activeItem.Page.HelpKeyword;
        }

    }

    protected override void CreateHandle()
    {
        base.CreateHandle();
		// Runs once the handle exists, because setting SelectedNode raises AfterSelect, which
		// builds the page. The value read from the registry picks the page.
		RestoreActivePage();
	}

	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		base.OnClosing(e);
		if (cancelOnClose)
			CancelChanges();
	}

	protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
	{
		// KeyPreview is set, so Ctrl+Tab and Ctrl+Shift+Tab reach the form first and cycle pages.
		// Focus then returns to the tree, or to the first control of the page.
		if (e.KeyCode == System.Windows.Forms.Keys.Tab && e.Control)
		{
			System.Windows.Forms.Control activeControl = base.ActiveControl;
			if (e.Shift)
				SelectPreviousPage();
			else
				SelectNextPage();
			e.Handled = true;
			if (activeControl == treeView)
				base.ActiveControl = treeView;
			else
			{
				base.ActiveControl = pageArea;
				pageArea.SelectNextControl(pageArea, true, true, true, false);
			}
		}
		else
			base.OnKeyDown(e);
	}

	private void SelectNextPage()
	{
		if (items.Count == 0)
			return;

		int count = items.Count;
		int index = items.IndexOf(activeItem);
		if (index < 0)
			index = -1;
		// Walks forward and wraps around, skipping items with no page. With 5 items and the active
		// one at 4, the first candidate is (4+0+1)%5 = 0. With no active item, index is -1, so the
		// search starts at item 0.
		for (int offset = 0; offset < count; ++offset)
		{
			OptionsTreeItem item = ((OptionsTreeItem)items[(index + offset + 1) % count]);
			if (item.HasPage)
			{
				SelectItem(item);
				return;
			}
		}
	}

	private void SelectPreviousPage()
	{
		if (items.Count == 0)
			return;

		int count = items.Count;
		int index = items.IndexOf(activeItem);
		if (index < 0)
			index = count;
		for (int offset = 0; offset < count; ++offset)
		{
			// Walks backward and wraps around. With 5 items and the active one at 0, the first
			// candidate is (5+0-0-1)%5 = 4. With no active item, index is count, so the search
			// starts at the last item.
			OptionsTreeItem item = ((OptionsTreeItem)items[(count + index - offset - 1) % count]);
			if (item.HasPage)
			{
				SelectItem(item);
				return;
			}
		}
	}

	private void SelectItem(OptionsTreeItem item)
	{
		// Null means no page was found to restore, and the first item with a page is selected
		// instead.
		if (item == null)
			SelectNextPage();
		else
			treeView.SelectedNode = item.TreeNode;
	}

	private void ShowPage(OptionsTreeItem item)
	{
		OptionsTreeItem previousItem = activeItem;
		selectedItem = item;
		// A node without a page shows its first direct child that has one. The scan stops at the
		// first following item that is not a direct child.
		if (!item.HasPage)
		{
			// Select first child
			int index = items.IndexOf(item) + 1;
			while (index < items.Count)
			{
				OptionsTreeItem child = ((OptionsTreeItem)items[index]);
				if (child.Node.Parent != item.Node)
					break;
				if (child.HasPage)
				{
					item = child;
					break;
				}
				++index;
			}
		}
		if (item == previousItem)
			return;

		// Creation is tried only once per item. If the provider returns null, returns a page that
		// is not a Control, or throws, Failed is set and the failure label is shown from then on.
		if (item.HasPage && item.PageControl == null && !item.Failed)
		{
			var provider = ServiceManager.Modules.LoadModule(item.Node.Id) as IOptionProvider;
			if (provider != null)
			{
				try
				{
					item.Page = provider.CreateOptionPage(item.Node.Name);
					item.PageControl = item.Page as System.Windows.Forms.Control;
				}
				catch (System.Exception exc)
				{
					ServiceManager.HandleException(provider, exc);
				}
			}
			if (item.Page == null || item.PageControl == null)
				item.Failed = true;
		}

		System.Windows.Forms.Control control = null;

		// show failure message
		if (item.Failed)
			control = lbFailureMessage;
		else
		{
			// show page area
			control = item.PageControl;

			// hide failure message
			lbFailureMessage.Visible = false;
		}

		if (control != null)
		{
			// Each page control is docked into the page area the first time it is shown, then only
			// brought to front.
			if (control.Parent != pageArea)
			{
				control.Parent = pageArea;
				control.Dock = System.Windows.Forms.DockStyle.Fill;
			}

			control.BringToFront();
			control.Visible = true;
			if (control is Devart.SytaTor.Controls.ScalableControl)
				((Devart.SytaTor.Controls.ScalableControl) control).PerformFontScaling();
		}

		// hide previous page
		if (previousItem != null && previousItem.PageControl != null)
			previousItem.PageControl.Visible = false;


		// remember last page
		activeItem = item;
	}

	/// <summary>
	/// Validates input in all option pages.
	/// </summary>
	/// <returns>true - if no errors occured; false - errors are found</returns>
	protected virtual bool ConfirmApplyChanges()
	{
		try
		{
			// validate all pages
			// (applying of changes may invoke validation of linked controls)
			foreach (OptionsTreeItem item in items)
			{
				// ValidateControls reports invalid input by throwing, and its message is shown as
				// a warning. Every page created so far is checked, not just the visible one.
				if (item.Page != null)
					item.Page.ValidateControls();
			}
			return true;
		}
		catch (System.Exception exc)
		{
			ServiceManager.Messages.ShowWarning(this, exc.Message);
		}
		return false;
	}

	/// <summary>
	/// Applies changes in all option pages.
	/// </summary>
	protected virtual void ApplyChanges()
	{
		foreach (OptionsTreeItem item in items)
		{
			if (item.Page != null)
				item.Page.ApplyChanges();
		}
	}

	/// <summary>
	/// Cancels changes in all option pages.
	/// </summary>
	protected virtual void CancelChanges()
	{
		try
		{
			foreach (OptionsTreeItem item in items)
			{
				if (item.Page != null)
					item.Page.DiscardChanges();
			}
		}
		catch (System.Exception exc)
		{
			ServiceManager.HandleException(this, exc);
		}
	}

	/// <summary>
	/// Loads window params from a registry
	/// </summary>
	/// <param name="key">The base registry key</param>
	protected override void LoadRegistryAdditionalInfo(RegistryKey key)
	{
		base.LoadRegistryAdditionalInfo(key);
		activePage = (string) key.GetValue("ActivePage", string.Empty);
	}

	/// <summary>
	/// Saves window params to a registry
	/// </summary>
	/// <param name="key">The base registry key</param>
	protected override void SaveRegistryAdditionalInfo(RegistryKey key)
	{
		base.SaveRegistryAdditionalInfo(key);
		if (activeItem != null)
			key.SetValue("ActivePage", activeItem.Node.Id.ToString("B") + ":" + activeItem.Node.Name);
	}

    private void RestoreActivePage()
    {
		string name = null;
		System.Guid id = System.Guid.Empty;
		string[] parts = activePage.Split(':');
		// Anything other than exactly two parts, such as an empty value or a name containing ':',
		// restores nothing and falls back to the first page.
		if (parts.Length == 2)
		{
			try
			{
				id = new System.Guid(parts[0]);
			}
			catch {}
			name = parts[1];
		}
		OptionsTreeItem found = null;
		if (name != null && id != System.Guid.Empty)
		{
			foreach (OptionsTreeItem item in items)
			{
				if (item.Node.Name == name && item.Node.Id == id)
				{
					found = item;
					break;
				}
			}
		}
		SelectItem(found);
	}

    private void FillTree(PaneNode parentNode, System.Windows.Forms.TreeNodeCollection treeNodes, System.Windows.Forms.TreeNode parentTreeNode)
    {
		foreach (PaneNode node in parentNode.Children)
		{
			System.Windows.Forms.TreeNode treeNode = new System.Windows.Forms.TreeNode(node.Caption);
			OptionsTreeItem item = new OptionsTreeItem(node, treeNode);
			// A node has a page only when it has both a name and a module Id. Otherwise it is just
			// a grouping node.
			item.HasPage = !(string.IsNullOrEmpty(node.Name) || node.Id == System.Guid.Empty);
			treeNode.Tag = item;
			treeNodes.Add(treeNode);
			items.Add(item);
			FillTree(node, treeNode.Nodes, treeNode);
		}
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.btOK = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.treeView = new System.Windows.Forms.TreeView();
		this.lbFooterPan = new LineControl();
		this.btHelp = new System.Windows.Forms.Button();
		this.pageArea = new System.Windows.Forms.Control();
		this.lbFailureMessage = new System.Windows.Forms.Label();
		this.pageArea.SuspendLayout();
		this.SuspendLayout();
		// 
		// btOK
		// 
		this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btOK.Location = new System.Drawing.Point(361, 315);
		this.btOK.Name = "btOK";
		this.btOK.Size = new System.Drawing.Size(75, 25);
		this.btOK.TabIndex = 2;
		this.btOK.Click += new System.EventHandler(this.btOK_Click);
		this.btOK.Visible = true;
		// 
		// btCancel
		// 
		this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(441, 315);
		this.btCancel.Name = "btCancel";
		this.btCancel.Size = new System.Drawing.Size(75, 25);
		this.btCancel.TabIndex = 3;
		this.btCancel.Visible = true;
		// 
		// treeView
		// 
		this.treeView.Location = new System.Drawing.Point(8, 8);
		this.treeView.Name = "treeView";
		this.treeView.Scrollable = true;
		this.treeView.ShowLines = true;
		this.treeView.HideSelection = false;
		this.treeView.ShowPlusMinus = true;
		this.treeView.ShowRootLines = true;
		this.treeView.Size = new System.Drawing.Size(170, 296);
		this.treeView.TabIndex = 0;
		this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
		this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
		this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
		// 
		// lbFooterPan
		//
		((System.Windows.Forms.Control)this.lbFooterPan).Location = new System.Drawing.Point(188, 304);
		((System.Windows.Forms.Control)this.lbFooterPan).Name = "lbFooterPan";
		((System.Windows.Forms.Control)this.lbFooterPan).Size = new System.Drawing.Size(408, 2);
		// 
		// btHelp
		// 
		this.btHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btHelp.Location = new System.Drawing.Point(521, 315);
		this.btHelp.Name = "btHelp";
		this.btHelp.Size = new System.Drawing.Size(75, 25);
		this.btHelp.TabIndex = 4;
		this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
		// 
		// pageArea
		// 
		this.pageArea.Location = new System.Drawing.Point(188, 10);
		this.pageArea.Name = "pageArea";
		this.pageArea.Size = new System.Drawing.Size(408, 292);
		this.pageArea.TabIndex = 1;
		this.pageArea.TabStop = false;
		// 
		// lbFailureMessage
		// 
		this.lbFailureMessage.Location = new System.Drawing.Point(0, 0);
		this.lbFailureMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// OptionsForm
		// 
		this.AcceptButton = btOK;
		this.CancelButton = btCancel;
		this.ClientSize = new System.Drawing.Size(604, 351);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btHelp, (System.Windows.Forms.Control)this.lbFooterPan, this.treeView, this.btCancel, this.btOK, this.pageArea});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OptionsForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.KeyPreview = true;
		this.pageArea.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	private void LocalizeComponent()
	{
		lbFailureMessage.Text = OptionsRes.OptionsForm_lbFailureMessageText;
		btOK.Text = OptionsRes.OptionsForm_btOKText;
		btCancel.Text = OptionsRes.OptionsForm_btCancelText;
		btHelp.Text = OptionsRes.OptionsForm_btHelpText;
		Text = OptionsRes.OptionsForm_Text;
	}

	void btOK_Click(System.Object sender, System.EventArgs e)
	{
		// stop editing
		base.ActiveControl = null;

		if (ConfirmApplyChanges())
		{
			// DialogResult is set only after ApplyChanges succeeds. An exception leaves the dialog
			// open with cancelOnClose still true.
			try
			{
				ApplyChanges();
				base.DialogResult = System.Windows.Forms.DialogResult.OK;
				cancelOnClose = false;
			}
			catch (System.Exception exc)
			{
				ServiceManager.HandleException(this, exc);
			}
		}
	}

	void btHelp_Click(System.Object sender, System.EventArgs e)
	{
		ShowHelp();
	}

	void treeView_BeforeSelect(System.Object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
	{
		// Invalid input on any created page cancels the move, so the current page stays shown.
		if (!ConfirmApplyChanges())
			e.Cancel = true;
	}

	void treeView_AfterSelect(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
	{
		ShowPage(e.Node.Tag as OptionsTreeItem);
	}

	void treeView_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Selects the node under the cursor for both buttons, so a right click also switches
		// pages.
		if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Right)
		{
			System.Windows.Forms.TreeNode node = treeView.GetNodeAt(e.Location);
			if (node != null) treeView.SelectedNode = node;
		}
	}
}
