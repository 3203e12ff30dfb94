/*
 * Prints an editor's text by loading it into a separate print editor, splitting that editor's
 * display lines into pages and painting one page per PrintPage event with optional header and
 * footer. Init must run before printing, since it creates that editor from the source editor and
 * the printing options. OnBeginPrint resets the counters. The first OnPrintPage computes the page
 * totals from the real margin bounds, and each call paints from a running line offset and then
 * advances it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

using VelneNo.Common;

namespace VelneNo.Editor {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class EditorPrintDocument : PrintDocument {
		private IPrinting FPrinting;

		private ISyntaxEdit FEdit;
		private bool FIsFirstPage;

		/// <summary>
		/// FCurPage counts pages printed in this job, FPageInOnePrintPage and FPagesInOnePrintPage
		/// are the index and total passed to header and footer, and FPrintPageNum is the first
		/// display line to paint.
		/// </summary>
		private int FCurPage;
		private int FPageNum;
		private int FPageInOnePrintPage;
		private int FPagesInOnePrintPage;
		private int FPrintPageNum;

		public EditorPrintDocument(IPrinting printing, PrinterSettings settings) {
			FPrinting = printing;
			PrinterSettings = settings;
		}

		/// <summary>
		/// Sizes the editor to the bounds, scans every display line, then divides the count minus
		/// one by lines per page, rounding up: 101 lines, 45 per page gives 100/45 = 2 remainder
		/// 10, so 3 pages. The clamp to 1 avoids division by zero.
		/// </summary>
		private int CalcPageCount(ISyntaxEdit edit, Rectangle printableBounds, out int linesOnPage) {
			edit.Bounds = printableBounds;
			edit.DisplayLines.ScanToEnd(true);
			int linesToPrint = edit.DisplayLines.GetCount() - 1;
			linesOnPage = Math.Max(edit.LinesInHeight(), 1);
			FPageNum = linesToPrint / linesOnPage;
			if (linesToPrint % linesOnPage != 0)
				FPageNum++;
			return FPageNum;
		}

		/// <summary>
		/// Uses paper size minus margins from the default page settings, as no PrintPageEventArgs
		/// exist yet.
		/// </summary>
		private int CalcPageCount(ISyntaxEdit edit) {
			PageSettings settings = PrinterSettings.DefaultPageSettings;
			Rectangle bounds = new Rectangle(0, 0, settings.PaperSize.Width - settings.Margins.Left - settings.Margins.Right,
				settings.PaperSize.Height - settings.Margins.Top - settings.Margins.Bottom);
			int linesOnPage = 0;
			return CalcPageCount(edit, bounds, out linesOnPage);
		}

		protected override void OnBeginPrint(PrintEventArgs e) {
			base.OnBeginPrint(e);
			FIsFirstPage = true;
			FCurPage = 0;
			FPageInOnePrintPage = 0;
			FPrintPageNum = 0;
		}

		protected override void OnEndPrint(PrintEventArgs e) {
			base.OnEndPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs ev) {
			base.OnPrintPage(ev);
			Rectangle area = ev.MarginBounds;
			int linesOnePage;
			if (FIsFirstPage) {
				linesOnePage = 0;
				FPageNum = CalcPageCount(FEdit, ev.MarginBounds, out linesOnePage);
				// The header and footer total is taken before any range limit.
				FPagesInOnePrintPage = Math.Max(FPageNum, 1);
                // For a page range, printing starts at FromPage: with FromPage 3 and 40 lines per
                // page, the line offset becomes 80 and the header index 2.
                if (PrinterSettings.PrintRange == PrintRange.SomePages) {
                    FPageNum = Math.Min(FPageNum, PrinterSettings.ToPage - PrinterSettings.FromPage + 1);
                    FPageInOnePrintPage = PrinterSettings.FromPage - 1;
					FPrintPageNum += linesOnePage * FPageInOnePrintPage;
				}
				FPageNum = Math.Max(FPageNum, 1);
				FIsFirstPage = false;
			}
			Rectangle paintRect = area;
			int fontHeight = FEdit.Painter.FontHeight;
			// Cuts the height to whole lines so no partial line is drawn: 1000 with font height 18
			// gives 990.
			if (fontHeight != 0) paintRect.Height = (paintRect.Height / fontHeight) * fontHeight;
			// Print units are hundredths of an inch, so this maps them to device pixels.
			float xScale = ev.Graphics.DpiX / 100;
			float yScale = ev.Graphics.DpiY / 100;
			IPainter painter = FEdit.Painter;
			painter.BeginPaint(ev.Graphics);
			try {
				painter.Transform(0, 0, xScale, yScale);
				try {
					if ((FPrinting.Options & PrintOptions.UseHeader) != 0) {
						Rectangle headerArea = new Rectangle(area.Left - FPrinting.Header.Offset.X,
							area.Top - (FPrinting.Header.Font.Height + FPrinting.Header.Offset.Y),
							area.Width + FPrinting.Header.Offset.X * 2, FPrinting.Header.Font.Height);
						FPrinting.Header.Paint(painter, headerArea, FPageInOnePrintPage, FPagesInOnePrintPage, false);
					}
					// The footer is drawn when page numbers alone are requested, and the last
					// argument adds them.
					if ((FPrinting.Options & PrintOptions.UseFooter) != 0 || (FPrinting.Options & PrintOptions.PageNumbers) != 0) {
						Rectangle footerArea = new Rectangle(area.Left - FPrinting.Footer.Offset.X,
							area.Bottom + FPrinting.Footer.Offset.Y,
							area.Width + FPrinting.Footer.Offset.X * 2, FPrinting.Footer.Font.Height);
						FPrinting.Footer.Paint(painter, footerArea, FPageInOnePrintPage, FPagesInOnePrintPage,
							(FPrinting.Options & PrintOptions.PageNumbers) != 0);
					}
				}
				finally {
					painter.EndTransform();
				}
				FEdit.PaintWindow(painter, FPrintPageNum, new Rectangle(new Point(0, 0), paintRect.Size), area.Location, xScale, yScale, true, true);
				// Advances by at least one line so every page makes progress.
				FPrintPageNum += Math.Max(FEdit.LinesInHeight(), 1);
				FCurPage++;
				FPageInOnePrintPage++;
				ev.HasMorePages = FCurPage < FPageNum;
			}
			finally {
				painter.EndPaint();
			}
		}

		public void Init(ISyntaxEdit edit) {
			Init(edit, false);
		}

		public void Init(ISyntaxEdit edit, bool calcPages) {
			// Keeps the page range at 1 or above before any count is computed.
			PrinterSettings.MinimumPage = 1;
			PrinterSettings.FromPage = Math.Max(PrinterSettings.FromPage, 1);
			PrinterSettings.ToPage = Math.Max(PrinterSettings.ToPage, 1);
			FEdit = FPrinting.OnCreatePrintEdit();
            // Copies only the selected text, plus its color data when the source needs parsing,
            // and otherwise shares the whole source.
            if ((FPrinting.Options & PrintOptions.PrintSelection) != 0 && !edit.Selection.IsEmpty) {
				FEdit.Lexer = edit.Lexer;
				FEdit.Lines.SetTextAndData(edit.Selection.SelectedText, 
					edit.Source.NeedParse() ? edit.Selection.SelectedColorData : null);
			} else {
				FEdit.Source = edit.Source;
			}
			FEdit.BorderStyle = EditBorderStyle.None;
			FEdit.Font = edit.Font;
			FEdit.UpdateMonospaced();
			FEdit.WordWrap = (FPrinting.Options & PrintOptions.WordWrap) != 0;
			FEdit.Gutter.Assign(edit.Gutter);
			FEdit.Gutter.Visible = false;
			FEdit.Gutter.Options = (FPrinting.Options & PrintOptions.LineNumbers) != 0 ? GutterOptions.LineNumbers : GutterOptions.None;
			FEdit.Gutter.LineNumbersBackColor = FEdit.BackColor;
			// Offsets line numbers by the selection's top so they match the original lines.
			if ((FPrinting.Options & PrintOptions.PrintSelection) != 0 && !edit.Selection.IsEmpty)
				FEdit.Gutter.LineNumbersStart += edit.Selection.SelectionRect.Top;
			FEdit.EditMargin.Visible = false;
			FEdit.Braces.BracesOptions = BracesOptions.None;
			if ((FPrinting.Options & PrintOptions.UseSyntax) == 0)
				FEdit.DisableSyntaxPaint = true;
			if ((FPrinting.Options & PrintOptions.UseColors) == 0) {
				FEdit.DisableColorPaint = true;
				FEdit.Gutter.LineNumbersForeColor = FEdit.ForeColor;
			}
			FEdit.Scrolling.WindowOriginX = 0;
			FEdit.Scrolling.WindowOriginY = 0;
			if (calcPages) PrinterSettings.ToPage = Math.Max(CalcPageCount(FEdit), 1);
			FPrinting.OnInitialized();
		}
	}
}
