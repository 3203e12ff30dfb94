/*
 * Tracks running asynchronous operations in a locked collection and keeps the status bar showing
 * the text and animation of a UI-capable operation. Registering attaches a status-text handler,
 * refreshes the status bar under the lock and raises OperationRegistered. Unregistering detaches
 * the handler and removes the operation, then raises the unregistered event outside the lock; when
 * called from another thread, that event is marshaled onto the UI target. Unload cancels and
 * drains every operation during shutdown, and the _unloading flag keeps the status bar untouched
 * meanwhile.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using JallaRel.Common;

using Devart.SytaTor;

internal class AsyncOperationService : IAsyncOperationService
{

  #region Fields

  /// <summary>
  /// Kept as one delegate instance so the handler attached in AttachHandlers is the same one
  /// DetachHandlers removes.
  /// </summary>
  private StatusTextChangedEventHandler _statusTextChangedEventHandler;

  /// <summary>
  /// Cached delegate passed to Target.BeginInvoke when unregistration happens off the UI thread.
  /// </summary>
  private AsyncOperationEventHandler DoingOperationUnregistered;

  private OperationCollection _operations = new OperationCollection();

  /// <summary>
  /// While true, UpdateStatusBar and IsFirstUIOperation return early, so operations torn down by
  /// Unload do not touch the status bar.
  /// </summary>
  private bool _unloading = false;

  #endregion

  #region Constructors

  public AsyncOperationService()
  {
    this._statusTextChangedEventHandler = new StatusTextChangedEventHandler( this.StatusTextChanged );

    this.DoingOperationUnregistered = new AsyncOperationEventHandler( this.AsyncOperationUnregistered );
  }

  #endregion

  #region Properties

  public IAsyncOperation this[ string name ]
  {
    get { return _operations.Find( name ); }
  }

  public OperationCollection GetOperations()
  {
    return _operations;
  }

  public ISynchronizeInvoke Target
  {
    get { return ServiceManager.MarshalingControl; }
  }

  #endregion

  #region Methods

  public bool IsRunning( string operationName )
  {
    lock ( this )
    {
      IAsyncOperation operation = _operations.Find( operationName );

      // An unknown name counts as not running. An operation stays in the list after finishing
      // until it is unregistered, so IsDone is checked as well.
      return !( operation == null || operation.IsDone );
    }
  }

  public void RegisterOperation( IAsyncOperation operation )
  {
    lock ( this )
    {
      _operations.Add( operation );
      this.AttachHandlers( operation );
      UpdateStatusBar();

      if ( OperationRegistered != null )
        OperationRegistered( this, new AsyncOperationEventArgs( operation ) );
    }
  }

  public void UnregisterOperation( IAsyncOperation operation )
  {
    bool removed = false;

    lock ( this )
    {
      // Only an operation still in the collection is removed and announced, so a second call for
      // the same operation raises no event.
      removed = ( _operations.IndexOf( operation ) >= 0 );

      if ( removed )
      {
        DetachHandlers( operation );
        _operations.Remove( operation );
      }
    }

    if ( removed )
    {
      // The event is raised after the lock is released. Handlers run on the marshaling control's
      // thread, and asynchronously when the caller is on another thread.
      if ( this.Target.InvokeRequired )
        Target.BeginInvoke( DoingOperationUnregistered, new object[] { this, new AsyncOperationEventArgs( operation ) } );
      else
        this.AsyncOperationUnregistered( this, new AsyncOperationEventArgs( operation ) );
    }
  }

  public void Unload()
  {
    _unloading = true;

    try
    {
      while ( true )
      {
        int prevOperationCount;

        lock ( this )
        {
          prevOperationCount = _operations.Count;

          if ( prevOperationCount == 0 )
            break;

          // Monitor.Wait releases the lock for up to 50 ms so worker threads can take it, and it
          // returns early if pulsed. The loop gives up after 30 * 1000 ms, which is at most 600
          // waits, and pumps messages between waits so UI-marshaled callbacks can run. Exceptions
          // from cancelling or waiting are ignored.
          try
          {
            IAsyncOperation operation = _operations[0];
            int timeElapsed = 0;
            const int timeout = 50;
            const int timeFuse = 30 * 1000;
            operation.Cancel();

            while ( !operation.IsDone && timeElapsed < timeFuse )
            {
              if ( System.Threading.Monitor.Wait( this, timeout ) )
                break;

              timeElapsed += timeout;

              Application.DoEvents();
            }
          }
          catch ( Exception )
          {
          }

          // If the operation did not unregister itself during the wait, it is removed here so the
          // outer loop always advances. The lock is reentrant, so UnregisterOperation can take it
          // again.
          if ( _operations.Count == prevOperationCount )
            this.UnregisterOperation( _operations[0] );
        }
      }

      Application.DoEvents();

      // PeekMessage is called with the remove flag until it reports nothing, discarding queued
      // messages first for the thread's windows, then those posted to the thread itself.
      NativeMethods.Message message = new NativeMethods.Message();
      while ( UnsafeNativeMethods.PeekMessage( ref message, 0, 0u, 0u, 1u ) )
      {
      }
      while ( UnsafeNativeMethods.PeekMessage( ref message, -1, 0u, 0u, 1u ) )
      {
      }
    }
    finally
    {
      _unloading = false;
    }
  }

  #endregion

  #region Events

  public event AsyncOperationEventHandler OperationRegistered;

  public event AsyncOperationEventHandler OperationUnregistered;

  private void AsyncOperationUnregistered( object sender, Devart.SytaTor.AsyncOperationEventArgs e )
  {
    UpdateStatusBar();

    if ( OperationUnregistered != null )
      OperationUnregistered( this, e );
  }

  private void AttachHandlers( IAsyncOperation operation )
  {
    IAsyncUIOperation handler = operation as IAsyncUIOperation;
    if ( handler != null )
      handler.StatusTextChanged += this._statusTextChangedEventHandler;
  }

  private void DetachHandlers( IAsyncOperation operation )
  {
    IAsyncUIOperation handler = operation as IAsyncUIOperation;
    if ( handler != null )
      handler.StatusTextChanged -= this._statusTextChangedEventHandler;
  }

  /// <summary>
  /// Returns true when no other UI operation comes before this one in the list; with runningOnly
  /// false, the scan stops at the operation's own entry. For [A(UI), B, C(UI)], C yields false at A
  /// while A yields true. With runningOnly true, any other UI operation anywhere yields false. An
  /// operation absent from the list yields true only if no UI operation is present.
  /// </summary>
  private bool IsFirstUIOperation( IAsyncUIOperation operation, bool runningOnly )
  {
    if ( _unloading || ( ServiceManager.StatusBar == null ) )
      return false;

    for ( int i = 0 ; i < _operations.Count ; i++ )
    {
      if ( _operations[i] == operation )
      {
        if ( !runningOnly )
          return true;
      }
      else if ( _operations[i] is IAsyncUIOperation )
        return false;
    }

    return true;
  }

  public void UpdateStatusBar()
  {
    if ( _unloading || ( ServiceManager.StatusBar == null ) )
      return;

    lock ( this )
    {
      // Scans from the end, so the UI operation at the highest index supplies the text and
      // animation. With none, control falls through to the ready text and no animation.
      for ( int i = _operations.Count - 1 ; i >= 0 ; i-- )
      {
        IAsyncUIOperation operation = _operations[i] as IAsyncUIOperation;

        if ( operation != null )
        {
          ServiceManager.StatusBar.SetText( operation.StatusText );
          ServiceManager.StatusBar.Animation = operation.Animation;
          return;
        }
      }
    }

    ServiceManager.StatusBar.SetText( GlossaryRes.Ready );
    ServiceManager.StatusBar.Animation = null;
  }

  /// <summary>
  /// Only the operation chosen by IsFirstUIOperation updates the status text; updates from any
  /// other operation are ignored.
  /// </summary>
  private void StatusTextChanged( IAsyncUIOperation operation, string newText )
  {
    if ( operation == null || !this.IsFirstUIOperation( operation, false ) )
      return;

    ServiceManager.StatusBar.SetText( newText );
  }

  #endregion

}
