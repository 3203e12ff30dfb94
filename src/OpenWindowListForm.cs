/*
 * Dialog that lists the open windows with their paths and lets the user activate, save or close
 * them. The constructor fills the list from ServiceManager.Windows and selects the active window's
 * row. Each row's Tag holds its window, and the buttons act on the selected rows. Button
 * availability is recomputed from the selection, and Activate ends the dialog with SelectedWindow
 * set for the caller to act on.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;


/// <summary>
/// Summary description for OpenWindowListForm.
/// </summary>
internal class OpenWindowListForm : SizeableDialog
{
  private System.Windows.Forms.ColumnHeader clName;
  private System.Windows.Forms.ColumnHeader clPath;
  private System.Windows.Forms.Button btActivate;
  private System.Windows.Forms.Button btSave;
  private System.Windows.Forms.Button btCloseWindow;
  private System.Windows.Forms.Button btClose;

	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;
	private System.Windows.Forms.ListView listView;
	private System.Windows.Forms.Button btHelp;
  /// <summary>
  /// Set only by the Activate button; it stays null when the dialog closes any other way.
  /// </summary>
  private IWindow selectedWindow;

    public OpenWindowListForm()
    {
      //
      // Required for Windows Form Designer support
      //
      useRegistrySaving = true;
      LayoutInfo = LayoutInfo.SizeableDialog;
      InitializeComponent();
      ApplyResources();
      this.Font = WinUtils.FontTahoma;
      // The list is filled only here; after that, rows change only through this dialog's own
      // buttons.
      UpdateApp();
      HelpKeyword = CommonHelpKeywords.WindowList;
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
			base.Dispose( disposing );
		}

    public IWindow SelectedWindow
    {
        get { return selectedWindow; }
    }

  private void UpdateApp()
  {
    listView.BeginUpdate();
    try
    {
      listView.Items.Clear();
      IDocument doc;
      IToolWindow ToolWindow;
      foreach (IWindow window in ServiceManager.Windows)
      {
        string caption = window.Caption;
        string path = string.Empty;
        ToolWindow = window as IToolWindow;
        // Any window that is not a tool window is treated as a document window, and only
        // file-backed documents get a path; linkable or hidden tool windows are skipped.
        if (ToolWindow == null)
        {
          doc = ((IDocumentWindow)window).Document;
          if (doc is IPersistFileFormat)
            path = doc.Moniker;
        }
        else if (ToolWindow.Linkable || !ToolWindow.Visible)
          continue;
        ListViewItem listViewItem = listView.Items.Add(caption);
        listViewItem.SubItems.Add(path);
        // The active window's row starts selected and focused.
        listViewItem.Selected = ServiceManager.Windows.ActiveWindow == window;
        listViewItem.Focused = listViewItem.Selected;
        listViewItem.Tag = window;
      }
      if (!listView.Focused)
        listView.Focus();
    }
    finally
    {
      listView.EndUpdate();
    }
  }

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.listView = new System.Windows.Forms.ListView();
    this.clName = new System.Windows.Forms.ColumnHeader();
    this.clPath = new System.Windows.Forms.ColumnHeader();
    this.btActivate = new System.Windows.Forms.Button();
    this.btSave = new System.Windows.Forms.Button();
    this.btCloseWindow = new System.Windows.Forms.Button();
    this.btClose = new System.Windows.Forms.Button();
    this.btHelp = new System.Windows.Forms.Button();
    this.SuspendLayout();
    // 
    // listView
    // 
    this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
    this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                          this.clName,
                                                                          this.clPath});
    this.listView.FullRowSelect = true;
    this.listView.Location = new System.Drawing.Point(8, 8);
    this.listView.Name = "listView";
    this.listView.Size = new System.Drawing.Size(376, 248);
    this.listView.TabIndex = 0;
    this.listView.View = System.Windows.Forms.View.Details;
    this.listView.HideSelection = false;
    this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
    this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
    this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
    // 
    // clName
    // 
    this.clName.Width = 150;
    // 
    // clPath
    // 
    this.clPath.Width = 222;
    // 
    // btActivate
    // 
    this.btActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
    this.btActivate.Enabled = false;
    this.btActivate.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btActivate.Location = new System.Drawing.Point(392, 8);
    this.btActivate.Name = "btActivate";
    this.btActivate.Size = new System.Drawing.Size(104, 25);
    this.btActivate.TabIndex = 1;
    this.btActivate.Click += new System.EventHandler(this.btActivate_Click);
    // 
    // btSave
    // 
    this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
    this.btSave.Enabled = false;
    this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btSave.Location = new System.Drawing.Point(392, 40);
    this.btSave.Name = "btSave";
    this.btSave.Size = new System.Drawing.Size(104, 25);
    this.btSave.TabIndex = 2;
    this.btSave.Click += new System.EventHandler(this.btSave_Click);
    // 
    // btCloseWindow
    // 
    this.btCloseWindow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
    this.btCloseWindow.Enabled = false;
    this.btCloseWindow.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btCloseWindow.Location = new System.Drawing.Point(392, 80);
    this.btCloseWindow.Name = "btCloseWindow";
    this.btCloseWindow.Size = new System.Drawing.Size(104, 25);
    this.btCloseWindow.TabIndex = 3;
    this.btCloseWindow.Click += new System.EventHandler(this.btCloseWindow_Click);
    // 
    // btClose
    // 
    this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
    this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btClose.Location = new System.Drawing.Point(339, 272);
    this.btClose.Name = "btClose";
    this.btClose.Size = new System.Drawing.Size(75, 25);
    this.btClose.TabIndex = 4;
    this.btClose.Click += new System.EventHandler(this.btClose_Click);
    // 
    // btHelp
    // 
    this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.btHelp.Location = new System.Drawing.Point(421, 272);
    this.btHelp.Name = "btHelp";
    this.btHelp.Size = new System.Drawing.Size(75, 25);
    this.btHelp.TabIndex = 5;
    this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
    // 
    // OpenWindowListForm
    // 
    this.CancelButton = this.btClose;
    this.ClientSize = new System.Drawing.Size(506, 309);
    this.ShowInTaskbar = false;
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btHelp,
                                                                  this.btClose,
                                                                  this.btCloseWindow,
                                                                  this.btSave,
                                                                  this.btActivate,
                                                                  this.listView});
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.MinimumSize = new System.Drawing.Size(310, 220);
    this.Name = "OpenWindowListForm";
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.SizeChanged += new System.EventHandler(this.OpenWindowListForm_SizeChanged);
    this.ResumeLayout(false);
  }

  #region ApplyResources

  private void ApplyResources()
  {
    clName.Text = AppRes.OpenWindowListForm_clNameText;
    clPath.Text = AppRes.OpenWindowListForm_clPathText;
    btActivate.Text = AppRes.OpenWindowListForm_btActivateText;
    btSave.Text = AppRes.OpenWindowListForm_btSaveText;
    btCloseWindow.Text = AppRes.OpenWindowListForm_btCloseWindowText;
    btClose.Text = AppRes.OpenWindowListForm_btCloseText;
    btHelp.Text = AppRes.OpenWindowListForm_btHelpText;
    Text = AppRes.OpenWindowListForm_Text;
  }

  #endregion

  #region Event handling

  private void btClose_Click(object sender, EventArgs e)
  {
    DialogResult = DialogResult.OK;
  }

  private void btCloseWindow_Click(object sender, EventArgs e)
  {
    listView.BeginUpdate();
    try
    {
      int i;
      ArrayList docs = new ArrayList();
      // Every selected document is closed in one call, and the returned flag also decides whether
      // the selected tool windows are closed.
      ListView.SelectedListViewItemCollection SelectedItems = listView.SelectedItems;
      for (i = 0; i < SelectedItems.Count; i++)
      {
        IDocumentWindow doc = SelectedItems[i].Tag as IDocumentWindow;
        if (doc != null)
          docs.Add(doc.Document);
      }
      bool save = ServiceManager.Documents.CloseDocuments(docs, SaveOptions.None);
      // The last selected index is kept so that a nearby row can be reselected after removal; the
      // button is enabled only with a selection, so this index exists.
      int selIndex = listView.SelectedIndices[listView.SelectedIndices.Count - 1];
      // Walking backwards means that removing a row does not shift the indices of selected rows
      // still to visit.
      for (i = SelectedItems.Count - 1; i >= 0; i--)
      {
        IDocumentWindow doc = SelectedItems[i].Tag as IDocumentWindow;
        if (doc != null)
        {
          // A document row is dropped only when its window's Document is now null, as
          // DocumentWindow.Dispose leaves it; a window that still has its document keeps its row.
          if (doc.Document == null)
            listView.Items.RemoveAt(listView.SelectedIndices[i]);
        }
        else if (SelectedItems[i].Tag is IToolWindow)
        {
          if (save)
          {
            ((SelectedItems[i].Tag as IToolWindow)).Close();
            listView.Items.RemoveAt(listView.SelectedIndices[i]);
          }
        }
      }
      // If rows remain but none is selected, the remembered index is clamped: with rows 0 to 4 and
      // rows 3 and 4 closed, index 4 becomes 2.
      if (listView.Items.Count > 0 && listView.SelectedItems.Count == 0)
      {
        if (selIndex >= listView.Items.Count)
          selIndex = listView.Items.Count - 1;
        listView.Items[selIndex].Selected = true;
        listView.Items[selIndex].Focused = true;
      }
    }
    finally
    {
      listView.EndUpdate();
    }
    // Button states are recomputed for whatever selection remains.
    ChangeControlState();
  }

  private void btSave_Click(object sender, EventArgs e)
  {
    // Saves the selected documents in order and stops at the first one that is null or fails to
    // save; each saved row takes its window's current caption and full file path.
    IDocumentService SqlEditorSvc = ServiceManager.Documents;
    for (int i = 0; i < listView.SelectedItems.Count; i++)
    {
      if (listView.SelectedItems[i].Tag is IToolWindow)
        continue;
      IDocument doc = ((IDocumentWindow)listView.SelectedItems[i].Tag).Document;
      if (doc == null || !SqlEditorSvc.SaveDocument(doc, SaveOptions.None, null))
        return;
      string caption = doc.Window.Caption;
      string path;
      if (doc is IPersistFileFormat)
        path =  System.IO.Path.GetFullPath(doc.Moniker);
      else
        path = "";
      listView.SelectedItems[i].Text = caption;
      listView.SelectedItems[i].SubItems[1].Text = path;
    }
  }

  private void btActivate_Click(object sender, EventArgs e)
  {
    DialogResult = DialogResult.OK;
    // The button is enabled only when exactly one row is selected, so the first selected row is
    // that row.
    selectedWindow = listView.SelectedItems[0].Tag as IWindow;
  }

  private void listView_DoubleClick(object sender, EventArgs e)
  {
    btActivate.PerformClick();
  }

  private void listView_KeyDown(object sender, KeyEventArgs e)
  {
    if (e.KeyCode == Keys.Return && btActivate.Enabled)
    {
      // Stops the Enter key from being processed further once Activate has been triggered.
      e.SuppressKeyPress = true;
      btActivate.PerformClick();
    }
  }

  private void listView_SelectedIndexChanged(object sender, EventArgs e)
  {
    ChangeControlState();
  }

  private void ChangeControlState()
  {
    int num = listView.SelectedItems.Count;
    btActivate.Enabled = num == 1;
    btCloseWindow.Enabled = num > 0;
    if (num > 0)
    {
      btSave.Enabled = false;
      foreach (ListViewItem selectedItem in listView.SelectedItems)
      {
        if (selectedItem.Tag is IDocumentWindow)
        {
          IDocument doc = ((IDocumentWindow)selectedItem.Tag).Document;
          // Save becomes available if any selected document is modified, or is file-backed and
          // new; tool windows never enable it. Example: an unmodified saved file together with a
          // modified query enables Save.
          btSave.Enabled = btSave.Enabled || (doc != null && (doc.Modified || doc is IPersistFileFormat && doc.IsNew));
        }
      }
    }
    else
      btSave.Enabled = false;
  }

  private void btHelp_Click(object sender, EventArgs e)
  {
    this.ShowHelp();
  }

  private void OpenWindowListForm_SizeChanged(object sender, EventArgs e)
  {
    // The path column takes the rest of the client width: with a 400-pixel client and the
    // 150-pixel name column it becomes 250.
    listView.Columns[1].Width = listView.ClientSize.Width - listView.Columns[0].Width;
  }

  #endregion

}
