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
    /// <summary>
    /// Runs long jobs behind a progress window owned by the given window. It cancels the shared
    /// token source when a job fails.
    /// </summary>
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

        internal Request(Test param, Window owner)
        {
            m_Test = param;
            m_Owner = owner;
            m_ProgressWindow = null;
            _Progress = new SimpleProgress("", SimplePercent.Zero, m_Cancellation.Token);
        }

        internal SimpleProgressSnapshot UpdateMessage(string key) => key is null ? _Progress.Latest : _Progress.UpdateMessage(key);

        internal SimpleProgressSnapshot UpdatePercent(SimplePercent info) => _Progress.UpdatePercent(info);

        internal SimpleProgressSnapshot Update(string message, SimplePercent percent)
        {
            // The message is set later on the dispatcher, so the returned snapshot may not show it
            // yet.
            Application.Current.Dispatcher.BeginInvoke(() => GetProgress().UpdateMessage(message));
            return UpdateMessage(null);
        }

        internal void Cancel() => m_Cancellation.Cancel();

        internal Task RunThenShow(Action<SimpleProgress> init)
        {
            if (init is null)
                throw new ArgumentNullException(nameof(init));
            init(_Progress);
            // The window is created on the calling thread, so this must be called from the UI
            // thread. Only Show is queued.
            ProgressWindow = new(m_Test, _Progress, m_Cancellation) { Owner = m_Owner };
            return Application.Current.Dispatcher.BeginInvoke(ProgressWindow.Show).Task;
        }

        internal Task RunInBackground(Action<SimpleProgress> task)
        {
            if (task is null)
                throw new ArgumentNullException(nameof(task));

            // The job starts on the thread pool before the window exists, and the returned task
            // does not wait for the window.
            Task setup = Task.Run(() => task(GetProgress()));

            _ = Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    ProgressWindow = new(m_Test, _Progress, m_Cancellation) { Owner = m_Owner };

                    return setup;
                });

            return setup;
        }

        internal Task RunThenComplete(Action<SimpleProgress> reference, bool isresult)
        {
            if (reference is null)
                throw new ArgumentNullException(nameof(reference));
            // The window step runs only after the job returns, and Invoke blocks the worker until
            // that step finishes.
            return Task.Run(() =>
            {
                reference(GetProgress());

                // With isresult a new window shows the result; otherwise the existing window is
                // marked done, and it must already exist, because CompareSpecification binds to the
                // current ProgressWindow before the dispatcher runs it.
                m_Owner.Dispatcher.Invoke(isresult ?
                    (Action)(() =>
                    {
                        ProgressWindow = new(m_Test, _Progress, m_Cancellation) { Owner = m_Owner };

                        ProgressWindow.ListSpecification();
                    }) :
                    ProgressWindow.CompareSpecification);
            });
        }

        internal Task CancelOnFault(Task item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));
            return ContinueCancelOnFault(item);
        }

        /// <summary>
        /// Must be called on a thread with a synchronization context. The returned task tracks the
        /// continuation, so it completes without the job's fault.
        /// </summary>
        internal Task ContinueCancelOnFault(Task reference) => reference.ContinueWith(setting =>
                                                    {
                                                        if (setting.IsFaulted)
                                                            Cancel();
                                                    }, TaskScheduler.FromCurrentSynchronizationContext());

        /// <summary>
        /// Calls ContinueCancelOnFault on the owner's dispatcher so the continuation is scheduled on the UI
        /// context.
        /// </summary>
        internal async Task ContinueCancelOnFaultOnOwner(Task init, bool resultopen) => await m_Owner.Dispatcher.Invoke(() => ContinueCancelOnFault(init));

        public void Dispose()
        {
            // Cancelling after this throws ObjectDisposedException.
            m_Cancellation.Dispose();
            m_ProgressWindow = null;
        }
    }
}
