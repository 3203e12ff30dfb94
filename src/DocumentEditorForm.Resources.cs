/*
 * Sets the four button captions from localized resource strings; the constructor calls this after
 * InitializeComponent creates the buttons.
 */
using Devart.SytaTor;

sealed partial class DocumentEditorForm {
    private void LocalizeComponent() {
        this.resetButton.Text = ServicesRes.DocumentDialog_btResetText;
        this.okButton.Text = ServicesRes.DocumentDialog_btOKText;
        this.cancelButton.Text = ServicesRes.DocumentDialog_btCancelText;
        this.helpButton.Text = ServicesRes.DocumentDialog_btHelpText;
    }
}
