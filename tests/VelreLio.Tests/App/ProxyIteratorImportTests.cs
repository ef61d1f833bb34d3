using System.Runtime.CompilerServices;
using System.Text.Json;
using GeneralDatabaseShared;
using RalneVex.Utilities;
using RalneVex.Watchers;
using TelmeVik;
using VelreLio.DbOperations;
using VelreLio.Exporters;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Pools;
using VelreLio.States;
using VelreLio.UiWindows;

// The tests share one data folder, and the program's global ids come from the pool that the first
// access creates (the app makes it once, on its UI thread): the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelreLio.Tests.App;

/// <summary>
/// Tests of ProxyIterator importing folders and files into a case it has opened, against the
/// temporary data folder, with an account that records every case list refresh.
/// </summary>
public class ProxyIteratorImportTests : IDisposable
{
    /// <summary>
    /// The program keeps its databases under the local application data folder; the tests give it
    /// a temporary one before anything reads it.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryDataFolder() =>
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("velrelio-data-").FullName);

    private readonly DirectoryInfo m_Source = Directory.CreateTempSubdirectory("proxy-import-");
    private readonly RefreshingAccount m_Account = new();
    private readonly ProxyIterator m_Proxy = new();
    /// <summary>
    /// Random so that cases made by different tests in the one shared data folder never share an
    /// id; the lower bound keeps it above zero.
    /// </summary>
    private readonly long m_CaseId = Random.Shared.NextInt64(1, long.MaxValue);

    public void Dispose() => m_Source.Delete(true);

    /// <summary>
    /// Counts each refresh and the case it was for; setting Failure makes every later refresh fail,
    /// so a test can check that the failure reaches the caller.
    /// </summary>
    private class RefreshingAccount : Account
    {
        internal readonly List<long?> Refreshed = [];
        internal System.Exception? Failure;
        public Task PlayFileAsync(ImportedFileModel file) => Task.CompletedTask;
        public Task PlayFileExternally(ImportedFileModel reference) => Task.CompletedTask;
        public void SubmitCase(CaseModel item) { }
        public void ShareCase(CaseModel spec) { }
        public Task RefreshAllCasesAsync(long? res)
        {
            Refreshed.Add(res);
            return Failure is null ? Task.CompletedTask : Task.FromException(Failure);
        }
    }

    /// <summary>
    /// The account and the extension map are set before the case is opened.
    /// </summary>
    private async Task OpenCase()
    {
        // The data folder's database holds the case and the actions that import files into it.
        using (var tran = DbWriteTranOps.FirstLevelTran(CaseListDbOps.Open(CaseListDbOps.DataDirectory)))
        {
            tran.Execute(new DbSqlText("INSERT INTO Cases (Id, Uuid, CreationActionId) VALUES (@m_CaseId, @Uuid, 0)", new { m_CaseId, Uuid = Guid.NewGuid().ToString() }));
            tran.Commit();
        }
        // The case's own database is opened by its id, as the data folder's database is by
        // DataDirectory.
        CaseListDbOps.Open(m_CaseId.ToString());
        m_Proxy.SetAccount(m_Account);
        // The configuration maps only .bcbxf, to BCA; the assertions on CaseFileExtensions rest on
        // it.
        m_Proxy.ExtensionToFileType = DcCustomerBasicInfo.FromConfigFile(
            JsonDocument.Parse("""{"Name":"C1","Uuid":"00000000-0000-0000-0000-000000000000","Cfg":{"extensionToFileType":{"bcbxf":"BCA"}}}""").RootElement).Cfg.ExtensionToFileType;
        await m_Proxy.OpenCase(new CaseModel { CaseId = m_CaseId, CaseCustomer = "C1" });
    }

    /// <summary>
    /// Writes size bytes, each equal to size, so a file's length and content both show which it is:
    /// a size of 3 gives three bytes of 3. A size above 255 would wrap in the byte cast.
    /// </summary>
    private string Make(string relative, int size)
    {
        var path = Path.Combine(m_Source.FullName, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, Enumerable.Repeat((byte)size, size).ToArray());
        return path;
    }

    [Fact]
    public async Task A_folder_of_files_is_imported_into_the_cases_folder()
    {
        await OpenCase();
        Directory.CreateDirectory(Path.Combine(m_Source.FullName, "Evidence"));
        // With no target folder, the empty Evidence folder becomes the case's top folder, which
        // FindImportFolder returns below.
        await m_Proxy.ImportPaths([Path.Combine(m_Source.FullName, "Evidence")], null);
        Make(Path.Combine("Import", "a.txt"), 3);
        Make(Path.Combine("Import", "sub", "b.rim"), 5);
        Make(Path.Combine("Import", "sub", "c.bcbxf"), 6);

        await m_Proxy.ImportPaths([Path.Combine(m_Source.FullName, "Import")], m_Proxy.FindImportFolder());

        var files = m_Proxy.CaseFiles();
        // Folders carry no size. The ids are sorted before comparing, so only the set 1 to 6 is
        // checked, not the order they were given in.
        Assert.Equal([@"\Evidence", @"\Evidence\Import", @"\Evidence\Import\a.txt", @"\Evidence\Import\sub", @"\Evidence\Import\sub\b.rim", @"\Evidence\Import\sub\c.bcbxf"],
            files.Select(x => x.RelativePath));
        Assert.Equal([null, null, 3L, null, 5L, 6L], files.Select(x => x.FileSize));
        Assert.Equal([1L, 2L, 3L, 4L, 5L, 6L], files.Select(x => x.Id).Order());
        // The configuration maps .bcbxf to its file type; the others give their extension.
        Assert.Equal(new HashSet<string> { "", "TXT", "RIM", "BCA" }, m_Proxy.CaseFileExtensions);
        Assert.NotEmpty(m_Account.Refreshed);
        Assert.All(m_Account.Refreshed, x => Assert.Equal(m_CaseId, x));
    }

    [Fact]
    public async Task A_single_file_moves_into_the_folder_and_a_file_already_inside_stays()
    {
        await OpenCase();
        Directory.CreateDirectory(Path.Combine(m_Source.FullName, "Evidence"));
        await m_Proxy.ImportPaths([Path.Combine(m_Source.FullName, "Evidence")], null);
        var folder = m_Proxy.FindImportFolder();

        await m_Proxy.ImportPaths([Make("c.txt", 7)], folder);
        // Mapping files that are already inside the folder, the folder itself among them, leaves
        // the tree unchanged.
        await m_Proxy.MapIntoFolder(m_Proxy.CaseFiles(), folder);

        Assert.Equal([@"\Evidence", @"\Evidence\c.txt"], m_Proxy.CaseFiles().Select(x => x.RelativePath));
        Assert.Equal(@"\Evidence", m_Proxy.LastImportedFile().RelativePath);
        // The case's folder holds the file; on disk it stays where it was.
        Assert.Equal([Path.Combine(m_Source.FullName, "Evidence"), Path.Combine(m_Source.FullName, "c.txt")], m_Proxy.CaseFiles().Select(x => x.ComparedPath));

        // A step of the mapping that fails (here the case list's refresh) reaches the caller.
        m_Account.Failure = new IOException("refresh");
        await Assert.ThrowsAsync<IOException>(() => m_Proxy.MapIntoFolder(m_Proxy.CaseFiles(), folder));
    }

    [Fact]
    public async Task Imported_files_are_recorded_under_the_import_action_and_packed_imported_and_submitted_from_where_they_lie()
    {
        await OpenCase();
        var e = Make(Path.Combine("Evidence", "e.txt"), 4);
        await m_Proxy.ImportPaths([Path.Combine(m_Source.FullName, "Evidence")], null);
        var c = Make("c.txt", 7);
        await m_Proxy.ImportPaths([c], m_Proxy.FindImportFolder());

        using (var caseDb = CaseListDbOps.Open(m_CaseId.ToString()).GetReader())
        using (var db = CaseListDbOps.Open(CaseListDbOps.DataDirectory).GetReader())
        {
            // Each ImportPaths call records its files under one action of its own, so two calls
            // give two actions.
            var actions = caseDb.Query<long>(new DbSqlText("SELECT DISTINCT CreationActionId FROM CaseFiles"));
            Assert.Equal(2, actions.Count);
            Assert.All(actions, id => Assert.Equal((m_CaseId, (long)ActionTypeId.DragFilesIn),
                db.QuerySingle<(long, long)>(new DbSqlText("SELECT CaseId, ActionType FROM Actions WHERE Id = @id", new { id }))));
        }

        var submitted = Path.Combine(m_Source.FullName, "submitted");
        // The files are copied from where they lie on disk into the case's tree under submitted.
        SubmitCaseFiles.CopyAll(m_Proxy.CaseFiles(), submitted, new SimpleTwoStepProgress(), CancellationToken.None);
        Assert.Equal([File.ReadAllBytes(c), File.ReadAllBytes(e)], [File.ReadAllBytes(Path.Combine(submitted, "Evidence", "c.txt")), File.ReadAllBytes(Path.Combine(submitted, "Evidence", "e.txt"))]);

        var pack = Path.Combine(m_Source.FullName, "case.cpak");
        Assert.True(await new CasePackCreator(pack, "pw").Start(m_CaseId, CaseListDbOps.ReadCustomerInfo(AppRuntimeModeInfo.Standalone)!, PacketDataTypes.CaseNotes, PacketCompressions.Regular, false, false, false, true, CancellationToken.None));
        long copyId;
        // Imports the pack as a new case named Copy and returns that case's id; its files are then
        // read from the copy's own database.
        using (var reader = Printer.OpenPack(new FileInfo(pack), "pw")())
            copyId = new Printer(CasePackCreator.ProgramDatabase, ProccesorMappingPool.Instance.GlobalSequences, CasePackCreator.CaseDatabase).Import(reader,
                new CandidateDecoratorExporter(new Initializer("Copy"), null, (_, name, id) => new VelreLio.States.Exception(Path.Combine(id.ToString(), name))),
                Path.Combine(m_Source.FullName, "copy"), false, false, new SimpleTwoStepProgress());

        var resubmitted = Path.Combine(m_Source.FullName, "resubmitted");
        SubmitCaseFiles.CopyAll(new CaseFileImporter(CasePackCreator.CaseDatabase(copyId), copyId).Files(), resubmitted, new SimpleTwoStepProgress(), CancellationToken.None);
        Assert.Equal([File.ReadAllBytes(c), File.ReadAllBytes(e)], [File.ReadAllBytes(Path.Combine(resubmitted, "Evidence", "c.txt")), File.ReadAllBytes(Path.Combine(resubmitted, "Evidence", "e.txt"))]);
    }
}
