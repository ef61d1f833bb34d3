using System.Globalization;

namespace VelreLio.Tests.SharedHelpers;

public class SizeOpsTests
{
    // Unit names are hidden strings (placeholders here), so the number is checked, and the unit
    // only against the one a plainly sized value of that unit gets.
    [Theory]
    [InlineData(1000, "1000", 0)]
    [InlineData(1001, "0.98", 20 * SizeOps.OneKiB)]
    [InlineData(10 * SizeOps.OneKiB + 1, "10.00", 20 * SizeOps.OneKiB)]
    [InlineData(800 * SizeOps.OneKiB + 1, "0.78", 20 * SizeOps.OneMiB)]
    [InlineData(800 * SizeOps.OneMiB + 1, "0.78", 20 * SizeOps.OneGiB)]
    [InlineData(1500 * SizeOps.OneTiB, "1,500.00", 900 * SizeOps.OneTiB)]
    public void ScalesToTheRightUnit(long bytes, string number, long sameUnitBytes)
    {
        var sizes = new SizeOps(CultureInfo.InvariantCulture);
        var text = sizes.ToFriendlyFileSize(bytes).Split(' ');

        Assert.Equal(number, text[0]);
        Assert.Equal(sizes.ToFriendlyFileSize(sameUnitBytes).Split(' ')[1], text[1]);
    }
}
