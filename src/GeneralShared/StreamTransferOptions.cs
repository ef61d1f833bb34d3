/*
 * Carries the settings for copying data between streams: buffer size, progress snapshots and their
 * interval, cancellation, byte-count limits, and flags that skip the length check or the seeks
 * before and after the copy. Most properties are init-only and fixed once the object is built, but
 * SnapshotHandler and the three byte limits have setters and can change later.
 */
namespace GeneralShared;

public class StreamTransferOptions
{
    /// <summary>
    /// Default is one shared instance, so assigning SnapshotHandler or a byte limit on it changes
    /// it for every caller that reads Default.
    /// </summary>
    private static readonly StreamTransferOptions _default = new();
    public static StreamTransferOptions Default => _default;
    private bool _skipLengthCheck;

    public bool SkipLengthCheck
    {
        get => _skipLengthCheck;
        init => _skipLengthCheck = value;
    }

    private bool _skipSeekToBeginningBeforeStarting;
    public bool SkipSeekToBeginningBeforeStarting
    {
        get => _skipSeekToBeginningBeforeStarting;
        init => _skipSeekToBeginningBeforeStarting = value;
    }
    private bool _skipRevertToOriginalPositionAfterFinishing;
    public bool SkipRevertToOriginalPositionAfterFinishing
    {
        get => _skipRevertToOriginalPositionAfterFinishing;
        init => _skipRevertToOriginalPositionAfterFinishing = value;
    }
    /// <summary>
    /// Neither constructor assigns this, so it stays null until SnapshotHandler is set.
    /// </summary>
    private Action<SimplePercent> _snapshotHandler;
    public Action<SimplePercent> SnapshotHandler
    {
        get => _snapshotHandler;
        set => _snapshotHandler = value;
    }
    /// <summary>
    /// Stays null when no token is supplied at initialization.
    /// </summary>
    private readonly CancellationToken? _cancelToken;
    public CancellationToken? CancelToken
    {
        get => _cancelToken;
        init => _cancelToken = value;
    }
    private int _startOffset;
    /// <summary>
    /// Where in the destination buffer the first byte read goes, when copying into a byte array.
    /// </summary>
    public int StartOffset
    {
        get => _startOffset;
        init => _startOffset = value;
    }
    /// <summary>
    /// Neither constructor sets a size, so it is zero unless given in an initializer.
    /// </summary>
    private int _bufferSize;
    public int BufferSize
    {
        get => _bufferSize;
        init => _bufferSize = value;
    }
    private int _snapshotFrequencyMs;
    public int SnapshotFrequencyMs
    {
        get => _snapshotFrequencyMs;
        init => _snapshotFrequencyMs = value;
    }
    private long _minBytesToRead;
    public long MinBytesToRead
    {
        get => _minBytesToRead;
        set => _minBytesToRead = value;
    }
    private long _stopTransferringAfterReadingThisManyBytes;
    public long StopTransferringAfterReadingThisManyBytes
    {
        get => _stopTransferringAfterReadingThisManyBytes;
        set => _stopTransferringAfterReadingThisManyBytes = value;
    }
    private long _failIfReadMoreThanThisManyBytes;
    public long FailIfReadMoreThanThisManyBytes
    {
        get => _failIfReadMoreThanThisManyBytes;
        set => _failIfReadMoreThanThisManyBytes = value;
    }

    /// <summary>
    /// Both limits get the same value, so exactReadAmount is the only count meeting both. For
    /// example, 1024 sets MinBytesToRead and FailIfReadMoreThanThisManyBytes to 1024, while
    /// StopTransferringAfterReadingThisManyBytes stays 0.
    /// </summary>
    public StreamTransferOptions(long exactReadAmount)
    {
        MinBytesToRead = exactReadAmount;
        FailIfReadMoreThanThisManyBytes = exactReadAmount;
    }
    /// <summary>
    /// Every field keeps its default: false, null or zero.
    /// </summary>
    public StreamTransferOptions()
    {
    }
}
