/*
 * Describes a contiguous block of Count ids from Low to High inclusive; for example, Low 5 and
 * Count 3 give High 7.
 */
namespace GeneralDatabaseShared;

public class DbIdSequenceRange
{
    public long Low { get; }
    public long High { get; }
    public int Count { get; }

    private DbIdSequenceRange(long low, int count)
    {
        Low = low;
        High = low + (count - 1);
        Count = count;
    }

    internal static DbIdSequenceRange Calc(long low, int count)
    {
        return new DbIdSequenceRange(low, count);
    }
}
