/*
 * Extends the graphics options page with an owner-drawn combo box of Excel border line styles,
 * which takes the place of the base page's border width editor. Loading and saving read and write
 * the table style in the Excel exporter's format options through the base table-style helpers and
 * the combo's selected index. Changing the selection repaints the shared table preview, which is
 * switched to Excel drawing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.Data.Export.Excel;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Represents page for changing excel options. 
	/// </summary>
	public class ExcelOptionsPage : GraphicsBaseOptionsPage
	{
		private ComboBox cbBorderStyle;

		#region Constructor & Components
		public ExcelOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeMyComponent();
			LocalizeMyComponent();
		}

		/// <summary>
		/// Save current page state.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();

			ExcelOptions opt = ((ExcelExporter)((DataExportWizard)Wizard).ExportInstance).ExportFormatOptions;
			// The combo's item index is cast straight to BorderLineStyle, so the item order set in
			// InitializeMyComponent must follow the enum's numeric values.
			base.SaveTableStyle(opt.TableStyle, (BorderLineStyle)cbBorderStyle.SelectedIndex);
		}

		/// <summary>
		/// Load current page state.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			ExcelOptions opt = ((ExcelExporter)((DataExportWizard)Wizard).ExportInstance).ExportFormatOptions;
			base.LoadTableStyle(opt.TableStyle);
			// Reverse of SaveState: the stored enum value becomes the item index, selecting the
			// item at that position.
			cbBorderStyle.SelectedIndex = (int)opt.TableStyle.BorderLineStyle;
		}

		private void InitializeMyComponent()
		{
			this.SuspendLayout();
			this.cbBorderStyle = new ComboBox();

			// Style for drawitem and control changes
			this.cbBorderStyle.DrawMode = DrawMode.OwnerDrawFixed;
			this.cbBorderStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			// The drop-down is 50 pixels wide so it holds the sample lines that
			// BorderStyleDrawItem draws from x 2 to 48.
			this.cbBorderStyle.DropDownWidth = 50;
			this.cbBorderStyle.FormattingEnabled = true;
			this.cbBorderStyle.Items.AddRange(new object[] {
            "None",
            "Thin",
            "Medium",
            "Dashed",
            "Dotted",
            "Thick",
            "Double",
            "Hair"});
			this.cbBorderStyle.Location = new System.Drawing.Point(67, 16);
			this.cbBorderStyle.Name = "cbBorderStyle";
			this.cbBorderStyle.Size = new System.Drawing.Size(53, 21);
			this.cbBorderStyle.TabIndex = 24;
			this.cbBorderStyle.DrawItem += new DrawItemEventHandler(BorderStyleDrawItem);
			this.cbBorderStyle.SelectedIndexChanged += new EventHandler(OnBorderStyleChanged);

			// Old styles compatibility
			this.cbBorderStyle.TabIndex = 20;
			// The combo goes into the base page's borders group, and the width editor is hidden
			// because this page sets border thickness through the style. The color combo moves to
			// x 67 with width 53 so it lines up with the new combo.
			this.gbBorders.Controls.Add(this.cbBorderStyle);
			this.edBorderWidth.Visible = false;
			this.cbBorderColor.Left = 67;
			this.cbBorderColor.Width = 53;
			// Makes the preview outline cells with CreateExcelPen for the chosen style instead of
			// a plain pen of the border width.
			this.tablePreview.ExcelStyle = true;

			this.Name = "ExcelOptionsPage";
			this.Location = new System.Drawing.Point(0, 72);
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}

		private void LocalizeMyComponent()
		{
			this.lbBorderWidth.Text = WizardsRes.ExcelOptionsPage_lbBorderWidthText;
		}

		#endregion

		#region Event Handlers
		private void OnBorderStyleChanged(object sender, EventArgs e)
		{
			// The preview's setter invalidates it, so each new selection repaints the sample
			// table.
			tablePreview.LineStyle = (BorderLineStyle)cbBorderStyle.SelectedIndex;
		}

		private void BorderStyleDrawItem(object sender, DrawItemEventArgs e)
		{
			BorderLineStyle ls = (BorderLineStyle)e.Index;
			// The item index is read as a style, so each sample uses the pen for the enum value
			// that item saves, drawn in the item's current foreground color.
			Pen pen = TablePreviewControl.CreateExcelPen(ls, e.ForeColor);

			// Draw the background of the item.
			e.DrawBackground();

			if (ls != BorderLineStyle.None)
			{
				// The sample line is drawn at the item's vertical middle. For Double, a second
				// 1-pixel line is drawn 2 pixels lower to show two strokes.
				e.Graphics.DrawLine(pen, 2, e.Bounds.Y + e.Bounds.Height / 2,
					48, e.Bounds.Y + e.Bounds.Height / 2);

				if (ls == BorderLineStyle.Double)
					e.Graphics.DrawLine(pen, 2, e.Bounds.Y + e.Bounds.Height / 2 + 2,
						48, e.Bounds.Y + e.Bounds.Height / 2 + 2);

			}

			// Text
			if (ls == BorderLineStyle.None)
			{
				// None has no line to show, so its item shows a localized label across the full
				// item bounds instead.
				Rectangle newBounds = e.Bounds;
				e.Graphics.DrawString(WizardSR.ExcelOptionsPage_LineWidthNone, this.cbBorderColor.Font,
					new SolidBrush(e.ForeColor),
					newBounds);
			}

			// If the ListBox has focus, draw the focus rectangle.
			if ((e.State & DrawItemState.Focus) > 0)
			{
				e.DrawFocusRectangle();
			}
		}
		#endregion
	}
}
