// Stand-in for DevExpress.XtraEditors simple controls (label, button, panel, list box, memo, check, picture, progress bar, style controller) on plain WinForms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class MemoEdit : TextEdit
	{
		public MemoEdit()
		{
			MaskBox.Multiline = true;
			MaskBox.ScrollBars = ScrollBars.Vertical;
			MaskBox.AcceptsReturn = true;
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Memo; }
		}
	}

	public class CheckEdit : BaseEdit
	{
		private readonly CheckBox box = new CheckBox();

		public CheckEdit()
		{
			box.Dock = DockStyle.Fill;
			box.BackColor = Color.Transparent;
			box.CheckedChanged += delegate { if (box.Checked != Checked) { IsModified = true; Checked = box.Checked; } };
			box.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
			Controls.Add(box);
			BackColor = SystemColors.Control;
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Check; }
		}

		public new RepositoryItemCheckEdit Properties
		{
			get { return (RepositoryItemCheckEdit)base.Properties; }
		}

		public bool Checked
		{
			get { return Equals(EditValue, Properties.ValueChecked); }
			set { EditValue = value ? Properties.ValueChecked : Properties.ValueUnchecked; }
		}

		protected override void OnEditValueChanged()
		{
			box.Checked = Checked;
			base.OnEditValueChanged();
		}

		protected override void OnPropertiesChanged()
		{
			base.OnPropertiesChanged();
			box.Text = Properties.Caption;
			box.Enabled = !Properties.ReadOnly;
		}

		/// <summary>
		/// Empty, so the editor paints nothing itself and the docked WinForms CheckBox draws the
		/// box and caption; the DevExpress CheckEdit paints its own check glyph.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
		}
	}

	public class PictureEdit : BaseEdit
	{
		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Picture; }
		}
	}

	public class ProgressBarControl : BaseEdit
	{
		public ProgressBarControl()
		{
			SetStyle(ControlStyles.Selectable, false);
		}

		protected override EditorClassInfo EditorClassInfo
		{
			get { return EditorInfos.Progress; }
		}

		public new RepositoryItemProgressBar Properties
		{
			get { return (RepositoryItemProgressBar)base.Properties; }
		}

		public int Position
		{
			get { return EditValue == null ? Properties.Minimum : Convert.ToInt32(EditValue); }
			set { EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value)); }
		}
	}

	public class LabelControl : Label
	{
		private readonly AppearanceObject appearance = new AppearanceObject();
		/// <summary>
		/// Held but never read here, whereas DevExpress controls take their skin from LookAndFeel.
		/// </summary>
		private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel(null);

		public LabelControl()
		{
			AutoSize = true;
			appearance.Changed += delegate { ApplyAppearance(); };
		}

		public AppearanceObject Appearance { get { return appearance; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }

		private void ApplyAppearance()
		{
			if (appearance.Options.UseForeColor)
				ForeColor = appearance.ForeColor;
			if (appearance.Options.UseBackColor)
				BackColor = appearance.BackColor;
			if (appearance.Options.UseFont)
				Font = appearance.Font;
			// TextOptions.VAlignment is ignored and the text always sits vertically centred,
			// whereas the DevExpress LabelControl honours vertical alignment.
			HorzAlignment h = appearance.TextOptions.HAlignment;
			TextAlign = h == HorzAlignment.Center ? ContentAlignment.MiddleCenter : h == HorzAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
		}
	}

	public class SimpleButton : Button
	{
		private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel(null);

		public SimpleButton()
		{
			UseVisualStyleBackColor = true;
		}

		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
	}

	public class PanelControl : Panel
	{
		public new BorderStyles BorderStyle
		{
			// Only NoBorder survives a round trip: any other style draws a single line and reads
			// back as Default, while DevExpress returns the style that was set.
			get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default; }
			set { base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
		}
	}

	public class ScrollBarBase
	{
		public event ScrollEventHandler Scroll;
		public event EventHandler ValueChanged;

		internal void RaiseScroll(int oldValue, int newValue)
		{
			// Every scroll is reported as ThumbPosition, whatever moved the list, while a
			// DevExpress scroll bar reports the actual kind of scroll.
			if (Scroll != null)
				Scroll(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, oldValue, newValue));
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}
	}

	public class BaseListBoxViewInfo
	{
		private readonly ScrollBarBase vScrollBar = new ScrollBarBase();

		public ScrollBarBase GetVScrollBar()
		{
			return vScrollBar;
		}
	}

	public class ListBoxControl : ListBox
	{
		private readonly ListBoxItemCollection items = new ListBoxItemCollection();
		private readonly AppearanceObject appearance = new AppearanceObject();
		private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel(null);
		private readonly BaseListBoxViewInfo viewInfo = new BaseListBoxViewInfo();
		private int lastTopIndex;

		public ListBoxControl()
		{
			IntegralHeight = false;
			items.Changed += delegate
			{
				base.BeginUpdate();
				base.Items.Clear();
				foreach (object item in items)
					base.Items.Add(item);
				base.EndUpdate();
			};
		}

		public new ListBoxItemCollection Items { get { return items; } }
		public AppearanceObject Appearance { get { return appearance; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public BaseListBoxViewInfo ViewInfo { get { return viewInfo; } }
		public bool ShowToolTips { get; set; }
		public int ItemCount { get { return items.Count; } }

		public override int ItemHeight
		{
			get { return base.ItemHeight; }
			set { base.ItemHeight = Math.Max(value, Font.Height); }
		}

		public new BorderStyles BorderStyle
		{
			get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default; }
			set { base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D; }
		}

		private MouseEventHandler mouseDown;

		// Handlers see a press before the list toggles the item under the pointer.
		public new event MouseEventHandler MouseDown { add { mouseDown += value; } remove { mouseDown -= value; } }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (mouseDown != null)
				mouseDown(this, e);
			base.OnMouseDown(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			CheckScroll();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			CheckScroll();
		}

		private void CheckScroll()
		{
			int top = TopIndex;
			if (top == lastTopIndex)
				return;
			int old = lastTopIndex;
			lastTopIndex = top;
			viewInfo.GetVScrollBar().RaiseScroll(old, top);
		}
	}

	public class StyleController : Component
	{
		public BorderStyles BorderStyle { get; set; }
		public BorderStyles ButtonsStyle { get; set; }
	}
}
