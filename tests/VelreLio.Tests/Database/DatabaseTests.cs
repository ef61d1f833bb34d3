using System.Globalization;
using GeneralDatabaseShared;
using Microsoft.Data.Sqlite;

namespace VelreLio.Tests.Database;

public enum TestSettingId { DbVersion, Greeting }

public enum TestSequenceTable { Items, Empty }

/// <summary>
/// Each test gets a fresh SQLite file under the temp folder, set up through the installer.
/// </summary>
public class DatabaseTests : IDisposable
{
    /// <summary>
    /// Each test gets a new class instance and so a new file name; tests never share a database.
    /// </summary>
    private readonly string m_file = Path.Combine(Path.GetTempPath(), $"velrelio-db-{Guid.NewGuid():N}.sqlite");
    /// <summary>
    /// Every opened connection is kept so that Dispose can close it before the file is deleted.
    /// </summary>
    private readonly List<DbConnInfoAndLock> m_opened = new();

    private DbConnInfoAndLock Open(params IDatabaseVersionScript[] scripts)
    {
        var db = VersionedDatabaseInstaller<TestSettingId>.Setup(m_file, TestSettingId.DbVersion, true, scripts, CancellationToken.None).InfoAndLock;
        m_opened.Add(db);
        return db;
    }

    private DbConnInfoAndLock OpenWithItems()
    {
        var db = Open(new Script("1.0", t => t.Execute("CREATE TABLE Items (Id INTEGER PRIMARY KEY, Kind TEXT, Name TEXT)")));
        return db;
    }

    private static void Write(DbConnInfoAndLock db, Action<IDbWriteTranOps> work)
    {
        // The work is committed only through Complete; if work throws, Complete is skipped and
        // disposal discards it.
        using var tran = DbWriteTranOps.FirstLevelTran(db);
        work(tran);
        tran.Complete();
    }

    private static void InsertItem(IDbWriteOps tran, long id, string kind, string name) =>
        tran.ExecuteInsert("Items", ProperColumnsPairList.Create(DbPair.Pair("Id", id), DbPair.Pair("Kind", kind), DbPair.Pair("Name", name)));

    private static long CountItems(DbConnInfoAndLock db)
    {
        using var reader = db.GetReader();
        return reader.ExecuteScalar<long>("SELECT COUNT(*) FROM Items");
    }

    public void Dispose()
    {
        foreach (var db in m_opened)
            db.DbConn.Dispose();
        // Pooled SQLite connections keep the file open, and the delete below would fail.
        SqliteConnection.ClearAllPools();
        File.Delete(m_file);
    }

    private class Script : IDatabaseVersionScript
    {
        private readonly Action<IDbWriteTranOps> m_run;

        public Script(string version, Action<IDbWriteTranOps> run)
        {
            DbVersion = Version.Parse(version);
            m_run = run;
        }

        public Version DbVersion { get; }

        public void Run(IDbWriteTranOps tran) => m_run(tran);
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void WriteTransaction_IsCommittedOnlyWhenCompleted(bool complete, long expectedRows)
    {
        var db = OpenWithItems();
        using (var tran = DbWriteTranOps.FirstLevelTran(db))
        {
            InsertItem(tran, 1, "a", "one");
            if (complete)
                tran.Complete();
        }

        Assert.Equal(expectedRows, CountItems(db));
    }

    [Fact]
    public void NestedTransactions_JoinTheOuterOne()
    {
        var db = OpenWithItems();
        using (var outer = DbWriteTranOps.FirstLevelTran(db))
        {
            using (var inner = outer.AddWriteTran())
            {
                InsertItem(inner, 1, "a", "one");
                inner.Complete();
            }

            // The inner dispose left the outer transaction open and its row visible inside it.
            InsertItem(outer, 2, "a", "two");
            // A read opened inside the uncompleted outer write sees both uncommitted rows.
            using (var innerRead = outer.AddReadTran())
                Assert.Equal(2, innerRead.ExecuteScalar<long>("SELECT COUNT(*) FROM Items"));
            Assert.Equal(2, outer.ExecuteScalar<long>("SELECT COUNT(*) FROM Items"));
        }

        // The outer one was never completed, so the inner one's completed work is gone too.
        Assert.Equal(0, CountItems(db));
    }

    [Fact]
    public async Task ReadTransaction_SeesCommittedRows_AndReleasesTheLock()
    {
        var db = OpenWithItems();
        Write(db, t => InsertItem(t, 1, "a", "one"));

        using (var reader = db.GetReader())
            Assert.Equal("one", reader.QuerySingle<string>("SELECT Name FROM Items"));

        // The lock is a monitor, so only another thread shows that it was given back.
        var writer = Task.Run(() => Write(db, t => InsertItem(t, 2, "b", "two")));
        // A lock that was never given back makes this time out instead of hanging the test.
        await writer.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(2, CountItems(db));
    }

    [Fact]
    public void DbRow_ReadsEachType()
    {
        var db = Open(new Script("1.0", t => t.Execute(
            "CREATE TABLE T (B, By, I16, I32, I64, Dt, TsText, TsDays, GText, GBlob, Bytes, E, S, CreatedNative, CreatedUtc)")));
        var guid = Guid.NewGuid();
        Write(db, t => t.Execute(new DbSqlText(
            "INSERT INTO T VALUES (1, 200, -3, 70000, 5000000000, '2024-05-06 07:08:09', '1.02:03:04', 1.5, @GText, @GBlob, @Bytes, 2, 'text', '2024-05-06 07:08:09', 120)",
            new { GText = guid.ToString(), GBlob = guid.ToByteArray(), Bytes = new byte[] { 1, 2, 3 } })));
        // Only B is named, so every column in the second row is NULL.
        Write(db, t => t.Execute("INSERT INTO T (B) VALUES (NULL)"));

        using var reader = db.GetReader();
        var rows = reader.Query("SELECT * FROM T ORDER BY rowid").Select(x => new DbRow(x)).ToArray();
        var row = rows[0];
        Assert.True(row.AsBool("B"));
        Assert.Equal((byte)200, row.AsByte("By"));
        Assert.Equal((short)-3, row.AsInt16("I16"));
        Assert.Equal(70000, row.AsInt32("I32"));
        Assert.Equal(5000000000L, row.AsInt64("I64"));
        Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), row.AsDateTimeRaw("Dt"));
        // The driver writes dates as invariant text; a culture with another calendar reads them the same.
        var culture = CultureInfo.CurrentCulture;
        // th-TH uses a Buddhist calendar, where the year 2024 is written as 2567.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), row.AsDateTimeRawN("Dt"));
            // "Created" reads the CreatedNative and CreatedUtc columns together.
            Assert.Equal(2024, row.AsDateTimeOffset("Created").Year);
        }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(new TimeSpan(1, 2, 3, 4), row.AsTimeSpan("TsText"));
        // 1.5 days × 24 = 36 hours.
        Assert.Equal(TimeSpan.FromHours(36), row.AsTimeSpan("TsDays"));
        Assert.Equal(guid, row.AsGuid("GText"));
        // A Guid is read both from its text form and from its 16-byte blob.
        Assert.Equal(guid, row.AsGuid("GBlob"));
        Assert.Equal(new byte[] { 1, 2, 3 }, row.AsByteArray("Bytes"));
        Assert.Equal(DayOfWeek.Tuesday, row.AsEnum32<DayOfWeek>("E"));
        Assert.Equal("text", row.AsNonBlankString("S"));
        // CreatedUtc 120 minutes gives the +02:00 offset on 07:08:09.
        Assert.Equal(new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(2)), row.AsDateTimeOffset("Created"));
        Assert.False(row.IsNull("S"));

        var nulls = rows[1];
        Assert.True(nulls.IsNull("B"));
        Assert.Null(nulls.AsBoolN("B"));
        Assert.Null(nulls.AsByteN("By"));
        Assert.Null(nulls.AsInt16N("I16"));
        Assert.Null(nulls.AsInt32N("I32"));
        Assert.Null(nulls.AsInt64N("I64"));
        Assert.Null(nulls.AsDateTimeRawN("Dt"));
        Assert.Null(nulls.AsTimeSpanN("TsText"));
        Assert.Null(nulls.AsGuidN("GText"));
        Assert.Null(nulls.AsByteArrayN("Bytes"));
        Assert.Null(nulls.AsEnum32N<DayOfWeek>("E"));
        Assert.Null(nulls.AsStringOrNull("S"));
        Assert.Null(nulls.AsNonBlankStringOrNull("S"));
        Assert.Null(nulls.AsDateTimeOffsetN("Created"));
    }

    [Fact]
    public void DbWhere_FindsAndUpdatesRowsByOneAndSeveralColumns()
    {
        var db = OpenWithItems();
        Write(db, t =>
        {
            InsertItem(t, 1, "a", "one");
            InsertItem(t, 2, "a", "two");
            InsertItem(t, 3, "b", "three");
        });
        var byKind = DbWhere.OneEquals("Kind", "a");
        // AllEquals requires every pair to match.
        var byKindAndId = DbWhere.AllEquals(ProperColumnsPairList.Create(DbPair.Pair("Kind", "a"), DbPair.Pair("Id", 2)));

        // Kind is both set and matched: the new value and the where value must not mix.
        Write(db, t => Assert.Equal(1, t.ExecuteUpdate("Items", DbPair.Pair("Kind", "c"), byKindAndId)));

        using var reader = db.GetReader();
        // Row 2 now has Kind "c" and row 3 has "b", so only "one" still has Kind "a".
        Assert.Equal(new[] { "one" }, reader.Query<string>(new DbSqlText($"SELECT Name FROM Items WHERE {byKind.WhereClause}", byKind.Pairs)));
        var byKindC = DbWhere.AllEquals(ProperColumnsPairList.Create(DbPair.Pair("Kind", "c"), DbPair.Pair("Id", 2)));
        Assert.Equal("two", reader.QuerySingle<string>(new DbSqlText($"SELECT Name FROM Items WHERE {byKindC.WhereClause}", byKindC.Pairs)));
    }

    [Fact]
    public void Sequencers_StartAfterMax_AndHandOutRangesWithoutOverlap()
    {
        var db = Open(new Script("1.0", t =>
        {
            t.Execute("CREATE TABLE Items (Id INTEGER PRIMARY KEY)");
            t.Execute("CREATE TABLE Empty (Id INTEGER PRIMARY KEY)");
            // The sequence starts after the maximum, 10, not after the row count, 2.
            t.Execute("INSERT INTO Items (Id) VALUES (4), (10)");
        }));
        DbIdSequencers<TestSequenceTable> sequencers;
        using (var reader = db.GetReader())
            sequencers = new DbIdSequencers<TestSequenceTable>(reader, new[]
            {
                new DbIdSequencerInfo<TestSequenceTable>(TestSequenceTable.Items, "Items", "Id"),
                new DbIdSequencerInfo<TestSequenceTable>(TestSequenceTable.Empty, "Empty", "Id"),
            });

        // An empty table starts at 1.
        Assert.Equal(1, sequencers.GetNextId(TestSequenceTable.Empty));
        Assert.Equal(11, sequencers.GetNextId(TestSequenceTable.Items));
        // Ranges are reserved when requested: first takes 12–14 and second takes 15–16 before
        // either is used.
        var first = sequencers.GetNextIds(TestSequenceTable.Items, 3);
        var second = sequencers.GetNextIds(TestSequenceTable.Items, 2);
        Assert.Equal(new long[] { 12, 13, 14 }, new[] { first.NextId(), first.NextId(), first.NextId() });
        // A range gives out only as many ids as were asked for.
        Assert.Throws<InvalidOperationException>(() => first.NextId());
        Assert.Equal(new long[] { 15, 16 }, new[] { second.NextId(), second.NextId() });
        Assert.Equal(17, sequencers.GetNextId(TestSequenceTable.Items));
    }

    [Fact]
    public void Settings_AreSetReadAndReportedMissing()
    {
        var db = Open();
        var settings = new InternalSettingDbOps<TestSettingId>(db);

        Assert.Null(settings.GetTextSettingIfFound(DbReadTranOps.None, TestSettingId.Greeting));
        Assert.Throws<KeyNotFoundException>(() => settings.GetTextSetting(DbReadTranOps.None, TestSettingId.Greeting));

        // The whitespace is stored as it is; the plain getter returns it, and the non-blank
        // getters treat it as missing.
        settings.SetSetting(DbWriteTranOps.None, TestSettingId.Greeting, " ");
        Assert.Equal(" ", settings.GetTextSetting(DbReadTranOps.None, TestSettingId.Greeting));
        Assert.Null(settings.GetNonBlankTextSettingIfFound(DbReadTranOps.None, TestSettingId.Greeting));
        Assert.Throws<KeyNotFoundException>(() => settings.GetNonBlankTextSetting(DbReadTranOps.None, TestSettingId.Greeting));

        // Set inside an outer transaction that is not completed: the value is rolled back with it.
        using (var tran = DbWriteTranOps.FirstLevelTran(db))
        {
            settings.SetSetting(tran, TestSettingId.Greeting, "lost");
            Assert.Equal("lost", settings.GetNonBlankTextSetting(tran, TestSettingId.Greeting));
        }
        settings.SetSetting(DbWriteTranOps.None, TestSettingId.Greeting, "hello");
        Assert.Equal("hello", settings.GetNonBlankTextSetting(DbReadTranOps.None, TestSettingId.Greeting));
    }

    [Fact]
    public void Installer_RunsOnlyNewerScriptsInOrder_AndRecordsTheVersion()
    {
        var ran = new List<string>();
        IDatabaseVersionScript Step(string version) => new Script(version, t =>
        {
            ran.Add(version);
            // Each step creates its own table, "1.1" giving T1_1, so running a step twice would
            // fail because the table exists.
            t.Execute($"CREATE TABLE \"T{version.Replace('.', '_')}\" (Id INTEGER)");
        });

        // The scripts are given out of order but run sorted by version.
        var db = Open(Step("1.1"), Step("1.0"));
        Assert.Equal(new[] { "1.0", "1.1" }, ran);
        // Closing lets the second Open read the same file, with version 1.1 stored.
        db.DbConn.Dispose();

        ran.Clear();
        db = Open(Step("1.0"), Step("2.0"), Step("1.1.0.0"), Step("1.5"));
        Assert.Equal(new[] { "1.5", "2.0" }, ran);
        // The version is recorded in four-part form.
        Assert.Equal("2.0.0.0", new InternalSettingDbOps<TestSettingId>(db).GetTextSetting(DbReadTranOps.None, TestSettingId.DbVersion));
    }
}
