/*
 * Declares a mutable list of T looked up by TKey, where each add settles a key clash by an
 * ActionIfKeyExists. The choice is either passed in or fixed by the OrFail, OrSkip, OrUpdate and
 * OrReAdd variants. Single adds return a ListAddResult while range adds return nothing. Removal
 * goes by key or by item, singly or over a collection.
 */
#region

using System.Collections.Generic;

#endregion

namespace GeneralShared.Collections
{
    public interface IKeyedList<TKey, T> :
        IKeyedListBase<TKey, T>,
        IEnumerable<T>
    {
        ListAddResult Add(T value, ActionIfKeyExists ifExists);
        ListAddResult AddOrFail(T value);
        ListAddResult AddOrSkip(T value);
        ListAddResult AddOrUpdate(T value);
        ListAddResult AddOrReAdd(T value);

        void AddRange(IEnumerable<T> collection, ActionIfKeyExists ifExists);
        void AddRangeOrFail(IEnumerable<T> collection);
        void AddRangeOrSkip(IEnumerable<T> collection);
        void AddRangeOrUpdate(IEnumerable<T> collection);
        void AddRangeOrReAdd(IEnumerable<T> collection);

        T ByKeyOrAdd(TKey key, System.Func<T> creator);

        bool TryRemoveByKey(TKey key);
        void TryRemoveCollectionByKey(IEnumerable<TKey> keys);
        bool TryRemoveByItem(T item);
        void TryRemoveCollectionByItem(IEnumerable<T> items);
    }
}
