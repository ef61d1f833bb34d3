/*
 * Encrypts and decrypts byte payloads with the Inferno library's encrypt-then-MAC transforms,
 * keyed by a SimpleAeadInfo that pairs a SimpleAead256Key with an optional label. Each static
 * method builds a fresh SimpleAeadEncryptor or SimpleAeadDecryptor, pushes the whole segment
 * through TransformFinalBlock in one call, and disposes the transform. The instance methods
 * forward to the static ones with the stored Info. DecryptOrFail lets a failed decryption throw,
 * while DecryptOrNull and Authenticate turn the failure into null or false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using SecurityDriven.Inferno;

namespace GeneralCryptoShared;


public class SimpleAead
{
    public SimpleAeadInfo Info { get; }


    public SimpleAead(SimpleAeadInfo info) => this.Info = info;


    public SimpleAead(SimpleAead256Key key, SimpleAeadLabel? label) : this(new(key, label)) { }


    public SimpleAeadCiphertext Encrypt(SimpleAeadPlaintext plaintext) => Encrypt(this.Info, plaintext);

    public SimpleAeadPlaintext? DecryptOrNull(SimpleAeadCiphertext ciphertext) => DecryptOrNull(this.Info, ciphertext);

    public SimpleAeadPlaintext DecryptOrFail(SimpleAeadCiphertext ciphertext) => DecryptOrFail(this.Info, ciphertext);

    public bool Authenticate(SimpleAeadCiphertext ciphertext) => Authenticate(this.Info, ciphertext);

    public static SimpleAeadCiphertext Encrypt(SimpleAeadInfo info, SimpleAeadPlaintext plaintext)
    {
        using var encryptor = new SimpleAeadEncryptor(info);
        // Only the slice given by the plaintext segment's offset and count is encrypted, and the
        // new output array is then length-checked by FromBytes.
        return SimpleAeadCiphertext.FromBytes(encryptor.TransformFinalBlock(plaintext.PlainBytes.Array!, plaintext.PlainBytes.Offset, plaintext.PlainBytes.Count));
    }


    public static SimpleAeadPlaintext? DecryptOrNull(SimpleAeadInfo info, SimpleAeadCiphertext ciphertext)
    {
        // Any exception becomes null, whether from a failed check or from malformed input, so the
        // caller cannot tell why decryption failed.
        try { return DecryptOrFail(info, ciphertext); }
        catch { return null; }
    }


    public static SimpleAeadPlaintext DecryptOrFail(SimpleAeadInfo info, SimpleAeadCiphertext ciphertext)
    {
        using var decryptor = new SimpleAeadDecryptor(info);
        return SimpleAeadPlaintext.FromBytes(decryptor.TransformFinalBlock(ciphertext.CipherBytes.Array!, ciphertext.CipherBytes.Offset, ciphertext.CipherBytes.Count));
    }


    public static bool Authenticate(SimpleAeadInfo info, SimpleAeadCiphertext ciphertext)
    {
        try
        {
            // In authenticate-only mode, an empty result counts as success and any exception
            // counts as failure.
            using var decryptor = new SimpleAeadDecryptor(info, true);
            return decryptor.TransformFinalBlock(ciphertext.CipherBytes.Array!, ciphertext.CipherBytes.Offset, ciphertext.CipherBytes.Count).Length == 0;
        }
        catch { return false; }
    }


    public SimpleAeadEncryptor CreateEncryptor() => new(this.Info);


    public SimpleAeadDecryptor CreateDecryptor() => new(this.Info);
}


public class SimpleAeadInfo
{
    public SimpleAead256Key Key { get; }

    public SimpleAeadLabel? Label { get; }


    /// <summary>
    /// Each read builds a new array, so no transform shares the key's own storage.
    /// </summary>
    public byte[] KeyBytes => this.Key.KeyBytes.ToArray();

    public ArraySegment<byte>? LabelBytes => this.Label?.LabelBytes;

    /// <summary>
    /// LabelBytes is null when the info has no label, and this method throws ApplicationException
    /// instead.
    /// </summary>
    public ArraySegment<byte> LabelBytesOrFail() => this.LabelBytes ?? throw new ApplicationException("Missing label.");


    public SimpleAeadInfo(SimpleAead256Key key, SimpleAeadLabel? label)
    {
        this.Key   = key;
        this.Label = label;
    }


    /// <summary>
    /// Uses a random key and a random label of labelLength bytes, or 32 bytes when no length is
    /// given.
    /// </summary>
    public static SimpleAeadInfo AutoGen(int? labelLength = null) => new(SimpleAead256Key.AutoGen(), SimpleAeadLabel.FromBytes(RngOps.GetBytes(labelLength ?? SimpleAeadLabel.DefaultLabelSizeInBytes)));

}


public class SimpleAeadCiphertext
{
    private readonly ArraySegment<byte> _cipherBytes;

    public ArraySegment<byte> CipherBytes { get => this._cipherBytes; }


    [SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident")]
    public SimpleAeadCiphertext(ArraySegment<byte> cipherBytes) => this._cipherBytes = cipherBytes;


    /// <summary>
    /// This is the byte count less the 28 bytes FromSegment requires at minimum, so a 40-byte
    /// ciphertext reports 12.
    /// </summary>
    public int Count => this.CipherBytes.Count - 28;


    public static SimpleAeadCiphertext FromSegment(ArraySegment<byte> cipherBytes)
    {
        // A segment with no array, or one shorter than 12 + 16 bytes, is rejected here.
        if (cipherBytes.Array == null || cipherBytes.Count < 12 + 16) throw new ArgumentException("Ciphertext is too short.", nameof(cipherBytes));
        return new SimpleAeadCiphertext(cipherBytes);
    }


    public static SimpleAeadCiphertext FromBytes(byte[] cipherBytes) => FromSegment(new(cipherBytes));


    public static SimpleAeadCiphertext CopyFromSpan(Span<byte> cipherBytes) => FromBytes(cipherBytes.ToArray());
}
