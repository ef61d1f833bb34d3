namespace VelreLio.Tests.SharedHelpers;

public class SlipsTests
{
    /// <summary>
    /// Negative and gapped values check that the numeric value is read, not the declaration
    /// position.
    /// </summary>
    private enum Small { Minus = -2, Plus = 3 }

    [Fact]
    public void IntEnumReadsAsItsValue()
    {
        Assert.Equal(-2L, Small.Minus.ToInt64());
        Assert.Equal(3L, ((Small?)Small.Plus).ToInt64N());
        Assert.Equal(-2, Small.Minus.ToInt32());
    }

    [Fact]
    public void BestMessageGivesTheMessageChain()
    {
        var single = new InvalidOperationException("outer");
        var chained = new InvalidOperationException("outer", new IOException("middle", new TimeoutException("inner")));

        Assert.Equal("outer", single.BestMessage());
        // Each inner message follows " with inner exception: ", and the chain ends with ". ".
        Assert.Equal("outer with inner exception: middle with inner exception: inner. ", chained.BestMessage(singleLine: true));
    }

    [Fact]
    public void ToHhmmddCountsWholeDaysAsHours()
    {
        // Whole days are not split off: 25 hours prints as 25.
        Assert.Equal("25:00:00:000", TimeSpan.FromHours(25).ToHhmmdd());
        // -(49·3600 + 90) seconds is 49 h 1 min 30 s, with the sign in front.
        Assert.Equal("-49:01:30:000", TimeSpan.FromSeconds(-(49 * 3600 + 90)).ToHhmmdd());
    }

    [Fact]
    public void WriteNullBytesZeroesAGivenArray()
    {
        var bytes = new byte[] { 9, 9, 9, 9 };

        // Writing starts at offset 1, so byte 0 stays 9. One byte and two zeros then fill indices
        // 1 to 3.
        new ByteArrayWriter(bytes, 1).WriteByte(1).WriteNullBytes(2);

        Assert.Equal(new byte[] { 9, 1, 0, 0 }, bytes);
    }
}
