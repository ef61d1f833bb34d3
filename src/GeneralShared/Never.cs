namespace GeneralShared;

/// <summary>
/// Thrown from a point that is never meant to be reached.
/// </summary>
public class Never(string message) : Exception(message);
