/*
 * Releases a monitor lock on disposal but never acquires one, so its creator must already hold the
 * lock on the disposing thread.
 */
using System;
using System.Threading;

namespace GeneralShared {
    /// <summary>
    /// Simple lock token.
    /// </summary>
    public class SimpleLockToken : System.IDisposable {
        readonly object LockedObject;
        bool IsDisposed;

        internal SimpleLockToken(object lockedObject) {
            LockedObject = lockedObject;
        }

        protected virtual void Dispose(bool disposing) {
            if (!IsDisposed) {
                // Setting the flag before Exit makes a repeated Dispose do nothing.
                IsDisposed = true;
                Monitor.Exit(LockedObject);
            }
        }

        /// <inheritdoc/>
#pragma warning disable CA1063 // Implement IDisposable Correctly
        public void Dispose() {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
#pragma warning restore CA1063 // Implement IDisposable Correctly
    }
}
