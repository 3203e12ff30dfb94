/*
 * Shows an owner-drawn list of link-like items. Each item is painted into an off-screen bitmap,
 * with an optional image followed by its text, and a point counts as a hit only over that
 * image-and-text area. A left press and release on the same item, or Enter, makes a click. The
 * click goes first to the registered click handlers; if they don't consume it and action handling
 * is on, the item's command runs as a mail link, a help keyword or a web address. Mouse movement
 * drives the hand cursor, the hover handlers and the status-bar text. Owner-draw handlers can take
 * over item and background painting, and a change of scroll position forces a full repaint.
 */
#pragma warning disable 1591

using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;
using JallaRel.Common;

internal class ActionListBox:ListBox
{
	private const string MailtoPrefix = "mailto:";
	private const string HelpKeywordPrefix = "helpkeyword:";
	/// <summary>
	/// Last scroll info seen. UpdateScrollPosition compares fresh values with it so the control is
	/// repainted only when the position actually moved.
	/// </summary>
	private JallaRel.Common.NativeMethods.SCROLLINFO scrollInfo;
	private ItemInvokeHandler itemClick;
	private ItemInvokeHandler itemHover;
	private ItemTextHandler statusText;
	private ItemDrawHandler ownerDraw;
	/// <summary>
	/// Gates the hand cursor, hover handlers and status text in OnMouseMove. Turning status text on
	/// also sets this flag.
	/// </summary>
	private bool clickable = false;
	private bool statusTextEnabled = false;
	private bool actionEnabled = false;
	private Color textColor = Color.Black;
	private bool selectionBackgroundDrawn = false;
	/// <summary>
	/// Index of the item under the current left press, or -1. A click fires only if the release
	/// lands on this same item, and moving off the item or leaving the control clears it.
	/// </summary>
	private int pressedIndex = -1;
	/// <summary>
	/// Cursor that the hand replaced while the mouse is over an item. A non-null value means the
	/// hand is currently showing.
	/// </summary>
	private System.Windows.Forms.Cursor savedCursor = null;
	public ActionListBox() : base()
	{
		DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		WinUtils.FixFPU();
		Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
		// With large system fonts the pixel size becomes 11.5 instead of 11, and ItemHeight
		// follows through Font.Height.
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
	public void SetStatusTextEnabled(bool value)
	{
		// Status text is driven by mouse moves, which are ignored unless the list is clickable, so
		// enabling status text also enables clicking. Disabling it leaves clickable as it was.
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
	/// Draws the image at the left, vertically centred, when the item is an ActionItem with a
	/// non-negative image index and the image list returns an image. The text then starts image
	/// width plus 4 pixels to the right. The row is filled white unless doNotDrawBackground is set.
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
		// Only the selected item of a focused control is highlighted. The highlight is trimmed to
		// the measured text width plus the image space, not the full row. NoFocusRect is removed
		// so that the focus rectangle is drawn.
		if (e.Index == SelectedIndex && Focused)
		{
			System.Windows.Forms.DrawItemEventArgs hlArgs = new System.Windows.Forms.DrawItemEventArgs(e.Graphics, e.Font, new Rectangle(e.Bounds.X, e.Bounds.Y, Convert.ToInt32(stringSize.Width) + imageSpace, ItemHeight), e.Index, e.State & ~System.Windows.Forms.DrawItemState.NoFocusRect, e.ForeColor, e.BackColor);
			if (!doNotDrawBackground && selectionBackgroundDrawn)
			{
				hlArgs.DrawBackground();
			}
			hlArgs.DrawFocusRectangle();
		}
		// ItemHeight is Font.Height + 4, so the text always sits 2 pixels below the item top; for
		// example, 17 minus 13, halved, gives 2.
		Point textPoint = new Point(e.Bounds.X + imageSpace, e.Bounds.Y + (ItemHeight - e.Font.Height) / 2);
		e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, new SolidBrush(textColor), textPoint.X, textPoint.Y);
	}
	/// <summary>
	/// Double-buffers each item: the item is painted into a bitmap whose graphics are translated so
	/// item coordinates still apply, then the bitmap is copied to the screen. Index -1, which
	/// occurs when the list has no items, goes to the base.
	/// </summary>
	protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
	{
		if (e.Index == -1)
		{
			base.OnDrawItem(e);
			return;
		}
		Rectangle bounds = e.Bounds;
		// The last item is stretched to the bottom of the control so that its bitmap also covers
		// the blank space below it. For example, an item top of 34 in a 100-pixel-high control
		// gives a height of 66.
		if (e.Index == Items.Count - 1)
		{
			bounds = new Rectangle(e.Bounds.Location, new Size(e.Bounds.Width, this.Height - e.Bounds.Top));
		}
		// A Bitmap cannot be created with a height of zero or less, so such items are skipped.
		if (bounds.Height < 1)
		{
			return;
		}
		Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
		Graphics g = Graphics.FromImage(bitmap);
		g.TranslateTransform(-bounds.X, -bounds.Y);
		System.Windows.Forms.DrawItemEventArgs ee = new System.Windows.Forms.DrawItemEventArgs(g, e.Font, bounds, e.Index, e.State, e.ForeColor, e.BackColor);
		bool doNotDrawBackground = false;
		// A handler that returns true has drawn the item itself. Otherwise it can still set
		// doNotDrawBackground to stop PaintItem from filling the row white.
		if (ownerDraw == null || !ownerDraw(this, ee, ref doNotDrawBackground))
		{
			PaintItem(ee, doNotDrawBackground);
		}
		e.Graphics.DrawImage(bitmap, bounds.X, bounds.Y, bounds.Width, bounds.Height);
		g.Dispose();
		bitmap.Dispose();
	}
	/// <summary>
	/// Fills the given area with BackColor. Owner-draw handlers receive index -1 and a null font.
	/// Returning true skips the fill, and setting the flag alone also skips it.
	/// </summary>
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
	/// Covers the full width from the bottom of the last item to the bottom of the control. With no
	/// items, Rectangle.Empty has a bottom of 0, so the area is the whole control.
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
		// The empty area is measured before the base handles message 15, and it is filled with the
		// background after the base has painted.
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
			// Message 20 is answered with 0 and is not passed to the base.
			m.Result = new IntPtr(0);
			return;
		}
		else if (m.Msg == 277)
		{
			// Message 277 invalidates the whole control before the base handles it, so all items
			// repaint at their new positions.
			this.Invalidate();
		}
		base.WndProc(ref m);
	}
	/// <summary>
	/// The getter always returns the font height plus 4. The setter forwards to the base, but the
	/// getter ignores the stored value.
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
		// Focusing a list with no selection selects the first item, giving Enter and the focus
		// rectangle a target.
		if (SelectedIndex < 0 && Items.Count > 0)
		{
			SelectedIndex = 0;
		}
		base.OnGotFocus(e);
	}
	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		// While this control holds mouse capture, the scroll position is rechecked on every move.
		if (UnsafeNativeMethods.GetCapture() == this.Handle)
		{
			this.UpdateScrollPosition();
		}
		int itemIndex = IndexFromPointCustom(e.X, e.Y);
		// Moving off the pressed item cancels the pending click, even if the mouse comes back
		// before the release.
		if (pressedIndex > -1 && itemIndex != pressedIndex)
		{
			pressedIndex = -1;
		}
		// Press tracking above runs even when the list is not clickable; the cursor, hover and
		// status-text handling below do not.
		if (!clickable)
		{
			return;
		}
		// The hand cursor is set once on entering an item's area, and the previous cursor is
		// restored on leaving it. Because savedCursor is non-null while the hand shows, the hand
		// is never saved as the original cursor.
		if (itemIndex >= 0)
		{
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
		// Receives -1 over blank space or to the right of the text, so hover handlers and the
		// status text can clear.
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
	/// <summary>
	/// Asks the status-text handlers for the item's text. An index outside the list leaves the text
	/// null, and null puts an empty string in the status bar. Nothing happens when no handler is
	/// registered.
	/// </summary>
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
	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button == System.Windows.Forms.MouseButtons.Left)
		{
			int itemIndex = IndexFromPointCustom(e.X, e.Y);
			// Both the press and the release go through the text-aware hit test, so a press on an
			// item's text followed by a release past its text is not a click.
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
			// Any value outside 0 to Count-1 is stored as -1, so it can never match in OnMouseUp.
			if (pressedIndex < 0 || pressedIndex >= Items.Count)
			{
				pressedIndex = -1;
			}
		}
	}
	/// <summary>
	/// A click handler that returns true consumes the click. Otherwise, with action handling on and
	/// an ActionItem with a non-empty command, the command is dispatched by prefix, compared in
	/// lowercase. Mail links go to the shell. Help keywords are opened with their prefix removed.
	/// Anything else goes to the web browser service, or to a new browser window when no such
	/// service exists.
	/// </summary>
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
			if (action.ToLower().IndexOf("mailto:") == 0)
			{
				Devart.SytaTor.Utils.MiscUtils.ShellOpen(action);
			}
			else if (action.ToLower().IndexOf("helpkeyword:") == 0)
			{
				// For example, "helpkeyword:Export" is passed on as "Export".
				Devart.SytaTor.Utils.MiscUtils.ShowHelpFromF1Keyword(action.Replace("helpkeyword:", string.Empty));
			}
			else
			{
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
	/// Narrows the base hit test to the visible content. A point to the right of the measured text
	/// width, plus 20 when the item has an image, counts as no item. For example, with text 80
	/// pixels wide and an image, x = 90 is a hit and x = 101 returns -1.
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
			// Enter acts as a click on the selected item.
			OnItemClicked(SelectedIndex);
		}
	}
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		// Keyboard navigation can scroll the list, so the scroll position is checked after the
		// base has handled the key.
		this.UpdateScrollPosition();
	}
	/// <summary>
	/// Reads the current vertical scroll info. When the position differs from the stored one, it
	/// stores the new info and invalidates the control.
	/// </summary>
	private void UpdateScrollPosition()
	{
		JallaRel.Common.NativeMethods.SCROLLINFO lParam = new JallaRel.Common.NativeMethods.SCROLLINFO(false);
		lParam.fMask = 23;
		UnsafeNativeMethods.GetScrollInfo(this.Handle, 1, ref lParam);
		if (scrollInfo.nPos != lParam.nPos)
		{
			scrollInfo = lParam;
			this.Invalidate();
		}
	}
	/// <summary>
	/// Handlers are combined into a multicast delegate. For click and owner-draw handlers, which
	/// return a value, only the last handler's result decides; the ref flag passes through every
	/// owner-draw handler.
	/// </summary>
	public void AddItemClickHandler(ItemInvokeHandler value)
	{
		itemClick = (ItemInvokeHandler)Delegate.Combine(itemClick, value);
	}
	public void RemoveItemClickHandler(ItemInvokeHandler value)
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
