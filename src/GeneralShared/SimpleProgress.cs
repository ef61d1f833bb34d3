using System;
using System.Threading;

namespace GeneralShared {
    /// <summary>
    /// A simple progress reporter.
    /// </summary>
    public class SimpleProgress {
        /// <summary>
        /// Null means this progress cannot be cancelled.
        /// </summary>
        readonly CancellationToken? CancelToken;
        /// <summary>
        /// Every update replaces the whole snapshot, so a reader never sees a message paired with a
        /// percent from another update.
        /// </summary>
        volatile SimpleProgressSnapshot LatestSnapshot;
        volatile SimpleProgressSnapshot? LastHandledSnapshot = null;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public SimpleProgress(string message, SimplePercent percent, CancellationToken? cancellationToken) {
            LatestSnapshot = new SimpleProgressSnapshot(message, percent);
            CancelToken = cancellationToken;
        }

        /// <summary>
        /// Post a message update.
        /// </summary>
        public SimpleProgressSnapshot UpdateMessage(string message) => Update(message, LatestSnapshot.Percent);

        /// <summary>
        /// Post a percent update.
        /// </summary>
        public SimpleProgressSnapshot UpdatePercent(SimplePercent percent) => Update(LatestSnapshot.Message, percent);

        /// <summary>
        /// Post an update.
        /// </summary>
        public SimpleProgressSnapshot Update(string message, SimplePercent percent) => LatestSnapshot = new SimpleProgressSnapshot(message, percent);

        /// <summary>
        /// Throws <see cref="OperationCanceledException"/> if <see cref="CancellationToken"/> is in non-signaled state.
        /// </summary>
        public void ThrowIfCanceled() {
            // Without a token this never throws.
            if (CancelToken is CancellationToken ctok) { ctok.ThrowIfCancellationRequested(); }
        }

        /// <summary>
        /// Retrieve the cancellation token or null if not provided.
        /// </summary>
        public CancellationToken? GetCancellationToken() => CancelToken;

        /// <summary>
        /// The last retrieved value, or null.
        /// </summary>
        public SimpleProgressSnapshot? LastHandled => LastHandledSnapshot;

        /// <summary>
        /// Retrieve the latest value.
        /// </summary>
        public SimpleProgressSnapshot Latest => LatestSnapshot;

        /// <summary>
        /// Retrieve the latest value if it was not the <see cref="LastHandled"/> or null.
        /// </summary>
        public SimpleProgressSnapshot? LatestIfUnhandled() {
            // The snapshot is read once, so the comparison and the store use the same object.
            var latest = Latest;
            // The comparison is by reference, and each update creates a new snapshot, so an update
            // with identical values still counts as unhandled.
            return latest != LastHandled ? LastHandledSnapshot = latest : null;
        }
    }

    /// <summary>
    /// A simple progress snapshot.
    /// </summary>
    public class SimpleProgressSnapshot {
        /// <summary>
        /// The commpleted task messsage.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// The percent task progress.
        /// </summary>
        public SimplePercent Percent { get; }

        /// <summary>
        /// The sampling time.
        /// </summary>
        public DateTimeOffset When { get; }

        /// <inheritdoc/>
        internal SimpleProgressSnapshot(string message, SimplePercent percent) {
            Message = message;
            Percent = percent;
            // Each snapshot records the local time at which it was created, and its values never
            // change.
            When = DateTimeOffset.Now;
        }
    }
}
