/*
 * A start-page panel that lists recently used .qry and .sql files, taken from the Standard
 * RecentFile0, RecentFile1, ... commands, together with an action that runs the Open command. Fill
 * rebuilds the list. Document reload, save and activate events call it right away when the control
 * can take focus, and otherwise set needFill. A one-second timer then performs any pending fill.
 * When the document service is not loaded yet, subscription waits for
 * ServiceManager.ServiceCreated. The assigned Frame paints all backgrounds, both the control's in
 * WndProc and each list item's in the owner-draw handlers, so it must be set before the first
 * paint.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.Common;
using System.Drawing;

sealed class RecentQueriesControl : Control, IPanelContent
{
  /// <summary>
  /// Command string of the single action item, which listActions_OnKeyDown compares against.
  /// </summary>
  const string OpenQueryActionName = "openQuery";
  /// <summary>
  /// Win32 message ids that WndProc intercepts so the frame paints the background.
  /// </summary>
  const int WM_PAINT = 0x000F;
  const int WM_ERASEBKGND = 0x0014;
  ActionListBox listQueries;
  ActionListBox listActions;
  private IItemPainter frame;
  private System.Windows.Forms.Timer timer;
  /// <summary>
  /// True when a refresh was requested while the control could not take focus; the timer tick
  /// clears it by filling.
  /// </summary>
  private bool needFill;

  public RecentQueriesControl()
  {
    this.CreateControls();
    this.listActions.Items.Add(new ActionItem(SR.RecentQueriesControl_OpenQuery, OpenQueryActionName, 100));
    // Fits every action item plus a 10px margin; with one item of height h the list is h + 10
    // pixels tall.
    this.listActions.Height = listActions.ItemHeight * this.listActions.Items.Count + 10;

    SubscribeToEvents();
  }

  public Size MinimalSize
  {
    get
    {
      // Reserves one row more than the item count, plus 11px; for example, 3 queries at 16px give
      // 16 * 4 + 11 = 75, at a fixed width of 190.
      int count = this.listQueries.ItemHeight * (this.listQueries.Items.Count + 1);
      return new Size(190, count + 11);
    }
  }

  public IItemPainter Frame
  {
    get { return this.frame; }
    set { this.frame = value; }
  }

  public void Fill()
  {
    // The selection and count are kept so the selection is restored only when the number of items
    // is unchanged.
    int index = listQueries.SelectedIndex;
    int oldCount = this.listQueries.Items.Count;
    this.listQueries.Items.Clear();
    
    ICommandService cmdService = ServiceManager.Commands;
    // The scan stops at the first RecentFileN command that is missing, not reported Enabled by
    // UpdateCommand, or itself disabled; each command's ToolTip holds a file path.
    for (int i = 0; ; i++)
    {
      ICommand cmd = cmdService.FindCommand("RecentFile" + i, "Standard");
      if (cmd == null || cmdService.UpdateCommand(cmd, null) != CommandStatus.Enabled || !cmd.Enabled)
        break;

      // Only .qry and .sql paths are listed, ignoring case; other files are skipped but the scan
      // goes on, and the command's Visible flag is stored with the item.
      if ((string.Compare(Path.GetExtension(cmd.ToolTip), ".qry", StringComparison.InvariantCultureIgnoreCase)) == 0 ||
          (string.Compare(Path.GetExtension(cmd.ToolTip), ".sql", StringComparison.InvariantCultureIgnoreCase)) == 0)
      this.listQueries.Items.Add( new RecentQueryItem(cmd.Name, cmd.ToolTip, cmd.Visible));
    }

    if (this.listQueries.Items.Count > 0)
    {
      // With a changed count the start page is laid out again first, and then the first item is
      // selected.
      if (this.listQueries.Items.Count == oldCount)
        this.listQueries.SelectedIndex = index;
      else
      {
        StartPageControl startPageControl = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId).HostedControl as StartPageControl;
        startPageControl.LayoutContent();
        // Selected after the layout: Mono's ListBox throws selecting in a list lower than an item.
        this.listQueries.SelectedIndex = 0;
      }
    }

    // Any pending refresh is now done, so the timer stops refilling.
    this.needFill = false;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      // Handlers are removed only when the document service is loaded, the same condition under
      // which SubscribeToEvents attached them.
      IDocumentService documentService = ServiceManager.IsServiceLoaded(typeof(IDocumentService)) ? ServiceManager.Documents : null;
      if (documentService != null)
      {
        documentService.DocumentReloaded -= this.FillQueries;
        documentService.DocumentSaved -= this.FillQueries;
        documentService.DocumentActivated -= this.FillQueries;
      }
      if(this.timer != null)
      {
        this.timer.Dispose();
        this.timer = null;
      }
    }
    base.Dispose(disposing);
  }

  private void SubscribeToEvents()
  {
    // The timer is created only on this branch, along with the document handlers, so needFill is
    // serviced only once the document service exists.
    if (ServiceManager.IsServiceLoaded(typeof(IDocumentService)))
    {
      IDocumentService documentService = ServiceManager.Documents;
      documentService.DocumentReloaded += this.FillQueries;
      documentService.DocumentSaved += this.FillQueries;
      documentService.DocumentActivated += this.FillQueries;
      this.timer = new System.Windows.Forms.Timer();
      this.timer.Interval = 1000;
      this.timer.Tick += FillQueries;
      this.timer.Start();
    }
    else
      ServiceManager.ServiceCreated += new ServiceCreatedEventHandler(ServiceManager_ServiceCreated);
  }

  /// <summary>
  /// Runs SubscribeToEvents when a service whose type GUID matches IProjectService is created. If
  /// the document service is still not loaded, SubscribeToEvents adds this handler again before the
  /// removal below, so one subscription remains and the wait continues.
  /// </summary>
  private void ServiceManager_ServiceCreated(Guid serviceType, object service)
  {
    if (serviceType == typeof(IProjectService).GUID)
    {
      SubscribeToEvents();
      ServiceManager.ServiceCreated -= new ServiceCreatedEventHandler(ServiceManager_ServiceCreated);
    }
  }

  protected override void WndProc(ref Message m)
  {
    if (m.Msg == WM_PAINT)
    {
      Rectangle rtUpdate = Rectangle.Empty;
      // Painting runs only when there is an update region; otherwise the message goes to the base
      // WndProc.
      if (UnsafeNativeMethods.GetUpdateRect(this.Handle, ref rtUpdate, 0) != 0)
      {
        NativeMethods.PAINTSTRUCT ps = new NativeMethods.PAINTSTRUCT();
        IntPtr dc = UnsafeNativeMethods.BeginPaint(this.Handle, ref ps);

        if (dc != IntPtr.Zero)
        {
          Graphics graphics = Graphics.FromHdc(dc);
          // Frame must be assigned before the control first paints; it fills the whole client
          // area, and BeginPaint/EndPaint validate the region.
          this.frame.DrawBackground(this, graphics, new Rectangle(Point.Empty, this.Size), Point.Empty);
          graphics.Dispose();
        }

        UnsafeNativeMethods.EndPaint(this.Handle, ref ps);
        m.Result = new IntPtr(0);
        return;
      }
    }
    else if (m.Msg == WM_ERASEBKGND)
    {
      // Erasing is skipped because the WM_PAINT branch paints the full background itself.
      m.Result = new IntPtr(0);
      return;
    }

    base.WndProc(ref m);
  }

  private void CreateControls()
  {
    this.listQueries = new ActionListBox();
    this.listActions = new ActionListBox();

    this.SuspendLayout();
    // 
    // lbxQueries
    // 
    this.listQueries.Name = "lbxQueries";
    this.listQueries.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.listQueries.ItemHeight = 16;
    this.listQueries.IntegralHeight = false;
    this.listQueries.Location = new System.Drawing.Point(0, 0);
    // The query list starts 1px tall and is anchored on all sides, so it takes its height from the
    // control's size.
    this.listQueries.Size = new System.Drawing.Size(190, 1);
    this.listQueries.BackColor = System.Drawing.Color.White;
    this.listQueries.Anchor =
      ((AnchorStyles.Top | AnchorStyles.Bottom)
      | AnchorStyles.Left)
      | AnchorStyles.Right;
    this.listQueries.SetStatusTextEnabled(true);
    this.listQueries.TabIndex = 0;
    this.listQueries.SetSelectionBackgroundDrawn(true);
    // A click opens the recent file, the status text shows the full path, and the owner-draw
    // handler paints the frame background under each item.
    this.listQueries.AddItemClickHandler(new ItemInvokeHandler(this.OpenFileByKey));
    this.listQueries.AddStatusTextHandler(new ItemTextHandler(this.DrawItem));
    this.listQueries.AddOwnerDrawHandler(new ItemDrawHandler(this.listQueries_BeforeDrawItem));
    // 
    // listActions
    // 
    this.listActions.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
    this.listActions.Name = "lbActions";
    this.listActions.Location = new System.Drawing.Point(0, 4);
    this.listActions.Size = new System.Drawing.Size(190, 52);
    this.listActions.TabIndex = 1;
    this.listActions.AddItemClickHandler(new ItemInvokeHandler(this.listActions_OnKeyDown));
    this.listActions.AddOwnerDrawHandler(new ItemDrawHandler(this.listActions_BeforeDrawItem));
    this.listActions.SetActionEnabled(true);
    this.listActions.SetClickable(true);
    this.listActions.IntegralHeight = false;
    this.listActions.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.listActions.SetTextColor(System.Drawing.Color.FromArgb(82, 127, 189));
    // 
    // RecentQueriesControl
    // 
    this.Name = "RecentQueriesControl";
    this.BackColor = System.Drawing.Color.White;
    this.Size = new System.Drawing.Size(190, 23);
    this.TabStop = false;
    this.Controls.Add(this.listQueries);
    this.Controls.Add(this.listActions);

    this.ResumeLayout(false);
  }

  /// <summary>
  /// Fills at once when the control can take focus; otherwise it marks the fill as pending for the
  /// timer.
  /// </summary>
  private void FillQueries(IDocument document)
  {
    if (this.CanFocus)
      Fill();
    else
      this.needFill = true;
  }

  /// <summary>
  /// Handler for the document events that also pass an old file path; the path is ignored.
  /// </summary>
  private void FillQueries(IDocument document, string oldFilePath)
  {
    FillQueries(document);
  }

  /// <summary>
  /// Timer tick handler, which fills only when a fill is pending and the control can take focus.
  /// </summary>
  private void FillQueries(object sender, EventArgs e)
  {
    if (this.CanFocus && this.needFill)
      Fill();
  }

  /// <summary>
  /// The frame paints the item background, and doNotDrawBackground stops the list from painting its
  /// own; the method returns true only when there is no item (index below 0).
  /// </summary>
  private bool listQueries_BeforeDrawItem(ActionListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground)
  {
    this.frame.DrawBackground(listBox, e.Graphics, e.Bounds, Point.Empty);

    doNotDrawBackground = true;
    return (e.Index < 0);
  }

  /// <summary>
  /// Runs the Standard Open command only when the clicked action is the open-query item; it always
  /// returns true.
  /// </summary>
  private bool listActions_OnKeyDown(int index)
  {
    ActionItem item = this.listActions.Items[index] as ActionItem;

    if (item.GetCommand() == OpenQueryActionName)
      ServiceManager.Commands.InvokeCommand("Open", "Standard", null);
    
    return true;
  }

  private bool OpenFileByKey(int index)
  {
    // Only entries whose command was Visible at fill time are opened, and the list is then rebuilt
    // from the current recent-file commands.
    RecentQueryItem record = (RecentQueryItem)this.listQueries.Items[index];
    if (record.IsVisible())    
    {
      ServiceManager.Commands.InvokeCommand(record.GetCommandName(), "Standard", null);
      this.Fill();
    }
    return true;
  }

  private void DrawItem(int index, ref string text)
  {
    // The status text is the full path, while the item's ToString gives only the file name.
    text = ((RecentQueryItem)this.listQueries.Items[index]).GetFilePath();
  }

  private bool listActions_BeforeDrawItem(ActionListBox listBox, DrawItemEventArgs e, ref bool doNotDrawBackground)
  {
    this.frame.DrawBackground(listBox, e.Graphics, e.Bounds, Point.Empty);

    doNotDrawBackground = true;
    return (e.Index < 0);
  }

  #region Aux.class
  /// <summary>
  /// Holds a recent-file command name, its full path and its visible flag; for example, a path of
  /// C:\q\a.sql displays as "a.sql".
  /// </summary>
  class RecentQueryItem
  {
    string nameWithoutExt;
    string text;
    bool enabled;
    string name;


    public RecentQueryItem(string name, string text, bool enabled)
    {
      this.name = name;
      this.enabled = enabled;
      this.text = text; 
      this.nameWithoutExt = Path.GetFileName(text);
    }

    public string GetCommandName()
    {
      return name;
    }

    public string GetFilePath()
    {
      return text;
    }

    public bool IsVisible()
    {
      return enabled;
    }

    public override string ToString()
    {
      return nameWithoutExt;
    }
  }
  #endregion
}
