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

    private StructMerchantDic(IDbReadTranOps reader, long caseId)
    {
        // One sequence per case table, each named as its table and numbered by its Id column.
        this.sequencers = new(reader, Enum.GetValues<DbCaseSequenceTable>().Select(static x => new DbIdSequencerInfo<DbCaseSequenceTable>(x, x.ToString(), "Id")));
        this.m_CaseId = caseId;
    }

    /// <summary>
    /// The reader from openReader is opened and disposed inside this call. The instance keeps the case ID
    /// and the sequencer it read.
    /// </summary>
    internal static StructMerchantDic Load(long caseId, Func<IDbReadTranOps> openReader)
    {
        using var db = openReader();
        return new StructMerchantDic(db, caseId);
    }

    internal long NextId(DbCaseSequenceTable table) => this.sequencers.GetNextId(table);

    /// <summary>
    /// Gets a retriever for count IDs in one call.
    /// </summary>
    internal DbIdSequenceRangeIdRetriever NextIds(DbCaseSequenceTable table, int count) => this.sequencers.GetNextIds(table, count);
}
