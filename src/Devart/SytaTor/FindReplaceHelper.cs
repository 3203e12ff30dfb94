/*
 * Coordinates find, replace, find-all, replace-all and mark-all between the find tool window, a
 * results window and searchable targets. Every member is static and shares one current target, an
 * optional provider that yields further targets, and flags for search progress. Each operation
 * reads the pattern, options and regex from the find control and runs on the current target. For
 * multi-document scopes it walks the provider's GetNextTarget until it returns null, then restores
 * the starting target. HandleSearchResult then picks a message, moves to the next target or moves
 * a floating find window away from the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.SytaTor.Utils;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Devart.SytaTor
{
    public class FindReplaceHelper
    {
        // Fields
        private static IToolWindow findReplaceWindow = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.Utils.ConfigRes.FindReplaceWindowId);
        /// <summary>
        /// Filled lazily by the FindReplaceControl property. Some methods read this field directly,
        /// so they see null until that property has been read at least once.
        /// </summary>
        private static FindReplaceControl findReplaceControl;
        /// <summary>
        /// Looked up once when the type is initialized, just like the find window above.
        /// </summary>
        private static IToolWindow findResultsWindow = ServiceManager.Windows.FindToolWindow(Devart.SytaTor.Utils.ConfigRes.FindResultsWindowId);
        /// <summary>
        /// Cached on first use by ShowResults or ShowTargetResults from the results window's hosted
        /// control.
        /// </summary>
        private static FindResultsControl findResultsControl;
        /// <summary>
        /// Hands out the first target through GetSearchTarget and later ones through GetNextTarget.
        /// CreateFileSearchProvider replaces it when searching files on disk.
        /// </summary>
        private static ITextSearchProvider searchProvider;
        /// <summary>
        /// The target every operation works on. Multi-target loops overwrite it while iterating and
        /// put the starting target back afterwards.
        /// </summary>
        private static ISearchable searchTarget;
        /// <summary>
        /// Result of the previous handled search. Replace only replaces the current match when this
        /// is true, and it picks between the "find complete" and "not found" messages.
        /// </summary>
        private static bool lastSearchSucceeded;
        /// <summary>
        /// Counts successful finds across targets in multi-document scopes, so running out of
        /// targets reports either "no more occurrences" or "not found".
        /// </summary>
        private static int occurrenceCount;
        /// <summary>
        /// True after SetSearchTarget receives a non-null target. HandleSearchResult then ignores
        /// the look-in scope, and FindNextMatch calls FindNext directly on a CodeEditor.
        /// </summary>
        private static bool singleTargetSearch;
        /// <summary>
        /// While set, HandleSearchResult returns at once, so the bulk MarkAll and ReplaceAll calls
        /// on a target skip per-match handling.
        /// </summary>
        private static bool suppressResultHandling;
        /// <summary>
        /// True only while ShowTargetDocument brings a document window forward.
        /// </summary>
        private static bool showingNextTarget;
        /// <summary>
        /// True while a target's search or replace call is running; reset in finally blocks so an
        /// exception cannot leave it set.
        /// </summary>
        private static bool inSearchProcess;

        /// <summary>
        /// Hooks the standard FindNext command into the shell when the shell accepts command
        /// handlers; otherwise the command is left unhandled.
        /// </summary>
        static FindReplaceHelper()
        {
            ICommandTarget shell = (ServiceManager.Shell as ICommandTarget);
            if (shell != null)
            {
                // The first handler runs the next search and the second keeps the command enabled.
                shell.RegisterCommandHandlers("FindNext", "Standard", new CommandHandler(FindReplaceHelper.FindReplaceAgain), new CommandHandler(FindReplaceHelper.Activate_FindReplaceWindow));
            }
        }

        /// <summary>
        /// All members are static, so instances are blocked.
        /// </summary>
        private FindReplaceHelper()
        {
        }

        internal static IToolWindow FindReplaceWindow
        {
            get { return findReplaceWindow; }
            set { findReplaceWindow = value; }
        }

        /// <summary>
        /// Casts the window's hosted control once it is needed. It stays null if the window is
        /// missing or hosts another type, and a non-null value is cached.
        /// </summary>
        internal static FindReplaceControl FindReplaceControl
        {
            get
            {
                if ((findReplaceControl == null) && (findReplaceWindow != null))
                {
                    findReplaceControl = findReplaceWindow.HostedControl as FindReplaceControl;
                }
                return findReplaceControl;
            }
        }

        /// <summary>
        /// Reports None when no find control is available, which sends callers down their
        /// single-target paths.
        /// </summary>
        internal static LookInPlace LookIn
        {
            get
            {
                if (FindReplaceControl != null)
                {
                    return FindReplaceControl.CurrentLookIn;
                }
                return LookInPlace.None;
            }
        }

        internal static ISearchable SearchTarget
        {
            get { return searchTarget; }
        }

        internal static bool ShowingNextTarget
        {
            get { return showingNextTarget; }
        }
        internal static bool InSearchProcess
        {
            get { return inSearchProcess; }
        }

        /// <summary>
        /// The editor must be a TextEditorControl. Moving the caret to 0,0 first makes the
        /// incremental search start from the top of the document.
        /// </summary>
        public static void StartIncrementalSearch(ITextEditor editor, bool reverse, bool searchFromBegin)
        {
            IncrementalSearchHelper searchHelper = (editor as TextEditorControl).GetIncrementalSearchHelper();
            if (searchFromBegin)
                (editor as TextEditorControl).CaretPosition = new Point(0, 0);
            searchHelper.StartIncrementalSearch(reverse);
        }

        /// <summary>
        /// ResetState clears singleTargetSearch, so the flag must be set after it. A non-null
        /// target is forced to search forward and gets NotSearchRegionStarts added to its options.
        /// </summary>
        internal static void SetSearchTarget(ISearchable target)
        {
            searchTarget = target;
            ResetState();
            singleTargetSearch = searchTarget != null;
            if (singleTargetSearch)
            {
                searchTarget.Options &= ~TextSearchOptions.SearchReverse;
                searchTarget.Options |= TextSearchOptions.NotSearchRegionStarts;
            }
        }

        /// <summary>
        /// A null provider leaves no target. Otherwise the provider's first target becomes current,
        /// and single-target mode is not touched.
        /// </summary>
        internal static void SetSearchProvider(ITextSearchProvider provider)
        {
            searchTarget = null;
            searchProvider = provider;
            if (provider != null)
            {
                searchTarget = (provider.GetSearchTarget() as ISearchable);
            }
        }

        /// <summary>
        /// Seeds the find text from the current target's CurrentText, or an empty string when there
        /// is no target, before showing the window.
        /// </summary>
        public static void StartSearch(SearchMode searchMode)
        {
            FindReplaceControl.SetSearchMode(searchMode);
            FindReplaceControl.FindWhat = ((searchTarget != null) ? searchTarget.CurrentText : string.Empty);
            findReplaceWindow.Activate();
        }

        /// <summary>
        /// Find results activate the results window, while replace results are filled in without
        /// activating it.
        /// </summary>
        public static void ShowResults(Dictionary<string, IList<ISearchResult>> results, bool find)
        {
            if (findResultsControl == null)
            {
                findResultsControl = (findResultsWindow.HostedControl as FindResultsControl);
            }
            findResultsControl.ShowResults(results, GetResultsHeader(find));
            if (find)
            {
                findResultsWindow.Activate();
            }
        }

        #region Internal

        /// <summary>
        /// A per-target update only creates the results control during a search-all. Otherwise it
        /// updates the control only if the control already exists.
        /// </summary>
        internal static void ShowTargetResults(ISearchable target, bool searchAll)
        {
            if (searchAll && (findResultsControl == null))
            {
                findResultsControl = (findResultsWindow.HostedControl as FindResultsControl);
            }
            if (findResultsControl != null)
            {
                findResultsControl.ShowTargetResults(target, searchAll);
            }
        }
        #endregion

        /// <summary>
        /// Skipped when the find control was never created, so closing does not force the control
        /// into existence.
        /// </summary>
        public static void Close()
        {
            if ((findReplaceWindow != null) && findReplaceWindow.IsControlCreated)
            {
                FindReplaceControl.ReleaseTargetAndSave();
            }
        }

        private static void HandleSearchResult(bool succeeded)
        {
            HandleSearchResult(succeeded, false);
        }

        /// <summary>
        /// finalSearch is the wraparound flag passed by Find, and it suppresses the end-of-search
        /// messages. Example in a multi-document scope: two hits in document A raise
        /// occurrenceCount to 2. A third search fails there, so the next target is searched from
        /// its start. When no target is left, "no more occurrences" is shown and the provider
        /// rewinds to its first target.
        /// </summary>
        private static void HandleSearchResult(bool succeeded, bool finalSearch)
        {
            if (suppressResultHandling)
            {
                return;
            }
            // After a failure the target is marked as past its first search, so FindNextMatch
            // continues with FindNext instead of starting a new Find.
            if ((searchTarget != null) && !succeeded)
            {
                searchTarget.FirstSearch = false;
            }
            // Single-target mode always takes the default branch, whatever scope the find control
            // shows.
            LookInPlace currentLookIn = singleTargetSearch ? LookInPlace.None : LookIn;
            switch (currentLookIn)
            {
                case LookInPlace.AllOpenDocuments:
                case LookInPlace.CurrentProject:
                case LookInPlace.FilesOnDisk:
                    if (succeeded)
                    {
                        occurrenceCount++;
                        ShowTargetDocument();
                    }
                    else
                    {
                        // ChangeTarget also tells the find control that the target switched.
                        ChangeTarget(searchProvider.GetNextTarget());
                        if (searchTarget != null)
                        {
                            // The recursive Find handles its own result, including
                            // lastSearchSucceeded and moving the window, so this call returns at
                            // once.
                            Find(true);
                            return;
                        }
                        if (!finalSearch)
                        {
                            ServiceManager.Messages.ShowMessage(null, (occurrenceCount > 0) ? StringsRes.ResultNoMoreOccurrences : StringsRes.ResultNotFound);
                        }
                        occurrenceCount = 0;
                        // Rewinds to the provider's first target so the next search starts the
                        // cycle again.
                        ChangeTarget(searchProvider.GetSearchTarget());
                    }
                    break;

                default:
                    // A failure reports "find complete" when the previous search had succeeded and
                    // "not found" otherwise.
                    if (!succeeded && !finalSearch)
                    {
                        ServiceManager.Messages.ShowMessage(null, lastSearchSucceeded ? StringsRes.ResultFindComplete : StringsRes.ResultNotFound);
                        findReplaceControl.RemoveEmptySelection(searchTarget);
                    }
                    else if (findReplaceWindow.Visible)
                    {
                        ShowTargetDocument();
                    }
                    break;
            }
            // Only a visible floating find window can cover the selection, so only that case is
            // repositioned.
            if (succeeded && findReplaceWindow.Visible && findReplaceWindow.IsFloating)
            {
                MoveFindWindowFromSelection();
            }
            lastSearchSucceeded = succeeded;
        }


        /// <summary>
        /// Serves the FindNext command. Unlike Find, it does not pass the result to
        /// HandleSearchResult, so it neither advances targets nor shows messages, and it returns
        /// false before the find control has been created.
        /// </summary>
        internal static bool FindNextMatch()
        {
            if (singleTargetSearch && (searchTarget != null) && ((searchTarget as CodeEditor) != null))
            {
                return searchTarget.FindNext();
            }
            if (findReplaceControl == null)
            {
                return false;
            }
            try
            {
                inSearchProcess = true;
                if (searchTarget != null)
                {
                    return searchTarget.FirstSearch ?
                        searchTarget.Find(FindReplaceControl.FindWhat, FindReplaceControl.CurrentOptions, FindReplaceControl.Regex) :
                        searchTarget.FindNext();
                }
                return false;
            }
            finally
            {
                inSearchProcess = false;
            }
        }

        /// <summary>
        /// For files on disk it builds a new provider from the control's directories, file pattern
        /// and subfolder option. Otherwise it reuses the existing provider with an updated filter,
        /// which requires searchProvider to be set already.
        /// </summary>
        private static void CreateFileSearchProvider()
        {
            if (FindReplaceControl.CurrentLookIn == LookInPlace.FilesOnDisk)
            {
                searchProvider = new FileSearchProvider(FindReplaceControl.SearchDirectories, FindReplaceControl.SearchFilePattern, ((FindReplaceControl.CurrentOptions & TextSearchOptions.IncludeSubfolders) != TextSearchOptions.None));
                searchTarget = (searchProvider.GetSearchTarget() as ISearchable);
            }
            else
            {
                searchProvider.SearchFilter = FindReplaceControl.SearchFilePattern;
                searchTarget = (searchProvider.GetSearchTarget() as ISearchable);
            }
        }

        /// <summary>
        /// Edited find settings force a fresh start: state is reset, the provider is rebuilt and
        /// the search restarts from the first match. firstSearch picks between a new Find and
        /// continuing with FindNext.
        /// </summary>
        public static bool Find(bool firstSearch)
        {
            if (FindReplaceControl.Modified)
            {
                ResetState();
                firstSearch = true;
                CreateFileSearchProvider();
            }
            bool result = false;
            try
            {
                inSearchProcess = true;
                if (searchTarget == null)
                {
                    // With no target, a failure is still handled, so multi-document scopes can
                    // move on to the provider's next target.
                    HandleSearchResult(false);
                }
                else
                {
                    result = firstSearch ?
                        searchTarget.Find(FindReplaceControl.FindWhat, FindReplaceControl.CurrentOptions, FindReplaceControl.Regex) :
                        searchTarget.FindNext();
                    HandleSearchResult(result, ((FindReplaceControl.CurrentOptions & TextSearchOptions.WraparoundSearch) != TextSearchOptions.None));
                }
            }
            catch (OperationAbortedException)
            {
                // An aborted search counts as a failure and is not passed to HandleSearchResult.
                result = false;
            }
            finally
            {
                inSearchProcess = false;
            }
            return result;
        }

        /// <summary>
        /// A null dictionary marks the top-level call, which resets state and rebuilds the
        /// provider. Recursive per-target calls pass the shared dictionary. Per-target calls
        /// rethrow OperationAbortedException so the loop stops, while the top level absorbs it.
        /// </summary>
        public static void FindAll(Dictionary<string, IList<ISearchResult>> results)
        {
            bool findAll = false;
            if (results == null)
            {
                results = new Dictionary<string, IList<ISearchResult>>();
                ResetState();
                CreateFileSearchProvider();
            }
            else
            {
                findAll = true;
            }
            ISearchable target = null;
            try
            {
                LookInPlace currentLookIn = LookIn;
                if (!findAll && ((currentLookIn == LookInPlace.AllOpenDocuments) || (currentLookIn == LookInPlace.CurrentProject) || (currentLookIn == LookInPlace.FilesOnDisk)))
                {
                    // The starting target is remembered so the loop, which ends with searchTarget
                    // null, can restore it.
                    target = searchTarget;
                    do
                    {
                        if (searchTarget != null)
                        {
                            // This recursive call gets a non-null dictionary, so it takes the
                            // single-target branch below.
                            FindAll(results);
                        }
                        searchTarget = (searchProvider.GetNextTarget() as ISearchable);
                    }
                    while (searchTarget != null);
                    searchTarget = target;
                }
                else
                {
                    List<ISearchResult> matches = new List<ISearchResult>();
                    try
                    {
                        inSearchProcess = true;
                        if (searchTarget.FindAll(FindReplaceControl.FindWhat, FindReplaceControl.CurrentOptions, FindReplaceControl.Regex, matches))
                        {
                            // In single-match mode only the first hit is kept, with its location
                            // and line text blanked by the chained assignment.
                            if ((FindReplaceControl.CurrentOptions & TextSearchOptions.SearchSingleMatch) != TextSearchOptions.None && matches.Count > 0)
                            {
                                ISearchResult firstMatch = matches[0];
                                firstMatch.LocationInfo = firstMatch.MatchTextLine = string.Empty;
                                matches.Clear();
                                matches.Add(firstMatch);
                            }
                            // Results are keyed by document moniker, so a later target with the
                            // same moniker overwrites the earlier entry.
                            results[searchTarget.DocumentMoniker] = new SearchResultList(searchTarget.DocumentView, matches);
                            ShowTargetResults(searchTarget, true);
                        }
                    }
                    finally
                    {
                        inSearchProcess = false;
                    }
                }
                // Only the top-level call closes a floating find window and shows the collected
                // results.
                if (!findAll)
                {
                    if (FindReplaceWindow.IsFloating)
                    {
                        FindReplaceWindow.Close();
                    }
                    ShowResults(results, true);
                }
            }
            catch (OperationAbortedException)
            {
                if (findAll)
                {
                    throw;
                }
            }
        }

        #region Mark All
        /// <summary>
        /// With allTargets in the AllOpenDocuments scope, it walks every target and sums the
        /// per-target counts from recursive MarkAll(false) calls. Any other case marks only the
        /// current target. "Not found" is shown only by the top-level call, and only when the total
        /// is zero.
        /// </summary>
        public static int MarkAll(bool allTargets)
        {
            int count = 0;
            if (allTargets)
            {
                ResetState();
            }
            ISearchable target = null;
            try
            {
                if (allTargets && LookIn == LookInPlace.AllOpenDocuments)
                {
                    searchTarget = searchProvider.GetSearchTarget() as ISearchable;
                    target = searchTarget;
                    do
                    {
                        if (searchTarget != null)
                        {
                            count += MarkAll(false);
                        }
                        searchTarget = (searchProvider.GetNextTarget() as ISearchable);
                    }
                    while (searchTarget != null);
                    searchTarget = target;
                }
                else
                {
                    // Result handling is switched off around the target's call and switched back
                    // on both after it and in the abort handler.
                    suppressResultHandling = true;
                    count = searchTarget.MarkAll(FindReplaceControl.FindWhat, FindReplaceControl.CurrentOptions, FindReplaceControl.Regex, false);
                    suppressResultHandling = false;
                }
                if (allTargets && count == 0)
                {
                    ServiceManager.Messages.ShowMessage(null, StringsRes.ResultNotFound);
                }
            }
            catch (OperationAbortedException)
            {
                // An inner call rethrows the abort to stop the loop. The outer call absorbs it and
                // returns the count gathered so far.
                suppressResultHandling = false;
                if (!allTargets)
                {
                    throw;
                }
            }
            return count;
        }
        #endregion

        /// <summary>
        /// The first call, or any call after a failed search, only finds and selects a match. A
        /// later call replaces the selected match and then finds the next one. Example: the first
        /// click selects "a" in "a b a", and the second click replaces it and selects the second
        /// "a".
        /// </summary>
        public static bool Replace(bool firstSearch)
        {
            if (FindReplaceControl.Modified)
            {
                ResetState();
                firstSearch = true;
                CreateFileSearchProvider();
            }
            inSearchProcess = true;
            try
            {
                if ((searchTarget == null) || firstSearch || !lastSearchSucceeded)
                {
                    return Find(true);
                }
                searchTarget.ReplaceCurrent(FindReplaceControl.ReplaceWith, FindReplaceControl.CurrentOptions, null);
                inSearchProcess = true;
                return Find(false);
            }
            finally
            {
                inSearchProcess = false;
            }
        }

        /// <summary>
        /// Mirrors FindAll. A null dictionary marks the top-level call, per-target calls fill the
        /// shared dictionary, and the return value is the total number of replacements across
        /// targets.
        /// </summary>
        public static int ReplaceAll(Dictionary<string, IList<ISearchResult>> results)
        {
            int result = 0;
            bool findAll = false;
            if (results == null)
            {
                results = new Dictionary<string, IList<ISearchResult>>();
                ResetState();
                CreateFileSearchProvider();
            }
            else
            {
                findAll = true;
            }
            ISearchable target = null;
            try
            {
                inSearchProcess = true;
                LookInPlace currentLookIn = LookIn;
                if (!findAll && ((currentLookIn == LookInPlace.AllOpenDocuments) || (currentLookIn == LookInPlace.CurrentProject) || (currentLookIn == LookInPlace.FilesOnDisk)))
                {
                    target = searchTarget;
                    do
                    {
                        if (searchTarget != null)
                        {
                            result += ReplaceAll(results);
                        }
                        searchTarget = (searchProvider.GetNextTarget() as ISearchable);
                    }
                    while (searchTarget != null);
                    searchTarget = target;
                }
                else
                {
                    List<ISearchResult> matches = new List<ISearchResult>();
                    try
                    {
                        suppressResultHandling = true;
                        // The regex is built first: ReplaceWith converts \N by its group count.
                        Regex regex = FindReplaceControl.Regex;
                        result = searchTarget.ReplaceAll(FindReplaceControl.FindWhat, FindReplaceControl.ReplaceWith, FindReplaceControl.CurrentOptions, regex, matches);
                        // Unlike FindAll, an entry is stored even when the target had no matches.
                        results[searchTarget.DocumentMoniker] = new SearchResultList(searchTarget.DocumentView, matches);
                        ShowTargetResults(searchTarget, true);
                    }
                    finally
                    {
                        suppressResultHandling = false;
                    }
                }
                // The top-level call shows the results without activating their window and reports
                // either the replacement count or "not found".
                if (!findAll)
                {
                    ShowResults(results, false);
                    if (result > 0)
                    {
                        ServiceManager.Messages.ShowMessageFormatted(findReplaceControl, StringsRes.ReplaceAllDone, result);
                    }
                    else
                    {
                        ServiceManager.Messages.ShowMessage(findReplaceControl, StringsRes.ResultNotFound);
                    }
                }
            }
            catch (OperationAbortedException)
            {
                if (findAll)
                {
                    throw;
                }
            }
            finally
            {
                inSearchProcess = false;
            }
            return result;
        }

        /// <summary>
        /// Only CodeEditor targets are affected. The lexer must be a SyntaxParser whose tree is a
        /// SqlSyntaxTree, or the chained casts end in a null dereference.
        /// </summary>
        private static void SetPartialParsing(bool partialParsing)
        {
            CodeEditor tc = searchTarget as CodeEditor;
            if (tc == null)
                return;

            SqlSyntaxTree language = (tc.Lexer as VelneNo.Syntax.SyntaxParser).SyntaxTree as SqlSyntaxTree;
            language.PartialParsing = partialParsing;
        }


        /// <summary>
        /// Clears only the progress flags and the counter; the target and provider are kept.
        /// </summary>
        private static void ResetState()
        {
            singleTargetSearch = false;
            lastSearchSucceeded = false;
            occurrenceCount = 0;
        }

        /// <summary>
        /// A new target that is not ISearchable becomes null, and the find control is told both the
        /// old and the new target.
        /// </summary>
        private static void ChangeTarget(object newTarget)
        {
            ISearchable previousTarget = searchTarget;
            searchTarget = (newTarget as ISearchable);
            findReplaceControl.HasTargetChanged(previousTarget, searchTarget);
        }

        /// <summary>
        /// Returns early when the target is itself a focusable control or no open document matches
        /// its moniker. Otherwise the document window is shown without activation while the find
        /// window is visible, and activated when the find window is hidden.
        /// </summary>
        private static void ShowTargetDocument()
        {
            IDocument document = ServiceManager.Documents.FindDocument(searchTarget.DocumentMoniker);
            var control = searchTarget as Control;
            if ((control != null && control.CanFocus) || document == null)
            {
                return;
            }
            showingNextTarget = true;
            if (findReplaceWindow.Visible)
            {
                document.Window.ShowNoActivate();
            }
            else
            {
                document.Window.Activate();
            }
            showingNextTarget = false;
        }

        private static string GetResultsHeader(bool find)
        {
            if (find)
            {
                return string.Format(CultureInfo.CurrentCulture, StringsRes.FindAllHeaderFormat,
                    FindReplaceControl.FindWhat,
                    FindReplaceControl.LookInDisplayName(LookIn));
            }
            return string.Format(CultureInfo.CurrentCulture, StringsRes.ReplaceAllHeaderFormat,
                FindReplaceControl.FindWhat,
                FindReplaceControl.ReplaceWith,
                FindReplaceControl.LookInDisplayName(LookIn));
        }

        /// <summary>
        /// When the find control has no form of its own, or sits in the main window's form, the
        /// native parent chain is walked upward. If the chain reaches the main window, the find
        /// window is docked there and is left alone. Otherwise the walk stops at the desktop with
        /// ptr on the top-level window. The window is moved only if its bounds intersect the
        /// target's selection rectangle.
        /// </summary>
        private static void MoveFindWindowFromSelection()
        {
            if (findReplaceControl == null) return;
            IntPtr ptr = IntPtr.Zero;
            Form form = (findReplaceControl as Control).FindForm();
            if (form == null || form == ServiceManager.MainWindow)
            {
                IntPtr hwnd = ServiceManager.MainWindow.Handle;
                IntPtr desktopWindow = JallaRel.Common.UnsafeNativeMethods.GetDesktopWindow();
                ptr = (findReplaceControl as Control).Handle;
                while (true)
                {
                    IntPtr ancestor = JallaRel.Common.UnsafeNativeMethods.GetAncestor(ptr, 1);
                    if ((ancestor == IntPtr.Zero) || (ancestor == desktopWindow))
                    {
                        break;
                    }
                    if (ancestor == hwnd)
                    {
                        return;
                    }
                    ptr = ancestor;
                }
            }
            Rectangle selectionRectangle = searchTarget.TargetSelection.SelectionRectangle;
            Rectangle bounds = new Rectangle();
            if (form != null)
            {
                bounds = form.Bounds;
            }
            else
            {
                bounds = WinUtils.GetWindowRect(ptr);
            }
            if (bounds.IntersectsWith(selectionRectangle))
            {
                Point points = CalculateFindWindowLocation(bounds, selectionRectangle);
                if (form != null)
                {
                    // With BoundsSpecified.Location only the position is applied, so the width and
                    // height arguments are ignored.
                    form.SetBounds(points.X, points.Y, 100, 100, BoundsSpecified.Location);
                }
                else
                {
                    JallaRel.Common.UnsafeNativeMethods.SetWindowPos(ptr, IntPtr.Zero, points.X, points.Y, 0, 0, 5);
                }
            }
        }


        /// <summary>
        /// Tries four placements in turn with a 10-pixel gap. First right of the selection: working
        /// width 1920, selection right 1000 and window width 400 give 910 &gt;= 400, so left
        /// becomes 1010. Then left of it, where the check reduces to selection.Left - 10 &gt;=
        /// width. Then above, and finally below. A horizontal move keeps the window's top, and a
        /// vertical move keeps its left.
        /// </summary>
        private static Point CalculateFindWindowLocation(Rectangle findWindowBounds, Rectangle selection)
        {
            int distance = 10;
            Rectangle bounds = Screen.GetWorkingArea(selection);
            int left = findWindowBounds.Left;
            int top = findWindowBounds.Top;
            if ((bounds.Width - selection.Right) - distance >= findWindowBounds.Width)
            {
                left = selection.Right + distance;
            }
            else if ((bounds.Width - (bounds.Width - selection.Left)) - distance >= findWindowBounds.Width)
            {
                left = (selection.Left - findWindowBounds.Width) - distance;
            }
            else if ((selection.Top - findWindowBounds.Height) - distance >= bounds.Top)
            {
                top = (selection.Top - findWindowBounds.Height) - distance;
            }
            else
            {
                top = selection.Bottom + distance;
                // If even the caption row would fall below the working area, the target scrolls up
                // and the window is clamped just inside the bottom edge.
                if ((top + SystemInformation.ToolWindowCaptionHeight) + distance > bounds.Bottom)
                {
                    searchTarget.ScrollUp();
                    top = (bounds.Bottom - SystemInformation.ToolWindowCaptionHeight) - distance;
                }
            }
            return new Point(left, top);
        }

        /// <summary>
        /// Runs the next search without handling its result and clears the returned status.
        /// </summary>
        private static void FindReplaceAgain(ICommand sender, ref CommandStatus status, object arg)
        {
            FindNextMatch();
            status = CommandStatus.None;
        }

        /// <summary>
        /// Keeps the FindNext command enabled.
        /// </summary>
        private static void Activate_FindReplaceWindow(ICommand sender, ref CommandStatus status, object arg)
        {
            sender.Enabled = true;
        }

    }
}
