using Devart.SytaTor;

internal sealed class PendingSave
{
    public object Target;
    public SaveOptions Options;
    public string Text;

    public PendingSave(object target, SaveOptions options, string text)
    {
        Target = target;
        Options = options;
        this.Text = text;
    }

    public override string ToString()
    {
        // Target is expected to be an IDocument or an IProject; any other type makes the cast
        // throw.
        IDocument document = Target as IDocument;
        if (document != null)
            return document.Name;
        else
            return ((IProject)Target).Name;
    }
}
