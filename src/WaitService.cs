/*
 * Nests wait cursors on a stack: each Start saves the previous cursor and shows the new one, and
 * each Stop restores it. The outermost Stop keeps the wait cursor and arms a one-shot 100 ms
 * timer, which marshals to the UI thread to set the default cursor. A new Start cancels that
 * timer.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using Devart.SytaTor;
using Timer = System.Threading.Timer;

internal class WaitService : IWaitService
{
	#region Constructors

	public WaitService()
	{
		_endWaitHandler += new EventHandler(OnEndWait);
		_waitCircleTimer = new Timer(new TimerCallback(OnTimer), null,  Timeout.Infinite, 0);
	}
	
	#endregion
	
	public Cursor DefaultWaitCursor
	{
		get
		{
			return Cursors.WaitCursor;
		}
	}
	
	public void Unload()
	{
		_waitCircleTimer.Dispose();
	}
	
	public void Start()
	{
        Start(this.DefaultWaitCursor);
	}
	
	public void Start(Cursor waitCursor)
	{
		_waitCircleTimer.Change(Timeout.Infinite, 0);
		
        // Example: Start(A) then Start(B) leaves the stack as [Default, A]. The first Stop
        // restores A, and the second empties the stack.
        if (_oldCursors.Count > 0)
            _oldCursors.Push(_waitCursor);
        else
			_oldCursors.Push(Cursors.Default);
        
        if (Cursor.Current != waitCursor)
			Cursor.Current = waitCursor;
        
        _waitCursor = waitCursor;
	}
	
	public void Stop()
	{
		if (_oldCursors.Count > 1)
		{
			Cursor oldCursor = (Cursor)_oldCursors.Pop();
			if (Cursor.Current != oldCursor)
				Cursor.Current = oldCursor;
		}
		else
		{
			_oldCursors.Pop();
			Cursor.Current = Cursors.WaitCursor;
			_waitCircleTimer.Change(100, 0);
		}
	}
	
	#region private methods
	
	private void OnEndWait(object sender, EventArgs e)
	{
		Cursor.Current = Cursors.Default;
	}

	private void OnTimer(object state)
	{
		ServiceManager.MarshalingControl.BeginInvoke(_endWaitHandler);
	}

	#endregion
	
	#region private data
	
	private Stack _oldCursors = new Stack();
	private Timer _waitCircleTimer;
	private EventHandler _endWaitHandler;
	private Cursor _waitCursor;
	
	#endregion
}
