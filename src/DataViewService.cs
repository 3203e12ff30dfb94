/*
 * Supplies data view controls and a LOB editing dialog, and tracks which data view last had focus
 * so its LOB viewer is refreshed when the LOB tool window is activated. Window activation events
 * and the SetActiveView/ClearActiveView calls keep m_lastActiveLobHost current. When a document
 * closes, its data view is asked to resolve pending edits, and the close is cancelled if that is
 * aborted.
 */
using System;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class DataViewService : IDataViewService
{
  #region Fields

  private IToolWindow m_window;
  /// <summary>
  /// Last activated data view, or null; DeactivateLobHost reads it.
  /// </summary>
  private object m_lastActiveLobHost = null;

  #endregion

  #region Constructors

  public DataViewService()
  {
    int tempProbeId = Tracer.Enter("DataViewService");

    m_window = ServiceManager.Windows.FindToolWindow( ConfigRes.DataWindowId );

    ServiceManager.Documents.DocumentClosing += new DocumentClosingEventHandler( Documents_DocumentClosing );
    ServiceManager.Windows.WindowActivated += new WindowEventHandler( Windows_WindowActivated );

    // Runs the activation handler once for the window that is already active, so the field is set
    // before any event arrives.
    Windows_WindowActivated( ServiceManager.Windows.ActiveWindow );
  }

  #endregion

  #region IDataViewService Members

  public IDataView DefaultDataView
  {
    get { return (IDataView)m_window.HostedControl; }
  }

  public IWindow Window
  {
    get { return m_window; }
  }

  public IDataView CreateDataView()
  {
    return new DataViewControl( false );
  }

  /// <summary>
  /// Returns the original object unless the editor closes with OK and the LOB reports a
  /// modification, in which case the edited value is returned.
  /// </summary>
  public object EditLobData( object data )
  {
    ILobData lob = new Lob( false );
    lob.Initialize( data );

    try
    {
      using ( LobEditorForm form = new LobEditorForm() )
      {
        if ( form.ShowLob( lob ) == DialogResult.OK && lob.Modified )
          data = lob.Value;
      }
    }
    finally
    {
      // Forces a garbage collection after the editor closes, whether or not ShowLob threw.
      GC.Collect();
    }

    return data;
  }

  #endregion

  #region Private Members

  internal static object CreateDataWindow()
  {
    DataViewControl dataView = new DataViewControl( true );
    dataView.HelpKeyword = CommonHelpKeywords.DataWindow;

    return dataView;
  }

  internal static object CreateLobViewWindow()
  {
    LobViewControl lobView = new LobViewControl( true );
    lobView.HelpKeyword = CommonHelpKeywords.LobViewToolWindow;

    return lobView;
  }

  private void DeactivateLobHost()
  {
    try
    {
      if ( m_lastActiveLobHost != null )
        ( (DataViewControl)m_lastActiveLobHost ).UpdateLobViewer();
    }
    catch ( Exception ex )
    {
      ServiceManager.HandleException( this, ex );
    }
  }

  private void Windows_WindowActivated( IWindow window )
  {
    // Activating the LOB tool window first tells the previous data view to update its LOB viewer.
    // The field is then set to the activated window's control when it is an IDataView, and to null
    // otherwise. A document window without an active view leaves the field unchanged.
    if ( window is IToolWindow && ( (IToolWindow)window ).Id == ConfigRes.LobWindowId && m_lastActiveLobHost != null )
      DeactivateLobHost();

    if ( window is IToolWindow )
      m_lastActiveLobHost = ( (IToolWindow)window ).HostedControl as IDataView;
    else
      if ( window is IDocumentWindow && ( (IDocumentWindow)window ).ActiveView != null )
        m_lastActiveLobHost = ( (IDocumentWindow)window ).ActiveView.Control as IDataView;
  }

  private void Documents_DocumentClosing( IDocument document, ref bool cancel )
  {
    // Does nothing when another handler has already cancelled the close.
    if ( document == null || cancel )
      return;

    try
    {
      IDocumentView view = document.Views["Data"];
      if ( view != null && view.Control != null && view.Control.IsHandleCreated && !view.Control.IsDisposed &&
        view.Control is DataViewControl )
      {
        ( (DataViewControl)view.Control ).ResolvePendingChanges();
      }
    }
    catch ( OperationAbortedException )
    {
      // An aborted resolution of pending changes keeps the document open.
      cancel = true;
    }
  }

  internal void SetActiveView( DataViewControl view )
  {
    m_lastActiveLobHost = view;
  }

  internal void ClearActiveView( DataViewControl view )
  {
    if ( view == m_lastActiveLobHost )
      m_lastActiveLobHost = null;
  }

  #endregion
}
