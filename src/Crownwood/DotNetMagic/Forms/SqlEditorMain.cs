using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Win32;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal class ErrorReportDialog : SizeableDialog
{
	private const int RussianLanguageId = 1049;

	private ErrorReportContentsForm contentsForm;

	private Button btDontSend;

	private Button btSend;

	private Label lbHeader;

	private Label lbTell;

	private Label lbImprove;

	private PictureBox pctLogo;

	private CheckBox chkRestart;

	private Label lbLostInfo;

	private LinkLabel lbSeeReport;

	private Label lbTopPart;

	private LineControl lbTopPan;

	private CheckBox chkAddition;

	private Container components;

	/// <summary>
	/// Callers read these states after the dialog returns.
	/// </summary>
	public bool IsRestartChecked()
	{
		return chkRestart.Checked;
	}

	public bool IsAdditionChecked()
	{
		return chkAddition.Checked;
	}

	public ErrorReportDialog(string productName, string name, ErrorReportContentsForm reportFrm, bool fatal, bool restart, Image ico)
	{
		InitializeComponent();
		InitializeResources();
		lbHeader.Font = WinUtils.FontTahomaBold;
		lbTell.Font = WinUtils.FontTahomaBold;
		contentsForm = reportFrm;
		if (fatal)
		{
			lbHeader.Text = string.Format(StringsRes.ErrorReportForm_FatalErrorHeader, name);
			lbLostInfo.Text = StringsRes.ErrorReportForm_Apologize;
		}
		else
		{
			lbHeader.Text = string.Format(StringsRes.ErrorReportForm_ErrorHeader, name);
			lbLostInfo.Text = StringsRes.ErrorReportForm_RestartWarning;
		}
		chkRestart.Text = string.Format(StringsRes.ErrorReportForm_Restart, productName);
		chkRestart.Checked = restart;
		lbImprove.Text = string.Format(StringsRes.ErrorReportForm_Improve, name);
		if ((int)ServiceManager.Shell.ProductInfo.Language == RussianLanguageId)
		{
			// The link starts at a fixed character offset into the localized text and runs to its
			// end, so the offset must match the resource text for the current language, and that
			// text must be longer than the offset. For example, a 60-character text gives a
			// 13-character link starting at 47.
			lbSeeReport.Links.Add(47, lbSeeReport.Text.Length - 47);
		}
		else
		{
			lbSeeReport.Links.Add(45, lbSeeReport.Text.Length - 45);
		}
		this.Text = name;
		pctLogo.Image = ico;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Escape closes with Cancel, which differs from the Yes and No results of the two buttons.
	/// ControlBox is off, so there is no close button.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (keyData == Keys.Escape)
		{
			base.DialogResult = DialogResult.Cancel;
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	/// <summary>
	/// AcceptButton is the "don't send" button, so Enter declines sending the report.
	/// </summary>
	private void InitializeComponent()
	{
		pctLogo = new PictureBox();
		btSend = new Button();
		btDontSend = new Button();
		lbHeader = new Label();
		lbLostInfo = new Label();
		chkRestart = new CheckBox();
		lbTell = new Label();
		lbImprove = new Label();
		lbSeeReport = new LinkLabel();
		lbTopPart = new Label();
		lbTopPan = new LineControl();
		chkAddition = new CheckBox();
		SuspendLayout();
		pctLogo.BackColor = SystemColors.Window;
		pctLogo.Location = new Point(352, 8);
		pctLogo.Name = "pctLogo";
		pctLogo.Size = new Size(48, 48);
		pctLogo.SizeMode = PictureBoxSizeMode.CenterImage;
		pctLogo.TabIndex = 0;
		pctLogo.TabStop = false;
		btSend.DialogResult = DialogResult.Yes;
		btSend.FlatStyle = FlatStyle.System;
		btSend.Location = new Point(160, 240);
		btSend.Name = "btSend";
		btSend.Size = new Size(115, 25);
		btSend.TabIndex = 3;
		btDontSend.DialogResult = DialogResult.No;
		btDontSend.FlatStyle = FlatStyle.System;
		btDontSend.Location = new Point(285, 240);
		btDontSend.Name = "btDontSend";
		btDontSend.Size = new Size(115, 25);
		btDontSend.TabIndex = 4;
		lbHeader.BackColor = SystemColors.Window;
		lbHeader.FlatStyle = FlatStyle.System;
		lbHeader.Location = new Point(15, 8);
		lbHeader.Name = "lbHeader";
		lbHeader.Size = new Size(313, 48);
		lbHeader.TabIndex = 4;
		lbHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		lbLostInfo.FlatStyle = FlatStyle.System;
		lbLostInfo.Location = new Point(22, 72);
		lbLostInfo.Name = "lbLostInfo";
		lbLostInfo.Size = new Size(378, 30);
		lbLostInfo.TabIndex = 5;
		chkRestart.FlatStyle = FlatStyle.System;
		chkRestart.Location = new Point(22, 107);
		chkRestart.Name = "chkRestart";
		chkRestart.Size = new Size(266, 23);
		chkRestart.TabIndex = 0;
		lbTell.AutoSize = true;
		lbTell.FlatStyle = FlatStyle.System;
		lbTell.Location = new Point(22, 135);
		lbTell.Name = "lbTell";
		lbTell.Size = new Size(270, 22);
		lbTell.TabIndex = 7;
		lbImprove.FlatStyle = FlatStyle.System;
		lbImprove.Location = new Point(22, 152);
		lbImprove.Name = "lbImprove";
		lbImprove.Size = new Size(362, 26);
		lbImprove.TabIndex = 8;
		lbSeeReport.AutoSize = true;
		lbSeeReport.FlatStyle = FlatStyle.System;
		lbSeeReport.Location = new Point(22, 216);
		lbSeeReport.Name = "lbSeeReport";
		lbSeeReport.Size = new Size(276, 14);
		lbSeeReport.TabIndex = 2;
		lbSeeReport.TabStop = true;
		lbSeeReport.LinkClicked += new LinkLabelLinkClickedEventHandler(lbSeeReport_LinkClicked);
		lbTopPart.BackColor = SystemColors.Window;
		lbTopPart.FlatStyle = FlatStyle.System;
		lbTopPart.Name = "lbTopPart";
		lbTopPart.Size = new Size(416, 60);
		lbTopPart.TabIndex = 11;
		lbTopPan.BackColor = SystemColors.Window;
		lbTopPan.Location = new Point(0, 60);
		lbTopPan.Name = "lbTopPan";
		lbTopPan.Size = new Size(416, 2);
		chkAddition.Checked = true;
		chkAddition.CheckState = CheckState.Checked;
		chkAddition.FlatStyle = FlatStyle.System;
		chkAddition.Location = new Point(22, 184);
		chkAddition.Name = "chkAddition";
		chkAddition.Size = new Size(266, 23);
		chkAddition.TabIndex = 1;
		base.AcceptButton = btDontSend;
		base.ClientSize = new Size(410, 271);
		base.ControlBox = false;
		base.Controls.AddRange(new Control[12]
		{
			chkAddition,
			lbTopPan,
			lbSeeReport,
			lbImprove,
			lbTell,
			chkRestart,
			lbLostInfo,
			lbHeader,
			btDontSend,
			btSend,
			pctLogo,
			lbTopPart
		});
		base.FormBorderStyle = FormBorderStyle.FixedSingle;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.TopMost = true;
		this.Name = "ErrorReportForm";
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterScreen;
		base.Closing += new CancelEventHandler(ErrorReportForm_Closing);
		base.Load += new EventHandler(ErrorReportForm_Load);
		ResumeLayout(false);
	}

	private void InitializeResources()
	{
		btSend.Text = ErrorReportRes.ErrorReportForm_btSendText;
		btDontSend.Text = ErrorReportRes.ErrorReportForm_btDontSendText;
		lbTell.Text = ErrorReportRes.ErrorReportForm_lbTellText;
		lbSeeReport.Text = ErrorReportRes.ErrorReportForm_lbSeeReportText;
		chkAddition.Text = ErrorReportRes.ErrorReportForm_chkAdditionText;
	}

	private void ErrorReportForm_Load(object sender, EventArgs e)
	{
		// Focus starts on the restart checkbox rather than on a button.
		base.ActiveControl = chkRestart;
	}

	private void ErrorReportForm_Closing(object sender, CancelEventArgs e)
	{
		// The contents form reference is dropped when the dialog closes.
		contentsForm = null;
	}

	private void lbSeeReport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		contentsForm.ShowDialog(this);
	}
}

namespace Crownwood.DotNetMagic.Forms
{
	public class WindowChrome : Form
	{
		private static bool visualStylesEnabled;

		private bool windowActive;

		private bool trackingMouse;

		private bool applyCustomChrome;

		private IntPtr memoryDC;

		protected internal bool ApplyCustomChrome
		{
			get
			{
				return applyCustomChrome;
			}
			set
			{
				if (applyCustomChrome == value)
				{
					return;
				}
				applyCustomChrome = value;
				if (applyCustomChrome)
				{
					try
					{
						// The flag is cleared again here, so it stays true only when theming is
						// active and SetWindowTheme succeeded. Any exception leaves it false.
						applyCustomChrome = false;
						if (Uxtheme.IsAppThemed() && Uxtheme.IsThemeActive())
						{
							// Empty theme names turn off visual styles for this window only, so
							// the custom frame is drawn instead of the themed one. Passing null
							// below restores the default theme.
							Uxtheme.SetWindowTheme(base.Handle, string.Empty, string.Empty);
							applyCustomChrome = true;
							WindowChromeStart();
						}
						return;
					}
					catch
					{
						return;
					}
				}
				try
				{
					Uxtheme.SetWindowTheme(base.Handle, null, null);
					WindowChromeEnd();
				}
				catch
				{
				}
			}
		}

		protected bool WindowActive
		{
			get
			{
				return windowActive;
			}
		}

		private bool IsMinimized
		{
			get
			{
				uint style = User32.GetWindowLong(base.Handle, -16);
				return (style & 0x20000000) != 0;
			}
		}

		static WindowChrome()
		{
			try
			{
				// Computed once per process. Visual styles count as enabled only when a colour
				// scheme name is present, and any failure leaves the flag false.
				visualStylesEnabled = (VisualStyleInformation.IsEnabledByUser) && (string.IsNullOrEmpty(VisualStyleInformation.ColorScheme) ? false : true);
			}
			catch
			{
			}
		}

		public WindowChrome()
		{
			SetStyle(
				(ControlStyles.ResizeRedraw) 
				| 
				(ControlStyles.AllPaintingInWmPaint)
				|
				(ControlStyles.OptimizedDoubleBuffer)
			, true);
			// One memory DC per window, reused by every non-client paint.
			memoryDC = Gdi32.CreateCompatibleDC(IntPtr.Zero);
		}

		[DllImport("gdi32.dll")]
		private static extern bool DeleteDC(IntPtr hdc);

		protected override void Dispose(bool disposing)
		{
			if (memoryDC != IntPtr.Zero)
			{
				DeleteDC(memoryDC);
				memoryDC = IntPtr.Zero;
			}
			base.Dispose(disposing);
		}

		protected void RefreshFrame()
		{
			if (ApplyCustomChrome)
			{
				User32.SetWindowPos(base.Handle, IntPtr.Zero, 0, 0, 0, 0, 567u);
			}
		}

		internal void SendSysCommand(SysCommand cmd)
		{
			User32.SendMessage(base.Handle, 274, (uint)cmd, 0u);
		}

		protected Point ClientToWindowPoint(Point pt)
		{
			Point result = PointToClient(pt);
			Padding padding = GetChromeInsets();
			result.Offset(padding.Left, padding.Top);
			return result;
		}

		protected void RedrawFrame()
		{
			if (!IsDisposed && !Disposing && IsHandleCreated)
			{
				User32.SetWindowPos(base.Handle, IntPtr.Zero, 0, 0, 0, 0, 567u);
				User32.RedrawWindow(base.Handle, IntPtr.Zero, IntPtr.Zero, 1281u);
			}
		}

		protected Rectangle GetWindowBounds()
		{
			RECT rECT = default(RECT);
			User32.GetWindowRect(base.Handle, ref rECT);
			return new Rectangle(0, 0, rECT.right - rECT.left, rECT.bottom - rECT.top);
		}

		protected internal Padding GetChromeInsets()
		{
			RECT lpRect = default(RECT);
			lpRect.left = (lpRect.right = (lpRect.top = (lpRect.bottom = 0)));
			User32.AdjustWindowRectEx(
				ref lpRect,
				CreateParams.Style,
				false,
				CreateParams.ExStyle
			);
			// AdjustWindowRectEx grows an empty rectangle outward, leaving left and top negative.
			// For example, left -8, top -31, right 8, bottom 8 gives Padding(8, 31, 8, 8).
			return new Padding(-lpRect.left, -lpRect.top, lpRect.right, lpRect.bottom);
		}

		protected override void WndProc(ref Message m)
		{
			bool handled = false;
			// Non-client size is recalculated only when visual styles are on, and for MDI children
			// only when custom chrome is applied.
			if (m.Msg == 131 && visualStylesEnabled && (MdiParent == null || ApplyCustomChrome))
			{
				handled = OnWM_NCCALCSIZE(ref m);
			}
			if (ApplyCustomChrome && !IsDisposed && !Disposing)
			{
				switch (m.Msg)
				{
				case 12:
				case 83:
				case 274:
				case 278:
					handled = OnPaintNonClient(ref m);
					break;
				case 174:
					handled = true;
					break;
				case 132:
					handled = OnWM_NCHITTEST(ref m);
					break;
				case 133:
					handled = OnWM_NCPAINT(ref m);
					break;
				case 134:
					handled = OnWM_NCACTIVATE(ref m);
					break;
				case 160:
					handled = OnWM_NCMOUSEMOVE(ref m);
					break;
				case 161:
					handled = OnWM_NCLBUTTONDOWN(ref m);
					break;
				case 512:
					handled = OnWM_MOUSEMOVE(ref m);
					break;
				case 514:
					handled = OnWM_LBUTTONUP(ref m);
					break;
				case 674:
					handled = OnWM_NCMOUSELEAVE(ref m);
					break;
				}
			}
			// The base handler is skipped for handled messages, so every handler that returns true
			// must set its own m.Result.
			if (!handled)
			{
				base.WndProc(ref m);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			try
			{
				User32.DisableProcessWindowsGhosting();
			}
			catch
			{
			}
			base.OnHandleCreated(e);
		}

		protected override void OnActivated(EventArgs e)
		{
			windowActive = true;
			base.OnActivated(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			windowActive = false;
			base.OnDeactivate(e);
		}

		protected virtual bool OnWM_NCCALCSIZE(ref Message m)
		{
			Padding padding = ((FormBorderStyle == FormBorderStyle.None) ? Padding.Empty : GetChromeInsets());
			// A zero WParam means LParam points to a single RECT. Otherwise it holds
			// NCCALCSIZE_PARAMS, and only the proposed rectangle is shrunk by the insets.
			if (m.WParam == IntPtr.Zero)
			{
				RECT rECT = (RECT)m.GetLParam(typeof(RECT));
				rECT.left += padding.Left;
				rECT.top += padding.Top;
				rECT.right -= padding.Right;
				rECT.bottom -= padding.Bottom;
				Marshal.StructureToPtr(rECT, m.LParam, false);
			}
			else
			{
				NCCALCSIZE_PARAMS nCCALCSIZE_PARAMS = (NCCALCSIZE_PARAMS)m.GetLParam(typeof(NCCALCSIZE_PARAMS));
				nCCALCSIZE_PARAMS.rectProposed.left += padding.Left;
				nCCALCSIZE_PARAMS.rectProposed.top += padding.Top;
				nCCALCSIZE_PARAMS.rectProposed.right -= padding.Right;
				nCCALCSIZE_PARAMS.rectProposed.bottom -= padding.Bottom;
				Marshal.StructureToPtr(nCCALCSIZE_PARAMS, m.LParam, false);
			}
			return true;
		}

		protected virtual bool OnWM_NCPAINT(ref Message m)
		{
			OnNonClientPaint(m.HWnd);
			m.Result = (IntPtr)1;
			return true;
		}

		protected virtual bool OnWM_NCHITTEST(ref Message m)
		{
			// LParam carries packed screen coordinates. They are converted to client coordinates
			// and then shifted by the insets, so with insets (8, 31) client (0, 0) becomes window
			// (8, 31).
			Point pt = ClientToWindowPoint(new Point(m.LParam.ToInt32()));
			m.Result = WindowChromeHitTest(pt);
			return true;
		}

		protected virtual bool OnWM_NCACTIVATE(ref Message m)
		{
			// A WParam of 1 marks the window as active, and the frame is redrawn to reflect the
			// change.
			windowActive = m.WParam == (IntPtr)1;
			RedrawFrame();
			m.Result = (IntPtr)1;
			return true;
		}

		protected virtual bool OnPaintNonClient(ref Message m)
		{
			DefWndProc(ref m);
			RedrawFrame();
			return true;
		}

		protected virtual bool OnWM_NCMOUSEMOVE(ref Message m)
		{
			Point pt = ClientToWindowPoint(new Point(m.LParam.ToInt32()));
			WindowChromeNonClientMouseMove(pt);
			// Leave tracking is registered once per entry. The leave handler clears the flag so
			// the next move registers it again.
			if (!trackingMouse)
			{
				TRACKMOUSEEVENTS tRACKMOUSEEVENTS = default(TRACKMOUSEEVENTS);
				tRACKMOUSEEVENTS.cbSize = (uint)Marshal.SizeOf(typeof(TRACKMOUSEEVENTS));
				tRACKMOUSEEVENTS.dwHoverTime = 100u;
				tRACKMOUSEEVENTS.dwFlags = 18u;
				tRACKMOUSEEVENTS.hWnd = base.Handle;
				User32.TrackMouseEvent(ref tRACKMOUSEEVENTS);
				trackingMouse = true;
			}
			m.Result = IntPtr.Zero;
			return true;
		}

		protected virtual bool OnWM_MOUSEMOVE(ref Message m)
		{
			Point pt = new Point(m.LParam.ToInt32());
			return WindowChromeClientMouseMove(pt);
		}

		protected virtual bool OnWM_NCLBUTTONDOWN(ref Message m)
		{
			Point pt = ClientToWindowPoint(new Point(m.LParam.ToInt32()));
			return WindowChromeLeftMouseDown(pt);
		}

		protected virtual bool OnWM_LBUTTONUP(ref Message m)
		{
			Point pt = new Point(m.LParam.ToInt32());
			return WindowChromeLeftMouseUp(pt);
		}

		/// <summary>
		/// Tracking is cleared so the next non-client move registers leave tracking again.
		/// </summary>
		protected virtual bool OnWM_NCMOUSELEAVE(ref Message m)
		{
			trackingMouse = false;
			WindowChromeMouseLeave();
			m.Result = IntPtr.Zero;
			RedrawFrame();
			return true;
		}

		protected virtual void OnNonClientPaint(IntPtr hWnd)
		{
			Rectangle rectangle = GetWindowBounds();
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
			{
				return;
			}
			IntPtr intPtr = User32.GetWindowDC(base.Handle);
			if (intPtr == IntPtr.Zero)
			{
				return;
			}
			try
			{
				IntPtr intPtr2 = Gdi32.CreateCompatibleBitmap(intPtr, Width, Height);
				if (intPtr2 == IntPtr.Zero)
				{
					return;
				}
				IntPtr oldBitmap = IntPtr.Zero;
				try
				{
					Padding padding = GetChromeInsets();
					Rectangle rectangle2 = new Rectangle(padding.Left, padding.Top, Width - padding.Horizontal, Height - padding.Vertical);
					bool flag = IsMinimized;
					// A minimized window is painted whole. Otherwise the client rectangle is
					// excluded so only the frame is drawn, and nothing is drawn when the client
					// area is empty.
					if (flag || (rectangle2.Width > 0 && rectangle2.Height > 0))
					{
						if (!flag)
						{
							Gdi32.ExcludeClipRect(intPtr, rectangle2.Left, rectangle2.Top, rectangle2.Right, rectangle2.Bottom);
						}
						// The frame is drawn into the off-screen bitmap first and copied to the
						// window DC in one step.
						oldBitmap = Gdi32.SelectObject(memoryDC, intPtr2);
						using (Graphics g = Graphics.FromHdc(memoryDC))
						{
							if (WindowState == FormWindowState.Minimized)
							{
								WindowChromePaint(g, rectangle);
							}
							else
							{
								Region region;
								// Painting is clipped to the form's Region when one is set,
								// otherwise to the whole window. The clone is disposed after
								// painting.
								if (Region == null)
								{
									region = new Region(rectangle);
								}
								else
								{
									region = Region.Clone();
								}
								using (new UseClipping(g, region))
								{
									WindowChromePaint(g, rectangle);
								}
								region.Dispose();
							}
						}
						Gdi32.BitBlt(intPtr, 0, 0, Width, Height, memoryDC, 0, 0, 0xCC0020);
					}
				}
				finally
				{
					if (oldBitmap != IntPtr.Zero)
					{
						Gdi32.SelectObject(memoryDC, oldBitmap);
					}
					Gdi32.DeleteObject(intPtr2);
				}
			}
			finally
			{
				User32.ReleaseDC(base.Handle, intPtr);
			}
		}

		protected virtual void WindowChromeStart()
		{
		}

		protected virtual void WindowChromeEnd()
		{
		}

		protected virtual IntPtr WindowChromeHitTest(Point pt)
		{
			return (IntPtr)1L;
		}

		protected virtual void WindowChromePaint(Graphics g, Rectangle bounds)
		{
		}

		protected virtual void WindowChromeNonClientMouseMove(Point pt)
		{
		}

		protected virtual bool WindowChromeClientMouseMove(Point pt)
		{
			return false;
		}

		protected virtual bool WindowChromeLeftMouseDown(Point pt)
		{
			return false;
		}

		protected virtual bool WindowChromeLeftMouseUp(Point pt)
		{
			return false;
		}

		protected virtual void WindowChromeMouseLeave()
		{
		}
	}
}

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Restricts drawing to the intersection of the current clip and the given area, so the clip
	/// can only narrow. Dispose restores the previous clip.
	/// </summary>
	public class UseClipping : IDisposable
	{
		private Graphics graphics;

		private Region previousClip;

		public UseClipping(Graphics g, GraphicsPath path)
		{
			graphics = g;
			previousClip = g.Clip;
			Region region = previousClip.Clone();
			region.Intersect(path);
			graphics.Clip = region;
		}

		public UseClipping(Graphics g, Region region)
		{
			graphics = g;
			previousClip = g.Clip;
			Region region2 = previousClip.Clone();
			region2.Intersect(region);
			graphics.Clip = region2;
		}

		public void Dispose()
		{
			graphics.Clip = previousClip;
		}
	}
}
