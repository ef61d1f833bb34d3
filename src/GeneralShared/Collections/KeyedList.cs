using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A mutable list of keys with associated values.
    /// </summary>
    /// <typeparam name="TKey">The data type of the key.</typeparam>
    /// <typeparam name="T">The data type of the value.</typeparam>
    public partial class KeyedList<TKey, T> : MutableKeyedListBase<TKey, T>
    {
        /// <summary>
        /// Creates a list of the given items, each stored under the key that keyRetriever gives it.
        /// </summary>
        /// <param name="keyRetriever">Gives the key of an item.</param>
        /// <param name="collection">The items, in order; none when null.</param>
        /// <param name="ifExists">What a repeated key does.</param>
        /// <param name="comparer">Compares the keys; the default comparer when null.</param>
        /// <param name="options">The collection options.</param>
        public KeyedList(Func<T, TKey> keyRetriever, IEnumerable<T>? collection = null, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<TKey>? comparer = null, CollectionOptions? options = null)
            : base(keyRetriever, new OrderedDictionary<TKey, T>(collection?.Select(x => new KeyValuePair<TKey, T>(keyRetriever(x), x)), ifExists, comparer, options)) { }
    }
}
