/*
 * Declares what concrete bars supply: the control factory behind AddControl, native item
 * construction behind NativeItem, and visibility.
 */
using DevExpress.XtraBars;
using Devart.SytaTor.Utils;
using Devart.SytaTor;

internal abstract partial class CommandBarBase
{
    protected abstract IBarCommandBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position);

    protected abstract void CreateNativeItem();

    public abstract bool Visible
    {
        get;
        set;
    }
}
