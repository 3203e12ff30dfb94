/*
 * Extends CommandBarItemBase with per-pane output state: a text buffer, a counter, a word-wrap
 * flag, a scroll position and an attribute table. Each is reached through a property whose name
 * differs from the field it wraps.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections;

internal sealed class BufferedOutputPane : CommandBarItemBase
{
  public BufferedOutputPane(OutputServiceBase owner, String name, String caption, int iconIndex, int position, bool showTime) :
    base(owner, name, caption, iconIndex, position, showTime)
  {
    LastResultData = new StringBuilder();
    variables = new Hashtable();
  }

  #region Fields

  StringBuilder LastResultData;
  int LastResultCount = 0;
  bool LastResultWordWrap = true;
  Point LastResultScrollPos = new Point();
  Hashtable variables;

  #endregion Fields

  #region Properties

  public int Index
  {
    set { LastResultCount = value; }
    get { return LastResultCount; }
  }

  public bool IsOpen
  {
    // IsOpen reads and writes the word-wrap flag, which starts as true.
    set { LastResultWordWrap = value; }
    get { return LastResultWordWrap; }
  }

  public Point Position
  {
    get { return LastResultScrollPos; }
    set { LastResultScrollPos = value; }
  }

  /// <summary>
  /// Buffer and Attributes have no setters, so callers change the instances created in the
  /// constructor.
  /// </summary>
  public StringBuilder Buffer
  {
    get { return LastResultData; }
  }

  public Hashtable Attributes
  {
    get { return variables; }
  }
  #endregion Properties
}
