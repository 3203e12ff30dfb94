/*
 * Shows a byte array as a hex dump inside an embedded code editor, and also works as a plain-text
 * or RTF editor by swapping which inner editor is the child control. SetData stores the bytes,
 * switches to hex mode and hands them to a HexFormatter. The formatter's completion events then
 * copy the formatted text into the editor. A shared CursorState converts between byte offsets and
 * linear character offsets in that text, in both directions, through CalculatePosition and ToByte.
 * Key, mouse and selection handlers use these conversions to keep the caret snapped to a byte. In
 * hex mode the control is its own search target: it merges a text search over the decoded data
 * with a byte search over the raw array and highlights each match in both the hex and character
 * columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

#pragma warning disable 1591

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
  /// <summary>
  /// Displays data as a byte stream in hexadecimal format.
  /// </summary>
  public class HexEditor : Control, IHexEditor, ITextSearchProvider, ISearchable, ITargetSelection
  {
    /// <summary>
    /// Data decoded with Encoding.Default, which the text searcher runs over; fBinaryData keeps the
    /// raw bytes for the byte searcher.
    /// </summary>
    private string fData;
    private byte[] fBinaryData;

    private CodeEditor fTextEditor;
    private RtfEditor fRtfEditor;
    private bool fRtfMode;
    private bool fHexMode;
    /// <summary>
    /// Backs PasteTextOnly; when it is set, CanPaste also requires string data on the clipboard.
    /// </summary>
    private bool fAllowedChars;
    /// <summary>
    /// Holds the inverse of ReadOnly, kept apart from the editor's own flag because hex mode forces
    /// the editor read-only and leaving hex mode restores the editor from this field.
    /// </summary>
    private bool fExecuteChars = true;

    private Font FontText;
    private Font FontHex;

    /// <summary>
    /// Shared byte cursor: CalculatePosition and ToByte write into it and the navigation code reads
    /// it; being a struct field, its members are changed in place.
    /// </summary>
    private CursorState fCursor;
    /// <summary>
    /// Byte count from the last SetData; SelectBytePosition rejects any position at or beyond it.
    /// </summary>
    private int fDataCount;
    /// <summary>
    /// Matches reported since the search last started or restarted; zero makes GetTextAddress fetch
    /// first results from both searchers.
    /// </summary>
    private int fFoundCount;
    /// <summary>
    /// True only while FindNext runs, so editor_SelectionChanged does not restart the search from
    /// the caret in the middle of it.
    /// </summary>
    private bool isFinding;
    /// <summary>
    /// Set by PageUp/PageDown so that the next selection change re-snaps the caret to a byte.
    /// </summary>
    private bool isSetEvent;
    private FindReplaceUtils findReplaceUtils;
    private BinarySearcher binaryHexFinder;
    private EventHandler fTargetSelectionChanged;
    private HexFormatter Formatter = new HexFormatter();

    public HexEditor()
    {
      Devart.SytaTor.Utils.WinUtils.FixFPU();

      FontHex = new Font("courier", 10.0f);
      this.Font = WinUtils.FontTahoma;
      FontText = this.Font;

      // The code editor is configured here but not added to Controls; it becomes the child when
      // SetHexMode(true) first runs or when RtfMode is switched off.
      fTextEditor = new CodeEditor();
      fTextEditor.BorderStyle = VelneNo.Common.EditBorderStyle.None;
      fTextEditor.Dock = DockStyle.Fill;
      // RtfMode is still false at this point, so these private setters reach fTextEditor only.
      this.AcceptTabs = true;
      this.WordWrap = false;
      fTextEditor.Selection.Options &= ~VelneNo.Editor.SelectionOptions.WordSelect;
      fTextEditor.Selection.AllowedSelectionMode = VelneNo.Editor.AllowedSelectionMode.Stream;

      fTextEditor.MouseUp += new MouseEventHandler(editor_MouseUp);
      fTextEditor.KeyDown += new KeyEventHandler(editor_KeyDown);
      fTextEditor.SelectionChanged += new EventHandler(editor_SelectionChanged);

      Formatter.DataFormatDone += new EventHandler(Formatter_DataFormatDone);
      Formatter.PageFormatDone += new EventHandler(Formatter_PageFormatDone);

      fTextEditor.TextChanged += new System.EventHandler(this.OnTextEditor_TextChanged);
    }

    /// <summary>
    /// Gets a value indicating whether the EditControl is empty.
    /// </summary>
    /// <remarks>
    /// The <see cref="IEditControl.IsEmpty"/> property gives you the current text control's
    /// state. True if there is no text in the control.
    /// </remarks>
    public bool IsEmpty
    {
      get
      {
        if (RtfMode)
        {
          return fRtfEditor == null || fRtfEditor.TextLength == 0;
        }
        else
        {
          if (fTextEditor != null)
          {
            // An editor holding a single empty line counts as empty, as does one with no lines at
            // all.
            return fTextEditor.Lines.Count == 1 && fTextEditor.Lines[0].Length == 0 || fTextEditor.Lines.Count == 0;
          }
          return true;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the contents of the edit control
    /// have been modified.
    /// </summary>
    /// <remarks>
    /// You can use the <see cref="IEditControl.Modified"/> property to determine whether a
    /// control's contents have changed. If the contents of the control have been
    /// modified by either a user or your application, the <see cref="IEditControl.Modified"/>
    /// property will be set to true.
    /// </remarks>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Modified
    {
      get
      {
        if (RtfMode)
          return this.fRtfEditor.Modified;
        return fTextEditor.Modified;
      }
      set
      {
        if (RtfMode)
          this.fRtfEditor.Modified = value;
        else
          fTextEditor.Modified = value;
      }
    }

    public bool ReadOnly
    {
      get
      {
        return !this.fExecuteChars;
      }
      set
      {
        // In hex mode the editor stays read-only, and the stored value is applied when
        // SetHexMode(false) runs.
        this.fExecuteChars = !value;
        if (!HexMode)
          Readonly = value;
      }
    }

    public bool PasteTextOnly
    {
      get
      {
        return this.fAllowedChars;
      }
      set
      {
        this.fAllowedChars = value;
      }
    }

    public string Text
    {
      get
      {
        return InternalText;
      }
      set
      {
        // Leaving hex mode first clears the editor and restores the text font, so the value is
        // shown as plain text rather than inside the hex view.
        SetHexMode(false);
        InternalText = value;
      }
    }

    public string Rtf
    {
      get
      {
        if (this.fRtfEditor == null)
          return string.Empty;
        // Trailing NUL characters are stripped from the RTF the inner editor returns.
        return this.fRtfEditor.Rtf.TrimEnd(new Char[] { (char)0 });
      }
      set
      {
        // Requires fRtfEditor to exist, which is only the case after RtfMode has been set to true
        // at least once.
        this.fRtfEditor.Rtf = value;
      }
    }

    public bool HexMode
    {
      get { return fHexMode; }
      set { SetHexMode(value); }
    }

    [Category("Behavior")]
    [DefaultValue(false)]
    public bool RtfMode
    {
      get { return this.fRtfMode; }
      set
      {
        // A false-to-true change creates the RTF editor once and makes it the only child; a
        // true-to-false change puts the code editor back; setting the same value again changes no
        // children.
        if (!fRtfMode && value)
        {
          if (fRtfEditor == null)
          {
            fRtfEditor = new RtfEditor();
            fRtfEditor.AcceptsTab = true;
            fRtfEditor.Dock = DockStyle.Fill;
            fRtfEditor.BorderStyle = System.Windows.Forms.BorderStyle.None;
            fRtfEditor.MouseUp += new MouseEventHandler(editor_MouseUp);
            fRtfEditor.KeyDown += new KeyEventHandler(editor_KeyDown);
            fRtfEditor.TextChanged += new EventHandler(fRtfEditor_TextChanged);
            // The new editor copies the current read-only flag, so switching modes keeps that
            // state.
            fRtfEditor.ReadOnly = this.fReadonly;
          }
          this.Controls.Clear();
          this.Controls.Add(this.fRtfEditor);
        }
        else
        {
          if (this.fRtfMode && !value)
          {
            this.Controls.Clear();
            this.Controls.Add(this.fTextEditor);
          }
        }
        this.fRtfMode = value;
      }
    }

    public Point Position
    {
      get
      {
        int top = 0;
        int left = 0;
        if (!RtfMode)
        {
          System.Drawing.Rectangle selectRect = fTextEditor.Selection.SelectionRect;
          // SelectionRect.Top is used here as a line index, not as a pixel value.
          top = (selectRect.Top + 1) * fTextEditor.Font.Height;
          left = fTextEditor.TextToScreen(fTextEditor.Selection.SelectionRect.Left, selectRect.Top).X;
        }
        else
        {
          top = (fRtfEditor.GetLineFromCharIndex(fRtfEditor.SelectionStart) + 1) * fRtfEditor.Font.Height;
          left = fRtfEditor.GetPositionFromCharIndex(fRtfEditor.SelectionStart).X;
        }
        return new Point(left, top);
      }
    }

    public void SaveFile(string name)
    {
      if (RtfMode)
        fRtfEditor.SaveFile(name, RichTextBoxStreamType.RichText);
      else
        fTextEditor.SaveFile(name);
    }

    public void SetData(object data)
    {
      byte[] binaryData = data as byte[];
      // Any argument that is not a byte array, including null, gives empty data and a zero count.
      fData = binaryData == null ? string.Empty : Encoding.Default.GetString(binaryData);
      fBinaryData = binaryData;
      // Reset puts the cursor on byte 0, high nibble, hex column, with a one-character selection.
      fCursor.Reset();
      if (binaryData != null)
        fDataCount = binaryData.Length;
      else
        fDataCount = 0;
      // SetHexMode has to run before Format because it calls StopFormatting and clears the editor
      // text; in the other order it would stop the formatting that had just started.
      SetHexMode(true);
      Formatter.Format(binaryData);
    }

    public void UpdateFocus()
    {
      if (RtfMode)
        fRtfEditor.Focus();
      else
      {
        // In hex mode the caret goes to byte 0; with no data, SelectBytePosition returns without
        // moving it.
        if (HexMode)
          SelectBytePosition(0);
        else
          fTextEditor.Position = Point.Empty;
        fTextEditor.Focus();
      }
    }

    /// <summary>
    /// Mirrors the read-only flag last pushed to the active inner editor; hex mode sets it to true
    /// regardless of ReadOnly.
    /// </summary>
    private bool fReadonly = false;
    private bool Readonly
    {
      get { return fReadonly; }
      set
      {
        if (this.RtfMode)
          this.fRtfEditor.ReadOnly = value;
        else
          fTextEditor.ReadOnly = value;
        this.fReadonly = value;
      }
    }

    private bool WordWrap
    {
      set
      {
        if (RtfMode)
          this.fRtfEditor.WordWrap = value;
        else
          this.fTextEditor.WordWrap = value;
      }
    }

    private bool AcceptTabs
    {
      set
      {
        if (RtfMode)
          this.fRtfEditor.AcceptsTab = value;
        else
          this.fTextEditor.AcceptTabs = value;
      }
    }

    private int SelectionLength
    {
      get
      {
        if (RtfMode)
          return this.fRtfEditor.SelectionLength;
        return fTextEditor.Selection.SelectionLength;
      }
    }

    private bool AutoWordSelection
    {
      get { return ((fTextEditor.Selection.Options & VelneNo.Editor.SelectionOptions.WordSelect) == VelneNo.Editor.SelectionOptions.WordSelect); }
      set
      {
        if (value)
          fTextEditor.Selection.Options |= VelneNo.Editor.SelectionOptions.WordSelect;
        else
          fTextEditor.Selection.Options &= ~VelneNo.Editor.SelectionOptions.WordSelect;
      }
    }

    private int SelectionStart
    {
      get
      {
        if (RtfMode)
          return this.fRtfEditor.SelectionStart;
        return fTextEditor.Selection.SelectionStart;
      }
      set
      {
        if (RtfMode)
          this.fRtfEditor.SelectionStart = value;
        else
          fTextEditor.Selection.SelectionStart = value;
      }
    }

    private string InternalText
    {
      get
      {
        if (RtfMode)
          return this.fRtfEditor.Text;
        return fTextEditor.Text;
      }
      set
      {
        if (RtfMode)
          this.fRtfEditor.Text = value;
        else
        {
          fTextEditor.Text = value;
          // Clearing the text also returns the caret to the origin.
          if (value == string.Empty) fTextEditor.Position = new Point(0, 0);
        }
      }
    }

    public bool CanCopy
    {
      get { return SelectionLength > 0; }
    }

    public bool CanCut
    {
      get { return !Readonly && SelectionLength > 0; }
    }

    public bool CanPaste
    {
      get
      {
        // A read-only control or an empty clipboard gives false; with PasteTextOnly set, the
        // clipboard must also offer string data.
        bool result = !Readonly;
        if (result)
        {
          IDataObject data = MiscUtils.GetDataFromClipboard();
          result = !fAllowedChars || data != null && data.GetDataPresent(DataFormats.StringFormat);
          if (data == null)
            return false;
        }
        return result;
      }
    }

    public void Copy()
    {
      if (RtfMode)
        this.fRtfEditor.Copy();
      else
        fTextEditor.Selection.Copy();
    }

    public void Cut()
    {
      if (RtfMode)
        this.fRtfEditor.Cut();
      else
        fTextEditor.Selection.Cut();
    }

    public void Paste()
    {
      if (RtfMode)
        this.fRtfEditor.Paste();
      else
        fTextEditor.Selection.Paste();
    }

    /// <summary>
    /// Assignments are ignored.
    /// </summary>
    public string SearchFilter
    {
      set
      {
      }
    }

    public ITextSearchProvider GetSearchTarget()
    {
      // RTF mode has no search target. Hex mode searches through this control so matches can be
      // found as bytes as well as text. Text mode hands searching to the inner editor.
      if (!RtfMode)
      {
        if (this.fHexMode)
          return this;

        return this.fTextEditor;
      }
      return null;
    }

    #region ITextSearchProvider

    public ITextSearchProvider GetNextTarget()
    {
      return null;
    }

    private TextSearchOptions fSearchOptions;
    public TextSearchOptions Options
    {
      get { return this.fSearchOptions; }
      set { this.fSearchOptions = value; }
    }

    public FindReplaceOperations SupportedOperations
    {
      // Only finding and going to results are advertised; the replace, find-all and mark-all
      // members return false or zero.
      get { return (FindReplaceOperations.Find | FindReplaceOperations.GotoResult); }
    }

    private bool fFirstSearch;
    public bool FirstSearch
    {
      get { return this.fFirstSearch; }
      set { this.fFirstSearch = value; }
    }

    public string DocumentMoniker
    {
      get { return null; }
    }

    public string DocumentView
    {
      get { return null; }
    }

    public string CurrentText
    {
      get {  return this.fTextEditor.CurrentText; }
    }

    public ITargetSelection TargetSelection
    {
      get { return this; }
    }

    public bool IsGutterVisible
    {
      get {  return false; }
    }

    public System.Drawing.Rectangle SelectionRectangle
    {
      get {  return fTextEditor.SelectionRectangle; }
    }

    /// <summary>
    /// Always reports an empty selection.
    /// </summary>
    bool ITargetSelection.IsEmpty
    {
      get {  return true; }
    }

    public void Release()
    {
    }

    public bool FindAll(string text, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
    {
      //not supported
      return false;
    }

    public bool Find(string what, TextSearchOptions options, Regex expression)
    {
      // Each call starts a new search: both searchers are rebuilt, the found count is reset, and
      // both start positions move to the byte under the caret before the first FindNext.
      binaryHexFinder = null;
      fFoundCount = 0;
      fSearchOptions = options;
      this.fFirstSearch = true;
      byte[] whatBinary = null;
      // With MarkAll the byte search is skipped. Otherwise the search string is also searched as
      // bytes when StrToByteArray can parse it: "4D5A" looks for bytes 0x4D 0x5A, while "4D5" is
      // searched as text only.
      if ((options & TextSearchOptions.MarkAll) == 0)
      {
        whatBinary = StrToByteArray(what);
        if (whatBinary != null)
          binaryHexFinder = new BinarySearcher(fBinaryData, whatBinary, options);
      }

      findReplaceUtils = new FindReplaceUtils(what, fData, options, expression);

      // ToByte maps the current selection to a byte offset, so the search starts from the caret.
      this.ToByte();
      this.RaiseToByte(this.fCursor.CharOffset);

      return FindNext();
    }

    public bool FindNext()
    {
      this.isFinding = true;
      try
      {
        // Returns true after highlighting the next match from either searcher; when none is left
        // it reports Complete or NoMatches, resets the found count and moves both searchers back
        // to the text searcher's start offset.
        RemoveStyles();
        ITextAddress address = null;
        address = GetTextAddress();
        if (address != null)
        {
          this.fFirstSearch = false;
          // Byte offsets become row/column points by running them through CalculatePosition; the
          // start point is the hex digit column of the first matched byte.
          this.fCursor.CharOffset = address.StartOffset;
          CalculatePosition();
          var startPoint = new Point(fCursor.TextX, fCursor.Row);
          // A zero-length match is widened to one byte so the highlight covers something.
          if (address.StartOffset == address.EndOffset)
            address.EndOffset++;
          this.fCursor.CharOffset = address.EndOffset;
          CalculatePosition();
          // EndOffset is exclusive, so the span ends one column left of the first hex digit of the
          // byte after the match.
          var endPoint = new Point(fCursor.TextX - 1, fCursor.Row);
          address.TextSpan = new TextSpan(startPoint, endPoint);
          MarkSelectInCols(address);
          fFoundCount++;
          return true;
        }

        // Setting FirstSearch back to true lets the next search begin a new pass.
        this.fFirstSearch = true;
        findReplaceUtils.ProcessResult(fFoundCount > 0 ? SearchStatus.Complete : SearchStatus.NoMatches);
        this.RaiseToByte(findReplaceUtils.StartOffset);
        return false;
      }
      finally
      {
        this.isFinding = false;
      }
    }

    public int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious)
    {
      //not supported
      return 0;
    }

    public bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
    {
      //not supported
      return false;
    }

    public int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
    {
      //not supported
      return 0;
    }

    public void GotoResult(ISearchResult searchResult)
    {
    }

    public void ScrollUp()
    {
    }
    
    #endregion

    private void RaiseToByte(int position)
    {
      // Restarts both searchers from the given byte offset and clears the found count, so the next
      // GetTextAddress fetches fresh first results.
      this.fFoundCount = 0;
      this.findReplaceUtils.StartOffset = position;
      if (binaryHexFinder != null)
        this.binaryHexFinder.StartPosition = position;
    }

    private ITextAddress GetTextAddress()
    {
      ITextAddress address, hexAddress;
      ITextAddress result = null;
      address = findReplaceUtils.SearchResult;
      hexAddress = binaryHexFinder == null ? null : binaryHexFinder.SearchResult;

      // On the first call a result is fetched from each searcher and GetFirstMatch picks one. On
      // later calls GetFirst runs on one searcher only, the one whose pending result was the one
      // just reported, and the other keeps its pending result for the next comparison.
      if (fFoundCount == 0)
      {
        address = findReplaceUtils.GetFirst();
        hexAddress = binaryHexFinder == null ? null : binaryHexFinder.GetFirst();
        result = this.GetFirstMatch();
      }
      else if (hexAddress == null)
        result = findReplaceUtils.GetFirst();
      else if (address == null && hexAddress != null)
        result = binaryHexFinder.GetFirst();
      else if (address != null && hexAddress != null)
      {
        // When both have results, the one that was reported is the one not past its bound; failing
        // that, it is the earlier one, or the later one when searching in reverse. This mirrors
        // GetFirstMatch.
        if (findReplaceUtils.BoundPassed && !binaryHexFinder.BoundPassed)
          binaryHexFinder.GetFirst();
        else
          if (binaryHexFinder.BoundPassed && !findReplaceUtils.BoundPassed)
            findReplaceUtils.GetFirst();
          else
            if ((fSearchOptions & TextSearchOptions.SearchReverse) == 0 && hexAddress.StartOffset < address.StartOffset ||
              (fSearchOptions & TextSearchOptions.SearchReverse) != 0 && hexAddress.StartOffset > address.StartOffset)
              binaryHexFinder.GetFirst();
            else
              findReplaceUtils.GetFirst();
        result = this.GetFirstMatch();
      }

      // With no pending byte result, the text searcher's next result is returned directly and may
      // be null.
      return result;
    }

    private ITextAddress GetFirstMatch()
    {
      ITextAddress address, hexAddress;
      address = findReplaceUtils.SearchResult;
      hexAddress = binaryHexFinder == null ? null : binaryHexFinder.SearchResult;

      // A missing result yields the other one. A searcher past its bound loses to one that is not.
      // Otherwise the lower start offset wins going forward and the higher one in reverse, with
      // ties going to the text result. Example: text at 40 and bytes at 12 gives the bytes going
      // forward and the text in reverse.
      if (address == null)
        return hexAddress;
      if (hexAddress == null)
        return address;
      if (findReplaceUtils.BoundPassed && !binaryHexFinder.BoundPassed)
        return hexAddress;
      if (binaryHexFinder.BoundPassed && !findReplaceUtils.BoundPassed)
        return address;
      if ((fSearchOptions & TextSearchOptions.SearchReverse) == 0)
        return (Math.Min(address.StartOffset, hexAddress.StartOffset) == address.StartOffset) ? address : hexAddress;

      return (Math.Max(address.StartOffset, hexAddress.StartOffset) == address.StartOffset) ? address : hexAddress;
    }

    private void RemoveStyles()
    {
      // Clears every line style from the editor source, which removes the highlights set by
      // MarkString.
      var styles = fTextEditor.Source.LineStyles;
      if (styles == null)
        return;
      int count = styles.Count;

      for (int i = count - 1; i >= 0; i--)
      {
        VelneNo.Editor.LStyle style = (VelneNo.Editor.LStyle)fTextEditor.Source.LineStyles[i];
        fTextEditor.Source.LineStyles.RemoveLineStyle(style.Line);
      }
    }

    private void MarkSelectInCols(ITextAddress address)
    {
      // The span's X values are hex-digit columns and its Y values are rows; the hex digits get
      // the OtherCurrentLine marker and the matching characters get HexCurrentLine.
      System.Drawing.Rectangle r = address.TextSpan.ToRect();
      fTextEditor.Position = r.Location;

      // On a single row the span itself covers the hex digits, and the character highlight runs
      // from the start byte's character up to, but not including, the end byte's character.
      if (r.Height == 0)
      {
        MarkString(r, TextMarkerType.OtherCurrentLine);

        fCursor.CharOffset = address.StartOffset;
        this.CalculatePosition();
        var hex_start = new Point(fCursor.HexX, fCursor.Row);

        fCursor.CharOffset = address.EndOffset;
        this.CalculatePosition();
        var hex_end = new Point(fCursor.HexX, fCursor.Row);

        this.MarkString(
                    new Rectangle(hex_start, new Size(hex_end.X - hex_start.X, hex_end.Y - hex_start.Y)),
                TextMarkerType.HexCurrentLine);
        return;
      }

      Point startText;
      Point startHEx;
      Size widthText;
      Size widthHex;

      int addressRemainder;
      // Across several rows, the first row runs from the start byte to the row's last byte, the
      // last row runs from its first byte to the end, and each middle row spans the whole row.
      for (int i = 0; i <= r.Height; i++)
      {
        //first
        if (i == 0)
        {
          fCursor.CharOffset = address.StartOffset;
          CalculatePosition();
          startHEx = new Point(fCursor.HexX, r.Y);

          // Example with 16 bytes per row: start 5 gives remainder 6 and offset 5 + 10 = 15, the
          // last byte of that row.
          addressRemainder = address.StartOffset % this.Formatter.RowBytesCount + 1;

          fCursor.CharOffset = address.StartOffset + (this.Formatter.RowBytesCount - addressRemainder);
          CalculatePosition();

          startText = new Point(r.X, r.Y);
          // The +2 covers both hex digits of the row's last byte; the +1 on the character width
          // includes that byte's character.
          widthText = new Size(fCursor.TextX - startText.X + 2, 0);
          widthHex = new Size(fCursor.HexX - startHEx.X + 1, 0);
        }
        else
          //last
          if (i == r.Height)
          {
            // Example with 16 bytes per row: end 37 gives remainder 5 and offset 32, the first
            // byte of the end's row.
            addressRemainder = address.EndOffset % this.Formatter.RowBytesCount;
            fCursor.CharOffset = address.EndOffset - addressRemainder;

            CalculatePosition();

            startText = new Point(fCursor.TextX, r.Y + i);
            startHEx = new Point(fCursor.HexX, r.Y + i);

            widthText = new Size(r.Right - fCursor.TextX, 0);

            fCursor.CharOffset = address.EndOffset;
            CalculatePosition();

            widthHex = new Size(fCursor.HexX - startHEx.X, 0);
          }
          else
          {
            // Only the X values computed here are used, because columns do not depend on the row;
            // each highlight's Y comes from r.Y + i.
            var _addressToByte = (r.Location.Y + i + 1) * this.Formatter.RowBytesCount;
            fCursor.CharOffset = _addressToByte;
            CalculatePosition();
            startText = new Point(fCursor.TextX, r.Y + i);
            startHEx = new Point(fCursor.HexX, r.Y + i);

            fCursor.CharOffset = _addressToByte + this.Formatter.RowBytesCount - 1;
            CalculatePosition();

            widthText = new Size(fCursor.TextX - startText.X + 2, 0);
            widthHex = new Size(fCursor.HexX - startHEx.X, 0);
          }

        MarkString(new Rectangle(startText, widthText),
                TextMarkerType.OtherCurrentLine);
        MarkString(new Rectangle(startHEx, widthHex),
                TextMarkerType.HexCurrentLine);
      }
    }

    private void MarkString(System.Drawing.Rectangle r, TextMarkerType marker)
    {
      // The marker's style is looked up by its enum name among the editor's styles.
      int style = fTextEditor.LinesStyles.IndexOfName(marker.ToString());
      fTextEditor.Source.LineStyles.SetLineStyle(new VelneNo.Common.Range(r.Location, new Point(r.Right, r.Bottom)), 1, style);
    }


    private static byte[] StrToByteArray(string str)
    {
      // Parses pairs of hex digits into bytes, so "0A1F" gives 0x0A and 0x1F. An odd length, or
      // any pair that is not two hex digits, gives null; an empty string gives an empty array.
      if (str.Length % 2 != 0)
        return null;
      byte[] result = new byte[str.Length / 2];
      try
      {
        for (int i = 0; i < result.Length; i++)
          result[i] = byte.Parse(str.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.CurrentCulture);
      }
      catch (FormatException)
      {
        result = null;
      }
      catch (ArgumentException)
      {
        result = null;
      }
      return result;
    }

    #region ITargetSelection

    public event EventHandler TargetSelectionChanged
    {
      // The event holds one handler: add replaces any previous handler, and remove clears it
      // whatever handler is passed.
      add { this.fTargetSelectionChanged = value; }
      remove { this.fTargetSelectionChanged = null; }
    }

    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      // Detaches from the formatter before disposing it, so its completion events no longer reach
      // this control.
      if (disposing)
      {
        this.Formatter.DataFormatDone -= Formatter_DataFormatDone;
        this.Formatter.PageFormatDone -= Formatter_PageFormatDone;
        this.Formatter.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Private Methods

    private void ToPos(int invPos)
    {
      // Puts a zero-length caret at the given character offset of the active editor.
      if (RtfMode)
        fRtfEditor.Select(invPos, 0);
      else
      {
        this.fTextEditor.Selection.Clear();
        this.fTextEditor.Selection.SelectionStart = invPos;
        this.fTextEditor.Selection.SelectionLength = 0;
      }
    }

    private void CalculatePosition()
    {
      // Converts fCursor.CharOffset into layout values: Row; TextX, the column of the byte's first
      // hex digit; HexX, the column of its character after the hex part; and CaretX/CaretHexX, the
      // linear offsets of those columns, taking each row as RowWidth characters. Example with
      // address plus spacing of 10, one space between bytes, two between 8-byte groups and 16
      // bytes per row: offset 25 gives Row 1, in-row index 9 and TextX 10 + 9 × 3 + 1 = 38.
      byte rWidth = this.Formatter.RowWidth;
      fCursor.Row = (int)Math.Floor((double)this.fCursor.CharOffset / Formatter.RowBytesCount);
      int posInc = fCursor.CharOffset % this.Formatter.RowBytesCount;
      fCursor.TextX = this.Formatter.AddressWidth + this.Formatter.SpacesAfterAddress;

      byte j = 0;

      while (j < posInc)
      {
        fCursor.TextX += 2 + this.Formatter.SpacesBetweenBytes;
        // After each full group of ColumnBytesCount bytes, the gap widens from SpacesBetweenBytes
        // to SpacesBetweenHexCols.
        if (++j % this.Formatter.ColumnBytesCount == 0)
          fCursor.TextX += this.Formatter.SpacesBetweenHexCols - this.Formatter.SpacesBetweenBytes;
      }

      fCursor.HexX = this.Formatter.AddressWidth + this.Formatter.SpacesAfterAddress +
        this.Formatter.HexPartWidth + posInc;

      // The low nibble sits one character to the right of the high nibble.
      fCursor.CaretX = rWidth * fCursor.Row + fCursor.TextX + (fCursor.IsHighNibble ? 0 : 1);

      fCursor.CaretHexX = rWidth * fCursor.Row + fCursor.HexX;
    }

    private void ToByte()
    {
      // Does the reverse of CalculatePosition: splits SelectionStart into a row (division by
      // RowWidth) and a column, then sets CharOffset, IsHexPart and IsHighNibble.
      byte rWidth = this.Formatter.RowWidth;
      fCursor.Row = (int)Math.Floor((double)SelectionStart / rWidth);
      int mod = SelectionStart % rWidth;

      // A column inside the address area snaps to the row's first byte, on the high nibble.
      if (mod < this.Formatter.AddressWidth + this.Formatter.SpacesAfterAddress)
      {
        this.fCursor.CharOffset = fCursor.Row * this.Formatter.RowBytesCount;
        fCursor.IsHexPart = true;
        fCursor.IsHighNibble = true;
      }
      else
      {
        // Columns before the text part belong to the hex part.
        if (mod < rWidth - Formatter.TxtPartWidth)
        {
          this.fCursor.CharOffset = fCursor.Row * this.Formatter.RowBytesCount;

          byte i = (byte)(this.Formatter.AddressWidth + this.Formatter.SpacesAfterAddress);
          byte k = 0;
          int t = -1;
          // Walks the columns from the first hex digit: t is the position within a byte cell of 2
          // + SpacesBetweenBytes characters, and k counts the bytes passed in the current group.
          // With the layout from CalculatePosition's example, column 13 ends with k 1 and t 0,
          // which is byte 1 on its high nibble; column 14 gives its low nibble.
          while (i <= mod)
          {
            if (++t == 2 + this.Formatter.SpacesBetweenBytes)
            {
              k++;
              t = 0;
            }

            this.fCursor.IsHighNibble = t == 0;

            if (k == this.Formatter.ColumnBytesCount)
            {
              i += (byte)(this.Formatter.SpacesBetweenHexCols - this.Formatter.SpacesBetweenBytes);
              this.fCursor.CharOffset += k;
              k = 0;
              t = -1;
            }
            else i++;
          }
          this.fCursor.CharOffset += k;
          fCursor.IsHexPart = true;
        }
        else
        {
          // In the character part, the column minus the address, spacing and hex widths is the
          // byte's index within the row.
          this.fCursor.CharOffset = (fCursor.Row * this.Formatter.RowBytesCount) + mod;
          this.fCursor.CharOffset -= this.Formatter.AddressWidth + this.Formatter.SpacesAfterAddress + this.Formatter.HexPartWidth;
          fCursor.IsHexPart = false;
        }
      }
    }

    /// <summary>
    /// Moves the selection by a specified number of bytes.
    /// </summary>
    /// <param name="deltaBytes">A number of bytes to move through.</param>
    private void MoveSelectionBy(int deltaBytes)
    {
      SelectBytePosition(this.fCursor.CharOffset + deltaBytes);
    }

    private void SelectBytePosition(int position)
    {
      // Out-of-range positions, including every position when there is no data, are ignored and
      // leave the cursor unchanged.
      if (position < 0 || position >= fDataCount)
        return;

      this.fCursor.CharOffset = position;

      CalculatePosition();

      this.fTextEditor.Select();
      this.fTextEditor.Selection.Clear();
      // IsHexPart picks the hex digit column (CaretX) or the character column (CaretHexX); the
      // selection length is 1 after Reset.
      this.fTextEditor.Selection.SelectionStart = fCursor.IsHexPart ? this.fCursor.CaretX : this.fCursor.CaretHexX;
      this.fTextEditor.Selection.SelectionLength = fCursor.SelectionLength;
    }

    private void editor_MouseUp(object sender, MouseEventArgs e)
    {
      // A plain click in hex mode snaps the caret to the byte under it; a drag selection is left
      // as it is.
      if (HexMode && fTextEditor.Selection.SelectionLength == 0)
      {
        ToByte();
        MoveSelectionBy(0);
      }
      OnMouseUp(e);
    }

    protected void editor_KeyDown(object sender, KeyEventArgs e)
    {
      #region HexMode
      // In hex mode, navigation keys move the byte cursor and are consumed. Other keys fall
      // through to the clipboard shortcuts, and anything still unhandled goes to base.OnKeyDown.
      if (HexMode)
      {
        e.Handled = true;
        switch (e.KeyData)
        {
          case Keys.Up:
            MoveSelectionBy(-this.Formatter.RowBytesCount);
            break;
          case Keys.Down:
            MoveSelectionBy(+this.Formatter.RowBytesCount);
            break;
          case Keys.Left:
            // In the hex column without Ctrl, Left steps by nibble: from a high nibble it goes to
            // the previous byte's low nibble, and from a low nibble to the same byte's high
            // nibble.
            if (this.fCursor.IsHexPart && !e.Control)
            {
              this.fCursor.IsHighNibble = !this.fCursor.IsHighNibble;
              MoveSelectionBy(-(this.fCursor.IsHighNibble ? 0 : 1));
            }
            else
            {
              // With Ctrl, or in the character column, the cursor moves a whole byte and lands on
              // the high nibble.
              if (this.fCursor.IsHexPart)
                this.fCursor.IsHighNibble = true;
              MoveSelectionBy(-1);
            }
            break;
          case Keys.Right:
            // Right mirrors Left: a high nibble goes to the same byte's low nibble, and a low
            // nibble goes to the next byte's high nibble.
            if (this.fCursor.IsHexPart && !e.Control)
            {
              this.fCursor.IsHighNibble = !this.fCursor.IsHighNibble;
              MoveSelectionBy(+(this.fCursor.IsHighNibble ? 1 : 0));
            }
            else
            {
              if (this.fCursor.IsHexPart)
                this.fCursor.IsHighNibble = true;
              MoveSelectionBy(+1);
            }
            break;
          case Keys.Tab:
            // Tab switches between the hex and character columns of the same byte.
            this.fCursor.IsHexPart = !this.fCursor.IsHexPart;
            MoveSelectionBy(0);
            break;
          case Keys.Home:
            // Example with 16 bytes per row: offset 37 becomes 32 on Home and 47 on End.
            fCursor.CharOffset -= this.fCursor.CharOffset % this.Formatter.RowBytesCount;
            MoveSelectionBy(0);
            break;
          case Keys.End:
            fCursor.CharOffset += this.Formatter.RowBytesCount - this.fCursor.CharOffset % this.Formatter.RowBytesCount - 1;
            MoveSelectionBy(0);
            break;
          case Keys.PageDown:
          case Keys.PageUp:
            // Paging is left to the editor: the caret is placed on the byte's column, and
            // isSetEvent makes editor_SelectionChanged snap the resulting position back to a byte.
            ToPos(this.fCursor.IsHexPart ? this.fCursor.CaretX : this.fCursor.CaretHexX);
            isSetEvent = true;
            e.Handled = false;
            break;
          default:
            e.Handled = false;
            break;
        }
      }
      #endregion HexMode

      if (e.Handled)
        return;

      e.Handled = true;
      switch (e.KeyData)
      {
        case Keys.Control | Keys.X:
          if (CanCut)
            Cut();
          break;
        case Keys.Control | Keys.C:
        case Keys.Control | Keys.Insert:
          if (CanCopy)
            Copy();
          break;
        case Keys.Control | Keys.V:
        case Keys.Shift | Keys.Insert:
          if (CanPaste)
            Paste();
          break;
        default:
          e.Handled = false;
          break;
      }

      if (!e.Handled)
        base.OnKeyDown(e);
    }

    protected void editor_SelectionChanged(object sender, EventArgs e)
    {
      if (isSetEvent)
      {
        isSetEvent = false;
        bool curHex = this.fCursor.IsHexPart;
        // A caret at the very end of the text is pulled back one character before ToByte maps it.
        if (SelectionStart == InternalText.Length && SelectionStart > 0)
          SelectionStart -= 1;
        ToByte();
        // ToByte sets IsHexPart from the column, so the column the user was in is restored before
        // re-selecting.
        this.fCursor.IsHexPart = curHex;
        MoveSelectionBy(0);
      }

      // Outside FindNext, moving the caret restarts an existing search from the byte under it.
      if(!isFinding && this.findReplaceUtils != null)
      {
        ToByte();
        RaiseToByte(this.fCursor.CharOffset);
      }

      // Any selection change clears the search highlights.
      RemoveStyles();
    }
    
    private void SetHexMode(bool value)
    {
      // Pending formatting is stopped on every call, even when the mode does not change. A real
      // change clears the text and raises TargetSelectionChanged with null arguments.
      Formatter.StopFormatting();
      if (fHexMode == value)
        return;

      if (value)
      {
        // Entering hex mode makes the code editor the only child, even if the RTF editor was
        // showing.
        this.Controls.Clear();
        this.Controls.Add(this.fTextEditor);
      }

      this.SuspendLayout();
      this.InternalText = string.Empty;

      try
      {
        this.fHexMode = value;
        // Hex mode makes the editor read-only with word selection off and FontHex; text mode
        // restores FontText, word selection and the ReadOnly setting.
        if (this.fHexMode)
        {
          this.Readonly = true;
          this.AutoWordSelection = false;
          this.fTextEditor.Font = this.FontHex;
        }
        else
        {
          this.fTextEditor.Font = this.FontText;
          this.Readonly = !this.fExecuteChars;
          this.AutoWordSelection = true;
        }
      }
      finally
      {
        this.ResumeLayout();
      }
      if (this.fTargetSelectionChanged != null)
        this.fTargetSelectionChanged(null, null);
    }

    private void Formatter_DataFormatDone(object sender, EventArgs e)
    {
      // Does nothing once hex mode has been left or while formatting is unfinished, so a late
      // result cannot overwrite text-mode content.
      if (this.fHexMode && Formatter.FormatDone)
      {
        InternalText = Formatter.FormattedText;

        // Refocusing only when an inner editor already had focus puts the caret on byte 0 without
        // taking focus from elsewhere.
        if (fRtfEditor != null && fRtfEditor.Focused ||
            fTextEditor != null && fTextEditor.Focused)
          this.UpdateFocus();
      }
    }

    private void Formatter_PageFormatDone(object sender, EventArgs e)
    {
      // Shows the formatted text available so far whenever the control is in hex mode.
      if (fHexMode)
      {
        InternalText = Formatter.FormattedText;
      }
    }
    
    private void fRtfEditor_TextChanged(object sender, EventArgs e)
    {
      // Text changes from either inner editor are raised again as this control's TextChanged, with
      // null arguments.
      OnTextChanged(null);
    }

    private void OnTextEditor_TextChanged(object sender, System.EventArgs e)
    {
      OnTextChanged(null);
    }
    #endregion

    #region Nested Types

    /// <summary>
    /// This structure helps Hex editor contol how to display it data.
    /// This structure is internal and it can not be used
    /// And can be changed unpredictible.
    /// </summary>
    protected internal struct CursorState
    {
      /// <summary>
      /// Byte index into the data; CalculatePosition derives the other position fields from it.
      /// </summary>
      public int CharOffset;
      public int Row;
      /// <summary>
      /// Column of the byte's first hex digit within its row.
      /// </summary>
      public int TextX;
      /// <summary>
      /// Column of the byte's character in the text part of its row.
      /// </summary>
      public int HexX;

      /// <summary>
      /// Linear offsets of those two columns in the formatted text; CaretX adds one for the low
      /// nibble.
      /// </summary>
      public int CaretX;
      public int CaretHexX;

      public int SelectionLength;
      public bool IsHighNibble;
      public bool IsHexPart;

      /// <summary>
      /// Reset gives a one-character selection on byte 0's high nibble in the hex column, whereas a
      /// default struct has SelectionLength 0 and both flags false.
      /// </summary>
      public void Reset()
      {
        this.CharOffset = 0;
        this.Row = 0;
        this.TextX = 0;
        this.HexX = 0;

        this.CaretX = 0;
        this.CaretHexX = 0;

        this.SelectionLength = 1;
        this.IsHighNibble = true;
        this.IsHexPart = true;
      }
    }

    #endregion
  }
}
