/*
 * Models a plain text file as a document with one "Text" view backed by an editor from
 * ServiceManager.TextEditors. Its text lives in the editor once one exists and in a private field
 * otherwise, and the Text property hides which one is used. The loading flag is raised around
 * every programmatic text assignment so that the editor's TextChanged event does not mark the
 * document modified. Load reads the file after reserving memory, Save writes it back, and both
 * finish by clearing the modified state.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Runtime;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class TextDocument : Document, IPersistFileFormat
	{
        #region Fields
        private ITextEditor textEditor = null;

		private bool loading = false;

		private string text = null;
        #endregion

        #region Properties
		public override int ImageId
		{
			get 
            {
				// Chooses the icon by extension with a case-insensitive comparison, so "notes.TXT"
				// gets 139 and every other extension gets 134.
				if (String.Compare(Path.GetExtension(fileName), ".txt", StringComparison.InvariantCultureIgnoreCase) == 0)
					return 139;
				return 134; 
			}
		}

		public override bool Modified
		{
			get
			{
				// The document counts as modified if either the base flag or the editor's own flag
				// is set.
				bool bModified = base.Modified;
				if (!bModified && textEditor != null)
					bModified = textEditor.Modified;
				return bModified;
			}
		}

		public override object UndoManager
		{
			get
			{
				if (textEditor != null)
					return textEditor.UndoManager;
				return base.UndoManager;
			}
		}

		protected virtual string EditorType
		{
			get { return "TextEditor"; }
		}

		private string Text
		{
			get 
            {
				if (textEditor != null)
					return textEditor.Text;
				return text; 
			}
			set
			{
				if (textEditor != null)
					textEditor.Text = value;
				else
					text = value;
			}
		}
        #endregion

        #region TextDocument Contructor
		public TextDocument(string fileName, IHierarchy hierarchy, INode item) 
			:	base(hierarchy, item, "Text")
		{
			this.fileName = fileName;
			Name = System.IO.Path.GetFileName(fileName);
			// The constructor creates the "Text" view and at once attaches an editor to it, so
			// each later use of textEditor refers to that editor.
			views.Add(new DocumentView("Text", GlossaryRes.Text, "Text", string.Empty, 1300, 1400));

			CreateTextEditor(views["Text"]);
		}
        #endregion

        #region Event handling
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (textEditor != null)
					textEditor.TextChanged -= new TextChangedEventHandler(OnViewTextChanged);
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Trigger's Document.OnDocumentStateChanged event.
		/// </summary>
		private void DocumentModified()
		{
			// The window is told about the state change only while the document is new or the
			// editor is empty.
			if ((isNew || textEditor.IsEmpty) &&
				Window != null)
				Window.OnDocumentStateChanged();
		}

		private void OnViewControlLostFocus(object sender, EventArgs e)
		{
			if (Window != null)
				((IWindow)Window).SelectedObject = null;
		}

		private void OnViewTextChanged(ITextEditor sender, TextChangedEventArgs e)
		{
			// Edits made during loading are ignored here. Only user changes set the modified flag
			// and notify the window.
			if (!loading)
			{
				SetModified(true);
				DocumentModified();
			}
		}
        #endregion

        #region Methods
        public override void Load(string fileName)
		{
			this.fileName = fileName;
			Name = System.IO.Path.GetFileName(fileName);
			
			try
			{
				// Asks for four times the file size up front, in megabytes rounded up. An
				// empty file still asks for 1.
				int length = FileUtils.GetFileLength(fileName);
				// The 64-bit multiply keeps large files from overflowing. For a 3,000,000-byte
				// file, (12,000,000 + 1,048,575) / 1,048,576 = 12.
				if (length > 0)
					length = (int)(((long)length*4 + 1024*1024 - 1) / (1024*1024));
				else
					length = 1;
				
				// Mono does not implement MemoryFailPoint.
				using (IDisposable failPoint = Type.GetType("Mono.Runtime") == null ? new MemoryFailPoint(length) : null)
				{
					StreamReader streamReader = new StreamReader(fileName, Encoding.Default);
					if (streamReader != null)
					{
						string text = streamReader.ReadToEnd();
						streamReader.Close();

						// Content rejected by CanOpenText aborts the load before any state
						// changes.
						if (!CanOpenText(text)) 
							throw new OperationAbortedException();

						// The flag keeps the OnViewTextChanged handler from treating the loaded
						// text as an edit.
						loading = true;
						Text = text;
						loading = false;
					}
				
					isNew = false;
					// A file marked read-only on disk opens as a read-only document.
					ReadOnly = System.IO.File.Exists(fileName) && ((System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) != 0);                                                                    
					SetModified(false);
				}
			}
			catch (InsufficientMemoryException)
			{
				throw new DbToolsException(string.Format(CultureInfo.InvariantCulture, SR.FileSizeTooLarge, fileName));
			}
		}

		public override void Save(string fileName, int formatIndex, bool saveCopy)
		{
			// An empty or null name saves over the document's current file.
			if (fileName == "" || fileName == null)
				fileName = this.fileName;

			// save the file to file system
			StreamWriter streamWriter = new StreamWriter(fileName, false, Encoding.Default);
			try
			{
				streamWriter.Write(Text);
				streamWriter.Flush();
			}
			finally
			{
				streamWriter.Close();
			}

			// A copy writes the text but leaves the file name, the new flag and the modified state
			// untouched.
			if (saveCopy)
				return;

			isNew = false;
			if (fileName != this.fileName)
			{
				this.fileName = fileName;
				this.name = System.IO.Path.GetFileName(fileName);
				// A rename changes the displayed name, and the window is notified explicitly only
				// when the document is not modified.
				if (!Modified && Window != null)
					Window.OnDocumentStateChanged();
			}
			SetModified(false);
		}

		public override void OpenView(IDocumentView view)
		{
			if (view.Control == null)
				CreateTextEditor(view);

			base.OpenView (view);
		}

		private void CreateTextEditor(IDocumentView view)
		{
			// An editor is created only for a view that has no control yet, and the new editor
			// replaces the one held in textEditor. Either way the view is marked visible.
			if (view.Control == null)
			{
				textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(EditorType);
				textEditor.TextChanged += new TextChangedEventHandler(OnViewTextChanged);
				((DocumentView)view).Control = (Control)textEditor;
				textEditor.Document = this;
				loading = true;
				textEditor.Text = Text;
				loading = false;
			}
			view.Visible = true;
		}

		public override void SetModified(bool modified)
		{
			// The flag is pushed to the editor as well, so that the Modified getter, which ORs
			// both flags, clears too.
			if (textEditor != null)
				textEditor.Modified = modified;

			base.SetModified (modified);
		}

		public override void GetFormatList(IList formatList, ref int currentFormatIndex)
		{
			// Inserting at index 0 lets a derived class insert its own filter ahead of this one
			// afterwards.
			formatList.Insert(0, GlossaryRes.TextFileFilter);
			currentFormatIndex = 0;
		}
        #endregion
	}
}
