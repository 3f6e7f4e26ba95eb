/*
 * Extends lists with first-or-new access and fixed-size chunking; SplitIntoSets copies any
 * sequence to a list and hands it to ChunkBy.
 */
using Connect.Adapter.Extensions.ClassExtension;
using System.Collections.Generic;
using System.Linq;

namespace Connect.Adapter.Extensions.ListExtensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// The first element, or a new T when the list is empty or null.
        /// </summary>
        public static T FirstOrNew<T>(this List<T> list)
        {
            if (list != null && list.Count > 0) return list[0];
            return ClassExtension.ClassExtension.GetNewClassObject<T>();
        }

        public static IEnumerable<List<T>> ChunkBy<T>(this List<T> source, int size)
        {
            // Each chunk is a GetRange copy, and the last one is shorter: 7 items by 3 give chunks
            // of 3, 3 and 1.
            for (int i = 0; i < source.Count; i += size)
                yield return source.GetRange(i, System.Math.Min(size, source.Count - i));
        }

        public static IEnumerable<IEnumerable<T>> SplitIntoSets<T>(this IEnumerable<T> source, int size)
        {
            return source.ToList().ChunkBy(size);
        }
    }
}
