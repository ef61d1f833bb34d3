using GeneralDatabaseShared;

namespace RalneVex.Maps
{
    /// <summary>
    /// The read side of a case transaction, as the mappings' callbacks receive it.
    /// </summary>
    internal interface PublisherModel : IDbReadTranOps, RoleAnnotationMapping
    {
    }
}
