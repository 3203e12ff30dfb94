/*
 * A check-box repository item for grid cells that can draw its box greyed out. When Enabled is
 * false, CreatePainter returns the nested painter, which draws a disabled checked or unchecked box
 * with the Windows visual-style renderer, centred in the cell. Otherwise the base painter is used.
 * The item also carries a settable DdlOptionsControl reference.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal class CheckEditItem : RepositoryItemCheckEdit
{
    private Devart.SytaTor.DdlOptionsControl optionsControl;

    public CheckEditItem()
    {
    }

    public override BaseEditViewInfo CreateViewInfo()
    {
        CheckEditViewInfo viewInfo = new CheckEditViewInfo(this);
        return viewInfo;
    }

    public Devart.SytaTor.DdlOptionsControl OptionsControl
    {
        get { return optionsControl; }
        set { optionsControl = value; }
    }

    private bool enabled = true;

    /// <summary>
    /// Cleared while the cell of a disabled option is painted, so its check box shows disabled.
    /// </summary>
    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public override BaseEditPainter CreatePainter()
    {
        // Enabled is read each time a painter is created, not while that painter draws.
        return enabled ? base.CreatePainter() : new DisabledCheckPainter();
    }

    private class DisabledCheckPainter : CheckEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            BaseCheckEditViewInfo vi = (BaseCheckEditViewInfo)info.ViewInfo;
            // Each offset is half the spare room beside a 13-pixel box, using integer division;
            // bounds 40 wide at X 5 put the box at X 18.
            CheckBoxRenderer.DrawCheckBox(info.Graphics, new System.Drawing.Point(vi.Bounds.X + (vi.Bounds.Width - 13) / 2, vi.Bounds.Y + (vi.Bounds.Height - 13) / 2),
                vi.Checked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled);
        }
    }
}
