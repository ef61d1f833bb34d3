using System.Text.Json;
using GeneralDatabaseShared;
using RalneVex.Authentication;
using RalneVex.Dictionaries;
using RalneVex.Structs;
using RalneVex.Watchers;
using TelmeVik;
using TelmeVik.CasePackUtilities;
using VelreLio.Models;

namespace VelreLio.Tests.RalneVex;

/// <summary>
/// The rules written for ComparatorReponse's temp ids, MethodIterator's choice of files, the
/// schema rewrite of IdentifierAttrStruct and BridgePropertyAuth's result set.
/// </summary>
public sealed class RalneVexRulesTests
{
    [Fact]
    public void ComparatorReponseNumbersFilesInOrderAndFindsThemByIdOrTempId()
    {
        // Temp ids follow input order from 1, not Id order: 40 gets 1 and 7 gets 2.
        var files = new ComparatorReponse(new[] { new CaseFileDbModel { Id = 40 }, new CaseFileDbModel { Id = 7 } });

        Assert.Equal(new CasePackTempId(2), files.TempIdOf(7));
        Assert.Same(files[1], files.ByTempId(new CasePackTempId(2)));
        Assert.Same(files[0], files.ById(40));
        Assert.Null(files.ByIdOrDefault(8));
        // A null id gives null instead of throwing.
        Assert.Null(files.TempIdOrDefault(null));
        // Keys keep the input order: 40, then 7.
        Assert.Equal(new long[] { 40, 7 }, files.FilesById().Keys);
    }

    [Fact]
    public void BridgePropertyAuthWithASelectionKeepsTheSelectionAsItsResultSet()
    {
        var files = new[] { new ImportedFileModel { Id = 1 }, new ImportedFileModel { Id = 2 }, new ImportedFileModel { Id = 3 } };
        var cfg = BridgePropertyAuth.FromFiles(files);

        // Given a selection, the result set is the selection's, while the base files stay all
        // three inputs.
        var made = BridgePropertyAuth.WithResultSetOf(files, cfg);

        Assert.Equal(cfg.ResultFiles().Keys, made.ResultFiles().Keys);
        // The stored count equals the size of the result set.
        Assert.Equal(cfg.ResultFiles().Count, made.StoredCount());
        Assert.Equal(new long[] { 1, 2, 3 }, made.BaseFiles().Keys);
    }

    [Theory]
    [InlineData("{}", FsObjectType.File, "mov", true)]
    [InlineData("{}", FsObjectType.Folder, "mov", false)]
    [InlineData("{\"extensions\":[\"PDF\"]}", FsObjectType.File, "pdf", true)]
    [InlineData("{\"extensions\":[\"pdf\"]}", FsObjectType.File, "mov", false)]
    public void OnlyFilesWithAProcessedExtensionArePiped(string config, FsObjectType type, string extension, bool expected)
    {
        var cfg = new DcCustomerProcessConfiguration(JsonDocument.Parse(config).RootElement);

        Assert.Equal(expected, MethodIterator.IsProcessed(new CaseFileDbModel { FsoType = type, FileExtension = extension }, cfg));
        // A null file is never processed.
        Assert.False(MethodIterator.IsProcessed(null, cfg));
    }

    [Fact]
    public void SchemaRewriteKeepsTheRowsOfARewrittenTableAndLeavesOthers()
    {
        string file = Path.Combine(Path.GetTempPath(), $"schema-{Guid.NewGuid():N}.db");
        // Pooling is off so the file can be deleted in finally.
        var conn = new DbConnInfoAndLock(new DbConnInfo(file, $"Data Source={file};Pooling=False", false), CancellationToken.None);
        try
        {
            using (var db = DbWriteTranOps.FirstLevelTran(conn))
            {
                // Only the Content_2_DT table is rewritten; Other has the same column and serves
                // as the control.
                db.Execute(new DbSqlText("CREATE TABLE Content_2_DT ([cv_Term] TEXT)"));
                db.Execute(new DbSqlText("CREATE TABLE Other ([cv_Term] TEXT)"));
                db.Execute(new DbSqlText("INSERT INTO Content_2_DT VALUES ('kept')"));
                new IdentifierAttrStruct().Run(db);
                db.Complete();
            }
            using var reader = conn.GetReader();

            // The column is renamed to cp_Term and its row survives.
            Assert.Equal("kept", reader.QuerySingle<string>(new DbSqlText("SELECT cp_Term FROM Content_2_DT")));
            // The other table still declares cv_Term.
            Assert.Contains("[cv_Term]", reader.QuerySingle<string>(new DbSqlText("SELECT sql FROM sqlite_master WHERE name = 'Other'")));
        }
        finally
        {
            conn.DbConn.Dispose();
            File.Delete(file);
        }
    }
}
