/*
 * Abstract base for a page-by-page wizard that runs an operation, with template load and save and
 * transaction handling. Subclasses register page descriptors in RegisterPages, and each page is
 * created only when it first becomes current. NextPage and PrevPage move between steps through the
 * CanShowPage filter and the history stack, and the toolbar state follows from GetUISequenceStep.
 * Execute either runs DoExecute directly or shows a WizardForm that drives navigation, then maps
 * the aborted, executionStarted and executed flags to a WizardResult. RegisterPages must run
 * before any navigation, because pages is null until then.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Wizards
{
	public abstract class Wizard : IWizard
	{
		/// <summary>
		/// Stored in currentStep by PrevPage when the user backs out of the first page, so Execute
		/// can report CancelBeforeStart instead of Cancel.
		/// </summary>
		const int OPERATION_ABORTED = -2;

		private string caption;
		private string name;
		protected Guid provider = Guid.Empty;

		/// <summary>
		/// Each entry is a WizardPageInfo descriptor until CurrentPage replaces it with the created
		/// WizardPage, and its index is the step number.
		/// </summary>
		private ArrayList pages;
		/// <summary>
		/// Step indexes of shown pages, newest on top; PrevPage pops it to find where to return.
		/// </summary>
		private Stack history = new Stack();
		/// <summary>
		/// -1 means no page has been shown yet, so the first MakeNextPage scans from step 0.
		/// </summary>
		private int currentStep = -1;

		private IDataConnectionSupport connectionSupport;

		private string sTemplateFileName = string.Empty;
		/// <summary>
		/// Template operation name set through SetProperty; NextPage clears it, so it applies to a
		/// single forward step.
		/// </summary>
		private string operation = string.Empty;
		/// <summary>
		/// Set only when TemplateFileName really changes, and cleared once the save path passes
		/// validation, so the path is not checked again.
		/// </summary>
		private bool templateChanged;

		private bool executionStarted;

		protected bool useOutputLog = true;
		protected string actionText = string.Empty;

		private bool executed;

		protected bool aborted;

		private bool immediateExecution;

		private object initialObject;

		protected bool allowBackOut;
		protected bool checkTransaction;
		protected bool allowShowAll;

		private WizardForm wForm;

		private ArrayList selectedObjects = new ArrayList ();

		private WizardProgressEventHandler WizardProgress;
		private WizardButtonsChangeEventHandler buttonsChange;

		public Wizard (IDataConnectionSupport connectionSupport)
		{
			ConnectionSupport = connectionSupport;
		}

		/// <summary>
		/// Requires RegisterPages to have run; pages is left null afterwards.
		/// </summary>
		public virtual void Dispose()
		{
			for (int i = 0; i < pages.Count; i++)
			{
				if (pages[i] is IDisposable)
					((IDisposable)pages[i]).Dispose();
			}

			pages.Clear();
			pages = null;
		}


#region IWizard Members

		public string Caption
		{
			get { return caption; }
			protected set { caption = value; }
		}

		public string Name
		{
			get { return name; }
			protected set { name = value; }
		}

		public Guid Provider
		{
			get { return provider; }
		}

		public bool Aborted
		{
			get { return aborted; }
		}

		public virtual IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			// Keeps provider in step with the connection; a null connection gives Guid.Empty.
			set
			{
				connectionSupport = value;
				if (connectionSupport != null)
					provider = connectionSupport.Provider;
				else
					provider = Guid.Empty;
			}
		}


		/// <summary>
		/// Builds the page on first access by passing this wizard as the only constructor argument
		/// and copying caption, description, help keyword and id from the descriptor. The instance
		/// then replaces the descriptor, so later calls return the same page with its state.
		/// Returns null for -1, -2 or an index past the end.
		/// </summary>
		public IWizardPage CurrentPage
		{
			get
			{
				if (currentStep >= 0 && currentStep < pages.Count)
				{
					if (pages[currentStep] is IWizardPage)
						return (IWizardPage)pages[currentStep];
					else
					{
						WizardPageInfo info = (WizardPageInfo)pages[currentStep];
						Type pageType = info.PageType;
					
						WizardPage instance = (WizardPage)Activator.CreateInstance(pageType, new object[] { this });
						instance.Caption = info.Caption;
						instance.Description = info.Description;
						instance.HelpKeyword = info.HelpKeyword;
						instance.Id = info.Id;

						pages[currentStep] = instance;

						return instance;
					}
				}
				else
					return null;
			}
		}

		protected virtual bool NeedShowWizard
		{
			get { return true; }
		}

		protected virtual bool AllowShowAll
		{
			get { return this.allowShowAll; }
		}

		protected bool ImmediateExecution
		{
			get { return immediateExecution; }
		}

		protected int CurrentStep
		{
			get { return currentStep; }
		}

		protected bool LoadingTemplate
		{
			get { return operation == "WizardTemplateLoad"; }
		}

		/// <summary>
		/// An ArgumentException is traced and treated as a missing file.
		/// </summary>
		protected bool TemplateFileExists
		{
			get
			{
				try
				{
					return File.Exists(sTemplateFileName);
				}
				catch (ArgumentException e)
				{
					Tracer.WriteException(e);
					return false;
				}
			}
		}


		protected string CurrentPageId
		{
			get { return GetPageId(CurrentStep); }
		}


		protected bool ExecutionStarted
		{
			get { return executionStarted; }
		}

		protected ArrayList SelectedObjects
		{
			get { return selectedObjects; }
		}

		/// <summary>
		/// True only when an initial object was given, no objects were collected from the selection
		/// page, and the initial object is a database object whose type is not "Database".
		/// </summary>
		protected bool SingleObjectSelected
		{
			get
			{
				if (InitialObject == null || SelectedObjects.Count > 0)
					return false;

				IDbObject dbObject = GetInitialDbObject();
				return dbObject != null && dbObject.ObjectType != "Database";
			}
		}


		protected virtual object InitialObject
		{
			get { return initialObject; }
			// Set-once: a value can be set while the field is null, and it can be cleared to null,
			// but replacing one non-null object with another throws ArgumentException.
			set
			{
				if (initialObject == null || value == null)
					initialObject = value;
				else
					throw new ArgumentException();
			}
		}

		protected virtual ValidatePathOptions ValidatePathOptions
		{
			get { return ValidatePathOptions.AcceptFileName | ValidatePathOptions.FileMustNotExist; }
		}


		private string TemplateFileName
		{
			get { return sTemplateFileName; }
			set
			{
				if (sTemplateFileName != value)
				{
					templateChanged = true;
					sTemplateFileName = value;
				}
			}
		}


		/// <summary>
		/// File-change events are suspended for the whole run and switched back on only if they
		/// were on before. Results: aborted before execution started after backing out of step 0
		/// gives CancelBeforeStart; any other abort gives Cancel; executed runs AfterSuccessWork
		/// and gives Success; otherwise Error. The aborted flag is checked first, because DoExecute
		/// sets executed even after an abort.
		/// </summary>
		public WizardResult Execute()
		{
			bool fileChangeNotificationsEnabled = ServiceManager.FileChange.EnableRaisingEvents;
			ServiceManager.FileChange.EnableRaisingEvents = false;

			try
			{
				if (!NeedShowWizard)
				{
					DoExecute();
				}
				else
				{
					RegisterPages();

					wForm = new WizardForm();
					// StartExecution drives navigation and execution; the pages are disposed only
					// after the form closes.
					wForm.StartExecution(this, actionText);
					wForm.Dispose();

					Dispose();
				}
			}
			finally
			{
				if (fileChangeNotificationsEnabled)
					ServiceManager.FileChange.EnableRaisingEvents = true;
			}

			if (aborted)
			{
				if (!executionStarted)
				{
					if (currentStep == OPERATION_ABORTED)
						return WizardResult.CancelBeforeStart;
					else
						return WizardResult.Cancel;
				}
				else
					return WizardResult.Cancel;
			}
			else if (executed)
			{
				AfterSuccessWork();
				return WizardResult.Success;
			}
			else
				return WizardResult.Error;
		}

		public void SetButtonsState(WizardButtons buttons, bool enabled)
		{
			SetButtonsState(buttons, enabled, true);
		}

		/// <summary>
		/// Previous is stripped when it would be enabled on step 0 or before it, unless
		/// allowBackOut is set. When Next is part of the change and the flag allows it, Execute
		/// follows it: disabled with Next; on a PageWithWork step enabled while Next is disabled
		/// again, with the flag off so this does not recurse; otherwise enabled according to
		/// CanExecuteNow.
		/// </summary>
		private void SetButtonsState(WizardButtons buttons, bool enabled, bool bUpdateExecuteButton)
		{
			if (enabled && ((buttons & WizardButtons.Previous) == WizardButtons.Previous) && currentStep <= 0 && !allowBackOut)
				buttons &= ~WizardButtons.Previous;

			RaiseButtonsChangeEvent(new WizardButtonsChangeEventArgs(buttons, enabled));

			if (bUpdateExecuteButton && ((buttons & WizardButtons.Next) != 0))
			{
				if (!enabled)
					SetButtonsState(WizardButtons.Execute, false);
				else if ((GetUISequenceStep() & UISequenceStep.PageWithWork) != 0)
				{
					SetButtonsState(WizardButtons.Execute, true);
					SetButtonsState(WizardButtons.Next, false, false);
				}
				else
					SetButtonsState(WizardButtons.Execute, CanExecuteNow());
			}
		}

		/// <summary>
		/// The finally block resets immediate mode and the template operation even when the step is
		/// aborted.
		/// </summary>
		public void NextPage()
		{
			try
			{
				MakeNextPage();
			}
			finally
			{
				this.immediateExecution = false;
				this.operation = string.Empty;
			}
		}

		/// <summary>
		/// Marks the current page and every later page for reload the next time they are shown.
		/// </summary>
		public virtual void ChangeSequence()
		{
			ArrayList ids = new ArrayList();
			for (int i = this.CurrentStep; i < pages.Count; i++)
				ids.Add(this.GetPageId(i));

			ForcePagesReload(ids);
		}

		/// <summary>
		/// On step 0 this backs out of the wizard: it records OPERATION_ABORTED, sets aborted and
		/// throws. Otherwise it saves the current page, pops its own history entry and pops earlier
		/// entries until CanShowPage accepts one. Example: history 0, 2, 5 with current step 5 pops
		/// 5, then pops 2; if step 2 is accepted it becomes current and is pushed back.
		/// </summary>
		public void PrevPage()
		{
			if (currentStep == 0)
			{
				currentStep = OPERATION_ABORTED;
				aborted = true;
				throw new OperationAbortedException();
			}

			if (this.CurrentPage != null)
			{
				CurrentPage.SaveState();
				SavePageData();
			}

			int prevStep = currentStep;
			bool isStepFound = false;

			if (this.CurrentPage != null)
				history.Pop();

			string sCurrentPage = CurrentPageId;
			while (history.Count > 0)
			{
				prevStep = (int)history.Pop();

				if (CanShowPage(false, sCurrentPage, this.GetPageId(prevStep)))
				{
					isStepFound = true;
					break;
				}
			}

			if (!isStepFound)
			{
				// Fallback when history holds no acceptable step: scan downwards from the step
				// before the current one; reaching -1 means nothing was accepted, and the
				// exception below is thrown.
				for (prevStep = currentStep - 1; prevStep >= -1; --prevStep)
					if (prevStep >= 0 && CanShowPage(false, sCurrentPage, GetPageId(prevStep)))
						break;
			}

			if (prevStep < 0)
				throw new InvalidOperationException("Cannot go back from " + this.GetPageId(this.currentStep));

			currentStep = prevStep;
			history.Push(currentStep);

			SetupSequenceButtons(this.GetUISequenceStep());
			CurrentPage.LoadState();
		}

		/// <summary>
		/// Base rule: only the last page counts as a very synchronous work page; subclasses can
		/// override this to give steps other flags.
		/// </summary>
		public virtual UISequenceStep GetUISequenceStep()
		{
			if (currentStep == pages.Count - 1)
				return UISequenceStep.PageWithVerySynchronousWork;
			else
				return UISequenceStep.Default;
		}

		/// <summary>
		/// Saves and validates the current page with immediate mode off, so CurrentPageValid runs
		/// its full checks, then switches immediate mode on for the execution that follows. An
		/// abort returns false and clears the template operation; other exceptions propagate. Also
		/// returns false when there is no current page.
		/// </summary>
		public bool PrepareToExecute()
		{
			if (this.CurrentPage != null)
			{
				try
				{
					this.immediateExecution = false;
					this.MakeNextPageInternal();
					this.immediateExecution = true;
					return true;
				}
				catch (OperationAbortedException) { }
				finally
				{
					if (!this.immediateExecution)
						operation = string.Empty;
				}
			}
			return false;
		}

		/// <summary>
		/// Clears navigation so the next MakeNextPage starts again from step 0.
		/// </summary>
		public void Restart()
		{
			history.Clear();
			currentStep = -1;
			executionStarted = false;
		}

		protected virtual void DoExecuteInternal() { }
		/// <summary>
		/// If the user cancels the transaction prompt, this returns with aborted set and executed
		/// left false. executionStarted is set before DoExecuteInternal, so the base CanShowPage
		/// refuses backward moves from then on. An open transaction is committed after success, and
		/// the finally block rolls back any transaction still open after an abort or an exception.
		/// executed is set only if no exception other than OperationAbortedException escapes.
		/// </summary>
		public void DoExecute()
		{
			if (checkTransaction && !CheckTransaction(ConnectionSupport))
			{
				aborted = true;
				return;
			}

			ServiceManager.Wait.Start();
			if (useOutputLog)
			{
				ServiceManager.Output.Window.Activate();
				ServiceManager.Output.SetScroll("General", true);
			}

			try
			{
				executionStarted = true;

				DoExecuteInternal();

				if (checkTransaction && ConnectionSupport.InTransaction)
					ConnectionSupport.Commit();
			}
			catch (OperationAbortedException)
			{
				aborted = true;
			}
			finally
			{
				if (checkTransaction && ConnectionSupport.InTransaction)
					ConnectionSupport.Rollback();

				ServiceManager.Wait.Stop();
			}

			executed = true;
		}

		public virtual void Abort()
		{
			aborted = true;
		}

		/// <summary>
		/// Immediate mode skips all checks. Loading needs an existing template file. Saving with a
		/// changed name validates the path, which can rewrite sTemplateFileName through the ref
		/// argument, and adds FileMustNotExist when the file is already there. Valid or
		/// AcceptedWithQuestion clears templateChanged.
		/// </summary>
		protected virtual bool CurrentPageValid()
		{
			if (ImmediateExecution)
				return true;

			if (LoadingTemplate)
			{
				if (!TemplateFileExists)
				{
					ServiceManager.Messages.ShowError(this.CurrentPage as IWin32Window, WizardSR.TemplateNotExists);
					return false;
				}
			}
			else if (operation == "WizardTemplateSave" && templateChanged)
			{
				ValidatePathOptions options = ValidatePathOptions.AcceptFileName;
				if (TemplateFileExists)
					options |= ValidatePathOptions.FileMustNotExist;

				switch (FileUtils.ValidatePath(ref sTemplateFileName, string.Empty, options))
				{
					case ValidatePathResult.Valid:
					case ValidatePathResult.AcceptedWithQuestion:
						templateChanged = false;
						break;
					default:
						return false;
				}
			}

			return !checkTransaction || CheckTransaction(ConnectionSupport);
		}

		/// <summary>
		/// The current page is saved and validated first, then any template operation runs. A
		/// template used in immediate mode when execution is not allowed yet aborts the step. Every
		/// exception here, including that abort, is reported through HandleException and turned
		/// into OperationAbortedException. The forward scan then takes the first step CanShowPage
		/// accepts; the base CanShowPage accepts none, so without an override currentStep reaches
		/// pages.Count and no page is loaded.
		/// </summary>
		private void MakeNextPage()
		{
			MakeNextPageInternal();

			try
			{
				if (TryToUseTemplate() && this.immediateExecution && !CanExecuteNow())
					throw new OperationAbortedException();
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
				throw new OperationAbortedException();
			}

			string currentPageId = CurrentPageId;
			int next = currentStep;
			for (next++; next < pages.Count; ++next)
			{
				if (CanShowPage(true, currentPageId, GetPageId(next)))
					break;
			}

			if (next != currentStep)
			{
				currentStep = next;

				// History is pushed only when a real page is reached, so a step past the end
				// leaves no entry.
				if (this.CurrentPage != null)
					history.Push(currentStep);
			}


			if (CurrentPage != null)
			{
				SetupSequenceButtons(this.GetUISequenceStep());
				CurrentPage.LoadState();
			}
		}

		/// <summary>
		/// An empty name throws ArgumentException before the try, so it reaches the caller
		/// unwrapped. Failures to create the writer, and ArgumentExceptions thrown by the subclass
		/// writer, are wrapped in DbToolsException. The file is written as indented UTF-8 and
		/// closed in every case.
		/// </summary>
		private void SaveTemplate(string fileName)
		{
			if (fileName == null || fileName == string.Empty)
				throw new ArgumentException(ErrorsRes.EmptyFileName);

			XmlTextWriter writer = null;
			try
			{
				try
				{
					writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
				}
				catch (Exception e)
				{
					throw new DbToolsException(e.Message, e);
				}

				writer.Formatting = Formatting.Indented;

				SaveTemplate(writer);
			}
			catch (ArgumentException e)
			{
				throw new DbToolsException(e.Message, e);
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		/// <summary>
		/// A missing file raises ArgumentException, which TryToUseTemplate wraps with the
		/// TemplateNotLoaded message. The resolver is set to null so external resources are not
		/// fetched. Whitespace is skipped and the reader is moved to the root element before the
		/// subclass reads.
		/// </summary>
		private void LoadTemplate(string fileName)
		{
			XmlTextReader reader = null;
			try
			{
				if (!File.Exists(fileName))
					throw new ArgumentException(WizardSR.TemplateNotExists);

				try
				{
					reader = new XmlTextReader(fileName);
				}
				catch (Exception e)
				{
					throw new DbToolsException(e.Message, e);
				}

				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				reader.MoveToContent();

				LoadTemplate(reader);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		protected virtual void SaveTemplate(XmlTextWriter writer) { }
		protected virtual void LoadTemplate(XmlTextReader reader) { }

		public virtual bool IsPropertySupported(string propertyName)
		{
			return propertyName == "WizardPropertyAllowShowAll"
				|| propertyName == "WizardPropertyTemplateFileName"
				|| propertyName == "WizardPropertyTemplateOperation"
				|| propertyName == "WizardPropertyInitialObject";
		}

		public virtual object GetProperty(string propertyName)
		{
			if (propertyName == "WizardPropertyAllowShowAll")
				return AllowShowAll;
			else if (propertyName == "WizardPropertyTemplateFileName")
				return TemplateFileName;
			else if (propertyName == "WizardPropertyInitialObject")
				return InitialObject;
			else
				throw new ArgumentException(propertyName);
		}

		/// <summary>
		/// WizardPropertySchemaType is accepted and ignored, and unknown names throw
		/// ArgumentException. Values for the file name and operation must be strings, and
		/// InitialObject keeps its set-once rule.
		/// </summary>
		public virtual void SetProperty(string propertyName, object value)
		{
			if (propertyName == "WizardPropertySchemaType")
				return;
			else if (propertyName == "WizardPropertyTemplateFileName")
				TemplateFileName = (string)value;
			else if (propertyName == "WizardPropertyTemplateOperation")
				this.operation = (string)value;
			else if (propertyName == "WizardPropertyInitialObject")
				InitialObject = value;
			else
				throw new ArgumentException(propertyName);
		}

		/// <summary>
		/// Overrides must call this before RegisterPage, because it creates the list that
		/// RegisterPage appends to.
		/// </summary>
		protected virtual void RegisterPages()
		{
			pages = new ArrayList();
		}

		/// <summary>
		/// Registration order sets the step index of each page.
		/// </summary>
		protected void RegisterPage(Type pageType, string pageId, string caption, string description, string helpKeyword)
		{
			this.pages.Add(new WizardPageInfo(caption, description, helpKeyword, pageType, pageId));
		}


		protected virtual void AfterSuccessWork() {}

		/// <summary>
		/// Base rule: never move forward to another page, and allow backward moves only until
		/// execution has started.
		/// </summary>
		protected virtual bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			return !forward && !executionStarted;
		}

		/// <summary>
		/// Expects the current page to be an ObjectSelectPage whose SelectedObjects maps keys to
		/// SortedLists of INode. Every node's NodeObject is flattened into the cleared target list,
		/// which is then sorted, so the objects must be comparable.
		/// </summary>
		protected void SaveSelectedObjects (ArrayList objectCollection)
		{
			objectCollection.Clear ();

			IDictionaryEnumerator OuterEnum = (CurrentPage as ObjectSelectPage).SelectedObjects.GetEnumerator ();

			try
			{
				while (OuterEnum.MoveNext ())
				{
					DictionaryEntry entry = (DictionaryEntry)OuterEnum.Current;
					SortedList objects = (SortedList)entry.Value;

					foreach (DictionaryEntry pair in objects)
						objectCollection.Add (((INode)(pair.Value)).NodeObject);
				}
			}
			finally
			{
				IDisposable invalid = OuterEnum as IDisposable;
				if (invalid != null)
					invalid.Dispose ();
			}

			objectCollection.Sort ();
		}

		/// <summary>
		/// Only the object selection page copies its selection into selectedObjects.
		/// </summary>
		protected virtual void SavePageData ()
		{
			if (GetPageId (CurrentStep) == "PageObjectSelect")
				SaveSelectedObjects (this.selectedObjects);
		}

		/// <summary>
		/// Returns true when a non-empty template name is set together with a load or save
		/// operation. A load reads the file, marks every page for reload and reloads the current
		/// page. XML and argument errors are rethrown as DbToolsException with the
		/// TemplateNotLoaded message.
		/// </summary>
		private bool TryToUseTemplate()
		{
			bool templateUsed = false;

			if (!String.IsNullOrEmpty(TemplateFileName))
			{
				try
				{
					if (this.operation == "WizardTemplateLoad")
					{
						templateUsed = true;
						LoadTemplate(this.TemplateFileName);

						ArrayList ids = new ArrayList();
						for (int i = 0; i < pages.Count; i++)
							ids.Add(GetPageId(i));

						ForcePagesReload(ids);

						CurrentPage.LoadState();
					}
					else if (operation == "WizardTemplateSave")
					{
						templateUsed = true;
						SaveTemplate(this.TemplateFileName);
					}
				}
				catch (XmlException e)
				{
					throw new DbToolsException(String.Format(WizardSR.TemplateNotLoaded, e.Message), e);
				}
				catch (ArgumentException e)
				{
					throw new DbToolsException(String.Format(WizardSR.TemplateNotLoaded, e.Message), e);
				}
			}

			return templateUsed;
		}

		/// <summary>
		/// Immediate mode always allows execution; otherwise the current step must carry none of
		/// the three work flags.
		/// </summary>
		protected virtual bool CanExecuteNow()
		{
			if (ImmediateExecution)
				return true;

			return (GetUISequenceStep() & (UISequenceStep.PageWithWork | UISequenceStep.PageWithLongSynchronousWork | UISequenceStep.PageWithVerySynchronousWork)) == 0;
		}

		/// <summary>
		/// Works on both descriptors and created pages; out-of-range steps, including -1 and -2,
		/// give an empty string.
		/// </summary>
		protected string GetPageId(int step)
		{
			if (step < 0 || step >= pages.Count)
				return string.Empty;

			if (pages[step] is IWizardPage)
				return ((IWizardPage)pages[step]).Id;
			else
				return ((WizardPageInfo)pages[step]).Id;
		}

		/// <summary>
		/// Only created WizardPage instances are marked, because descriptors are built fresh
		/// anyway. Matched ids are removed from the caller's list, and the loop stops once the list
		/// is empty, so only the first page with a duplicated id is marked.
		/// </summary>
		protected void ForcePagesReload(IList ids)
		{
			for (int i = 0; i < pages.Count; ++i)
			{
				WizardPage page = pages[i] as WizardPage;
				if (page != null && ids.Contains(page.Id))
				{
					page.NextTimeReload();
					ids.Remove(page.Id);
					if (ids.Count == 0)
						return;
				}
			}
		}
		/// <summary>
		/// Copies the ids into a new ArrayList so the list overload can remove matched entries.
		/// </summary>
		protected void ForcePagesReload(params object[] ids)
		{
			ArrayList list = new ArrayList(ids.Length);
			for (int i = 0; i < ids.Length; i++)
				list.Add(ids[i]);

			ForcePagesReload(list);
		}

		protected virtual IDbObject GetInitialDbObject()
		{
			return InitialObject as IDbObject;
		}

		protected void OnProgress(WizardProgressEventArgs e)
		{
			if (WizardProgress != null)
				WizardProgress(this, e);
		}

		/// <summary>
		/// With an open transaction the user picks Commit, Rollback or Cancel: index 0 commits, 1
		/// rolls back, and any other answer returns false. No connection or no open transaction
		/// returns true.
		/// </summary>
		protected bool CheckTransaction(IDataConnectionSupport connectionSupport)
		{
			if (connectionSupport != null && connectionSupport.InTransaction)
			{
				IMessageService ms = ServiceManager.Messages;

				int res = ms.ShowCustomMessage(null,
					String.Format(StringsRes.DataConnectionSupport_CommitOnClose, connectionSupport.DataConnection.Name),
					Application.SafeTopLevelCaptionFormat,
					new string[] { GlossaryRes.Commit, GlossaryRes.Rollback, GlossaryRes.CancelButton },
					0, 2,
					MessageBoxIcon.Question);

				if (res == 0)
				{
					connectionSupport.Commit();
					ServiceManager.CommandBars.UpdateControls();
				}
				else if (res == 1)
				{
					connectionSupport.Rollback();
					ServiceManager.CommandBars.UpdateControls();
				}
				else
					return false;
			}

			return true;
		}

		/// <summary>
		/// Shows a warning only for a missing file, an invalid file name or an invalid folder name;
		/// other results show nothing.
		/// </summary>
		private void HandleProgress(string fileName, ValidatePathResult result)
		{
			if (result == ValidatePathResult.FileNotExists)
				ServiceManager.Messages.ShowWarning(null, ErrorsRes.FileNotExists);

			if (result == ValidatePathResult.InvalidFilename)
				ServiceManager.Messages.ShowWarning(null, string.Format(ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));

			if (result == ValidatePathResult.InvalidDirectoryName)
				ServiceManager.Messages.ShowWarning(null, string.Format(ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true)));
		}

		/// <summary>
		/// Uses the overridable ValidatePathOptions and may rewrite fileName through the ref
		/// argument. An ArgumentException is reported to the user and gives false.
		/// </summary>
		protected bool ValidateFile(ref string fileName)
		{
			try
			{
				ValidatePathOptions options = ValidatePathOptions;

				ValidatePathResult res = FileUtils.ValidatePath(ref fileName, null, options);
				HandleProgress(fileName, res);

				// AcceptedWithQuestion counts as valid only when the options asked before an
				// existing file is overwritten.
				return (res == ValidatePathResult.Valid || (MiscUtils.GetBit((int)ValidatePathOptions.FileMustNotExist, (int)options) && res == ValidatePathResult.AcceptedWithQuestion));
			}
			catch (ArgumentException e)
			{
				ServiceManager.HandleException(this, new DbToolsException(e.Message, e));
				return false;
			}
		}

		public event WizardProgressEventHandler Progress
		{
			// The synchronized accessors lock on this instance while a handler is added or
			// removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { WizardProgress += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { WizardProgress -= value; }
		}

		public event WizardButtonsChangeEventHandler ButtonsChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { buttonsChange += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { buttonsChange -= value; }
		}

		private void RaiseButtonsChangeEvent(WizardButtonsChangeEventArgs e)
		{
			if (buttonsChange != null)
				buttonsChange(this, e);
		}

#endregion

		/// <summary>
		/// Default steps enable Previous, Next and Finish, but on the first step without back-out
		/// Previous stays disabled. The flag checks below are independent, so a step with several
		/// flags applies each one in turn. Step 0 finally sets Previous to follow allowBackOut.
		/// </summary>
		private void SetupSequenceButtons(UISequenceStep step)
		{
			if (step == UISequenceStep.Default)
			{
				if (currentStep > 0 || allowBackOut)
					SetButtonsState(WizardButtons.Previous | WizardButtons.Next | WizardButtons.Finish, true);
				else
				{
					SetButtonsState(WizardButtons.Previous, false, false);
					SetButtonsState(WizardButtons.Next | WizardButtons.Finish, true);
				}
				return;
			}
			else if ((step & UISequenceStep.PageWithVerySynchronousWork) != 0)
			{
				SetButtonsState(WizardButtons.AllButCancel, false, false);
				SetButtonsState(WizardButtons.Execute, true);
			}

			if ((step & UISequenceStep.PageWithWork) != 0)
			{
				if (immediateExecution)
					SetButtonsState(WizardButtons.AllButCancel, true, false);
				else
				{
					SetButtonsState(WizardButtons.Previous | WizardButtons.Finish | WizardButtons.Execute, true, false);
					SetButtonsState(WizardButtons.Next, false, false);
				}
			}

			if ((step & UISequenceStep.PageWithLongSynchronousWork) != 0)
			{
				SetButtonsState(WizardButtons.AllButCancel, false, false);
				SetButtonsState(WizardButtons.Finish, true);
			}

			if (CurrentStep == 0)
				SetButtonsState(WizardButtons.Previous, allowBackOut);
		}

		/// <summary>
		/// The page saves its controls before SavePageData and validation read that state; an
		/// invalid page aborts the move. Nothing happens when there is no current page yet.
		/// </summary>
		private void MakeNextPageInternal()
		{
			if (CurrentPage != null)
			{
				CurrentPage.SaveState();

				SavePageData ();

				if (!CurrentPageValid())
					throw new OperationAbortedException();
			}
		}

	}
}
