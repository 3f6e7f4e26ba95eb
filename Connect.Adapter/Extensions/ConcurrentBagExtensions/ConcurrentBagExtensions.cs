/*
 * Adds every element of a sequence to a ConcurrentBag, either from parallel worker threads or one
 * at a time in sequence order.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Connect.Adapter.Extensions.ConcurrentBagExtensions
{
    public static class ConcurrentBagExtensions
    {
        public static void AddRangeAsParallel<T>(this ConcurrentBag<T> bag, IEnumerable<T> toAdd)
        {
            // ConcurrentBag.Add is thread-safe, so PLINQ workers may call it at the same time.
            toAdd.AsParallel().ForAll(t => bag.Add(t));
        }
        public static void AddRange<T>(this ConcurrentBag<T> @this, IEnumerable<T> toAdd)
        {
            foreach (var element in toAdd)
            {
                @this.Add(element);
            }
        }
    }


}
