using System.Collections.Generic;
using System.Linq;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A list of keys with associated values.
    /// </summary>
    /// <typeparam name="T">The data type of the key.</typeparam>
    public partial class OrderedHashSet<T> : MutableOrderedHashSetBase<T>
    {
        /// <summary>
        /// Creates a clone of an existing IOrderedHashSetBase
        /// </summary>
        /// <param name="listToClone">The collection to clone.</param>
        /// <returns>The new IOrderedHashSet</returns>
        public static OrderedHashSet<T> MakeClone(IOrderedHashSetBase<T> listToClone, CollectionOptions? options = null) => new OrderedHashSet<T>(listToClone.GetList(), ActionIfKeyExists.Fail, listToClone.Comparer, options);

        /// <summary>
        /// Creates a set of the given items; ifExists decides what a repeated item does.
        /// </summary>
        public OrderedHashSet(IEnumerable<T>? collection = null, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<T>? comparer = null, CollectionOptions? options = null)
            : base(new OrderedDictionary<T, T>(collection?.Select(x => new KeyValuePair<T, T>(x, x)), ifExists, comparer, options)) { }
    }
}
