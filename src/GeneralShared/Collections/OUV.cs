using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections
{
    /// <summary>
    /// Keeps key/value pairs in the order they were added. The pairs sit in MainList and
    /// KeyToIndexDict maps each key to an int. TKey is notnull because Dictionary keys cannot be
    /// null.
    /// </summary>
    public abstract class OrderedDictionaryBase<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> where TKey : notnull
    {
        /// <summary>
        /// Hidden from debugger variable windows so only the stored pairs show when inspecting an
        /// instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CollectionOptions? m_Options;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEqualityComparer<TKey> m_Comparer;


        /// <summary>
        /// Protected so derived classes can read the ordered pairs and the key map directly.
        /// </summary>
        protected readonly List<KeyValuePair<TKey, TValue>> MainList;
        protected readonly Dictionary<TKey, int> KeyToIndexDict;

        /// <summary>
        /// Each derived class supplies its own enumeration; the non-generic IEnumerable version is
        /// implemented explicitly below.
        /// </summary>
        public abstract IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();

        public CollectionOptions? Options { [MethodImpl(MethodImplOptions.NoInlining)] get => null; }

        public IEqualityComparer<TKey> Comparer { [MethodImpl(MethodImplOptions.NoInlining)] get => null; }

        /// <summary>
        /// Every member here is marked NoInlining, so each call keeps its own stack frame in traces
        /// and profiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected OrderedDictionaryBase(IOrderedDictionaryBase<TKey, TValue> dictionaryToClone, CollectionOptions? options = null)
        {
        }
        /// <summary>
        /// ifExists decides what happens when the source collection repeats a key. A null comparer
        /// is allowed by the signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected OrderedDictionaryBase(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists, IEqualityComparer<TKey>? comparer, CollectionOptions? options = null)
        {
        }

        /// <summary>
        /// Reports the outcome as a ListAddResult instead of a bool, so callers can tell apart the
        /// cases ifExists allows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ListAddResult AddUnlocked(KeyValuePair<TKey, TValue> pair, ActionIfKeyExists ifExists)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddRangeUnlocked(IEnumerable<KeyValuePair<TKey, TValue>> collection, ActionIfKeyExists ifExists)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryRemoveByKeyUnlocked(TKey key)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TryRemoveCollectionByKeyUnlocked(IEnumerable<TKey> keys)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int CountUnlocked()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IReadOnlyList<KeyValuePair<TKey, TValue>> GetListUnlocked()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IReadOnlyList<TKey> GetKeysUnlocked()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IReadOnlyList<TValue> GetValuesUnlocked()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool ContainsKeyUnlocked(TKey key)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyValuePair<TKey, TValue> GetPairByIndexUnlocked(int index)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyValuePair<TKey, TValue> GetPairByKeyUnlocked(TKey key)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected KeyValuePair<TKey, TValue>? GetPairByKeyOrNullUnlocked(TKey key)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetIndexOfKeyUnlocked(TKey key)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int? GetIndexOfKeyOrDefaultUnlocked(TKey key)
        {
            return null;
        }

        /// <summary>
        /// NotNullWhen(true) lets nullable analysis treat value as non-null only after a true
        /// return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryByKeyUnlocked(TKey key, [NotNullWhen(true)] out TValue? value)
        {
            value = default;
            return false;
        }

        /// <summary>
        /// The key must not be null. The result may still be null, because the fallback itself may
        /// be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MaybeNull]
        protected TValue ByKeyOrFallbackUnlocked([DisallowNull] TKey key, TValue fallback)
        {
            return fallback;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearUnlocked()
        {
        }

        /// <summary>
        /// The out value is a nullable pair, so a miss can be told apart from a default pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryGetPairByKeyUnlocked(TKey key, [NotNullWhen(true)] out KeyValuePair<TKey, TValue>? value)
        {
            value = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return null;
        }
    }

    /// <summary>
    /// A set that keeps insertion order. It is backed by a dictionary from T to T, so each item
    /// serves as both key and value.
    /// </summary>
    public abstract class OrderedHashSetBase<T> : IEnumerable<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IOrderedDictionary<T, T> m_Backing;



        public CollectionOptions? Options { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        protected IOrderedDictionary<T, T> Backing { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = default!;


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected OrderedHashSetBase(IOrderedDictionary<T, T> backing)
        {
        }

        public IEqualityComparer<T> Comparer { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get; }


        /// <summary>
        /// Index follows insertion order, so 0 is the earliest item still present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByIndex(int index)
        {
            return default;
        }

        /// <summary>
        /// Returns a T for an equal T, so a lookup can yield the instance held in the backing
        /// store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByItem(T item)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByItem(T item, [NotNullWhen(true)] out T? foundItem)
        {
            foundItem = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<T> GetList()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MaybeNull]
        public T ByItemOrDefault(T item)
        {
            return default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MaybeNull]
        public T ByItemOrFallback([DisallowNull] T item, T fallback)
        {
            return fallback;
        }

        /// <summary>
        /// AllowNull lets callers pass null without a nullable warning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains([AllowNull] T value)
        {
            return true;
        }

        /// <summary>
        /// Exposed through the base interface type rather than IOrderedDictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IOrderedDictionaryBase<T, T> GetBackingDictionary()
        {
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return null;
        }
    }
}
