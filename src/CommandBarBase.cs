/*
 * Holds the shared state of a command bar and the logic that places controls on the native
 * DevExpress bar. Controls live in ControlItems ordered by Position. Once the native item exists,
 * each new control gets a link inserted at an index counted over the controls already created.
 * Group separators are derived from which block of GroupSize positions a control falls in. Links
 * go either into live BarItemLinks or into LinksPersistInfo, depending on whether the main window
 * handle exists yet.
 */
using System;
using System.Collections;
using DevExpress.XtraBars;
using System.Collections.Generic;
using Devart.SytaTor;

internal abstract partial class CommandBarBase : IBarCommandBar
{
    /// <summary>
    /// Positions are bucketed by integer division by this size, and a change of bucket between
    /// neighbours starts a new group.
    /// </summary>
    protected const int GroupSize = 100;
    protected string CommandName;
    protected string DisplayCaption;
    protected CommandBarType BarType;

    protected Guid CommandId = Guid.Empty;
    protected Visibility CommandVisibility = Visibility.Undefined;
    protected BarControlList ControlItems = new BarControlList();
    protected BarManager OwnerManager = null;
    protected object NativeItemRef = null;

    public CommandBarBase(BarManager manager, CommandBarType type, string name, string displayName, Guid id)
    {
        OwnerManager = manager;
        BarType = type;
        CommandName = name;
        DisplayCaption = displayName;
        CommandId = id;
    }

    protected virtual bool Created
    {
        get { return (NativeItemRef != null); }
    }

    protected virtual void CreateControlItem(IBarCommandBarControl control)
    {
        // Nothing happens until the native item exists; CreateControls replays this step for every
        // control afterwards.
        if (this.Created && !control.IsCreated)
        {
            int position = ControlItems.IndexOfItem(control);
            // Neighbours come from the sorted list, whether or not they are created yet.
            IBarCommandBarControl previous = (IBarCommandBarControl)ControlItems[position - 1];
            IBarCommandBarControl next = (IBarCommandBarControl)ControlItems[position + 1];
            int insertIndex = GetInsertIndex(control, previous);

            InsertItemLink(control, insertIndex);
            UpdateGroupSeparators(control, previous, next);
            control.UpdateState(true);
        }
    }

    protected virtual void InsertItemLink(IBarCommandBarControl control, int insertIndex)
    {
        bool withLink = true;
        System.Windows.Forms.Control mainWindow = ServiceManager.GetService(typeof(IMainForm)) as System.Windows.Forms.Control;
        // A live link is inserted only once the main form's window handle exists; otherwise the
        // link is recorded as persist info. Both target collections come from overridable
        // properties that return null in this base class.
        withLink = mainWindow != null ? mainWindow.IsHandleCreated : false;
        if (withLink)
            control.BarItemLink = this.BarItemLinks.Insert(insertIndex, control.BarItem);
        else
        {
            control.LinkPersistInfo = new LinkPersistInfo(control.BarItem);
            this.LinksPersistInfo.Insert(insertIndex, control.LinkPersistInfo);
        }
    }

    protected virtual void ClearLinks()
    {
        // Runs back to front over every control, so each link is removed from whichever collection
        // holds it.
        for (int i = ControlItems.Count - 1; i >= 0; i--)
            RemoveControlLink((IBarCommandBarControl)ControlItems[i]);
    }

    protected virtual void RemoveControlLink(IBarCommandBarControl control)
    {
        if (control.BarItemLink != null)
        {
            this.BarItemLinks.Remove(control.BarItemLink);
            control.BarItemLink = null;
        }
        else if (control.LinkPersistInfo != null)
        {
            this.LinksPersistInfo.Remove(control.LinkPersistInfo);
            control.LinkPersistInfo = null;
        }
    }

    protected void RaisePopup()
    {
        if (Popup != null)
            Popup(this, EventArgs.Empty);
    }

    protected void AssignShortcuts()
    {
        // For each control with a command, the tables are searched in order and the first matching
        // entry wins. A control with no match gets a null shortcut.
        IList tables = CommandBarHostBase.GetShortcutTables();
        for (int i = 0; i < ControlItems.Count; i++)
        {
            IBarCommandBarControl control = (IBarCommandBarControl)ControlItems[i];
            ICommand command = control.Command;
            if (command == null)
                continue;

            IShortcutTableEntry tableEntry = null;
            int tableIndex = 0;
            while (tableIndex < tables.Count)
            {
                IShortcutTableEntry entry = ((IShortcutTable)tables[tableIndex]).FindEntry(command);
                if (entry != null)
                {
                    tableEntry = entry;
                    break;
                }
                tableIndex++;
            }
            control.Shortcut = tableEntry;
        }
    }


    private int GetInsertIndex(IBarCommandBarControl control, IBarCommandBarControl previous)
    {
        // Counts the created controls that sit before the new one. Example: created controls at
        // positions 100 and 300, new control at 200, previous at 100. The control at 100 is
        // counted and 300 stops the loop, so the index is 1. The new control is not yet created
        // and is skipped. Previous is counted even if its position is not lower. With no previous,
        // the index is 0.
        int insertIndex = 0;
        if (previous != null)
        {
            for (int i = 0; i < ControlItems.Count; i++)
            {
                IBarCommandBarControl ctrl = (IBarCommandBarControl)ControlItems[i];
                if (ctrl.IsCreated)
                {
                    if (ctrl.Position >= control.Position && ctrl != previous)
                        break;
                    insertIndex++;
                }
            }
        }
        return insertIndex;
    }



    protected void UpdateGroupSeparators(IBarCommandBarControl control, IBarCommandBarControl previous, IBarCommandBarControl next)
    {
        if (control == null)
            return;

        // Example: previous at 150 and control at 210 fall in buckets 1 and 2, so the control
        // begins a group. At 110 and 150 both fall in bucket 1, so it does not. A control with no
        // previous never begins a group.
        control.SetBeginGroup(previous != null && control.Position / GroupSize != previous.Position / GroupSize);
        if (next != null)
            next.SetBeginGroup(control.Position / GroupSize != next.Position / GroupSize);
    }

}
