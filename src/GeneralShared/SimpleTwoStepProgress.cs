using System;
using System.Threading;

namespace GeneralShared {
    /// <summary>
    /// A simple progress reporter.
    /// </summary>
    public partial class SimpleTwoStepProgress {
        /// <summary>
        /// Null means this progress cannot be cancelled.
        /// </summary>
        readonly CancellationToken? CancelToken;
        /// <summary>
        /// Message and both percents are replaced together as one snapshot, so readers never see
        /// values from different updates mixed.
        /// </summary>
        volatile SimpleTwoStepProgressSnapshot LatestSnapshot;
        /// <summary>
        /// Stays null until LatestIfUnhandled returns a snapshot for the first time.
        /// </summary>
        volatile SimpleTwoStepProgressSnapshot? LastHandledSnapshot = null;

        /// <summary>
        /// Public constructor.
        /// </summary>
        public SimpleTwoStepProgress(string message, SimplePercent filePercent, SimplePercent totalPercent, CancellationToken? cancellationToken) {
            LatestSnapshot = new SimpleTwoStepProgressSnapshot(message, filePercent, totalPercent);
            CancelToken = cancellationToken;
        }

        /// <summary>
        /// Post a message update.
        /// </summary>
        public SimpleTwoStepProgressSnapshot UpdateMessage(string message) => Update(message, LatestSnapshot.FilePercent, LatestSnapshot.TotalPercent);

        /// <summary>
        /// Post a percents update.
        /// </summary>
        public SimpleTwoStepProgressSnapshot UpdatePercents(SimplePercent filePercent, SimplePercent totalPercent) => Update(LatestSnapshot.Message, filePercent, totalPercent);

        /// <summary>
        /// Post a percent update.
        /// </summary>
        public SimpleTwoStepProgressSnapshot UpdateFilePercent(SimplePercent filePercent) => Update(LatestSnapshot.Message, filePercent, LatestSnapshot.TotalPercent);

        /// <summary>
        /// Post a percent update.
        /// </summary>
        public SimpleTwoStepProgressSnapshot UpdateTotalPercent(SimplePercent totalPercent) => Update(LatestSnapshot.Message, LatestSnapshot.FilePercent, totalPercent);

        /// <summary>
        /// Post an update.
        /// </summary>
        public SimpleTwoStepProgressSnapshot Update(string message, SimplePercent filePercent, SimplePercent totalPercent) => LatestSnapshot = new SimpleTwoStepProgressSnapshot(message, filePercent, totalPercent);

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
        public SimpleTwoStepProgressSnapshot? LastHandled => LastHandledSnapshot;

        /// <summary>
        /// Retrieve the latest value.
        /// </summary>
        public SimpleTwoStepProgressSnapshot Latest => LatestSnapshot;

        /// <summary>
        /// Retrieve the latest value if it was not the <see cref="LastHandled"/> or null.
        /// </summary>
        public SimpleTwoStepProgressSnapshot? LatestIfUnhandled() {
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
    public class SimpleTwoStepProgressSnapshot {
        /// <summary>
        /// The commpleted task messsage.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// The percent task progress.
        /// </summary>
        public SimplePercent FilePercent { get; }

        /// <summary>
        /// The percent task progress.
        /// </summary>
        public SimplePercent TotalPercent { get; }

        /// <summary>
        /// The sampling time.
        /// </summary>
        public DateTimeOffset When { get; }

        /// <inheritdoc/>
        internal SimpleTwoStepProgressSnapshot(string message, SimplePercent filePercent, SimplePercent totalPercent) {
            Message = message;
            FilePercent = filePercent;
            TotalPercent = totalPercent;
            // Each snapshot records the local time at which it was created, and its three values
            // never change.
            When = DateTimeOffset.Now;
        }
    }
}
