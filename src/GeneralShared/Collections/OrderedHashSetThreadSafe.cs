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
        var result = new OrderedHashSetThreadSafe<T>();

        // An empty source yields a fresh empty set.
        if (listToClone.ItemCount == 0)
            return result;

        // Only non-null options with LoadByColumns off pair each item with itself; null options
        // take the direct path.
        if (options != null && !options.LoadByColumns)
            result.AddRange(listToClone.Select(x => new KeyValuePair<T, T>(x, x)));
        else
            result.AddRange(listToClone);

        return result;
    }
}
