using System.Diagnostics.CodeAnalysis;

namespace GeneralShared;

/// <summary>
/// Provides helper methods for working with strings.
/// </summary>
public static class StringHelpers
{
    /// <summary>
    /// Encloses the specified string value in double quotes ('"') and escapes any
    /// existing double quotes within the string.
    /// </summary>
    /// <param name="value">The string value to be enclosed in double quotes.</param>
    /// <param name="maxLength">The maximum length of the string value. Default is 500.</param>
    /// <param name="resultIfNull">The result to be returned if the input string value is null. Default is "(null)".</param>
    /// <returns>The quoted string.</returns>
    public static string Qb(this string? value, int maxLength = 500, string? resultIfNull = "(null)")
    {
        if (value == null)
            return resultIfNull!;

        // Kept before truncation so the suffix can say how many characters were cut.
        var originalLength = value.Length;

        // A negative maxLength makes Substring throw here.
        if (value.Length > maxLength)
            value = value.Substring(0, maxLength);

        var q = '"';

        // Escaping runs after truncation, so the result can be longer than maxLength. An embedded
        // quote is doubled, so a"b becomes "a""b".
        var quoted = $"{q}{value.Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n").Replace($"{q}", $"{q}{q}")}{q}";

        if (originalLength <= maxLength)
            return quoted;

        var remainingLength = originalLength - maxLength;

        // With maxLength 0 there is nothing to quote, so only the cut count is reported. A
        // 503-character value at maxLength 500 gets "... (3 additional characters)".
        var result = value.Length > 0
            ? $"{quoted} ... ({remainingLength} additional character{(remainingLength == 1 ? "" : "s")})"
            : $"(max length of {maxLength} reached; additional {remainingLength} character{(remainingLength == 1 ? "" : "s")} beyond this ...)";

        return result;
    }

    /// <summary>
    /// Replaces bad characters in a string with a specified replacement string.
    /// </summary>
    /// <param name="value">The input string.</param>
    /// <param name="badCharacters">An array of characters considered bad and should be replaced.</param>
    /// <param name="replaceWith">The replacement string.</param>
    /// <returns>The modified string with bad characters replaced.</returns>
    public static string ReplaceBadCharacters(this string value,
        char[] badCharacters,
        string replaceWith)
    {
        var s = value;

        // Characters are replaced one at a time, so replacement text containing a later bad
        // character is replaced again.
        foreach (var character in badCharacters)
            s = s.Replace($"{character}", replaceWith);

        return s;
    }

    /// <summary>
    /// The text itself, or "(null)" for null, for use inside messages.
    /// </summary>
    public static string Qs(this string? value) => value ?? "(null)";

    /// <summary>
    /// Formats the text with the arguments as <see cref="Safe.Format(string, object[])"/> does.
    /// </summary>
    public static string FormatWith(this string format, params object[] args) => Safe.Format(format, args);
}
