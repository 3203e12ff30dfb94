/*
 * Shows the outline control supplied by the active document, or a label with the empty-outline
 * text when there is none. Service events for view changes, document activation and document
 * closing feed RefreshOutline, which swaps the visible child through SetCurrentControl. Outline
 * controls are added once, tagged with their document, and afterwards only hidden or shown. When
 * the outline window is hidden or this control cannot take focus, the needsRefresh flag defers the
 * update to the next paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Utils;

internal sealed class DocumentOutlineControl : ToolWindowControl
{
    private IToolWindow outlineWindow;
    private IDocument currentDocument;
    private Control currentControl;
    private Label emptyLabel;
    private bool needsRefresh;

    public DocumentOutlineControl()
    {
        HelpKeyword = CommonHelpKeywords.DocumentOutline;

        CreateEmptyLabel();

        ServiceManager.Windows.WindowActiveViewChanged += OnWindowActiveViewChanged;
        ServiceManager.Documents.DocumentActivated += OnDocumentActivated;
        ServiceManager.Documents.DocumentClosed += OnDocumentClosed;

        currentDocument = ServiceManager.Documents.ActiveDocument;
        // With a document already active, the first paint fetches its outline without waiting for
        // an event.
        this.needsRefresh = currentDocument != null;
    }

    protected override void Dispose(bool disposing)
    {
        // Detaching the handlers stops the services from calling into a disposed control.
        if (disposing)
        {
            ServiceManager.Windows.WindowActiveViewChanged -= OnWindowActiveViewChanged;
            ServiceManager.Documents.DocumentActivated -= OnDocumentActivated;
            ServiceManager.Documents.DocumentClosed -= OnDocumentClosed;
        }

        base.Dispose(disposing);
    }

    public Control GetCurrentControl()
    {
        return this.currentControl;
    }

    public void SetCurrentControl(Control control)
    {
        if (this.currentControl != control)
        {
            if (this.currentControl != null)
                this.currentControl.Visible = false;

            // The label shows exactly when no outline control is shown.
            emptyLabel.Visible = (control == null);

            if (control != null)
            {
                // A control is added only the first time it is shown. Its Tag records the current
                // document so that OnDocumentClosed can later find and remove it.
                int index = Controls.IndexOf(control);
                if (index == -1)
                {
                    control.Dock = DockStyle.Fill;
                    control.Tag = currentDocument;
                    Controls.Add(control);
                }

                control.Visible = true;
            }

            this.currentControl = control;
        }
    }

    public void RefreshOutline(IDocument document, bool force)
    {
        // Passing force re-fetches the outline for the same document, as on a view change.
        if (currentDocument != document || force)
        {
            currentDocument = document;

            if (outlineWindow == null)
                outlineWindow = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.Utils.ConfigRes.OutlineWindowId);

            // If the window is hidden, the update is deferred and the label is shown until a
            // visible paint fetches the outline. A null outline shows the label without deferring.
            if (document != null && outlineWindow != null && ((IWindow)outlineWindow).Visible && CanFocus)
            {
                Control ctrl = document.GetOutline();
                if (ctrl != null)
                {
                    SetCurrentControl(ctrl);
                    return;
                }
            }
            else
                this.needsRefresh = true;

            SetCurrentControl(null);
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        if (this.needsRefresh && currentDocument != null && Visible)
        {
            // The flag is cleared before fetching, so a null outline is not requested again on
            // every paint.
            this.needsRefresh = false;
            SetCurrentControl(currentDocument.GetOutline());
        }
    }

    private void CreateEmptyLabel()
    {
        emptyLabel = new Label();
        emptyLabel.TextAlign = ContentAlignment.TopCenter;
        // The label starts 32 pixels below the top, fills the remaining height and stretches with
        // the control.
        emptyLabel.Location = new Point(0, 32);
        emptyLabel.Size = new Size(Width, Height - 32);
        emptyLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        emptyLabel.AutoSize = false;
        emptyLabel.Text = Devart.SytaTor.SR.EmptyOutline;
        Controls.Add(emptyLabel);
    }

    private void OnWindowActiveViewChanged(IDocumentWindow window, IDocumentView oldView, IDocumentView newView)
    {
        RefreshOutline(window.Document, true);
    }

    private void OnDocumentActivated(IDocument document)
    {
        RefreshOutline(document, false);
    }

    private void OnDocumentClosed(IDocument document)
    {
        // When the closed document is the current one and has no window, nothing is removed.
        if (currentDocument != document || document.Window != null)
        {
            if (currentDocument == document)
                SetCurrentControl(null);

            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // child into slot i. For example, with tagged children at 1 and 2, removing 1 moves
            // the other to 1, where it is checked again.
            for (int i = 0; i < Controls.Count;)
            {
                if (Controls[i].Tag == document)
                    Controls.RemoveAt(i);
                else
                    i++;
            }

            if (currentDocument == document)
                currentDocument = null;
        }
    }
}
