/*
 * Builds a tree of panes in which every node keeps its children sorted as they are added and links
 * each child back to its parent.
 */
using System;
using System.Collections;

internal sealed class PaneNode
{
  public string Name;
  public Guid Id;
  public string Caption;
  public int Order;
  public ArrayList Children;
  public PaneNode Parent;

  public PaneNode(string name, Guid id, string caption, int order)
  {
    this.Name = name;
    this.Id = id;
    this.Caption = caption;
    this.Order = order;
    this.Children = new ArrayList();
  }

  /// <summary>
  /// A non-negative order goes after every child whose order is not greater, so ties keep insertion
  /// order; adding 3 to children ordered 1, 3 puts it last. A negative order goes before the first
  /// negative-order child whose caption sorts after it, or at the end.
  /// </summary>
  public void AddChild(PaneNode node)
  {
    int index = 0;
    if (node.Order < 0)
    {
      while (index < Children.Count)
      {
        PaneNode child = (PaneNode)Children[index];
        if (child.Order < 0 && string.Compare(node.Caption, child.Caption) < 0)
          break;
        index++;
      }
    }
    else
    {
      while (index < Children.Count && node.Order >= ((PaneNode)Children[index]).Order)
        index++;
    }
    Children.Insert(index, node);
    node.Parent = this;
  }
}
