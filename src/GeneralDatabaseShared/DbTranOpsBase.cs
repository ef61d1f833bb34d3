/*
 * Runs Dapper queries inside an already open SQLite transaction. Every query method turns the
 * given DbSqlText into a DbRawSqlText and runs its RawSqlText on InfoAndLock.DbConn, with the
 * statement's SqlArgsForDbDriver as parameters and DirectTran as the enlisted transaction.
 * Subclasses supply ExecuteScalar and the top-level cleanup. Dispose runs that cleanup only for an
 * instance with no parent, so readers nested through AddReadTran use the outer transaction without
 * releasing it. The list queries copy rows into a List before returning, while the single-row
 * async forms hand back Dapper's task as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using GeneralShared;
using Microsoft.Data.Sqlite;

namespace GeneralDatabaseShared
{
    // This type is not meant to be held outside of a statement-block.  It is
    // not meant to be held after the transaction it is associated with has
    // exited its using block.
    public abstract class DbTranOpsBase : IDbReadTranOps
    {
        /// <summary>
        /// The transaction passed to every Dapper call, which binds each command to this
        /// transaction rather than running it on its own.
        /// </summary>
        public SqliteTransaction DirectTran
        { 
            get;
        }

        public SqliteConnection DirectConn
        { 
            get;
        }

        /// <summary>
        /// Supplies DbConn, the connection every query in this class runs on.
        /// </summary>
        public DbConnInfoAndLock InfoAndLock
        { 
            get;
        }

        public SimpleLockToken LockToken
        { 
            get;
        }

        /// <summary>
        /// True for an instance that joins an outer transaction; it turns Dispose into a no-op.
        /// </summary>
        public bool HasParent
        { get; }

        private bool m_IsNone;

        /// <summary>
        /// Releases what the outermost instance owns; called only from Dispose, and only when
        /// HasParent is false.
        /// </summary>
        protected abstract void TopLevelDispose();

        /// <summary>
        /// Left to each subclass, unlike the query methods below, which all share one
        /// implementation.
        /// </summary>
        public abstract T ExecuteScalar<T>(DbSqlText sql);

        /// <summary>
        /// Stores the arguments as given; tranHasParent becomes HasParent and decides whether
        /// Dispose does any work.
        /// </summary>
        protected DbTranOpsBase(
            SqliteTransaction directTran,
            SqliteConnection directConn,
            DbConnInfoAndLock infoAndLock,
            bool tranHasParent,
            SimpleLockToken lockToken
        )
        {
            DirectTran = directTran;
            DirectConn = directConn;
            InfoAndLock = infoAndLock;
            LockToken = lockToken;
            HasParent = tranHasParent;
        }

        // STATEMENT BLOCK

        /// <summary>
        /// Will Translate DbSqlText -> { RawSqlText, DbSqlText }
        /// </summary>
        public IReadOnlyList<T> Query<T>(DbSqlText sql)
        {
            // Only the raw text reaches the driver; parameter values travel separately in
            // sql.SqlArgsForDbDriver, bound by name rather than spliced into the text.
            var query = new DbRawSqlText(sql.SqlText);

            var rows =
                InfoAndLock.DbConn.Query<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );

            // ToList yields a concrete List to satisfy the IReadOnlyList return type.
            return rows.ToList();
        }

        /// <summary>
        /// The untyped form returns dynamic rows whose members are the result's column names.
        /// </summary>
        public IReadOnlyList<dynamic> Query(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            var rows =
                InfoAndLock.DbConn.Query(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );

            return rows.ToList();
        }

        /// <summary>
        /// Dapper's QueryFirst throws when no row comes back and ignores every row after the first.
        /// </summary>
        public T QueryFirst<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirst<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public dynamic QueryFirst(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirst(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// On zero rows this returns default(T), for example null for a class or 0 for an int,
        /// instead of throwing.
        /// </summary>
        public T QueryFirstOrDefault<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirstOrDefault<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public dynamic QueryFirstOrDefault(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirstOrDefault(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// Throws unless exactly one row comes back: zero rows and two rows both fail.
        /// </summary>
        public T QuerySingle<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingle<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public dynamic QuerySingle(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingle(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// Returns default(T) on zero rows but still throws when more than one row comes back.
        /// </summary>
        public T QuerySingleOrDefault<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingleOrDefault<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public dynamic QuerySingleOrDefault(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingleOrDefault(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// The await lets all rows arrive before ToList copies them; the transaction must not be
        /// disposed until this task completes.
        /// </summary>
        public async Task<IReadOnlyList<T>> QueryAsync<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            var rows =
                await InfoAndLock.DbConn.QueryAsync<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );

            return rows.ToList();
        }

        public async Task<IReadOnlyList<dynamic>> QueryAsync(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            var rows =
                await InfoAndLock.DbConn.QueryAsync(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );

            return rows.ToList();
        }

        /// <summary>
        /// Returns Dapper's task without awaiting it, so the query may still be running when this
        /// method returns; keep the transaction open until the caller has awaited the task.
        /// </summary>
        public Task<T> QueryFirstAsync<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirstAsync<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public Task<dynamic> QueryFirstAsync(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirstAsync(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// Like QueryFirstOrDefault, a missing row shows up as default(T) in the completed task,
        /// not as a faulted task.
        /// </summary>
        public Task<T> QueryFirstOrDefaultAsync<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirstOrDefaultAsync<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public Task<dynamic> QueryFirstOrDefaultAsync(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QueryFirstOrDefaultAsync(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// A faulted task, not a thrown call, reports zero or several rows here; the error surfaces
        /// where the caller awaits.
        /// </summary>
        public Task<T> QuerySingleAsync<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingleAsync<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public Task<dynamic> QuerySingleAsync(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingleAsync(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public Task<T> QuerySingleOrDefaultAsync<T>(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingleOrDefaultAsync<T>(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        public Task<dynamic> QuerySingleOrDefaultAsync(DbSqlText sql)
        {
            var query = new DbRawSqlText(sql.SqlText);

            return InfoAndLock.DbConn
                .QuerySingleOrDefaultAsync(
                    query.RawSqlText,
                    sql.SqlArgsForDbDriver,
                    DirectTran
                );
        }

        /// <summary>
        /// The new reader joins this transaction: it shares DirectTran, the connection and the lock
        /// token, and its dispose releases nothing.
        /// </summary>
        public IDbReadTranOps AddReadTran()
        {
            return IDbReadOps.CreateReadTran(this, true);
        }

        public bool IsNone
        {
            get { return m_IsNone; }
        }

        public void Dispose()
        {
            // A nested instance uses its parent's transaction, so releasing anything here would
            // take it away from the parent while the parent still runs.
            if (HasParent) return;

            // Reached only by the outermost instance, which owns the transaction and so the
            // cleanup.
            TopLevelDispose();
        }
    }
} // end namespace GeneralDatabaseShared
