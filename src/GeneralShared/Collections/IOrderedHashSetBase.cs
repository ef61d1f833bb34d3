/*
 * Declares read access to an ordered set whose items are reached by index or by an equal item. It
 * exposes an IEqualityComparer, and GetBackingDictionary gives the set as an item-to-item
 * dictionary.
 */
#region

using System.Collections.Generic;

#endregion

namespace GeneralShared.Collections
{
    public interface IOrderedHashSetBase<T> : IEnumerable<T>
    {
        IEqualityComparer<T> Comparer { get; }

        int Count { get; }

        T ByIndex( int index );

        T ByItem( T item );

        bool TryByItem( T item, out T? foundItem );

        IReadOnlyList<T> GetList();

        T? ByItemOrDefault( T item );
        
        T? ByItemOrFallback( T item, T? fallback );
        
        bool Contains( T value );

        IOrderedDictionaryBase<T, T> GetBackingDictionary();
    }
}
