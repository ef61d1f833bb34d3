using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// Builds the fixed collections from plain sequences.
    /// </summary>
    public static class CollectionHelpers
    {
        /// <summary>
        /// A fixed keyed list of the items, each stored under the key that keyRetriever gives it.
        /// </summary>
        public static FixedKeyedList<TKey, T> ToFixedKeyedList<TKey, T>(this IEnumerable<T> collection, Func<T, TKey> keyRetriever, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null) where TKey : notnull
            => new FixedKeyedList<TKey, T>(keyRetriever, collection, ifExists, comparer, options);

        /// <summary>
        /// A fixed keyed list of the items that converter makes from the source, each stored under
        /// the key that keyRetriever gives it.
        /// </summary>
        public static FixedKeyedList<TKey, T> TransformToFixedKeyedList<TSource, TKey, T>(this IEnumerable<TSource> collection, Func<TSource, T> converter, Func<T, TKey> keyRetriever, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null) where TKey : notnull
            => new FixedKeyedList<TKey, T>(keyRetriever, collection.Select(converter), ifExists, comparer, options);

        /// <summary>
        /// The items grouped by the key that keySelector gives them, the keys in order of first
        /// appearance and each list in the items' order.
        /// </summary>
        public static FixedOrderedDictionary<TKey, List<T>> ToFixedOrderedDictionary<TKey, T>(this IEnumerable<T> collection, Func<T, TKey> keySelector, IEqualityComparer<TKey>? comparer = null) where TKey : notnull
        {
            var groups = new OrderedDictionary<TKey, List<T>>(comparer);
            foreach (var item in collection)
                groups.ByKeyOrAdd(keySelector(item), () => new List<T>()).Add(item);
            return groups.MakeFixedClone();
        }

        /// <summary>
        /// The given keys, in order, each with the values of the pairs that carry it.
        /// </summary>
        public static FixedOrderedDictionary<TKey, List<T>> ToFixedOrderedDictionary<TKey, T>(this IEnumerable<TKey> keys, IEnumerable<KeyValuePair<TKey, T>> items, IEqualityComparer<TKey>? comparer = null) where TKey : notnull
        {
            var groups = new OrderedDictionary<TKey, List<T>>(comparer);
            foreach (var key in keys)
                groups.AddOrSkip(key, new List<T>());
            foreach (var pair in items)
                if (groups.TryByKey(pair.Key, out var list))
                    list.Add(pair.Value);
            return groups.MakeFixedClone();
        }
    }
}
