using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using System.Text.Json;
using GeneralCryptoShared;
using GeneralShared;

namespace TelmeVik.CasePackUtilities;

/// <summary>
/// The optional plain sections that follow the header: the pack info (its JSON) and the notes (the
/// case info text as UTF-8). Each is one kind byte, a little-endian 8-byte length and the content,
/// so a reader takes only the sections that were written.
/// </summary>
public partial class CasePackInternalInfo
{
    private const byte InfoSection = (byte)'I';
    private const byte NotesSection = (byte)'N';

    /// <summary>
    /// The notes are the case info text.
    /// </summary>
    public bool HasNotes => string.IsNullOrEmpty(this.CaseInfo) == false;

    public SimpleHash NoteContentsHash => SimpleHash.ComputeFromUtf8Text(this.CaseInfo, SimpleHashAlgorithm.Sha256);

    /// <summary>
    /// Writes the pack info section and returns the number of bytes written.
    /// </summary>
    public static long To(CasePackInternalInfo info, Stream stream)
    {
        byte[] content = info.ToPlaintextByteArray();
        WriteSectionStart(stream, InfoSection, content.Length);
        stream.Write(content);
        return 1 + sizeof(long) + content.Length;
    }

    /// <summary>
    /// Writes the start of the notes section and returns the notes, for the caller to copy after it.
    /// </summary>
    public static MemoryStream NotesTo(CasePackInternalInfo info, Stream stream)
    {
        byte[] notes = Encoding.UTF8.GetBytes(info.CaseInfo);
        WriteSectionStart(stream, NotesSection, notes.Length);
        return new MemoryStream(notes, false);
    }

    /// <summary>
    /// Reads the sections present at the stream's position and stops at the first byte that starts
    /// none (the enc data). Gives null when no pack info was written; notes are skipped.
    /// </summary>
    public static CasePackInternalInfo? From(Stream stream) => From(stream, out _);

    /// <summary>
    /// As From, and gives the notes section's text in notes (null when no notes were written).
    /// </summary>
    public static CasePackInternalInfo? From(Stream stream, out string? notes)
    {
        CasePackInternalInfo? info = null;
        notes = null;
        for (int kind = stream.ReadByte(); kind is InfoSection or NotesSection; kind = stream.ReadByte())
        {
            long length = BinaryPrimitives.ReadInt64LittleEndian(stream.ReadBytesForce(sizeof(long)));
            if (kind == InfoSection)
            {
                info = FromJson(JsonDocument.Parse(stream.ReadBytesForce(checked((int)length))).RootElement);
            }
            else
            {
                notes = Encoding.UTF8.GetString(stream.ReadBytesForce(checked((int)length)));
            }
        }

        stream.Position--;
        return info;
    }

    private static void WriteSectionStart(Stream stream, byte kind, long length)
    {
        Span<byte> start = stackalloc byte[1 + sizeof(long)];
        start[0] = kind;
        BinaryPrimitives.WriteInt64LittleEndian(start[1..], length);
        stream.Write(start);
    }
}
