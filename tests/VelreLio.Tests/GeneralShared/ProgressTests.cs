namespace VelreLio.Tests.SharedHelpers;

public class ProgressTests
{
    [Fact]
    public void SimpleProgressHandsEachUpdateOutOnce()
    {
        // The initial state counts as an unhandled update.
        var progress = new SimpleProgress("start", SimplePercent.Zero, null);

        Assert.Equal("start", progress.LatestIfUnhandled()!.Message);
        // Once handed out, an update is not returned again until a new one arrives.
        Assert.Null(progress.LatestIfUnhandled());

        // The message "start" is kept, and 1 of 4 gives 25 percent.
        progress.UpdatePercent(new SimplePercent(1, 4));
        var latest = progress.LatestIfUnhandled()!;
        Assert.Equal(("start", 25), (latest.Message, latest.Percent.Percent));
        // The update just returned becomes LastHandled.
        Assert.Same(latest, progress.LastHandled);
    }

    [Fact]
    public void TwoStepProgressKeepsTheOtherPartOnUpdate()
    {
        var progress = new SimpleTwoStepProgress("m", SimplePercent.Zero, SimplePercent.Zero, null);

        progress.UpdateFilePercent(SimplePercent.OneHundred);
        // Setting the total leaves the file percent at 100.
        progress.UpdateTotalPercent(new SimplePercent(1, 2));

        var latest = progress.LatestIfUnhandled()!;
        Assert.Equal((100, 50), (latest.FilePercent.Percent, latest.TotalPercent.Percent));
    }

    [Fact]
    public void CanceledProgressThrows()
    {
        using var cancel = new CancellationTokenSource();
        var progress = new SimpleProgress("m", SimplePercent.Unknown, cancel.Token);
        // The token is not yet canceled, so this returns.
        progress.ThrowIfCanceled();

        cancel.Cancel();
        Assert.Throws<OperationCanceledException>(progress.ThrowIfCanceled);
    }

    [Theory]
    [InlineData(5, 5, false, 100)]
    [InlineData(5, 5, true, 99)]
    [InlineData(0, 0, false, 100)]
    public void PercentOfTotal(long handled, long total, bool limit99, int expected)
    {
        Assert.Equal(expected, new SimplePercent(handled, total, limit99).Percent);
    }
}
