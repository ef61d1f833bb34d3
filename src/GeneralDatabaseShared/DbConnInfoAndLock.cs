using System.Diagnostics.CodeAnalysis;

namespace GeneralDatabaseShared;

public class DbConnInfoAndLock
{
    private readonly GeneralShared.SimpleLockTokenSource m_lockTokenSource;
    private readonly CancellationToken m_cancelToken;

    public DbConnInfo Info { get; }

    /// <summary>
    /// A plain monitor object, separate from the token lock of WaitForLockToken.
    /// </summary>
    public object DirectConnLock { get; } = new();

    public DbConnInfoAndLock(DbConnInfo info, CancellationToken cancelToken)
    {
        Info = info;
        m_cancelToken = cancelToken;
        m_lockTokenSource = new GeneralShared.SimpleLockTokenSource(cancelToken);
    }

    /// <summary>
    /// The token source was built with the constructor's cancel token.
    /// </summary>
    public GeneralShared.SimpleLockToken WaitForLockToken()
    {
        return m_lockTokenSource.WaitForToken();
    }
}
