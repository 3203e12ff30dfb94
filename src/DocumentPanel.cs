using System;
using System.Collections;
using System.Windows.Forms;
using Devart.SytaTor;

/// <summary>
/// The content of a document window: the controls of the document's views, one shown at a time,
/// with view tabs at the bottom.
/// </summary>
internal sealed class DocumentPanel : Panel
{
	private IDocument document;
	private TabControl viewTabs = new TabControl();
	private IDocumentView activeView;
	private bool selecting;

	public DocumentPanel(IDocument document)
	{
		this.document = document;
		Dock = DockStyle.Fill;
		viewTabs.Dock = DockStyle.Fill;
		viewTabs.Alignment = TabAlignment.Bottom;
		// Not a tab stop, so activating the window selects the view's control rather than the tabs.
		viewTabs.TabStop = false;
		viewTabs.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
		Controls.Add(viewTabs);
	}

	/// <summary>
	/// Switching asks the document first; it may cancel. The document window is told after.
	/// </summary>
	public IDocumentView ActiveView
	{
		get { return activeView; }
		set
		{
			if (value == activeView || FindPage(value) == null)
				return;
			bool cancel = false;
			document.OnActiveViewChanging(value, ref cancel);
			if (cancel)
			{
				SelectPage(activeView);
				return;
			}
			IDocumentView oldView = activeView;
			activeView = value;
			SelectPage(value);
			document.OnActiveViewChanged(value);
			AppWindowService windows = ServiceManager.Windows as AppWindowService;
			if (windows != null && document.Window != null)
				windows.OnActiveViewChanged(document.Window, oldView, value);
		}
	}

	public void AddView(IDocumentView view)
	{
		if (FindPage(view) != null)
			return;
		TabPage page = new TabPage(view.Caption);
		page.Tag = view;
		view.Control.Dock = DockStyle.Fill;
		page.Controls.Add(view.Control);
		viewTabs.TabPages.Add(page);
		if (activeView == null)
			ActiveView = view;
	}

	public void RemoveView(IDocumentView view)
	{
		TabPage page = FindPage(view);
		if (page == null)
			return;
		page.Controls.Clear();
		viewTabs.TabPages.Remove(page);
		if (activeView == view)
		{
			activeView = null;
			if (viewTabs.TabPages.Count > 0)
				ActiveView = (IDocumentView)viewTabs.TabPages[0].Tag;
		}
	}

	private TabPage FindPage(IDocumentView view)
	{
		foreach (TabPage page in viewTabs.TabPages)
			if (page.Tag == view)
				return page;
		return null;
	}

	private void SelectPage(IDocumentView view)
	{
		selecting = true;
		viewTabs.SelectedTab = FindPage(view);
		selecting = false;
	}

	private void OnSelectedIndexChanged(object sender, EventArgs e)
	{
		if (!selecting && viewTabs.SelectedTab != null)
			ActiveView = (IDocumentView)viewTabs.SelectedTab.Tag;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
			foreach (TabPage page in viewTabs.TabPages)
				page.Controls.Clear();
		base.Dispose(disposing);
	}
}
