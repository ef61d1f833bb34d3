using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GeneralShared.Collections;

#nullable enable

namespace GeneralShared.Collections
{
    /// <summary>
    /// Ordered dictionary for use across threads. m_SyncRoot is the lock object, and LockedAction
    /// and LockedFunc let a caller run several steps as one unit.
    /// </summary>
    public class OrderedDictionaryThreadSafe<TKey, TValue> : IOrderedDictionary<TKey, TValue>, IOrderedDictionaryBase<TKey, TValue>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable where TKey : notnull
    {
        /// <summary>
        /// Readonly, so the lock object can't change while the instance is in use.
        /// </summary>
        private readonly object m_SyncRoot = null!;

        public CollectionOptions? Options
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(CollectionOptions);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedDictionaryThreadSafe(IEqualityComparer<TKey>? comparer, CollectionOptions? options = default(CollectionOptions))
        {
        }

        /// <summary>
        /// The ifExists rule covers every pair in collection, including repeats of a key within
        /// collection itself. The collection may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedDictionaryThreadSafe(IEnumerable<KeyValuePair<TKey, TValue>>? collection, ActionIfKeyExists ifExists, IEqualityComparer<TKey>? comparer, CollectionOptions? options = default(CollectionOptions))
        {
        }

        /// <summary>
        /// Private, so outside code clones only through MakeClone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private OrderedDictionaryThreadSafe(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = default(CollectionOptions))
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OrderedDictionaryThreadSafe<TKey, TValue> MakeClone(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = default(CollectionOptions))
        {
            return default(OrderedDictionaryThreadSafe<TKey, TValue>)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LockedAction(Action action)
        {
        }

        /// <summary>
        /// Use when a result read inside the lock must be handed back, for example a count checked
        /// together with a lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TResult LockedFunc<TResult>(Func<TResult> op)
        {
            return default(TResult)!;
        }

        public IEqualityComparer<TKey> Comparer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(IEqualityComparer<TKey>)!;
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(int);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<KeyValuePair<TKey, TValue>> GetList()
        {
            return default(IReadOnlyList<KeyValuePair<TKey, TValue>>)!;
        }

        public IReadOnlyList<TKey> Keys
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(IReadOnlyList<TKey>)!;
            }
        }

        public IReadOnlyList<TValue> Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(IReadOnlyList<TValue>)!;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(TKey key)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyValuePair<TKey, TValue> GetPairByIndex(int index)
        {
            return default(KeyValuePair<TKey, TValue>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyValuePair<TKey, TValue> GetPairByKey(TKey key)
        {
            return default(KeyValuePair<TKey, TValue>);
        }

        /// <summary>
        /// The out value is a nullable pair, and NotNullWhen(true) means it has a value only when
        /// true is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetPairByKey(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            value = null;
            return default(bool);
        }

        /// <summary>
        /// Returns a nullable pair rather than a default pair, so a missing key is not confused
        /// with a stored pair holding default values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyValuePair<TKey, TValue>? GetPairByKeyOrNull(TKey key)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue ByIndex(int index)
        {
            return default(TValue)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue ByKey(TKey key)
        {
            return default(TValue)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByKey(TKey key, [NotNullWhen(true)] out TValue? value)
        {
            value = default;
            return default(bool);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue? ByKeyOrDefault(TKey key)
        {
            return default(TValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue? ByKeyOrFallback(TKey key, TValue? fallback)
        {
            return fallback;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedOrderedDictionary<TKey, TValue> MakeFixedClone()
        {
            return default(FixedOrderedDictionary<TKey, TValue>)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetIndexOfKey(TKey key)
        {
            return default(int);
        }

        /// <summary>
        /// Returns null rather than an index when the key is absent, so 0 always means the first
        /// position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? GetIndexOfKeyOrDefault(TKey key)
        {
            return null;
        }

        /// <summary>
        /// ifExists decides what happens when the key is already present. ListAddResult tells the
        /// caller which outcome took place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult Add(KeyValuePair<TKey, TValue> pair, ActionIfKeyExists ifExists)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryRemoveByKey(TKey key)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryRemoveCollectionByKey(IEnumerable<TKey> keys)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue ByKeyOrAdd(TKey key, Func<TValue> creator)
        {
            return default(TValue)!;
        }

        /// <summary>
        /// The pair and key/value overloads below each fix one ActionIfKeyExists choice in the
        /// method name rather than taking it as a parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrFail(KeyValuePair<TKey, TValue> pair)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrSkip(KeyValuePair<TKey, TValue> pair)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrUpdate(KeyValuePair<TKey, TValue> pair)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrReAdd(KeyValuePair<TKey, TValue> pair)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult Add(TKey key, TValue value, ActionIfKeyExists ifExists)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrFail(TKey key, TValue value)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrSkip(TKey key, TValue value)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrUpdate(TKey key, TValue value)
        {
            return default(ListAddResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrReAdd(TKey key, TValue value)
        {
            return default(ListAddResult);
        }

        /// <summary>
        /// The range forms apply one rule to every pair in collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrFail(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrSkip(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrUpdate(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrReAdd(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return null!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return default(IEnumerator)!;
        }
    }
}
