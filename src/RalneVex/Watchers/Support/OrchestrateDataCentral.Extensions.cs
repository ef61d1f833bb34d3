using System.Globalization;

namespace OrchestrateDataCentral.Extensions;

/// <summary>
/// Reading the rows that come back from a query without a type (Dapper gives each as a dictionary
/// of column name to value).
/// </summary>
internal static class RowExtensions
{
    /// <summary>
    /// The column's value; null for SQL NULL. SQLite keeps a DateTimeOffset as text, which comes
    /// back here as a DateTimeOffset again.
    /// </summary>
    internal static object? Get(this object rawRow, string column)
    {
        object? value = ((IDictionary<string, object?>)rawRow)[column];
        return value is string text && DateTimeOffset.TryParseExact(text, "yyyy-MM-dd HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture, DateTimeStyles.None, out var when) ? when : value;
    }

    /// <summary>
    /// An enum kept as its name; null for SQL NULL.
    /// </summary>
    internal static T? ParseNullableStruct<T>(this object rawRow, string column) where T : struct, Enum
        => rawRow.Get(column) is string text ? Enum.Parse<T>(text) : null;

    internal static void IterateListOuter<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
            action(item);
    }
}
