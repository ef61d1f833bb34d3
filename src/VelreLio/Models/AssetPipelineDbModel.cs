namespace VelreLio.Models;

using Dapper;
using Microsoft.Data.Sqlite;
using RalneVex.Polices;

public class AssetPipelineDbModel : VelreLio.Resolver.MapSpecificationResolver {
    public long Id { get; set; }

    private readonly Context caseAndFile;
    internal Context CaseAndFile => caseAndFile;
    /// <summary>
    /// CaseId and FileId are read through the context passed to the constructor on every access, so
    /// neither has a setter.
    /// </summary>
    internal long CaseId => caseAndFile.CaseId;
    internal long FileId => caseAndFile.FileId;

    internal PipelineStage StageNum { get; set; }

    // The ManagerTable columns that ErrorMerchantWatcher reads and updates.
    internal long Reference { get; set; }
    internal string? Description { get; set; }
    internal long? GLCode { get; set; }
    internal string? RuleSet { get; set; }
    internal PipelineStage? Stage { get; set; }
    internal DateTimeOffset LastHandled { get; set; }
    internal int AmountOfAssets { get; set; }

    internal PipelineStatus StageStatus { get; set; }

    internal DateTimeOffset AddedAt { get; set; }

    internal DateTimeOffset LatestUpdate { get; set; }

    internal DateTimeOffset NextAttempt { get; set; }

    internal long FailedAttempts { get; set; }

    private TimeSpan? interval;
    internal TimeSpan? Interval() {
        return interval;
    }

    internal void SetInterval(TimeSpan? value) {
        interval = value;
    }

    internal string? FirstFailureMsg { get; set; }
    internal DateTimeOffset? FirstFailureTime { get; set; }
    internal string? LatestFailureMsg { get; set; }
    internal DateTimeOffset? LatestFailureTime { get; set; }

    internal AssetPipelineDbModel(Context caseAndFile) {
        this.caseAndFile = caseAndFile;
    }

    /// <summary>
    /// A row of the manager table, which names no case or file.
    /// </summary>
    internal AssetPipelineDbModel() { }

    internal string InsertColumns() {
        return "CaseId, FileId, StageNum, StageStatus, AddedAt, LatestUpdate, NextAttempt, ExpectedAttempts, FailedAttempts, FirstFailureMsg, FirstFailureTime, LatestFailureMsg, LatestFailureTime";
    }

    /// <summary>
    /// Each placeholder must stay in the same position as its column in InsertColumns. A new row
    /// always starts as Handling with zero failed attempts, whatever StageStatus and FailedAttempts
    /// hold.
    /// </summary>
    internal string InsertValues() {
        return ":CaseId, :FileId, :StageNum, '" + nameof(PipelineStatus.Handling) + "', :AddedAt, :LatestUpdate, :NextAttempt, :ExpectedAttempts, 0, :FirstFailureMsg, :FirstFailureTime, :LatestFailureMsg, :LatestFailureTime";
    }
}
