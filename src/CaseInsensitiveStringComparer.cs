/*
 * Equates strings ignoring case under the invariant culture; the non-generic object overloads cast
 * to string and forward to the typed methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;

sealed class CaseInsensitiveStringComparer : IEqualityComparer<string>, IEqualityComparer {
    #region IEqualityComparer<string> Members

    public bool Equals(string x, string y) {
        return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase) == 0;
    }

    public int GetHashCode(string obj) {
        // Lowercasing first makes, for example, "ABC" and "abc" produce the same hash, as Equals
        // requires.
        return obj.ToLowerInvariant().GetHashCode();
    }
    #endregion

    #region IEqualityComparer Members

    bool IEqualityComparer.Equals(object x, object y) {
        return Equals((string)x, (string)y);
    }

    int IEqualityComparer.GetHashCode(object obj) {
        return GetHashCode((string)obj);
    }
    #endregion
}
