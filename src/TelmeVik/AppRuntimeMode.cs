namespace TelmeVik
{
    /// <summary>
    /// Application modes that control or allow certain features 
    /// </summary>
    public enum AppRuntimeMode
    {
        /// <summary>
        /// Can't connect to the server, so just operate offline from a local CasePak
        /// </summary>
        Standalone = 0,
        /// <summary>
        /// Not registered on the server
        /// </summary>
        Unregistered = 1,
        /// <summary>
        /// Registered on the network
        /// </summary>
        Registered = 2
    }
}
