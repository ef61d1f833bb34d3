using System.Diagnostics.CodeAnalysis;

namespace GeneralShared;

/// <summary>
/// Operations helper class (static).  v0.3
/// </summary>
public static class OpsAsync
{
    /// <summary>
    /// Sleep complimentary to cancellation.
    /// </summary>
    /// <param name="duration">Duration to sleep.</param>
    /// <param name="canceler">Sleep canceler.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static Task Sleep(TimeSpan duration, CancellationToken canceler, bool throwExceptionIfCanceled = true) =>
        Sleep((int) Math.Ceiling(duration.TotalMilliseconds), canceler, throwExceptionIfCanceled);

    /// <summary>
    /// Sleep complimentary to cancellation.
    /// </summary>
    /// <param name="durationMs">Milliseconds to sleep.</param>
    /// <param name="canceler">Sleep canceler.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static async Task Sleep(int durationMs, CancellationToken canceler, bool throwExceptionIfCanceled = true)
    {
        try
        {
            // With a canceled token, Task.Delay ends in TaskCanceledException, which is an
            // OperationCanceledException. -1 waits until canceled; other negative values throw
            // ArgumentOutOfRangeException, which is not caught here.
            await Task.Delay(durationMs, canceler);
        }
        catch (OperationCanceledException)
        {
            // Quiet mode swallows only cancellation; the caller must check the token to learn the
            // sleep ended early.
            if (throwExceptionIfCanceled) throw;
        }
    }

    /// <summary>
    /// Sleep while a condition is met, ending either when the specified duration is exhausted or the condition
    ///  is no longer met.
    /// <para/>
    /// Note that this is a time based "while" check.
    /// </summary>
    /// <param name="duration">Duration to sleep.</param>
    /// <param name="condition">Condition that must be maintained while sleeping.</param>
    /// <param name="canceler">Sleep canceler, if any.</param>
    /// <param name="checkIntervalMs">Milliseconds to sleep between condition checks.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static Task SleepWhile(TimeSpan duration, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => SleepWhile((long) duration.TotalMilliseconds,
        condition, canceler, checkIntervalMs, throwExceptionIfCanceled);

    /// <summary>
    /// Sleep while a condition is met, ending either when the specified duration is exhausted or the condition
    ///  is no longer met.
    /// <para/>
    /// Note that this is a time based "while" check.
    /// </summary>
    /// <param name="durationMs">MS to sleep.</param>
    /// <param name="condition">Condition that must be maintained while sleeping.</param>
    /// <param name="canceler">Sleep canceler, if any.</param>
    /// <param name="checkIntervalMs">Milliseconds to sleep between condition checks.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static Task SleepWhile(long durationMs, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) =>
        SleepUntil(durationMs, () => !condition(), canceler, checkIntervalMs, throwExceptionIfCanceled);

    /// <summary>
    /// Sleep while a condition is met, ending either when the specified duration is exhausted or the condition
    ///  is no longer met.
    /// <para/>
    /// Note that this is a time based "while" check.
    /// </summary>
    /// <param name="duration">Duration to sleep.</param>
    /// <param name="condition">Condition that must be maintained while sleeping.</param>
    /// <param name="canceler">Sleep canceler, if any.</param>
    /// <param name="checkIntervalMs">Milliseconds to sleep between condition checks.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static Task SleepUntil(TimeSpan duration, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => SleepUntil((long) duration.TotalMilliseconds,
        condition, canceler, checkIntervalMs, throwExceptionIfCanceled);

    /// <summary>
    /// Sleep until a condition is met OR the specified duration expires.
    /// </summary>
    /// <param name="durationMs">MS to sleep.</param>
    /// <param name="condition">Condition that ends sleeping once met.</param>
    /// <param name="canceler">Sleep canceler, if any.</param>
    /// <param name="checkIntervalMs">Milliseconds to sleep between condition checks.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static async Task SleepUntil(long durationMs, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null, bool throwExceptionIfCanceled = true)
    {
        // A condition already met completes without awaiting anything. SleepWhile reaches here
        // with its condition negated.
        if (condition()) return;
        // Null, zero or negative intervals fall back to 200 ms; a zero delay would loop without
        // ever yielding the thread.
        var checkDelayMs = checkIntervalMs is null or < 1 ? 200 : checkIntervalMs.Value;
        var stopwatch = new SimpleStopwatch();

        // Loop until condition is met, canceled or specified duration (max) expires:
        while (!condition())
        {
            // There is no ConfigureAwait(false), so when called on the UI thread the condition
            // runs back on the UI thread, which stays responsive between checks. As in the sync
            // version, the wait can overrun by up to one interval.
            await Sleep(checkDelayMs, canceler ?? CancellationToken.None, throwExceptionIfCanceled);
            if (canceler?.IsCancellationRequested != true && stopwatch.MsElapsed < durationMs) continue;

            // Throws only if cancellation was seen and throwing is enabled. In quiet mode a
            // canceled Sleep returns and this falls through to the break.
            if (canceler?.IsCancellationRequested == true && throwExceptionIfCanceled)
                canceler.Value.ThrowIfCancellationRequested();

            // Ends on timeout or on quiet cancellation.
            break;
        }
    }
}
