using System;
using System.IO;

namespace GeneralShared;

/// <summary>
/// Contains helper methods for a byte array.
/// </summary>
public static class BinaryWriterHelpers
{
	/// <summary>
	/// Writes a <see cref="Guid"/> to the stream.
	/// </summary>
	public static BinaryWriter Write(this BinaryWriter writer, Guid value)
	{
		// flip some bytes to get ordering correct
		Span<byte> dst = stackalloc byte[16];
		// ToByteArray stores the first three fields little-endian; reversing them writes the bytes
		// in printed order.
		Span<byte> src = value.ToByteArray();

		for (var i = 0; i <= 3; ++i)
			dst[i] = src[3 - i];
		for (var i = 4; i <= 5; ++i)
			dst[i] = src[9 - i];
		for (var i = 6; i <= 7; ++i)
			dst[i] = src[13 - i];

		// Example: 00112233-4455-6677-8899-aabbccddeeff is written as 00 11 22 ... ee ff.
		for (var i = 8; i <= 15; ++i)
			dst[i] = src[i];

		return writer.WriteBytes(dst);
	}

	/// <summary>
	/// Writes a <see cref="DateTimeOffset"/> to the stream.
	/// </summary>
	public static BinaryWriter Write(this BinaryWriter writer, DateTimeOffset value) => writer.WriteBytes(value.ToByteSpan());

	/// <summary>
	/// Writes a number of byes to the stream.
	/// </summary>
	public static BinaryWriter WriteBytes(this BinaryWriter writer, ReadOnlySpan<byte> bytes)
	{
		// This resolves to BinaryWriter's own span overload, because instance methods win over
		// this extension.
		writer.Write(bytes);
		return writer;
	}
}
