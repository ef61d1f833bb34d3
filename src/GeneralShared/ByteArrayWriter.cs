using System;
using System.Buffers.Binary;

namespace GeneralShared;

/// <summary>
/// This class is used to assist with serializing data to a byte array.
/// </summary>
public class ByteArrayWriter
{
	/// <summary>
	/// Position and _EndIndex are absolute array indexes, and _EndIndex is exclusive; writes keep
	/// Position between _StartingIndex and _EndIndex.
	/// </summary>
	private readonly byte[] _Bytes;
	private readonly int _StartingIndex;
	private readonly int _EndIndex;

	/// <summary>
	/// Creates a new <see cref="ByteArrayWriter"/> instance.
	/// </summary>
	public ByteArrayWriter(int count)
	{
		// Position keeps its default of 0, which is the starting index here.
		this._Bytes = new byte[count];
		this._StartingIndex = 0;
		this._EndIndex = count;
	}

	/// <summary>
	/// Creates a new <see cref="ByteArrayWriter"/> instance.
	/// </summary>
	public ByteArrayWriter(byte[] bytes, int startingIndex = 0, int count = -1)
	{
		this._Bytes = bytes;
		this._StartingIndex = startingIndex;
		// A count of -1 runs to the array end. A 100-byte array from index 10 gives end 100; with
		// count 20 it gives end 30.
		this._EndIndex = startingIndex + (count == -1 ? bytes.Length - startingIndex : count);
		this.Position = startingIndex;
	}

	/// <summary>
	/// The amount of bytes left to write to the array segment.
	/// </summary>
	public int BytesLeftToWrite => this._EndIndex - this.Position;

	/// <summary>
	/// The current position of the writer within the byte array (NOT relative to the starting index).
	/// </summary>
	public int Position { get; private set; }

	/// <summary>
	/// Ensures that there are no bytes left to write, otherwise an exception is thrown for any bytes still left.
	/// </summary>
	public void EnsureNoBytesLeft(Func<int, Exception> exceptionToShow = null)
	{
		var left = this.BytesLeftToWrite;
		if (left > 0)
		{
			var val = exceptionToShow == null ?
				new Exception($@"There are still `{left}` bytes left to write at index `{this.Position}`.") :
				exceptionToShow(left);

			throw val;
		}
	}

	private void EnsureBytesLeft(int count)
	{
		// The check comes before Position moves, so a failed write leaves the writer where it was.
		if (this.Position + count > this._EndIndex)
			throw new Exception(@"There are insufficient bytes left to write.");
	}

	private Span<byte> NextSpan(int count)
	{
		this.EnsureBytesLeft(count);
		var span = _Bytes.AsSpan(this.Position, count);
		this.Position += count;
		return span;
	}

	/// <summary>
	/// Writes a byte.
	/// </summary>
	public ByteArrayWriter WriteByte(byte value)
	{
		var span = this.NextSpan(1);
		if (span[0] != value)
		{
			span[0] = value;
		}

		return this;
	}

	/// <summary>
	/// Writes a byte array.
	/// </summary>
	public ByteArrayWriter WriteBytes(ReadOnlySpan<byte> value)
	{
		value.CopyTo(this.NextSpan(value.Length));
		return this;
	}

	/// <summary>
	/// Writes a certain amount of null bytes.
	/// </summary>
	public ByteArrayWriter WriteNullBytes(int count)
	{
		// The bytes are cleared, so an array given with contents gets zeros here too.
		if (this.Position + count > this._EndIndex)
			throw new Exception(@"There are insufficient bytes left to write.");

		this._Bytes.AsSpan(this.Position, count).Clear();
		this.Position += count;

		return this;
	}

	/// <summary>
	/// Writes a <see cref="DateTimeOffset"/> value.
	/// </summary>
	public ByteArrayWriter WriteDateTimeOffset(DateTimeOffset value)
	{
		// Space is reserved first, so a short buffer throws before any conversion.
		var dst = this.NextSpan(DateTimeOffsetHelpers.ByteCount);
		value.ToByteSpan().CopyTo(dst);
		return this;
	}

	/// <summary>
	/// Writes a <see cref="Guid"/> value.
	/// </summary>
	public ByteArrayWriter WriteGuid(Guid value)
	{
		// flip some bytes to get ordering correct
		var dst = this.NextSpan(16);
		// This uses the same byte order as BinaryWriterHelpers.Write(Guid) and
		// ByteSpanReader.ReadGuid.
		Span<byte> src = value.ToByteArray();

		for (var i = 0; i <= 3; ++i)
			dst[i] = src[3 - i];
		for (var i = 4; i <= 5; ++i)
			dst[i] = src[9 - i];
		for (var i = 6; i <= 7; ++i)
			dst[i] = src[13 - i];

		for (var i = 8; i <= 15; ++i)
			dst[i] = src[i];

		return this;
	}

	/// <summary>
	/// Writes a <see cref="short"/> value.
	/// </summary>
	public ByteArrayWriter WriteInt16(short value)
	{
		// All integers are big-endian, which matches ByteSpanReader.
		BinaryPrimitives.WriteInt16BigEndian(NextSpan(sizeof(short)), value);
		return this;
	}

	/// <summary>
	/// Writes a <see cref="ushort"/> value.
	/// </summary>
	public ByteArrayWriter WriteUInt16(ushort value)
	{
		BinaryPrimitives.WriteUInt16BigEndian(NextSpan(sizeof(ushort)), value);
		return this;
	}

	/// <summary>
	/// Writes a <see cref="int"/> value.
	/// </summary>
	public ByteArrayWriter WriteInt32(int value)
	{
		BinaryPrimitives.WriteInt32BigEndian(NextSpan(sizeof(int)), value);
		return this;
	}

	/// <summary>
	/// Writes a <see cref="uint"/> value.
	/// </summary>
	public ByteArrayWriter WriteUInt32(uint value)
	{
		BinaryPrimitives.WriteUInt32BigEndian(NextSpan(sizeof(uint)), value);
		return this;
	}

	/// <summary>
	/// Writes a <see cref="long"/> value.
	/// </summary>
	public ByteArrayWriter WriteInt64(long value)
	{
		BinaryPrimitives.WriteInt64BigEndian(NextSpan(sizeof(long)), value);
		return this;
	}

	/// <summary>
	/// Writes a <see cref="ulong"/> value.
	/// </summary>
	public ByteArrayWriter WriteUInt64(ulong value)
	{
		BinaryPrimitives.WriteUInt64BigEndian(NextSpan(sizeof(ulong)), value);
		return this;
	}

	/// <summary>
	/// Gets the <see cref="ArraySegment{T}"/>, which contains the written contents.
	/// </summary>
	/// <param name="ensureNoBytesLeft">If <see langword="true"/>, a check will be made to ensure that all bytes in the underlying <see cref="ByteArrayWriter"/> have been written, otherwise an exception will be thrown.</param>
	public ArraySegment<byte> AsByteSegment(bool ensureNoBytesLeft = true)
	{
		if (ensureNoBytesLeft)
			EnsureNoBytesLeft();

		// The segment always spans the whole window, even when unwritten bytes remain and the
		// check was skipped.
		return new ArraySegment<byte>(this._Bytes, this._StartingIndex, this._EndIndex - this._StartingIndex);
	}

	/// <summary>
	/// Gets the direct bytes.
	/// </summary>
	/// <param name="ensureNoBytesLeft">If <see langword="true"/>, a check will be made to ensure that all bytes in the underlying <see cref="ByteArrayWriter"/> have been written, otherwise an exception will be thrown.</param>
	public byte[] DirectBytes(bool ensureNoBytesLeft = true)
	{
		if (ensureNoBytesLeft)
			EnsureNoBytesLeft();

		// This is the whole underlying array, including any bytes before the starting index or
		// after the window.
		return this._Bytes;
	}
}
