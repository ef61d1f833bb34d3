/*
 * Runs an action at most once by wrapping it in a Lazy<bool> whose first Value read invokes it.
 * The thread-safe form uses ExecutionAndPublication, so one thread runs the action while
 * concurrent callers block until it finishes. If the action throws, Lazy caches that exception,
 * rethrows it on every later read, never retries the action, and AlreadyRan stays false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GeneralShared
{
    public class OneTimeAction
    {
        private readonly Lazy<bool> m_LazyRun;

        public bool AlreadyRan
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => m_LazyRun.IsValueCreated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private OneTimeAction(Action action, bool isThreadSafe)
        {
            m_LazyRun = new Lazy<bool>(() =>
                {
                    action();
                    return true;
                }, isThreadSafe ? LazyThreadSafetyMode.ExecutionAndPublication : LazyThreadSafetyMode.None);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OneTimeAction ThreadSafe(Action action)
        {
            return new OneTimeAction(action, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OneTimeAction NotThreadSafe(Action action)
        {
            return new OneTimeAction(action, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunIfNeeded()
        {
            // In the not-thread-safe form, concurrent first calls can make Lazy throw or run the
            // action more than once.
            _ = m_LazyRun.Value; // Lazy will run the function the first time someone calls Value.
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RunAndGetResult()
        {
            // Value only ever yields true, so this returns true once the action has completed, or
            // rethrows the cached exception.
            var output = m_LazyRun.Value; // Lazy will run the function the first time someone calls Value.
            if (output)
            {
                return output;
            }
            else
            {
                RunIfNeeded();
                return output;
            }
        }
    }
}
