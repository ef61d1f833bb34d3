namespace GeneralDatabaseShared;

/// <summary>
/// Read operations scoped to one transaction; disposing the top-level one ends it and releases the
/// lock token.
/// </summary>
public interface IDbReadTranOps : IDbReadOps
{
    T ExecuteScalar<T>(DbSqlText sql);
}
