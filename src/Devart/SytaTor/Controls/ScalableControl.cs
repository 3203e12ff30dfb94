/*
 * Scales a user control and its children by font, letting subclasses re-lay out their children in
 * AdjustControls. ScaleControl scales once: the first pass runs AdjustControls and sets scaling,
 * and any later pass turns off ScaleChildren. PerformFontScaling sets AutoScaleMode to Font and
 * then back to Inherit, and returns at once after scaling.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Controls
{
  public class ScalableControl : UserControl
  {
    private bool scaling;
    private bool lockScalingCalculations;
    private bool scaleControls = true;

    public ScalableControl()
    {
      Font = WinUtils.FontTahoma;
      AutoScaleDimensions = new SizeF(6f, 13f);
    }

    public bool ScaleControls
    {
      get { return scaleControls; }
      set { scaleControls = value; }
    }

    public void PerformFontScaling()
    {
      if(scaling)
        return;
      // Each BaseEdit child's Properties stay between BeginInit and EndInit while the scale mode
      // changes.
      foreach(Control control in Controls)
      {
        var baseEdit = control as BaseEdit;
        if(baseEdit != null)
          ((ISupportInitialize)baseEdit.Properties).BeginInit();
      }
      SuspendLayout();
      AutoScaleMode = AutoScaleMode.Font;
      ResumeLayout(false);
      foreach(Control control in Controls)
      {
        var baseEdit = control as BaseEdit;
        if(baseEdit != null)
          ((ISupportInitialize)baseEdit.Properties).EndInit();
      }
      AutoScaleMode = AutoScaleMode.Inherit;
    }

    protected override bool ScaleChildren
    {
      get { return scaleControls; }
    }

    protected virtual void AdjustControls()
    {
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      // Mono scales the children after this call even when it returns early, so a later pass
      // turns their scaling off as well.
      if(scaling)
      {
        scaleControls = false;
        return;
      }
      AdjustControls();
      // Makes the next SetBoundsCore skip AdjustControls, which already ran before this scaling.
      lockScalingCalculations = true;
      base.ScaleControl(factor, specified);
      scaling = true;
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if(!lockScalingCalculations)
        AdjustControls();
      // The lock covers one SetBoundsCore call only; later bounds changes run AdjustControls
      // again.
      lockScalingCalculations = false;
    }
  }
}
