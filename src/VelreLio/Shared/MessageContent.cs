namespace VelreLio;

/// <summary>
/// Text the windows' messages start with.
/// </summary>
internal static class MessageContent
{
    /// <summary>
    /// Opens a warning that asks for a second look.
    /// </summary>
    internal const string Exclamation = "Attention! ";
}
