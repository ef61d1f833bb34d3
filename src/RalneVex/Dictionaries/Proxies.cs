namespace RalneVex.Dictionaries;

/// <summary>
/// The log the processing threads write to, through the trace listeners.
/// </summary>
internal static class Proxies
{
    internal static readonly ProxyLogger Logger = new();

    internal sealed class ProxyLogger
    {
        internal void Error(string message) => Trace.TraceError(message);

        internal void Info(string message) => Trace.TraceInformation(message);
    }
}
