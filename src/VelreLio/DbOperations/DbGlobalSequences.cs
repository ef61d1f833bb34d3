using GeneralDatabaseShared;
using VelreLio.Factories;
using System.Data.Common;

namespace VelreLio.DbOperations;

/// <summary>
/// Global ID source. Every ID comes from the sequencer built over the name "GlobalSequences". The
/// reader argument is not stored.
/// </summary>
public class DbGlobalSequences
{
    private readonly DbIdSequencers<DbGlobalSequenceTable> m_ServerModel;

    static DbGlobalSequences()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    public DbGlobalSequences(GeneralDatabaseShared.IDbReadTranOps dbOps)
    {
        this.m_ServerModel = new DbIdSequencers<DbGlobalSequenceTable>("GlobalSequences");
    }

    public long GetNextId(DbGlobalSequenceTable table) => this.m_ServerModel.GetNextId(table);

    /// <summary>
    /// Gets a retriever for count IDs from the table in one call.
    /// </summary>
    public DbIdSequenceRangeIdRetriever GetNextIds(DbGlobalSequenceTable table, int count)
    {
      return this.m_ServerModel.GetNextIds(table, count);
    }
}
