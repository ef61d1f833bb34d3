using GeneralDatabaseShared;
using VelreLio.Factories;
using System.Data.Common;

namespace VelreLio.DbOperations;

/// <summary>
/// Global ID source. Every ID comes from one sequencer over the tables that the enum names, each seeded from
/// its largest Id through the reader, which is not stored.
/// </summary>
public class DbGlobalSequences
{
    private readonly DbIdSequencers<DbGlobalSequenceTable> m_Sequencers;

    static DbGlobalSequences()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    public DbGlobalSequences(GeneralDatabaseShared.IDbReadTranOps dbOps)
    {
        this.m_Sequencers = new DbIdSequencers<DbGlobalSequenceTable>(dbOps, Enum.GetValues<DbGlobalSequenceTable>().Select(static x => new DbIdSequencerInfo<DbGlobalSequenceTable>(x, x.ToString(), "Id")));
    }

    public long GetNextId(DbGlobalSequenceTable table) => this.m_Sequencers.GetNextId(table);

    /// <summary>
    /// Gets a retriever for count IDs from the table in one call.
    /// </summary>
    public DbIdSequenceRangeIdRetriever GetNextIds(DbGlobalSequenceTable table, int count)
    {
      return this.m_Sequencers.GetNextIds(table, count);
    }
}
