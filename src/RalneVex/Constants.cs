using System;
using VelreLio.DbOperations;
using VelreLio.Pools;

namespace RalneVex
{
    /// <summary>
    /// Case values looked up by the case's Uuid.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The name of the case with this Uuid, read from the data folder's database: the Name
        /// detail of the case's latest CreateCase or RenameCase action.
        /// </summary>
        internal static string? GetCaseName(Guid uuid) => ProccesorMappingPool.Instance.WithReadTran(ProccesorMappingPool.Instance.NoReadOps, db => CaseListDbOps.ReadCaseName(db, uuid));
    }
}
