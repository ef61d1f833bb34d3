using System.Collections;
using System.Text.RegularExpressions;
using Dapper;

namespace GeneralDatabaseShared;

/// <summary>
/// A value bound to a named SQL parameter.
/// </summary>
public readonly record struct DbPairValue(object? Value)
{
    public static implicit operator DbPairValue(string? value) => new(value);
    public static implicit operator DbPairValue(long value) => new(value);
    public static implicit operator DbPairValue(int value) => new(value);
}

/// <summary>
/// A column name and its value. One pair is also a pair list of one.
/// </summary>
public class DbPair : IDbPairList
{
    public string Name { get; }

    public DbPairValue Value { get; }

    public DbPair(string name, DbPairValue value)
    {
        Name = name;
        Value = value;
    }

    public static DbPair Pair(string name, DbPairValue value) => new(name, value);

    /// <summary>
    /// The name is a plain identifier, so it can stand as a column and as a parameter name.
    /// </summary>
    public bool HasProperColumns => ProperColumnsPairList.IsProperColumn(Name);

    public int Count => 1;

    public DbPair this[int index] => index == 0 ? this : throw new ArgumentOutOfRangeException(nameof(index));

    public IEnumerator<DbPair> GetEnumerator()
    {
        yield return this;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// A pair list whose names have been checked to be plain identifiers.
/// </summary>
public class ProperColumnsPairList : IDbPairList
{
    private static readonly Regex _ProperColumn = new(@"^[A-Za-z_][A-Za-z0-9_]*$");
    private readonly IReadOnlyList<DbPair> m_pairs;

    private ProperColumnsPairList(IReadOnlyList<DbPair> pairs) => m_pairs = pairs;

    internal static bool IsProperColumn(string name) => _ProperColumn.IsMatch(name);

    /// <summary>
    /// Null gives an empty list; a name that is not a plain identifier throws ArgumentException.
    /// </summary>
    public static ProperColumnsPairList Create(IDbPairList? pairs) =>
        pairs as ProperColumnsPairList ?? Create(pairs?.ToArray() ?? Array.Empty<DbPair>());

    public static ProperColumnsPairList Create(params DbPair[] pairs)
    {
        var bad = pairs.FirstOrDefault(x => !IsProperColumn(x.Name));
        if (bad != null)
            throw new ArgumentException($"Not a proper column name: {bad.Name}", nameof(pairs));
        return new ProperColumnsPairList(pairs);
    }

    public bool HasProperColumns => true;

    public int Count => m_pairs.Count;

    public DbPair this[int index] => m_pairs[index];

    public IEnumerator<DbPair> GetEnumerator() => m_pairs.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// The pairs as driver parameters named by prefix and column name.
    /// </summary>
    internal DynamicParameters ToDriverArgs(string prefix = "", DynamicParameters? args = null)
    {
        args ??= new DynamicParameters();
        foreach (var pair in m_pairs)
            args.Add(prefix + pair.Name, pair.Value.Value);
        return args;
    }
}
