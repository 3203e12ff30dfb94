/*
 * A command that carries a list of strings, a selected index and a highlighted item. The list is
 * created lazily on the first read of Items.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor;

sealed class ListCommand : CommandBase, IListCommand
{
  int index;
  string highlightItem = null;
  List<string> itemList = null;

  public ListCommand(string family, string name, string text, string toolTip, string image, int order, CommandFlags commandFlags)
    : base(family, name, text, toolTip, image, order, commandFlags)
  { }

  public int SelectedIndex
  {
    get { return this.index; }
    set { this.index = value;  }
  }

  public IList<string> Items
  {
    get 
    {
      if (this.itemList == null)
        this.itemList = new List<string>();
      return this.itemList; 
    }
  }

  public string HighlightItem
  {
    get { return this.highlightItem; }
    set 
    {
      // The highlight must already be in the list, so any value not in it, or any value before
      // Items has first been read, throws InvalidOperationException.
      if(this.itemList != null && this.itemList.Contains(value))
        this.highlightItem = value;
      else
        throw new InvalidOperationException( String.Format( Devart.SytaTor.Utils.ContentRes.InvalidArgument, "value", "set_HighlightItem" ) );
    }
  }
}
