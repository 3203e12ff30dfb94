/*
 * Extends the DevExpress grid control with a context popup menu, a print preview, Escape handling
 * for the embedded navigator and a cell-by-cell text search over the main view and its nested
 * detail views. The search position is a path of row handles plus a column index. The first handle
 * is a row of the main view, and each later one is a row in the first detail view of the row
 * before it. SearchWord yields cell texts along that path, and MoveToNextRow advances it through
 * the normal walker or the selection-limited walkers. Parallel stacks record each level's
 * expansion and selection, so leaving a level restores its master row. Find or FindAll must first
 * call SetSearchResult, which sets the direction, options and start position; FindNext then
 * resumes after the last match, and focus changes in any view are forwarded to a single
 * TargetSelectionChanged handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Reflection;

using System.Windows.Forms;
using System.Text.RegularExpressions;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;

using DevExpress.XtraBars;
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraPrinting;

using Devart.SytaTor.Utils;

using DevExpress.XtraEditors;

namespace Devart.SytaTor.Controls
{
	public class CustomGridControl : GridControl, INavigatableControl, ITextSearchProvider, ISearchable, ITargetSelection
	{
		/// <summary>
		/// Offset added to the navigator's record count and position.
		/// </summary>
		private int currentPageOffset;
		public int CurrentPageOffset
		{
			set{ currentPageOffset = value; }
			get{ return currentPageOffset; }
		}

		#region Emplicit implementation
        int INavigatableControl.RecordCount
        {
            get
            {
                if (this.NavView == null) return 0;
                // Example: 50 rows shown with an offset of 200 gives a record count of 250.
                return NavView.RowCount + currentPageOffset;
            }
        }
        int INavigatableControl.Position 
		{
			get
			{
                if (this.NavView == null) return 0;
                // An invalid handle, or one at or past RowCount, maps to 0. The new-item row maps
                // to the last data row, so with 10 rows and offset 100 it reports 109. Any other
                // handle is shifted by the offset.
                int handle = NavView.FocusedRowHandle; 
				if(handle == GridControl.InvalidRowHandle || handle >= this.NavView.RowCount)
					return 0;
				if(handle == GridControl.NewItemRowHandle)
                    return Math.Max((int)NavView.RowCount - 1, 0) + currentPageOffset;
                return handle + currentPageOffset;
			}
		}

		#endregion
        /// <summary>
        /// Re-subscribes focus tracking to the current views, but only while a
        /// TargetSelectionChanged handler is attached. Leave runs first, so views of the old main
        /// view are detached and no view is subscribed twice.
        /// </summary>
        public void OnMainViewChanged()
        {
            if (this.targetSelectionChanged != null)
            {
                AutoSearchEventHandlerLeave();
                AutoSearchEventHandlerEnter();
            }
        }

		#region fields
        /// <summary>
        /// Doubles as the end-of-pass flag. The walkers set it when they run off the last or first
        /// row, IsLastCell sets it, ResetForNextSearch clears it, and IsEndReached keeps it set
        /// once set.
        /// </summary>
        private bool searchBackward;
		
        /// <summary>
        /// Stack of selected row-handle arrays, one per entered detail level during a
        /// selection-limited search. IsPermissableRow checks the top set, and {-1, -1} on top means
        /// every row of that level counts as selected.
        /// </summary>
        private Stack backTrackStack = new Stack();
        /// <summary>
        /// expandedStack and isFullRowSearchStack hold one entry per level of the current path;
        /// ExpandSearchPath pushes them and PopFunctions pops them when the path climbs.
        /// expandedStack records whether the master row was already expanded, and
        /// isFullRowSearchStack whether a match was shown inside that level.
        /// </summary>
        private Stack expandedStack = new Stack();
        private Stack isFullRowSearchStack = new Stack();

        /// <summary>
        /// Start of the current pass. With wraparound, HasEnded stops once currentPosition comes
        /// back to it.
        /// </summary>
        private SearchPosition firstInstancePosition = new SearchPosition(new int[1], 0);
        /// <summary>
        /// viewLocation is the row-handle path from the main view down through first-relation
        /// detail views. column is the next column to read, which is one step past the matched
        /// column after SearchWord returns.
        /// </summary>
        private SearchPosition currentPosition = new SearchPosition(new int[1], 0);

        /// <summary>
        /// State for EditImmediatelly: the view whose Editable flag was switched off on mouse-down,
        /// and the value to restore on mouse-up or mouse-leave.
        /// </summary>
        private bool editImmediatelly;
        private bool unlockFocusedRowEditAllowed;
        private ColumnView focusedView;

        /// <summary>
        /// Restored from expandedStack when a level is left; IsPermissableRow reads it for expanded
        /// master rows in reverse.
        /// </summary>
        private bool afterExpanding;
        /// <summary>
        /// Set by Find and after a pass ends, cleared after a match; exposed through FirstSearch.
        /// </summary>
        private bool isFirstSearch;
        /// <summary>
        /// True while FocusCell moves focus, so the focus-change handlers do not raise
        /// TargetSelectionChanged for the search's own moves.
        /// </summary>
        private bool isSelectingResult;

        /// <summary>
        /// Characters at which CurrentText cuts the focused cell's text: codes 0 through 32
        /// followed by TextChars, filled by CreateBreakChars.
        /// </summary>
        private char[] charsToBreakWord;
        private TextSearchOptions options;
        private string searchString;
        /// <summary>
        /// +1 for forward, -1 for reverse. It is added to the column after each cell and to the row
        /// on each step.
        /// </summary>
        private int searchDirection;

        private FindReplaceUtils findReplaceUtils;
        /// <summary>
        /// False after Find on an empty main view, so a following FindNext reports not found
        /// without walking.
        /// </summary>
        private bool hasDataToSearch = false;

        private static string TextChars = ";.,:'\"{}[]()?!@#$%^&*-+=|\\/<>";
        private const int FirstVisibleColumn = 0;
        private const int MaxPrintRowCount = 5000;
        private const int WM_KEYDOWN = 0x0100;
        /// <summary>
        /// When false, the normal and descending walkers do not enter the current master row's
        /// details. It is cleared after climbing out of a level so the parent row's own cells are
        /// searched instead of being re-entered.
        /// </summary>
        private bool search = true;

        /// <summary>
        /// Holds at most one handler; the TargetSelectionChanged accessors assign rather than
        /// combine.
        /// </summary>
        private EventHandler targetSelectionChanged;
        /// <summary>
        /// Scroll bar found among the child controls in EndInit; FocusCell moves it to bring a
        /// top-level row into view.
        /// </summary>
        private VCrkScrollBar vctrlsb;

        /// <summary>
        /// Created once in the constructor so the same delegate instances are attached in ReConnect
        /// and detached in DisConnect.
        /// </summary>
        private FocusedColumnChangedEventHandler focusedColumnChangedHandler;
        private FocusedRowChangedEventHandler focusedRowChangedHandler;
        private CustomMasterRowEventHandler customRowHandler;
        private MasterRowCanExpandEventHandler canExpandRowEventHandler;
		#endregion fields

		public event ShowPopupMenuHandler BeforeShowPopupMenu;

		#region Constructor

		public CustomGridControl()
		{
			// Hooks the right-click menu to MouseUp and prepares the word-break table and the four
			// view handlers. No view is subscribed until AutoSearchEventHandlerEnter runs.
			LookAndFeel.UseDefaultLookAndFeel = false;
			this.MouseUp += new MouseEventHandler(gridControl_MouseUp);
			
			CreateBreakChars();

			focusedColumnChangedHandler = new FocusedColumnChangedEventHandler(this.ViewFocusedColumnChange);
			focusedRowChangedHandler = new FocusedRowChangedEventHandler(this.ViewFocusedRowChange);
			customRowHandler = new CustomMasterRowEventHandler(this.ViewDetails_CustomMasterRow);
			canExpandRowEventHandler = new MasterRowCanExpandEventHandler(this.ViewDetails_CanExpand);
		}

		#endregion Constructor
    
		#region IMenuTarget implementation
		/// <summary>
		/// Set by OnMouseDown from the hit test of the pressed point, and read on mouse-up to
		/// decide whether the popup menu opens.
		/// </summary>
		bool canShowMenu = false;
		public bool CanShowMenu
		{
			get{ return canShowMenu; }
		}


		PopupMenu popupMenu;
        public PopupMenu PopupMenu
        {
            get { return popupMenu; } 
			set { popupMenu = value; }
        }
        #endregion IMenuTarget implementation

		#region ICodeEditorTarget Members
		public bool EditImmediatelly
		{
			get{ return editImmediatelly; }
			set{ editImmediatelly = value; }
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Lets subscribers adjust the menu before ShowContextMenu displays it at the given screen
		/// point.
		/// </summary>
		protected void OnBeforeShowPopupMenu(Point point)
		{
			if (this.BeforeShowPopupMenu != null)
				this.BeforeShowPopupMenu(this, point);
		}		
		#endregion

		#region Events
        /// <summary>
        /// Caches the first child VCrkScrollBar before base initialisation finishes; if none is
        /// found, vctrlsb stays null.
        /// </summary>
        public override void EndInit()
        {
            foreach(Control ctrl in this.Controls)
            {
                vctrlsb = ctrl as VCrkScrollBar;
                if (vctrlsb != null)
                    break;
            }
            base.EndInit();
        }
        
        public override void ShowPrintPreview()
        {
            ColumnView viewToPrint = GetViewToExport();
            // More than 5000 rows needs a confirmation; declining leaves without showing anything.
            if (viewToPrint.RowCount > MaxPrintRowCount)
            {
                if (!ServiceManager.Messages.AskQuestion(null, StringsRes.PrintWarning))
                    return;
            }

            // Print settings are read from the DataEditor option group and cast to bool, so each
            // value must be stored as a boolean.
            SytaTor.IOptionService options = ServiceManager.Options;

		    if (viewToPrint is GridView)
			{
				GridView gridToPrint = viewToPrint as GridView;
				GridOptionsPrint printOptions = gridToPrint.OptionsPrint;
                printOptions.AutoWidth = (bool)options.GetValue("DataEditor", "AutoWidth");
                printOptions.PrintHorzLines = (bool)options.GetValue("DataEditor", "PrintHorizontalLines");
                printOptions.PrintVertLines = (bool)options.GetValue("DataEditor", "PrintVerticalLines");
			}
			else if (viewToPrint is CardView)
			{
				CardView cardToPrint = viewToPrint as CardView;
				CardOptionsPrint printOptions = cardToPrint.OptionsPrint;
                printOptions.PrintCardCaption = (bool)options.GetValue("DataEditor", "PrintCardCaptions");
                printOptions.PrintEmptyFields = (bool)options.GetValue("DataEditor", "PrintEmptyFields");
                printOptions.AutoHorzWidth = (bool)options.GetValue("DataEditor", "AutoWidth");
                (viewToPrint as CardView).OptionsView.ShowEmptyFields = printOptions.PrintEmptyFields;
			}

			// The link prints this control, which renders its default view. The chosen view is
			// therefore swapped in for the preview, and the previous one is restored after
			// ShowPreviewDialog returns.
			BaseView lastView = DefaultView;
			SetDefaultView(viewToPrint);
			
			// Print preview layout settings are kept under the shell's registry root, in a
			// Printing subkey.
			PrintPreviewFormExBase.fLayoutKey = ServiceManager.Shell.RegistryRoot + "Printing\\";
			PrintBarManagerConfigurator.LayoutVersionKey = PrintPreviewFormExBase.fLayoutKey + "PrintManager";
            PrintableComponentLink pcLink = new PrintableComponentLink();
            pcLink.PrintingSystem = PrintHelper.GetCurrentPS() as PrintingSystem;
            pcLink.Component = this;
            pcLink.ShowPreviewDialog(this, LookAndFeel);
					
			// During the preview the card view shows empty fields as the print option says;
			// afterwards ShowEmptyFields is set to true regardless of its earlier value.
			if (viewToPrint is CardView)
				(viewToPrint as CardView).OptionsView.ShowEmptyFields = true;
            
            SetDefaultView(lastView);
        }

        /// <summary>
        /// Escape on key-down clicks the navigator's CancelEdit button when it is present and
        /// enabled, and the message is consumed. Every other message goes to the base handler.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if(msg.Msg == WM_KEYDOWN)
            {
                if((Keys)(int)msg.WParam == Keys.Escape)
                {
                    NavigatorButton btn = this.EmbeddedNavigator.Buttons.CancelEdit;
                    if (btn != null && btn.Enabled && btn.DefaultEnabled)
                    {
                        ((INavigatorOwner)this.EmbeddedNavigator).OnButtonClick(new NavigatorButtonClickEventArgs(btn));
                        return true;
                    }
                }
            }
            return base.PreProcessMessage (ref msg);
        }
		#endregion Events

        #region IPrintable Members
        /// <summary>
        /// Returns the focused view, or in drill-down mode the first detail view of its focused
        /// row. Drill-down needs a DataSet with more than one table or an IList with more than one
        /// item, a GridView with registered detail views and a focused row that can expand.
        /// Example: a two-table DataSet with master row 3 focused expands row 3 if needed and
        /// returns its detail view.
        /// </summary>
        public ColumnView GetViewToExport()
        {
            ColumnView viewToPrint = (ColumnView)FocusedView;

            bool drillDownMode = false;
            if (this.DataSource is DataSet && ((DataSet)DataSource).Tables.Count > 1)
                drillDownMode = true;
            else if (this.DataSource is IList && ((IList)DataSource).Count > 1)
                drillDownMode = true;

            if(drillDownMode && viewToPrint is GridView)
                if(((GridView)viewToPrint).ViewRepository.Views.Count > 0)
                    if(((GridView)viewToPrint).CanExpandMasterRow(viewToPrint.FocusedRowHandle))
                    {
                        GridView gridTmp = (GridView)viewToPrint;
                        if (!gridTmp.GetMasterRowExpanded(viewToPrint.FocusedRowHandle))
                            gridTmp.SetMasterRowExpanded(viewToPrint.FocusedRowHandle, true);

                        viewToPrint = (ColumnView)((GridView)viewToPrint).GetDetailView(viewToPrint.FocusedRowHandle, 0);
                    }

            return viewToPrint;
        }

        /// <summary>
        /// True only when the focused view is a column view with rows and the control has focus.
        /// </summary>
        public bool CanSelectAll
        {
            get
            {
                ColumnView view = this.FocusedView as ColumnView;
                return view != null && (view.RowCount > 0) && this.Focused;
            }
        }

        public void SelectAll()
        {
            ((ColumnView) this.FocusedView).SelectAll();
        }

        /// <summary>
        /// With EditImmediatelly on, a press on a cell other than the focused one closes any open
        /// editor. It also turns the view's Editable off until UnlockRowFocusedCellEditors restores
        /// the saved value. A press on the focused cell changes nothing.
        /// </summary>
        private void UnlockFocusedRowEditAllowed(ColumnView view, GridColumn column, int rowHandle)
        {
            if (this.editImmediatelly)
            {
                if (view.FocusedRowHandle != rowHandle || view.FocusedColumn != column)
                {
                    if (view.IsEditing)
                        view.CloseEditor();

                    unlockFocusedRowEditAllowed = view.OptionsBehavior.Editable;
                    
                    view.OptionsBehavior.Editable = false;
                    this.focusedView = view;
                }
            }
        }

        /// <summary>
        /// Works on the stored focusedView, not on the argument, and only when a view was locked.
        /// </summary>
        private void UnlockRowFocusedCellEditors(ColumnView view)
        {
            if (this.editImmediatelly && this.focusedView != null)
            {
                this.focusedView.OptionsBehavior.Editable = unlockFocusedRowEditAllowed;
                this.focusedView = null;
            }
        }

        /// <summary>
        /// A WM_CONTEXTMENU with lParam -1 comes from the keyboard and carries no mouse point, so
        /// the menu opens at the control's top-left corner in screen coordinates. Mouse-raised menu
        /// messages go to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_CONTEXTMENU = 0x7b;
            if (m.Msg == WM_CONTEXTMENU)
			{
				int l = m.LParam.ToInt32();
				// The menu was invoked from the keyboard
				if (l == -1)
				{
					Point pt = this.PointToScreen(Point.Empty);

					ShowContextMenu(pt);
					return;
				}
			}
			base.WndProc (ref m);
		}

		/// <summary>
		/// Opens the popup menu at the cursor on a right-button release when the matching press
		/// landed on a row or card area.
		/// </summary>
		private void gridControl_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right && CanShowMenu)
			{
				ShowContextMenu(Cursor.Position);
			}
		}

		#endregion IPrintable Members

		#region Find/Replace provider

		/// <summary>
		/// Search filters are ignored.
		/// </summary>
		public string SearchFilter
		{
			set { }
		}

		/// <summary>
		/// The control is its own search target and has no further target to chain to.
		/// </summary>
		public ITextSearchProvider GetSearchTarget()
		{
			return this;
		}

		public ITextSearchProvider GetNextTarget()
		{
			return null;
		}

		public TextSearchOptions Options
		{
			get { return options; }
			set { options = value; }
		}

		/// <summary>
		/// Only find operations are offered; the mark and replace members report nothing done.
		/// </summary>
		public FindReplaceOperations SupportedOperations
		{
			get { return FindReplaceOperations.Find | FindReplaceOperations.FindAll; }
		}

		public bool FirstSearch
		{
			get { return isFirstSearch; }
			set { isFirstSearch = value; }
		}

		public string DocumentMoniker
		{
			get
			{
				IDocument document = GetCurrentDocument();
				if (document != null)
					return document.Moniker;
				return null;
			}
		}

		public string DocumentView
		{
			get
			{
				IDocument document = GetCurrentDocument();
				if (document != null)
					return document.Window.ActiveView.Name;
				return null;
			}
		}

		/// <summary>
		/// Focused cell text cut at the first control character, space or punctuation mark from
		/// charsToBreakWord; for example, "order id" gives "order". An empty view yields an empty
		/// string.
		/// </summary>
		public string CurrentText
		{
			get
			{
				int index;
				string text = string.Empty;
				ColumnView view = this.FocusedView as ColumnView;
				if (!view.IsEmpty)
					text = view.GetFocusedDisplayText();

				if (text != null)
				{
					if ((index = text.IndexOfAny(charsToBreakWord)) != -1)
						return text.Substring(0, index);
				}
				return text;
			}
		}

		public ITargetSelection TargetSelection
		{
			get { return this; }
		}

		public bool IsGutterVisible
		{
			get { return false; }
		}

		public void Release()
		{
		}

		/// <summary>
		/// Walks every searchable cell from the start set by SetSearchResult and adds one result
		/// per match within each cell text. Each result gets a copy of the row path and the matched
		/// column, which is the column minus the direction. It also gets a label such as "Table:
		/// cell[5, 2]" for main-view row handle 4, column 2. Returns true if results holds
		/// anything, including entries it already had.
		/// </summary>
		public bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
		{
			string word;
			List<ISearchResult> entries = new List<ISearchResult>();
			// False means the walk starts from the top of the main view rather than from the
			// focused cell.
			SetSearchResult(what, options, expression, false);
			do
			{
				word = SearchWord();
				if (word != null)
				{
					findReplaceUtils.Text = word;
					findReplaceUtils.GetAllEntries(entries);
					if (entries.Count > 0)
					{
						int column = currentPosition.column - searchDirection;
						string tableName = ExpandPath(currentPosition.viewLocation);
						string locationInfo = string.Format("{0}: cell[{1}, {2}]", tableName,
							currentPosition.viewLocation[currentPosition.viewLocation.Count - 1] + 1, column);

						foreach (SearchResult result in entries)
						{
							result.Moniker = DocumentMoniker;
							result.ViewLocation = new List<int>(currentPosition.viewLocation);
							result.ColumnNumber = column;
							result.LocationInfo = locationInfo;
							result.TextSpan = null;
							results.Add(result);
						}
						entries.Clear();
					}
				}
			} while (word != null);

			return results.Count > 0;
		}

		/// <summary>
		/// Starts a new search and returns the first match found by FindNext. It begins at the
		/// focused cell, or at the top or bottom of the main view when searching within the
		/// selection.
		/// </summary>
		public bool Find(string what, TextSearchOptions options, Regex expression)
		{
			ColumnView view = this.MainView as ColumnView;
			if (view != null && !view.IsEmpty)
			{
				isFirstSearch = true;
				SetSearchResult(what, options, expression, (options & TextSearchOptions.SearchSelection) == 0);
				return FindNext();
			}

			hasDataToSearch = false;
			ShowSearchStatus(SearchStatus.NotFound);
			return false;
		}

		/// <summary>
		/// Resumes from currentPosition, reading cells until FindReplaceUtils reports a first match
		/// or the pass ends. On a match the cell is focused and the top isFullRowSearchStack entry
		/// becomes true, so PopFunctions keeps that master row expanded when the path later leaves
		/// the level. At the end of a pass the position is reset, so the next call starts a new
		/// pass.
		/// </summary>
		public bool FindNext()
		{
			bool found = false;
			if (!hasDataToSearch)
			{
				ShowSearchStatus(SearchStatus.NotFound);
			}
			else
			{
				string word;
				ITextAddress address = null;
				do
				{
					word = SearchWord();
					if (word != null)
					{
						findReplaceUtils.Text = word;
						address = findReplaceUtils.GetFirst();
						found = address != null;
					}
				} while (word != null && !found);

				if (found)
				{
					isFirstSearch = false;
					// SearchWord has already advanced the column one step, so the matched column
					// is the column minus the direction: forward 4 - 1 = 3, reverse 2 - (-1) = 3.
					FocusCell(currentPosition.viewLocation, currentPosition.column - searchDirection);
					isFullRowSearchStack.Pop();
					isFullRowSearchStack.Push(true);
					ShowSearchStatus(SearchStatus.Found);
				}

				if (word == null)
				{
					isFirstSearch = true;
					ShowSearchStatus(SearchStatus.PassedEnd);
					// Selection searches rebuild the backtrack stack from the current selection,
					// since the walk has popped it.
					if ((options & TextSearchOptions.SearchSelection) != 0)
						BackTrackInit();
					ResetForNextSearch((options & TextSearchOptions.SearchSelection) == 0);
				}
			}
			return found;
		}

		public int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious)
		{
			return 0;
		}

		public bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
		{
			return false;
		}

		public int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
		{
			return 0;
		}

		/// <summary>
		/// Focuses a FindAll result using the path and column stored in it.
		/// </summary>
		public void GotoResult(ISearchResult searchResult)
		{
			SearchResult result = (SearchResult)searchResult;
			FocusCell(result.ViewLocation, result.ColumnNumber);
		}

		public void ScrollUp()
		{
			throw new Exception("Method not implemented !!!");
		}

		/// <summary>
		/// Screen bounds of the last matched cell, read through the views' non-public fViewInfo
		/// field. A card view gives the whole card's client bounds and a grid view the cell's
		/// bounds; anything without layout info gives Rectangle.Empty.
		/// </summary>
		public Rectangle SelectionRectangle
		{
			get
			{
				FieldInfo viewInfoField;
				ColumnView view = GetColumnView(currentPosition.viewLocation);
				int column = currentPosition.column;
				column -= searchDirection;

				if (view is CardView)
				{
					CardView cardView = view as CardView;
					viewInfoField = typeof(CardView).GetField("fViewInfo", BindingFlags.Instance | BindingFlags.NonPublic);
					CardViewInfo cardViewInfo = viewInfoField.GetValue(cardView) as CardViewInfo;
					CardInfo cardInfo = cardViewInfo.Cards.CardInfoByRow(currentPosition.viewLocation[currentPosition.viewLocation.Count - 1]);
					if (cardInfo != null)
						return this.RectangleToScreen(cardInfo.ClientBounds);
				}
				else if (view is GridView)
				{
					GridView gridView = view as GridView;
					viewInfoField = typeof(GridView).GetField("fViewInfo", BindingFlags.Instance | BindingFlags.NonPublic);
					GridViewInfo gridViewInfo = viewInfoField.GetValue(gridView) as GridViewInfo;
					GridCellInfo cellInfo = gridViewInfo.GetGridCellInfo(currentPosition.viewLocation[currentPosition.viewLocation.Count - 1], column);
					if (cellInfo != null)
						return this.RectangleToScreen(cellInfo.Bounds);
				}
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// A selection counts as non-empty when any view has more than one selected row, or one
		/// selected row that is a collapsed master row with details. One plain selected row leaves
		/// it empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				foreach (ColumnView view in this.Views)
				{
					int[] selectedRows = view.GetSelectedRows();
					GridView gridView = view as GridView;
					if (selectedRows.Length > 1)
						return false;

					if (gridView != null && selectedRows.Length == 1 && gridView.IsMasterRow(selectedRows[0]) &&
						!gridView.IsMasterRowEmpty(selectedRows[0]) && !gridView.GetMasterRowExpanded(selectedRows[0]))
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Only one handler is kept. Adding replaces any previous handler and resubscribes all
		/// views; removing clears the handler whatever delegate is passed and unsubscribes the
		/// views.
		/// </summary>
		public event EventHandler TargetSelectionChanged
		{
			add
			{
				AutoSearchEventHandlerLeave();
				targetSelectionChanged = value;
				AutoSearchEventHandlerEnter();
			}
			remove
			{
				targetSelectionChanged = null;
				AutoSearchEventHandlerLeave();
			}
		}

		#endregion Find/Replace provider

		#region Methods

		/// <summary>
		/// Nothing is shown without a popup menu; BeforeShowPopupMenu subscribers run before it
		/// opens.
		/// </summary>
		private void ShowContextMenu(Point point)
		{
			if (this.popupMenu != null)
			{
				this.OnBeforeShowPopupMenu(point);
				this.popupMenu.ShowPopup(point);
			}
		}

		/// <summary>
		/// Hit-tests the pressed point in the view under the cursor, and a press in a cell or field
		/// may lock editing through UnlockFocusedRowEditAllowed. canShowMenu is set for
		/// right-button presses on a grid's rows, cells, indicators, previews and footers. In a
		/// card view it is set for presses on fields, cards, captions or empty space.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			canShowMenu = false;
			Point p = this.PointToClient(Cursor.Position);
			ColumnView view = GetViewAt(p) as ColumnView;
			
			// Outside any column view canShowMenu stays false.
			if (view == null)
			{
				base.OnMouseDown (e);
				return;
			}

			if (view is GridView)
			{
				GridHitInfo info = ((GridView)view).CalcHitInfo(p);				

				if (info.InRowCell)
					UnlockFocusedRowEditAllowed(view, info.Column, info.RowHandle);

				canShowMenu = (e.Button == MouseButtons.Right) && 
					(((info.HitTest == GridHitTest.EmptyRow) ||
					(info.HitTest == GridHitTest.Row) ||
					(info.HitTest == GridHitTest.RowCell) ||
					(info.HitTest == GridHitTest.RowIndicator) ||
					(info.HitTest == GridHitTest.RowPreview) ||
					(info.HitTest == GridHitTest.RowFooter) ||
					(info.HitTest == GridHitTest.FooterCell)));

			}
			else if (view is CardView)
			{
				CardHitInfo info = ((CardView)view).CalcHitInfo(p);				

				if (info.InField)
					UnlockFocusedRowEditAllowed(view, info.Column, info.RowHandle);

				canShowMenu = (e.Button == MouseButtons.Right) && 
					(((info.HitTest == CardHitTest.Field) ||
					(info.HitTest == CardHitTest.Card) ||
					(info.HitTest == CardHitTest.CardCaption) ||
					(info.HitTest == CardHitTest.CardCaptionIndent) ||
					(info.HitTest == CardHitTest.FieldCaption) ||
					(info.HitTest == CardHitTest.FieldValue) ||
					(info.HitTest == CardHitTest.None)));
			}
			
			base.OnMouseDown (e);
		}
		
		/// <summary>
		/// Leaving the control restores editing, as mouse-up does.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			UnlockRowFocusedCellEditors(focusedView);
		}

		/// <summary>
		/// A dragged column released anywhere other than the column header, filter panel, group
		/// column or group panel has its drag cancelled. This includes a release over a card view
		/// or outside any view.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (DragController.IsDragging && DragController.DragObject is GridColumn)
			{
				bool onGrid = false;
				
				Point p = this.PointToClient(Cursor.Position);
   				ColumnView view = GetViewAt(p) as ColumnView;
			
				if (view is GridView)
				{
					GridHitInfo info = ((GridView)view).CalcHitInfo(p);
					onGrid = info.InColumnPanel || info.InFilterPanel || info.InGroupColumn || info.InGroupPanel;
				}

				if (!onGrid)
					DragController.CancelDrag();
			}

			base.OnMouseUp (e);
			UnlockRowFocusedCellEditors(focusedView);
		}

		#region AutoSearch
        
		/// <summary>
		/// Returns the display text of the next cell that GetValidCellDispayText accepts, or null
		/// once HasEnded. Rows must pass IsPermissableRow and have a non-null row object, and
		/// columns are read in searchDirection order. The column is stepped even on return, so
		/// currentPosition points past the returned cell. When a row's columns run out,
		/// MoveToNextRow advances the path and resets the column.
		/// </summary>
		private string SearchWord()
		{
			string word;

            while(!HasEnded())
			{
				ColumnView currView = GetColumnView(currentPosition.viewLocation);
                int i = currentPosition.viewLocation[currentPosition.viewLocation.Count - 1];
                
				if (IsPermissableRow(currView, i))
				{
                    object obj = currView.GetRow(i);

                    if (obj != null)
				    {
                        // The column bound stops at -1 in reverse or at Columns.Count forward;
                        // those are the values IsLastCell treats as the end.
                        while (currentPosition.column >= 0 && currentPosition.column < currView.Columns.Count && !HasEnded())
					    {
						    word = GetValidCellDispayText(currView, i, currentPosition.column);
						    if (word != null)
						    {
                                try
                                {
                                    return currView.GetRowCellDisplayText(i, currView.Columns[currentPosition.column]);
                                }
                                finally
                                {
                                    currentPosition.column += searchDirection;
                                }
						    }

						    currentPosition.column += searchDirection;
					    }
				    }
				}
                 
                if (!HasEnded())
				    MoveToNextRow();
			}

			return null;
		}

		/// <summary>
		/// Null means skip, as for blob-edited columns and DBNull values. String columns and
		/// ordinary types use the display text. A clob-edited cell is searched only when the view
		/// info holds a non-empty Stream for it, and its ToString is used; without view info for
		/// the cell the result stays null.
		/// </summary>
		private string GetValidCellDispayText(ColumnView view, int i, int j)
		{
			string word = null;
			GridColumn col = view.Columns[j];
            
            if (col.ColumnEdit is RepositoryItemBlobEdit || view.GetRowCellValue(i, col) is DBNull)
                return null;

            if (col.ColumnType.FullName == typeof(string).FullName)
			    word = view.GetRowCellDisplayText(i, col);
            else if (col.ColumnEdit is RepositoryItemClobEdit)
			{
                Stream stream = null;
                if (view is CardView)
                {
                    CardViewInfo cardViewInfo = (view as CardView).ViewInfo;
                    CardFieldInfo cardFieldInfo = cardViewInfo.Cards.CardFieldInfoBy(i, col);
                    if (cardFieldInfo != null && cardFieldInfo.EditViewInfo.EditValue != null)
                    {    
                        stream = cardFieldInfo.EditViewInfo.EditValue as Stream;
                        word = (stream != null && stream.Length > 0) ? cardFieldInfo.EditViewInfo.EditValue.ToString() : null;
                    }
                }
                else if (view is GridView)
                {
                    GridViewInfo gridViewInfo = (view as GridView).ViewInfo;
                    GridCellInfo gridCellInfo = gridViewInfo.GetGridCellInfo(i, j);
                    if (gridCellInfo != null && gridCellInfo.CellValue != null)
                    {
                        stream = gridCellInfo.CellValue as Stream;
                        word = (stream != null && stream.Length > 0) ? gridCellInfo.CellValue.ToString() : null;
                    }
                }
            }
            else
                word = view.GetRowCellDisplayText(i, col);

            return word;
		}

        /// <summary>
        /// Outside a selection search every row passes. Otherwise the row must be in the top
        /// backTrackStack set, or that set must hold -1. A row with details that is collapsed
        /// passes on its own, while plain rows need more than one selected handle, and {-1, -1} has
        /// two. An expanded master row with a single selection passes only in reverse and only
        /// while afterExpanding is false.
        /// </summary>
        private bool IsPermissableRow(ColumnView view, int i)
		{
            if ((options & TextSearchOptions.SearchSelection) == 0)
                return true;

            int[] some = (int[])backTrackStack.Peek();
            bool inSelectedRows =  Search(some, i);
            
            GridView viewGrid = view as GridView;
            if (viewGrid != null && viewGrid.IsMasterRow(i) && !viewGrid.IsMasterRowEmpty(i))
            {
                if (!viewGrid.GetMasterRowExpanded(i))
                {
                    if (inSelectedRows) // if it's selected -> search
                        return true;
                }
                else
                {
                    if (inSelectedRows && searchDirection < 0)
                    {
                        if (!afterExpanding || some.Length > 1)
                            return true;
                    }

                    if (inSelectedRows && some.Length > 1)
                        return true;
                }
                return false;
            }

            if (inSelectedRows && some.Length > 1)
                return true;

            return false;
		}

        /// <summary>
        /// Records the string, options and direction (-1 when SearchReverse is set) and builds the
        /// matcher with an empty replacement. It rebuilds the selection stack for selection
        /// searches and resets the start. isBackTrackSearch true starts at the focused cell; false
        /// starts at the top or, for a reverse selection search, at the bottom.
        /// </summary>
        private void SetSearchResult(string searchString, TextSearchOptions options, Regex expression, bool isBackTrackSearch)
		{
            this.hasDataToSearch = true;
			this.searchString = searchString;
            this.options = options;
			this.searchDirection = (options & TextSearchOptions.SearchReverse) != 0 ? -1 : 1;
            findReplaceUtils = new FindReplaceUtils(searchString, string.Empty, options, expression);

            if ((options & TextSearchOptions.SearchSelection) != 0)
                BackTrackInit();

            ResetForNextSearch(isBackTrackSearch);
        }

        /// <summary>
        /// Pushes the main view's selected rows as the top-level set. In a GridView, group rows are
        /// replaced by the data rows beneath them, and each handle is kept once.
        /// </summary>
        private void BackTrackInit()
        {
            ColumnView initialView = (ColumnView)MainView;
            GridView viewGrid = initialView as GridView;

            backTrackStack.Clear();
            int[] some = initialView.GetSelectedRows();

            if (viewGrid != null)
            {
                ArrayList tmp = new ArrayList();
                foreach (int rowHandle in some)
                    FillArrayList(viewGrid, rowHandle, tmp);

                backTrackStack.Push((int[])tmp.ToArray(typeof (int)));
            }
            else
                backTrackStack.Push(some);
        }

        /// <summary>
        /// Clears the end flag and both level stacks, then sets currentPosition and
        /// firstInstancePosition.
        /// </summary>
        private void ResetForNextSearch(bool isBackTrackSearch)
		{
            searchBackward = false;
            afterExpanding = false;

			ClearFunctionLists();

           	// Starts at the focused cell, whose path comes from GetHierarchyPosition. One stack
           	// entry is pushed per path level to match what PopFunctions will pop, and the column
           	// is the focused column's absolute index or 0. In reverse, search is false so the
           	// focused master row is not entered first.
           	if (isBackTrackSearch)
			{
                foreach (ColumnView view in this.Views)
                {
                    if (view == this.FocusedView)
                    {
                        int[] some = GetHierarchyPosition(view);
			
						if (some == null || some.Length < 1) throw new DbToolsException("Can't obtain focused view");

                        foreach (int row in some)
                            ExpandSearchPath(true, false);

                        firstInstancePosition = new SearchPosition(some, view.FocusedColumn != null ? view.FocusedColumn.AbsoluteIndex : 0);
                        currentPosition.Clone(firstInstancePosition);
                        break;
                    }
                }

                search = searchDirection < 0 ? false : true;

				return;
			}
			
			search = true;

			// Otherwise the walk starts at main row 0, column 0, with one stack entry for the top
			// level.
			ExpandSearchPath(true, false);
			
            currentPosition = new SearchPosition(new int[1], FirstVisibleColumn);

            // A reverse selection search starts at the last main row and last column. If that row
            // is selected, HandleBackTrackDescending moves into the last row of its details, and
            // the column then follows the view reached.
            if (searchDirection < 0 && (options & TextSearchOptions.SearchSelection) != 0)
			{

                currentPosition = new SearchPosition(new int[1] { MainView.DataRowCount - 1 }, ((ColumnView)MainView).Columns.Count - 1);

                if (Search((int[])backTrackStack.Peek(), MainView.DataRowCount - 1))
                    HandleBackTrackDescending(true);

                currentPosition.column = GetColumnView(currentPosition.viewLocation).Columns.Count - 1;
			}

			firstInstancePosition.Clone(currentPosition);
		}

        /// <summary>
        /// Adds rowHandle if it is a data row. For a group row it recurses through the child rows,
        /// so nested groups resolve to their data rows without duplicates.
        /// </summary>
        private void FillArrayList(GridView view, int rowHandle, IList foundRows)
        {
            if (!view.IsGroupRow(rowHandle))
            {
                if (!foundRows.Contains(rowHandle))
                    foundRows.Add(rowHandle);
				return;
			}
            
			for(int i = 0; i < view.GetChildRowCount(rowHandle); i++)
			{
                int rh = view.GetChildRowHandle(rowHandle, i);
                if (view.IsGroupRow(rh))
                    FillArrayList(view, rh, foundRows);
                else if (!foundRows.Contains(rh))
					foundRows.Add(rh);
			}
		}

        /// <summary>
        /// True when the handle is in the set or the set contains -1, which marks a level where
        /// every row counts.
        /// </summary>
        private bool Search(int[] container, int search)
		{
			return Array.IndexOf(container, search) != -1 || (Array.IndexOf(container, -1) != -1);
		}

		/// <summary>
		/// Advances the path one row in searchDirection, through the selection walkers when
		/// SearchSelection is set. Afterwards the column is reset to 0 forward, or to the last
		/// column of the reached view in reverse.
		/// </summary>
		private void MoveToNextRow()
		{
			try
			{
				if ((options & TextSearchOptions.SearchSelection) != 0)
				{
                    if (searchDirection > 0)
						HandleBackTrackAscending();
					else
					    HandleBackTrackDescending(false);
                    return;
				}
				
				HandleNormalSearch(false);
			}
            finally
            {
                currentPosition.column = searchDirection < 0 ? GetColumnView(currentPosition.viewLocation).Columns.Count - 1 : FirstVisibleColumn;
            }
		}

        /// <summary>
        /// Steps the path in a normal search. Forward, a non-empty master row is entered at detail
        /// row 0 after its own cells. In reverse the path descends repeatedly to the last row of
        /// each detail level, so details come before their master. pop true means the call only
        /// performs such a descent and moves no further.
        /// </summary>
        private void HandleNormalSearch(bool pop)
        {
            List<int> viewPath = currentPosition.viewLocation;
            ColumnView view = GetColumnView(viewPath);
            GridView gridView = view as GridView;
            int row = viewPath[viewPath.Count - 1];

            // ExpandSearchPath records whether the master row was expanded before the longer path
            // makes GetColumnView expand it, so PopFunctions can return it to that state.
            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row) && search)
            {
                if (searchDirection > 0)
                {
                    viewPath.Add(FirstVisibleColumn);
                    ExpandSearchPath(gridView.GetMasterRowExpanded(row), false);
                    return;
                }

                List<int> tempVP = new List<int>(viewPath);
                tempVP.Add(FirstVisibleColumn);
                ExpandSearchPath(gridView.GetMasterRowExpanded(row), false);

                view = this.GetColumnView(tempVP);
                viewPath.Add(view.DataRowCount - 1);
                HandleNormalSearch(true);
                return;
            }

            if (pop)
                return;

            search = true;
        	int ii = 0;
            int handle = 0;

            // On the last row going forward, the path climbs while the parent is also at its last
            // row, then moves the parent on. Example: main view of 10 rows, path [2, 4] in a 5-row
            // detail; 4 is last, the path becomes [2], and 2 < 9 gives [3]. Reaching the top level
            // ends the pass, and with wraparound it restarts at [0] with fresh stacks.
            if (row == view.DataRowCount - 1 && searchDirection > 0)
			{
                do
				{
                    if (viewPath.Count == 1)
					{
                        searchBackward = true;
                        if ((options & TextSearchOptions.WraparoundSearch) != 0)
						    {
							    viewPath.Clear();

							    ClearFunctionLists();
							    ExpandSearchPath(true, false);
							    viewPath.Add(FirstVisibleColumn);
						    }
						    return;
                    }

                    ii = viewPath.Count - 1;
                    viewPath.RemoveAt(ii--);
                    PopFunctions();
                    handle = viewPath[ii];
                } while (handle >= GetColumnView(viewPath).DataRowCount - 1);
                viewPath[ii] = handle + 1;

				return;
			}
            // On the first row going backward, the top level ends the pass, and with wraparound
            // the walk restarts at the last main row and descends into its details. Deeper, the
            // path climbs to the master row and search is cleared, so the master's own cells are
            // read next instead of being re-entered.
            if (row == 0 && searchDirection < 0) // search Backward in GridView
			{
                if (viewPath.Count == 1)
				{
                    searchBackward = true;
                    if ((options & TextSearchOptions.WraparoundSearch) != 0)
					{
						viewPath.Clear();
						this.ClearFunctionLists();
						ExpandSearchPath(true, false);
						viewPath.Add(MainView.DataRowCount - 1);
						search = true;
                        HandleNormalSearch(true);
					}
					return;
				}
				
				viewPath.RemoveAt(viewPath.Count - 1);
				PopFunctions();
				search = false;
				HandleNormalSearch(true);
				return;
			}

            // Moves one row and lets the recursive call descend when the new row is a master row
            // with details.
            viewPath[viewPath.Count - 1] = row + searchDirection;
            HandleNormalSearch(true);
		}
		
		/// <summary>
		/// Forward step within a selection search. A selected but collapsed master row with details
		/// is entered at row 0 with {-1, -1} pushed, so all its detail rows count. An expanded one
		/// is entered with its detail view's own selected rows pushed. An unselected collapsed one
		/// is skipped unless it is last, in which case it falls through to the climb.
		/// </summary>
		private void HandleBackTrackAscending()
		{
            List<int> viewPath = currentPosition.viewLocation;
            ColumnView view = GetColumnView(viewPath);
            GridView gridView = view as GridView;
            int row = viewPath[viewPath.Count - 1];

			int[] searched = null;
			bool outsideLoop = false;
            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row))
			{
                searched = (int[])backTrackStack.Peek();
                bool found = Search(searched, row);
				
				if (!gridView.GetMasterRowExpanded(row)) // if there are more levels
				{
					if (found)
					{
                        viewPath.Add(FirstVisibleColumn);
                        this.ExpandSearchPath(false, false);
						
						backTrackStack.Push(new int[2] { -1, -1});
					}
					else if (row == view.DataRowCount - 1)
					{
						outsideLoop = true;
					}
					else
                        viewPath[viewPath.Count - 1] = ++row;
				}
				else // it's expanded (so it has details)
				{
					viewPath.Add(FirstVisibleColumn);
                    this.ExpandSearchPath(true, false);
                    ColumnView viewDetail = (ColumnView)gridView.GetDetailView(row, 0);

					backTrackStack.Push(viewDetail.GetSelectedRows());
				}

				if (!outsideLoop)
					return;
			}
			//BackTrack
            if (row == view.DataRowCount - 1)
			{
				// Climbs from the last row. Each level left pops its selection set and selects
				// those rows again in the view, since FocusCell's ClearSelection may have removed
				// them. At the top level the pass ends and restarts at [0], with no wraparound
				// check here.
				int ii = 0;
				do
				{
                    SearchBackTrack(view, (int[])backTrackStack.Pop());

                    if (viewPath.Count == 1)
					{
                        viewPath.Clear();
                        ClearFunctionLists();
                        ExpandSearchPath(true, false);
                        viewPath.Add(FirstVisibleColumn);
                        searchBackward = true;
                        return;
                    }

                    ii = viewPath.Count - 1;
                    viewPath.RemoveAt(ii--);
                    PopFunctions();

                    row = viewPath[ii];
                    view = GetColumnView(viewPath);
				} while (row >= view.DataRowCount - 1);

                viewPath[ii] = row + 1;
				return;
			}
			
            viewPath[viewPath.Count - 1] = row + searchDirection;
		}

		/// <summary>
		/// Reverse step within a selection search. A selected master row is entered at the last row
		/// of its details, recursing down to the deepest last row. {-1, -1} is pushed when it was
		/// collapsed, or the detail view's selection when it was expanded. An unselected collapsed
		/// one is passed over like a plain row.
		/// </summary>
		private void HandleBackTrackDescending(bool pop)
		{
            List<int> viewPath = currentPosition.viewLocation;
            ColumnView view = GetColumnView(viewPath);
            GridView gridView = view as GridView;
            int row = viewPath[viewPath.Count - 1];

			int[] searched = null;
			bool backStep = false;

            if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row) && search)
			{
                searched = (int[])backTrackStack.Peek();
                bool rowIsSelected = Search(searched, row);
				
                if (!gridView.GetMasterRowExpanded(row))
				{
					if (rowIsSelected) // need search in details before move to the next master row
					{
                        viewPath.Add(FirstVisibleColumn);
                        ExpandSearchPath(false, false);

                        viewPath[viewPath.Count - 1] = GetColumnView(viewPath).DataRowCount - 1;
                        
						backTrackStack.Push(new int[2] { -1, -1});
                        HandleBackTrackDescending(true);
					}
					else
						backStep = true;
				}
				else
				{
                    ColumnView viewDetail = (ColumnView)gridView.GetDetailView(row, 0);
					backTrackStack.Push(viewDetail.GetSelectedRows());
                    viewPath.Add(viewDetail.DataRowCount - 1);
                    ExpandSearchPath(true, false);
                    HandleBackTrackDescending(true);
				}
				if (!backStep)
					return;
			}

            if (pop && !backStep)
                return;

            search = true;

            //backTrack
            if (row == 0)
			{
                // At row 0 the level's selection is applied again and popped. At the top level the
                // position returns to the pass start and the end flag is set. Otherwise the path
                // climbs to the master row with search cleared, so its own cells come next.
                SearchBackTrack(view, (int[])backTrackStack.Pop());
                if (viewPath.Count == 1)
				{
                    currentPosition.Clone(firstInstancePosition);
                    searchBackward = true;
					return;
				}
				
                viewPath.RemoveAt(viewPath.Count - 1);
				PopFunctions();
				search = false;
				return;
			}
			
            viewPath[viewPath.Count - 1] = row + searchDirection;
            HandleBackTrackDescending(true);
        }

        /// <summary>
        /// Once set, the end flag stays set until ResetForNextSearch; otherwise IsLastCell computes
        /// it.
        /// </summary>
        private bool IsEndReached()
        {
            if (searchBackward)
                return searchBackward;

            searchBackward = IsLastCell();
            return searchBackward;
        }

        /// <summary>
        /// Forward, true when every level of the path is at its view's last row, that row has no
        /// details, and the column equals Columns.Count, one past the last column. Reverse, true
        /// only at the top level on row 0 with column -1. Example: forward path [9] in a 10-row
        /// view, after its last column is read, gives true.
        /// </summary>
        private bool IsLastCell()
        {
            ColumnView view = null;
            if (searchDirection > 0)
            {
                for (int i = 0; i < currentPosition.viewLocation.Count; i++)
                {
                    view = GetColumnView(currentPosition.viewLocation.GetRange(0, i + 1));
                    if (currentPosition.viewLocation[i] < view.DataRowCount - 1)
                        return false;
                }

                GridView gridView = view as GridView;
                int row = currentPosition.viewLocation[currentPosition.viewLocation.Count - 1];
                if (gridView != null && gridView.IsMasterRow(row) && !gridView.IsMasterRowEmpty(row))
                    return false;

                if (currentPosition.column == view.Columns.Count)
                    return true;
            }
            else if (currentPosition.viewLocation.Count == 1 && currentPosition.viewLocation[0] == 0 && currentPosition.column == -1)
                return true;

            return false;
        }

        /// <summary>
        /// Without wraparound, the end flag ends the walk; with wraparound, the walk ends only when
        /// currentPosition == firstInstancePosition.
        /// </summary>
        private bool HasEnded()
        {
            if (IsEndReached())
            {
                if ((options & TextSearchOptions.WraparoundSearch) == 0)
                    return true;

                if (currentPosition == firstInstancePosition)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the row path of the focused row. The last entry is the focused handle, or the
        /// first data row beneath it when it is a group row. Each earlier entry is the parent row's
        /// SourceRowHandle, taken walking up the ParentView chain. Example: row 3 in the detail of
        /// main row 7 gives [7, 3].
        /// </summary>
        private int[] GetHierarchyPosition(ColumnView view)
        {
            BaseView currentView = view;
            int[] position = new int[view.DetailLevel + 1];
            int index = position.Length - 1;
            int handle = view.FocusedRowHandle;

            GridView gridView = view as GridView;
            if (gridView != null && gridView.IsGroupRow(handle))
            {
                do
                {
                    handle = gridView.GetChildRowHandle(handle, 0);
                } while (gridView.IsGroupRow(handle));
            }

            position[index] = handle;
            index--;
            for (; index >= 0; index--)
            {
                position[index] = currentView.SourceRowHandle;
                currentView = currentView.ParentView;
            }
            return position;
        }

        /// <summary>
        /// Resolves a path to its view by following each entry except the last into the first
        /// detail view of that row, expanding the row on the way. It stops early at a non-master
        /// row or a non-grid view. Example: [2, 5] expands main row 2 and returns its detail view.
        /// </summary>
        private ColumnView GetColumnView(List<int> path)
        {
            ColumnView view = this.MainView as ColumnView;
            if (path.Count > 1)
            {
                GridView gridView = this.MainView as GridView;
                for (int i = 0; i < path.Count - 1 && gridView != null; i++)
                {
                    if (!gridView.IsMasterRow(path[i]))
                        break;

                    gridView.SetMasterRowExpanded(path[i], true);
                    view = gridView.GetDetailView(path[i], 0) as ColumnView;
                    gridView = view as GridView;
                }
            }
            return view;
        }

        /// <summary>
        /// Shows a cell. In a detail view, a card view or a grid row that is not fully visible
        /// scrolls vctrlsb to the top-level row path[0]. Then row, column and view are focused and
        /// the selection is cleared, while isSelectingResult keeps these focus changes from raising
        /// TargetSelectionChanged.
        /// </summary>
        private void FocusCell(List<int> path, int column)
        {
            try
            {
                isSelectingResult = true;
                ColumnView view = GetColumnView(path);
                CardView cardView = view as CardView;
                GridView gridView = view as GridView;
                int row = path[path.Count - 1];

                if (view != this.MainView)
                {
                    if (cardView != null || gridView != null && gridView.IsRowVisible(row) != RowVisibleState.Visible)
                        vctrlsb.Value = path[0];
                }

                view.FocusedRowHandle = row;
                view.FocusedColumn = view.Columns[column];
                this.FocusedView = view;
                view.ClearSelection();
            }
            finally
            {
                isSelectingResult = false;
            }
        }

        /// <summary>
        /// The status text is the FindStatus format with the search string, plus a not-found or
        /// passed-end note. Those two use highlight colours; a match uses the default colours.
        /// </summary>
        private void ShowSearchStatus(SearchStatus status)
        {
            string text = string.Format(StringsRes.FindStatus, searchString);
            switch (status)
            {
                case SearchStatus.NotFound:
                    text = text + " " + StringsRes.NotFoundStatus;
                    break;
                case SearchStatus.PassedEnd:
                    text = text + " " + StringsRes.PassedEnd;
                    break;
            }

            if (status != SearchStatus.Found)
            {
                ServiceManager.StatusBar.SetText(text, SystemColors.HighlightText, SystemColors.Highlight);
                return;
            }
            ServiceManager.StatusBar.SetText(text);
        }

        /// <summary>
        /// Selects each handle in rows in the given view.
        /// </summary>
        private void SearchBackTrack(ColumnView view, int[] rows)
		{
			foreach (int row in rows)
				view.SelectRow(row);
		}

		/// <summary>
		/// Undoes the matching ExpandSearchPath after the path has climbed, so the last entry is
		/// the master row just left. afterExpanding gets that row's recorded expansion state. In a
		/// GridView the row stays expanded when a match was shown inside it; otherwise it returns
		/// to the recorded state.
		/// </summary>
		private void PopFunctions()
		{
            List<int> viewLocation = this.currentPosition.viewLocation;
            GridView viewGrid = GetColumnView(viewLocation) as GridView;
            int lastIndex = viewLocation[viewLocation.Count - 1];

            afterExpanding = (bool)expandedStack.Pop();

            if (viewGrid != null)
            {
                if ((bool)isFullRowSearchStack.Pop())
                {
                    viewGrid.SetMasterRowExpanded(lastIndex, true);
                }
                else
                {
                    viewGrid.SetMasterRowExpanded(lastIndex, afterExpanding); 
                }
            }
		}

        private void ClearFunctionLists()
        {
            expandedStack.Clear();
            isFullRowSearchStack.Clear();
        }

        /// <summary>
        /// Pushes one pair per entered level: whether the master row was already expanded, and
        /// whether a match has been shown inside it, which FindNext sets to true.
        /// </summary>
        private void ExpandSearchPath(bool pushVisited, bool pushSearched)
		{
            expandedStack.Push(pushVisited);
            isFullRowSearchStack.Push(pushSearched); 

        }

        /// <summary>
        /// Label for a result location: the table name of a single-table DataSet, "Table" at the
        /// top level, otherwise the parent row object's ToString.
        /// </summary>
        private string ExpandPath(List<int> path)
        {
            string result = string.Empty;

            DataSet ds = this.DataSource as DataSet;
            if (ds != null && ds.Tables.Count == 1)
                result = ds.Tables[0].TableName;
            else if (path.Count == 1) //If it is main view there is no table name
                result = "Table";
            else
            {
                List<int> parentPath = path.GetRange(0, path.Count - 1);

                ColumnView parentView = GetColumnView(parentPath);
                result = parentView.GetRow(parentPath[parentPath.Count - 1]).ToString();
            }
            return result;
        }

		#endregion AutoSearch
		
        /// <summary>
        /// Null unless the window holding the control is a document window.
        /// </summary>
        private IDocument GetCurrentDocument()
        {
            IWindow window = ServiceManager.Windows.GetWindowFromControl(this);
            if (window is IDocumentWindow)
                return ((IDocumentWindow)window).Document;
            return null;
        }

        #region IAutoSearchProvider members
        /// <summary>
        /// Views currently subscribed, so Leave can detach exactly those, including detail views
        /// added as they expanded.
        /// </summary>
        private ArrayList reConnectedArrayList = new ArrayList();

        /// <summary>
        /// Subscribes every view in Views. OnMainViewChanged and the event accessor call Leave
        /// first, so a view is not subscribed twice.
        /// </summary>
        public void AutoSearchEventHandlerEnter()
        {
            foreach (ColumnView view in this.Views)
            {
                ReConnect(view);
                reConnectedArrayList.Add(view);
            }
        }

        public void AutoSearchEventHandlerLeave()
        {
            foreach (ColumnView view in reConnectedArrayList)
            {
                DisConnect(view);
            }
            reConnectedArrayList.Clear();
        }

        /// <summary>
        /// Forwards focused row and column changes; for grid views it also tracks detail views as
        /// they are expanded and collapsed.
        /// </summary>
        private void ReConnect(ColumnView view)
        {
            GridView gridView = view as GridView;
            view.FocusedColumnChanged += this.focusedColumnChangedHandler;
            view.FocusedRowChanged += this.focusedRowChangedHandler;

            if (gridView != null)
            {
                gridView.MasterRowExpanded += this.customRowHandler;
                gridView.MasterRowCollapsing += this.canExpandRowEventHandler;
            }
        }

        private void DisConnect(ColumnView view)
        {
            GridView gridView = view as GridView;
            view.FocusedColumnChanged -= this.focusedColumnChangedHandler;
            view.FocusedRowChanged -= this.focusedRowChangedHandler;

            if (gridView != null)
            {
                gridView.MasterRowExpanded -= this.customRowHandler;
                gridView.MasterRowCollapsing -= this.canExpandRowEventHandler;
            }
        }

        /// <summary>
        /// The handler is called with a null sender and null args.
        /// </summary>
        private void OnTargetSelectionChanged()
        {
            if (!isSelectingResult && targetSelectionChanged != null)
                targetSelectionChanged(null, null);
        }

        /// <summary>
        /// Fills indices 0 to 32 with the characters of codes 0 to 32, then TextChars from index 33
        /// on, so the array length is TextChars.Length plus 33.
        /// </summary>
        private void CreateBreakChars()
        {
            charsToBreakWord = new char[(TextChars != null ? TextChars.Length : 0) + 32 + 1];
            for (int i = 0; i <= 32; i++)
                charsToBreakWord[i] = (char)i;

            if (TextChars != null)
            {
                for (int i = 0; i < TextChars.Length; i++)
                    charsToBreakWord[32 + i + 1] = TextChars[i];
            }
        }
        #endregion

        #region AutoSearchHandlers
        /// <summary>
        /// Bound to MasterRowExpanded: the new detail view is subscribed and tracked.
        /// </summary>
        private void ViewDetails_CustomMasterRow(object sender, CustomMasterRowEventArgs e)
        {
            ColumnView viewDetails = (ColumnView)((GridView)sender).GetDetailView(e.RowHandle, e.RelationIndex);
            ReConnect(viewDetails);
            reConnectedArrayList.Add(viewDetails);
        }

        /// <summary>
        /// Bound to MasterRowCollapsing: the detail view being collapsed is detached and dropped
        /// from tracking.
        /// </summary>
        private void ViewDetails_CanExpand(object sender, MasterRowCanExpandEventArgs e)
        {
            ColumnView viewDetails = (ColumnView)((GridView)sender).GetDetailView(e.RowHandle, e.RelationIndex);
            DisConnect(viewDetails);
            reConnectedArrayList.Remove(viewDetails);
        }

        private void ViewFocusedColumnChange(object sender, FocusedColumnChangedEventArgs e)
        {
            OnTargetSelectionChanged();
        }

        private void ViewFocusedRowChange(object sender, FocusedRowChangedEventArgs e)
        {
            OnTargetSelectionChanged();
        }
        #endregion AutoSearchHandlers
        #endregion Methods

        #region Protected MEthods
        /// <summary>
        /// Exceptions thrown while painting go to OnError.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        /// <summary>
        /// Database exceptions are traced and painting carries on; any other exception is thrown
        /// again.
        /// </summary>
        private void OnError(Exception ex)
        {
            if (ex is System.Data.Common.DbException)
                Tracer.WriteException(ex);
            else
                throw ex;
        }
        #endregion
    }
}
