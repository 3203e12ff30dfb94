using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Devart.SytaTor;

/// <summary>
/// Keeps the keyboard schemes and contexts and turns key presses in the main window into
/// commands: the context of the active window is searched first, then the global one.
/// </summary>
internal class ShortcutManager : IShortcutManager, IMessageFilter, IDisposable
{
	public const string SchemeVersion = "1.0";
	private const string GlobalContext = "Global";
	private const string DefaultSchemeName = "Default";
	private const int WM_KEYDOWN = 0x0100;
	private const int WM_SYSKEYDOWN = 0x0104;

	private ShortcutSchemeCollection schemes;
	private ShortcutContextCollection contexts;
	private IShortcutScheme activeScheme;
	private Shortcut pendingKey = Shortcut.None;

	public ShortcutManager()
	{
		schemes = new ShortcutSchemeCollection(this);
		contexts = new ShortcutContextCollection(this);
		contexts.AddContext(GlobalContext, GlobalContext);
		ShortcutScheme scheme = (ShortcutScheme)schemes.InsertScheme(DefaultSchemeName, DefaultSchemeName, 0);
		scheme.SetResourceLocation(typeof(ShortcutManager).Assembly.FullName, "DefaultShortcuts.xml");
		try
		{
			ActiveScheme = scheme;
		}
		catch (Exception e)
		{
			ServiceManager.TraceException(this, e);
		}
		Application.AddMessageFilter(this);
	}

	#region IShortcutManager Members
	/// <summary>
	/// Loads the new scheme, adds the contexts its tables name and refreshes the shortcuts of the
	/// contexts and of the bar controls.
	/// </summary>
	public IShortcutScheme ActiveScheme
	{
		get { return activeScheme; }
		set
		{
			if (activeScheme == value)
				return;
			if (activeScheme != null)
				activeScheme.Unload();
			activeScheme = value;
			if (activeScheme != null)
				activeScheme.Load(false);
			InitializeServices();
		}
	}

	public IShortcutSchemeCollection Schemes
	{
		get { return schemes; }
	}

	public IShortcutContextCollection Contexts
	{
		get { return contexts; }
	}
	#endregion

	#region Settings
	/// <summary>
	/// Reloads the shortcuts of every context and shows them on the bar controls.
	/// </summary>
	public void InitializeServices()
	{
		if (activeScheme != null)
			foreach (IShortcutTable table in activeScheme.ShortcutTables)
				if (contexts[table.ContextName] == null)
					contexts.AddContext(table.ContextName, table.ContextName);
		foreach (ShortcutContext context in contexts)
			context.LoadShortcuts();
		CommandBarHostBase.ShortcutScheme = activeScheme;
		if (ServiceManager.IsServiceLoaded(typeof(ICommandBarService)))
			foreach (IBarCommandBar bar in ServiceManager.CommandBars)
				if (bar != null)
					bar.CreateControls();
	}

	public void ExportData(XmlWriter writer)
	{
		((ShortcutScheme)activeScheme).WriteXml(writer);
	}

	/// <summary>
	/// Reads a scheme written by ExportData into the active scheme and keeps it in its file.
	/// </summary>
	public void LoadSchema(XmlReader reader)
	{
		reader.MoveToContent();
		if (((ShortcutScheme)activeScheme).ReadXml(reader))
			activeScheme.Save();
	}

	public void ResetSettings(string category)
	{
		foreach (ShortcutScheme scheme in schemes)
		{
			scheme.DeleteFile();
			scheme.Unload();
		}
		if (activeScheme != null)
			activeScheme.Load(false);
		InitializeServices();
	}
	#endregion

	#region Key dispatch
	public bool PreFilterMessage(ref Message m)
	{
		if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN)
			return false;
		Keys keyCode = (Keys)(int)m.WParam & Keys.KeyCode;
		if (keyCode == Keys.ControlKey || keyCode == Keys.ShiftKey || keyCode == Keys.Menu)
			return false;
		// Keys that reach no window at all count as the main window's while it is enabled, that
		// is, while no modal dialog is open.
		Form mainForm = ServiceManager.GetService(typeof(IMainForm)) as Form;
		Control target = Control.FromChildHandle(m.HWnd);
		if (target == null ? m.HWnd != IntPtr.Zero || !mainForm.Enabled : target.FindForm() != mainForm)
			return false;
		Shortcut key = (Shortcut)(keyCode | Control.ModifierKeys);
		try
		{
			return ProcessKey(key);
		}
		catch (Exception e)
		{
			ServiceManager.HandleException(this, e);
			return true;
		}
	}

	/// <summary>
	/// Returns true when the key was taken: as the first key of a chord or by a command that is
	/// enabled.
	/// </summary>
	private bool ProcessKey(Shortcut key)
	{
		Shortcut firstKey = pendingKey;
		pendingKey = Shortcut.None;
		foreach (ShortcutContext context in GetActiveContexts())
		{
			if (firstKey != Shortcut.None)
			{
				ICommand chordCommand = context.GetChordCommand(firstKey, key);
				if (chordCommand != null)
					return InvokeCommand(chordCommand);
				continue;
			}
			bool group;
			ICommand command = context.GetCommand(key, out group);
			if (group)
			{
				pendingKey = key;
				return true;
			}
			if (command != null && InvokeCommand(command))
				return true;
		}
		return firstKey != Shortcut.None;
	}

	private bool InvokeCommand(ICommand command)
	{
		ICommandService commands = ServiceManager.Commands;
		if (commands.UpdateCommand(command, null) != CommandStatus.Ready || !command.Enabled)
			return false;
		commands.InvokeCommand(command, null);
		return true;
	}

	/// <summary>
	/// The context of the active tool window or document view, then the global context.
	/// </summary>
	private IList GetActiveContexts()
	{
		ArrayList list = new ArrayList();
		string name = null;
		IWindow window = ServiceManager.Windows.ActiveWindow;
		if (window is IToolWindow && ((IToolWindow)window).IsControlCreated)
		{
			IToolWindowControl control = ((IToolWindow)window).HostedControl as IToolWindowControl;
			if (control != null)
				name = control.ShortcutContext;
		}
		else if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
			name = ((IDocumentWindow)window).ActiveView.ShortcutContext;
		if (name != null && name != GlobalContext && contexts[name] != null)
			list.Add(contexts[name]);
		list.Add(contexts[GlobalContext]);
		return list;
	}
	#endregion

	public void Dispose()
	{
		Application.RemoveMessageFilter(this);
	}
}
