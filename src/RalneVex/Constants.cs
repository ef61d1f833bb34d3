using System;
using GeneralDatabaseShared;
using RalneVex.Utilities;

namespace RalneVex
{
    /// <summary>
    /// Case values looked up by the case's Uuid.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The name of the case with this Uuid, from the program's database.
        /// </summary>
        internal static string? GetCaseName(Guid uuid)
        {
            using IDbReadTranOps db = StaticConnInfoAndLockPool.SeekProperty("CasePack View Data Directory", "CasePack View Data Directory").GetReader();
            return GetCaseName(db, uuid);
        }

        /// <summary>
        /// The Cases table holds no name: it is the CaseName of the latest case pack imported for
        /// the case (ImportedCasePacks.Info holds the pack's CasePackInternalInfo). Null for a case
        /// that no pack brought.
        /// </summary>
        internal static string? GetCaseName(IDbReadOps db, Guid uuid)
            => db.QueryFirstOrDefault<string?>(new DbSqlText("SELECT json_extract(Info, '$.CaseName') FROM ImportedCasePacks WHERE json_extract(Info, '$.CaseUuid') = @Uuid ORDER BY Id DESC", new { Uuid = uuid.ToString() }));
    }
}
