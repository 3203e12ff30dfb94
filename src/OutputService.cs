using System;
using System.Collections;
using System.Drawing;
using Devart.SytaTor;
using Devart.SytaTor.App;
using Devart.SytaTor.Utils;

/// <summary>
/// The output panes keep their text; the Output window shows the active pane. Writes from other
/// threads are passed to the UI thread.
/// </summary>
internal class OutputService : OutputServiceBase
{
	private string activePane;

	public event EventHandler ActivePaneChanged;
	public event OutputEventHandler OutputInfoWritten;

	protected override void Initialize()
	{
		ToolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.OutputWindowId);
	}

	/// <summary>
	/// The layout is restored once the panes are loaded.
	/// </summary>
	public override void LoadFromCache(System.IO.Stream stream)
	{
		base.LoadFromCache(stream);
		RestoreLayout();
	}

	protected override CommandBarItemBase CreateOutputPane(string name, string caption, int iconIndex, int position, bool showTime)
	{
		return new BufferedOutputPane(this, name, caption, iconIndex, position, showTime);
	}

	/// <summary>
	/// The panes in display order.
	/// </summary>
	public ICollection Panes()
	{
		return SortedPanes;
	}

	public override string ActivePane
	{
		get { return activePane; }
		set
		{
			if (activePane == value)
				return;
			activePane = value;
			if (ActivePaneChanged != null)
				ActivePaneChanged(this, EventArgs.Empty);
		}
	}

	public override void OutputString(string paneName, string text, bool activatePane)
	{
		Write(paneName, text, null, activatePane);
	}

	public override void OutputErrorString(string paneName, string text, IError error)
	{
		Write(paneName, text, error, false);
	}

	/// <summary>
	/// Adds the text as new lines of the pane; the error, if any, is kept for the first of them.
	/// With the Common option ShowEventTime each write starts with the time.
	/// </summary>
	private void Write(string paneName, string text, IError error, bool activatePane)
	{
		if (ServiceManager.MarshalingControl.InvokeRequired)
		{
			ServiceManager.MarshalingControl.BeginInvoke(new Action<string, string, IError, bool>(Write), paneName, text, error, activatePane);
			return;
		}
		BufferedOutputPane pane = GetPane(paneName) as BufferedOutputPane;
		if (pane == null)
			return;
		paneName = pane.GetName();
		CommonOptionGroup options = ServiceManager.Options.GetOptionGroup("Common") as CommonOptionGroup;
		if (options != null && options.ShowEventTime)
			text = DateTime.Now.ToLongTimeString() + " " + text;
		if (!text.EndsWith("\n"))
			text += Environment.NewLine;
		if (error != null)
			pane.Attributes[pane.Index] = error;
		pane.Index += text.Split('\n').Length - 1;
		pane.Buffer.Append(text);
		if (activatePane && activePane != paneName)
		{
			ActivePane = paneName;
			if (ToolWindow != null)
				ToolWindow.ShowNoActivate();
		}
		else if (paneName == activePane && OutputInfoWritten != null)
			OutputInfoWritten(this, new OutputEventArgs(paneName, text, -1));
	}

	public override void Clear(string paneName)
	{
		BufferedOutputPane pane = GetPane(paneName) as BufferedOutputPane;
		if (pane == null)
			return;
		pane.Buffer.Length = 0;
		pane.Attributes.Clear();
		pane.Index = 0;
		SetScroll(paneName, true);
	}

	/// <summary>
	/// Enabled scrolling shows the end of the pane.
	/// </summary>
	public override void SetScroll(string paneName, bool enabled)
	{
		BufferedOutputPane pane = GetPane(paneName) as BufferedOutputPane;
		if (pane == null || !enabled)
			return;
		pane.Position = new Point(-1, -1);
		if (paneName == activePane && ActivePaneChanged != null)
			ActivePaneChanged(this, EventArgs.Empty);
	}

	public override void Unload()
	{
		SaveLayout();
		base.Unload();
	}
}
