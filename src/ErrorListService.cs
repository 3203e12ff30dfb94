/*
 * Keeps the application's error list and makes every change on the thread of the marshaling
 * control. Each public method checks InvokeRequired and either calls its Core counterpart directly
 * or queues it with BeginInvoke. A queued call returns before the change is made. Each Core method
 * that removes an error first calls the error's provider through OnRemoveError and detaches it,
 * then raises ErrorRemoved. Saved documents that change their moniker rename the errors that point
 * at them. Unload stops that and drops the list.
 */
#pragma warning disable 109
using System;
using Devart.SytaTor;

class ErrorListService : IErrorListService

{

	/// <summary>
	/// Looked up once, when the service is built; it can be null, so SelectErrorCore checks it.
	/// </summary>
	private IToolWindow toolWindow;
	System.ComponentModel.ISynchronizeInvoke synchronizer;
	ErrorListEventHandler errorAdded;
	ErrorListEventHandler errorChanged;
	ErrorListEventHandler errorRemoved;
	/// <summary>
	/// Holds IError items in the order they were added. The indexer and Count lock SyncRoot while
	/// they read.
	/// </summary>
	System.Collections.ArrayList errors = new System.Collections.ArrayList();

    public ErrorListService()
    {
		// Needs the window, document and marshaling services to exist already, because all three
		// are read here.
		toolWindow = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.Utils.ConfigRes.ErrorListWindowId);
		ServiceManager.Documents.DocumentSaved += this.OnDocumentSaved;
		synchronizer = ServiceManager.MarshalingControl;
	}


    public IError this[int index]
	{
		get
		{
			lock (errors.SyncRoot)
			{
				return (IError)errors[index];
			}
		}
	}

    public int Count
	{
		get
		{
			lock (errors.SyncRoot)
			{
				return errors.Count;
			}
		}
	}

    public IWindow Window
	{
		get
		{
        return toolWindow;
		}
	}

	public void Add(IError error)
	{
		// When this runs off the UI thread the add is only queued, so right after Add returns,
		// Count may not include the error yet.
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<IError>(this.AddCore), new object[] {error});
		else
			AddCore(error);
	}

	public void Clear()
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new VoidHandler(this.ClearCore), null);
		else
			ClearCore();
	}

	public void RemoveError(IError error)
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<IError>(this.RemoveErrorCore), new object[] {error});
		else
			RemoveErrorCore(error);
	}

	public void RemoveError(int index)
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<int>(this.RemoveErrorAtCore), new object[] {index});
		else
			RemoveErrorAtCore(index);
	}

	public void RemoveErrors(IErrorProvider errorProvider)
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<IErrorProvider>(this.RemoveErrorsCore), new object[] {errorProvider});
		else
			RemoveErrorsCore(errorProvider);
	}

	public void RemoveErrors(string moniker)
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<string>(this.RemoveErrorsCore), new object[] {moniker});
		else
			RemoveErrorsCore(moniker);
	}

	public void NavigateToError(IError error)
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<IError>(this.NavigateToErrorCore), new object[] {error});
		else
			NavigateToErrorCore(error);
	}

	public void SelectError(IError error)
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new System.Action<IError>(this.SelectErrorCore), new object[] {error});
		else
			SelectErrorCore(error);
	}

	public void Unload()
	{
		if (synchronizer.InvokeRequired)
			synchronizer.BeginInvoke(new VoidHandler(this.UnloadCore), null);
		else
			UnloadCore();
	}

	/// <summary>
	/// Removes from the last error to the first. Each provider is told, and each ErrorRemoved
	/// handler sees the list without only the errors removed so far.
	/// </summary>
	private void ClearCore()
	{
		while (Count > 0)
		{
			int N = Count - 1;
			IError e = this[N];
			if (e.ErrorProvider != null)
			{
				e.ErrorProvider.OnRemoveError(e);
				e.ErrorProvider = null;
			}
			errors.RemoveAt(N);
			OnErrorRemoved(new ErrorListEventArgs(e));
		}
	}

	private void AddCore(IError error)
	{
		errors.Add(error);
		OnErrorAdded(new ErrorListEventArgs(error));
	}

	private void RemoveErrorCore(IError error)
	{
		if (error.ErrorProvider != null)
		{
			error.ErrorProvider.OnRemoveError(error);
			error.ErrorProvider = null;
		}
		errors.Remove(error);
		OnErrorRemoved(new ErrorListEventArgs(error));
	}

	private void RemoveErrorAtCore(int index)
	{
		// An index out of range is ignored and no event is raised. With 3 errors, both -1 and 3 do
		// nothing.
		if (index >= 0 && index < errors.Count)
		{
			IError e = (IError)errors[index];
			if (e.ErrorProvider != null)
			{
				e.ErrorProvider.OnRemoveError(e);
				e.ErrorProvider = null;
			}
			errors.RemoveAt(index);
			OnErrorRemoved(new ErrorListEventArgs(e));
		}
	}

	private void RemoveErrorsCore(IErrorProvider errorProvider)
	{
		if (errorProvider == null)
			throw new System.ArgumentNullException("errorProvider");
		int i;
		// i moves on only when the error is kept, because a removal shifts the next error into
		// slot i. For providers [A, B, A], removing A goes [B, A], then keeps B at 0, then removes
		// A at 1. RemoveError runs at once here, since this code already runs on the marshaling
		// thread.
		for (i = 0; i < Count; )
		{
			if (this[i].ErrorProvider == errorProvider)
				this.RemoveError((IError)errors[i]);
			else
				i++;
		}
	}

	private void RemoveErrorsCore(string moniker)
	{
		for (int i = 0; i < Count; )
		{
			IError e = this[i];
			// The monikers are compared with ==, so case matters.
			if (e.Moniker == moniker)
				this.RemoveError(e);
			else
				i++;
		}
	}

	private void NavigateToErrorCore(IError error)
	{
		// Navigate to a specific source for the error
		IErrorProvider provider = error.ErrorProvider;
		bool navigationFailed = false;
		// If that provider not found then open new window with file
		if ((provider == null && !string.IsNullOrEmpty(error.Moniker)) && error.Provider != System.Guid.Empty)
		{
			// Open new window for a specific source and after that for every IErrorProvider call method OnNavigateToError for specific error
			var editorWindow = ServiceManager.UIShell.OpenEditor(error.Moniker, "Text", error.Provider, null, null);
			if (editorWindow != null)
			{
				navigationFailed = true;
				provider = editorWindow.Document as IErrorProvider;
				int count = ServiceManager.ErrorList.Count;
				for (int i = 0; i < count; ++i)
				{
					IError item = ServiceManager.ErrorList[i];
					if (item.Moniker == error.Moniker)
						item.ErrorProvider = provider;
				}
			}
		}
		if (provider != null)
		{
			provider.NavigateToError(error);
		}
		else if (navigationFailed)
		{
			ServiceManager.Messages.ShowError(null, SR.ErrorNavigationFailed);
		}
	}

	private void SelectErrorCore(IError error)
	{
		if (toolWindow != null && toolWindow.HostedControl != null)
		{
			// Any hosted control that is not an ErrorListControl makes this cast throw
			// InvalidCastException.
			var control = (ErrorListControl) toolWindow.HostedControl;
			control.SelectError(error);
		}
	}

    private void UnloadCore()
    {
		// After this, errors is null, so Count, the indexer and every Core method fail. Unload
		// must be the last call on the service.
		ServiceManager.Documents.DocumentSaved -= this.OnDocumentSaved;
		errors.Clear();
		errors = null;
		toolWindow = null;
		System.GC.SuppressFinalize(this);
	}

	public event ErrorListEventHandler ErrorAdded
	{
		// Synchronized locks the instance, so concurrent subscribers cannot overwrite each other's
		// combined delegate.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			errorAdded = (ErrorListEventHandler)System.Delegate.Combine(errorAdded, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			errorAdded = (ErrorListEventHandler)System.Delegate.Remove(errorAdded, value);
		}
	}

	public event ErrorListEventHandler ErrorChanged
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			errorChanged = (ErrorListEventHandler)System.Delegate.Combine(errorChanged, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			errorChanged = (ErrorListEventHandler)System.Delegate.Remove(errorChanged, value);
		}
	}

	public event ErrorListEventHandler ErrorRemoved
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add
		{
			errorRemoved = (ErrorListEventHandler)System.Delegate.Combine(errorRemoved, value);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove
		{
			errorRemoved = (ErrorListEventHandler)System.Delegate.Remove(errorRemoved, value);
		}
	}

	private void OnErrorAdded(ErrorListEventArgs args)
	{
		if (errorAdded != null)
			errorAdded(this, args);
	}

	private void OnErrorChanged(ErrorListEventArgs args)
	{
		if (errorChanged != null)
			errorChanged(this, args);
	}

	private void OnErrorRemoved(ErrorListEventArgs args)
	{
		if (errorRemoved != null)
			errorRemoved(this, args);
	}

	private void OnDocumentSaved(IDocument document, string oldMoniker)
	{
		// Only a save under a new moniker changes anything. This handler runs on the thread that
		// raised DocumentSaved and is not marshaled.
		if (document.Moniker != oldMoniker)
		{
			for (int i = 0; i < Count; i++)
			{
				IError error = this[i];
				if (error.Moniker == oldMoniker)
				{
					error.Moniker = document.Moniker;
					OnErrorChanged(new ErrorListEventArgs(error));
				}
			}
		}
	}
}
