using System.Diagnostics.CodeAnalysis;

namespace GeneralDatabaseShared;

public class DbConnInfoAndLock
{
    private readonly GeneralShared.SimpleLockTokenSource m_lockTokenSource;
    private readonly CancellationToken m_cancelToken;

    public DbConnInfo Info { get; }

    /// <summary>
    /// The one open connection that every transaction on this database shares.
    /// </summary>
    public SqliteConnection DbConn { get; }

    /// <summary>
    /// A plain monitor object, separate from the token lock of WaitForLockToken.
    /// </summary>
    public object DirectConnLock { get; } = new();

    public DbConnInfoAndLock(DbConnInfo info, CancellationToken cancelToken)
    {
        Info = info;
        m_cancelToken = cancelToken;
        m_lockTokenSource = new GeneralShared.SimpleLockTokenSource();
        DbConn = new SqliteConnection(info.DbConnString);
        DbConn.Open();
    }

    /// <summary>
    /// Waits with the constructor's cancel token.
    /// </summary>
    public GeneralShared.SimpleLockToken WaitForLockToken()
    {
        return m_lockTokenSource.WaitForToken(m_cancelToken);
    }

    /// <summary>
    /// A top-level read transaction; it holds the lock token until it is disposed.
    /// </summary>
    public IDbReadTranOps GetReader()
    {
        var lockToken = WaitForLockToken();
        return new DbReadTranOps(DbConn.BeginTransaction(deferred: true), DbConn, this, false, lockToken);
    }
}
