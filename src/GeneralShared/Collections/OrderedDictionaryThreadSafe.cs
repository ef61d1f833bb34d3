/*
 * Makes an OrderedDictionary usable from several threads: each guarded member locks one private
 * object around a single call to the inner dictionary. Each such call is atomic by itself, but a
 * sequence of calls is not. Another thread may change the contents between a ContainsKey and a
 * following ByKey. LockedAction and LockedFunc run caller code under the same lock to join such
 * steps. Options and Comparer read the inner dictionary without taking the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GeneralShared.Collections;

#nullable enable

namespace GeneralShared.Collections
{
    public class OrderedDictionaryThreadSafe<TKey, TValue> : IOrderedDictionary<TKey, TValue>, IOrderedDictionaryBase<TKey, TValue>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable where TKey : notnull
    {
        /// <summary>
        /// The one lock object for every guarded member. It is internal, so other code in the same
        /// assembly can lock on it too, and no public member hands it out.
        /// </summary>
        internal readonly object m_SyncRoot = new object();

        /// <summary>
        /// Holds the pairs; every member reaches it only while holding m_SyncRoot.
        /// </summary>
        private readonly OrderedDictionary<TKey, TValue> m_Dictionary;

        public CollectionOptions? Options
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Dictionary.Options;
            }
        }

        /// <summary>
        /// Starts empty with the given comparer. A null comparer is passed straight to the inner
        /// OrderedDictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedDictionaryThreadSafe(IEqualityComparer<TKey>? comparer, CollectionOptions? options = default(CollectionOptions))
        {
            this.m_Dictionary = new OrderedDictionary<TKey, TValue>(comparer, options);
        }

        /// <summary>
        /// Fills from collection with no lock taken, because the instance is still being
        /// constructed. ifExists decides what happens when collection repeats a key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedDictionaryThreadSafe(IEnumerable<KeyValuePair<TKey, TValue>>? collection, ActionIfKeyExists ifExists, IEqualityComparer<TKey>? comparer, CollectionOptions? options = default(CollectionOptions))
        {
            this.m_Dictionary = new OrderedDictionary<TKey, TValue>(collection, ifExists, comparer, options);
        }

        /// <summary>
        /// Private, so callers go through MakeClone. It wraps whatever OrderedDictionary.MakeClone
        /// builds from dictionaryToClone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private OrderedDictionaryThreadSafe(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = default(CollectionOptions))
        {
            this.m_Dictionary = OrderedDictionary<TKey, TValue>.MakeClone(dictionaryToClone, options);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OrderedDictionaryThreadSafe<TKey, TValue> MakeClone(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = default(CollectionOptions))
        {
            return new OrderedDictionaryThreadSafe<TKey, TValue>(dictionaryToClone, options);
        }

        /// <summary>
        /// Runs action while holding m_SyncRoot, so several calls form one atomic step, for example
        /// ContainsKey followed by AddOrFail. The members of this class can be called inside action
        /// because the C# lock is re-entrant on the same thread. If action waits on another thread
        /// that uses this instance, both threads block forever. An exception from action
        /// propagates, and the lock is released as it leaves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LockedAction(Action action)
        {
            lock (this.m_SyncRoot)
                action();
        }

        /// <summary>
        /// Same as LockedAction but returns op's result. For example, LockedFunc(() =&gt;
        /// ContainsKey(k) ? ByKey(k) : fallback) does both reads under one lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TResult LockedFunc<TResult>(Func<TResult> op)
        {
            lock (this.m_SyncRoot)
                return op();
        }

        public IEqualityComparer<TKey> Comparer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Dictionary.Comparer;
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (this.m_SyncRoot)
                    return this.m_Dictionary.Count;
            }
        }

        /// <summary>
        /// The lock covers only the call that fetches the list; the caller reads the returned list
        /// after the lock is released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<KeyValuePair<TKey, TValue>> GetList()
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.GetList();
        }

        /// <summary>
        /// As with GetList, the lock is held only while the list is fetched, not while the caller
        /// reads it.
        /// </summary>
        public IReadOnlyList<TKey> Keys
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (this.m_SyncRoot)
                    return this.m_Dictionary.Keys;
            }
        }

        public IReadOnlyList<TValue> Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                lock (this.m_SyncRoot)
                    return this.m_Dictionary.Values;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// An index out of range fails inside the inner dictionary. The lock statement still
        /// releases the lock as the exception leaves it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyValuePair<TKey, TValue> GetPairByIndex(int index)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.GetPairByIndex(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyValuePair<TKey, TValue> GetPairByKey(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.GetPairByKey(key);
        }

        /// <summary>
        /// One lookup under the lock, so the key cannot vanish between a check and a read, as it
        /// could with ContainsKey followed by GetPairByKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetPairByKey(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.TryGetPairByKey(key, out value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyValuePair<TKey, TValue>? GetPairByKeyOrNull(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.GetPairByKeyOrNull(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue ByIndex(int index)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.ByIndex(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue ByKey(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.ByKey(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByKey(TKey key, [NotNullWhen(true)] out TValue? value)
        {
            // The null-forgiving value! only quiets the nullable analysis when passing the out
            // argument. It has no effect at run time.
            lock (this.m_SyncRoot)
                return this.m_Dictionary.TryByKey(key, out value!);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue? ByKeyOrDefault(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.ByKeyOrDefault(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue? ByKeyOrFallback(TKey key, TValue? fallback)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.ByKeyOrFallback(key, fallback);
        }

        /// <summary>
        /// Builds the FixedOrderedDictionary while holding the lock, so it comes from one state of
        /// the contents, not a mix of states from concurrent changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedOrderedDictionary<TKey, TValue> MakeFixedClone()
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.MakeFixedClone();
        }

        /// <summary>
        /// The index reflects the contents only at the moment of the call. Another thread may
        /// change them before the index is used, unless both calls run inside one LockedFunc.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetIndexOfKey(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.GetIndexOfKey(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? GetIndexOfKeyOrDefault(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.GetIndexOfKeyOrDefault(key);
        }

        /// <summary>
        /// ifExists selects how a key already present is handled. AddOrFail, AddOrSkip, AddOrUpdate
        /// and AddOrReAdd below pass each case through to the like-named member of the inner
        /// dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult Add(KeyValuePair<TKey, TValue> pair, ActionIfKeyExists ifExists)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.Add(pair, ifExists);
        }

        /// <summary>
        /// The whole range goes in under one lock, so no locked member of this class sees the range
        /// half added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists)
        {
            lock (this.m_SyncRoot)
                this.m_Dictionary.AddRange(collection, ifExists);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryRemoveByKey(TKey key)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.TryRemoveByKey(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryRemoveCollectionByKey(IEnumerable<TKey> keys)
        {
            // Removes the whole set under one lock. Any reading of keys that the inner call
            // performs happens while the lock is held, so a slow sequence holds up other threads
            // that use this instance.
            lock (this.m_SyncRoot)
                this.m_Dictionary.TryRemoveCollectionByKey(keys);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            lock (this.m_SyncRoot)
                this.m_Dictionary.Clear();
        }

        /// <summary>
        /// The lookup and the insert happen in one locked call. Two threads asking for the same key
        /// are therefore served one after the other, and the second sees whatever the first added.
        /// creator is invoked inside that call, so it must not wait on another thread that uses
        /// this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue ByKeyOrAdd(TKey key, Func<TValue> creator)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.ByKeyOrAdd(key, creator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrFail(KeyValuePair<TKey, TValue> pair)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrFail(pair);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrSkip(KeyValuePair<TKey, TValue> pair)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrSkip(pair);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrUpdate(KeyValuePair<TKey, TValue> pair)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrUpdate(pair);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrReAdd(KeyValuePair<TKey, TValue> pair)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrReAdd(pair);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult Add(TKey key, TValue value, ActionIfKeyExists ifExists)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.Add(key, value, ifExists);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrFail(TKey key, TValue value)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrFail(key, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrSkip(TKey key, TValue value)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrSkip(key, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrUpdate(TKey key, TValue value)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrUpdate(key, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAddResult AddOrReAdd(TKey key, TValue value)
        {
            lock (this.m_SyncRoot)
                return this.m_Dictionary.AddOrReAdd(key, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrFail(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            // As with AddRange, the lock is held for the entire call. A lazily produced collection
            // is read while the lock is held.
            lock (this.m_SyncRoot)
                this.m_Dictionary.AddRangeOrFail(collection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrSkip(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            lock (this.m_SyncRoot)
                this.m_Dictionary.AddRangeOrSkip(collection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrUpdate(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            lock (this.m_SyncRoot)
                this.m_Dictionary.AddRangeOrUpdate(collection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRangeOrReAdd(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            lock (this.m_SyncRoot)
                this.m_Dictionary.AddRangeOrReAdd(collection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Walks a copy taken under the lock, so other threads may change the pairs meanwhile.
            return this.GetList().GetEnumerator();
        }

        /// <summary>
        /// Non-generic form for IEnumerable callers. It forwards to the generic enumerator above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
