/*
 * Runs an action only when no run of it is already in progress, and skips the call instead of
 * waiting. In the unlocked form, the isRunning flag alone guards against the action calling Run
 * again on the same thread. In the locked form, Monitor.TryEnter also drops concurrent calls from
 * other threads at once. A nested call on the lock-holding thread re-enters the monitor, finds
 * isRunning set, and returns. An exception from the action still clears the flag and then
 * propagates to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GeneralShared
{
    public class NonRecursiveAction
    {
        private readonly object _lockObject;
        private volatile bool isRunning;

        public bool IsRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isRunning;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private NonRecursiveAction(object objectToLock)
        {
            // A null lock object selects the unlocked path; MakeLocked always supplies one.
            _lockObject = objectToLock;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunIfNotRunning(Action action)
        {
            if (_lockObject == null)
            {
                // Without a lock, two threads can both read false here and both run, so this path
                // only stops re-entry on one thread.
                if (!isRunning)
                {
                    isRunning = true;
                    try
                    {
                        action();
                    }
                    finally
                    {
                        isRunning = false;
                    }
                }
            }
            else
            {
                // TryEnter returns false immediately when another thread holds the lock, so that
                // call does nothing.
                if (Monitor.TryEnter(_lockObject))
                {
                    try
                    {
                        if (!isRunning)
                        {
                            isRunning = true;
                            try
                            {
                                action();
                            }
                            finally
                            {
                                isRunning = false;
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_lockObject);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Run(Action action)
        {
            RunIfNotRunning(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NonRecursiveAction MakeLocked(object lockObject = null)
        {
            // Passing a shared object makes several instances exclude each other, and they also
            // contend with any other code locking it.
            return new NonRecursiveAction(lockObject ?? new object());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NonRecursiveAction MakeUnlocked()
        {
            return new NonRecursiveAction(null);
        }
    }
}
