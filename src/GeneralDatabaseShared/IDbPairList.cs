/*
 * A read-only list of DbPair items that also reports HasProperColumns.
 */
#region

using System.Collections.Generic;
using GeneralShared;

#endregion

namespace GeneralDatabaseShared
{
    public interface IDbPairList :
        IReadOnlyList<DbPair>
    {
        bool HasProperColumns { get; }
    }
}
