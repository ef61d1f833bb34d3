namespace RalneVex.Watchers;

/// <summary>
/// A mapping of case files as it travels as JSON: each entry names a file or folder by its path in
/// the case and, when it is to move, the path it gets.
/// </summary>
internal class ConnectionPatchPollRequest
{
    public List<ConnectionMockReceiver> Strings { get; set; } = [];
}

internal class ConnectionMockReceiver
{
    public string Path { get; set; }

    public bool IsFolder { get; set; }

    /// <summary>
    /// Null when the entry stays where it is.
    /// </summary>
    public string Target { get; set; }
}
