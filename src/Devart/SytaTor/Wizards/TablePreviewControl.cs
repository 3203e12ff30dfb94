/*
 * Owner-drawn sample table used to preview export styles. The Paint handler draws a shadow along
 * the bottom and right edges, then a header row and RowCount - 1 data rows in alternating colors.
 * Each row is split into ColCount equal cells, which are filled, labelled and outlined either with
 * a plain pen of BorderWidth or, in Excel mode, with the pen CreateExcelPen builds for LineStyle.
 * Every property setter invalidates the control so the preview repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;
using Devart.Data.Export.Excel;
using System.Globalization;
namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Represents table view
	/// </summary>
	public class TablePreviewControl : ScalableControl
	{
		#region Fields

		private Font textFont;
		private Font headerFont;
		private BorderLineStyle lineStyle;
		private bool useExcelStyles;
		private Color rowBackColor = Color.White;
		private Color altRowBackColor = Color.White;
		private Color rowTextColor = Color.Black;
		private Color rowAltTextColor = Color.Black;
		private Color headerBackColor = Color.White;
		private Color headerTextColor = Color.Black;
		private Color borderColor = Color.Black;
		private int borderWidth = 1;
		/// <summary>
		/// rowCount includes the header row, so the default 3 draws a header and two data rows.
		/// </summary>
		private int rowCount = 3;
		private int colCount = 2;
		/// <summary>
		/// Thickness in pixels of the shadow strips. It is also subtracted from the client size
		/// before cells are sized.
		/// </summary>
		private int shadowSize = 4;
		private string captionString = string.Empty;
		private string itemString = string.Empty;

		#endregion

		public TablePreviewControl()
		{
			InitializeMyComponent();
			// Both fonts start as copies of the control's Font and can then be set separately.
			textFont = (Font)Font.Clone();
			headerFont = (Font)Font.Clone();
		}
		#region Properties

		[Category("Properties")]
		public string HeaderString
		{
			get { return captionString; }
			set { captionString = value; Invalidate(); }
		}

		[Category("Properties")]
		public string ItemString
		{
			get { return itemString; }
			set { itemString = value; Invalidate(); }
		}

		[Category("Properties")]
		public bool ExcelStyle
		{
			get { return useExcelStyles; }
			set { useExcelStyles = value; Invalidate(); }
		}

		[Category("Properties")]
		public BorderLineStyle LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color RowBackColor
		{
			get { return rowBackColor; }
			set { rowBackColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color AltRowBackColor
		{
			get { return altRowBackColor; }
			set { altRowBackColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color RowTextColor
		{
			get { return rowTextColor; }
			set { rowTextColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color RowAltTextColor
		{
			get { return this.rowAltTextColor; }
			set { this.rowAltTextColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color HeaderTextColor
		{
			get { return headerTextColor; }
			set { headerTextColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color HeaderBackColor
		{
			get { return headerBackColor; }
			set { headerBackColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public Color BorderColor
		{
			get { return this.borderColor; }
			set { this.borderColor = value; Invalidate(); }
		}

		[Category("Properties")]
		public int BorderWidth
		{
			get { return borderWidth; }
			set
			{
				// Widths above 3 are ignored and the old width is kept; there is no lower bound.
				if (value <= 3)
				{
					borderWidth = value;
					Invalidate();
				}
			}
		}
		
		[Category("Properties")]
		public Font TextFont
		{
			get { return textFont; }
			set { textFont = value; Invalidate(); }
		}

		[Category("Properties")]
		public Font HeaderFont
		{
			get { return headerFont; }
			set { headerFont = value; Invalidate(); }
		}

		[Category("Properties")]
		public int RowCount
		{
			get { return rowCount; }
			set { rowCount = value; Invalidate(); }
		}

		[Category("Properties")]
		public int ColCount
		{
			get { return colCount; }
			set { colCount = value; Invalidate(); }
		}
		
		[Category("Properties")]
		public int ShadowSize
		{
			get { return shadowSize; }
			set { shadowSize = value; Invalidate(); }
		}

		#endregion

		/// <summary>
		/// Function draws a row on the control.
		/// </summary>
		/// <param name="graphics">Graphics</param>
		/// <param name="dataItem">Text to draw</param>
		/// <param name="textColor">Text color</param>
		/// <param name="backColor">Back color</param>
		/// <param name="font">Font</param>
		/// <param name="numRow">Index of row to draw on</param>
		private void DrawRow(Graphics graphics, string dataItem, Color textColor, Color backColor, Font font, int numRow)
		{
			// Fonts above 12 points are drawn at 12 points in the same family and style so text
			// fits the small cells.
			if (font.Size > 12f)
			{
				WinUtils.FixFPU();
				font = new Font(font.FontFamily, 12f, font.Style);
			}

			int stepY;
			int stepX;
			Rectangle drawRect;
			// Calculate cell sizes
			stepY = (ClientRectangle.Height - shadowSize) / rowCount;
			stepX = (ClientRectangle.Width - shadowSize) / colCount;

			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Alignment = StringAlignment.Center;

			Pen borderPen = useExcelStyles 
				? CreateExcelPen(lineStyle, this.borderColor) 
				: new Pen(this.borderColor, (float)borderWidth);

			// In Excel mode the border thickness comes from the style's pen, for example 3 for
			// Thick.
			int borderSize = useExcelStyles ? (int)borderPen.Width : borderWidth;

			for (int i = 0; i < colCount; i++)
			{
				// When the border is thicker than 1, cells in the first column or row are pushed
				// in by that thickness so a wide pen isn't cut off at the control edge. Double
				// cells also shrink by 1 pixel on each side.
				drawRect = new Rectangle(i * stepX, numRow * stepY, stepX, stepY);
				// So that the border "doesn't hide"
				if (drawRect.X == 0 && borderSize > 1)
					drawRect.X = borderSize;
				if (drawRect.Y == 0 && borderSize > 1)
					drawRect.Y = borderSize;
				if (useExcelStyles && lineStyle == BorderLineStyle.Double)
					drawRect.Inflate(-1, -1);
				graphics.FillRectangle(new SolidBrush(backColor), drawRect);
				graphics.DrawString(dataItem, font, new SolidBrush(textColor), drawRect, format);
				// A zero-width pen, which CreateExcelPen returns for None, skips the outline.
				if (borderPen.Width > 0)
					graphics.DrawRectangle(borderPen, drawRect);
			}
		}

		public static Pen CreateExcelPen(BorderLineStyle lineStyle, Color borderColor)
		{
			// Thin and Double keep the default solid 1-pixel pen. Dashed and Hair change the dash
			// style, Dotted draws 2 pixels on and 2 off, Medium and Thick widen the pen to 2 and
			// 3, and None sets width 0.
			Pen pen = new Pen(borderColor);
			if (lineStyle == BorderLineStyle.Dashed)
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			else if (lineStyle == BorderLineStyle.Dotted)
				pen.DashPattern = new float[] { 2, 2, 2, 2 };
			else if (lineStyle == BorderLineStyle.Medium)
				pen.Width = 2;
			else if (lineStyle == BorderLineStyle.Thick)
				pen.Width = 3;
			else if (lineStyle == BorderLineStyle.None)
				pen.Width = 0;
			else if (lineStyle == BorderLineStyle.Hair)
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			return pen;
		}

		#region System & my methods
		private void InitializeMyComponent()
		{
			this.SuspendLayout();
			// 
			// TablePreviewControl
			// 
			this.Name = "TablePreviewControl";
			this.ScaleControls = true;
			this.Size = new System.Drawing.Size(178, 201);
			this.ResumeLayout(false);
			// All painting is done by OwnerDrawPreview.
			Paint += new PaintEventHandler(OwnerDrawPreview);
		}

		/// <summary>
		/// Function redraws control image whenever it needs to be redrawn.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="pe">PaintEventArgs</param>
		private void OwnerDrawPreview(object sender, PaintEventArgs pe)
		{

			Rectangle borderRect = ClientRectangle;
			borderRect.X = borderWidth; borderRect.Y = borderWidth;
			borderRect.Width -= 1; borderRect.Height -= 1;

			Graphics graphics = pe.Graphics;
			// Two strips in the ControlDarkDark color are drawn, one along the bottom starting
			// shadowSize pixels from the left and one along the right starting shadowSize pixels
			// down, giving an offset shadow behind the table.
			Rectangle shadowRect = new Rectangle();
			int i;
			shadowRect.Width = ClientRectangle.Width;
			shadowRect.Height = shadowSize;
			shadowRect.X = shadowSize;
			shadowRect.Y = ClientRectangle.Height - shadowSize;

			graphics.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.ControlDarkDark)), shadowRect);
			shadowRect.Width = shadowSize;
			shadowRect.Height = ClientRectangle.Height;
			shadowRect.X = ClientRectangle.Width - shadowSize;
			shadowRect.Y = shadowSize;
			graphics.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.ControlDarkDark)), shadowRect);
			// Row 0 is the header. Data rows 1 to rowCount - 1 are labelled with itemString plus a
			// zero-based number, and they take the row colors on even numbers and the alternate
			// colors on odd ones. For example, with ItemString "Row" and RowCount 3, the labels
			// are Row0 and Row1.
			DrawRow(graphics, captionString, headerTextColor, headerBackColor, headerFont, 0);
			for (i = 0; i < rowCount - 1; i++)
				DrawRow(graphics, itemString + i.ToString(CultureInfo.CurrentCulture), (i % 2 == 0) ? rowTextColor : rowAltTextColor, (i % 2 == 0) ? rowBackColor : altRowBackColor, 
					textFont, i + 1);
		}
		#endregion
	}
}
