/*
 * Holds digest bytes tagged with a SimpleHashAlgorithm, defaulting to Sha512 when none is given.
 * Instances come from existing bytes, hex or Base64 text, or from hashing bytes, UTF-8 text, a
 * file or a stream through the algorithm's hasher. The bytes are read back only as copies, or as
 * hex and Base64 strings. Those strings are built on first access and cached in nullable fields
 * through CachedOrCompute. Equality needs the same HashType and identical bytes. GetHashCode uses
 * the uppercase hex, so equal instances produce equal codes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace GeneralCryptoShared
{
    /// <summary>
    /// A cryptographically sized hash of some given length, or size.
    /// </summary>
    public class SimpleHash : IEquatable<SimpleHash>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly SimpleHashAlgorithm m_Algorithm;

        /// <summary>
        /// FromHashBytes(byte[]) stores the caller's array as is; the other factory overloads pass
        /// freshly copied arrays.
        /// </summary>
        private readonly byte[] m_HashBytes;
        /// <summary>
        /// These three caches stay null until the matching property is first read, and are then
        /// filled once.
        /// </summary>
        private string? m_Base64;
        private string? m_HexUc;
        private string? m_HexLc;

        public SimpleHashAlgorithm Algorithm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_Algorithm;
        }

        /// <summary>
        /// Part of the equality test in IsSameHash, alongside the bytes.
        /// </summary>
        public SimpleHashType HashType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Algorithm.HashType;
        }

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SimpleHash(byte[] bytes, SimpleHashAlgorithm? alg)
        {
            m_HashBytes = bytes;
            // A null algorithm falls back to Sha512, the same default FromHashBytes applies.
            m_Algorithm = alg ?? SimpleHashAlgorithm.Sha512;
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromHashBytes(byte[] bytes, SimpleHashAlgorithm? alg = default)
        {
            alg ??= SimpleHashAlgorithm.Sha512;

            AS.Assert(alg != null, ">>> Algorithm cannot be NULL in method FromHashBytes");
            AS.Assert(bytes != null, ">>> bytes cannot be NULL in method FromHashBytes");

            // The byte count is not checked against the algorithm, so any length is accepted.
            return new SimpleHash(bytes, alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromHashBytesMakeCopy(byte[] bytes, SimpleHashAlgorithm? alg = default)
        {
            // The copy lets the caller reuse or clear its array afterwards; ComputeFromStream
            // depends on this before zeroing its digest.
            return FromHashBytes(bytes.ToArray(), alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromHashBytes(ReadOnlySpan<byte> bytes, SimpleHashAlgorithm? alg = default)
        {
            return FromHashBytes(bytes.ToArray(), alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromHashBytes(ArraySegment<byte> bytes, SimpleHashAlgorithm? alg = default)
        {
            return FromHashBytes(bytes.ToArray(), alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromHashBytes(IEnumerable<byte> bytes, SimpleHashAlgorithm? alg = default)
        {
            return FromHashBytes(bytes.ToArray(), alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromHexHash(ReadOnlySpan<char> hexHash, SimpleHashAlgorithm? alg = default)
        {
            // Accepts either letter case; for example, "0AFF" becomes {0x0A, 0xFF}. An odd length
            // or a non-hex character throws FormatException.
            byte[] bytes = Convert.FromHexString(hexHash);
            return FromHashBytes(bytes, alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash FromBase64Hash(string base64Hash, SimpleHashAlgorithm? alg = default)
        {
            // Invalid Base64 input throws FormatException before any instance is built.
            byte[] bytes = Convert.FromBase64String(base64Hash);
            return FromHashBytes(bytes, alg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash ComputeFromBytes(byte[] bytes, SimpleHashAlgorithm alg)
        {
            return alg.ComputeFromBytes(bytes);
        }

        /// <summary>
        /// Compute a SimpleHash from a string by encoding the string into UTF-8.
        /// </summary>
        /// <param name="value">
        /// A string to convert to bytes through UTF-8 encoding, and then to hash.
        /// </param>
        /// <param name="alg">
        /// The SimpleHashAlgorithm to hash with.
        /// </param>
        /// <returns>
        /// A new instance of the SimpleHash class encapsulating the computed hash for the string.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash ComputeFromUtf8Text(string value, SimpleHashAlgorithm alg)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            // The UTF-8 copy of the text is zeroed after hashing so those bytes do not stay in
            // this array.
            var result = ComputeFromBytes(bytes, alg);

            // Return ZEROS to this array before releasing it
            Array.Fill<byte>(bytes, 0);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash ComputeFromFileInfo(FileInfo file, SimpleHashAlgorithm alg, SimpleHashOptions? hashOptions = default)
        {
            throw new NotSupportedException("Method needs an update before it can be used.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash ComputeFromFile(string filepath, SimpleHashAlgorithm alg, SimpleHashOptions? hashOptions = default)
        {
            // The using declaration disposes the file stream after hashing, also when hashing
            // throws.
            using var stream = File.OpenRead(filepath);
            return ComputeFromStream(stream, alg, hashOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHash ComputeFromStream(Stream stream, SimpleHashAlgorithm alg, 
            SimpleHashOptions? options = null)
        {
            using var hasher = alg.CreateHasher();
            // Reads from the stream's current position to its end; an already-consumed stream
            // hashes only what remains.
            var hashBytes = hasher.ComputeHash(stream);
            // The copy is taken before the fill below, so zeroing hashBytes does not wipe the
            // stored result.
            var result    = FromHashBytesMakeCopy(hashBytes, alg);
            Array.Fill<byte>(hashBytes, 0);
            
            return result;
        }

        #region Helper Methods
        /// <summary>
        /// Updates the caller's field through ref. There is no locking, so two threads may both
        /// compute, but they produce the same string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CachedOrCompute(ref string? value, Func<string> compute)
        {
            // Returns the cached string when it is non-null, otherwise computes and caches it.
            return value ??= compute();
        }
        #endregion

        // MEMBERS ///////////
        public string HexUc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BuildHexUc();
            }
        }

        public string HexLc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uses the hex from Convert.ToHexString, lowercased; for example, bytes {0xAB}
                // give "ab" here and "AB" from HexUc.
                return BuildHexLc();
            }
        }

        public string Base64
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BuildBase64();
            }
        }

        /// <summary>
        /// Each read returns a new array, so callers cannot alter the stored digest.
        /// </summary>
        public byte[] Direct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_HashBytes.ToArray();
        }

        /// <summary>
        /// Also a fresh copy on every read.
        /// </summary>
        public IReadOnlyList<byte> ByteList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new List<byte>(m_HashBytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameHash(SimpleHash? other)
        {
            // Null gives false. Identical bytes under a different HashType also compare unequal.
            return other is not null && this.HashType == other.HashType && m_HashBytes.AsSpan().SequenceEqual(other.m_HashBytes);
        }
        
        //OVERRIDE METHODS ////////
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.HexUc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Int32 GetHashCode()
        {
            // Equal instances have equal bytes and so equal hex strings; leaving HashType out
            // still keeps the hash-code rule.
            return this.HexUc.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Boolean Equals(Object? obj)
        {
            // A non-SimpleHash argument becomes null through "as", which yields false.
            return this.Equals(obj as SimpleHash);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean Equals(SimpleHash? other)
        {
            // The same instance returns true at once. Otherwise the decision rests on
            // IsSameHash.
            return ReferenceEquals(this, other) || this.IsSameHash(other);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean operator ==(SimpleHash? left, SimpleHash? right)
        {
            // Two nulls are equal; exactly one null is unequal. Otherwise the comparison goes to
            // Equals.
            if (left is null || right is null)
                return left is null && right is null;
            return left.Equals(right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean operator !=(SimpleHash? left, SimpleHash? right)
        {
            return !(left == right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private String BuildHexUc()
        {
            return CachedOrCompute(ref m_HexUc, () =>
            Convert.ToHexString(m_HashBytes));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private String BuildHexLc()
        {
            return CachedOrCompute(ref m_HexLc, () =>
            Convert.ToHexString(m_HashBytes).ToLower());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private String BuildBase64()
        {
            return CachedOrCompute(ref m_Base64, () =>
            Convert.ToBase64String(m_HashBytes));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleHash()
        {
            VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
            VelreLio.Factories.AccountIteratorFactory.SetDatabase();
        }
    }
}
