/*
 * Hands out the ids of one range in ascending order, one per call, and throws once all Count ids
 * have been used.
 */
namespace GeneralDatabaseShared;

public class DbIdSequenceRangeIdRetriever
{
    /// <summary>
    /// Empty has a Count of 0, so its first NextId call throws.
    /// </summary>
    private static readonly DbIdSequenceRangeIdRetriever _empty = new(DbIdSequenceRange.Calc(1, 0));
    private readonly DbIdSequenceRange m_range;
    private int m_useIndex;

    public static DbIdSequenceRangeIdRetriever Empty => _empty;
    
    public DbIdSequenceRange Range => m_range;

    public DbIdSequenceRangeIdRetriever(DbIdSequenceRange range)
    {
        m_range = range;
    }

    public long NextId()
    {
        if (m_useIndex >= m_range.Count)
            throw new InvalidOperationException();

        return m_range.Low + m_useIndex++;
    }
}
