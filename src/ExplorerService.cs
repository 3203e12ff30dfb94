/*
 * Provides the explorer tool window and its hierarchy window. A service-level DataObjectCreated
 * event re-raises the event from the hierarchy window of each control created here.
 */
using System.Windows.Forms;

using Devart.SytaTor;

internal class ExplorerService : IExplorerService, IService
{
	public ExplorerService()
	{
		_window = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.Utils.ConfigRes.ExplorerWindowId);
	}

	internal IToolWindowControl CreateToolWindowControl()
	{
		ExplorerControl ctrl = new ExplorerControl();
		// Routes this control's creations to the service's own subscribers.
		ctrl.GetHierarchyWindow().DataObjectCreated += new DataObjectCreatedEventHandler(OnDataObjectCreated);

		return ctrl;
	}

	#region public properties
	public IWindow Window
	{
		get
		{
			return this._window;
		}
	}

	public IHierarchyWindow HierarchyWindow
	{
		get
		{
			// Requires the hosted control to be an ExplorerControl; the cast throws otherwise.
			return ((ExplorerControl)_window.HostedControl).GetHierarchyWindow();
		}
	}
	#endregion

    public void Unload()
    {
    }

	public event DataObjectCreatedEventHandler DataObjectCreated;

	#region private methods

	private void OnDataObjectCreated(IHierarchy sender, DataObjectCreatedArgs e)
	{
		if (DataObjectCreated != null)
			DataObjectCreated(sender, e);
	}

	#endregion

	#region private data

	private IToolWindow _window = null;

	#endregion
}
