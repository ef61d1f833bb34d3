using RalneVex.Composer;

namespace RalneVex.Authentication
{
    /// <summary>
    /// The only member is GetComposition, which returns a WatcherAttrComp.
    /// </summary>
    internal interface ImporterPropertyAuth
    {
        WatcherAttrComp GetComposition();
    }
}
