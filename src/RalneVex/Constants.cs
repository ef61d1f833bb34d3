using System;

namespace RalneVex
{
    /// <summary>
    /// Case values looked up by the case's Uuid.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The name of the case with this Uuid. The Cases table holds no name column yet: where the
        /// name is kept is decided with the main window's schema (issue 9).
        /// </summary>
        internal static string? GetCaseName(Guid uuid) => throw new NotImplementedException(nameof(GetCaseName));
    }
}
