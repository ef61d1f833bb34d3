/*
 * Adds writes to the ordered hash set base. Each add takes an ActionIfKeyExists, either as an
 * argument or through the OrFail, OrSkip, OrUpdate and OrReAdd forms, and unlike the keyed list
 * and ordered dictionary, single adds return nothing. MakeFixedClone gives an
 * IFixedOrderedHashSet.
 */
#region

using System.Collections.Generic;

#endregion

namespace GeneralShared.Collections
{
    public interface IOrderedHashSet<T> :
        IOrderedHashSetBase<T>
    {
        void Add( T value, ActionIfKeyExists ifExists );
        void AddOrFail(T value);
        void AddOrSkip(T value);
        void AddOrUpdate(T value);
        void AddOrReAdd(T value);

        void AddRange( IEnumerable<T> collection, ActionIfKeyExists ifExists );
        void AddRangeOrFail(IEnumerable<T> collection);
        void AddRangeOrSkip(IEnumerable<T> collection);
        void AddRangeOrUpdate(IEnumerable<T> collection);
        void AddRangeOrReAdd(IEnumerable<T> collection);

        bool TryRemove(T item);

        void TryRemoveCollection(IEnumerable<T> items);

        IFixedOrderedHashSet<T> MakeFixedClone();
    }
}
