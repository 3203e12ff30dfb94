/*
 * Bridges the bar to the DevExpress bar manager and to the command service. Controls are turned
 * into native links, refreshed from their commands' status, and clicks are routed to the command
 * service.
 */
using System;
using DevExpress.XtraBars;
using Devart.SytaTor;

internal abstract partial class CommandBarBase
{
    public virtual BarManager BarManager
    {
        get { return this.OwnerManager; }
    }

    public virtual LinksInfo LinksPersistInfo
    {
        get { return null; }
    }

    public virtual BarItemLinkCollection BarItemLinks
    {
        get { return null; }
    }

    public virtual object NativeItem
    {
        get
        {
            // The native item is built lazily on first access. Created in the main part reads the
            // same field.
            if (this.NativeItemRef == null)
                this.CreateNativeItem();
            return this.NativeItemRef;
        }
    }

    public virtual void CreateControls()
    {
        for (int i = 0; i < this.ControlItems.Count; i++)
            this.CreateControlItem((IBarCommandBarControl)this.ControlItems[i]);
    }

    public virtual void UpdateControls()
    {
        // Walks from the end. Controls whose native part is not yet created are skipped, while
        // list entries that are not IBarCommandBarControl still get their command status
        // refreshed.
        for (int i = this.ControlItems.Count - 1; i >= 0; i--)
        {
            IBarCommandBarControl ctrl = this.ControlItems[i] as IBarCommandBarControl;
            if (ctrl != null && !ctrl.IsCreated)
                continue;

            this.UpdateCommand(this.ControlItems[i]);
            if (ctrl != null)
                ctrl.UpdateState(false);
        }
    }

    public virtual CommandStatus UpdateCommand(ICommandBarControl control)
    {
        // Controls without a command report Unsupported instead of reaching the command service.
        if (control.Command == null)
            return CommandStatus.Unsupported;
        else
        {
            return ServiceManager.Commands.UpdateCommand(control.Command, null) ;
        }
    }

    public virtual CommandStatus InvokeCommand(ICommandBarControl control)
    {
        if (control.Command == null)
            return CommandStatus.Unsupported;
        else
        {
            return ServiceManager.Commands.InvokeCommand(control.Command, null);
        }
    }

    public virtual void OnItemClicked(IBarCommandBarControl control)
    {
        // Listeners see the click first, then the command runs, its status is queried again, and
        // the control redraws from that status.
        if (ItemClicked != null)
            ItemClicked(control, EventArgs.Empty);
        this.InvokeCommand(control);
        this.UpdateCommand(control);
        control.UpdateState(false);
    }

    public event EventHandler ItemClicked;

    public virtual void OnBeforePopup(ref bool cancelPopup)
    {
    }
}
