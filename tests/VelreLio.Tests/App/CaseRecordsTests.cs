using System.Runtime.CompilerServices;
using GeneralDatabaseShared;
using RalneVex.Composer;
using VelreLio.DbOperations;
using VelreLio.Definitions;
using VelreLio.Expressions;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Pools;
using VelreLio.Properties;
using VelreLio.Rules;
using VelreLio.Shared;

namespace VelreLio.Tests.App;

/// <summary>
/// The data folder (AppSpecificGlobal.WRITE_PATH, under the local application data) goes to a
/// temporary folder before any test touches it.
/// </summary>
static class TemporaryDataFolder
{
    internal static readonly string Root = Path.Combine(Path.GetTempPath(), $"velrelio-data-{Guid.NewGuid():N}");

    [ModuleInitializer]
    internal static void Init() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);

    /// <summary>
    /// Installs the schema scripts into the database file that the pools open under key.
    /// </summary>
    internal static void Install(string key) =>
        VersionedDatabaseInstaller<InternalPrimitiveTypeE>.Setup(
            Path.Combine(AppSpecificGlobal.WRITE_PATH, "CasePack View Data Directory", key + ".db"), InternalPrimitiveTypeE.DbVersion, false,
            new IDatabaseVersionScript[] { new ProxyMappingPool(), new StatusTaskProperty() }, CancellationToken.None).InfoAndLock.DbConn.Dispose();
}

public sealed class CaseRecordsTests : IDisposable
{
    readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"case-{Guid.NewGuid():N}", "Evidence.Box"));

    static CaseRecordsTests()
    {
        Directory.CreateDirectory(Path.Combine(AppSpecificGlobal.WRITE_PATH, "CasePack View Data Directory"));
        TemporaryDataFolder.Install("CasePack View Data Directory");
    }

    public void Dispose() => _folder.Parent!.Delete(true);

    static WatcherAttrComp NewCase(long caseId, string? overriddenDirPath = null, string? overriddenDirName = null)
    {
        TemporaryDataFolder.Install(caseId.ToString());
        return new WatcherAttrComp(caseId, Guid.NewGuid()) { AcqActionId = 7, CustAbbrev = "ACME", Priority = 2, OverriddenDirPath = overriddenDirPath, OverriddenDirName = overriddenDirName };
    }

    [Fact]
    public void Case_files_are_recorded_from_a_folder_and_its_files()
    {
        File.WriteAllText(Path.Combine(_folder.FullName, "Notes.TXT"), "abc");
        File.WriteAllText(Path.Combine(_folder.FullName, "data.json.gz"), "abcdef");
        var watcher = NewCase(101);
        var files = watcher.WriteMapping();

        var folder = CaseFileDbModel.FromDirectory(_folder, 9, watcher);
        ResolverModelExpression.InsertRecord(files, folder, UserLoginOptionType.None);
        foreach (var path in _folder.GetFiles().OrderBy(x => x.Name))
            ResolverModelExpression.InsertRecord(files, CaseFileDbModel.FromFile(new DirectoryInfo(path.FullName), null, null, folder.Id, watcher, "1"), UserLoginOptionType.None);

        var stored = ResolverModelExpression.ReadFiles(files, InvocationModel.Existing);
        Assert.Equal(
            new (long, FsObjectType, string, long, long?, string?, string)[] {
                (1, FsObjectType.Folder, ".box", 9, null, "2", _folder.FullName),
                (2, FsObjectType.File, ".json", 6, 1, "1", Path.Combine(_folder.FullName, "data.json.gz")),
                (3, FsObjectType.File, ".txt", 3, 1, "1", Path.Combine(_folder.FullName, "Notes.TXT")) },
            stored.Select(x => (x.Id, x.FsoType, x.FileExtension, x.FileSize, x.ParentFolderId, x.Priority, x.LocalPath)));
        Assert.All(stored, x => Assert.Equal(("ACME", 7L), (x.OriginalCustAbbrev, x.CreationActionId)));
        Assert.Equal(2, ResolverModelExpression.ReadPathsInFolder(files, folder.Id, InvocationModel.Existing).Count);
        Assert.False(ResolverModelExpression.IsPathFree(files, stored[2].LocalPath, folder.Id));

        ResolverModelExpression.DeleteFile(files, stored[2], 12);
        Assert.Equal(2, ResolverModelExpression.ReadFiles(files, InvocationModel.Existing).Count);
        Assert.Equal(12, ResolverModelExpression.ReadFile(files, 3, InvocationModel.Deleted).DeletionActionId);
        Assert.True(ResolverModelExpression.IsPathFree(files, stored[2].LocalPath, folder.Id));
    }

    [Fact]
    public void File_in_the_overridden_folder_takes_the_overridden_names_extension()
    {
        var file = new FileInfo(Path.Combine(_folder.FullName, "x.bin"));
        File.WriteAllText(file.FullName, "z");
        var watcher = NewCase(104, _folder.FullName, "Scan.PDF");
        var parent = CaseFileDbModel.FromFile(new DirectoryInfo(file.FullName), null, 3, null, watcher, "1");
        var copy = CaseFileDbModel.FromSourceFile(file, null, parent, parent, watcher, "4");

        Assert.Equal((".pdf", ".pdf"), (parent.FileExtension, copy.FileExtension));
        Assert.Equal((3L, parent.OriginalUuid, parent.Id, (long?)null), (copy.LatestPackId!.Value, copy.OriginalUuid, copy.ParentFileId!.Value, copy.ParentFolderId));
    }

    [Fact]
    public void Short_path_is_recorded_whole()
    {
        // The root alone, shorter than the old fixed trim, still gives a record of where it lies.
        var root = new DirectoryInfo(Path.GetPathRoot(_folder.FullName)!);
        Assert.Equal(root.FullName, CaseFileDbModel.FromDirectory(root, 0, NewCase(105)).LocalPath);
    }

    [Fact]
    public void Actions_and_asset_pipelines_are_recorded_with_ids_from_the_sequences()
    {
        var pool = ProccesorMappingPool.Instance;
        var rule = pool.ParserRule;
        var first = rule.CreateAction(pool.NoWriteOps, ActionTypeId.CreateCase, null, 5,
            new[] { new global::RalneVex.Structs.PrototypeAttrStruct { FieldType = ActionFieldType.Name, Info = System.Text.Json.Nodes.JsonValue.Create("Case A") } });
        var second = rule.CreateAction(pool.NoWriteOps, ActionTypeId.RenameCase, first.Id, 5);
        Assert.Equal(first.Id + 1, second.Id);

        var watcher = NewCase(106);
        var file = CaseFileDbModel.FromDirectory(_folder, 0, watcher);
        ResolverModelExpression.InsertFile(watcher.WriteMapping(), file, new CollectionReponse { Id = second.Id }, UserLoginOptionType.QueuePipelines, out var pipeline);
        ResolverModelExpression.InsertFile(watcher.WriteMapping(), CaseFileDbModel.FromDirectory(_folder, 0, watcher), new CollectionReponse { Id = second.Id }, UserLoginOptionType.QueuePipelines, out var next);
        ResolverModelExpression.InsertFile(watcher.WriteMapping(), CaseFileDbModel.FromDirectory(_folder, 0, watcher), new CollectionReponse { Id = second.Id }, UserLoginOptionType.None, out var none);

        Assert.Null(none);
        Assert.Equal(pipeline.Id + 1, next.Id);
        using var db = pool.BeginReadTran(pool.NoReadOps);
        Assert.Equal((5L, (long)ActionTypeId.RenameCase, first.Id), db.QuerySingle<(long, long, long)>(new DbSqlText("SELECT CaseId, ActionType, ParentId FROM Actions WHERE Id = @Id", new { second.Id })));
        Assert.Equal("\"Case A\"", db.QuerySingle<string>(new DbSqlText("SELECT Info FROM ActionDetails WHERE ActionId = @Id", new { first.Id })));
        Assert.Equal((106L, file.Id, "Handling", 0L), db.QuerySingle<(long, long, string, long)>(new DbSqlText("SELECT CaseId, FileId, StageStatus, FailedAttempts FROM AssetPipelines WHERE Id = @Id", new { pipeline.Id })));
        Assert.Equal(second.Id, ResolverModelExpression.ReadFile(watcher.WriteMapping(), file.Id, InvocationModel.Existing).CreationActionId);
    }

    [Fact]
    public void The_cases_read_mapping_reads_its_files()
    {
        var watcher = NewCase(107);
        var folder = CaseFileDbModel.FromDirectory(_folder, 0, watcher);
        ResolverModelExpression.InsertRecord(watcher.WriteMapping(), folder, UserLoginOptionType.None);

        Assert.Equal(folder.Id, Assert.Single(ResolverModelExpression.ReadFiles(watcher.ReadMapping(), InvocationModel.Existing)).Id);
    }
}
