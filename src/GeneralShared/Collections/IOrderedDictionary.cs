/*
 * Adds writes to the read-only ordered dictionary base. Every add takes an ActionIfKeyExists,
 * either as an argument or fixed by the OrFail, OrSkip, OrUpdate and OrReAdd named forms. A single
 * add returns a ListAddResult while a range add returns nothing.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace GeneralShared.Collections
{
    public interface IOrderedDictionary<TKey, TValue> :
        IOrderedDictionaryBase<TKey, TValue>
    {
        ListAddResult Add( KeyValuePair<TKey, TValue> pair, ActionIfKeyExists ifExists );
        ListAddResult AddOrFail( KeyValuePair<TKey, TValue> pair );
        ListAddResult AddOrSkip( KeyValuePair<TKey, TValue> pair );
        ListAddResult AddOrUpdate( KeyValuePair<TKey, TValue> pair );
        ListAddResult AddOrReAdd( KeyValuePair<TKey, TValue> pair );
        
        /// <summary>
        /// The same five add forms again, with key and value passed apart rather than as one
        /// KeyValuePair.
        /// </summary>
        ListAddResult Add( TKey key, TValue value, ActionIfKeyExists ifExists );
        ListAddResult AddOrFail( TKey key, TValue value );
        ListAddResult AddOrSkip( TKey key, TValue value );
        ListAddResult AddOrUpdate( TKey key, TValue value  );
        ListAddResult AddOrReAdd( TKey key, TValue value );

        void AddRange( IEnumerable<KeyValuePair<TKey, TValue>> collection,
            ActionIfKeyExists ifExists );
        
        void AddRangeOrFail( IEnumerable<KeyValuePair<TKey, TValue>> collection );
        void AddRangeOrSkip( IEnumerable<KeyValuePair<TKey, TValue>> collection );
        void AddRangeOrUpdate( IEnumerable<KeyValuePair<TKey, TValue>> collection );
        void AddRangeOrReAdd( IEnumerable<KeyValuePair<TKey, TValue>> collection );
        
        TValue ByKeyOrAdd( TKey key, Func<TValue> creator );
        bool TryRemoveByKey( TKey key );

        /// <summary>
        /// Unlike TryRemoveByKey, this returns no bool, so which keys were present is not reported.
        /// </summary>
        void TryRemoveCollectionByKey( IEnumerable<TKey> keys );
        
        // misc
        void Clear();
    }
}
