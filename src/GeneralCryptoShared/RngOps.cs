using System;
using System.Collections.Generic;
using SecurityDriven.Inferno;

namespace GeneralCryptoShared;


/// <summary>
/// All members share one CryptoRandom instance, so callers of GetRandom draw from the same
/// generator as the helpers here.
/// </summary>
public static class RngOps
{
    private static readonly CryptoRandom _Random = new();

    /// <summary>
    /// Gets access to an instance of the """provably cryptographic""" random number generator implementation used by this assembly.
    /// </summary>
    /// <returns>
    /// A CryptoRandom instance connected to the engine used by this assembly.
    /// </returns>
    public static CryptoRandom GetRandom() => _Random;


    /// <summary>
    /// Gets an array containing the specified number of cryptographically strong random bytes.
    /// </summary>
    /// <param name="count">The number of bytes to generate.</param>
    /// <returns>A byte array containing the specified number of cryptographically strong random bytes.</returns>
    public static byte[] GetBytes(int count) => _Random.NextBytes(count);


    /// <summary>
    /// Fills a specified span with cryptographically strong random bytes.
    /// </summary>
    /// <param name="bytes">Out-parameter. The span to be filled with random bytes.</param>
    public static void FillBytes(Span<byte> bytes) => _Random.NextBytes(bytes);


    /// <summary>
    /// Fills an array with cryptographically strong random bytes.
    /// </summary>
    /// <param name="bytes">An array to be filled with random bytes.</param>
    public static void FillBytes(byte[] bytes) => _Random.NextBytes(bytes);


    /// <summary>
    /// Creates a cryptographically strong random string by making indexes into the provided set of characters and using the encoded values.
    /// </summary>
    /// <param name="count">Number of random characters in the string.</param>
    /// <param name="characterSet">The set of allowable characters to use when generating the random string.</param>
    /// <returns>A string of the given length with randomized characters from the given set.</returns>
    public static string FromCharSet(int count, IReadOnlyList<char> characterSet)
    {
        // A count of zero passes and yields an empty string. An empty set is rejected because no
        // index can be drawn from it.
        if (count < 0)           throw new ArgumentException("May not be negative", nameof(count));
        if (characterSet.Count == 0) throw new ArgumentException("May not be empty",    nameof(characterSet));

        var chars  = new char[count];

        // Draws each index evenly from 0 to the set size less one, so every character is equally
        // likely, whatever the set's size (a byte modulo the size would favour some, and reach no
        // character past the 256th).
        for (var i = 0; i < count; i++) chars[i] = characterSet[_Random.Next(characterSet.Count)];
        return new(chars);
    }
}
