using GeneralDatabaseShared;
using OrchestrateDataCentral.Constants;
using VelreLio.Models;

namespace ComponentsLocal.Extensions;

internal static class GeneralDatabaseQueryAssist
{
    /// <summary>
    /// "UPDATE table SET A = @A, B = @B WHERE key = @key": the values are bound by name.
    /// </summary>
    internal static string CreateUpdateQry(string table, string keyColumn, IEnumerable<ThemeType> fields)
        => $"UPDATE {table} SET {string.Join(", ", fields.Select(static x => $"{x} = @{x}"))} WHERE {keyColumn} = @{keyColumn}";
}

/// <summary>
/// Writing a ManagerTable row and journalling the change.
/// </summary>
internal static class AssetPipelineDbExtensions
{
    /// <summary>
    /// The journal message for the change: the row, the fields set with their new values, and the
    /// statements that go with it.
    /// </summary>
    internal static string LogModelChanges(this IDbWriteOps tran, AssetPipelineDbModel model, IEnumerable<ThemeType> fields, DateTimeOffset now, IEnumerable<(RefDatabaseTypes Type, string Sql, DbSqlText Statement)> statements)
    {
        var values = ToArgs(model);
        string changes = string.Join(", ", fields.Select(x => $"{x} = {values[x.ToString()] ?? "NULL"}"));
        return $"{now:O} ManagerTable {model.Id}: {changes}; " + string.Join("; ", statements.Select(static x => $"{x.Type}: {x.Sql}; {x.Statement}"));
    }

    /// <summary>
    /// Runs the update with the model's values, then then, in one write transaction joined to tran.
    /// </summary>
    internal static void UpdateModel(this IDbWriteOps tran, string qry, AssetPipelineDbModel model, Action<IDbWriteTranOps> then)
    {
        using IDbWriteTranOps wtran = tran.AddWriteTran();
        wtran.Execute(new DbSqlText(qry, ToArgs(model)));
        then(wtran);
        wtran.Complete();
    }

    /// <summary>
    /// Writes a journal message to the trace listeners.
    /// </summary>
    internal static void Write(this IDbWriteOps tran, string msg) => Trace.WriteLine(msg);

    private static Dictionary<string, object?> ToArgs(AssetPipelineDbModel model) => new()
    {
        ["Id"] = model.Id,
        [nameof(ThemeType.Reference)] = model.Reference,
        [nameof(ThemeType.Description)] = model.Description,
        [nameof(ThemeType.GLCode)] = model.GLCode,
        [nameof(ThemeType.CasePakRuleSet)] = model.RuleSet,
        [nameof(ThemeType.Stage)] = model.Stage?.ToString(),
        [nameof(ThemeType.LastHandled)] = model.LastHandled,
        [nameof(ThemeType.AmountOfAssetsAllocated)] = model.AmountOfAssets,
    };
}
