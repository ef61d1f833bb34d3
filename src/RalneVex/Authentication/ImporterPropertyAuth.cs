using RalneVex.Composer;

namespace RalneVex.Authentication
{
    /// <summary>
    /// The only member is ResolveService, which returns a WatcherAttrComp.
    /// </summary>
    internal interface ImporterPropertyAuth
    {
        WatcherAttrComp ResolveService();
    }
}
