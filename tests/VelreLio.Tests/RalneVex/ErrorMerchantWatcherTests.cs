using System.Runtime.CompilerServices;
using GeneralDatabaseShared;
using OrchestrateDataCentral.Constants;
using RalneVex.Polices;
using RalneVex.Watchers;
using VelreLio.Definitions;
using VelreLio.Models;

namespace VelreLio.Tests.RalneVex;

/// <summary>
/// The manager table (ManagerTable) read and updated through ErrorMerchantWatcher on a temporary
/// SQLite file.
/// </summary>
public sealed class ErrorMerchantWatcherTests : IDisposable
{
    /// <summary>
    /// DateTimeOffset equality compares instants, so these asserts hold whatever offset is read
    /// back.
    /// </summary>
    static readonly DateTimeOffset T0 = new(2024, 5, 1, 8, 30, 0, TimeSpan.FromHours(2));

    readonly string _file = Path.Combine(Path.GetTempPath(), $"manager-{Guid.NewGuid():N}.db");
    readonly DbConnInfoAndLock _conn;
    // The transaction helpers ErrorMerchantWatcher goes through keep no state of the store.
    readonly ErrorMerchantWatcher _watcher = new((ManagerSpecificationDef)RuntimeHelpers.GetUninitializedObject(typeof(ManagerSpecificationDef)));

    public ErrorMerchantWatcherTests()
    {
        // Pooling is off so disposing the connection frees the file for File.Delete.
        _conn = new DbConnInfoAndLock(new DbConnInfo(_file, $"Data Source={_file};Pooling=False", false), CancellationToken.None);
        using var db = DbWriteTranOps.FirstLevelTran(_conn);
        _watcher.CreateTable(db);
        // Reference 7 has an Upload row and a row with no stage. Rows 3 and 4 are both Admission,
        // and row 4 was handled earliest.
        Insert(db, 1, 7, "Upload", T0.AddHours(2), "first");
        Insert(db, 2, 7, null, T0.AddHours(1), null);
        Insert(db, 3, 8, "Admission", T0.AddHours(3), null);
        Insert(db, 4, 9, "Admission", T0, null);
        db.Complete();
    }

    static void Insert(IDbWriteOps db, long id, long reference, string? stage, DateTimeOffset lastHandled, string? description) =>
        db.Execute(new DbSqlText(
            "INSERT INTO ManagerTable (Id, Reference, Description, GLCode, CasePakRuleSet, Stage, LastHandled, AmountOfAssetsAllocated) VALUES (@id, @reference, @description, NULL, 'rules', @stage, @lastHandled, 3)",
            new { id, reference, description, stage, lastHandled }));

    public void Dispose()
    {
        _conn.DbConn.Dispose();
        File.Delete(_file);
    }

    [Fact]
    public void ReadsRowByIdWithEveryColumnAndNullForUnknownId()
    {
        using var db = _conn.GetReader();

        AssetPipelineDbModel model = _watcher.ById(db, 1);

        Assert.Equal((1L, 7L, "first", (long?)null, "rules", (PipelineStage?)PipelineStage.Upload, T0.AddHours(2), 3),
            (model.Id, model.Reference, model.Description, model.GLCode, model.RuleSet, model.Stage, model.LastHandled, model.AmountOfAssets));
        // CaseAndFile pairs the Reference (7) with the Id (1).
        Assert.Equal(new Context(7, 1), model.CaseAndFile);
        Assert.Null(_watcher.ById(db, 99));
    }

    [Theory]
    [InlineData(PipelineStage.Upload, 1L)]
    [InlineData(null, 2L)]
    public void ReadsRowsOfReferenceAtStageNullIncluded(PipelineStage? stage, long expectedId)
    {
        using var db = _conn.GetReader();

        Assert.Equal(new[] { expectedId }, _watcher.ByReference(db, 7, stage).Select(x => x.Id));
        // The async form must give the same rows. .Result blocks until it does.
        Assert.Equal(new[] { expectedId }, _watcher.ByReferenceAsync(db, 7, stage).Result.Select(x => x.Id));
    }

    [Fact]
    public void ReadsStageRowsOldestFirstKeyedByContext()
    {
        using var db = _conn.GetReader();

        // Row 4's LastHandled equals T0 and is still returned.
        var rows = _watcher.ByStage(db, PipelineStage.Admission, T0);

        // Oldest first: row 4 (T0) comes before row 3 (T0 + 3 h).
        Assert.Equal(new[] { 4L, 3L }, rows.Select(x => x.Id));
        // Rows are keyed by Context(Reference, Id).
        Assert.Equal(3L, rows[new Context(8, 3)].Id);
    }

    [Fact]
    public void UpdateWritesFieldsAndStageOnlyToItsRow()
    {
        using (var db = DbWriteTranOps.FirstLevelTran(_conn))
        {
            AssetPipelineDbModel model = _watcher.ById(db, 2);
            model.Description = "moved";
            model.AmountOfAssets = 5;
            model.Stage = PipelineStage.MediaInfo;
            // Only two fields are named, yet the stage change is stored too.
            _watcher.Update(db, model, new[] { ThemeType.Description, ThemeType.AmountOfAssetsAllocated }, T0);
            db.Complete();
        }

        using var read = _conn.GetReader();
        AssetPipelineDbModel row = _watcher.ById(read, 2);
        Assert.Equal(("moved", 5, (PipelineStage?)PipelineStage.MediaInfo), (row.Description, row.AmountOfAssets, row.Stage));
        // Row 1 shares Reference 7 and must stay untouched.
        Assert.Equal(("first", 3), (_watcher.ById(read, 1).Description, _watcher.ById(read, 1).AmountOfAssets));
    }
}
