using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GeneralShared.Collections;

/// <summary>
/// Mutable base over OrderedHashSetBase. Each column's values are appended to their own list in
/// _Entries, and _InnerItemCount counts rows.
/// </summary>
[SuppressMessage("ReSharper", "UseNullableAwareTypeArgument")]
public abstract class MutableOrderedHashSetBase<T> : OrderedHashSetBase<T>, IOrderedHashSet<T>
{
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
    /// Does no key lookup, so the row is always appended. The count check runs first with the
    /// prospective count.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrFail(T value)
    {
        AssertCountIsNew(_InnerItemCount + 1);
        for (var i = 0; i < _BucketCount; i++)
            _Entries[_BucketCount + i].Add(value.GetColumnValue(i));
        _InnerItemCount++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrSkip(T value)
    {
        // The check runs before the lookup, so it also applies when the key is found and nothing
        // is added.
        AssertCountIsNew(_InnerItemCount + 1);
        var entry = -1;

        // With one bucket, column 0 is hashed and compared through _KeyComparerD1. Otherwise the
        // whole value is hashed and its key value is compared.
        if (_BucketCount == 1)
        {
            int key = _KeyComparerD1.GetHashCode(value.GetColumnValue(0));
            entry = _Buckets[Basics.MapWithKey(key)][0];
            // The chain is walked until a negative index ends it.
            while (entry >= 0)
            {
                // A matching key leaves the set unchanged.
                if (_KeyComparerD1.Equals(_Entries[0][entry], value.GetColumnValue(0))) return;
                entry = _Entries[_ColumnCount + entry][0];
            }
        }
        else
        {
            int key = _KeyComparer.GetHashCode(value);
            entry = _Buckets[Basics.MapWithKey(key)][0];
            while (entry >= 0)
            {
                if (_KeyComparer.Equals(_Entries[0][entry], value.GetKeyValue())) return;
                entry = _Entries[_ColumnCount + entry][0];
            }
        }

        // Reached only when no entry in the chain matched.
        for (var i = 0; i < _BucketCount; i++)
            _Entries[_BucketCount + i].Add(value.GetColumnValue(i));
        _InnerItemCount++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrUpdate(T value)
    {
        AssertCountIsNew(_InnerItemCount + 1);
        var entry = -1;

        if (_BucketCount == 1)
        {
            int key = _KeyComparerD1.GetHashCode(value.GetColumnValue(0));
            entry = _Buckets[Basics.MapWithKey(key)][0];
            while (entry >= 0)
            {
                // A match overwrites every column at the found entry in place, so its position and
                // the count stay unchanged.
                if (_KeyComparerD1.Equals(_Entries[0][entry], value.GetColumnValue(0)))
                {
                    for (var j = 0; j < _BucketCount; j++)
                        _Entries[_BucketCount + j][entry] = value.GetColumnValue(j);
                    return;
                }
                entry = _Entries[_ColumnCount + entry][0];
            }
        }
        else
        {
            int key = _KeyComparer.GetHashCode(value);
            entry = _Buckets[Basics.MapWithKey(key)][0];
            while (entry >= 0)
            {
                if (_KeyComparer.Equals(_Entries[0][entry], value.GetKeyValue()))
                {
                    for (var j = 0; j < _BucketCount; j++)
                        _Entries[_BucketCount + j][entry] = value.GetColumnValue(j);
                    return;
                }
                entry = _Entries[_ColumnCount + entry][0];
            }
        }

        for (var i = 0; i < _BucketCount; i++)
            _Entries[_BucketCount + i].Add(value.GetColumnValue(i));
        _InnerItemCount++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddOrReAdd(T value)
    {
        AssertCountIsNew(_InnerItemCount + 1);
        var entry = -1;

        if (_BucketCount == 1)
        {
            int key = _KeyComparerD1.GetHashCode(value.GetColumnValue(0));
            entry = _Buckets[Basics.MapWithKey(key)][0];
            while (entry >= 0)
            {
                // A match appends another row and bumps the count. The matched entry stays where
                // it is.
                if (_KeyComparerD1.Equals(_Entries[0][entry], value.GetColumnValue(0)))
                {
                    for (var j = 0; j < _BucketCount; j++)
                        _Entries[_BucketCount + j].Add(value.GetColumnValue(j));
                    _InnerItemCount++;
                    return;
                }
                entry = _Entries[_ColumnCount + entry][0];
            }
        }
        else
        {
            int key = _KeyComparer.GetHashCode(value);
            entry = _Buckets[Basics.MapWithKey(key)][0];
            while (entry >= 0)
            {
                if (_KeyComparer.Equals(_Entries[0][entry], value.GetKeyValue()))
                {
                    for (var j = 0; j < _BucketCount; j++)
                        _Entries[_BucketCount + j].Add(value.GetColumnValue(j));
                    _InnerItemCount++;
                    return;
                }
                entry = _Entries[_ColumnCount + entry][0];
            }
        }

        for (var i = 0; i < _BucketCount; i++)
            _Entries[_BucketCount + i].Add(value.GetColumnValue(i));
        _InnerItemCount++;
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
    /// Each of the four range variants forwards to the single-argument AddRange.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrFail(IEnumerable<T> collection)
    {
        AddRange(collection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrSkip(IEnumerable<T> collection)
    {
        AddRange(collection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrUpdate(IEnumerable<T> collection)
    {
        AddRange(collection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddRangeOrReAdd(IEnumerable<T> collection)
    {
        AddRange(collection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryRemove(T item)
    {
        var index = IndexOf(item);
        // Returns false when IndexOf finds no entry.
        if (index < 0)
            return false;
        var value = this[index];
        for (var i = 0; i < _BucketCount; i++)
            _Entries[_BucketCount + i][index] = value.GetColumnValue(i);
        return index >= 0;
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
