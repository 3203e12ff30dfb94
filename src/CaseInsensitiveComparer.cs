/*
 * Orders any two objects by comparing their ToString text, ignoring letter case.
 */
using System.Collections;

internal sealed class CaseInsensitiveComparer : IComparer
{
  #region IComparer Members

  public int Compare(object x, object y) {
    return string.Compare(x.ToString(), y.ToString(), true);
  }

  #endregion
}
