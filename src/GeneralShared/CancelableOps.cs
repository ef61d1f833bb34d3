using System;
using System.Threading;
using System.Threading.Tasks;

namespace GeneralShared;

/// <summary>
/// Allows for cancelable operations.
/// </summary>
public class CancelableOps
{
	/// <summary>
	/// Every wait blocks the calling thread on the token's wait handle. The Delay forms only move
	/// that blocking wait onto a thread-pool thread with Task.Run, so each pending delay holds a
	/// pool thread, and a cancellation exception is observed through the returned task.
	/// </summary>
	private readonly CancellationToken m_CancelToken;

	/// <summary>
	/// The cancellation token.
	/// </summary>
	public CancellationToken CancelToken => m_CancelToken;

	/// <summary>
	/// Creates a new <see cref="CancelableOps"/> instance.
	/// </summary>
	public CancelableOps(CancellationToken cancelToken) => m_CancelToken = cancelToken;

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled.
	/// </summary>
	/// <param name="duration">The amount of time to run for.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	public void Sleep(TimeSpan duration, bool throwExceptionIfCanceled = true)
	{
		// get end time
		var now = DateTimeOffset.UtcNow;
		// TimeSpan.MaxValue means "until canceled", because adding it to the current time would go
		// past DateTimeOffset.MaxValue and throw.
		var end = duration == TimeSpan.MaxValue ? DateTimeOffset.MaxValue : now + duration;
		// The do-while waits at least one 10 ms slice even for a zero or negative duration, and it
		// may end up to about 10 ms past the end.
		do
		{
			// sleep
			if (m_CancelToken.WaitHandle.WaitOne(10))
			{
				// WaitOne returns true only once the token is canceled. When not throwing, the
				// method returns just as if the time had run out, so callers cannot tell the two
				// apart.
				if (throwExceptionIfCanceled && m_CancelToken.IsCancellationRequested)
					throw new OperationCanceledException(@"The operation was canceled.", m_CancelToken);
				return;
			}

			// check exit condition
			now = DateTimeOffset.UtcNow;
		} while (now < end);
	}

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled.
	/// </summary>
	/// <param name="durationMs">The amount of time to run for, in milliseconds.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	public void Sleep(int durationMs, bool throwExceptionIfCanceled = true) => Sleep(TimeSpan.FromMilliseconds(durationMs), throwExceptionIfCanceled);

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, while the specified condition is met.
	/// </summary>
	/// <param name="duration">The amount of time to run for.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public void SleepWhile(TimeSpan duration, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true)
	{
		// get end time and basic stats
		var now = DateTimeOffset.UtcNow;
		// This uses the same MaxValue rule as Sleep, so the wait lasts until canceled or until the
		// condition fails.
		var end = duration == TimeSpan.MaxValue ? DateTimeOffset.MaxValue : now + duration;
		// The default interval is 50 ms. Each wait lasts a full interval, so a duration of 120 ms
		// at 50 ms ends after about 150 ms.
		var checkInterval = checkIntervalMs == null ? TimeSpan.FromMilliseconds(50.0) : TimeSpan.FromMilliseconds(Convert.ToDouble(checkIntervalMs.Value).RoundTo10());

		// condition is checked before the first wait, so if it is already false the method returns
		// at once. It runs on the waiting thread, once per interval.
		while (now < end && condition())
		{
			// sleep
			if (m_CancelToken.WaitHandle.WaitOne(checkInterval))
			{
				// Cancellation is seen only during a wait, so a slow condition delays it.
				if (throwExceptionIfCanceled && m_CancelToken.IsCancellationRequested)
					throw new OperationCanceledException(@"The operation was canceled.", m_CancelToken);
				return;
			}

			// check exit condition
			now = DateTimeOffset.UtcNow;
		}
	}

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, while the specified condition is met.
	/// </summary>
	/// <param name="durationMs">The amount of time to run for, in milliseconds.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public void SleepWhile(long durationMs, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => SleepWhile(TimeSpan.FromMilliseconds(durationMs), condition, checkIntervalMs, throwExceptionIfCanceled);

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, until the specified condition is met.
	/// </summary>
	/// <param name="duration">The amount of time to run for.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public void SleepUntil(TimeSpan duration, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true)
	{
		// get end time and basic stats
		var now = DateTimeOffset.UtcNow;
		// This uses the same MaxValue rule as Sleep.
		var end = duration == TimeSpan.MaxValue ? DateTimeOffset.MaxValue : now + duration;
		var checkInterval = checkIntervalMs == null ? TimeSpan.FromMilliseconds(50.0) : TimeSpan.FromMilliseconds(Convert.ToDouble(checkIntervalMs.Value).RoundTo10());

		// This is the reverse of SleepWhile: it stops as soon as condition is true and never waits
		// if it already is. Neither method reports whether it ended by time, by condition or by
		// silent cancellation.
		while (now < end && !condition())
		{
			// sleep
			if (m_CancelToken.WaitHandle.WaitOne(checkInterval))
			{
				if (throwExceptionIfCanceled && m_CancelToken.IsCancellationRequested)
					throw new OperationCanceledException(@"The operation was canceled.", m_CancelToken);
				return;
			}

			// check exit condition
			now = DateTimeOffset.UtcNow;
		}
	}

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, until the specified condition is met.
	/// </summary>
	/// <param name="durationMs">The amount of time to run for, in milliseconds.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public void SleepUntil(long durationMs, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => SleepUntil(TimeSpan.FromMilliseconds(durationMs), condition, checkIntervalMs, throwExceptionIfCanceled);

	/// <summary>
	/// Causes the task to delay for a specified duration, or until the operation is canceled.
	/// </summary>
	/// <param name="duration">The amount of time to run for.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	public Task Delay(TimeSpan duration, bool throwExceptionIfCanceled = true) => Task.Run(() => Sleep(duration, throwExceptionIfCanceled));

	/// <summary>
	/// Causes the current thread to delay for a specified duration, or until the operation is canceled.
	/// </summary>
	/// <param name="durationMs">The amount of time to run for, in milliseconds.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	public Task Delay(int durationMs, bool throwExceptionIfCanceled = true) => Task.Run(() => Sleep(durationMs, throwExceptionIfCanceled));

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, while the specified condition is met.
	/// </summary>
	/// <param name="duration">The amount of time to run for.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public Task DelayWhile(TimeSpan duration, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => Task.Run(() => SleepWhile(duration, condition, checkIntervalMs, throwExceptionIfCanceled));

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, while the specified condition is met.
	/// </summary>
	/// <param name="durationMs">The amount of time to run for, in milliseconds.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public Task DelayWhile(long durationMs, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => Task.Run(() => SleepWhile(durationMs, condition, checkIntervalMs, throwExceptionIfCanceled));

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, until the specified condition is met.
	/// </summary>
	/// <param name="duration">The amount of time to run for.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public Task DelayUntil(TimeSpan duration, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => Task.Run(() => SleepUntil(duration, condition, checkIntervalMs, throwExceptionIfCanceled));

	/// <summary>
	/// Causes the current thread to sleep for a specified duration, or until the operation is canceled, until the specified condition is met.
	/// </summary>
	/// <param name="durationMs">The amount of time to run for, in milliseconds.</param>
	/// <param name="condition"></param>
	/// <param name="checkIntervalMs">The base interval, in milliseconds, to check the <paramref name="condition"/>. Rounded to the nearest 10ms.</param>
	/// <param name="throwExceptionIfCanceled">If true, and the operation is canceled, an <see cref="OperationCanceledException"/> if thrown.</param>
	/// <exception cref="OperationCanceledException"></exception>
	public Task DelayUntil(long durationMs, Func<bool> condition, int? checkIntervalMs = null, bool throwExceptionIfCanceled = true) => Task.Run(() => SleepUntil(durationMs, condition, checkIntervalMs, throwExceptionIfCanceled));
}
