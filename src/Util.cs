/*
 * Holds an array extension that removes one element, and an enum of character codes, several of
 * which Helper uses to classify text.
 */
using System;

namespace PRUtility
{
    public static class Util
    {
        /// <summary>
        /// Returns a new array one element shorter without the element at index, so index 1 of {a,
        /// b, c} gives {a, c}. An empty source, or an index outside the array, gives null.
        /// </summary>
        public static T[] RemoveAt<T>(this T[] source, int index)
        {
            if (index > (source.Length - 1)) return null;

            try
            {
                T[] dest = new T[source.Length - 1];
                if (index > 0)
                    Array.Copy(source, 0, dest, 0, index);

                if (index < source.Length - 1)
                    Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

                return dest;
            }
            catch 
            {
            }
            return null;
        }
    }

    public enum ASCI_DATA
    {
        HEBREW_MIN = 1487,
        HEBREW_MAX = 1515,
        GERSHAIM = 34,
        EMPTY = 32,
        SYMBOL_MIN = 33,
        SYMBOL_MAX = 47,
        DOT=46,
        COLON=58
    }
}
