/*
 * Declares a read-only collection whose items carry their own keys. KeyRetriever derives a key
 * from an item, so each lookup comes as a pair, by key and by item, and each in throwing, Try,
 * OrDefault and OrFallback forms. Select and Where are default interface methods that hand this
 * sequence to LINQ, so implementers get them without writing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable

namespace GeneralShared.Collections
{
    public interface IKeyedListBase<TKey, T> : IEnumerable<T>, IEnumerable where TKey : notnull
    {
        CollectionOptions? Options
        {
            get;
        }

        Func<T, TKey> KeyRetriever { get; }

        int Count { get; }

        T ByIndex(int index);

        T ByKey(TKey key);

        T ByItem(T item);

        bool TryByKey(TKey key, [NotNullWhen(true)] out T? value);

        bool TryByItem(T item, [NotNullWhen(true)] out T? foundItem);

        IReadOnlyList<T> GetList();

        T? ByKeyOrDefault(TKey key);

        T? ByItemOrDefault(T item);

        T? ByKeyOrFallback(TKey key, T? fallback);

        T? ByItemOrFallback(T item, T? fallback);

        bool ContainsKey(TKey key);

        bool Contains(T value);

        IOrderedDictionaryBase<TKey, T> GetBackingDictionary();

        /// <summary>
        /// Returns a deferred LINQ query. The selector runs only as the result is enumerated, in
        /// the order GetEnumerator yields the items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<TResult> Select<TResult>(Func<T, TResult> selector)
        {
            return System.Linq.Enumerable.Select(this, selector);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> Where(Func<T, bool> predicate)
        {
            return System.Linq.Enumerable.Where(this, predicate);
        }
    }
}
