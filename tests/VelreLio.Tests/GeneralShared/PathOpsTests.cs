using System.ComponentModel.DataAnnotations;
using GeneralShared.Resources;

namespace VelreLio.Tests.SharedHelpers;

public class PathOpsTests
{
    [Fact]
    public void ValidNameHasNoReason()
    {
        // Surrounding spaces do not make a name invalid.
        Assert.Null(PathOps.InvalidFilenameReason(" report.txt "));
        // A name of exactly the maximum length still passes; the message below gives that limit as
        // 255.
        Assert.True(PathOps.IsValidFilename(new string('a', PathOps.MaxNtfsFilenameLength)));
    }

    [Theory]
    [InlineData(null, ExceptionStrings.PathOps_FilenameNotNull)]
    [InlineData("  ", ExceptionStrings.PathOps_FilenameMustHaveLetters)]
    [InlineData("a/b", "The filename contains the invalid character '/'.")]
    [InlineData("name.", ValidationExceptionStrings.PathOps_FilenameCannotEndWithDot)]
    [InlineData("reserved_name_1", "The filename 'reserved_name_1' is reserved by the system.")]
    public void ReasonNamesTheFirstFailedCheck(string? name, string reason)
    {
        // The ! only silences the nullable warning for the null case.
        Assert.Equal(reason, PathOps.InvalidFilenameReason(name!));
    }

    [Fact]
    public void TooLongNameReportsBothLengths()
    {
        Assert.Equal("The filename is 257 characters long; at most 255 are allowed.", PathOps.InvalidFilenameReason(new string('a', 257)));
    }

    [Fact]
    public void TryFixReplacesInvalidCharactersOrFails()
    {
        // The name is trimmed and '/' and NUL become '_': " a/b\0c " gives "a_b_c".
        Assert.Equal("a_b_c", PathOps.TryFixFilenameOrFail(" a/b\0c "));
        Assert.Throws<ValidationException>(() => PathOps.TryFixFilenameOrFail("//", " "));
        // Replacing characters cannot cure a trailing dot or a reserved name, so both still throw.
        Assert.Throws<ValidationException>(() => PathOps.TryFixFilenameOrFail("a/b."));
        Assert.Throws<ValidationException>(() => PathOps.TryFixFilenameOrFail("reserved_name_1"));
    }
}
