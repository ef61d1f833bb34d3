/*
 * Starts an async delegate at most once, using double-checked locking on a volatile flag. The flag
 * is set before the delegate is invoked, so a delegate that throws or returns a faulted task is
 * never retried. Every caller after the first gets Task.CompletedTask rather than the original
 * task, so it does not wait for the first run to finish.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GeneralShared
{
    public class OneTimeTask
    {
        private readonly object m_Lock;
        private readonly Func<Task> m_Task;
        private volatile bool alreadyRan;

        public bool AlreadyRan
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => alreadyRan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OneTimeTask(Func<Task> task)
        {
            // Rejecting null here keeps RunTaskIfNeeded from failing later, after the flag has
            // already been set.
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            m_Lock = new object();
            m_Task = task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task RunTaskIfNeeded()
        {
            if (!alreadyRan)
            {
                lock (m_Lock)
                {
                    if (!alreadyRan)
                    {
                        alreadyRan = true;
                        // The delegate's synchronous part runs while the lock is held, so other
                        // first-time callers block until the delegate returns its task.
                        return m_Task();
                    }
                }
            }

            return Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadAlreadyRan()
        {
            if (alreadyRan)
            {
                return true;
            }

            // Taking the lock waits out a RunTaskIfNeeded call in progress before the flag is read
            // again.
            lock (m_Lock)
            {
                return alreadyRan;
            }
        }
    }
}
