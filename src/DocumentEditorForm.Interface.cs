/*
 * Implements the document-window contract by forwarding to the held document and its
 * DocumentPanel, and handles the Reset and Help buttons. The Reset button follows the document's
 * CanUndo: it is updated whenever the shared document-changed event names this form's document.
 */
using System;
using Devart.SytaTor;

sealed partial class DocumentEditorForm {

    #region IDocumentWindow Members

    public IDocument Document {
        get { return document; }
    }

    /// <summary>
    /// Nothing happens when the view is already active; a hidden view is first opened through the
    /// document and then made the panel's active view.
    /// </summary>
    public IDocumentView ActiveView {
        get { return documentPanel.ActiveView; }
        set {
            if (documentPanel.ActiveView != value) {
                if (!value.Visible) document.OpenView(value);
                documentPanel.ActiveView = value;
            }
        }
    }

    public IHierarchy Hierarchy {
        get { return document.Hierarchy; }
    }

    public INode Item {
        get { return document.Item; }
    }

    public void OnViewOpen(IDocumentView view) {
        documentPanel.AddView(view);
    }

    public void CloseView(IDocumentView view) {
        documentPanel.RemoveView(view);
    }

    /// <summary>
    /// The caption is the short name plus '*' when modified, so "Orders" becomes "Orders*". It then
    /// passes through DuplicateMnemonicChar before becoming the form text, and the main window
    /// refreshes its own caption only if it implements IMainForm.
    /// </summary>
    public void OnDocumentStateChanged() {
        string captionGet = Devart.SytaTor.Utils.MiscUtils.GetShortCaption(document.Name, this);
        if (document.Modified) captionGet += '*';
        Text = Devart.SytaTor.Utils.FileUtils.DuplicateMnemonicChar(captionGet);
        IMainForm window = ServiceManager.MainWindow as IMainForm;
        if (window != null) window.UpdateCaption();
    }

    public void OnDocumentClosed() { }

    public string Caption {
        get { return this.Text; }
        set { this.Text = value; }
    }

    /// <summary>
    /// The setter compares by reference, so the property browser is only asked to refresh when a
    /// different object is assigned.
    /// </summary>
    public object SelectedObject {
        get { return selectedObject; }
        set {
            if (selectedObject != value) {
                selectedObject = value;
                ServiceManager.PropertyBrowser.UpdateSelectedObject();
            }
        }
    }

    public IHelpContext HelpContext {
        get { return helpContext; }
        set { helpContext = value; }
    }

    public void ShowNoActivate() { }
	#endregion
	
    /// <summary>
    /// Events for other documents are ignored, since the handler listens to a service shared by all
    /// documents.
    /// </summary>
    private void Documents_DocumentChanged(IDocument changedDocument) {
        if (changedDocument == document) resetButton.Enabled = changedDocument.CanUndo;
    }

    /// <summary>
    /// The button is disabled before undoing, so it stays off until a later change event for this
    /// document reports CanUndo again.
    /// </summary>
    private void resetButton_Click(object sender, EventArgs e) {
        resetButton.Enabled = false;
        document.Undo();
    }
    
    private void helpButton_Click(object sender, System.EventArgs e) {
        ShowHelp();
    }
}
