using System.IO;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Models;
using VelreLio.Pools;

namespace RalneVex.Watchers;

/// <summary>
/// The files of one case as the case's database holds them: lists them for the case file browser,
/// records local files and folders into the case, renames folders and moves files.
/// LocalPath is where the file lies on this machine; the case's tree is made of the folder links
/// (ParentFolderId), so a file's path in the case is its folders' names and its own below them.
/// </summary>
internal class CaseFileImporter
{
    private readonly DbConnInfoAndLock m_CaseDb;
    private readonly long m_CaseId;

    internal CaseFileImporter(DbConnInfoAndLock caseDb, long caseId)
    {
        m_CaseDb = caseDb;
        m_CaseId = caseId;
    }

    /// <summary>
    /// The case's files and folders that are not deleted, ordered by their path in the case. A folder
    /// has no size; ComparedPath is the LocalPath.
    /// </summary>
    internal IReadOnlyList<ImportedFileModel> Files()
    {
        using var tran = m_CaseDb.GetReader();
        var rows = tran.Query<(long Id, long? ParentFolderId, string LocalPath, long? FileSize)>(new DbSqlText(
            "SELECT Id, ParentFolderId, LocalPath, CASE FsoType WHEN @folder THEN NULL ELSE FileSize END AS FileSize FROM CaseFiles WHERE DeletionActionId IS NULL",
            new { folder = (int)FsObjectType.Folder })).ToDictionary(x => x.Id);
        string RelativePath(long id) =>
            (rows[id].ParentFolderId is { } parent && rows.ContainsKey(parent) ? RelativePath(parent) : "") + "\\" + Path.GetFileName(rows[id].LocalPath);
        return rows.Values.Select(x => new ImportedFileModel { Id = x.Id, RelativePath = RelativePath(x.Id), FileSize = x.FileSize, ComparedPath = x.LocalPath })
            .OrderBy(x => x.RelativePath, StringComparer.Ordinal).ToList();
    }

    /// <summary>
    /// Records the file, or the folder with everything below it, as new case files with ids from
    /// the case's CaseFiles sequence, in one transaction, under one DragFilesIn action of the case.
    /// LocalPath is the entry's full path; RelativePath starts from the folder that holds the given
    /// path on, with '\'. Returns the recorded entries.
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
        var pool = ProccesorMappingPool.Instance;
        var actionId = pool.ParserRule.CreateAction(pool.NoWriteOps, ActionTypeId.DragFilesIn, null, m_CaseId).Id;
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
                "VALUES (@Id, @OriginalUuid, @ParentFolderId, @FsoType, @FileOrigin, @FileExtension, @FileSize, @LocalPath, @CreationTime, @actionId)",
                new
                {
                    file.Id,
                    OriginalUuid = Guid.NewGuid().ToString(),
                    ParentFolderId = folderIds.TryGetValue(Path.GetDirectoryName(entry.FullName)!, out var parentId) ? parentId : (long?)null,
                    FsoType = (int)(file.FileSize is null ? FsObjectType.Folder : FsObjectType.File),
                    FileOrigin = (int)FileOriginType.Standard,
                    FileExtension = entry.Extension.TrimStart('.').ToLowerInvariant(),
                    FileSize = file.FileSize ?? 0,
                    LocalPath = file.ComparedPath,
                    CreationTime = now,
                    actionId
                }));
            result.Add(file);
        }
        tran.Commit();
        return result;
    }

    /// <summary>
    /// Gives the folder, and every path below it, the new folder path: the folder goes into the case
    /// folder that holds newPath. Its name, and where it lies on disk, stay.
    /// </summary>
    internal void RenameFolder(string oldPath, string newPath) => MoveFile(oldPath, newPath);

    /// <summary>
    /// Gives the entry at oldPath the path newPath: it goes into the case folder that holds newPath
    /// (to the top for a path like "\name"); nothing changes when the case holds no such entry or
    /// folder. Its name, and where it lies on disk, stay.
    /// </summary>
    internal void MoveFile(string oldPath, string newPath)
    {
        var files = Files();
        var folderPath = newPath[..Math.Max(newPath.LastIndexOf('\\'), 0)];
        var folder = files.FirstOrDefault(x => x.FileSize == null && x.RelativePath == folderPath);
        if (files.FirstOrDefault(x => x.RelativePath == oldPath) is not { } entry || (folder is null && folderPath != ""))
            return;
        using var tran = DbWriteTranOps.FirstLevelTran(m_CaseDb);
        tran.Execute(new DbSqlText("UPDATE CaseFiles SET ParentFolderId = @ParentFolderId WHERE Id = @Id", new { ParentFolderId = folder?.Id, entry.Id }));
        tran.Commit();
    }

    /// <summary>
    /// Compares files offered for import with the case: those whose local file or folder is missing, and
    /// those the case holds under the same path with another size.
    /// </summary>
    internal (List<ImportedFileModel> localDifferences, List<ImportedFileModel> differences) Compare(IEnumerable<ImportedFileModel> files)
    {
        var caseFiles = Files();
        var offered = files.ToList();
        return (offered.Where(x => !Path.Exists(x.ComparedPath)).ToList(),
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
