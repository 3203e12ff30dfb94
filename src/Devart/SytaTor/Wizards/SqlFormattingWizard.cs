/*
 * Formats SQL files in bulk with a formatter from the language service. The wizard pages set the
 * source mode, folders or files, file mask, subfolder option and keep-open option through
 * string-keyed properties. On execution, FormatAndSave builds the file list. It may then ask for
 * confirmation, which it remembers in the registry. Each file is formatted by Format_ProcessFile,
 * which either rewrites it on disk or replaces its text in an open editor. Progress is measured in
 * bytes processed, and Abort takes effect between files, not within one.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.Win32;

using Devart.Data;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.Wizards
{
	public class SqlFormattingWizard : Wizard
	{
		/// <summary>
		/// Registry value name holding 1 or 0 for whether the confirmation dialog appears.
		/// </summary>
		private const string ShowMessage = "ShowMessage";
		private string registryKeyName;

		private ICodeFormatter _formatter;
		/// <summary>
		/// Set by Abort and checked before each file in FormatAndSave, so the file being formatted
		/// always finishes first.
		/// </summary>
		private bool _aborted = false;
		/// <summary>
		/// True means _selectedItems holds file paths. False means it holds folders to scan with
		/// _fileMask. It also decides which item page CanShowPage allows.
		/// </summary>
		private bool _sourceIsFiles = false;
		private bool _includeSubFolders = false;
		/// <summary>
		/// When true, changed files are opened in the editor instead of written, and no
		/// confirmation is asked. The confirmation dialog can also switch it on for the run.
		/// </summary>
		private bool _keepModifiedFilesOpen = false;
		private string[] _selectedItems;
		private string _fileMask = string.Empty;

		public SqlFormattingWizard(ILanguageService languageService)
			: base(null)
		{
			// One formatter instance is created here and reused for every file.
			_formatter = languageService.CreateFormatter();
			this.Name = "SqlFormattingWizard";
			this.Caption = Devart.SytaTor.WizardSR.SqlFormatterWizard_Caption;
			this.actionText = Devart.SytaTor.WizardSR.SqlFormatterWizard_ActionText;
			// Built from Name, so Name must be assigned before this line.
			this.registryKeyName = ServiceManager.Shell.RegistryRoot + "Dialogs\\Wizards" + this.Name;
		}

		public override void Abort()
		{
			base.Abort();
			this._aborted = true;
		}

		protected override void RegisterPages()
		{
			base.RegisterPages();

			this.RegisterPage(typeof(ChooseSourcePage), "PageChooseSource", Devart.SytaTor.WizardSR.ChooseSourcePage_Caption, Devart.SytaTor.WizardSR.ChooseSourcePage_Description, CommonHelpKeywords.ChooseSourcePage);
			this.RegisterPage(typeof(ChooseItemsPage), "PageChooseItemsFile", Devart.SytaTor.WizardSR.ChooseItemsPage_FileMode_Caption, Devart.SytaTor.WizardSR.ChooseItemsPage_FileMode_Description, CommonHelpKeywords.ChooseFilesPage);
			this.RegisterPage(typeof(ChooseItemsPage), "PageChooseItemsDirectory", Devart.SytaTor.WizardSR.ChooseItemsPage_DirectoryMode_Caption, Devart.SytaTor.WizardSR.ChooseItemsPage_DirectoryMode_Description, CommonHelpKeywords.ChooseDirectoriesPage);
			this.RegisterPage(typeof(ProgressPage), "PageProgress", Devart.SytaTor.WizardSR.SqlFormatterWizard_ProgressPageCaption, Devart.SytaTor.WizardSR.SqlFormatterWizard_ProgressPageDescription, CommonHelpKeywords.FormatterProgressPage);
		}

		protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			// Exactly one of the two item pages is ever shown, chosen by _sourceIsFiles. Every
			// other page is allowed.
			if (candidateId == "PageChooseItemsFile")
				return this._sourceIsFiles;
			else if (candidateId == "PageChooseItemsDirectory")
				return !this._sourceIsFiles;

			return true;
		}

		public override UISequenceStep GetUISequenceStep()
		{
			if (this.CurrentPageId == "PageChooseItemsFile" || this.CurrentPageId == "PageChooseItemsDirectory")
				return UISequenceStep.ReadyOrDataSource;
			else if (this.CurrentPageId == "PageProgress")
				return UISequenceStep.Progress;

			return base.GetUISequenceStep();
		}

		protected override void DoExecuteInternal()
		{
			base.DoExecuteInternal();

			try
			{
				// Stop sits in finally so the wait indicator ends even when formatting throws
				// OperationAbortedException.
				ServiceManager.Wait.Start();

				this.FormatAndSave();
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		#region Helpers

		/// <summary>
		/// CreateSubKey makes the key if it is absent. The key is closed in finally even if writing
		/// fails.
		/// </summary>
		private void SetShowMessage(bool bValue)
		{
			RegistryKey regKey = null;
			try
			{
				regKey = Registry.CurrentUser.CreateSubKey(this.registryKeyName);

				if (regKey != null)
					regKey.SetValue(ShowMessage, bValue ? 1 : 0);
			}
			finally
			{
				if (regKey != null)
					regKey.Close();
			}
		}

		/// <summary>
		/// Returns true when the key or the value is missing, because the default is 1. The stored
		/// value is cast to int.
		/// </summary>
		private bool IsShowMessage()
		{
			RegistryKey regKey = null;
			try
			{
				regKey = Registry.CurrentUser.OpenSubKey(this.registryKeyName);

				if (regKey != null)
					return ((int)regKey.GetValue(ShowMessage, 1) != 0);
			}
			finally
			{
				if (regKey != null)
					regKey.Close();
			}

			return true;
		}


		private void FormatAndSave()
		{
			int progress = 0;
			int numOk = 0;

			float totalFilesSize = 0f, currFilesSize = 0f;
			System.Collections.ArrayList files = new System.Collections.ArrayList();
			string fileName;

			// Listed files are taken as they are. Folders are expanded using the mask patterns
			// built once here.
			if (this._sourceIsFiles)
				files.AddRange(this._selectedItems);
			else
			{
				Regex[] regexArray = MiscUtils.MakeFileMaskPatterns(this._fileMask);
				foreach (string folder in this._selectedItems)
					FillFiles(folder, files, regexArray);
			}

			// Answering No shows a cancel message and throws OperationAbortedException out of
			// DoExecuteInternal before any file is touched. Otherwise the dialog's checkboxes are
			// saved and applied.
			if (!this._keepModifiedFilesOpen && this.IsShowMessage())
			{
				ConfirmFormatDialog showMsgDlg = new ConfirmFormatDialog();
				if (showMsgDlg.ShowDialog() == DialogResult.No)
				{
					ServiceManager.Messages.ShowMessage(null, Devart.SytaTor.WizardSR.FormattingCancelled);
					throw new OperationAbortedException();
				}
				SetShowMessage(showMsgDlg.IsShowMessageChecked);
				this._keepModifiedFilesOpen = showMsgDlg.IsKeepOpenChecked;
			}

			// Files that no longer exist add nothing to the total.
			foreach (string file in files)
			{
				if (File.Exists(file))
					totalFilesSize += new FileInfo(file).Length;
			}

			this.OnProgress(new WizardProgressEventArgs(progress, string.Format(Devart.SytaTor.WizardSR.SqlFormatterWizard_ProgressText, 0, files.Count)));

			for (int i = 0; i < files.Count; i++)
			{
				if (this._aborted)
					throw new OperationAbortedException();

				fileName = (string)files[i];

				currFilesSize += new FileInfo(fileName).Length;

				if (this.Format_ProcessFile(fileName))
					numOk++;

				// Example: a total of 400 bytes with 100 processed gives 25. If every file is
				// empty, the total is 0 and progress jumps to 100 rather than dividing by zero.
				progress = totalFilesSize > 0f ? (int)((currFilesSize / totalFilesSize) * 100) : 100;
				this.OnProgress(new WizardProgressEventArgs(progress, string.Format(Devart.SytaTor.WizardSR.SqlFormatterWizard_ProgressText, i + 1, files.Count)));
			}

			// Reports files found against files actually changed. Unchanged, binary and failed
			// files are not counted as changed.
			ServiceManager.Output.OutputString("General", string.Format(Devart.SytaTor.WizardSR.SqlFormatterWizard_Result, files.Count, numOk), true);
		}

		/// <summary>
		/// Recursive: a folder's matching files are added before its subfolders are visited, and
		/// only when _includeSubFolders is set.
		/// </summary>
		private void FillFiles(string path, ArrayList files, Regex[] regexArray)
		{
			string[] folderFiles = Directory.GetFiles(path);

			foreach (string file in folderFiles)
			{
				if (MiscUtils.IsMatchPattern(file, regexArray))
					files.Add(file);
			}

			if (this._includeSubFolders)
			{
				string[] folderDirectories = Directory.GetDirectories(path);
				foreach (string folderDirectory in folderDirectories)
					this.FillFiles(folderDirectory, files, regexArray);
			}
		}

		/// <summary>
		/// Returns true only when the text changed and was written or handed to an editor. It
		/// returns false for binary files, unchanged text or any exception.
		/// </summary>
		private bool Format_ProcessFile(string fileName)
		{
			try
			{
				StreamReader sr;
				string formattedText, oldText;
				Encoding encoding;
				using (sr = new StreamReader(fileName, Encoding.Default))
				{
					oldText = sr.ReadToEnd();
					// Read after ReadToEnd, this reflects any byte-order mark found. Otherwise it
					// stays the system default encoding.
					encoding = sr.CurrentEncoding;
					// A NUL character anywhere, including index 0, is taken to mean a binary file,
					// which is skipped.
					if (oldText.IndexOf(System.Char.MinValue) >= 0)
						return false;

					formattedText = this._formatter.FormatText(oldText);


					// Identical output means no write and no editor, and the file is not counted.
					if (formattedText == oldText)
						return false;
				}

				// The reader's using block has already closed the file, so it can be reopened for
				// writing below.
				if (this._keepModifiedFilesOpen && formattedText.CompareTo(oldText) != 0)
				{
					// If no editor or Text view is available, nothing is replaced, yet the method
					// still returns true.
					IDocumentWindow docWnd = ServiceManager.UIShell.OpenEditor(fileName, "Text", Guid.Empty, null, null);
					if (docWnd != null && docWnd.Document.Views["Text"] != null)
					{
						ITextEditor textEditor = docWnd.Document.Views["Text"].Control as ITextEditor;
						// Replaces the whole buffer, from the origin through the end of the last
						// line, with the formatted text.
						textEditor.ReplaceText(new System.Drawing.Point(0, 0), new System.Drawing.Point(textEditor.GetLine(textEditor.LinesCount - 1).Length, textEditor.LinesCount), formattedText);
						textEditor.CaretPosition = new System.Drawing.Point(0, 0);
					}
				}
				else
				{
					// Rewrites the file with the encoding detected when it was read, so the byte
					// encoding stays as it was.
					using (StreamWriter sw = new StreamWriter(fileName, false, encoding))
					{
						sw.Write(formattedText);
					}
				}
			}
			catch (Exception)
			{
				// Any failure, such as a locked or missing file, only marks this file as not
				// changed. The loop carries on with the next file.
				return false;
			}

			return true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// These five names are handled here. Every other name falls through to the base wizard.
		/// </summary>
		public override bool IsPropertySupported(string propertyName)
		{
			if (propertyName == "WizardPropertySourceIsFiles"
				|| propertyName == "WizardPropertyIncludeSubFolders"
				|| propertyName == "WizardPropertySelectedItems"
				|| propertyName == "WizardPropertyFileMask"
				|| propertyName == "WizardPropertyKeepModifiedfilesOpen")
				return true;

			return base.IsPropertySupported(propertyName);
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == "WizardPropertySourceIsFiles")
				return this._sourceIsFiles;

			if (propertyName == "WizardPropertyIncludeSubFolders")
				return this._includeSubFolders;

			if (propertyName == "WizardPropertySelectedItems")
				return this._selectedItems;

			if (propertyName == "WizardPropertyFileMask")
				return this._fileMask;

			if (propertyName == "WizardPropertyKeepModifiedfilesOpen")
				return this._keepModifiedFilesOpen;

			return base.GetProperty(propertyName);
		}

		/// <summary>
		/// Values are cast directly, so a value of the wrong type throws on the cast.
		/// </summary>
		public override void SetProperty(string propertyName, object value)
		{
			if (propertyName == "WizardPropertySourceIsFiles")
			{
				this._sourceIsFiles = (bool)value;
				return;
			}

			if (propertyName == "WizardPropertyIncludeSubFolders")
			{
				this._includeSubFolders = (bool)value;
				return;
			}

			if (propertyName == "WizardPropertySelectedItems")
			{
				this._selectedItems = (string[])value;
				return;
			}

			if (propertyName == "WizardPropertyFileMask")
			{
				this._fileMask = (string)value;
				return;
			}

			if (propertyName == "WizardPropertyKeepModifiedfilesOpen")
			{
				this._keepModifiedFilesOpen = (bool)value;
				return;
			}

			base.SetProperty(propertyName, value);
		}

		#endregion
	}

}
