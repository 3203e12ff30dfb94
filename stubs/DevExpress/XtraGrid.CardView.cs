// Stand-in for DevExpress.XtraGrid.Views.Card: rows shown as cards (caption plus one line per field) painted on a scrolling panel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Card.ViewInfo;

namespace DevExpress.XtraGrid.Views.Card
{
	public delegate void CardCaptionCustomDrawEventHandler(object sender, CardCaptionCustomDrawEventArgs e);

	public class CardCaptionCustomDrawEventArgs : EventArgs
	{
		public CardCaptionCustomDrawEventArgs(Graphics graphics, Rectangle bounds, int rowHandle, CardInfo cardInfo)
		{
			Graphics = graphics;
			Bounds = bounds;
			RowHandle = rowHandle;
			CardInfo = cardInfo;
		}

		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }
		public int RowHandle { get; private set; }
		public object CardInfo { get; private set; }
		public bool Handled { get; set; }
	}

	public class CardOptionsBehavior : ColumnViewOptionsBehavior
	{
		/// <summary>
		/// None of these behavior options is read anywhere in this stub, so cards can never be
		/// expanded or collapsed and every card keeps the same height, unlike the DevExpress card
		/// view, which honors them.
		/// </summary>
		public bool AllowExpandCollapse { get; set; }
		public bool AutoFocusNewCard { get; set; }
		public bool AutoHorzWidth { get; set; }
		public bool FieldAutoHeight { get; set; }
		public bool ImmediateUpdateRowPosition { get; set; }
	}

	public class CardOptionsView : ColumnViewOptionsView
	{
		public CardOptionsView()
		{
			ShowCardCaption = ShowEmptyFields = ShowLines = true;
		}

		public bool ShowCardCaption { get; set; }
		public bool ShowCardExpandButton { get; set; }
		public bool ShowEmptyFields { get; set; }
		/// <summary>
		/// This option is not read by this stub, because the display here scrolls only vertically.
		/// </summary>
		public bool ShowHorzScrollBar { get; set; }
		public bool ShowLines { get; set; }
		public bool ShowQuickCustomizeButton { get; set; }
	}

	public class CardOptionsPrint
	{
		public CardOptionsPrint()
		{
			PrintCardCaption = PrintEmptyFields = true;
		}

		public bool PrintCardCaption { get; set; }
		public bool PrintEmptyFields { get; set; }
		public bool AutoHorzWidth { get; set; }
	}

	public class CardViewAppearances
	{
		public CardViewAppearances()
		{
			Card = new AppearanceObject("Card");
			CardCaption = new AppearanceObject("CardCaption");
			FocusedCardCaption = new AppearanceObject("FocusedCardCaption");
			SelectedCardCaption = new AppearanceObject("SelectedCardCaption");
			HideSelectionCardCaption = new AppearanceObject("HideSelectionCardCaption");
			FieldCaption = new AppearanceObject("FieldCaption");
			FieldValue = new AppearanceObject("FieldValue");
			CardCaption.BackColor = SystemColors.Control;
			CardCaption.ForeColor = SystemColors.ControlText;
			FocusedCardCaption.BackColor = SystemColors.Highlight;
			FocusedCardCaption.ForeColor = SystemColors.HighlightText;
			SelectedCardCaption.BackColor = SystemColors.Highlight;
			SelectedCardCaption.ForeColor = SystemColors.HighlightText;
			HideSelectionCardCaption.BackColor = SystemColors.ControlDark;
			HideSelectionCardCaption.ForeColor = SystemColors.ControlLightLight;
		}

		public AppearanceObject Card { get; private set; }
		public AppearanceObject CardCaption { get; private set; }
		public AppearanceObject FocusedCardCaption { get; private set; }
		public AppearanceObject SelectedCardCaption { get; private set; }
		public AppearanceObject HideSelectionCardCaption { get; private set; }
		public AppearanceObject FieldCaption { get; private set; }
		public AppearanceObject FieldValue { get; private set; }
	}

	public class CardView : ColumnView
	{
		internal const int Gap = 8;
		private CardDisplay display;
		private readonly CardViewInfo fViewInfo;
		private int cardWidth = 200;

		public event CardCaptionCustomDrawEventHandler CustomDrawCardCaption;

		public CardView()
		{
			fViewInfo = new CardViewInfo(this);
			Appearance = new CardViewAppearances();
			OptionsView = new CardOptionsView();
			OptionsPrint = new CardOptionsPrint();
			CardCaptionFormat = "Record N {0}";
		}

		public new CardOptionsBehavior OptionsBehavior { get { return (CardOptionsBehavior)base.OptionsBehavior; } }
		public CardOptionsView OptionsView { get; private set; }
		public CardOptionsPrint OptionsPrint { get; private set; }
		public CardViewAppearances Appearance { get; private set; }
		public CardViewAppearances PaintAppearance { get { return Appearance; } }
		public CardViewInfo ViewInfo { get { return fViewInfo; } }
		public string CardCaptionFormat { get; set; }

		public int CardWidth
		{
			get { return cardWidth; }
			set
			{
				cardWidth = Math.Max(40, value);
				LayoutChanged();
			}
		}

		protected override ColumnViewOptionsBehavior CreateOptionsBehavior()
		{
			return new CardOptionsBehavior();
		}

		protected virtual CardQuickCustomizationForm CreateCardQuickCustomizationForm()
		{
			return new CardQuickCustomizationForm(this);
		}

		internal void ShowQuickCustomization(Point screenPoint)
		{
			CardQuickCustomizationForm form = CreateCardQuickCustomizationForm();
			form.Location = screenPoint;
			form.Show(GridControl);
		}

		internal string GetCardCaption(int rowHandle)
		{
			return string.Format(CardCaptionFormat ?? "{0}", IndexOf(rowHandle) + 1, RowCount);
		}

		public void InvalidateCard(int rowHandle)
		{
			InvalidateRow(rowHandle);
		}

		public void MakeRowVisible(int rowHandle, bool invalidate)
		{
			// The invalidate argument is ignored in this stub, and only the scroll position is
			// adjusted, whereas DevExpress uses it to decide whether to repaint.
			MakeRowVisibleCore(rowHandle);
		}

		#region Layout

		internal int LineHeight
		{
			get { return GetDisplayFont().Height + 4; }
		}

		internal int CaptionHeight
		{
			get { return OptionsView.ShowCardCaption ? LineHeight + 2 : 0; }
		}

		internal int CardHeight
		{
			get { return CaptionHeight + Math.Max(1, GetVisibleColumns().Length) * LineHeight + 4; }
		}

		internal int CardsPerBand
		{
			get { return display == null ? 1 : Math.Max(1, (display.ClientSize.Width - Gap) / (cardWidth + Gap)); }
		}

		/// <summary>
		/// Cards fill rows from left to right and the panel scrolls vertically in this stub. The
		/// DevExpress card view instead stacks cards down columns and scrolls horizontally by
		/// default, so positions and TopRowIndex here do not match the real layout.
		/// </summary>
		internal Rectangle GetCardBounds(int index)
		{
			int perBand = CardsPerBand;
			int x = Gap + (index % perBand) * (cardWidth + Gap);
			int y = Gap + (index / perBand) * (CardHeight + Gap);
			Point offset = display == null ? Point.Empty : display.AutoScrollPosition;
			return new Rectangle(x + offset.X, y + offset.Y, cardWidth, CardHeight);
		}

		internal int CaptionWidth
		{
			get
			{
				int width = 20;
				Font font = Appearance.FieldCaption.Font;
				foreach (GridColumn column in GetVisibleColumns())
					width = Math.Max(width, TextRenderer.MeasureText(column.Caption + ":", font).Width + 4);
				return Math.Min(width, cardWidth / 2);
			}
		}

		internal Rectangle GetFieldBounds(Rectangle card, int fieldIndex, bool value)
		{
			int captionWidth = CaptionWidth;
			int y = card.Y + CaptionHeight + 2 + fieldIndex * LineHeight;
			return value ? new Rectangle(card.X + 2 + captionWidth, y, card.Width - captionWidth - 4, LineHeight)
				: new Rectangle(card.X + 2, y, captionWidth, LineHeight);
		}

		#endregion

		#region Hit test

		public new CardHitInfo CalcHitInfo(Point pt)
		{
			CardHitInfo info = new CardHitInfo();
			if (display == null || GridControl == null || !GridControl.IsShown(this))
				return info;
			Point p = ToDisplay(pt);
			if (!display.ClientRectangle.Contains(p))
				return info;
			info.HitTest = CardHitTest.EmptyRow;
			int first = TopRowIndex;
			int last = Math.Min(RowCount - 1, first + PageRowCount + CardsPerBand);
			GridColumn[] columns = GetVisibleColumns();
			for (int i = first; i <= last; i++)
			{
				Rectangle card = GetCardBounds(i);
				if (!card.Contains(p))
					continue;
				info.RowHandle = HandleOf(i);
				info.HitTest = CardHitTest.Card;
				if (p.Y < card.Y + CaptionHeight)
					info.HitTest = CardHitTest.CardCaption;
				for (int f = 0; f < columns.Length; f++)
				{
					if (GetFieldBounds(card, f, true).Contains(p))
					{
						info.HitTest = CardHitTest.FieldValue;
						info.Column = columns[f];
					}
					else if (GetFieldBounds(card, f, false).Contains(p))
					{
						info.HitTest = CardHitTest.FieldCaption;
						info.Column = columns[f];
					}
				}
				break;
			}
			return info;
		}

		protected internal override BaseHitInfo CalcHitInfoCore(Point pt)
		{
			return CalcHitInfo(pt);
		}

		#endregion

		#region Display

		internal override Control Display
		{
			get
			{
				if (display == null)
				{
					display = new CardDisplay(this);
					RefreshDisplay(true);
				}
				return display;
			}
		}

		internal override void RefreshDisplay(bool structure)
		{
			if (display == null || display.IsDisposed)
				return;
			int bands = (RowCount + CardsPerBand - 1) / CardsPerBand;
			display.AutoScrollMinSize = new Size(cardWidth + 2 * Gap, bands * (CardHeight + Gap) + Gap);
			display.Invalidate();
			if (GridControl != null && GridControl.IsShown(this))
				GridControl.UpdateScrollBar();
		}

		internal override void SyncFocus()
		{
			if (display == null)
				return;
			MakeRowVisibleCore(FocusedRowHandle);
			display.Invalidate();
		}

		internal override Rectangle GetCellBounds(int rowHandle, GridColumn column)
		{
			int index = IndexOf(rowHandle);
			int field = Array.IndexOf(GetVisibleColumns(), column);
			if (display == null || index < 0 || field < 0)
				return Rectangle.Empty;
			Rectangle r = GetFieldBounds(GetCardBounds(index), field, true);
			return display.ClientRectangle.IntersectsWith(r) ? r : Rectangle.Empty;
		}

		internal override int TopRowIndex
		{
			get { return display == null ? 0 : (-display.AutoScrollPosition.Y / (CardHeight + Gap)) * CardsPerBand; }
			set
			{
				if (display != null)
					display.AutoScrollPosition = new Point(-display.AutoScrollPosition.X, (value / CardsPerBand) * (CardHeight + Gap));
			}
		}

		internal override int PageRowCount
		{
			get { return display == null ? 1 : Math.Max(1, display.ClientSize.Height / (CardHeight + Gap)) * CardsPerBand; }
		}

		internal override void MakeRowVisibleCore(int rowHandle)
		{
			int index = IndexOf(rowHandle);
			if (display == null || index < 0)
				return;
			Rectangle card = GetCardBounds(index);
			int scroll = -display.AutoScrollPosition.Y;
			if (card.Top < 0)
				display.AutoScrollPosition = new Point(-display.AutoScrollPosition.X, scroll + card.Top - Gap);
			else if (card.Bottom > display.ClientSize.Height)
				display.AutoScrollPosition = new Point(-display.AutoScrollPosition.X, scroll + card.Bottom - display.ClientSize.Height + Gap);
		}

		internal override void InvalidateDisplay()
		{
			if (display != null)
				display.Invalidate();
		}

		internal void Paint(Graphics g, Rectangle clip)
		{
			g.Clear(SystemColors.ControlDark);
			int first = TopRowIndex;
			int last = Math.Min(RowCount - 1, first + PageRowCount + 2 * CardsPerBand);
			GridColumn[] columns = GetVisibleColumns();
			Font font = GetDisplayFont();
			for (int i = Math.Max(0, first); i <= last; i++)
			{
				Rectangle card = GetCardBounds(i);
				if (!card.IntersectsWith(clip))
					continue;
				int handle = HandleOf(i);
				// Card background and border always use fixed system colors here, and
				// Appearance.Card is never applied, whereas the DevExpress card view paints each
				// card with that appearance.
				g.FillRectangle(SystemBrushes.Window, card);
				g.DrawRectangle(SystemPens.ControlDarkDark, card.X, card.Y, card.Width - 1, card.Height - 1);
				if (OptionsView.ShowCardCaption)
					PaintCaption(g, new Rectangle(card.X + 1, card.Y + 1, card.Width - 2, CaptionHeight - 1), handle);
				// Every visible column gets a line, even when its value is empty, so
				// OptionsView.ShowEmptyFields has no effect in this stub, unlike DevExpress, which
				// leaves out empty fields when that option is false.
				for (int f = 0; f < columns.Length; f++)
				{
					GridColumn column = columns[f];
					Rectangle captionRect = GetFieldBounds(card, f, false);
					Rectangle valueRect = GetFieldBounds(card, f, true);
					AppearanceObject caption = new AppearanceObject();
					caption.ForeColor = SystemColors.ControlText;
					caption.Font = font;
					ApplyAppearance(caption, Appearance.FieldCaption);
					caption.DrawString(g, column.Caption + ":", captionRect);
					AppearanceObject value = new AppearanceObject();
					value.ForeColor = SystemColors.WindowText;
					value.Font = font;
					ApplyAppearance(value, Appearance.FieldValue);
					if (handle == FocusedRowHandle && column == FocusedColumn && IsFocusedView)
					{
						value.BackColor = SystemColors.Highlight;
						value.ForeColor = SystemColors.HighlightText;
					}
					PaintCell(g, valueRect, handle, column, value);
					if (OptionsView.ShowLines)
						g.DrawLine(SystemPens.ControlLight, card.X + 2, valueRect.Bottom - 1, card.Right - 3, valueRect.Bottom - 1);
				}
				if (handle == FocusedRowHandle && IsFocusedView)
					ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(card, -2, -2));
			}
		}

		private void PaintCaption(Graphics g, Rectangle bounds, int rowHandle)
		{
			AppearanceObject app = new AppearanceObject();
			app.Font = new Font(GetDisplayFont(), FontStyle.Bold);
			ApplyAppearance(app, Appearance.CardCaption);
			if (rowHandle == FocusedRowHandle || IsRowSelected(rowHandle))
				ApplyAppearance(app, !IsFocusedView ? Appearance.HideSelectionCardCaption
					: rowHandle == FocusedRowHandle ? Appearance.FocusedCardCaption : Appearance.SelectedCardCaption);
			CardInfo info = new CardInfo(ToGrid(GetCardBounds(IndexOf(rowHandle))), app);
			CardCaptionCustomDrawEventArgs e = new CardCaptionCustomDrawEventArgs(g, bounds, rowHandle, info);
			if (CustomDrawCardCaption != null)
				CustomDrawCardCaption(this, e);
			if (e.Handled)
				return;
			AppearanceObject paint = info.CaptionInfo.PaintAppearance;
			using (Brush back = new SolidBrush(paint.BackColor.IsEmpty ? SystemColors.Control : paint.BackColor))
				g.FillRectangle(back, bounds);
			paint.DrawString(g, GetCardCaption(rowHandle), Rectangle.Inflate(bounds, -4, 0));
		}

		internal override bool HandleKey(Keys keyData)
		{
			if (base.HandleKey(keyData))
				return true;
			bool shift = (keyData & Keys.Shift) != 0;
			int index = IndexOf(FocusedRowHandle);
			GridColumn column;
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
					column = NextColumn(FocusedColumn, (keyData & Keys.KeyCode) == Keys.Up ? -1 : 1);
					if (column != null)
						FocusedColumn = column;
					return true;
				case Keys.Left: MoveFocus(index - 1, null, shift); return true;
				case Keys.Right: MoveFocus(index + 1, null, shift); return true;
				case Keys.PageUp: MoveFocus(index - PageRowCount, null, shift); return true;
				case Keys.PageDown: MoveFocus(index + PageRowCount, null, shift); return true;
				case Keys.Home: MoveFocus(0, null, shift); return true;
				case Keys.End: MoveFocus(RowCount - 1, null, shift); return true;
			}
			return false;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && display != null)
				display.Dispose();
			base.Dispose(disposing);
		}
	}

	internal class CardDisplay : ScrollableControl
	{
		private readonly CardView view;
		private readonly Button customize = new Button();

		public CardDisplay(CardView view)
		{
			this.view = view;
			customize.Text = "\u2630";
			customize.SetBounds(0, 0, 18, 18);
			customize.FlatStyle = FlatStyle.Flat;
			customize.TabStop = false;
			customize.Click += delegate { view.ShowQuickCustomization(customize.PointToScreen(new Point(0, customize.Height))); };
			Controls.Add(customize);
			AutoScroll = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
			TabStop = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			customize.Visible = view.OptionsView.ShowQuickCustomizeButton;
			customize.Location = Point.Empty;
			view.Paint(e.Graphics, e.ClipRectangle);
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
			if (view.GridControl != null && view.GridControl.IsShown(view))
				view.GridControl.UpdateScrollBar();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			view.RefreshDisplay(true);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End:
				case Keys.Enter: case Keys.F2:
					return true;
				case Keys.Escape:
					return view.IsRowEditing;
			}
			return base.IsInputKey(keyData);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			return view.ProcessEditorDialogKey(keyData) || base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			view.RaiseKey(e, true);
			if (!e.Handled && view.HandleKey(e.KeyData))
				e.Handled = true;
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			view.RaiseKey(e, false);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			view.RaiseKeyPress(e);
			if (!e.Handled)
				view.HandleChar(e.KeyChar);
			e.Handled = true;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (view.RaiseMouse(view.ToGrid(e), 0))
				return;
			Focus();
			CardHitInfo hit = view.CalcHitInfo(view.ToGrid(e.Location));
			if (hit.InCard && e.Clicks == 1)
				view.OnCellClick(hit.RowHandle, hit.Column ?? view.FocusedColumn, e.Button, false);
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			view.RaiseMouse(view.ToGrid(e), 1);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			view.RaiseMouse(view.ToGrid(e), 2);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			CardHitInfo hit = view.CalcHitInfo(view.ToGrid(e.Location));
			if (hit.InField && e.Button == MouseButtons.Left)
				view.OnCellClick(hit.RowHandle, hit.Column, e.Button, true);
			view.RaiseMouse(view.ToGrid(e), 3);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			view.RaiseMouse(new DXMouseEventArgs(MouseButtons.None, 0, 0, 0, 0), 4);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (view.GridControl != null && view.GridControl.FocusedView != view)
				view.GridControl.FocusedView = view;
			view.RaiseGotFocus();
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}
	}

	public class CardQuickCustomizationForm : Form
	{
		private readonly CardView view;

		public CardQuickCustomizationForm(CardView view)
		{
			this.view = view;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Fields";
			CheckedListBox list = new CheckedListBox();
			list.Dock = DockStyle.Fill;
			list.CheckOnClick = true;
			foreach (GridColumn column in view.Columns)
				list.Items.Add(new ColumnItem(column), column.Visible);
			list.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
			{
				((ColumnItem)list.Items[e.Index]).Column.Visible = e.NewValue == CheckState.Checked;
			};
			Controls.Add(list);
			ClientSize = new Size(180, Math.Min(400, 20 + 16 * view.Columns.Count));
			Repository = CreateRepositoryItem();
		}

		internal RepositoryItemPopupBase Repository { get; private set; }

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			RepositoryItemPopupContainerEdit popup = Repository as RepositoryItemPopupContainerEdit;
			if (popup == null || popup.CloseOnOuterMouseClick)
				Close();
		}

		protected virtual RepositoryItemPopupBase CreateRepositoryItem()
		{
			return new RepositoryItemPopupContainerEdit();
		}

		private class ColumnItem
		{
			public ColumnItem(GridColumn column)
			{
				Column = column;
			}

			public GridColumn Column { get; private set; }

			public override string ToString()
			{
				return Column.Caption;
			}
		}
	}
}

namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
	public enum CardHitTest
	{
		None, EmptyRow, Card, CardCaption, CardCaptionIndent, Field, FieldCaption, FieldValue
	}

	public class CardHitInfo : BaseHitInfo
	{
		public CardHitTest HitTest { get; internal set; }

		internal bool InCard { get { return HitTest != CardHitTest.None && HitTest != CardHitTest.EmptyRow; } }
		public bool InField { get { return HitTest == CardHitTest.Field || HitTest == CardHitTest.FieldCaption || HitTest == CardHitTest.FieldValue; } }
	}

	public class CardCaptionInfo
	{
		internal CardCaptionInfo(AppearanceObject paintAppearance)
		{
			PaintAppearance = paintAppearance;
		}

		public AppearanceObject PaintAppearance { get; private set; }
	}

	public class CardInfo
	{
		internal CardInfo(Rectangle clientBounds, AppearanceObject captionAppearance)
		{
			ClientBounds = clientBounds;
			CaptionInfo = new CardCaptionInfo(captionAppearance);
		}

		public Rectangle ClientBounds { get; private set; }
		public CardCaptionInfo CaptionInfo { get; private set; }
	}

	public class CardFieldInfo
	{
		internal CardFieldInfo(BaseEditViewInfo editViewInfo)
		{
			EditViewInfo = editViewInfo;
		}

		public BaseEditViewInfo EditViewInfo { get; private set; }
	}

	public class CardInfoCollection
	{
		private readonly CardView view;

		internal CardInfoCollection(CardView view)
		{
			this.view = view;
		}

		public CardInfo CardInfoByRow(int rowHandle)
		{
			int index = view.IndexOf(rowHandle);
			if (index < 0 || view.Display == null)
				return null;
			Rectangle bounds = view.GetCardBounds(index);
			if (!view.Display.ClientRectangle.IntersectsWith(bounds))
				return null;
			return new CardInfo(view.ToGrid(bounds), view.Appearance.CardCaption);
		}

		public CardFieldInfo CardFieldInfoBy(int rowHandle, GridColumn column)
		{
			if (CardInfoByRow(rowHandle) == null || column == null)
				return null;
			BaseEditViewInfo info = column.RealColumnEdit.CreateViewInfo();
			info.EditValue = view.GetRowCellValue(rowHandle, column);
			info.Bounds = view.ToGrid(view.GetCellBounds(rowHandle, column));
			return new CardFieldInfo(info);
		}
	}

	public class CardViewInfo
	{
		public CardViewInfo(CardView view)
		{
			Cards = new CardInfoCollection(view);
		}

		public CardInfoCollection Cards { get; private set; }
	}
}
