using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows.Input;

namespace GeneralShared;

/// <summary>
/// Operations helper class (static).  v0.3
/// </summary>
public static class Ops
{
    /// <summary>
    /// Action that does nothing.  (Supports the "null object pattern")
    /// </summary>
    public static Action NoOpAction { get; } = () => { };

    /// <summary>
    /// Create a background thread without starting it.  (precludes program exit)
    /// </summary>
    /// <param name="threadStart">Task to perform on thread.</param>
    /// <param name="threadName">Name, if any, to give thread.</param>
    /// <returns>Thread created for use by caller.</returns>
    public static Thread CreateInactiveThread(ThreadStart threadStart, string? threadName = null)
    {
        var thread = new Thread(threadStart);

        // Null or whitespace-only names leave the thread unnamed; other names are stored trimmed,
        // so "  loader " becomes "loader".
        if (threadName?.Trim().Length > 0)
            thread.Name = threadName.Trim();

        // A background thread does not keep the process alive; the runtime stops it once the last
        // foreground thread ends.
        thread.IsBackground = true;
        return thread;
    }

    /// <summary>
    /// Create and start a background thread to produce a result.  (precludes program exit)
    /// </summary>
    /// <param name="threadStart">Task to perform on thread.</param>
    /// <param name="threadName">Name, if any, to give thread.</param>
    /// <returns>Thread created for use by caller.</returns>
    public static Thread StartThread(ThreadStart threadStart, string? threadName = null)
    {
        var thread = CreateInactiveThread(threadStart, threadName);
        // Started only after CreateInactiveThread has set the name and the background flag.
        thread.Start();
        return thread;
    }

    /// <summary>
    /// Return "true" if a specified value has text after removing leading & lagging whitespace,
    ///  otherwise return "false".
    /// </summary>
    /// <param name="value">Value to check.</param>
    /// <returns>"true" if value has text after trimming whitespace, otherwise "false".</returns>
    [Pure]
    public static bool HasText([NotNullWhen(true)] string? value) => value?.Trim().Length > 0;

    /// <summary>
    /// Return the original value if it has text after removing leading & lagging whitespace, otherwise return "null".
    /// </summary>
    /// <param name="value">Value to check.</param>
    /// <returns>Original value if non-blank, otherwise "null".</returns>
    [Pure]
    public static string? GetNonBlankOrNull(string? value) => value?.Trim().Length > 0 ? value : null;

    /// <summary>
    /// Return first non-blank value, i.e. has text (otherwise return "null").
    /// </summary>
    [Pure]
    public static string? FirstNonBlank(params string?[]? values) =>
        values?.FirstOrDefault(n => HasText(n));

    /// <summary>
    /// Sleep complimentary to cancellation.
    /// </summary>
    /// <param name="duration">Duration to sleep.</param>
    /// <param name="canceler">Sleep canceler.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static void Sleep(TimeSpan duration, CancellationToken canceler, bool throwExceptionIfCanceled = true)
    {
        // WaitOne returns true only when the token is signaled, so a timeout returns quietly and
        // only cancellation can throw. A default token's handle is never signaled, so the full
        // duration is waited. An infinite (-1 ms) duration waits until canceled; other negative
        // durations make WaitOne throw ArgumentOutOfRangeException.
        if (canceler.WaitHandle.WaitOne(duration) && throwExceptionIfCanceled) canceler.ThrowIfCancellationRequested();
    }

    /// <summary>
    /// Sleep complimentary to cancellation.
    /// </summary>
    /// <param name="durationMs">Milliseconds to sleep.</param>
    /// <param name="canceler">Sleep canceler.</param>
    /// <param name="throwExceptionIfCanceled">Whether to propagate cancellation exception rather than returning quietly.</param>
    /// <exception cref="OperationCanceledException">If sleep canceled.</exception>
    public static void Sleep(int durationMs, CancellationToken canceler, bool throwExceptionIfCanceled = true)
    {
        // Same rules as the TimeSpan overload: -1 waits until canceled, 0 returns at once, and
        // other negative values throw ArgumentOutOfRangeException.
        if (canceler.WaitHandle.WaitOne(durationMs) && throwExceptionIfCanceled) canceler.ThrowIfCancellationRequested();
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
    public static void SleepWhile(TimeSpan duration, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null,
        bool throwExceptionIfCanceled = true) =>
        SleepWhile((long) duration.TotalMilliseconds, condition, canceler, checkIntervalMs, throwExceptionIfCanceled);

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
    public static void SleepWhile(long durationMs, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null, bool throwExceptionIfCanceled = true)
    {
        // A condition that is already false returns before any sleep. The condition is called
        // again at loop entry, so it runs at least twice before the first sleep.
        if (!condition()) return;
        // Null, zero or negative intervals fall back to 200 ms. With 0 the loop would poll without
        // waiting, and with -1 each sleep would last until canceled.
        var checkDelayMs = checkIntervalMs is null or < 1 ? 200 : checkIntervalMs.Value;
        var stopwatch = new SimpleStopwatch();

        // Loop as long as condition is met, until canceled or specified duration (max) expires:
        while (condition())
        {
            // Elapsed time is checked only after each full interval, so the wait can overrun by up
            // to one interval: 1000 ms with 300 ms checks ends after about 1200 ms. A duration of
            // zero or less still sleeps one interval while the condition holds. When throwing is
            // enabled, Sleep itself throws on cancellation.
            Sleep(checkDelayMs, canceler ?? CancellationToken.None, throwExceptionIfCanceled);
            // Keep polling while not canceled and time remains; a null canceler counts as not
            // canceled.
            if (canceler?.IsCancellationRequested != true && stopwatch.MsElapsed < durationMs) continue;

            // Cancellation seen after Sleep returned, or swallowed by it in quiet mode, throws
            // here only when throwing is enabled.
            if (canceler?.IsCancellationRequested == true && throwExceptionIfCanceled)
                canceler.Value.ThrowIfCancellationRequested();

            // Reached on timeout or on quiet cancellation; the caller cannot tell which from the
            // return.
            break;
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
    public static void SleepUntil(TimeSpan duration, Func<bool> condition, CancellationToken? canceler = null,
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
    public static void SleepUntil(long durationMs, Func<bool> condition, CancellationToken? canceler = null,
        int? checkIntervalMs = null, bool throwExceptionIfCanceled = true)
    {
        // Mirrors SleepWhile with the condition inverted: a condition already met returns before
        // any sleep.
        if (condition()) return;
        // Same 200 ms fallback as SleepWhile, for the same reasons.
        var checkDelayMs = checkIntervalMs is null or < 1 ? 200 : checkIntervalMs.Value;
        var stopwatch = new SimpleStopwatch();

        // Loop until condition is met, canceled or specified duration (max) expires:
        while (!condition())
        {
            // As in SleepWhile, the wait can overrun the duration by up to one interval.
            Sleep(checkDelayMs, canceler ?? CancellationToken.None, throwExceptionIfCanceled);
            if (canceler?.IsCancellationRequested != true && stopwatch.MsElapsed < durationMs) continue;

            if (canceler?.IsCancellationRequested == true && throwExceptionIfCanceled)
                canceler.Value.ThrowIfCancellationRequested();

            // Reached on timeout or on quiet cancellation.
            break;
        }
    }

    /// <summary>
    /// Perform specified operation within a lock.
    /// </summary>
    /// <param name="lockObject">Object to lock with.</param>
    /// <param name="action">Action to execute with lock.</param>
    public static void LockedAction(object lockObject, Action action)
    {
        // The lock is reentrant on the same thread and is released even if the action throws. A
        // null lockObject throws ArgumentNullException. Every caller must lock the same instance.
        lock (lockObject) action();
    }

    /// <summary>
    /// Lock specified object while calling action and returning result.
    /// </summary>
    /// <param name="lockObject">Object to lock with.</param>
    /// <param name="op">Action to take, returning specified value.</param>
    /// <returns>Value produced by action.</returns>
    public static T? LockedFunc<T>(object lockObject, Func<T?> op)
    {
        // op runs under the lock, but the caller uses the result after release, so a mutable
        // result is no longer guarded.
        lock (lockObject) return op();
    }

    /// <summary>
    /// Makes command to run a specified action.
    /// </summary>
    /// <param name="actionToRun">Action to run at command.</param>
    public static ICommand MakeCommand(Action actionToRun) => new ActionCommand(_ => actionToRun());

    /// <summary>
    /// Wraps an Action&lt;object?&gt; as a WPF ICommand whose CanExecute always answers true, so
    /// bound controls stay enabled.
    /// </summary>
    private class ActionCommand : ICommand
    {
        private readonly Action<object?> _execute;

        internal ActionCommand(Action<object?> execute) => _execute = execute;

        public bool CanExecute(object? parameter) => true;

        /// <summary>
        /// The command parameter is passed through; the wrapper built by MakeCommand ignores it.
        /// </summary>
        public void Execute(object? parameter) => _execute(parameter);

        public event EventHandler? CanExecuteChanged;
    }

    /// <summary>
    /// Performs a specified, non-null param operation if the parameter is not null.
    /// </summary>
    public static void IfNotNull<T>(T? item, Action<T> action) where T : class
    {
        if (item is not null)
            action(item);
    }

    /// <summary>
    /// Performs a specified, non-null param operation if the parameter has a value.
    /// </summary>
    public static void IfHasValue<T>(T? item, Action<T> action) where T : struct
    {
        if (item is not null)
            action(item.Value);
    }

    /// <summary>
    /// Query (debug) string if not null -- truncating if needed and replacing any carriage returns with slashes.
    /// </summary>
    /// <param name="value">Value to debug query.</param>
    /// <param name="maxLength">Maximum length to return.</param>
    /// <param name="resultIfNull">Result to return if debug string is null.</param>
    /// <returns>Truncated string or "null" if specified value is null.</returns>
    [Pure]
    public static string? Qb(string? value, int maxLength = 500, string resultIfNull = "(null)") =>
        value is null
            ? resultIfNull
            : (value.Length > maxLength && maxLength >= 0 ? value[..maxLength] : value).Replace('\r', '/');

    /// <summary>
    /// Convert (Int32) value back to enum.
    /// </summary>
    /// <typeparam name="TEnum">Enumerated to convert to.</typeparam>
    /// <param name="enumInt">Value to convert.</param>
    /// <returns>Enum created from value.</returns>
    public static TEnum Int32ToEnum<TEnum>(int enumInt) where TEnum : struct, Enum => (TEnum) (object) enumInt;

    /// <summary>
    /// Convert nullable (Int32) value back to enum -- unless null, in which case returns nullable valued enum.
    /// </summary>
    /// <typeparam name="TEnum">Enumerated to convert to.</typeparam>
    /// <param name="enumInt">Value to convert.</param>
    /// <returns>Enum created from value, if any.</returns>
    public static TEnum? Int32ToEnumIfNotNull<TEnum>(int? enumInt) where TEnum : struct, Enum =>
        enumInt == null ? null : (TEnum?) (object) enumInt.Value;

    /// <summary>
    /// Convert string to an enum -- returning null if the string is not a valid value.
    /// </summary>
    /// <typeparam name="TEnum">Enumerated to convert to.</typeparam>
    /// <param name="enumText">Text to convert from.</param>
    /// <returns>Result if valid, else null.</returns>
    public static TEnum? StringToEnumOrNull<TEnum>(string? enumText) where TEnum : struct, Enum =>
        !Enum.TryParse(enumText, out TEnum x)
            ? null
            : x;

    /// <summary>
    /// Parse (should be pre-validated) enumerated value from a string.
    /// </summary>
    /// <typeparam name="TEnum">Enumerated to convert to.</typeparam>
    /// <param name="enumText">Text to convert from.</param>
    /// <returns>Enumerated value from string.</returns>
    /// <exception cref="InvalidCastException">If unable to convert.</exception>
    public static TEnum StringToEnum<TEnum>(string enumText) where TEnum : struct, Enum =>
        Enum.TryParse(enumText, out TEnum x)
            ? x
            : throw new InvalidCastException($"Unable to convert '{enumText.Qs()}' to type of '{typeof(TEnum)}'.");

    /// <summary>
    /// Return whether two spans of memory contain the same bytes -- or not.
    /// </summary>
    /// <param name="first">First binary data.</param>
    /// <param name="second">Second binary data.</param>
    /// <returns>"true" if both have the same binary contents, "false" otherwise.</returns>
    public static bool SameBytes(ReadOnlySpan<byte> first, ReadOnlySpan<byte> second) => first.SequenceEqual(second);

    /// <summary>
    /// Merge multiple collections of the same type together.
    /// </summary>
    /// <typeparam name="T">Collection item type.</typeparam>
    /// <param name="collections">Set of collections to merge.</param>
    /// <returns>List of items in each collection, in order.</returns>
    public static List<T> MergeCollections<T>(params IEnumerable<T>[] collections) =>
        new(from collection in collections from item in collection select item);

    /// <summary>
    /// Returns collection broken into batches of a specified size.
    /// </summary>
    /// <typeparam name="T">Collection item type.</typeparam>
    /// <param name="collection">Collection to break into batches.</param>
    /// <param name="batchSize">Size for each batch (# items in each, including last batch).</param>
    /// <returns>Iterator that returns specified list of at most that many items at a time.</returns>
    public static IEnumerable<IteratorBatch<T>> InBatches<T>(IEnumerable<T> collection, int batchSize)
    {
        // A batchSize of zero or less disables splitting, so every item lands in one batch yielded
        // at the end. With 7 items and size 3 the batches hold 3, 3 and 1. Items are read lazily,
        // in a single pass, as the caller iterates.
        var splitIntoBatches = batchSize > 0;
        var list = new List<T>();

        foreach (var item in collection)
        {
            list.Add(item);
            if (!splitIntoBatches || list.Count < batchSize) continue;

            yield return new IteratorBatch<T>(list);

            // A new list is started so the batch just handed out is never added to here.
            list = new List<T>();
        }

        // Yields the partial last batch. An empty collection, or an exact multiple such as 6 items
        // with size 3, yields no empty batch.
        if (list.Count > 0) yield return new IteratorBatch<T>(list);
    }
}
