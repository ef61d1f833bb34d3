using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections;

/// <summary>
/// Mutable base over OrderedHashSetBase. Every change goes to the backing dictionary, which holds
/// each item as both its key and its value.
/// </summary>
[SuppressMessage("ReSharper", "UseNullableAwareTypeArgument")]
public abstract class MutableOrderedHashSetBase<T> : OrderedHashSetBase<T>, IOrderedHashSet<T>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected MutableOrderedHashSetBase(IOrderedDictionary<T, T> backing) : base(backing)
    {
    }

    /// <summary>
    /// Pairs each item with itself, the form the backing dictionary takes.
    /// </summary>
    private static IEnumerable<KeyValuePair<T, T>> SelfPairs(IEnumerable<T> collection) => collection.Select(x => new KeyValuePair<T, T>(x, x));

    /// <summary>
    /// Dispatches on the duplicate-key policy. A value outside the four listed adds nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(T value, ActionIfKeyExists ifExists)
    {
        if (ifExists == ActionIfKeyExists.Fail) { AddOrFail(value); return; }
        if (ifExists == ActionIfKeyExists.Skip) { AddOrSkip(value); return; }
        if (ifExists == ActionIfKeyExists.Update) { AddOrUpdate(value); return; }
        if (ifExists == ActionIfKeyExists.ReAdd) { AddOrReAdd(value); return; }
    }

    /// <summary>
    /// A repeated item throws, naming the set through its options.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrFail(T value)
    {
        Backing.AddOrFail(value, value);
    }

    /// <summary>
    /// A repeated item leaves the set unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrSkip(T value)
    {
        Backing.AddOrSkip(value, value);
    }

    /// <summary>
    /// A repeated item replaces the stored one in place, so its position and the count stay
    /// unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrUpdate(T value)
    {
        Backing.AddOrUpdate(value, value);
    }

    /// <summary>
    /// A repeated item is taken out and added again at the end, so the count stays unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrReAdd(T value)
    {
        Backing.AddOrReAdd(value, value);
    }

    /// <summary>
    /// Same dispatch as Add. An unlisted policy does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRange(IEnumerable<T> collection, ActionIfKeyExists ifExists)
    {
        if (ifExists == ActionIfKeyExists.Fail) { AddRangeOrFail(collection); return; }
        if (ifExists == ActionIfKeyExists.Skip) { AddRangeOrSkip(collection); return; }
        if (ifExists == ActionIfKeyExists.Update) { AddRangeOrUpdate(collection); return; }
        if (ifExists == ActionIfKeyExists.ReAdd) { AddRangeOrReAdd(collection); return; }
    }

    /// <summary>
    /// Each of the four range variants hands its own policy to the backing's AddRange.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrFail(IEnumerable<T> collection)
    {
        Backing.AddRangeOrFail(SelfPairs(collection));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrSkip(IEnumerable<T> collection)
    {
        Backing.AddRangeOrSkip(SelfPairs(collection));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrUpdate(IEnumerable<T> collection)
    {
        Backing.AddRangeOrUpdate(SelfPairs(collection));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrReAdd(IEnumerable<T> collection)
    {
        Backing.AddRangeOrReAdd(SelfPairs(collection));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryRemove(T item)
    {
        // Returns false when the item is not in the set.
        return Backing.TryRemoveByKey(item);
    }

    /// <summary>
    /// Each result is discarded, so items not in the set are silently ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryRemoveCollection(IEnumerable<T> items)
    {
        foreach (var item in items)
            _ = TryRemove(item);
    }

    /// <summary>
    /// No options are passed, so the clone takes the direct AddRange path.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IFixedOrderedHashSet<T> MakeFixedClone() => FixedOrderedHashSet<T>.MakeClone(this);
}
