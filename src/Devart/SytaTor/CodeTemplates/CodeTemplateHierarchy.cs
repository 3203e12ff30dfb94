using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.CodeTemplates
{
	/// <summary>
	/// Represents hierarchy of code templates.
	/// </summary>
	public class CodeTemplateHierarchy : HierarchyBase, IHierarchyDropTarget, ICodeTemplateHierarchy
	{
		private string _filePath = string.Empty;
		private string _rootDir = string.Empty;

		private CodeTemplateCollection _root;
		/// <summary>
		/// Keys in this table are matched without regard to case, so "Sel" and "sel" find the same
		/// entry.
		/// </summary>
		private Hashtable _shortcuts = new Hashtable(new CaseInsensitiveStringComparer());
		/// <summary>
		/// Each entry maps one shortcut word to a two-item list: item 0 is a Hashtable of following
		/// words and item 1 is an ArrayList of templates that end at that word.
		/// </summary>
		private Hashtable _shortcuts2 = new Hashtable();

		private bool _isModified;
		private long _scanTiming;
		public const string InvalidXMLFile = "Invalid XML file data";

		private INode _dragTarget;

		// database provider
		private IDatabaseProvider _provider;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeTemplateHierarchy"/> class.
		/// </summary>
		/// <param name="provider">The database provider.</param>
		/// <param name="rootDir">The root directory of hierarchy files.</param>
		/// <param name="images">The image list.</param>
		public CodeTemplateHierarchy(IDatabaseProvider provider, string rootDir, ImageList images) : base(images, false)
		{
			_root = new CodeTemplateCollection(rootDir);
			_root.ParentHierarchy = this;

			_provider = provider;
			if (string.IsNullOrEmpty(rootDir)) return;
			try
			{
				_rootDir = Path.GetFullPath(rootDir.TrimEnd(new char[] { '\\', '/' }));
				_filePath = Path.Combine(_rootDir, "SnippetsIndex.xml");
				if (!Directory.Exists(_rootDir))
					throw new ArgumentException("Snippets directory '" + _rootDir + "' does not exist.", "rootDir");
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
				_rootDir = string.Empty;
				_filePath = string.Empty;
			}

			if (!string.IsNullOrEmpty(_filePath))
			{
				if (!ReadIndexFile())
					ScanForSnippets();
			}
		}

		#region Properties ================================================================

		/// <summary>
		/// Gets the database provider.
		/// </summary>
		/// <value>The database provider.</value>
		public IDatabaseProvider Provider
		{
			get { return _provider; }
		}

		/// <summary>
		/// Gets the root template collection.
		/// </summary>
		/// <value>The root template collection.</value>
		public CodeTemplateCollection RootTemplateCollection
		{
			get { return _root; }
		}

		#endregion Properties



		#region Helpers ================================================================

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>The database provider name.</returns>
		public override string ToString()
		{
			return _provider.DisplayName;
		}

		/// <summary>
		/// Saves changes to index file.
		/// </summary>
		public void SaveChanges()
		{
			if (_isModified)
				WriteIndexFile();
		}

		internal string GetRelativePath(string path)
		{
			return "." + Path.GetFullPath(path.TrimEnd(new char[] { '\\', '/' })).Substring(_rootDir.Length);
		}

		/// <summary>
		/// Adds a template to the word tree in _shortcuts2. The shortcut "sel top" becomes "sel"
		/// -&gt; "top", and the template is stored at the node for "top".
		/// </summary>
		internal void IndexTemplate(CodeTemplate template)
		{
			// get shortcut
			var shortcut = template.Shortcut;
			if (string.IsNullOrEmpty(shortcut)) return;

			// Lowercasing makes the tree keys agree with the case-insensitive lookup table that
			// ProcessShortcuts fills.
			shortcut = shortcut.ToLower(CultureInfo.InvariantCulture);

			// put the code template in hashtable

			// explode shortcuts
			var shortcuts = shortcut.Split(new char[] { ' ' });
			var hashtable = _shortcuts2;
			ArrayList templateList = null;
			for (var i = 0; i < shortcuts.Length; i++)
			{
				// Repeated spaces give empty items after Split; skipping them means "sel  top"
				// indexes the same as "sel top".
				if (string.IsNullOrEmpty(shortcuts[i])) continue;

				var array = hashtable[shortcuts[i]] as ArrayList;
				if (array == null)
				{
					array = new ArrayList(2);
					array.Add(new Hashtable());
					array.Add(new ArrayList());
					hashtable[shortcuts[i]] = array;
				}
				hashtable = (Hashtable)array[0];
				templateList = (ArrayList)array[1];
			}
			// This stays null when the shortcut holds only spaces, and then the template is not
			// indexed at all.
			if (templateList != null)
				templateList.Add(template);
		}

		private bool DeleteOldFile()
		{
			// if file not exists then return
			if (!File.Exists(_filePath))
				return true;

			try
			{
				// first set attribute not readonly
				// then delete file
				var attributes = File.GetAttributes(_filePath);
				// File.Delete fails on a read-only file, so the read-only flag is cleared before
				// deleting.
				attributes &= ~FileAttributes.ReadOnly;
				File.SetAttributes(_filePath, attributes);
				File.Delete(_filePath);
			}
			catch (IOException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			catch (System.Security.SecurityException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			return true;
		}

		#endregion Helpers


		#region Hierarchy ================================================================

		private bool ReadIndexFile()
		{
			var startTime = MiscUtils.StartTiming();

			// clear current collection
			_shortcuts.Clear();
			_shortcuts2.Clear();
			_root.Clear();

			if (!File.Exists(_filePath))
				return false;

			// read snippets from index file on disk
			var currentDir = Directory.GetCurrentDirectory();
			// The working directory is changed while reading, and the finally block always sets it
			// back, even when reading fails.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(_filePath));
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(_filePath);
				reader.WhitespaceHandling = WhitespaceHandling.None;
				// With no resolver set, the reader does not fetch external entities or DTDs named
				// in the file.
				reader.XmlResolver = null;
				reader.MoveToContent();

				// check document
				if (reader.Name != "SnippetCollection")
					throw new InvalidDataException(InvalidXMLFile);

				// check language
				reader.Read();
				if (reader.Name != "Language")
					throw new InvalidDataException(InvalidXMLFile);

				if (reader.GetAttribute("Lang") != "SQL (Devart)")
					throw new InvalidDataException("Invalid language service specified");

				// A missing Guid attribute or one that is not a valid GUID throws, and the
				// catches below return false.
				if (new Guid(reader.GetAttribute("Guid")) != new Guid("BB06776F-62A1-44A6-A969-F2C8E1B84207"))
					throw new InvalidDataException("Invalid language service specified");

				// load code templates
				reader.Read();
				if (reader.Name != "SnippetDir")
					throw new InvalidDataException(InvalidXMLFile);

				_root.ReadXml(reader);

				_root.CanEditText = false;
				_root.CanDeleteNode = false;
				_root.IsExpanded = true;
			}
			catch (FormatException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			catch (ArgumentNullException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			catch (XmlException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			catch (IOException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			catch (InvalidDataException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
					reader = null;
				}
				Directory.SetCurrentDirectory(currentDir);
			}
			Tracer.WriteInfoLine(string.Format(CultureInfo.InvariantCulture, "ReadIndexFile: {0} s", MiscUtils.FinishTiming(startTime)));

			// This only runs after a successful read, because every failure above returns before
			// reaching it.
			ProcessShortcuts();
			return true;
		}

		private bool WriteIndexFile()
		{
			var startTime = MiscUtils.StartTiming();
			// The file is deleted before it is rewritten, so an IOException while writing leaves
			// no index file behind.
			if (!DeleteOldFile())
				return false;

			// write snippets to file
			XmlTextWriter writer = null;
			try
			{
				writer = new XmlTextWriter(_filePath, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 2;
				writer.IndentChar = ' ';
				writer.Namespaces = false;

				// write document
				writer.WriteStartDocument();
				writer.WriteStartElement("SnippetCollection");

				// write language
				writer.WriteStartElement("Language");
				writer.WriteAttributeString("Lang", "SQL (Devart)");
				writer.WriteAttributeString("Guid", new Guid("BB06776F-62A1-44A6-A969-F2C8E1B84207").ToString("B"));

				// write code templates
				_root.WriteXml(writer);
			}
			catch (IOException ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
			// The modified flag is cleared only after a complete write, so a failed save is tried
			// again on the next SaveChanges.
			_isModified = false;
			Tracer.WriteInfoLine(string.Format(CultureInfo.InvariantCulture, "WriteIndexFile: {0} s", MiscUtils.FinishTiming(startTime)));
			return true;
		}

		private void ScanForSnippets()
		{
			StartScanForSnippets();
			_root.CreateChildren(null);
			EndScanForSnippets();
		}

		private void StartScanForSnippets()
		{
			_scanTiming = MiscUtils.StartTiming();
			_shortcuts.Clear();
			_shortcuts2.Clear();
		}

		private void EndScanForSnippets()
		{
			Tracer.WriteInfoLine(string.Format(CultureInfo.InvariantCulture, "ScanForSnippets: {0} s", MiscUtils.FinishTiming(_scanTiming)));
			_scanTiming = 0;
			WriteIndexFile();
			ProcessShortcuts();
		}

		/// <summary>
		/// A key holds one CodeTemplate on its first use. On the second use it becomes an ArrayList
		/// of both templates, and later templates are appended to that list.
		/// </summary>
		private void AddShortcut(string key, CodeTemplate template)
		{
			var obj = _shortcuts[key];
			if (obj is CodeTemplate)
			{
				var templates = new ArrayList();
				templates.Add(obj);
				templates.Add(template);
				_shortcuts[key] = templates;
				return;
			}

			var list = obj as IList;
			if (list != null)
				list.Add(template);
			else
				_shortcuts[key] = template;
		}

		/// <summary>
		/// The two passes must run in this order. The first pass folds chains of words that have
		/// only one branch. The second pass fills _shortcuts and then empties _shortcuts2.
		/// </summary>
		private void ProcessShortcuts()
		{
			var startTime = MiscUtils.StartTiming();

			// copy second level shortcuts to first level
			// remove fake first level shortcuts
			BuildShortcutList((Hashtable)null, null, _shortcuts2, null);

			// copy first level shortcuts
			BuildShortcutList(new ArrayList(), string.Empty, _shortcuts2, null);

			Tracer.WriteInfoLine(string.Format(CultureInfo.InvariantCulture, "ProcessShortcuts: {0} s", MiscUtils.FinishTiming(startTime)));
		}

		/// <summary>
		/// Works bottom up. A node that has no templates and one child is merged into that child
		/// under the joined key. For example, "a" -&gt; "b" with templates only on "b" becomes the
		/// single key "a b" in the parent table.
		/// </summary>
		private string BuildShortcutList(Hashtable parentHash, string parentKey, Hashtable keyHash, IList templateList)
		{
			var newKey = parentKey;
			// The keys and values are copied first, because the recursive call may add and remove
			// entries in keyHash.
			var shortcuts = new ArrayList(keyHash.Keys);
			var values = new ArrayList(keyHash.Values);
			for (var i = 0; i < values.Count; i++)
			{

				var key = (string)shortcuts[i];
				var array = (ArrayList)values[i];
				var nextHash = (Hashtable)array[0];
				var nextTemplateList = (IList)array[1];
				key = BuildShortcutList(keyHash, key, nextHash, nextTemplateList);
			}
			shortcuts.Clear();
			values.Clear();
			shortcuts = null;
			values = null;

			// remove key with only one subkey
			if (parentHash != null && keyHash != null && keyHash.Count == 1 && templateList != null && templateList.Count == 0)
			{
				var eKey = keyHash.Keys.GetEnumerator();
				var eValue = keyHash.Values.GetEnumerator();
				eKey.Reset();
				eValue.Reset();
				eKey.MoveNext();
				eValue.MoveNext();
				newKey = parentKey + " " + (string)eKey.Current;
				parentHash[newKey] = eValue.Current;
				parentHash.Remove(parentKey);
			}

			return newKey;
		}

		/// <summary>
		/// Each template is stored under its full joined key and also under every prefix key on the
		/// path to it. A template under "sel top" can then also be found by typing "sel".
		/// </summary>
		private void BuildShortcutList(ArrayList keys, string key, Hashtable keyHash, IList templateList)
		{
			// templates
			if (templateList != null)
			{
				// add templates to key
				foreach (CodeTemplate template in templateList)
				{
					AddShortcut(key, template);

					// append to parrent keys
					foreach (string parentKey in keys)
						AddShortcut(parentKey, template);
				}
				// The lists and tables are cleared as they are consumed, so _shortcuts2 is empty
				// once this finishes.
				templateList.Clear();
			}

			// keys
			IEnumerator eKeys = keyHash.Keys.GetEnumerator();
			IEnumerator eValues = keyHash.Values.GetEnumerator();
			eKeys.Reset();
			eValues.Reset();
			while (eKeys.MoveNext() && eValues.MoveNext())
			{
				var nextKey = (string)eKeys.Current;
				var array = (ArrayList)eValues.Current;
				var nextHash = (Hashtable)array[0];
				IList nextTemplateList = (IList)array[1];

				// The key is pushed before the recursive call and popped after it, so keys always
				// holds only the ancestors of the current node.
				if (!string.IsNullOrEmpty(key))
					keys.Add(key);

				BuildShortcutList(keys, string.IsNullOrEmpty(key) ? nextKey : key + " " + nextKey, nextHash, nextTemplateList);

				if (!string.IsNullOrEmpty(key))
					keys.RemoveAt(keys.Count - 1);

				array.Clear();
			}
			keyHash.Clear();
		}

		/// <summary>
		/// Finds the snippet by given keywords.
		/// </summary>
		/// <param name="keywords">The keywords.</param>
		/// <param name="matchCount">The match count.</param>
		/// <returns>Snippet.</returns>
		public object FindSnippetByShortcut(IList<string> keywords, out int matchCount)
		{
			matchCount = 0;
			if (keywords == null) return null;

			// concatenate keywords
			var sb = new StringBuilder(keywords[0]);
			for (var i = 1; i < keywords.Count; i++)
			{
				sb.Append(" ");
				sb.Append(keywords[i]);
			}
			var shortcut = sb.ToString();

			// find match

			// iterate over all keywords
			for (var i = 0; i < keywords.Count; i++)
			{
				// try to match shortcut
				var obj = _shortcuts[shortcut];
				if (obj is CodeTemplate)
				{
					matchCount = keywords.Count - i;
					return obj;
				}
				if (obj is IList)
				{
					matchCount = keywords.Count - i;
					return obj;
				}

				// remove first key part and try next match
				if (i < keywords.Count - 1)
					shortcut = shortcut.Substring(keywords[i].Length + 1);
			}
			// did not find
			return null;
		}

		#endregion Hierarchy


		#region Tree ================================================================

		#region SetupTree ================================================================
		internal bool AreSameObject(object newObject, object oldObject)
		{
			return IsSameObject(newObject, oldObject);
		}

		internal void NotifyNodeAdded(INode node)
		{
			var parentNode = (CodeTemplateCollection)node.ParentNode;
			var prevSibling = ((IList)parentNode).IndexOf(node) - 1;

			// Children of the root are reported with a null parent.
			OnNodeAdded(false, _root == (object)parentNode ? null : parentNode, prevSibling < 0 ? null : (INode)parentNode[prevSibling], node);
		}

		internal void NotifyNodeDeleted(INode node)
		{
			OnNodeDeleted(new NodeEventArgs(this, node));
		}

		public override void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
		{
			_isModified = true;
			base.OnNodeMoved(parentNode, prevSiblingNode, node);
		}

		public override INode AddObject(object nodeObject)
		{
			var node = (CodeTemplateCollection)nodeObject;
			var parent = (CodeTemplateCollection)node.ParentNode;

			// find position
			var position = parent.GetPosition(node);
			parent.Insert(position, node);
			node.ParentHierarchy = this;
			node.ParentNode.IsExpanded = true;

			UpdateNodeStatus(node.ParentNode);
			INode prev = null;
			if (position != 0)
				prev = (INode)parent[position - 1];

			OnNodeAdded(false,
				node.ParentNode == (object)_root ? null : node.ParentNode,
				prev,
				node);

			// The modified flag stays set, as OnNodeAdded sets it, so the addition is saved.
			_isModified = true;
			return (INode)nodeObject;
		}

		/// <summary>
		/// Called when refresh is started.
		/// </summary>
		/// <param name="node">The node.</param>
		protected override void OnRefreshStarted(INode node)
		{
			// The shortcut tables are cleared before the base refresh rebuilds the tree.
			// EndScanForSnippets then rewrites the index and rebuilds the shortcuts.
			StartScanForSnippets();
			base.OnRefreshStarted(node);
		}

		/// <summary>
		/// Called when the Tree is refreshed.
		/// </summary>
		protected override void OnRefreshed()
		{
			base.OnRefreshed();
			EndScanForSnippets();
		}

		/// <summary>
		/// Moves the file or folder on disk first. If that throws, the in-memory tree is left
		/// unchanged. The new position is returned so the caller can find the previous sibling.
		/// </summary>
		private int MoveObject(IFileSystemObject obj, IFileSystemObject parent)
		{
			// A null parent means the first child of the root.
			if (parent == null)
				parent = (IFileSystemObject)_root[0];

			// move file on disk
			var newPath = parent.Path + Path.DirectorySeparatorChar + obj.Name;
			if (obj is CodeTemplateNode)
				File.Move(obj.Path, newPath);
			else
				Directory.Move(obj.Path, newPath);

			// update collection
			int position;
			var newParent = (CodeTemplateCollection)parent;
			position = newParent.GetPosition(obj);
			// The object is inserted into the new parent before it is removed from the old one.
			// When both are the same collection, the position was worked out with the object still
			// in place.
			newParent.Insert(position, obj);
			if (obj.Parent != null)
				((CodeTemplateCollection)obj.Parent).Remove(obj);
			else
				_root.Remove(obj);
			obj.Parent = parent;

			// update path
			obj.Path = newPath;
			newParent = obj as CodeTemplateCollection;
			// A moved folder updates the stored paths of its contents to match its new location.
			if (newParent != null)
				newParent.ChangePath(newParent);
			return position;
		}
		#endregion SetupTree

		#region Tree accessors ================================================================

		/// <summary>
		/// Changes the node object.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="newObject">The new object.</param>
		protected override void ChangeNodeObject(INode node, object newObject)
		{
			// Not Exists code templates hierarchy	
		}

		/// <summary>
		/// Gets the nodes.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>List of the node children.</returns>
		protected override IList GetNodes(INode node)
		{
			IList nodes = null;
			if (node == null) node = _root;
			var nodeCollection = node as CodeTemplateCollection;
			// Folders that have no nodes return a new empty list, not the collection itself.
			if (nodeCollection != null && nodeCollection.HasNodes)
				nodes = nodeCollection;

			// Folders refresh steatus
			if (nodes != null)
			{
				foreach (var o in nodes)
				{
					nodeCollection = o as CodeTemplateCollection;
					if (nodeCollection != null)
						nodeCollection.CheckFolderExists();
					else
					{
						var templateNode = o as CodeTemplateNode;
						if (templateNode != null)
							templateNode.CheckValid();
					}
				}
			}


			if (nodes != null)
			{
				return nodes;
			}

			return new ArrayList();
		}

		/// <summary>
		/// Creates the children.
		/// </summary>
		/// <param name="nodeObject">The node object.</param>
		/// <param name="force">if set to <c>true</c> [force].</param>
		/// <returns>list of child nodes</returns>
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			var nodes = new ArrayList();
			if (nodeObject == null)
			{
				_root.IsExpanded = true;

				_root.CreateChildren(null);
				nodes.AddRange(_root);
			}
			else
			{
				nodes.AddRange((IList)nodeObject);
			}
			return nodes;
		}

		/// <summary>
		/// Befores the start refresh.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		protected override INode BeforeStartRefresh(INode node)
		{
			return null;
		}

		/// <summary>
		/// Creates the node.
		/// </summary>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="nodeObject">The node object.</param>
		/// <returns></returns>
		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			if (nodeObject == null) return _root;
			return (INode)nodeObject;
		}

		/// <summary>
		/// Determines whether the specified new object is same object.
		/// </summary>
		/// <param name="newObject">The new object.</param>
		/// <param name="oldObject">The old object.</param>
		/// <returns>
		/// 	<c>true</c> if the specified new object is same object; otherwise, <c>false</c>.
		/// </returns>
		protected override bool IsSameObject(object newObject, object oldObject)
		{
			// Folders are equal when their paths match, ignoring case. Templates are equal only
			// when path, title, description, shortcut and code all match exactly.
			if (newObject == null || oldObject == null) return false;

			var newCollection = newObject as CodeTemplateCollection;
			if (newCollection != null)
			{
				// compare folders
				var oldCollection = oldObject as CodeTemplateCollection;
				if (oldCollection != null)
					return String.Compare(newCollection.Path, oldCollection.Path, StringComparison.InvariantCultureIgnoreCase) == 0;
			}

			CodeTemplate newTemplate = null;
			CodeTemplate oldTemplate = null;

			var newNode = newObject as CodeTemplateNode;
			if (newNode != null)
				newTemplate = newNode.Template;
			else
				newTemplate = newObject as CodeTemplate;
			if (newTemplate == null) return false;

			var oldNode = oldObject as CodeTemplateNode;
			if (oldNode != null)
				oldTemplate = oldNode.Template;
			else
				oldTemplate = oldObject as CodeTemplate;
			if (oldTemplate == null) return false;

			return newTemplate.Path == oldTemplate.Path &&
				   newTemplate.Title == oldTemplate.Title &&
				   newTemplate.Description == oldTemplate.Description &&
				   newTemplate.Shortcut == oldTemplate.Shortcut &&
				   newTemplate.Code == oldTemplate.Code;
		}

		#endregion Tree accessors

		#region Tree providers ================================================================

		/// <summary>
		/// Called when node is added.
		/// </summary>
		/// <param name="delayed">if set to <c>true</c> then is delayed.</param>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="prevSiblingNode">The prev sibling node.</param>
		/// <param name="node">The added node.</param>
		protected override void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node)
		{
			_isModified = true;
			base.OnNodeAdded(delayed, parentNode, prevSiblingNode, node);
		}

		/// <summary>
		/// Called when node is deleted.
		/// </summary>
		/// <param name="e">The <see cref="Devart.SytaTor.NodeEventArgs"/> instance containing the event data.</param>
		protected override void OnNodeDeleted(NodeEventArgs e)
		{
			_isModified = true;
			base.OnNodeDeleted(e);
		}

		#endregion Tree providers

		#region Drag&drop ================================================================
		/// <summary>
		/// Called when dragging enters the drop target.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		/// <param name="keyState">State of the key.</param>
		/// <param name="node">The node.</param>
		/// <param name="effect">The drag and drop effect.</param>
		/// <returns>Zero.</returns>
		public int DragEnter(System.Windows.Forms.IDataObject dataObject, int keyState, INode node, out System.Windows.Forms.DragDropEffects effect)
		{
			effect = System.Windows.Forms.DragDropEffects.None;
			return 0;
		}

		/// <summary>
		/// Drags the leave.
		/// </summary>
		/// <returns>Zero.</returns>
		public int DragLeave()
		{
			return 0;
		}

		/// <summary>
		/// Called when mouse is over drop target.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		/// <param name="keyState">State of the key.</param>
		/// <param name="node">The node.</param>
		/// <param name="effect">The drag and drop effect.</param>
		/// <returns>Zero.</returns>
		public int DragOver(System.Windows.Forms.IDataObject dataObject, int keyState, INode node, out System.Windows.Forms.DragDropEffects effect)
		{
			effect = System.Windows.Forms.DragDropEffects.None;
			if (dataObject != null && node != null && dataObject.GetDataPresent("CF_CODE_TEMPLATE"))
			{
				var draggedNode = (INode)dataObject.GetData("CF_CODE_TEMPLATE");
				// Dropping onto the current parent folder is refused. Dropping onto a template in
				// the same folder is also refused, because that would not move anything.
				if (node == draggedNode.ParentNode) return 0;
				if (node.ParentNode != draggedNode.ParentNode || !(node is CodeTemplateNode))
				{
					// The hover target is kept here because Drop uses it, not the node passed to
					// Drop.
					_dragTarget = node;
					effect = System.Windows.Forms.DragDropEffects.Move;
				}
			}
			return 0;
		}

		/// <summary>
		/// Drops the specified data object.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		/// <param name="keyState">State of the key.</param>
		/// <param name="parentNode">The parentNode node.</param>
		/// <param name="node">The node.</param>
		/// <param name="effect">The drag and drop effect.</param>
		/// <returns>Zero.</returns>
		public int Drop(System.Windows.Forms.IDataObject dataObject, int keyState, INode parentNode, INode node, out System.Windows.Forms.DragDropEffects effect)
		{
			effect = System.Windows.Forms.DragDropEffects.None;

			// for performace
			if (dataObject == null || !dataObject.GetDataPresent("CF_CODE_TEMPLATE"))
				return 0;

			var dataObj = (IFileSystemObject)dataObject.GetData("CF_CODE_TEMPLATE", false);
			var draggedNode = (INode)dataObj;

			// for performace
			if (node is CodeTemplateCollection && node == draggedNode.ParentNode ||
				node == null && draggedNode.ParentNode == _root)
				return 0;

			try
			{
				// If no DragOver has set _dragTarget, this line throws and the error is shown as a
				// message.
				if (_dragTarget.OverlayIndex == 215)
					throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, CodeTemplatesSR.CodeTemplates_TargetInvalid, ((IFileSystemObject)_dragTarget).Path));

				if (!dataObj.Exists)
					throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, CodeTemplatesSR.CodeTemplates_DragingNotExists, dataObj.Path));

				// Dropping on empty space moves the object to the root. Dropping on a template
				// moves it into that template's folder.
				if (node == null && parentNode == null)
					parentNode = _root;
				else if (_dragTarget is CodeTemplateCollection)
					parentNode = _dragTarget;
				else
					parentNode = _dragTarget.ParentNode;

				// The target folder is expanded and updated before the move, so its children are
				// loaded before the new node is inserted.
				if (!parentNode.IsExpanded)
				{
					parentNode.IsExpanded = true;
					UpdateNodeStatus(parentNode);
				}
				var pos = MoveObject(dataObj, (IFileSystemObject)parentNode);
				INode prev = (pos == 0 ? null : (INode)((CodeTemplateCollection)parentNode)[pos - 1]);
				OnNodeMoved(parentNode, prev, draggedNode);
				effect = DragDropEffects.Move;
			}
			catch (DirectoryNotFoundException)
			{
				ServiceManager.Messages.ShowError(null, CodeTemplatesSR.CodeTemplates_TargetFolderNotExists);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex.Message);
			}
			return 0;
		}
		#endregion Drag&drop
		#endregion Tree
	}
}
