/*
 * Builds and maintains the DevExpress bars and menus for the command service. CreateCommandBar
 * picks a bar class by command bar type and adds the result to List, and CreateCommandControl
 * places controls on a given or named bar. AttachCommandBarToControl links popup bars to menu
 * buttons, and ArrangeCommandBars lays the bars out in docked rows. Initialize takes the main
 * form's BarManager and hooks Application.Idle so that OnIdle can refresh controls on a timer, and
 * Unload removes that hook.
 */
using System;
using System.Collections;
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using DevExpress.XtraBars;

internal class CommandBarHost : CommandBarHostBase
{
	/// <summary>
	/// Minimum number of seconds between two idle-time refreshes in OnIdle.
	/// </summary>
	private const double CaptionIntervalInSeconds = 0.3;

	private IMainForm m_mainForm = null;
	/// <summary>
	/// Start value of the last refresh, taken from MiscUtils.StartTiming; OnIdle resets it each
	/// time it refreshes.
	/// </summary>
	private long m_captionTimer = 0;

	public CommandBarHost() { }

	public override void Unload()
	{
		// The Idle handler is only added when a main form was found, so it is removed under the
		// same condition.
		if (m_mainForm != null)
			System.Windows.Forms.Application.Idle -= new EventHandler(OnIdle);

		base.Unload();
	}

	internal void ArrangeCommandBars()
	{
		// Layout is suspended so the many dock changes below are applied together at ResumeLayout.
		BarManager.Form.SuspendLayout();
		BarManager.MainMenu.DockRow = 0;
		BarManager.MainMenu.ApplyDockRowCol();

		ArrayList barList = new ArrayList();
		for (int i = 0; i < Count; i++)
		{
			BarCommandItem bar = this[i] as BarCommandItem;
			if (bar == null) continue;
			bar.Visibility = Visibility.Never;
			bar.Visible = true;
			barList.Add(bar);
		}
		barList.Sort(new CommandBarComparer());

		int currentRow = 0;
		int currentColumn = 0;
		int prevGroup = -1;
		foreach (BarCommandItem bar in barList)
		{
			// Bars are grouped by hundreds of their row hint, so hints 0–99 give group 1 and
			// 100–199 give group 2. Each change of group starts a new row below the main menu's
			// row 0 and restarts columns at 0.
			int group = bar.RowHintValue / 100 + 1;
			if (group != prevGroup)
			{
				prevGroup = group;
				++currentRow;
				currentColumn = 0;
			}
			Bar toolBar = (Bar)bar.NativeItem;
			toolBar.DockRow = currentRow;
			toolBar.DockCol = currentColumn++;
			toolBar.Offset = 0;
			toolBar.DockStyle = BarDockStyle.Top;
			toolBar.ApplyDockRowCol();
		}

		foreach (BarCommandItem bar in barList)
		{
			// A bar that is hidden by its own setting is still shown when an active context
			// holds it.
			bool visible = bar.InitBarVisibility();
			if (!visible)
			{
				foreach (IBarGroup barGroup in GetActiveContexts())
				{
					if (((CommandBarCollection)barGroup.CommandBars).Contains(bar))
					{
						visible = true;
						break;
					}
				}
			}
			bar.Visible = visible;
		}

		BarManager.Form.ResumeLayout();
	}


	protected override void Initialize()
	{
		base.Initialize();

		m_mainForm = ServiceManager.GetService(typeof(IMainForm)) as IMainForm;
		// Without a main form, a standalone BarManager is created and no idle refresh is set up.
		if (m_mainForm != null)
		{
			BarManager = (BarManager)m_mainForm.BarManager;
			System.Windows.Forms.Application.Idle += new EventHandler(this.OnIdle);
		}
		else
			BarManager = new BarManager();
	}

	protected override ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName, ICommand command,
		string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible)
	{
		ICommandBar result = null;

		// An OperationAbortedException skips adding the bar to List and returns whatever result
		// holds, which is null if the constructor itself aborted.
		try
		{
			switch (type)
			{
			case CommandBarType.ContextMenu:
				result = new BarCommandItem(BarManager, name, displayName, position, id, defaultVisible);
				break;

			case CommandBarType.MenuDropDown:
				if (String.IsNullOrEmpty(parentName))
					result = new RootCommandBar(BarManager, name, displayName, id);
				else
					result = new ChildCommandBar(BarManager, this[parentName], name, displayName, position, command, id);
				result.Visible = defaultVisible;
				break;

			case CommandBarType.StatusBar:
				result = new PopupCommandBar(BarManager, name, id);
				break;

			case CommandBarType.HistoryList:
				result = new ListBoxPopupBar(BarManager, name, id, command as IListCommand);
				break;
			}
			List.Add(result);
		}
		catch (OperationAbortedException)
		{
		}
		return result;
	}

	protected override ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command, string commandBarName, int position, int width, bool showCaption, ICommandBar parentBar)
	{
		// Falls back to looking the bar up by name, and returns null when neither gives a bar.
		if (parentBar == null)
			parentBar = this[commandBarName];
		if (parentBar == null)
			return null;
		ICommandBarControl result = parentBar.AddControl(command, type, position);
		if (result is ICommandBarComboBox)
		{
			((ICommandBarComboBox)result).Width = width;
			((ICommandBarComboBox)result).CaptionVisible = showCaption;
		}
		return result;
	}

	protected override void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl)
	{
		// Links only when the control is a MainMenu or DropDownMenu ButtonBarItem and the bar is a
		// StatusBar or HistoryList that is a PopupCommandBar or ListBoxPopupBar. Any other pairing
		// is ignored.
		if ((commandControl.Type != CommandBarControlType.MainMenu &&
			commandControl.Type != CommandBarControlType.DropDownMenu) ||
			(commandBar.Type != CommandBarType.StatusBar &&
			commandBar.Type != CommandBarType.HistoryList) ||
			!(commandControl is ButtonBarItem) ||
			!((commandBar is PopupCommandBar) || (commandBar is ListBoxPopupBar)))
			return;

		((ButtonBarItem)commandControl).SetCommandBar(commandBar);
	}

	public override void UpdateControls()
	{
		if (!ServiceManager.IsServiceLoaded(typeof(ICommandService)))
			return;
		int i;
		IBarCommandBar mcbar;
		// Walks from last to first, updating only visible context-menu bars and the drop-down
		// named "CRMainMenu".
		for (i = InnerList.Count - 1; i >= 0; i--)
		{
			mcbar = (IBarCommandBar)InnerList[i];
			if (!mcbar.Visible)
				continue;

			if (mcbar.Type != CommandBarType.ContextMenu && (mcbar.Type != CommandBarType.MenuDropDown || mcbar.Name != "CRMainMenu"))
				continue;

			mcbar.UpdateControls();
		}
	}

	private void OnIdle(object sender, EventArgs e)
	{
		try
		{
			// Refreshes only while the main window is enabled and more than 0.3 seconds have
			// passed since the last refresh.
			if (UnsafeNativeMethods.IsWindowEnabled(m_mainForm.Handle) &&
				MiscUtils.FinishTiming(m_captionTimer) > CaptionIntervalInSeconds)
			{
				m_captionTimer = MiscUtils.StartTiming();
				UpdateControls();
			}
		}
		catch (Exception exception)
		{
			// Exceptions are handed to the service manager so none escape the Idle event.
			ServiceManager.HandleException(this, exception);
		}
	}

}
