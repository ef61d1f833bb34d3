using System;
using System.Buffers.Binary;

namespace GeneralShared;

/// <summary>
/// This class is used to assist with de-serializing data from a byte array.
/// </summary>
public class ByteSpanReader
{
	/// <summary>
	/// Position indexes into this segment, so the segment's Offset is added only when touching the
	/// underlying array.
	/// </summary>
	private readonly ArraySegment<byte> m_Segment;

	/// <summary>
	/// Creates a new <see cref="ByteSpanReader"/> instance.
	/// </summary>
	public ByteSpanReader(ArraySegment<byte> input, int startingIndex = 0)
	{
		this.m_Segment = input;
		// startingIndex only sets the first Position; BytesLeftToRead then starts at Count minus
		// startingIndex.
		this.Position = startingIndex;
	}

	/// <summary>
	/// The amount of bytes left to read.
	/// </summary>
	public int BytesLeftToRead => this.m_Segment.Count - this.Position;

	/// <summary>
	/// The current position of the reader (NOT relative to the starting index).
	/// </summary>
	public int Position { get; private set; }

	/// <summary>
	/// Reads a certain amount of bytes, returning a new <see cref="ByteSpanReader"/> which wraps the same array as this instance, but within a specific position.
	/// </summary>
	public ByteSpanReader ReadToReader(int count) => new(ReadNext(count), 0);

	/// <summary>
	/// Reads a certain amount of bytes, returning the read segment.
	/// </summary>
	public ArraySegment<byte> ReadNext(int count)
	{
		// The check comes before advancing, so a failed read leaves Position unchanged.
		if (this.Position + count > this.m_Segment.Count)
			throw new Exception(@"There are insufficient bytes left to read.");

		// This is a view, not a copy: later changes to the array show through it.
		var ret = new ArraySegment<byte>(this.m_Segment.Array, this.m_Segment.Offset + this.Position, count);

		this.Position += count;
		
		return ret;
	}

	/// <summary>
	/// Reads a certain amount of bytes, returning the read data as a new array.
	/// </summary>
	public byte[] ReadToNewArray(int count)
	{
		if (this.Position + count > this.m_Segment.Count)
			throw new Exception(@"There are insufficient bytes left to read.");

		var ret = new byte[count];

		// Unlike ReadNext, this copies, so the result is independent of the source array.
		Array.Copy(this.m_Segment.Array, this.m_Segment.Offset + this.Position, ret, 0, count);

		this.Position += count;

		return ret;
	}

	/// <summary>
	/// Reads a certain amount of bytes, without returning them.
	/// </summary>
	public void Skip(int count) => ReadNext(count);

	/// <summary>
	/// Reads a byte.
	/// </summary>
	public byte ReadByte() => this.ReadNext(1)[0];

	/// <summary>
	/// Reads an <see cref="short"/> value.
	/// </summary>
	public short ReadInt16() => BinaryPrimitives.ReadInt16BigEndian(ReadNext(sizeof(short)));

	/// <summary>
	/// Reads a <see cref="ushort"/> value.
	/// </summary>
	public ushort ReadUInt16() => BinaryPrimitives.ReadUInt16BigEndian(ReadNext(sizeof(ushort)));

	/// <summary>
	/// Reads an <see cref="int"/> value.
	/// </summary>
	public int ReadInt32() => BinaryPrimitives.ReadInt32BigEndian(ReadNext(sizeof(int)));

	/// <summary>
	/// Reads a <see cref="uint"/> value.
	/// </summary>
	public uint ReadUInt32() => BinaryPrimitives.ReadUInt32BigEndian(ReadNext(sizeof(uint)));

	/// <summary>
	/// Reads a <see cref="long"/> value.
	/// </summary>
	public long ReadInt64() => BinaryPrimitives.ReadInt64BigEndian(ReadNext(sizeof(long)));

	/// <summary>
	/// Reads a <see cref="ulong"/> value.
	/// </summary>
	public ulong ReadUInt64() => BinaryPrimitives.ReadUInt64BigEndian(ReadNext(sizeof(ulong)));

	/// <summary>
	/// Reads a <see cref="DateTimeOffset"/> value.
	/// </summary>
	public DateTimeOffset ReadDateTimeOffset() => DateTimeOffsetHelpers.FromByteSpan(ReadNext(DateTimeOffsetHelpers.ByteCount));

	/// <summary>
	/// Reads a <see cref="Guid"/> value.
	/// </summary>
	public Guid ReadGuid()
	{
		// flip some bytes to get ordering correct
		var src = ReadNext(16);
		Span<byte> dst = stackalloc byte[16];

		// The swap is its own inverse, which undoes ByteArrayWriter.WriteGuid and returns to the
		// ToByteArray layout that new Guid(span) expects.
		for (var i = 0; i <= 3; ++i)
			dst[i] = src[3 - i];
		for (var i = 4; i <= 5; ++i)
			dst[i] = src[9 - i];
		for (var i = 6; i <= 7; ++i)
			dst[i] = src[13 - i];

		for (var i = 8; i <= 15; ++i)
			dst[i] = src[i];

		return new Guid(dst);
	}

	/// <summary>
	/// Ensures that there are no bytes left to read, otherwise an exception is thrown for any bytes still left.
	/// </summary>
	public void EnsureNoBytesLeft(Func<int, Exception> exceptionToShow = null)
	{
		var left = this.BytesLeftToRead;
		if (left > 0)
		{
			var val = exceptionToShow == null ?
				new Exception($@"There are still `{left}` bytes left to read at index `{this.Position}`.") :
				exceptionToShow(left);

			throw val;
		}

	}
}
