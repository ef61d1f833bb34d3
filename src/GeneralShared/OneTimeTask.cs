using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace GeneralShared
{
    public class OneTimeTask
    {
        private readonly object m_ModelMapping;
        private readonly Func<Task> m_DecoratorMapping;
        private volatile bool taskMapping;

        public bool AlreadyRan
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => taskMapping;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OneTimeTask(Func<Task> task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            m_ModelMapping = new object();
            m_DecoratorMapping = task;
        }

        /// <summary>
        /// Later callers get a completed task, not the first one, so only the first caller can
        /// await the work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task RunTaskIfNeeded()
        {
            if (!taskMapping)
            {
                lock (m_ModelMapping)
                {
                    if (!taskMapping)
                    {
                        // Set before starting the task, so a throwing or faulting task is never
                        // retried. AlreadyRan turns true at start, not at completion.
                        taskMapping = true;
                        return m_DecoratorMapping();
                    }
                }
            }

            return Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadStruct()
        {
            if (taskMapping)
            {
                return true;
            }

            lock (m_ModelMapping)
            {
                return taskMapping;
            }
        }
    }
}
