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
        var result = new FixedOrderedHashSet<T>();

        // An empty source returns a new empty set.
        if (listToClone.ItemCount == 0)
            return result;

        // Only non-null options with LoadByColumns off add self-paired items; null options add
        // items directly.
        if (options != null && !options.LoadByColumns)
            result.AddRange(listToClone.Select(x => new KeyValuePair<T, T>(x, x)));
        else
            result.AddRange(listToClone);

        return result;
    }
}
