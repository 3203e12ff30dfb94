/*
 * Shows a large-object value from a grid cell as hex, plain text, RTF or an image, and can load it
 * from or save it to a file. The static UpdateLobViewer reads the focused grid cell, wraps it in
 * an ILobData and passes it to the hosted control through BeginEdit, or clears the control through
 * ClearView and EndEdit. BeginEdit loads at once when the control is on screen; otherwise it sets
 * loadPending, and OnPaint loads on the first paint whose clip region is not empty. LoadData
 * enables the mode buttons from the detected format and presses one. InitializeView then fills the
 * single editor or the image panel and records the active mode in btLastToggled. ApplyChanges
 * writes edited text or RTF back into the data before a mode switch or a save, and the lobViewer
 * flag hides the load, clear, cut and paste commands.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using System.IO;
using System.ComponentModel;

using Microsoft.Win32;

using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;

using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;

namespace Devart.SytaTor
{
	/// <summary>
	/// One editor instance serves the hex, text and RTF modes by switching its HexMode and RtfMode;
	/// images use a separate scrolling panel that is brought to the front over it.
	/// </summary>
	public class LobViewControl : ToolWindowControl, ITextSearchProvider
  {
    public bool ReadOnly
    {
      get { return hexEditor.ReadOnly; }
      set { hexEditor.ReadOnly = value; }
    }

    /// <summary>
    /// lobViewer selects the viewer variant. The editor comes from the text-editor service rather
    /// than from InitializeComponent, so its events are wired here.
    /// </summary>
    public LobViewControl(bool lobViewer)
    {
      int nTrace = Tracer.Enter("LobViewControl");

      this.lobViewer = lobViewer;
      InitializeComponent();
      LocalizeComponent();
      barManager.DockWindowTabFont = WinUtils.FontTahoma;
      Font = WinUtils.FontTahoma;
      bsSize.Caption = GlossaryRes.Empty;

      hexEditor = (IHexEditor)ServiceManager.TextEditors.CreateEditor("HexEditor");

      hexEditor.HexMode = true;
      ((Control)hexEditor).TabIndex = 0;
      ((Control)hexEditor).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      ((Control)hexEditor).TextChanged += new EventHandler(HandleTextChanged);
      ((Control)hexEditor).MouseUp += new MouseEventHandler(HandleMouseUp);
      ((Control)hexEditor).KeyUp += new KeyEventHandler(HandleKeyUp);
      Controls.Add((Control)hexEditor);

      InitializeDockControls();
      // The delegate is kept in a field so that the same instance can be added in BeginEdit and
      // removed in EndEdit.
      innerDataChanged = new EventHandler(HandleDataChanged);

      Tracer.Leave(nTrace);
    }

    /// <summary>
    /// Does nothing when the tool window is neither visible nor active, or when the grid has no
    /// handle, no data source, no column view or no focused column. Otherwise it picks the data
    /// source in this order: the column's LOB repository editor, a string or byte[] column, then
    /// the caller's handler.
    /// </summary>
    public static void UpdateLobViewer(GridControl dataGrid, LobColumnProcessHandler lobColumnProcessHandler)
    {
      IToolWindow lobWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId);
      if (!lobWindow.Visible && ServiceManager.Windows.ActiveWindow != lobWindow)
        return;

      if (dataGrid == null || !dataGrid.IsHandleCreated || dataGrid.DataSource == null)
        return;

      ColumnView view = dataGrid.FocusedView as ColumnView;
      if (view == null)
        return;

      GridColumn focusedColumn = view.FocusedColumn;
      if (focusedColumn == null)
        return;

      object lobValue = null;
      ILobData lobData = null;

      // Obtain data only once minimizing number of query executions by the nested datagrids
      object currentRow = focusedColumn.View.FocusedValue;

      if (focusedColumn.ColumnEdit is RepositoryItemBaseLobEdit)
      {
        // The LOB editor's DefaultLobData object is reused and re-initialized with the focused
        // value, not created anew.
        lobData = ((RepositoryItemBaseLobEdit)focusedColumn.ColumnEdit).DefaultLobData as ILobData;
        lobValue = view.FocusedValue;
      }
      else if (focusedColumn.ColumnType == typeof(string) || focusedColumn.ColumnType == typeof(byte[]))
      {
        lobValue = currentRow;
        // The constructor argument marks the wrapper as binary only for byte[] columns.
        lobData = new Lob(focusedColumn.ColumnType == typeof(byte[]));
      }
      else if (lobColumnProcessHandler != null)
      {
        // The handler fills both values: it returns the data object and sets lobValue through the
        // ref parameter.
        lobData = lobColumnProcessHandler(focusedColumn, ref lobValue);
      }

      // If either value is missing, the view is cleared and EndEdit detaches the change handler
      // and drops the old data.
      if (lobValue == null || lobData == null)
      {
        ((LobViewControl)lobWindow.HostedControl).ClearView();
        ((LobViewControl)lobWindow.HostedControl).EndEdit();
      }
      else
      {
        // Initialize must run before BeginEdit, because BeginEdit may call LoadData immediately.
        lobData.Initialize(lobValue);
        ((LobViewControl)lobWindow.HostedControl).BeginEdit(lobData);
      }
    }

    /// <summary>
    /// Subscribes to value changes only when the editor is writable, so the size caption follows
    /// external edits. When the control is not on screen, loading waits for OnPaint.
    /// </summary>
    public void BeginEdit(ILobData lobData)
    {
      this.lobData = lobData;
      if (lobData != null && !ReadOnly)
        lobData.ValueChanged += innerDataChanged;

      if (IsOnScreen)
        LoadData();
      else
        loadPending = true;
    }

    /// <summary>
    /// Unsubscribing checks ReadOnly at call time, so ReadOnly must have the same value here as in
    /// BeginEdit for the handler to be removed.
    /// </summary>
    public void EndEdit()
    {
      if (lobData != null && !ReadOnly)
        lobData.ValueChanged -= innerDataChanged;
      lobData = null;

      UpdateControlsState();
    }

    /// <summary>
    /// The preselected filter follows the last mode: image 1, text 2, RTF 3, and hex or no mode 4,
    /// the any-file filter.
    /// </summary>
    public void LoadFromFile()
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Filter = StringsRes.ImageFileFilter + "|" + StringsRes.PlainTextFileFilter + "|" +
        StringsRes.RichTextFileFilter + "|" + GlossaryRes.AnyFileFilter;
      if (btLastToggled == btImage)
        openFileDialog.FilterIndex = 1;
      else if (btLastToggled == btText)
        openFileDialog.FilterIndex = 2;
      else if (btLastToggled == btRtf)
        openFileDialog.FilterIndex = 3;
      else
        openFileDialog.FilterIndex = 4;
      openFileDialog.CheckFileExists = true;
      openFileDialog.RestoreDirectory = true;

      IWin32Window owner = null;
      // The viewer variant always uses the main window as the dialog owner. The editor variant
      // uses its parent form and falls back to the main window when that is null.
      if (!lobViewer)
        owner = ParentForm;
      if (owner == null)
        owner = ServiceManager.MainWindow;
      if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
      {
        // LobFormat.NotSet leaves the format to the data object; LoadData then re-detects it and
        // rebuilds the buttons and the view.
        lobData.Load(openFileDialog.FileName, LobFormat.NotSet);
        LoadData();
      }
    }

    /// <summary>
    /// The save path is chosen by the extension the user typed, not by the selected filter.
    /// Failures are shown as an error message and are not rethrown.
    /// </summary>
    public void SaveToFile()
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      int nFilterIndex = 0;
      saveFileDialog.Filter = GetFilters(ref nFilterIndex);
      saveFileDialog.FilterIndex = nFilterIndex;
      saveFileDialog.AddExtension = true;
      saveFileDialog.CheckFileExists = false;
      saveFileDialog.CheckPathExists = true;
      saveFileDialog.OverwritePrompt = true;
      saveFileDialog.RestoreDirectory = true;
      if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
      {
        // A name without an extension gives an empty string, which falls to the default raw binary
        // save.
        string extension = System.IO.Path.GetExtension(saveFileDialog.FileName);
        try
        {
          switch (extension.ToLower())
          {
            case ".bmp":
            case ".gif":
            case ".jpeg":
            case ".png":
            case ".ico":
              SaveImage(saveFileDialog.FileName, extension);
              break;
            case ".txt":
              lobData.Save(saveFileDialog.FileName, LobFormat.PlainText);
              break;
            case ".rtf":
              SaveRtf(saveFileDialog.FileName);
              break;
            default:
              lobData.Save(saveFileDialog.FileName, LobFormat.Binary);
              break;
          }
        }
        catch (Exception ex)
        {
          ServiceManager.Messages.ShowError(this, ex);
        }
      }
    }

    /// <summary>
    /// Sets the stored value to null before clearing the view. The caption and the buttons stay as
    /// they are until the next LoadData.
    /// </summary>
    public void ClearData()
    {
      lobData.Value = null;
      ClearView();
    }

    /// <summary>
    /// Writes back only in text or RTF mode, only after an edit, only with data present and only
    /// when the editor is not in hex mode. Resetting Modified keeps a second call from writing the
    /// same content again.
    /// </summary>
    public void ApplyChanges()
    {
      if ((btLastToggled == btRtf || btLastToggled == btText) && hexEditor.Modified && lobData != null && !hexEditor.HexMode)
      {
        lobData.Value = (btLastToggled == btRtf) ? hexEditor.Rtf : hexEditor.Text;
        hexEditor.Modified = false;
      }
    }

    /// <summary>
    /// In the editor variant, focus goes to the text editor unless image mode is active.
    /// </summary>
    public void UpdateFocus()
    {
      if (!lobViewer && btLastToggled != btImage)
        hexEditor.UpdateFocus();
    }

    /// <summary>
    /// Clears through SetData in hex mode and through Text otherwise. All four mode buttons are
    /// disabled until LoadData enables them again.
    /// </summary>
    public void ClearView()
    {
      if (btHex.Down) // Hex plain text.
        hexEditor.SetData(null);
      else // RTF and plain text.
        hexEditor.Text = String.Empty;
      pbImage.Image = null;

      btImage.Enabled = false;
      btRtf.Enabled = false;
      btText.Enabled = false;
      btHex.Enabled = false;
    }

    public string SearchFilter
    {
      set { }
    }

    public ITextSearchProvider GetSearchTarget()
    {
      return ((ITextSearchProvider)hexEditor).GetSearchTarget();
    }

    /// <summary>
    /// Returns null, so search gets no target beyond the editor.
    /// </summary>
    public ITextSearchProvider GetNextTarget()
    {
      return null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // EndEdit detaches the change handler before the bar components are disposed.
        EndEdit();

        if (lobData != null)
          lobData.Dispose();
        if (popupMenu != null)
        {
          popupMenu.Dispose();
          popupMenu = null;
        }

        if (barManager != null)
        {
          barManager.Dispose();
          barManager = null;
        }

        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The layout is set up only once, on the first time the control becomes visible, guarded by
    /// setLayout.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      if (!setLayout && Visible)
      { // Register margin on the control start
        setLayout = true;
        // When the shell's IdeType equals the checked string, the editor fills the control;
        // otherwise both panes are laid out by the tool-window helper.
        bool safeVersion = ServiceManager.Shell.IdeType == "VS";

        if (safeVersion)
          ((Control)hexEditor).Dock = DockStyle.Fill;
        else
          MiscUtils.SetToolWindowControlLayout(this, (Control)hexEditor);
        MiscUtils.SetToolWindowControlLayout(this, imageBox);

        if (!safeVersion)
        {
          // In the viewer variant, both panes are one pixel shorter in the non-matching shell.
          if (lobViewer)
          {
            ((Control)hexEditor).Height--;
            imageBox.Height--;
          }
        }
        else
        {
          // In the matching shell, the image panel is nudged by one pixel unless IdeVersion equals
          // the checked value.
          if (ServiceManager.Shell.IdeVersion != 1793)
          {
            if (lobViewer)
              imageBox.Top--;
            imageBox.Height++;
          }
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        // A non-empty clip means the control is actually being drawn, so the deferred load from
        // BeginEdit runs once here and the flag is cleared first.
        if (!e.Graphics.IsVisibleClipEmpty && loadPending)
        {
          loadPending = false;
          LoadData();
        }
      }
      catch (Exception ex)
      {
        // Load errors are routed to the exception service so that base painting still runs.
        ServiceManager.HandleException(this, ex);
      }
			base.OnPaint(e);
    }

		protected override void OnLoad(EventArgs e)
		{
			// The viewer variant hides load and clear, and its size caption in the status bar
			// keeps a border.
			btLoad.Visibility = lobViewer ? BarItemVisibility.Never : BarItemVisibility.Always;
			btClear.Visibility = lobViewer ? BarItemVisibility.Never : BarItemVisibility.Always;
			bsSize.Border = lobViewer ? DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

			base.OnLoad(e);
		}		

    /// <summary>
    /// ClearView disables all modes first. Detection then re-enables them, and one button is
    /// pressed in priority order: image, then text, then RTF, then hex.
    /// </summary>
    private void LoadData()
    {
      ClearView();
      UpdateControlsState();

      if (lobData == null)
      {
        bsSize.Caption = GlossaryRes.Empty;
      }
      else
      {
        // Empty data enables both text and RTF so content can be typed in. For example, 0 bytes
        // whose format is not an image presses Text.
        bool bEmpty = lobData.Size == 0;
        bsSize.Caption = lobData.Size.ToString(StringsRes.SizeFormat);

        btImage.Enabled = LobFormatDetector.IsImage(lobData.DetectedFormat);
        btRtf.Enabled = lobData.DetectedFormat == LobFormat.RtfText ? true : bEmpty;
        btText.Enabled = lobData.DetectedFormat == LobFormat.PlainText ? true : bEmpty;
        btHex.Enabled = true;

        // The four mode buttons share GroupIndex 1, so pressing one as Down releases the others
        // before InitializeView reads them.
        if (btImage.Enabled)
          btImage.Down = true;
        else if (btText.Enabled)
          btText.Down = true;
        else if (btRtf.Enabled)
          btRtf.Down = true;
        else
          btHex.Down = true;
        InitializeView();
      }
    }
    
    private void RefreshHexEditor()
    {
      // Turns off RTF mode only. A null data object sends a null array to SetData.
      hexEditor.RtfMode = false;
      byte[] bytedata = null;
      if (lobData != null)
        bytedata = (byte[])lobData.GetFormattedValue(LobFormat.Binary);
      hexEditor.SetData(bytedata);
    }

    private void RefreshTextEditor()
    {
      // A failed plain-text conversion leaves the editor empty instead of raising an error.
      try
      {
        hexEditor.RtfMode = false;
        hexEditor.Text = (lobData == null)
          ? String.Empty : (string)lobData.GetFormattedValue(LobFormat.PlainText);
      }
      catch (Exception)
      {
        hexEditor.Text = String.Empty;
      }
    }

    private void RefreshRtfEditor()
    {
      // With no data, this returns before the editor modes are changed.
      if (lobData == null)
        return;
      hexEditor.HexMode = false;
      hexEditor.RtfMode = true;

      try
      {
				hexEditor.Rtf = (string)lobData.GetFormattedValue(LobFormat.RtfText);
      }
      catch (ArgumentException)
      { // the text does not contain legal RTF
        hexEditor.Text = String.Empty;
      }
    }

    /// <summary>
    /// In the editor variant, cast and argument failures from the conversion show a message; any
    /// other failure just gives no image.
    /// </summary>
    private void RefreshImage()
    {
      Image image = null;
      try
      {
        if (lobData != null)
          image = (Image)lobData.GetFormattedValue(LobFormat.Image);
      }
      catch (InvalidCastException)
      {
        if (!lobViewer)
          ServiceManager.Messages.ShowMessage(this, ErrorsRes.ClobImage);
      }
      catch (ArgumentException)
      {
        if (!lobViewer)
          ServiceManager.Messages.ShowMessage(this, ErrorsRes.ClobImage);
      }
      catch (Exception)
      {
        image = null;
      }
      finally
      {
        // The picture box autosizes to the image, so its size sets the panel's scroll area. A null
        // image is assigned too, which clears the previous one.
        pbImage.Image = image;
        imageBox.AutoScrollMinSize = pbImage.Size;
      }
    }

    private void InitializeView()
    {
      // Only RTF mode allows rich paste; every other mode resets to text-only paste here.
      hexEditor.PasteTextOnly = true;

      SuspendLayout();
      try
      {
        if (btHex.Down)
        { // Hex plain text
          RefreshHexEditor();
          ((Control)hexEditor).BringToFront();
          btLastToggled = btHex;
        }
        else if (btText.Down)
        { // RTF or plain text.
          RefreshTextEditor();
          ((Control)hexEditor).BringToFront();
          btLastToggled = btText;
        }
        else if (btRtf.Down)
        { // RTF text
          RefreshRtfEditor();
          ((Control)hexEditor).BringToFront();
          hexEditor.PasteTextOnly = false;
          btLastToggled = btRtf;
        }
        else
        { // Image.
          hexEditor.Text = String.Empty;
          RefreshImage();
          if (!lobViewer || pbImage.Image != null)
          {
            imageBox.BringToFront();
            if (!lobViewer)
              imageBox.Focus();
          }
          else
          { // No image can be shown and no guessed format of Lob. Just show as plain text.
            btHex.Down = true;
            InitializeView();
          }
          btLastToggled = btImage;
        }
      }
      catch (OutOfMemoryException ex)
      {
        // On running out of memory, both the text and the RTF content are cleared before the error
        // is rethrown, wrapped in a DbToolsException.
        hexEditor.Text = hexEditor.Rtf = String.Empty;
        throw new DbToolsException(ErrorsRes.OutOfMemoryMessage, ex);
      }
      finally
      {
        ResumeLayout();
        // Filling the editor raises TextChanged, which sets Modified. Clearing it here keeps a
        // reload from being treated as a user edit by ApplyChanges.
        hexEditor.Modified = false;
      }
      UpdateFocus();
      
      // To free up the memory of PictureBox.Image.Dispose() method
      // which is called from <PictureBox.Image> property publick setter
      // in case the another value was set to the property.
      GC.Collect();
    }

    /// <summary>
    /// The control starts read-only, and the first InitializeView runs with hex pressed and no
    /// data, which empties the editor.
    /// </summary>
    private void InitializeDockControls()
    {
      imageBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      SuspendLayout();
      BackColor = SystemColors.ControlDark;
      ReadOnly = true;

      ResumeLayout();

      InitializeView();
      InitializeImageProperties();
      InitializeImageListProperties();
      popupMenu = new PopupMenu(barManager);
      // Cut and Paste appear in the context menu only in the editor variant; Copy is always
      // present.
      if (!lobViewer)
        popupMenu.AddItem(btCut);
      popupMenu.AddItem(btCopy);
      if (!lobViewer)
        popupMenu.AddItem(btPaste);
    }

    private void InitializeImageProperties()
    {
      barDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(ServiceManager.Windows.Style);
      barDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
	    barDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

      barDockingController.PropertiesBar.AllowLinkLighting = false;
      barDockingController.PropertiesBar.ScaleIcons = false;
    }

    private void InitializeImageListProperties()
    {
      barManager.Images = ServiceManager.Images.ImageList;

      btLoad.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.Load);
      btSave.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.Save);
      btClear.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.DeleteRow);
      btHex.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.DataType);
      btText.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.MemoText);
      btRtf.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.LobDataEditor);
      btImage.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.DataGridImage);
      btCut.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.Cut);
      btCopy.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.Copy);
      btPaste.ImageIndex = ServiceManager.Images.GetImageIndex(ImageType.Paste);
    }

    /// <summary>
    /// The menu items are enabled from the editor's current cut, copy and paste abilities each time
    /// the menu opens.
    /// </summary>
    private void ShowPopup(Point p)
    {
      btCut.Enabled = hexEditor.CanCut;
      btCopy.Enabled = hexEditor.CanCopy;
      btPaste.Enabled = hexEditor.CanPaste;
      popupMenu.ShowPopup(p);
    }
    
    /// <summary>
    /// Each filter is a description and pattern pair, and indexes count pairs from 1. Example with
    /// non-binary PNG data: Binary is 1 and PNG is 2; inserting Plain and Rich text at the front
    /// gives Plain 1, RTF 2, Binary 3, PNG 4.
    /// </summary>
    private string GetFilters(ref int filterIndex)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      int nBinaryIndex = -1;
      int nImageIndex = -1;
      int nPlainTextIndex = -1;
      int nRtfIndex = -1;

      sb.Append(StringsRes.BinaryFileFilter);
      nBinaryIndex = 1;

      // Only BMP, GIF, JPEG and PNG images add an image filter; any other image format leaves
      // nImageIndex at -1.
      if (pbImage.Image != null)
      {
        if (pbImage.Image.RawFormat.Equals(ImageFormat.Bmp))
        {
          sb.Append("|" + StringsRes.BitmapFileFilter);
          nImageIndex = 2;
        }
        else if (pbImage.Image.RawFormat.Equals(ImageFormat.Gif))
        {
          sb.Append("|GIF (*.gif)|*.gif");
          nImageIndex = 2;
        }
        else if (pbImage.Image.RawFormat.Equals(ImageFormat.Jpeg))
        {
          sb.Append("|JPEG (*.jpeg)|*.jpeg");
          nImageIndex = 2;
        }
        else if (pbImage.Image.RawFormat.Equals(ImageFormat.Png))
        {
          sb.Append("|PNG (*.png)|*.png");
          nImageIndex = 2;
        }
      }

      if (!lobData.Binary)
      {
        sb.Insert(0, StringsRes.RichTextFileFilter + "|");
        sb.Insert(0, StringsRes.PlainTextFileFilter + "|");
        nPlainTextIndex = 1;
        nRtfIndex = 2;
        nBinaryIndex += 2;
        if (nImageIndex != -1)
          nImageIndex += 2;
      }
      else
      {
        sb.AppendFormat("|{0}", StringsRes.PlainTextFileFilter);
        if (nImageIndex != -1) 
        {
          nPlainTextIndex = 3;
          nRtfIndex = 4;
        }
        else
        {
          nPlainTextIndex = 2;
          nRtfIndex = 3;
        }
      }

      if (btLastToggled == btHex)
        filterIndex = nBinaryIndex;
      else if (btLastToggled == btImage)
        filterIndex = nImageIndex;
      else if (btLastToggled == btText)
        filterIndex = nPlainTextIndex;
      else if (btLastToggled == btRtf)
        filterIndex = nRtfIndex;

      // A mode with no matching filter, such as image mode without a known image format, gives -1,
      // which is turned into 0.
      if (filterIndex == -1)
        filterIndex = 0;

      return sb.ToString();
    }

    /// <summary>
    /// Saves the editor's current content, not the stored value. Nothing is written when the editor
    /// is empty or in hex mode.
    /// </summary>
    private void SaveRtf(string filename)
    {
      if (hexEditor.Text == String.Empty || hexEditor.HexMode)
        return;

      hexEditor.SaveFile(filename);
    }

    /// <summary>
    /// Writes the raw stored bytes whatever the extension is; no image conversion takes place.
    /// </summary>
    private void SaveImage(string filename, string extension)
    {
      lobData.Save(filename, LobFormat.Binary);
    }

    /// <summary>
    /// In text and RTF modes, unsaved typed content also counts, even when the stored data is
    /// empty.
    /// </summary>
    private bool IsClearAvailable()
    {
      bool bData = lobData != null && lobData.Size > 0;
      if (btRtf.Down || btText.Down)
        return !hexEditor.IsEmpty || bData;
      return bData;
    }

    /// <summary>
    /// Save and Clear are always enabled or disabled together.
    /// </summary>
    private void UpdateControlsState()
    {
      btSave.Enabled = IsClearAvailable();
      btClear.Enabled = btSave.Enabled;
    }

    private DevExpress.XtraBars.PopupMenu popupMenu;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarDockControl barRightDockControl;
    private DevExpress.XtraBars.BarDockControl barBottomDockControl;
    private DevExpress.XtraBars.BarDockControl barLeftDockControl;
    private DevExpress.XtraBars.BarDockControl barTopDockControl;
    private DevExpress.XtraBars.BarAndDockingController barDockingController;
    private DevExpress.XtraBars.BarButtonItem btLoad;
    private DevExpress.XtraBars.BarButtonItem btSave;
    private DevExpress.XtraBars.BarButtonItem btClear;
    private DevExpress.XtraBars.BarButtonItem btHex;
    private DevExpress.XtraBars.BarButtonItem btText;
    private DevExpress.XtraBars.BarButtonItem btRtf;
    private DevExpress.XtraBars.BarButtonItem btImage;
    private DevExpress.XtraBars.BarButtonItem btCut;
    private DevExpress.XtraBars.BarButtonItem btCopy;
    private DevExpress.XtraBars.BarButtonItem btPaste;
    private DevExpress.XtraBars.BarStaticItem bsSize;
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraBars.Bar toolBar;
    private DevExpress.XtraBars.Bar statusBar;
    private System.Windows.Forms.PictureBox pbImage;
    private System.Windows.Forms.Panel imageBox;
    /// <summary>
    /// The one editor shared by the hex, text and RTF modes; it is created by the text-editor
    /// service in the constructor.
    /// </summary>
    private IHexEditor hexEditor;
    /// <summary>
    /// Set on the first visible change so that the layout adjustments run only once.
    /// </summary>
    private bool setLayout;
    /// <summary>
    /// True for the viewer variant, which hides loading and clearing and silences image errors.
    /// </summary>
    private bool lobViewer;
    private ILobData lobData;
    /// <summary>
    /// The mode last shown by InitializeView. ApplyChanges, the file filters and the focus logic
    /// all read it.
    /// </summary>
    private DevExpress.XtraBars.BarButtonItem btLastToggled;
    /// <summary>
    /// Set by BeginEdit while off screen; OnPaint consumes it.
    /// </summary>
    private bool loadPending;
    private EventHandler innerDataChanged;

    /// <summary>
    /// Initialize components.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();

      this.pbImage = new System.Windows.Forms.PictureBox();
      this.imageBox = new System.Windows.Forms.Panel();
      this.barManager = new DevExpress.XtraBars.BarManager();
      this.toolBar = new DevExpress.XtraBars.Bar();
      this.btLoad = new DevExpress.XtraBars.BarButtonItem();
      this.btSave = new DevExpress.XtraBars.BarButtonItem();
      this.btClear = new DevExpress.XtraBars.BarButtonItem();
      this.btHex = new DevExpress.XtraBars.BarButtonItem();
      this.btText = new DevExpress.XtraBars.BarButtonItem();
      this.btRtf = new DevExpress.XtraBars.BarButtonItem();
      this.btImage = new DevExpress.XtraBars.BarButtonItem();
      this.btCut = new DevExpress.XtraBars.BarButtonItem();
      this.btCopy = new DevExpress.XtraBars.BarButtonItem();
      this.btPaste = new DevExpress.XtraBars.BarButtonItem();
      this.statusBar = new DevExpress.XtraBars.Bar();
      this.barDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);

      this.barRightDockControl = new DevExpress.XtraBars.BarDockControl();
      this.barBottomDockControl = new DevExpress.XtraBars.BarDockControl();
      this.barLeftDockControl = new DevExpress.XtraBars.BarDockControl();
      this.barTopDockControl = new DevExpress.XtraBars.BarDockControl();
      this.bsSize = new DevExpress.XtraBars.BarStaticItem();

      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barDockingController)).BeginInit();
      this.SuspendLayout();
      this.imageBox.SuspendLayout();

      // 
      // pbImage
      // 
      this.pbImage.Name = "pbImage";
      this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pbImage.Size = new System.Drawing.Size(1, 1);
      this.pbImage.TabIndex = 0;
      this.pbImage.TabStop = false;
      // 
      // imageBox
      // 
      this.imageBox.BackColor = System.Drawing.SystemColors.Control;
      this.imageBox.Location = new System.Drawing.Point(8, 24);
      this.imageBox.Name = "imageBox";
      this.imageBox.Size = new System.Drawing.Size(640, 392);
      this.imageBox.Controls.AddRange(new System.Windows.Forms.Control[] { this.pbImage });
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.AllowMoveBarOnToolbar = false;
      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                    this.toolBar,
                                                                    this.statusBar});
      this.barManager.Controller = this.barDockingController;
      this.barManager.DockControls.Add(this.barRightDockControl);
      this.barManager.DockControls.Add(this.barBottomDockControl);
      this.barManager.DockControls.Add(this.barLeftDockControl);
      this.barManager.DockControls.Add(this.barTopDockControl);
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                         this.btLoad,
                                                                         this.btSave,
                                                                         this.btClear,
                                                                         this.btHex,
                                                                         this.btText,
                                                                         this.btRtf,
                                                                         this.btImage,
                                                                         this.btCut,
                                                                         this.btCopy,
                                                                         this.btPaste,
                                                                         this.bsSize});
      this.barManager.MaxItemId = 10;
      this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      this.barManager.ShowShortcutInScreenTips = false;
      this.barManager.StatusBar = this.statusBar;
      // 
      // toolBar
      // 
      this.toolBar.BarName = "LobEditorBar";
      this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.toolBar.DockCol = 0;
      this.toolBar.DockRow = 0;
      this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btLoad),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btSave),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btClear),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btHex, true),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btText),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btRtf),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.btImage)});
      this.toolBar.OptionsBar.AllowQuickCustomization = false;
      this.toolBar.OptionsBar.DrawDragBorder = false;
      this.toolBar.OptionsBar.UseWholeRow = true;
      this.toolBar.OptionsBar.DisableClose = true;
      this.toolBar.OptionsBar.DisableCustomization = true;
      // 
      // btLoad
      // 
      this.btLoad.Id = 0;
      this.btLoad.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Alt));
      this.btLoad.Name = "btLoad";
      this.btLoad.ItemClick += new ItemClickEventHandler(this.btLoad_ItemClick);
      // 
      // btSave
      // 
      this.btSave.Enabled = false;
      this.btSave.Id = 1;
      this.btSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Alt));
      this.btSave.Name = "btSave";
      this.btSave.ItemClick += new ItemClickEventHandler(this.btSave_ItemClick);
      // 
      // btClear
      // 
      this.btClear.Enabled = false;
      this.btClear.Id = 2;
      this.btClear.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Alt));
      this.btClear.Name = "btClear";
      this.btClear.ItemClick += new ItemClickEventHandler(this.btClear_ItemClick);
      // 
      // btHex
      // 
      this.btHex.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.btHex.Down = true;
      this.btHex.GroupIndex = 1;
      this.btHex.Id = 3;
      this.btHex.ItemShortcut = new DevExpress.XtraBars.BarShortcut((((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.ShiftKey) | System.Windows.Forms.Keys.Space) 
        | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.Control) | System.Windows.Forms.Keys.Alt));
      this.btHex.Name = "btHex";
      this.btHex.ItemClick += new ItemClickEventHandler(this.BarButtonItems_ItemClick);
      // 
      // btText
      // 
      this.btText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.btText.GroupIndex = 1;
      this.btText.Id = 4;
      this.btText.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.ShiftKey) | System.Windows.Forms.Keys.Space) 
        | System.Windows.Forms.Keys.Alt);
      this.btText.Name = "btText";
      this.btText.ItemClick += new ItemClickEventHandler(this.BarButtonItems_ItemClick);
      // 
      // btRtf
      // 
      this.btRtf.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.btRtf.GroupIndex = 1;
      this.btRtf.Id = 5;
      this.btRtf.ItemShortcut = new DevExpress.XtraBars.BarShortcut((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton) | System.Windows.Forms.Keys.ShiftKey) 
        | System.Windows.Forms.Keys.Space) | System.Windows.Forms.Keys.Alt);
      this.btRtf.Name = "btRtf";
      this.btRtf.ItemClick += new ItemClickEventHandler(this.BarButtonItems_ItemClick);
      // 
      // btImage
      // 
      this.btImage.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
      this.btImage.GroupIndex = 1;
      this.btImage.Id = 6;
      this.btImage.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys.MButton | System.Windows.Forms.Keys.ShiftKey) | System.Windows.Forms.Keys.Space) 
        | System.Windows.Forms.Keys.Alt);
      this.btImage.Name = "btImage";
      this.btImage.ItemClick += new ItemClickEventHandler(this.BarButtonItems_ItemClick);
      // 
      // btCut
      // 
      this.btCut.Id = 7;
      this.btCut.Name = "miCut";
      this.btCut.ItemClick += new ItemClickEventHandler(this.miCut_ItemClick);
      // 
      // btCopy
      // 
      this.btCopy.Id = 8;
      this.btCopy.Name = "miCopy";
      this.btCopy.ItemClick += new ItemClickEventHandler(this.miCopy_ItemClick);
      // 
      // btPaste
      // 
      this.btPaste.Id = 9;
      this.btPaste.Name = "miPaste";
      this.btPaste.ItemClick += new ItemClickEventHandler(this.miPaste_ItemClick);
      // 
      // statusBar
      // 
      this.statusBar.BarName = "statusBar";
      this.statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
      this.statusBar.DockCol = 0;
      this.statusBar.DockRow = 0;
      this.statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
      this.statusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																										new DevExpress.XtraBars.LinkPersistInfo(this.bsSize)});
      this.statusBar.OptionsBar.AllowQuickCustomization = false;
      this.statusBar.OptionsBar.DrawDragBorder = false;
      this.statusBar.OptionsBar.UseWholeRow = true;
      // 
      // bsSize
      // 
      this.bsSize.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
      this.bsSize.Id = 10;
      this.bsSize.Name = "lbSize";
      this.bsSize.TextAlignment = System.Drawing.StringAlignment.Near;
      // 
      // LobViewControl
      // 
      this.Controls.Add(this.imageBox);
      this.Controls.Add(this.barLeftDockControl);
      this.Controls.Add(this.barTopDockControl);
      this.Controls.Add(this.barBottomDockControl);
      this.Controls.Add(this.barRightDockControl);
 
      this.Name = "LobViewControl";
      this.Size = new System.Drawing.Size(656, 432);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barDockingController)).EndInit();
      this.imageBox.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private void LocalizeComponent() 
    {
      this.btLoad.Hint = ServicesRes.LobViewControl_btLoadHint;
      this.btSave.Hint = ServicesRes.LobViewControl_btSaveHint;
      this.btClear.Hint = ServicesRes.LobViewControl_btClearHint;
      this.btHex.Hint = ServicesRes.LobViewControl_btHexHint;
      this.btText.Hint = ServicesRes.LobViewControl_btTextHint;
      this.btRtf.Hint = ServicesRes.LobViewControl_btRtfHint;
      this.btImage.Hint = ServicesRes.LobViewControl_btImageHint;

      this.toolBar.Text = ServicesRes.LobViewControl_toolBarText;
      this.btLoad.Caption = ServicesRes.LobViewControl_btLoadCaption;
      this.btSave.Caption = ServicesRes.LobViewControl_btSaveCaption;
      this.btClear.Caption = ServicesRes.LobViewControl_btClearCaption;
      this.btHex.Caption = ServicesRes.LobViewControl_btHexCaption;
      this.btText.Caption = ServicesRes.LobViewControl_btTextCaption;
      this.btRtf.Caption = ServicesRes.LobViewControl_btRtfCaption;
      this.btImage.Caption = ServicesRes.LobViewControl_btImageCaption;
      this.btCut.Caption = ServicesRes.LobViewControl_miCutCaption;
      this.btCopy.Caption = ServicesRes.LobViewControl_miCopyCaption;
      this.btPaste.Caption = ServicesRes.LobViewControl_miPasteCaption;
      this.statusBar.Text = ServicesRes.LobViewControl_statusBarText;
    }

    /// <summary>
    /// ApplyChanges runs while btLastToggled still names the old mode, so edits are saved in that
    /// mode's format before the view is rebuilt for the new one.
    /// </summary>
    private void BarButtonItems_ItemClick(object sender, ItemClickEventArgs e)
    {
      ApplyChanges();
      InitializeView();
    }

    /// <summary>
    /// The size caption counts characters of the RTF markup or of the plain text, not bytes of the
    /// stored data.
    /// </summary>
    private void HandleTextChanged(object sender, EventArgs e)
    {
      hexEditor.Modified = true;
      UpdateControlsState();
      if (btRtf.Down && btRtf.Enabled)
        bsSize.Caption = hexEditor.Rtf.Length.ToString(StringsRes.SizeFormat);
      else if (btText.Down && btText.Enabled)
        bsSize.Caption = hexEditor.Text.Length.ToString(StringsRes.SizeFormat);
    }

    private void HandleMouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
        ShowPopup(Control.MousePosition);
    }

    private void HandleKeyUp(object sender, KeyEventArgs e)
    {
      // The Apps key opens the menu at the editor's caret, but not in image mode.
      if (btLastToggled != btImage && e.KeyCode == Keys.Apps)
        ShowPopup(((Control)hexEditor).PointToScreen(hexEditor.Position));
    }

    private void btLoad_ItemClick(object sender, ItemClickEventArgs e)
    {
      LoadFromFile();
    }

    private void btSave_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Pending edits are written into the data first, so the file gets the current content.
      ApplyChanges();
      SaveToFile();
    }

    private void btClear_ItemClick(object sender, ItemClickEventArgs e)
    {
      ClearData();
    }

    private void miCut_ItemClick(object sender, ItemClickEventArgs e)
    {
      hexEditor.Cut();
    }
    
    private void miCopy_ItemClick(object sender, ItemClickEventArgs e)
    {
      hexEditor.Copy();
    }
    
    private void miPaste_ItemClick(object sender, ItemClickEventArgs e)
    {
      hexEditor.Paste();
    }

    private void HandleDataChanged(object sender, EventArgs e)
    {
      // Raised only when the data was subscribed in writable mode, and it refreshes the size
      // caption from the stored data.
      bsSize.Caption = lobData.Size.ToString(StringsRes.SizeFormat);
    }
	}
}
