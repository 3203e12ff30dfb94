/*
 * Keeps a snippet folder as a tree node whose children are subfolder collections followed by
 * .snippet file nodes, each group sorted by display text. CreateChildren rescans the disk. When
 * the hierarchy has a window, it merges the scan into the existing list and raises add and delete
 * notifications instead of replacing the list, then recurses into every subfolder. ReadXml and
 * WriteXml load and save the same tree as nested SnippetDir/SnippetSubDir elements and hand each
 * snippet entry to CodeTemplateNode, so the tree can be rebuilt without scanning the disk. The
 * collection also acts as an ICodeSnippetMember and builds its edit path from its chain of
 * parents.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using VelneNo;
using VelneNo.Syntax;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.CodeTemplates
{
  public sealed class CodeTemplateCollection : FolderItem, ICodeSnippetMember
  {
    private const string COMPARATION_FAILED = "Corresponding folder doesn't exist or you don't have enough permition";
    /// <summary>
    /// Backing store for the explicit ICodeSnippetMember.Parent property, which EditPath walks
    /// upward.
    /// </summary>
    private ICodeSnippetMembers _parentElement;

    public CodeTemplateCollection(string folder)
      : base(folder, false)
    {
      objectType = "CodeTemplateCollection";
      dataFormat = "CF_CODE_TEMPLATE";
    }

    #region Copy,Paste

    public override IDataObject CreateDataObject()
    {
      // CheckFolderExists also refreshes the node's overlay, so a missing folder is marked in the
      // tree and cannot be copied.
      if (!CheckFolderExists())
      {
        return null;
      }

      return new DataObject(dataFormat, this);
    }

    #endregion

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Only a null list triggers a rescan. Any other argument leaves the children untouched.
    /// </summary>
    public override void CreateChildren(IList list)
    {
      if (list == null)
      {
        ArrayList tempNodeList = new ArrayList();
        ArrayList forDeleteNodeList = new ArrayList();
        // Starts as a copy of the current children. Items that match the fresh scan are removed
        // from it, so whatever remains at the end has vanished from disk.
        forDeleteNodeList.AddRange(this);

        ObjectToStringComparer comparer = new ObjectToStringComparer();

        ArrayList subDirectories = new ArrayList();

        foreach (string subDirectory in Directory.GetDirectories(Path))
        {
          CodeTemplateCollection collection = new CodeTemplateCollection(subDirectory);
          collection.ParentNode = this;
          collection.ParentHierarchy = ParentHierarchy;
          subDirectories.Add(collection);
        }

        ArrayList files = new ArrayList();

        foreach (string file in Directory.GetFiles(Path, "*.snippet"))
        {
          CodeTemplateNode node = new CodeTemplateNode(file);
          node.ParentNode = this;
          node.ParentHierarchy = ParentHierarchy;
          files.Add(node);
          // Loading with validation also indexes the snippet's shortcut in the hierarchy when it
          // has one.
          node.LoadTemplate(true);
        }

        // Folders are added before files, so the flat list keeps all subfolders ahead of all
        // snippets.
        if (subDirectories.Count != 0)
        {
          subDirectories.Sort(comparer);
          tempNodeList.AddRange(subDirectories);
          subDirectories.Clear();
        }
        if (files.Count != 0)
        {
          files.Sort(comparer);
          tempNodeList.AddRange(files);
          files.Clear();
        }

        CodeTemplateHierarchy hierarchy = (CodeTemplateHierarchy)ParentHierarchy;


        // Without a window there is nobody to notify, so the list is simply replaced.
        if (hierarchy.HierarchyWindow == null)
        {
          Clear();
          AddRange(tempNodeList);
        }
        else
        {

          for (int newItemIndex = 0; newItemIndex < tempNodeList.Count; newItemIndex++)
          {
            object newItem = tempNodeList[newItemIndex];
            bool alreadyExists = false;
            for (int oldItemIndex = 0; oldItemIndex < forDeleteNodeList.Count; oldItemIndex++)
            {
              object oldItem = forDeleteNodeList[oldItemIndex];
              // When a match is found the existing instance stays in InnerList and the freshly
              // scanned object is dropped, which keeps node identity stable for the window.
              if (hierarchy.AreSameObject(newItem, oldItem))
              {
                forDeleteNodeList.RemoveAt(oldItemIndex--);
                alreadyExists = true;
                break;
              }
            }

            if (!alreadyExists)
            {
              int insertIndex = InnerList.Count;
              for (int existingItemIndex = 0; existingItemIndex < InnerList.Count;
                   existingItemIndex++)
              {
                object existingItem = InnerList[existingItemIndex];
                // Finds the first position where the new item belongs: before the first snippet
                // when the new item is a folder, otherwise before the first item of the same kind
                // that sorts after it. For example, with [FolderA, snippetX] and a new FolderB,
                // FolderA does not sort after FolderB, and snippetX is a node while FolderB is a
                // folder, so FolderB is inserted at index 1.
                if (!(existingItem is CodeTemplateCollection && newItem is CodeTemplateNode) &&
                    (existingItem is CodeTemplateNode && newItem is CodeTemplateCollection ||
                     comparer.Compare(newItem, existingItem) < 0))
                {
                  insertIndex = existingItemIndex;
                  break;
                }
              }
              InnerList.Insert(insertIndex, newItem);
              hierarchy.NotifyNodeAdded(((INode)newItem));
            }
          }

          // Runs after all additions, so any node left in forDeleteNodeList no longer exists on
          // disk and is removed with a delete notification.
          for (int oldItemIndex = 0; oldItemIndex < forDeleteNodeList.Count; oldItemIndex++)
          {
            INode forRemoveNode = (INode)forDeleteNodeList[oldItemIndex];
            InnerList.Remove(forRemoveNode);
            hierarchy.NotifyNodeDeleted(forRemoveNode);
          }
        }

        // Recursion covers every child folder, both kept and newly inserted, so the whole subtree
        // is brought up to date.
        for (int index = 0; index < InnerList.Count; index++)
        {
          CodeTemplateCollection collection = InnerList[index]
            as CodeTemplateCollection;
          if (collection != null)
          {
            collection.CreateChildren(null);
          }
        }

        HasNodes = InnerList.Count != 0;
      }
    }

    protected override FolderItem CreateNewFolder(string path)
    {
      // Folder items created through the base class become collections, so new folders get the
      // same snippet behaviour.
      return new CodeTemplateCollection(path);
    }

    #region Validate

    /// <summary>
    /// Sets the overlay to -1 when the folder exists and to 215 when it does not, which is the
    /// value CodeTemplateNode.CanEditText checks. In both cases it tells the hierarchy so the
    /// displayed status is refreshed.
    /// </summary>
    internal bool CheckFolderExists()
    {
      if (Exists)
      {
        OverlayIndex = -1;
        ParentHierarchy.UpdateNodeStatus(this);
        return true;
      }

      OverlayIndex = 215;
      ParentHierarchy.UpdateNodeStatus(this);
      Tracer.WriteInfoLine("Corresponding folder doesn't exist or you don't have enough permition");
      return false;
    }
    #endregion

    /// <summary>
    /// Expects the reader on this folder's element, with DirPath as its first child.
    /// </summary>
    internal void ReadXml(XmlTextReader reader)
    {
      reader.Read();
      if (reader.Name != "DirPath")
      {
        throw new InvalidDataException("Invalid XML file data");
      }
      try
      {
        // Trailing separators are trimmed before resolving, so GetFileName returns the folder's
        // own name instead of an empty string.
        Path = System.IO.Path.GetFullPath(reader.ReadString().TrimEnd('\\', '/'));
        Name = System.IO.Path.GetFileName(Path);
      }
      catch (ArgumentException ex)
      {
        throw new InvalidDataException("Invalid XML file data", ex);
      }

      CanEditText = true;
      CanDeleteNode = true;
      OverlayIndex = -1;

      // Advances past the remaining DirPath content so the loop below starts among the child
      // elements.
      reader.ReadString();

      ArrayList subDirectories = new ArrayList();
      ArrayList files = new ArrayList();
      // The loop ends at this folder's end tag. Each nested SnippetSubDir consumes its own end tag
      // through recursion.
      while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Name == "SnippetSubDir")
          {
            CodeTemplateCollection snippetSubDirectory =
              new CodeTemplateCollection("");
            snippetSubDirectory.ParentNode = this;
            snippetSubDirectory.ParentHierarchy = ParentHierarchy;
            snippetSubDirectory.ReadXml(reader);
            subDirectories.Add(snippetSubDirectory);
          }
          else if (reader.Name == "CodeSnippet")
          {
            CodeTemplateNode codeSnippet = new CodeTemplateNode("");
            codeSnippet.ParentNode = this;
            codeSnippet.ParentHierarchy = ParentHierarchy;
            codeSnippet.ReadXml(reader);
            files.Add(codeSnippet);
            // Moves past the CodeSnippet end tag that the node's ReadXml leaves the reader on.
            reader.Read();
          }
          else
          {
            throw new InvalidDataException("Invalid XML file data");
          }
        }
        else
        {
          // Any non-element node between the children, such as text, makes the whole file invalid.
          throw new InvalidDataException("Invalid XML file data");
        }
      }

      if (subDirectories.Count != 0)
      {
        subDirectories.Sort(new ObjectToStringComparer());
        AddRange(subDirectories);
        subDirectories.Clear();
      }
      if (files.Count != 0)
      {
        files.Sort(new ObjectToStringComparer());
        AddRange(files);
        files.Clear();
      }

      HasNodes = InnerList.Count != 0;
    }

    internal void WriteXml(XmlTextWriter writer)
    {
      bool isRootNode = ((CodeTemplateHierarchy)ParentHierarchy).RootTemplateCollection == this;
      // Empty subfolders are not written at all, while the root is always written so that a file
      // can still be produced.
      if (InnerList.Count == 0 && !isRootNode)
      {
        return;
      }

      writer.WriteStartElement(isRootNode ? "SnippetDir" : "SnippetSubDir");
      writer.WriteStartElement("DirPath");
      // Paths are stored relative to the hierarchy and resolved back with GetFullPath when read.
      writer.WriteString(((CodeTemplateHierarchy)ParentHierarchy).GetRelativePath(Path));
      writer.WriteFullEndElement();

      foreach (object i in InnerList)
      {
        CodeTemplateCollection templateCollection = i as CodeTemplateCollection;
        if (templateCollection != null)
        {
          templateCollection.WriteXml(writer);
        }
        else
        {
          CodeTemplateNode node = i as CodeTemplateNode;
          if (node != null)
          {
            node.WriteXml(writer);
          }
        }
      }

      writer.WriteFullEndElement();
    }

    #region ICodeSnippetMember

    [Browsable(false)]
    public int ImageIndex
    {
      get
      {
        return ServiceManager.Images.GetImageIndex(IconIndex);
      }
      set
      {
      }
    }

    [Browsable(false)]
    public ICodeSnippetMembers Members
    {
      get { return null; }
    }

    [Browsable(false)]
    public ICodeSnippets Snippets
    {
      get { return null; }
    }

    [Browsable(false)]
    ICodeSnippetMembers ICodeSnippetMember.Parent
    {
      get { return _parentElement; }
      set { _parentElement = value; }
    }

    [Browsable(false)]
    string ICodeSnippetMember.EditPath
    {
      get
      {
        // Collects names from this member upward through Parent.Parent, prepending each one. For
        // example, folder B whose grandparent member is A gives "A" + separator + "B", and the
        // separator is then appended at the end.
        string result = String.Empty;

        ICodeSnippetMember temp = this;

        while (temp != null)
        {
          result = String.IsNullOrEmpty(result) ? temp.Name :
            temp.Name + SyntaxConsts.DefaultSnippetPathSeparator + result;
          temp = temp.Parent != null ? temp.Parent.Parent : null;
        }

        if (!String.IsNullOrEmpty(result))
        {
          result += SyntaxConsts.DefaultSnippetPathSeparator;
        }

        return result;
      }
    }

    [Browsable(false)]
    public ICodeSnippetsProvider SnippetsAndMembers
    {
      get { return null; }
    }

    #endregion ICodeSnippetMember

    /// <summary>
    /// Returns 0 only when obj is this same instance, and 1 for anything else.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj != this)
        return 1;

      return 0;
    }
  }
}
