using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable

namespace GeneralShared.Collections
{
    /// <summary>
    /// Items are found by index, by key, or by an item whose key is worked out through the key
    /// retriever. Storage is an ordered dictionary given to the constructor.
    /// </summary>
    public abstract class KeyedListBase<TKey, T> : IEnumerable<T>, IEnumerable where TKey : notnull
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<T, TKey> m_KeyRetriever;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IOrderedDictionary<TKey, T> m_Backing;

        /// <summary>
        /// The key retriever is stored before the backing, and the backing goes through its private
        /// setter, so it can be replaced only from inside this class.
        /// </summary>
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
                return default(CollectionOptions);
            }
        }

        public Func<T, TKey> KeyRetriever
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Func<T, TKey>)!;
            }
        }

        protected IOrderedDictionary<TKey, T> Backing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(IOrderedDictionary<TKey, T>)!;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        /// <summary>
        /// Derived types reach the key retriever through this method, since the field is private.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TKey GetKey(T value)
        {
            return default(TKey)!;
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
        public T ByIndex(int index)
        {
            return default(T)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByKey(TKey key)
        {
            return default(T)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByItem(T item)
        {
            return default(T)!;
        }

        /// <summary>
        /// NotNullWhen(true): value is known to hold an item only when true is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByKey(TKey key, [NotNullWhen(true)] out T? value)
        {
            value = default;
            return default(bool);
        }

        /// <summary>
        /// foundItem is the stored item, which may be a different instance from the one passed in.
        /// It is known to hold an item only when true is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByItem(T item, [NotNullWhen(true)] out T? foundItem)
        {
            foundItem = default;
            return default(bool);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<T> GetList()
        {
            return default(IReadOnlyList<T>)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByKeyOrDefault(TKey key)
        {
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByItemOrDefault(T item)
        {
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByKeyOrFallback(TKey key, [NotNullWhen(true)] T? fallback)
        {
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T? ByItemOrFallback(T item, [NotNullWhen(true)] T? fallback)
        {
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(TKey key)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(T value)
        {
            return true;
        }

        /// <summary>
        /// Exposed through the base interface type, so callers get the lookup side of the backing
        /// and not the IOrderedDictionary type the class holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IOrderedDictionaryBase<TKey, T> GetBackingDictionary()
        {
            return default(IOrderedDictionaryBase<TKey, T>)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<TKey> GetKeys()
        {
            return default(IReadOnlyList<TKey>)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return default(IEnumerator<T>)!;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return default(IEnumerator)!;
        }
    }
}
