using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections
{
    /// <summary>
    /// A set that keeps insertion order. It is backed by a dictionary from T to T, so each item
    /// serves as both key and value.
    /// </summary>
    public abstract class OrderedHashSetBase<T> : IEnumerable<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IOrderedDictionary<T, T> m_Backing;



        public CollectionOptions? Options { [MethodImpl(MethodImplOptions.NoInlining)] get => Backing.Options; }

        protected IOrderedDictionary<T, T> Backing { [MethodImpl(MethodImplOptions.NoInlining)] get => m_Backing; [MethodImpl(MethodImplOptions.NoInlining)] private set => m_Backing = value; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected OrderedHashSetBase(IOrderedDictionary<T, T> backing)
        {
            Backing = backing;
        }

        public IEqualityComparer<T> Comparer { [MethodImpl(MethodImplOptions.NoInlining)] get => Backing.Comparer; }

        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get => Backing.Count; }


        /// <summary>
        /// Index follows insertion order, so 0 is the earliest item still present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByIndex(int index)
        {
            return Backing.ByIndex(index);
        }

        /// <summary>
        /// Returns a T for an equal T, so a lookup can yield the instance held in the backing
        /// store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ByItem(T item)
        {
            return Backing.ByKey(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryByItem(T item, [NotNullWhen(true)] out T? foundItem)
        {
            return Backing.TryByKey(item, out foundItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<T> GetList()
        {
            return Backing.Values;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MaybeNull]
        public T ByItemOrDefault(T item)
        {
            return Backing.ByKeyOrDefault(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MaybeNull]
        public T ByItemOrFallback([DisallowNull] T item, T fallback)
        {
            return Backing.ByKeyOrFallback(item, fallback);
        }

        /// <summary>
        /// AllowNull lets callers pass null without a nullable warning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains([AllowNull] T value)
        {
            return value is not null && Backing.ContainsKey(value);
        }

        /// <summary>
        /// Exposed through the base interface type rather than IOrderedDictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IOrderedDictionaryBase<T, T> GetBackingDictionary()
        {
            return Backing;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return GetList().GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
