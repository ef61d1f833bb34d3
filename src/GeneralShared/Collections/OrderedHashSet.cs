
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
        public static OrderedHashSet<T> MakeClone(IOrderedHashSetBase<T> listToClone, CollectionOptions? options = null) => new OrderedHashSet<T>(listToClone.GetList(), options);
    }
}
