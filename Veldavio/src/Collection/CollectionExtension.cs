using System;
using System.Collections.Generic;

namespace Veldavio.Collection
{
    public static class CollectionExtension
    {
        /// <summary>
        /// Passes each item through f as the sequence is enumerated, so a null source throws only
        /// when it is read.
        /// </summary>
        public static IEnumerable<TResult> Map<T, TResult>(this IEnumerable<T> source, Func<T, TResult> f)
        {
            foreach (var item in source)
            {
                yield return f(item);
            }
        }

        public static string Join(this IEnumerable<string> list, string separator)
        {
            return string.Join(separator, list);
        }
    }
}
