/*
 * A completion edit widened to 420 pixels that also counts controls inside a list completion box's
 * popup as its own.
 */
using VelneNo.Editor;
using System;
using System.Windows.Forms;

internal class WideCompletionEdit : CodeCompletionEdit
{
    private ListCompletionBox completionBox;

    public WideCompletionEdit(SyntaxEdit syntaxEdit, CodeCompletionWindow codeHint) : base(syntaxEdit, codeHint)
    {
        this.completionBox = codeHint as ListCompletionBox;
        this.Width = 420;
    }

    protected override bool ContainsControl(Control control)
    {
        // When codeHint is not a ListCompletionBox, only the base check applies.
        return base.ContainsControl(control) || ((this.completionBox != null) && this.completionBox.PopupControl.Contains(control));
    }
}
