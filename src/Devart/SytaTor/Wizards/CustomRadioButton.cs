/*
 * Radio button that, when auto-sized, lets scaling move it but leaves its size to auto-sizing.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Devart.SytaTor.Wizards
{
  public class CustomRadioButton : System.Windows.Forms.RadioButton
  {
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, this.AutoSize ? BoundsSpecified.Location : specified);
    }
  }
}
