/*
 * The vendor's string comparer, written for this project from its callers: names (reset policies,
 * self-update layouts) are equal when they differ only in letter case, so a new name cannot shadow
 * a stored one by case alone.
 */
using System;
using System.Collections.Generic;

namespace ElreVan.Collections.Generic
{
    public class ElreVanIEqualityStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
        }
    }
}
