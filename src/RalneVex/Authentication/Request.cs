/*
 * Ties one cancellation source, a progress reporter using its token and a progress window for one
 * Test to an owner window. Each Run method runs a job with that progress and creates the window on
 * a dispatcher at a different point: after a synchronous run, alongside a background run, or after
 * a background run ends. CancelOnFault and its variants cancel the shared token when a job faults.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using VelreLio.UiComponents;
using VelreLio.Shared;
using System.Windows.Threading;
using GeneralShared;

namespace RalneVex.Authentication
{
    internal class Request : IDisposable
    {
        LongOpProgressWindow m_ProgressWindow;
        readonly CancellationTokenSource m_Cancellation = new();
        readonly Window m_Owner;
        readonly Test m_Test;
        readonly SimpleProgress _Progress;

        internal Test GetTest() => m_Test;

        internal LongOpProgressWindow ProgressWindow { get => m_ProgressWindow; private set => m_ProgressWindow = value; }

        internal SimpleProgress GetProgress() => _Progress;

        internal Request(Test test, Window owner)
        {
            m_Test = test;
            m_Owner = owner;
            m_ProgressWindow = null;
            // Starts with an empty message at zero percent and carries the cancellation token, so
            // Cancel reaches any job reading this progress.
            _Progress = new SimpleProgress("", SimplePercent.Zero, m_Cancellation.Token);
        }

        /// <summary>
        /// A null message changes nothing and returns the latest snapshot.
        /// </summary>
        internal SimpleProgressSnapshot UpdateMessage(string message) => message is null ? _Progress.Latest : _Progress.UpdateMessage(message);

        internal SimpleProgressSnapshot UpdatePercent(SimplePercent percent) => _Progress.UpdatePercent(percent);

        internal SimpleProgressSnapshot Update(string message, SimplePercent percent)
        {
            // The message update is only queued, so the snapshot returned below may not contain it
            // yet.
            Application.Current.Dispatcher.BeginInvoke(() => GetProgress().UpdateMessage(message));
            return UpdateMessage(null);
        }

        internal void Cancel() => m_Cancellation.Cancel();

        internal Task RunThenShow(Action<SimpleProgress> job)
        {
            if (job is null)
                throw new ArgumentNullException(nameof(job));
            // Runs on the caller's thread. The window is created only after the job returns.
            job(_Progress);
            ProgressWindow = new(m_Test, _Progress, m_Cancellation) { Owner = m_Owner };
            return Application.Current.Dispatcher.BeginInvoke(ProgressWindow.Show).Task;
        }

        internal Task RunInBackground(Action<SimpleProgress> job)
        {
            if (job is null)
                throw new ArgumentNullException(nameof(job));

            Task running = Task.Run(() => job(GetProgress()));

            // The window is created on the dispatcher but not shown here. The dispatcher's task is
            // discarded, so callers await only the job.
            _ = Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    ProgressWindow = new(m_Test, _Progress, m_Cancellation) { Owner = m_Owner };

                    return running;
                });

            return running;
        }

        internal Task RunThenComplete(Action<SimpleProgress> job, bool showResult)
        {
            if (job is null)
                throw new ArgumentNullException(nameof(job));
            return Task.Run(() =>
            {
                job(GetProgress());

                // With showResult a new window shows the result; otherwise the existing window is
                // marked done, and it must already exist, because CompareSpecification binds to the
                // current ProgressWindow before the dispatcher runs it.
                m_Owner.Dispatcher.Invoke(showResult ?
                    (Action)(() =>
                    {
                        ProgressWindow = new(m_Test, _Progress, m_Cancellation) { Owner = m_Owner };

                        ProgressWindow.Run();
                    }) :
                    ProgressWindow.Finish);
            });
        }

        internal Task CancelOnFault(Task job)
        {
            if (job is null)
                throw new ArgumentNullException(nameof(job));
            return ContinueCancelOnFault(job);
        }

        /// <summary>
        /// FromCurrentSynchronizationContext throws InvalidOperationException when the calling
        /// thread has no synchronization context. Call this from the UI thread, or use
        /// ContinueCancelOnFaultOnOwner.
        /// </summary>
        internal Task ContinueCancelOnFault(Task job) => job.ContinueWith(task =>
                                                    {
                                                        if (task.IsFaulted)
                                                            Cancel();
                                                    }, TaskScheduler.FromCurrentSynchronizationContext());

        /// <summary>
        /// Calls ContinueCancelOnFault on the owner's dispatcher so the continuation is scheduled on the UI
        /// context.
        /// </summary>
        internal async Task ContinueCancelOnFaultOnOwner(Task job, bool showResult) => await m_Owner.Dispatcher.Invoke(() => ContinueCancelOnFault(job));

        public void Dispose()
        {
            // Calling Cancel after this throws ObjectDisposedException. The window reference is
            // cleared but the window is not closed.
            m_Cancellation.Dispose();
            m_ProgressWindow = null;
        }
    }
}
