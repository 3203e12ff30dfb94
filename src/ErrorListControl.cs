/*
 * Shows the entries of the shared error list service in a grid inside a tool window, with a
 * toolbar of counts and filters and a context menu. The constructor builds an eight-column
 * DataTable in ErrorColumn order and binds it to the grid. It subscribes to the service's add,
 * change and remove events and loads the errors already present. Additions are batched:
 * LockBeginLoad opens one BeginLoadData, and a one-shot 100 ms timer closes it and refreshes the
 * counts. Removals are queued by row index and handled in one posted DoIt pass that deletes rows,
 * renumbers the rest and rewrites the parsedErrors map. Column widths and the word-wrap choice are
 * kept under the current user's registry key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Win32;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.LookAndFeel;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;

/// <summary>
/// Error list control.
/// </summary>
internal class ErrorListControl : ToolWindowControl, IClipboardUser
{
  /// <summary>
  /// Column width registry key.
  /// </summary>
  private const string KeyColumnsWidth = "Columns width";
  /// <summary>
  /// Word wrap registry key.
  /// </summary>
  private const string KeyWordWrap = "Word Wrap";
  /// <summary>
  /// 'Category' string constant.
  /// </summary>
  private const string szTypeColumnName = "Category";
  private const int symbolsLimit = 26;

  /// <summary>
  /// Error filter string constant.
  /// </summary>
  private static readonly string ErrorFilterString;
  /// <summary>
  /// Warning filter string constant.
  /// </summary>
  private static readonly string WarningFilterString;
  /// <summary>
  /// Info filter string constant.
  /// </summary>
  private static readonly string InfoFilterString;
  /// <summary>
  /// No filter string constant.
  /// </summary>
  private static readonly string NoFilterString;

  /// <summary>
  /// Errors number end of parsing.
  /// </summary>
  private int errorsNum = 0;

  /// <summary>
  /// Warnings number end of parsing.
  /// </summary>
  private int warningsNum = 0;

  /// <summary>
  /// Messages number end of parsing.
  /// </summary>
  private int messagesNum = 0;

  /// <summary>
  /// Timer, which perform updating labels 'errors', 'background'.. after end of parsing.
  /// </summary>
  private System.Timers.Timer timerEndParse;
  private System.ComponentModel.IContainer components;
  private GridControl gridControl;
  /// <summary>
  /// Holds one row per shown error. Its column index equals the ErrorColumn value, and the hidden
  /// Error column keeps the IError object itself so rows can be found by reference.
  /// </summary>
  private DataTable table;
  private DataSet dataSet;
  private GridView gridView;
  /// <summary>
  /// These DataColumn objects are added to the table by CreateTable in ErrorColumn order.
  /// SetStrings gives the visible ones their names, and CreateTable names the Error and Category
  /// columns.
  /// </summary>
  private DataColumn colImageColumn;
  private DataColumn colNumberColumn;
  private DataColumn colDescriptionColumn;
  private DataColumn colLocationColumn;
  private DataColumn colLineColumn;
  private DataColumn colColumnColumn;
  private DataColumn colError;
  private DataColumn colType;
  /// <summary>
  /// Its items are attached to barManager and linked in CreateMenu. OnOpenMenu enables or disables
  /// them each time the menu opens.
  /// </summary>
  private PopupMenu contextMenu;
  private BarButtonItem miGotoError;
  private BarButtonItem miCopy;
  private BarCheckItem miWordWrap;
  private BarButtonItem miClear;
  private RepositoryItemMemoEdit memoEdit;
  private RepositoryItemTextEdit textEdit;
  private BarAndDockingController barAndDockingController;
  private BarDockControl barDockControlTop;
  private BarDockControl barDockControlBottom;
  private BarDockControl barDockControlLeft;
  private BarDockControl barDockControlRight;
  private Bar toolBar;
  private BarManager barManager;
  /// <summary>
  /// These three check buttons both show the per-category counts in their captions and act as
  /// filter toggles through OnFilterIndicatorClick.
  /// </summary>
  private BarButtonItem btnErrors;
  private BarButtonItem btnWarnings;
  private BarButtonItem btnMessages;
  /// <summary>
  /// These images are loaded once in the constructor, and FillRow puts one of them into each row's
  /// Image cell according to its category.
  /// </summary>
  private Image errorImage;
  private Image warningImage;
  private Image infoImage;
  static ErrorListControl()
  {
    // Yields an expression on the Category column. For example, if Warning's value were 2,
    // WarningFilterString would be "[Category] = 2".
    string str = "[{0}] = {1}";
    WarningFilterString = String.Format(str, szTypeColumnName, (byte)ErrorCategory.Warning);
    InfoFilterString = String.Format(str, szTypeColumnName, (byte)ErrorCategory.Info);
    // The error filter joins the SyntaxError and Error categories with OR, so both kinds show and
    // hide together under the Errors button.
    ErrorFilterString = String.Format(str, szTypeColumnName, (byte)ErrorCategory.SyntaxError) + " OR " + String.Format(str, szTypeColumnName, (byte)ErrorCategory.Error);
    // Used when no toolbar button is down, so the view keeps only rows whose Category is -1.
    NoFilterString = String.Format(str, szTypeColumnName, -1);
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="ErrorListControl"/> class.
  /// </summary>
  public ErrorListControl()
  {
    // Both collections must exist before the loop at the end of the constructor calls AddError and
    // before any service event arrives.
    parsedErrors = new Dictionary<IError, int>();
    addedRows = new List<int>();

    // The call order matters. CreateTable needs the DataColumn objects made here, and SetStrings
    // names the columns before InitGrid populates grid columns from them. ConstructTimer must
    // precede any AddError. CreateMenu reads registry settings that index grid columns and use
    // memoEdit, both made in InitGrid.
    InitializeComponent();
    CreateTable();
    SetStrings();
    ConstructTimer();
    InitGrid();
    CreateMenu();
    SetImagesEnabled();

    // These settings override the Office2003 look set in InitializeComponent with the current
    // window style.
    barAndDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(ServiceManager.Windows.Style);
    barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
    barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

    MiscUtils.SetToolWindowControlLayout(this, gridControl);

    // The style is registered under the name "memoWordWrap", which InitGrid assigns by name to the
    // Description column's cell appearance.
    ViewStyleEx memoWordWrapStyle = new ViewStyleEx(
      "memoWordWrap", string.Empty, WinUtils.FontTahoma, string.Empty, StyleOptions.UseWordWrap, true, true, false,
      DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Default, null, SystemColors.Window, SystemColors.WindowText,
      Color.Empty, LinearGradientMode.Horizontal);
    gridControl.Styles.AddReplace("memoWordWrap", memoWordWrapStyle);

    this.HelpKeyword = CommonHelpKeywords.ErrorList;

    // The same image-list indexes are used for the toolbar glyphs in SetImagesEnabled.
    errorImage = ServiceManager.Images.ImageList.Images[ServiceManager.Images.GetImageIndex(ImageId.Error)];
    warningImage = ServiceManager.Images.ImageList.Images[ServiceManager.Images.GetImageIndex(ImageId.Warning)];
    infoImage = ServiceManager.Images.ImageList.Images[ServiceManager.Images.GetImageIndex(ImageId.Info)];

    ErrorListService errorList = (ErrorListService)ServiceManager.ErrorList;

    // From here on the handlers keep the table in step with the service.
    errorList.ErrorAdded += new ErrorListEventHandler(Errors_OnErrorAdded);
    errorList.ErrorChanged += new ErrorListEventHandler(Errors_OnErrorChanged);
    errorList.ErrorRemoved += new ErrorListEventHandler(Errors_OnErrorRemoved);

    // Errors already in the service go through AddError, the same path as new ones, so the
    // counters, row numbers and map start consistent.
    for (int i = 0; i < errorList.Count; i++)
      AddError(errorList[i]);
  }

  /// <summary>
  /// Row index of each error in the table.
  /// </summary>
  private Dictionary<IError, int> parsedErrors;

  /// <summary>
  /// Indexes of rows pending removal.
  /// </summary>
  private List<int> addedRows;

  #region IsDisposed
  /// <summary>
  /// Cleans up all objects used by the control.
  /// </summary>
  /// <param name="disposing">true to release both managed and unmanaged resources; 
  /// false to release only unmanaged resources.</param>
  protected override void Dispose(bool disposing)
  {
    // Settings are saved before barManager is disposed, because SaveRegistrySettings reads
    // miWordWrap and the grid column widths.
    if (disposing)
    {
      SaveRegistrySettings();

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
  #endregion
  #region IClipboardUser Members
  /// <summary>
  /// Gets a value indicating whether copying is possible.
  /// </summary>
  public bool CanCopy
  {
    get
    {
      ColumnView view = null;
      // Copying is offered only while the grid itself is the active control; otherwise the result
      // is false even when rows exist.
      if (ActiveControl == gridControl)
        view = (ColumnView)gridControl.FocusedView;
      return (view != null) && (view.RowCount > 0);
    }
  }
  /// <summary>
  /// Gets a value indicating whether cutting is possible.
  /// </summary>
  public bool CanCut
  {
    get
    {
      return false;
    }
  }
  /// <summary>
  /// Gets a value indicating whether pasting is possible.
  /// </summary>
  public bool CanPaste
  {
    get
    {
      return false;
    }
  }
  /// <summary>
  /// Perform copying.
  /// </summary>
  public void Copy()
  {
    StringBuilder errorText = new StringBuilder();

    ColumnView view = (ColumnView)gridControl.FocusedView;
    // Starts at 1 to skip the Image column and walks every later grid column, including the hidden
    // Error and Category ones, joining their text with single spaces. A blank Line or Column cell
    // adds empty text, which leaves two spaces side by side.
    for (int i = 1; i < view.Columns.Count; i++)
    {
      errorText.Append(view.GetRowCellValue(view.FocusedRowHandle, view.Columns[i]).ToString());
      if (i != view.Columns.Count - 1)
        errorText.Append(" ");
    }

    MiscUtils.SetDataToClipboard(errorText.ToString(), true);
  }
  /// <summary>
  /// Perform cutting.
  /// </summary>
  public void Cut()
  {
  }
  /// <summary>
  /// Perform pasting.
  /// </summary>
  public void Paste()
  {
  }
  #endregion
  /// <summary>
  /// Adds error row to the list.
  /// </summary>
  /// <param name="error"></param>
  public void AddError(IError error)
  {
    // If a batch is already open, this does nothing, so a burst of additions shares one
    // BeginLoadData.
    LockBeginLoad();
    try
    {
      DataRow row = table.NewRow();

      FillRow(row, error);
      table.Rows.Add(row);
      
      // The new row is last in the table, so its index is Count - 1. Adding an error that is
      // already a key makes Dictionary.Add throw after the row has been added.
      parsedErrors.Add(error, table.Rows.Count - 1);

      // SyntaxError counts as an error, and any category other than Error, SyntaxError or Warning
      // is counted as a message.
      if (error.Category == ErrorCategory.Error || error.Category == ErrorCategory.SyntaxError)
        errorsNum++;
      else if (error.Category == ErrorCategory.Warning)
        warningsNum++;
      else
        messagesNum++;

      // Arms the one-shot timer; its handler ends the load batch and rewrites the button captions
      // once the burst is over.
      timerEndParse.Start();

      // Focused Row highlighting after operation with it
      gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
    }
    finally
    {
      // Once the timer is running, EndLoadData is left to TimerEndParseElapsed. The load is closed
      // here only when the timer never started, for example after an exception earlier in the try
      // block.
      if (!timerEndParse.Enabled)
        table.EndLoadData();
    }
  }
  /// <summary>
  /// Timer end parsing elapsed.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void TimerEndParseElapsed(object sender, System.Timers.ElapsedEventArgs e)
  {
    // The handler runs on the marshaling control's thread, set in ConstructTimer. Stopping last
    // leaves Enabled false, so the next LockBeginLoad opens a fresh batch.
    UpdateHeader();

    table.EndLoadData();

    timerEndParse.Stop();
  }
  /// <summary>
  /// Update header.
  /// </summary>
  private void UpdateHeader()
  {
    // Each resource caption has a placeholder for the count; with errorsNum = 3, the Errors button
    // shows the caption with 3 filled in.
    btnErrors.Caption = String.Format(ServicesRes.ErrorListControl_btnErrorsCaption, errorsNum);
    btnWarnings.Caption = String.Format(ServicesRes.ErrorListControl_btnWarningsCaption, warningsNum);
    btnMessages.Caption = String.Format(ServicesRes.ErrorListControl_btnMessagesCaption, messagesNum);
  }
  /// <summary>
  /// Prepare to LoadData.
  /// </summary>
  private void LockBeginLoad()
  {
    // While the timer runs, a batch is already open, and its single EndLoadData comes from
    // TimerEndParseElapsed.
    if (timerEndParse.Enabled)
      return;

    // Clearing the sort keeps the view in table order, which SelectError and UpdateLastRowColumn
    // rely on when they treat a table index as a view row.
    gridView.SortInfo.Clear();
    table.BeginLoadData();
  }
  /// <summary>
  /// Fill new added or changed row with error data; a changed row keeps its Number.
  /// </summary>
  /// <param name="row"></param>
  /// <param name="error"></param>
  private void FillRow(DataRow row, IError error)
  {
    // The image is chosen by the same category grouping that AddError uses for the counters.
    Image image;
    if (error.Category == ErrorCategory.Error || error.Category == ErrorCategory.SyntaxError)
      image = errorImage;
    else if (error.Category == ErrorCategory.Warning)
      image = warningImage;
    else
      image = infoImage;

    // A Line or Column of zero or less is stored as DBNull, so the cell shows blank.
    object line = DBNull.Value;
    if (error.Line > 0)
      line = error.Line.ToString();

    object column = DBNull.Value;
    if (error.Column > 0)
      column = error.Column.ToString();

    // PopulateColumns made one grid column per table column, so the grid column count equals the
    // table's and index i lines up with ErrorColumn.
    object[] rowValues = new object[gridView.Columns.Count];
    for (int i = 0; i < gridView.Columns.Count; i++)
    {
      if (i == (int)ErrorColumn.Image)
        rowValues[i] = image;
      else if (i == (int)ErrorColumn.Number)
        rowValues[i] = row.RowState == DataRowState.Detached ? table.Rows.Count + 1 : row[i];
      else if (i == (int)ErrorColumn.Description)
        rowValues[i] = error.Description;
      else if (i == (int)ErrorColumn.Location)
        rowValues[i] = error.Moniker;
      else if (i == (int)ErrorColumn.Line)
        rowValues[i] = line;
      else if (i == (int)ErrorColumn.Column)
        rowValues[i] = column;
      else if (i == (int)ErrorColumn.Error)
        rowValues[i] = error;
      else if (i == (int)ErrorColumn.Category)
        rowValues[i] = error.Category;
    }

    // Assigning ItemArray writes all cells in one step.
    row.ItemArray = rowValues;
  }
  /// <summary>
  /// Removes error row from the list.
  /// </summary>
  /// <param name="errorRow"></param>
  public void RemoveErrorAt(int errorRow)
  {
    // Each removal joins or opens a load batch and re-arms the timer, so the captions and
    // EndLoadData are settled later by TimerEndParseElapsed.
    LockBeginLoad();

    RemoveErrorListError(errorRow);

    timerEndParse.Start();
  }
  /// <summary>
  /// Refreshes the column value of the last row.
  /// </summary>
  public void UpdateLastRowColumn()
  {
    // Uses the view's last row index as a table index, which matches only while the view keeps
    // table order.
    int row = gridView.RowCount - 1;
    IError error = (IError)dataSet.Tables[0].Rows[row][(int)ErrorColumn.Error];
    if (error != null)
    {
      // Applies the same rule as FillRow: a column of zero or less shows blank.
      dataSet.Tables[0].Rows[gridView.RowCount - 1][(int)ErrorColumn.Column] = error.Column <= 0 ? DBNull.Value : (object)error.Column.ToString();
      gridView.RefreshRow(gridView.RowCount - 1);
    }
  }
  /// <summary>
  /// Select specific row in error list table.
  /// </summary>
  /// <param name="error"></param>
  public void SelectError(IError error)
  {
    // GetErrorListRow returns -1 for an error not in the table, and then nothing is selected.
    int row = GetErrorListRow(error);
    if (row < 0)
      return;

    // Focuses the row and leaves it as the only selected row.
    gridView.FocusedRowHandle = row;
    gridView.ClearSelection();
    gridView.SelectRow(row);
  }
  /// <summary>
  /// Before tool window is hidden save its settings to windows registry.
  /// </summary>
  /// <param name="e"></param>
  protected override void OnVisibleChanged(EventArgs e)
  {
    // Saving on hide keeps the settings even if the window is later closed without disposal.
    if (!Visible)
      SaveRegistrySettings();

    base.OnVisibleChanged(e);
  }

  /// <summary>
  /// Get current error.
  /// </summary>
  IError CurrentError
  {
    get
    {
      // Returns the focused row's error only when some row is selected; otherwise null, which
      // callers pass to NavigateToError as is.
      if (gridView.SelectedRowsCount > 0)
        return (IError)gridView.GetDataRow(gridView.FocusedRowHandle)[(int)ErrorColumn.Error];
      else
        return null;
    }
  }
  /// <summary>
  /// Get columns widths and state of the word wrap check box from the registry.
  /// </summary>
  private void GetRegistrySettings()
  {
    // The key sits under the shell's registry root. When it is absent, the defaults stay,
    // including word wrap on.
    RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Tool Windows\Error List");
    if (key != null)
    {
      string widths = (string)key.GetValue(KeyColumnsWidth);
      if (widths != null && widths != String.Empty)
      {
        // Widths are stored space-separated in column order, for example "16 16 260 180 50 50 75
        // 75". Extra values are ignored and missing ones leave the current widths. Convert.ToInt32
        // throws on a non-numeric entry.
        string[] values = widths.Split(' ');
        for (int i = 0; i < values.Length; i++)
        {
          if (i < this.gridView.Columns.Count)
            this.gridView.Columns[i].Width = Convert.ToInt32(values[i]);
          else
            break;
        }
      }

      // SaveRegistrySettings stores the flag as "True" or "False". Convert.ToBoolean on a missing
      // (null) value gives false.
      miWordWrap.Checked = Convert.ToBoolean((string)key.GetValue(KeyWordWrap));
      // Applies the loaded flag by swapping the Description editor, passing null because
      // OnWordWrap does not read its arguments.
      OnWordWrap(null, null);
    }
  }
  /// <summary>
  /// Save columns widths and state of the word wrap check box.
  /// </summary>
  private void SaveRegistrySettings()
  {
    string keyPath = ServiceManager.Shell.RegistryRoot + @"Tool Windows\Error List";

    RegistryKey key = null;
    try
    {
      // Any existing key is deleted with its subtree and recreated, so only the two values written
      // below remain.
      key = Registry.CurrentUser.OpenSubKey(keyPath);
      if (key != null)
      {
        key.Close();
        Registry.CurrentUser.DeleteSubKeyTree(keyPath);
      }
      key = Registry.CurrentUser.CreateSubKey(keyPath);

      // Builds the space-separated list that GetRegistrySettings splits back, covering every
      // column, the hidden ones included.
      string widths = "";
      for (int i = 0; i < gridView.Columns.Count; i++)
      {
        if (widths != "")
          widths += " ";
        widths += this.gridView.Columns[i].Width.ToString();
      }

      key.SetValue(KeyColumnsWidth, widths);
      // The bool is stored as its string form, which Convert.ToBoolean reads back. Any registry
      // failure in this block is swallowed, and the key is closed in finally.
      key.SetValue(KeyWordWrap, miWordWrap.Checked);
    }
    catch (Exception)
    {
    }
    finally
    {
      if (key != null)
        key.Close();
    }
  }
  /// <summary>
  /// Remove error from error list.
  /// </summary>
  /// <param name="row"></param>
  private void RemoveErrorListError(int row)
  {
    // The category is read before the row is removed so the matching counter can be lowered.
    DataRow currentRow = table.Rows[row];
    ErrorCategory category = (ErrorCategory)currentRow.ItemArray[(int)ErrorColumn.Category];

    // This is checked before removal, because afterwards the same handle points at the row that
    // moved up.
    bool removeFocused = gridView.FocusedRowHandle == row;

    if (category == ErrorCategory.Error || category == ErrorCategory.SyntaxError)
      errorsNum--;
    else if (category == ErrorCategory.Warning)
      warningsNum--;
    else if (category == ErrorCategory.Info)
      messagesNum--;

    table.Rows.RemoveAt(row);

    // Hides the focus highlight so the row that slides into the removed position does not look
    // focused; GridControl_MouseDown and AddError turn it back on.
    if (removeFocused)
      gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
  }
  /// <summary>
  /// Get error list row by error object.
  /// </summary>
  /// <param name="error"></param>
  private int GetErrorListRow(IError error)
  {
    // Scans backward and compares the stored object by reference with ==, returning -1 when none
    // matches.
    for (int i = table.Rows.Count - 1; i >= 0; i--)
    {
      if (table.Rows[i][(int)ErrorColumn.Error] == error)
        return i;
    }

    return -1;
  }
  #region InitializeComponent
  /// <summary>
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();

    gridControl = new DevExpress.XtraGrid.GridControl();
    gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
    barDockControlTop = new DevExpress.XtraBars.BarDockControl();
    barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
    barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
    barDockControlRight = new DevExpress.XtraBars.BarDockControl();
    table = new DataTable();
    colImageColumn = new DataColumn();
    colNumberColumn = new DataColumn();
    colDescriptionColumn = new DataColumn();
    colLocationColumn = new DataColumn();
    colLineColumn = new DataColumn();
    colColumnColumn = new DataColumn();
    colError = new DataColumn();
    colType = new DataColumn();

    dataSet = new DataSet();
    this.contextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
    this.miGotoError = new DevExpress.XtraBars.BarButtonItem();
    this.miCopy = new DevExpress.XtraBars.BarButtonItem();
    this.miWordWrap = new DevExpress.XtraBars.BarCheckItem();
    this.miClear = new DevExpress.XtraBars.BarButtonItem();
    this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
    this.barManager = new DevExpress.XtraBars.BarManager(this.components);
    this.toolBar = new DevExpress.XtraBars.Bar();
    this.btnErrors = new DevExpress.XtraBars.BarButtonItem();
    this.btnWarnings = new DevExpress.XtraBars.BarButtonItem();
    this.btnMessages = new DevExpress.XtraBars.BarButtonItem();
    ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.table)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
    this.SuspendLayout();
    // 
    // gridControl
    // 
    this.gridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.gridControl.LookAndFeel.Style = LookAndFeelStyle.Style3D;
    this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
    this.gridControl.MainView = this.gridView;
    this.gridControl.Name = "gridControl";
    this.gridControl.TabIndex = 0;
    this.gridControl.ViewCollection.AddRange(new BaseView[] {
          this.gridView});
    this.gridControl.DoubleClick += new System.EventHandler(this.GridControl_DoubleClick);
    this.gridControl.KeyDown += new KeyEventHandler(this.GridControl_KeyDown);
    this.gridControl.KeyUp += new KeyEventHandler (this.gridControl_KeyUp);
    this.gridControl.MouseDown += new MouseEventHandler(this.GridControl_MouseDown);
    this.gridControl.MouseUp += new MouseEventHandler(this.GridControl_MouseUp);
    // 
    // gridView
    // 
    this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
    this.gridView.Name = "gridView";
    this.gridView.GridControl = gridControl;
    this.gridView.OptionsBehavior.Editable = false;
    this.gridView.OptionsCustomization.AllowFilter = false;
    this.gridView.OptionsCustomization.AllowGroup = false;
    this.gridView.OptionsMenu.EnableColumnMenu = false;
    this.gridView.OptionsMenu.EnableFooterMenu = false;
    this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
    this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
    this.gridView.OptionsView.RowAutoHeight = true;
    this.gridView.OptionsView.ShowGroupPanel = false;
    this.gridView.OptionsView.ShowIndicator = false;
    this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
    // Printing Styles
    this.gridView.PrintStyles.AddReplace("Preview", new ViewStyle("Preview", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      true, true, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Center, null, Color.White, Color.DimGray));
    this.gridView.PrintStyles.AddReplace("GroupFooter", new ViewStyle("GroupFooter", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      true, false, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Top, null, Color.LightGray, Color.Black));
    this.gridView.PrintStyles.AddReplace("Row", new ViewStyle("Row", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      false, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Top, null, Color.White, Color.Black));
    this.gridView.PrintStyles.AddReplace("Lines", new ViewStyle("Lines", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      false, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Top, null, Color.DarkGray, Color.DarkGray));
    this.gridView.PrintStyles.AddReplace("FilterPanel", new ViewStyle("FilterPanel", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      true, true, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Center, null, Color.Gray, Color.White));
    this.gridView.PrintStyles.AddReplace("GroupRow", new ViewStyle("GroupRow", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      true, false, false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top, null, Color.Gainsboro, Color.Black));
    this.gridView.PrintStyles.AddReplace("HeaderPanel", new ViewStyle("HeaderPanel", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      true, false, false, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Top, null, Color.Silver, Color.Black));
    this.gridView.PrintStyles.AddReplace("FooterPanel", new ViewStyle("FooterPanel", "Grid",
      new System.Drawing.Font("Tahoma", 8.25F),
      "", StyleOptions.StyleEnabled | StyleOptions.UseBackColor | StyleOptions.UseDrawEndEllipsis | StyleOptions.UseDrawFocusRect | StyleOptions.UseFont | StyleOptions.UseForeColor | StyleOptions.UseHorzAlignment | StyleOptions.UseImage | StyleOptions.UseWordWrap | StyleOptions.UseVertAlignment,
      true, true, false, DevExpress.Utils.HorzAlignment.Far, DevExpress.Utils.VertAlignment.Top, null, Color.DarkGray, Color.Black));
    //
    // table
    //
    this.table.TableName = "Errors";
    this.colImageColumn.DataType = typeof(object);
    this.colNumberColumn.DataType = typeof(int);
    this.colLineColumn.DataType = typeof(int);
    this.colColumnColumn.DataType = typeof(int);
    this.colError.ColumnMapping = System.Data.MappingType.Element;
    this.colError.DataType = typeof(object);
    this.colType.ColumnMapping = System.Data.MappingType.Element;
    this.colType.DataType = typeof(int);
    this.dataSet.DataSetName = "ErrorsDataSet";
    this.dataSet.Tables.AddRange(new DataTable[] {
          this.table});
    // 
    // contextMenu
    // 
    this.contextMenu.Name = "contextMenu";
    this.contextMenu.Popup += new System.EventHandler(this.OnOpenMenu);
    // 
    // miGotoError
    // 
    this.miGotoError.Id = -1;
    this.miGotoError.Name = "miGotoError";
    this.miGotoError.ItemClick += new ItemClickEventHandler(this.GotoErrorListRow);
    // 
    // miCopy
    // 
    this.miCopy.Id = -1;
    this.miCopy.Name = "miCopy";
    this.miCopy.ItemClick += new ItemClickEventHandler(this.CopyErrorListMessage);
    // 
    // miWordWrap
    // 
    this.miWordWrap.Checked = true;
    this.miWordWrap.Id = -1;
    this.miWordWrap.Name = "miWordWrap";
    this.miWordWrap.ItemClick += new ItemClickEventHandler(this.OnWordWrap);
    // 
    // miClear
    // 
    this.miClear.Id = -1;
    this.miClear.Name = "miClear";
    this.miClear.ItemClick += new ItemClickEventHandler(this.OnClear);
    // 
    // barAndDockingController
    // 
    this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
    this.barAndDockingController.LookAndFeel.UseWindowsXPTheme = true;
    this.barAndDockingController.PaintStyleName = "Office2003";
    this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
    this.barAndDockingController.PropertiesBar.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
    this.barAndDockingController.PropertiesBar.ScaleIcons = false;
    // 
    // barManager
    // 
    this.barManager.AllowCustomization = false;
    this.barManager.AllowQuickCustomization = false;
    this.barManager.AllowShowToolbarsPopup = false;
    this.barManager.Bars.AddRange(new Bar[] {
          this.toolBar});
    this.barManager.Controller = this.barAndDockingController;
    this.barManager.DockControls.Add(this.barDockControlTop);
    this.barManager.DockControls.Add(this.barDockControlBottom);
    this.barManager.DockControls.Add(this.barDockControlLeft);
    this.barManager.DockControls.Add(this.barDockControlRight);
    this.barManager.Form = this;
    this.barManager.Items.AddRange(new BarItem[] {
          this.btnErrors,
          this.btnWarnings,
          this.btnMessages});
    this.barManager.MaxItemId = 5;
    // 
    // toolBar
    // 
    this.toolBar.BarName = "toolBar";
    this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
    this.toolBar.DockCol = 0;
    this.toolBar.DockRow = 0;
    this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
    this.toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
          new LinkPersistInfo(this.btnErrors, true),
          new LinkPersistInfo(this.btnWarnings, true),
          new LinkPersistInfo(this.btnMessages, true)});
    this.toolBar.OptionsBar.AllowQuickCustomization = false;
    this.toolBar.OptionsBar.DisableClose = true;
    this.toolBar.OptionsBar.DisableCustomization = true;
    this.toolBar.OptionsBar.DrawDragBorder = false;
    this.toolBar.OptionsBar.UseWholeRow = true;
    // 
    // btnErrors
    // 
    this.btnErrors.Id = -2;
    this.btnErrors.Name = "btnErrors";
    this.btnErrors.Manager = this.barManager;
    this.btnErrors.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.btnErrors.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
    this.btnErrors.ItemClick += new ItemClickEventHandler(this.OnFilterIndicatorClick);
    // 
    // btnWarnings
    // 
    this.btnWarnings.Id = 4;
    this.btnWarnings.Name = "btnWarnings";
    this.btnWarnings.Manager = this.barManager;
    this.btnWarnings.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.btnWarnings.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
    this.btnWarnings.ItemClick += new ItemClickEventHandler(this.OnFilterIndicatorClick);
    // 
    // btnMessages
    // 
    this.btnMessages.Id = -3;
    this.btnMessages.Name = "btnMessages";
    this.btnMessages.Manager = this.barManager;
    this.btnMessages.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.btnMessages.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
    this.btnMessages.ItemClick += new ItemClickEventHandler(this.OnFilterIndicatorClick);
    // 
    // ErrorListControl
    // 
    this.Controls.Add(this.barDockControlLeft);
    this.Controls.Add(this.barDockControlRight);
    this.Controls.Add(this.barDockControlTop);
    this.Controls.Add(this.gridControl);
    this.Controls.Add(this.barDockControlBottom);
    this.Name = "ErrorListControl";
    this.Size = new System.Drawing.Size(771, 570);
    ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.table)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
    this.ResumeLayout(false);
  }
  /// <summary>
  /// Captions keep their count placeholders, which InitGrid fills with the starting counts.
  /// </summary>
  private void SetStrings()
  {
    btnErrors.Caption = ServicesRes.ErrorListControl_btnErrorsCaption;
    btnWarnings.Caption = ServicesRes.ErrorListControl_btnWarningsCaption;
    btnMessages.Caption = ServicesRes.ErrorListControl_btnMessagesCaption;

    // These names become the grid column field names and headers when InitGrid calls
    // PopulateColumns.
    colNumberColumn.ColumnName = ServicesRes.ErrorListControl_colNumberColumnName;
    
    miClear.Caption = ServicesRes.ErrorListControl_miClearCaption;

    colImageColumn.ColumnName = ServicesRes.ErrorListControl_colImageColumnName;
    colDescriptionColumn.ColumnName = ServicesRes.ErrorListControl_colDescriptionColumnName;
    colLocationColumn.ColumnName = ServicesRes.ErrorListControl_colLocationColumnName;
    colLineColumn.ColumnName = ServicesRes.ErrorListControl_colLineColumnName;
    colColumnColumn.ColumnName = ServicesRes.ErrorListControl_colColumnColumnName;

    miGotoError.Caption = ServicesRes.ErrorListControl_miGotoErrorCaption;
    miCopy.Caption = ServicesRes.ErrorListControl_miCopyCaption;
    miWordWrap.Caption = ServicesRes.ErrorListControl_miWordWrapCaption;
  }
  /// <summary>
  /// All three buttons start down, which matches the unfiltered view where every category is shown.
  /// </summary>
  private void SetImagesEnabled()
  {
    this.barManager.Images = ServiceManager.Images.ImageList;
    btnErrors.ImageIndex = ServiceManager.Images.GetImageIndex(ImageId.Error);
    btnWarnings.ImageIndex = ServiceManager.Images.GetImageIndex(ImageId.Warning);
    btnMessages.ImageIndex = ServiceManager.Images.GetImageIndex(ImageId.Info);

    btnErrors.Down = true;
    btnWarnings.Down = true;
    btnMessages.Down = true;
  }
  /// <summary>
  /// Items must have barManager as their manager before they are linked. The true argument starts a
  /// new group before Copy and before Clear.
  /// </summary>
  private void CreateMenu()
  {
    this.contextMenu.Manager = this.barManager;
    this.miCopy.Manager = this.barManager;
    this.miCopy.ImageIndex = ServiceManager.Images.GetImageIndex(ImageId.Copy);
    this.miWordWrap.Manager = this.barManager;
    this.miClear.Manager = this.barManager;
    this.miGotoError.Manager = this.barManager;

    this.contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(this.miGotoError));
    this.contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(this.miCopy, true));
    this.contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(this.miWordWrap));
    this.contextMenu.LinksPersistInfo.Add(new LinkPersistInfo(this.miClear, true));

    // This runs after InitGrid, so the grid columns and memoEdit that GetRegistrySettings and
    // OnWordWrap use already exist.
    GetRegistrySettings();
  }
  private void InitGrid()
  {
    // In design mode the whole grid setup is skipped, including binding and column creation.
    if (!ServiceManager.DesignMode)
    {
      VisualStyle visualStyle = ServiceManager.Windows.Style;
      // IDE style puts the borderless grid flush under a 26-pixel toolbar, while Standard leaves a
      // 1-pixel margin around a bordered grid.
      if (visualStyle == VisualStyle.IDE)
      {
        gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        gridControl.Top = 26;
        gridControl.Left = 0;
        gridControl.Width = Width;
        gridControl.Height = Height - gridControl.Top;
      } 
      else if (visualStyle == VisualStyle.Standard)
      {
        gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
        gridControl.Top = 27;
        gridControl.Left = 1;
        gridControl.Width = Width - 2;
        gridControl.Height = Height - gridControl.Top - 1;
      }

      // Creates one grid column per table column in table order, so ErrorColumn values index grid
      // columns too.
      this.gridControl.DataSource = this.table;
      this.gridView.PopulateColumns(this.table);

      // The Category and Error columns stay in the view for filtering and lookup but are not
      // shown.
      gridView.Columns[(int)ErrorColumn.Category].VisibleIndex = -1;
      gridView.Columns[(int)ErrorColumn.Error].VisibleIndex = -1;

      gridView.Columns[(int)ErrorColumn.Image].Width = 16;
      gridView.Columns[(int)ErrorColumn.Number].Width = 16;
      gridView.Columns[(int)ErrorColumn.Description].Width = 260;
      gridView.Columns[(int)ErrorColumn.Location].Width = 180;
      gridView.Columns[(int)ErrorColumn.Line].Width = 50;
      gridView.Columns[(int)ErrorColumn.Column].Width = 50;

      gridView.Columns[(int)ErrorColumn.Image].OptionsColumn.AllowSize = false;
      gridView.Columns[(int)ErrorColumn.Image].OptionsColumn.FixedWidth = true;
      gridView.Columns[(int)ErrorColumn.Number].OptionsColumn.FixedWidth = true;


      // Cells cannot take focus and columns cannot be reordered, so grid column indexes stay equal
      // to ErrorColumn values.
      for (int i = 0; i < gridView.Columns.Count; i++)
      {
        gridView.Columns[i].OptionsColumn.AllowFocus = false;
        gridView.Columns[i].OptionsColumn.AllowMove = false;
      }

      RepositoryItemPictureEdit imageEdit = new RepositoryItemPictureEdit();
      gridView.Columns[(int)ErrorColumn.Image].Caption = string.Empty;
      gridView.Columns[(int)ErrorColumn.Number].Caption = string.Empty;
      gridView.Columns[(int)ErrorColumn.Image].ColumnEdit = imageEdit;
      imageEdit.CustomHeight = 16;
      imageEdit.SizeMode = PictureSizeMode.Clip;

      // memoEdit shows wrapped Description text, while textEdit shows it on one line; OnWordWrap
      // switches between them.
      memoEdit = new RepositoryItemMemoEdit();
      memoEdit.LinesCount = 0;

      textEdit = new RepositoryItemTextEdit();

      this.gridControl.RepositoryItems.AddRange(new RepositoryItem[] { memoEdit, textEdit });

      // The memo editor is the default, which matches miWordWrap starting checked.
      gridView.Columns[(int)ErrorColumn.Description].ColumnEdit = memoEdit;

      gridView.Columns[(int)ErrorColumn.Description].AppearanceCell.Name = "memoWordWrap";

      // Fills the caption placeholders with the counts, which are zero unless errors were already
      // added.
      btnErrors.Caption = string.Format(btnErrors.Caption, errorsNum);
      btnWarnings.Caption = string.Format(btnWarnings.Caption, warningsNum);
      btnMessages.Caption = string.Format(btnMessages.Caption, messagesNum);
    }
  }
  private void ConstructTimer()
  {
    this.timerEndParse = new System.Timers.Timer();
    ((System.ComponentModel.ISupportInitialize)(this.timerEndParse)).BeginInit();

    // The timer is one-shot with a 100 ms interval and starts stopped; AddError and RemoveErrorAt
    // arm it.
    this.timerEndParse.AutoReset = false;
    this.timerEndParse.Interval = 100;
    this.timerEndParse.Enabled = false;

    this.timerEndParse.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerEndParseElapsed);
    // Raises Elapsed on the marshaling control's thread, so the table and grid are touched from
    // that thread.
    this.timerEndParse.SynchronizingObject = ServiceManager.MarshalingControl;

    ((System.ComponentModel.ISupportInitialize)(this.timerEndParse)).EndInit();
  }
  private void CreateTable()
  {
    // The Category name must equal szTypeColumnName, since the filter strings refer to the column
    // by that name.
    colError.ColumnName = "Error";
    colType.ColumnName = "Category";

    // Adds each DataColumn at the index equal to its ErrorColumn value, so column i of the table
    // is (int)ErrorColumn i for all eight.
    const int allColumnNum = 8;
    for (int i = 0; i < allColumnNum; i++)
    {
      if (i == (int)ErrorColumn.Image)
        table.Columns.Add(colImageColumn);
      else if (i == (int)ErrorColumn.Number)
        table.Columns.Add(colNumberColumn);
      else if (i == (int)ErrorColumn.Description)
        table.Columns.Add(colDescriptionColumn);
      else if (i == (int)ErrorColumn.Location)
        table.Columns.Add(colLocationColumn);
      else if (i == (int)ErrorColumn.Line)
        table.Columns.Add(colLineColumn);
      else if (i == (int)ErrorColumn.Column)
        table.Columns.Add(colColumnColumn);
      else if (i == (int)ErrorColumn.Error)
        table.Columns.Add(colError);
      else if (i == (int)ErrorColumn.Category)
        table.Columns.Add(colType);
    }
  }
  #endregion

  #region Errors
  /// <summary>
  /// Occurs after error was added to ErrorList.
  /// </summary>
  /// <remarks>It is call directly after error was added.</remarks>
  void Errors_OnErrorAdded(object sender, ErrorListEventArgs e)
  {
    // Adding goes through the same batched path as the initial load in the constructor.
    AddError(e.Error);
  }
  /// <summary>
  /// Occurs after error was changed in ErrorList.
  /// </summary>
  /// <remarks>It is call directly after error was changed.</remarks>
  void Errors_OnErrorChanged(object sender, ErrorListEventArgs e)
  {
    // The row is refilled in place; being attached, it keeps its Number.
    int row = GetErrorListRow(e.Error);
    FillRow(table.Rows[row], e.Error);

    // Commits the pending row changes in the data set.
    dataSet.AcceptChanges();
  }
  /// <summary>
  /// Occurs after error was removed from ErrorList.
  /// </summary>
  /// <remarks>It is call directly after error was removed.</remarks>
  void Errors_OnErrorRemoved(object sender, ErrorListEventArgs e)
  {
    // The indexer throws if the error is not in the map. Only the row index is queued; the map
    // entry is removed later by DoIt.
    addedRows.Add(parsedErrors[e.Error]);

    {
      // Only the first queued removal posts DoIt. Removals arriving before it runs join the list
      // and are handled in the same pass.
      if (addedRows.Count == 1)
        ServiceManager.MarshalingControl.BeginInvoke(new ErrorsPendingHandler(DoIt));
    }
  }

  private delegate void ErrorsPendingHandler();
  private void DoIt()
  {
    // Sorting ascending lets the single forward scan meet the queued indexes in order.
    addedRows.Sort();

    table.BeginLoadData();
    
    gridControl.BeginUpdate();

    try
    {
      int removedIndex = 0;
      // Rows before the lowest queued index keep their position and number, so the scan starts
      // there.
      int currentIndex = addedRows[0];

      while (currentIndex < table.Rows.Count)
      {
        // Number still holds each row's 1-based position from before this pass, so queued index +
        // 1 picks out the rows to delete even after earlier deletions shift positions. Example
        // with rows numbered 1–5 and queue [1,3]: index 1 (Number 2) is removed, Number 3 is
        // renumbered 2, Number 4 is removed, and Number 5 becomes 3.
        if (removedIndex < addedRows.Count && (addedRows[removedIndex] + 1 == (int)table.Rows[currentIndex][(int)ErrorColumn.Number]))
        {
          // The map entry is dropped before the row goes, while the row's Error cell can still be
          // read.
          parsedErrors.Remove((IError)table.Rows[currentIndex][(int)ErrorColumn.Error]);

          // RemoveErrorAt lowers the counter and re-arms the timer. currentIndex stays the same
          // because the next row slides into it.
          RemoveErrorAt(currentIndex);

          removedIndex++;
        }
        else
        {
          // Renumbers a kept row to its new 1-based position and points its map entry at the new
          // index.
          table.Rows[currentIndex][(int)ErrorColumn.Number] = currentIndex + 1;

          parsedErrors[(IError)table.Rows[currentIndex][(int)ErrorColumn.Error]] = currentIndex;

          currentIndex++;
        }
      }
    }
    finally
    {
      // Clearing the queue last lets the next removal post a new DoIt.
      UpdateHeader();
      table.EndLoadData();

      gridControl.EndUpdate();

      addedRows.Clear();
    }
  }
  #endregion

  #region Event Handler

  /// <summary>
  /// Goto error line.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  void GridControl_DoubleClick(object sender, System.EventArgs e)
  {
    if (gridView.SelectedRowsCount > 0)
    {
      // Navigation happens only when the double-click landed in a row cell, not on a header or
      // empty space.
      GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
      if (hitInfo.InRowCell)
        ((ErrorListService)ServiceManager.ErrorList).NavigateToError(CurrentError);
    }
  }

  /// <summary>
  /// Goto error line by Return key.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  void GridControl_KeyDown(object sender, KeyEventArgs e)
  {
    if (gridView.SelectedRowsCount > 0)
    {
      if (e.KeyCode == Keys.Return)
        ((ErrorListService)ServiceManager.ErrorList).NavigateToError(CurrentError);
    }
  }

  /// <summary>
  /// EnableAppearanceFocusedRow = true;
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  void GridControl_MouseDown(object sender, MouseEventArgs e)
  {
    GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
    // Turns back on the focused-row highlight that RemoveErrorListError may have switched off, for
    // any hit whose row handle is not the value tested.
    if (hitInfo.RowHandle != -999999)
      gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
  }

  /// <summary>
  /// Show popup menu in case of clicking by right mouse button.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  void GridControl_MouseUp(object sender, MouseEventArgs e)
  {
    GridHitInfo hitInfo = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
    // The menu opens only on a right-button release over a row or over the empty area below the
    // rows.
    if (e.Button != MouseButtons.Right || (!hitInfo.InRow && hitInfo.HitTest != GridHitTest.EmptyRow))
      return;

    // The same menu is opened from the keyboard in gridControl_KeyUp.
    this.contextMenu.ShowPopup(Cursor.Position);
  }
  /// <summary>
  /// Copy error to clipboard.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void CopyErrorListMessage(object sender, ItemClickEventArgs e)
  {
    Copy();
  }
  /// <summary>
  /// Word wrap.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void OnWordWrap(object sender, ItemClickEventArgs e)
  {
    // Runs both from the menu and from GetRegistrySettings, where the arguments are null. The
    // Checked state has already changed when this runs.
    if (this.miWordWrap.Checked)
      gridView.Columns[(int)ErrorColumn.Description].ColumnEdit = memoEdit;
    else
      gridView.Columns[(int)ErrorColumn.Description].ColumnEdit = textEdit;

    // Forces the layout to be recalculated so auto row heights follow the new editor.
    gridControl.MainView.LayoutChanged();
  }
  /// <summary>
  /// Clear.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void OnClear(object sender, ItemClickEventArgs e)
  {
    // The view is held in update while the service clears, so it does not repaint for each change.
    gridControl.MainView.BeginUpdate();
    try
    {
      ServiceManager.ErrorList.Clear();
    }
    finally
    {
      gridControl.MainView.EndUpdate();
    }
  }
  /// <summary>
  /// Goto error.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  void GotoErrorListRow(object sender, ItemClickEventArgs e)
  {
    ((ErrorListService)ServiceManager.ErrorList).NavigateToError(CurrentError);
  }
  /// <summary>
  /// Choose popup menu items at opening.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void OnOpenMenu(object sender, System.EventArgs e)
  {
    // Enablement is recomputed on every popup: Copy needs a focused grid with rows, Go To needs a
    // selection, and Clear needs any row.
    miCopy.Enabled = CanCopy;
    miGotoError.Enabled = gridView.SelectedRowsCount > 0;
    miClear.Enabled = gridView.RowCount > 0;
  }
  /// <summary>
  /// Show popup menu in case of clicking by context menu button.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  void gridControl_KeyUp(object sender, KeyEventArgs e)
  {
    // The Apps key opens the menu at the grid's top-left corner in screen coordinates.
    if (e.KeyCode == Keys.Apps)
      this.contextMenu.ShowPopup(gridControl.PointToScreen(new Point(0, 0)));
    
  }

  /// <summary>
  /// Apply filter to view.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void OnFilterIndicatorClick(object sender, ItemClickEventArgs e)
  {
    // Builds an OR of the expressions for each button that is down. With Errors and Messages down,
    // the filter is ErrorFilterString + " OR " + InfoFilterString.
    string filterString = string.Empty;

    if (btnErrors.Down)
      filterString += ErrorFilterString;
    if (btnWarnings.Down)
    {
      filterString += (filterString == string.Empty) ? WarningFilterString : " OR " + WarningFilterString;
    }
    if (btnMessages.Down)
    {
      filterString += (filterString == string.Empty) ? InfoFilterString : " OR " + InfoFilterString;
    }

    // With no button down, NoFilterString is used instead of an empty filter.
    this.gridView.ActiveFilterString = (filterString == string.Empty) ? NoFilterString : filterString;
  }
  #endregion


  /// <summary>
  /// These values index both the table and the grid columns, so their order must stay in step with
  /// CreateTable, FillRow and the widths saved to the registry.
  /// </summary>
  private enum ErrorColumn
  {
    Image,
    Number,
    Description,
    Location,
    Line,
    Column,
    Error,
    Category
  }
}
