#region

using System;

#endregion

namespace GeneralDatabaseShared
{
    /// <summary>
    /// Run receives an existing write transaction, so a script's changes are made within the
    /// caller's transaction.
    /// </summary>
    public interface IDatabaseVersionScript
    {
        /// <summary>
        /// Database version
        /// </summary>
        Version DbVersion { get; }

        /// <summary>
        /// Run scripts to prepare the database for <see cref="DbVersion"/>
        /// </summary>
        /// <param name="tran">Database transaction</param>
        void Run( IDbWriteTranOps tran );
    }
}
