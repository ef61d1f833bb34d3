using GeneralDatabaseShared;
using Microsoft.Data.Sqlite;
using VelreLio.DbOperations;
using VelreLio.Models;

namespace VelreLio.Tests.Start;

/// <summary>
/// The main window's database set-up and case list, on a fresh SQLite file under the temp folder.
/// </summary>
public class CaseListTests : IDisposable
{
    private readonly string m_file = Path.Combine(Path.GetTempPath(), $"velrelio-start-{Guid.NewGuid():N}.db");
    private readonly DbConnInfoAndLock m_db;

    public CaseListTests()
    {
        CaseListDbOps.InstallSchema(m_file);
        // This connection is pooled, which is why Dispose clears the pools.
        m_db = new DbConnInfoAndLock(new DbConnInfo(m_file, $"Data Source={m_file}", true), CancellationToken.None);
    }

    public void Dispose()
    {
        m_db.DbConn.Dispose();
        // A pooled connection keeps the file open, and then File.Delete fails.
        SqliteConnection.ClearAllPools();
        File.Delete(m_file);
    }

    private void Execute(string sql, object param)
    {
        using var tran = DbWriteTranOps.FirstLevelTran(m_db);
        tran.Execute(new DbSqlText(sql, param));
        tran.Complete();
    }

    /// <summary>
    /// The first name's action becomes CreationActionId; with no names it is 0.
    /// </summary>
    private void AddCase(long id, Guid uuid, string? info, long? archivedActionId, params (long ActionId, ActionTypeId Type, string Name)[] names)
    {
        Execute("INSERT INTO Cases (Id, Uuid, Info, CreationActionId, ArchivedActionId) VALUES (@Id, @Uuid, @Info, @Action, @Archived)",
            new { Id = id, Uuid = uuid.ToString(), Info = info, Action = names.Length > 0 ? names[0].ActionId : 0, Archived = archivedActionId });
        foreach (var (actionId, type, name) in names)
        {
            // "When" is quoted because WHEN is an SQL keyword.
            Execute("INSERT INTO Actions (Id, CaseId, ActionType, \"When\") VALUES (@Id, @CaseId, @Type, @When)",
                new { Id = actionId, CaseId = id, Type = (int)type, When = DateTimeOffset.UtcNow.ToString("O") });
            Execute("INSERT INTO ActionDetails (ActionId, FieldType, Info) VALUES (@ActionId, @FieldType, @Info)",
                new { ActionId = actionId, FieldType = (int)ActionFieldType.Name, Info = name });
        }
    }

    [Fact]
    public void Schema_IsInstalledOnceWithEveryTable()
    {
        // A second start finds version 1.1 installed and runs no script again.
        CaseListDbOps.InstallSchema(m_file);

        using var reader = m_db.GetReader();
        var tables = reader.Query<string>("SELECT name FROM sqlite_master WHERE type = 'table'");
        // Order() sorts the names, since sqlite_master gives no fixed order.
        Assert.Equal(new[] { "ActionDetails", "Actions", "AssetPipelines", "CaseFiles", "Cases", "FileHashes", "ImportedCasePacks", "InternalSettings", "ManagerTable" }, tables.Order());
        Assert.Equal("1.1.0.0", reader.QuerySingle<string>("SELECT Value FROM InternalSettings WHERE Name = 'DbVersion'"));
    }

    [Fact]
    public void CaseList_ListsTheCasesNotArchivedWithTheirLatestName()
    {
        var listed = Guid.NewGuid();
        // The rename comes after the creation, so "Burglary 2" is the latest name.
        AddCase(1, listed, "[]", null, (10, ActionTypeId.CreateCase, "Burglary"), (11, ActionTypeId.RenameCase, "Burglary 2"));
        // Case 2 has an archive action, so it must not be listed.
        AddCase(2, Guid.NewGuid(), null, 12, (13, ActionTypeId.CreateCase, "Old"));
        // Two pack rows tie to action 11 of case 1, and both are counted: EmbeddedCasePakCount is
        // 2.
        Execute("INSERT INTO ImportedCasePacks (Uuid, ImportedActionId) VALUES (@Uuid, 11), (@Uuid, 11)", new { Uuid = Guid.NewGuid().ToString() });

        using var reader = m_db.GetReader();
        var cases = CaseListDbOps.ReadCases(reader);

        var resolver = Assert.Single(cases);
        Assert.Equal((1L, listed, 10L), (resolver.Id, resolver.Uuid, resolver.CreationActionId));
        // Info "[]" gives no tags.
        Assert.Empty(resolver.Info.Tags());
        var model = CaseListDbOps.ReadCaseModel(reader, resolver, reader);
        Assert.Equal((1L, "Burglary 2", 2), (model.CaseId, model.CaseCustomer, model.EmbeddedCasePakCount));
        // An unknown Uuid gives null instead of throwing.
        Assert.Null(CaseListDbOps.ReadCaseName(reader, Guid.NewGuid()));
    }
}
