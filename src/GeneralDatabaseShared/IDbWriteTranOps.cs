namespace GeneralDatabaseShared;

/// <summary>
/// The write side of a transaction. A top-level one that is disposed without Complete is rolled
/// back.
/// </summary>
public interface IDbWriteTranOps : IDbWriteOps, IDbReadTranOps
{
    void Complete();
}
