/*
 * Exposes the bar's public surface. Read-only properties map onto the protected fields set in the
 * constructor. The add, remove and delete operations keep three things in step: the sorted
 * ControlItems list, the native item links, and each command's own list of controls. AddControl,
 * RemoveControl and Delete cast commands to CommandBase, so any command used with them must derive
 * from it or the cast throws.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor;

internal abstract partial class CommandBarBase
{
    #region IBarItem Members

    public virtual string Name
    {
        get { return this.CommandName; }
    }

    public virtual string DisplayName
    {
        get { return this.DisplayCaption; }
    }

    #endregion

    #region IToolBar Members

    public virtual Guid Id
    {
        get { return this.CommandId; }
    }

    public virtual string ParentName
    {
        // Bars built on this base report no parent; subclasses may override this.
        get { return null; }
    }

    public virtual CommandBarType Type
    {
        get { return this.BarType; }
    }

    public virtual Visibility Visibility
    {
        get { return this.CommandVisibility; }
        set { this.CommandVisibility = value; }
    }

    public virtual ICommandBarControlCollection Controls 
    {
        get { return this.ControlItems;}
    }

    public virtual ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
    {
        // If the subclass factory returns null, nothing is added and null is returned.
        IBarCommandBarControl ctrl = this.CreateBarControl(command, type, position);
        if (ctrl != null)
        {
            // The control has to be in the sorted list before CreateControlItem runs, because that
            // method looks up the control's index to find its neighbours.
            ControlItems.InsertSorted(ctrl);
            this.CreateControlItem(ctrl);
            if (command != null)
                ((CommandBase)command).AddControl(ctrl);
        }
        return ctrl;
    }

    public virtual void RemoveControl(ICommandBarControl control)
    {
        if (control == null)
            throw new ArgumentException("Control cannot be null.");
        if (control.ParentBar != this)
            throw new ArgumentException("Specified control does not belong to the current command bar.");

        IBarCommandBarControl ctrl = (IBarCommandBarControl)control;
        // The link is detached while the control is still in the list. After removal, the item now
        // at pos is checked against its new neighbours so its group separator is recomputed.
        this.RemoveControlLink(ctrl);

        var pos = this.ControlItems.IndexOfItem(control);
        this.ControlItems.RemoveItem(control);
        if (control.Command != null)
            ((CommandBase)control.Command).RemoveControl(control);
        this.UpdateGroupSeparators((IBarCommandBarControl)ControlItems[pos], (IBarCommandBarControl)ControlItems[pos - 1], (IBarCommandBarControl)ControlItems[pos + 1]);
    }

    public virtual void Delete()
    {
        // Visible is abstract, so hiding is carried out by the concrete bar before its controls
        // and links are torn down.
        this.Visible = false;

        foreach (ICommandBarControl ctrl in ControlItems)
        {
            if (ctrl.Command != null)
                ((CommandBase)ctrl.Command).RemoveControl(ctrl);
        }

        this.ClearLinks();
        ControlItems.Clear();

        // The bar removes itself from the global bar list only if it is registered there.
        var tbl = (System.Collections.IList)ServiceManager.CommandBars;
        if (tbl.Contains(this))
            tbl.Remove(this);
    }

    public event EventHandler Popup;

    #endregion
}
