/*
 * Extends read access with statements that change data: raw Execute and ExecuteScalar, plus
 * insert, update and insert-or-replace, which take a table name and an IDbPairList and each return
 * an int. AddWriteTran and Commit manage write transactions.
 */
#region

using GeneralShared;
using Microsoft.Data.Sqlite;

#endregion

namespace GeneralDatabaseShared
{
    public interface IDbWriteOps :
        IDbReadOps
    {
        int Execute(DbSqlText sql);

        T ExecuteScalar<T>(DbSqlText sql);

        int ExecuteInsert(string table, IDbPairList pairs);

        int ExecuteUpdate(string table, IDbPairList toUpdate, DbWhere where);

        int ExecuteInsertOrReplace(string table, IDbPairList pairs);

        IDbWriteTranOps AddWriteTran();

        void Commit();

        /// <summary>
        /// The write side of IDbReadOps.CreateReadTran.
        /// </summary>
        static IDbWriteTranOps CreateWriteTran(IDbWriteOps parentTran, bool tranHasParent) =>
            new DbWriteTranOps(
                parentTran.DirectTran, parentTran.DirectConn, parentTran.InfoAndLock,
                tranHasParent, parentTran.LockToken);
    }
}
