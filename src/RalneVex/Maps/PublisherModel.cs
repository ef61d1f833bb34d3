using GeneralDatabaseShared;

namespace RalneVex.Maps
{
    /// <summary>
    /// The read side of a case transaction, as the mappings' callbacks receive it.
    /// </summary>
    internal interface PublisherModel : IDbReadTranOps, RoleAnnotationMapping
    {
        /// <summary>
        /// The rows of query, under the name it is labelled with (as ReadLabelled takes it).
        /// </summary>
        System.Collections.Generic.IReadOnlyList<object> QueryLabelled(string query, string name) => Query(new DbSqlText(query));
    }
}
