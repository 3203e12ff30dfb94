/*
 * Hosts a DevExpress grid that shows the DataSet produced by an asynchronous SQL executor, either
 * inside the application's data tool window or standalone inside a document, with toolbar and
 * context-menu commands for refresh, paging, cached updates, export, grid or card layout and
 * observer mode. A query starts in RunSql and its result arrives through ShowResultSet.
 * ShowResultSet rebinds the grid and hooks row and fetch events on every table, and fetch progress
 * is then tracked through Table_RowFetched, ProcessPendingEvents and the fetch timer. The busy
 * state is the union of several flags read by IsRefreshing, and nearly every command and button
 * state is gated on it. Column layout, filter and focus survive a rebind through the sequence
 * SaveViewState, rebind, RestoreViewState, which finishes with ResetViewState.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.Data;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;
using DevExpress.XtraGrid.Views.Base;
using DataGridView = Devart.SytaTor.DataGridView;
using OperationAbortedException = Devart.SytaTor.OperationAbortedException;

internal class DataViewControl : ToolWindowControl, IDataView, ITextSearchProvider
{
  #region Static

  /// <summary>
  /// Both tables are static, so they are shared by every instance. They are keyed by a
  /// provider-specific column type. The first maps it to string or byte[], the second to the
  /// TypeConverter that produces that type. ResetConverters fills them and ProcessLobColumn reads
  /// them. A type is added only once, and no shown code removes entries.
  /// </summary>
  private static Hashtable _typesToConvert = new Hashtable();
  private static Hashtable _converters = new Hashtable();

  #endregion

  private const double FIRST_SHOW_DELAY = 0.1; // in seconds
  private const double REPEAT_SHOW_DELAY = 10.0; // in seconds
  private const double CHECK_TIMER_INTERVAL = 1.0; // in seconds
  /// <summary>
  /// Sentinel handle stored in _focusedRowHandle and _groupRowHandle to mean that no focus or group
  /// was saved. RestoreViewState and UpdateSelection skip their work when they see it.
  /// NewItemRowHandle is compared with the focused row handle when Escape is pressed.
  /// </summary>
  private const int InvalidRowHandle = -999999;
  private const int NewItemRowHandle = -999998;

  private IContainer components = null;
  private DevExpress.XtraBars.BarButtonItem miLobView;
  private DevExpress.XtraBars.BarButtonItem miStartRefresh;
  private DevExpress.XtraBars.BarButtonItem miStopRefresh;
  private DevExpress.XtraBars.BarButtonItem miClear;
  private DevExpress.XtraBars.BarCheckItem miCachedUpdatesMode;
  private DevExpress.XtraBars.BarButtonItem miApplyChanges;
  private DevExpress.XtraBars.BarButtonItem miCancelChanges;
  private DevExpress.XtraBars.BarButtonItem miExportData;
  private DevExpress.XtraBars.BarCheckItem miPaginalMode;
  private DevExpress.XtraBars.BarCheckItem miAutoSearchMode;
  private DevExpress.XtraBars.BarButtonItem btStartRefresh;
  private DevExpress.XtraBars.BarButtonItem btStopRefresh;
  private DevExpress.XtraBars.BarButtonItem btClear;
  private DevExpress.XtraBars.BarCheckItem btAutoSearchMode;
  private DevExpress.XtraBars.BarCheckItem btCachedUpdatesMode;
  private DevExpress.XtraBars.BarButtonItem btApplyChanges;
  private DevExpress.XtraBars.BarButtonItem btCancelChanges;
  private DevExpress.XtraBars.BarButtonItem btExportData;
  private DevExpress.XtraBars.BarCheckItem btPaginalMode;
  private DevExpress.XtraBars.BarButtonItem btFirstPage;
  private DevExpress.XtraBars.BarButtonItem btPrevPage;
  private DevExpress.XtraBars.BarEditItem edPageLength;
  private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ceCounterPage;
  private DevExpress.XtraBars.BarButtonItem btNextPage;
  private DevExpress.XtraBars.BarButtonItem btLastPage;
  private DevExpress.XtraBars.BarCheckItem btObserverMode;
  private DevExpress.XtraBars.BarCheckItem miObserverMode;
  private DevExpress.XtraBars.BarButtonItem btGridView;
  private DevExpress.XtraBars.BarButtonItem miGridView;
  private DevExpress.XtraBars.BarButtonItem btCardView;
  private DevExpress.XtraBars.BarButtonItem miCardView;
  private DevExpress.XtraBars.BarButtonItem NewRow;
  private DevExpress.XtraBars.BarButtonItem DelRow;
  private DevExpress.XtraBars.BarButtonItem Print;
  private DevExpress.XtraBars.PopupMenu barAccessibleMenu = null;
  private DevExpress.XtraBars.BarManager mgrDataViewControl;
  private DevExpress.XtraBars.BarDockControl barDockControlTop;
  private DevExpress.XtraBars.BarDockControl barDockControlBottom;
  private DevExpress.XtraBars.BarDockControl barDockControlLeft;
  private DevExpress.XtraBars.BarDockControl barDockControlRight;
  private DevExpress.XtraBars.Bar barToolControl;
  private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
  private DataGridControl dataGrid;
  private DevExpress.XtraGrid.Scrolling.VCrkScrollBar edNavigatorVertBar = null;
  private DataGridHScroll dataGridHorzBar = null;
  private DataGridView dataGridView;
  private DataCardView dataCardView;
  private DevExpress.XtraBars.PopupMenu barPopupMenu;

  private IDataConnectionSupport _connectionSupport;
  /// <summary>
  /// The result currently bound to the grid. Every table in it is cast to IDbDataTable. With one
  /// table the DataSet is bound directly, and with several a DataTableNameList wraps it, which also
  /// makes the data read-only and turns paging off.
  /// </summary>
  private DataSet _dataSet;
  /// <summary>
  /// Set by an observer-mode selection change so that _showTable reloads even when the selected
  /// table is the one already shown.
  /// </summary>
  private bool _reloadTableRequested = false;
  private int _pageLength = 0;
  private bool _update;
  private bool _editMode;
  private bool _paginalMode;
  private bool _readOnly = false;
  private string _tableName = string.Empty;
  /// <summary>
  /// True in cached-updates mode once a row was changed or deleted after the last commit, discard
  /// or clear. Together with a modified focused row it makes HasPendingEdits report pending work.
  /// </summary>
  private bool _isCacheDataChenged;
  /// <summary>
  /// Set when the requested page offset differs from the executor's offset. ShowResultSet then
  /// drops the saved column layout instead of reapplying it, and clears the flag in its finally
  /// block.
  /// </summary>
  private bool _isRequery;
  private bool _isExecuting;
  private bool _isReading;
  /// <summary>
  /// Seconds of fetching counted so far and the timing mark of the last row, both kept by
  /// Table_RowFetched to decide when to pump messages and when to show the busy cursor.
  /// </summary>
  private double _fetchElapsed = 0d;
  private long _fetchTimingStart = 0L;
  private bool _isStarting;
  private bool _isRefreshing;
  /// <summary>
  /// True while ProcessPendingEvents pumps messages. A Dispose arriving then only sets
  /// _needDispose, and scroll-bar moves made then are held in _pendingScrollValue (-1 means none)
  /// until EndFetch replays them.
  /// </summary>
  private bool _isDoingEvents = false;
  private bool _needDispose = false;
  private int _pendingScrollValue = -1;
  /// <summary>
  /// The table tag of the last result that was shown or finished. AsyncOperationFailed puts it back
  /// into dataGrid.Tag so the caption keeps naming the last table that loaded.
  /// </summary>
  private object _lastTableTag = null;
  private Guid _provider = Guid.Empty;
  private bool _cellValueChanged;
  private bool _isLastPage = true;
  /// <summary>
  /// True until the end of the constructor. RunSql and _showTable return at once while it is set,
  /// so the option setters called during construction cannot start a query.
  /// </summary>
  private bool _initializing = true;
  private bool _integratedWithApp;
  private IToolWindow _dataWin;
  private IToolWindow _lobWin;
  private System.Windows.Forms.Timer _fetchTimer;
  private System.Windows.Forms.Timer _observerTimer;
  private System.Windows.Forms.Timer _lobViewerTimer;
  private bool _cardViewMode = false;
  private EventHandler _selectionChangedHandler;
  private ArrayList _columnStates = null;
  private int _focusedRowHandle;
  private int _groupRowHandle;
  private string _focusedColumnName = string.Empty;
  private bool _activeFilterEnabled = false;
  private NodeEventHandler _connectionNodeChangedHandler;
  private NodeEventHandler _connectionNodeDeletedHandler;
  private DocumentEventHandler _documentActivatedHandler;
  private FocusedColumnChangedEventHandler _focusedColumnChangedHandler;
  private FocusedRowChangedEventHandler _focusedRowChangedHandler;
  /// <summary>
  /// True when the executor was assigned from outside through the SqlExecutor setter. Only Done is
  /// hooked on such an executor, so ShowData and Failed are unhooked only from an executor this
  /// control created itself.
  /// </summary>
  private bool _sqlExecutorExternal = false;
  private IAsyncSqlOperation _sqlExecutor;
  private DataRowChangeEventHandler _rowChangedHandler;
  private DataRowChangeEventHandler _rowDeletedHandler;
  private EventHandler _rowFetchedHandler;
  private EventHandler _fetchFinishedHandler;
  private EventHandler _detailLoadingHandler;
  private EventHandler _detailLoadedHandler;
  /// <summary>
  /// A table that _showTable could not load because the control was not on screen. The next Paint
  /// loads it and then clears the field.
  /// </summary>
  private IDbTable _mustShowTable;
  private DevExpress.XtraGrid.Views.Card.CardCaptionCustomDrawEventHandler _cardCaptionCustomDrawHandler;
  private IDocument _document;

  public event EventHandler DataChanged;

  //Constructor
  public DataViewControl(bool integratedWithApp)
  {
    // The order matters here. Components must exist before _Translate and _timers touch them, and
    // the scroll bars must be found before the option setters run, because those setters already
    // read dataGrid.
    _integratedWithApp = integratedWithApp;
    HelpKeyword = CommonHelpKeywords.DataView;
    InitializeComponent();
    _Translate();
    _timers();

    // The grid's own scroll bars are found among its child controls. The vertical one is watched
    // so that scrolling during a fetch can be replayed, and the horizontal one is blocked during
    // fetches. The loop stops once both are found.
    foreach (Control ctrl in dataGrid.Controls)
    {
      if (ctrl is DevExpress.XtraGrid.Scrolling.VCrkScrollBar)
      {
        edNavigatorVertBar = (DevExpress.XtraGrid.Scrolling.VCrkScrollBar)ctrl;
        edNavigatorVertBar.ValueChanged += new EventHandler(edNavigatorVertBar_ValueChanged);
      }
      else if (ctrl is DataGridHScroll)
        dataGridHorzBar = (DataGridHScroll)ctrl;
      if (edNavigatorVertBar != null && dataGridHorzBar != null)
        break;
    }

    if (integratedWithApp)
      MiscUtils.SetToolWindowControlLayout(this, dataGrid);
    else
      dataGrid.Dock = DockStyle.Fill;

    _lobWin = ServiceManager.Windows.FindToolWindow(ConfigRes.LobWindowId);

    if (integratedWithApp)
    {
      barToolControl.Visible = true;

      // In the data tool window the current option keys are read. A standalone view reads the
      // "Default..." keys instead. The setters write options back only while barToolControl is
      // visible, which is set only in this branch, so a standalone view never persists its
      // changes.
      PaginalMode = (bool)ServiceManager.Options.GetValue("DataEditor", "PaginalMode");
      SetAutoSearchMode((bool)ServiceManager.Options.GetValue("DataEditor", "AutoSearchMode"));
      PageLength = (int)ServiceManager.Options.GetValue("DataEditor", "PageLength");

      // _editMode is stored inverted because ToggleCachedUpdates flips it. For example, a stored
      // CachedUpdatesMode of true gives false here and true after the toggle, which also syncs
      // both check items.
      _editMode = !(bool)ServiceManager.Options.GetValue("DataEditor", "CachedUpdatesMode");
      ToggleCachedUpdates();
      _cardViewMode = (bool)ServiceManager.Options.GetValue("DataEditor", "CardViewMode");
      // Passing a null sender makes ToggleObserverMode apply the stored observer setting without
      // flipping it.
      miObserverMode_CheckedChanged(null, null);
    }
    else
    {
      barToolControl.Visible = false;

      PaginalMode = (bool)ServiceManager.Options.GetValue("DataEditor", "DefaultPaginalMode");
      SetAutoSearchMode((bool)ServiceManager.Options.GetValue("DataEditor", "DefaultAutoSearchMode"));
      PageLength = (int)ServiceManager.Options.GetValue("DataEditor", "DefaultPageLength");

      _editMode = !(bool)ServiceManager.Options.GetValue("DataEditor", "DefaultCachedUpdates");
      _cardViewMode = (bool)ServiceManager.Options.GetValue("DataEditor", "DefaultCardViewMode");
      ToggleCachedUpdates();
    }

    // The grid and card buttons work as a pair, so exactly one of each pair is shown down,
    // matching _cardViewMode.
    btGridView.Down = miGridView.Down = !_cardViewMode;
    btCardView.Down = miCardView.Down = _cardViewMode;

    // Applies the layout before any data exists. With no DataSet the card view is used only when
    // card mode is on, and the columns are cleared.
    switchDataViewLayout(false);
    _SetControlState(this, null);

    _focusedColumnChangedHandler = new FocusedColumnChangedEventHandler(this.focusedColumnChangedHandler);
    _focusedRowChangedHandler = new FocusedRowChangedEventHandler(this.focusedRowChangedHandler);

    this._rowChangedHandler = new DataRowChangeEventHandler(Table_RowChanged);
    this._rowDeletedHandler = new DataRowChangeEventHandler(Table_RowDeleted);
    this._rowFetchedHandler = new EventHandler(Table_RowFetched);
    this._fetchFinishedHandler = new EventHandler(Table_FetchFinished);
    this._detailLoadingHandler = new EventHandler(DataGrid_Maximize);
    this._detailLoadedHandler = new EventHandler(DataGrid_Restore);

    this.dataGridView.Helper.BarManager = this.mgrDataViewControl;
    this.dataCardView.Helper.BarManager = this.mgrDataViewControl;
    barAndDockingController.PaintStyleName =
      ControlsHelper.GetDevExpressStyle(ServiceManager.Windows.Style);
    barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
    barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    mgrDataViewControl.Images = ServiceManager.Images.ImageList;

    // create own context menu
    barPopupMenu = new DevExpress.XtraBars.PopupMenu(mgrDataViewControl);
    // Captions and icons are filled before the links are added. The export item is then appended
    // to the toolbar and inserted into the popup just before its last link, which is the Print
    // item.
    _inflateMenuStrings();
    mgrDataViewControl.Items.Add(btExportData);
    this.barToolControl.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(btExportData));
    mgrDataViewControl.Items.Add(miExportData);
    barPopupMenu.LinksPersistInfo.Insert(barPopupMenu.LinksPersistInfo.Count - 1, new DevExpress.XtraBars.LinkPersistInfo(miExportData));

    // The same focus handlers are used again in dataWin_ViewRegistered for detail views, so the
    // LOB viewer timer reacts to focus changes in any view.
    this.dataGridView.FocusedColumnChanged += _focusedColumnChangedHandler;
    this.dataGridView.FocusedRowChanged += _focusedRowChangedHandler;
    this.dataGridView.GotFocus += new System.EventHandler(this.dataView_GotFocus);
    this.dataGridView.OptionsBehavior.Editable = false;
    this.dataGridView.OptionsDetail.AllowExpandEmptyDetails = true;
    this.dataGridView.MasterRowGetLevelDefaultView += new DevExpress.XtraGrid.Views.Grid.MasterRowGetLevelDefaultViewEventHandler(this.dataGridView_MasterRowGetLevelDefaultView);
    this.dataCardView.FocusedColumnChanged += _focusedColumnChangedHandler;
    this.dataCardView.FocusedRowChanged += _focusedRowChangedHandler;
    this.dataCardView.GotFocus += new System.EventHandler(this.dataView_GotFocus);
    this.dataCardView.OptionsBehavior.Editable = false;

    this._connectionNodeDeletedHandler = new NodeEventHandler(this.connectionHandler_NodeDeleted);
    this._connectionNodeChangedHandler = new NodeEventHandler(this.connectionHandler_NodeChanged);
    this._documentActivatedHandler = new DocumentEventHandler(DataWin_DocumentActivated);
    ServiceManager.Connections.NodeChanged += _connectionNodeChangedHandler;
    ServiceManager.Connections.NodeDeleted += _connectionNodeDeletedHandler;
    ServiceManager.Documents.DocumentActivated += _documentActivatedHandler;
    ServiceManager.Documents.DocumentClosing += new DocumentClosingEventHandler(this.DocumentClosing);

    if (integratedWithApp)
    {
      // Only the control inside the tool window binds the shared data window commands. A
      // standalone view relies on DataViewCommands and the document events instead.
      DataWindowCommands.BindTarget(this);
    }

    this.RegisterCommandHandlers("SelectAll", "Standard", new CommandHandler(this.SelectAll_Execute), new CommandHandler(this.SelectAll_Update));
    this.RegisterCommandHandlers("BestFit", "DataView", new CommandHandler(this.BestFit_Execute), new CommandHandler(this.BestFit_Update));

    this.dataGrid.EmbeddedNavigator.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.dataNavigator_ButtonClick);
    // Queries may start from here on. The card caption handler and OnMainViewChanged come after
    // this point.
    this._initializing = false;

    this._cardCaptionCustomDrawHandler = new DevExpress.XtraGrid.Views.Card.CardCaptionCustomDrawEventHandler(this.dataCardView_CustomDrawCardCaption);
    this.dataCardView.CustomDrawCardCaption += _cardCaptionCustomDrawHandler;
    this.dataGrid.OnMainViewChanged();
  }

  /// <summary>
  /// When Dispose arrives while ProcessPendingEvents is pumping messages, tearing down now would
  /// pull the grid out from under the running loop. Only _needDispose is set, and
  /// ProcessPendingEvents later posts DeferredDispose. Otherwise the handlers on global services
  /// are removed only when those services are still loaded, the running query is cancelled, and
  /// cached edits are discarded without asking.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (this._isDoingEvents)
      {
        this._needDispose = true;
        return;
      }
      if (ServiceManager.IsServiceLoaded(typeof(IDataConnectionService)))
      {
        ServiceManager.Connections.NodeChanged -= _connectionNodeChangedHandler;
        ServiceManager.Connections.NodeDeleted -= _connectionNodeDeletedHandler;
      }
      if (ServiceManager.IsServiceLoaded(typeof(IDocumentService)))
      {
        ServiceManager.Documents.DocumentActivated -= _documentActivatedHandler;
        ServiceManager.Documents.DocumentClosing -= new DocumentClosingEventHandler(this.DocumentClosing);
      }
      if (edNavigatorVertBar != null)
      {
        edNavigatorVertBar.ValueChanged -= new EventHandler(edNavigatorVertBar_ValueChanged);
        edNavigatorVertBar = null;
      }

      CancelRefresh();
      DiscardChanges();

      // With several tables the grid is bound to a DataTableNameList whose detail events were
      // hooked in CreateGrid. They are unhooked before the data source is cleared.
      DataTableNameList list = dataGrid.DataSource as DataTableNameList;
      if (list != null)
      {
        list.DetailListLoaded -= this._detailLoadedHandler;
        list.DetailListLoading -= this._detailLoadingHandler;
      }
      dataGrid.DataSource = null;

      // Detaching cancels fetches, closes the tables and releases the locked fetch connection. The
      // DoEvents that follows lets pending messages run while the DataSet is still referenced.
      if (_dataSet != null)
      {
        detachEventHandlersToTables(_dataSet);
        System.Windows.Forms.Application.DoEvents();
        _dataSet = null;
      }

      if (mgrDataViewControl != null)
      {
        mgrDataViewControl.Dispose();
        mgrDataViewControl = null;
      }

      if (barPopupMenu != null)
      {
        barPopupMenu.Dispose();
        barPopupMenu = null;
      }

      if (components != null)
      {
        components.Dispose();
        components = null;
      }

      if (barAccessibleMenu != null)
      {
        barAccessibleMenu.Dispose();
        barAccessibleMenu = null;
      }

      // Going through the setter unhooks this control's handlers from the executor before the
      // reference is dropped.
      SqlExecutor = null;

      if (components != null)
        components.Dispose();
    }

    base.Dispose(disposing);
  }

  void DeferredDispose(object sender, EventArgs e)
  {
    Dispose(true);
  }

  #region IDataView Members

  public override string ShortcutContext
  {
    get { return _integratedWithApp ? "DataWindow" : "DataView"; }
  }

  public bool IsAutoSearchEnabled()
  {
    return dataGridView.OptionsBehavior.AllowIncrementalSearch;
  }

  /// <summary>
  /// The incremental-search flag lives on the grid view. Both check items are synced to it, and the
  /// option is stored only for the tool-window instance.
  /// </summary>
  public void SetAutoSearchMode(bool value)
  {
    dataGridView.OptionsBehavior.AllowIncrementalSearch = value;
    miAutoSearchMode.Checked = value;
    btAutoSearchMode.Checked = value;
    if (barToolControl.Visible)
      ServiceManager.Options.SetValue("DataEditor", "AutoSearchMode", value);
  }

  public DevExpress.XtraGrid.GridControl GetGridControl()
  {
    return dataGrid;
  }

  public bool IsCachedUpdatesMode()
  {
    return _editMode;
  }

  public bool HasMultipleTables()
  {
    return _dataSet != null && _dataSet.Tables.Count > 1;
  }

  /// <summary>
  /// True only for a single-table result. Paging, refresh of the command text, fetch cancellation
  /// and page navigation all require it.
  /// </summary>
  private bool isLocalQuery
  {
    get
    {
      return _dataSet != null && _dataSet.Tables.Count == 1 && _dataSet.Tables[0] != null;
    }
  }

  /// <summary>
  /// Raised by the executor's ShowData and called directly by ViewData. When the new result has the
  /// same table count and each command text matches, and no requery happened, the saved column
  /// layout is kept. Any difference resets the view state and turns on best-fit. Exceptions go to
  /// the host's exception handler, and _isRefreshing stays true during the rebind so row events
  /// from loading are ignored.
  /// </summary>
  private void ShowResultSet(object sender, ShowDataEventArgs e)
  {
    if (IsDisposed || dataGrid == null)
      return;

    _isRefreshing = true;
    try
    {
      try
      {
        SaveViewState();
        dataGridView.EnableBestFitColumns = false;

        // A page move also counts as a requery. If the grid's page offset no longer matches the
        // executor's, the old layout is dropped.
        _isRequery = _isRequery || _sqlExecutor != null && dataGrid.CurrentPageOffset != _sqlExecutor.PageOffset;
        if (_dataSet != null && _dataSet.Tables.Count == e.DataSet.Tables.Count && !_isRequery)
        {
          for (int i = 0; i < e.DataSet.Tables.Count; i++)
          {
            if (((IDbDataTable)_dataSet.Tables[i]).SelectCommand.CommandText != ((IDbDataTable)e.DataSet.Tables[i]).SelectCommand.CommandText)
            {
              ResetViewState();
              dataGridView.EnableBestFitColumns = true;
              break;
            }
          }
        }
        else
        {
          ResetViewState();
          dataGridView.EnableBestFitColumns = true;
        }

        DataSet oldDataSet = _dataSet;
        _dataSet = e.DataSet;
        _lastTableTag = dataGrid.Tag;
        // A page counts as the last one when it came back short. For example, with a page length
        // of 100, a page of 37 rows sets _isLastPage and disables Next, while a page of exactly
        // 100 rows leaves Next enabled.
        _isLastPage = _paginalMode && isLocalQuery && ((DataTable)SingleTable).Rows.Count < _pageLength;

        dataGrid.BeginInit();
        try
        {
          // The old tables are unhooked and closed before the new ones are hooked, so events from
          // the previous result no longer reach this control.
          detachEventHandlersToTables(oldDataSet);
          foreach (IDbDataTable dt in e.DataSet.Tables)
          {
            dt.RowChanged += this._rowChangedHandler;
            dt.RowDeleted += this._rowDeletedHandler;
            dt.RowFetched += this._rowFetchedHandler;
            dt.FetchFinished += this._fetchFinishedHandler;

            // Only tables with command text follow the current cached-updates mode. A table
            // without a SELECT keeps its own setting.
            if (dt.SelectCommand.CommandText != String.Empty)
              dt.CachedUpdates = _editMode;
          }

          // The grid's page offset is copied from the executor so that the paging buttons and
          // NavigateTo use the offset that was actually fetched.
          if (_sqlExecutor != null)
            dataGrid.CurrentPageOffset = _sqlExecutor.PageOffset;

          CreateGrid();
          _SetReadOnly();
          switchDataViewLayout(false);
        }
        finally
        {
          // The flags are cleared even when the rebind throws. EndInit must come before
          // AdjustColumns and RestoreViewState, because those need the columns the grid builds at
          // EndInit.
          _isCacheDataChenged = false;
          _isRequery = false;
          dataGrid.EndInit();
          AdjustColumns();
          RestoreViewState();
        }
      }
      catch (Exception ex)
      {
        ServiceManager.HandleException(this, ex);
      }
    }
    finally
    {
      // _SetControlState runs after _isRefreshing is cleared so that buttons are enabled against
      // the final state.
      _isRefreshing = false;
      this._SetControlState(this, EventArgs.Empty);
    }
  }

  public void RefreshInBackground()
  {
    RunSql("", true);
  }

  public void RefreshSynchronously()
  {
    RunSql("", false);
  }

  public void RunSqlSynchronously(string sqlRequest)
  {
    RunSql(sqlRequest, false);
  }

  /// <summary>
  /// An empty sqlRequest means that the current result is run again, and it is ignored when there
  /// is no result. Pending edits are resolved first: in cached mode through ResolvePendingChanges,
  /// otherwise by asking about the modified focused row. If the user picks Cancel, CheckSaveChanges
  /// throws OperationAbortedException out of this method and nothing runs. A true compileOnly calls
  /// Invoke on the executor, and false calls Start.
  /// </summary>
  public void RunSql(string sqlRequest, bool compileOnly)
  {
    // This guard against re-entry covers construction, a start already in progress and any busy
    // state, including a running executor.
    if (_initializing || _isStarting || IsRefreshing || (sqlRequest == "" && (_dataSet == null || _dataSet.Tables.Count == 0)))
      return;

    _isStarting = true;
    try
    {
      if (_editMode)
        ResolvePendingChanges();
      else
      {
        if (((ColumnView)dataGrid.FocusedView).FocusedRowModified)
        {
          DialogResult conc = CheckSaveChanges();
          if (conc == DialogResult.Yes)
            HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.EndEdit);
          else if (conc == DialogResult.No)
            HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.CancelEdit);
        }
      }

      try
      {
        // A fetch still running for a single table holds a locked connection in "FetchConnection".
        // It is cancelled inside BeginInit and EndInit, with the view state saved and restored
        // around it so the grid keeps its layout.
        if (isLocalQuery)
        {
          IDbConnection conn = _dataSet.ExtendedProperties["FetchConnection"] as IDbConnection;
          if (conn != null)
          {
            SaveViewState();
            dataGrid.BeginInit();
            try
            {
              SingleTable.CancelFetch();
            }
            finally
            {
              dataGrid.EndInit();
              RestoreViewState();
            }
          }
        }
      }
      finally
      {
        // The fetch connection is released even when cancelling throws, so the connection support
        // does not keep it locked.
        releaseFetchConnection(_dataSet);
      }

      this._SetControlState(this, null);
      // Pumping messages can dispose the control, for example when its window closes, so disposal
      // is checked again before the executor is used.
      Application.DoEvents();

      if (IsDisposed || dataGrid == null)
        return;

      // Set SQL text
      string sql = sqlRequest;
      // Rebuilds the batch from the current tables. For example, tables with "SELECT a" and
      // "SELECT b" give "SELECT a;SELECT b;".
      if (sql == "")
      {
        foreach (IDbDataTable dt in _dataSet.Tables)
          sql += dt.SelectCommand.CommandText + ";";
      }

      SqlExecutor.Sql = sql;

      // Set request data properties
      if (_paginalMode)
      {
        // In paginal mode the grid's offset is sent to the executor. _isRequery records whether it
        // moved, so ShowResultSet knows whether to keep the layout.
        SqlExecutor.PageLength = _pageLength;
        _isRequery = SqlExecutor.PageOffset != dataGrid.CurrentPageOffset;
        SqlExecutor.PageOffset = dataGrid.CurrentPageOffset;
      }
      else
      {
        // Outside paginal mode paging is turned off and the executor's offset goes back to 0. A
        // non-zero old offset counts as a requery.
        SqlExecutor.PageLength = 0;
        _isRequery = SqlExecutor.PageOffset != 0;
        SqlExecutor.PageOffset = 0;
      }
      SqlExecutor.IsFragmentaryExecute = false;
    }
    finally
    {
      _isStarting = false;
    }

    // _isStarting is already cleared here, so IsRefreshing now reflects only the executor and
    // fetch flags.
    try
    {
      // Execute SQL
      if (compileOnly)
        SqlExecutor.Invoke();
      else
        SqlExecutor.Start();
      this._SetControlState(this, null);
    }
    catch (Exception ex)
    {
      // A failure to start is shown to the user instead of being thrown, and the executing flag is
      // cleared so the buttons do not stay disabled.
      _isExecuting = false;
      this._SetControlState(this, null);
      ServiceManager.Messages.ShowError(this, ex);
    }
  }

  /// <summary>
  /// Stops both stages: the executor when it has not finished, and the fetch of each table when
  /// rows are still being read.
  /// </summary>
  public void CancelRefresh()
  {
    if (_sqlExecutor != null && !_sqlExecutor.IsDone)
      _sqlExecutor.Cancel();

    if (_isReading && _dataSet != null)
      foreach (IDbDataTable dt in _dataSet.Tables)
        dt.CancelFetch();
  }

  public void SelectAllRows()
  {
    dataGrid.SelectAll();
  }

  /// <summary>
  /// Parses the requested page length and returns false when it is invalid. An empty string gives
  /// 0, which turns paging off in effect and moves the offset back to 0. "250" gives 250. Text that
  /// cannot be parsed, or "-5", throws inside and keeps the old length. A real change refreshes the
  /// data when CanRefresh allows it. In every case the bar editor shows the effective value again.
  /// </summary>
  public bool ApplyPageLength(object value)
  {
    int pageLength;
    bool result = true;
    try
    {
      if ((value is string && (string)value == String.Empty))
        pageLength = 0;
      else
      {
        pageLength = Convert.ToInt32(value);
        if (pageLength < 0)
          throw new FormatException();
      }
    }
    catch
    {
      pageLength = _pageLength;
      result = false;
    }

    if (_pageLength != pageLength)
    {
      _pageLength = pageLength;
      if (_pageLength == 0)
        dataGrid.CurrentPageOffset = 0;
      UpdatePagingButtons();
      if (CanRefresh())
        RefreshSynchronously();
    }
    if (_integratedWithApp)
      edPageLength.EditValue = _pageLength.ToString();
    if (barToolControl.Visible)
      ServiceManager.Options.SetValue("DataEditor", "PageLength", _pageLength);
    return result;
  }

  /// <summary>
  /// Card view draws only the focused card's caption with the focused-caption appearance, so the
  /// current record stands out.
  /// </summary>
  private void dataCardView_CustomDrawCardCaption(object sender, DevExpress.XtraGrid.Views.Card.CardCaptionCustomDrawEventArgs e)
  {
    DevExpress.XtraGrid.Views.Card.CardView view = sender as DevExpress.XtraGrid.Views.Card.CardView;
    if (e.RowHandle == view.FocusedRowHandle)
      ((DevExpress.XtraGrid.Views.Card.ViewInfo.CardInfo)e.CardInfo).CaptionInfo.PaintAppearance.Assign(view.PaintAppearance.FocusedCardCaption);
  }

  public string SearchFilter
  {
    set { }
  }

  public virtual ITextSearchProvider GetSearchTarget()
  {
    return this.dataGrid;
  }

  public ITextSearchProvider GetNextTarget()
  {
    return null;
  }

  public IDocument CurrentDocument
  {
    get { return _document; }
    set { _document = value; }
  }

  /// <summary>
  /// Gets a value indicating whether data is being loaded or a query is running.
  /// </summary>
  public bool IsRefreshing
  {
    // Locked on this instance. The control is busy while it rebinds, executes, reads rows or pumps
    // messages, or while an executor exists that has not finished. All command-state checks use
    // this.
    get
    {
      lock (this)
      {
        return _isRefreshing || _isExecuting || _isReading || _isDoingEvents
          || _sqlExecutor != null && !_sqlExecutor.IsDone;
      }
    }
  }

  /// <summary>
  /// Gets or sets the current page length.
  /// </summary>
  public int PageLength
  {
    get
    {
      lock (this)
      {
        return _pageLength;
      }
    }
    // ApplyPageLength does the parsing, the refresh and the option storage. After it, the
    // effective length is pushed to the tool-window bar editor, or else to the shared page-length
    // combo box that DataViewCommands exposes.
    set
    {
      lock (this)
      {
        if (_pageLength != value)
        {
          ApplyPageLength(value);
          string str = _pageLength.ToString();
          if (_integratedWithApp)
            edPageLength.EditValue = str;
          else if (DataViewCommands.PageLengthComboBox != null)
            DataViewCommands.PageLengthComboBox.Text = str;
        }
      }
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether paginal mode enabled or not.
  /// </summary>
  public bool PaginalMode
  {
    get
    {
      lock (this)
      {
        return _paginalMode;
      }
    }
    // A mode change always restarts at offset 0 and clears _isLastPage before the paging buttons
    // update. Turning paging on loads the first page through GoToFirstPage, and turning it off
    // runs a full refresh.
    set
    {
      lock (this)
      {
        if (_paginalMode != value)
        {
          _paginalMode = value;
          miPaginalMode.Checked = value;
          btPaginalMode.Checked = value;
          dataGrid.CurrentPageOffset = 0;
          _isLastPage = false;
          UpdatePagingButtons();
          if (CanRefresh())
          {
            if (value)
              GoToFirstPage();
            else
              RefreshSynchronously();
          }
          if (barToolControl.Visible)
            ServiceManager.Options.SetValue("DataEditor", "PaginalMode", value);
        }
      }
    }
  }

  public bool IsCardViewMode()
  {
    lock (this)
    {
      return _cardViewMode;
    }
  }

  /// <summary>
  /// The open editor and current row are committed first, in the view that is shown now. If that
  /// fails, for example when validation is rejected or the user cancels, the buttons go back to the
  /// current mode and the exception is rethrown. Exceptions other than OperationAbortedException
  /// are wrapped in DbToolsException. On success the layout is switched inside BeginInit and
  /// EndInit, with view state saved and restored around it when data is bound.
  /// </summary>
  public void SetCardViewMode(bool value)
  {
    lock (this)
    {
      if (_cardViewMode != value)
      {
        try
        {
          BaseView view;
          if (!_cardViewMode)
            view = dataGridView;
          else
            view = dataCardView;
          if (view.ActiveEditor != null)
            view.CloseEditor();
          view.UpdateCurrentRow();
        }
        catch (Exception ex)
        {
          btGridView.Down = miGridView.Down = !_cardViewMode;
          btCardView.Down = miCardView.Down = _cardViewMode;
          if (!(ex is OperationAbortedException))
            throw new DbToolsException(ex.Message, ex);
          throw;
        }
        _cardViewMode = value;
        if (_integratedWithApp && barToolControl != null && barToolControl.Visible)
          ServiceManager.Options.SetValue("DataEditor", "CardViewMode", _cardViewMode);
        btGridView.Down = miGridView.Down = !_cardViewMode;
        btCardView.Down = miCardView.Down = _cardViewMode;
        if (_dataSet != null)
        {
          SaveViewState();
          dataGrid.BeginInit();
          switchDataViewLayout(true);
          dataGrid.EndInit();
          AdjustColumns();
          RestoreViewState();
        }
        UpdateSelection();
        dataGrid.OnMainViewChanged();
      }
    }
  }

  public bool ReadOnly
  {
    get { return _readOnly; }
    set
    {
      _readOnly = value;
      _SetReadOnly();
    }
  }

  /// <summary>
  /// The data is read-only when ReadOnly is set, when there are several tables, or when the single
  /// table carries a true "ReadOnly" extended property. Views, AdjustColumns, CanAddRow and
  /// CanDeleteRow all use this.
  /// </summary>
  private bool ReadOnlyData
  {
    get
    {
      return this.ReadOnly || HasMultipleTables() ||
        (SingleTable != null && SingleTable.ExtendedProperties.ContainsKey("ReadOnly") && (bool)SingleTable.ExtendedProperties["ReadOnly"]);
    }
  }

  private void _SetReadOnly()
  {
    foreach (BaseView view in dataGrid.Views)
    {
      if (view is ColumnView)
        ((ColumnView)view).OptionsBehavior.Editable = !ReadOnlyData;
    }
  }

  /// <summary>
  /// The executor is created lazily from the connection support's factory, and only when a
  /// connection is set. Otherwise the getter returns null. A self-created executor gets ShowData,
  /// Done and Failed hooked.
  /// </summary>
  public IAsyncSqlOperation SqlExecutor
  {
    get
    {
      if ((_sqlExecutor == null) && (_connectionSupport != null))
      {
        _sqlExecutor = (IAsyncSqlOperation)_connectionSupport.Factory.CreateObject("SqlExecutor");
        _sqlExecutor.Name = SR.DataWindow;
        _sqlExecutor.ConnectionSupport = _connectionSupport;
        _sqlExecutor.ShowData += new EventHandler<ShowDataEventArgs>(ShowResultSet);
        _sqlExecutor.Done += new AsyncOperationEventHandler(AsyncOperationDone);
        _sqlExecutor.Failed += new AsyncExceptionEventHandler(AsyncOperationFailed);
        _sqlExecutorExternal = false;
      }
      return _sqlExecutor;
    }
    // The old executor is unhooked before the new one is stored. An executor assigned from outside
    // only gets Done hooked, so its results do not reach ShowResultSet through this control.
    // Assigning null, as Dispose does, just detaches.
    set
    {
      if (_sqlExecutor != value)
      {
        if (_sqlExecutor != null)
        {
          if (!_sqlExecutorExternal)
          {
            _sqlExecutor.ShowData -= new EventHandler<ShowDataEventArgs>(ShowResultSet);
            _sqlExecutor.Failed -= new AsyncExceptionEventHandler(AsyncOperationFailed);
          }
          _sqlExecutor.Done -= new AsyncOperationEventHandler(AsyncOperationDone);
          _sqlExecutorExternal = false;
        }
        _sqlExecutor = value;
        if (_sqlExecutor != null)
        {
          _sqlExecutor.Done += new AsyncOperationEventHandler(AsyncOperationDone);
          _sqlExecutorExternal = true;
        }
      }
    }
  }

  public void BeginEdit()
  { }

  public void EndEdit()
  {
    dataGridView.CloseEditor();
    dataGridView.UpdateCurrentRow();
  }

  /// <summary>
  /// Shows a DataSet supplied by the caller without running a query. Clearing the tag first keeps
  /// the caption from naming a previously shown table.
  /// </summary>
  public void ViewData(DataSet dataSet)
  {
    dataGrid.Tag = null;
    _SetToolWindowText();
    ShowResultSet(null, new ShowDataEventArgs(dataSet));
  }

  public void Clear()
  {
    ClearData();
  }

  /// <summary>
  /// The row argument is an absolute row index across all pages. When paginal mode is on and the
  /// row lies outside the loaded page, the offset jumps to that row and a refresh starts. The
  /// focused handle is then computed relative to the offset. For example, with offset 100, row 130
  /// focuses visible index 30.
  /// </summary>
  public void NavigateTo(string column, int row)
  {
    ColumnView view = dataGrid.MainView as ColumnView;
    // Rows past the end of a short page cannot exist. For example, with page length 100, offset
    // 200 and 40 loaded rows, row 250 fails because 200 + 40 <= 250.
    if (view == null || (_paginalMode && view.RowCount < PageLength && dataGrid.CurrentPageOffset + view.RowCount <= row))
      ServiceManager.Messages.ShowMessage(this, SR.DataViewControl_CannotNavigate);
    else
    {
      view.ClearSelection();
      if (_paginalMode)
      {
        // A row is treated as on the page when offset <= row <= offset + RowCount. For example,
        // with offset 100 and 100 rows, row 250 moves the offset to 250.
        if (!(dataGrid.CurrentPageOffset + view.RowCount >= row && row >= dataGrid.CurrentPageOffset))
        {
          dataGrid.CurrentPageOffset = row;
          RefreshInBackground();
        }
      }
      else
      {
        if (isLocalQuery && view.RowCount <= row)
        {
          object o = ((IListSource)SingleTable).GetList()[row];
        }
      }
      // Repeats the range check against the current offset and row count. A row still past the
      // loaded rows gets the cannot-navigate message instead of focus.
      if (!(dataGrid.CurrentPageOffset + view.RowCount <= row))
      {
        view.FocusedColumn = view.Columns.ColumnByFieldName(column);
        view.FocusedRowHandle = view.GetRowHandle(row - dataGrid.CurrentPageOffset);
        view.ClearSelection();
        view.SelectRow(view.FocusedRowHandle);
      }
      else
        ServiceManager.Messages.ShowMessage(this, SR.DataViewControl_CannotNavigate);
    }
  }

  #endregion

  #region IDataConnectionSupport Members

  public bool AllowChangeConnection
  {
    get { return true; }
  }

  public bool ConnectOnActivate
  {
    get { return false; }
    set { }
  }

  /// <summary>
  /// Gets or sets connection support.
  /// </summary>
  public IDataConnectionSupport ConnectionSupport
  {
    get
    {
      lock (this)
      {
        return _connectionSupport;
      }
    }
    // When the database provider changes, the old result cannot be reused. The tables are closed,
    // the grid is reset and the executor is detached, so a new one is created lazily. For the same
    // provider the tables are kept but are pointed at the new connection support, their fetches
    // are cancelled and their data is cleared. In the tool window the hierarchy node events move
    // to the new connection.
    set
    {
      lock (this)
      {
        if (_connectionSupport != value)
        {
          if (_connectionSupport != null && _integratedWithApp)
          {
            _connectionSupport.Hierarchy.NodeChanged -= new NodeEventHandler(this.ConnectionNode_Changed);
            _connectionSupport.Hierarchy.NodeDeleted -= new NodeEventHandler(this.ConnectionNode_Deleted);
          }

          // A null value never counts as a provider change and never updates _provider, so
          // clearing the connection takes the keep-tables branch.
          bool changed = value != null && _provider != value.Provider;
          if (value != null)
            _provider = value.Provider;
          if (changed)
          {
            dataGrid.BeginInit();
            try
            {
              detachEventHandlersToTables(_dataSet);
              _dataSet = null;
              ResetGrid();
              dataGrid.Tag = null;
              _lastTableTag = null;
            }
            finally
            {
              dataGrid.EndInit();
            }
            SqlExecutor = null;
          }
          else
          {
            if (_dataSet != null)
              foreach (IDbDataTable dt in _dataSet.Tables)
              {
                dt.CancelFetch();
                dt.ExtendedProperties["ConnectionSupport"] = value;
              }
            releaseFetchConnection(_dataSet);
            ClearData();
            if (_sqlExecutor != null)
              _sqlExecutor.ConnectionSupport = value;
          }

          _connectionSupport = value;

          if (_integratedWithApp && _connectionSupport != null)
          {
            _connectionSupport.Hierarchy.NodeChanged += new NodeEventHandler(this.ConnectionNode_Changed);
            _connectionSupport.Hierarchy.NodeDeleted += new NodeEventHandler(this.ConnectionNode_Deleted);
          }

          _SetToolWindowText();
          _SetControlState(this, new EventArgs());
        }
      }
    }
  }

  public Guid Provider
  {
    get
    {
      lock (this)
      {
        return Guid.Empty;
      }
    }
  }

  /// <summary>
  /// Called when connection changing is started.
  /// </summary>
  /// <param name="deleting">Determines whether node is deleting or not.</param>
  public void OnConnectionChanging(bool deleting)
  {
    // A connection cannot be changed or deleted while a query or fetch runs, so this throws a
    // DbToolsException with a message fitting the case. Otherwise pending edits are resolved the
    // same way as on closing.
    if (IsRefreshing)
    {
      if (deleting)
        throw new DbToolsException(SR.CannotDeleteConnection);
      else
        throw new DbToolsException(SR.CannotChangeConnectionWhileOperation);
    }
    else
      OnClosing();
  }

  /// <summary>
  /// Called when window will be closed.
  /// </summary>
  public void OnClosing()
  {
    if (_integratedWithApp)
      ResolvePendingChanges();
  }

  /// <summary>
  /// With several tables the top grid view lists table names rather than rows, so copying is
  /// refused there. Copying also needs a selection and grid focus.
  /// </summary>
  public bool CanCopy
  {
    get
    {
      ColumnView view = dataGrid.FocusedView as ColumnView;
      if (HasMultipleTables() && view == dataGridView)
        return false;
      else
        return view != null && view.SelectedRowsCount > 0 && dataGrid.Focused;
    }
  }

  public bool CanCut
  {
    get { return false; }
  }

  public bool CanPaste
  {
    get { return false; }
  }

  /// <summary>
  /// Builds tab-separated text, one line per selected row, taking values from the DataRow or, for a
  /// typed list source, from each property. byte[] and list values become empty cells. The trailing
  /// tab of each line and the final newline are removed before the text goes to the clipboard.
  /// </summary>
  public void Copy()
  {
    ColumnView view = dataGrid.FocusedView as ColumnView;

    int[] selected = view.GetSelectedRows();
    if (selected != null && view.SelectedRowsCount > 0)
    {
      StringBuilder strbuf = null;
      DataRow row = null;
      foreach (int rowIndex in selected)
      {
        IList values = null;
        row = view.GetDataRow(rowIndex);
        if (row != null)
          values = row.ItemArray;
        else if (view.DataSource is ITypedList) // DataGridView case
        {
          PropertyDescriptorCollection props =
            ((ITypedList)view.DataSource).GetItemProperties(null);

          values = new object[props.Count];
          for (int i = 0; i < props.Count; i++)
            values[i] = props[i].GetValue(view.DataSource);
        }
        if (values != null)
        {
          if (strbuf == null)
            strbuf = new StringBuilder();
          // Example: values 1, "a" and a byte array give "1\ta\t\t". Removing the last character
          // leaves "1\ta\t".
          foreach (object o in values)
            strbuf.AppendFormat("{0}\t", (o is byte[] || o is IList) ? string.Empty : o); // replace byte[] and arrays by stub-string
          strbuf.Remove(strbuf.Length - 1, 1);
          strbuf.Append(Environment.NewLine);
        }
      }
      if (strbuf != null)
        MiscUtils.SetDataToClipboard(strbuf.ToString(0, strbuf.Length - Environment.NewLine.Length), true);
    }
  }

  public void Cut()
  {
  }

  public void Paste()
  {
  }

  /// <summary>
  /// Reports pending work only in cached-updates mode and never while busy. Outside cached mode
  /// edits go straight to the row and are not tracked here.
  /// </summary>
  public bool HasPendingEdits()
  {
    return _editMode &&
      !IsRefreshing &&
      (_isCacheDataChenged ||
      ((ColumnView)dataGrid.FocusedView).FocusedRowModified);
  }

  /// <summary>
  /// _update blocks re-entry while saving. The current row edit is ended first, then the single
  /// table's select command borrows a locked connection for Update. The connection is unlocked and
  /// unassigned even when Update fails, and update errors are wrapped through DataColumnViewHelper.
  /// AcceptChanges and the flag reset happen only after a successful update.
  /// </summary>
  public void CommitChanges()
  {
    if (!_update)
    {
      if (_connectionSupport == null)
        throw new DbToolsException(SR.NoConnection);

      _update = true;
      ServiceManager.Wait.Start();
      try
      {
        // Need to ensure that current row is updated in view
        HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.EndEdit);

        _connectionSupport.Open();
        IDbDataTable editingTable = SingleTable; // the table can not be changed during saving
        editingTable.SelectCommand.Connection = (DbConnection)_connectionSupport.LockIDbConnection();
        try
        {
          try
          {
            editingTable.Update();
          }
          catch (Exception e)
          {
            throw DataColumnViewHelper.WrapUpdateException(e);
          }
        }
        finally
        {
          _connectionSupport.UnlockIDbConnection(editingTable.Connection);
          editingTable.SelectCommand.Connection = null;
        }
        // AcceptChanges runs only after Update succeeded, so a failed save leaves the row states
        // untouched for another try or a discard.
        _dataSet.AcceptChanges();
        _isCacheDataChenged = false;
      }
      finally
      {
        ServiceManager.Wait.Stop();
        _update = false;
      }
    }
  }

  /// <summary>
  /// Cancels the active row edit through the navigator, rolls back every table, and clears the row
  /// errors left by failed updates.
  /// </summary>
  public void DiscardChanges()
  {
    if (_dataSet == null)
      return;
    dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
    _dataSet.RejectChanges();
    DataColumnViewHelper.ClearErrors(_dataSet);
    _isCacheDataChenged = false;
  }

  public bool HasRows()
  {
    if (!IsRefreshing && _dataSet != null && _dataSet.Tables.Count > 0)
      foreach (DataTable dt in _dataSet.Tables)
        if (dt.Rows.Count > 0)
          return true;
    return false;
  }

  /// <summary>
  /// The active edit is cancelled and pending cached changes are resolved first. A Cancel answer
  /// throws OperationAbortedException before any data is lost. The rows are cleared but the DataSet
  /// stays, so a refresh can reload it. The grid is reset only when no refresh is possible.
  /// </summary>
  public void ClearData()
  {
    HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.CancelEdit);
    ResolvePendingChanges();
    if (_dataSet != null)
    {
      ((IDbDataSet)_dataSet).Clear();
      if (!CanRefresh())
        ResetGrid();
    }
    _isCacheDataChenged = false;
  }

  /// <summary>
  /// A refresh needs an idle control, a connection, a result, and a single table with non-empty
  /// command text. Results with several tables or without command text cannot be refreshed.
  /// </summary>
  public bool CanRefresh()
  {
    bool result = !IsRefreshing && _connectionSupport != null && _dataSet != null;
    if (result)
    {
      IDbCommand command = DataCommand;
      result = command != null && command.CommandText != "";
    }
    return result;
  }

  private IDbCommand DataCommand
  {
    get
    {
      if (isLocalQuery)
        return ((IDbDataTable)_dataSet.Tables[0]).SelectCommand;
      return null;
    }
  }

  public bool IsBusy()
  {
    return IsRefreshing;
  }

  public bool CanSelectAll()
  {
    return dataGrid.CanSelectAll;
  }

  public bool HasDisplayedRows()
  {
    return !IsRefreshing && dataGrid != null && dataGrid.MainView != null && dataGrid.MainView.RowCount > 0;
  }

  /// <summary>
  /// Outside cached mode uncommitted edits are dropped before export. Without paging, Fill is
  /// called on a table that reports its fetch as unfinished, so the wizard receives the whole
  /// table. For a query the table is taken from the view's DataView. In paginal mode only the
  /// loaded page is exported.
  /// </summary>
  public void ExportData()
  {
    if (!IsCachedUpdatesMode())
      DiscardChanges();

    ColumnView view = dataGrid.GetViewToExport();
    IDbDataTable table = SingleTable;
    if (!PaginalMode)
    {
      // 2nd assignment needed for table-less queries.
      if (table == null && view.DataSource is System.Data.DataView)
        table = ((System.Data.DataView)view.DataSource).Table as IDbDataTable;
      if (table != null && !table.IsFetchFinished)
        table.Fill();
    }

    // The export wizard comes from the connection's factory, so ConnectionSupport must be set
    // before exporting.
    IWizardFactory fac = (IWizardFactory)ConnectionSupport.Factory.CreateObject("WizardFactory");
    IWizard wizard = fac.CreateWizard("DataExportWizard", ConnectionSupport);
    ((IPropertyProvider)wizard).SetProperty("WizardPropertyDataSource", table);
    ((IPropertyProvider)wizard).SetProperty("WizardPropertyGridView", view);

    wizard.Execute();
  }

  /// <summary>
  /// The first and previous page need a non-zero offset and a single-table result. CanGoToLastPage
  /// always returns false, so the Last button stays disabled.
  /// </summary>
  public bool CanGoToFirstPage()
  {
    return !IsRefreshing && _paginalMode && dataGrid.CurrentPageOffset > 0 &&
      !HasMultipleTables() && isLocalQuery;
  }

  public void GoToFirstPage()
  {
    dataGrid.CurrentPageOffset = 0;
    RefreshSynchronously();
  }

  public bool CanGoToLastPage()
  {
    return false;
  }

  public void RefreshPagingState()
  {
    UpdatePagingButtons();
  }

  public bool CanGoToNextPage()
  {
    return !IsRefreshing && _paginalMode && isLocalQuery &&
      dataGridView.GridControl != null && !_isLastPage &&
      _pageLength > 0 && !HasMultipleTables();
  }

  /// <summary>
  /// Advances by one page length. For example, offset 200 with length 100 becomes 300, and the
  /// refresh loads it.
  /// </summary>
  public void GoToNextPage()
  {
    dataGrid.CurrentPageOffset = dataGrid.CurrentPageOffset + _pageLength;
    RefreshSynchronously();
  }

  public bool CanGoToPreviousPage()
  {
    return !IsRefreshing && _paginalMode && dataGrid.CurrentPageOffset > 0 &&
      !HasMultipleTables() && isLocalQuery;
  }

  /// <summary>
  /// Steps back one page, with a floor of 0. For example, offset 50 with length 100 gives -50,
  /// which is clamped to 0.
  /// </summary>
  public void GoToPreviousPage()
  {
    dataGrid.CurrentPageOffset = dataGrid.CurrentPageOffset - _pageLength;
    if (dataGrid.CurrentPageOffset < 0)
      dataGrid.CurrentPageOffset = 0;
    RefreshSynchronously();
  }

  /// <summary>
  /// Flips between cached and direct edits. When leaving cached mode, pending changes are resolved
  /// first. Changes present in the DataSet but not flagged are flagged so that HasPendingEdits sees
  /// them. If the user cancels or the commit throws, the check items go back to the unchanged mode
  /// and the exception propagates. The tables are switched before _editMode flips, and the new mode
  /// is stored only for the tool-window instance.
  /// </summary>
  public void ToggleCachedUpdates()
  {
    try
    {
      if (_editMode && !IsRefreshing)
      {
        if (_isCacheDataChenged || ((ColumnView)dataGrid.FocusedView).FocusedRowModified)
          ResolvePendingChanges();
        else if (_dataSet != null && _dataSet.HasChanges())
        {
          // Forces the flag so the save prompt appears for changes that arrived while the row
          // events were ignored.
          _isCacheDataChenged = true;
          ResolvePendingChanges();
        }
      }
    }
    catch
    {
      // A bar check item changes its own Checked state on click, so it is reset here to match the
      // mode that did not change.
      miCachedUpdatesMode.Checked = _editMode;
      btCachedUpdatesMode.Checked = _editMode;
      throw;
    }
    // _SetCachedUpdates writes !_editMode, which is the value _editMode is about to take, so the
    // tables and the flag agree after the flip.
    if (_dataSet != null)
      _SetCachedUpdates();
    _editMode = !_editMode;
    miCachedUpdatesMode.Checked = _editMode;
    btCachedUpdatesMode.Checked = _editMode;
    if (this.barToolControl.Visible)
      ServiceManager.Options.SetValue("DataEditor", "CachedUpdatesMode", _editMode);
  }

  /// <summary>
  /// Turns a navigator button type into a click on the grid's embedded navigator, so code paths go
  /// through the same button click handling as the user. Only Append, CancelEdit, Edit, EndEdit and
  /// Remove are mapped. Other types return without doing anything.
  /// </summary>
  public void HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType buttonType)
  {
    DevExpress.XtraEditors.NavigatorButtonBase button = null;
    switch (buttonType)
    {
      case DevExpress.XtraEditors.NavigatorButtonType.Append:
        button = dataGrid.EmbeddedNavigator.Buttons.Append;
        break;
      case DevExpress.XtraEditors.NavigatorButtonType.CancelEdit:
        button = dataGrid.EmbeddedNavigator.Buttons.CancelEdit;
        break;
      case DevExpress.XtraEditors.NavigatorButtonType.Edit:
        button = dataGrid.EmbeddedNavigator.Buttons.Edit;
        break;
      case DevExpress.XtraEditors.NavigatorButtonType.EndEdit:
        button = dataGrid.EmbeddedNavigator.Buttons.EndEdit;
        break;
      case DevExpress.XtraEditors.NavigatorButtonType.Remove:
        button = dataGrid.EmbeddedNavigator.Buttons.Remove;
        break;
      default:
        return;
    }
    DevExpress.XtraEditors.NavigatorButtonClickEventArgs e = new DevExpress.XtraEditors.NavigatorButtonClickEventArgs(button);
    ((DevExpress.XtraEditors.INavigatorOwner)dataGrid.EmbeddedNavigator).OnButtonClick(e);
  }

  /// <summary>
  /// Called just before _editMode is flipped, so it writes the mode that is about to become
  /// current.
  /// </summary>
  private void _SetCachedUpdates()
  {
    foreach (IDbDataTable iTable in _dataSet.Tables)
      iTable.CachedUpdates = !_editMode;
  }

  #endregion

  #region DataView private methods

  /// <summary>
  /// Get current table when the data set holds exactly one.
  /// </summary>
  private IDbDataTable SingleTable
  {
    get
    {
      return _dataSet != null && _dataSet.Tables.Count == 1 ? (IDbDataTable)_dataSet.Tables[0] : null;
    }
  }

  /// <summary>
  /// Sets the caption of the tool window.
  /// </summary>
  private void _SetToolWindowText()
  {
    // The caption is built from the base title, the connection node's text and the full name of
    // the shown table. Each of the last two is left out when absent. A standalone view has no tool
    // window, so it never changes a caption here.
    if (_integratedWithApp)
    {
      _dataWin = ServiceManager.Windows.FindToolWindow(ConfigRes.DataWindowId);
      if (_dataWin != null && _integratedWithApp)
      {
        IDbTable table = dataGrid.Tag as IDbTable;
        string partialCaption = table != null ? " - " + ((IDbObject)table).FullName : "";
        _dataWin.FullCaption = SR.DataViewCaption + (_connectionSupport == null ? "" : " - " + ((INode)_connectionSupport.DataConnection).Text) + partialCaption;
      }
    }
  }

  /// <summary>
  /// Used whenever a result is replaced or dropped. Fetches are cancelled before each table is
  /// closed and its handlers removed, and the locked fetch connection is released last.
  /// </summary>
  private void detachEventHandlersToTables(DataSet dataSet)
  {
    if (dataSet != null)
    {
      foreach (IDbDataTable dt in dataSet.Tables)
      {
        dt.CancelFetch();
        dt.Constraints.Clear();
        dt.Close();
        dt.RowChanged -= this._rowChangedHandler;
        dt.RowDeleted -= this._rowDeletedHandler;
        dt.RowFetched -= this._rowFetchedHandler;
        dt.FetchFinished -= this._fetchFinishedHandler;
      }
      releaseFetchConnection(dataSet);
    }
  }

  /// <summary>
  /// A running fetch keeps a locked connection in the DataSet's "FetchConnection" property. It is
  /// unlocked through the current connection support and the property is cleared, so releasing it
  /// twice does nothing.
  /// </summary>
  private void releaseFetchConnection(DataSet dataSet)
  {
    if (dataSet != null)
    {
      IDbConnection conn = dataSet.ExtendedProperties["FetchConnection"] as IDbConnection;
      if (conn != null)
      {
        _connectionSupport.UnlockIDbConnection(conn);
        dataSet.ExtendedProperties["FetchConnection"] = null;
      }
    }
  }

  /// <summary>
  /// Inflate from resources menu strings for context menu.
  /// </summary>
  private void _inflateMenuStrings()
  {
    miLobView.Caption = SR.ViewLobViewerCmdText;
    miLobView.ImageIndex = ServiceManager.Images.GetImageIndex(111);
    miStartRefresh.Caption = SR.RefreshDataCmdText;
    miStartRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(207);
    btStartRefresh.Hint = SR.RefreshDataCmdToolTip;
    btStartRefresh.ImageIndex = this.miStartRefresh.ImageIndex;
    miStopRefresh.Caption = SR.StopRefreshDataCmdText;
    miStopRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(208);
    btStopRefresh.Hint = SR.StopRefreshDataCmdToolTip;
    btStopRefresh.ImageIndex = ServiceManager.Images.GetImageIndex(208);

    miClear.Caption = SR.ClearCmdText;
    miClear.ImageIndex = ServiceManager.Images.GetImageIndex(1000);
    btClear.Hint = SR.ClearCmdToolTip;
    btClear.ImageIndex = this.miClear.ImageIndex;
    miObserverMode.Caption = SR.ObserverCmdText;
    btObserverMode.Hint = SR.ObserverCmdToolTip;
    miObserverMode.ImageIndex = ServiceManager.Images.GetImageIndex(109);
    btObserverMode.ImageIndex = miObserverMode.ImageIndex;

    miCachedUpdatesMode.Caption = SR.CachedUpdatesModeCmdText;
    miCachedUpdatesMode.ImageIndex = ServiceManager.Images.GetImageIndex(1003);
    btCachedUpdatesMode.Hint = SR.CachedUpdatesModeCmdToolTip;
    btCachedUpdatesMode.ImageIndex = this.miCachedUpdatesMode.ImageIndex;

    miApplyChanges.Caption = SR.ApplyChangesCmdText;
    miApplyChanges.ImageIndex = ServiceManager.Images.GetImageIndex(1001);
    btApplyChanges.ImageIndex = this.miApplyChanges.ImageIndex;
    btApplyChanges.Hint = SR.ApplyChangesCmdToolTip;
    miCancelChanges.Caption = SR.CancelChangesCmdText;
    miCancelChanges.ImageIndex = ServiceManager.Images.GetImageIndex(1002);
    btCancelChanges.ImageIndex = miCancelChanges.ImageIndex;
    btCancelChanges.Hint = SR.CancelChangesCmdToolTip;

    miExportData.Caption = StringsRes.ExportDataCmdText;
    miExportData.ImageIndex = ServiceManager.Images.GetImageIndex(1004);
    btExportData.ImageIndex = this.miExportData.ImageIndex;
    btExportData.Hint = StringsRes.ExportDataCmdToolTip;

    miPaginalMode.Caption = SR.PaginalModeCmdText;
    miAutoSearchMode.Caption = SR.AutoSearchModeCmdText;
    miAutoSearchMode.ImageIndex = ServiceManager.Images.GetImageIndex(1018);
    btAutoSearchMode.Hint = SR.AutoSearchModeCmdToolTip;
    btAutoSearchMode.ImageIndex = ServiceManager.Images.GetImageIndex(1018);
    miPaginalMode.ImageIndex = ServiceManager.Images.GetImageIndex(1005);
    btPaginalMode.ImageIndex = miPaginalMode.ImageIndex;
    btPaginalMode.Hint = SR.PaginalModeCmdToolTip;
    btFirstPage.ImageIndex = ServiceManager.Images.GetImageIndex(1006);
    btPrevPage.ImageIndex = ServiceManager.Images.GetImageIndex(1009);
    btNextPage.ImageIndex = ServiceManager.Images.GetImageIndex(1008);
    btLastPage.ImageIndex = ServiceManager.Images.GetImageIndex(1007);
    btFirstPage.Hint = SR.FirstPageCmdToolTip;
    btPrevPage.Hint = SR.PrevPageCmdToolTip;
    edPageLength.Hint = SR.PageLengthCmdToolTip;
    btNextPage.Hint = SR.NextPageCmdToolTip;
    btLastPage.Hint = SR.LastPageCmdToolTip;

    miGridView.Caption = SR.SwitchToGridViewCmdText;
    btGridView.Hint = SR.SwitchToGridViewCmdToolTip;
    miGridView.ImageIndex = btGridView.ImageIndex = ServiceManager.Images.GetImageIndex(1016);
    miCardView.Caption = SR.SwitchToCardViewCmdText;
    btCardView.Hint = SR.SwitchToCardViewCmdToolTip;
    miCardView.ImageIndex = btCardView.ImageIndex = ServiceManager.Images.GetImageIndex(1017);

    NewRow.Caption = SR.NewRowCmdText;
    NewRow.Hint = SR.NewRowCmdToolTip;
    NewRow.ImageIndex = ServiceManager.Images.GetImageIndex(1019);
    DelRow.Caption = SR.DelRowCmdText;
    DelRow.Hint = SR.DelRowCmdToolTip;
    DelRow.ImageIndex = ServiceManager.Images.GetImageIndex(209);
    Print.Caption = SR.PrintCmdText;
    Print.ImageIndex = ServiceManager.Images.GetImageIndex(103);

    // The popup is filled in the order the menu shows it. The true flag starts a new group with a
    // separator. miStopRefresh is registered with the manager but is not linked into the popup.
    barPopupMenu.CloseUp += new EventHandler(barPopupMenu_CloseUp);
    barPopupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.NewRow),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.DelRow),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miStartRefresh, true),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miClear),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miCachedUpdatesMode, true),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miApplyChanges),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miCancelChanges),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miPaginalMode, true),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miGridView, true),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miCardView),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miObserverMode, true),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miAutoSearchMode, true),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.miLobView),
                                                                           new DevExpress.XtraBars.LinkPersistInfo(this.Print, true)
        });

    mgrDataViewControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                              this.miLobView,
                                                              this.miStartRefresh,
                                                              this.miStopRefresh,
                                                              this.miClear,
                                                              this.miObserverMode,
                                                              this.miCachedUpdatesMode,
                                                              this.miApplyChanges,
                                                              this.miCancelChanges,
                                                              this.miAutoSearchMode,
                                                              this.miPaginalMode,
                                                              this.miCardView,
                                                              this.NewRow,
                                                              this.DelRow});
    // Shows the current page length in the bar editor. During construction this is still 0,
    // because the options are applied afterwards.
    this.edPageLength.EditValue = this._pageLength;
  }

  /// <summary>
  /// Gets a value indicating whether a data row is focused.
  /// </summary>
  public bool HasFocusedRow()
  {
    // Group rows and the new-item row have negative handles, so only real data rows count as
    // focused.
    ColumnView view = dataGrid.FocusedView as ColumnView;
    return view != null && view.FocusedRowHandle >= 0;
  }

  /// <summary>
  /// Sets the focused cell to DBNull, which is how Ctrl+0 stores a database NULL. The navigator
  /// buttons are refreshed so Apply and Cancel reflect the change.
  /// </summary>
  public void ClearCellValue()
  {
    ColumnView view = dataGrid.FocusedView as ColumnView;
    if (view != null)
    {
      view.SetRowCellValue(view.FocusedRowHandle, view.FocusedColumn, DBNull.Value);
      dataGrid.EmbeddedNavigator.Buttons.UpdateButtonsState();
    }
  }
  #endregion

  #region Observer mode

  /// <summary>
  /// A null sender applies the stored option as it is. Any sender flips the option and stores it.
  /// When turned on, selection changes in the hierarchy window are followed and the current
  /// selection is shown at once. When turned off, the pending timer stops and the handler is
  /// removed.
  /// </summary>
  public void ToggleObserverMode(object sender)
  {
    bool isObserver = (bool)ServiceManager.Options.GetValue("DataEditor", "ObserverMode");

    if (sender != null)
    {
      isObserver = !isObserver;
      ServiceManager.Options.SetValue("DataEditor", "ObserverMode", isObserver);
    }

    miObserverMode.Checked = isObserver;
    btObserverMode.Checked = isObserver;

    if (isObserver)
    {
      if (_selectionChangedHandler == null)
        _selectionChangedHandler = new EventHandler(HierarchyWindow_SelectionChanged);
      ServiceManager.Explorer.HierarchyWindow.SelectionChanged += _selectionChangedHandler;
      OnTimerHandler(_observerTimer, null);
    }
    else
    {
      _observerTimer.Enabled = false;
      ServiceManager.Explorer.HierarchyWindow.SelectionChanged -= _selectionChangedHandler;
    }
  }
  #endregion

  /// <summary>
  /// Loads a table deferred by _showTable while the control was not on screen. The field is cleared
  /// in finally, so a failing load is not retried on every paint.
  /// </summary>
  private void DataViewControl_Paint(object sender, PaintEventArgs e)
  {
    try
    {
      if (_mustShowTable != null)
        _showTable(_mustShowTable);
    }
    catch (Exception ex)
    {
      ServiceManager.HandleException(this, ex);
    }
    finally
    {
      _mustShowTable = null;
    }
  }

  #region Gloabal(ish) command handlers

  private void SelectAll_Execute(ICommand sender, ref CommandStatus status, object arg)
  {
    SelectAllRows();
    status = CommandStatus.Ok;
  }

  private void SelectAll_Update(ICommand sender, ref CommandStatus status, object arg)
  {
    sender.Visible = true;
    sender.Enabled = CanSelectAll();
    status = CommandStatus.Ok;
  }

  private void BestFit_Execute(ICommand sender, ref CommandStatus status, object arg)
  {
    dataGridView.BestFitColumns();
    status = CommandStatus.Ok;
  }

  private void BestFit_Update(ICommand sender, ref CommandStatus status, object arg)
  {
    sender.Visible = true;
    sender.Enabled = dataGridView.Columns.Count > 0;
    status = CommandStatus.Ok;
  }

  /// <summary>
  /// Row events raised while refreshing come from loading, and Commit actions come from
  /// AcceptChanges, so both are ignored. Otherwise the dirty flag follows _editMode and the buttons
  /// update.
  /// </summary>
  void Table_RowChanged(object sender, DataRowChangeEventArgs e)
  {
    if (IsRefreshing || e.Action == DataRowAction.Commit)
      return;
    this._isCacheDataChenged = this._editMode;
    if (_isCacheDataChenged)
      _SetControlState(this, null);
  }

  void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
  {
    if (IsRefreshing || e.Action == DataRowAction.Commit)
      return;
    this._isCacheDataChenged = this._editMode;
    if (_isCacheDataChenged)
      _SetControlState(this, null);
  }
  #endregion

  #region Fetch progress

  /// <summary>
  /// Lets the UI breathe during a long fetch. The navigator is disabled and any mouse capture held
  /// by the grid is released, then messages are pumped through FilterGridMessage. A true result
  /// from the pump cancels the refresh. A nested call does not clear a flag it did not set. A
  /// dispose requested meanwhile is posted for later and the fetch is cancelled.
  /// </summary>
  private void ProcessPendingEvents()
  {
    try
    {
      bool ownsFlag = !_isDoingEvents;
      _isDoingEvents = true;
      try
      {
        if (dataGrid.EmbeddedNavigator != null)
          dataGrid.EmbeddedNavigator.Enabled = false;
        // The grid may still hold the mouse capture from a click that started the fetch. It is
        // released so that pumping does not hand mouse input to the grid.
        if (UnsafeNativeMethods.GetCapture() == dataGrid.Handle)
          UnsafeNativeMethods.ReleaseCapture();
        if (WinUtils.DoEvents(new UnsafeNativeMethods.WndProc(FilterGridMessage)))
          CancelRefresh();
      }
      finally
      {
        if (dataGrid.EmbeddedNavigator != null)
          dataGrid.EmbeddedNavigator.Enabled = true;
        if (ownsFlag)
          _isDoingEvents = false;
        if (_needDispose)
        {
          ServiceManager.AsyncOperations.Target.BeginInvoke(new EventHandler(DeferredDispose), new object[] { this, EventArgs.Empty });
          CancelRefresh();
        }
      }
    }
    catch (InvalidOperationException)
    {
    }
  }

  /// <summary>
  /// Message filter for the pump above. For the grid window, the four listed message codes and
  /// every code from 1024 up are refused, and lower codes pass. Messages for any other window are
  /// refused. It returns 0 when a message passes and 1 when it is refused.
  /// </summary>
  private int FilterGridMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
  {
    bool pass;
    if (hWnd == dataGrid.Handle)
    {
      switch (msg)
      {
        case 15:
        case 20:
        case 7:
        case 8:
          pass = false;
          break;
        default:
          pass = msg < 1024;
          break;
      }
    }
    else
      pass = false;
    return pass ? 0 : 1;
  }

  /// <summary>
  /// Scrolling during a pump is only recorded. EndFetch applies the last value once the fetch
  /// stops.
  /// </summary>
  private void edNavigatorVertBar_ValueChanged(object sender, EventArgs e)
  {
    if (_isDoingEvents)
      _pendingScrollValue = edNavigatorVertBar.Value;
  }

  /// <summary>
  /// Marks reading and starts the timing and the idle timer before the first pump. The horizontal
  /// scroll bar is blocked until EndFetch.
  /// </summary>
  private void BeginFetch()
  {
    _isReading = true;
    _fetchElapsed = 0d;
    _fetchTimingStart = MiscUtils.StartTiming();
    _SetControlState(this, null);
    _fetchTimer.Enabled = true;
    dataGridHorzBar.Blocked = true;
    ProcessPendingEvents();
  }

  /// <summary>
  /// Replays scroll positions recorded during the fetch. The loop repeats in case applying one
  /// records another, and it ends when _pendingScrollValue is back at -1.
  /// </summary>
  private void EndFetch()
  {
    _isReading = false;
    _fetchElapsed = 0d;
    _fetchTimer.Enabled = false;
    if (edNavigatorVertBar != null)
    {
      while (_pendingScrollValue >= 0)
      {
        int value = _pendingScrollValue;
        _pendingScrollValue = -1;
        edNavigatorVertBar.Value = value;
      }
    }
    dataGrid.Cursor = Cursors.Arrow;
    dataGridHorzBar.Blocked = false;
    _SetControlState(this, null);
  }

  /// <summary>
  /// Called for each fetched row. Time is added per row. Once the total passes one second the busy
  /// cursor appears. Each time the total crosses a tenth of a second, the idle timer restarts and
  /// messages are pumped. When a dispose was requested, the table's fetch is cancelled.
  /// </summary>
  private void Table_RowFetched(object sender, EventArgs e)
  {
    if (!_isReading)
      BeginFetch();
    double previous = _fetchElapsed;
    _fetchElapsed += MiscUtils.FinishTiming(_fetchTimingStart);
    if (previous < 1d && _fetchElapsed >= 1d)
      dataGrid.Cursor = Cursors.AppStarting;
    // Example: a total of 0.14 s rounds to 1 and 0.16 s rounds to 2, so a pump runs, while 0.11 s
    // to 0.13 s both round to 1 and do not.
    if (Math.Round(previous * 10d) != Math.Round(_fetchElapsed * 10d))
    {
      _fetchTimer.Enabled = false;
      _fetchTimer.Enabled = true;
      ProcessPendingEvents();
    }
    _fetchTimingStart = MiscUtils.StartTiming();
    if (_needDispose && sender is IDbDataTable)
      ((IDbDataTable)sender).CancelFetch();
  }

  /// <summary>
  /// Releases the locked fetch connection once all rows are in. Without paging a finished fetch
  /// always means the last page.
  /// </summary>
  private void Table_FetchFinished(object sender, EventArgs e)
  {
    releaseFetchConnection(_dataSet);
    if (!_paginalMode)
      _isLastPage = true;
  }

  #endregion

  /// <summary>
  /// The data view service tracks the active view, so shared commands reach the instance that has
  /// focus. It is cleared on leave only when the service is still loaded.
  /// </summary>
  protected override void OnEnter(EventArgs e)
  {
    base.OnEnter(e);
    ((DataViewService)ServiceManager.DataView).SetActiveView(this);
  }

  protected override void OnLeave(EventArgs e)
  {
    base.OnLeave(e);
    if (ServiceManager.IsServiceLoaded(typeof(IDataViewService)))
      ((DataViewService)ServiceManager.DataView).ClearActiveView(this);
  }

  /// <summary>
  /// An Escape message with code 0x100 is routed to ProcessKeyPreview before normal preprocessing,
  /// so the grid's editor and new row handling run first.
  /// </summary>
  public override bool PreProcessMessage(ref Message msg)
  {
    if (msg.Msg == 0x100 && (int)msg.WParam == (int)Keys.Escape)
      return ProcessKeyPreview(ref msg);
    else
      return base.PreProcessMessage(ref msg);
  }

  /// <summary>
  /// Escape closes an open editor first. On the new-item row it cancels that row. Otherwise default
  /// processing runs. It returns true when Escape was consumed here.
  /// </summary>
  protected override bool ProcessKeyPreview(ref Message m)
  {
    if (m.Msg == 0x100)
    {
      Keys keyData = (Keys)(int)m.WParam;
      if (keyData == Keys.Escape)
      {
        ColumnView currentView = dataGrid.FocusedView as ColumnView;
        if (currentView.ActiveEditor != null)
          currentView.HideEditor();
        else if (currentView.FocusedRowHandle == NewItemRowHandle)
          currentView.CancelUpdateCurrentRow();
        else
          return base.ProcessKeyPreview(ref m);
        return true;
      }
    }
    return base.ProcessKeyPreview(ref m);
  }

  /// <summary>
  /// Reads each table's "Schema" extended property, which must have DataType and
  /// ProviderSpecificDataType columns. Provider types whose plain type is string or byte[] are
  /// registered once, when MiscUtils returns a converter for them. The LOB viewer can then show
  /// such columns as text or binary.
  /// </summary>
  private void ResetConverters()
  {
    foreach (DataTable table in _dataSet.Tables)
    {
      DataTable schemaTable = table.ExtendedProperties["Schema"] as DataTable;

      if (schemaTable == null)
        continue;

      DataColumn typeColumn = schemaTable.Columns["DataType"];
      DataColumn providerTypeColumn = schemaTable.Columns["ProviderSpecificDataType"];

      if (typeColumn == null || providerTypeColumn == null)
        continue;

      foreach (DataRow row in schemaTable.Rows)
      {
        System.Type providerType = row.ItemArray[providerTypeColumn.Ordinal] as System.Type;

        if (providerType == null || _typesToConvert.ContainsKey(providerType))
          continue;

        System.Type dataType = row.ItemArray[typeColumn.Ordinal] as System.Type;

        if (dataType == null || (dataType != typeof(string) && dataType != typeof(byte[])))
          continue;

        TypeConverter converter = MiscUtils.GetConverter(providerType, new System.Type[] { typeof(string), typeof(byte[]) });

        if (converter == null)
          continue;

        _typesToConvert.Add(providerType, dataType);
        _converters.Add(providerType, converter);
      }
    }
  }

  /// <summary>
  /// Unbinds first so the grid drops its old columns. A single table is bound as DataSet plus
  /// DataMember. Several tables go through a DataTableNameList whose detail loading events switch
  /// the cursor to wait and back. The converters are refreshed before binding.
  /// </summary>
  private void CreateGrid()
  {
    if (dataGrid == null)
      return;

    dataGrid.DataSource = null;
    dataGrid.DataMember = string.Empty;

    if (_dataSet == null)
      return;

    ResetConverters();

    if (_dataSet.Tables.Count == 1)
    {
      dataGrid.DataSource = _dataSet;
      dataGrid.DataMember = _dataSet.Tables[0].TableName;
    }
    else
    {
      DataTableNameList list = new DataTableNameList(_dataSet);
      dataGrid.DataSource = list;
      list.DetailListLoading += this._detailLoadingHandler;
      list.DetailListLoaded += this._detailLoadedHandler;
    }
  }

  /// <summary>
  /// Results with several tables always use the grid view, even in card mode. The columns are
  /// cleared afterwards so the next bind builds fresh ones.
  /// </summary>
  private void switchDataViewLayout(bool force)
  {
    if (dataGrid == null)
      return;

    // open view
    if (!_cardViewMode || (_dataSet != null && _dataSet.Tables.Count > 1))
    {
      // With force, the grid first switches to the other view, so the target view is assigned
      // again even when it is already the main view.
      if (force)
        dataGrid.MainView = this.dataCardView;
      dataGrid.MainView = this.dataGridView;
    }
    else
    {
      if (force)
        dataGrid.MainView = this.dataGridView;
      dataGrid.MainView = this.dataCardView;
      this.dataCardView.OptionsView.ShowQuickCustomizeButton = _dataSet != null;
      this.dataCardView.CardWidth = 150;
    }

    ((ColumnView)dataGrid.MainView).Columns.Clear();
  }

  /// <summary>
  /// Reapplies the read-only state and flattens multi-line captions. For example, a caption "First"
  /// + NewLine + "Name" becomes "FirstName".
  /// </summary>
  private void AdjustColumns()
  {
    if (dataGrid == null || _dataSet == null)
      return;

    ColumnView columnView = dataGrid.MainView as ColumnView;
    if (columnView == null)
      return;

    columnView.OptionsBehavior.Editable = !ReadOnlyData;
    foreach (DevExpress.XtraGrid.Columns.GridColumn column in columnView.Columns)
      if (column.Caption.Contains(Environment.NewLine))
        column.Caption = string.Concat(column.Caption.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
  }

  #region View state

  /// <summary>
  /// Captures column layout, filter state, the focused column and the focused row, plus the parent
  /// group row in a grouped grid. Column states are retaken only in the grid view or when none
  /// exist, so a card view keeps the snapshot taken in the grid. A view without columns leaves no
  /// snapshot.
  /// </summary>
  private void SaveViewState()
  {
    ColumnView view = dataGrid.MainView as ColumnView;
    if (view == null)
      return;

    if (_columnStates == null || view == dataGridView)
    {
      _columnStates = new ArrayList();
      foreach (DevExpress.XtraGrid.Columns.GridColumn column in view.Columns)
        _columnStates.Add(new ColumnState(column));
      if (_columnStates.Count == 0)
      {
        _columnStates = null;
        return;
      }
    }

    _activeFilterEnabled = view.ActiveFilterEnabled;
    DevExpress.XtraGrid.Columns.GridColumn focusedColumn = view.FocusedColumn;
    _focusedColumnName = focusedColumn == null ? string.Empty : focusedColumn.FieldName;
    // An older focused handle is kept only when it is valid, the view is not the grid and no group
    // handle is valid. In every other case the current focused row is taken.
    if (!(view.IsValidRowHandle(_focusedRowHandle) && view != dataGridView && !view.IsValidRowHandle(_groupRowHandle)))
      _focusedRowHandle = view.FocusedRowHandle;
    // In a grouped grid the parent group is saved. When the focused row is itself an expanded
    // group row, that row is used.
    if (view == dataGridView && dataGridView.GroupCount > 0)
    {
      _groupRowHandle = dataGridView.GetParentRowHandle(view.FocusedRowHandle);
      if (!dataGridView.IsValidRowHandle(_groupRowHandle) && dataGridView.GetRowExpanded(_focusedRowHandle))
        _groupRowHandle = _focusedRowHandle;
    }
  }

  /// <summary>
  /// Column states are applied in order only when the column count matches. Application stops at
  /// the first field-name mismatch, and the filter flag is restored only when every column matched.
  /// Focus, the focused column and the expanded group follow, then the focused row is scrolled into
  /// view. ResetViewState runs last, so each snapshot is used once.
  /// </summary>
  private void RestoreViewState()
  {
    ColumnView view = dataGrid.MainView as ColumnView;
    if (view == null)
      return;

    dataGrid.BeginInit();
    view.ClearSelection();
    view.SelectRow(view.FocusedRowHandle);
    if (_columnStates != null)
    {
      int count = view.Columns.Count;
      if (count == _columnStates.Count)
      {
        int i;
        for (i = 0; i < count; i++)
        {
          if (!((ColumnState)_columnStates[i]).ApplyTo(view.Columns[i]))
            break;
        }
        if (i == count)
          view.ActiveFilterEnabled = _activeFilterEnabled;
      }
    }
    dataGrid.EndInit();

    // InvalidRowHandle means no focus was saved. In a card view with a saved group the focused
    // handle is not moved.
    if (_focusedRowHandle != InvalidRowHandle)
    {
      if (!(view != dataGridView && _groupRowHandle != InvalidRowHandle))
        view.FocusedRowHandle = _focusedRowHandle;
      view.SelectRow(_focusedRowHandle);
      view.ClearSelection();
      if (view.Columns != null && view.Columns[_focusedColumnName] != null)
        view.FocusedColumn = view.Columns[_focusedColumnName];
      dataGridView.ExpandGroupRow(_groupRowHandle);
    }

    // Rows past RowCount no longer exist after a shorter reload, so scrolling to them is skipped.
    if (_focusedRowHandle != -1 && _focusedRowHandle < view.RowCount)
    {
      if (view == dataGridView)
        dataGridView.MakeRowVisible(_focusedRowHandle, true);
      else if (view == dataCardView)
        dataCardView.MakeRowVisible(_focusedRowHandle, true);
    }
    ResetViewState();
  }

  /// <summary>
  /// Only the filter flag and focused column are always cleared. Handles and column states are
  /// dropped only when the grid view is current, so a card view keeps them for the next switch
  /// back.
  /// </summary>
  private void ResetViewState()
  {
    _activeFilterEnabled = false;
    _focusedColumnName = string.Empty;
    if (dataGrid.MainView == dataGridView)
    {
      _groupRowHandle = InvalidRowHandle;
      _focusedRowHandle = InvalidRowHandle;
      if (_columnStates != null)
      {
        _columnStates.Clear();
        _columnStates = null;
      }
    }
  }

  #endregion

  /// <summary>
  /// New rows need an idle control, a connection and a single editable table.
  /// </summary>
  public bool CanAddRow()
  {
    return !IsRefreshing && _connectionSupport != null && _dataSet != null && _dataSet.Tables.Count == 1 && !ReadOnlyData;
  }

  /// <summary>
  /// A non-empty DataMember means a single table is bound directly, because the name list used for
  /// several tables leaves it empty. Deleted rows and read-only data cannot be removed.
  /// </summary>
  public bool CanDeleteRow()
  {
    if (!(_connectionSupport != null && _dataSet != null && _dataSet.Tables.Count != 0 && dataGrid.DataMember != "" && !IsRefreshing))
      return false;
    ColumnView view = dataGrid.FocusedView as ColumnView;
    if (view == null)
      return false;
    DataRow row = view.GetDataRow(view.FocusedRowHandle);
    return row != null && row.RowState != DataRowState.Deleted && !ReadOnlyData;
  }

  /// <summary>
  /// Drops the current result and rebuilds an empty grid with the current layout.
  /// </summary>
  private void ResetGrid()
  {
    _dataSet = null;
    CreateGrid();
    switchDataViewLayout(true);
    ((ColumnView)dataGrid.MainView).Columns.Clear();
  }

  /// <summary>
  /// Asks only when cached or focused-row edits exist. Yes commits, No discards, and Cancel throws
  /// OperationAbortedException from CheckSaveChanges, so the caller's action is abandoned.
  /// </summary>
  public void ResolvePendingChanges()
  {
    if (HasPendingEdits())
    {
      DialogResult conc = CheckSaveChanges();
      if (conc == DialogResult.Yes)
        CommitChanges();
      else if (conc == DialogResult.No)
        DiscardChanges();
    }
  }

  /// <summary>
  /// The prompt names its source: the data window title for the tool window, or else the executor's
  /// moniker when it has one. A Cancel answer becomes OperationAbortedException, so the callers
  /// never see Cancel returned.
  /// </summary>
  private DialogResult CheckSaveChanges()
  {
    string message = SR.DataViewControl_SaveCachedChanges;
    if (_integratedWithApp)
      message = SR.DataWindow + Environment.NewLine + Environment.NewLine + message;
    else if (_sqlExecutor != null && _sqlExecutor.Moniker != "" && _sqlExecutor.Moniker != null)
      message = _sqlExecutor.Moniker + Environment.NewLine + Environment.NewLine + message;

    DialogResult result = MessageBox.Show(ServiceManager.MainWindow, message, ServiceManager.Messages.DefaultCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
    if (result == DialogResult.Cancel)
      throw new OperationAbortedException();
    return result;
  }

  #region Initialization

  /// <summary>
  /// Translate all static visual component to current culture.
  /// </summary>
  private void _Translate()
  {
    miCardView.Description = ServicesRes.DataViewControl_miCardViewDescription;
    Print.Description = ServicesRes.DataViewControl_miPrintDescription;
    barToolControl.Text = ServicesRes.DataViewControl_toolControlText;
  }

  /// <summary>
  /// Declare and config windows components and their event handler.
  /// </summary>
  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    this.miLobView = new DevExpress.XtraBars.BarButtonItem();
    this.miStartRefresh = new DevExpress.XtraBars.BarButtonItem();
    this.miStopRefresh = new DevExpress.XtraBars.BarButtonItem();
    this.miClear = new DevExpress.XtraBars.BarButtonItem();
    this.miCachedUpdatesMode = new DevExpress.XtraBars.BarCheckItem();
    this.miApplyChanges = new DevExpress.XtraBars.BarButtonItem();
    this.miCancelChanges = new DevExpress.XtraBars.BarButtonItem();
    this.miExportData = new DevExpress.XtraBars.BarButtonItem();
    this.miPaginalMode = new DevExpress.XtraBars.BarCheckItem();
    this.miAutoSearchMode = new DevExpress.XtraBars.BarCheckItem();
    this.btStartRefresh = new DevExpress.XtraBars.BarButtonItem();
    this.btStopRefresh = new DevExpress.XtraBars.BarButtonItem();
    this.btClear = new DevExpress.XtraBars.BarButtonItem();
    this.btCachedUpdatesMode = new DevExpress.XtraBars.BarCheckItem();
    this.btAutoSearchMode = new DevExpress.XtraBars.BarCheckItem();
    this.btApplyChanges = new DevExpress.XtraBars.BarButtonItem();
    this.btCancelChanges = new DevExpress.XtraBars.BarButtonItem();
    this.btExportData = new DevExpress.XtraBars.BarButtonItem();
    this.btPaginalMode = new DevExpress.XtraBars.BarCheckItem();
    this.btFirstPage = new DevExpress.XtraBars.BarButtonItem();
    this.btPrevPage = new DevExpress.XtraBars.BarButtonItem();
    this.edPageLength = new DevExpress.XtraBars.BarEditItem();
    this.ceCounterPage = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
    this.btNextPage = new DevExpress.XtraBars.BarButtonItem();
    this.btLastPage = new DevExpress.XtraBars.BarButtonItem();
    this.btObserverMode = new DevExpress.XtraBars.BarCheckItem();
    this.miObserverMode = new DevExpress.XtraBars.BarCheckItem();
    this.btGridView = new DevExpress.XtraBars.BarButtonItem();
    this.miGridView = new DevExpress.XtraBars.BarButtonItem();
    this.btCardView = new DevExpress.XtraBars.BarButtonItem();
    this.miCardView = new DevExpress.XtraBars.BarButtonItem();
    this.NewRow = new DevExpress.XtraBars.BarButtonItem();
    this.DelRow = new DevExpress.XtraBars.BarButtonItem();
    this.Print = new DevExpress.XtraBars.BarButtonItem();
    this.mgrDataViewControl = new DevExpress.XtraBars.BarManager();
    this.barToolControl = new DevExpress.XtraBars.Bar();
    this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
    this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
    this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
    this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
    this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
    this.dataGrid = new DataGridControl();
    this.dataGridView = new DataGridView();
    this.dataCardView = new DataCardView();
    ((System.ComponentModel.ISupportInitialize)(this.mgrDataViewControl)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataCardView)).BeginInit();
    this.SuspendLayout();
    // 
    // miLobView
    // 
    this.miLobView.Id = -1;
    this.miLobView.Name = "miLobView";
    this.miLobView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btLobView_Click);
    // 
    // miStartRefresh
    // 
    this.miStartRefresh.Id = -1;
    this.miStartRefresh.Name = "miStartRefresh";
    this.miStartRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStartRefresh_Click);
    // 
    // miStopRefresh
    // 
    this.miStopRefresh.Id = -1;
    this.miStopRefresh.Name = "miStopRefresh";
    this.miStopRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStopRefresh_Click);
    // 
    // miClear
    // 
    this.miClear.Id = -1;
    this.miClear.Name = "miClear";
    this.miClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_Click);
    // 
    // miCachedUpdatesMode
    // 
    this.miCachedUpdatesMode.Id = -1;
    this.miCachedUpdatesMode.Name = "miCachedUpdatesMode";
    this.miCachedUpdatesMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCachedUpdatesMode_CheckedChanged);
    // 
    // miApplyChanges
    // 
    this.miApplyChanges.Id = -1;
    this.miApplyChanges.Name = "miApplyChanges";
    this.miApplyChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAcceptAll_Click);
    // 
    // miCancelChanges
    // 
    this.miCancelChanges.Id = -1;
    this.miCancelChanges.Name = "miCancelChanges";
    this.miCancelChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCancelAll_Click);
    // 
    // miExportData
    // 
    this.miExportData.Id = -1;
    this.miExportData.Name = "miExportData";
    this.miExportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btExportData_Click);
    // 
    // miPaginalMode
    // 
    this.miPaginalMode.Id = -1;
    this.miPaginalMode.Name = "miPaginalMode";
    this.miPaginalMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPaginalMode_CheckedChanged);
    // 
    // miAutoSearchMode
    // 
    this.miAutoSearchMode.Id = -1;
    this.miAutoSearchMode.Name = "GridAutoSearchMode";
    this.miAutoSearchMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAutoSearchMode_CheckedChanged);
    // 
    // btStartRefresh
    // 
    this.btStartRefresh.Id = 0;
    this.btStartRefresh.Name = "btStartRefresh";
    this.btStartRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStartRefresh_Click);
    // 
    // btStopRefresh
    // 
    this.btStopRefresh.Id = 1;
    this.btStopRefresh.Name = "btStopRefresh";
    this.btStopRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStopRefresh_Click);
    // 
    // btClear
    // 
    this.btClear.Id = 2;
    this.btClear.Name = "btClear";
    this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_Click);
    // 
    // btCachedUpdatesMode
    // 
    this.btCachedUpdatesMode.Id = 3;
    this.btCachedUpdatesMode.Name = "btCachedUpdatesMode";
    this.btCachedUpdatesMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCachedUpdatesMode_CheckedChanged);
    // 
    // btApplyChanges
    // 
    this.btApplyChanges.Id = 4;
    this.btApplyChanges.Name = "btApplyChanges";
    this.btApplyChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAcceptAll_Click);
    // 
    // btCancelChanges
    // 
    this.btCancelChanges.Id = 5;
    this.btCancelChanges.Name = "btCancelChanges";
    this.btCancelChanges.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btCancelAll_Click);
    // 
    // btExportData
    // 
    this.btExportData.Id = 6;
    this.btExportData.Name = "btExportData";
    this.btExportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btExportData_Click);
    // 
    // btPaginalMode
    // 
    this.btPaginalMode.Id = 7;
    this.btPaginalMode.Name = "btPaginalMode";
    this.btPaginalMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPaginalMode_CheckedChanged);
    // 
    // btFirstPage
    // 
    this.btFirstPage.Id = 8;
    this.btFirstPage.Name = "btFirstPage";
    this.btFirstPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btFirstPage_Click);
    // 
    // btPrevPage
    // 
    this.btPrevPage.Id = 9;
    this.btPrevPage.Name = "btPrevPage";
    this.btPrevPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btPrevPage_Click);
    // 
    // edPageLength
    // 
    this.edPageLength.Id = 10;
    this.edPageLength.Name = "edPageLength";
    this.edPageLength.Edit = this.ceCounterPage;
    // 
    // ceCounterPage
    // 
    this.ceCounterPage.AutoComplete = false;
    this.ceCounterPage.AllowFocused = true;
    this.ceCounterPage.Items.Add("10");
    this.ceCounterPage.Items.Add("100");
    this.ceCounterPage.Items.Add("1000");
    this.ceCounterPage.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
    this.ceCounterPage.Validating += new System.ComponentModel.CancelEventHandler(this.edPageLength_Validating);
    // 
    // btNextPage
    // 
    this.btNextPage.Id = 11;
    this.btNextPage.Name = "btNextPage";
    this.btNextPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btNextPage_Click);
    // 
    // btLastPage
    // 
    this.btLastPage.Id = 12;
    this.btLastPage.Name = "btLastPage";
    this.btLastPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btLastPage_Click);
    // 
    // miObserverMode
    // 
    this.miObserverMode.Id = -1;
    this.miObserverMode.Name = "ObserverMode";
    this.miObserverMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miObserverMode_CheckedChanged);
    // 
    // btObserverMode
    // 
    this.btObserverMode.Id = 13;
    this.btObserverMode.Name = "btObserverMode";
    this.btObserverMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miObserverMode_CheckedChanged);
    // 
    // btAutoSearchMode
    // 
    this.btAutoSearchMode.Id = 14;
    this.btAutoSearchMode.Name = "btAutoSearchMode";
    this.btAutoSearchMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAutoSearchMode_CheckedChanged);
    // 
    // miGridView
    // 
    this.miGridView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.miGridView.GroupIndex = 2;
    this.miGridView.Id = -1;
    this.miGridView.Name = "GridView";
    this.miGridView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGridView_Click);
    // 
    // btGridView
    // 
    this.btGridView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.btGridView.GroupIndex = 1;
    this.btGridView.Id = 13;
    this.btGridView.Name = "btGridView";
    this.btGridView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGridView_Click);
    // 
    // miCardView
    // 
    this.miCardView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.miCardView.GroupIndex = 2;
    this.miCardView.Id = -1;
    this.miCardView.Name = "CardView";
    this.miCardView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCardView_Click);
    // 
    // btCardView
    // 
    this.btCardView.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
    this.btCardView.GroupIndex = 1;
    this.btCardView.Id = 13;
    this.btCardView.Name = "btCardView";
    this.btCardView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCardView_Click);
    // 
    // NewRow
    // 
    this.NewRow.Id = -1;
    this.NewRow.Name = "NewRow";
    this.NewRow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miNewRow_Click);
    // 
    // DelRow
    // 
    this.DelRow.Id = -1;
    this.DelRow.Name = "DelRow";
    this.DelRow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miDelRow_Click);
    // 
    // Print
    // 
    this.Print.Id = -1;
    this.Print.Name = "Print";
    this.Print.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miPrint_Click);
    // 
    // mgrDataViewControl
    // 
    this.mgrDataViewControl.AllowCustomization = false;
    this.mgrDataViewControl.AllowShowToolbarsPopup = false;
    this.mgrDataViewControl.AllowQuickCustomization = false;
    this.mgrDataViewControl.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                            this.barToolControl});
    this.mgrDataViewControl.Controller = this.barAndDockingController;
    this.mgrDataViewControl.DockControls.Add(this.barDockControlTop);
    this.mgrDataViewControl.DockControls.Add(this.barDockControlBottom);
    this.mgrDataViewControl.DockControls.Add(this.barDockControlLeft);
    this.mgrDataViewControl.DockControls.Add(this.barDockControlRight);
    this.mgrDataViewControl.Form = this;
    this.mgrDataViewControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                this.btCachedUpdatesMode,
                                                                this.btApplyChanges,
                                                                this.btCancelChanges,
                                                                this.btStartRefresh,
                                                                this.btStopRefresh,
                                                                this.btClear,
                                                                this.btPaginalMode,
                                                                this.btFirstPage,
                                                                this.btPrevPage,
                                                                this.edPageLength,
                                                                this.btNextPage,
                                                                this.btLastPage,
                                                                this.btObserverMode,
                                                                this.btGridView,
                                                                this.btCardView,
                                                                this.btAutoSearchMode});
    this.mgrDataViewControl.MaxItemId = 12;
    this.mgrDataViewControl.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
    this.mgrDataViewControl.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mgrDataViewControl_ItemClick);
    // 
    // barToolControl
    // 
    this.barToolControl.BarName = "Tool Bar";
    this.barToolControl.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
    this.barToolControl.DockCol = 0;
    this.barToolControl.DockRow = 0;
    this.barToolControl.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
    this.barToolControl.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btStartRefresh),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btStopRefresh),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btClear),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btCachedUpdatesMode, true),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btApplyChanges),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btCancelChanges),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btPaginalMode, true),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btFirstPage),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btPrevPage),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.edPageLength),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btNextPage),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btLastPage),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btGridView, true),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btCardView),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btObserverMode, true),
                                                                              new DevExpress.XtraBars.LinkPersistInfo(this.btAutoSearchMode, true)});
    this.barToolControl.OptionsBar.AllowQuickCustomization = false;
    this.barToolControl.OptionsBar.DisableClose = true;
    this.barToolControl.OptionsBar.DisableCustomization = true;
    this.barToolControl.OptionsBar.DrawDragBorder = false;
    this.barToolControl.OptionsBar.UseWholeRow = true;
    // 
    // barAndDockingController
    // 
    this.barAndDockingController.PaintStyleName = "Office2003";
    this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
    this.barAndDockingController.PropertiesBar.ScaleIcons = false;
    //       
    // dataGrid
    //       
    this.dataGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.dataGrid.Location = new System.Drawing.Point(1, 0);
    this.dataGrid.Name = "dataGrid";
    this.dataGrid.Size = new System.Drawing.Size(150, 127);
    this.dataGrid.TabIndex = 4;
    this.dataGrid.UseEmbeddedNavigator = true;
    this.dataGrid.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.dataGrid.LookAndFeel.UseDefaultLookAndFeel = false;
    this.dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DataGrid_MouseUp);
    this.dataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGrid_KeyDown);
    this.dataGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DataGrid_KeyUp);
    this.dataGrid.ViewRegistered += new DevExpress.XtraGrid.ViewOperationEventHandler(this.dataWin_ViewRegistered);
    this.dataGrid.ViewRemoved += new DevExpress.XtraGrid.ViewOperationEventHandler(this.dataWin_ViewRemoved);
    //       
    // dataGridView
    //       
    this.dataGridView.GridControl = this.dataGrid;
    this.dataGridView.Name = "dataGridView";
    this.dataGridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.DataView_CellValueChanged);
    //       
    // dataCardView
    //       
    this.dataCardView.GridControl = this.dataGrid;
    this.dataCardView.Name = "dataCardView";
    this.dataCardView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.DataView_CellValueChanged);
    // 
    // DataViewControl
    // 
    this.AllowDrop = true;
    this.BackColor = SystemColors.ControlDark;
    this.Controls.AddRange(new Control[] {
                                           this.dataGrid,
                                           this.barDockControlLeft,
                                           this.barDockControlRight,
                                           this.barDockControlBottom,
                                           this.barDockControlTop});
    this.Name = "DataViewControl";
    this.Paint += new System.Windows.Forms.PaintEventHandler(this.DataViewControl_Paint);
    ((System.ComponentModel.ISupportInitialize)(this.mgrDataViewControl)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.dataCardView)).EndInit();
    this.ResumeLayout(false);
  }

  /// <summary>
  /// Creates three timers: fetch idle at 100 ms, observer debounce at 1001 ms and LOB viewer
  /// refresh at 200 ms. Each tick handler disables its timer first, so they act as one-shot timers
  /// that are restarted by toggling Enabled.
  /// </summary>
  private void _timers()
  {
    _fetchTimer = new System.Windows.Forms.Timer();
    _fetchTimer.Interval = 100;
    _fetchTimer.Tick += new System.EventHandler(FetchTimer_Tick);
    _observerTimer = new System.Windows.Forms.Timer();
    _observerTimer.Interval = 1001;
    _observerTimer.Tick += new System.EventHandler(this.OnTimerHandler);

    _lobViewerTimer = new System.Windows.Forms.Timer();
    _lobViewerTimer.Interval = 200;
    _lobViewerTimer.Tick += new EventHandler(LobViewerTimer_Tick);
  }
  #endregion

  /// <summary>
  /// These two handle the detail list loading events hooked in CreateGrid, showing a wait cursor
  /// while a detail list loads.
  /// </summary>
  private void DataGrid_Restore(object sender, EventArgs e)
  {
    dataGrid.Cursor = Cursors.Default;
  }

  private void DataGrid_Maximize(object sender, EventArgs e)
  {
    dataGrid.Cursor = Cursors.WaitCursor;
  }

  /// <summary>
  /// Takes over every navigator click. Remove gets custom handling. A detached new row is cancelled
  /// instead of deleted. Otherwise the selected rows, or the focused row when none are selected,
  /// are deleted after a confirmation that is skipped in cached mode. A delete failing for lack of
  /// key information gets its own message. The Win32 focus is restored afterwards, and other
  /// buttons run their default action.
  /// </summary>
  private void dataNavigator_ButtonClick(object sender, DevExpress.XtraEditors.NavigatorButtonClickEventArgs e)
  {
    e.Handled = true;
    ColumnView view = dataGrid.FocusedView as ColumnView;
    if (view == null)
      return;

    if (e.Button == dataGrid.EmbeddedNavigator.Buttons.Remove)
    {
      // The confirmation dialog can steal the Win32 focus, so the focused window is saved and
      // restored after the delete.
      IntPtr focused = UnsafeNativeMethods.GetFocus();
      DataRow row = null;
      if (view.SelectedRowsCount == 1)
        row = view.GetDataRow(view.FocusedRowHandle);
      // No prompt is needed in cached mode, because nothing is written until Apply, or when the
      // row was never added to the table.
      if (IsCachedUpdatesMode() || (row != null && row.RowState == DataRowState.Detached) ||
        ServiceManager.Messages.AskQuestion((IWin32Window)null, SR.AskRowsDelete))
      {
        try
        {
          if (row != null && row.RowState == DataRowState.Detached)
          {
            dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
            view.MoveLastVisible();
          }
          else if (view.SelectedRowsCount > 0)
          {
            // Deleting selected rows can leave the row in an edit state, so the edit is cancelled
            // right after.
            view.DeleteSelectedRows();
            dataGrid.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
          }
          else
            view.DeleteRow(view.FocusedRowHandle);
        }
        catch (DBConcurrencyException)
        {
          ServiceManager.Messages.ShowError((IWin32Window)null, ErrorsRes.DeleteCommandFailed);
        }
        catch (InvalidOperationException ex)
        {
          // Only the missing-key case, recognised by "SelectCommand" in the message, is shown
          // here. Other InvalidOperationExceptions are rethrown past the general catch below.
          if (ex.Message.IndexOf("SelectCommand") != -1)
            ServiceManager.Messages.ShowError((IWin32Window)null, ErrorsRes.DeleteCommandFailedNoKeyInfo);
          else
            throw;
        }
        catch (Exception ex)
        {
          ServiceManager.Messages.ShowError(this, ex);
        }
      }
      UnsafeNativeMethods.SetFocus(focused);
    }
    else
      e.Button.DoClick();
    view.ClearSelection();
    _SetControlState(this, null);
  }

  #region Drag and drop

  /// <summary>
  /// Entering accepts only metadata objects. OnDragOver then narrows this to tables, and only in
  /// the tool-window instance while idle.
  /// </summary>
  protected override void OnDragEnter(DragEventArgs e)
  {
    if (e.Data.GetDataPresent("CF_META_DATA_OBJECT"))
      e.Effect = DragDropEffects.Copy;
    else
      e.Effect = DragDropEffects.None;
  }

  protected override void OnDragOver(DragEventArgs e)
  {
    if (ServiceManager.DataView != null && _integratedWithApp && !IsRefreshing && e.Data.GetDataPresent("CF_META_DATA_TABLE"))
      e.Effect = DragDropEffects.Copy;
    else
      e.Effect = DragDropEffects.None;
  }

  /// <summary>
  /// Dropping a table clears the tag so _showTable reloads even the same table. Cluster objects and
  /// other drops fall through to the base handling.
  /// </summary>
  protected override void OnDragDrop(DragEventArgs e)
  {
    if (ServiceManager.DataView != null && _integratedWithApp && !IsRefreshing)
    {
      IDbTable table = e.Data.GetData("CF_META_DATA_TABLE") as IDbTable;
      if (table != null && ((IDbObject)table).ObjectType != "Cluster")
      {
        dataGrid.Tag = null;
        _showTable(table);
        return;
      }
    }
    base.OnDragDrop(e);
  }

  #endregion

  /// <summary>
  /// The grid is kept inset by its left position. Width and height are corrected only when they
  /// drift by more than that inset. For example, at location (1,0) with client size 300x200 and
  /// grid size 150x127, the height becomes 199 and the width 298.
  /// </summary>
  protected override void OnSizeChanged(EventArgs e)
  {
    base.OnSizeChanged(e);
    if (Math.Abs(dataGrid.Height - (ClientSize.Height - dataGrid.Location.Y)) > dataGrid.Location.X)
      dataGrid.Height = ClientSize.Height - dataGrid.Location.Y - dataGrid.Location.X;
    if (Math.Abs(dataGrid.Width - ClientSize.Width) > dataGrid.Location.X)
      dataGrid.Width = ClientSize.Width - dataGrid.Location.X * 2;
  }

  /// <summary>
  /// Loads a whole table with "SELECT * FROM" followed by its full name, switching to the table's
  /// connection when needed. The offset resets to 0 and the query runs through RunSqlSynchronously.
  /// </summary>
  private void _showTable(IDbTable table)
  {
    if (_initializing)
      return;
    // The same table is not reloaded unless observer mode requested it.
    if (dataGrid.Tag == table && !_reloadTableRequested)
      return;

    // Off screen the load is deferred to the next Paint, so hidden windows do not run queries.
    if (!IsOnScreen)
    {
      _mustShowTable = table;
    }
    else
    {
      string sql = string.Format("SELECT * FROM {0}", ((IDbObject)table).FullName);
      // Changing the connection goes through the ConnectionSupport setter, which may reset the
      // grid and the executor before the query runs.
      if (ConnectionSupport != ((IDbObject)table).ConnectionSupport)
        ConnectionSupport = ((IDbObject)table).ConnectionSupport;
      dataGrid.Tag = table;
      _tableName = ((IDbObject)table).FullName;
      _reloadTableRequested = false;
      _SetToolWindowText();
      dataGrid.CurrentPageOffset = 0;
      RunSqlSynchronously(sql);
    }
  }

  #region Popup menu implementing

  /// <summary>
  /// A right click opens the context menu. On other buttons, once a cell value has changed, a click
  /// on a grid cell or card field commits the current row.
  /// </summary>
  private void DataGrid_MouseUp(object sender, MouseEventArgs e)
  {
    if (e.Button == MouseButtons.Right)
    {
      if (dataGrid.CanShowMenu)
        DisplayContextMenu(System.Windows.Forms.Cursor.Position);
    }
    else
    {
      DevExpress.XtraGrid.Views.Base.ViewInfo.BaseHitInfo hitInfo = dataGrid.FocusedView.CalcHitInfo(dataGrid.PointToClient(System.Windows.Forms.Cursor.Position));
      if (_cellValueChanged && hitInfo != null)
      {
        if (hitInfo is DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo && ((DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo)hitInfo).HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.RowCell)
          dataGridView.UpdateCurrentRow();
        else if (hitInfo is DevExpress.XtraGrid.Views.Card.ViewInfo.CardHitInfo && ((DevExpress.XtraGrid.Views.Card.ViewInfo.CardHitInfo)hitInfo).HitTest == DevExpress.XtraGrid.Views.Card.ViewInfo.CardHitTest.Field)
          dataCardView.UpdateCurrentRow();
      }
    }
  }

  /// <summary>
  /// Insert alone appends a row, Ctrl+Insert copies and Shift+Insert pastes. Ctrl+Delete removes
  /// rows, Ctrl+Shift+Delete clears all data, and Ctrl+0 sets the cell to NULL. Each shortcut
  /// checks the matching Can method first.
  /// </summary>
  private void DataGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
  {
    switch (e.KeyCode)
    {
      case Keys.Insert:
        if (!e.Control && !e.Alt && !e.Shift && CanAddRow())
          this.HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.Append);
        else if (e.Control && !e.Alt && CanCopy)
          Copy();
        else if (e.Shift && !e.Alt && CanPaste)
          Paste();
        break;
      case Keys.Delete:
        if (e.Control && !e.Alt && !e.Shift && CanDeleteRow())
          this.HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.Remove);
        if (e.Control && !e.Alt && e.Shift && HasRows())
          ClearData();
        break;
      case Keys.D0:
      case Keys.NumPad0:
        if (e.Control && !e.Alt && !e.Shift)
          ClearCellValue();
        break;
    }
  }

  /// <summary>
  /// The Apps key opens the menu over the focused column. For example, visible widths 80 and 120
  /// before a focused column at index 2 give x = 200 in grid coordinates.
  /// </summary>
  private void DataGrid_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
  {
    if (e.KeyCode == Keys.Apps)
    {
      int left = 0;
      ColumnView viewFocused = (ColumnView)dataGrid.FocusedView;
      if (viewFocused.FocusedColumn != null)
      {
        for (int i = 0; i < viewFocused.FocusedColumn.VisibleIndex; i++)
          left += viewFocused.GetVisibleColumn(i).VisibleWidth;
      }
      this.DisplayContextMenu(dataGrid.PointToScreen(new Point(left, 0)));
    }
  }

  private void barPopupMenu_CloseUp(object sender, EventArgs e)
  {
  }

  #endregion

  #region Edit menu commands
  private void btLobView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    ((IWindow)_lobWin).Activate();
  }
  /// <summary>
  /// The handler for menu command Refresh.
  /// </summary>
  /// <param name="sender">the menu item</param>
  /// <param name="e"></param>
  private void btStartRefresh_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    RefreshSynchronously();
  }
  private void btStopRefresh_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    CancelRefresh();
  }
  private void btClear_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    ClearData();
  }
  private void btCancelAll_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    DiscardChanges();
  }
  private void btAcceptAll_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    CommitChanges();
  }

  private void btCachedUpdatesMode_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    ToggleCachedUpdates();
  }

  private void btExportData_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    ExportData();
  }

  private void btPaginalMode_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    PaginalMode = !PaginalMode;
  }

  private void btAutoSearchMode_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    SetAutoSearchMode(!IsAutoSearchEnabled());
    _SetControlState(this, EventArgs.Empty);
  }

  private void btFirstPage_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    GoToFirstPage();
  }
  private void btPrevPage_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    GoToPreviousPage();
  }
  private void btNextPage_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    GoToNextPage();
  }

  /// <summary>
  /// The Last button only refreshes the paging state, and it stays disabled because CanGoToLastPage
  /// returns false.
  /// </summary>
  private void btLastPage_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    RefreshPagingState();
  }

  private void miObserverMode_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    ToggleObserverMode(sender);
  }

  private void miGridView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    if (_cardViewMode)
      SetCardViewMode(false);
  }

  private void miCardView_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    if (!_cardViewMode)
      SetCardViewMode(true);
  }

  private void miPrint_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    dataGrid.ShowPrintPreview();
  }

  /// <summary>
  /// Each selection change in observer mode marks a reload. On screen the 1001 ms timer is
  /// restarted, so quick successive selections load only the last one. Off screen the handler runs
  /// at once, and _showTable then defers the load to Paint.
  /// </summary>
  private void HierarchyWindow_SelectionChanged(object sender, EventArgs e)
  {
    if ((bool)ServiceManager.Options.GetValue("DataEditor", "ObserverMode"))
    {
      _reloadTableRequested = true;
      if (IsOnScreen)
      {
        _observerTimer.Enabled = false;
        _observerTimer.Enabled = true;
      }
      else
        OnTimerHandler(_observerTimer, EventArgs.Empty);
    }
  }

  /// <summary>
  /// Fires when no tenth-of-second boundary restarted the timer, meaning rows have stopped
  /// arriving. The fetch is ended only when no other busy flag remains.
  /// </summary>
  private void FetchTimer_Tick(object sender, EventArgs e)
  {
    _isReading = false;
    if (!IsRefreshing)
      EndFetch();
  }

  /// <summary>
  /// Runs once per timer start. When idle, the first selected hierarchy node is shown if it is a
  /// table other than a Cluster.
  /// </summary>
  private void OnTimerHandler(object sender, System.EventArgs e)
  {
    _observerTimer.Enabled = false;

    if (!IsRefreshing)
    {
      INode node = null;
      if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Count > 0)
        node = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];

      if (node != null && node.NodeObject is IDbTable && ((IDbObject)node.NodeObject).ObjectType != "Cluster")
        _showTable((IDbTable)node.NodeObject);
    }
  }

  /// <summary>
  /// Invalid page-length text keeps the editor focused and shows an error. Valid text is applied at
  /// once.
  /// </summary>
  private void edPageLength_Validating(object sender, System.ComponentModel.CancelEventArgs e)
  {
    e.Cancel = !ApplyPageLength((sender as DevExpress.XtraEditors.BaseEdit).Text);
    if (e.Cancel)
      ServiceManager.Messages.ShowError(sender as Control, SR.DataViewControl_InvalidPageLength);
  }
  #endregion

  #region Large object viewer

  /// <summary>
  /// The timer is stopped before the update so the viewer refreshes once per focus change.
  /// </summary>
  private void LobViewerTimer_Tick(object sender, EventArgs e)
  {
    _lobViewerTimer.Stop();
    if (!this.IsDisposed)
      UpdateLobViewer();
  }

  public void UpdateLobViewer()
  {
    LobViewControl.UpdateLobViewer(dataGrid, new LobColumnProcessHandler(ProcessLobColumn));
  }

  /// <summary>
  /// Decides whether a column can be shown in the LOB viewer. String and byte[] columns pass their
  /// value unchanged. Registered provider types are converted with their converter, and a null
  /// value becomes DBNull. The Lob marks byte[] as binary. Unregistered types return null.
  /// </summary>
  private ILobData ProcessLobColumn(DevExpress.XtraGrid.Columns.GridColumn column, ref object value)
  {
    ILobData lob = null;
    System.Type valueType = null;
    System.Type columnType = column.ColumnType;
    TypeConverter converter = null;
    if (columnType == typeof(string) || columnType == typeof(byte[]))
      valueType = columnType;
    else
    {
      valueType = _typesToConvert[column.ColumnType] as System.Type;
      converter = _converters[column.ColumnType] as TypeConverter;
    }

    if (valueType != null)
    {
      if (converter == null || column.View.FocusedValue == DBNull.Value)
        value = column.View.FocusedValue;
      else if (column.View.FocusedValue == null)
        value = DBNull.Value;
      else
        value = converter.ConvertTo(column.View.FocusedValue, valueType);
      lob = new Lob(valueType == typeof(byte[]));
    }
    return lob;
  }

  /// <summary>
  /// The timer runs only while the LOB window is visible and hosts a LobViewControl. Restart stops
  /// it first, so a new focus change delays the update by the full 200 ms.
  /// </summary>
  private void UpdateLobViewerTimer(bool restart)
  {
    if (_lobViewerTimer == null || _lobWin == null)
      return;
    if (restart)
      _lobViewerTimer.Stop();
    _lobViewerTimer.Enabled = ((IWindow)_lobWin).Visible && _lobWin.HostedControl is LobViewControl;
  }

  #endregion

  /// <summary>
  /// Only the tool-window instance owns a toolbar, so only it updates button states here. Every
  /// instance updates the selection and navigator buttons.
  /// </summary>
  private void _SetControlState(object sender, EventArgs e)
  {
    if (_integratedWithApp)
    {
      btCancelChanges.Enabled = miCancelChanges.Enabled = HasPendingEdits();
      btApplyChanges.Enabled = miApplyChanges.Enabled = HasPendingEdits();
      btClear.Enabled = miClear.Enabled = HasRows();
      btStartRefresh.Enabled = miStartRefresh.Enabled = CanRefresh();
      btStopRefresh.Enabled = miStopRefresh.Enabled = IsBusy();
      btExportData.Enabled = miExportData.Enabled = HasDisplayedRows();
      btObserverMode.Enabled = miObserverMode.Enabled = !IsRefreshing;
      btCachedUpdatesMode.Enabled = miCachedUpdatesMode.Enabled = !IsRefreshing;
      btAutoSearchMode.Enabled = miAutoSearchMode.Enabled = !IsRefreshing && !IsCardViewMode();
      btGridView.Enabled = miGridView.Enabled = !IsRefreshing;
      btCardView.Enabled = miCardView.Enabled = !IsRefreshing;
      NewRow.Enabled = CanAddRow();
      DelRow.Enabled = CanDeleteRow();
      UpdatePagingButtons();
    }
    UpdateSelection();
  }

  /// <summary>
  /// Paging is unavailable while busy or with several tables, and then it is shown unchecked
  /// regardless of the mode. The page-length editor follows the checked state.
  /// </summary>
  private void UpdatePagingButtons()
  {
    btPaginalMode.Enabled = miPaginalMode.Enabled = !IsRefreshing && !HasMultipleTables();
    if (btPaginalMode.Enabled)
      btPaginalMode.Checked = miPaginalMode.Checked = _paginalMode;
    else
      btPaginalMode.Checked = miPaginalMode.Checked = false;
    btFirstPage.Enabled = CanGoToFirstPage();
    btPrevPage.Enabled = CanGoToPreviousPage();
    edPageLength.Enabled = btPaginalMode.Checked;
    btNextPage.Enabled = CanGoToNextPage();
    btLastPage.Enabled = CanGoToLastPage();
  }

  /// <summary>
  /// In multi-select views an empty selection is filled with the focused row, so Copy and Remove
  /// have something to act on.
  /// </summary>
  private void UpdateSelection()
  {
    ColumnView view = dataGrid.FocusedView as ColumnView;
    if (view != null && view.IsMultiSelect && view.SelectedRowsCount == 0 && view.FocusedRowHandle != InvalidRowHandle)
      view.SelectRow(view.FocusedRowHandle);
    dataGrid.EmbeddedNavigator.Buttons.Append.Enabled = CanAddRow();
    dataGrid.EmbeddedNavigator.Buttons.Remove.Enabled = CanDeleteRow();
  }

  /// <summary>
  /// Shows the context menu of the grid at the given screen point.
  /// </summary>
  private void DisplayContextMenu(Point point)
  {
    foreach (DevExpress.XtraBars.BarItemLink link in barPopupMenu.ItemLinks)
    {
      if (link.Item == miObserverMode)
        link.Visible = _integratedWithApp;
      // While the main window is disabled, cached-update, paging, LOB and observer items are
      // hidden from the popup.
      if (!UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle))
      {
        if (link.Item == miCachedUpdatesMode || link.Item == miApplyChanges || link.Item == miCancelChanges ||
          link.Item == miPaginalMode || link.Item == miLobView || link.Item == miObserverMode)
          link.Visible = false;
      }
    }
    miStartRefresh.Enabled = CanRefresh();
    miStopRefresh.Enabled = IsBusy();
    miClear.Enabled = HasRows();
    miApplyChanges.Enabled = HasPendingEdits();
    miCancelChanges.Enabled = HasPendingEdits();
    miExportData.Enabled = HasDisplayedRows();
    miCardView.Enabled = !IsRefreshing;
    Print.Enabled = !IsRefreshing;
    miAutoSearchMode.Enabled = !IsRefreshing && !IsCardViewMode();
    NewRow.Enabled = CanAddRow();
    DelRow.Enabled = CanDeleteRow();
    miObserverMode.Visibility = _integratedWithApp ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

    // The shown popup is kept in barAccessibleMenu so Dispose can release it.
    barAccessibleMenu = barPopupMenu;
    barPopupMenu.ShowPopup(point);
  }

  private void focusedColumnChangedHandler(object sender, FocusedColumnChangedEventArgs e)
  {
    UpdateLobViewerTimer(true);
  }

  private void focusedRowChangedHandler(object sender, FocusedRowChangedEventArgs e)
  {
    UpdateLobViewerTimer(true);
  }

  private void dataView_GotFocus(object sender, EventArgs e)
  {
    UpdateLobViewerTimer(false);
  }

  /// <summary>
  /// Marks that a cell was edited, so the next mouse-up on a cell commits the row. The LOB viewer
  /// timer is refreshed without restarting.
  /// </summary>
  private void DataView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
  {
    _cellValueChanged = true;
    UpdateLobViewerTimer(false);
  }

  private void connectionHandler_NodeChanged(object sender, NodeEventArgs e)
  {
    if (_connectionSupport != null && e.Node == _connectionSupport.DataConnection)
      _SetToolWindowText();
  }

  /// <summary>
  /// When the connection bound to this view is deleted, the data is cleared and the connection
  /// dropped. The setter then rebuilds the caption.
  /// </summary>
  private void connectionHandler_NodeDeleted(object sender, NodeEventArgs e)
  {
    if (_connectionSupport != null && e.Node == _connectionSupport.DataConnection)
    {
      ClearData();
      ResetGrid();
      ConnectionSupport = null;
    }
  }

  /// <summary>
  /// Gives every view the grid registers, including detail views, the same bar manager, focus,
  /// selection and editability handling as the main views. dataWin_ViewRemoved undoes the focus and
  /// caption hooks.
  /// </summary>
  private void dataWin_ViewRegistered(object sender, DevExpress.XtraGrid.ViewOperationEventArgs e)
  {
    ColumnView view = e.View as ColumnView;
    if (view == null)
      return;
    if (view is DataGridView)
      ((DataGridView)view).Helper.BarManager = this.mgrDataViewControl;
    else if (view is DataCardView)
      ((DataCardView)view).Helper.BarManager = this.mgrDataViewControl;
    view.FocusedColumnChanged += _focusedColumnChangedHandler;
    view.FocusedRowChanged += _focusedRowChangedHandler;
    view.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.DataView_SelectionChanged);
    view.OptionsBehavior.Editable = !ReadOnlyData;
    view.GotFocus += new System.EventHandler(this.dataView_GotFocus);
    DevExpress.XtraGrid.Views.Card.CardView cardView = view as DevExpress.XtraGrid.Views.Card.CardView;
    if (cardView != null)
      cardView.CustomDrawCardCaption += _cardCaptionCustomDrawHandler;
  }

  private void dataWin_ViewRemoved(object sender, DevExpress.XtraGrid.ViewOperationEventArgs e)
  {
    ColumnView view = e.View as ColumnView;
    if (view == null)
      return;
    view.FocusedColumnChanged -= _focusedColumnChangedHandler;
    view.FocusedRowChanged -= _focusedRowChangedHandler;
    view.GotFocus -= new System.EventHandler(this.dataView_GotFocus);
    DevExpress.XtraGrid.Views.Card.CardView cardView = view as DevExpress.XtraGrid.Views.Card.CardView;
    if (cardView != null)
      cardView.CustomDrawCardCaption -= _cardCaptionCustomDrawHandler;
  }

  /// <summary>
  /// For a standalone view, activating its document shows this view's page length in the shared
  /// combo box, since several views share that box.
  /// </summary>
  private void DataWin_DocumentActivated(IDocument document)
  {
    if (_integratedWithApp)
      return;
    IDocumentView documentView = document.Views["Data"];
    if (documentView != null && documentView.Control == this &&
      document.Window.ActiveView == documentView)
    {
      DataViewCommands.PageLengthComboBox.Text = _pageLength.ToString();
    }
  }

  /// <summary>
  /// A failed query puts the previous table tag and name back, so the caption and later refreshes
  /// refer to the last successful table. _isExecuting is left alone while a start is in progress.
  /// </summary>
  private void AsyncOperationFailed(object sender, AsyncExceptionEventArgs e)
  {
    if (IsDisposed || dataGrid == null)
      return;
    if (!_isStarting)
      _isExecuting = false;
    dataGrid.Tag = _lastTableTag;
    if (_lastTableTag != null)
      _tableName = ((IDbObject)(_lastTableTag as IDbTable)).FullName;
    _SetControlState(this, null);
    _SetToolWindowText();
  }

  /// <summary>
  /// A finished query makes the current tag the one to fall back to on a later failure.
  /// </summary>
  private void AsyncOperationDone(object sender, AsyncOperationEventArgs e)
  {
    if (IsDisposed || dataGrid == null)
      return;
    _lastTableTag = dataGrid.Tag;
    if (!_isStarting)
      _isExecuting = false;
    _SetControlState(this, null);
  }

  /// <summary>
  /// Detail levels follow the current mode, so expanded details appear as cards in card mode and as
  /// grids otherwise.
  /// </summary>
  private void dataGridView_MasterRowGetLevelDefaultView(object sender, DevExpress.XtraGrid.Views.Grid.MasterRowGetLevelDefaultViewEventArgs e)
  {
    if (_cardViewMode)
    {
      DataCardView view = new DataCardView();
      view.GridControl = dataGrid;
      e.DefaultView = view;
    }
    else
    {
      DataGridView view = new DataGridView();
      view.GridControl = dataGrid;
      e.DefaultView = view;
    }
  }

  private void mgrDataViewControl_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    _SetControlState(this, null);
  }

  /// <summary>
  /// Event handler for node changed in hierarchy.
  /// </summary>
  private void ConnectionNode_Changed(object sender, NodeEventArgs e)
  {
    IDbTable nodeObject = e.Node.NodeObject as IDbTable;
    if (nodeObject == null || dataGrid.Tag == null || nodeObject != dataGrid.Tag || !isLocalQuery)
      return;
    // A renamed table keeps working: its name and SELECT text are updated, so the next refresh
    // queries the new name.
    if (((IDbObject)nodeObject).FullName != _tableName)
    {
      _tableName = ((IDbObject)nodeObject).FullName;
      (_dataSet.Tables[0] as IDbDataTable).SelectCommand.CommandText = String.Format("SELECT * FROM {0}", _tableName);
    }
    _SetToolWindowText();
  }

  /// <summary>
  /// Event handler for node deleted in hierarchy.
  /// </summary>
  private void ConnectionNode_Deleted(object sender, NodeEventArgs e)
  {
    // Clears the data only when the deleted node is the table being shown.
    if (dataGrid.Tag == e.Node.NodeObject)
    {
      dataGrid.Tag = null;
      _lastTableTag = null;
      ClearData();
      _SetToolWindowText();
    }
  }

  private void miNewRow_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.Append);
  }

  private void miDelRow_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
  {
    HandleNavigatorButton(DevExpress.XtraEditors.NavigatorButtonType.Remove);
  }

  /// <summary>
  /// Calls if selection was changed
  /// </summary>
  private void DataView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
  {
    UpdateSelection();
  }

  /// <summary>
  /// A standalone data document cannot close while rows are still being read. The user is told why,
  /// and the close is cancelled.
  /// </summary>
  private void DocumentClosing(IDocument document, ref bool cancel)
  {
    if (_integratedWithApp)
      return;
    IDocumentView documentView = document.Views["Data"];
    if (documentView != null && documentView.Control == this)
    {
      if (_isReading)
      {
        ServiceManager.Messages.ShowMessage(this, SR.CannotCloseDocument);
        cancel = true;
      }
    }
  }

  #region Columns properties restoration implement

  /// <summary>
  /// Snapshot of one column's width, group, filter, sort mode, order and sort index, taken by
  /// SaveViewState and applied by position in RestoreViewState.
  /// </summary>
  private class ColumnState
  {
    private string _fieldName;
    private int _width;
    private int _groupIndex;
    private DevExpress.XtraGrid.ColumnFilterMode _filterMode;
    private DevExpress.XtraGrid.ColumnSortMode _sortMode;
    private DevExpress.Data.ColumnSortOrder _sortOrder;
    private int _orderIndex;
    private DevExpress.XtraGrid.Columns.ColumnFilterInfo _filterInfo = null;

    public ColumnState(DevExpress.XtraGrid.Columns.GridColumn column)
    {
      _fieldName = column.FieldName;
      _width = column.Width;
      _groupIndex = column.GroupIndex;
      _filterInfo = new DevExpress.XtraGrid.Columns.ColumnFilterInfo(column.FilterInfo.FilterString, column.FilterInfo.DisplayText, column.FilterInfo.Value, column.FilterInfo.Type);
      _filterMode = column.FilterMode;
      _orderIndex = column.SortIndex;
      _sortMode = column.SortMode;
      _sortOrder = column.SortOrder;
    }

    /// <summary>
    /// Returns false without changing anything when the field name differs, which makes
    /// RestoreViewState stop. A negative saved group index leaves the column's grouping unchanged.
    /// The saved filter object is handed over and then cleared.
    /// </summary>
    public bool ApplyTo(DevExpress.XtraGrid.Columns.GridColumn column)
    {
      if (column.FieldName != _fieldName)
        return false;

      column.Width = _width;
      if (_groupIndex >= 0)
      {
        column.GroupIndex = _groupIndex;
        column.Group();
      }
      column.FilterInfo = _filterInfo;
      _filterInfo = null;
      column.FilterMode = _filterMode;
      column.SortIndex = _orderIndex;
      column.SortMode = _sortMode;
      column.SortOrder = _sortOrder;
      return true;
    }
  }
  #endregion
}
