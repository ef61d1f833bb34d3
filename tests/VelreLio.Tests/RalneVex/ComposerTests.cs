using GeneralCryptoShared;
using GeneralDatabaseShared;
using Microsoft.Data.Sqlite;
using RalneVex.Composer;
using RalneVex.Tasks;
using TelmeVik.CasePackUtilities;
using VelreLio.DbOperations;

namespace VelreLio.Tests.RalneVex;

/// <summary>
/// Composer/Utils' lists built from a folder, and PolicyManagerTask's step run by the installer.
/// </summary>
public sealed class ComposerTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, which Dispose deletes with everything in it.
    /// </summary>
    readonly DirectoryInfo _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"composer-{Guid.NewGuid():N}"));

    public void Dispose() => _folder.Delete(true);

    [Fact]
    public void Utils_lists_the_folders_and_files_by_temp_id_with_their_parents_and_hashes()
    {
        var sub = _folder.CreateSubdirectory("Sub");
        File.WriteAllText(Path.Combine(_folder.FullName, "a.TXT"), "abc");
        File.WriteAllText(Path.Combine(sub.FullName, "b.json"), "{}");
        var utils = new Utils(null, _folder, null);

        var folders = utils.Folders().ToList();
        // The root folder comes first, then its subfolder. A trailing separator is trimmed before
        // comparing.
        Assert.Equal([_folder.FullName, sub.FullName], folders.Select(x => Path.TrimEndingDirectorySeparator(x.LocalFilename)));
        // The root has no parent, and "Sub" points at the root's temp id.
        Assert.Equal([(CasePackTempId?)null, folders[0].TempId], folders.Select(x => x.ParentFolderTempId));
        var files = utils.Files().ToList();
        // The extension is lowercased and has no dot ("a.TXT" gives "txt"). The sizes are the byte
        // counts of "abc" and "{}".
        Assert.Equal([("txt", 3L, folders[0].TempId), ("json", 2L, folders[1].TempId)], files.Select(x => (x.FileExtension, x.FileSize, x.ParentFolderTempId!.Value)));
        // Parents lists folders, then files, in the same order with the same parent ids.
        Assert.Equal(folders.Concat(files).Select(x => (x.TempId, x.ParentFolderTempId)), utils.Parents().Select(x => (x.TempId, x.ParentTempId)));
        // There is one rule per file, carrying the SHA-256 of its text.
        Assert.Equal(files.Select(x => (x.TempId, SimpleHash.ComputeFromUtf8Text(File.ReadAllText(x.LocalFilename), SimpleHashAlgorithm.Sha256))),
            utils.Rules().Select(x => (x.FileTempId, x.FileHash())));
    }

    [Fact]
    public void PolicyManagerTask_records_its_time_and_flag_under_its_version()
    {
        var file = Path.Combine(_folder.FullName, "policy.db");
        // A fixed time keeps the stored text predictable.
        var when = new DateTimeOffset(2024, 3, 9, 10, 30, 0, TimeSpan.Zero);
        // The using block closes the installer's connection before the file is opened again below.
        using (VersionedDatabaseInstaller<InternalPrimitiveTypeE>.Setup(file, InternalPrimitiveTypeE.DbVersion, false,
            new IDatabaseVersionScript[] { new PolicyManagerTask(when, true) }, CancellationToken.None).InfoAndLock.DbConn) { }

        // Without pooling, disposing releases the file so the folder can be deleted.
        using var db = new SqliteConnection($"Data Source={file};Pooling=False");
        db.Open();
        using var command = db.CreateCommand();
        // group_concat over rows ordered by name gives one string to compare.
        command.CommandText = "SELECT group_concat(Name || '=' || Value, ';') FROM (SELECT * FROM InternalSettings ORDER BY Name)";
        // True is stored as 1, and the time in the round-trip "O" format.
        Assert.Equal($"DbVersion=2024.3.9.0;UpgradeFlag=1;UpgradeTime={when:O}", command.ExecuteScalar());
    }
}
