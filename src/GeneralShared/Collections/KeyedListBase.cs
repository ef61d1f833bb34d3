/*
 * Wraps an ordered dictionary as a list of items that each carry their own key. The key function
 * and the backing dictionary are set only in the constructor, and every read goes to the backing
 * store. The by-item members first turn the item into its key with GetKey and then reuse the
 * matching by-key member. So an item counts as found when some stored item has an equal key under
 * the backing comparer, even if it is a different object. The class declares no member that adds
 * or removes items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable

namespace GeneralShared.Collections
{
    public abstract class KeyedListBase<TKey, T> : IEnumerable<T>, IEnumerable where TKey : notnull
    {
        /// <summary>
        /// Derives the key of an item. Every by-item member calls it through GetKey before touching
        /// the backing store.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<T, TKey> m_KeyRetriever;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IOrderedDictionary<TKey, T> m_Backing;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyedListBase(Func<T, TKey> keyRetriever, IOrderedDictionary<TKey, T> backing)
        {
            this.m_KeyRetriever = keyRetriever;
            this.Backing = backing;
        }

        public CollectionOptions? Options
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Backing.Options;
            }
        }

        public Func<T, TKey> KeyRetriever
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_KeyRetriever;
            }
        }

        /// <summary>
        /// The setter is private, so only this class's constructor sets the backing store. Derived
        /// classes can only read the reference.
        /// </summary>
        protected IOrderedDictionary<TKey, T> Backing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Backing;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.m_Backing = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TKey GetKey(T value)
        {
            return this.m_KeyRetriever(value);
        }

        public IEqualityComparer<TKey> Comparer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Backing.Comparer;
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Backing.Count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByIndex(int index)
        {
            return this.Backing.ByIndex(index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByKey(TKey key)
        {
            return this.Backing.ByKey(key);
        }

        /// <summary>
        /// The item stored under the key; a missing key throws KeyNotFoundException, as ByKey.
        /// </summary>
        public T this[TKey key] => this.ByKey(key);

        /// <summary>
        /// Returns the stored item with an equal key, which may be a different object from the
        /// argument. For example, with Id as the key, asking with a fresh item whose Id is 5
        /// returns the stored item whose Id is 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByItem(T item)
        {
            return this.ByKey(this.GetKey(item));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByKey(TKey key, [NotNullWhen(true)] out T? value)
        {
            return this.Backing.TryByKey(key, out value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByItem(T item, [NotNullWhen(true)] out T? foundItem)
        {
            return this.TryByKey(this.GetKey(item), out foundItem);
        }

        /// <summary>
        /// Returns Backing.Values. GetEnumerator walks this same list, so foreach order matches it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<T> GetList()
        {
            return this.Backing.Values;
        }

        /// <summary>
        /// The items with their keys, in order.
        /// </summary>
        public IReadOnlyList<KeyValuePair<TKey, T>> Items => this.Backing.GetList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByKeyOrDefault(TKey key)
        {
            return this.Backing.ByKeyOrDefault(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByItemOrDefault(T item)
        {
            return this.ByKeyOrDefault(this.GetKey(item));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByKeyOrFallback(TKey key, [NotNullWhen(true)] T? fallback)
        {
            return this.Backing.ByKeyOrFallback(key, fallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByItemOrFallback(T item, [NotNullWhen(true)] T? fallback)
        {
            return this.ByKeyOrFallback(this.GetKey(item), fallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(TKey key)
        {
            return this.Backing.ContainsKey(key);
        }

        /// <summary>
        /// Checks only the key. It is true when any stored item has an equal key under Comparer,
        /// whatever its other fields hold.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(T value)
        {
            return this.ContainsKey(this.GetKey(value));
        }

        /// <summary>
        /// Hands out the backing store typed as its base interface. It is the same object this list
        /// reads from, so any change made through it shows in this list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IOrderedDictionaryBase<TKey, T> GetBackingDictionary()
        {
            return this.Backing;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<TKey> GetKeys()
        {
            return this.Backing.Keys;
        }

        public IReadOnlyList<TKey> Keys => this.GetKeys();

        /// <summary>
        /// Enumerates GetList, which is the backing store's Values, so foreach yields items without
        /// their keys. Items gives the key and item pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return this.GetList().GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
