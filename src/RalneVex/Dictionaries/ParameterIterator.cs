using GeneralDatabaseShared;
using OrchestrateDataCentral.Extensions;
using RalneVex.Polices;
using VelreLio.Models;

namespace RalneVex.Dictionaries;

/// <summary>
/// MethodIterator's parameter source: the configuration it processes under and the asset
/// pipelines it takes from the database and writes back.
/// </summary>
internal class ParameterIterator(DbConnInfoAndLock db, CustomerPackConfig config)
{
    internal CustomerPackConfig Config => config;

    /// <summary>
    /// The queued pipelines whose next attempt is due by now, the earliest first.
    /// </summary>
    internal IReadOnlyList<AssetPipelineDbModel> QueuedPipelines(DateTimeOffset now)
    {
        using IDbReadTranOps tran = db.GetReader();
        return tran.Query(new DbSqlText("SELECT * FROM AssetPipelines WHERE StageStatus = @Status", new { Status = nameof(PipelineStatus.Queued) }))
            .Select(static x => ToModel(x)).Where(x => x.NextAttempt <= now).OrderBy(static x => x.NextAttempt).ToList();
    }

    internal AssetPipelineDbModel? Pipeline(long id)
    {
        using IDbReadTranOps tran = db.GetReader();
        object? row = tran.QuerySingleOrDefault(new DbSqlText("SELECT * FROM AssetPipelines WHERE Id = @Id", new { Id = id }));
        return row is null ? null : ToModel(row);
    }

    /// <summary>
    /// The status of the latest pipeline of the context's file; null when it has none.
    /// </summary>
    internal PipelineStatus? Status(Context context)
    {
        using IDbReadTranOps tran = db.GetReader();
        object? row = tran.QueryFirstOrDefault(new DbSqlText("SELECT * FROM AssetPipelines WHERE CaseId = @CaseId AND FileId = @FileId ORDER BY Id DESC", new { context.CaseId, context.FileId }));
        return row is null ? null : ToModel(row).StageStatus;
    }

    internal void Update(AssetPipelineDbModel pipeline)
    {
        using IDbWriteTranOps tran = DbWriteTranOps.FirstLevelTran(db);
        tran.Execute(new DbSqlText("UPDATE AssetPipelines SET StageStatus = @StageStatus, LatestUpdate = @LatestUpdate, NextAttempt = @NextAttempt, FailedAttempts = @FailedAttempts, FirstFailureMsg = @FirstFailureMsg, FirstFailureTime = @FirstFailureTime, LatestFailureMsg = @LatestFailureMsg, LatestFailureTime = @LatestFailureTime WHERE Id = @Id",
            new { StageStatus = pipeline.StageStatus.ToString(), pipeline.LatestUpdate, pipeline.NextAttempt, pipeline.FailedAttempts, pipeline.FirstFailureMsg, pipeline.FirstFailureTime, pipeline.LatestFailureMsg, pipeline.LatestFailureTime, pipeline.Id }));
        tran.Complete();
    }

    private static AssetPipelineDbModel ToModel(object row) => new(new Context((long)row.Get("CaseId")!, (long)row.Get("FileId")!))
    {
        Id = (long)row.Get("Id")!,
        StageNum = (PipelineStage)(long)row.Get("StageNum")!,
        StageStatus = Enum.Parse<PipelineStatus>((string)row.Get("StageStatus")!),
        AddedAt = (DateTimeOffset)row.Get("AddedAt")!,
        LatestUpdate = (DateTimeOffset)row.Get("LatestUpdate")!,
        NextAttempt = (DateTimeOffset)row.Get("NextAttempt")!,
        FailedAttempts = (long)row.Get("FailedAttempts")!,
        FirstFailureMsg = (string?)row.Get("FirstFailureMsg"),
        FirstFailureTime = (DateTimeOffset?)row.Get("FirstFailureTime"),
        LatestFailureMsg = (string?)row.Get("LatestFailureMsg"),
        LatestFailureTime = (DateTimeOffset?)row.Get("LatestFailureTime")
    };
}
