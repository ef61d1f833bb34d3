using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GeneralShared
{
    /// <summary>
    /// Runs an action unless one is already running through this instance. Skipped calls are
    /// dropped, not queued.
    /// </summary>
    public class NonRecursiveAction
    {
        private readonly object _ProductMapping;
        private volatile bool iteratorMapping;

        public bool IsRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => iteratorMapping;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private NonRecursiveAction(object objectToLock)
        {
            _ProductMapping = objectToLock;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunStruct(Action asset)
        {
            if (_ProductMapping == null)
            {
                if (!iteratorMapping)
                {
                    iteratorMapping = true;
                    try
                    {
                        asset();
                    }
                    finally
                    {
                        // Reset in finally so a thrown action does not block later runs; the
                        // exception still propagates.
                        iteratorMapping = false;
                    }
                }
            }
            else
            {
                // TryEnter does not wait, so a call from another thread while the lock is held
                // returns without running. The monitor is reentrant, so a nested call on the same
                // thread gets in and the flag stops it.
                if (Monitor.TryEnter(_ProductMapping))
                {
                    try
                    {
                        if (!iteratorMapping)
                        {
                            iteratorMapping = true;
                            try
                            {
                                asset();
                            }
                            finally
                            {
                                iteratorMapping = false;
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_ProductMapping);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Run(Action action)
        {
            RunStruct(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NonRecursiveAction MakeLocked(object lockObject = null)
        {
            return new NonRecursiveAction(lockObject ?? new object());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NonRecursiveAction MakeUnlocked()
        {
            return new NonRecursiveAction(null);
        }
    }
}
