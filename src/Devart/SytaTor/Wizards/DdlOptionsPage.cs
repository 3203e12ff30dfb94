/*
 * Wizard page that edits a named option group kept by ServiceManager.Options. A reload fills the
 * page: it sets the categories the wizard supports, opens an edit on the group the wizard names,
 * and selects a starting category from the wizard's initial object. SaveState finishes that edit
 * and keeps it as the default when the checkbox is ticked. Dispose finishes an edit that is still
 * open without keeping it. The editing flag links the two so each edit is finished once.
 */
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using System.Drawing;

namespace Devart.SytaTor.Wizards
{
  public class DdlOptionsPage : WizardPage
  {
    private DdlOptionsControl ddlOptions;
    private CheckBox chkSaveAsDefault;

    string optionGroupName;
    /// <summary>
    /// True from the reload that starts the group edit until the edit is finished, so Dispose knows
    /// whether one is still open.
    /// </summary>
    bool editing;

    public DdlOptionsPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      InitializeResources();
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      // Only a reload starts a group edit; otherwise the edit already open stays in use.
      if (!reload)
        return;

      // Data is offered only when the wizard supports its data-options property.
      ddlOptions.Categories = DdlCategory.Tables | DdlCategory.Views | DdlCategory.Procedures | DdlCategory.Users;
      if (((IPropertyProvider)Wizard).IsPropertySupported("WizardPropertyDataOptions"))
        ddlOptions.Categories |= DdlCategory.Data;
      optionGroupName = (string)((IPropertyProvider)Wizard).GetProperty("WizardPropertyOptionGroup");
      ddlOptions.LoadGroupOptions(ServiceManager.Options.StartEditGroup(optionGroupName));
      editing = true;

      DdlCategory category = DdlCategory.Tables;

      IDbObject initObject = null;
      if (((IPropertyProvider)Wizard).IsPropertySupported("WizardPropertyInitialObject"))
      {
        object viewObject = ((IPropertyProvider)Wizard).GetProperty("WizardPropertyInitialObject");
        // The initial object may be a database object or a node that wraps one; anything else
        // leaves no initial object, and the page opens on Tables.
        if (viewObject is IDbObject)
          initObject = viewObject as IDbObject;
        else if (viewObject is INode && ((INode)viewObject).NodeObject is IDbObject)
          initObject = ((INode)viewObject).NodeObject as IDbObject;
      }

      if (initObject != null)
      {
        // When the wizard supports a security setting, that setting alone decides; otherwise the
        // object type does, so a User, Role or Profile opens on Users.
        if (((IPropertyProvider)Wizard).IsPropertySupported("WizardPropertyShowSecurity"))
        {
          ObjectsHierarchyType showSecurity = (ObjectsHierarchyType)((IPropertyProvider)Wizard).GetProperty("WizardPropertyShowSecurity");
          if (showSecurity == ObjectsHierarchyType.Security)
            category = DdlCategory.Users;
        }
        else if (initObject.ObjectType == "User" || initObject.ObjectType == "Role" || initObject.ObjectType == "Profile")
          category = DdlCategory.Users;
      }

      ddlOptions.ActiveCategory = category;
    }

    public override void SaveState()
    {
      base.SaveState();
      ServiceManager.Options.FinishEditGroup(optionGroupName, chkSaveAsDefault.Checked);
      editing = false;
      // The edit is over, so coming back to the page starts a new one.
      NextTimeReload();
    }

    protected override void Dispose(bool disposing)
    {
      // A wizard closed or cancelled on this page ends the edit without keeping it.
      if (disposing && editing)
        ServiceManager.Options.FinishEditGroup(optionGroupName, false);
      editing = false;
      base.Dispose(disposing);
    }

    #region Designer code
    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change this method's contents with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.ddlOptions = new Devart.SytaTor.DdlOptionsControl();
      this.chkSaveAsDefault = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // ddlOptions
      // 
      this.ddlOptions.Location = new System.Drawing.Point(0, 0);
      this.ddlOptions.Name = "ddlOptions";
      this.ddlOptions.Size = new System.Drawing.Size(497, 245);
      this.ddlOptions.TabIndex = 0;
      // 
      // chkSaveAsDefault
      // 
      this.chkSaveAsDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkSaveAsDefault.Location = new System.Drawing.Point(8, 248);
      this.chkSaveAsDefault.Name = "chkSaveAsDefault";
      this.chkSaveAsDefault.Size = new System.Drawing.Size(206, 16);
      this.chkSaveAsDefault.TabIndex = 1;
      this.chkSaveAsDefault.Checked = false;
      // 
      // DdlOptionsPage
      // 
      this.Location = new System.Drawing.Point(0, 72);
      this.Controls.Add(this.ddlOptions);
      this.Controls.Add(this.chkSaveAsDefault);
      this.Name = "DdlOptionsPage";
      this.Size = new System.Drawing.Size(497, 268);
      this.ResumeLayout(false);

    }
    #endregion

    private void InitializeResources()
    {
      chkSaveAsDefault.Text = WizardsRes.DdlOptionsPage_chkSaveAsDefaultText;
    }
  }
}
