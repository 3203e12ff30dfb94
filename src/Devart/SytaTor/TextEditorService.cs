/*
 * Creates editor controls from a type name, tracks which editor is active, and saves and restores
 * each document's bookmarks as project-options XML. A focus watcher made in the constructor drives
 * OnFocusChanged, which clears the active editor once its control no longer contains focus.
 * Disposal of the active control also clears it. Every real change of ActiveEditor raises
 * ActiveEditorChanged. Search requests go to the active editor, and Unload closes the helpers,
 * disposes the watcher and clears the active editor.
 */
using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Devart.SytaTor.Utils;
using VelneNo.Editor;
using Devart.SytaTor;

namespace Devart.SytaTor
{
	[Guid("AA296E15-3DF0-454a-B6D0-15A68DEBDCF0")]
	public class TextEditorService : ITextEditorService, ITextSearchProvider, IPersistProjectOptions
	{
		/// <summary>
		/// The editor last assigned through ActiveEditor; null when none is active.
		/// </summary>
		private ITextEditor m_activeEditor;

		/// <summary>
		/// Created in the constructor and disposed in Unload; its subscribed handler rechecks
		/// whether the active editor still holds focus.
		/// </summary>
		private FocusWatcher m_focusWatcher;

		public TextEditorService()
		{
			this.m_focusWatcher = new FocusWatcher();
			this.m_focusWatcher.Subscribe(new System.EventHandler(OnTrackFocusChanged));
		}

		#region ITextEditorService Members

		public ITextEditor ActiveEditor
		{
			get { return this.m_activeEditor; }
			set
			{
				// Assigning the same editor again returns early, so no second Disposed handler is
				// attached and no redundant ActiveEditorChanged is raised.
				if (m_activeEditor == value)
					return;

				// The old control's Disposed handler is removed before replacement, so disposing
				// an editor that is no longer active cannot clear its successor.
				if (m_activeEditor is Control)
					((Control)m_activeEditor).Disposed -= new EventHandler(OnEditorDisposed);

				this.m_activeEditor = value;

				// Only Control-derived editors are watched for disposal and focus, so any other
				// editor stays active until it is reassigned.
				if (m_activeEditor is Control)
					((Control)m_activeEditor).Disposed += new EventHandler(OnEditorDisposed);

				OnActiveEditorChanged();
			}
		}


		/// <summary>
		/// Create new TextEditor.
		/// </summary>
		public virtual object CreateEditor(string editorType)
		{
			// Every case either assigns an editor or throws, so the method never returns null.
			object theEditor = null;

			// Text, XML and SQL editors get an F1 help keyword when they expose a help context,
			// plus a popup menu from ServiceManager.CommandBars. The Inplace variants pass true to
			// the same constructors. The hex editor gets neither.
			switch (editorType)
			{
				case "TextEditor":
					{
						theEditor = new TextEditorControl();
						if (((IHelpContextProvider)theEditor).HelpContext != null)
							((IHelpContextProvider)theEditor).HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.TextEditor, HelpKeywordUsage.F1Keyword));
						((IPropertyProvider)theEditor).SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
						break;
					}
				case "XmlEditor":
					{
						theEditor = new XmlSchemeLexerHost();
						if (((IHelpContextProvider)theEditor).HelpContext != null)
							((IHelpContextProvider)theEditor).HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.XmlEditor, HelpKeywordUsage.F1Keyword));
						((IPropertyProvider)theEditor).SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
						break;
					}
				case "SqlEditor":
					{
						theEditor = new NavigationBarEditor();
						if (((IHelpContextProvider)theEditor).HelpContext != null)
							((IHelpContextProvider)theEditor).HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.SqlEditor, HelpKeywordUsage.F1Keyword));
						((IPropertyProvider)theEditor).SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupSqlEditor"]);
						break;
					}
				case "InplaceTextEditor":
					{
						theEditor = new TextEditorControl(true);
						if (((IHelpContextProvider)theEditor).HelpContext != null)
							((IHelpContextProvider)theEditor).HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.TextEditor, HelpKeywordUsage.F1Keyword));
						((IPropertyProvider)theEditor).SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
						break;
					}
				case "InplaceXmlEditor":
					{
						theEditor = new XmlSchemeLexerHost(true);
						if (((IHelpContextProvider)theEditor).HelpContext != null)
							((IHelpContextProvider)theEditor).HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.XmlEditor, HelpKeywordUsage.F1Keyword));
						((IPropertyProvider)theEditor).SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupTextEditor"]);
						break;
					}
				case "InplaceSqlEditor":
					{
						// The inplace SQL editor is the only variant that also hides its gutter.
						theEditor = new NavigationBarEditor(true);
						if (((IHelpContextProvider)theEditor).HelpContext != null)
							((IHelpContextProvider)theEditor).HelpContext.Keywords.Add(new HelpKeyword(CommonHelpKeywords.SqlEditor, HelpKeywordUsage.F1Keyword));
						((IPropertyProvider)theEditor).SetProperty("GutterVisible", false);
						((IPropertyProvider)theEditor).SetProperty("PopupMenuBar", ServiceManager.CommandBars["PopupSqlEditor"]);
						break;
					}
				case "HexEditor":
					{
						theEditor = new HexEditor();
						break;
					}
				// Matching is exact and case-sensitive, so "sqleditor" lands here and throws.
				default:
					{
						throw new NotSupportedException("Specified editorType is not supported");
					}
			}
			return theEditor;
		}

		public virtual void Unload()
		{
			// Setting ActiveEditor to null last also unhooks the Disposed handler and raises
			// ActiveEditorChanged if an editor was still active.
			CompletionWindowHooks.Shutdown();

			FindReplaceHelper.Close();

			this.m_focusWatcher.Dispose();
			this.ActiveEditor = null;
		}

		public event System.EventHandler ActiveEditorChanged;

		/// <summary>
		/// The assigned value is ignored.
		/// </summary>
		public string SearchFilter { set { } }

		public ITextSearchProvider GetSearchTarget()
		{
			// The active editor must also implement ITextSearchProvider; if it does not, the cast
			// throws InvalidCastException.
			if (this.m_activeEditor != null)
				return ((ITextSearchProvider)this.ActiveEditor).GetSearchTarget();
			return null;
		}

		/// <summary>
		/// There are no further search targets, so this always returns null.
		/// </summary>
		public ITextSearchProvider GetNextTarget() { return null; }


		#region IPersistProjectOptions Members

		/// <summary>
		/// Expects Bookmarks &gt; Document(Moniker) &gt; Bookmark(Line, Character) and reads until
		/// the enclosing end element; any other top-level tag throws.
		/// </summary>
		public bool LoadProjectOptions(System.Xml.XmlTextReader reader)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;

				if (reader.Name == "Bookmarks")
				{
					// An empty <Bookmarks/> element is skipped without reading any children.
					while (!reader.IsEmptyElement && reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement)
						{
							XmlHelper.CheckTag(reader, "Bookmarks", true);
							break;
						}

						XmlHelper.CheckTag(reader, "Document", false);

						string moniker = reader.GetAttribute("Moniker");
						// If the moniker matches no open document, or that document has no "Text"
						// view, control stays null: its bookmarks are still read to keep the
						// reader aligned, but they are discarded.
						ITextEditor control = null;
						IDocument doc = ServiceManager.Documents.FindDocument(moniker);
						if (doc != null)
							control = (doc.Views["Text"] != null) ? doc.Views["Text"].Control as ITextEditor : null;

						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.EndElement)
							{
								XmlHelper.CheckTag(reader, "Document", true);
								break;
							}

							XmlHelper.CheckTag(reader, "Bookmark", false);

							string lineValue = reader.GetAttribute("Line");
							string posValue = reader.GetAttribute("Character");

							// The attributes are captured before ReadEndElement moves the reader
							// past the Bookmark element.
							reader.ReadEndElement();
							XmlHelper.CheckTag(reader, "Bookmark", true);

							if (control == null || string.IsNullOrEmpty(lineValue) || string.IsNullOrEmpty(posValue)) continue;

							int line, pos;
							// A value that is not an integer, such as Line="abc", is traced and
							// that bookmark alone is skipped.
							try
							{
								line = int.Parse(lineValue);
								pos = int.Parse(posValue);
							}
							catch (Exception ex)
							{
								Tracer.WriteException(new Exception("Failed to convert value from string to native type.", ex));
								continue;
							}
							// A bookmark is set only when GetText for a zero-size rectangle at
							// (pos, line) returns text. This call and the one below assume the
							// editor is a TextEditorControl.
							if (string.IsNullOrEmpty(control.GetText(new Rectangle(pos, line, 0, 0)))) continue;
							((TextEditorControl)control).BookMarks.SetBookMark(new Point(pos, line), int.MaxValue);
						}
					}
				}
				else
					throw new Exception(String.Format("Unexpected tag '{0}'.", reader.Name));
			}
			// Reaching the end always returns true; malformed structure throws instead.
			return true;
		}

		public bool SaveProjectOptions(XmlTextWriter writer)
		{
			// Maps each document to its bookmark collection; documents without a Text view, or
			// with zero bookmarks, are left out.
			Hashtable list = new Hashtable();

			// collecting currently defined bookmarks for open documents
			if (ServiceManager.Documents.Count > 0)
			{
				foreach (IDocument document in ServiceManager.Documents)
				{
					ITextEditor control = (document.Views["Text"] != null) ? document.Views["Text"].Control as ITextEditor : null;
					if (control != null && ((TextEditorControl)control).BookMarks.Count > 0)
						list.Add(document, ((TextEditorControl)control).BookMarks);
				}
			}

			// With no bookmarks anywhere, false is returned and nothing is written.
			if (list.Count == 0) return false;

			// let the saving begin
			writer.WriteStartElement("Bookmarks");
			{
				// Hashtable enumeration does not keep insertion order, so documents may be written
				// in any order; loading is unaffected because each document is looked up by
				// moniker.
				foreach (IDocument document in list.Keys)
				{
					writer.WriteStartElement("Document");
					writer.WriteAttributeString("Moniker", document.Moniker);
					foreach (IBookMark bookmark in ((IBookMarks)list[document]))
					{
						writer.WriteStartElement("Bookmark");
						// Written with ToString so LoadProjectOptions can read the values back
						// with int.Parse.
						writer.WriteAttributeString("Line", bookmark.Line.ToString());
						writer.WriteAttributeString("Character", bookmark.Pos.ToString());
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			} writer.WriteEndElement();

			return true;
		}

		#endregion


		#region Creating Controls



		/// <summary>
		/// Each call returns a new control instance.
		/// </summary>
		public static System.Windows.Forms.Control FindReplaceControlCreator()
		{
			return (System.Windows.Forms.Control)new FindReplaceControl();
		}

		public static System.Windows.Forms.Control FindResultsControlCreator()
		{
			return (System.Windows.Forms.Control) new FindResultsControl();
		}

		#endregion

		private void OnActiveEditorChanged()
		{
			// Without subscribers the event field is null, so nothing is raised.
			if (ActiveEditorChanged != null)
				ActiveEditorChanged(this, EventArgs.Empty);
		}

		protected virtual void OnFocusChanged()
		{
			// An editor that is not a Control is never cleared here.
			if(this.m_activeEditor is Control && !((Control)this.m_activeEditor).ContainsFocus)
				this.ActiveEditor = null;
		}

		private void OnEditorDisposed(object sender, EventArgs e)
		{
			// Only the active control's Disposed event is hooked, so sender is always the active
			// editor and is not checked.
			ActiveEditor = null;
		}

		private void OnTrackFocusChanged(object sender, EventArgs e)
		{
			OnFocusChanged();
		}

		#endregion
	}
}
