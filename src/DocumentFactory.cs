/*
 * Creates an editor document for a file path: an XML text document for xml and snippet extensions,
 * a plain text document otherwise. The view defaults to Text when none is given. For an existing
 * file whose document implements IPersistFileFormat, content is loaded at once, and the document
 * is disposed if loading throws.
 */
using System;
using System.IO;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

#region DocumentFactory

[System.Runtime.InteropServices.GuidAttribute("87A1D022-9A78-4341-A418-5832CAFB12AD")]
internal sealed class DocumentFactory : IDocumentFactory
{
//----------------------------------------------------------------------
// constructor
//----------------------------------------------------------------------

  public DocumentFactory()
  {
  }

  public IDocument CreateDocument(string moniker, ref string view, bool createNew, IHierarchy hierarchy, INode item)
  {
    // Opening a missing file gives null instead of an error; with createNew the path need not
    // exist.
    if (!createNew && !File.Exists(moniker))
      return null;

    IDocument document = null;
    // Lower-casing makes the match ignore case, so NOTE.XML is treated as XML.
    string extension = FileUtils.GetExtension(moniker).ToLower();

    switch (extension)
    {
      case "xml":
      case "snippet":
        if (string.IsNullOrEmpty(view))
          view = "Text";
        document = new XmlTextDocument(moniker, hierarchy, item, createNew);
        break;
      default:
        if (string.IsNullOrEmpty(view))
          view = "Text";
        document = new TextDocument(moniker, hierarchy, item);
        break;
    }

    if (!createNew && document is IPersistFileFormat)
    {
      try
      {
        document.Load(moniker);
      }
      catch
      {
        IDisposable disposable = document as IDisposable;
        if (disposable != null)
          disposable.Dispose();
        // The bare throw keeps the original exception and stack trace after cleanup.
        throw;
      }
    }

    return document;
  }
}

#endregion
