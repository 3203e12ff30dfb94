/*
 * Implements a dialog for building an ordered list of folders, and optionally saving it under a
 * name. The left list browses the logical drives and their subdirectories through GetSubFolders,
 * and the text "My Computer" in the path box stands for the drive list. The right list holds the
 * working selection. Named sets live in selectedFoldersSets as string arrays. When a set is picked
 * in cbNamedFolders, it replaces the working list after an optional save prompt, and
 * EditValueChanging records which set was shown before that change. After the dialog closes, the
 * caller reads GetSelectedFolders and GetNamedFolderSets.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;

using ImageListBoxControl = Devart.SytaTor.Controls.ImageListBoxControl;

internal class ChooseFolderForm : SizeableDialog
{
  /// <summary>
  /// Pseudo-path for the drive list. GetFolderNames, btnUpDir_Click, AddBackSlashToFolder and the
  /// path-box handlers all compare against this exact text.
  /// </summary>
  private const string MyComputerString = "My Computer";

  #region Fields

  private System.ComponentModel.IContainer components;

  private System.Windows.Forms.Label lbFolderSet;
  private SimpleButton btnApply;
  private SimpleButton btnDelete;
  private GroupBox gbAvailableFolders;
  private SimpleButton btnUpDir;
  private MRUEdit cbCurrentPath;
  private SimpleButton btnAddFolder;
  private SimpleButton btnRemoveFolder;
  private SimpleButton btnPrevItem;
  private SimpleButton btnNextItem;
  private ListBox lbxSelectedFolders;
  private Label lbSelectedFolders;
  private SimpleButton btnCancel;
  private SimpleButton btnOK;
  private ImageListBoxControl lbxDirectoryContent;
  private ComboBoxEdit cbNamedFolders;
  private Label lbText;

  /// <summary>
  /// Maps a set name to its folders. An entry may hold a null array, which
  /// CurrentFoldersSetIsModified and the SelectedIndexChanged handler treat as no folders.
  /// </summary>
  private Dictionary<string, string[]> selectedFoldersSets = new Dictionary<string, string[]>();
  #endregion

  /// <summary>
  /// Combo item 0 is always the default entry, and each passed set is appended after it in
  /// dictionary order. A known activeSet is only selected here, so its folders are loaded by the
  /// SelectedIndexChanged handler. Any other non-empty activeSet is read as a semicolon-joined
  /// list, so "C:\a;D:\b" adds two folders directly.
  /// </summary>
  public ChooseFolderForm(Dictionary<string, string[]> visualSelectedFoldersSets, string activeSet) : base()
  {
    InitializeComponent();
    InitializeStrings();

    // Each list box's Tag names the button its selection enables. The up and down buttons carry
    // the index offset that btnItem_Click adds.
    lbxDirectoryContent.Tag = btnAddFolder;
    lbxSelectedFolders.Tag = btnRemoveFolder;
    btnPrevItem.Tag = -1;
    btnNextItem.Tag = 1;

    cbNamedFolders.Properties.Items.Add(DocumentsRes.ChooseFolderForm_cbNamedFoldersText);
    cbNamedFolders.SelectedIndex = 0;

    ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    if (visualSelectedFoldersSets != null)
    {
      foreach (KeyValuePair<string, string[]> folderSet in visualSelectedFoldersSets)
      {
        this.selectedFoldersSets[folderSet.Key] = folderSet.Value;
        cbNamedFolders.Properties.Items.Add(folderSet.Key);
      }
      if (this.selectedFoldersSets.ContainsKey(activeSet))
      {
        cbNamedFolders.SelectedIndex =
          cbNamedFolders.Properties.Items.IndexOf(activeSet);
      }
      else if (!string.IsNullOrEmpty(activeSet))
      {
        string[] splittedItems = 
          activeSet.Split(";".ToCharArray());
        foreach (string folder in splittedItems) lbxSelectedFolders.Items.Add(folder);
      }
    }

    btnAddFolder.Image = ServiceManager.Images.GetImage(ImageType.RightArrowBmp);
    btnRemoveFolder.Image = ServiceManager.Images.GetImage(ImageType.LeftArrowBmp);
    btnNextItem.Image = ServiceManager.Images.GetImage(ImageType.DownArrowBmp);
    btnPrevItem.Image = ServiceManager.Images.GetImage(ImageType.UpArrowBmp);
    // OK stays disabled until at least one folder is listed, and the add, remove and set-switch
    // handlers recompute it the same way.
    btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;

    GetSubFolders(MyComputerString);
  }

  #region Properties
  protected override string HelpKeyword
  {
    get { return CommonHelpKeywords.ChooseSearchFoldersForm; }
  }

  /// <summary>
  /// Returns the set name, unless the combo shows the default entry or is empty. In that case it
  /// returns the joined working list, for example "C:\a;C:\b".
  /// </summary>
  public string GetSelectedFolders()
  {
    return (IsDefaultFolderSets(cbNamedFolders.Text)) ? GetCurrentFolderSetText() : cbNamedFolders.Text;
  }

  /// <summary>
  /// Returns the live dictionary, so sets saved with Apply are included even if the dialog is later
  /// cancelled.
  /// </summary>
  public Dictionary<string, string[]> GetNamedFolderSets()
  {
    return this.selectedFoldersSets;
  }
  #endregion

  #region Methods
  /// <summary>
  /// If GetFolderNames returns null after an error, the left list is left empty but the path box
  /// still shows the requested folder.
  /// </summary>
  private void GetSubFolders(string folder)
  {
    cbCurrentPath.Text = folder;
    string[] list = GetFolderNames(folder);
    lbxDirectoryContent.Items.Clear();
    if (list != null)
      foreach (string dir in list)
        lbxDirectoryContent.Items.Add(dir);

    btnUpDir.Enabled = folder != MyComputerString;
  }

  /// <summary>
  /// For an empty or pseudo path it returns the drive roots. Otherwise it returns only the last
  /// segment of each subdirectory, so "C:\Work\Src" yields "Src". IO, argument and access errors
  /// return null.
  /// </summary>
  private static string[] GetFolderNames(string folder)
  {
    string[] names = null;
    try
    {
      if (string.IsNullOrEmpty(folder) || folder == MyComputerString)
        names = Environment.GetLogicalDrives();
      else
      {
        names = Directory.GetDirectories(folder);
        for (int i = 0; i < names.Length; i++)
          names[i] = Path.GetFileName(names[i]);
      }
    }
    catch (IOException)
    {
    }
    catch (ArgumentException)
    {
    }
    catch (UnauthorizedAccessException)
    {
    }
    return names;
  }

  /// <summary>
  /// The comparison ignores order: the list counts as unchanged when it has the same count and each
  /// listed item is in the saved array, so a saved {A,B} matches a list of B,A. A name not in the
  /// dictionary counts as modified unless it is the default entry.
  /// </summary>
  private bool CurrentFoldersSetIsModified(string selectedSet)
  {
    if (this.selectedFoldersSets.ContainsKey(selectedSet))
    {
      string[] checkSet = this.selectedFoldersSets[selectedSet];
      if (checkSet != null)
      {
        if (checkSet.Length == lbxSelectedFolders.Items.Count)
        {
          for (int index = 0; index < lbxSelectedFolders.Items.Count; index++)
          {
            // The string array is passed as object[] through array covariance, and IndexOf
            // compares the entries by string equality.
            if (Array.IndexOf<object>(checkSet, lbxSelectedFolders.Items[index]) < 0) return true;
          }
        }
        else
          return true;
      }
      else
        return lbxSelectedFolders.Items.Count > 0;
    }
    else
      return selectedSet != DocumentsRes.ChooseFolderForm_cbNamedFoldersText;
    return false;
  }

  private bool IsDefaultFolderSets(string set)
  {
    return string.IsNullOrEmpty(set) || set == DocumentsRes.ChooseFolderForm_cbNamedFoldersText;
  }

  /// <summary>
  /// Adds the name to the combo only when it is new and not the default entry, then stores the
  /// current list under it.
  /// </summary>
  private void AddNamedFolderSet(string newSet)
  {
    if (!this.selectedFoldersSets.ContainsKey(newSet) && !IsDefaultFolderSets(newSet))
      cbNamedFolders.Properties.Items.Add(newSet);
    UpdateNamedFolderSet(newSet);
  }

  /// <summary>
  /// For the default entry, the key stored is the joined working list and the value is null.
  /// </summary>
  private void UpdateNamedFolderSet(string name)
  {
    if (IsDefaultFolderSets(name))
    {
      this.selectedFoldersSets[GetCurrentFolderSetText()] = null;
      return;
    }
    // Copies the items into a new array, so later edits to the list box do not change the saved
    // set.
    string[] folderSet = new String[lbxSelectedFolders.Items.Count];
    lbxSelectedFolders.Items.CopyTo(folderSet, 0);
    this.selectedFoldersSets[name] = folderSet;
  }

  /// <summary>
  /// Joins the items with ";" and adds no trailing separator. An empty list gives an empty string.
  /// </summary>
  private string GetCurrentFolderSetText()
  {
    StringBuilder builder = new StringBuilder();
    string[] folders = new String[lbxSelectedFolders.Items.Count];
    lbxSelectedFolders.Items.CopyTo(folders, 0);

    for (int i = 0; i < folders.Length; i++)
    {
      builder.Append(folders[i]);
      if (i < folders.Length - 1)
        builder.Append(";");
    }

    return builder.ToString();
  }

  /// <summary>
  /// Appends a separator only when the path contains none, so "C:" becomes "C:\" but "C:\Work"
  /// stays as it is. The return value tells cbCurrentPath_AddingMRUItem whether the text changed.
  /// </summary>
  private static bool AddBackSlashToFolder(ref string path)
  {
    if (path != MyComputerString && path.IndexOf(Path.DirectorySeparatorChar) == -1)
    {
      path += Path.DirectorySeparatorChar;
      return true;
    }
    return false;
  }
  #endregion

  #region Overrides
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }
  #endregion

  #region Component initialization - Private
  /// <summary>
  /// btnApply and btnOK share btnOK_Click, but only btnOK has a DialogResult and closes the dialog.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    this.lbFolderSet = new System.Windows.Forms.Label();
    this.btnApply = new DevExpress.XtraEditors.SimpleButton();
    this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
    this.gbAvailableFolders = new System.Windows.Forms.GroupBox();
    this.lbxDirectoryContent = new Devart.SytaTor.Controls.ImageListBoxControl();
    this.btnUpDir = new DevExpress.XtraEditors.SimpleButton();
    this.cbCurrentPath = new DevExpress.XtraEditors.MRUEdit();
    this.btnAddFolder = new DevExpress.XtraEditors.SimpleButton();
    this.btnRemoveFolder = new DevExpress.XtraEditors.SimpleButton();
    this.btnPrevItem = new DevExpress.XtraEditors.SimpleButton();
    this.btnNextItem = new DevExpress.XtraEditors.SimpleButton();
    this.lbxSelectedFolders = new System.Windows.Forms.ListBox();
    this.lbSelectedFolders = new System.Windows.Forms.Label();
    this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
    this.btnOK = new DevExpress.XtraEditors.SimpleButton();
    this.cbNamedFolders = new DevExpress.XtraEditors.ComboBoxEdit();
    this.lbText = new System.Windows.Forms.Label();
    this.gbAvailableFolders.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.lbxDirectoryContent)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.cbCurrentPath.Properties)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.cbNamedFolders.Properties)).BeginInit();
    this.SuspendLayout();
    // 
    // lbFolderSet
    // 
    this.lbFolderSet.AutoSize = true;
    this.lbFolderSet.Location = new System.Drawing.Point(8, 52);
    this.lbFolderSet.Name = "lbFolderSet";
    this.lbFolderSet.Size = new System.Drawing.Size(56, 13);
    this.lbFolderSet.TabIndex = 0;
    // 
    // btnApply
    // 
    this.btnApply.Enabled = false;
    this.btnApply.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnApply.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnApply.Location = new System.Drawing.Point(240, 68);
    this.btnApply.Name = "btnApply";
    this.btnApply.Size = new System.Drawing.Size(80, 23);
    this.btnApply.TabIndex = 1;
    this.btnApply.Click += new System.EventHandler(btnOK_Click);
    // 
    // btnDelete
    // 
    this.btnDelete.Enabled = false;
    this.btnDelete.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnDelete.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnDelete.Location = new System.Drawing.Point(328, 68);
    this.btnDelete.Name = "btnDelete";
    this.btnDelete.Size = new System.Drawing.Size(80, 23);
    this.btnDelete.TabIndex = 2;
    this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
    // 
    // gbAvailableFolders
    // 
    this.gbAvailableFolders.Controls.Add(this.lbxDirectoryContent);
    this.gbAvailableFolders.Controls.Add(this.btnUpDir);
    this.gbAvailableFolders.Controls.Add(this.cbCurrentPath);
    this.gbAvailableFolders.Location = new System.Drawing.Point(8, 98);
    this.gbAvailableFolders.Name = "gbAvailableFolders";
    this.gbAvailableFolders.Size = new System.Drawing.Size(224, 215);
    this.gbAvailableFolders.TabIndex = 3;
    this.gbAvailableFolders.TabStop = false;
    // 
    // lbxDirectoryContent
    // 
    this.lbxDirectoryContent.Location = new System.Drawing.Point(8, 48);
    this.lbxDirectoryContent.Name = "lbxDirectoryContent";
    this.lbxDirectoryContent.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
    this.lbxDirectoryContent.Size = new System.Drawing.Size(208, 159);
    this.lbxDirectoryContent.TabIndex = 2;
    this.lbxDirectoryContent.SelectedValueChanged += new System.EventHandler(this.lbxSelectedFolders_SelectedValueChanged);
    this.lbxDirectoryContent.MouseDoubleClick += new MouseEventHandler(lbxDirectoryContent_MouseDoubleClick);
    // 
    // btnUpDir
    // 
    this.btnUpDir.Enabled = false;
    this.btnUpDir.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnUpDir.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnUpDir.Location = new System.Drawing.Point(194, 18);
    this.btnUpDir.Name = "btnUpDir";
    this.btnUpDir.Size = new System.Drawing.Size(23, 23);
    this.btnUpDir.TabIndex = 1;
    this.btnUpDir.Click += new System.EventHandler(this.btnUpDir_Click);
    // 
    // cbCurrentPath
    // 
    this.cbCurrentPath.EditValue = "";
    this.cbCurrentPath.Location = new System.Drawing.Point(8, 18);
    this.cbCurrentPath.Name = "cbAvailableFolders";
    this.cbCurrentPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
          new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
    this.cbCurrentPath.Properties.ValidateOnEnterKey = true;
    this.cbCurrentPath.Properties.AddingMRUItem += new AddingMRUItemEventHandler(cbCurrentPath_AddingMRUItem);
    this.cbCurrentPath.Size = new System.Drawing.Size(180, 20);
    this.cbCurrentPath.TabIndex = 0;
    this.cbCurrentPath.Closed += new ClosedEventHandler(cbCurrentPath_Closed);
    // 
    // btnAddFolder
    // 
    this.btnAddFolder.Enabled = false;
    this.btnAddFolder.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnAddFolder.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnAddFolder.Location = new System.Drawing.Point(240, 188);
    this.btnAddFolder.Name = "btnAddFolder";
    this.btnAddFolder.Size = new System.Drawing.Size(23, 23);
    this.btnAddFolder.TabIndex = 4;
    this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
    // 
    // btnRemoveFolder
    // 
    this.btnRemoveFolder.Enabled = false;
    this.btnRemoveFolder.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnRemoveFolder.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnRemoveFolder.Location = new System.Drawing.Point(240, 217);
    this.btnRemoveFolder.Name = "btnRemoveFolder";
    this.btnRemoveFolder.Size = new System.Drawing.Size(23, 23);
    this.btnRemoveFolder.TabIndex = 5;
    this.btnRemoveFolder.Click += new System.EventHandler(this.btnRemoveFolder_Click);
    // 
    // btnPrevItem
    // 
    this.btnPrevItem.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnPrevItem.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnPrevItem.Location = new System.Drawing.Point(473, 114);
    this.btnPrevItem.Name = "btnPrevItem";
    this.btnPrevItem.Size = new System.Drawing.Size(23, 23);
    this.btnPrevItem.TabIndex = 7;
    this.btnPrevItem.Click += new System.EventHandler(this.btnItem_Click);
    // 
    // btnNextItem
    // 
    this.btnNextItem.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnNextItem.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnNextItem.Location = new System.Drawing.Point(473, 145);
    this.btnNextItem.Name = "btnNextItem";
    this.btnNextItem.Size = new System.Drawing.Size(23, 23);
    this.btnNextItem.TabIndex = 8;
    this.btnNextItem.Click += new System.EventHandler(this.btnItem_Click);
    // 
    // lbxSelectedFolders
    // 
    this.lbxSelectedFolders.FormattingEnabled = true;
    this.lbxSelectedFolders.HorizontalScrollbar = true;
    this.lbxSelectedFolders.Location = new System.Drawing.Point(271, 114);
    this.lbxSelectedFolders.Name = "lbxSelectedFolders";
    this.lbxSelectedFolders.ScrollAlwaysVisible = true;
    this.lbxSelectedFolders.Size = new System.Drawing.Size(194, 199);
    this.lbxSelectedFolders.TabIndex = 6;
    this.lbxSelectedFolders.SelectedValueChanged += new System.EventHandler(this.lbxSelectedFolders_SelectedValueChanged);
    // 
    // lbSelectedFolders
    // 
    this.lbSelectedFolders.AutoSize = true;
    this.lbSelectedFolders.Location = new System.Drawing.Point(271, 98);
    this.lbSelectedFolders.Name = "lbSelectedFolders";
    this.lbSelectedFolders.Size = new System.Drawing.Size(86, 13);
    this.lbSelectedFolders.TabIndex = 10;
    // 
    // btnCancel
    // 
    this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.btnCancel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnCancel.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnCancel.Location = new System.Drawing.Point(416, 321);
    this.btnCancel.Name = "btnCancel";
    this.btnCancel.Size = new System.Drawing.Size(80, 23);
    this.btnCancel.TabIndex = 10;
    // 
    // btnOK
    // 
    this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
    this.btnOK.Enabled = false;
    this.btnOK.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.btnOK.LookAndFeel.UseDefaultLookAndFeel = false;
    this.btnOK.Location = new System.Drawing.Point(328, 321);
    this.btnOK.Name = "btnOK";
    this.btnOK.Size = new System.Drawing.Size(80, 23);
    this.btnOK.TabIndex = 9;
    this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
    // 
    // cbNamedFolders
    // 
    this.cbNamedFolders.Location = new System.Drawing.Point(8, 68);
    this.cbNamedFolders.Name = "cbNamedFolders";
    this.cbNamedFolders.Properties.AutoComplete = false;
    this.cbNamedFolders.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
          new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
    this.cbNamedFolders.Size = new System.Drawing.Size(224, 20);
    this.cbNamedFolders.TabIndex = 0;
    this.cbNamedFolders.SelectedIndexChanged += new System.EventHandler(cbNamedFolders_SelectedIndexChanged);
    this.cbNamedFolders.TextChanged += new System.EventHandler(cbNamedFolders_TextChanged);
    this.cbNamedFolders.EditValueChanging += new ChangingEventHandler(cbNamedFolders_EditValueChanging);
    // 
    // lbText
    // 
    this.lbText.Location = new System.Drawing.Point(8, 9);
    this.lbText.Name = "lbText";
    this.lbText.Size = new System.Drawing.Size(481, 34);
    this.lbText.TabIndex = 11;
    // 
    // ChooseFolderForm
    // 
    this.AcceptButton = this.btnOK;
    this.CancelButton = this.btnCancel;
    this.ClientSize = new System.Drawing.Size(502, 351);
    this.Controls.Add(this.lbText);
    this.Controls.Add(this.cbNamedFolders);
    this.Controls.Add(this.btnOK);
    this.Controls.Add(this.btnCancel);
    this.Controls.Add(this.lbxSelectedFolders);
    this.Controls.Add(this.lbSelectedFolders);
    this.Controls.Add(this.btnNextItem);
    this.Controls.Add(this.btnPrevItem);
    this.Controls.Add(this.btnRemoveFolder);
    this.Controls.Add(this.btnAddFolder);
    this.Controls.Add(this.gbAvailableFolders);
    this.Controls.Add(this.btnDelete);
    this.Controls.Add(this.btnApply);
    this.Controls.Add(this.lbFolderSet);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.HelpButton = true;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "ChooseFolderForm";
    this.gbAvailableFolders.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(this.lbxDirectoryContent)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.cbCurrentPath.Properties)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.cbNamedFolders.Properties)).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();

  }
  #endregion

  #region InitializeStrings

  /// <summary>
  /// Setting cbNamedFolders.Text runs TextChanged, which turns Apply and Delete off for the default
  /// caption.
  /// </summary>
  private void InitializeStrings()
  {
    cbNamedFolders.Text = DocumentsRes.ChooseFolderForm_cbNamedFoldersText;
    lbText.Text = DocumentsRes.ChooseFolderForm_lbTextText;
    lbFolderSet.Text = DocumentsRes.ChooseFolderForm_lbFolderSetText;
    btnApply.Text = DocumentsRes.ChooseFolderForm_btnApplyText;
    btnDelete.Text = DocumentsRes.ChooseFolderForm_btnDeleteText;
    gbAvailableFolders.Text = DocumentsRes.ChooseFolderForm_gbAvailableFoldersText;
    lbSelectedFolders.Text = DocumentsRes.ChooseFolderForm_lbSelectedFoldersText;
    btnCancel.Text = DocumentsRes.ChooseFolderForm_btnCancelText;
    btnOK.Text = DocumentsRes.ChooseFolderForm_btnOKText;
    Text = DocumentsRes.ChooseFolderForm_Text;
  }

  #endregion

  #region Events

  /// <summary>
  /// Goes up one level by cutting at the last separator: "C:\Work\Src" becomes "C:\Work", and
  /// "C:\Work" becomes "C:", then "C:\". A root has no parent, so it leads to the drive list, as do
  /// missing paths and IO or access errors. The finally block refreshes the left list in every one
  /// of these cases.
  /// </summary>
  private void btnUpDir_Click(object sender, EventArgs e)
  {
    string currDir = cbCurrentPath.Text;
    int pos = currDir.LastIndexOf(Path.DirectorySeparatorChar);
    try
    {
      if (pos == -1 || !Directory.Exists(currDir) || Directory.GetParent(currDir) == null)
        currDir = MyComputerString;
      else
      {
        currDir = currDir.Remove(pos);
        AddBackSlashToFolder(ref currDir);
      }
    }
    catch (IOException)
    {
      currDir = MyComputerString;
    }
    catch (UnauthorizedAccessException)
    {
      currDir = MyComputerString;
    }
    finally
    {
      GetSubFolders(currDir);
    }
  }

  /// <summary>
  /// Hit-tests items from the first visible one and stops once an item lies below the click point,
  /// because later items cannot contain it.
  /// </summary>
  private void lbxDirectoryContent_MouseDoubleClick(object sender, MouseEventArgs e)
  {
    for (int i = lbxDirectoryContent.TopIndex; i < lbxDirectoryContent.Items.Count; i++)
    {
      Rectangle itemRect = lbxDirectoryContent.GetItemRectangle(i);
      if (itemRect.Contains(e.Location))
      {
        // In the drive list the prefix is empty, and AddBackSlashToFolder turns it into a lone
        // separator. Path.Combine drops that prefix because a drive name such as "C:\" is rooted.
        string path = cbCurrentPath.Text == MyComputerString ? string.Empty : cbCurrentPath.Text;
        AddBackSlashToFolder(ref path);
        GetSubFolders(Path.Combine(path, lbxDirectoryContent.Items[i].ToString()));
        return;
      }
      if (itemRect.Y > e.Y)
        return;
    }
  }

  /// <summary>
  /// Needs at least one selected entry, which the button's enabled state ensures. Folders already
  /// listed are skipped. For the drive list, Path.Combine returns the rooted drive name unchanged.
  /// An ArgumentException from the path text resets browsing to the drive list.
  /// </summary>
  private void btnAddFolder_Click(object sender, EventArgs e)
  {
    string folder = cbCurrentPath.Text;
    int i = lbxDirectoryContent.SelectedIndices[lbxDirectoryContent.SelectedIndices.Count - 1];
    try
    {
      for (int j = 0; j < lbxDirectoryContent.SelectedIndices.Count; j++)
      {
        string str = Path.Combine(folder, (string)lbxDirectoryContent.Items[lbxDirectoryContent.SelectedIndices[j]]);
        if (!lbxSelectedFolders.Items.Contains(str)) lbxSelectedFolders.Items.Add(str);
      }
      // Moves the selection to the entry after the last selected one, so repeated clicks add
      // folders in sequence.
      if (++i < lbxDirectoryContent.Items.Count)
        lbxDirectoryContent.SelectedIndex = i;
      btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
    }
    catch (ArgumentException)
    {
      GetSubFolders(MyComputerString);
    }
  }

  /// <summary>
  /// The selected items are copied first, because removing them changes the live SelectedItems
  /// collection. The selection then returns to the same position, or to the last item when that
  /// position is gone.
  /// </summary>
  private void btnRemoveFolder_Click(object sender, EventArgs e)
  {
    ArrayList selectedItems = new ArrayList(lbxSelectedFolders.SelectedItems.Count);
    selectedItems.AddRange(lbxSelectedFolders.SelectedItems);
    int selectedIndex = lbxSelectedFolders.SelectedIndices[lbxSelectedFolders.SelectedIndices.Count - 1];
    foreach (object item in selectedItems)
      lbxSelectedFolders.Items.Remove(item);
    if (lbxSelectedFolders.Items.Count > 0)
      lbxSelectedFolders.SelectedIndex =
        (selectedIndex < lbxSelectedFolders.Items.Count) ? selectedIndex : lbxSelectedFolders.Items.Count - 1;
    btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
  }

  /// <summary>
  /// Shared by both lists. The sender's type decides how the count, the selection and the linked
  /// button are read.
  /// </summary>
  private void lbxSelectedFolders_SelectedValueChanged(object sender, EventArgs e)
  {
    int count;
    int selectedIndex;
    SimpleButton button;
    ListBox lb = sender as ListBox;
    if (lb != null)
    {
      count = lb.Items.Count;
      selectedIndex = lb.SelectedIndex;
      button = (SimpleButton)lb.Tag;
    }
    else
    {
      ImageListBoxControl ilb = ((ImageListBoxControl)sender);
      count = ilb.Items.Count;
      selectedIndex = ilb.SelectedIndex;
      button = (SimpleButton)ilb.Tag;
    }
    button.Enabled = count > 0 && selectedIndex >= 0;
  }

  /// <summary>
  /// A valid directory without a separator, such as "C:", gets one before browsing. Any other text
  /// is passed on unchanged, so the pseudo-path shows the drives.
  /// </summary>
  private void cbCurrentPath_Closed(object sender, ClosedEventArgs e)
  {
    string retPath = String.Empty;
    string path = cbCurrentPath.Text;
    ValidatePathResult result = 
      FileUtils.ValidatePath(ref retPath, path, ValidatePathOptions.IsDirectory);
    if (result == ValidatePathResult.Valid)
      AddBackSlashToFolder(ref path);
    GetSubFolders(path);
  }

  /// <summary>
  /// When a separator has to be appended, the default MRU add is cancelled and the completed form
  /// is added instead. This way the history keeps "C:\" rather than "C:".
  /// </summary>
  private void cbCurrentPath_AddingMRUItem(object sender, AddingMRUItemEventArgs e)
  {
    string retPath = String.Empty;
    string item = (string)e.Item;
    ValidatePathResult result =
      FileUtils.ValidatePath(ref retPath, item, ValidatePathOptions.IsDirectory);
    if (result == ValidatePathResult.Valid || (item == MyComputerString))
    {
      if (AddBackSlashToFolder(ref item))
      {
        e.Cancel = true;
        cbCurrentPath.Properties.Items.Add(item);
        cbCurrentPath.Text = item;
      }
      GetSubFolders(item);
    }
    else
    {
      ServiceManager.Messages.ShowWarning(null, StringsRes.FolderNotExistWarning, item);
    }
  }

  /// <summary>
  /// A Tag of -1 moves the selected item up and +1 moves it down. A move past either end does
  /// nothing. BeginUpdate holds redrawing between the remove and the insert.
  /// </summary>
  private void btnItem_Click(object sender, EventArgs e)
  {
    int selectedIndex = lbxSelectedFolders.SelectedIndex;
    if (selectedIndex >= 0)
    {
      lbxSelectedFolders.BeginUpdate();
      try
      {
        int newIndex = selectedIndex + (Int32)((SimpleButton)sender).Tag;
        if ((newIndex >= 0) && (newIndex < lbxSelectedFolders.Items.Count))
        {
          object item = lbxSelectedFolders.Items[selectedIndex];
          lbxSelectedFolders.Items.RemoveAt(selectedIndex);
          lbxSelectedFolders.Items.Insert(newIndex, item);
          lbxSelectedFolders.SelectedIndex = newIndex;
        }
      }
      finally
      {
        lbxSelectedFolders.EndUpdate();
      }
    }
  }

  /// <summary>
  /// While btnDelete_Click or a cancelled set switch runs, this flag stops EditValueChanging from overwriting
  /// cbNamedFolders_OldText, so no save prompt appears for the deleted set.
  /// </summary>
  private bool isEditValueChangingProcess = false;
  /// <summary>
  /// Holds the set name shown before the current switch. SelectedIndexChanged uses it to offer
  /// saving and to restore the combo on Cancel.
  /// </summary>
  private string cbNamedFolders_OldText = string.Empty;

  private void cbNamedFolders_EditValueChanging(object sender, ChangingEventArgs e)
  {
    if (isEditValueChangingProcess) return;
    cbNamedFolders_OldText = (string)e.OldValue;
  }

  /// <summary>
  /// Apply and Delete are enabled only while the text is a name other than the default entry,
  /// including a name that is still being typed.
  /// </summary>
  private void cbNamedFolders_TextChanged(object sender, EventArgs e)
  {
    btnApply.Enabled = btnDelete.Enabled = !IsDefaultFolderSets(cbNamedFolders.Text);
    btnOK.Enabled = lbxSelectedFolders.Items.Count > 0;
  }

  /// <summary>
  /// Used by both Apply and OK. It saves the working list under the combo text, so typing a new
  /// name and pressing Apply creates that set.
  /// </summary>
  private void btnOK_Click(object sender, EventArgs e)
  {
    AddNamedFolderSet(cbNamedFolders.Text);
  }

  /// <summary>
  /// The old text is reset to the default entry before index 0 is selected.
  /// CurrentFoldersSetIsModified returns false for the default entry, so the switch clears the list
  /// without a prompt.
  /// </summary>
  private void btnDelete_Click(object sender, EventArgs e)
  {
    try
    {
      this.isEditValueChangingProcess = true;
      string currentText = cbNamedFolders.Text;
      if (selectedFoldersSets.ContainsKey(currentText))
      {
        this.cbNamedFolders.Properties.Items.Remove(cbNamedFolders.Text);
        this.selectedFoldersSets.Remove(currentText);
      }
      cbNamedFolders_OldText = DocumentsRes.ChooseFolderForm_cbNamedFoldersText;
      cbNamedFolders.SelectedIndex = 0;
      btnDelete.Enabled = this.selectedFoldersSets.Count > 0;
    }
    finally
    {
      this.isEditValueChangingProcess = false;
    }
  }

  private void cbNamedFolders_SelectedIndexChanged(object sender, EventArgs e)
  {
    // Skips events with no valid selection, which leaves free-typed names alone.
    if (cbNamedFolders.SelectedIndex < 0 ||
        cbNamedFolders.SelectedIndex >= cbNamedFolders.Properties.Items.Count)
      return;

    // Before the list is replaced, the user may save changes to the set that was shown. Cancel
    // keeps the current list and puts the previous text back in the combo.
    if (!String.IsNullOrEmpty(this.cbNamedFolders_OldText) &&
      CurrentFoldersSetIsModified(this.cbNamedFolders_OldText))
    {
      MessageBoxOptions options = new MessageBoxOptions();
      if (ServiceManager.CultureInfo.TextInfo.IsRightToLeft)
        options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;

      // Yes saves the old list under the old name before it is replaced. No drops those changes.
      // Cancel is handled below.
      DialogResult dialogResult = MessageBox.Show(ServiceManager.MainWindow,
        "Save changes to the named folder set?",
        ServiceManager.Messages.DefaultCaption,
        MessageBoxButtons.YesNoCancel,
        MessageBoxIcon.Exclamation,
        MessageBoxDefaultButton.Button1,
        options);
      if (dialogResult == DialogResult.Yes)
        AddNamedFolderSet(cbNamedFolders_OldText);
      else if (dialogResult == DialogResult.Cancel)
      {
        string oldText = this.cbNamedFolders_OldText;
        // The handler is detached so that restoring the text does not re-enter this method. The
        // flag keeps EditValueChanging from overwriting the remembered name.
        this.cbNamedFolders.SelectedIndexChanged -= new System.EventHandler(cbNamedFolders_SelectedIndexChanged);
        this.isEditValueChangingProcess = true;
        try
        {
          this.cbNamedFolders.Text = oldText;
        }
        finally
        {
          this.isEditValueChangingProcess = false;
          this.cbNamedFolders.SelectedIndexChanged += new System.EventHandler(cbNamedFolders_SelectedIndexChanged);
        }
        return;
      }
    }

    // Loads the chosen set. A name that is missing from the dictionary, or an entry with a null
    // value, leaves the list empty.
    this.lbxSelectedFolders.Items.Clear();
    string[] selectedSet = 
      this.selectedFoldersSets.ContainsKey(cbNamedFolders.Text) ? this.selectedFoldersSets[cbNamedFolders.Text] : null;
    if(selectedSet != null)
      foreach (string folder in selectedSet)
        this.lbxSelectedFolders.Items.Add(folder);

    // Records the chosen item as the baseline that the next switch compares against.
    this.cbNamedFolders_OldText = cbNamedFolders.Properties.Items[cbNamedFolders.SelectedIndex].ToString();
    this.btnOK.Enabled = this.lbxSelectedFolders.Items.Count > 0;
  }
  #endregion
}
