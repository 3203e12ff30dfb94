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
}
