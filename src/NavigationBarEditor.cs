/*
 * Extends the text editor with SQL editing commands, breakpoint toggling and an optional
 * navigation bar of two image combo boxes. One combo lists objects (provider kind 0) and the other
 * lists members (kind 1). The bar is built lazily when ShowNavigationBar is first set to true and
 * takes its provider from the current Source, which must be set first. Caret moves restart a 300
 * ms timer whose tick resynchronises both combos with the caret, while choosing a combo entry
 * navigates the document to that declaration. Two flags keep these two directions from triggering
 * each other.
 */
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class NavigationBarEditor : TextEditorControl
{
    /// <summary>
    /// While false, UpdateCodeNavigator skips navigation; SetObjectText clears it while it sets the
    /// combos' selections from code.
    /// </summary>
    private bool _codeNavigationBeginUpdate;
    /// <summary>
    /// Cleared during navigation so the caret move it causes does not restart the timer and resync
    /// the combos in the middle of the jump.
    /// </summary>
    private bool _codeNavigationEnabled;
    private ICodeNavigationBarProvider _codeNavigationProvider;
    private ImageComboBoxEdit _cboMember;
    private ImageComboBoxEdit _cboObject;
    private System.Windows.Forms.Panel _pnlCombo;
    /// <summary>
    /// Single-shot debounce: OnCaretPosChanged restarts it on every caret move and the tick stops
    /// it, so a burst of moves yields one resync 300 ms after the last.
    /// </summary>
    private System.Windows.Forms.Timer _timer;

    public NavigationBarEditor() : this(false)
    {
    }

    public NavigationBarEditor(bool inplace) : base(inplace)
    {
        this._codeNavigationBeginUpdate = true;
        this._codeNavigationEnabled = true;
        // In-place editors get no debugger or navigation-bar commands; the language commands below
        // are registered for every instance and share QuickInfoCmd_QueryStatus, which always
        // enables them.
        if (!inplace)
        {
            base.RegisterCommandHandlers("ToggleBreakpoint", "Debugger", new CommandHandler(ToggleBreakpointCmd_Execute), new CommandHandler(ToggleBreakpointCmd_QueryStatus));
            base.RegisterCommandHandlers("InsertBreakpoint", "Debugger", new CommandHandler(this.InsertBreakpointCmd_Execute), new CommandHandler(this.InsertBreakpointCmd_QueryStatus));
            base.RegisterCommandHandlers("MoveToNavigationBar", "TextEditor", new CommandHandler(this.MoveToNavigationBarCmd_Execute), new CommandHandler(this.MoveToNavigationBarCmd_QueryStatus));
        }
        base.RegisterCommandHandlers("QuickInfo", "Language", new CommandHandler(this.QuickInfoCmd_Execute), new CommandHandler(this.QuickInfoCmd_QueryStatus));
        base.RegisterCommandHandlers("ListMembers", "Language", new CommandHandler(this.ListMembersCmd_Execute), new CommandHandler(this.QuickInfoCmd_QueryStatus));
        base.RegisterCommandHandlers("ParameterInfo", "Language", new CommandHandler(this.ParameterInfoCmd_Execute), new CommandHandler(this.QuickInfoCmd_QueryStatus));
        base.RegisterCommandHandlers("CompleteWord", "Language", new CommandHandler(this.CompleteWordCmd_Execute), new CommandHandler(this.QuickInfoCmd_QueryStatus));
        base.RegisterCommandHandlers("CommentCode", "Language", new CommandHandler(this.CommentCodeCmd_Execute), new CommandHandler(this.QuickInfoCmd_QueryStatus));
        base.RegisterCommandHandlers("UncommentCode", "Language", new CommandHandler(this.UncommentCodeCmd_Execute), new CommandHandler(this.QuickInfoCmd_QueryStatus));
    }

    private void NavigationCombo_CloseUp(object sender, CloseUpEventArgs e)
    {
        IDeclaration item = null;
        // Only a normal close commits a choice; any other close mode passes a null item, so only
        // the focus step in UpdateCodeNavigator runs.
        if (e.CloseMode == PopupCloseMode.Normal)
        {
            ImageComboBoxItem value = e.Value as ImageComboBoxItem;
            if (value != null)
            {
                item = (IDeclaration)value.Value;
            }
        }
        this.UpdateCodeNavigator((ComboBoxEdit)sender, item, true);
    }

    private void NavigationCombo_KeyDown(object sender, KeyEventArgs e)
    {
        ImageComboBoxEdit edit = (ImageComboBoxEdit)sender;
        // Nothing is done while the popup is open; with it closed, Down opens the list.
        if (!edit.IsPopupOpen)
        {
            if (e.KeyCode == Keys.Down)
            {
                edit.ShowPopup();
            }
            else if (((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Tab)) && (e.Modifiers == Keys.None))
            {
                IDeclaration item = null;
                if (edit.SelectedIndex >= 0)
                {
                    item = (IDeclaration)edit.Properties.Items[edit.SelectedIndex].Value;
                }
                // Return always hands focus to the editor; Tab does so only from the member combo,
                // so Tab on the object combo commits the object without leaving the bar.
                this.UpdateCodeNavigator(edit, item, (e.KeyCode == Keys.Return) || (edit == this._cboMember));
            }
        }
    }

    private void UpdateCodeNavigator(ComboBoxEdit box, IDeclaration item, bool focusEditor)
    {
        if (item != null)
        {
            if (this._codeNavigationBeginUpdate)
            {
                // Navigate moves the caret with navigation disabled, so that move does not restart
                // the timer; Synchronize is called directly so the provider reflects the new
                // position before the flag is restored.
                this._codeNavigationEnabled = false;
                item.Scope.RootScope.Navigate(item);
                this._codeNavigationProvider.Synchronize(base.CaretPosition);
                this._codeNavigationEnabled = true;
            }
            // Picking an object refills the member combo with the provider's kind-1 items for the
            // position just synchronised.
            if (box == this._cboObject)
            {
                this.FillCodeNavigator(this._cboMember, this._codeNavigationProvider.GetItems(1));
            }
        }
        if (focusEditor)
        {
            this.EditorContext.Select();
        }
    }

    /// <summary>
    /// Runs once per timer start: resync the combos, then stop so it does not fire again until the
    /// caret moves.
    /// </summary>
    private void _timer_Tick(object sender, EventArgs e)
    {
        this.SetObjectText();
        this._timer.Stop();
    }

    private void CodeNavigationProvider_SynchRequired(object sender, EventArgs e)
    {
        // The object list is rebuilt here before SetObjectText picks selections, since
        // SetObjectText refills only the member list.
        this.FillCodeNavigator(this._cboObject, this._codeNavigationProvider.GetItems(0));
        this.SetObjectText();
    }

    private void CompleteWordCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        base.StartCompoundAction(TextSR.AutoCompletionAction);
        // Completion runs under a lock on the source object inside a compound action; the finally
        // makes FinishCompoundAction run even if CompleteWord throws.
        lock (base.Source)
        {
            try
            {
                this.EditorContext.CompleteWord();
            }
            finally
            {
                base.FinishCompoundAction();
            }
        }
    }

    private void CommentCodeCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        base.StartCompoundAction(TextSR.CommentBlockAction);
        try
        {
            // With nothing selected, the caret's line is selected first so the command comments
            // the whole current line.
            if (this.EditorContext.Selection.IsEmpty)
            {
                this.EditorContext.Selection.SelectLine();
            }
            this.EditorContext.Selection.CommentSelection();
            this.EditorContext.Invalidate();
        }
        finally
        {
            base.FinishCompoundAction();
        }
    }

    protected override void CreateSyntaxEdit(bool inplace)
    {
        // mainEdit is set to a SqlSyntaxEdit before the base call; the casts to SqlSyntaxEdit
        // elsewhere in this class rely on that type.
        base.mainEdit = new SqlSyntaxEdit(this, inplace);
        base.CreateSyntaxEdit(inplace);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The timer and the provider subscription are both created in ShowCodeNavigationBar,
            // so a non-null timer means the handler is attached; nulling the timer makes a second
            // Dispose skip this block.
            if (this._timer != null)
            {
                this._timer.Tick -= new EventHandler(this._timer_Tick);
                this._timer.Dispose();
                this._timer = null;
                if (this._codeNavigationProvider != null)
                {
                    this._codeNavigationProvider.SynchRequired -= new EventHandler(this.CodeNavigationProvider_SynchRequired);
                    this._codeNavigationProvider.Dispose();
                }
            }
            if (base.components != null)
            {
                base.components.Dispose();
                base.components = null;
            }
        }
        base.Dispose(disposing);
    }

    private void FillCodeNavigator(ImageComboBoxEdit box, IDeclarationList items)
    {
        // Items are cleared first, so an empty declaration list leaves the combo empty. Text comes
        // from the provider with kind 0 for the object combo and 1 for the member combo, and Value
        // holds the declaration that CloseUp and KeyDown read back.
        ImageComboBoxItemCollection boxItems = box.Properties.Items;
        boxItems.Clear();
        foreach (IDeclaration declaration in items)
        {
            ImageComboBoxItem item = new ImageComboBoxItem(this._codeNavigationProvider.FormatItemText((box == this._cboObject) ? 0 : 1, declaration), declaration.ImageIndex) {
                Value = declaration
            };
            boxItems.Add(item);
        }
    }

    public override object GetProperty(string propertyName)
    {
        object value;
        // The contour setting is read from this control's own edit only, while SetProperty writes
        // it to every edit of the shared source.
        if (propertyName == "DrawStatementContours")
        {
            value = ((SqlSyntaxEdit) base.mainEdit).IsContourDrawingEnabled();
        }
        else
        {
            value = base.GetProperty(propertyName);
        }
        return value;
    }

    public override void SetProperty(string propertyName, object value)
    {
        if (propertyName == "DrawStatementContours")
        {
            // Applies to every edit attached to the source, not only this control's; each must be
            // a SqlSyntaxEdit and value a bool, or the cast throws.
            foreach (SqlSyntaxEdit edit in base.mainEdit.Source.Edits)
            {
                edit.SetContourDrawingEnabled((bool)value);
            }
        }
        else
        {
            base.SetProperty(propertyName, value);
        }
    }

    private static ITextMarker GetMarker(ITextEditor editor, TextMarkerType markerType)
    {
        // Returns the first marker of the given type on the caret's line, or null when the line
        // has no markers or none of that type.
        System.Collections.Generic.IList<ITextMarker> markers = ((TextMarkerCollection) editor.Markers).GetMarkers(editor.CaretPosition.Y);
        if (markers != null)
        {
            foreach (ITextMarker marker in markers)
            {
                if (marker.MarkerType == markerType)
                {
                    return marker;
                }
            }
        }
        return null;
    }

    private void InsertBreakpointCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        // Acts on the service's active editor rather than on this control.
        ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
        if (activeEditor != null)
        {
            // Breakpoint, ConditionalBreakpoint and DisabledBreakpoint are looked up in that
            // order; the first found is deleted, otherwise a plain breakpoint is added as a 1×1
            // rectangle at column 0 of the caret line.
            ITextMarker marker = GetMarker(activeEditor, TextMarkerType.Breakpoint);
            if (marker == null)
            {
                marker = GetMarker(activeEditor, TextMarkerType.ConditionalBreakpoint);
            }
            if (marker == null)
            {
                marker = GetMarker(activeEditor, TextMarkerType.DisabledBreakpoint);
            }
            if (marker != null)
            {
                marker.Delete();
            }
            else
            {
                marker = activeEditor.Markers.Add(TextMarkerType.Breakpoint, new Rectangle(0, activeEditor.CaretPosition.Y, 1, 1));
            }
        }
    }

    private void InsertBreakpointCmd_QueryStatus(ICommand cmd, ref CommandStatus status, object param)
    {
        ITextEditor activeEditor = ServiceManager.TextEditors.ActiveEditor;
        // Visible and enabled only when an active editor exists and its document is a debuggable
        // IDebugDocument; the text switches to the delete wording when a plain breakpoint sits on
        // the caret line.
        cmd.Visible = activeEditor != null;
        if (cmd.Visible)
        {
            IDebugDocument document = activeEditor.Document as IDebugDocument;
            cmd.Visible = (document != null) && document.Debuggable;
        }
        cmd.Enabled = cmd.Visible;
        if (cmd.Enabled && (GetMarker(activeEditor, TextMarkerType.Breakpoint) != null))
        {
            cmd.Text = StringsRes.DeleteBreakpointCmdText;
            cmd.ToolTip = StringsRes.DeleteBreakpointCmdToolTip;
        }
    }

    private void MoveToNavigationBarCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        this._cboObject.Focus();
    }

    private void MoveToNavigationBarCmd_QueryStatus(ICommand cmd, ref CommandStatus status, object param)
    {
        // Enabled only once the bar has been built.
        cmd.Enabled = this._pnlCombo != null;
        status = CommandStatus.Invalid;
    }

    protected override void OnCaretPosChanged(TextCaretEventArgs e)
    {
        // Only while the bar is shown and no navigation is in progress; Stop then Start resets the
        // 300 ms countdown.
        if (this.ShowNavigationBar && this._codeNavigationEnabled)
        {
            this._timer.Stop();
            this._timer.Start();
        }
        base.OnCaretPosChanged(e);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        if (this.ShowNavigationBar)
        {
            this._pnlCombo.SuspendLayout();
            // Each combo gets half the width less 3 pixels and the member combo starts 6 pixels
            // after the object combo, e.g. width 800 gives two 397-pixel combos with the member at
            // object left + 403.
            int num = (base.Width / 2) - 3;
            this._cboObject.Width = num;
            this._cboMember.Width = num;
            this._cboMember.Left = (this._cboObject.Left + num) + 6;
            this._pnlCombo.ResumeLayout();
        }
    }

    private void QuickInfoCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        (this.EditorContext as SqlSyntaxEdit).ShowHoverInfo(false);
    }

    private void QuickInfoCmd_QueryStatus(ICommand cmd, ref CommandStatus status, object param)
    {
        cmd.Enabled = true;
    }

    private void ListMembersCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        // Does nothing while the completion box is already showing.
        if (!this.EditorContext.CodeCompletionBox.Visible)
        {
            this.EditorContext.ListMembers();
        }
    }

    private void ParameterInfoCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        this.EditorContext.ParameterInfo();
    }

    private void SetObjectText()
    {
        // The flag is cleared so the selection changes below do not navigate; synchronising first
        // makes both GetSelectedIndex calls and the member list reflect the current caret.
        this._codeNavigationBeginUpdate = false;
        this._codeNavigationProvider.Synchronize(base.CaretPosition);
        this._cboObject.SelectedIndex = this._codeNavigationProvider.GetSelectedIndex(0);
        this.FillCodeNavigator(this._cboMember, this._codeNavigationProvider.GetItems(1));
        this._cboMember.SelectedIndex = this._codeNavigationProvider.GetSelectedIndex(1);
        this._codeNavigationBeginUpdate = true;
    }

    private void ShowCodeNavigationBar()
    {
        // Builds the panel and combos in suspended layout with BeginInit/EndInit pairs; the fixed
        // sizes and locations are only initial, as OnResize(null) recomputes widths and the panel
        // height is reset to the combo height plus 4.
        this._pnlCombo = new System.Windows.Forms.Panel();
        this._cboMember = new ImageComboBoxEdit();
        this._cboObject = new ImageComboBoxEdit();
        this._timer = new System.Windows.Forms.Timer();
        this._pnlCombo.SuspendLayout();
        this._cboMember.Properties.BeginInit();
        this._cboObject.Properties.BeginInit();
        base.SuspendLayout();
        this._pnlCombo.Controls.Add(this._cboMember);
        this._pnlCombo.Controls.Add(this._cboObject);
        this._pnlCombo.Dock = DockStyle.Top;
        this._pnlCombo.Location = new Point(0, 0);
        this._pnlCombo.Name = "pnlCombo";
        this._pnlCombo.Size = new Size(0x388, 0x1a);
        this._pnlCombo.TabIndex = 3;
        this._cboMember.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this._cboMember.EditValue = "";
        this._cboMember.Location = new Point(0x1d0, 2);
        this._cboMember.Name = "cbMembers";
        this._cboMember.Properties.AutoComplete = true;
        this._cboMember.Properties.BorderStyle = BorderStyles.Default;
        this._cboMember.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
        this._cboMember.Size = new Size(440, 0x16);
        this._cboMember.TabIndex = 2;
        this._cboMember.CloseUp += new CloseUpEventHandler(this.NavigationCombo_CloseUp);
        this._cboMember.KeyDown += new KeyEventHandler(this.NavigationCombo_KeyDown);
        this._cboObject.EditValue = "";
        this._cboObject.Location = new Point(0, 2);
        this._cboObject.Name = "cbObjects";
        this._cboObject.Properties.AutoComplete = true;
        this._cboObject.Properties.BorderStyle = BorderStyles.Default;
        this._cboObject.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
        this._cboObject.Size = new Size(0x1c8, 0x16);
        this._cboObject.TabIndex = 1;
        this._cboObject.CloseUp += new CloseUpEventHandler(this.NavigationCombo_CloseUp);
        this._cboObject.KeyDown += new KeyEventHandler(this.NavigationCombo_KeyDown);
        this._timer.Interval = 300;
        this._timer.Tick += new EventHandler(this._timer_Tick);
        base.Controls.Add(this._pnlCombo);
        this._pnlCombo.ResumeLayout(false);
        this._cboMember.Properties.EndInit();
        this._cboObject.Properties.EndInit();
        base.ResumeLayout(false);
        // The provider comes from the current Source, which must be non-null here; both combos
        // share its image list.
        this._codeNavigationProvider = base.Source.CodeNavigationBarProvider;
        this._codeNavigationProvider.SynchRequired += new EventHandler(this.CodeNavigationProvider_SynchRequired);
        this._cboObject.Properties.SmallImages = this._codeNavigationProvider.ImageList;
        this._cboMember.Properties.SmallImages = this._codeNavigationProvider.ImageList;
        ControlsHelper.SetDevExpressControlsStyle(this._pnlCombo, ServiceManager.Windows.Style);
        this.OnResize(null);
        this._pnlCombo.Height = this._cboObject.Height + 4;
        // Only the object list is filled here; the member list stays empty until a resync or an
        // object is chosen.
        this.FillCodeNavigator(this._cboObject, this._codeNavigationProvider.GetItems(0));
    }

    /// <summary>
    /// Acts on the active document's "Text" view, not on this control. It deletes the first marker
    /// of any of the four breakpoint kinds on the caret line and returns; otherwise it adds a plain
    /// breakpoint at column 0 and, when the add succeeds, moves the caret to the marker.
    /// </summary>
    private static void ToggleBreakpointCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        IDocument activeDocument = ServiceManager.Documents.ActiveDocument;
        if (activeDocument != null)
        {
            IDocumentView view = activeDocument.Views["Text"];
            if (view != null)
            {
                ITextEditor control = view.Control as ITextEditor;
                if (control != null)
                {
                    System.Collections.Generic.IList<ITextMarker> markers = ((TextMarkerCollection) control.Markers).GetMarkers(control.CaretPosition.Y);
                    if (markers != null)
                    {
                        foreach (ITextMarker marker in markers)
                        {
                            if (((marker.MarkerType == TextMarkerType.Breakpoint) || (marker.MarkerType == TextMarkerType.ConditionalBreakpoint)) || ((marker.MarkerType == TextMarkerType.DisabledBreakpoint) || (marker.MarkerType == TextMarkerType.DisabledConditionalBreakpoint)))
                            {
                                marker.Delete();
                                return;
                            }
                        }
                    }
                    ITextMarker breakpointMarker = control.Markers.Add(TextMarkerType.Breakpoint, new Rectangle(0, control.CaretPosition.Y, 1, 1));
                    if (breakpointMarker != null)
                    {
                        control.CaretPosition = breakpointMarker.TextSpan.Location;
                    }
                }
            }
        }
    }

    private static void ToggleBreakpointCmd_QueryStatus(ICommand cmd, ref CommandStatus status, object param)
    {
        // Enabled whenever the active document is an IDebugDocument, without the Debuggable check
        // used for InsertBreakpoint.
        cmd.Enabled = ServiceManager.Documents.ActiveDocument is IDebugDocument;
    }

    private void UncommentCodeCmd_Execute(ICommand cmd, ref CommandStatus status, object param)
    {
        base.StartCompoundAction(TextSR.UncommentBlockAction);
        try
        {
            int firstColumn;
            int lastColumn;
            // An empty selection becomes the current line; otherwise, when the display line
            // holding the selection's bottom reports selected columns, SelectLineEnd is applied
            // before uncommenting.
            if (this.EditorContext.Selection.IsEmpty)
            {
                this.EditorContext.Selection.SelectLine();
            }
            else if (this.EditorContext.Selection.GetSelectionForLine(this.EditorContext.DisplayLines.PointToDisplayPoint(0, this.EditorContext.Selection.SelectionRect.Bottom).Y, out firstColumn, out lastColumn))
            {
                this.EditorContext.Selection.SelectLineEnd();
            }
            this.EditorContext.Selection.UncommentSelection();
            this.EditorContext.Invalidate();
        }
        finally
        {
            base.FinishCompoundAction();
        }
    }

    protected override bool ShowNavigationBar
    {
        get
        {
            // True only once the bar is built and its panel is enabled.
            return ((this._pnlCombo != null) && this._pnlCombo.Enabled);
        }
        set
        {
            // The bar is built on first true, and setting false before that does nothing. Later
            // toggles only show or hide the existing panel, stop the timer, and put the main edit
            // below the panel or at the top.
            if (value && (this._pnlCombo == null))
            {
                this.ShowCodeNavigationBar();
            }
            if (this._pnlCombo != null)
            {
                this._pnlCombo.Visible = value;
                this._timer.Stop();
                base.mainEdit.Top = value ? this._pnlCombo.Height : 0;
                this.OnSizeChanged(null);
            }
        }
    }

    public override ISource Source
    {
        set
        {
            // Assigning the current source again is a no-op. The old source's Editor
            // back-reference is cleared before switching, and the new one is handed to the SQL
            // edit and pointed at this control.
            if (base.Source != value)
            {
                if (base.Source != null)
                {
                    base.Source.Editor = null;
                }
                base.Source = value;
                if (base.Source != null)
                {
                    ((SqlSyntaxEdit) base.mainEdit).SetDocumentSource(base.Source);
                    base.Source.Editor = this;
                }
            }
        }
    }
}
