// Stand-in for DevExpress.XtraEditors: value editors and simple controls built on plain WinForms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
	public class BaseEdit : Control
	{
		private RepositoryItem properties;
		private object editValue;

		public BaseEdit()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = SystemColors.Window;
		}

		public event EventHandler EditValueChanged
		{
			add { Properties.EditValueChanged += value; }
			remove { Properties.EditValueChanged -= value; }
		}

		public event ChangingEventHandler EditValueChanging
		{
			add { Properties.EditValueChanging += value; }
			remove { Properties.EditValueChanging -= value; }
		}

		protected override Size DefaultSize
		{
			get { return new Size(100, 20); }
		}

		public RepositoryItem Properties
		{
			get
			{
				if (properties == null)
					SetProperties(CreateRepositoryItem());
				return properties;
			}
		}

		internal void SetProperties(RepositoryItem item)
		{
			if (properties != null)
				properties.PropertiesChanged -= OnItemPropertiesChanged;
			properties = item;
			properties.OwnerEdit = this;
			properties.PropertiesChanged += OnItemPropertiesChanged;
			OnPropertiesChanged();
		}

		private void OnItemPropertiesChanged(object sender, EventArgs e)
		{
			OnPropertiesChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && properties != null)
				properties.PropertiesChanged -= OnItemPropertiesChanged;
			base.Dispose(disposing);
		}

		protected virtual EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Text; }
		}

		/// <summary>
		/// Stored but never read in this stub, so assigning a style controller has no effect,
		/// unlike DevExpress, where the controller supplies the editor's appearance.
		/// </summary>
		public object StyleController { get; set; }
		public bool IsModified { get; set; }

		public virtual object EditValue
		{
			get { return editValue; }
			set
			{
				if (Equals(editValue, value))
					return;
				ChangingEventArgs e = new ChangingEventArgs(editValue, value);
				Properties.RaiseEditValueChanging(this, e);
				if (e.Cancel)
				{
					OnEditValueChanged();
					return;
				}
				editValue = e.NewValue;
				OnEditValueChanged();
			}
		}

		public virtual string DisplayText
		{
			get { return Properties.GetDisplayText(EditValue); }
		}

		public override string Text
		{
			get { return DisplayText; }
			set { EditValue = value; }
		}

		protected virtual RepositoryItem CreateRepositoryItem()
		{
			return (RepositoryItem)Activator.CreateInstance(EditorClassInfo.PropertiesType);
		}

		protected virtual void OnEditValueChanged()
		{
			Invalidate();
			Properties.RaiseEditValueChanged(this);
			if (!(this is TextEdit))
				OnTextChanged(EventArgs.Empty);
		}

		protected virtual void OnPropertiesChanged()
		{
			if (properties.Appearance.Options.UseBackColor)
				BackColor = properties.Appearance.BackColor;
			if (properties.Appearance.Options.UseForeColor)
				ForeColor = properties.Appearance.ForeColor;
			Invalidate();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			Keys key = keyData & Keys.KeyCode;
			return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			Properties.RaiseValidating(this, e);
		}

		internal void DoValidate()
		{
			OnValidating(new CancelEventArgs());
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			BaseEditViewInfo vi = Properties.CreateViewInfo();
			vi.EditValue = EditValue;
			vi.Bounds = ClientRectangle;
			vi.PaintAppearance = new DevExpress.Utils.AppearanceObject();
			vi.PaintAppearance.Assign(Properties.Appearance);
			if (!vi.PaintAppearance.Options.UseFont)
				vi.PaintAppearance.Font = Font;
			if (!vi.PaintAppearance.Options.UseForeColor)
				vi.PaintAppearance.ForeColor = ForeColor;
			Properties.CreatePainter().Draw(new ControlGraphicsInfoArgs(vi, e.Graphics));
		}
	}

	public class TextBoxMaskBox : TextBox
	{
		internal bool Updating;

		/// <summary>
		/// Only the text is applied, and the value and raiseModified arguments are ignored in this
		/// stub, whereas the DevExpress mask box also keeps the passed value as its own edit value.
		/// </summary>
		public void SetEditValue(object value, string text, bool raiseModified)
		{
			Updating = true;
			try
			{
				Text = text ?? string.Empty;
			}
			finally
			{
				Updating = false;
			}
		}
	}

	public class TextEdit : BaseEdit
	{
		private readonly TextBoxMaskBox maskBox = new TextBoxMaskBox();
		private bool typing;
		private bool textPending;

		public TextEdit()
		{
			maskBox.BorderStyle = BorderStyle.FixedSingle;
			maskBox.AutoSize = false;
			maskBox.Dock = DockStyle.Fill;
			maskBox.TextChanged += delegate
			{
				if (!maskBox.Updating)
					OnMaskBoxTextChanged();
				OnTextChanged(EventArgs.Empty);
			};
			maskBox.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
			maskBox.KeyPress += delegate(object s, KeyPressEventArgs e) { OnKeyPress(e); };
			maskBox.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
			maskBox.MouseDown += delegate(object s, MouseEventArgs e) { OnMouseDown(e); };
			maskBox.MouseUp += delegate(object s, MouseEventArgs e) { OnMouseUp(e); };
			maskBox.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
			maskBox.GotFocus += delegate { OnGotFocus(EventArgs.Empty); };
			Controls.Add(maskBox);
			Size = new Size(100, maskBox.PreferredHeight);
		}

		public new RepositoryItemTextEdit Properties
		{
			get { return (RepositoryItemTextEdit)base.Properties; }
		}

		public TextBoxMaskBox MaskBox
		{
			get { return maskBox; }
		}

		public override string Text
		{
			get { return maskBox.Text; }
			set { EditValue = ParseText(value); }
		}

		public int SelectionStart
		{
			get { return maskBox.SelectionStart; }
			set { maskBox.SelectionStart = value; }
		}

		public int SelectionLength
		{
			get { return maskBox.SelectionLength; }
			set { maskBox.SelectionLength = value; }
		}

		protected virtual object ParseText(string text)
		{
			DateTime date;
			// Only DateTime masks are parsed in this stub. Text under any other mask type, or
			// under no mask, becomes the edit value unchanged, and no mask restricts what the user
			// types, unlike DevExpress, where the mask limits input and converts the result.
			if (Properties.Mask.MaskType != MaskType.DateTime)
				return text;
			if (DateTime.TryParseExact(text, Properties.Mask.EditMask, null, DateTimeStyles.None, out date) || DateTime.TryParse(text, out date))
				return date;
			return EditValue;
		}

		// Date and time editors parse the typed text when the edit is committed, not per keystroke;
		// text that is no valid value leaves the edit unmodified.
		protected virtual bool ParsesOnCommit
		{
			get { return false; }
		}

		protected virtual void OnMaskBoxTextChanged()
		{
			IsModified = true;
			textPending = true;
			if (!ParsesOnCommit)
				ParsePendingText();
		}

		internal void ParsePendingText()
		{
			if (!textPending)
				return;
			textPending = false;
			typing = true;
			try
			{
				object value = ParseText(maskBox.Text);
				if (ParsesOnCommit && Equals(value, EditValue))
					IsModified = false;
				base.EditValue = value;
			}
			finally
			{
				typing = false;
			}
		}

		protected override void OnEditValueChanged()
		{
			if (!typing)
			{
				textPending = false;
				UpdateMaskBoxDisplayText();
			}
			base.OnEditValueChanged();
		}

		protected override void OnLeave(EventArgs e)
		{
			ParsePendingText();
			base.OnLeave(e);
			UpdateMaskBoxDisplayText();
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			ParsePendingText();
			base.OnValidating(e);
		}

		protected virtual void UpdateMaskBoxDisplayText()
		{
			maskBox.SetEditValue(EditValue, Properties.GetDisplayText(EditValue), true);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (!maskBox.Focused && maskBox.Visible)
				maskBox.Focus();
		}

		protected override void OnPropertiesChanged()
		{
			base.OnPropertiesChanged();
			RepositoryItemTextEdit p = Properties;
			maskBox.ReadOnly = p.ReadOnly;
			maskBox.MaxLength = p.MaxLength > 0 ? p.MaxLength : 32767;
			maskBox.BorderStyle = p.BorderStyle == BorderStyles.NoBorder ? BorderStyle.None : BorderStyle.FixedSingle;
			maskBox.BackColor = BackColor;
			maskBox.ForeColor = ForeColor;
			if (p.Appearance.Options.UseFont)
				maskBox.Font = p.Appearance.Font;
			if (!ContainsFocus)
				UpdateMaskBoxDisplayText();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!maskBox.Visible)
				base.OnPaint(e);
		}
	}

	public class ButtonEdit : TextEdit
	{
		private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel();

		public ButtonEdit()
		{
			buttonPanel.Dock = DockStyle.Right;
			buttonPanel.AutoSize = true;
			buttonPanel.WrapContents = false;
			buttonPanel.Margin = buttonPanel.Padding = Padding.Empty;
			Controls.Add(buttonPanel);
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Button; }
		}

		public event ButtonPressedEventHandler ButtonClick
		{
			add { Properties.ButtonClick += value; }
			remove { Properties.ButtonClick -= value; }
		}

		public new RepositoryItemButtonEdit Properties
		{
			get { return (RepositoryItemButtonEdit)base.Properties; }
		}

		protected virtual void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
		{
			Properties.RaiseButtonClick(this, buttonInfo.Button);
		}

		protected override void OnPropertiesChanged()
		{
			base.OnPropertiesChanged();
			TextEditStyles style = Properties.TextEditStyle;
			MaskBox.Visible = style != TextEditStyles.HideTextEditor;
			MaskBox.ReadOnly |= style == TextEditStyles.DisableTextEditor;
			buttonPanel.Controls.Clear();
			foreach (EditorButton b in Properties.DisplayButtons)
			{
				EditorButton button = b;
				GlyphButton c = new GlyphButton(b.Kind);
				c.Enabled = !(Properties.ReadOnly && b.Kind == ButtonPredefines.Combo);
				c.TabStop = false;
				c.Margin = Padding.Empty;
				c.FlatStyle = FlatStyle.Flat;
				c.Width = b.Width > 0 ? b.Width : 18;
				c.Height = Height;
				c.Click += delegate { OnClickButton(new EditorButtonObjectInfoArgs(button)); };
				if (b.Kind != ButtonPredefines.SpinUp && b.Kind != ButtonPredefines.SpinDown)
					buttonPanel.Controls.Add(c);
				else
					AddSpinButton(c);
			}
		}

		private void AddSpinButton(Control button)
		{
			Panel spin = buttonPanel.Controls.Count > 0 ? buttonPanel.Controls[0] as Panel : null;
			if (spin == null)
			{
				spin = new Panel();
				spin.Margin = Padding.Empty;
				spin.Size = new Size(16, Height);
				spin.Resize += delegate
				{
					int h = spin.Height / 2;
					spin.Controls[0].SetBounds(0, 0, spin.Width, h);
					if (spin.Controls.Count > 1)
						spin.Controls[1].SetBounds(0, h, spin.Width, spin.Height - h);
				};
				buttonPanel.Controls.Add(spin);
			}
			spin.Controls.Add(button);
			spin.Height++;
			spin.Height--;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			foreach (Control c in buttonPanel.Controls)
				c.Height = ClientSize.Height;
		}

	}

	internal class GlyphButton : Button
	{
		private readonly ButtonPredefines kind;

		public GlyphButton(ButtonPredefines kind)
		{
			this.kind = kind;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle r = ClientRectangle;
			Point c = new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
			Brush brush = Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
			switch (kind)
			{
				case ButtonPredefines.Combo:
				case ButtonPredefines.DropDown:
				case ButtonPredefines.Down:
				case ButtonPredefines.SpinDown:
					e.Graphics.FillPolygon(brush, new[] { new Point(c.X - 4, c.Y - 2), new Point(c.X + 4, c.Y - 2), new Point(c.X, c.Y + 2) });
					break;
				case ButtonPredefines.Up:
				case ButtonPredefines.SpinUp:
					e.Graphics.FillPolygon(brush, new[] { new Point(c.X - 4, c.Y + 2), new Point(c.X + 4, c.Y + 2), new Point(c.X, c.Y - 2) });
					break;
				case ButtonPredefines.Close:
				case ButtonPredefines.Delete:
				case ButtonPredefines.Clear:
					using (Pen pen = new Pen(brush, 2))
					{
						e.Graphics.DrawLine(pen, c.X - 3, c.Y - 3, c.X + 3, c.Y + 3);
						e.Graphics.DrawLine(pen, c.X - 3, c.Y + 3, c.X + 3, c.Y - 3);
					}
					break;
				// Every other button kind, including custom Glyph buttons, gets the same three-dot
				// ellipsis here, and the button's caption and image are never drawn, whereas
				// DevExpress draws a glyph for each kind or the button's own image.
				default:
					for (int i = -1; i <= 1; i++)
						e.Graphics.FillRectangle(brush, c.X + i * 4 - 1, c.Y + 2, 2, 2);
					break;
			}
		}
	}
}
