/*
 * Extension on IList that returns the index of the first element from startIndex onward that
 * matches the predicate, or -1 when none does, including when startIndex is at or past Count.
 */
using System;
using System.Collections.Generic;

namespace PelbeLia.Utils
{
    public static class Helper
    {
        public static int FindIndex<T>(this IList<T> source, int startIndex, Predicate<T> match)
        {
            for (var i = startIndex; i < source.Count; i++)
            {
                if (match(source[i]))
                    return i;
            }

            return -1;
        }
    }
}
