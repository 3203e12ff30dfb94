/*
 * Represents one .snippet file as a tree node backed by a CodeTemplate. When the template is
 * valid, its title, shortcut and description come from the template. When it is not, they come
 * from values cached by ReadXml from the hierarchy's saved XML. CheckValid reloads the file on
 * demand and sets the node overlay, which gates copying, inserting and renaming. InsertTemplate
 * finds or opens a text editor that matches the provider of the templates window and inserts the
 * snippet there. Rename rewrites the Title element in the file itself, while ReadXml and WriteXml
 * round-trip the cached entry.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Utils;
using VelneNo;
using VelneNo.Syntax;

namespace Devart.SytaTor.CodeTemplates
{

  public sealed class CodeTemplateNode : FileItem
  {

    /// <summary>
    /// Created in the constructor and never replaced, so the later null checks only matter while
    /// base construction runs.
    /// </summary>
    private CodeTemplate _template;
    /// <summary>
    /// Fallback values filled by ReadXml and used while the template is not valid.
    /// </summary>
    private string _title = string.Empty;
    private string _shortcut = string.Empty;
    private string _description = string.Empty;

    public CodeTemplateNode(string filePath)
      : base(filePath, 129)
    {
      confirmDropText = CodeTemplatesSR.CodeTemplates_TemplateDelete;
      objectType = "CodeTemplate";
      dataFormat = "CF_CODE_TEMPLATE";
      _template = new CodeTemplate(Path);
      NodeObject = _template;
    }

    [Browsable(false)]
    public CodeTemplate Template
    {
      get
      {
        // Reading Template can reload the file and update the overlay as a side effect.
        CheckValid();
        return _template;
      }
    }

    [Browsable(false)]
    public override string EditText
    {
      get { return Title; }
    }

    [Browsable(true)]
    public string Description
    {
      get
      {
        if (_template != null && _template.IsValid)
        {
          return _template.Description;
        }

        return _description;
      }
    }
    [Browsable(true)]
    public string Title
    {
      get
      {
        if (_template != null && _template.IsValid)
        {
          return _template.Title;
        }

        return _title;
      }
    }
    [Browsable(true)]
    public override string Path
    {
      get { return base.Path; }
      set
      {
        // Keeps the template pointed at the same file as the node.
        base.Path = value;
        if (_template != null)
        {
          _template.Path = value;
        }
      }
    }
    [Browsable(true)]
    public string Shortcut
    {
      get
      {
        if (_template != null && _template.IsValid)
        {
          return _template.Shortcut;
        }

        return _shortcut;
      }
    }

    /// <summary>
    /// Only a validating load indexes the shortcut. Other callers must index it themselves.
    /// </summary>
    internal void LoadTemplate(bool forceValidation)
    {
      _template.Load(forceValidation);
      CheckValid();
      if (forceValidation)
      {
        UpdateNodeShortcut();
      }
    }



    public override string ToString()
    {
      return Title;
    }

    #region Copy, Paste

    public override void CopyTo(FileItem newFileItem)
    {
      base.CopyTo(newFileItem);
      CodeTemplateNode newTemplateNode = (CodeTemplateNode)newFileItem;

      //copy template properties
      newTemplateNode.Template.Author = _template.Author;
      newTemplateNode.Template.Code = _template.Code;
      newTemplateNode.Template.Description = _template.Description;
      newTemplateNode.Template.Format = _template.Format;
      newTemplateNode.Template.HelpUrl = _template.HelpUrl;
      newTemplateNode.Template.Shortcut = _template.Shortcut;
      newTemplateNode.Template.CodeTypes = _template.CodeTypes;
      newTemplateNode.Template.Title = _template.Title;

      // Only the first declaration is copied. If the source has no declarations, or its first
      // declaration has no literals, the copy ends up with none.
      if (_template.Declarations.Count == 0 || _template.Declarations[0].Literals.Count == 0)
      {
        if (newTemplateNode.Template.Declarations.Count != 0)
        {
          newTemplateNode.Template.Declarations.Clear();
        }
      }
      else
      {
        if (newTemplateNode.Template.Declarations.Count == 0)
        {
          newTemplateNode.Template.Declarations.AddDeclaration();
        }

        newTemplateNode.Template.Declarations.Clear();
        //copy first declaration
        newTemplateNode.Template.Declarations.Add(_template.Declarations[0]);
      }
    }

    public override IDataObject CreateDataObject()
    {
      if (!CheckValid())
      {
        return null;
      }

      return base.CreateDataObject();
    }

    #endregion

    /// <summary>
    /// The snippet goes into the active text view when it is writable and belongs to the same
    /// provider as the templates window. Otherwise a new Text document for that provider is created
    /// and receives it.
    /// </summary>
    internal void InsertTemplate()
    {
      if (!CheckValid())
      {
        return;
      }

      IDocument document = ServiceManager.Documents.ActiveDocument;
      ITextEditor editControl = null;
      bool needCreateEditor = true;
      CodeTemplatesControl templatesControl = (CodeTemplatesControl)ServiceManager.
        Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId).HostedControl;
      IDatabaseProvider provider = templatesControl.CurrentProvider;
      if (document != null && document.Window != null &&
        document.Window.ActiveView != null)
      {
        editControl = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as ITextEditor;
        needCreateEditor = editControl == null || editControl.ReadOnly;
        if (ServiceManager.Documents.ActiveDocument is IConnectable && templatesControl.CurrentProvider != null)
        {
          // A connectable document bound to a different provider than the one selected in the
          // templates window forces a new editor.
          needCreateEditor = templatesControl.CurrentProvider.Guid != (ServiceManager.Documents.ActiveDocument
            as IConnectable).Provider ? true : needCreateEditor;
        }
      }

      // With no provider selected, no document is created.
      if (needCreateEditor && provider != null)
      {
        document = ServiceManager.Documents.CreateDocument(
          DocumentUtils.GenerateSqlMoniker(String.Empty, "Text"), "Text",
          provider.Guid, true, null, null);
        if (document != null && document.Window == null)
        {
          ServiceManager.Windows.CreateDocumentWindow(document);
        }
      }

      if (document != null)
      {
        if (needCreateEditor)
        {
          editControl = document.Window.ActiveView.Control as ITextEditor;
        }
      }

      if (editControl != null)
      {
        editControl.InsertCodeSnippet(Template);
      }

      if (document != null)
      {
        document.Window.Activate();
      }
    }

    internal bool CheckValid()
    {
      // An existing file whose template is not valid gets one forced reload before the file is
      // judged invalid.
      bool exists = Exists;
      if (exists && !_template.IsValid)
      {
        _template.Load(true);
      }

      if (!exists || !_template.IsValid)
      {
        // 215 marks the node as missing or invalid and disables editing of its text, while -1
        // clears the mark. The hierarchy is told about the change either way.
        overlayIndex = 215;
        ParentHierarchy.UpdateNodeStatus(this);
        return false;
      }

      overlayIndex = -1;
      ParentHierarchy.UpdateNodeStatus(this);
      return true;
    }

    protected override void Rename(string text)
    {
      XmlTextWriter writer = null;
      try
      {
        //remove readonly attribute
        if (Exists)
        {
          // Setting the attributes to Normal replaces every attribute on the file, not just the
          // ReadOnly flag.
          FileAttributes attributes = File.GetAttributes(Path);
          if ((attributes & FileAttributes.ReadOnly) != 0)
          {
            File.SetAttributes(Path, FileAttributes.Normal);
          }
        }

        XmlDocument codeSnippetDocument = new XmlDocument();
        codeSnippetDocument.Load(Path);
        // Only the first Title element in the file is changed.
        XmlNode titleNode = codeSnippetDocument.GetElementsByTagName("Title")[0];
        titleNode.InnerText = text;
        // The file is rewritten in place as indented UTF-8. The finally block closes the writer
        // even if the write fails.
        writer = new XmlTextWriter(Path, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        codeSnippetDocument.WriteTo(writer);
        writer.Flush();

        _template.Title = text;
      }
      finally
      {
        if (writer != null)
        {
          writer.Close();
        }
      }

    }

    /// <summary>
    /// Reads FilePath, Title, an optional Shortcut and Description in exactly that order. The
    /// template receives these values without loading the snippet file.
    /// </summary>
    internal void ReadXml(XmlTextReader reader)
    {
      reader.Read();
      if (reader.Name != "FilePath")
      {
        throw new InvalidDataException("Invalid XML file data");
      }

      Path = System.IO.Path.GetFullPath(reader.ReadString());
      Name = System.IO.Path.GetFileName(Path);

      reader.Read();
      if (reader.Name != "Title")
      {
        throw new InvalidDataException("Invalid XML file data");
      }

      _title = reader.ReadString();

      reader.Read();
      if (reader.Name == "Shortcut")
      {
        _shortcut = reader.ReadString();
        reader.Read();
      }

      if (reader.Name != "Description")
      {
        throw new InvalidDataException("Invalid XML file data");
      }

      _description = reader.ReadString();

      _template.Title = _title;
      _template.Shortcut = _shortcut;
      _template.Description = _description;

      UpdateNodeShortcut();
    }

    internal void WriteXml(XmlTextWriter writer)
    {
      writer.WriteStartElement("CodeSnippet");

      writer.WriteStartElement("FilePath");
      writer.WriteString(((CodeTemplateHierarchy)ParentHierarchy).
        GetRelativePath(Path));
      writer.WriteEndElement();

      writer.WriteStartElement("Title");
      writer.WriteString(Title);
      writer.WriteEndElement();

      // Shortcut is written only when it is non-empty, which matches ReadXml treating it as
      // optional.
      if (!string.IsNullOrEmpty(Shortcut))
      {
        writer.WriteStartElement("Shortcut");
        writer.WriteString(Shortcut);
        writer.WriteEndElement();
      }

      writer.WriteStartElement("Description");
      writer.WriteString(Description);
      writer.WriteEndElement();

      writer.WriteEndElement();
    }

    private void UpdateNodeShortcut()
    {
      // Only templates with a shortcut are added to the hierarchy's index.
      if (!string.IsNullOrEmpty(Shortcut))
      {
        ((CodeTemplateHierarchy)ParentHierarchy).IndexTemplate(_template);
      }

    }

    public override bool CanEditText
    {
      get
      {
        // A node marked missing or invalid cannot be renamed.
        return OverlayIndex != 215 && base.CanEditText;
      }
    }

    [Browsable(false)]
    public override string ToolTip
    {
      get
      {
        return Description;
      }
    }

    public override int OverlayIndex
    {
      get
      {
        return overlayIndex;
      }
    }

    public override bool ConfirmDeleteNode()
    {
      // confirmDropText is used as a format string with the title filling its placeholder.
      return ServiceManager.Messages.AskQuestion(null,
        String.Format(CultureInfo.InvariantCulture, confirmDropText, Title));
    }

    public override bool OnDoubleClick()
    {
      InsertTemplate();
      return true;
    }
  }
}
