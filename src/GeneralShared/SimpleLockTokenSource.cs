using System;
using System.Threading;

namespace GeneralShared {
    /// <summary>
    /// A simple lock token source for <see cref="SimpleLockToken"/>.
    /// </summary>
    public class SimpleLockTokenSource {
        readonly object LockObject = new();

        /// <summary>
        /// Public constructor.
        /// </summary>
        public SimpleLockTokenSource() { }

        /// <summary>
        /// Wait for the lock.
        /// </summary>
        public SimpleLockToken WaitForToken(CancellationToken cancelToken = default) {
            // Each round waits 50 ms and sleeps 50 ms, so cancellation is seen within about 100
            // ms. A free lock is taken even if the token is already cancelled.
            while (!Monitor.TryEnter(LockObject, 50)) {
                Thread.Sleep(50);
                if (cancelToken.IsCancellationRequested) { throw new OperationCanceledException(); }
            }
            // The monitor is reentrant: the same thread can get a second token, and each token
            // must be disposed.
            return new SimpleLockToken(LockObject);
        }
    }
}
