namespace VelreLio.Tests.Collections;

using global::GeneralShared.Collections;

public class OrderedHashSetTests
{
    private static readonly string[] Words = { "b", "a", "c" };

    [Fact]
    public void OrderedHashSet_KeepsOrderAndFindsItemsThroughItsComparer()
    {
        // The comparer ignores case, so "A" finds the stored "a" and hands back the stored
        // spelling.
        var set = new OrderedHashSet<string>(Words, comparer: StringComparer.OrdinalIgnoreCase);

        Assert.Equal(Words, set);
        Assert.Equal("a", set.ByItem("A"));
        Assert.Equal("c", set.ByIndex(2));
        Assert.True(set.Contains("B"));
        Assert.False(set.Contains(null));
        Assert.Null(set.ByItemOrDefault("d"));
        Assert.False(set.TryByItem("d", out _));
    }

    /// <summary>
    /// From b,a,c: Skip keeps the stored "a", Update swaps in "A" at its old position, and ReAdd
    /// drops "a" and appends "A" at the end.
    /// </summary>
    public static TheoryData<ActionIfKeyExists, string> Rules => new()
    {
        { ActionIfKeyExists.Skip, "b,a,c" },
        { ActionIfKeyExists.Update, "b,A,c" },
        { ActionIfKeyExists.ReAdd, "b,c,A" },
    };

    [Theory]
    [MemberData(nameof(Rules))]
    public void OrderedHashSet_RepeatedItem_FollowsTheRuleWithoutADuplicate(ActionIfKeyExists rule, string result)
    {
        var single = new OrderedHashSet<string>(Words, comparer: StringComparer.OrdinalIgnoreCase);
        var range = new OrderedHashSet<string>(Words, comparer: StringComparer.OrdinalIgnoreCase);

        single.Add("A", rule);
        // The range path is checked on its own because it must apply the same rule as a single
        // add.
        range.AddRange(new[] { "A" }, rule);

        Assert.Equal(result, string.Join(",", single));
        Assert.Equal(result, string.Join(",", range));
    }

    [Fact]
    public void OrderedHashSet_AddOrFail_FailsOnARepeatedItem()
    {
        // The options text is expected to appear in the error message.
        var set = new OrderedHashSet<string>(Words, options: "Tags");

        Assert.Contains("Tags", Assert.Throws<ArgumentException>(() => set.AddOrFail("a")).Message);
        // "c" is already present, so the range fails even though "d" is new.
        Assert.Throws<ArgumentException>(() => set.AddRangeOrFail(new[] { "d", "c" }));
        Assert.Throws<ArgumentException>(() => set.AddRange(new[] { "b" }, ActionIfKeyExists.Fail));
    }

    [Fact]
    public void OrderedHashSet_AddRangeOrVariants_KeepTheirRule()
    {
        var set = new OrderedHashSet<string>(Words);

        set.AddRangeOrReAdd(new[] { "b", "d" });
        set.AddRangeOrSkip(new[] { "a", "e" });
        set.AddRangeOrUpdate(new[] { "c" });

        // From b,a,c: ReAdd of b,d gives a,c,b,d; Skip of a,e gives a,c,b,d,e; Update of c keeps
        // its position.
        Assert.Equal("a,c,b,d,e", string.Join(",", set));
    }

    [Fact]
    public void OrderedHashSet_TryRemove_RemovesTheItem()
    {
        var set = new OrderedHashSet<string>(Words);

        Assert.True(set.TryRemove("a"));
        Assert.False(set.TryRemove("a"));
        set.TryRemoveCollection(new[] { "b", "z" });

        Assert.Equal(new[] { "c" }, set);
        // After the removals, "c" moves from index 2 to index 0.
        Assert.Equal("c", set.ByIndex(0));
    }

    [Fact]
    public void MakeClone_HoldsTheItemsAndIsIndependent()
    {
        var set = new OrderedHashSet<string>(Words, comparer: StringComparer.OrdinalIgnoreCase);

        var clones = new IOrderedHashSetBase<string>[]
        {
            set.MakeFixedClone(),
            FixedOrderedHashSet<string>.MakeClone(set, new CollectionOptions("Fixed")),
            OrderedHashSetThreadSafe<string>.MakeClone(set, new CollectionOptions("Safe")),
            OrderedHashSet<string>.MakeClone(set),
        };
        // Changes to the source after cloning must not reach any clone.
        set.AddOrFail("d");
        set.TryRemove("b");

        Assert.All(clones, clone =>
        {
            Assert.Equal(Words, clone);
            // Each clone keeps the case-insensitive comparer.
            Assert.True(clone.Contains("A"));
        });
    }

    [Fact]
    public void OrderedHashSetThreadSafe_ConcurrentAddsLoseNothing()
    {
        var set = new OrderedHashSetThreadSafe<int>();

        // Each value from 0 to 999 is added three times across threads, so only one copy of each
        // may remain.
        Parallel.For(0, 3000, i => set.AddOrSkip(i % 1000));

        Assert.Equal(1000, set.Count);
        Assert.Equal(Enumerable.Range(0, 1000), set.Order());
    }
}
