using System.Security.Cryptography;

namespace VelreLio.Tests.SharedHelpers;

public class StreamHelpersTests
{
    private static readonly byte[] Data = Enumerable.Range(0, 100).Select(x => (byte)x).ToArray();

    [Fact]
    public void ReadBytesForceFailsAtEndOfStreamWhileOrEofStops()
    {
        var buffer = new byte[10];
        // The stream exposes only the first 5 bytes.
        using var stream = new MemoryStream(Data, 0, 5);

        // Eight bytes are asked for at buffer index 2, and OrEof returns the 5 that exist.
        Assert.Equal(5, stream.ReadBytesOrEof(buffer, 2, 8));
        Assert.Equal(Data[..5], buffer[2..7]);

        stream.Position = 0;
        // Force needs all 8 bytes and throws when only 5 are left.
        Assert.Throws<EndOfStreamException>(() => stream.ReadBytesForce(buffer, 0, 8));
    }

    [Fact]
    public void ReadSegmentStartsAtOffset()
    {
        var buffer = new byte[10];
        using var stream = new MemoryStream(Data);

        // Three bytes land at buffer offset 4, and the segment starts there.
        var forced = stream.ReadSegmentForce(buffer, 4, 3);
        Assert.Equal(4, forced.Offset);
        Assert.Equal(Data[..3], forced.ToArray());

        // With no count, the rest of the buffer is filled: 10 − 6 = 4 bytes, continuing from
        // stream position 3.
        var orEof = stream.ReadSegmentOrEof(buffer, 6);
        Assert.Equal(6, orEof.Offset);
        Assert.Equal(Data[3..7], orEof.ToArray());
    }

    [Fact]
    public void CopyWithHashCopiesFromStartAndRevertsPosition()
    {
        // Starting at 40 checks that the copy still covers all 100 bytes and that position 40 is
        // restored.
        using var source = new MemoryStream(Data) { Position = 40 };
        using var destination = new MemoryStream();
        var seen = 0L;
        var percents = new List<SimplePercent>();

        // With a 16-byte buffer, 100 bytes take seven reads (6·16 + 4), and the callback adds up
        // each read's count.
        var result = source.CopyStreamWithRawHash(destination, SHA256.Create,
            new StreamTransferOptions { BufferSize = 16, SnapshotHandler = percents.Add },
            new Action<byte[], int>[] { (_, n) => seen += n });

        Assert.Equal(100, result.BytesRead);
        Assert.Equal(100, seen);
        Assert.Equal(Data, destination.ToArray());
        Assert.Equal(SHA256.HashData(Data), result.Hash);
        Assert.Equal(40, source.Position);
        Assert.Equal(100, percents.Last().Percent);
    }

    [Fact]
    public void CopyFollowsByteLimits()
    {
        using var source = new MemoryStream(Data);

        // A stop limit of 30 ends the copy after 30 bytes without an error.
        Assert.Equal(30, source.CopyStreamWithProgress(Stream.Null, new StreamTransferOptions { StopTransferringAfterReadingThisManyBytes = 30 }));
        // A length given to the constructor that is shorter than the data throws IOException; a
        // longer one throws EndOfStreamException.
        Assert.Throws<IOException>(() => source.CopyStreamWithProgress(Stream.Null, new StreamTransferOptions(50)));
        Assert.Throws<EndOfStreamException>(() => source.CopyStreamWithProgress(Stream.Null, new StreamTransferOptions(150)));
        // With no hash factory there is no hash, so ToNonOptional throws.
        Assert.Throws<InvalidOperationException>(() => source.CopyStreamWithOptionalRawHash(Stream.Null, null).ToNonOptional());
    }
}
