/*
 * Formats Version values by trimming unused trailing parts or padding them to four.
 */
namespace GeneralShared;

/// <summary>
/// Provides helper methods for <see cref="Version"/>.
/// </summary>
public static class VersionHelpers
{
    public static string ToTrimmedString(this Version version)
    {
        var fieldCount = version.Revision > 0
            ? 4
            : version.Build > 0
                ? 3
                : 2;

        return version.ToString(fieldCount);
    }

    /// <summary>
    /// Unset parts (-1) become 0, so Version(1, 2) yields 1.2.0.0.
    /// </summary>
    public static Version ForceFourParts(this Version version) =>
        new(version.Major,
            version.Minor,
            Math.Max(version.Build, 0),
            Math.Max(version.Revision, 0));

    public static string ToFourPartsString(this Version version) =>
        version.ForceFourParts().ToString();
}
