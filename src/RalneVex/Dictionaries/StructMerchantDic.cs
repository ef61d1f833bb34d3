using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Factories;
using VelreLio.Properties;

namespace RalneVex.Dictionaries;

/// <summary>
/// Holds one case ID and the case's id sequencer, started from the reader it is built with.
/// </summary>
internal class StructMerchantDic
{
    private readonly DbIdSequencers<DbCaseSequenceTable> sequencers;
    private readonly long m_CaseId;

    internal long CaseId => this.m_CaseId;

    static StructMerchantDic()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }

    private StructMerchantDic(IDbReadTranOps asset, long counter_length)
    {
        // One sequence per case table, each named as its table and numbered by its Id column.
        this.sequencers = new(asset, Enum.GetValues<DbCaseSequenceTable>().Select(static x => new DbIdSequencerInfo<DbCaseSequenceTable>(x, x.ToString(), "Id")));
        this.m_CaseId = counter_length;
    }

    /// <summary>
    /// The reader from pol is opened and disposed inside this call. The instance keeps the item ID
    /// and the sequencer it read.
    /// </summary>
    internal static StructMerchantDic Load(long item, Func<IDbReadTranOps> pol)
    {
        using var db = pol();
        return new StructMerchantDic(db, item);
    }

    internal long NextId(DbCaseSequenceTable config) => this.sequencers.GetNextId(config);

    /// <summary>
    /// Gets a retriever for resultcount IDs in one call.
    /// </summary>
    internal DbIdSequenceRangeIdRetriever NextIds(DbCaseSequenceTable setup, int resultcount) => this.sequencers.GetNextIds(setup, resultcount);
}
