/*
 * Shows the editor's completion list unsorted, accepts on Tab, and decides which item is
 * preselected and whether Enter also reaches the editor. Key previews mark a plain Space, so the
 * next Close takes its accept decision from the "CommittedBySpace" option. On Enter, Close records
 * the accepted index, and ProcessEnter uses it to decide whether to resend the key to the editor.
 * FindMember selects the best match and records exactMatch, which CloseIfExactMatch relies on.
 * When it is positioned, the list moves off a visible parameter hint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.Common;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using Devart.SytaTor;
using VelneNo.Editor;
using VelneNo.Syntax;

internal class ListCompletionBox : CodeCompletionBox, IBarObject
{
    /// <summary>
    /// Set by a plain Space key-down; read and cleared by Close.
    /// </summary>
    private bool spaceTyped;
    /// <summary>
    /// Written by the provider's FindMember; read by CloseIfExactMatch.
    /// </summary>
    private bool exactMatch;
    /// <summary>
    /// Set by DoHide and cleared by DoShow; while set FindMember returns false without searching.
    /// </summary>
    private bool hidden;
    /// <summary>
    /// Blocks re-entry into Close while base.Close runs.
    /// </summary>
    private bool closing;
    /// <summary>
    /// Item accepted by the last Close, -1 when none; ProcessEnter resets it before the base key
    /// handling and reads it afterwards.
    /// </summary>
    private int acceptedIndex = -1;

    public ListCompletionBox(SyntaxEdit owner)
        : base(owner)
    {
        Sorted = false;
        CompletionFlags |= CodeCompletionFlags.AcceptOnTab;
    }

    public override Control PrevFocused
    {
        get => base.PrevFocused;
        set
        {
            base.PrevFocused = value;
            // Becoming the previous focus of a hint rechecks the position, so EnsureVisible can
            // move the list off a parameter hint.
            if (value is ICodeCompletionHint)
            {
                Point location = Location;
                EnsureVisible(ref location);
                Location = location;
            }
        }
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams createParams = base.CreateParams;
            // Replaces the whole style with one fixed value rather than adding to the base style.
            createParams.Style = 262144;
            return createParams;
        }
    }

    public override void Close(bool accept, bool setFocus)
    {
        if (!Visible || closing)
        {
            return;
        }
        closing = true;
        CompletionWindowHooks.Unregister(this);
        if (spaceTyped)
        {
            // After a Space, the option decides acceptance whatever the caller asked.
            accept = (bool)ServiceManager.Options.GetValue("Language", "CommittedBySpace");
            spaceTyped = false;
        }
        if (accept)
        {
            // Read before base.Close, while the selection still exists; non-list providers record
            // -1.
            acceptedIndex = Visible && Provider is ICodeCompletionList ? GetSelectedIndex() : -1;
        }
        // Focus is always restored, and the selection is reset to the first row for the next
        // showing.
        base.Close(accept, setFocus: true);
        ListBox.SelectedIndex = 0;
        closing = false;
    }

    public void CloseIfExactMatch()
    {
        if (FindMember() && exactMatch)
        {
            Close(accept: true, setFocus: true);
        }
    }

    protected override void DoHide()
    {
        base.DoHide();
        hidden = true;
    }

    protected override bool ProcessKeyPreview(ref Message m)
    {
        // The key code is the low 16 bits of WParam.
        Keys key = (Keys)(m.WParam.ToInt32() & 65535);
        if (m.Msg == 256 || m.Msg == 260)
        {
            // Every key-down clears the flag, so only a Space on the keystroke that closes the
            // list counts.
            spaceTyped = false;
            if (key == Keys.Return)
            {
                return ProcessEnter(ref m);
            }
            if (Control.ModifierKeys == Keys.None && key == Keys.Space)
            {
                spaceTyped = true;
            }
        }
        else if (m.Msg == 257 && key == Keys.Delete)
        {
            ICodeCompletionList completionList = Provider as ICodeCompletionList;
            if (completionList != null)
            {
                // When Delete is released, the search runs again and the selection is cleared
                // unless the provider uses MaxMatch.
                PerformSearch();
                if (!completionList.MaxMatch)
                {
                    ListBox.SelectedIndex = -1;
                }
            }
        }
        bool result = base.ProcessKeyPreview(ref m);
        return result;
    }

    protected override void DoShow(Point position)
    {
        CompletionWindowHooks.Register(this);
        hidden = false;
        base.DoShow(position);
        if (Provider is ICodeCompletionList)
        {
            // Without MaxMatch, no item is preselected.
            ListBox.SelectedIndex = (Provider as ICodeCompletionList).MaxMatch ? ListBox.SelectedIndex : -1;
        }
    }

    protected override bool FindMember()
    {
        if (hidden)
        {
            return false;
        }
        exactMatch = false;
        if (!(Provider is ICodeCompletionList))
        {
            return base.FindMember();
        }
        ICodeCompletionList codeCompletionList = Provider as ICodeCompletionList;
        string editText = GetEditText();
        // For example, if the provider returns 3 and MaxMatch is on, row 3 is selected. With
        // MaxMatch off the row becomes -1, while exactMatch can still be true and let
        // CloseIfExactMatch accept.
        int num = codeCompletionList.FindMember(editText, ref exactMatch);
        ListBox.SelectedIndex = ((num < 0) ? (-1) : num);
        if (!codeCompletionList.MaxMatch)
        {
            ListBox.SelectedIndex = -1;
        }
        return true;
    }

    protected override CodeCompletionEdit CreateCompletionEdit()
    {
        return new WideCompletionEdit(GetSyntaxEdit(), this);
    }

    protected override void EnsureVisible(ref Point position)
    {
        SyntaxEdit syntaxEdit = OwnerControl as SyntaxEdit;
        Rectangle bounds = new Rectangle(position, Bounds.Size);
        Rectangle bounds2 = Screen.GetBounds(position);
        // If the list would overlap a visible parameter hint, it is first moved above StartPos.
        // Only when that spot lies above the top of the screen is it placed one pixel below the
        // hint instead.
        bool flag = syntaxEdit.CodeCompletionHint.Visible && syntaxEdit.CodeCompletionHint.Provider is IParameterInfo && bounds.IntersectsWith(syntaxEdit.CodeCompletionHint.Bounds);
        if (flag)
        {
            position = syntaxEdit.PointToScreen(syntaxEdit.TextToScreen(StartPos));
            position.Y -= bounds.Height;
            flag = bounds2.Top > position.Y;
        }
        if (flag)
        {
            position.Y = syntaxEdit.CodeCompletionHint.Bounds.Bottom + 1;
        }
        base.EnsureVisible(ref position);
    }

    protected override void SetProvider(ICodeCompletionProvider provider)
    {
        base.SetProvider(provider);
        if (provider != null)
        {
            // Shows at most 10 rows, so a provider with 4 items shows 4 and one with 25 shows 10.
            DropDownCount = Math.Min(10, ((System.Collections.ICollection)provider).Count);
        }
    }

    private bool ProcessEnter(ref Message m)
    {
        acceptedIndex = -1;
        bool result = base.ProcessKeyPreview(ref m);
        if (Provider is ICodeCompletionList)
        {
            // Enter is resent to the editor when nothing was accepted, or when the accepted item
            // is a full match and "BreakAfterCommit" is on, so the key still breaks the line.
            if (acceptedIndex < 0 || ((Provider as ICodeCompletionList).GetFullMatch(acceptedIndex) && (bool)ServiceManager.Options.GetValue("Language", "BreakAfterCommit")))
            {
                UnsafeNativeMethods.SendMessage(OwnerControl.Handle, m.Msg, (uint)(int)m.WParam, (uint)(int)m.LParam);
            }
        }
        return result;
    }

    #region IBarObject

    public bool IsBarObject => true;

    public BarManager Manager => ServiceManager.Globals["BarManager"] as BarManager;

    public BarMenuCloseType ShouldCloseMenuOnClick(MouseInfoArgs e)
    {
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
