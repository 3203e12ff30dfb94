/*
 * Loads a syntax scheme from an embedded resource into a parser and installs it as the inner
 * editor's lexer. When code formatting is allowed and options are available, the editor's options
 * are applied and reapplied whenever the "Text" option changes, until disposal unhooks that
 * handler.
 */
using System.IO;
using VelneNo.Syntax;
using VelneNo;
using Devart.SytaTor;

internal class XmlSchemeLexerHost : TextEditorControl
{
    public XmlSchemeLexerHost() : this(false)
    {
    }

    public XmlSchemeLexerHost(bool allowCodeFormatting) : base(allowCodeFormatting)
    {
        Parser parser = new Parser();
        StreamReader reader = null;
        try
        {
            reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("xml.xml"));
            parser.LoadScheme((TextReader)reader);
        }
        finally
        {
            // The finally block closes the reader even if LoadScheme throws.
            if (reader != null)
            {
                reader.Close();
            }
        }
        mainEdit.Lexer = parser;

        if (allowCodeFormatting &&
            ServiceManager.Options != null)
        {
            mainEdit.ApplyOptions();
            ServiceManager.Options.OptionsChanged += new OptionsChangedEventHandler(OnTextOptionsChanged);
        }
    }

    void OnTextOptionsChanged(string optionName)
    {
        // Changes to any other option name are ignored.
        if (optionName == "Text" &&
            mainEdit != null)
        {
            mainEdit.ApplyOptions();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The handler is detached only while the option service is loaded.
        if (ServiceManager.IsServiceLoaded(typeof(IOptionService)))
        {
            ServiceManager.Options.OptionsChanged -= new OptionsChangedEventHandler(OnTextOptionsChanged);
        }
        base.Dispose(disposing);
    }
}
