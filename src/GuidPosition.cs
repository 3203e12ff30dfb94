/*
 * Pairs a Guid with an order number; the comparer ranks pairs by that number alone, ascending, and
 * ignores the Guid.
 */
using System;
using System.Collections;

internal sealed class GuidPosition
{
  public Guid Id;
  public int Order;

  public GuidPosition(Guid Id, int Order)
  {
    this.Id = Id;
    this.Order = Order;
  }
}

internal sealed class GuidPositionComparer : IComparer
{
  public int Compare(object x, object y)
  {
    GuidPosition first = x as GuidPosition;
    GuidPosition second = y as GuidPosition;
    if (first.Order < second.Order)
      return -1;
    if (first.Order > second.Order)
      return 1;
    return 0;
  }
}
