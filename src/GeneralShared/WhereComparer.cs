namespace GeneralShared;

/// <summary>
/// Marker type of this assembly: Ensure finds the assembly's types through it.
/// </summary>
internal static class WhereComparer;
