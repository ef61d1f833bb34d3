/*
 * Defines a closed set of five hash algorithm descriptors (MD5, SHA-1, SHA-256, SHA-384 and
 * SHA-512). Each one pairs a type value, a digest bit length, a HashAlgorithmName, a one-shot
 * hashing delegate and a factory for reusable hashers. The static constructor indexes the five
 * instances three ways: by type, by case-insensitive name and by bit length. Every lookup
 * therefore hands back one of the same shared instances. Byte arrays are hashed directly through
 * the one-shot delegate, while text, files and streams go to SimpleHash together with this
 * instance. Equality and hashing rest on the hash type alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using GeneralShared;
using GeneralShared.Collections;

namespace GeneralCryptoShared
{
    // this class represents the complete set of "allowed" hashers for
    // use in cryptography.  Using an established list helps to prevent user
    // error - typos, etc.  Also, it enforces a consistent hash digests size
    // for a given hashing algorithm.  For example, when you use a SHA256
    // hasher, you *know* that the digest will be 256 bits / 32 Bytes in length.
    // So all classes which use this enum can make reasonable assumptions about
    // error checking hash digests, etc.

    // only common hash algorithms are available ("MD5", "SHA1", "SHA256", "SHA384", and "SHA512").

    public partial class SimpleHashAlgorithm : IEquatable<SimpleHashAlgorithm?>
    {


        // primative code examples for all allowed hashers
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly SimpleHashAlgorithm _md5 = new(SimpleHashType.Md5, 128, HashAlgorithmName.MD5, MD5.HashData,
            () => MD5.Create());

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly SimpleHashAlgorithm _sha1 = new(SimpleHashType.Sha1, 160, HashAlgorithmName.SHA1, SHA1.HashData,
            () => SHA1.Create());

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly SimpleHashAlgorithm _sha256 = new(SimpleHashType.Sha256, 256, HashAlgorithmName.SHA256, SHA256.HashData,
            () => SHA256.Create());

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly SimpleHashAlgorithm _sha384 = new(SimpleHashType.Sha384, 384, HashAlgorithmName.SHA384, SHA384.HashData,
            () => SHA384.Create());

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly SimpleHashAlgorithm _sha512 = new(SimpleHashType.Sha512, 512, HashAlgorithmName.SHA512, SHA512.HashData,
            () => SHA512.Create());


        /// <summary>
        /// This is the only field that Equals and GetHashCode compare, so two instances with the
        /// same type are equal whatever their other fields hold.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly SimpleHashType _hashType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int _bitLength; // bit length of the hashes which it returns

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int _byteLength; // byte length of the hashes which it returns

        /// <summary>
        /// Taken from algNameInfo.Name, this string serves as both the case-insensitive lookup key
        /// and the ToString result.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string _hashName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HashAlgorithmName _algNameInfo;

        // Single-use delegate to hash a byte array quickly and easily, in oneshot.
        private readonly Func<byte[], byte[]> _hashBytes;

        // Multi-use delegate to get a new hasher instance.
        private readonly Func<HashAlgorithm> _algorithmCreator;

        /// <summary>
        /// Private, so instances can only be made by code inside this class, such as the five
        /// static fields above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SimpleHashAlgorithm(SimpleHashType hashType, int bitLength, HashAlgorithmName algNameInfo,
            Func<byte[], byte[]> hashBytes
            , Func<HashAlgorithm> algorithmCreator)
        {
            _hashType = hashType;
            _bitLength = bitLength;
            // Integer division, exact for all five lengths because each is a multiple of 8. For
            // example, SHA-384 gives 384 / 8 = 48 bytes.
            _byteLength = bitLength / 8;
            // The null-forgiving operator is relied on here, because the five predefined
            // HashAlgorithmName values used all carry a name.
            _hashName = algNameInfo.Name!;
            _algNameInfo = algNameInfo;
            _hashBytes = hashBytes;
            _algorithmCreator = algorithmCreator;
        }

        // single hasher setup
        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleHashAlgorithm()
        {
            // Static field initializers run before this body, so the five instances already exist
            // here. The array fixes the set that every lookup below can find.
            SimpleHashAlgorithm[] all = { _md5, _sha1, _sha256, _sha384, _sha512 };

            // Index keyed on HashType with the default comparer, backing FromType and TryFromType.
            _byHashType = new FixedKeyedList<SimpleHashType, SimpleHashAlgorithm>(x => x.HashType, all,
                ActionIfKeyExists.Fail, null, null);

            // Names compare with StringComparer.OrdinalIgnoreCase, so "sha256", "Sha256" and
            // "SHA256" all find the same instance.
            _byHashName = new FixedKeyedList<string, SimpleHashAlgorithm>(x => x.HashName, all,
                ActionIfKeyExists.Fail, StringComparer.OrdinalIgnoreCase, null);

            // The bit lengths 128, 160, 256, 384 and 512 are distinct, so a length alone
            // identifies one algorithm.
            _byBitLength = new FixedKeyedList<int, SimpleHashAlgorithm>(x => x.BitLength, all,
                ActionIfKeyExists.Fail, null, null);
        }

        public static SimpleHashAlgorithm Md5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _md5;
        }

        public static SimpleHashAlgorithm Sha1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _sha1;
        }

        public static SimpleHashAlgorithm Sha256
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _sha256;
        }

        public static SimpleHashAlgorithm Sha384
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _sha384;
        }

        public static SimpleHashAlgorithm Sha512
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _sha512;
        }

        public SimpleHashType HashType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _hashType;
        }

        public int BitLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _bitLength;
        }

        public int ByteLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _byteLength;
        }

        public string HashName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _hashName;
        }
        public HashAlgorithmName AlgNameInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _algNameInfo;
        }

        /// <summary>
        /// Each call runs the factory, such as SHA256.Create(), and yields a new HashAlgorithm.
        /// That object is IDisposable and is not shared between calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HashAlgorithm CreateHasher() => _algorithmCreator();


        /// <summary>
        /// Only the length is checked, not the content. For Sha1, any 20-byte span passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsProperLength(ReadOnlySpan<byte> bytes)
        {
            return bytes.Length == _byteLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnsureProperLength(ReadOnlySpan<byte> bytes)
        {
            // For example, Sha256 given 31 bytes throws "A SHA256 hash must be 32 bytes long, not
            // 31." with the parameter name bytes.
            if (!IsProperLength(bytes))
                throw new ArgumentException($"A {_hashName} hash must be {_byteLength} bytes long, not {bytes.Length}.", nameof(bytes));
        }

        /// <summary>
        /// Returns null instead of throwing when the value is not one of the five indexed types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm? TryFromType(SimpleHashType hashType) => _byHashType.TryByKey(hashType, out var alg) ? alg : null;


        /// <summary>
        /// A null name short-circuits to null before the index is consulted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm? TryFromName(string? algorithmName) => algorithmName is not null && _byHashName.TryByKey(algorithmName, out var alg) ? alg : null;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm? TryFromBitLength(int bitLength) => _byBitLength.TryByKey(bitLength, out var alg) ? alg : null;

        /// <summary>
        /// Converts bytes to bits before lookup. For example, 48 becomes 384 and finds Sha384,
        /// while 3 becomes 24 and finds nothing, giving null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm? TryFromByteLength(int byteLength) => TryFromBitLength(byteLength * 8);
        /// <summary>
        /// Unlike the Try variants, this goes through ByKey and returns a non-nullable result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm FromType(SimpleHashType hashType)
        {
            return _byHashType.ByKey(hashType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm FromName(string algorithmName) => _byHashName.ByKey(algorithmName);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm FromBitLength(int bitLength)
        {
            return _byBitLength.ByKey(bitLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SimpleHashAlgorithm FromByteLength(int byteLength)
        {
            // For example, 64 bytes becomes 512 bits and resolves to Sha512.
            return FromBitLength(byteLength * 8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleHash ComputeFromBytes(byte[] bytes)
        {
            // The one-shot delegate, such as SHA256.HashData, produces the digest, and it is
            // wrapped together with this algorithm so the result knows its own type.
            return SimpleHash.FromHashBytes(_hashBytes(bytes), this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleHash ComputeFromUtf8Text(string value)
        {
            // This and the following compute methods pass this instance on to the matching
            // SimpleHash static. Their optional hashOptions may stay null.
            return SimpleHash.ComputeFromUtf8Text(value, this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleHash ComputeFromFileInfo(FileInfo file, SimpleHashOptions? hashOptions = null)
        {
            return SimpleHash.ComputeFromFileInfo(file, this, hashOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleHash ComputeFromFile(string filepath, SimpleHashOptions? hashOptions = null)
        {
            return SimpleHash.ComputeFromFile(filepath, this, hashOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleHash ComputeFromStream(Stream stream, SimpleHashOptions? hashOptions = null)
        {
            return SimpleHash.ComputeFromStream(stream, this, hashOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSameAlgorithm(SimpleHashAlgorithm? other) => Equals(other);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => _hashName;

        /// <summary>
        /// Uses the enum's integer value, which stays consistent with Equals because both depend
        /// only on _hashType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() => (int)_hashType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object? obj) => Equals(obj as SimpleHashAlgorithm);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(SimpleHashAlgorithm? other) => other is not null && _hashType == other._hashType;

        /// <summary>
        /// Handles a null left side explicitly: null == null is true, and null == instance is
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(SimpleHashAlgorithm? left, SimpleHashAlgorithm? right) => left is null ? right is null : left.Equals(right);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(SimpleHashAlgorithm? left, SimpleHashAlgorithm? right) => !(left == right);
    }
}
