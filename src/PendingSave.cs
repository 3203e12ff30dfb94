using Devart.SytaTor;

internal sealed class PendingSave
{
    public object document;
    public SaveOptions saveOptions;
    public string newFileName;

    public PendingSave(object target, SaveOptions options, string text)
    {
        document = target;
        saveOptions = options;
        this.newFileName = text;
    }

    public override string ToString()
    {
        // document is expected to be an IDocument or an IProject; any other type makes the cast
        // throw.
        IDocument document = this.document as IDocument;
        if (document != null)
            return document.Name;
        else
            return ((IProject)this.document).Name;
    }
}
