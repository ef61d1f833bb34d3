using GeneralDatabaseShared;
using RalneVex.Maps;
using VelreLio.Definitions;

namespace RalneVex.Watchers;

/// <summary>
/// The write side of a case transaction, as the write callbacks receive it.
/// </summary>
internal interface ProcessMerchantWatcher : IDbWriteTranOps, PublisherModel, MerchantSpecificationDef
{
}
