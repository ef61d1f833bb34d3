namespace VelreLio.Tests.Collections;

using global::GeneralShared.Collections;

public class OrderedDictionaryTests
{
    private static KeyValuePair<string, int> P(string key, int value) => new(key, value);

    private static readonly KeyValuePair<string, int>[] Pairs = { P("b", 1), P("a", 2), P("c", 3) };

    private static string Show(IEnumerable<KeyValuePair<string, int>> pairs) => string.Join(",", pairs.Select(x => x.Key + x.Value));

    /// <summary>
    /// Skip keeps a2; Update sets 9 in place; ReAdd sets 9 and moves a to the end.
    /// </summary>
    public static TheoryData<ActionIfKeyExists, ListAddResult, string> Rules => new()
    {
        { ActionIfKeyExists.Skip, ListAddResult.Skipped, "b1,a2,c3" },
        { ActionIfKeyExists.Update, ListAddResult.Updated, "b1,a9,c3" },
        { ActionIfKeyExists.ReAdd, ListAddResult.ReAdded, "b1,c3,a9" },
    };

    [Theory]
    [MemberData(nameof(Rules))]
    public void OrderedDictionary_RepeatedKey_FollowsTheRuleAndReportsIt(ActionIfKeyExists rule, ListAddResult expected, string result)
    {
        var dict = new OrderedDictionary<string, int>(Pairs, ActionIfKeyExists.Fail);

        Assert.Equal(expected, dict.Add("a", 9, rule));

        Assert.Equal(result, Show(dict));
        // The key map follows the pairs, so every key is found at its new place.
        Assert.All(dict.Keys, key => Assert.Equal(key, dict.GetPairByIndex(dict.GetIndexOfKey(key)).Key));
    }

    [Fact]
    public void OrderedDictionary_Fail_ThrowsAndLeavesThePairs()
    {
        var dict = new OrderedDictionary<string, int>(Pairs, ActionIfKeyExists.Fail, null, new CollectionOptions("Extensions", true));

        // A failed add leaves the pairs as they were, and the message holds the name and the key.
        var ex = Assert.Throws<ArgumentException>(() => dict.AddOrFail(P("c", 7)));

        Assert.Contains("Extensions", ex.Message);
        Assert.Contains(" c ", ex.Message);
        Assert.Equal("b1,a2,c3", Show(dict));
        // Built from pairs with a repeated key, it throws.
        Assert.Throws<ArgumentException>(() => new FixedOrderedDictionary<string, int>(new[] { P("x", 1), P("x", 2) }));
    }

    [Fact]
    public void OrderedDictionary_FindsByKeyThroughItsComparer_EvenADefaultPair()
    {
        var dict = new OrderedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        dict.AddRangeOrFail(Pairs);
        // A pair whose key and value are both the default must still count as found, not as
        // missing.
        var zeros = new OrderedDictionary<int, int>(new[] { new KeyValuePair<int, int>(0, 0) }, ActionIfKeyExists.Fail);

        Assert.True(dict.ContainsKey("A"));
        Assert.Equal(3, dict.ByKey("C"));
        Assert.Equal(1, dict.GetIndexOfKeyOrDefault("A"));
        Assert.Null(dict.GetIndexOfKeyOrDefault("d"));
        Assert.Equal(-1, dict.ByKeyOrFallback("d", -1));
        Assert.Throws<KeyNotFoundException>(() => dict.GetPairByKey("d"));
        // Index 3 is one past the end.
        Assert.Throws<IndexOutOfRangeException>(() => dict.GetPairByIndex(3));
        Assert.True(zeros.TryGetPairByKey(0, out var pair));
        Assert.Equal(0, pair!.Value.Value);
        Assert.Equal(new KeyValuePair<int, int>(0, 0), zeros.GetPairByKeyOrNull(0));
    }

    [Fact]
    public void OrderedDictionary_RemoveAndClear_KeepTheKeyMapInStep()
    {
        var dict = new OrderedDictionary<string, int>(Pairs, ActionIfKeyExists.Fail);

        Assert.True(dict.TryRemoveByKey("b"));
        Assert.False(dict.TryRemoveByKey("b"));
        // Removing b shifts c from 2 to 1.
        Assert.Equal(1, dict.GetIndexOfKey("c"));
        dict.AddOrFail("b", 4);
        Assert.Equal("a2,c3,b4", Show(dict));

        // Keys that are missing, such as z, are passed over.
        dict.TryRemoveCollectionByKey(new[] { "a", "z" });
        Assert.Equal(new[] { "c", "b" }, dict.Keys);

        dict.Clear();
        Assert.Equal(0, dict.Count);
        Assert.False(dict.ContainsKey("c"));
    }

    [Fact]
    public void MakeClone_IsEqualAndIndependentAndKeepsTheComparer()
    {
        var dict = new OrderedDictionary<string, int>(Pairs, ActionIfKeyExists.Fail, StringComparer.OrdinalIgnoreCase);

        var clones = new IOrderedDictionaryBase<string, int>[]
        {
            dict.MakeFixedClone(),
            OrderedDictionary<string, int>.MakeClone(dict),
            FixedOrderedDictionary<string, int>.MakeClone(dict),
            OrderedDictionaryThreadSafe<string, int>.MakeClone(dict),
        };
        // Changes made after cloning must not reach any of the clones.
        dict.AddOrUpdate("a", 20);
        dict.AddOrFail("d", 4);

        Assert.All(clones, clone =>
        {
            Assert.Equal("b1,a2,c3", Show(clone));
            Assert.Equal(2, clone.ByKey("A"));
        });
    }

    [Fact]
    public void FixedOrderedDictionary_WithSelectors_AsksOnDuplicate()
    {
        var seen = new List<string>();

        // Values are multiplied by ten. On a key repeated under the comparer, the callback gets
        // the new key and the stored value and returns what is kept: id with stored 10 keeps 11
        // under Id.
        var dict = new FixedOrderedDictionary<string, int>(new[] { P("Id", 1), P("name", 2), P("id", 3) }, StringComparer.OrdinalIgnoreCase,
            x => x.Key, x => x.Value * 10, (key, stored) => { seen.Add(key + stored); return stored + 1; });

        Assert.Equal("Id11,name20", Show(dict));
        Assert.Equal(new[] { "id10" }, seen);
    }

    [Fact]
    public void OrderedDictionaryThreadSafe_ConcurrentAddsAndLockedFuncsLoseNothing()
    {
        // 500 keys from i % 500, plus 50 counters 1000 to 1049. Each counter is raised 40 times
        // under the lock, 2000 in all, and a missing key reads as 0.
        var dict = new OrderedDictionaryThreadSafe<int, int>(null);

        Parallel.For(0, 2000, i =>
        {
            dict.AddOrUpdate(i % 500, i);
            dict.LockedAction(() => dict.Add(1000 + i % 50, dict.ByKeyOrDefault(1000 + i % 50) + 1, ActionIfKeyExists.Update));
        });

        Assert.Equal(550, dict.Count);
        Assert.Equal(2000, dict.LockedFunc(() => Enumerable.Range(1000, 50).Sum(dict.ByKey)));
        Assert.Equal(Enumerable.Range(0, 500), dict.Keys.Where(x => x < 1000).Order());
    }

    [Fact]
    public void ToFixedOrderedDictionary_GroupsByKeyInOrder()
    {
        var words = new[] { "bb", "a", "cc", "b" };

        // Groups follow the order each length first appears: 2, then 1.
        var byLength = words.ToFixedOrderedDictionary(x => x.Length);
        // Every listed key gets a group, empty when no pair matches it, as 5 does.
        var byKeys = new[] { 2, 5 }.ToFixedOrderedDictionary(new[] { new KeyValuePair<int, string>(2, "x"), new KeyValuePair<int, string>(1, "y") });

        Assert.Equal(new[] { 2, 1 }, byLength.Keys);
        Assert.Equal(new[] { "bb", "cc" }, byLength.ByKey(2));
        Assert.Equal(new[] { "x" }, byKeys.ByKey(2));
        Assert.Empty(byKeys.ByKey(5));
    }
}
