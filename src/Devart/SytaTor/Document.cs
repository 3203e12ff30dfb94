using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;

namespace Devart.SytaTor
{
	/// <summary>
	/// Класс, реализующий базовые функции документов.
	/// </summary>
	public class Document : IDocument, IDisposable
	{		
		#region fields

		protected bool isNew;
		protected string name = string.Empty;
		protected string fileName = string.Empty;
		protected string initialView;
		protected DocumentViewCollection views = new DocumentViewCollection();

		private int imageId = -1;
		private IDocumentWindow window;
		private bool readOnly;
		private bool bLockWindow;
		static protected bool firstActivate = true;

		private IHierarchy hierarchy;
		private INode node;
		private bool isDisposed;
		#endregion

		#region constructors
		public Document(IHierarchy hierarchy, INode item, string initialView)
		{
			this.hierarchy = hierarchy;
			this.node = item;
			this.initialView = initialView;
			isNew = true;
		}

		public Document(IHierarchy hierarchy, INode item, params DocumentView[] documentViews)
			: this(hierarchy, item, "")
		{
			foreach (DocumentView view in documentViews)
				this.views.Add(view);
		}
		#endregion constructors

		#region IDisposable Members

		/// <summary>
		/// Освобождает контролы вкладок.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// View controls are disposed before the collection is cleared, since the
				// references are lost after Clear.
				for (int i = 0; i < views.Count; i++)
					if (views[i].Control != null)
						views[i].Control.Dispose();

				views.Clear();

				if (window != null)
				{
					((IDisposable)window).Dispose();
					window = null;
				}
			}
		}

		#endregion

		#region interface implementation

		#region properties

		/// <summary>
		/// Имя документа (выводится в Текст окна)
		/// </summary>
		public virtual string Name
		{
			get { return name; }
			set
			{
				if (name != value)
				{
					// Null is stored as an empty string, so Name never returns null.
					if (value == null)
						name = "";
					else
						name = value;

					if (!bLockWindow && window != null)
						window.OnDocumentStateChanged();
				}
			}
		}
		/// <summary>
		/// Полный путь к файлу Документа (запись/чтение)
		/// </summary>
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}
		public virtual string Moniker
		{
			get { return fileName; }
		}
		/// <summary>
		/// Индекс иконки документа
		/// </summary>
		public virtual int ImageId
		{
			get { return imageId; }
			set { imageId = value; }
		}
		public INode Item
		{
			get
			{
				return node;
			}
			set
			{
				node = value;
				// The hierarchy follows the node's parent hierarchy. A null node leaves the
				// hierarchy unchanged.
				if (node != null && this.hierarchy != node.ParentHierarchy)
					this.hierarchy = node.ParentHierarchy;
			}
		}
		public IHierarchy Hierarchy
		{
			get { return this.hierarchy; }
			set { this.hierarchy = value; }
		}

		/// <summary>
		/// Коллекция вкладок документа
		/// </summary>
		public IDocumentViewCollection Views
		{
			get { return this.views; }
		}
		/// <summary>
		/// Имя вкладки, которая будет активирована при открытии документа
		/// </summary>
		public string InitialView
		{
			get { return initialView; }
		}

		/// <summary>
		/// Ссылка на окно, в котором открыт документ
		/// </summary>
		public virtual IDocumentWindow Window
		{
			get { return window; }
			set { window = value; }
		}
		/// <summary>
		/// Новый документ (true), или открывается из файла (false)
		/// </summary>
		public bool IsNew
		{
			get { return isNew; }
			set { isNew = value; }
		}
		/// <summary>
		/// Документ открыт только для чтения
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				IProject project = this.Hierarchy as IProject;
                // A locked project makes the document read-only whatever the own flag says. The
                // setter changes only the own flag.
                return readOnly || (project != null && project.IsLocked);
			}
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					if (!bLockWindow && window != null)
						window.OnDocumentStateChanged();
				}
			}
		}
		/// <summary>
		/// Документ был изменен (true) или сохранен (false)
		/// </summary>
		public virtual bool Modified
		{
			// Only a new document inside a project counts as modified, and CanUndo follows this
			// value.
			get { return (this.IsNew && this.Hierarchy is IProject); }
		}

		/// <summary>
		/// Есть ли действия Отменить
		/// </summary>
		public virtual bool CanUndo
		{
			get { return Modified; }
		}
		/// <summary>
		/// Есть ли действия Вернуть
		/// </summary>
		public virtual bool CanRedo
		{
			get { return false; }
		}
		/// <summary>
		/// documents can be virtual - it means they are not supposed to be opened 
		/// in the editor, and loaded dynamically
		/// </summary>
		public virtual bool Virtual
		{
			get { return false; }
			set { ; }
		}
		/// <summary>
		/// object used for the Undo operations
		/// </summary>
		public virtual object UndoManager
		{
			get { return null; }
		}
		protected bool LockWindowUpdate
		{
			get { return bLockWindow; }
			set
			{
				if (bLockWindow != value)
				{
					bLockWindow = value;
					// Unlocking sends one state notification, covering the changes whose
					// notifications were suppressed while locked.
					if (!bLockWindow && window != null)
						window.OnDocumentStateChanged();
				}
			}
		}
		#endregion //properties

		#region events
		public virtual void OnClose()
		{
		}

		public virtual void OnClosing(ref SaveOptions saveOptions)
		{
			// A new document outside a project is never reported as modified, so closing it is set
			// to save.
			if (IsNew && !Modified)
				saveOptions = Devart.SytaTor.SaveOptions.Save;
		}
		public virtual void OnActivate()
		{
			// The flag is static, so the trial check runs once per process, on the first
			// activation of any document, not once per document.
			if (firstActivate)
			{
				// The flag is cleared before the check, so the check is not repeated even if it
				// throws.
				firstActivate = false;
				IProductInfo productInfo = ServiceManager.Shell.ProductInfo;
				if (productInfo != null)
					productInfo.CheckTrial(DialogWindowKind.Days);
			}
		}
		public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
		}
		public virtual void OnActiveViewChanged(IDocumentView view)
		{
			SetHelpContext();
		}
		public virtual void OpenView(IDocumentView view)
		{
			view.Visible = true;
			if (window != null)
				window.OnViewOpen(view);
		}		
		#endregion //events

		#region methods
		/// <summary>
		/// Инициализация документа
		/// </summary>
		public virtual void Load(string moniker)
		{
			throw new NotSupportedException(SR.Document_LoadNotSupported);
		}
		/// <summary>
		/// Сохранить
		/// </summary>
		public virtual void Save()
		{
		}
		public virtual void Undo()
		{
		}
		public virtual void Redo()
		{
		}
		/// <summary>
		/// Провайдер контрола для окна схемы документа
		/// </summary>
		/// <returns></returns>
		public virtual Control GetOutline()
		{
			return null;
		}
		public override string ToString()
		{
			// The file path is shown unless it is empty, or the document is new and its file name
			// without extension differs from the file part of Name. With FileName
			// "C:\q\Query1.sql", Name "Query1" gives the path, but Name "Query2" gives "Query2".
			if (this.FileName != "" && !(this.IsNew && Path.GetFileNameWithoutExtension(this.FileName) != Path.GetFileName(this.Name)))
				return this.FileName;
			else
				return this.Name;
		}
		public virtual void SetModified(bool modified)
		{
			if (!bLockWindow && window != null)
				window.OnDocumentStateChanged();

			// The window is told about any change, but the document service hears only about
			// changes that set the modified state.
			if (modified)
				ServiceManager.Documents.NotifyDocumentChanged(this, false);
		}
		protected bool CanOpenText(string text)
		{
			// Once a window exists the document is being reopened, so the scan and the question
			// are skipped.
			if (Window != null)
				return true; //шумим только при первом открытии файла, не при переоткрытии

			int index = 0; //проверка, выдавать ли сообщение о длин. строках
			bool bHasLongStrings = false;
			// Each pass measures one line, from index up to the next newline or the end of the
			// text. Empty text skips the loop and opens without asking. The text must not be null.
			while (index < text.Length)
			{
				int indexTemp = text.IndexOf("\n", index);
				if (indexTemp == -1)
					indexTemp = text.Length;
				// A line of 10000 or more characters, newline excluded, counts as long. For
				// example, "abc\n" followed by 10000 characters and no newline stops here on the
				// second line.
				if (indexTemp - index >= 10000)
				{
					bHasLongStrings = true;
					break;
				}
				index = indexTemp + 1;
			}
			if (bHasLongStrings && !ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, SR.SqlDocument_AskLoadLongStrings))
				return false;

			return true;
		}

		private void SetHelpContext()
		{
			// Both the window and its active view must be set here, otherwise this throws.
			IHelpContextProvider helpContextProvider = this.window.ActiveView.Control as IHelpContextProvider;
			if (helpContextProvider != null)
				this.window.HelpContext = helpContextProvider.HelpContext;
			else
				this.window.HelpContext = null;
		}
		#endregion //methods

		#region IDocument Members

		/// <summary>
		/// Get list of suitable document formats to save this document.
		/// Format represents some instances (most often one instance is used) of other class which
		/// implements some formatting algorithm that results in text with unique markup in context of
		/// document output. If document output is not translated to text it may be copied as it is.
		/// </summary>
		/// <param name="formatList">List of suitable formats.
		/// Format is an instance of any class that may represent document format and expose format-specific
		/// properties/methods.
		/// Document itself decides what is returned in list: new instances or same instances every time list
		/// is returned. 
		/// First element in returned list is recommended format. Document itself cannot select recommended
		/// format because such selection is either scenario or user preferences (e.g. previous operations,
		/// last used format, user default setting,etc.). </param>
		/// <param name="currentFormatIndex">Index in list of format that represent current document formatting and
		/// last operations.</param>
		public virtual void GetFormatList(System.Collections.IList formatList, ref int currentFormatIndex)
		{
			//not supported
			throw new NotSupportedException();
		}

		/// <summary>
		/// Save document to new file with specified format
		/// </summary>
		/// <param name="targetFilePath">Path to target file. If file with such name exists - it is overwritten.</param>
		/// <param name="formatIndex">Index of format in list got by GetFormatList()</param>
		/// <param name="saveCopy">If true - a copy of document saved to targetFilePath - no instead
		/// existing document file (if any) is redirected to targetFilePath and document becomes not saved.</param>
		public virtual void Save(string targetFilePath, int formatIndex, bool saveCopy)
		{
			//not supported
			throw new NotSupportedException();
		}

		#endregion

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// The guard makes repeated Dispose calls do nothing.
			if (!isDisposed)
			{
				Dispose(true);
				System.GC.SuppressFinalize(this);
				isDisposed = true;
			}
		}

		#endregion
	}
}
