/*
 * Shows a modal trial dialog built from product data and a packed trial integer, and holds it open
 * for a short countdown before it may close. Show creates the form only when the low 16 bits of
 * the trial integer are at or under a threshold. The static shown flag stops a second dialog from
 * opening during the first. The close button starts a timer, and each tick counts down until the
 * timer sets DialogResult to OK. TrialForm_Closing cancels every close attempt made without that
 * result.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// Represents the "About" dialog box.
	/// </summary>
	internal sealed class TrialForm : SizeableDialog
	{
		/// <summary>
		/// The first tick comes after 1 ms, so the countdown starts at once; later ticks use
		/// TimerInterval.
		/// </summary>
		private static readonly int InitialTimerInterval = 1;
		private static readonly int TimerInterval = 998; 

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.SimpleButton btClose;
		private DevExpress.XtraEditors.LabelControl lbProductName;
		private System.Windows.Forms.Timer timer;
		private DevExpress.XtraEditors.LabelControl lbSeconds;
		private System.Windows.Forms.LinkLabel lbFeedBack;
		private DevExpress.XtraEditors.LabelControl lbCopyright;
		private DevExpress.XtraEditors.LabelControl lbTrialLeft;
		private System.Windows.Forms.LinkLabel lbOrder;
		private DevExpress.XtraEditors.LabelControl lbTrialCenter;
		private DevExpress.XtraEditors.LabelControl lbTrialRight;
		private PictureBox pictureBox;
		private DevExpress.XtraEditors.LabelControl lbBottomLine;
		private DevExpress.XtraEditors.LabelControl lbTrialFinished;
		private DevExpress.XtraEditors.ProgressBarControl pbDays;

		/// <summary>
		/// Number of timer ticks to wait before closing. It stays 0 when the low 16 bits are 0, so
		/// the first tick closes the form.
		/// </summary>
		private int closingDelay;
		/// <summary>
		/// Ticks counted since the close button was pressed; compared against closingDelay.
		/// </summary>
		private int elapsedTime;

		/// <summary>
		/// Shared by both Show overloads. It is set for the whole modal call and cleared in the
		/// finally block, even if the dialog throws.
		/// </summary>
		private static bool shown;

		/// <summary>
		/// Displays the product trial "About" dialog box.
		/// </summary>
		/// <param name="productInfo">The <see cref="IProductInfo"/> containing product data.</param>
		/// <param name="showThreshold">The maximum number of days before the trial expiration for the About dialog box to be shown.</param>
		/// <param name="trialInfo">The structure containing information about the trial state.</param>
		public static void Show(IProductInfo productInfo, int showThreshold, int trialInfo)
		{
			// A call made while a dialog is already open returns without showing a second one.
			if (shown)
				return;
			try
			{
				shown = true;
				// Only the low 16 bits are compared. For example, a value of 5 with a threshold of
				// 7 shows the dialog, and a value of 9 does not.
				if ((trialInfo & 0xFFFF) <= showThreshold)
				{
					using (TrialForm aboutForm = new TrialForm(productInfo, trialInfo))
					{
						IWindowService windowService = ServiceManager.TryGetService<IWindowService>();
						// With no window service the dialog opens with no owner.
						IWin32Window parent = windowService == null ? null : windowService.DialogOwner;
						aboutForm.ShowDialog(parent);
					}
				}
			}
			finally
			{
				shown = false;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TrialForm"/> form class.
		/// </summary>
		/// <param name="trialInfo">The structure containing information about the trial state.</param>
		public TrialForm(IProductInfo productInfo, int trialInfo)
		{
			InitializeComponent();
			InitializeStrings();
			SuspendLayout();

			// The low 16 bits drive the countdown, the finished state and the bar position; the
			// high 16 bits set the bar maximum.
			int secondsLeft = (trialInfo & 0xFFFF);
			int days = (trialInfo >> 16);

			// A value of 0 hides the three trial labels and the bar and shows only the finished
			// label.
			if (secondsLeft == 0)
			{
				lbTrialCenter.Visible = false;
				lbTrialLeft.Visible = false;
				lbTrialRight.Visible = false;
				lbTrialFinished.Visible = true;
				pbDays.Visible = false;
			}
			lbTrialCenter.Font = WinUtils.FontTahomaBold;
			lbTrialFinished.Font = WinUtils.FontTahomaBold;

			WinUtils.FixFPU();

			lbProductName.Font = new Font(WinUtils.FontTahoma.FontFamily, 13F);
			pbDays.Font = new Font(pbDays.Font.FontFamily, 10F, FontStyle.Bold);
			ActiveControl = null;
			
			string copyright = productInfo.GetString(ProductInfoString.Copyright);
			if (string.IsNullOrEmpty(copyright))
				copyright = GetLocalizedString("Q29weXJpZ2h0");
			lbCopyright.Text = copyright;

			if (productInfo != null)
				pictureBox.Image = productInfo.GetImage(ProductImage.LogoLarge);
			lbProductName.Text = productInfo.GetString(ProductInfoString.ProductName);
			lbProductName.AutoSize = true;
			
			// Setup links
			lbOrder.Links.Add(0, lbOrder.Text.Length, productInfo.GetString(ProductInfoString.OrderUrl));
			lbFeedBack.Links.Add(0, lbFeedBack.Text.Length, productInfo.GetString(ProductInfoString.FeedbackUrl));

			if (secondsLeft > 0)
			{
				closingDelay = 6;
			}

			// Trial
			pbDays.Properties.Maximum = days;
			IFormatProvider formatter = new TrialFormatter(secondsLeft, days);
			// The bar fills by the part already used. With days = 30 and secondsLeft = 5, Maximum
			// is 30 and Position is 25.
			pbDays.Position = days - secondsLeft;
			pbDays.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			// The same formatter is set for display and edit, so both show the bar title through
			// TrialFormatter.
			pbDays.Properties.DisplayFormat.Format = formatter;
			pbDays.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			pbDays.Properties.EditFormat.Format = formatter;

			// Puts the product name right after the logo, after AutoSize has sized the label.
			lbProductName.Left = pictureBox.Right;
			ResumeLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The image came from productInfo in the constructor, so the form disposes it
				// here.
				if (pictureBox.Image != null)
					pictureBox.Image.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private static Guid Show(Guid g1, string s1, Guid g2, IProductInfo productInfo)
		{
			if (shown)
				return Guid.Empty;
			Show(productInfo, 0, 0);
			return Guid.NewGuid();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btClose = new DevExpress.XtraEditors.SimpleButton();
			this.lbProductName = new DevExpress.XtraEditors.LabelControl();
			this.lbOrder = new System.Windows.Forms.LinkLabel();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.lbSeconds = new DevExpress.XtraEditors.LabelControl();
			this.lbFeedBack = new System.Windows.Forms.LinkLabel();
			this.lbCopyright = new DevExpress.XtraEditors.LabelControl();
			this.lbTrialLeft = new DevExpress.XtraEditors.LabelControl();
			this.lbTrialCenter = new DevExpress.XtraEditors.LabelControl();
			this.lbTrialRight = new DevExpress.XtraEditors.LabelControl();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lbBottomLine = new DevExpress.XtraEditors.LabelControl();
			this.lbTrialFinished = new DevExpress.XtraEditors.LabelControl();
			this.pbDays = new DevExpress.XtraEditors.ProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.pbDays.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// btClose
			// 
			this.btClose.Location = new System.Drawing.Point(176, 165);
			this.btClose.Name = "button1";
			this.btClose.Size = new System.Drawing.Size(75, 25);
			this.btClose.TabIndex = 0;
			this.btClose.TabStop = false;
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// lbProductName
			// 
			this.lbProductName.AutoSize = true;
			this.lbProductName.Location = new System.Drawing.Point(83, 16);
			this.lbProductName.Name = "label1";
			this.lbProductName.TabIndex = 1;
			// 
			// lbOrder
			// 
			this.lbOrder.Location = new System.Drawing.Point(82, 111);
			this.lbOrder.Name = "label2";
			this.lbOrder.Size = new System.Drawing.Size(250, 14);
			this.lbOrder.TabStop = false;
			this.lbOrder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
			this.lbOrder.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbOrder.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// timer
			// 
			this.timer.Interval = InitialTimerInterval;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// lbSeconds
			// 
			this.lbSeconds.AutoSize = true;
			this.lbSeconds.Location = new System.Drawing.Point(260, 172);
			this.lbSeconds.Name = "label3";
			this.lbSeconds.Size = new System.Drawing.Size(67, 14);
			this.lbSeconds.TabIndex = 2;
			this.lbSeconds.Visible = false;
			// 
			// lbFeedBack
			// 
			this.lbFeedBack.Location = new System.Drawing.Point(82, 128);
			this.lbFeedBack.Name = "label4";
			this.lbFeedBack.Size = new System.Drawing.Size(250, 14);
			this.lbFeedBack.TabStop = false;
			this.lbFeedBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lbFeedBack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked);
			this.lbFeedBack.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbFeedBack.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lbCopyright
			// 
			this.lbCopyright.AutoSize = true;
			this.lbCopyright.Location = new System.Drawing.Point(82, 44);
			this.lbCopyright.Name = "label5";
			this.lbCopyright.Size = new System.Drawing.Size(250, 14);
			this.lbCopyright.TabIndex = 5;
			this.lbCopyright.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			// 
			// lbTrialLeft
			// 
			this.lbTrialLeft.AutoSize = true;
			this.lbTrialLeft.Location = new System.Drawing.Point(102, 64);
			this.lbTrialLeft.Name = "label6";
			this.lbTrialLeft.Size = new System.Drawing.Size(73, 14);
			this.lbTrialLeft.TabIndex = 6;
			// 
			// lbTrialCenter
			// 
			this.lbTrialCenter.AutoSize = true;
			this.lbTrialCenter.ForeColor = System.Drawing.Color.Red;
			this.lbTrialCenter.Location = new System.Drawing.Point(174, 64);
			this.lbTrialCenter.Name = "label7";
			this.lbTrialCenter.Size = new System.Drawing.Size(72, 14);
			this.lbTrialCenter.TabIndex = 22;
			// 
			// lbTrialRight
			// 
			this.lbTrialRight.AutoSize = true;
			this.lbTrialRight.Location = new System.Drawing.Point(246, 64);
			this.lbTrialRight.Name = "label8";
			this.lbTrialRight.Size = new System.Drawing.Size(79, 14);
			this.lbTrialRight.TabIndex = 23;
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(16, 16);
			this.pictureBox.Name = "pictureBox1";
			this.pictureBox.Size = new System.Drawing.Size(48, 48);
			this.pictureBox.TabIndex = 24;
			this.pictureBox.TabStop = false;
			// 
			// lbBottomLine
			// 
			this.lbBottomLine.Location = new System.Drawing.Point(9, 149);
			this.lbBottomLine.Name = "label9";
			this.lbBottomLine.Size = new System.Drawing.Size(408, 2);
			this.lbBottomLine.TabIndex = 25;
			// 
			// lbTrialFinished
			// 
			this.lbTrialFinished.ForeColor = System.Drawing.Color.Red;
			this.lbTrialFinished.Location = new System.Drawing.Point(82, 77);
			this.lbTrialFinished.Name = "label10";
			this.lbTrialFinished.Size = new System.Drawing.Size(250, 14);
			this.lbTrialFinished.TabIndex = 26;
			this.lbTrialFinished.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbTrialFinished.Visible = false;
			// 
			// pbDays
			// 
			this.pbDays.Location = new System.Drawing.Point(50, 84);
			this.pbDays.Name = "progress1";
			this.pbDays.Properties.Minimum = 0;
			this.pbDays.Size = new System.Drawing.Size(326, 24);
			this.pbDays.TabIndex = 27;
			this.pbDays.TabStop = false;
			this.pbDays.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
			this.pbDays.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.pbDays.Properties.LookAndFeel.UseWindowsXPTheme = false;
			this.pbDays.Properties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
			this.pbDays.Properties.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(90)))), ((int)(((byte)(0)))));
			this.pbDays.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
			this.pbDays.Properties.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
			this.pbDays.Properties.Appearance.Options.UseBackColor = true;
			this.pbDays.Properties.Appearance.Options.UseForeColor = true;
			this.pbDays.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.pbDays.Properties.ShowTitle = true;
			this.pbDays.Properties.ReadOnly = true;
			// 
			// TrialForm
			// 
			this.ClientSize = new System.Drawing.Size(426, 205);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																															this.lbBottomLine,
																															this.pictureBox,
																															this.lbTrialRight,
																															this.lbTrialCenter,
																															this.lbTrialLeft,
																															this.lbOrder,
																															this.lbSeconds,
																															this.lbTrialFinished,
																															this.lbCopyright,
																															this.lbFeedBack,
																															this.lbProductName,
																															this.pbDays,
																															this.btClose});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "form1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TrialForm_Closing);
			this.ResumeLayout(false);
		}

		private void InitializeStrings()
		{
			this.btClose.Text = GetLocalizedString("VHJpYWxGb3JtX2J0Q2xvc2VfVGV4dA=="); //  Text
			this.lbProductName.Text = GetLocalizedString("VHJpYWxGb3JtX2xiUHJvZHVjdE5hbWVfVGV4dA=="); //  Text
			this.lbOrder.Text = GetLocalizedString("VHJpYWxGb3JtX2xiT3JkZXJfVGV4dA=="); //  Text
			this.lbSeconds.Text = GetLocalizedString("VHJpYWxGb3JtX2xiU2Vjb25kc19UZXh0"); //  Text
			this.lbFeedBack.Text = GetLocalizedString("VHJpYWxGb3JtX2xiRmVlZEJhY2tfVGV4dA=="); //  Text
			this.lbTrialLeft.Text = GetLocalizedString("VHJpYWxGb3JtX2xiVHJpYWxMZWZ0X1RleHQ="); //  Text
			this.lbTrialCenter.Text = GetLocalizedString("VHJpYWxGb3JtX2xiVHJpYWxDZW50ZXJfVGV4dA=="); //  Text
			this.lbTrialRight.Text = GetLocalizedString("VHJpYWxGb3JtX2xiVHJpYWxSaWdodF9UZXh0"); //  Text
			this.lbTrialFinished.Text = GetLocalizedString("VHJpYWxGb3JtX2xiVHJpYWxGaW5pc2hlZF9UZXh0"); //  Text
			this.Text = GetLocalizedString("VHJpYWxGb3JtX3RoaXNfVGV4dA=="); //  Text
		}

		#endregion
		
		private void btClose_Click(object sender, System.EventArgs e)
		{
			// A visible lbSeconds means a countdown is already running, so a repeated click does
			// nothing.
			if (!lbSeconds.Visible)
			{
				btClose.Enabled = false;
				// The seconds label appears only when there is a delay to count.
				lbSeconds.Visible = closingDelay != 0;
				timer.Start();
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			// After the first 1 ms tick, later ticks come every TimerInterval. With no delay the
			// form closes on the first tick, so the interval is left as it is.
			if (closingDelay != 0 && timer.Interval <= InitialTimerInterval)
			{
				timer.Interval = TimerInterval;
			}
			// With closingDelay = 6, the first tick shows 5 and later ticks show 4, 3, 2, 1. The
			// sixth tick closes the form, so the wait is about five intervals.
			if (++elapsedTime >= closingDelay)
			{
				timer.Stop();
				// Setting DialogResult on a modal form closes it, and OK lets TrialForm_Closing
				// allow the close.
				DialogResult = DialogResult.OK;
			}
			else
			{
				// The localized format text gets the remaining tick count as its argument. Update
				// repaints the label at once.
				lbSeconds.Text = string.Format(ServiceManager.CultureInfo, GetLocalizedString("VHJpYWxGb3JtX2xiU2Vjb25kc19UZXh0"), closingDelay - elapsedTime);
				lbSeconds.Update();
			}
		}

		private void TrialForm_Closing(object sender, CancelEventArgs e)
		{
			// Any close without DialogResult OK is cancelled, including Alt+F4 and Escape.
			e.Cancel = DialogResult != DialogResult.OK;
		}

		private void LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
			// Marks the clicked link as visited so it is drawn in the visited color.
			e.Link.Visited = true;
		}

		internal static string GetLocalizedString(string id)
		{
			try
			{
				// The id is Base64 text. The decoded key is looked up as a resource of
				// TrialFormatter.ResourceClass.
				string data = MiscUtils.FromBase64(id);
				StringResourceAttribute attribute = new StringResourceAttribute(TrialFormatter.ResourceClass, data);
				return attribute.GetValue();
			}
			catch
			{
				// Any failure in decoding or lookup gives an empty string, so labels stay blank
				// instead of throwing.
				return string.Empty;
			}
		}
	}
}
