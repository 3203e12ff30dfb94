// Stand-in for DevExpress.Utils: appearance, format and alignment settings used by the editors and grids.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum DefaultBoolean { True, False, Default }
	public enum FormatType { None, Numeric, DateTime, Custom }
	public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

	/// <summary>Text layout of an appearance.</summary>
	public class TextOptions
	{
		private HorzAlignment hAlignment;
		private VertAlignment vAlignment;

		internal event EventHandler Changed;

		public HorzAlignment HAlignment
		{
			get { return hAlignment; }
			set { hAlignment = value; OnChanged(); }
		}

		public VertAlignment VAlignment
		{
			get { return vAlignment; }
			set { vAlignment = value; OnChanged(); }
		}


		public void Assign(TextOptions source)
		{
			HAlignment = source.HAlignment;
			VAlignment = source.VAlignment;
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		public StringFormat GetStringFormat()
		{
			StringFormat sf = new StringFormat();
			sf.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
			sf.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
			sf.FormatFlags |= StringFormatFlags.NoWrap;
			sf.Trimming = StringTrimming.EllipsisCharacter;
			return sf;
		}
	}

	/// <summary>Which settings of an appearance are in force.</summary>
	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }
		public bool UseBorderColor { get; set; }
		public bool UseImage { get; set; }

		public void Assign(AppearanceOptions source)
		{
			UseBackColor = source.UseBackColor;
			UseForeColor = source.UseForeColor;
			UseFont = source.UseFont;
			UseTextOptions = source.UseTextOptions;
			UseBorderColor = source.UseBorderColor;
			UseImage = source.UseImage;
		}
	}

	/// <summary>Colors, font and text layout of a visual element.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class AppearanceObject
	{
		private Color backColor = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty;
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

		public Color BackColor2 { get; set; }

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; options.UseBorderColor = !value.IsEmpty; OnChanged(); }
		}

		public Font Font
		{
			get { return font ?? System.Windows.Forms.Control.DefaultFont; }
			set { font = value; options.UseFont = value != null; OnChanged(); }
		}

		public Image Image { get; set; }

		public void Assign(AppearanceObject source)
		{
			if (source == null)
				return;
			backColor = source.backColor;
			foreColor = source.foreColor;
			borderColor = source.borderColor;
			font = source.font;
			Image = source.Image;
			options.Assign(source.options);
			textOptions.Assign(source.textOptions);
			OnChanged();
		}

		public void Reset()
		{
			backColor = foreColor = borderColor = Color.Empty;
			font = null;
			options.Assign(new AppearanceOptions());
			OnChanged();
		}

		public Brush GetBackBrush(Brush fallback)
		{
			return options.UseBackColor ? new SolidBrush(backColor) : fallback;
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

	/// <summary>Format of a value's text.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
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
