using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections;

/// <summary>
/// Set type that only exposes a clone factory on top of the read-only base.
/// </summary>
public class FixedOrderedHashSet<T> : OrderedHashSetBase<T>, IFixedOrderedHashSet<T>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FixedOrderedHashSet<T> MakeClone(IOrderedHashSetBase<T> listToClone, CollectionOptions? options = null)
    {
        // The clone keeps the source's comparer and order; an empty source gives an empty set.
        return new FixedOrderedHashSet<T>(listToClone.GetList(), ActionIfKeyExists.Fail, listToClone.Comparer, options);
    }

    /// <summary>
    /// Creates a set of the given items; ifExists decides what a repeated item does.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public FixedOrderedHashSet(IEnumerable<T>? collection = null, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<T>? comparer = null, CollectionOptions? options = null)
        : base(new OrderedDictionary<T, T>(collection?.Select(x => new KeyValuePair<T, T>(x, x)), ifExists, comparer, options))
    {
    }
}
