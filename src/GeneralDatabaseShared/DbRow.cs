/*
 * Wraps one dynamic query row as a column-name dictionary and reads typed values from it by column
 * name. Each typed accessor builds a DbValue from the column name and the stored value, and
 * delegates the conversion to it. The variants ending in N return nullable results. A date-time
 * with an offset is stored across two columns, a clock value and an offset in minutes, and
 * AsDateTimeOffset joins them back together.
 */
namespace GeneralDatabaseShared;

using System.Runtime.CompilerServices;
using JetBrains.Annotations;

[PublicAPI]
public class DbRow
{
    /// <summary>
    /// These suffixes are appended to a prefix to name the two columns of a stored DateTimeOffset.
    /// The Native column is read as the DateTime. The Utc column is read as an Int64 count of
    /// minutes and used as the offset.
    /// </summary>
    public const string DateTimeUtcColumnSuffix = @"Utc";
    public const string DateTimeNativeColumnSuffix = @"Native";

    /// <summary>
    /// Keyed by column name; the constructor fills it once, and after that it is only read.
    /// </summary>
    [SuppressMessage(@"ReSharper", @"PropertyCanBeMadeInitOnly.Local")]
    private readonly IDictionary<string, object?> _Storage;

    /// <summary>
    /// The dynamic row is converted to IDictionary&lt;string, object?&gt; at run time. Rows from
    /// Dapper's non-generic queries support this conversion. An object that does not implement the
    /// interface fails here with a runtime binder exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DbRow(dynamic row) => _Storage = row;

    /// <summary>
    /// Pairs the column name with its raw stored value; every typed accessor below goes through
    /// this method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public DbValue GetValue(string columnName) => new(columnName, _Storage[columnName]);

    /// <summary>
    /// Lets a caller apply its own conversion to the DbValue, for types the fixed accessors do not
    /// cover.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public T GetValue<T>(string columnName, Func<DbValue, T> retriever) =>
        retriever(new(columnName, _Storage[columnName]));

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public bool IsNull(string columnName) => GetValue(columnName).IsNull;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public bool AsBool(string columnName) => GetValue(columnName).AsBool();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public byte AsByte(string columnName) => GetValue(columnName).AsByte();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public short AsInt16(string columnName) => GetValue(columnName).AsInt16();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public int AsInt32(string columnName) => GetValue(columnName).AsInt32();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public long AsInt64(string columnName) => GetValue(columnName).AsInt64();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public DateTime AsDateTimeRaw(string columnName) => GetValue(columnName).AsDateTimeRaw();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public TimeSpan AsTimeSpan(string columnName) => GetValue(columnName).AsTimeSpan();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public Guid AsGuid(string columnName) => GetValue(columnName).AsGuid();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public byte[] AsByteArray(string columnName) => GetValue(columnName).AsByteArray();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public T AsEnum32<T>(string columnName) where T : struct, Enum => GetValue(columnName).AsEnum32<T>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public bool? AsBoolN(string columnName) => GetValue(columnName).AsBoolN();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public byte? AsByteN(string columnName) => GetValue(columnName).AsByteN();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public short? AsInt16N(string columnName) => GetValue(columnName).AsInt16N();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public int? AsInt32N(string columnName) => GetValue(columnName).AsInt32N();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public long? AsInt64N(string columnName) => GetValue(columnName).AsInt64N();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public DateTime? AsDateTimeRawN(string columnName) => GetValue(columnName).AsDateTimeRawN();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public TimeSpan? AsTimeSpanN(string columnName) => GetValue(columnName).AsTimeSpanN();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public Guid? AsGuidN(string columnName) => GetValue(columnName).AsGuidN();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public byte[]? AsByteArrayN(string columnName) => GetValue(columnName).AsByteArrayN();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public T? AsEnum32N<T>(string columnName) where T : struct, Enum => GetValue(columnName).AsEnum32N<T>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public string AsNonNullString(string columnName) => GetValue(columnName).AsNonNullString();

    // ReSharper disable once AnnotateNotNullParameter
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public string? AsStringOrNull(string columnName) => GetValue(columnName).AsStringOrNull();

    // ReSharper disable once AnnotateNotNullParameter
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public string? AsNonBlankStringOrNull(string columnName) => GetValue(columnName).AsNonBlankStringOrNull();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public string AsNonBlankString(string columnName) => GetValue(columnName).AsNonBlankString();

    /// <summary>
    /// Example: the prefix Created reads CreatedNative as the DateTime and CreatedUtc as the
    /// offset, so a stored 120 gives +02:00. The DateTimeOffset constructor throws
    /// ArgumentException when the offset is beyond 14 hours either way. It also throws when the
    /// DateTime's Kind is Utc or Local and disagrees with the offset.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public DateTimeOffset AsDateTimeOffset(string columnNamePrefix) =>
        new(GetValue($"{columnNamePrefix}{DateTimeNativeColumnSuffix}").AsDateTimeRaw(),
            TimeSpan.FromMinutes(GetValue($"{columnNamePrefix}{DateTimeUtcColumnSuffix}").AsInt64()));

    /// <summary>
    /// Only the Native column decides whether the result is null; when it is not null, both columns
    /// are read as in AsDateTimeOffset.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Pure] public DateTimeOffset? AsDateTimeOffsetN(string columnNamePrefix) => IsNull($"{columnNamePrefix}{DateTimeNativeColumnSuffix}") ? null : AsDateTimeOffset(columnNamePrefix);
}
