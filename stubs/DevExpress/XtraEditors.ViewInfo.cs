// Stand-in for DevExpress.XtraEditors.ViewInfo/Drawing/Registrator/Mask: editor class registration, view state and painting of editor values (grid cells).
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Registrator
{
	public class EditorClassInfo
	{
		/// <summary>
		/// The designTimeVisible and image arguments are dropped in this stub, which exposes
		/// neither of them, whereas the DevExpress class keeps both for its designer.
		/// </summary>
		public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
		{
			Name = name;
			EditorType = editorType;
			PropertiesType = repositoryType;
			ViewInfoType = viewInfoType;
			Painter = painter;
		}

		public string Name { get; private set; }
		public Type EditorType { get; private set; }
		public Type PropertiesType { get; private set; }
		public Type ViewInfoType { get; private set; }
		public BaseEditPainter Painter { get; private set; }
	}

	internal static class EditorInfos
	{
		public static readonly EditorClassInfo Text = new EditorClassInfo("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit), typeof(TextEditViewInfo), new TextEditPainter(), true, null);
		public static readonly EditorClassInfo Button = new EditorClassInfo("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo ComboBox = new EditorClassInfo("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox), typeof(PopupBaseEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo MRU = new EditorClassInfo("MRUEdit", typeof(MRUEdit), typeof(RepositoryItemMRUEdit), typeof(PopupBaseEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo ImageComboBox = new EditorClassInfo("ImageComboBoxEdit", typeof(ImageComboBoxEdit), typeof(RepositoryItemImageComboBox), typeof(PopupBaseEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo Date = new EditorClassInfo("DateEdit", typeof(DateEdit), typeof(RepositoryItemDateEdit), typeof(DateEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo Time = new EditorClassInfo("TimeEdit", typeof(TimeEdit), typeof(RepositoryItemTimeEdit), typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo Spin = new EditorClassInfo("SpinEdit", typeof(SpinEdit), typeof(RepositoryItemSpinEdit), typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo Color = new EditorClassInfo("ColorEdit", typeof(ColorEdit), typeof(RepositoryItemColorEdit), typeof(PopupBaseEditViewInfo), new ButtonEditPainter(), true, null);
		public static readonly EditorClassInfo Memo = new EditorClassInfo("MemoEdit", typeof(MemoEdit), typeof(RepositoryItemMemoEdit), typeof(TextEditViewInfo), new TextEditPainter(), true, null);
		public static readonly EditorClassInfo Check = new EditorClassInfo("CheckEdit", typeof(CheckEdit), typeof(RepositoryItemCheckEdit), typeof(CheckEditViewInfo), new CheckEditPainter(), true, null);
		public static readonly EditorClassInfo Picture = new EditorClassInfo("PictureEdit", typeof(PictureEdit), typeof(RepositoryItemPictureEdit), typeof(BaseEditViewInfo), new PictureEditPainter(), true, null);
		public static readonly EditorClassInfo Progress = new EditorClassInfo("ProgressBarControl", typeof(ProgressBarControl), typeof(RepositoryItemProgressBar), typeof(BaseEditViewInfo), new ProgressBarPainter(), true, null);
	}
}

namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

	public class MaskProperties
	{
		private string editMask;

		internal event EventHandler Changed;

		/// <summary>
		/// Only setting EditMask raises Changed in this stub, so changing MaskType,
		/// UseMaskAsDisplayFormat or BeepOnError notifies no listener, while the DevExpress mask
		/// properties report a change for any of their properties.
		/// </summary>
		public MaskType MaskType { get; set; }
		public bool UseMaskAsDisplayFormat { get; set; }
		public bool BeepOnError { get; set; }

		public string EditMask
		{
			get { return editMask; }
			set
			{
				editMask = value;
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}

	}
}

namespace DevExpress.XtraEditors.ViewInfo
{
	public class BaseEditViewInfo
	{
		public BaseEditViewInfo(RepositoryItem item)
		{
			Item = item;
		}

		public RepositoryItem Item { get; private set; }
		public object EditValue { get; set; }
		public Rectangle Bounds { get; set; }
		private AppearanceObject paintAppearance;

		public AppearanceObject PaintAppearance
		{
			get { return paintAppearance ?? Item.Appearance; }
			set { paintAppearance = value; }
		}

		public string DisplayText
		{
			get { return GetDisplayText(); }
		}

		public virtual bool ShowErrorIcon
		{
			// Fixed at false in this stub, so DrawContent never reserves room for the error icon
			// or draws it unless a subclass overrides this, whereas in DevExpress the icon appears
			// when the editor carries error text.
			get { return false; }
		}

		protected virtual string GetDisplayText()
		{
			return Item.GetDisplayText(EditValue);
		}
	}

	public class TextEditViewInfo : BaseEditViewInfo
	{
		public TextEditViewInfo(RepositoryItem item) : base(item)
		{
		}
	}

	public class ButtonEditViewInfo : TextEditViewInfo
	{
		public ButtonEditViewInfo(RepositoryItem item) : base(item)
		{
		}
	}

	public class PopupBaseEditViewInfo : ButtonEditViewInfo
	{
		public PopupBaseEditViewInfo(RepositoryItem item) : base(item)
		{
		}
	}

	public class DateEditViewInfo : PopupBaseEditViewInfo
	{
		public DateEditViewInfo(RepositoryItem item) : base(item)
		{
		}
	}

	public class BaseSpinEditViewInfo : ButtonEditViewInfo
	{
		public BaseSpinEditViewInfo(RepositoryItem item) : base(item)
		{
		}
	}

	public class BaseCheckEditViewInfo : BaseEditViewInfo
	{
		public BaseCheckEditViewInfo(RepositoryItem item) : base(item)
		{
		}

		public bool Checked
		{
			// Only a value equal to ValueChecked paints as checked here, and every other value,
			// including a grayed one, paints unchecked, whereas the DevExpress check editor also
			// has a separate indeterminate state.
			get { RepositoryItemCheckEdit p = Item as RepositoryItemCheckEdit; return p != null && Equals(EditValue, p.ValueChecked); }
		}
	}

	public class CheckEditViewInfo : BaseCheckEditViewInfo
	{
		public CheckEditViewInfo(RepositoryItem item) : base(item)
		{
		}
	}
}

namespace DevExpress.XtraEditors.Drawing
{
	public class ControlGraphicsInfoArgs
	{
		public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, Graphics graphics)
		{
			ViewInfo = viewInfo;
			Graphics = graphics;
			Paint = new XPaint();
		}

		public BaseEditViewInfo ViewInfo { get; private set; }
		public Graphics Graphics { get; private set; }
		public XPaint Paint { get; private set; }
	}

	public class EditorButtonObjectInfoArgs
	{
		public EditorButtonObjectInfoArgs(EditorButton button)
		{
			Button = button;
		}

		public EditorButton Button { get; private set; }
	}

	public class BaseEditPainter
	{
		public virtual void Draw(ControlGraphicsInfoArgs info)
		{
			AppearanceObject app = info.ViewInfo.PaintAppearance;
			if (app.Options.UseBackColor)
				using (Brush b = new SolidBrush(app.BackColor))
					info.Graphics.FillRectangle(b, info.ViewInfo.Bounds);
			DrawContent(info);
		}

		protected virtual void DrawContent(ControlGraphicsInfoArgs info)
		{
			BaseEditViewInfo vi = info.ViewInfo;
			string text = vi.DisplayText;
			Rectangle r = vi.Bounds;
			if (vi.ShowErrorIcon)
			{
				int size = Math.Min(16, r.Height);
				info.Graphics.DrawIcon(SystemIcons.Error, new Rectangle(r.Right - size, r.Y + (r.Height - size) / 2, size, size));
				r.Width -= size;
			}
			if (!string.IsNullOrEmpty(text))
				vi.PaintAppearance.DrawString(info.Graphics, text, r);
		}
	}

	public class TextEditPainter : BaseEditPainter
	{
	}

	public class ButtonEditPainter : TextEditPainter
	{
	}

	public class CheckEditPainter : BaseEditPainter
	{
		protected override void DrawContent(ControlGraphicsInfoArgs info)
		{
			BaseCheckEditViewInfo vi = info.ViewInfo as BaseCheckEditViewInfo;
			Rectangle r = vi.Bounds;
			Point p = new Point(r.X + 2, r.Y + (r.Height - 13) / 2);
			if (string.IsNullOrEmpty(vi.DisplayText))
				p.X = r.X + (r.Width - 13) / 2;
			System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(info.Graphics, p, vi.Checked
				? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
			r.X += 17;
			r.Width -= 17;
			if (!string.IsNullOrEmpty(vi.DisplayText))
				vi.PaintAppearance.DrawString(info.Graphics, vi.DisplayText, r);
		}
	}

	public class PictureEditPainter : BaseEditPainter
	{
		/// <summary>
		/// The image is always centered and only ever shrunk to fit, never enlarged, and the
		/// repository item's size mode is never consulted here, whereas in DevExpress that setting
		/// decides how the picture is fitted or clipped.
		/// </summary>
		protected override void DrawContent(ControlGraphicsInfoArgs info)
		{
			BaseEditViewInfo vi = info.ViewInfo;
			Image image = vi.EditValue as Image;
			byte[] bytes = vi.EditValue as byte[];
			if (image == null && bytes != null)
			{
				try
				{
					image = Image.FromStream(new System.IO.MemoryStream(bytes));
				}
				catch (ArgumentException)
				{
					return;
				}
			}
			if (image == null)
				return;
			Rectangle r = vi.Bounds;
			float k = Math.Min(1f, Math.Min((float)r.Width / image.Width, (float)r.Height / image.Height));
			Size size = new Size((int)(image.Width * k), (int)(image.Height * k));
			info.Graphics.DrawImage(image, new Rectangle(r.X + (r.Width - size.Width) / 2, r.Y + (r.Height - size.Height) / 2, size.Width, size.Height));
		}
	}

	public class ProgressBarPainter : BaseEditPainter
	{
		protected override void DrawContent(ControlGraphicsInfoArgs info)
		{
			BaseEditViewInfo vi = info.ViewInfo;
			RepositoryItemProgressBar p = (RepositoryItemProgressBar)vi.Item;
			Rectangle r = vi.Bounds;
			r.Inflate(-1, -1);
			info.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
			int range = Math.Max(1, p.Maximum - p.Minimum);
			int pos = Math.Max(0, Math.Min(range, Convert.ToInt32(vi.EditValue ?? 0) - p.Minimum));
			Rectangle bar = new Rectangle(r.X + 1, r.Y + 1, (r.Width - 2) * pos / range, r.Height - 2);
			if (bar.Width > 0)
			{
				Color start = p.StartColor.IsEmpty ? SystemColors.Highlight : p.StartColor;
				Color end = p.EndColor.IsEmpty ? start : p.EndColor;
				using (Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(r.X, r.Y, r.Width, r.Height), start, end, 0f))
				{
					if (p.ProgressViewStyle == ProgressViewStyle.Broken)
						for (int x = bar.X; x < bar.Right; x += 10)
							info.Graphics.FillRectangle(b, x, bar.Y, Math.Min(8, bar.Right - x), bar.Height);
					else
						info.Graphics.FillRectangle(b, bar);
				}
			}
			if (p.ShowTitle)
			{
				vi.PaintAppearance.TextOptions.HAlignment = HorzAlignment.Center;
				vi.PaintAppearance.DrawString(info.Graphics, p.DisplayFormat.GetDisplayText(vi.EditValue), r);
			}
		}
	}
}

namespace DevExpress.Utils.Paint
{
	public class XPaint
	{
	}

	public class XPrintPaint : XPaint
	{
	}
}

namespace DevExpress.XtraPrinting
{
	public static class GraphicsUnitConverter
	{
		public static RectangleF PixelToDoc(RectangleF value)
		{
			const float k = 300f / 96f;
			return new RectangleF(value.X * k, value.Y * k, value.Width * k, value.Height * k);
		}
	}
}
