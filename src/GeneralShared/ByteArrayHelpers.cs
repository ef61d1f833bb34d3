using System;

namespace GeneralShared;

/// <summary>
/// Convert.ToHexString emits two upper-case digits per byte, so the lower-case form needs one more
/// pass.
/// </summary>
public static class ByteArrayHelpers
{
	/// <summary>
	/// Turns a byte array into a hex string (lower-cased).
	/// </summary>
	public static string ToHexLc(this byte[] value) => Convert.ToHexString(value).ToLowerInvariant();

	/// <summary>
	/// Turns a byte array into a hex string (upper-cased).
	/// </summary>
	public static string ToHexUc(this byte[] value) => Convert.ToHexString(value);
}
