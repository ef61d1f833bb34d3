using System.Text.Json;
using GeneralDatabaseShared;
using Microsoft.Data.Sqlite;
using OrchestrateDataCentral.Exceptions;
using RalneVex.Watchers;
using TelmeVik;
using TelmeVik.CasePackUtilities;
using VelreLio.DbOperations;
using VelreLio.Exporters;
using VelreLio.Models;
using VelreLio.States;

namespace VelreLio.Tests.CasePackWindows;

/// <summary>
/// A case packed by CasePackCreator and imported by Printer, as the case pack windows run them, on
/// databases and files under a temporary folder.
/// </summary>
public class CasePackImportTests : IDisposable
{
    private const string Password = "pack password";
    private const string Notes = """[{"Name":"Priority","Value":"High"}]""";
    private static readonly DcCustomerBasicInfo Customer = DcCustomerBasicInfo.FromConfigFile(JsonDocument.Parse(
        """{"Name":"HPD","ShareName":"Harbour Police","Uuid":"6f1c1a52-4c1e-4a53-9d7e-2b0f3a9c8e11","Cfg":{}}""").RootElement);

    /// <summary>
    /// A new folder for each test instance, removed in Dispose along with every database in it.
    /// </summary>
    private readonly string m_Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"velrelio-cpak-{Guid.NewGuid():N}")).FullName;
    /// <summary>
    /// One database per case id, opened on first use and kept so that Dispose can close it.
    /// </summary>
    private readonly Dictionary<long, DbConnInfoAndLock> m_CaseDbs = new();
    private readonly DbConnInfoAndLock m_ProgramDb;
    private readonly string[] m_Files;

    public CasePackImportTests()
    {
        m_ProgramDb = Open("program");
        // Case 1, "Burglary", with three files and a deleted one in the folders \case and \case\sub, and a pack imported before.
        Execute(m_ProgramDb, "INSERT INTO Cases (Id, Uuid, Info, CreationActionId) VALUES (1, @Uuid, @Notes, 10)", new { Uuid = Guid.NewGuid().ToString(), Notes });
        Execute(m_ProgramDb, "INSERT INTO Actions (Id, CaseId, ActionType, \"When\") VALUES (10, 1, @Type, '2024-01-01')", new { Type = (int)ActionTypeId.CreateCase });
        Execute(m_ProgramDb, "INSERT INTO ActionDetails (Id, ActionId, FieldType, Info) VALUES (20, 10, @Field, 'Burglary')", new { Field = (int)ActionFieldType.Name });

        // The third file sits in sub, and the fourth is marked deleted below and so must not reach
        // the pack.
        m_Files = [WriteFile("photo.jpg", 70_001), WriteFile("notes.txt", 3), WriteFile(Path.Combine("sub", "photo.jpg"), 5_000), WriteFile("gone.bin", 10)];
        var caseDb = CaseDb(1);
        // Ids 1 to 4 follow m_Files. The third file's parent is folder 8 (\case\sub), the rest are
        // under 9 (\case), and the fourth has deletion action 11.
        for (var i = 0; i < m_Files.Length; i++)
        {
            // The recorded size of the first file is stale: the pack takes the size on disk.
            Execute(caseDb, "INSERT INTO CaseFiles (Id, OriginalUuid, ParentFolderId, Priority, FsoType, FileOrigin, FileExtension, FileSize, LocalPath, CreationTime, CreationActionId, DeletionActionId) " +
                            "VALUES (@Id, @Uuid, @Parent, 'High', @File, 0, '.bin', @Size, @Path, '2024-01-01', 10, @Deleted)",
                new { Id = i + 1, Uuid = Guid.NewGuid().ToString(), Parent = i == 2 ? 8 : 9, File = (int)FsObjectType.File, Size = i == 0 ? 1 : new FileInfo(m_Files[i]).Length, Path = m_Files[i], Deleted = i == 3 ? 11 : (int?)null });
        }

        // Folder 9 has no parent and is the tree's root.
        Execute(caseDb, "INSERT INTO CaseFiles (Id, OriginalUuid, ParentFolderId, FsoType, FileOrigin, FileSize, LocalPath, CreationTime, CreationActionId) VALUES (8, 'x', 9, @Folder, 0, 0, @Sub, '2024-01-01', 10), (9, 'y', NULL, @Folder, 0, 0, @Dir, '2024-01-01', 10)",
            new { Folder = (int)FsObjectType.Folder, Sub = Path.Combine(m_Dir, "case", "sub"), Dir = Path.Combine(m_Dir, "case") });
        // A pack imported earlier; it goes into a new pack only when includeCasePaks is set.
        Execute(caseDb, "INSERT INTO ImportedCasePacks (Id, Uuid, Info, ImportedActionId) VALUES (1, 'embedded', 'embedded info', 10)", null);
    }

    public void Dispose()
    {
        // Pooled connections keep the database files open, which would stop the folder from being
        // deleted.
        SqliteConnection.ClearAllPools();
        foreach (var db in m_CaseDbs.Values.Append(m_ProgramDb))
        {
            db.DbConn.Dispose();
        }

        Directory.Delete(m_Dir, true);
    }

    private string WriteFile(string name, int size)
    {
        var path = Path.Combine(m_Dir, "case", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // Each byte depends on the size, so files of different sizes differ in content: a size of
        // 3 gives 3, 34, 65.
        File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 31 + size)).ToArray());
        return path;
    }

    private DbConnInfoAndLock Open(string key)
    {
        var file = Path.Combine(m_Dir, key + ".db");
        CaseListDbOps.InstallSchema(file);
        return new DbConnInfoAndLock(new DbConnInfo(file, $"Data Source={file}", true), CancellationToken.None);
    }

    /// <summary>
    /// Passed to CasePackCreator and Printer as the way to reach a case's database.
    /// </summary>
    private DbConnInfoAndLock CaseDb(long caseId) => m_CaseDbs.TryGetValue(caseId, out var db) ? db : m_CaseDbs[caseId] = Open(caseId.ToString());

    private static void Execute(DbConnInfoAndLock db, string sql, object? param)
    {
        using var tran = DbWriteTranOps.FirstLevelTran(db);
        tran.Execute(new DbSqlText(sql, param));
        tran.Complete();
    }

    private static IReadOnlyList<T> Query<T>(DbConnInfoAndLock db, string sql, object? param = null)
    {
        using var reader = db.GetReader();
        return reader.Query<T>(new DbSqlText(sql, param));
    }

    /// <summary>
    /// Besides packing, checks that progress was reported and that the pack is the only file left
    /// in out.
    /// </summary>
    private async Task<string> CreatePack(bool includeInfo, bool includeNotes, bool includeCasePaks, CancellationToken cancel = default)
    {
        var pack = Path.Combine(m_Dir, "out", "case.cpak");
        Directory.CreateDirectory(Path.GetDirectoryName(pack)!);
        var creator = new CasePackCreator(pack, Password, m_ProgramDb, CaseDb);
        var snapshots = new List<SimpleTwoStepProgressSnapshot>();
        creator.SubscribeToProgress(snapshots.Add);

        Assert.True(await creator.Start(1, Customer, PacketDataTypes.CaseNotes, PacketCompressions.Regular, includeInfo, includeNotes, includeCasePaks, true, cancel));
        Assert.NotEmpty(snapshots);
        // The database copy that went into the pack is gone.
        Assert.Equal(["case.cpak"], Directory.GetFiles(Path.GetDirectoryName(pack)!).Select(Path.GetFileName));
        return pack;
    }

    /// <summary>
    /// The global sequences are read from the program database before the Printer is made; the
    /// Printer takes them for the new rows.
    /// </summary>
    private long Import(string pack, SimpleTwoStepProgress progress, string destination)
    {
        DbGlobalSequences ids;
        using (var db = m_ProgramDb.GetReader())
        {
            ids = new DbGlobalSequences(db);
        }

        var printer = new Printer(m_ProgramDb, ids, CaseDb);
        using var reader = Printer.OpenPack(new FileInfo(pack), Password)();
        var target = new CandidateDecoratorExporter(new Initializer("Copy"), null, (_, name, id) => new VelreLio.States.Exception(Path.Combine(id.ToString(), name)));
        return printer.Import(reader, target, destination, true, true, progress);
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, true, false)]
    public async Task PackedCase_ImportedIntoANewCase_GivesTheSameTreeFilesNotesAndInfo(bool includeInfo, bool includeNotes, bool includeCasePaks)
    {
        var pack = await CreatePack(includeInfo, includeNotes, includeCasePaks);
        var destination = Path.Combine(m_Dir, "imported");

        var caseId = Import(pack, new SimpleTwoStepProgress(), destination);

        // The new case takes the next id after case 1.
        Assert.Equal(2, caseId);
        var uuid = Query<string>(m_ProgramDb, "SELECT Uuid FROM Cases WHERE Id = @caseId", new { caseId }).Single();
        Assert.Equal(includeNotes ? Notes : null, Query<string>(m_ProgramDb, "SELECT Info FROM Cases WHERE Id = @caseId", new { caseId }).Single());
        using (var reader = m_ProgramDb.GetReader())
        {
            Assert.Equal("Copy", CaseListDbOps.ReadCaseName(reader, Guid.Parse(uuid)));
        }

        var importAction = Query<long>(m_ProgramDb, "SELECT Id FROM Actions WHERE CaseId = @caseId AND ActionType = @Type", new { caseId, Type = (int)ActionTypeId.ImportCasePack }).Single();

        // The folders and the files not deleted in their tree, each file with its bytes, its size and the import as its origin.
        Assert.Equal([@"\case", @"\case\notes.txt", @"\case\photo.jpg", @"\case\sub", @"\case\sub\photo.jpg"],
            new CaseFileImporter(CaseDb(caseId), caseId).Files().Select(x => x.RelativePath));
        var imported = Query<(string LocalPath, long FileSize, long CreationActionId, string Priority)>(CaseDb(caseId), "SELECT LocalPath, FileSize, CreationActionId, Priority FROM CaseFiles WHERE FsoType = @File ORDER BY Id", new { File = (int)FsObjectType.File });
        // Only the first three files arrive; the deleted gone.bin does not. The sizes are those on
        // disk, so the first is 70001 and not the stored 1.
        Assert.Equal(m_Files.Take(3).Select(File.ReadAllBytes), imported.Select(x => File.ReadAllBytes(x.LocalPath)));
        Assert.All(imported, x => Assert.StartsWith(destination, x.LocalPath));
        Assert.Equal(m_Files.Take(3).Select(x => new FileInfo(x).Length), imported.Select(x => x.FileSize));
        Assert.All(imported, x => Assert.Equal((importAction, "High"), (x.CreationActionId, x.Priority)));

        var packs = Query<(long? ParentPackId, string Info, long ImportedActionId)>(CaseDb(caseId), "SELECT ParentPackId, Info, ImportedActionId FROM ImportedCasePacks ORDER BY Id");
        // The pack's own row, plus the embedded one when includeCasePaks is set.
        Assert.Equal(includeCasePaks ? 2 : 1, packs.Count);
        Assert.All(packs, x => Assert.Equal(importAction, x.ImportedActionId));
        if (includeInfo)
        {
            // The customer is the configuration's.
            var info = CasePackInternalInfo.FromJson(JsonDocument.Parse(packs[0].Info).RootElement);
            Assert.Equal(("Burglary", includeNotes ? Notes : "", Customer.Uuid, "Harbour Police", "HPD"), (info.CaseName, info.CaseInfo, info.CustomerUuid, info.CustomerShareName, info.CustomerAbbrev));
        }
        else
        {
            Assert.Null(packs[0].Info);
        }

        if (includeCasePaks)
        {
            // The embedded pack hangs under row 1, the new case's own pack.
            Assert.Equal((1L, "embedded info"), (packs[1].ParentPackId!.Value, packs[1].Info));
        }
    }

    [Fact]
    public async Task WrongPassword_IsRefused()
    {
        var pack = await CreatePack(true, true, false);

        // The password is checked by OpenPack itself, before the function it returns is called.
        Assert.Throws<PasswordIncorrectException>(() => Printer.OpenPack(new FileInfo(pack), "wrong password"));
    }

    [Fact]
    public async Task Cancelled_PackingLeavesNoPack_ImportLeavesNoCase()
    {
        using var canceller = new CancellationTokenSource();
        // The token is cancelled before packing starts.
        canceller.Cancel();
        await Assert.ThrowsAsync<OperationCanceledException>(() => CreatePack(true, true, false, canceller.Token));
        // A cancelled packing leaves nothing in out, not even a partial pack.
        Assert.Empty(Directory.GetFiles(Path.Combine(m_Dir, "out")));
        var pack = await CreatePack(true, true, false);

        // Only the progress token is cancelled; it must stop the import.
        Assert.Throws<OperationCanceledException>(() => Import(pack, new SimpleTwoStepProgress("", SimplePercent.Zero, SimplePercent.Zero, canceller.Token), Path.Combine(m_Dir, "imported")));
        Assert.Equal([1L], Query<long>(m_ProgramDb, "SELECT Id FROM Cases"));
        Assert.Equal([1L], Query<long>(m_ProgramDb, "SELECT DISTINCT CaseId FROM Actions"));
        // CaseDb installs the schema on first use, so the query works even if the import never
        // created case 2's database.
        Assert.Empty(Query<long>(CaseDb(2), "SELECT Id FROM CaseFiles"));
    }
}
