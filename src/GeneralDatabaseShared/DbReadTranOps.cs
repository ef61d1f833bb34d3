/*
 * Runs read-only queries inside one SQLite transaction held by the shared base class, and provides
 * a shared None placeholder for code that has no transaction. A real instance sends SQL through
 * Dapper on the base's connection and transaction, using arguments prepared by DbSqlText. On
 * top-level disposal it closes the transaction and then releases the lock token. The None object
 * answers IsNone with true and throws InvalidOperationException from every other member it
 * defines.
 */
#nullable enable

namespace GeneralDatabaseShared;

using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Dapper;

[PublicAPI]
public class DbReadTranOps : DbTranOpsBase, IDbReadTranOps, IDbReadOps
{
    /// <summary>
    /// A single shared null object is enough because NoReadOps holds no state.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IDbReadOps _None = new NoReadOps();

    /// <summary>
    /// Returns the same placeholder every time, so callers can check IsNone or compare by reference
    /// instead of passing null around.
    /// </summary>
    public static IDbReadOps None
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        get => _None;
    }

    /// <summary>
    /// Passes every argument to the base unchanged; this class adds only the read behaviour and the
    /// top-level cleanup.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DbReadTranOps(SqliteTransaction directTran, SqliteConnection directConn,
        DbConnInfoAndLock infoAndLock, bool tranHasParent, SimpleLockToken lockToken)
        : base(directTran, directConn, infoAndLock, tranHasParent, lockToken)
    {
    }

    /// <summary>
    /// Hands the SQL text and the driver-ready arguments to Dapper together with DirectTran, so the
    /// query runs inside this transaction and sees its state. A pair-list parameter is converted
    /// again on each call through SqlArgsForDbDriver.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override T ExecuteScalar<T>(DbSqlText sql) =>
        DirectConn.ExecuteScalar<T>(sql.SqlText, sql.SqlArgsForDbDriver, DirectTran);

    /// <summary>
    /// Ends the read transaction and gives the lock token back, so the next transaction can start.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void TopLevelDispose()
    {
        // The transaction is disposed before the token is released, so a waiting transaction
        // cannot begin while this one is still open.
        DirectTran.Dispose();
        LockToken.Dispose();
    }

    /// <summary>
    /// Null-object implementation of IDbReadOps behind None: it holds no connection, transaction or
    /// lock, and every member except IsNone fails.
    /// </summary>
    protected class NoReadOps : IDbReadOps
    {
        /// <summary>
        /// Builds the exception rather than throwing it, so each member can use it in a throw
        /// expression and every failure carries the same message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Exception NoneException() =>
            new InvalidOperationException(@"Database operations are not available on the None instance.");

        public SqliteTransaction? DirectTran
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Pure]
            get => throw NoneException();
        }

        public SqliteConnection DirectConn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Pure]
            get => throw NoneException();
        }

        public DbConnInfoAndLock InfoAndLock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Pure]
            get => throw NoneException();
        }

        public SimpleLockToken LockToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Pure]
            get => throw NoneException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDbReadTranOps AddReadTran() => throw NoneException();

        /// <summary>
        /// Dispose throws as well, so None must not be placed in a using block or disposed by an
        /// owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<T> Query<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IReadOnlyList<dynamic> Query(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T QueryFirst<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public dynamic QueryFirst(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T QueryFirstOrDefault<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public dynamic QueryFirstOrDefault(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T QuerySingle<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public dynamic QuerySingle(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T QuerySingleOrDefault<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public dynamic QuerySingleOrDefault(DbSqlText sql) => throw NoneException();

        /// <summary>
        /// These async members are not async methods, so they throw at the call itself, before any
        /// Task exists, rather than returning a faulted Task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IReadOnlyList<T>> QueryAsync<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<IReadOnlyList<dynamic>> QueryAsync(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> QueryFirstAsync<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<dynamic> QueryFirstAsync(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> QueryFirstOrDefaultAsync<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<dynamic> QueryFirstOrDefaultAsync(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> QuerySingleAsync<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<dynamic> QuerySingleAsync(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> QuerySingleOrDefaultAsync<T>(DbSqlText sql) => throw NoneException();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<dynamic> QuerySingleOrDefaultAsync(DbSqlText sql) => throw NoneException();

        /// <summary>
        /// This is the only member that does not throw; check it before touching any other member.
        /// </summary>
        public bool IsNone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Pure]
            get => true;
        }
    }
}
