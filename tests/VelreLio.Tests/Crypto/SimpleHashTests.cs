using System.Security.Cryptography;
using GeneralCryptoShared;

namespace VelreLio.Tests.Crypto;

public class SimpleHashTests
{
    [Theory]
    [InlineData(SimpleHashType.Md5, "MD5", 128, "900150983cd24fb0d6963f7d28e17f72")]
    [InlineData(SimpleHashType.Sha1, "SHA1", 160, "a9993e364706816aba3e25717850c26c9cd0d89d")]
    [InlineData(SimpleHashType.Sha256, "SHA256", 256, "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad")]
    [InlineData(SimpleHashType.Sha384, "SHA384", 384, "cb00753f45a35e8bb5a03d699ac65007272c32ab0eded1631a8b605a43ff5bed8086072ba1e7cc2358baeca134c825a7")]
    [InlineData(SimpleHashType.Sha512, "SHA512", 512, "ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f")]
    public void EachAlgorithmHashesFindsAndRoundTrips(SimpleHashType type, string name, int bits, string abcHex)
    {
        var alg = SimpleHashAlgorithm.FromType(type);

        Assert.Equal(type, alg.HashType);
        // Lookups return shared instances, so reference equality holds.
        Assert.Same(alg, SimpleHashAlgorithm.FromName(name));
        // Name lookup ignores case.
        Assert.Same(alg, SimpleHashAlgorithm.TryFromName(name.ToLowerInvariant()));
        Assert.Same(alg, SimpleHashAlgorithm.FromBitLength(bits));
        // For example, 256 bits is 32 bytes.
        Assert.Same(alg, SimpleHashAlgorithm.FromByteLength(bits / 8));

        var hash = SimpleHash.ComputeFromUtf8Text("abc", alg);
        Assert.Equal(abcHex, hash.HexLc);
        // ToString gives uppercase hex.
        Assert.Equal(abcHex.ToUpperInvariant(), hash.ToString());
        Assert.Equal(type, hash.HashType);
        Assert.True(alg.IsProperLength(hash.Direct));
        Assert.Equal(hash, alg.ComputeFromStream(new MemoryStream("abc"u8.ToArray())));

        Assert.Equal(hash, SimpleHash.FromHexHash(hash.HexUc, alg));
        Assert.Equal(hash, SimpleHash.FromHexHash(hash.HexLc, alg));
        Assert.Equal(hash, SimpleHash.FromBase64Hash(hash.Base64, alg));
        // Base64 is built once and then returned as the same string instance.
        Assert.Same(hash.Base64, hash.Base64);
    }

    [Fact]
    public void UnknownAlgorithmsAndMismatchedHashesAreRefused()
    {
        Assert.Null(SimpleHashAlgorithm.TryFromType(SimpleHashType.None));
        Assert.Null(SimpleHashAlgorithm.TryFromName("SHA3-256"));
        Assert.Null(SimpleHashAlgorithm.TryFromName(null));
        // No supported algorithm has a length of 224 bits (28 bytes).
        Assert.Null(SimpleHashAlgorithm.TryFromBitLength(224));
        Assert.Null(SimpleHashAlgorithm.TryFromByteLength(28));
        Assert.ThrowsAny<Exception>(() => SimpleHashAlgorithm.FromBitLength(224));

        // The operators are checked directly, apart from Equals.
        Assert.True(SimpleHashAlgorithm.Md5 != SimpleHashAlgorithm.Sha1);
        Assert.False(SimpleHashAlgorithm.Md5 == SimpleHashAlgorithm.Sha1);
        Assert.False(SimpleHashAlgorithm.Sha256.IsProperLength(new byte[20]));
        Assert.Throws<ArgumentException>(() => SimpleHashAlgorithm.Sha256.EnsureProperLength(new byte[20]));

        var bytes = RandomNumberGenerator.GetBytes(32);
        var sha256 = SimpleHash.FromHashBytes(bytes, SimpleHashAlgorithm.Sha256);
        var changed = bytes.ToArray();
        changed[31] ^= 1;
        Assert.NotEqual(sha256, SimpleHash.FromHashBytes(changed, SimpleHashAlgorithm.Sha256));
        Assert.NotEqual(sha256, SimpleHash.FromHashBytes(bytes, SimpleHashAlgorithm.Md5));
        // With no algorithm given, it is taken from the length: 64 bytes means SHA512.
        Assert.Equal(SimpleHashAlgorithm.Sha512, SimpleHash.FromHashBytes(new byte[64]).Algorithm);
    }

    [Fact]
    public void StreamCopyWithHashGivesTheHashOfTheBytes()
    {
        // The odd length means the last chunk is partial, and its bytes must also reach the copy,
        // the count and the hash.
        var data = RandomNumberGenerator.GetBytes(300_001);
        var destination = new MemoryStream();

        var result = new MemoryStream(data).CopyStreamWithHash(destination, SimpleHashAlgorithm.Sha256);

        Assert.Equal(data.Length, result.BytesRead);
        Assert.Equal(data, destination.ToArray());
        Assert.Equal(SimpleHashAlgorithm.Sha256.ComputeFromBytes(data), result.Hash);

        // A null algorithm copies the data without hashing, but the count is still kept.
        var noHash = new MemoryStream(data).CopyStreamWithOptionalHash(new MemoryStream(), null);
        Assert.Equal(data.Length, noHash.BytesRead);
        Assert.Null(noHash.Hash);
    }
}
