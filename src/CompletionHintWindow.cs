/*
 * Shows quick-info and parameter-info hint popups for the SQL editor and places them on screen.
 * DoShow registers the window with CompletionWindowHooks and Close unregisters it, so showing and
 * closing come in pairs. For these two provider kinds DoShow first calls UpdateHint and shows at
 * the location it computes, ignoring the caller's point. Quick info is placed against the start
 * and end of its text range, and parameter info just below the caret line. The IBarObject members
 * declare the window a bar object and refuse every close request from the bar manager, so only
 * Close hides it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using Devart.SytaTor;
using VelneNo.Editor;
using VelneNo.Syntax;

internal class CompletionHintWindow : CodeCompletionHint, IBarObject
{
    public CompletionHintWindow(SyntaxEdit owner)
        : base(owner)
    {
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams createParams = base.CreateParams;
            // Clears every extended window style inherited from the base parameters.
            createParams.ExStyle = 0;
            return createParams;
        }
    }

    protected override Control CreatePopupControl()
    {
        Control control = new HintPopupControl(this);
        // Wheel events on the popup go to DoMouseWheel.
        control.MouseWheel += DoMouseWheel;
        return control;
    }

    public override void Close(bool accept, bool setFocus)
    {
        // A hidden window is left alone, so the hooks are unregistered only while the window is
        // visible.
        if (!Visible)
        {
            return;
        }
        CompletionWindowHooks.Unregister(this);
        base.Close(accept, setFocus);
    }

    protected override void DoHide()
    {
        base.DoHide();
        // DoShow reads this flag later: a QuickInfo hint shown again after a hide gets a disabled
        // popup control.
        CompletionFlags |= CodeCompletionFlags.CloseOnMouseLeave;
    }

    protected override void DoShow(Point position)
    {
        CompletionWindowHooks.Register(this);
        PopupControl.Enabled = !(Provider is QuickInfo) || (CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) == 0;
        bool flag = Provider is IParameterInfo;
        if (flag || Provider is QuickInfoProvider)
        {
            // The position passed in is replaced by the location UpdateHint computes.
            UpdateHint();
            position = Location;
        }
        if (flag)
        {
            CompletionFlags &= ~CodeCompletionFlags.ArrowFocus;
        }
        base.DoShow(position);
        // When a completion list had focus, its PrevFocused becomes this hint, which makes the
        // list recheck its own position, and this hint then records the editor as its previous
        // focus.
        if (flag && prevFocused is ICodeCompletionBox)
        {
            (prevFocused as CodeCompletionWindow).PrevFocused = this;
            prevFocused = OwnerControl;
        }
    }

    protected override void UpdateHint()
    {
        base.UpdateHint();
        if (Provider is QuickInfoProvider)
        {
            SqlSyntaxEdit syntaxEdit = GetSyntaxEdit() as SqlSyntaxEdit;
            Point endPos = EndPos;
            int x = (endPos.X < 0) ? StartPos.X : EndPos.X;
            Point rangeEnd = new Point(x, (EndPos.Y >= 0) ? EndPos.Y : syntaxEdit.Position.Y);
            syntaxEdit.GetHintScreenLocation(StartPos, rangeEnd, true, out var location);
            Location = location;
            return;
        }
        if (Provider is IParameterInfo)
        {
            Point displayPos = DisplayPos;
            Point rangeEnd = new Point(Math.Max(displayPos.X, DisplayPos.X), DisplayPos.Y);
            SqlSyntaxEdit syntaxEdit = GetSyntaxEdit() as SqlSyntaxEdit;
            syntaxEdit.GetHintScreenLocation(DisplayPos, rangeEnd, true, out var location);
            Point caretDisplay = syntaxEdit.DisplayLines.PointToDisplayPoint(syntaxEdit.Position);
            Point caretScreen = syntaxEdit.DisplayToScreen(caretDisplay.X, caretDisplay.Y);
            // The hint keeps the X from GetHintScreenLocation, while Y becomes the caret's screen
            // row plus the editor's client top on screen plus one font height, one line below the
            // caret.
            caretScreen.Y += syntaxEdit.PointToScreen(syntaxEdit.ClientRect.Location).Y + syntaxEdit.Painter.FontHeight;
            location = new Point(location.X, caretScreen.Y);
            EnsureVisible(ref location);
            Location = location;
        }
    }

    protected override bool NeedToClose()
    {
        if (Provider is IParameterInfo)
        {
            // Parameter hints close only when the position is no longer valid and skip the base
            // rules.
            return !IsPositionValid();
        }
        return base.NeedToClose();
    }

    protected override void WndProc(ref Message m)
    {
        // Message 28 with a zero WParam hides the window before the base handling runs.
        if (m.Msg == 28 && m.WParam == IntPtr.Zero)
        {
            DoHide();
        }
        base.WndProc(ref m);
    }

    #region IBarObject

    public bool IsBarObject => true;

    /// <summary>
    /// Null when the global entry is missing or is not a BarManager.
    /// </summary>
    public BarManager Manager => ServiceManager.Globals["BarManager"] as BarManager;

    public BarMenuCloseType ShouldCloseMenuOnClick(MouseInfoArgs e)
    {
        // None and false here keep bar-manager clicks and focus changes from closing the window.
        return BarMenuCloseType.None;
    }

    public bool ShouldCloseOnLostFocus(Control newFocus)
    {
        return false;
    }

    public bool ShouldCloseOnOuterClick(MouseInfoArgs e)
    {
        return false;
    }

    #endregion
}
