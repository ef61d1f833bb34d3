using System;
using System.Buffers.Binary;

namespace GeneralShared;

/// <summary>
/// Contains helper methods for a <see cref="DateTimeOffset"/>.
/// </summary>
public static class DateTimeOffsetHelpers
{
	/// <summary>
	/// The amount of bytes required to serialize a <see cref="DateTimeOffset"/>.
	/// </summary>
	public const int ByteCount = 10; // 8 bytes for ticks + 2 bytes for TimeOffset minutes

	/// <summary>
	/// Converts a <see cref="DateTimeOffset"/> to an array of bytes.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static byte[] ToBytes(this DateTimeOffset value) => value.ToByteSpan().ToArray();

	/// <summary>
	/// Converts a <see cref="DateTimeOffset"/> to a <see cref="Span{T}"/> of bytes.
	/// </summary>
	public static ReadOnlySpan<byte> ToByteSpan(this DateTimeOffset value)
	{
		// This is backed by a heap array because a stackalloc span cannot be returned.
		Span<byte> output = new byte[ByteCount];
		// Big-endian order plus the flipped top bit make byte-wise comparison follow tick order;
		// ticks 0 are written as 80 00 00 00 00 00 00 00.
		var binOut = (long)((ulong)value.Ticks ^ 0x8000000000000000); // xor-ing the sign-bit means neg-values are lower than pos-values
		BinaryPrimitives.WriteInt64BigEndian(output, binOut);
		// Offsets are whole minutes within ±14 h (±840), so a short holds them; +05:30 is 330,
		// written as 01 4A.
		BinaryPrimitives.WriteInt16BigEndian(output.Slice(8), (short)value.Offset.TotalMinutes);
		return output;
	}

	/// <summary>
	/// Converts an array of bytes to a <see cref="DateTimeOffset"/>.
	/// </summary>
	public static DateTimeOffset FromByteSpan(ReadOnlySpan<byte> bytes, int startingIndex = 0)
	{
		// The input needs at least startingIndex + 10 bytes, and any bytes beyond that are
		// ignored.
		var binData = BinaryPrimitives.ReadInt64BigEndian(bytes.Slice(startingIndex, 8));
		binData = (long)((ulong)binData ^ 0x8000000000000000); // un-xor-ing the sign-bit: neg-values get pushed back down

		var tzData = BinaryPrimitives.ReadInt16BigEndian(bytes.Slice(startingIndex + 8));

		// The constructor throws if the ticks or the offset are out of range.
		return new(binData, TimeSpan.FromMinutes(tzData));
	}

	/// <summary>
	/// Converts the value to a string suitable for logging.
	/// </summary>
	public static string ForLogging(this DateTimeOffset value) => value.ToString(@"yyyy-MM-dd HH:mm:ss.fff zzz");

	/// <summary>
	/// Converts a value to a value suitable for storage in a database.
	/// 
	/// This method encodes time as the number of ticks from 0001-01-01T00:00:00 with no offset or due to day light savings time.
	/// </summary>
	public static long? ToUtcLongForDb(this DateTimeOffset? value) => value?.ToUniversalTime().Ticks;

	/// <summary>
	/// Converts a value to a value suitable for storage in a database.
	/// 
	/// This method encodes time as the number of ticks from 0001-01-01T00:00:00 with no offset or due to day light savings time.
	/// </summary>
	public static long ToUtcLongForDb(this DateTimeOffset value) => value.ToUniversalTime().Ticks;

	/// <summary>
	/// Converts a value to a value suitable for storage in a database.
	/// 
	/// This method encodes time as the number of ticks from 0001-01-01T00:00:00 with the current offset and daylight savings time included.
	/// </summary>
	public static long? ToNativeLongForDb(this DateTimeOffset? value) => value?.Ticks;

	/// <summary>
	/// Converts a value to a value suitable for storage in a database.
	/// 
	/// This method encodes time as the number of ticks from 0001-01-01T00:00:00 with the current offset and daylight savings time included.
	/// </summary>
	public static long ToNativeLongForDb(this DateTimeOffset value) => value.Ticks;

	/// <summary>
	/// Converts a pair of values from a database to a single <see cref="DateTimeOffset"/>.
	/// </summary>
	/// <param name="utcLong">Used to calculate the coordinated universal time (UTC).</param>
	/// <param name="nativeLong">Used to calculate the time zone (TZ) offset, if available, otherwise is used to calculate a time.</param>
	public static DateTimeOffset FromDbLongs(long utcLong, long nativeLong)
	{
		// A native value of 0 means none was stored, which gives UTC with offset zero.
		var utcVal = new DateTimeOffset(utcLong, TimeSpan.Zero);
		// The offset is native minus UTC: UTC 10:00 with native 12:00 gives +02:00. This throws
		// unless the difference is whole minutes within ±14 h.
		return nativeLong == 0 ? utcVal : new DateTimeOffset(nativeLong, TimeSpan.FromTicks(nativeLong - utcLong));
	}

	/// <summary>
	/// Converts a pair of values from a database to a single <see cref="DateTimeOffset"/>.
	/// </summary>
	/// <param name="utcLong">Used to calculate the coordinated universal time (UTC).</param>
	/// <param name="nativeLong">Used to calculate the time zone (TZ) offset, if available, otherwise is used to calculate a time.</param>
	public static DateTimeOffset? FromDbLongsOrNull(long? utcLong, long? nativeLong) => utcLong == null || nativeLong == null ? null : FromDbLongs(utcLong.Value, nativeLong.Value);

	/// <summary>
	/// Ensures that the value is not <see langword="default"/>.
	/// </summary>
	public static DateTimeOffset EnsureNotDefault(this DateTimeOffset value, string argumentName = null) => (default == value ? throw (argumentName == null ? new ArgumentException($@"The argument has a default value (by {nameof(DateTime)} comparison).") : new ArgumentException($@"The argument `{argumentName}` has a default value (by {nameof(DateTime)} comparison).", argumentName)) : value);

	/// <summary>
	/// Ensures that the value is not <see langword="null"/>, and is not <see langword="default"/>.
	/// </summary>
	public static DateTimeOffset? EnsureNullOrNotDefault(this DateTimeOffset? value, string argumentName = null) => value == null ? (DateTimeOffset?)null : value.Value.EnsureNotDefault(argumentName);
}
