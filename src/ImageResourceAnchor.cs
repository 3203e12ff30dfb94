/*
 * Shows a modal dialog where the user picks an item template and a file name, then creates the
 * file inside a project or as a standalone document and inserts the template into its text view.
 * CreateNewItem loads the catalog, builds the form, and after OK uses GetFileName and selectedInfo
 * to add or create the document. Without a project, a category tree is shown and selecting a node
 * refills the list through LoadItems; with a project, the caller's types fill it once. Picking a
 * list item stores it in selectedInfo and proposes the first unused numbered name. Icon size and
 * chosen category are saved to and restored from the registry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

using Crownwood.DotNetMagic.Controls;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

internal sealed class ImageResourceAnchor : SizeableDialog
{
    #region Fields

    private Container components;
    private ToolTip tipsForIcons;
    private ButtonWithStyle btSmallIcons;
    private ButtonWithStyle btLargeIcons;
    private Label lbTemplates;
    private Label lbCategories;
    /// <summary>
    /// Built in InitializeComponent but added to Controls only when there is no project.
    /// </summary>
    private TreeView tvCategories;
    /// <summary>
    /// Each item's Tag holds its FileIconRequest and each group's Tag its NewItemEntry.
    /// </summary>
    private ListView lvNewItems;
    private TextBox edDescription;
    private Label lbName;
    private TextBox edName;
    private Button btAdd;
    private Button btCancel;
    private Button btHelp;

    #endregion
    //-----------------------------------------------------------------------//

    #region Constructors & Destructors

    /// <summary>
    /// Creates new instance of the new item form.
    /// </summary>
    /// <param name="project">Project the new file is added to, or null for a standalone document.</param>
    public ImageResourceAnchor(IProject project)
    {
        // Stored first because the rest of the constructor and CreateHandle branch on whether a
        // project was given.
        this.project = project;

        useRegistrySaving = true;

        InitializeComponent();
        InitGlossaryLocalizable();
        if (project != null)
        {
            this.Text = string.Format(SR.NewItemForm_TextProject, project.Name);
            btAdd.Text = GlossaryRes.AddButton;
        }
        else
        {
            this.Text = SR.NewFileForm_Text;
            btAdd.Text = GlossaryRes.CreateButton;

            // The first node has a null Tag; AfterSelect treats that as showing every group, and
            // the registry restore matches it to an empty saved key.
            TreeNode allGroup = new TreeNode(ShellSR.AllItems);
            allGroup.Tag = null;
            tvCategories.Nodes.Add(allGroup);
            foreach (NewItemEntry info in NewItemCatalog.GetNewItems())
            {
                TreeNode node = new TreeNode(info.DisplayName);
                node.Tag = info;
                tvCategories.Nodes.Add(node);
            }

            // With the 140-wide tree this gives 144, so the list moves from x 11 to 155 and
            // shrinks from 512 to 368 wide, keeping its right edge at 523.
            int toShift = tvCategories.Width + 4;
            // The category label and tree use the same positions the template label and list had,
            // which is why those two are shifted right.
            Controls.Add(lbCategories);
            Controls.Add(tvCategories);
            lbTemplates.Location = new Point(lbTemplates.Location.X + toShift, lbTemplates.Location.Y);
            lvNewItems.Location = new Point(lvNewItems.Location.X + toShift, lvNewItems.Location.Y);
            lvNewItems.Size = new Size(lvNewItems.Size.Width - toShift, lvNewItems.Size.Height);
        }

        lvNewItems.LargeImageList = NewItemCatalog.GetLargeImages();
        lvNewItems.SmallImageList = NewItemCatalog.GetSmallImages();

        // Each button gets its own copy of the shared image.
        btSmallIcons.Image = (Image)ServiceManager.Images.GetImage(142).Clone();
        btLargeIcons.Image = (Image)ServiceManager.Images.GetImage(143).Clone();
		
		tipsForIcons.SetToolTip(btSmallIcons, SR.SmallIcons);
		tipsForIcons.SetToolTip(btLargeIcons, SR.LargeIcons);

        ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);

        if (project != null)
            HelpKeyword = CommonHelpKeywords.AddNewFileForm;
        else
            HelpKeyword = CommonHelpKeywords.NewItemForm;
    }

    #endregion
    //-----------------------------------------------------------------------//

    #region Methods

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.btSmallIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
        this.btLargeIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
        this.lbTemplates = new System.Windows.Forms.Label();
        this.lbCategories = new System.Windows.Forms.Label();
        this.btAdd = new System.Windows.Forms.Button();
        this.btCancel = new System.Windows.Forms.Button();
        this.btHelp = new System.Windows.Forms.Button();
        this.lvNewItems = new System.Windows.Forms.ListView();
        this.edDescription = new System.Windows.Forms.TextBox();
        this.lbName = new System.Windows.Forms.Label();
        this.edName = new System.Windows.Forms.TextBox();
        this.tipsForIcons = new System.Windows.Forms.ToolTip();
        this.tvCategories = new System.Windows.Forms.TreeView();
        this.SuspendLayout();
        
        
        // lbCategories
        //
        this.lbCategories.AutoSize = true;
        this.lbCategories.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbCategories.Location = new System.Drawing.Point(11, 19);
        this.lbCategories.Name = "lbCategories";
        this.lbCategories.Size = new System.Drawing.Size(60, 17);
        this.lbCategories.TabIndex = 0;
        
        // lbTemplates
        //
        this.lbTemplates.AutoSize = true;
        this.lbTemplates.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbTemplates.Location = new System.Drawing.Point(11, 19);
        this.lbTemplates.Name = "lbTemplates";
        this.lbTemplates.Size = new System.Drawing.Size(60, 17);
        this.lbTemplates.TabIndex = 2;
        
        // btAdd
        //
        this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btAdd.Location = new System.Drawing.Point(288, 346);
        this.btAdd.Name = "btAdd";
        this.btAdd.Size = new System.Drawing.Size(75, 25);
        this.btAdd.TabIndex = 6;
        this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
        
        // btCancel
        //
        this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btCancel.Location = new System.Drawing.Point(368, 346);
        this.btCancel.Name = "btCancel";
        this.btCancel.Size = new System.Drawing.Size(75, 25);
        this.btCancel.TabIndex = 7;
        this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
        
        // btHelp
        //
        this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btHelp.Location = new System.Drawing.Point(448, 346);
        this.btHelp.Name = "btHelp";
        this.btHelp.Size = new System.Drawing.Size(75, 25);
        this.btHelp.TabIndex = 8;
        this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
        
        // tvCategories
        //
        this.tvCategories.Location = new System.Drawing.Point(11, 35);
        this.tvCategories.Name = "tvCategories";
        this.tvCategories.Scrollable = true;
        this.tvCategories.ShowLines = true;
        this.tvCategories.HideSelection = false;
        this.tvCategories.ShowPlusMinus = true;
        this.tvCategories.ShowRootLines = true;
        this.tvCategories.Size = new System.Drawing.Size(140, 241);
        this.tvCategories.TabIndex = 1;
        this.tvCategories.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvCategories_AfterSelect);
        this.tvCategories.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvCategories_MouseUp);
        
        // lvNewItems
        //
        this.lvNewItems.HideSelection = false;
        this.lvNewItems.Location = new System.Drawing.Point(11, 35);
        this.lvNewItems.MultiSelect = false;
        this.lvNewItems.ShowGroups = true;                      
        this.lvNewItems.ShowItemToolTips = false;                      
        this.lvNewItems.Name = "lvNewItems";
        this.lvNewItems.Size = new System.Drawing.Size(512, 241);
        this.lvNewItems.TabIndex = 3;
        this.lvNewItems.DoubleClick += new System.EventHandler(this.lvNewItems_DoubleClick);
        this.lvNewItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvNewItems_MouseMove);
        this.lvNewItems.SelectedIndexChanged += new System.EventHandler(this.lvNewItems_SelectedIndexChanged);
        
        // edDescription
        //
        this.edDescription.Location = new System.Drawing.Point(11, 284);
        this.edDescription.Name = "edDescription";
        this.edDescription.ReadOnly = true;
        this.edDescription.Size = new System.Drawing.Size(512, 21);
        this.edDescription.TabStop = false;
        this.edDescription.Text = "";
        
        // lbName
        //
        this.lbName.AutoSize = true;
        this.lbName.Location = new System.Drawing.Point(8, 320);
        this.lbName.Name = "lbName";
        this.lbName.Size = new System.Drawing.Size(33, 17);
        this.lbName.TabIndex = 4;
        
        // edName
        //
        this.edName.Location = new System.Drawing.Point(51, 316);
        this.edName.Name = "edName";
        this.edName.Size = new System.Drawing.Size(472, 21);
        this.edName.TabIndex = 5;
        this.edName.Text = "";
        this.edName.TextChanged += new System.EventHandler(this.edName_TextChanged);
        
        // btLargeIcons
        //
        this.btLargeIcons.BackColor = System.Drawing.SystemColors.Control;
        this.btLargeIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.Normal;
        this.btLargeIcons.Location = new System.Drawing.Point(471, 8);
        this.btLargeIcons.Name = "btLargeIcons";
        this.btLargeIcons.Pushed = true;
        this.btLargeIcons.Size = new System.Drawing.Size(24, 23);
        this.btLargeIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
        this.btLargeIcons.TabStop = true;
        this.btLargeIcons.Click += new System.EventHandler(this.btIcons_Click);
        this.btLargeIcons.TabIndex = 9;
        
        // btSmallIcons
        //
        this.btSmallIcons.BackColor = System.Drawing.SystemColors.Control;
        this.btSmallIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.Normal;
        this.btSmallIcons.Location = new System.Drawing.Point(498, 8);
        this.btSmallIcons.Name = "btSmallIcons";
        this.btSmallIcons.Size = new System.Drawing.Size(24, 23);
        this.btSmallIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
        this.btLargeIcons.TabStop = true;
        this.btSmallIcons.Click += new System.EventHandler(this.btIcons_Click);
        this.btSmallIcons.TabIndex = 10;
        
        // NewItemForm
        //
        this.AcceptButton = this.btAdd;
        this.CancelButton = this.btCancel;
        this.ClientSize = new System.Drawing.Size(535, 378);
        this.Controls.Add(this.btSmallIcons);
        this.Controls.Add(this.edName);
        this.Controls.Add(this.edDescription);
        this.Controls.Add(this.lbName);
        this.Controls.Add(this.lvNewItems);
        this.Controls.Add(this.lbTemplates);
        this.Controls.Add(this.btCancel);
        this.Controls.Add(this.btHelp);
        this.Controls.Add(this.btAdd);
        this.Controls.Add(this.btLargeIcons);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "NewItemForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.ResumeLayout(false);
    }

    private void InitGlossaryLocalizable()
    {
         lbCategories.Text = CommonRes.NewItemForm_lbCategoriesText;
         btHelp.Text = CommonRes.NewItemForm_btHelpText;
         lbTemplates.Text = CommonRes.NewItemForm_lbTemplatesText;
         btCancel.Text = CommonRes.NewItemForm_btCancelText;
         lbName.Text = CommonRes.NewItemForm_lbNameText;
    }

    /// <summary>
    /// Shows form as dialog.
    /// </summary>
    /// <param name="types"></param>
    /// <param name="project"></param>
    /// <param name="parentFolder">Project folder that will be parent folder for new file</param>
    /// <returns></returns>
    internal static bool CreateNewItem(string[] types, IProject project, INode parentFolder)
    {
    	// Must run before the form is built, because the constructor reads the catalog's items and
    	// image lists.
    	NewItemCatalog.LoadNewItems();
    
        ImageResourceAnchor form = new ImageResourceAnchor(project);
        // With a project the list is filled from the given types here; otherwise it is filled when
        // CreateHandle selects the first tree node.
        if (project != null)
            form.LoadItems(types);

        DialogResult result = form.ShowDialog(ServiceManager.Windows.DialogOwner);
        // Cancel clears selectedInfo, so this also rejects a dialog closed without a chosen item.
        if (result == DialogResult.OK && form.selectedInfo != null)
        {
            string fileName = form.GetFileName();
            IDocument doc = null;
            if (project != null)
            {
                // The project path adds the file and then looks the document up by that name; the
                // standalone path creates it with the item's document type.
                project.AddFileItem(parentFolder, fileName, true, true);
                doc = ServiceManager.Documents.FindDocument(fileName);
            }
            else
                doc = ServiceManager.Documents.CreateDocument(fileName, null, form.selectedInfo.documentType, true, null, null);

            if (doc == null)
                return false;

            // A window is created when missing so Activate below has one to act on.
            if (doc.Window == null)
                ServiceManager.Windows.CreateDocumentWindow(doc);

            doc.Window.Activate();

            CreateItemInternal(doc, form.selectedInfo);
            return true;
        }
        else
        {
            // Cancel or no chosen item ends here with false.
            form.Dispose();
            return false;
        }
    }

    private IProject project = null;
    private FileIconRequest selectedInfo = null;
   
    #endregion

    /// <summary>
    /// Inserts the item's template into the text view of the new document.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="info"></param>
    private static void CreateItemInternal(IDocument doc, FileIconRequest info)
    {
    	// The template is inserted only when the document has a view named Text whose control is
    	// an ITextEditor; otherwise nothing is inserted.
    	if (info.template != null)
    	{
    		IDocumentView docView = doc.Views["Text"];
    		if (docView != null)
    		{
    			ITextEditor textEditor = docView.Control as ITextEditor;
    			
    			if (textEditor != null)
					textEditor.InsertCodeSnippet(info.template);
    		}
    	}
    }
    
    #region Methods: Helpers

    /// <summary>
    /// Needs selectedInfo set; the extension of its checkString is appended unless the typed name
    /// already ends in it, compared ignoring case. With "Query{0}.sql", "Report" becomes
    /// "Report.sql" and "Report.SQL" stays as typed.
    /// </summary>
    internal string GetFileName()
	{
		string filePath = edName.Text;

        string toLower = Path.GetExtension(selectedInfo.checkString);

		//If fileExtension doesn't equeal ext we are append ext to file name and return it

        if (string.Compare(Path.GetExtension(filePath), toLower, StringComparison.InvariantCultureIgnoreCase) != 0)
		{
			filePath += toLower;
		}

		return filePath;
	}

    /// <summary>
    /// selects item predefined in file types array
    /// </summary>
    /// <param name="types"></param>
    internal void LoadItems(string[] types)
    {
        lvNewItems.Clear();

        ArrayList items = new ArrayList();
        // Given types are looked up by lower-cased key, with null and unknown entries skipped and
        // the rest sorted by ShellEntryComparer; null types means every catalog entry in catalog
        // order.
        if (types != null)
        {
            foreach (string type in types)
            {
                if (type != null)
                {
                    NewItemEntry group = NewItemCatalog.GetNewItemsByKey()[type.ToLower()] as NewItemEntry;
                    if (group != null)
                        items.Add(group);
                }
            }
            items.Sort(new ShellEntryComparer());
        }
        else
            items = NewItemCatalog.GetNewItems();

        foreach (NewItemEntry groupInfo in items)
        {
            // The group header falls back from DisplayName to Description to Name.
            string groupKey = groupInfo.DisplayName;
            if (string.IsNullOrEmpty(groupKey))
                groupKey = groupInfo.Description;
            if (string.IsNullOrEmpty(groupKey))
                groupKey = groupInfo.Name;

            ListViewGroup group = new ListViewGroup(groupKey);
            group.Tag = groupInfo;
            lvNewItems.Groups.Add(group);

            foreach (FileIconRequest item in groupInfo.ItemInfos)
            {
                // The icon index points into the image lists assigned in the constructor.
                ListViewItem vItem = new ListViewItem(item.Caption, NewItemCatalog.GetIconIndex(item), group);
                vItem.Tag = item;
                lvNewItems.Items.Add(vItem);
            }
        }

        // Selecting the first item lets lvNewItems_SelectedIndexChanged fill the description and
        // propose a name.
        if (lvNewItems.Items.Count > 0)
        {
            lvNewItems.Items[0].Focused = true;
            lvNewItems.Items[0].Selected = true;
        }
        // Passing true re-applies the small-icon view for the refilled list.
        UpdatePushButtonsState(true);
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

    /// <summary>
    /// Selects the first category when no category is selected yet.
    /// </summary>
    protected override void CreateHandle()
    {
        // Without a project, the first node is selected when the handle exists, and its
        // AfterSelect fills the list with all groups.
        base.CreateHandle();
        if (project == null)
        {
            if (tvCategories.SelectedNode == null)
                tvCategories.SelectedNode = tvCategories.Nodes[0];
        }
    }

    /// <summary>
    /// Switching through LargeIcon makes a list restored in small-icon mode lay out again before it
    /// takes focus.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        if (btSmallIcons.Pushed)
        {
            lvNewItems.View = View.LargeIcon;
            lvNewItems.View = View.SmallIcon;
        }
        lvNewItems.Select();
    }
    #endregion

    #region Methods: Registry
    /// <summary>
    /// Restores added info from regKey
    /// </summary>
    /// <param name="key">Parent registry key.</param>
    protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
        if (key != null)
        {
            // The current button state is the default, so a missing value changes nothing; a saved
            // true acts like a click on the small-icons button.
            if (Convert.ToBoolean(key.GetValue("SmallIcons", btSmallIcons.Pushed)))
                this.btIcons_Click(btSmallIcons, EventArgs.Empty);
            if (project == null && tvCategories.Nodes.Count > 0)
            {
                TreeNode foundNode = null;
                // A missing value reads as an empty string, which selects the first node.
                string groupKey = key.GetValue("SelectedGroup", string.Empty) as string;
                NewItemEntry selectedGroup = NewItemCatalog.GetNewItemsByKey()[groupKey.ToLower()] as NewItemEntry;
                foreach (TreeNode node in tvCategories.Nodes)
                {
                    // Read as (null Tag and empty key) or Tag equals the found group. A key no
                    // longer in the catalog gives a null group, which also matches the first
                    // node's null Tag.
                    if (node.Tag == null && groupKey == string.Empty || node.Tag == selectedGroup)
                    {
                        foundNode = node;
                        break;
                    }
                }
                if (foundNode == null)
                    foundNode = tvCategories.Nodes[0];
                tvCategories.SelectedNode = foundNode;
            }
        }
    }

    /// <summary>
    /// Save added info to regKey
    /// </summary>
    /// <param name="key">Parent registry key.</param>
    protected override void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
        if (key == null)
            return;

        key.SetValue("SmallIcons", btSmallIcons.Pushed);
        // The group is saved only without a project and after an item was chosen, so Cancel leaves
        // the saved group unchanged.
        if (project == null && selectedInfo != null)
        {
            NewItemEntry group = tvCategories.SelectedNode.Tag as NewItemEntry;
            // The first node's null Tag is saved as an empty string, which the restore maps back
            // to that node.
            key.SetValue("SelectedGroup", group == null ? string.Empty : group.Name);
        }
    }
    #endregion

    #region Methods: Event's handlers

    #region Methods: Instance

    /// <summary>
    /// Returns the first numbered file name of the item that is not in use.
    /// </summary>
    /// <param name="docInfo">Item whose name format is used.</param>
    private string ModifyNameOfFile(FileIconRequest docInfo)
    {
        string result = string.Empty;

        // Current number for the file name.
        int checkStringNo = 1;
        // Formats checkString with 1, 2, 3 and so on until CheckFileExists reports the name
        // unused; if "Query1.sql" is already open, the result is "Query2.sql".
        while (true)
        {
            result = string.Format(docInfo.checkString, checkStringNo);
            if (this.CheckFileExists(result, true))
                break;
            checkStringNo++;
        }
        return result;
    }

    /// <summary>
    /// Returns false if file already exists in opened documents or in current project, else - true
    /// </summary>
    /// <param name="fileName">file name to check with extension</param>
    /// <returns></returns>
    private bool CheckFileExists(string fileName, bool silent)
    {
    	// Returns true when the name is free: open documents are checked first, then the project's
    	// items. silent suppresses the warnings.
    	if (ServiceManager.Documents.FindDocument(fileName) != null)
        {
        	if (!silent)
				ServiceManager.Messages.ShowWarning(this, SR.DocumentNameUsed, fileName);
            return false;
        }
        if (project != null && project.GetItemByMoniker(fileName, true) != null)
        {
        	if (!silent)
            	ServiceManager.Messages.ShowWarning(this, string.Format(SR.FileItemAlreadyExists, fileName, project.Name));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Add is enabled only for a non-empty name; forceChanging also redoes the small-icon layout.
    /// </summary>
    private void UpdatePushButtonsState(bool forceChanging)
    {
        btAdd.Enabled = edName.Text != "";
        if (forceChanging && btSmallIcons.Pushed)
        {
            lvNewItems.BeginUpdate();
            lvNewItems.View = View.LargeIcon;
            lvNewItems.View = View.SmallIcon;
            lvNewItems.EndUpdate();
        }
    }

    #endregion

    /// <summary>
    /// Both icon buttons share this handler; the sender decides which one is pushed, and the other
    /// is released.
    /// </summary>
    private void btIcons_Click(object sender, EventArgs e)
    {
        btSmallIcons.Pushed = sender == btSmallIcons;
        btLargeIcons.Pushed = !btSmallIcons.Pushed;
        lvNewItems.View = btSmallIcons.Pushed ? View.SmallIcon : View.LargeIcon;
    }

    /// <summary>
    /// A null Tag shows all groups; otherwise the group's Name is used as the key, which LoadItems
    /// lower-cases.
    /// </summary>
    private void tvCategories_AfterSelect(object sender, TreeViewEventArgs e)
    {
        NewItemEntry groupInfo = e.Node.Tag as NewItemEntry;
        if (groupInfo != null)
            LoadItems(new string[] { groupInfo.Name });
        else
            LoadItems(null);
    }

    private void tvCategories_MouseUp(object sender, MouseEventArgs e)
    {
        // A right click also selects the node under the cursor, so the selection follows the
        // mouse.
        if (e.Button == MouseButtons.Right)
        {
            TreeNode node = tvCategories.GetNodeAt(e.Location);
            if (node != null)
                tvCategories.SelectedNode = node;
        }
    }
    
    private void lvNewItems_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Anything other than one selected item disables the name box but keeps the previous
        // selectedInfo.
        ListViewItem item = lvNewItems.SelectedItems.Count == 1 ? lvNewItems.SelectedItems[0] : null;
        if (item != null)
        {
            lbName.Enabled = edName.Enabled = true;
            selectedInfo = (FileIconRequest)item.Tag;
            edDescription.Text = selectedInfo.caption;
            // Choosing an item replaces whatever name was typed with a fresh unused name.
            edName.Text = ModifyNameOfFile(selectedInfo);
        }
        else
        {
            lbName.Enabled = edName.Enabled = false;
            edDescription.Text = string.Empty;
        }

        UpdatePushButtonsState(false);
    }

    /// <summary>
    /// Invalid characters are checked before uniqueness, and each failure keeps the dialog open
    /// with a warning.
    /// </summary>
    private void btAdd_Click(object sender, EventArgs e)
    {
        // Add item only if it doesn't exist and if he has allowed name;
        if (edName.Text.IndexOfAny(ConfigRes.InvalidCharacters) >= 0)
            ServiceManager.Messages.ShowWarning(this, string.Format(ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));
        else if (this.CheckFileExists(this.GetFileName(), false))
				DialogResult = DialogResult.OK;
    }

    private void btCancel_Click(object sender, EventArgs e)
    {
        // Clearing the choice makes CreateNewItem and the registry save treat the dialog as having
        // no item.
        selectedInfo = null;
    }

    private void btHelp_Click(object sender, EventArgs e)
    {
        ShowHelp();
    }

    private void edName_TextChanged(object sender, EventArgs e)
    {
        UpdatePushButtonsState(false);
    }

    private void lvNewItems_MouseMove(object sender, MouseEventArgs e)
    {
        ListViewItem item = lvNewItems.GetItemAt(e.X, e.Y);
        if (item != null)
        {
            string description = ((FileIconRequest)item.Tag).caption;
            // The tip is set only when the caption differs, so moving within one item does not
            // reset it.
            if (description != tipsForIcons.GetToolTip(lvNewItems))
                tipsForIcons.SetToolTip(lvNewItems, description);

        }
        else
            tipsForIcons.SetToolTip(lvNewItems, "");
    }

    private void lvNewItems_DoubleClick(object sender, EventArgs e)
    {
        // Double-click acts as Add only when a name is present.
        if (btAdd.Enabled)
            btAdd.PerformClick();
    }
    #endregion
}
