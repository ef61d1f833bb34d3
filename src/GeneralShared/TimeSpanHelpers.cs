using System.Diagnostics.CodeAnalysis;

namespace GeneralShared;

/// <summary>
/// Provides helper methods for <see cref="TimeSpan"/>.
/// </summary>
public static class TimeSpanHelpers
{
    /// <summary>
    /// Returns a string representation of the time span in the format of "[-][hh:]mm:ss:fff".
    /// </summary>
    /// <param name="value">The time span value.</param>
    /// <returns>A string representation of the time span.</returns>
    public static string ToHhmmdd(this TimeSpan value)
    {
        // The sign is written once and the parts below use absolute values, so -90 seconds gives
        // -01:30:000.
        var prefix = value < TimeSpan.Zero
            ? "-"
            : "";

        // Whole days count as hours: 1 day 2 hours prints as 26:00:00:000. Hours get no leading
        // zero.
        var rest = Math.Abs(value.Days * 24 + value.Hours) >= 1
            ? $"{Math.Abs(value.Days * 24 + value.Hours).ToString()}:"
            : "";

        // A colon, not a dot, separates seconds from milliseconds.
        rest += $"{Math.Abs(value.Minutes):00}:{Math.Abs(value.Seconds ):00}:{Math.Abs(value.Milliseconds):000}";

        return $"{prefix}{rest}";
    }

    /// <summary>
    /// Converts the value of the current <see cref="TimeSpan"/> to its equivalent total milliseconds,
    /// rounded to the nearest integer. A null check will be performed before performing conversion, and
    /// will thus result in null if the value is null.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>
    /// The value.TotalMilliseconds value as a nullable long, rounded to the nearest integer.
    /// </returns>
    public static long? TotalMsInt64(this TimeSpan? value) =>
        value == null
            ? null
            : value.Value.TotalMsInt64();
    /// <summary>
    /// Calculates the total milliseconds in an Int64 format from the given TimeSpan value.
    /// </summary>
    /// <param name="value">The TimeSpan value.</param>
    /// <returns>The total milliseconds in an Int64 format.</returns>
    public static long TotalMsInt64(this TimeSpan value)
    {
        // Halves round away from zero, so 1.5 ms gives 2 and -1.5 ms gives -2.
        var result = Math.Round(value.TotalMilliseconds, MidpointRounding.AwayFromZero);
        return (long)result;
    }

    /// <summary>
    /// Converts the value of the current <see cref="TimeSpan"/> to its equivalent total milliseconds,
    /// rounded to the nearest integer. A null check will be performed before performing conversion, and
    /// will thus result in null if the value is null.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>
    /// The value.TotalMilliseconds value as a nullable int, rounded to the nearest integer.
    /// </returns>
    public static int? TotalMsInt32(this TimeSpan? value) =>
        value == null
            ? null
            : value.Value.TotalMsInt32();
    /// <summary>
    /// Calculates the total milliseconds in Int32 format from a given TimeSpan value.
    /// </summary>
    /// <param name="value">The time span.</param>
    /// <returns>The total milliseconds in Int32 format.</returns>
    public static int TotalMsInt32(this TimeSpan value)
    {
        var result = Math.Round(value.TotalMilliseconds, MidpointRounding.AwayFromZero);
        // Spans longer than int.MaxValue ms, about 24.8 days, do not fit an int and throw
        // OverflowException.
        return checked((int)result);
    }

    /// <summary>
    /// Sets up a filter based on the given position_last value.
    /// </summary>
    /// <param name="position_last">The position_last value to set up the filter with.</param>
    /// <returns>The corresponding filter string.</returns>
    internal static string SetupFilter(int position_last) =>
        position_last switch
        {
            0 => "GreaterThanEquals",
            _ => "LessThanEquals"
        };
}
