namespace GeneralShared.Collections
{
    /// <summary>
    /// The read-only side of <see cref="IKeyedList{TKey,T}"/>.
    /// </summary>
    public interface IFixedKeyedList<TKey, T> : IKeyedListBase<TKey, T> where TKey : notnull
    {
    }

    /// <summary>
    /// The read-only side of <see cref="IOrderedDictionary{TKey,TValue}"/>.
    /// </summary>
    public interface IFixedOrderedDictionary<TKey, TValue> : IOrderedDictionaryBase<TKey, TValue>
    {
    }

    /// <summary>
    /// The read-only side of <see cref="IOrderedHashSet{T}"/>.
    /// </summary>
    public interface IFixedOrderedHashSet<T> : IOrderedHashSetBase<T>
    {
    }
}
