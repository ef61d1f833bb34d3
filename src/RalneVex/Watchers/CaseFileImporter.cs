using System.IO;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Models;

namespace RalneVex.Watchers;

/// <summary>
/// The files of one case as the case's database holds them: lists them for the case file browser,
/// records local files and folders into the case, renames folders and moves files.
/// </summary>
internal class CaseFileImporter
{
    private readonly DbConnInfoAndLock m_CaseDb;

    internal CaseFileImporter(DbConnInfoAndLock caseDb) => m_CaseDb = caseDb;

    /// <summary>
    /// The case's files and folders that are not deleted, ordered by path. A folder has no size.
    /// </summary>
    internal IReadOnlyList<ImportedFileModel> Files()
    {
        using var tran = m_CaseDb.GetReader();
        return tran.Query<ImportedFileModel>(new DbSqlText(
            "SELECT Id, LocalPath AS RelativePath, CASE FsoType WHEN @folder THEN NULL ELSE FileSize END AS FileSize FROM CaseFiles WHERE DeletionActionId IS NULL ORDER BY LocalPath",
            new { folder = (int)FsObjectType.Folder }));
    }

    /// <summary>
    /// Records the file, or the folder with everything below it, as new case files with ids from
    /// the case's CaseFiles sequence, in one transaction. Paths are kept from the folder that holds
    /// the given path on, starting with '\'. Returns the recorded entries.
    /// </summary>
    internal IReadOnlyList<ImportedFileModel> Import(string path)
    {
        var root = Path.GetDirectoryName(Path.GetFullPath(path))!;
        var entries = Directory.Exists(path)
            ? new DirectoryInfo(path).EnumerateFileSystemInfos("*", SearchOption.AllDirectories).Prepend(new DirectoryInfo(path))
            : [new FileInfo(path)];
        var now = DateTimeOffset.UtcNow.ToString("O");
        var folderIds = new Dictionary<string, long>();
        var result = new List<ImportedFileModel>();
        using var tran = DbWriteTranOps.FirstLevelTran(m_CaseDb);
        var sequences = new DbIdSequencers<DbCaseSequenceTable>(tran, [new DbIdSequencerInfo<DbCaseSequenceTable>(DbCaseSequenceTable.CaseFiles, "CaseFiles", "Id")]);
        foreach (var entry in entries)
        {
            var file = new ImportedFileModel
            {
                Id = sequences.GetNextId(DbCaseSequenceTable.CaseFiles),
                RelativePath = entry.FullName[root.TrimEnd(Path.DirectorySeparatorChar).Length..].Replace(Path.DirectorySeparatorChar, '\\'),
                FileSize = entry is FileInfo info ? info.Length : null,
                ComparedPath = entry.FullName
            };
            if (file.FileSize is null)
                folderIds[entry.FullName] = file.Id;
            tran.Execute(new DbSqlText(
                "INSERT INTO CaseFiles (Id, OriginalUuid, ParentFolderId, FsoType, FileOrigin, FileExtension, FileSize, LocalPath, CreationTime, CreationActionId) " +
                "VALUES (@Id, @OriginalUuid, @ParentFolderId, @FsoType, @FileOrigin, @FileExtension, @FileSize, @LocalPath, @CreationTime, 0)",
                new
                {
                    file.Id,
                    OriginalUuid = Guid.NewGuid().ToString(),
                    ParentFolderId = folderIds.TryGetValue(Path.GetDirectoryName(entry.FullName)!, out var parentId) ? parentId : (long?)null,
                    FsoType = (int)(file.FileSize is null ? FsObjectType.Folder : FsObjectType.File),
                    FileOrigin = (int)FileOriginType.Standard,
                    FileExtension = entry.Extension.TrimStart('.').ToLowerInvariant(),
                    FileSize = file.FileSize ?? 0,
                    LocalPath = file.RelativePath,
                    CreationTime = now
                }));
            result.Add(file);
        }
        tran.Commit();
        return result;
    }

    /// <summary>
    /// Gives the folder, and every path below it, the new folder path.
    /// </summary>
    internal void RenameFolder(string oldPath, string newPath)
    {
        using var tran = DbWriteTranOps.FirstLevelTran(m_CaseDb);
        tran.Execute(new DbSqlText(
            "UPDATE CaseFiles SET LocalPath = @newPath || substr(LocalPath, length(@oldPath) + 1) WHERE LocalPath = @oldPath OR substr(LocalPath, 1, length(@oldPath) + 1) = @oldPath || '\\'",
            new { oldPath, newPath }));
        tran.Commit();
    }

    /// <summary>
    /// Gives the file at oldPath the path newPath.
    /// </summary>
    internal void MoveFile(string oldPath, string newPath)
    {
        using var tran = DbWriteTranOps.FirstLevelTran(m_CaseDb);
        tran.Execute(new DbSqlText("UPDATE CaseFiles SET LocalPath = @newPath WHERE LocalPath = @oldPath", new { oldPath, newPath }));
        tran.Commit();
    }

    /// <summary>
    /// Compares files offered for import with the case: those whose local file is missing, and
    /// those the case holds under the same path with another size.
    /// </summary>
    internal (List<ImportedFileModel> localDifferences, List<ImportedFileModel> differences) Compare(IEnumerable<ImportedFileModel> files)
    {
        var caseFiles = Files();
        var offered = files.ToList();
        return (offered.Where(x => !File.Exists(x.ComparedPath)).ToList(),
            offered.Where(x => caseFiles.Any(c => c.RelativePath == x.RelativePath && c.FileSize != x.FileSize)).ToList());
    }

    /// <summary>
    /// True when the case holds every one of the files under its path with its size.
    /// </summary>
    internal bool Contains(IEnumerable<ImportedFileModel> files)
    {
        var caseFiles = Files();
        return files.All(x => caseFiles.Any(c => c.RelativePath == x.RelativePath && c.FileSize == x.FileSize));
    }
}
