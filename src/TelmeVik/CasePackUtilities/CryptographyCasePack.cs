using System.IO;
using System.Security.Cryptography;
using GeneralCrypto;

namespace TelmeVik.CasePackUtilities;

/// <summary>
/// The pack's data is AES-256-CBC with PKCS7 padding, under a key derived from the password with
/// PBKDF2 (GeneralContentAccess.DeriveKey).
/// </summary>
public static class CryptographyCasePack
{
    public const int KeyLength = 32;

    /// <summary>
    /// Writes the plain CasePackEncData block at the stream's position and returns the stream that
    /// encrypts what follows. The file stream stays open when it is disposed, so the header can
    /// still be rewritten.
    /// </summary>
    public static CryptoStream ApplyOutboundEncryption(Stream outStream, string password, int iterations, long dbPlainLength, long filesPlainLength)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(CasePackEncData.SaltLength);
        byte[] key = GeneralContentAccess.DeriveKey(password, salt, iterations, KeyLength);
        byte[] iv = RandomNumberGenerator.GetBytes(CasePackEncData.IvLength);
        // Padding always adds 1 to 16 bytes, so the cipher length is known before anything is written.
        long cipherLength = ((dbPlainLength + filesPlainLength) / 16 + 1) * 16;
        ulong dataLength = (ulong)(outStream.Position + CasePackEncData.BlockLength(KeyLength) + cipherLength);
        // The pack keeps only a hash of the key, which the reader checks the password against.
        new CasePackEncData(iterations, salt, KeyLength, SHA256.HashData(key), iv, dataLength, dbPlainLength).To(outStream);
        return new CryptoStream(outStream, Aes.Create().CreateEncryptor(key, iv), CryptoStreamMode.Write, leaveOpen: true);
    }

    public static ICryptoTransform CreateInboundDecrypter(byte[] key, byte[] iv) => Aes.Create().CreateDecryptor(key, iv);
}
