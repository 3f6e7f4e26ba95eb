/*
 * Turns ConcurrentDictionary contents into key-ordered Dictionary, ConcurrentDictionary or
 * SortedDictionary copies, and merges entries into a ConcurrentDictionary. Each ordering method
 * copies the entries into a plain Dictionary, sorts that copy by key with LINQ and builds a new
 * Dictionary from the sorted sequence. Every merge method goes through AddOrUpdate, so incoming
 * values always overwrite values already stored under the same key. The source dictionary is never
 * changed by the ordering methods.
 */
using Connect.Adapter.SQL.Helper;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Connect.Adapter.Extensions.ConcurrentDictionaryExtensions
{
    public static class ConcurrentDictionaryExtensions
    {
        /// <summary>
        /// Returns the values in ascending key order; for example, keys 5, 2 and 9 yield the values
        /// stored under 2, then 5, then 9.
        /// </summary>
        public static List<T> ToListSorted<T>(this ConcurrentDictionary<long, T> dictionary)
        {
            // No duplicate-key error can occur here because the source keys are already unique.
            var dic = dictionary.ToDictionary(entry => entry.Key, entry => entry.Value).OrderBy(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value);
            var result = dic.Values.ToList();
            return result ?? new List<T>();
        }
        public static Dictionary<TKey, TValue> ToDictionaryOrderByKeyDescending<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary)
        {
            return dictionary.ToDictionary(entry => entry.Key, entry => entry.Value).OrderByDescending(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value);

        }

		/// <summary>
		/// Sorts by the Key of each LongSortedRowIndexInPage, then re-keys each entry by its
		/// RowPage. If two entries share a RowPage, the final ToDictionary throws
		/// ArgumentException.
		/// </summary>
		public static Dictionary<RowIndexInPage, T> ToDictionaryWithRowIndexInPage<T>(
			this ConcurrentDictionary<LongSortedRowIndexInPage, T> dictionary)
        {
            return dictionary.ToDictionary(entry => entry.Key, entry => entry.Value)
                .OrderBy(entry => entry.Key.Key)
                .ToDictionary(entry => entry.Key.RowPage, entry => entry.Value);

        }


        /// <summary>
        /// Uses the default comparer of TKey, so TKey must be comparable for the sort to succeed
        /// when there is more than one entry.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionaryOrderByKeyAscending<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary)
        {
            return dictionary.ToDictionary(entry => entry.Key, entry => entry.Value).OrderBy(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value);
        }
        public static ConcurrentDictionary<TKey, TValue> ToConcurrentDictionaryOrderByKeyDescending<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary)
        {
            return new ConcurrentDictionary<TKey, TValue>(dictionary.ToDictionary(entry => entry.Key, entry => entry.Value).OrderByDescending(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value));
        }
        public static ConcurrentDictionary<TKey, TValue> ToConcurrentDictionaryOrderByKeyAscending<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary)
        {
            return new ConcurrentDictionary<TKey, TValue>(dictionary.ToDictionary(entry => entry.Key, entry => entry.Value).OrderBy(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value));
        }
        /// <summary>
        /// The SortedDictionary keeps its entries ordered by the default comparer of TKey as items
        /// are added later.
        /// </summary>
        public static SortedDictionary<TKey, TValue> ToSortedDictionary<TKey, TValue>(
			this ConcurrentDictionary<TKey, TValue> dictionary)
        {
            return new SortedDictionary<TKey, TValue>(dictionary);
        }

        /// <summary>
        /// Ascending defaults to true; false selects the descending copy.
        /// </summary>
        private static Dictionary<TKey, TValue> PrivateDictionarySorted<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, bool Ascending = true)
        {
            if (Ascending) return ToDictionaryOrderByKeyAscending(dictionary);
            else
                return ToDictionaryOrderByKeyDescending(dictionary);
        }
        public static Dictionary<TKey, TValue> ToDictionarySorted<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, bool Ascending = true)
        {
            return PrivateDictionarySorted(dictionary, Ascending);
        }
        /// <summary>
        /// Upsert per entry: for example, merging {1:b, 2:c} into {1:a} gives {1:b, 2:c}. Assigning
        /// to oldValue inside the lambda only changes the parameter; the lambda's result, t.Value,
        /// is what gets stored. Keys in toAdd are unique, so parallel order cannot change the
        /// outcome.
        /// </summary>
        public static void AddRangeAsParallel<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> toAdd)
        {
            toAdd.AsParallel().ForAll(t => dictionary.AddOrUpdate(t.Key, t.Value, (key, oldValue) => oldValue = t.Value));
        }
        public static void AddRangeAsParallel<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, ConcurrentDictionary<TKey, TValue> toAdd)
        {
            toAdd.AsParallel().ForAll(t => dictionary.AddOrUpdate(t.Key, t.Value, (key, oldValue) => oldValue = t.Value));
        }
        /// <summary>
        /// This is the sequential form of the same upsert, applied in the enumeration order of
        /// toAdd.
        /// </summary>
        public static void AddRange<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> toAdd)
        {
            foreach (var t in toAdd)
                dictionary.AddOrUpdate(t.Key, t.Value, (key, oldValue) => oldValue = t.Value);
        }
        public static void AddRange<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, ConcurrentDictionary<TKey, TValue> toAdd)
        {
            foreach (var t in toAdd)
                dictionary.AddOrUpdate(t.Key, t.Value, (key, oldValue) => oldValue = t.Value);
        }
        /// <summary>
        /// Stores Value under Key whether or not the key already exists.
        /// </summary>
        public static void AddUpdateValue<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey Key, TValue Value)
        {

            dictionary.AddOrUpdate(Key, Value, (key, oldValue) => oldValue = Value);
        }
    }
}
