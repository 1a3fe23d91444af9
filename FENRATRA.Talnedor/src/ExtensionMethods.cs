using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Static class. Extension methods for converting an array of arbitrary items 
    /// into a Csv string using value between commas
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Joins each item's ToString() with commas and no quoting or escaping, so an item that
        /// itself contains a comma cannot be told apart. An empty source gives an empty string, and
        /// a null item throws NullReferenceException.
        /// </summary>
        public static string ToCommaSeparatedValues<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            return String.Join(",", source.Select(s => s.ToString()).ToArray());
        }

        /// <summary>
        /// Same as the comma form but with a tab separator; the null-source and null-item rules are
        /// identical.
        /// </summary>
        public static string ToTabSeparatedValues<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return String.Join("\t", source.Select(s => s.ToString()).ToArray());
        }
    }
}
