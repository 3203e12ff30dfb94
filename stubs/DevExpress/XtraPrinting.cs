// Stand-in for DevExpress.XtraPrinting(.Preview): prints a component through WinForms printing and shows the print preview dialog.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraPrinting
{
	public interface IPrintable
	{
		/// <summary>
		/// This stub draws each page into a Graphics through this one method, unlike DevExpress's
		/// IPrintable, which builds the document through area callbacks such as CreateArea.
		/// </summary>
		bool PrintPage(Graphics graphics, Rectangle bounds, int pageIndex);
	}

	/// <summary>
	/// An empty class in this stub, unlike DevExpress, whose PrintingSystem holds the generated
	/// document and carries its own print, preview and export members.
	/// </summary>
	public class PrintingSystem
	{
	}

	public static class PrintHelper
	{
		private static readonly PrintingSystem current = new PrintingSystem();

		public static object GetCurrentPS()
		{
			return current;
		}
	}

	// Renders the component's pages (A4 at 100 dpi) into images and shows them; Print sends the same pages to a printer.
	public class PrintableComponentLink
	{
		public PrintingSystem PrintingSystem { get; set; }
		public object Component { get; set; }

		public void ShowPreviewDialog(IWin32Window owner, UserLookAndFeel lookAndFeel)
		{
			IPrintable printable = Component as IPrintable;
			if (printable == null)
				return;
			using (Form form = new Form())
			{
				Panel pages = new Panel();
				pages.Dock = DockStyle.Fill;
				pages.AutoScroll = true;
				pages.BackColor = SystemColors.AppWorkspace;
				FlowLayoutPanel bar = new FlowLayoutPanel();
				bar.Dock = DockStyle.Top;
				bar.AutoSize = true;
				Button print = new Button();
				print.Text = "Print...";
				print.Click += delegate { Print(printable, form); };
				Button close = new Button();
				close.Text = "Close";
				close.DialogResult = DialogResult.Cancel;
				bar.Controls.Add(print);
				bar.Controls.Add(close);
				form.CancelButton = close;
				form.Controls.Add(pages);
				form.Controls.Add(bar);
				form.Text = "Print Preview";
				form.Size = new Size(900, 700);
				form.StartPosition = FormStartPosition.CenterParent;
				bool more = true;
				for (int i = 0; more && i < 500; i++)
				{
					Bitmap page = new Bitmap(827, 1169);
					page.SetResolution(100, 100);
					using (Graphics g = Graphics.FromImage(page))
					{
						g.Clear(Color.White);
						more = printable.PrintPage(g, new Rectangle(50, 50, 727, 1069), i);
					}
					PictureBox box = new PictureBox();
					box.Image = page;
					box.SizeMode = PictureBoxSizeMode.AutoSize;
					box.Location = new Point(10, 10 + i * 1179);
					pages.Controls.Add(box);
				}
				form.ShowDialog(owner);
				foreach (Control box in pages.Controls)
					((PictureBox)box).Image.Dispose();
			}
		}

		private static void Print(IPrintable printable, Form owner)
		{
			using (PrintDocument document = new PrintDocument())
			using (PrintDialog dialog = new PrintDialog())
			{
				int page = 0;
				document.PrintPage += delegate(object sender, PrintPageEventArgs e) { e.HasMorePages = printable.PrintPage(e.Graphics, e.MarginBounds, page++); };
				dialog.Document = document;
				try
				{
					if (dialog.ShowDialog(owner) == DialogResult.OK)
						document.Print();
				}
				catch (InvalidPrinterException ex)
				{
					MessageBox.Show(owner, ex.Message, owner.Text);
				}
			}
		}
	}
}

namespace DevExpress.XtraPrinting.Preview
{
	public class PrintPreviewFormExBase
	{
		public static string fLayoutKey;
	}

	public class PrintBarManagerConfigurator
	{
		public static string LayoutVersionKey;
	}
}
