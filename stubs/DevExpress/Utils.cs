// Stand-in for DevExpress.Utils: appearance, format and alignment settings used by the editors and grids.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum DefaultBoolean { True, False, Default }
	public enum FormatType { None, Numeric, DateTime, Custom }
	public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

	public class TextOptions
	{
		private HorzAlignment hAlignment;

		internal event EventHandler Changed;

		public HorzAlignment HAlignment
		{
			get { return hAlignment; }
			set { hAlignment = value; OnChanged(); }
		}

		public void Assign(TextOptions source)
		{
			HAlignment = source.HAlignment;
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>
		/// This stub has no vertical alignment, wrapping or trimming settings, so the format always
		/// centers vertically, never wraps and trims with an ellipsis; DevExpress's TextOptions
		/// takes these from its own VAlignment, WordWrap and Trimming values.
		/// </summary>
		public StringFormat GetStringFormat()
		{
			StringFormat sf = new StringFormat();
			sf.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			sf.FormatFlags |= StringFormatFlags.NoWrap;
			sf.Trimming = StringTrimming.EllipsisCharacter;
			return sf;
		}
	}

	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }

		public void Assign(AppearanceOptions source)
		{
			UseBackColor = source.UseBackColor;
			UseForeColor = source.UseForeColor;
			UseFont = source.UseFont;
			UseTextOptions = source.UseTextOptions;
		}
	}

	public class AppearanceObject
	{
		private Color backColor = Color.Empty, foreColor = Color.Empty;
		private Font font;
		private readonly AppearanceOptions options = new AppearanceOptions();
		private readonly TextOptions textOptions = new TextOptions();

		public AppearanceObject()
		{
			textOptions.Changed += delegate { OnChanged(); };
		}

		public AppearanceObject(string name) : this()
		{
			Name = name;
		}

		public event EventHandler Changed;

		public string Name { get; set; }
		public AppearanceOptions Options { get { return options; } }
		public TextOptions TextOptions { get { return textOptions; } }

		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; options.UseBackColor = !value.IsEmpty; OnChanged(); }
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); }
		}

		public Font Font
		{
			get { return font ?? System.Windows.Forms.Control.DefaultFont; }
			set { font = value; options.UseFont = value != null; OnChanged(); }
		}

		public void Assign(AppearanceObject source)
		{
			if (source == null)
				return;
			backColor = source.backColor;
			foreColor = source.foreColor;
			font = source.font;
			options.Assign(source.options);
			textOptions.Assign(source.textOptions);
			OnChanged();
		}

		public void DrawString(Graphics g, string text, Rectangle bounds)
		{
			using (StringFormat sf = textOptions.GetStringFormat())
			using (Brush b = new SolidBrush(foreColor.IsEmpty ? SystemColors.WindowText : foreColor))
				g.DrawString(text, Font, b, bounds, sf);
		}

		protected virtual void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

	}

	public class FormatInfo
	{
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; }
		public IFormatProvider Format { get; set; }

		public virtual string GetDisplayText(object value)
		{
			if (value == null || value is DBNull)
				return string.Empty;
			return string.Format(Format, string.IsNullOrEmpty(FormatString) ? "{0}" : "{0:" + FormatString + "}", value);
		}

		public void Assign(FormatInfo source)
		{
			FormatType = source.FormatType;
			FormatString = source.FormatString;
			Format = source.Format;
		}
	}
}
