using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A list of keys with associated values.  Keys and values are set at time of construction and cannot be changed after creation.
    /// </summary>
    /// <typeparam name="TKey">The data type of the key.</typeparam>
    /// <typeparam name="T">The data type of the value.</typeparam>
    public partial class FixedKeyedList<TKey, T> : KeyedListBase<TKey, T>, IFixedKeyedList<TKey, T>
    {
        /// <summary>
        /// Creates a clone of an existing IKeyedListBase
        /// </summary>
        /// <param name="listToClone">The collection to clone.</param>
        /// <param name="options">The collection options.</param>
        /// <returns>The new IKeyedList</returns>
        public static FixedKeyedList<TKey, T> MakeClone(IKeyedListBase<TKey, T> listToClone, CollectionOptions? options = null) => new FixedKeyedList<TKey, T>(listToClone.KeyRetriever, listToClone.Select(x => new KeyValuePair<TKey, T>(listToClone.KeyRetriever(x), x)), listToClone.GetBackingDictionary().Comparer, options);

        /// <summary>
        /// Creates a list of the given items, each stored under the key that keyRetriever gives it.
        /// </summary>
        /// <param name="keyRetriever">Gives the key of an item.</param>
        /// <param name="collection">The items, in order.</param>
        /// <param name="ifExists">What a repeated key does.</param>
        /// <param name="comparer">Compares the keys; the default comparer when null.</param>
        /// <param name="options">The collection options.</param>
        public FixedKeyedList(Func<T, TKey> keyRetriever, IEnumerable<T> collection, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null)
            : this(keyRetriever, collection.Select(x => new KeyValuePair<TKey, T>(keyRetriever(x), x)), comparer, options, ifExists) { }

        /// <summary>
        /// Creates a list of the given items, each stored under the key that keyRetriever gives it.
        /// </summary>
        public FixedKeyedList(IEnumerable<T> collection, Func<T, TKey> keyRetriever) : this(keyRetriever, collection) { }

        private FixedKeyedList(Func<T, TKey> keyRetriever, IEnumerable<KeyValuePair<TKey, T>> pairs, IEqualityComparer<TKey>? comparer, CollectionOptions? options, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail)
            : base(keyRetriever, new OrderedDictionary<TKey, T>(pairs, ifExists, comparer, options)) { }
    }
}
