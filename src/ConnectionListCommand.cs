/*
 * Keeps a toolbar combo box of data connections in step with the active window's connectable
 * document or tool window. Initialize registers execute and update handlers for the
 * "ConnectionList" command, caches its combo box, and subscribes to window activation and, once
 * the connection service exists, to connection hierarchy events. Those events mostly just set the
 * shared connectionsModified flag, and the update handler rebuilds the list later when it sees the
 * flag. Add and delete events also attach or detach connection support on open windows. Executing
 * the command maps the selected item name back to a connection and assigns it to the active
 * connectable, with connectionDropDownIndex remembering the last accepted selection so a failed
 * change can be reverted.
 */
using System;
using Devart.SytaTor;

internal class ConnectionListCommand
{
    /// <summary>
    /// Cached from the command's controls on the first Initialize, and its being non-null is what
    /// stops setup from running again.
    /// </summary>
    private static ICommandBarComboBox connectionsListBox;

    public static void Initialize(ICommandTarget commandTarget)
    {
        if (connectionsListBox == null)
        {
            ICommand command = ServiceManager.Commands.FindCommand("ConnectionList", "Standard");
            commandTarget.RegisterCommandHandlers(command.Name, command.Group,
                new CommandHandler(OnExecuteConnectionList), new CommandHandler(OnUpdateConnectionList));
            foreach (ICommandBarControl control in command.Controls)
            {
                if (control is ICommandBarComboBox)
                {
                    connectionsListBox = (ICommandBarComboBox)control;
                    break;
                }
            }
            // Window activation only marks the list as stale, and the rebuild happens in the
            // update handler.
            ServiceManager.Windows.WindowActivated += new WindowEventHandler(OnActiveWindowChanged);
            // Connection events can be subscribed only once the connection service exists, so
            // otherwise subscription waits for that service's creation notification.
            if (ServiceManager.IsServiceLoaded(typeof(IDataConnectionService)))
                SubscribeConnectionEvents();
            else
                ServiceManager.ServiceCreated += new ServiceCreatedEventHandler(OnServiceCreated);
        }
    }

    private static void OnServiceCreated(Guid serviceGuid, object service)
    {
        if (serviceGuid == typeof(IDataConnectionService).GUID)
        {
            // Unsubscribing on the first matching notification keeps the connection events from
            // being subscribed twice.
            ServiceManager.ServiceCreated -= new ServiceCreatedEventHandler(OnServiceCreated);
            SubscribeConnectionEvents();
        }
    }

    /// <summary>
    /// The four hierarchy events feed connectionsModified, while CurrentConnectionChanged only
    /// refreshes the displayed text.
    /// </summary>
    private static void SubscribeConnectionEvents()
    {
        ((IHierarchy)ServiceManager.Connections).NodeAdded += new NodeAddedEventHandler(OnNodeAdded);
        ((IHierarchy)ServiceManager.Connections).NodeChanged += new NodeEventHandler(OnNodeChanged);
        ((IHierarchy)ServiceManager.Connections).NodeDeleted += new NodeEventHandler(OnNodeDeleted);
        ((IHierarchy)ServiceManager.Connections).NodeMoved += new NodeAddedEventHandler(OnNodeMoved);
        ServiceManager.Connections.CurrentConnectionChanged += new ConnectionEventHandler(OnCurrentConnectionChanged);
    }

    /// <summary>
    /// A null connection notifies every created tool window hosting an IConnectable with connection
    /// support, and otherwise only those bound to that connection. Document windows are not visited
    /// here.
    /// </summary>
    public static void NotifyConnectionChanging(IDataConnection connection, bool onCreate)
    {
        foreach (IWindow win in ServiceManager.Windows)
        {
            if (win is IToolWindow)
            {
                IToolWindow tool = (IToolWindow)win;
                if (tool.IsControlCreated && tool.HostedControl is IConnectable)
                {
                    IConnectable document = (IConnectable)tool.HostedControl;
                    if (document.ConnectionSupport != null && (connection == null || document.ConnectionSupport.DataConnection == connection))
                        document.OnConnectionChanging(onCreate);
                }
            }
        }
    }

    public static void NotifyWindowsClosing() 
    {
        foreach (IWindow win in ServiceManager.Windows)
        {
            if (win is IToolWindow)
            {
                IToolWindow tool = (IToolWindow)win;
                if (tool.IsControlCreated && tool.HostedControl is IConnectable)
                    ((IConnectable)tool.HostedControl).OnClosing();
            }
        }
    }

    private static void OnExecuteConnectionList(ICommand command, ref CommandStatus status, object parameter)
    {
        IConnectable connectable = DocumentUtils.GetConnectable();
        if (connectable == null)
            return;
        // Re-picking the already accepted item changes nothing. For example, if index 2 is
        // accepted and still selected, the handler returns at once.
        if (connectionsListBox.SelectedIndex != connectionDropDownIndex)
        {
            // Items are matched back to connections by name, so the first connection with that
            // name wins.
            string name = connectionsListBox[connectionsListBox.SelectedIndex];
            foreach (IDataConnection cnc in ServiceManager.Connections)
            {
                if (name == cnc.Name)
                {
                    if (connectable.AllowChangeConnection)
                    {
                        try
                        {
                            connectable.OnConnectionChanging(false);
                            connectable.ConnectionSupport = cnc.ConnectionSupport;
                            // The accepted index is recorded only after the new connection support
                            // has been assigned without throwing.
                            connectionDropDownIndex = connectionsListBox.SelectedIndex;
                            break;
                        }
                        catch
                        {
                            // On failure the combo box goes back to the last accepted selection
                            // before the exception is rethrown.
                            connectionsListBox.SelectedIndex = connectionDropDownIndex;
                            throw;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts true so that the first update call builds the list.
    /// </summary>
    static bool connectionsModified = true;

    private static void OnNodeAdded(object sender, NodeAddedEventArgs e)
    {
        if (e.NewNode is IDataConnection)
        {
            connectionsModified = true;

            // The new connection is offered to each open window whose connectable has no
            // connection yet and whose provider matches, or is Guid.Empty, meaning any provider.
            // Tool windows count only once their control is created, and any other window is
            // treated as a document window.
            IDataConnection cnc = (IDataConnection)e.NewNode;
            IWindowService windows = ServiceManager.Windows;
            for (int i = 0; i < windows.Count; i++)
            {
                IConnectable connectable = null;
                IToolWindow tool = windows[i] as IToolWindow;
                if (tool != null)
                {
                    if (tool.IsControlCreated)
                        connectable = tool.HostedControl as IConnectable;
                }
                else
                    connectable = ((IDocumentWindow)windows[i]).Document as IConnectable;
                if (connectable != null && (connectable.Provider == Guid.Empty || connectable.Provider == cnc.Provider) && connectable.ConnectionSupport == null)
                    connectable.ConnectionSupport = cnc.ConnectionSupport;
            }
        }
    }

    private static void OnNodeChanged(object sender, NodeEventArgs e)
    {
        if (e.Node is IDataConnection)
        {
            connectionsModified = true;
        }
    }

    private static void OnNodeDeleted(object sender, NodeEventArgs e)
    {
        if (e.Node is IDataConnection)
        {
            connectionsModified = true;

            IDataConnection cnc = (IDataConnection)e.Node;
            // Windows can refer to this connection's support only if it was created, so the scan
            // is skipped otherwise.
            if (((DataConnection)cnc).IsConnectionSupportCreated)
            {
                IWindowService windows = ServiceManager.Windows;
                for (int i = 0; i < windows.Count; i++)
                {
                    IConnectable connectable = null;
                    IToolWindow tool = windows[i] as IToolWindow;
                    if (tool != null)
                    {
                        if (tool.IsControlCreated)
                            connectable = tool.HostedControl as IConnectable;
                    }
                    else
                        connectable = ((IDocumentWindow)windows[i]).Document as IConnectable;
                    // Windows bound to the deleted connection are left with no connection support.
                    if (connectable != null && connectable.ConnectionSupport == cnc.ConnectionSupport)
                        connectable.ConnectionSupport = null;
                }
            }
        }
    }

    private static void OnNodeMoved(object sender, NodeAddedEventArgs e)
    {
        if (e.NewNode is IDataConnection)
        {
            connectionsModified = true;
        }
    }

    /// <summary>
    /// -1 means no item has been accepted, so any real selection differs from it in the execute
    /// handler.
    /// </summary>
    static int connectionDropDownIndex = -1;
    
    /// <summary>
    /// Rebuilds the items from scratch. Only connections of the connectable's provider are listed,
    /// or all of them when its provider is Guid.Empty. A connectable that disallows changes shows
    /// only its own connection. For example, with three matching connections and a locked document
    /// bound to the second, the list holds one item at index 0, and that item becomes selected and
    /// accepted.
    /// </summary>
    private static void UpdateConnections(IConnectable connectable)
    {
        connectionsListBox.ClearItems();
        connectionDropDownIndex = -1;
        UpdateSelectedText(true);
        int index;
        if (connectable != null)
        {
            IDataConnection connectableCnc = null;
            if (connectable.ConnectionSupport != null)
                connectableCnc = connectable.ConnectionSupport.DataConnection;

            foreach (IDataConnection connection in ServiceManager.Connections)
            {
                if (connectable.Provider == connection.Provider || connectable.Provider == Guid.Empty)
                {
                    if (connection == connectableCnc)
                    {
                        index = connectionsListBox.AddItem(connection.Name);
                        connectionsListBox.SelectedIndex = index;
                        connectionDropDownIndex = index;
                    }
                    else if (connectable.AllowChangeConnection)
                        connectionsListBox.AddItem(connection.Name);
                }
            }
        }
        // The final text shows the service's current connection, which can differ from the
        // connectable's own selected item.
        UpdateSelectedText(false);
    }

    /// <summary>
    /// True blanks the text and clears the selected item. False shows the current connection's name
    /// if the service is loaded, or nothing if it is not.
    /// </summary>
    private static void UpdateSelectedText(bool emptyCombobox)
    {
        string text = null;
        IDataConnection conn = null;
        if (emptyCombobox)
            connectionsListBox.Text = "";
        else
        {
            conn = null;
            if (ServiceManager.IsServiceLoaded(typeof(IDataConnectionService)))
                conn = ServiceManager.Connections.CurrentConnection;
            if (conn != null)
                text = conn.Name;
        }
        ((ComboBoxBarItem)connectionsListBox).SetSelectedItem(text);
    }

    private static void OnCurrentConnectionChanged(object sender, IDataConnection connection)
    {
        UpdateSelectedText(false);
    }

    /// <summary>
    /// Runs on each command status query. It enables the command only when a connectable is active,
    /// rebuilds when the flag is set (clearing the flag first), and otherwise blanks the text when
    /// there is nothing connected.
    /// </summary>
    private static void OnUpdateConnectionList(ICommand command, ref CommandStatus status, object parameter)
    {
        IConnectable connectable = DocumentUtils.GetConnectable();
        command.Enabled = connectable != null;
        if (connectionsModified)
        {
            connectionsModified = false;
            UpdateConnections(connectable);
        }
        else if (connectable == null || connectable.ConnectionSupport == null)
            UpdateSelectedText(true);
        status = CommandStatus.Supported;
    }

    private static void OnActiveWindowChanged(IWindow window)
    {
        connectionsModified = true;
    }
}
