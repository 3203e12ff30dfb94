using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

/// <summary>
/// Check-edit repository item that carries the DdlOptionsControl it is used with.
/// </summary>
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
}
