using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections;

/// <summary>
/// Thread-safe mutable ordered set; adds only a clone factory to the mutable base.
/// </summary>
public class OrderedHashSetThreadSafe<T> : MutableOrderedHashSetBase<T>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static OrderedHashSetThreadSafe<T> MakeClone(IOrderedHashSetBase<T> listToClone, CollectionOptions? options = null)
    {
        // The clone keeps the source's comparer and order; an empty source gives an empty set.
        return new OrderedHashSetThreadSafe<T>(listToClone.GetList(), ActionIfKeyExists.Fail, listToClone.Comparer, options);
    }

    /// <summary>
    /// Creates a set of the given items; ifExists decides what a repeated item does.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OrderedHashSetThreadSafe(IEnumerable<T>? collection = null, ActionIfKeyExists ifExists = ActionIfKeyExists.Fail, IEqualityComparer<T>? comparer = null, CollectionOptions? options = null)
        : base(new OrderedDictionaryThreadSafe<T, T>(collection?.Select(x => new KeyValuePair<T, T>(x, x)), ifExists, comparer, options))
    {
    }
}
