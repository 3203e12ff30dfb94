/*
 * Drives the find-and-replace tool window. It works out which places can be searched now
 * (selection, window, document, all open documents, project, directories), lists them in the
 * look-in combo, and passes the chosen provider to FindReplaceHelper, which runs the searches.
 * Options, pattern kind and look-in place are kept in two copies: one for the in-file modes and
 * one for the other modes. The right copy is restored when the mode switches, and the state is
 * written to and read from the current user's registry. IDE events for documents, windows,
 * projects and selection changes rebuild the places through UpdateSearchHolders and
 * UpdateSearchTarget. The read-and-clear Modified flag and the cached Regex record user edits
 * since they were last consumed.
 */
namespace Devart.SytaTor
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Collections.Generic;
	using System.Text;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Text.RegularExpressions;
	using System.Globalization;
	using Microsoft.Win32;

	using Devart.SytaTor.Controls;
	using Devart.SytaTor.Utils;
	using DevExpress.LookAndFeel;
	using DevExpress.XtraEditors.Repository;

	/// <summary>
	/// Represents the Find And Replace window
	/// </summary>
	public partial class FindReplaceControl : ToolWindowControl
	{
		/// <summary>
		/// Value names under the "Tool Windows\Find And Replace" registry key; each name with the
		/// sif prefix holds the copy used when SearchInFiles is true.
		/// </summary>
		private const string OptionsKeyName      = "Options";
		private const string sifOptionsKeyName   = "sifOptions";
		private const string LstInxKeyName       = "LastUsedPatternIndex";
		private const string PattKeyName         = "Pattern";
		private const string sifPattKeyName      = "sifPattern";
		private const string LookInKeyName       = "LookIn";
		private const string sifLookInKeyName    = "sifLookIn";
		
		/// <summary>
		/// Named directory sets whose name is longer than this are not written by
		/// SaveRegistrySettings, because the name is used as a registry subkey name.
		/// </summary>
		private const int    MaxDirPathLength    = 255;
		/// <summary>
		/// Bit set in a menu item's Tag to mark a command that wraps the find-text selection
		/// instead of inserting one token; biRegex_ItemClick tests it and masks it off.
		/// </summary>
		private const int    PopupCommandFlag    = 0x8000;

		private ToolTip  tooltip;
		private Label lbFileTypes;
		private CheckBox chkIncludeSubFolders;
		private DevExpress.XtraEditors.MRUEdit cbFileTypes;
		private DevExpress.XtraBars.PopupMenu regexPopup;
		private DevExpress.XtraBars.BarButtonItem biRegex_AnySingleCharacter;
		private DevExpress.XtraBars.BarButtonItem biRegex_ZeroOrMore;
		private DevExpress.XtraBars.BarButtonItem biRegex_OneOrMore;
		private DevExpress.XtraBars.BarButtonItem biRegex_BeginningOfLine;
		private DevExpress.XtraBars.BarButtonItem biRegex_EndOfLine;
		private DevExpress.XtraBars.BarButtonItem biRegex_BeginningOfWord;
		private DevExpress.XtraBars.BarButtonItem biRegex_EndOfWord;
		private DevExpress.XtraBars.BarButtonItem biRegex_LineBreak;
		private DevExpress.XtraBars.BarButtonItem biRegex_AnyOneCharacterInTheSet;
		private DevExpress.XtraBars.BarButtonItem biRegex_AnyOneCharacterNotInTheSet;
		private DevExpress.XtraBars.BarButtonItem biRegex_Or;
		private DevExpress.XtraBars.BarButtonItem biRegex_ESC;
		private DevExpress.XtraBars.BarButtonItem biRegex_TagExpression;
		private DevExpress.XtraBars.BarButtonItem biRegex_Identifier;
		private DevExpress.XtraBars.BarButtonItem biRegex_QuotedString;
		private DevExpress.XtraBars.BarButtonItem biRegex_SpaceOrTab;
		private DevExpress.XtraBars.BarButtonItem biRegex_Integer;
		private DevExpress.XtraBars.BarButtonItem biWC_AnyCharacter;
		private DevExpress.XtraBars.BarButtonItem biWC_AnySingleCharacter;
		private DevExpress.XtraBars.BarButtonItem biWC_AnySingleDigit;
		private DevExpress.XtraBars.BarButtonItem biWC_AnyOneCharacterInTheSet;
		private DevExpress.XtraBars.BarButtonItem biWC_AnyOneCharacterNotInTheSet;
		private DevExpress.XtraBars.BarButtonItem biWC_ESC;
		private DevExpress.XtraBars.PopupMenu wildcardPopup;
		private Devart.SytaTor.Controls.ExpandableControl exResultOptions;
		private CheckBox chkKeepOpen;
		private CheckBox chkFileNamesOnly;
		private Button btnPatternListReplace;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_FindWhat;
		private DevExpress.XtraBars.PopupMenu replaceRegexPopup;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE1;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE2;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE3;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE4;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE5;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE6;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE7;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE8;
		private DevExpress.XtraBars.BarButtonItem biRegexReplace_TE9;

		/// <summary>
		/// Common size for the push buttons, measured once in the constructor and reused by
		/// UpdateControlLayout and UpdateWidgetSize.
		/// </summary>
		private Size buttonSize;
		private SearchMode searchMode;
		/// <summary>
		/// Written by WildcardRegex.TranslatePattern when the Regex getter rebuilds a Regex
		/// pattern, and read by ReplaceWith to convert back references; it is only as current as
		/// the last rebuild.
		/// </summary>
		private int tagsNumber;
		/// <summary>
		/// Null means the pattern must be rebuilt; handlers that change the find text, the pattern
		/// kind or the case, direction or whole-word options clear it.
		/// </summary>
		private Regex cachedRegex;
		/// <summary>
		/// Options for the modes where SearchInFiles is false; sifOptions is the copy for the
		/// in-file modes. Both are kept in step by chkOptions_CheckedChanged.
		/// </summary>
		private TextSearchOptions generalOptions;
		private TextSearchOptions sifOptions;
		/// <summary>
		/// Snapshots written only by SaveSearchOptions when the IDE closes; SaveRegistrySettings
		/// saves these rather than the live look-in fields.
		/// </summary>
		private LookInPlace saveGeneralLookInPlace;
		private LookInPlace saveSifLookInPlace;
		/// <summary>
		/// Lets pnMain_VisibleChanged restore the options only on the first visibility change.
		/// </summary>
		private bool optionsRestored;
		/// <summary>
		/// False while UpdateLookInContents refills the combo, so cbLookIn_EditValueChanged does
		/// not store a look-in place picked up during the refill.
		/// </summary>
		private bool lookInListReady;
		/// <summary>
		/// The target whose TargetSelectionChanged event currently has selectionChangeHandler
		/// attached; UpdateSearchTargetReference moves the subscription when the active target
		/// changes.
		/// </summary>
		private ISearchable cachedTarget;
		/// <summary>
		/// Held in a field so the same delegate instance can later be detached; UpdateSearchHolders
		/// also calls it directly, so it must exist before that method first runs.
		/// </summary>
		private EventHandler selectionChangeHandler;

		/// <summary>
		/// Built-in file filters shown first in cbFileTypes; saved filters from the registry are
		/// added after them, with duplicates skipped.
		/// </summary>
		private string[] fileFiltersList = {"*.*", "*.sql;*.qry;*.xml;*.txt", "*.txt", "*.xml", "*.qry", "*.sql"};

		/// <summary>
		/// Stays Size.Empty until UpdateWidgetSize computes it from the button size and the
		/// expanded options panel.
		/// </summary>
		private Size floatSize = Size.Empty;
		private SearchPattern generalPattern = SearchPattern.Simple;
		private SearchPattern sifPattern = SearchPattern.Simple;
		private LookInPlace generalLookInPlace = LookInPlace.Selection;
		private LookInPlace sifLookInPlace = LookInPlace.CurrentProject;
		/// <summary>
		/// Maps each LookInPlace that is available now to the object that serves it (a provider,
		/// the document service, the current project, a target, or null for None). Because it is a
		/// SortedList, keys are kept in enum order.
		/// </summary>
		private SortedList sortedHolders = new SortedList();
		/// <summary>
		/// Starts true so the first read of Modified reports a change.
		/// </summary>
		private bool modified = true;
		/// <summary>
		/// Keys are look-in texts. A string array value is a named set of folders. A null value
		/// marks text used as a plain semicolon-separated path list, saved as a numbered
		/// "Directory" value.
		/// </summary>
		private Dictionary<string, string[]> directoryNamedSets = new Dictionary<string, string[]>();

		/// <summary>
		/// Creates the Find And Replace window.
		/// </summary>
		public FindReplaceControl()
		{
			// Order matters here: captions must be set before buttonSize measures the auto-sized
			// buttons, and cbUse must get its items before LoadRegistrySettings sets its
			// SelectedIndex.
			InitializeComponent();
			UpdateTextsOnButtons();
			InitRegexAndWildcardsTags();
			// Taken after UpdateTextsOnButtons so the widths reflect the localized captions.
			buttonSize = ButtonSize;

			btnPatternListFind.Font = WinUtils.FontCourier;
			btnPatternListReplace.Font = WinUtils.FontCourier;

			// Item order is tied to the SearchPattern values, because CurrentPattern casts
			// SelectedIndex straight to the enum and back.
			cbUse.Properties.Items.Add(GlossaryRes.RegularExpressions);
			cbUse.Properties.Items.Add(GlossaryRes.Wildcards);
			cbUse.SelectedIndex = 0;

			cbFileTypes.Properties.Items.AddRange(fileFiltersList);
			cbFileTypes.SelectedIndex = 0;

			VisualStyle style = ServiceManager.Windows.Style;
			ControlsHelper.SetDevExpressControlsStyle(this, style);
			barAndDockingController.PaintStyleName = ControlsHelper.GetDevExpressStyle(style);
			barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

			// For the two Office styles, the main panel is moved and resized to fill the control
			// below a fixed top offset; other styles keep the designer bounds.
			if (style == VisualStyle.Office2007)
			{
				pnMain.Top = 26;
				pnMain.Left = 0;
				pnMain.Width = Width;
				pnMain.Height = Height - pnMain.Top;
			}
			else if (style == VisualStyle.Office2003)
			{
				pnMain.Top = 25;
				pnMain.Left = 1;
				pnMain.Width = Width - 2;
				pnMain.Height = Height - pnMain.Top - 1;
			}

			// Overwrites the defaults of the option, pattern and look-in fields and fills the MRU
			// lists; it also resets cbUse.SelectedIndex to the saved index, or to 0 when none is
			// saved.
			LoadRegistrySettings();

			biManager.Images = ServiceManager.Images.ImageList;
			biFind.ImageIndex = ServiceManager.Images.GetImageIndex(1900);
			biReplace.ImageIndex = ServiceManager.Images.GetImageIndex(1901);
			biFindInFiles.ImageIndex = ServiceManager.Images.GetImageIndex(1902);
			biReplaceInFiles.ImageIndex = ServiceManager.Images.GetImageIndex(1903);

			// Only refills the look-in list; it does not touch selectionChangeHandler, which is
			// not created until the next statement.
			UpdateWidgetContents();

			// Must be created before any path reaches UpdateSearchHolders, which invokes it
			// directly.
			selectionChangeHandler = new EventHandler(OnTargetSelectionChanged);

			ServiceManager.Shell.IdeClosing += new IdeClosingEventHandler(SaveSearchOptions);
			ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(OnDocumentActivated);
			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(OnDocumentClosed);
			ServiceManager.Documents.ActiveDocumentChanged += new EventHandler(OnActiveDocumentChanged);
			ServiceManager.TextEditors.ActiveEditorChanged += new EventHandler(OnActiveDocumentChanged);
			ServiceManager.Windows.WindowActiveViewChanged += new DocumentWindowEventHandler(OnWindowActiveViewChanged);
			ServiceManager.Windows.WindowActivated += new WindowEventHandler(OnWindowActivated);
			// Project events are subscribed only when the project service is loaded; without it,
			// the CurrentProject place is never added.
			if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
			{
				ServiceManager.Projects.ProjectAdded += new ProjectEventHandler(UpdateProjectStateInLookInList);
				ServiceManager.Projects.ProjectRemoved += new ProjectEventHandler(UpdateProjectStateInLookInList);
			}

			HelpKeyword = CommonHelpKeywords.FindReplaceForm;
			// Routes the standard FindNext command to the Find button while this window handles
			// commands.
			RegisterCommandHandlers("FindNext", "Standard", new CommandHandler(OnFindNextExecute), new CommandHandler(OnFindNextUpdate));
		}

		#region Properties
		
		/// <summary>
		/// Gets and sets value representing the initial size of a floating (non-docked) tool window.
		/// </summary>
		public override Size FloatingSize 
		{
			// Reflects the last UpdateWidgetSize result; it is read-only here.
			get { return floatSize; }
		}

		/// <summary>
		/// Gets or sets the text to find.
		/// </summary>
		internal string FindWhat
		{
			get
			{
				return cbFind.Text;
			}
			set
			{
				// An empty value never clears the box. It fills the box with the newest MRU entry
				// only when the box is empty and the list has items.
				if (value != string.Empty)
					cbFind.Text = value;
				else if (cbFind.Properties.Items.Count > 0 && cbFind.Text == string.Empty)
					cbFind.Text = cbFind.Properties.Items[0].ToString();
			}
		}

		/// <summary>
		/// Gets the text to replace with.
		/// </summary>
		internal string ReplaceWith
		{
			get
			{
				// In regex mode a non-empty replacement is rewritten by ConvertBackReferences
				// using tagsNumber, so the find Regex should be built first; plain and wildcard
				// modes return the text unchanged.
				string result = cbReplace.Text;

				if (CurrentPattern == SearchPattern.Regex && result != null && result.Length > 0)
					result = WildcardRegex.ConvertBackReferences(result, tagsNumber);

				return result;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the controls parameters were changed.
		/// </summary>
		internal bool Modified
		{
			// Reading this property is destructive: it returns the flag and then resets it to
			// false in the finally block, so only the first reader after a change sees true.
			get
			{
				try
				{
					return modified;
				}
				finally
				{
					modified = false;
				}
			}
		}
		#endregion // Properties
		#region Methods
		
		internal void SetSearchMode(SearchMode newMode)
		{
			// Layout and size are redone only when the mode actually changes. The target
			// reference, the place list and the tooltips are refreshed on every call.
			if (searchMode != newMode)
			{
				searchMode = newMode;
				UpdateControlLayout();
				UpdateWidgetSize();
				UpdateControlState();
			}

			UpdateSearchTargetReference();
			UpdateSearchHolders();
			InitToolTips();
		}

		/// <summary>
		/// Releases the search target and saves the settings.
		/// </summary>
		internal void ReleaseTargetAndSave()
		{
			// The target is released before the settings are saved; SaveRegistrySettings does not
			// depend on the target.
			if (FindReplaceHelper.SearchTarget != null)
				FindReplaceHelper.SearchTarget.Release();
			SaveRegistrySettings();
		}

		/// <summary>
		/// Updates the control's state if the search target has changed.
		/// </summary>
		/// <param name="newTarget">A reference to new search target.</param>
		/// <param name="oldTarget">A reference to old search target.</param>
		/// <returns></returns>
		internal bool HasTargetChanged(ISearchable newTarget, ISearchable oldTarget)
		{
			// The check uses reference identity only; a different object for the same document
			// still counts as a change and triggers UpdateControlState.
			bool result = !object.ReferenceEquals(newTarget, oldTarget);
            
			// update control state only in case target has changed
			if (result)
				UpdateControlState();
			return result;
		}

		/// <summary>
		/// Gets the resource corresponding to the specified look in place value.
		/// </summary>
		/// <param name="lookInPlace"></param>
		/// <returns>The corresponding resource or empty string.</returns>
		internal string LookInDisplayName(LookInPlace lookInPlace)
		{
			// This is the inverse of ToLookInPlace for the fixed places. FilesOnDisk has no fixed
			// name and returns whatever the combo holds now, and None falls to the empty string.
			switch (lookInPlace)
			{
				case LookInPlace.CurrentDocument:
					return GlossaryRes.LookInPlaceCurrentDocument;

				case LookInPlace.CurrentWindow:
					return GlossaryRes.LookInPlaceCurrentWindow;

				case LookInPlace.Selection:
					return GlossaryRes.LookInPlaceSelection;

				case LookInPlace.AllOpenDocuments:
					return GlossaryRes.LookInPlaceAllOpenDocuments;

				case LookInPlace.CurrentProject:
					return GlossaryRes.LookInPlaceCurrentProject;

				case LookInPlace.FilesOnDisk:
					return cbLookIn.Text; // return current directory

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Removes the selection place when the target has no selected text.
		/// </summary>
		internal void RemoveEmptySelection(ISearchable target)
		{
			// The place is removed only when the target exists, its selection is empty and the
			// place is present. The list is then refilled with its text reset, so a stale
			// Selection entry cannot stay chosen.
			int index = sortedHolders.IndexOfKey(LookInPlace.Selection);
			if (target != null && target.TargetSelection.IsEmpty && index != -1)
			{
				sortedHolders.RemoveAt(index);
				UpdateLookInContents(true);
			}
		}
		#endregion // Methods
		#region Overrides
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// biManager was built on the components container and is also disposed explicitly
				// here; it is nulled so any later access sees null instead of a disposed manager.
				if (biManager != null)
				{
					biManager.Dispose();
					biManager = null;
				}

				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Key preview decides which key presses the window handles itself before they reach the
		/// focused control.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// if any popup or DropDownForms is shown, pass message to
			// standard message processing pipeline.
			if (cbFind.IsPopupOpen || cbReplace.IsPopupOpen || cbLookIn.IsPopupOpen)
				return false;

			// For message 0x100, key 27 hides the window only when it is floating. Key 13 moves
			// focus to cbFind and then runs Find All in FindInFiles mode, or otherwise Find if
			// that button is enabled. The message still goes on to the base handler.
			if (m.Msg == 0x100)
			{
				if (FindReplaceHelper.FindReplaceWindow.IsFloating && (int)m.WParam == 27)
				{
					FindReplaceHelper.FindReplaceWindow.Visible = false;
					return true;
				}

				if ((int)m.WParam == 13) //Enter
				{
					cbFind.Select();
					if (btnFindAll.Enabled && searchMode == SearchMode.FindInFiles)
						btnFindAll_Click(btnFindAll, System.EventArgs.Empty);
					else if (btnFind.Enabled)
						btnFind_Click(btnFind, System.EventArgs.Empty);
				}
			}
			return base.ProcessKeyPreview(ref m);
		}
		#endregion // Overrides
		#region Properties
		/// <summary>
		/// Gets currently selected search options.
		/// </summary>
		internal TextSearchOptions CurrentOptions
		{
			get
			{
				// Each check box adds its flag. SearchReverse is dropped in FindInFiles mode even
				// when the box is checked. Search is always set, and the Selection place adds
				// SearchSelection; for example, with case and Selection checked the result is
				// MatchCase | SearchSelection | Search.
				TextSearchOptions result = TextSearchOptions.None;
				if (chkIncludeSubFolders.Checked)
					result |= TextSearchOptions.IncludeSubfolders;
				if (chkFileNamesOnly.Checked)
					result |= TextSearchOptions.FileNamesOnly;
				if (chkKeepOpen.Checked)
					result |= TextSearchOptions.KeepFilesOpen;

				if (chkCase.Checked)
					result |= TextSearchOptions.MatchCase;
				if (chkSearchHidden.Checked)
					result |= TextSearchOptions.SearchHidden;

				if (chkSearchUp.Checked && searchMode != SearchMode.FindInFiles)
					result |= TextSearchOptions.SearchReverse;

				if (chkWord.Checked)
					result |= TextSearchOptions.MatchWholeWord;

				if (chkUse.Checked)
					result |= TextSearchOptions.RegularExpression;

				// in case of LookInPlace.Selection option only selected text should be looked
				if (CurrentLookIn == LookInPlace.Selection)
					result |= TextSearchOptions.SearchSelection | TextSearchOptions.Search;
				else
					result |= TextSearchOptions.Search;

				return result;
			}
			set
			{
				// The setter restores only these four check boxes; the sub-folder, file-name,
				// keep-open and pattern boxes are left as they are.
				chkCase.Checked			= ((value & TextSearchOptions.MatchCase) == TextSearchOptions.MatchCase);
				chkSearchHidden.Checked = ((value & TextSearchOptions.SearchHidden) == TextSearchOptions.SearchHidden);
				chkSearchUp.Checked		= ((value & TextSearchOptions.SearchReverse) == TextSearchOptions.SearchReverse);
				chkWord.Checked			= ((value & TextSearchOptions.MatchWholeWord) == TextSearchOptions.MatchWholeWord);
			}
		}
		
		/// <summary>
		/// Gets or sets currently specified lookin parameter.
		/// </summary>
		internal LookInPlace CurrentLookIn
		{
			get
			{
				// Derived from the combo text, so any text that matches none of the fixed place
				// names counts as FilesOnDisk.
				return ToLookInPlace(cbLookIn.Text);
			}
			set
			{
				// Places not currently in sortedHolders are ignored silently, so restoring a saved
				// place that is unavailable leaves the combo unchanged.
				if (sortedHolders.Contains(value))
				{
					if (value != CurrentLookIn)
						UpdateSearchTarget(false);
				
					cbLookIn.Text = LookInDisplayName(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the currently specified pattern.
		/// </summary>
		internal SearchPattern CurrentPattern
		{
			get
			{
				// When chkUse is unchecked the result is Simple whatever cbUse shows; otherwise
				// cbUse.SelectedIndex is cast directly to the enum.
				if (!chkUse.Checked)
					return SearchPattern.Simple;
				else
					return (SearchPattern)cbUse.SelectedIndex;
			}
			set
			{
				// The setter also enables cbUse to match, and leaves its index alone for Simple.
				chkUse.Checked = value != SearchPattern.Simple;
				cbUse.Enabled = chkUse.Checked;
				if (chkUse.Checked)
					cbUse.SelectedIndex = (int)value;
			}
		}

		/// <summary>
		/// Gets the current search directories.
		/// </summary>
		internal StringCollection SearchDirectories
		{
			get
			{
				// A named set returns its saved folders. Any other text is split on ';', so
				// "dirA;dirB" gives two entries, and the text is recorded with a null value so it
				// is kept in the list and saved as a plain entry.
				string directory = cbLookIn.Text;
				StringCollection result = new StringCollection();
				if (directoryNamedSets.ContainsKey(directory) && directoryNamedSets[directory] != null)
					result.AddRange(directoryNamedSets[directory]);
				else
				{
					string[] dirs = directory.Split(";".ToCharArray());
					foreach (string dir in dirs)
						result.Add(dir);
					if (!directoryNamedSets.ContainsKey(directory))
						directoryNamedSets[directory] = null;
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a regex object for searching of text to find.
		/// </summary>
		internal Regex Regex
		{
			get
			{
				// The pattern is rebuilt only when the cache was cleared; otherwise regexStr stays
				// null and the cached object is returned. Simple mode clears the cache and returns
				// null.
				string regexStr = null;
				switch (CurrentPattern)
				{
					case SearchPattern.Simple:
						cachedRegex = null;
						break;
					case SearchPattern.Regex:
						if (cachedRegex == null)
							regexStr = WildcardRegex.TranslatePattern(FindWhat, out tagsNumber);
						break;
					case SearchPattern.Wildcard:
						if (cachedRegex == null)
							regexStr = MiscUtils.MakePattern(FindWhat, false);
						break;
				}

				if (regexStr != null)
				{
					// Case-insensitive unless Match Case is checked; right-to-left when Search Up
					// is checked.
					RegexOptions regexOptions = RegexOptions.None;
					if (!chkCase.Checked) regexOptions |= RegexOptions.IgnoreCase;
					if (chkSearchUp.Checked) regexOptions |= RegexOptions.RightToLeft;

					// For whole-word search the pattern is split on the characters of token 21,
					// and each piece is wrapped in \b and rejoined with that token. With pieces
					// "foo" and "bar" the result is \bfoo\b, then token 21, then \bbar\b.
					if (chkWord.Checked)
					{  
						string[] lines = regexStr.Split(WildcardRegex.GetTokenStrings()[21].ToCharArray());
						
						regexStr = string.Empty;
						for (int i = 0; i < lines.Length; i++)
						{
							regexStr = regexStr + "\\b" + lines[i] + "\\b";
							if (i < lines.Length - 1)
								regexStr += WildcardRegex.GetTokenStrings()[21];
						}
					}

					// save created regex
					try
					{
						// An invalid pattern shows the parser message, sets modified so the next
						// read reports a change, moves focus to the find box and aborts the
						// operation by throwing OperationAbortedException.
						cachedRegex = new Regex(regexStr, regexOptions);
					}
					#region Exception handling
					catch (ArgumentException exception)
					{
						ServiceManager.Messages.ShowError(null, ErrorsRes.InvalidRegex, exception.Message);
						modified = true;
						cbFind.Focus();
						throw new OperationAbortedException();
					}
					#endregion
				}
				return cachedRegex;
			}
		}

		/// <summary>
		/// Gets the file filter used when searching in files.
		/// </summary>
		internal string SearchFilePattern
		{
			get
			{
				// An empty string is returned outside the in-file modes, so no file filter applies
				// there.
				if (SearchInFiles)
					return cbFileTypes.Text;

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether current search mode deals with files and directories.
		/// </summary>
		private bool SearchInFiles
		{
			get
			{
				return searchMode == SearchMode.FindInFiles ||
					searchMode == SearchMode.ReplaceInFiles;
			}
		}

		/// <summary>
		/// Gets the max possible size of push button controls.
		/// </summary>
		private Size ButtonSize
		{
			get
			{
				// The widest of the five buttons, with btnFind's height; all visible buttons are
				// later given this same size.
				int maxWidth = Math.Max(btnFind.Width, btnFindAll.Width);
				maxWidth = Math.Max(maxWidth, btnReplace.Width);
				maxWidth = Math.Max(maxWidth, btnReplaceAll.Width);

				return new Size(Math.Max(maxWidth, btnMark.Width), btnFind.Height);
			}
		}

		/// <summary>
		/// Gets the look in place used when the stored one is not available.
		/// </summary>
		private LookInPlace DefaultLookIn
		{
			get
			{
				// In the in-file modes the current project is preferred, then all open documents.
				// Otherwise the first key in sortedHolders is used, which is the lowest
				// LookInPlace value present, or None when the list is empty.
				if (SearchInFiles && sortedHolders.Contains(LookInPlace.CurrentProject))
					return LookInPlace.CurrentProject;
				if (SearchInFiles && sortedHolders.Contains(LookInPlace.AllOpenDocuments))
					return LookInPlace.AllOpenDocuments;
				if (sortedHolders == null || sortedHolders.Count <= 0)
					return LookInPlace.None;
				return (LookInPlace)sortedHolders.GetKeyList()[0];
			}
		}
		#endregion // Properties
			
		#region Initialization code

		private void InitToolTips()
		{
			// Called on every SetSearchMode, which assigns a fresh ToolTip each time.
			tooltip = new ToolTip();
			tooltip.InitialDelay = 500;
			tooltip.ShowAlways = true;
			tooltip.SetToolTip(btnChooseFolder, TextSR.FindReplaceControl_ChooseFolderHint);
			tooltip.SetToolTip(btnPatternListFind, TextSR.FindReplaceControl_PatternListFindHint);
			tooltip.SetToolTip(btnPatternListReplace, TextSR.FindReplaceControl_PatternListReplaceHint);
		}

		/// <summary>
		/// Saves search options.
		/// </summary>
		private void StoreCurrentSearchOptions()
		{
			// Only the look-in place is stored here. Options and pattern kind are stored as the
			// check boxes and combo change, in their own handlers.
			if (SearchInFiles)
				sifLookInPlace = CurrentLookIn;
			else
				generalLookInPlace = CurrentLookIn;
		}

		/// <summary>
		/// Restores the options stored for the current search mode.
		/// </summary>
		private void RestoreSearchOptions()
		{
			// The setters run in this order, and CurrentLookIn may switch the search target. The
			// layout and floating size are then recomputed, because the mode decides which
			// controls are visible.
			CurrentOptions = SearchInFiles ? sifOptions : generalOptions;
			CurrentLookIn = SearchInFiles ? sifLookInPlace : generalLookInPlace;
			CurrentPattern = SearchInFiles ? sifPattern : generalPattern;
			UpdateControlLayout();
			UpdateWidgetSize();
		}

		/// <summary>
		/// Runs on IDE closing to snapshot the look-in places that SaveRegistrySettings will
		/// persist; the ref flag is not used here.
		/// </summary>
		private void SaveSearchOptions(ref bool vcActiveWindow)
		{
			saveGeneralLookInPlace = generalLookInPlace;
			saveSifLookInPlace = sifLookInPlace;
		}

		private void UpdateProjectStateInLookInList(IProject project)
		{
			// Project add and remove events reuse the active-document path, which refreshes the
			// target and rebuilds the place list.
			OnActiveDocumentChanged(null, null);
		}

		private void OnTargetSelectionChanged(object sender, EventArgs e)
		{
			// Selection changes caused by the search itself are ignored, so a running search does
			// not rebuild the list under itself.
			if (FindReplaceHelper.InSearchProcess)
				return;

			ISearchable target = GetTargetFromActiveWindow();
			UpdateSearchTarget(false);
			// With no target or an empty selection, the Selection place is dropped and the combo
			// text reset. A non-empty selection adds the place once, and only outside the in-file
			// modes.
			if (target == null || target.TargetSelection.IsEmpty)
			{
				int index = sortedHolders.IndexOfKey(LookInPlace.Selection);
				if (index > -1)
					sortedHolders.RemoveAt(index);
				UpdateLookInContents(true);
				return;
			}

			if (!sortedHolders.Contains(LookInPlace.Selection) && !SearchInFiles)
			{
				sortedHolders[LookInPlace.Selection] = target;
				UpdateLookInContents(false);
			}
		}

		private void OnActiveDocumentChanged(object sender, EventArgs e)
		{
			// While a search runs, or after the editor has gone while the target was a code
			// editor, nothing is rebuilt. The one exception is when Current Document is chosen and
			// no documents remain, so closing the last document still updates the list.
			if (FindReplaceHelper.InSearchProcess || (ServiceManager.TextEditors.ActiveEditor == null
 && FindReplaceHelper.SearchTarget is CodeEditor))
			{
				if (CurrentLookIn != LookInPlace.CurrentDocument || ServiceManager.Documents.Count != 0)
					return;
			}

			if (FindReplaceHelper.FindReplaceWindow.Visible)
				UpdateSearchTargetReference();
			
            // Skipped while FindReplaceHelper is showing the next target, so moving to the next
            // match does not rebuild the places.
            if (!FindReplaceHelper.ShowingNextTarget)
				UpdateSearchHolders();
		}

		private ISearchable GetTargetFromActiveWindow()
		{
			ISearchable result = null;
			ITextSearchProvider provider = null;

			// An active tool window other than this one supplies the target through its hosted
			// control. A document window is used when it is the active window, or when the active
			// window is this find window itself.
			IToolWindow tool_Window = ServiceManager.Windows.ActiveWindow as IToolWindow;
			if (tool_Window != null && !object.ReferenceEquals(tool_Window, base.Window))
			{
				provider = tool_Window.HostedControl as ITextSearchProvider;
				return provider != null ? provider.GetSearchTarget() as ISearchable : null;
			}

			IDocumentWindow document_Window = ServiceManager.Windows.ActiveDocumentWindow as IDocumentWindow;
			if (document_Window != null && (object.ReferenceEquals(document_Window, ServiceManager.Windows.ActiveWindow) || object.ReferenceEquals(tool_Window, base.Window)))
			{
				provider = document_Window.ActiveView.Control as ITextSearchProvider;
				if (provider != null)
				{
					result = provider.GetSearchTarget() as ISearchable;
					if (result != null)
						return result;
				}
			}
			return null;
		}

		private void OnDocumentActivated(IDocument document)
		{
			if (FindReplaceHelper.InSearchProcess) 
				return;
			// Rebuilding happens only when no window supplies its own target and the current place
			// is served by the document service.
			if (GetTargetFromActiveWindow() == null && sortedHolders[CurrentLookIn] is IDocumentService)
				UpdateSearchHolders();
		}

		private void OnDocumentClosed(IDocument document)
		{
			// Only closing the last document forces a rebuild; other closings are handled through
			// the active-document events.
			if (ServiceManager.Documents.Count == 0)
				UpdateSearchHolders();
		}

		private void OnWindowActiveViewChanged(IDocumentWindow oldViewer, IDocumentView oldView, IDocumentView newView)
		{
			OnWindowActivated(null);
		}

		private void OnWindowActivated(IWindow window)
		{
			if (FindReplaceHelper.InSearchProcess)
				return;

			UpdateSearchTargetReference();
			// Activating the find window itself does not rebuild the places, so the list keeps
			// what the previously active window offered.
			if (!object.ReferenceEquals(this.Window, window) && !FindReplaceHelper.ShowingNextTarget)
				UpdateSearchHolders();
		}

		private void pnMain_VisibleChanged(object sender, EventArgs e)
		{
			if (optionsRestored)
				return;

			// This runs once, on the first visibility change of the main panel, so restored
			// options overwrite the designer defaults only then.
			RestoreSearchOptions();
			UpdateControlState();
			optionsRestored = true;
		}

		private void OnFindNextExecute(ICommand command, ref CommandStatus status, object param)
		{
			btnFind.PerformClick();
			status = CommandStatus.Handled;
		}

		private void OnFindNextUpdate(ICommand command, ref CommandStatus status, object param)
		{
			// The command is enabled exactly when the Find button is.
			command.Enabled = btnFind.Enabled;
			status = CommandStatus.Handled;
		}

		#endregion //Initialization code

		#region Misc

		/// <summary>
		/// Updates controls layout.
		/// </summary>
		private void UpdateControlLayout()
		{
			pnMain.SuspendLayout();
			this.SuspendLayout();

			// Refreshes the toolbar captions and the look-in list before visibility and positions
			// are worked out.
			UpdateWidgetContents();

			// set controls visibility
			bool isSearchInFiles = searchMode == SearchMode.FindInFiles || searchMode == SearchMode.ReplaceInFiles;
			bool isReplaceMode = searchMode == SearchMode.Replace || searchMode == SearchMode.ReplaceInFiles;

			btnPatternListReplace.Visible = isReplaceMode;
			cbReplace.Visible = isReplaceMode;
			lbReplace.Visible = isReplaceMode;

			btnFind.Visible = searchMode != SearchMode.FindInFiles;
			btnFindAll.Visible = searchMode == SearchMode.FindInFiles;
			btnReplace.Visible = isReplaceMode;
			btnReplaceAll.Visible = isReplaceMode;
			btnMark.Visible = searchMode == SearchMode.Find;

			cbReplace.BringToFront();

			((RepositoryItemButtonEdit)cbLookIn.Properties).TextEditStyle = isSearchInFiles ? DevExpress.XtraEditors.Controls.TextEditStyles.Standard : DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

			// positioning controls
			const int c_Interval = 30;
			int btnWidth = buttonSize.Width;
			const int spineDist = 8;

			// In replace modes the look-in row moves down to make room for the replace row.
			if (isReplaceMode)
			{
				lbLookIn.Top = 88;
				cbLookIn.Top = 104;
			}
			else
			{
				lbLookIn.Top = 46;
				cbLookIn.Top = 62;
			}

			chkIncludeSubFolders.Top = cbLookIn.Bottom + spineDist;

			chkSearchHidden.Visible = chkSearchUp.Visible = !isSearchInFiles;

			// The file-type row, folder button, sub-folder box and result options appear only in
			// the in-file modes; the hidden-text and search-up boxes appear only in the other
			// modes.
			exResultOptions.Visible = lbFileTypes.Visible =
				cbFileTypes.Visible = btnChooseFolder.Visible = chkIncludeSubFolders.Visible = isSearchInFiles;
			cbFileTypes.BringToFront();
			if (isSearchInFiles)
			{
				cbLookIn.Size = cbFind.Size;
				btnChooseFolder.Top = cbLookIn.Top;
				btnChooseFolder.Left = btnPatternListFind.Left;
				chkUse.Location = new Point(chkUse.Location.X, 66);                
				cbUse.Location = new Point(cbUse.Location.X, 88);                
				
				exFindOptions.Top = chkIncludeSubFolders.Bottom + spineDist;
			}
			else
			{
				cbLookIn.Size = new Size(btnPatternListFind.Right-cbFind.Left, cbLookIn.Height);
				chkUse.Location = new Point(chkUse.Location.X, 110);
				cbUse.Location = new Point(cbUse.Location.X, 132);
				exFindOptions.Top = cbLookIn.Top+c_Interval;
			}
			// The result panel is placed below the options panel using its current expanded or
			// collapsed height, plus the gap.
			exResultOptions.Top = exFindOptions.Top + (exFindOptions.IsExpanded ? exFindOptions.ExpandedHeight : exFindOptions.CollapsedHeight) + spineDist;

			int regionHeight;
			ExpandableControl expandControl = isSearchInFiles ? exResultOptions : exFindOptions;
			// The buttons go below whichever panel is last in this mode: the result options in
			// file modes, the find options otherwise.
			regionHeight = expandControl.Top + (expandControl.IsExpanded ? expandControl.ExpandedHeight : expandControl.CollapsedHeight) + spineDist; 

			if (isReplaceMode)
			{
				// buttons
				btnFind.Size = btnReplace.Size = btnReplaceAll.Size = buttonSize;
				// Buttons are right-aligned from the control width; with width 272 and button
				// width 80, the three replace buttons start at x = 8, 96 and 184.
				btnFind.Location = new Point(Width - (btnWidth + spineDist) * 3, regionHeight);
				btnReplace.Location = new Point(Width - (btnWidth + spineDist) * 2, regionHeight);
				btnReplaceAll.Location = new Point(Width - (btnWidth + spineDist), regionHeight);
			}
			else
			{
				btnMark.Size = btnFindAll.Size = btnFind.Size = buttonSize;
				// Find All and Mark share the rightmost slot; only one of them is visible, since
				// Mark shows only in Find mode and Find All only in FindInFiles.
				btnFindAll.Location = new Point(Width - (btnWidth + spineDist), regionHeight);
				btnFind.Location = new Point(Width - (btnWidth + spineDist) * 2, regionHeight);
				btnMark.Location = new Point(Width - (btnWidth + spineDist), regionHeight);
			}

			pnMain.ResumeLayout();
			this.ResumeLayout();
		}

		/// <summary>
		/// Updates widget's floating size
		/// </summary>
		private void UpdateWidgetSize()
		{
			int sizeBarWidth = JallaRel.Common.UnsafeNativeMethods.GetSystemMetrics(32) /*SM_CXSIZEFRAME*/;
			int sizeBarHeight = JallaRel.Common.UnsafeNativeMethods.GetSystemMetrics(33) /*SM_CYSIZEFRAME*/;

			int spineDist = 8;
			// Room for three buttons, four gaps and both sizing frames; with 80-pixel buttons and
			// 4-pixel frames this is 240 + 32 + 8 = 280.
			int width = buttonSize.Width * 3 + spineDist * 4 + sizeBarWidth * 2;
			floatSize.Width = width;

			bool isSearchInFiles = searchMode == SearchMode.FindInFiles || searchMode == SearchMode.ReplaceInFiles;
			ExpandableControl expandControl;
			if (isSearchInFiles)
			{
				expandControl = exResultOptions;
				// In file modes the result panel is resized to fit its two check boxes plus 22
				// pixels before the height is summed.
				exResultOptions.Size = new Size(exResultOptions.Width, chkFileNamesOnly.Height + chkKeepOpen.Height + 22);
			}
			else
				expandControl = exFindOptions;

			// total height of all regions
			int totalHeight = barDockControlTop.Height + expandControl.Top + (expandControl.IsExpanded ? 
expandControl.ExpandedHeight : expandControl.CollapsedHeight) + spineDist + buttonSize.Height + spineDist + sizeBarHeight * 2;
			floatSize.Height = totalHeight;
			// Raised so the host can apply the new floating size.
			this.OnFloatingSizeChanged();
		}

		/// <summary>
		/// Keeps the selection change subscription on the active search target.
		/// </summary>
		private void UpdateSearchTargetReference()
		{
			ISearchable searchTarget = GetTargetFromActiveWindow();
			// The handler is moved only when the active target object changes, so it is never
			// attached twice to the same target.
			if (!object.ReferenceEquals(searchTarget, cachedTarget))
			{
				if (cachedTarget != null)
					cachedTarget.TargetSelection.TargetSelectionChanged -= selectionChangeHandler;
				if (searchTarget != null)
					searchTarget.TargetSelection.TargetSelectionChanged += selectionChangeHandler;
				cachedTarget = searchTarget;
			}
		}

		/// <summary>
		/// Updates show in widget contents.
		/// </summary>
		private void UpdateWidgetContents()
		{
			// if the mode is not set or current widget caption is not set, update it
			if (searchMode == SearchMode.Find || biSwitchFind.Caption == string.Empty)
			{
				biSwitchFind.Caption = DocumentsRes.FindReplaceControl_biFindCaption;
				biSwitchFind.ImageIndex = biFind.ImageIndex;
			}
			else if (searchMode == SearchMode.FindInFiles)
			{
				biSwitchFind.Caption = DocumentsRes.FindReplaceControl_biFindInFilesCaption;
				biSwitchFind.ImageIndex = biFindInFiles.ImageIndex;
			}

			// if the mode is not set or current widget caption is not set, update it
			if (searchMode == SearchMode.Replace || biSwitchReplace.Caption == string.Empty)
			{
				biSwitchReplace.Caption = DocumentsRes.FindReplaceControl_biReplaceCaption;
				biSwitchReplace.ImageIndex = biReplace.ImageIndex;
			}
			else if (searchMode == SearchMode.ReplaceInFiles)
			{
				biSwitchReplace.Caption = DocumentsRes.FindReplaceControl_biReplaceInFilesCaption;
				biSwitchReplace.ImageIndex = biReplaceInFiles.ImageIndex;
			}

			// The replacement-token button needs regex mode; the find-token button works for both
			// regex and wildcards.
			btnPatternListReplace.Enabled = CurrentPattern == SearchPattern.Regex;
			btnPatternListFind.Enabled = chkUse.Checked;
			biSwitchFind.Down = searchMode == SearchMode.Find || searchMode == SearchMode.FindInFiles;
			biSwitchReplace.Down = searchMode == SearchMode.Replace || searchMode == SearchMode.ReplaceInFiles;

			UpdateLookInContents(true);
		}

		/// <summary>
		/// Restores regsettings from registry.
		/// </summary>
		private void LoadRegistrySettings()
		{
			string root = ServiceManager.Shell.RegistryRoot;
			RegistryKey rKey = null;

			try
			{
                rKey = Registry.CurrentUser.OpenSubKey(root + @"Tool Windows\Find And Replace");
				if (rKey != null)
				{
					// restore search options
					this.generalOptions					= (TextSearchOptions)rKey.GetValue(OptionsKeyName,      generalOptions);
					this.sifOptions						= (TextSearchOptions)rKey.GetValue(sifOptionsKeyName,   sifOptions);
					// Needs cbUse's items to exist already; a missing value falls back to index 0.
					this.cbUse.SelectedIndex			= (int)rKey.GetValue(LstInxKeyName,    0);
					this.generalPattern					= (SearchPattern)rKey.GetValue(PattKeyName,             generalPattern);
					this.sifPattern						= (SearchPattern)rKey.GetValue(sifPattKeyName,          sifPattern);
					this.generalLookInPlace				= (LookInPlace)rKey.GetValue(LookInKeyName,             generalLookInPlace);
					this.sifLookInPlace					= (LookInPlace)rKey.GetValue(sifLookInKeyName,          sifLookInPlace);
				}

				// restore MRU lists
                rKey = Registry.CurrentUser.OpenSubKey(root + @"MRU Lists\Find And Replace");

				if (rKey != null)
				{
					// One MruList object is reused for every list, with ItemList cleared between
					// loads.
					MruList mruList = new MruList();

					// restore find list
					mruList.MaxCount = cbFind.Properties.MaxItemCount;
					mruList.ItemName = "Find";
					mruList.LoadFromRegistry(rKey, "Find What");
					foreach (string item in mruList.ItemList)
						cbFind.Properties.Items.Add(item);

					mruList.ItemList.Clear();

					// restore replace list
					mruList.ItemName = "Replace";
					mruList.LoadFromRegistry(rKey, "Replace With");
					foreach (string item in mruList.ItemList)
						cbReplace.Properties.Items.Add(item);
					
					mruList.ItemList.Clear();

					// restore file types
					mruList.ItemName = "Filter";
					mruList.LoadFromRegistry(rKey, "FileFilter");
					foreach (string item in mruList.ItemList)
					{
						if (!cbFileTypes.Properties.Items.Contains(item))
							cbFileTypes.Properties.Items.Add(item);
					}
					// restore directories
					rKey = rKey.OpenSubKey("DirectoryNamedSets");
					if (rKey != null)
					{
						string[] subKeyNames = rKey.GetSubKeyNames();
						foreach (string key in subKeyNames)
						{
							mruList.ItemList.Clear();
							mruList.ItemName = "Directory";
							mruList.LoadFromRegistry(rKey, key);
                            string[] pathes = new string[mruList.ItemList.Count];
							mruList.ItemList.CopyTo(pathes, 0);
							directoryNamedSets[key] = pathes;
						}

						string[] valueNames = rKey.GetValueNames();
						foreach (string valueName in valueNames)
                        {
							directoryNamedSets[rKey.GetValue(valueName).ToString()] = null;
                        }
                    }
				}
			}
			finally
			{
				if (rKey != null)
					rKey.Close();
			}
		}

		/// <summary>
		/// Saves registry settings.
		/// </summary>
		private void SaveRegistrySettings()
		{
			// save search options and last typed strings
			string root = ServiceManager.Shell.RegistryRoot;
			RegistryKey rKey = null;

			try
			{
				rKey = Registry.CurrentUser.CreateSubKey(root + @"Tool Windows\Find And Replace");
				if (rKey != null)
				{
					// save search options
					rKey.SetValue(OptionsKeyName,      (int)this.generalOptions);
					rKey.SetValue(sifOptionsKeyName,   (int)this.sifOptions);
					rKey.SetValue(LstInxKeyName,       this.cbUse.SelectedIndex);
					rKey.SetValue(PattKeyName,         (int)this.generalPattern);
					rKey.SetValue(sifPattKeyName,      (int)this.sifPattern);
					rKey.SetValue(LookInKeyName,       (int)this.saveGeneralLookInPlace);
					rKey.SetValue(sifLookInKeyName,    (int)this.saveSifLookInPlace);
				}

				// save MRU lists
                rKey = Registry.CurrentUser.CreateSubKey(root + @"MRU Lists\Find And Replace");
                
                if (rKey != null)
				{
					MruList mruList = new MruList();
                    mruList.MaxCount = cbFind.Properties.MaxItemCount;
					
					// store find list
					foreach (string item in cbFind.Properties.Items)
						mruList.AddItem(item);

					mruList.ItemName = "Find";
					
					mruList.SaveToRegistry(rKey, "Find What");
					mruList.ItemList.Clear();

					// store replace list
					foreach (string item in cbReplace.Properties.Items)
						mruList.AddItem(item);

					mruList.ItemName = "Replace";

					mruList.SaveToRegistry(rKey, "Replace With");
					mruList.ItemList.Clear();

					// store file types list
					foreach (string item in cbFileTypes.Properties.Items)
						mruList.AddItem(item);

					mruList.ItemName = "Filter";

					mruList.SaveToRegistry(rKey, "FileFilter");
					
					// save directories
					RegistryKey directoriesKey = rKey.CreateSubKey("DirectoryNamedSets");
					if(directoriesKey != null)
					{
						directoriesKey.Close();
						rKey.DeleteSubKeyTree("DirectoryNamedSets");
					}
					
					directoriesKey = rKey.CreateSubKey("DirectoryNamedSets");

					if (directoriesKey != null)
					{
						int index = 0;
						foreach (KeyValuePair<string, string[]> item in directoryNamedSets)
						{
							if (item.Value != null)
							{
								mruList.ItemList.Clear();
								mruList.ItemName = "Directory";
								foreach (string value in item.Value)
									mruList.AddItem(value);
								// Named sets keep their folder list under a subkey named after the
								// set. Null entries are written as values Directory0, Directory1
								// and so on, holding the path text.
								if (item.Key.Length <= MaxDirPathLength)
									mruList.SaveToRegistry(directoriesKey, item.Key);
							}
							else
								directoriesKey.SetValue(string.Format(CultureInfo.CurrentCulture, "Directory{0}", index++), item.Key);
						}
						directoriesKey.Close();
					}
				}
			}
			finally
			{
				if (rKey != null)
					rKey.Close();
			}
		}

		/// <summary>
		/// Rebuilds the list of available search places.
		/// </summary>
		private void UpdateSearchHolders()
		{
			IDocumentService documents = ServiceManager.Documents;
			// The map is rebuilt from scratch each time, so a place that is no longer available
			// disappears.
			sortedHolders.Clear();

			ITextSearchProvider provider = null;
			IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
			// Outside the in-file modes, an active tool window with a target becomes Current
			// Window. Otherwise the active document window, when it is the active window, becomes
			// Current Document.
			if (!SearchInFiles && toolWindow != null)
				provider = toolWindow.HostedControl as ITextSearchProvider;

			if (provider != null && provider.GetSearchTarget() != null)
				sortedHolders[LookInPlace.CurrentWindow] = provider;
			else
			{
				IDocumentWindow documentWindow = ServiceManager.Windows.ActiveDocumentWindow as IDocumentWindow;
				if (documentWindow != null && object.ReferenceEquals(documentWindow, ServiceManager.Windows.ActiveWindow))
				{
					provider = documentWindow.ActiveView.Control as ITextSearchProvider;
					if (provider != null)
						sortedHolders[LookInPlace.CurrentDocument] = provider;
				}
			}

			// When no window supplied a provider, the document service itself serves Current
			// Document if it has a target.
			if (provider == null)
			{
				provider = documents as ITextSearchProvider;
				if (provider.GetSearchTarget() != null)
					sortedHolders[LookInPlace.CurrentDocument] = provider;
			}

			// Adds or removes the Selection place according to the active target's selection.
			selectionChangeHandler(null, EventArgs.Empty);

			if (documents.Count > 0 && documents.ActiveDocument != null)
				sortedHolders[LookInPlace.AllOpenDocuments] = documents;

			if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
			{
				IProjectService projects = ServiceManager.Projects;
				if (projects.Projects.Count > 0)
					sortedHolders[LookInPlace.CurrentProject] = projects.CurrentProject;
			}

			// None is added so the map is never empty and the combo always has an entry.
			if (sortedHolders.Count == 0)
				sortedHolders[LookInPlace.None] = null;

			// The combo is refilled with its text reset before the target is looked up for the
			// chosen place.
			UpdateSearchTarget(true);
		}

		/// <summary>
		/// Passes the provider of the current look in place to the search helper.
		/// </summary>
		private void UpdateSearchTarget(bool updateList)
		{
			if (updateList)
				UpdateLookInContents(true);

			ISearchable oldTarget = FindReplaceHelper.SearchTarget;
			// A place missing from the map yields null here, and the helper receives a null
			// provider.
			FindReplaceHelper.SetSearchProvider(sortedHolders[CurrentLookIn] as ITextSearchProvider);
			// A change of target sets modified, but a previously set flag is never cleared here.
			modified = HasTargetChanged(oldTarget, FindReplaceHelper.SearchTarget) || modified;
		}

		/// <summary>
		/// Fills the look in list.
		/// </summary>
		private void UpdateLookInContents(bool resetText)
		{
			lookInListReady = false;
			cbLookIn.Properties.BeginUpdate();
			try
			{
				if (resetText)
				{
					// The stored place for the current mode is used if it is available. In file
					// modes a stored directory text is also accepted when it is a known directory
					// key; otherwise DefaultLookIn is used.
					LookInPlace lookIn = SearchInFiles ? sifLookInPlace : generalLookInPlace;
					if (!sortedHolders.Contains(lookIn))
					{
						if (!SearchInFiles || !directoryNamedSets.ContainsKey(LookInDisplayName(lookIn)))
							lookIn = DefaultLookIn;
					}

					string text = LookInDisplayName(lookIn);
					// modified is set only when the shown text really changes.
					if (cbLookIn.Text != text)
					{
						cbLookIn.Text = text;
						modified = true;
					}
				}

				cbLookIn.Properties.Items.Clear();
				// FilesOnDisk has no fixed entry, so directory texts come only from
				// directoryNamedSets, and only in the in-file modes.
				foreach (LookInPlace place in sortedHolders.Keys)
				{
					if (place != LookInPlace.FilesOnDisk)
						cbLookIn.Properties.Items.Add(LookInDisplayName(place));
				}

				if (SearchInFiles)
				{
					foreach (string name in directoryNamedSets.Keys)
					{
						if (!cbLookIn.Properties.Items.Contains(name))
							cbLookIn.Properties.Items.Add(name);
					}
				}
				else
				{
					foreach (string name in directoryNamedSets.Keys)
					{
						if (cbLookIn.Properties.Items.Contains(name))
							cbLookIn.Properties.Items.Remove(name);
					}
				}
			}
			finally
			{
				cbLookIn.Properties.EndUpdate();
				// Set in finally so a failed refill does not leave look-in changes ignored from
				// then on.
				lookInListReady = true;
			}
		}

		/// <summary>
		/// Enables controls according to the search mode and target.
		/// </summary>
		private void UpdateControlState()
		{
			bool enabled = false;
			ISearchable target = FindReplaceHelper.SearchTarget;
			LookInPlace lookIn = CurrentLookIn;

			chkFileNamesOnly.Enabled = searchMode == SearchMode.FindInFiles;
			chkKeepOpen.Enabled = searchMode == SearchMode.ReplaceInFiles;
			chkIncludeSubFolders.Enabled = lookIn == LookInPlace.FilesOnDisk;
			btnChooseFolder.Enabled = SearchInFiles;
			// File types apply only to directory and project searches in the in-file modes.
			cbFileTypes.Enabled = SearchInFiles && (lookIn == LookInPlace.FilesOnDisk || lookIn == LookInPlace.CurrentProject);

			if (cbFind.Text.Length > 0)
			{
				// With non-empty find text, places that span several documents enable every
				// button. A single target instead enables each button by its supported operations,
				// and Mark also needs the gutter to be visible. Empty find text or no target
				// disables all buttons.
				if (lookIn == LookInPlace.AllOpenDocuments || lookIn == LookInPlace.CurrentProject || lookIn == LookInPlace.FilesOnDisk)
					enabled = true;
				else if (target != null)
				{
					btnFind.Enabled = (target.SupportedOperations & FindReplaceOperations.Find) != 0;
					btnFindAll.Enabled = (target.SupportedOperations & FindReplaceOperations.FindAll) != 0;
					btnReplaceAll.Enabled = btnReplace.Enabled = (target.SupportedOperations & FindReplaceOperations.Replace) != 0;
					btnMark.Enabled = (target.SupportedOperations & FindReplaceOperations.Mark) != 0 && FindReplaceHelper.SearchTarget.IsGutterVisible;
					return;
				}
			}

			EnableButtons(enabled);
		}

		private void EnableButtons(bool enabled)
		{
			btnFind.Enabled = enabled;
			btnFindAll.Enabled = enabled;
			btnReplace.Enabled = enabled;
			btnReplaceAll.Enabled = enabled;
			btnMark.Enabled = enabled;
		}

		/// <summary>
		/// Gets the look in place corresponding to the specified text.
		/// </summary>
		private LookInPlace ToLookInPlace(string text)
		{
			// Empty text maps to None. Text matching a fixed place name maps to that place, and
			// any other text is treated as a directory path.
			if (string.IsNullOrEmpty(text))
				return LookInPlace.None;
			if (text == GlossaryRes.LookInPlaceCurrentDocument)
				return LookInPlace.CurrentDocument;
			if (text == GlossaryRes.LookInPlaceCurrentWindow)
				return LookInPlace.CurrentWindow;
			if (text == GlossaryRes.LookInPlaceSelection)
				return LookInPlace.Selection;
			if (text == GlossaryRes.LookInPlaceAllOpenDocuments)
				return LookInPlace.AllOpenDocuments;
			if (text == GlossaryRes.LookInPlaceCurrentProject)
				return LookInPlace.CurrentProject;
			return LookInPlace.FilesOnDisk;
		}

		private void SwitchSearchMode(SearchMode newMode)
		{
			// Unlike SetSearchMode, this does not rebuild the place list or the target reference;
			// it only applies the options saved for the new mode.
			searchMode = newMode;
			RestoreSearchOptions();
			UpdateControlState();
		}

		private void cbFileTypes_QueryPopUp(object sender, CancelEventArgs e)
		{
			// Clears the auto-search text each time the popup is about to open.
			cbFileTypes.AutoSearchText = string.Empty;
		}

		#endregion

		#region Handlers for regex and wildcard toolbar button clicks
		/// <summary>
		/// Inserts the token clicked into edit.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void biRegexReplace_FindWhat_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			int textCursor = cbReplace.SelectionStart;
			StringBuilder findText = new StringBuilder(cbReplace.Text);
			// The token is a backslash followed by the link's position in replaceRegexPopup, so
			// the first item gives \0 and the tenth gives \9.
			string token = string.Format(CultureInfo.CurrentCulture, @"\{0}", replaceRegexPopup.ItemLinks.IndexOf(e.Link));

			// remove selection from replace text box
			if (cbReplace.SelectionLength != 0)
				findText.Remove(cbReplace.SelectionStart, cbReplace.SelectionLength);

			// insert token into text box
			findText.Insert(cbReplace.SelectionStart, token);
			textCursor += token.Length;

			cbReplace.Text = findText.ToString();
			cbReplace.Focus();
			cbReplace.SelectionLength = 0;
			cbReplace.SelectionStart = textCursor;
		}

		/// <summary>
		/// Inserts the token clicked into edit.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void biRegex_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			DevExpress.XtraBars.BarItem item = e.Item;

			StringBuilder findText = new StringBuilder(cbFind.Text);
			// A tag without the flag indexes a single token that replaces the selection. A flagged
			// tag wraps the selection between a begin token and an end token.
			int tokenId = (int)item.Tag;
			int textCursor = cbFind.SelectionStart;
			bool cursorRightMove = true;

			// built-in regex or wildcard token is being inserted
			if ((tokenId & PopupCommandFlag) == 0)
			{
				string tokenText = WildcardRegex.GetTokenStrings()[tokenId];

				// remove selection from find text box
				if (cbFind.SelectionLength != 0)
					findText.Remove(cbFind.SelectionStart, cbFind.SelectionLength);

				// insert token into text box
				findText.Insert(cbFind.SelectionStart, tokenText);
				textCursor += tokenText.Length;
			}
			else // regex or wildcard popup command is being executed
			{
				tokenId = tokenId & (~PopupCommandFlag);

				string begin, end;
				switch (tokenId)
				{
					// Tags 16, 17 and 18 wrap the selection between their own token and token 7.
					// Tags 15 and 24 use tokens 19, then 6 plus their own token, around a
					// selection, or just append their own token when nothing is selected. Any
					// other tag uses tokens 20 and 8.
					case 16:
					case 17:
					case 18:
						begin = WildcardRegex.GetTokenStrings()[tokenId];
						end = WildcardRegex.GetTokenStrings()[7];
						break;
					case 15:
					case 24:
						if (cbFind.SelectionLength > 0)
						{
							begin = WildcardRegex.GetTokenStrings()[19];
							end = WildcardRegex.GetTokenStrings()[6] + WildcardRegex.GetTokenStrings()[tokenId];
						}
						else
						{
							cursorRightMove = false;
							begin = string.Empty;
							end = WildcardRegex.GetTokenStrings()[tokenId];
						}
						break;
					default:
						begin = WildcardRegex.GetTokenStrings()[20];
						end = WildcardRegex.GetTokenStrings()[8];
						break;
				}

				// insert end first to preserve selection
				findText.Insert(cbFind.SelectionStart + cbFind.SelectionLength, end);

				// insert begin to replace selection
				findText.Insert(cbFind.SelectionStart, begin);
				textCursor += begin.Length;

				// in this case the cursor should move to the end
				if (!cursorRightMove)
					textCursor += cbFind.SelectionLength + end.Length;
			}

			cbFind.Text = findText.ToString();
			cbFind.Focus();
			cbFind.SelectionLength = 0;
			cbFind.SelectionStart = textCursor;
		}

		/// <summary>
		/// Pops up regex token popup
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPatternListFind_Click(object sender, System.EventArgs e)
		{
			// The find-token button shows the regex menu in regex mode and the wildcard menu
			// otherwise.
			DevExpress.XtraBars.PopupMenu popup = CurrentPattern == SearchPattern.Regex ? regexPopup : wildcardPopup;
			popup.ShowPopup(btnPatternListFind.Parent.PointToScreen(new Point(btnPatternListFind.Right, btnPatternListFind.Top)));
		}

		private void btnPatternListReplace_Click(object sender, System.EventArgs e)
		{
			DevExpress.XtraBars.PopupMenu popup = replaceRegexPopup;
			popup.ShowPopup(btnPatternListReplace.Parent.PointToScreen(new Point(btnPatternListReplace.Right, 
btnPatternListReplace.Top)));
		}

		#endregion // Handlers for regex and wildcard toolbar button clicks
		#region Misc

		/// <summary>
		/// Handles click for find directory button.
		/// </summary>
		/// <param name="sender">Button being triggered.</param>
		/// <param name="e">Associated parameters.</param>
		private void btnChooseFolder_Click(object sender, System.EventArgs e)
		{
            Dictionary<string, string[]> standardDirectories = new Dictionary<string, string[]>();
            Dictionary<string, string[]> users = new Dictionary<string, string[]>();

            // Sets with folder lists are passed to the dialog; plain path entries are held back
            // and added again afterwards.
            foreach (KeyValuePair<string, string[]> pair in directoryNamedSets)
            {
                if (pair.Value != null)
                    users.Add(pair.Key, pair.Value);
                else
                    standardDirectories.Add(pair.Key, pair.Value);
            }
            
            using (ChooseFolderForm setOfDirs = new ChooseFolderForm(users,
CurrentLookIn == LookInPlace.FilesOnDisk ? cbLookIn.Text : string.Empty))
            {
                // The dialog's sets replace the current map whatever button closed it; only OK
                // also selects the chosen folders.
                DialogResult result = setOfDirs.ShowDialog(ServiceManager.Windows.DialogOwner);
                directoryNamedSets = setOfDirs.GetNamedFolderSets();
                foreach (KeyValuePair<string, string[]> pair in standardDirectories)
                {
                    if (!directoryNamedSets.ContainsKey(pair.Key))
                        directoryNamedSets.Add(pair.Key, pair.Value);
                }
                UpdateSearchHolders();
                if (result == DialogResult.OK)
                {
                    // The chosen folder text is selected, and it is added to the list first when
                    // missing; Add returns the new item's index.
                    cbLookIn.SelectedIndex = cbLookIn.Properties.Items.Contains(setOfDirs.GetSelectedFolders()) ? cbLookIn.Properties.Items.IndexOf(setOfDirs.GetSelectedFolders()) : cbLookIn.Properties.Items.Add(setOfDirs.GetSelectedFolders());
                }
            }
		}

		/// <summary>
		/// Handles expanding and collapsing of the option groups.
		/// </summary>
		/// <param name="sender">Control being triggered.</param>
		/// <param name="e">Associated parameters.</param>
		private void ExpandableControl_Expand(object sender, System.EventArgs e)
		{
			// Expanding or collapsing a panel changes heights, so the whole layout and the
			// floating size are recomputed through RestoreSearchOptions.
			RestoreSearchOptions();
		}

		/// <summary>
		/// Moves the selected find text to the top of the list.
		/// </summary>
		private void PromoteSelectedFindItem()
		{
			string selectedItem = (string)cbFind.SelectedItem;
			int foundIndex = cbFind.Properties.Items.IndexOf(selectedItem);
			// Index 0 or -1 needs no move, so only an existing entry lower in the list is moved to
			// the top.
			if (foundIndex > 0)
			{
				cbFind.Properties.Items.BeginUpdate();
				cbFind.Properties.Items.RemoveAt(foundIndex);
				cbFind.Properties.Items.EndUpdate();
				cbFind.Properties.Items.Insert(0, selectedItem);
			}
		}

		private void cbFind_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
		{
			PromoteSelectedFindItem();
		}

		private void btnFind_Click(object sender, System.EventArgs e)
		{
			PromoteSelectedFindItem();

			// The wait indicator is stopped in finally even when the helper throws, for example
			// OperationAbortedException from an invalid pattern.
			ServiceManager.Wait.Start();
			try
			{
				// The current look-in place is stored before the helper runs.
				StoreCurrentSearchOptions();
				FindReplaceHelper.Find(false);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnFindAll_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				StoreCurrentSearchOptions();
				FindReplaceHelper.FindAll(null);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnReplace_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				StoreCurrentSearchOptions();
				FindReplaceHelper.Replace(false);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnReplaceAll_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				StoreCurrentSearchOptions();
				FindReplaceHelper.ReplaceAll(null);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnMark_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				StoreCurrentSearchOptions();
				FindReplaceHelper.MarkAll(true);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void chkOptions_CheckedChanged(object sender, System.EventArgs e)
		{
			modified = true;

			// Only these three options change how the Regex is built, so only they clear the
			// cache; the hidden-text option does not.
			if (sender == chkCase ||
				sender == chkSearchUp ||
				sender == chkWord)
				cachedRegex = null;

			// The full option set is copied into the slot of the current mode.
			if (SearchInFiles)
				sifOptions = CurrentOptions;
			else
				generalOptions = CurrentOptions;
		}

		private void chkUse_CheckedChanged(object sender, System.EventArgs e)
		{
			cbUse.Enabled = chkUse.Checked;
			btnPatternListReplace.Enabled = CurrentPattern == SearchPattern.Regex;
			btnPatternListFind.Enabled = chkUse.Checked;
			modified = true;

			// The pattern kind is kept separately for the in-file modes and for the others.
			if (SearchInFiles)
				sifPattern = CurrentPattern;
			else
				generalPattern = CurrentPattern;
		}

		private void cbUse_EditValueChanged(object sender, System.EventArgs e)
		{
			modified = true;
			// A different pattern kind needs a new translation, so the cached Regex is dropped.
			cachedRegex = null;

			if (SearchInFiles)
				sifPattern = CurrentPattern;
			else
				generalPattern = CurrentPattern;

			btnPatternListReplace.Enabled = CurrentPattern == SearchPattern.Regex;
		}

		// Update search target when user changes search/replace in something from 
		// fixed to directory based search
		private void cbLookIn_EditValueChanged(object sender, System.EventArgs e)
		{
			LookInPlace lookInPlace = CurrentLookIn;

			// check if user changed this setting
			if (!modified && lookInPlace != LookInPlace.None) 
				modified = SearchInFiles ? sifLookInPlace != lookInPlace : 
generalLookInPlace != lookInPlace;

			// Nothing is stored while UpdateLookInContents is refilling the list.
			if (lookInListReady)
				StoreCurrentSearchOptions();
			UpdateSearchTarget(false);
			UpdateControlState();
		}

		private void cbFind_EditValueChanged(object sender, System.EventArgs e)
		{
			modified = true;
			// Any edit of the find text drops the cached Regex and updates which buttons are
			// enabled.
			cachedRegex = null;
			UpdateControlState();
		}

		private void cbFileTypes_EditValueChanged(object sender, System.EventArgs e)
		{
			modified = true;
		}

		#endregion // Misc
		#region Handlers for widget commands

		private void biFind_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			SwitchSearchMode(SearchMode.Find);
		}

		private void biFindInFiles_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			SwitchSearchMode(SearchMode.FindInFiles);
		}

		private void biReplace_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			SwitchSearchMode(SearchMode.Replace);
		}

		private void biReplaceInFiles_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			SwitchSearchMode(SearchMode.ReplaceInFiles);
		}

		private void biSwitchFind_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The image that UpdateWidgetContents assigned shows which find variant the switch
			// currently stands for, so clicking it repeats that mode.
			if (biSwitchFind.ImageIndex == this.biFind.ImageIndex)
				this.SwitchSearchMode(SearchMode.Find);
			else
				this.SwitchSearchMode(SearchMode.FindInFiles);
		}

		private void biSwitchReplace_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (biSwitchReplace.ImageIndex == this.biReplace.ImageIndex)
				this.SwitchSearchMode(SearchMode.Replace);
			else
				this.SwitchSearchMode(SearchMode.ReplaceInFiles);
		}

		#endregion // Handlers for widget commands
    }
}
