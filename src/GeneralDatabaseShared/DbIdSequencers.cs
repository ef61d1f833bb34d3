/*
 * Keeps one id counter per enum-identified table, seeded at construction from the MAX of that
 * table's id column. It then hands out ids in memory, singly or as contiguous ranges, using
 * Interlocked so that concurrent callers get distinct values.
 */
namespace GeneralDatabaseShared;

public class DbIdSequencers<T> where T : struct, Enum
{
    private readonly Dictionary<T, Worker> m_workersByTable;

    public DbIdSequencers(IDbReadTranOps dbOps, IEnumerable<DbIdSequencerInfo<T>> tables)
    {
        var workers = tables.Select(info =>
        {
            var maxId = dbOps.ExecuteScalar<long?>($"SELECT MAX(\"{info.ColumnName}\") FROM \"{info.TableName}\"");
            return new Worker(maxId, info);
        }).ToArray();

        m_workersByTable = workers.ToDictionary(x => x.Info.Table);
    }

    public long GetNextId(T table)
    {
        return m_workersByTable[table].GetNextId();
    }

    public DbIdSequenceRangeIdRetriever GetNextIds(T table, int count)
    {
        return m_workersByTable[table].GetNextIds(count);
    }

    private class Worker
    {
        private long m_lastId;

        internal DbIdSequencerInfo<T> Info { get; }

        internal Worker(long? maxId, DbIdSequencerInfo<T> info)
        {
            Info = info;
            // An empty table gives a null MAX, so the first id handed out is 1.
            m_lastId = maxId ?? 0;
        }

        internal long GetNextId()
        {
            return Interlocked.Increment(ref m_lastId);
        }

        internal DbIdSequenceRangeIdRetriever GetNextIds(int count)
        {
            // Add returns the new last id: with a last id of 10 and a count of 3, high is 13 and
            // the range covers 11 to 13.
            var high = Interlocked.Add(ref m_lastId, count);
            return new DbIdSequenceRangeIdRetriever(DbIdSequenceRange.Calc(high - count + 1, count));
        }
    }
}
