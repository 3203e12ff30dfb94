/*
 * A start-page panel listing four resource links, each taken from the shell's product info, whose
 * status text shows the link's target. The list fills the control, and the assigned Frame paints
 * each item's background.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Devart.SytaTor;

sealed class ResourceLinksControl : Control, IPanelContent
{
  private ActionListBox listResource;
  private IItemPainter frame;

  public ResourceLinksControl()
  {
    CreateControl();
  }

  public void Fill()
  {
    // Items are added only while the list is empty, so repeated Fill calls do not duplicate the
    // links; each item's second argument is the address that GetCommand returns.
    if (this.listResource.Items.Count == 0)
    {
      IProductInfo info = ServiceManager.Shell.ProductInfo;
      this.listResource.Items.Add(new ActionItem(
        SR.StartPageResource_Devart,
        info.CompanyWebSite,
        152));

      this.listResource.Items.Add(new ActionItem(
        SR.StartPageResource_ProductHome,
        info.WebAddress,
        905));

      this.listResource.Items.Add(new ActionItem(
        SR.StartPageResource_Forum,
        info.Forum,
        154));

      this.listResource.Items.Add(new ActionItem(
        SR.StartPageResource_Support,
        info.Email,
        153));
    }
  }

  public IItemPainter Frame
  {
    get { return this.frame; }
    set { this.frame = value; }
  }

  public Size MinimalSize
  {
    get
    {
      // With the four items at 18px this gives 18 * 4 + 10 = 82 pixels of height, at a fixed width
      // of 190.
      return new Size(190, this.listResource.ItemHeight * this.listResource.Items.Count + 10);
    }
  }

  protected override void OnSizeChanged(EventArgs e)
  {
    base.OnSizeChanged(e);
    // The list is invalidated so its owner-drawn frame background is repainted at the new size.
    this.listResource.Invalidate();
  }

  private void CreateControl()
  {
    this.listResource = new ActionListBox();

    this.SuspendLayout();

    this.listResource.Name = "lbxResources";
    this.listResource.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.listResource.IntegralHeight = false;
    this.listResource.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
    // Docked to fill, the list always covers the whole control.
    this.listResource.Dock = DockStyle.Fill;
    this.listResource.Location = new Point(0, 0);
    this.listResource.BackColor = System.Drawing.Color.White;
    this.listResource.SetActionEnabled(true);
    this.listResource.SetStatusTextEnabled(true);
    this.listResource.ItemHeight = 18;
    this.listResource.SetTextColor(Color.FromArgb(82, 127, 189));

    this.listResource.AddStatusTextHandler(new ItemTextHandler(this.listResource_GetItemText));
    this.listResource.AddOwnerDrawHandler(new ItemDrawHandler(this.listResource_BeforeDrawItem));

    this.Name = "ResourceControl";
    this.BackColor = System.Drawing.Color.White;
    this.Size = new System.Drawing.Size(190, 70);
    this.TabStop = false;
    this.Controls.Add(this.listResource);

    this.ResumeLayout(false);
  }

  private void listResource_GetItemText(int index, ref string text)
  {
    // The status text for an item is its address, as returned by GetCommand.
    text = ((ActionItem)this.listResource.Items[index]).GetCommand();
  }

  private bool listResource_BeforeDrawItem(ActionListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground)
  {
    // The frame paints under the item, and doNotDrawBackground suppresses the list's own
    // background; the method returns true only when there is no item (index below 0).
    this.frame.DrawBackground(listBox, e.Graphics, e.Bounds, Point.Empty);

    doNotDrawBackground = true;
    return (e.Index < 0);
  }
}
