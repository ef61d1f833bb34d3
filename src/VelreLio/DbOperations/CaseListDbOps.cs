using System.IO;
using System.Text.Json;
using System.Threading;
using GeneralDatabaseShared;
using RalneVex.Authentication;
using RalneVex.Composer;
using TelmeVik;
using VelreLio.Expressions;
using VelreLio.Factories;
using RalneVex.Utilities;
using RalneVex.Watchers;
using VelreLio.Models;
using VelreLio.Pools;
using VelreLio.Properties;
using VelreLio.Resolver;
using VelreLio.States;

namespace VelreLio.DbOperations;

/// <summary>
/// The main window's database set-up and case list: the data folder's database and each case's
/// database are opened through the shared pool with their schema installed, and the cases are read
/// from the Cases table.
/// </summary>
internal static class CaseListDbOps
{
    /// <summary>
    /// The folder under the data folder, and the key of the data folder's own database; a case's
    /// database has the case id as its key.
    /// </summary>
    internal const string DataDirectory = "CasePack View Data Directory";

    /// <summary>
    /// Brings the database file up to the newest version script. The installer's own connection
    /// is closed again; the pool's connection stays the one in use.
    /// </summary>
    internal static void InstallSchema(string fullDatabasePath)
    {
        using var connection = VersionedDatabaseInstaller<InternalPrimitiveTypeE>.Setup(fullDatabasePath, InternalPrimitiveTypeE.DbVersion, true,
            new IDatabaseVersionScript[] { new StatusTaskProperty(), new ProxyMappingPool() }, CancellationToken.None).InfoAndLock.DbConn;
    }

    internal static DbConnInfoAndLock Open(string key)
    {
        var db = StaticConnInfoAndLockPool.Get(key, DataDirectory);
        InstallSchema(db.Info.DbFile);
        return db;
    }

    /// <summary>
    /// The cases not archived, oldest first.
    /// </summary>
    internal static IReadOnlyList<MessageSpecificationResolver> ReadCases(IDbReadOps db)
        => db.Query(new DbSqlText("SELECT Id, Uuid, Info, CreationActionId, ArchivedActionId FROM Cases WHERE ArchivedActionId IS NULL ORDER BY Id"))
            .Select(static x => new DbRow(x))
            .Select(static row => new MessageSpecificationResolver
            {
                Id = row.AsInt64("Id"),
                Uuid = row.AsGuid("Uuid"),
                Info = row.AsStringOrNull("Info") is { } info ? StrategyAlgoState.FromJson(JsonDocument.Parse(info).RootElement) : new([]),
                CreationActionId = row.AsInt64("CreationActionId"),
                ArchivedActionId = row.AsInt64N("ArchivedActionId"),
            })
            .ToList();

    /// <summary>
    /// A case's name is the Name detail of its latest CreateCase or RenameCase action; null when it
    /// has none.
    /// </summary>
    internal static string? ReadCaseName(IDbReadOps db, Guid uuid)
        => db.QueryFirstOrDefault<string?>(new DbSqlText(
            "SELECT d.Info FROM ActionDetails d JOIN Actions a ON a.Id = d.ActionId JOIN Cases c ON c.Id = a.CaseId " +
            "WHERE c.Uuid = @Uuid AND a.ActionType IN (@Create, @Rename) AND d.FieldType = @Name ORDER BY a.Id DESC LIMIT 1",
            new { Uuid = uuid.ToString(), Create = (int)ActionTypeId.CreateCase, Rename = (int)ActionTypeId.RenameCase, Name = (int)ActionFieldType.Name }));

    /// <summary>
    /// Writes a new case: its CreateCase action with the Name detail and its Cases row, with ids
    /// from the global sequences. Gives the case's id.
    /// </summary>
    internal static long InsertCase(IDbWriteOps tran, DbGlobalSequences ids, string name, string? info, string now)
    {
        var caseId = ids.GetNextId(DbGlobalSequenceTable.Cases);
        var createId = ids.GetNextId(DbGlobalSequenceTable.Actions);
        tran.Execute(new DbSqlText("INSERT INTO Actions (Id, CaseId, ActionType, \"When\") VALUES (@createId, @caseId, @type, @now)",
            new { createId, caseId, type = (int)ActionTypeId.CreateCase, now }));
        tran.Execute(new DbSqlText("INSERT INTO ActionDetails (Id, ActionId, FieldType, Info) VALUES (@detailId, @createId, @field, @name)",
            new { detailId = ids.GetNextId(DbGlobalSequenceTable.ActionDetails), createId, field = (int)ActionFieldType.Name, name }));
        tran.Execute(new DbSqlText("INSERT INTO Cases (Id, Uuid, Info, CreationActionId) VALUES (@caseId, @uuid, @info, @createId)",
            new { caseId, uuid = Guid.NewGuid().ToString(), info, createId }));
        return caseId;
    }

    /// <summary>
    /// The main window's new case; a blank name is refused.
    /// </summary>
    internal static long CreateCase(DbConnInfoAndLock programDb, DbGlobalSequences ids, string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException("A case needs a name.");
        using var tran = DbWriteTranOps.FirstLevelTran(programDb);
        var caseId = InsertCase(tran, ids, name, null, DateTimeOffset.UtcNow.ToString("O"));
        tran.Complete();
        return caseId;
    }

    /// <summary>
    /// The case as the windows take it; the embedded case packs are counted in the case's own
    /// database.
    /// </summary>
    internal static CaseModel ReadCaseModel(IDbReadOps db, MessageSpecificationResolver resolver, IDbReadOps caseDb)
        => new()
        {
            CaseId = resolver.Id,
            CaseCustomer = ReadCaseName(db, resolver.Uuid)!,
            EmbeddedCasePakCount = caseDb.QuerySingle<int>(new DbSqlText("SELECT COUNT(*) FROM ImportedCasePacks")),
        };

    /// <summary>
    /// The customer configuration file in the data folder.
    /// </summary>
    internal const string CustomerConfigFile = "customer.json";

    /// <summary>
    /// The customer configuration: on Windows, from the file that the run mode's registry value D
    /// names when it is set; otherwise from the data folder's config file; without one, the run
    /// mode's backup info.
    /// </summary>
    internal static DcCustomerBasicInfo? ReadCustomerInfo(AppRuntimeModeInfo mode)
    {
        var file = Path.Combine(AppSpecificGlobal.WRITE_PATH, CustomerConfigFile);
        var debugCfgFile = OperatingSystem.IsWindows() ? DcClientRegistryValues.FromRegistry(mode).DebugCfgFile : null;
        return DcCustomerRetrieval.FromDebugCfgFile(!string.IsNullOrWhiteSpace(debugCfgFile) ? debugCfgFile : File.Exists(file) ? file : null, mode);
    }

    /// <summary>
    /// Marks the case's files deleted under one RemoveFiles action; a folder takes everything below it.
    /// </summary>
    internal static void DeleteFiles(WatcherAttrComp caseComp, IEnumerable<ImportedFileModel> files)
    {
        var pool = ProccesorMappingPool.Instance;
        var action = pool.ParserRule.CreateAction(pool.NoWriteOps, ActionTypeId.RemoveFiles, null, caseComp.CaseId);
        var caseFiles = new CaseFileImporter(caseComp.CaseDb(), caseComp.CaseId).Files();
        var ids = files.Select(static x => x.Id).ToHashSet();
        var folders = caseFiles.Where(x => x.FileSize == null && ids.Contains(x.Id)).Select(static x => x.RelativePath + "\\").ToList();
        foreach (var file in caseFiles.Where(x => ids.Contains(x.Id) || folders.Any(f => x.RelativePath.StartsWith(f, StringComparison.Ordinal))))
            ResolverModelExpression.DeleteFile(caseComp.WriteMapping(), ResolverModelExpression.ReadFile(caseComp.WriteMapping(), file.Id, InvocationModel.Existing), action.Id);
    }

    /// <summary>
    /// Gives the case's files the priority.
    /// </summary>
    internal static void ChangePriority(WatcherAttrComp caseComp, IEnumerable<ImportedFileModel> files, string priority)
    {
        foreach (var file in files)
        {
            var model = ResolverModelExpression.ReadFile(caseComp.WriteMapping(), file.Id, InvocationModel.Existing);
            model.Priority = priority;
            ResolverModelExpression.Update(caseComp.WriteMapping(), model, new[] { ThreadAccess.Priority }, UserLoginOptionType.None);
        }
    }
}
