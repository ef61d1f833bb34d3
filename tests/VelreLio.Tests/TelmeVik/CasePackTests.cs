using GeneralCryptoShared;
using OrchestrateDataCentral.Exceptions;
using TelmeVik.CasePackUtilities;

namespace VelreLio.Tests.TelmeVik;

public class CasePackTests : IDisposable
{
    private const string Password = "correct horse battery";
    /// <summary>
    /// The same count is used to create the pack and as the limit when verifying. A limit one below
    /// it is refused.
    /// </summary>
    private const int Iterations = 1000;

    private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tv-cpak-" + Guid.NewGuid().ToString("N"))).FullName;

    private record PackFile(string FileLocation, long FileSize) : ICasePackFile
    {
        public CasePackTempId TempId => default;
        public long OldId => 0;
        public SimpleHash? FileHash => null;
    }

    private static readonly CasePackInternalInfo Info = new(Guid.NewGuid(), CasePackPackageType.Standard, "Case 1", Guid.NewGuid(),
        "Notes about the case", Guid.NewGuid(), "Share", "ABC");

    private string WriteFile(string name, int size)
    {
        string path = Path.Combine(_dir, name);
        // Each byte depends on its index and on the name's length, so files of equal size still
        // differ. For "a.bin" the bytes run 5, 12, 19, and wrap modulo 256.
        File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 7 + name.Length)).ToArray());
        return path;
    }

    private (string Pack, string Db, string[] Files) CreatePack(bool includePackInfo = true, bool includeNotes = true)
    {
        // The plain stream is the db followed by the three files: 70_000 + 1 + 5_000 + 40_017 =
        // 115_018 bytes.
        string db = WriteFile("case.db", 70_000);
        string[] files = [WriteFile("a.bin", 1), WriteFile("b.bin", 5_000), WriteFile("c.bin", 40_017)];
        string pack = Path.Combine(_dir, "case" + CasePackHeader.DefaultFileExtensionWithDot);
        var options = new CasePackCreatorOptions(Info, includeNotes, Password, Iterations, includePackInfo, pack, true, true);
        var progress = new SimpleTwoStepProgress("", SimplePercent.Zero, SimplePercent.Zero, null);

        // The second callback is a no-op; only the returned header and the progress are checked.
        var header = CasePackHandler.CreatePack(options, db, files.Select(x => new PackFile(x, new FileInfo(x).Length)).ToList(), progress, (_, _) => { });

        Assert.True(header.Finished);
        Assert.Equal(100, progress.Latest.TotalPercent.Percent);
        return (pack, db, files);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void PackIsReadBackWithSameHeaderInfoAndBytes(bool includePackInfo, bool includeNotes)
    {
        var (pack, db, files) = CreatePack(includePackInfo, includeNotes);
        var packFile = new FileInfo(pack);

        // The iteration count is read from the file without the password.
        Assert.Equal(Iterations, CasePackReader.RetrieveIterationCountOnly(packFile));
        var pass = CasePackReader.VerifyFromFile(packFile, Password, Iterations);
        using var reader = CasePackReader.FromFile(packFile, pass);

        Assert.Equal(CasePackHeader.LatestPackVersion, reader.Header.PackVersion);
        Assert.True(reader.Header.Finished);
        if (includePackInfo)
        {
            Assert.Equal(Info.ToJsonText(), reader.PackInfo.ToJsonText());
        }
        else
        {
            Assert.Null(reader.PackInfo);
        }

        // The database's length is reported on its own, and the combined stream must equal the db
        // bytes followed by each file in the order given.
        Assert.Equal(new FileInfo(db).Length, reader.DbPlainStreamLength);
        var plain = new MemoryStream();
        reader.DbAndFilesStream.CopyTo(plain);
        byte[] expected = new[] { db }.Concat(files).SelectMany(File.ReadAllBytes).ToArray();
        Assert.Equal(expected, plain.ToArray());
    }

    [Fact]
    public void HeaderRoundTripsEachVersionPart()
    {
        // All four Version parts must survive, including a revision as large as 65_000.
        byte[] bytes = new CasePackHeader(new Version(1, 2, 3, 65_000), false).ToByteArray();
        var header = CasePackHeader.Read(new MemoryStream(bytes));

        // The serialized header is always HeaderSize bytes, whatever the version.
        Assert.Equal(CasePackHeader.HeaderSize, bytes.Length);
        Assert.Equal(new Version(1, 2, 3, 65_000), header.PackVersion);
        Assert.False(header.Finished);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        var (pack, _, _) = CreatePack();
        Assert.Throws<PasswordIncorrectException>(() => CasePackReader.VerifyFromFile(new FileInfo(pack), "wrong", Iterations));
    }

    [Fact]
    public void TooManyIterationsIsRefused()
    {
        var (pack, _, _) = CreatePack();
        // The limit is one below the pack's own count, so the pack is refused even with the
        // correct password.
        Assert.Throws<PasswordTooManyIterationsException>(() => CasePackReader.VerifyFromFile(new FileInfo(pack), Password, Iterations - 1));
    }

    [Fact]
    public void UnfinishedPackIsRefused()
    {
        var (pack, _, _) = CreatePack();
        // Verification happens before the damage, so the refusal below comes from FromFile and not
        // from the password check.
        var pass = CasePackReader.VerifyFromFile(new FileInfo(pack), Password, Iterations);
        // As a run stopped part-way leaves it: the first header, and the data cut short.
        using (var stream = new FileStream(pack, FileMode.Open))
        {
            stream.Write(new CasePackHeader(CasePackHeader.LatestPackVersion, false).ToByteArray());
            // FileMode.Open overwrote only the first header bytes. This cut removes the last 1000
            // bytes of data.
            stream.SetLength(stream.Length - 1000);
        }

        Assert.Throws<InvalidDataException>(() => CasePackReader.FromFile(new FileInfo(pack), pass));
    }

    [Fact]
    public void ReaderLeavesAStreamOpenedWithLeaveOpen()
    {
        var (pack, _, _) = CreatePack();
        var pass = CasePackReader.VerifyFromFile(new FileInfo(pack), Password, Iterations);
        using var stream = File.OpenRead(pack);

        CasePackReader.FromStream(stream, pass, leaveOpen: true).Dispose();

        // With leaveOpen, disposing the reader leaves the caller's stream usable.
        Assert.True(stream.CanRead);
    }

    [Fact]
    public void ForeignFileIsRefused()
    {
        string foreign = WriteFile("foreign.zip", 4096);
        // A file that is not a pack is refused as bad data, not with a password error.
        Assert.Throws<InvalidDataException>(() => CasePackReader.VerifyFromFile(new FileInfo(foreign), Password, Iterations));
    }

    public void Dispose() => Directory.Delete(_dir, true);
}
