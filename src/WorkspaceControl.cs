#pragma warning disable 1591

using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.App.StartPage;
using JallaRel.Common;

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
		actionList.AddItemClickHandler(new ItemInvokeHandler(OnActionItemClick));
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
