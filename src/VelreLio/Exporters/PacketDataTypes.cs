namespace VelreLio;

/// <summary>
/// What a case pack carries.
/// </summary>
internal enum PacketDataTypes
{
    /// <summary>
    /// The case's files with its notes.
    /// </summary>
    CaseNotes,
}

/// <summary>
/// How a case pack's contents are stored.
/// </summary>
internal enum PacketCompressions
{
    /// <summary>
    /// As they are, encrypted.
    /// </summary>
    Regular,
}
