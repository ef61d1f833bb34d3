/*
 * Declares read access to a SQLite-backed store. Each query comes in a generic form and an
 * object-returning form, in both synchronous and Task-returning versions, and all take a
 * DbSqlText. Implementations are disposable. They expose their raw transaction, connection,
 * connection info with lock, and lock token, which CreateReadTran copies into a new DbReadTranOps.
 */
#region

using System;
using System.Threading.Tasks;
using GeneralShared;
using Microsoft.Data.Sqlite;

#endregion

namespace GeneralDatabaseShared
{
    public interface IDbReadOps :
        IDisposable
    {
        System.Collections.Generic.IReadOnlyList<T> Query<T>( DbSqlText sql );

        System.Collections.Generic.IReadOnlyList<object> Query( DbSqlText sql );

        T QueryFirst<T>( DbSqlText sql );
        object QueryFirst( DbSqlText sql );

        T QueryFirstOrDefault<T>( DbSqlText sql );
        object QueryFirstOrDefault( DbSqlText sql );

        T QuerySingle<T>( DbSqlText sql );
        object QuerySingle( DbSqlText sql );

        T QuerySingleOrDefault<T>( DbSqlText sql );
        object QuerySingleOrDefault( DbSqlText sql );

        /// <summary>
        /// Each Task-returning query here pairs with the synchronous member of the same name
        /// without Async, and takes the same argument.
        /// </summary>
        Task<System.Collections.Generic.IReadOnlyList<T>> QueryAsync<T>( DbSqlText sql );

        Task<System.Collections.Generic.IReadOnlyList<object>> QueryAsync( DbSqlText sql );

        Task<T> QueryFirstAsync<T>( DbSqlText sql );
        Task<object> QueryFirstAsync( DbSqlText sql );

        Task<T> QueryFirstOrDefaultAsync<T>( DbSqlText sql );
        Task<object> QueryFirstOrDefaultAsync( DbSqlText sql );

        Task<T> QuerySingleAsync<T>( DbSqlText sql );
        Task<object> QuerySingleAsync( DbSqlText sql );

        Task<T> QuerySingleOrDefaultAsync<T>( DbSqlText sql );
        Task<object> QuerySingleOrDefaultAsync( DbSqlText sql );

        IDbReadTranOps AddReadTran();

        /// <summary>
        /// These four members are exactly what CreateReadTran and IDbWriteOps.CreateWriteTran pass
        /// on, so a child transaction works over the same SQLite transaction, connection and lock
        /// as its parent.
        /// </summary>
        SqliteTransaction DirectTran { get; }

        SqliteConnection DirectConn { get; }

        DbConnInfoAndLock InfoAndLock { get; }

        SimpleLockToken LockToken { get; }

        bool IsNone { get; }

        /// <summary>
        /// A read transaction over parentTran's transaction, connection and lock token. With
        /// tranHasParent it joins parentTran and its dispose releases nothing; without, its dispose
        /// ends them.
        /// </summary>
        static IDbReadTranOps CreateReadTran( IDbReadOps parentTran, bool tranHasParent ) =>
            new DbReadTranOps(
                parentTran.DirectTran, parentTran.DirectConn, parentTran.InfoAndLock,
                tranHasParent, parentTran.LockToken );
    }
}
