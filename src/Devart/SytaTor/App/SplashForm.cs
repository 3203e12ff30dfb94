/*
 * Shows a borderless splash window with an embedded image and draws version, build type, trial and
 * a press-any-key prompt over it. All state is static, so callers use the static Show, Update,
 * Hide and EnterModalLoop without holding a reference. Show builds the single form and its texts,
 * and later calls only repaint it. EnterModalLoop pumps messages itself until a character or left
 * click arrives, and Hide closes and disposes the form. Text positions are measured on the first
 * paint and then reused.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using JallaRel.Common;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.App
{
	/// <summary>
	/// Summary description for SplashForm.
	/// </summary>
  public class SplashForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// The one live form; it is null before Show, after Hide, or when the image could not be
    /// loaded, and Update, Hide and EnterModalLoop do nothing while it is null.
    /// </summary>
    static SplashForm instance;
    /// <summary>
    /// True only while EnterModalLoop is pumping; the paint handler draws the prompt only then, and
    /// Hide clears it to end the loop.
    /// </summary>
    static bool waitingForKey = false;
    static Font textFont = null;
        static Font boldFont = null;
        static Font largeBoldFont = null;
        private System.Windows.Forms.PictureBox pictureBox;
    static Image splashImage = null;
    static string versionText = null;
    static string captionText = null;
    static string buildTypeText = null;
    static string trialText = null;
    static string continueText = null;
    /// <summary>
    /// Set by the first paint; later paints reuse the stored positions instead of measuring again.
    /// </summary>
    static bool positionsCalculated = false;
    static PointF versionPos;
    static PointF captionPos;
    static PointF buildTypePos;
    static PointF trialPos;
    static PointF continuePos;

    #region Public interface

    public static void Show(IProductInfo productInfo)
    {
      if (instance == null)
      {
        // Without the embedded image no form is created, so the other static methods stay no-ops
        // and a later Show tries again.
        splashImage = MiscUtils.GetBitmap(typeof(SplashForm).Assembly, "Splash.jpg");
        if (splashImage == null)
          return;
        instance = new SplashForm();
        WinUtils.FixFPU();
        textFont = WinUtils.FontTahoma;
        boldFont = new Font(textFont.FontFamily, 8.0f, FontStyle.Bold);
        largeBoldFont = new Font(textFont.FontFamily, 9.0f, FontStyle.Bold);

        Version ver = productInfo.Version;
        versionText = String.Format("{0} {1}.{2}.{3}", SR.Version, ver.Major, ver.Minor, ver.Build);
        if (ver.Revision != 0)
          versionText += "." + ver.Revision;
        if (productInfo.BuildType == BuildType.Alpha)
          buildTypeText = GlossaryRes.Alpha;
        else if (productInfo.BuildType == BuildType.Beta)
          buildTypeText = GlossaryRes.Beta;

        // Two 16-bit counts are packed in one int: for 0x001E000A the low half 10 is format
        // argument 0 and the high half 30 is argument 1; zero means no trial line.
        int ti = productInfo.Trial;
        if (ti != 0)
          trialText = String.Format(SR.TrialDays, ti & 0xFFFF, (ti >> 16) & 0xFFFF);

        continueText = "<press any key to continue>";
        // After this first showing, and on every later Show call, the form is repainted at once
        // through Control.Update.
        instance.Show();
      }
      ((Control)instance).Update();
    }

    /// <summary>
    /// Brings the form forward and paints pending invalid areas immediately; the cast is needed
    /// because this static method hides Control.Update.
    /// </summary>
    public static void Update()
    {
      if (instance != null)
      {
        instance.BringToFront();
        ((Control)instance).Update();
      }
    }

    public static void Hide()
    {
      if (instance != null)
      {
        // Cleared first so that an EnterModalLoop lower on the stack leaves its loop once the
        // dispatched call that reached Hide returns.
        waitingForKey = false;
        instance.Close();
        // Disposing the form also disposes the splash image through Dispose(bool), so the next
        // Show loads it again.
        instance.Dispose();
        instance = null;
        boldFont.Dispose();
        boldFont = null;
      }
    }

    public static void EnterModalLoop()
    {
      if (instance != null)
      {
        Update();

        // The arrow cursor and taskbar button are shown only while input is expected; the wait
        // cursor is restored after the loop.
        instance.pictureBox.Cursor = Cursors.Arrow;
        instance.ShowInTaskbar = true;
        // Mono does not give the focus back to the recreated window; keys would go nowhere.
        instance.Focus();

        NativeMethods.Message msg;
        // PeekMessage with no removal flag only tests the queue and the loop sleeps 5 ms when it
        // is empty; the message is then removed with the wide or ANSI GetMessage that matches its
        // target window.
        for (waitingForKey = true; waitingForKey; )
        {
          msg = new NativeMethods.Message();
          if (!UnsafeNativeMethods.PeekMessage(ref msg, 0, 0, 0, 0))
            Thread.Sleep(5);
          else
          {
            bool Unicode = msg.hwnd != IntPtr.Zero && UnsafeNativeMethods.IsWindowUnicode(msg.hwnd);

            if (Unicode)
            {
              // GetMessage returns false for WM_QUIT; the loop then simply peeks again.
              if (!UnsafeNativeMethods.GetMessageW(ref msg, 0, 0, 0))
                continue;
            }
            else
            {
              if (!UnsafeNativeMethods.GetMessageA(ref msg, 0, 0, 0))
                continue;
            }

            // TranslateMessage queues a WM_CHAR for a key press, so a keystroke ends the loop on a
            // later pass while the key-down itself is still dispatched.
            UnsafeNativeMethods.TranslateMessage(ref msg);

            // WM_CHAR or WM_LBUTTONUP
            if (msg.message == 0x0102 || msg.message == 0x0202)
              break;

            // Every other message, paints included, is dispatched so the splash and the thread's
            // other windows keep responding.
            if (Unicode)
              UnsafeNativeMethods.DispatchMessageW(ref msg);
            else
              UnsafeNativeMethods.DispatchMessageA(ref msg);
          }
        }

        // A dispatched handler may have called Hide during the loop, leaving no form to restore.
        if (instance == null)
          return;
        instance.pictureBox.Cursor = Cursors.WaitCursor;
        waitingForKey = false;
        Update();
        // Repaints now that waitingForKey is false, which removes the prompt.
        instance.Refresh();
      }
    }

    #endregion


    #region Constructors

    private System.ComponentModel.Container components = null;

    private SplashForm()
    {
      InitializeComponent();
      // The picture box autosizes to the shared image, and OnLoad then sizes the form to match it.
      pictureBox.Image = splashImage;
      pictureBox.Location = new Point(0, 0);
    }
    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (pictureBox.Image != null)
          pictureBox.Image.Dispose();
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion


    #region Properties

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams ret = base.CreateParams;
        // Clearing the WS_BORDER style bit removes the thin window frame when the window is
        // created.
        ret.Style &= ~0x00800000; // WS_BORDER
        return ret;
      }
    }
    #endregion

    #region Other

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Centers on the primary screen's working area: for a 1920x1040 area and a 500x300 image,
      // Left is 710 and Top 370.
      Size = pictureBox.Size;
      Size scrsize = Screen.PrimaryScreen.WorkingArea.Size;
      Left = (scrsize.Width - Width) / 2;
      Top = (scrsize.Height - Height) / 2;
    }

    #endregion

    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // pictureBox
      // 
      this.pictureBox.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox.TabIndex = 0;
      this.pictureBox.TabStop = false;
      this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint);
      // 
      // SplashForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.pictureBox});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "SplashForm";
      this.ControlBox = false;
      this.Cursor = System.Windows.Forms.Cursors.Arrow;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "";
      this.ResumeLayout(false);
    }

    #endregion

    #region Paint

    /// <summary>
    /// Caption, version and trial are right-aligned 20 pixels from the form edge at rows 100, 120
    /// and 140; for a 500-pixel form and an 80-pixel string X is 400. The prompt is centered 18
    /// pixels above the image bottom, and the build type sits at the top-left corner.
    /// </summary>
    private void CalculatePositions(Graphics graphics)
    {
      if (positionsCalculated)
        return;

      if (!string.IsNullOrEmpty(captionText))
      {
        SizeF s = graphics.MeasureString(captionText, largeBoldFont);
        captionPos = new PointF(instance.Width - s.Width - 20, 100);
      }

      if (!string.IsNullOrEmpty(versionText))
      {
        SizeF v = graphics.MeasureString(versionText, textFont);
        versionPos = new PointF(instance.Width - v.Width - 20, 120);
      }
      buildTypePos = new PointF(8, 8);

      if (!string.IsNullOrEmpty(trialText))
      {
        SizeF s = graphics.MeasureString(trialText, boldFont);
        trialPos = new PointF(instance.Width - s.Width - 20, 140);
      }

      if (!string.IsNullOrEmpty(continueText))
      {
        SizeF s = graphics.MeasureString(continueText, boldFont);
        continuePos = new PointF((instance.Width - s.Width) * 0.5f, splashImage.Height - 18);
      }

      positionsCalculated = true;
    }

    /// <summary>
    /// Draws only non-empty texts, each with its own font and brush, over the picture; the prompt
    /// appears only while waitingForKey is set.
    /// </summary>
    private void pictureBox_Paint(object sender, PaintEventArgs e)
    {
      CalculatePositions(e.Graphics);

      if (!string.IsNullOrEmpty(versionText))
        e.Graphics.DrawString(versionText, textFont, Brushes.Black, versionPos.X, versionPos.Y);
      if (!string.IsNullOrEmpty(captionText))
        e.Graphics.DrawString(captionText, largeBoldFont, Brushes.RoyalBlue, captionPos.X, captionPos.Y);
      if (!string.IsNullOrEmpty(buildTypeText))
        e.Graphics.DrawString(buildTypeText, boldFont, Brushes.Red, buildTypePos.X, buildTypePos.Y);
      if (!string.IsNullOrEmpty(trialText))
        e.Graphics.DrawString(trialText, boldFont, Brushes.Red, trialPos.X, trialPos.Y);
      if (waitingForKey && !string.IsNullOrEmpty(continueText))
        e.Graphics.DrawString(continueText, boldFont, Brushes.Brown, continuePos.X, continuePos.Y);
    }
    #endregion
  }
}
