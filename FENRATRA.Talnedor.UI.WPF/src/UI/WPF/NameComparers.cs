using System;
using System.Collections;

namespace FENRATRA.Comparers
{
    /// <summary>Orders project objects by name, A to Z, ignoring case; other items by their text.</summary>
    public class AlphabeticalNameComparer : IComparer
    {
        public virtual int Compare(object x, object y)
        {
            return string.Compare(NameOf(x), NameOf(y), StringComparison.CurrentCultureIgnoreCase);
        }

        private static string NameOf(object item)
        {
            return item is IBaseObject baseObject ? baseObject.Name : item?.ToString();
        }
    }

    /// <summary>Orders project objects by name, Z to A, ignoring case.</summary>
    public class AlphabeticalDescendingNameComparer : AlphabeticalNameComparer
    {
        public override int Compare(object x, object y)
        {
            return base.Compare(y, x);
        }
    }
}
