using GeneralDatabaseShared;
using VelreLio.Factories;
using System.Data.Common;

namespace VelreLio.DbOperations;

/// <summary>
/// Pipelines ID source. Every ID comes from one sequencer over the tables that the enum names, each seeded
/// from its largest Id through the reader, which is not kept.
/// </summary>
public class DbPipelinesSequences
{
    private readonly DbIdSequencers<DbPipelinesSequenceTable> m_Sequencers;

    static DbPipelinesSequences()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    public DbPipelinesSequences(IDbReadTranOps dbOps) => this.m_Sequencers = new DbIdSequencers<DbPipelinesSequenceTable>(dbOps, Enum.GetValues<DbPipelinesSequenceTable>().Select(static x => new DbIdSequencerInfo<DbPipelinesSequenceTable>(x, x.ToString(), "Id")));

    public long GetNextId(DbPipelinesSequenceTable table) => this.m_Sequencers.GetNextId(table);

    /// <summary>
    /// Gets a retriever for count IDs from the table in one call.
    /// </summary>
    public DbIdSequenceRangeIdRetriever GetNextIds(DbPipelinesSequenceTable table, int count)
    {
      return this.m_Sequencers.GetNextIds(table, count);
    }
}
