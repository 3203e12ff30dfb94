/*
 * Shows one document in a sizeable dialog. The constructor binds the document to this window,
 * fills a DocumentPanel with its usable views, and subscribes to the shared document-changed
 * event. Loading refreshes the caption and marks the form and document as active. Closing asks
 * about unsaved changes unless the dialog was accepted. It then closes the document through the
 * document service, either saving or discarding.
 */
using System;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Devart.SytaTor;

sealed partial class DocumentEditorForm : Devart.SytaTor.Controls.SizeableDialog, Devart.SytaTor.IDocumentWindow {

    private IDocument document;
    private IHelpContext helpContext;
    private object selectedObject;
    
    /// <summary>
    /// InitializeComponent must run before LocalizeComponent, which writes captions onto the
    /// buttons it creates.
    /// </summary>
    public DocumentEditorForm(IDocument document) {
        LayoutInfo = Devart.SytaTor.Utils.LayoutInfo.BottomClientSize;

        InitializeComponent();
        LocalizeComponent();
        
        this.document = document;
        document.Window = this;
        documentPanel = new DocumentPanel(document);
        documentPanel.TabStop = true;
        documentPanel.Dock = DockStyle.Fill;
        documentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        documentPanel.Location = new Point(0, 0);
        documentPanel.Size = new Size(600, 423);
        // Only views that are visible and have a control are added. The one whose Name equals
        // InitialView is made active.
        for (int i = 0; i < document.Views.Count; i++) {
            IDocumentView v = document.Views[i];
            if (v.Visible && v.Control != null) {
                documentPanel.AddView(v);
                if (document.InitialView == v.Name) documentPanel.ActiveView = v;
            }
        }
        Controls.Add(documentPanel);
        ServiceManager.Documents.DocumentChanged += new DocumentEventHandler(this.Documents_DocumentChanged);
    }
    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);
        OnDocumentStateChanged();
        okButton.Focus();
        // Registering both as active here happens after the caption refresh and after focus moves
        // to OK.
        ServiceManager.Windows.ActiveWindow = this;
        ServiceManager.Documents.ActiveDocument = document;
    }

    /// <summary>
    /// Choice 0 (Yes) sets OK and keeps modified, so changes are saved. Choice 1 (No) discards
    /// them. Choice 2 (Cancel) keeps the form open and skips the close.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
        bool modified = document.Modified;
        if (modified && DialogResult != DialogResult.OK) {
            switch (ServiceManager.Messages.ShowCustomMessage(null, string.Format(CultureInfo.CurrentCulture, Devart.SytaTor.SR.DocumentModification, Document.Name), ServiceManager.Messages.DefaultCaption,
                new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton }, 0, 2, MessageBoxIcon.Question)) {
                case 0:
                    DialogResult = DialogResult.OK;
                    break;
                case 1:
                    modified = false;
                    break;
                case 2:
                    modified = false;
                    e.Cancel = true;
                    break;
            }
        }
        // A DbException from closing is reported and keeps the form open. Other exceptions are not
        // caught here.
        if (!e.Cancel) {
            try {
                ServiceManager.Documents.CloseDocument(document, modified ? SaveOptions.SaveChanges : SaveOptions.DiscardChanges);
            } catch (DbException ex) {
                ServiceManager.HandleException(this, ex);
                e.Cancel = true;
            }
        }
        base.OnClosing(e);
    }

    /// <summary>
    /// The explicit IWindow members forward straight to the Form base implementations.
    /// </summary>
    void IWindow.Activate() {
        base.Activate();
    }
    void IWindow.Close() {
        base.Close();
    }
    bool IWindow.Visible {
        get { return base.Visible; }
        set { base.Visible = value; }
    }
}
