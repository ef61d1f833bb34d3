/*
 * Bundles an SQL statement with its optional parameter object and converts that object into the
 * form the database driver takes. Plain strings convert implicitly to an instance with no
 * parameters.
 */
namespace GeneralDatabaseShared;

using System.Runtime.CompilerServices;
using JetBrains.Annotations;

[PublicAPI]
public class DbSqlText
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _SqlText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [SuppressMessage(@"ReSharper", @"PropertyCanBeMadeInitOnly.Local")]
    private readonly object? _SqlParams;

    public string SqlText
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure] get => _SqlText;
    }

    public object? SqlParams
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure] get => _SqlParams;
    }

    /// <summary>
    /// The parameters as the driver takes them: a pair list becomes named parameters, anything
    /// else goes to Dapper as is.
    /// </summary>
    public object? SqlArgsForDbDriver
    {
        // The result is not cached, so each read builds the driver arguments from the pair list
        // again.
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure] get => _SqlParams is IDbPairList pairs ? ProperColumnsPairList.Create(pairs).ToDriverArgs() : _SqlParams;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DbSqlText(string sqlText, object? sqlParams = null)
    {
        _SqlParams = sqlParams;
        _SqlText = sqlText;
    }

    /// <summary>
    /// Lets a string be passed where a DbSqlText is expected; the result carries null parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public static implicit operator DbSqlText(string sqlText) => new(sqlText);

    /// <summary>
    /// Returns only the SQL text; the parameters are left out.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public override string ToString() => _SqlText;
}
