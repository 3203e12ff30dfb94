using DevExpress.XtraBars;
using Devart.SytaTor.Utils;
using Devart.SytaTor;
using Devart.XBars;
using Devart.SytaTor.Properties;

internal abstract partial class CommandBarBase
{
    /// <summary>
    /// May return null, and AddControl then adds nothing.
    /// </summary>
    protected abstract IBarCommandBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position);

    public abstract bool Visible
    {
        get;
        set;
    }
}
