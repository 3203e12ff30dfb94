/*
 * Describes a window by name, caption, two ids and an optional document factory. It keeps named
 * entries with ranks in the order they are added and filters sorted by order. FilterEntry and
 * NamedPriority are the records held in those two lists.
 */
using System;
using System.Collections;
using Devart.SytaTor;

internal sealed class WindowDescriptor
{
  public string Name;
  public string Caption;
  public Guid Id;
  public Guid ViewId;
  public IDocumentFactory Factory = null;
  public ArrayList NamedEntries;
  public ArrayList Filters;

  /// <summary>
  /// The arguments are assigned by position: the first to Name, the second to Caption, the third to
  /// Id and the fourth to ViewId.
  /// </summary>
  public WindowDescriptor(string DisplayNameA, string ExtensionsA, Guid ProviderGuidA, Guid ModuleIdA)
  {
    Name = DisplayNameA;
    Caption = ExtensionsA;
    this.Id = ProviderGuidA;
    ViewId = ModuleIdA;
    NamedEntries = new ArrayList();
    Filters = new ArrayList();
  }

  public void AddNamedEntry(string Filter, int Position)
  {
    NamedEntries.Add(new NamedPriority(Filter, Position));
  }

  /// <summary>
  /// Inserts after every filter whose order is not greater, so with orders 1 and 5 a new 5 is
  /// placed last, giving 1, 5, 5.
  /// </summary>
  public void AddFilter(string View, int Position, FilterUsage FilterUsage)
  {
    FilterEntry v =
      new FilterEntry(View, Position, FilterUsage);

    int i = 0;
    while (i < Filters.Count && v.Order >= ((FilterEntry)Filters[i]).Order) i++;
    Filters.Insert(i, v);
  }
}

internal sealed class FilterEntry
{
  public string Name;
  public int Order;
  public FilterUsage Usage;

  public FilterEntry(string View, int Position, FilterUsage FilterUsage)
  {
    this.Name = View;
    this.Order = Position;
    this.Usage = FilterUsage;
  }
}

internal sealed class NamedPriority
{
  public string Name;
  public int Rank;

  public NamedPriority(string name, int rank)
  {
    Name = name;
    Rank = rank;
  }
}
