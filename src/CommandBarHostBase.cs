/*
 * Keeps the application's command bars in its inner list, along with their UI contexts and one
 * popup provider per object type. Each setup call is recorded as an object array whose first
 * element names the call (0 bar, 1 control, 2 combo box, 3 context, 4 auto-visibility), followed
 * by its arguments as ints, bools and strings. A call that needs a bar not yet created waits and
 * is replayed when that bar is added. SaveToCache writes the recorded calls, and LoadFromCache
 * discards everything and replays them. Context activations can be suspended and are then applied
 * together on resume.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using DevExpress.XtraBars;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Interfaces;

/// <summary>
/// The command bar service: keeps the bars by name, their UI contexts, and records the setup
/// calls so that the UI cache can replay them at the next start.
/// </summary>
internal abstract class CommandBarHostBase : CollectionBase, ICommandBarService, IPopupService, IService, ICacheable
{
	#region Fields
	private BarManager barManager;
	private ContextCollection contexts;
	/// <summary>
	/// Context names per bar name, for auto-visibility requested before the bar exists.
	/// </summary>
	private Hashtable pendingAutoVisibility = new Hashtable();
	/// <summary>
	/// The last requested state per context while changes are suspended.
	/// </summary>
	private Hashtable pendingContextStates = new Hashtable();
	/// <summary>
	/// Nesting depth of SetUIContextChangesSuspense calls.
	/// </summary>
	private int suspendCount;
	/// <summary>
	/// Recorded calls, in the order they are written to the cache.
	/// </summary>
	private ArrayList setupCalls = new ArrayList();
	/// <summary>
	/// Calls whose bar or parent bar does not exist yet; each one is also in setupCalls.
	/// </summary>
	private ArrayList waitingCalls = new ArrayList();
	private Hashtable popupProviders = new Hashtable();
	#endregion

	protected CommandBarHostBase()
	{
		contexts = new ContextCollection(this);
		// Initialize runs after the field initializers and the context collection, so overrides
		// can use them.
		Initialize();
	}

	#region Properties
	public BarManager BarManager
	{
		get { return barManager; }
		set { barManager = value; }
	}

	public ICommandBar this[string name]
	{
		get
		{
			// A linear search: null entries are skipped and the first bar with the name is
			// returned.
			foreach (ICommandBar bar in InnerList)
				if (bar != null && bar.Name == name)
					return bar;
			return null;
		}
	}

	public ICommandBar this[int index]
	{
		get { return (ICommandBar)InnerList[index]; }
	}
	#endregion

	#region Abstract and virtual members
	protected virtual void Initialize()
	{
	}

	public virtual void Unload()
	{
	}

	protected abstract ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName, ICommand command,
		string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible);

	protected abstract ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command, string commandBarName, int position, int width, bool showCaption, ICommandBar parentBar);

	protected abstract void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl);

	public virtual void UpdateControls()
	{
	}

	internal virtual IBarGroup CreateContext(ContextCollection owner, string name, Guid id)
	{
		return new CommandBarContext(owner, name, id);
	}
	#endregion

	#region Contexts
	public IBarGroupCollection GetBarGroups()
	{
		return contexts;
	}

	public IBarGroupCollection GetActiveContexts()
	{
		ContextCollection active = new ContextCollection(this);
		foreach (IBarGroup context in contexts)
			if (context.IsActive)
				active.AddContext(context);
		return active;
	}

	/// <summary>
	/// The keyboard scheme whose shortcuts the bar controls show; set by the shortcut manager.
	/// </summary>
	internal static IShortcutScheme ShortcutScheme;

	/// <summary>
	/// The shortcut tables of that scheme, in the order a command's shortcut is looked up.
	/// </summary>
	internal static IList GetShortcutTables()
	{
		// With no scheme the result is an empty list, never null.
		return ShortcutScheme == null ? new ArrayList() : (IList)ShortcutScheme.ShortcutTables;
	}
	#endregion

	#region ICommandBarService Members
	public ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position)
	{
		return AddCommandBar(type, name, displayName, parentName, position, false, null, null, Guid.Empty);
	}

	/// <summary>
	/// A menu without a parent at position 0 is the main menu; other menus without a parent are
	/// shown as toolbars. A bar whose parent does not exist yet is created when the parent is.
	/// </summary>
	public ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position, bool defaultVisible, string commandName, string commandGroup, Guid id)
	{
		// A bar with the same name is returned as it is, and the call is not recorded a second
		// time.
		ICommandBar bar = this[name];
		if (bar != null)
			return bar;
		// The enum and the Guid are stored as an int and a string, so the cache can write them.
		object[] call = new object[] { 0, (int)type, name, displayName, parentName, position, defaultVisible, commandName, commandGroup, id.ToString() };
		setupCalls.Add(call);
		ICommandBar parentBar = parentName == null ? null : this[parentName];
		// The call stays recorded and waits for its parent; null is returned for now.
		if (parentName != null && parentBar == null)
		{
			waitingCalls.Add(call);
			return null;
		}
		ICommand command = commandName == null ? null : ServiceManager.Commands.FindCommand(commandName, commandGroup);
		// For example, a Menu without a parent at position 2 becomes a Toolbar, while one at
		// position 0 stays the main menu.
		if (type == CommandBarType.Menu && parentName == null && position != 0)
			type = CommandBarType.Toolbar;
		bar = CreateCommandBar(type, name, displayName, command, parentName, position, id, parentBar, defaultVisible);
		if (bar == null)
			return null;
		// Auto-visibility requested before this bar existed is applied now.
		ArrayList contextNames = pendingAutoVisibility[name] as ArrayList;
		if (contextNames != null)
		{
			pendingAutoVisibility.Remove(name);
			foreach (string contextName in contextNames)
				AddToContext(bar, contextName);
		}
		// Index 4 holds the parent name of a waiting bar and the bar name of a waiting control or
		// combo box, so both kinds are released when this bar appears. Looping over a copy allows
		// removal during the loop, and Replay records each call again after this bar, so the cache
		// keeps parents first.
		foreach (object[] waiting in waitingCalls.ToArray())
		{
			if ((string)waiting[4] != name)
				continue;
			waitingCalls.Remove(waiting);
			setupCalls.Remove(waiting);
			Replay(waiting);
		}
		return bar;
	}

	public ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position)
	{
		return AddBarControl(type, commandName, commandGroup, commandBarName, position, null);
	}

	/// <summary>
	/// Does nothing for an unknown command; a popup bar named by popupBarName is attached to the
	/// new control.
	/// </summary>
	public ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position, string popupBarName)
	{
		object[] call = new object[] { 1, (int)type, commandName, commandGroup, commandBarName, position, popupBarName };
		setupCalls.Add(call);
		// The call is recorded before the command lookup, so the cache keeps it even when the
		// command is unknown at this point.
		ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
		if (command == null)
			return null;
		if (this[commandBarName] == null)
		{
			waitingCalls.Add(call);
			return null;
		}
		ICommandBarControl control = CreateCommandControl(type, command, commandBarName, position, 0, false, null);
		// The popup bar must already exist; unlike the target bar, it is not waited for.
		ICommandBar popupBar = popupBarName == null ? null : this[popupBarName];
		if (control != null && popupBar != null)
			AttachCommandBarToControl(popupBar, control);
		return control;
	}

	public ICommandBarComboBox AddBarComboBox(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position, int width, bool showCaption)
	{
		object[] call = new object[] { 2, (int)type, commandName, commandGroup, commandBarName, position, width, showCaption };
		setupCalls.Add(call);
		ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
		if (command == null)
			return null;
		if (this[commandBarName] == null)
		{
			waitingCalls.Add(call);
			return null;
		}
		// Also returns null when the created control is not a combo box.
		return CreateCommandControl(type, command, commandBarName, position, width, showCaption, null) as ICommandBarComboBox;
	}

	public void RegisterUIContext(string name, Guid id)
	{
		// An already known context name is ignored and not recorded.
		if (contexts[name] != null)
			return;
		setupCalls.Add(new object[] { 3, name, id.ToString() });
		contexts.CreateNewContext(name, id);
	}

	/// <summary>
	/// Ties the bar to the context: the bar shows while the context is active. The bar may be
	/// added later.
	/// </summary>
	public void SetCommandBarAutoVisibility(string commandBarName, string contextName)
	{
		// Always recorded; a bar can be tied to several contexts.
		setupCalls.Add(new object[] { 4, commandBarName, contextName });
		ICommandBar bar = this[commandBarName];
		if (bar != null)
		{
			AddToContext(bar, contextName);
			return;
		}
		ArrayList contextNames = pendingAutoVisibility[commandBarName] as ArrayList;
		if (contextNames == null)
			pendingAutoVisibility[commandBarName] = contextNames = new ArrayList();
		contextNames.Add(contextName);
	}

	public void SetUIContextActive(string contextName, bool active)
	{
		if (contextName == null)
			return;
		if (suspendCount > 0)
		{
			// Only the last state per context is kept until the resume.
			pendingContextStates[contextName] = active;
			return;
		}
		IBarGroup context = contexts[contextName];
		if (context != null)
			context.IsActive = active;
	}

	/// <summary>
	/// While suspended, context changes are only recorded; on resume the deactivations are
	/// applied first, so bars shared by two contexts do not blink.
	/// </summary>
	public void SetUIContextChangesSuspense(bool suspend)
	{
		if (suspend)
		{
			suspendCount++;
			return;
		}
		// A resume without a matching suspend is ignored, and only the outermost resume applies
		// the states.
		if (suspendCount == 0 || --suspendCount > 0)
			return;
		// The pending table is swapped out first, so the loop reads a table that no longer
		// changes.
		Hashtable states = pendingContextStates;
		pendingContextStates = new Hashtable();
		foreach (bool active in new bool[] { false, true })
			foreach (DictionaryEntry entry in states)
				if ((bool)entry.Value == active)
					SetUIContextActive((string)entry.Key, active);
	}
	#endregion

	#region IPopupService Members
	public void RegisterPopupProvider(Type objectType, PopupProvider provider)
	{
		// Registering a second provider for the same type throws.
		if (popupProviders.ContainsKey(objectType))
			throw new DbToolsException(string.Format(ContentRes.CommandBarService_DuplicatePopupProvider, objectType));
		popupProviders[objectType] = provider;
	}

	/// <summary>
	/// The provider of the type or of its nearest base type that has one.
	/// </summary>
	public PopupProvider GetPopupProvider(Type objectType)
	{
		// Walks up the base types, so a provider registered for a base class serves its subclasses
		// unless they have their own.
		for (; objectType != null; objectType = objectType.BaseType)
			if (popupProviders.ContainsKey(objectType))
				return (PopupProvider)popupProviders[objectType];
		return null;
	}
	#endregion

	private void AddToContext(ICommandBar bar, string contextName)
	{
		IBarGroup context = contexts[contextName];
		// Unknown contexts and repeated calls for the same bar are ignored.
		if (context == null || context.CommandBars.Contains(bar))
			return;
		context.CommandBars.Add(bar);
		context.ToolsBarsLayout.Add(bar);
		// A bar tied to an inactive context is hidden at once.
		if (!context.IsActive)
			bar.Visible = false;
	}

	#region ICacheable Members
	public void DiscardLoadedData()
	{
		// Loops over a copy of the list, deletes each bar and removes its native bar from the bar
		// manager, except for the main menu.
		foreach (ICommandBar bar in new ArrayList(InnerList))
		{
			if (bar == null)
				continue;
			Bar native = bar is BarCommandItem ? (Bar)((IBarCommandBar)bar).NativeItem : null;
			bar.Delete();
			if (native != null && native != barManager.MainMenu)
				barManager.Bars.Remove(native);
		}
		// Recorded and waiting calls are cleared too, so a later save writes only what is set up
		// again.
		InnerList.Clear();
		contexts.Clear();
		pendingAutoVisibility.Clear();
		setupCalls.Clear();
		waitingCalls.Clear();
	}

	/// <summary>
	/// Replays the recorded setup calls.
	/// </summary>
	public void LoadFromCache(Stream stream)
	{
		DiscardLoadedData();
		// Reads the format that SaveToCache writes: a call count, then for each call its length
		// and each value as a tag character followed by data; any other tag gives null. The reader
		// is not disposed, so the stream stays open.
		BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			object[] call = new object[reader.ReadInt32()];
			for (int j = 0; j < call.Length; j++)
			{
				switch (reader.ReadChar())
				{
				case 'i': call[j] = reader.ReadInt32(); break;
				case 'b': call[j] = reader.ReadBoolean(); break;
				case 's': call[j] = reader.ReadString(); break;
				default: call[j] = null; break;
				}
			}
			// Replay goes through the normal methods, which record the calls again.
			Replay(call);
		}
	}

	public void SaveToCache(Stream stream)
	{
		BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
		writer.Write(setupCalls.Count);
		foreach (object[] call in setupCalls)
		{
			writer.Write(call.Length);
			foreach (object value in call)
			{
				// A tag of i, b or s comes before each value; anything else, null included, is
				// written as n with no data.
				if (value is int)
				{
					writer.Write('i');
					writer.Write((int)value);
				}
				else if (value is bool)
				{
					writer.Write('b');
					writer.Write((bool)value);
				}
				else if (value is string)
				{
					writer.Write('s');
					writer.Write((string)value);
				}
				else
					writer.Write('n');
			}
		}
		// Flush pushes buffered data to the stream; the writer is not disposed, so the stream
		// stays open for the caller.
		writer.Flush();
	}

	private void Replay(object[] c)
	{
		// The first element picks the method, and the rest are cast back to the types they were
		// recorded with; unknown kinds are skipped.
		switch ((int)c[0])
		{
		case 0:
			AddCommandBar((CommandBarType)c[1], (string)c[2], (string)c[3], (string)c[4], (int)c[5], (bool)c[6], (string)c[7], (string)c[8], new Guid((string)c[9]));
			break;
		case 1:
			AddBarControl((CommandBarControlType)c[1], (string)c[2], (string)c[3], (string)c[4], (int)c[5], (string)c[6]);
			break;
		case 2:
			AddBarComboBox((CommandBarControlType)c[1], (string)c[2], (string)c[3], (string)c[4], (int)c[5], (int)c[6], (bool)c[7]);
			break;
		case 3:
			RegisterUIContext((string)c[1], new Guid((string)c[2]));
			break;
		case 4:
			SetCommandBarAutoVisibility((string)c[1], (string)c[2]);
			break;
		}
	}
	#endregion
}
