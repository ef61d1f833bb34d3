/*
 * Holds a case id that is fixed after initialization, plus four values that can be changed through
 * setter methods.
 */
namespace VelreLio.Pools;

/// <summary>
/// Record equality and hashing include all five values, so any setter call changes Equals and
/// GetHashCode.
/// </summary>
internal record DicMappingPool
{
    private bool _isToken;
    private int _version;
    private int _counter;
    private bool _readKey;

    public DicMappingPool(long caseId, bool isToken, int version, int counter, bool readKey)
    {
        CaseId = caseId;
        _isToken = isToken;
        _version = version;
        _counter = counter;
        _readKey = readKey;
    }

    public long CaseId { get; init; }

    public bool IsToken() => _isToken;

    public void SetIsToken(bool value) => _isToken = value;

    public int Version() => _version;

    public void SetVersion(int value) => _version = value;

    public int Counter() => _counter;

    public void SetCounter(int value) => _counter = value;

    public bool ReadKey() => _readKey;

    public void SetReadKey(bool value) => _readKey = value;

    /// <summary>
    /// Returns the values in the constructor's parameter order.
    /// </summary>
    public void Deconstruct(out long caseId, out bool isToken, out int version, out int counter, out bool readKey)
    {
        caseId = CaseId;

        isToken = _isToken;

        version = _version;

        counter = _counter;

        readKey = _readKey;
    }
}
