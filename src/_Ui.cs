#pragma warning disable 1591

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.App.StartPage;
using JallaRel.Common;

/// <summary>
/// Typed list of command bars that also looks bars up by name.
/// </summary>
internal class CommandBarCollection:CollectionBase, ICommandBarCollection
{
	public CommandBarCollection()
	{
	}
	public Devart.SytaTor.ICommandBar this[int index]
	{
		get
		{
			return (Devart.SytaTor.ICommandBar)List[index];
		}
	}

	public void Add(Devart.SytaTor.ICommandBar commandBar)
	{
		this.List.Add(commandBar);
	}
	public void Remove(Devart.SytaTor.ICommandBar commandBar)
	{
		List.Remove(commandBar);
	}
	public bool Contains(Devart.SytaTor.ICommandBar commandBar)
	{
		return List.Contains(commandBar);
	}
	/// <summary>
	/// Returns the first bar whose Name matches exactly, or -1. Names are not kept unique here, so
	/// later duplicates are never found.
	/// </summary>
	public int IndexOf(string commandBarName)
	{
		int i;
		for (i = 0; i < Count; i++)
		{
			if (this[i].Name == commandBarName)
			{
				return i;
			}
		}
		return -1;
	}
}
/// <summary>
/// A named group of command bars that is shown or hidden as a unit when its IsActive flag changes.
/// </summary>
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
	/// <summary>
	/// Does nothing if the context is already on, so repeated activation cannot change bar
	/// visibility twice.
	/// </summary>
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
			// A bar that is already visible and belongs to no active context is marked
			// AtMenuLayout. Deactivate then leaves it shown.
			if (bar.Visible)
			{
				if (!ExistsInActive(bar))
				{
					bar.Visibility = Devart.SytaTor.Visibility.AtMenuLayout;
				}
			}
			else
			{
				// A hidden bar is shown unless an earlier Deactivate marked it Neither.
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
		// The flag is cleared before the loop. ExistsInActive then checks this context's bars
		// against the other contexts only, as long as the host's active list is built from
		// IsActive.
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
				// Bars marked AtMenuLayout stay visible when their context goes off.
				if (toolBar.Visibility != Devart.SytaTor.Visibility.AtMenuLayout)
				{
					// A bar shared with another active context stays visible.
					if (!ExistsInActive(toolBar))
					{
						toolBar.Visible = false;
					}
				}
			}
			else
			{
				// A bar that was already hidden is marked Neither, so the next Activate keeps it
				// hidden.
				toolBar.Visibility = Devart.SytaTor.Visibility.Neither;
			}
		}
	}

	/// <summary>
	/// Created on first access, so it is never null.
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
	/// Linear search over every bar of every active context. The break leaves only the inner loop,
	/// so the outer loop keeps running after a match.
	/// </summary>
	public virtual bool ExistsInActive(Devart.SytaTor.ICommandBar cmdBar)
	{
		bool result = false;
		// Assumes the service's command bar host is a CommandBarHostBase. The cast throws
		// otherwise.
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
/// <summary>
/// Contexts of one host, kept unique by name.
/// </summary>
internal class ContextCollection:CollectionBase, IBarGroupCollection
{
	private CommandBarHostBase host = null;

	public ContextCollection(CommandBarHostBase host)
	{
		this.host = host;
	}
	private int IndexOfName(string name)
	{
		int i;
		for (i = 0; i < Count; i++)
		{
			if (this[i].Name == name)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Throws if a context with the same name is already present. Comparison is exact and
	/// case-sensitive.
	/// </summary>
	public int AddContext(IBarGroup context)
	{
		if (IndexOfName(context.Name) > -1)
		{
			throw new Exception(string.Format("Context {0} already exists.", context.Name));
		}
		return List.Add(context);
	}
	/// <summary>
	/// The name is checked before the host builds the context, so a duplicate name never reaches
	/// CreateContext.
	/// </summary>
	public IBarGroup CreateNewContext(string name, Guid id)
	{
		if (IndexOfName(name) > -1)
		{
			throw new Exception(string.Format("Context {0} already exists.", name));
		}
		IBarGroup result = host.CreateContext(this, name, id);
		List.Add(result);
		return result;
	}

	public void RemoveContext(IBarGroup context)
	{
		List.Remove(context);
	}
	public IBarGroup this[int index]
	{
		get
		{
			return (IBarGroup)List[index];
		}
	}
	/// <summary>
	/// Returns null rather than throwing when no context has that name.
	/// </summary>
	public IBarGroup this[string name]
	{
		get
		{
			int i = IndexOfName(name);
			if (i > -1)
			{
				return this[i];
			}
			return null;
		}
	}
}
/// <summary>
/// Start-page panel: a list of quick actions above a combo that selects what happens at startup.
/// </summary>
internal sealed class WorkspaceControl:Control, IPanelContent
{
	private const string ConnectionAction = "connection";
	private const string SqlDocumentAction = "sqldocument";
	private const string QueryBuilderAction = "querybuilder";
	private const string SecurityAction = "security";
	private const string BackupDbAction = "backupdb";
	private IItemPainter frame;
	private ActionListBox actionList;
	private CustomLabel startLabel;

	private ComboBox startCombo;

	private bool filled = false;
	public WorkspaceControl() : base()
	{
		InitializeComponent();
		Localize();
		actionList.Items.Add(new ActionItem(Devart.SytaTor.SR.WorkspaceControl_NewConnection, "connection", 206));
		actionList.Items.Add(new ActionItem(Devart.SytaTor.SR.WorkspaceControl_NewQueryBuilder, "querybuilder", 201));
		startCombo.Items.Add(Devart.SytaTor.SR.StartUp_ShowStartPage);
		startCombo.Items.Add(Devart.SytaTor.SR.StartUp_CreateQuery);
		startCombo.Items.Add(Devart.SytaTor.SR.StartUp_ShowEmpty);
		startCombo.SelectedIndex = 0;
		// Sizes the list to its items plus 10 px. The label, combo and panel height are then
		// raised by the space that four items would have taken. With ItemHeight 17 and 2 items,
		// Height is 44 and num is 68 - 44 + 10 = 34, so everything moves up 34 px.
		actionList.Height = actionList.ItemHeight * actionList.Items.Count + 10;
		int num = actionList.ItemHeight * 4 - actionList.Height + 10;
		startLabel.Top -= num;
		startCombo.Top -= num;
		Height -= num;
		if (WinUtils.SystemHasLargeFonts)
		{
			WinUtils.FixFPU();
			startLabel.Font = new Font("Arial", (float)11.5, FontStyle.Regular, GraphicsUnit.Pixel);
		}
	}
	public System.Drawing.Size MinimalSize
	{
		get {
			return Size;
		}
	}
	public IItemPainter Frame
	{
		get
		{
			return frame;
		}
		set
		{
			this.frame = value;
		}
	}
	/// <summary>
	/// Runs once. Loading the saved value while filled is still false stops the
	/// SelectedIndexChanged handler from writing it straight back.
	/// </summary>
	public void Fill()
	{
		if (!filled)
		{
			LoadStartupAction();
			Devart.SytaTor.ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(OnOptionsChanged);
			filled = true;
		}
	}
	/// <summary>
	/// The stored option skips value 1: stored 0 maps to index 0, 2 to 1, 3 to 2. A stored 1 also
	/// maps to index 0. Anything outside the combo range clears the selection (-1).
	/// </summary>
	private void LoadStartupAction()
	{
		int num = (int)Devart.SytaTor.ServiceManager.Options.GetValue("Shell", "StartupAction");
		if (num >= 1)
		{
			num--;
		}
		if (num < 0 || num >= startCombo.Items.Count)
		{
			num = -1;
		}
		startCombo.SelectedIndex = num;
	}
	protected override void WndProc(ref Message m)
	{
		Rectangle rectangle;
		// WM_PAINT: the whole client area is painted through the frame painter. This happens only
		// when there is an update region. Otherwise the message goes to the base handler.
		if (m.Msg == 15)
		{
			rectangle = Rectangle.Empty;
			if (UnsafeNativeMethods.GetUpdateRect(Handle, ref rectangle, 0) != 0)
			{
				NativeMethods.PAINTSTRUCT pAINTSTRUCT = default(NativeMethods.PAINTSTRUCT);
				IntPtr ptr = UnsafeNativeMethods.BeginPaint(Handle, ref pAINTSTRUCT);
				if (ptr != IntPtr.Zero)
				{
					Graphics graphics = Graphics.FromHdc(ptr);
					frame.DrawBackground(this, graphics, new Rectangle(Point.Empty, Size), Point.Empty);
					graphics.Dispose();
				}
				// EndPaint must pair with BeginPaint even if no DC was returned.
				UnsafeNativeMethods.EndPaint(Handle, ref pAINTSTRUCT);
				m.Result = new IntPtr(0);
				return;
			}
		}
		else if (m.Msg == 20)
		{
			m.Result = new IntPtr(0);
			return;
		}
		base.WndProc(ref m);
	}

	private void InitializeComponent()
	{
		startLabel = new Devart.SytaTor.App.StartPage.CustomLabel();
		startCombo = new ComboBox();
		actionList = new ActionListBox();
		SuspendLayout();
		actionList.Name = "lbActions";
		actionList.Location = new System.Drawing.Point(0, 0);
		actionList.Size = new System.Drawing.Size(190, 52);
		actionList.TabIndex = 0;
		actionList.RemoveItemClickHandler(new ItemInvokeHandler(OnActionItemClick));
		actionList.AddOwnerDrawHandler(new ItemDrawHandler(OnActionListDrawItem));
		actionList.SetActionEnabled(true);
		actionList.SetClickable(true);
		actionList.IntegralHeight = false;
		actionList.BorderStyle = System.Windows.Forms.BorderStyle.None;
		actionList.SetTextColor(Color.FromArgb(82, 127, 189));
		startLabel.AutoSize = true;
		startLabel.Location = new System.Drawing.Point(0, 79);
		startLabel.Name = "lbStart";
		startLabel.TabIndex = 4;
		startLabel.PaintBackground += new PaintEventHandler(OnLabelPaintBackground);
		startCombo.Location = new System.Drawing.Point(0, 96);
		startCombo.Name = "cbStart";
		startCombo.Size = new System.Drawing.Size(190, 21);
		startCombo.TabIndex = 5;
		startCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		startCombo.BackColor = Color.White;
		startCombo.SelectedIndexChanged += new EventHandler(OnStartComboSelectedIndexChanged);
		Name = "WorkspaceControl";
		BackColor = Color.White;
		Size = new System.Drawing.Size(190, 120);
		TabStop = false;
		Controls.Add(startCombo);
		Controls.Add(startLabel);
		Controls.Add(actionList);
		ResumeLayout(false);
	}
	private void Localize()
	{
		startLabel.Text = Devart.SytaTor.AppRes.WorkspaceControl_lbStartText;
	}

	/// <summary>
	/// Paints the frame under every item and tells PaintItem to skip its white fill. Returning true
	/// only for index -1 means the empty-area background is handled fully here, while items still
	/// get their text drawn.
	/// </summary>
	private bool OnActionListDrawItem(ActionListBox sender, System.Windows.Forms.DrawItemEventArgs e, ref bool doNotDrawBackground)
	{
		frame.DrawBackground(sender, e.Graphics, e.Bounds, Point.Empty);
		doNotDrawBackground = true;
		return e.Index < 0;
	}
	/// <summary>
	/// Always returns true, which stops ActionListBox from running its own link/URL handling for
	/// these items. Unknown commands are ignored.
	/// </summary>
	private bool OnActionItemClick(int index)
	{
		ActionItem actionItem = actionList.Items[index] as ActionItem;
		if (actionItem.GetCommand() == "connection")
		{
			CreateConnection();
		}
		else if (actionItem.GetCommand() == "sqldocument")
		{
			CreateSqlDocument();
		}
		else if (actionItem.GetCommand() == "querybuilder")
		{
			CreateQuery();
		}
		return true;
	}
	private void CreateQuery()
	{
		Devart.SytaTor.ServiceManager.Commands.InvokeCommand("NewQuery", "Standard", null);
	}
	private void CreateSqlDocument()
	{
		Devart.SytaTor.ServiceManager.Commands.InvokeCommand("NewSql", "Standard", null);
	}
	private void CreateConnection()
	{
		Devart.SytaTor.ServiceManager.Commands.InvokeCommand("NewConnection", "Standard", null);
	}
	private void OnLabelPaintBackground(object sender, PaintEventArgs e)
	{
		frame.DrawBackground((Control)sender, e.Graphics, e.ClipRectangle, Point.Empty);
	}
	/// <summary>
	/// Inverse of LoadStartupAction: index 0 stores 0, index 1 stores 2, index 2 stores 3. Ignored
	/// until Fill has run.
	/// </summary>
	private void OnStartComboSelectedIndexChanged(object sender, EventArgs e)
	{
		if (filled)
		{
			int num = startCombo.SelectedIndex;
			if (num >= 1)
			{
				num++;
			}
			Devart.SytaTor.ServiceManager.Options.SetValue("Shell", "StartupAction", num);
		}
	}
	/// <summary>
	/// Reloads the combo when the shell options change elsewhere. filled is cleared during the
	/// reload so the new selection is not saved back.
	/// </summary>
	private void OnOptionsChanged(string section)
	{
		if (section == "Shell" && filled && (int)Devart.SytaTor.ServiceManager.Options.GetValue("Shell", "StartupAction") != (startCombo.SelectedIndex >= 1 ? startCombo.SelectedIndex + 1 : startCombo.SelectedIndex))
		{
			filled = false;
			LoadStartupAction();
			filled = true;
		}
	}
}
/// <summary>
/// Owner-drawn list of clickable text links with optional icons.
/// </summary>
internal class ActionListBox:ListBox
{
	private const string MailtoPrefix = "mailto:";
	private const string HelpKeywordPrefix = "helpkeyword:";
	private JallaRel.Common.NativeMethods.SCROLLINFO scrollInfo;
	private ItemInvokeHandler itemClick;
	private ItemInvokeHandler itemHover;
	private ItemTextHandler statusText;
	private ItemDrawHandler ownerDraw;
	private bool clickable = false;
	private bool statusTextEnabled = false;
	private bool actionEnabled = false;
	private Color textColor = Color.Black;
	private bool selectionBackgroundDrawn = false;
	private int pressedIndex = -1;
	private System.Windows.Forms.Cursor savedCursor = null;
	public ActionListBox() : base()
	{
		DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		WinUtils.FixFPU();
		Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
		if (WinUtils.SystemHasLargeFonts)
		{
			Font = new Font("Arial", (float)11.5, FontStyle.Regular, GraphicsUnit.Pixel);
		}
	}
	public bool IsClickable()
	{
		return clickable;
	}
	public void SetClickable(bool value)
	{
		clickable = value;
	}
	public bool IsStatusTextEnabled()
	{
		return statusTextEnabled;
	}
	/// <summary>
	/// Turning status text on also makes items clickable. Turning it off leaves clickable as it
	/// was.
	/// </summary>
	public void SetStatusTextEnabled(bool value)
	{
		if (value)
		{
			clickable = true;
		}
		statusTextEnabled = value;
	}
	public bool IsActionEnabled()
	{
		return actionEnabled;
	}
	public void SetActionEnabled(bool value)
	{
		actionEnabled = value;
	}
	public Color GetTextColor()
	{
		return textColor;
	}
	public void SetTextColor(Color value)
	{
		textColor = value;
	}
	public bool IsSelectionBackgroundDrawn()
	{
		return selectionBackgroundDrawn;
	}
	public void SetSelectionBackgroundDrawn(bool value)
	{
		selectionBackgroundDrawn = value;
	}
	/// <summary>
	/// Draws the icon, then the text beside it. The focus rectangle spans only the icon and text,
	/// not the full row width.
	/// </summary>
	protected virtual void PaintItem(System.Windows.Forms.DrawItemEventArgs e, bool doNotDrawBackground)
	{
		int imageSpace = 0;
		ActionItem actionItem = Items[e.Index] as ActionItem;
		if (actionItem != null && actionItem.GetImageIndex() >= 0)
		{
			Image image = Devart.SytaTor.ServiceManager.Images.GetImage(actionItem.GetImageIndex());
			if (image != null)
			{
				e.Graphics.DrawImage(image, e.Bounds.X, e.Bounds.Y + (ItemHeight - image.Height) / 2, image.Width, image.Height);
				imageSpace = image.Width + 4;
			}
		}
		System.Drawing.SizeF stringSize = e.Graphics.MeasureString(Items[e.Index].ToString(), e.Font);
		if (!doNotDrawBackground)
		{
			e.Graphics.FillRectangle(new SolidBrush(Color.White), e.Bounds);
		}
		if (e.Index == SelectedIndex && Focused)
		{
			System.Windows.Forms.DrawItemEventArgs hlArgs = new System.Windows.Forms.DrawItemEventArgs(e.Graphics, e.Font, new Rectangle(e.Bounds.X, e.Bounds.Y, Convert.ToInt32(stringSize.Width) + imageSpace, ItemHeight), e.Index, e.State & ~System.Windows.Forms.DrawItemState.NoFocusRect, e.ForeColor, e.BackColor);
			if (!doNotDrawBackground && selectionBackgroundDrawn)
			{
				hlArgs.DrawBackground();
			}
			hlArgs.DrawFocusRectangle();
		}
		Point textPoint = new Point(e.Bounds.X + imageSpace, e.Bounds.Y + (ItemHeight - e.Font.Height) / 2);
		e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, new SolidBrush(textColor), textPoint.X, textPoint.Y);
	}
	protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
	{
		if (e.Index == -1)
		{
			base.OnDrawItem(e);
			return;
		}
		Rectangle bounds = e.Bounds;
		// The last item's bounds are stretched to the bottom of the control, so the area below the
		// items gets the same background.
		if (e.Index == Items.Count - 1)
		{
			bounds = new Rectangle(e.Bounds.Location, new Size(e.Bounds.Width, this.Height - e.Bounds.Top));
		}
		if (bounds.Height < 1)
		{
			return;
		}
		// Each item is drawn into an off-screen bitmap, translated to bounds origin, and copied in
		// one step to avoid flicker.
		Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
		Graphics g = Graphics.FromImage(bitmap);
		g.TranslateTransform(-bounds.X, -bounds.Y);
		System.Windows.Forms.DrawItemEventArgs ee = new System.Windows.Forms.DrawItemEventArgs(g, e.Font, bounds, e.Index, e.State, e.ForeColor, e.BackColor);
		bool doNotDrawBackground = false;
		// A handler that returns true has drawn the item itself. Otherwise the default painter
		// runs, honouring the handler's doNotDrawBackground.
		if (ownerDraw == null || !ownerDraw(this, ee, ref doNotDrawBackground))
		{
			PaintItem(ee, doNotDrawBackground);
		}
		e.Graphics.DrawImage(bitmap, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		g.Dispose();
		bitmap.Dispose();
	}
	protected virtual void PaintBackground(Graphics g, Rectangle bounds)
	{
		bool doNotDrawBackground = false;
		if (ownerDraw != null && ownerDraw(this, new System.Windows.Forms.DrawItemEventArgs(g, null, bounds, -1, System.Windows.Forms.DrawItemState.None), ref doNotDrawBackground))
		{
			return;
		}
		if (!doNotDrawBackground)
		{
			SolidBrush brush = new SolidBrush(this.BackColor);
			g.FillRectangle(brush, bounds);
			brush.Dispose();
		}
	}
	/// <summary>
	/// Area below the last item. With no items it is the whole control.
	/// </summary>
	protected Rectangle GetEmptyArea()
	{
		Rectangle itemRectangle = Rectangle.Empty;
		if (Items.Count > 0)
		{
			itemRectangle = GetItemRectangle(Items.Count - 1);
		}
		return new Rectangle(0, itemRectangle.Bottom, this.Width, this.Height - itemRectangle.Bottom);
	}
	protected override void WndProc(ref Message m)
	{
		// The empty area is computed before base painting and filled afterwards, because a fixed
		// owner-draw list leaves it unpainted. The message is still passed to the base handler
		// again after this branch.
		if (m.Msg == 15)
		{
			Rectangle emptyArea = GetEmptyArea();
			base.WndProc(ref m);
			Graphics graphics = Graphics.FromHwnd(m.HWnd);
			PaintBackground(graphics, emptyArea);
			graphics.Dispose();
		}
		else if (m.Msg == 20)
		{
			m.Result = new IntPtr(0);
			return;
		}
		else if (m.Msg == 277)
		{
			this.Invalidate();
		}
		base.WndProc(ref m);
	}
	/// <summary>
	/// Item height follows the font, 4 px taller. Values set through the setter are not returned by
	/// the getter.
	/// </summary>
	public override int ItemHeight
	{
		get
		{
			return Font.Height + 4;
		}
		set
		{
			base.ItemHeight = value;
		}
	}
	protected override void OnGotFocus(EventArgs e)
	{
		if (SelectedIndex < 0 && Items.Count > 0)
		{
			SelectedIndex = 0;
		}
		base.OnGotFocus(e);
	}
	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (UnsafeNativeMethods.GetCapture() == this.Handle)
		{
			this.UpdateScrollPosition();
		}
		// Moving off the pressed item cancels the press, so releasing elsewhere is not a click.
		int itemIndex = IndexFromPointCustom(e.X, e.Y);
		if (pressedIndex > -1 && itemIndex != pressedIndex)
		{
			pressedIndex = -1;
		}
		if (!clickable)
		{
			return;
		}
		if (itemIndex >= 0)
		{
			// The original cursor is saved once and restored when the pointer leaves the item
			// text.
			if (savedCursor == null)
			{
				savedCursor = this.Cursor;
				this.Cursor = System.Windows.Forms.Cursors.Hand;
			}
		}
		else
		{
			if (savedCursor != null)
			{
				this.Cursor = savedCursor;
				savedCursor = null;
			}
		}
		OnMouseMoveOverItem(itemIndex);
	}
	protected virtual void OnMouseMoveOverItem(int itemIndex)
	{
		if (itemHover != null)
		{
			itemHover(itemIndex);
		}
		if (statusTextEnabled)
		{
			OnStatusTextRequested(itemIndex);
		}
	}
	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		pressedIndex = -1;
		if (statusTextEnabled)
		{
			OnStatusTextRequested(-1);
		}
	}
	protected virtual void OnStatusTextRequested(int index)
	{
		if (statusText != null)
		{
			string text = null;
			if (index >= 0 && index < Items.Count)
			{
				statusText(index, ref text);
			}
			if (text == null)
			{
				Devart.SytaTor.ServiceManager.StatusBar.SetText(string.Empty);
			}
			else
			{
				Devart.SytaTor.ServiceManager.StatusBar.SetText(text);
			}
		}
	}
	/// <summary>
	/// A click needs the press and the release on the same item.
	/// </summary>
	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button == System.Windows.Forms.MouseButtons.Left)
		{
			int itemIndex = IndexFromPointCustom(e.X, e.Y);
			if (itemIndex >= 0 && itemIndex == pressedIndex)
			{
				OnItemClicked(itemIndex);
			}
			pressedIndex = -1;
		}
	}
	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (e.Button == System.Windows.Forms.MouseButtons.Left)
		{
			pressedIndex = IndexFromPointCustom(e.X, e.Y);
			if (pressedIndex < 0 || pressedIndex >= Items.Count)
			{
				pressedIndex = -1;
			}
		}
	}
	protected virtual void OnItemClicked(int itemIndex)
	{
		if (itemClick != null && itemClick(itemIndex))
		{
			return;
		}
		if (actionEnabled && Items[itemIndex] is ActionItem)
		{
			string action = ((ActionItem)Items[itemIndex]).GetCommand();
			if (string.IsNullOrEmpty(action))
			{
				return;
			}
			// The prefix test is case-insensitive. Replace then removes only the lowercase prefix.
			if (action.ToLower().IndexOf("mailto:") == 0)
			{
				Devart.SytaTor.Utils.MiscUtils.ShellOpen(action);
			}
			else if (action.ToLower().IndexOf("helpkeyword:") == 0)
			{
				Devart.SytaTor.Utils.MiscUtils.ShowHelpFromF1Keyword(action.Replace("helpkeyword:", string.Empty));
			}
			else
			{
				// Uses the in-app browser when that service is registered, otherwise opens a
				// separate window.
				Devart.SytaTor.IWebBrowserService webBrowserService = (Devart.SytaTor.IWebBrowserService)Devart.SytaTor.ServiceManager.GetService(typeof(Devart.SytaTor.IWebBrowserService));
				if (webBrowserService != null)
				{
					webBrowserService.Navigate(action);
				}
				else
				{
					Devart.SytaTor.Utils.MiscUtils.OpenLinkNewWindow(action);
				}
			}
		}
	}
	/// <summary>
	/// Narrows the hit test to the item's text width, plus 20 px when it has an icon, so the blank
	/// part of a row is not a link.
	/// </summary>
	protected virtual int IndexFromPointCustom(int x, int y)
	{
		int itemIndex = IndexFromPoint(x, y);
		if (itemIndex >= 0)
		{
			using (Graphics g = this.CreateGraphics())
			{
				ActionItem item = Items[itemIndex] as ActionItem;
				System.Drawing.SizeF stringSize = g.MeasureString(Items[itemIndex].ToString(), this.Font);
				int itemWidth = (int)stringSize.Width;
				if (item != null && item.GetImageIndex() >= 0)
				{
					itemWidth += 20;
				}
				if (x > itemWidth)
				{
					itemIndex = -1;
				}
			}
		}
		return itemIndex;
	}
	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);
		if (e.KeyChar == '\r')
		{
			// Enter activates the selected item. SelectedIndex is -1 when nothing is selected.
			OnItemClicked(SelectedIndex);
		}
	}
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		this.UpdateScrollPosition();
	}
	private void UpdateScrollPosition()
	{
		JallaRel.Common.NativeMethods.SCROLLINFO lParam = new JallaRel.Common.NativeMethods.SCROLLINFO(false);
		lParam.fMask = 23;
		UnsafeNativeMethods.GetScrollInfo(this.Handle, 1, ref lParam);
		// Repaints only when the vertical scroll position has actually changed.
		if (scrollInfo.nPos != lParam.nPos)
		{
			scrollInfo = lParam;
			this.Invalidate();
		}
	}
	public void RemoveItemClickHandler(ItemInvokeHandler value)
	{
		itemClick = (ItemInvokeHandler)Delegate.Combine(itemClick, value);
	}
	public void AddItemClickHandler(ItemInvokeHandler value)
	{
		itemClick = (ItemInvokeHandler)Delegate.Remove(itemClick, value);
	}
	public void AddItemHoverHandler(ItemInvokeHandler value)
	{
		itemHover = (ItemInvokeHandler)Delegate.Combine(itemHover, value);
	}
	public void RemoveItemHoverHandler(ItemInvokeHandler value)
	{
		itemHover = (ItemInvokeHandler)Delegate.Remove(itemHover, value);
	}
	public void AddStatusTextHandler(ItemTextHandler value)
	{
		statusText = (ItemTextHandler)Delegate.Combine(statusText, value);
	}
	public void RemoveStatusTextHandler(ItemTextHandler value)
	{
		statusText = (ItemTextHandler)Delegate.Remove(statusText, value);
	}
	public void AddOwnerDrawHandler(ItemDrawHandler value)
	{
		ownerDraw = (ItemDrawHandler)Delegate.Combine(ownerDraw, value);
	}
	public void RemoveOwnerDrawHandler(ItemDrawHandler value)
	{
		ownerDraw = (ItemDrawHandler)Delegate.Remove(ownerDraw, value);
	}
}
internal class ActionItem
{
	private string _text;
	private string fAction;
	private string fAdditional;
	private int fImageIndex;
	public ActionItem(string text, string action, int imageIndex) : base()
	{
		_text = text;
		fAction = action;
		fAdditional = string.Empty;
		fImageIndex = imageIndex;
	}
	public ActionItem(string text, string action, string additional, int imageIndex) : this(text, action, imageIndex)
	{
		fAdditional = additional;
	}
	public string GetText()
	{
		return _text;
	}
	public string GetCommand()
	{
		return fAction;
	}
	public string GetUrl()
	{
		return fAdditional;
	}
	public int GetImageIndex()
	{
		return fImageIndex;
	}
	public override string ToString()
	{
		return _text;
	}
}
/// <summary>
/// Base toolbar item descriptor. It owns its cached image and disposes it.
/// </summary>
internal class CommandBarItemBase:IDisposable
{
	protected OutputServiceBase owner = null;
	protected string name = string.Empty;
	protected string captionText = string.Empty;
	protected int imageIndex = -1;
	protected int commandId = -1;
	protected bool isCustom = false;
	protected bool isSelected = false;
	protected bool isVisible = true;
	protected System.Drawing.Image cachedImage = null;
	public CommandBarItemBase(OutputServiceBase owner, string name, string caption, int imageIndex, int commandId, bool isCustom) : base()
	{
		this.owner = owner;
		this.name = name;
		this.captionText = caption;
		this.imageIndex = imageIndex;
		this.commandId = commandId;
		this.isCustom = isCustom;
	}
	public string GetName()
	{
		return name;
	}
	public virtual string Caption
	{
		get
		{
			return captionText;
		}
	}
	public int GetImageIndex()
	{
		return imageIndex;
	}
	public bool IsCustom()
	{
		return isCustom;
	}
	public int GetCommandId()
	{
		return commandId;
	}
	public bool IsSelected()
	{
		return isSelected;
	}
	public void SetSelected(bool value)
	{
		this.isSelected = value;
	}
	public virtual bool Visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}
	public OutputServiceBase GetOwner()
	{
		return owner;
	}
	public System.Drawing.Image GetImage()
	{
		// The image is loaded lazily from the image service on first use and reused after that.
		if (cachedImage == null && imageIndex >= 0)
		{
			cachedImage = Devart.SytaTor.ServiceManager.Images.GetImage(imageIndex);
		}
		return cachedImage;
	}
	/// <summary>
	/// The previous cached image is disposed, so callers must not keep using it after replacing it.
	/// </summary>
	public void SetImage(System.Drawing.Image value)
	{
		if (cachedImage != null)
		{
			cachedImage.Dispose();
		}
		cachedImage = value;
	}
	public virtual void Dispose()
	{
		if (cachedImage != null)
		{
			cachedImage.Dispose();
			cachedImage = null;
		}
	}
}
