using System.IO;
using GeneralDatabaseShared;
using OrchestrateDataCentral.Extensions;
using RalneVex.Polices;
using RalneVex.Utilities;
using VelreLio.Models;

namespace RalneVex.Dictionaries;

/// <summary>
/// MethodIterator's token source: the case file a pipeline names, read from its case's database.
/// </summary>
internal class TokenIterator
{
    /// <summary>
    /// Null when the case holds no such file.
    /// </summary>
    internal CaseFileDbModel? CaseFile(Context context)
    {
        using IDbReadTranOps tran = StaticConnInfoAndLockPool.Get(context.CaseId.ToString(), "CasePack View Data Directory").GetReader();
        object? row = tran.QuerySingleOrDefault(new DbSqlText("SELECT Id, FsoType, FileExtension, FileSize, LocalPath FROM CaseFiles WHERE Id = @Id", new { Id = context.FileId }));
        return row is null ? null : new CaseFileDbModel
        {
            Id = (long)row.Get("Id")!,
            FsoType = (FsObjectType)(long)row.Get("FsoType")!,
            FileExtension = (string)row.Get("FileExtension")!,
            FileSize = (long)row.Get("FileSize")!,
            LocalPath = (string)row.Get("LocalPath")!
        };
    }

    /// <summary>
    /// The file as the lists show it; a missing file keeps only its id.
    /// </summary>
    internal ImportedFileModel Imported(Context context, CaseFileDbModel? file) => new() { Id = context.FileId, RelativePath = file is null ? null! : "\\" + Path.GetFileName(file.LocalPath), FileSize = file?.FileSize, ComparedPath = file?.LocalPath };
}
