using System;
using System.Buffers.Binary;
using System.IO;
using GeneralShared;

namespace TelmeVik.CasePackUtilities;

/// <summary>
/// The plain block written just before the encrypted data: what it takes to derive and check the
/// key, the data IV, the expected length of the whole file and the length of the db core that comes
/// first in the decrypted data. Little-endian, after the kind byte 'E':
/// Iterations (4), KeyLength (4), PasswordSalt (32), PasswordVerification (KeyLength),
/// DataFilesIv (16), DataLength (8), DbPlainStreamLength (8).
/// </summary>
public class CasePackEncData
{
    private const byte EncDataSection = (byte)'E';
    public const int SaltLength = 32;
    public const int IvLength = 16;

    public int Iterations { get; }
    public byte[] PasswordSalt { get; }
    public int KeyLength { get; }
    public byte[] PasswordVerification { get; }
    public byte[] DataFilesIv { get; }

    /// <summary>
    /// The length of the whole .cpak file, from the header to the last cipher block.
    /// </summary>
    public ulong DataLength { get; }
    public long DbPlainStreamLength { get; }

    public CasePackEncData(int iterations, byte[] passwordSalt, int keyLength, byte[] passwordVerification, byte[] dataFilesIv, ulong dataLength, long dbPlainStreamLength)
    {
        this.Iterations = iterations;
        this.PasswordSalt = passwordSalt;
        this.KeyLength = keyLength;
        this.PasswordVerification = passwordVerification;
        this.DataFilesIv = dataFilesIv;
        this.DataLength = dataLength;
        this.DbPlainStreamLength = dbPlainStreamLength;
    }

    public static int BlockLength(int keyLength) => 1 + sizeof(int) + sizeof(int) + SaltLength + keyLength + IvLength + sizeof(ulong) + sizeof(long);

    public void To(Stream stream)
    {
        byte[] block = new byte[BlockLength(this.KeyLength)];
        Span<byte> span = block;
        span[0] = EncDataSection;
        BinaryPrimitives.WriteInt32LittleEndian(span[1..], this.Iterations);
        BinaryPrimitives.WriteInt32LittleEndian(span[5..], this.KeyLength);
        this.PasswordSalt.CopyTo(span[9..]);
        this.PasswordVerification.CopyTo(span[(9 + SaltLength)..]);
        this.DataFilesIv.CopyTo(span[(9 + SaltLength + this.KeyLength)..]);
        BinaryPrimitives.WriteUInt64LittleEndian(span[(9 + SaltLength + this.KeyLength + IvLength)..], this.DataLength);
        BinaryPrimitives.WriteInt64LittleEndian(span[(17 + SaltLength + this.KeyLength + IvLength)..], this.DbPlainStreamLength);
        stream.Write(block);
    }

    public static CasePackEncData From(Stream stream)
    {
        if (stream.ReadByte() != EncDataSection)
        {
            throw new InvalidDataException("Not a valid/readable .cpak file.");
        }

        int iterations = BinaryPrimitives.ReadInt32LittleEndian(stream.ReadBytesForce(sizeof(int)));
        int keyLength = BinaryPrimitives.ReadInt32LittleEndian(stream.ReadBytesForce(sizeof(int)));
        byte[] salt = stream.ReadBytesForce(SaltLength);
        byte[] verification = stream.ReadBytesForce(keyLength);
        byte[] iv = stream.ReadBytesForce(IvLength);
        ulong dataLength = BinaryPrimitives.ReadUInt64LittleEndian(stream.ReadBytesForce(sizeof(ulong)));
        long dbPlainStreamLength = BinaryPrimitives.ReadInt64LittleEndian(stream.ReadBytesForce(sizeof(long)));
        return new CasePackEncData(iterations, salt, keyLength, verification, iv, dataLength, dbPlainStreamLength);
    }
}
