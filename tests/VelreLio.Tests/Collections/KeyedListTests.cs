namespace VelreLio.Tests.Collections;

using global::GeneralShared.Collections;

/// <summary>
/// Tests of FixedKeyedList, KeyedList and KeyedListThreadSafe: order, lookup through the comparer,
/// the rules for a repeated key, and clones.
/// </summary>
public class KeyedListTests
{
    private sealed record Item(string Name, int Value);

    private static readonly Item[] Items = { new("b", 1), new("a", 2), new("c", 3) };

    [Fact]
    public void FixedKeyedList_KeepsOrderAndFindsByKeyThroughItsComparer()
    {
        var list = new FixedKeyedList<string, Item>(x => x.Name, Items, ActionIfKeyExists.Fail, StringComparer.OrdinalIgnoreCase, null);

        Assert.Equal(new[] { "b", "a", "c" }, list.GetKeys());
        Assert.Equal(Items, list);
        // The comparer ignores case, so A finds a, and ByItem and Contains look up by the item's
        // key: Item("B", 9) counts as contained.
        Assert.Same(Items[1], list["A"]);
        Assert.Same(Items[2], list.ByItem(new Item("C", 0)));
        Assert.True(list.Contains(new Item("B", 9)));
        Assert.Null(list.ByKeyOrDefault("d"));
        Assert.False(list.TryByKey("d", out _));
        Assert.Throws<KeyNotFoundException>(() => list["d"]);
    }

    [Fact]
    public void FixedKeyedList_FromItemsAndRetriever_FailsOnARepeatedKeyNamingTheList()
    {
        // A repeated key under the Fail rule throws, and the message names both the list and the
        // key.
        var ex = Assert.Throws<ArgumentException>(() =>
            new FixedKeyedList<string, Item>(x => x.Name, new[] { new Item("a", 1), new Item("a", 2) }, ActionIfKeyExists.Fail, null, new CollectionOptions("Hashes", true)));

        Assert.Contains("Hashes", ex.Message);
        Assert.Contains(" a ", ex.Message);
    }

    /// <summary>
    /// Skip keeps a=2; Update sets 20 in place; ReAdd sets 20 and moves a to the end.
    /// </summary>
    public static TheoryData<ActionIfKeyExists, ListAddResult, string, int> Rules => new()
    {
        { ActionIfKeyExists.Skip, ListAddResult.Skipped, "b,a,c", 2 },
        { ActionIfKeyExists.Update, ListAddResult.Updated, "b,a,c", 20 },
        { ActionIfKeyExists.ReAdd, ListAddResult.ReAdded, "b,c,a", 20 },
    };

    [Theory]
    [MemberData(nameof(Rules))]
    public void KeyedList_RepeatedKey_FollowsTheRuleAndReportsIt(ActionIfKeyExists rule, ListAddResult expected, string order, int value)
    {
        var list = new KeyedList<string, Item>(x => x.Name, Items);

        Assert.Equal(expected, list.Add(new Item("a", 20), rule));

        Assert.Equal(order, string.Join(",", list.GetKeys()));
        Assert.Equal(value, list["a"].Value);
        // The count stays 3 under every rule.
        Assert.Equal(3, list.Count);
        Assert.Equal(ListAddResult.Added, list.Add(new Item("d", 4), rule));
    }

    [Fact]
    public void KeyedList_AddOrFailAndRanges_FollowTheirRule()
    {
        var list = new KeyedList<string, Item>(x => x.Name, Items, options: "Priorities");

        var ex = Assert.Throws<ArgumentException>(() => list.AddOrFail(new Item("a", 5)));
        Assert.Contains("Priorities", ex.Message);
        // Options made from a name alone give a message without the key.
        Assert.DoesNotContain(" a ", ex.Message);
        // d is added before c fails and stays: b1,a2,c3,d4. ReAdd then moves b to the end with 7,
        // Skip leaves a2, and Update makes c9.
        Assert.Throws<ArgumentException>(() => list.AddRangeOrFail(new[] { new Item("d", 4), new Item("c", 5) }));

        list.AddRangeOrReAdd(new[] { new Item("b", 7) });
        list.AddRangeOrSkip(new[] { new Item("a", 8) });
        list.AddRangeOrUpdate(new[] { new Item("c", 9) });

        Assert.Equal("a2,c9,d4,b7", string.Join(",", list.Select(x => x.Name + x.Value)));
    }

    [Fact]
    public void KeyedList_Removes_ByKeyThroughTheComparerAndByEqualItemOnly()
    {
        var list = new KeyedList<string, Item>(x => x.Name, Items, comparer: StringComparer.OrdinalIgnoreCase);

        Assert.True(list.TryRemoveByKey("B"));
        Assert.False(list.TryRemoveByKey("B"));
        // Removing by item needs an equal record, not only an equal key.
        Assert.False(list.TryRemoveByItem(new Item("a", 99)));
        Assert.True(list.TryRemoveByItem(new Item("a", 2)));
        Assert.Equal(new[] { Items[2] }, list);
        // The removals shift c to index 0.
        Assert.Equal(0, list.GetBackingDictionary().GetIndexOfKey("c"));

        list.TryRemoveCollectionByKey(new[] { "C" });
        Assert.Equal(0, list.Count);
    }

    [Fact]
    public void KeyedList_ByKeyOrAdd_CreatesOnlyOnAMiss()
    {
        var list = new KeyedList<string, Item>(x => x.Name, Items);
        var calls = 0;

        // The factory runs only for the missing key e, and the new item goes at the end.
        Assert.Same(Items[0], list.ByKeyOrAdd("b", () => { calls++; return new Item("b", 0); }));
        Assert.Equal(5, list.ByKeyOrAdd("e", () => { calls++; return new Item("e", 5); }).Value);

        Assert.Equal(1, calls);
        Assert.Equal("e", list.GetKeys()[^1]);
    }

    [Fact]
    public void MakeClone_IsEqualAndIndependentAndKeepsTheComparer()
    {
        var list = new KeyedList<string, Item>(x => x.Name, Items, comparer: StringComparer.OrdinalIgnoreCase);

        // Clones taken before the list changes keep the old items and the case-ignoring comparer.
        var fixedClone = list.MakeFixedClone();
        var safeClone = KeyedListThreadSafe<string, Item>.MakeClone(list);
        list.AddOrUpdate(new Item("a", 50));
        list.TryRemoveByKey("b");

        foreach (var clone in new IKeyedListBase<string, Item>[] { fixedClone, safeClone })
        {
            Assert.Equal(Items, clone);
            Assert.Same(Items[1], clone.ByKey("A"));
        }
    }

    [Fact]
    public void KeyedListBase_SelectAndWhere_WorkThroughTheInterface()
    {
        IKeyedListBase<string, Item> list = new FixedKeyedList<string, Item>(Items, x => x.Name);

        Assert.Equal(new[] { 1, 2, 3 }, list.Select(x => x.Value));
        Assert.Equal(new[] { Items[1], Items[2] }, list.Where(x => x.Value > 1));
    }

    [Fact]
    public void KeyedListThreadSafe_ConcurrentAddsAndLockedActionsLoseNothing()
    {
        var list = new KeyedListThreadSafe<int, Item>(x => x.Value);

        // 1000 keys from i % 1000, each met twice with the second skipped, and 100 from 5000 + i %
        // 100, giving 1100. The AddOrFail would throw if the check and the add could interleave.
        Parallel.For(0, 2000, i =>
        {
            list.AddOrSkip(new Item("n", i % 1000));
            // The check and the add run as one step under the list's lock.
            list.LockedAction(() =>
            {
                if (!list.ContainsKey(5000 + i % 100))
                    list.AddOrFail(new Item("x", 5000 + i % 100));
            });
        });

        Assert.Equal(1100, list.Count);
        Assert.Equal(1100, list.LockedFunc(() => list.GetKeys().Distinct().Count()));
    }

    [Fact]
    public void Extensions_BuildFixedKeyedLists()
    {
        var byName = Items.ToFixedKeyedList(x => x.Name);
        // Each object is turned into an Item and then keyed by Value.
        var byValue = new object[] { "1", "2" }.TransformToFixedKeyedList(x => new Item("n", int.Parse((string)x)), x => x.Value);

        Assert.Same(Items[2], byName["c"]);
        Assert.Equal(new[] { 1, 2 }, byValue.Keys);
        Assert.Equal(new[] { "b", "a", "c" }, byName.Items.Select(x => x.Key));
    }
}
