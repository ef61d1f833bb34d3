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
        public static FixedKeyedList<TKey, T> MakeClone(IKeyedListBase<TKey, T> listToClone, CollectionOptions? options = null) => new FixedKeyedList<TKey, T>(listToClone.Select(x => new KeyValuePair<TKey, T>(listToClone.MyFilter(x), x)), options);
    }
}
