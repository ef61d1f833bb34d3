using System.Diagnostics;

namespace VelreLio.Tests.SharedHelpers;

public class ActionsAndSleepsTests
{
    [Fact]
    public void OneTimeActionRunsOnce()
    {
        var runs = 0;
        // runs++ is not atomic, so the count relies on the action running only once.
        var action = OneTimeAction.ThreadSafe(() => runs++);

        action.RunIfNeeded();
        action.RunIfNeeded();

        Assert.Equal(1, runs);
        Assert.True(action.AlreadyRan);
    }

    [Fact]
    public void OneTimeEventTimesFromTheFirstSet()
    {
        var ev = new OneTimeEvent();
        Assert.Null(ev.MsSinceLastSet());

        ev.Set();
        Thread.Sleep(30);
        // The second Set must not restart the timing, so about 30 ms has passed; 25 allows for
        // timer granularity.
        ev.Set();

        Assert.InRange(ev.MsSinceLastSet()!.Value, 25, 5000);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NonRecursiveActionDropsNestedRuns(bool locked)
    {
        var action = locked ? NonRecursiveAction.MakeLocked() : NonRecursiveAction.MakeUnlocked();
        var runs = 0;

        // The nested call is dropped while the outer one runs; the later call runs, so the total
        // is 2.
        action.Run(() => { runs++; action.Run(() => runs++); });
        action.Run(() => runs++);

        Assert.Equal(2, runs);
    }

    [Fact]
    public void SingletonRunnerRetriesAFailedCreatorAfterTheInterval()
    {
        var tries = 0;
        var runner = SingletonRunner<string>.NoInstantiation(() => ++tries == 1 ? throw new IOException("down") : "up", TimeSpan.FromMilliseconds(400));

        // The first read runs the creator, which fails, and gives null.
        Assert.Null(runner.Instance);
        // Within 400 ms the stored failure is thrown again without a new try; tries reaches only 2
        // in total.
        Assert.Throws<IOException>(() => runner.Instance);
        // 500 ms is longer than the 400 ms retry interval.
        Thread.Sleep(500);

        Assert.Equal("up", runner.Instance);
        Assert.Equal(2, tries);
    }

    [Fact]
    public void CancelableSleepEndsOnCancel()
    {
        using var cancel = new CancellationTokenSource(50);
        var ops = new CancelableOps(cancel.Token);
        var watch = Stopwatch.StartNew();

        Assert.Throws<OperationCanceledException>(() => ops.Sleep(TimeSpan.MaxValue));
        // The token is already canceled, so this returns at once without throwing.
        ops.Sleep(10_000, throwExceptionIfCanceled: false);

        // The lower bound of 40 ms allows for timer granularity around the 50 ms cancel.
        Assert.InRange(watch.ElapsedMilliseconds, 40, 5000);
    }

    [Fact]
    public void SleepWhileEndsWhenConditionFailsOrTimeRunsOut()
    {
        var ops = new CancelableOps(CancellationToken.None);
        var checks = 0;
        var watch = Stopwatch.StartNew();

        // The condition is checked every 14 ms and turns false on the third check, long before 10
        // s.
        ops.SleepWhile(10_000, () => ++checks < 3, 14);
        Assert.Equal(3, checks);

        // The condition never holds, so the whole 60 ms passes.
        Ops.SleepUntil(60, () => false, null, 20);
        Assert.InRange(watch.ElapsedMilliseconds, 60, 5000);
    }

    [Fact]
    public void RoundTo10RoundsToTens()
    {
        // 14 rounds to 10, 15 rounds up to 20, and 44.9 rounds to 40.
        Assert.Equal(new[] { 10d, 20d, 40d }, new[] { 14d, 15d, 44.9d }.Select(x => x.RoundTo10()));
    }
}
