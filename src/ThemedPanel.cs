using System.Windows.Forms;

sealed class ThemedPanel : Panel
{
  protected override void WndProc(ref Message m)
  {
    // Messages the start page handles are consumed; all others go to Panel.
    if (StartPageControl.HandlePanelMessage(this, ref m))
    {
      return;      
    }
    base.WndProc(ref m);
  }

  protected override void OnPaintBackground(PaintEventArgs e)
  {
    // Mono sends no WM_ERASEBKGND; the paint's DC goes to the same handler.
    System.IntPtr hdc = e.Graphics.GetHdc();
    Message m = Message.Create(Handle, 20, hdc, System.IntPtr.Zero);
    StartPageControl.HandlePanelMessage(this, ref m);
    e.Graphics.ReleaseHdc(hdc);
  }
}
