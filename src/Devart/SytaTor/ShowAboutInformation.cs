/*
 * Builds the About dialog in code and shows it modally: a bold product name, the version line,
 * four caption-and-link rows taken from the product info, a fixed-size warning label and one OK
 * button. AddLabel and AddLink share a running y position passed by ref, so each call stacks its
 * row 24 pixels below the previous one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// The About box: product, version, addresses and the copyright warning.
	/// </summary>
	internal static class ShowAboutInformation
	{
		public static void AboutbtnClick(IProductInfo productInfo)
		{
			using (Form form = new SizeableDialog())
			{
				form.Text = productInfo.ProductName;
				form.ClientSize = new Size(480, 270);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				// Rows land at y 12, 36, 60, 84, 108 and 132, so the warning starts at 156 and its
				// 70-pixel height ends at 226, above the OK button at (393, 235).
				int y = 12;
				AddLabel(form, productInfo.ProductName, ref y).Font = WinUtils.FontTahomaBold;
				AddLabel(form, CommonRes.AboutForm_lbVersionText + " " + productInfo.Version, ref y);
				AddLink(form, CommonRes.AboutForm_lbWebText, productInfo.WebAddress, ref y);
				AddLink(form, CommonRes.AboutForm_lbForumAddressText, productInfo.Forum, ref y);
				AddLink(form, CommonRes.AboutForm_lbOrderAddressText, productInfo.GetString(ProductInfoString.OrderUrl), ref y);
				AddLink(form, CommonRes.AboutForm_lbEmailText, productInfo.Email, ref y);
				Label warning = AddLabel(form, CommonRes.AboutForm_lbWarningText, ref y);
				warning.AutoSize = false;
				warning.Size = new Size(456, 70);
				Button ok = new Button();
				ok.Text = CommonRes.AboutForm_btOkText;
				ok.DialogResult = DialogResult.OK;
				ok.Location = new Point(form.ClientSize.Width - 87, form.ClientSize.Height - 35);
				form.Controls.Add(ok);
				// The same button is both accept and cancel button, so Enter and Escape both close
				// the dialog with OK.
				form.AcceptButton = ok;
				form.CancelButton = ok;
				IWindowService windows = ServiceManager.TryGetService<IWindowService>();
				// Without a window service the dialog is shown with no owner.
				form.ShowDialog(windows == null ? null : windows.DialogOwner);
			}
		}

		private static Label AddLabel(Form form, string text, ref int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Text = text;
			label.Location = new Point(12, y);
			form.Controls.Add(label);
			y += 24;
			return label;
		}

		private static void AddLink(Form form, string caption, string url, ref int y)
		{
			AddLabel(form, caption, ref y);
			LinkLabel link = new LinkLabel();
			link.AutoSize = true;
			link.Text = url;
			// AddLabel has already advanced y by 24, so subtracting it puts the link on its
			// caption's row, at x 130.
			link.Location = new Point(130, y - 24);
			link.LinkClicked += delegate { MiscUtils.OpenLinkNewWindow(url); };
			form.Controls.Add(link);
		}
	}
}
