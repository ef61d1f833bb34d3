using System;
using System.IO;
using GeneralShared;

namespace TelmeVik.CasePackUtilities;

/// <summary>
/// This class represents the header metadata for a case package (.cpak) file, containing essential information used during the pack creation, protection, and verification process.
/// </summary>
public class CasePackHeader
{
    /// <summary>
    /// The recommended filename extension (.cpak) for all case package backup files. Backup file extensions are generally arbitrary and are not required to be this value, this value serves as an default.<br />
    /// Type: String<br />
    /// Value: ".cpak"
    /// </summary>
    public const string DefaultFileExtensionWithDot = ".cpak";
    
    /// <summary>
    /// The exact number of 8-bit (byte) values that are present within the header of a case package (.cpak) file.<br />
    /// Type: Number<br />
    /// Value: 32
    /// </summary>
    public const int HeaderSize = 32;
    
    /// <summary>
    /// A byte array used to identify valid case package (.cpak) files.<br />
    /// Type: Byte[]
    /// </summary>
    private static readonly byte[] HeaderIdentifier = IdentifierParts.Bytes;

    #region Properties

    /// <summary>
    /// This value represents the exact version of the application used to create the .cpak (CasePack) file. This version number is different from product versioning and release conventions.<br />
    /// Type: Version
    /// </summary>
    public static Version LatestPackVersion { get; } = new(0, 1, 0, 0);
    
    /// <summary>
    /// The earliest version of .cpak (CasePack) files that is still supported. If this version number is increased, any migration components for backwards compatibility must be removed or otherwise changed.<br />
    /// Type: Version<br />
    /// Value: 0.1.0.0
    /// </summary>
    public static Version EarliestReadablePackVersion { get; } = new(0, 1, 0, 0);

    /// <summary>
    /// This value represents the exact version of the application used to create this .cpak (CasePack) file. This version number is different from product versioning and release conventions.<br />
    /// Type: Version
    /// </summary>
    public Version PackVersion { get; }
    
    /// <summary>
    /// True if the case package pack file was completely created successfully.<br />
    /// Type: Boolean
    /// </summary>
    public bool Finished { get; }
    #endregion
    
    #region Constructors

    /// <summary>
    /// Constructor to create a new Case Pack Header.
    /// </summary>
    public CasePackHeader(Version version, bool finished)
    {
        this.PackVersion = version;
        this.Finished = finished;
    }

    /// <summary>
    /// Reads a CasePack header from the current position of the stream.
    /// </summary>
    /// <param name="stream">The stream reference to read from (read as little binary data as possible).</param>
    /// <returns>A valid header for CasePack files, starting from the location of the stream.</returns>
    /// <exception cref="Exception">If the header is not valid for any reason.</exception>
    public static CasePackHeader Read(Stream stream)
    {
        // The header is always read as a fixed 32-byte block, whatever part of it the identifier,
        // version and flag actually use.
        byte[] headerBytes = new byte[HeaderSize];
        _ = stream.ReadBytesForce(headerBytes);

        return Read(new ByteSpanReader(headerBytes));
    }

    public static CasePackHeader Read(ByteSpanReader headerSpanReader)
    {
        // The identifier is checked first, so a foreign file is refused before its bytes are read
        // as a version.
        ReadOnlySpan<byte> identifier = headerSpanReader.ReadNext(HeaderIdentifier.Length);
        if (identifier.SequenceEqual(HeaderIdentifier) == false)
        {
            throw new InvalidDataException("Not a valid/readable .cpak file.");
        }

        // The four parts are read in the order ToByteArray writes them: Major, Minor, Build,
        // Revision.
        ushort major = headerSpanReader.ReadUint16();
        ushort minor = headerSpanReader.ReadUint16();
        ushort build = headerSpanReader.ReadUint16();
        ushort revision = headerSpanReader.ReadUint16();

        var version = new Version(major, minor, build, revision);
        // Only versions below EarliestReadablePackVersion are refused; versions above
        // LatestPackVersion are accepted.
        if (version < EarliestReadablePackVersion)
        {
            throw new NotSupportedException("Not a version of CasePack files (.cpak) that can be read.");
        }

        // Any non-zero byte counts as finished, not just 1.
        var finished = headerSpanReader.ReadByte() != 0;
        return new CasePackHeader(version, finished);
    }

    #endregion

    #region Write to byte array

    public byte[] ToByteArray()
    {
        // Layout is identifier, then 8 version bytes, then 1 flag byte. With an identifier of N
        // bytes the flag sits at N + 8, so N can be at most 23 to fit in 32. Bytes after the flag
        // stay zero.
        byte[] buffer = new byte[HeaderSize];
        Span<byte> span = buffer;
        int offset = 0;
        HeaderIdentifier.CopyTo(span);
        offset += HeaderIdentifier.Length;
        // Each part is narrowed to ushort. An undefined Build or Revision (-1, as in new
        // Version(1, 0)) is written as 65535, and parts above 65535 wrap.
        ushort major = (ushort)(PackVersion.Major);
        ushort minor = (ushort)(PackVersion.Minor);
        ushort build = (ushort)(PackVersion.Build);
        ushort revision = (ushort)(PackVersion.Revision);
        BitConverter.TryWriteBytes(span[offset..], major);
        offset += sizeof(ushort);
        BitConverter.TryWriteBytes(span[offset..], minor);
        offset += sizeof(ushort);
        BitConverter.TryWriteBytes(span[offset..], build);
        offset += sizeof(ushort);
        BitConverter.TryWriteBytes(span[offset..], revision);
        offset += sizeof(ushort);
        // CreatePack writes this byte as 0 first and rewrites the whole header with 1 only after
        // all data is out.
        span[offset] = Finished ? (byte)1 : (byte)0;
        offset += sizeof(byte);
        
        return buffer;
    }
    #endregion

    private static class IdentifierParts
    {
        /// <summary>
        /// "CPAK" then CR LF, EOF (0x1A) and LF, as PNG does: a transfer that rewrites line endings
        /// or a text reader stops show up as a foreign file.
        /// </summary>
        internal static readonly byte[] Bytes = [(byte)'C', (byte)'P', (byte)'A', (byte)'K', 0x0D, 0x0A, 0x1A, 0x0A];
    }
}
