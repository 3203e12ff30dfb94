/*
 * Keeps one selected object for the property browser tool window and passes it to that window's
 * hosted control once the control exists. SelectionChanged reports each change with the new and
 * previous objects. UpdateSelectedObject takes the selection from whichever window is active.
 */
using Devart.SytaTor;
using AA1 = Devart.SytaTor.Utils.ConfigRes;

internal class PropertyBrowserService : IPropertyBrowserService
{
    private BrowseObjectChangedEventHandler selectionChanged;
    protected IToolWindow ToolWindow = null;
    protected object SelectedObject = null;

    public PropertyBrowserService()
    {
        // Looked up once; ChangeSelectedObject allows it to be null.
        ToolWindow = ServiceManager.Windows.FindToolWindow(AA1.PropertyBrowserWindowId);
    }

    private void ChangeSelectedObject(object newObject)
    {
        // The previous object is kept for the event's second argument.
        object d = SelectedObject;
        SelectedObject = newObject;

        // Before the control exists the object is only stored, and UpdateSelectedObject hands it
        // over later.
        if (ToolWindow != null && ToolWindow.IsControlCreated)
            ((PropertyBrowserControl)ToolWindow.HostedControl).SetSelectedObject(SelectedObject);

        if (this.selectionChanged != null)
            this.selectionChanged(SelectedObject, d);
    }

    #region IPropertyBrowserService Members

    public IWindow Window
    {
        get { return ToolWindow; }
    }

    public void ClearSelectedObject()
    {
        ChangeSelectedObject(null);
    }

    public void UpdateSelectedObject()
    {
        IWindow win = ServiceManager.Windows.ActiveWindow;
        // Activating the property browser itself must not replace the selection with its own
        // selected object; a control created since then is given the kept selection.
        if (win != ToolWindow)
            ChangeSelectedObject(win == null ? null : win.SelectedObject);
        else if (ToolWindow.IsControlCreated)
            ((PropertyBrowserControl)ToolWindow.HostedControl).SetSelectedObject(SelectedObject);
    }

    public event BrowseObjectChangedEventHandler SelectionChanged
    {
        add { this.selectionChanged += value; }
        remove { this.selectionChanged -= value; }
    }

    #endregion
}
