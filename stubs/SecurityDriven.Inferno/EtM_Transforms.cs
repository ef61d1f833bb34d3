// Stand-in for SecurityDriven.Inferno's EtM_EncryptTransform and EtM_DecryptTransform:
// encrypt-then-MAC with the BCL. Per message, a random 12-byte nonce; HKDF-SHA-256 derives a
// 32-byte AES-256 key and a 32-byte HMAC key from the key (input), the nonce (HKDF salt) and the
// caller's salt (HKDF info). The plaintext is encrypted with AES-256 in CTR mode and a 16-byte tag
// (HMAC-SHA-256, truncated) is taken over nonce and ciphertext. Output: nonce || ciphertext || tag,
// 12 + 16 bytes more than the plaintext, as SimpleAeadCiphertext takes it.
// Both transforms gather their input and do the work in TransformFinalBlock, so the decryptor
// checks the tag (in constant time) before anything is decrypted.
using System.Buffers.Binary;
using System.Security.Cryptography;

namespace SecurityDriven.Inferno;

internal static class EtM_Transform
{
    internal const int NonceLength = 12;
    internal const int TagLength   = 16;
    internal const int BlockSize   = 16;

    internal static (byte[] EncKey, byte[] MacKey) DeriveKeys(byte[] key, ArraySegment<byte>? salt, ReadOnlySpan<byte> nonce)
    {
        var keys = HKDF.DeriveKey(HashAlgorithmName.SHA256, key, 64, nonce.ToArray(), salt?.ToArray() ?? []);
        return (keys[..32], keys[32..]);
    }

    internal static byte[] Tag(byte[] macKey, ReadOnlySpan<byte> nonceAndCiphertext) => HMACSHA256.HashData(macKey, nonceAndCiphertext)[..TagLength];

    /// <summary>AES-256-CTR: XORs data with the encrypted big-endian block counter, from 0.</summary>
    internal static void Ctr(byte[] encKey, ReadOnlySpan<byte> input, Span<byte> output)
    {
        var counters = new byte[(input.Length + BlockSize - 1) / BlockSize * BlockSize];
        for (var i = 0; i < counters.Length / BlockSize; i++)
            BinaryPrimitives.WriteInt64BigEndian(counters.AsSpan(i * BlockSize + 8, 8), i);

        using var aes = Aes.Create();
        aes.Key = encKey;
        var keyStream = aes.EncryptEcb(counters, PaddingMode.None);
        for (var i = 0; i < input.Length; i++) output[i] = (byte)(input[i] ^ keyStream[i]);
        CryptographicOperations.ZeroMemory(keyStream);
    }
}

public abstract class EtM_TransformBase : ICryptoTransform
{
    protected readonly byte[] Key;
    protected readonly ArraySegment<byte>? Salt;
    private readonly MemoryStream _Input = new();

    protected EtM_TransformBase(byte[] key, ArraySegment<byte>? salt)
    {
        this.Key  = key;
        this.Salt = salt;
    }

    public bool CanReuseTransform => false;

    public bool CanTransformMultipleBlocks => true;

    public int InputBlockSize => EtM_Transform.BlockSize;

    public int OutputBlockSize => EtM_Transform.BlockSize;

    /// <summary>Gathers the input; all output comes from TransformFinalBlock.</summary>
    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        this._Input.Write(inputBuffer, inputOffset, inputCount);
        return 0;
    }

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        this._Input.Write(inputBuffer, inputOffset, inputCount);
        return this.TransformAll(this._Input.GetBuffer().AsSpan(0, (int)this._Input.Length));
    }

    protected abstract byte[] TransformAll(ReadOnlySpan<byte> input);

    public void Dispose()
    {
        CryptographicOperations.ZeroMemory(this._Input.GetBuffer());
        this._Input.Dispose();
    }
}

public class EtM_EncryptTransform : EtM_TransformBase
{
    public EtM_EncryptTransform(byte[] key, ArraySegment<byte>? salt = null) : base(key, salt) { }

    protected override byte[] TransformAll(ReadOnlySpan<byte> input)
    {
        var output = new byte[EtM_Transform.NonceLength + input.Length + EtM_Transform.TagLength];
        var nonce  = output.AsSpan(0, EtM_Transform.NonceLength);
        RandomNumberGenerator.Fill(nonce);

        var (encKey, macKey) = EtM_Transform.DeriveKeys(this.Key, this.Salt, nonce);
        EtM_Transform.Ctr(encKey, input, output.AsSpan(EtM_Transform.NonceLength, input.Length));
        EtM_Transform.Tag(macKey, output.AsSpan(0, EtM_Transform.NonceLength + input.Length)).CopyTo(output.AsSpan(EtM_Transform.NonceLength + input.Length));
        CryptographicOperations.ZeroMemory(encKey);
        CryptographicOperations.ZeroMemory(macKey);
        return output;
    }
}

public class EtM_DecryptTransform : EtM_TransformBase
{
    public EtM_DecryptTransform(byte[] key, ArraySegment<byte>? salt = null, bool authenticateOnly = false) : base(key, salt)
        => this.IsAuthenticateOnly = authenticateOnly;

    /// <summary>With this set, the input is only checked and the final block is empty.</summary>
    public bool IsAuthenticateOnly { get; }

    /// <summary>True once the final block has passed the check.</summary>
    public bool IsComplete { get; private set; }

    protected override byte[] TransformAll(ReadOnlySpan<byte> input)
    {
        var cipherLength = input.Length - EtM_Transform.NonceLength - EtM_Transform.TagLength;
        if (cipherLength < 0) throw new CryptographicException("Ciphertext is too short.");

        var (encKey, macKey) = EtM_Transform.DeriveKeys(this.Key, this.Salt, input[..EtM_Transform.NonceLength]);
        try
        {
            var tag = EtM_Transform.Tag(macKey, input[..(EtM_Transform.NonceLength + cipherLength)]);
            if (!CryptographicOperations.FixedTimeEquals(tag, input[(EtM_Transform.NonceLength + cipherLength)..]))
                throw new CryptographicException("Authentication failed.");

            var output = this.IsAuthenticateOnly ? [] : new byte[cipherLength];
            if (!this.IsAuthenticateOnly) EtM_Transform.Ctr(encKey, input.Slice(EtM_Transform.NonceLength, cipherLength), output);
            this.IsComplete = true;
            return output;
        }
        finally
        {
            CryptographicOperations.ZeroMemory(encKey);
            CryptographicOperations.ZeroMemory(macKey);
        }
    }
}
