using GeneralDatabaseShared;
using VelreLio.Factories;
using System.Data.Common;

namespace VelreLio.DbOperations;

/// <summary>
/// Pipelines ID source. Every ID comes from the sequencer named "PipelinesSequences". The reader
/// argument is not kept.
/// </summary>
public class DbPipelinesSequences
{
    private readonly DbIdSequencers<DbPipelinesSequenceTable> _AccountModel;

    static DbPipelinesSequences()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    public DbPipelinesSequences(IDbReadTranOps dbOps) => this._AccountModel = new DbIdSequencers<DbPipelinesSequenceTable>("PipelinesSequences");

    public long GetNextId(DbPipelinesSequenceTable table) => this._AccountModel.GetNextId(table);

    /// <summary>
    /// Gets a retriever for count IDs from the table in one call.
    /// </summary>
    public DbIdSequenceRangeIdRetriever GetNextIds(DbPipelinesSequenceTable table, int count)
    {
      return this._AccountModel.GetNextIds(table, count);
    }
}
