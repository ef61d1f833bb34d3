/*
 * Declares a single read-write long Id property for implementers.
 */
#region

#pragma warning disable 8618

#endregion

namespace VelreLio.Resolver
{
    internal interface MapSpecificationResolver
    {
        long Id { get; set; }
    }
}
