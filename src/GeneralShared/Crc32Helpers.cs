/*
 * Computes a table-driven checksum: a 256-entry lookup table is built once when the type
 * initializes, then each input byte indexes it to update a running value.
 */
using System;

namespace GeneralShared;

/// <summary>
/// Contains the implementation of CRC-32.
/// </summary>
public static class Crc32Helpers
{
	private static readonly uint[] _Table = new Func<uint[]>(() =>
	{
		var createTable = new uint[256];

		for (uint i = 0; i <= 255; i++)
		{
			var entry = i;
			for (var j = 0; j <= 7; j++)
				if ((entry & 0x1) == 0x1)
					entry = (0xEDB88320 ^ ((entry >> 1) & 0x7FFFFFFF));
				else
					entry = ((entry >> 1) & 0x7FFFFFFF);

			createTable[i] = entry;
		}

		return createTable;
	})();

	/// <summary>
	/// Gets a crc32 value.
	/// </summary>
	public static uint GetCrc32(this ArraySegment<byte> bytes)
	{
		// The register starts as all ones and is complemented at the end, so an empty segment
		// yields zero.
		var crc = 0xFFFFFFFF;
		foreach (var b in bytes)
			crc = (crc >> 8) ^ _Table[(crc ^ b) & 0xFF];
		return ~crc;
	}
}
