using GeneralDatabaseShared;
using VelreLio.Models;
using VelreLio.Properties;
using VelreLio.UiWindows;

namespace VelreLio.Tests.Submit;

/// <summary>
/// The submission's copy of a case's files into a temporary folder, and its recorded action.
/// </summary>
public sealed class SubmitCaseFilesTests : IDisposable
{
    /// <summary>
    /// Each test gets its own instance, so each gets its own folder under the temp path, and
    /// Dispose removes only that folder.
    /// </summary>
    readonly string _root = Path.Combine(Path.GetTempPath(), $"submit-{Guid.NewGuid():N}");

    /// <summary>
    /// Every test creates _root, so the recursive delete always finds the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_root, true);

    IReadOnlyList<ImportedFileModel> CaseFiles()
    {
        // Creating "case\scans" also creates "case", and Parent gives that outer folder as the
        // source root.
        var source = Directory.CreateDirectory(Path.Combine(_root, "case", "scans")).Parent!.FullName;
        File.WriteAllText(Path.Combine(source, "notes.txt"), "first notes");
        File.WriteAllBytes(Path.Combine(source, "scans", "a.rim"), new byte[200_000]);
        // The "\scans" entry is the folder itself, with a null FileSize. The copy must create no
        // file for it: the tests expect 2 files from these 3 entries.
        return
        [
            new() { Id = 1, RelativePath = "\\notes.txt", ComparedPath = Path.Combine(source, "notes.txt"), FileSize = 11 },
            new() { Id = 2, RelativePath = "\\scans", ComparedPath = Path.Combine(source, "scans"), FileSize = null },
            new() { Id = 3, RelativePath = "\\scans\\a.rim", ComparedPath = Path.Combine(source, "scans", "a.rim"), FileSize = 200_000 },
        ];
    }

    [Fact]
    public void Copies_each_file_under_its_relative_path_and_ends_at_full_progress()
    {
        var files = CaseFiles();
        var destination = Path.Combine(_root, "out");
        // The progress object keeps the last report, and the test reads that report after the
        // copy.
        var progress = new SimpleTwoStepProgress("", SimplePercent.Zero, SimplePercent.Zero, null);

        SubmitCaseFiles.CopyAll(files, destination, progress, CancellationToken.None);

        Assert.Equal("first notes", File.ReadAllText(Path.Combine(destination, "notes.txt")));
        Assert.Equal(200_000, new FileInfo(Path.Combine(destination, "scans", "a.rim")).Length);
        // Only notes.txt and scans\a.rim count as files. The folder entry adds nothing.
        Assert.Equal(2, Directory.GetFiles(destination, "*", SearchOption.AllDirectories).Length);
        // The message counts files (2), not entries (3), and both percentages end at 100.
        Assert.Equal(("2 files submitted", 100, 100), (progress.Latest.Message, progress.Latest.FilePercent.Percent, progress.Latest.TotalPercent.Percent));
    }

    [Fact]
    public void A_cancelled_submission_copies_nothing()
    {
        var files = CaseFiles();
        var destination = Path.Combine(_root, "out");
        using var cancel = new CancellationTokenSource();
        // The token is cancelled before CopyAll starts.
        cancel.Cancel();

        Assert.Throws<OperationCanceledException>(() =>
            SubmitCaseFiles.CopyAll(files, destination, new SimpleTwoStepProgress("", SimplePercent.Zero, SimplePercent.Zero, null), cancel.Token));
        // When the token is already cancelled, not even the destination folder may be created.
        Assert.False(Directory.Exists(destination));
    }

    [Fact]
    public void The_submission_is_recorded_as_the_cases_SubmitCase_action()
    {
        Directory.CreateDirectory(_root);
        var file = Path.Combine(_root, "actions.db");
        // With pooling off, disposing the connection releases the file, so Dispose can delete
        // _root.
        var conn = new DbConnInfoAndLock(new DbConnInfo(file, $"Data Source={file};Pooling=False", false), CancellationToken.None);
        try
        {
            using (var db = DbWriteTranOps.FirstLevelTran(conn))
            {
                new StatusTaskProperty().Run(db);
                SubmitCaseFiles.Record(db, 42, new CaseModel { CaseId = 7 });
                db.Complete();
            }
            using var reader = conn.GetReader();
            var row = reader.QuerySingle<(long Id, long? ParentId, long CaseId, long ActionType)>(new DbSqlText("SELECT Id, ParentId, CaseId, ActionType FROM Actions"));
            // The 42 passed to Record becomes the row Id, ParentId stays null, and CaseId comes
            // from the case model (7).
            Assert.Equal((42L, (long?)null, 7L, (long)ActionTypeId.SubmitCase), row);
        }
        finally
        {
            // This runs in finally so the file is released even when an assertion fails.
            conn.DbConn.Dispose();
        }
    }
}
