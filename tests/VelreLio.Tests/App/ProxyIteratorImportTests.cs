using System.Runtime.CompilerServices;
using GeneralDatabaseShared;
using RalneVex.Utilities;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Pools;

namespace VelreLio.Tests.App;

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
    private readonly long m_CaseId = Random.Shared.NextInt64(1, long.MaxValue);

    public void Dispose() => m_Source.Delete(true);

    private class RefreshingAccount : Account
    {
        internal readonly List<long?> Refreshed = [];
        public Task PlayFileAsync(ImportedFileModel file) => Task.CompletedTask;
        public Task PlayFileExternally(ImportedFileModel reference) => Task.CompletedTask;
        public void SubmitCase(CaseModel item) { }
        public void ShareCase(CaseModel spec) { }
        public Task RefreshAllCasesAsync(long? res)
        {
            Refreshed.Add(res);
            return Task.CompletedTask;
        }
    }

    private async Task OpenCase()
    {
        var caseDb = StaticConnInfoAndLockPool.SeekProperty(m_CaseId.ToString(), "CasePack View Data Directory");
        using (var tran = DbWriteTranOps.FirstLevelTran(caseDb))
        {
            new ProxyMappingPool().Run(tran);
            tran.Commit();
        }
        m_Proxy.CancelTask(m_Account);
        await m_Proxy.ConnectTask(new CaseModel { CaseId = m_CaseId, CaseCustomer = "C1" });
    }

    private string Make(string relative, int size)
    {
        var path = Path.Combine(m_Source.FullName, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, new byte[size]);
        return path;
    }

    [Fact]
    public async Task A_folder_of_files_is_imported_into_the_cases_folder()
    {
        await OpenCase();
        Directory.CreateDirectory(Path.Combine(m_Source.FullName, "Evidence"));
        await m_Proxy.CreateTask([Path.Combine(m_Source.FullName, "Evidence")], null);
        Make(Path.Combine("Import", "a.txt"), 3);
        Make(Path.Combine("Import", "sub", "b.rim"), 5);

        await m_Proxy.CreateTask([Path.Combine(m_Source.FullName, "Import")], m_Proxy.FlushTask());

        var files = m_Proxy.TestTask();
        Assert.Equal([@"\Evidence", @"\Evidence\Import", @"\Evidence\Import\a.txt", @"\Evidence\Import\sub", @"\Evidence\Import\sub\b.rim"],
            files.Select(x => x.RelativePath));
        Assert.Equal([null, null, 3L, null, 5L], files.Select(x => x.FileSize));
        Assert.Equal([1L, 2L, 3L, 4L, 5L], files.Select(x => x.Id).Order());
        Assert.Equal(new HashSet<string> { "", "TXT", "RIM" }, m_Proxy.CaseFileExtensions);
        Assert.NotEmpty(m_Account.Refreshed);
        Assert.All(m_Account.Refreshed, x => Assert.Equal(m_CaseId, x));
    }

    [Fact]
    public async Task A_single_file_moves_into_the_folder_and_a_file_already_inside_stays()
    {
        await OpenCase();
        Directory.CreateDirectory(Path.Combine(m_Source.FullName, "Evidence"));
        await m_Proxy.CreateTask([Path.Combine(m_Source.FullName, "Evidence")], null);
        var folder = m_Proxy.FlushTask();

        await m_Proxy.CreateTask([Make("c.txt", 7)], folder);
        await m_Proxy.NewTask(m_Proxy.TestTask(), folder);

        Assert.Equal([@"\Evidence", @"\Evidence\c.txt"], m_Proxy.TestTask().Select(x => x.RelativePath));
        Assert.Equal(@"\Evidence", m_Proxy.VerifyTask().RelativePath);
    }
}
