/*
 * A named group of command bars that can be switched on and off, showing or hiding its bars as it
 * changes state. Each bar's Visibility mark remembers what happened while the group was active:
 * bars hidden at deactivation are marked Neither and stay hidden on the next activation. Bars
 * marked AtMenuLayout, or found in any active context, stay visible at deactivation. Both calls
 * return early when the group is already in the requested state.
 */
#pragma warning disable 1591

using System;
using System.Collections;

internal class CommandBarContext:IBarGroup
{
	private string fName;
	private Guid fId;
	private CommandBarCollection fCommandBars;
	private CommandBarCollection fToolBarsLayout;
	private ContextCollection fOwner;
	private bool fOn;
	public CommandBarContext(ContextCollection owner, string name, Guid id)
	{
		this.fOwner = owner;
		fName = name;
		fId = id;
	}

	public ContextCollection GetOwner()
	{
		return fOwner;
	}
	protected virtual void Activate()
	{
		if (fOn)
		{
			return;
		}
		ICommandBarCollection commandBars = CommandBars;
		int i;
		for (i = 0; i < commandBars.Count; i++)
		{
			Devart.SytaTor.ICommandBar bar = commandBars[i];
			if (bar.Visible)
			{
				// A bar that is already visible and not found in any active context is marked
				// AtMenuLayout, which keeps it visible at the next Deactivate.
				if (!ExistsInActive(bar))
				{
					bar.Visibility = Devart.SytaTor.Visibility.AtMenuLayout;
				}
			}
			else
			{
				if (bar.Visibility != Devart.SytaTor.Visibility.Neither)
				{
					bar.Visible = true;
				}
			}
		}
		fOn = true;
	}
	protected virtual void Deactivate()
	{
		if (!fOn)
		{
			return;
		}
		fOn = false;
		IEnumerator enumerator = CommandBars.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Devart.SytaTor.ICommandBar toolBar = (Devart.SytaTor.ICommandBar)enumerator.Current;
			if (toolBar.Visible)
			{
				// Shown again by the user after an earlier Deactivate marked it Neither, so the
				// next Activate shows it again too.
				if (toolBar.Visibility == Devart.SytaTor.Visibility.Neither)
				{
					toolBar.Visibility = Devart.SytaTor.Visibility.Undefined;
				}
				if (toolBar.Visibility != Devart.SytaTor.Visibility.AtMenuLayout)
				{
					if (!ExistsInActive(toolBar))
					{
						toolBar.Visible = false;
					}
				}
			}
			else
			{
				// A bar that is already hidden at deactivation is marked Neither, so the next
				// Activate leaves it hidden.
				toolBar.Visibility = Devart.SytaTor.Visibility.Neither;
			}
		}
	}

	/// <summary>
	/// Created on first access, so it never returns null.
	/// </summary>
	public ICommandBarCollection CommandBars
	{
		get
		{
			if (this.fCommandBars == null)
			{
				this.fCommandBars = new CommandBarCollection();
			}
			return this.fCommandBars;
		}
	}
	public virtual Guid Id
	{
		get
		{
			return fId;
		}
		set
		{
			this.fId = value;
		}
	}
	public virtual bool IsActive
	{
		get
		{
			return fOn;
		}
		set
		{
			if (value)
			{
				this.Activate();
			}
			else
			{
				this.Deactivate();
			}
		}
	}
	public string Name
	{
		get
		{
			return fName;
		}
	}
	public ICommandBarCollection ToolsBarsLayout
	{
		get
		{
			if (this.fToolBarsLayout == null)
			{
				this.fToolBarsLayout = new CommandBarCollection();
			}
			return this.fToolBarsLayout;
		}
	}
	/// <summary>
	/// True when this bar instance is among the CommandBars of any context that the command bar
	/// host reports as active. The comparison is by reference.
	/// </summary>
	public virtual bool ExistsInActive(Devart.SytaTor.ICommandBar cmdBar)
	{
		bool result = false;
		IBarGroupCollection activeContexts = ((CommandBarHostBase)(object)Devart.SytaTor.ServiceManager.CommandBars).GetActiveContexts();
		IEnumerator enumerator = activeContexts.GetEnumerator();
		while (enumerator.MoveNext())
		{
			IBarGroup context = (IBarGroup)enumerator.Current;
			IEnumerator enumerator2 = context.CommandBars.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				Devart.SytaTor.ICommandBar tBar = (Devart.SytaTor.ICommandBar)enumerator2.Current;
				if (tBar == cmdBar)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}
}
