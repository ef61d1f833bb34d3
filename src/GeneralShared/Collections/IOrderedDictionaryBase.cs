/*
 * Declares read access to a dictionary that keeps its pairs in order, so entries are reached by
 * key or by index, and Keys, Values and GetList come back as read-only lists. Lookups by key come
 * in plain, Try, OrDefault, OrNull and OrFallback forms.
 */
#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace GeneralShared.Collections
{
    public interface IOrderedDictionaryBase<TKey, TValue> :
        IEnumerable<KeyValuePair<TKey, TValue>>
    {
        CollectionOptions? Options { get; }

        IEqualityComparer<TKey> Comparer { get; }

        int Count { get; }

        IReadOnlyList<KeyValuePair<TKey, TValue>> GetList();

        IReadOnlyList<TKey> Keys { get; }

        IReadOnlyList<TValue> Values { get; }
        
        bool ContainsKey( TKey key );
        
        KeyValuePair<TKey, TValue> GetPairByIndex( int index );

        KeyValuePair<TKey, TValue> GetPairByKey( TKey key );

        bool TryGetPairByKey( TKey key, [NotNullWhen( true )] out KeyValuePair<TKey, TValue>? value );

        public KeyValuePair<TKey,TValue>? GetPairByKeyOrNull( TKey key );
        
        TValue ByIndex( int index );

        TValue ByKey( TKey key );

        bool TryByKey( TKey key, [NotNullWhen( true )] out TValue? value );

        TValue? ByKeyOrDefault( TKey key );
        
        TValue? ByKeyOrFallback( TKey key, TValue? fallback );

        int GetIndexOfKey( TKey key );

        /// <summary>
        /// A nullable return lets a missing key come back as null instead of as any index.
        /// </summary>
        int? GetIndexOfKeyOrDefault( TKey key );
    }
}
