using System;

namespace GeneralShared;

/// <summary>
/// Contains helper methods for an array segment.
/// </summary>
public static class ArraySegmentHelpers
{
	/// <summary>
	/// Wraps the segment within a generic reader.
	/// </summary>
	public static ByteSpanReader ToReader(this ArraySegment<byte> segment, int startingIndex = 0) => new(segment, startingIndex);
}
