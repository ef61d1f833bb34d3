using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using GeneralCryptoShared;
using GeneralShared;

namespace TelmeVik.CasePackUtilities
{
    /// <summary>
    /// The db core file as a pack file, so it goes through the same copy and hash path as the files.
    /// </summary>
    public class InstructBuiltInternalDbCorePackFile : ICasePackFile
    {
        public InstructBuiltInternalDbCorePackFile(FileStream source) => this.SourceData = source;

        public Stream SourceData { get; }
        public CasePackTempId TempId => default;
        public long OldId => 0;
        public long FileSize => this.SourceData.Length;
        public string FileLocation => ((FileStream)this.SourceData).Name;
        public SimpleHash? FileHash => null;
    }

    internal static class CasePackByteSpanReaderHelpers
    {
        /// <summary>
        /// Little-endian, as CasePackHeader.ToByteArray writes its fields.
        /// </summary>
        internal static ushort ReadUint16(this ByteSpanReader reader) => BinaryPrimitives.ReadUInt16LittleEndian(reader.ReadNext(sizeof(ushort)));
    }
}

namespace GeneralCrypto
{
    public static class GeneralContentAccess
    {
        /// <summary>
        /// PBKDF2 with HMAC-SHA256: the key of keyLength bytes that the password and salt give.
        /// </summary>
        public static byte[] DeriveKey(string password, byte[] salt, int iterations, int keyLength)
            => Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA256, keyLength);
    }

    public static class CommonFixedTimeCheck
    {
        public static bool BytesAreEqual(byte[] left, byte[] right) => CryptographicOperations.FixedTimeEquals(left, right);
    }
}

namespace OrchestrateDataCentral.Exceptions
{
    public class PasswordTooManyIterationsException : Exception
    {
        public PasswordTooManyIterationsException(int iterations, int maxAllowedIterations)
            : base($"The pack asks for {iterations} password iterations, more than the {maxAllowedIterations} allowed.")
        {
        }
    }

    public class PasswordIncorrectException : Exception
    {
        public PasswordIncorrectException() : base("The password is incorrect.")
        {
        }
    }
}
