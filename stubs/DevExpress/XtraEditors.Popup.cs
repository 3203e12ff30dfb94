// Stand-in for DevExpress.XtraEditors popup editors (combo, MRU, image combo, date, time, spin, color) and DevExpress.XtraEditors.Popup forms.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
	public class PopupBaseEdit : ButtonEdit
	{
		private PopupBaseForm popupForm;
		private int closeTick;

		public event CancelEventHandler QueryPopUp
		{
			add { Properties.QueryPopUp += value; }
			remove { Properties.QueryPopUp -= value; }
		}

		public event CloseUpEventHandler CloseUp
		{
			add { Properties.CloseUp += value; }
			remove { Properties.CloseUp -= value; }
		}

		public event ClosedEventHandler Closed
		{
			add { Properties.Closed += value; }
			remove { Properties.Closed -= value; }
		}

		public new RepositoryItemPopupBase Properties
		{
			get { return (RepositoryItemPopupBase)base.Properties; }
		}

		public bool IsPopupOpen
		{
			get { return popupForm != null && popupForm.Visible; }
		}

		public virtual void ShowPopup()
		{
			if (IsPopupOpen || Properties.ReadOnly)
				return;
			CancelEventArgs e = new CancelEventArgs();
			Properties.RaiseEvent(RepositoryItemPopupBase.QueryPopUpKey, this, e);
			if (e.Cancel)
				return;
			if (popupForm == null || popupForm.IsDisposed)
				popupForm = CreatePopupForm();
			if (popupForm == null)
				return;
			popupForm.ShowPopupForm();
		}

		internal void ClosePopup(bool accept)
		{
			if (!IsPopupOpen)
				return;
			CloseUpEventArgs e = new CloseUpEventArgs(popupForm.ResultValue, accept, accept ? PopupCloseMode.Normal : PopupCloseMode.Cancel);
			popupForm.Hide();
			closeTick = Environment.TickCount;
			Properties.RaiseEvent(RepositoryItemPopupBase.CloseUpKey, this, e);
			if (e.AcceptValue)
			{
				IsModified = true;
				EditValue = PopupValueToEditValue(e.Value);
			}
			Properties.RaiseEvent(RepositoryItemPopupBase.ClosedKey, this, new ClosedEventArgs());
			if (CanFocus)
				Focus();
		}

		protected virtual PopupBaseForm CreatePopupForm()
		{
			return null;
		}

		internal virtual object PopupValueToEditValue(object value)
		{
			return value;
		}

		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			if (buttonInfo.Button.Kind == ButtonPredefines.Combo || buttonInfo.Button.Kind == ButtonPredefines.DropDown)
			{
				if (IsPopupOpen)
					ClosePopup(false);
				else if (Environment.TickCount - closeTick > 300)
					ShowPopup();
			}
			base.OnClickButton(buttonInfo);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Down && e.Alt) || e.KeyCode == Keys.F4)
			{
				ShowPopup();
				e.Handled = true;
			}
			else if (IsPopupOpen && (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter))
			{
				ClosePopup(e.KeyCode == Keys.Enter);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// ShowDropDown.DoubleClick acts like SingleClick here, with one left click opening the
			// popup, whereas DevExpress waits for a double click in that mode.
			if (e.Button == MouseButtons.Left && Properties.TextEditStyle != TextEditStyles.Standard && Properties.ShowDropDown != ShowDropDown.Never && !IsPopupOpen)
				ShowPopup();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && popupForm != null)
				popupForm.Dispose();
			base.Dispose(disposing);
		}
	}

	public class ListBoxDrawItemEventArgs : EventArgs
	{
		public ListBoxDrawItemEventArgs(Graphics graphics, AppearanceObject appearance, Rectangle bounds, object item, DrawItemState state)
		{
			Graphics = graphics;
			Appearance = appearance;
			Bounds = bounds;
			Item = item;
			State = state;
		}

		public Graphics Graphics { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public Rectangle Bounds { get; private set; }
		public object Item { get; private set; }
		public DrawItemState State { get; private set; }
		public bool Handled { get; set; }
	}

	public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

	public class ComboBoxEdit : PopupBaseEdit
	{
		private int lastIndex = -1;

		public event EventHandler SelectedIndexChanged
		{
			add { Properties.SelectedIndexChanged += value; }
			remove { Properties.SelectedIndexChanged -= value; }
		}

		public event EventHandler SelectedValueChanged
		{
			add { Properties.SelectedValueChanged += value; }
			remove { Properties.SelectedValueChanged -= value; }
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.ComboBox; }
		}

		public new RepositoryItemComboBox Properties
		{
			get { return (RepositoryItemComboBox)base.Properties; }
		}

		public virtual int SelectedIndex
		{
			get { return Properties.FindItem(EditValue); }
			set { EditValue = value >= 0 && value < Properties.Items.Count ? Properties.ItemValue(Properties.Items[value]) : null; }
		}

		public string AutoSearchText { get; set; }

		public object SelectedItem
		{
			get { int i = SelectedIndex; return i < 0 ? null : Properties.Items[i]; }
			set { SelectedIndex = Properties.Items.IndexOf(value); }
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			return new PopupListBoxForm(this);
		}

		internal override object PopupValueToEditValue(object value)
		{
			return Properties.ItemValue(value);
		}

		protected override object ParseText(string text)
		{
			foreach (object item in Properties.Items)
				if (string.Equals(Properties.ItemText(item), text, Properties.CaseSensitiveSearch ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
					return Properties.ItemValue(item);
			return text;
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			int index = SelectedIndex;
			if (index != lastIndex)
			{
				lastIndex = index;
				Properties.RaiseEvent(RepositoryItemComboBox.SelectedIndexChangedKey, this, EventArgs.Empty);
				Properties.RaiseEvent(RepositoryItemComboBox.SelectedValueChangedKey, this, EventArgs.Empty);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (!IsPopupOpen && !e.Alt && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && !Properties.ReadOnly)
			{
				int index = Math.Max(-1, Math.Min(Properties.Items.Count - 1, SelectedIndex + (e.KeyCode == Keys.Up ? -1 : 1)));
				if (index >= 0)
				{
					IsModified = true;
					SelectedIndex = index;
				}
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

	}

	public class MRUEdit : ComboBoxEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.MRU; }
		}

		public new RepositoryItemMRUEdit Properties
		{
			get { return (RepositoryItemMRUEdit)base.Properties; }
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			if (!e.Cancel)
				AddMRUItem();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && !IsPopupOpen && Properties.ValidateOnEnterKey)
				AddMRUItem();
			base.OnKeyDown(e);
		}

		private void AddMRUItem()
		{
			string text = Text;
			if (string.IsNullOrEmpty(text))
				return;
			AddingMRUItemEventArgs e = new AddingMRUItemEventArgs(text);
			Properties.RaiseEvent(RepositoryItemMRUEdit.AddingMRUItemKey, this, e);
			if (e.Cancel)
				return;
			ComboBoxItemCollection items = Properties.Items;
			items.BeginUpdate();
			items.Remove(text);
			items.Insert(0, text);
			while (Properties.MaxItemCount > 0 && items.Count > Properties.MaxItemCount)
				items.RemoveAt(items.Count - 1);
			items.EndUpdate();
		}
	}

	public class ImageComboBoxItem
	{
		public ImageComboBoxItem(object value, int imageIndex)
		{
			Description = Convert.ToString(value);
			Value = value;
			ImageIndex = imageIndex;
		}

		public string Description { get; set; }
		public object Value { get; set; }
		public int ImageIndex { get; set; }

		public override string ToString()
		{
			return Description;
		}
	}

	public class ImageComboBoxEdit : ComboBoxEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.ImageComboBox; }
		}

		public new RepositoryItemImageComboBox Properties
		{
			get { return (RepositoryItemImageComboBox)base.Properties; }
		}
	}

	public class DateEdit : PopupBaseEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Date; }
		}

		public new RepositoryItemDateEdit Properties
		{
			get { return (RepositoryItemDateEdit)base.Properties; }
		}

		public DateTime DateTime
		{
			get { return Properties.ConvertValue(EditValue); }
			set { EditValue = value; }
		}

		protected override bool ParsesOnCommit
		{
			get { return true; }
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			return new PopupDateEditForm(this);
		}

		protected override object ParseText(string text)
		{
			DateTime value;
			if (string.IsNullOrEmpty(text))
				return null;
			if (DateTime.TryParse(text, out value))
				return value;
			return EditValue;
		}

	}

	public class BaseSpinEdit : ButtonEdit
	{
		protected virtual void Spin(bool up)
		{
		}

		protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			if (buttonInfo.Button.Kind == ButtonPredefines.SpinUp || buttonInfo.Button.Kind == ButtonPredefines.SpinDown)
				DoSpin(buttonInfo.Button.Kind == ButtonPredefines.SpinUp);
			base.OnClickButton(buttonInfo);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && !e.Alt)
			{
				DoSpin(e.KeyCode == Keys.Up);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		private void DoSpin(bool up)
		{
			if (Properties.ReadOnly)
				return;
			int caret = SelectionStart;
			ParsePendingText();
			IsModified = true;
			Spin(up);
			SelectionStart = Math.Min(caret, Text.Length);
		}
	}

	public class SpinEdit : BaseSpinEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Spin; }
		}

		public new RepositoryItemSpinEdit Properties
		{
			get { return (RepositoryItemSpinEdit)base.Properties; }
		}

		public event EventHandler ValueChanged;

		public decimal Value
		{
			get { return EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue); }
			set { EditValue = Properties.Fit(value); }
		}

		protected override object ParseText(string text)
		{
			decimal value;
			if (decimal.TryParse(text, out value))
				return Properties.Fit(value);
			return EditValue;
		}

		protected override void Spin(bool up)
		{
			Value += up ? Properties.Increment : -Properties.Increment;
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}
	}

	public class TimeEdit : BaseSpinEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Time; }
		}

		public new RepositoryItemTimeEdit Properties
		{
			get { return (RepositoryItemTimeEdit)base.Properties; }
		}

		protected override bool ParsesOnCommit
		{
			get { return true; }
		}

		protected override object ParseText(string text)
		{
			DateTime value;
			TimeSpan span;
			if (TimeSpan.TryParse(text, out span) && span >= TimeSpan.Zero && span.Days == 0)
				return DateTime.MinValue.Add(span);
			if (DateTime.TryParse(text, out value))
				return DateTime.MinValue.Add(value.TimeOfDay);
			return EditValue;
		}

		protected override void Spin(bool up)
		{
			int part = Text.Substring(0, Math.Min(SelectionStart, Text.Length)).Split(':').Length - 1;
			TimeSpan step = part == 0 ? TimeSpan.FromHours(1) : part == 1 ? TimeSpan.FromMinutes(1) : TimeSpan.FromSeconds(1);
			TimeSpan time = RepositoryItemTimeEdit.ToTime(EditValue).TimeOfDay + (up ? step : -step);
			EditValue = DateTime.MinValue.Add(TimeSpan.FromTicks((time.Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay));
		}
	}

	public class ColorEdit : PopupBaseEdit
	{
		private readonly Panel swatch = new Panel();

		public ColorEdit()
		{
			swatch.Dock = DockStyle.Left;
			swatch.Width = 20;
			swatch.BorderStyle = BorderStyle.FixedSingle;
			swatch.Click += delegate { ShowPopup(); };
			Controls.Add(swatch);
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Color; }
		}

		public new RepositoryItemColorEdit Properties
		{
			get { return (RepositoryItemColorEdit)base.Properties; }
		}

		public event EventHandler ColorChanged;

		public Color Color
		{
			get { return EditValue is Color ? (Color)EditValue : Color.Empty; }
			set { EditValue = value; }
		}

		/// <summary>
		/// Opens a modal WinForms ColorDialog instead of a drop-down palette, so QueryPopUp,
		/// CloseUp and Closed are not raised and IsPopupOpen stays false; the DevExpress ColorEdit
		/// raises them around its own popup.
		/// </summary>
		public override void ShowPopup()
		{
			if (Properties.ReadOnly)
				return;
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = Color;
				dialog.FullOpen = true;
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
				{
					IsModified = true;
					Color = dialog.Color;
				}
			}
		}

		protected override void OnEditValueChanged()
		{
			swatch.BackColor = Color.IsEmpty ? SystemColors.Window : Color;
			base.OnEditValueChanged();
			if (ColorChanged != null)
				ColorChanged(this, EventArgs.Empty);
		}

		protected override void OnPropertiesChanged()
		{
			base.OnPropertiesChanged();
			LayoutSwatch();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutSwatch();
		}

		private void LayoutSwatch()
		{
			bool narrow = Width < 90;
			MaskBox.Visible = !narrow;
			swatch.Dock = narrow ? DockStyle.Fill : Properties.ColorAlignment == HorzAlignment.Far ? DockStyle.Right : DockStyle.Left;
			if (narrow)
				swatch.BringToFront();
			else
				swatch.SendToBack();
		}

		protected override object ParseText(string text)
		{
			return EditValue;
		}
	}
}

namespace DevExpress.XtraEditors.Popup
{
	public class PopupBaseFormViewInfo
	{
		private readonly Control form;

		internal PopupBaseFormViewInfo(Control form)
		{
			this.form = form;
		}

		public Rectangle ContentRect
		{
			get { Rectangle r = form.ClientRectangle; r.Inflate(-1, -1); return r; }
		}
	}

	public class PopupBaseForm : Form, IMessageFilter
	{
		private readonly PopupBaseFormViewInfo viewInfo;

		public PopupBaseForm(PopupBaseEdit ownerEdit)
		{
			OwnerEdit = ownerEdit;
			viewInfo = new PopupBaseFormViewInfo(this);
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = true;
			BackColor = SystemColors.Window;
		}

		public PopupBaseEdit OwnerEdit { get; private set; }

		public PopupBaseFormViewInfo ViewInfo
		{
			get { return viewInfo; }
		}

		public virtual object ResultValue
		{
			get { return OwnerEdit.EditValue; }
		}

		public virtual void ShowPopupForm()
		{
			Size = new Size(1, 1);
			UpdateControlPositions();
			Rectangle content = Rectangle.Empty;
			foreach (Control c in Controls)
				content = content.IsEmpty ? c.Bounds : Rectangle.Union(content, c.Bounds);
			Size size = new Size(Math.Max(content.Right + 1, OwnerEdit.Width), content.Bottom + 1);
			Point p = OwnerEdit.PointToScreen(new Point(0, OwnerEdit.Height));
			Rectangle screen = Screen.FromControl(OwnerEdit).WorkingArea;
			if (p.Y + size.Height > screen.Bottom)
				p.Y -= size.Height + OwnerEdit.Height;
			Bounds = new Rectangle(p, size);
			UpdateControlPositions();
			Show(OwnerEdit.FindForm());
			Activate();
		}

		protected virtual void UpdateControlPositions()
		{
		}

		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			if (m.Msg != 0x201 && m.Msg != 0x204 && m.Msg != 0x207 && m.Msg != 0xA1)
				return false;
			Control target = Control.FromHandle(m.HWnd);
			if (Visible && (target == null || (target != this && !Contains(target))))
				OwnerEdit.ClosePopup(false);
			return false;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
				Application.AddMessageFilter(this);
			else
				Application.RemoveMessageFilter(this);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (!e.Handled && (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter))
			{
				OwnerEdit.ClosePopup(e.KeyCode == Keys.Enter);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (Visible)
				OwnerEdit.ClosePopup(false);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
		}
	}

	public class PopupListBoxForm : PopupBaseForm
	{
		private readonly ListBox list = new ListBox();

		public PopupListBoxForm(ComboBoxEdit ownerEdit) : base(ownerEdit)
		{
			list.BorderStyle = BorderStyle.None;
			list.IntegralHeight = false;
			list.DrawMode = DrawMode.OwnerDrawFixed;
			list.DrawItem += OnListDrawItem;
			list.MouseClick += delegate { if (list.SelectedIndex >= 0) OwnerEdit.ClosePopup(true); };
			Controls.Add(list);
		}

		public new ComboBoxEdit OwnerEdit
		{
			get { return (ComboBoxEdit)base.OwnerEdit; }
		}

		public override object ResultValue
		{
			get { return list.SelectedIndex >= 0 ? OwnerEdit.Properties.Items[list.SelectedIndex] : OwnerEdit.EditValue; }
		}

		public override void ShowPopupForm()
		{
			list.Items.Clear();
			foreach (object item in OwnerEdit.Properties.Items)
				list.Items.Add(item);
			list.ItemHeight = Math.Max(list.Font.Height + 2, OwnerEdit.Properties.SmallImagesHeight);
			list.SelectedIndex = OwnerEdit.SelectedIndex;
			base.ShowPopupForm();
			list.Focus();
		}

		protected override void UpdateControlPositions()
		{
			Rectangle r = ViewInfo.ContentRect;
			int rows = Math.Max(1, Math.Min(list.Items.Count, OwnerEdit.Properties.DropDownRows));
			list.Bounds = new Rectangle(r.X, r.Y, OwnerEdit.Width - 2, rows * list.ItemHeight);
		}

		private void OnListDrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			RepositoryItemComboBox p = OwnerEdit.Properties;
			object item = list.Items[e.Index];
			ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(e.Graphics, p.Appearance, e.Bounds, item,
				(e.State & DrawItemState.Selected) != 0 ? DrawItemState.Selected : DrawItemState.None);
			p.RaiseEvent(RepositoryItemComboBox.DrawItemKey, OwnerEdit, args);
			if (args.Handled)
				return;
			e.DrawBackground();
			Rectangle r = e.Bounds;
			Image image = p.GetItemImage(item);
			if (image != null)
			{
				e.Graphics.DrawImage(image, r.X + 1, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
				r.X += image.Width + 3;
			}
			TextRenderer.DrawText(e.Graphics, p.ItemText(item), e.Font, r, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
		}
	}

	public class PopupDateEditForm : PopupBaseForm
	{
		private readonly DateEditCalendar calendar = new DateEditCalendar();

		public PopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
		{
			Controls.Add(calendar);
			calendar.DateSelected += delegate { OwnerEdit.ClosePopup(true); };
			calendar.TodayButton.Click += delegate { calendar.DateTime = DateTime.Today; OwnerEdit.ClosePopup(true); };
			calendar.ClearButton.Click += delegate { calendar.Cleared = true; OwnerEdit.ClosePopup(true); };
		}

		public new DateEdit OwnerEdit
		{
			get { return (DateEdit)base.OwnerEdit; }
		}

		public DateEditCalendar Calendar
		{
			get { return calendar; }
		}

		public override object ResultValue
		{
			get { return calendar.Cleared ? null : (object)calendar.DateTime; }
		}

		public override void ShowPopupForm()
		{
			calendar.ResetState(OwnerEdit.EditValue, OwnerEdit.DateTime);
			base.ShowPopupForm();
		}

		protected override void UpdateControlPositions()
		{
			calendar.Location = ViewInfo.ContentRect.Location;
			calendar.Size = calendar.CalcBestSize(null);
		}
	}

	/// <summary>
	/// Built on a WinForms MonthCalendar with two plain buttons rather than the calendar DevExpress
	/// draws itself, so it looks and sizes like the platform control.
	/// </summary>
	public class DateEditCalendar : Control
	{
		private readonly MonthCalendar month = new MonthCalendar();
		private readonly Button todayButton = new Button(), clearButton = new Button();

		public DateEditCalendar()
		{
			month.MaxSelectionCount = 1;
			// Mono draws no day numbers at some font sizes, the default 8.25 pt among them.
			month.Font = new Font(month.Font.FontFamily, 8f);
			month.Size = month.PreferredSize;
			month.Location = Point.Empty;
			month.DateSelected += delegate { DateTime = month.SelectionStart.Date + time; if (DateSelected != null) DateSelected(this, EventArgs.Empty); };
			// Fixed English captions, where DevExpress takes these texts from its localizer.
			todayButton.Text = "Today";
			clearButton.Text = "Clear";
			todayButton.FlatStyle = clearButton.FlatStyle = FlatStyle.System;
			Controls.Add(month);
			Controls.Add(todayButton);
			Controls.Add(clearButton);
			Size = CalcBestSize(null);
		}

		internal event EventHandler DateSelected;

		private TimeSpan time;

		internal bool Cleared { get; set; }
		public DateTime DateTime { get; set; }
		public Button TodayButton { get { return todayButton; } }
		public Button ClearButton { get { return clearButton; } }

		public void ResetState(object editValue, DateTime dateTime)
		{
			Cleared = false;
			DateTime = editValue is DateTime && dateTime != DateTime.MinValue ? dateTime : DateTime.Today;
			time = DateTime.TimeOfDay;
			month.SetDate(DateTime.Date < month.MinDate ? month.MinDate : DateTime.Date);
		}

		public Size CalcBestSize(Graphics g)
		{
			Size m = month.Size;
			todayButton.SetBounds(4, m.Height + 4, 70, 23);
			clearButton.SetBounds(m.Width - 74, m.Height + 4, 70, 23);
			return new Size(m.Width, m.Height + 31);
		}
	}
}
