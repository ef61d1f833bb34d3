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
        LongOpProgressWindow m_Tokenizer;
        readonly CancellationTokenSource process = new();
        readonly Window comparator;
        readonly Test writer;
        readonly SimpleProgress _Record;

        internal Test CalcReponse() => writer;

        internal LongOpProgressWindow AwakeReponse { get => m_Tokenizer; private set => m_Tokenizer = value; }

        internal SimpleProgress ComputeReponse() => _Record;

        internal Request(Test param, Window owner)
        {
            writer = param;
            comparator = owner;
            m_Tokenizer = null;
            _Record = new SimpleProgress("", SimplePercent.Zero, process.Token);
        }

        internal SimpleProgressSnapshot VerifyReponse(string key) => key is null ? _Record.Latest : _Record.UpdateMessage(key);

        internal SimpleProgressSnapshot FlushReponse(SimplePercent info) => _Record.UpdatePercent(info);

        internal SimpleProgressSnapshot Update(string message, SimplePercent percent)
        {
            // The message is set later on the dispatcher, so the returned snapshot may not show it
            // yet.
            Application.Current.Dispatcher.BeginInvoke(() => ComputeReponse().UpdateMessage(message));
            return VerifyReponse(null);
        }

        internal void TestReponse() => process.Cancel();

        internal Task DestroyReponse(Action<SimpleProgress> init)
        {
            if (init is null)
                throw new ArgumentNullException(nameof(init));
            init(_Record);
            // The window is created on the calling thread, so this must be called from the UI
            // thread. Only Show is queued.
            AwakeReponse = new(writer, _Record, process) { Owner = comparator };
            return Application.Current.Dispatcher.BeginInvoke(AwakeReponse.Show).Task;
        }

        internal Task InsertReponse(Action<SimpleProgress> task)
        {
            if (task is null)
                throw new ArgumentNullException(nameof(task));

            // The job starts on the thread pool before the window exists, and the returned task
            // does not wait for the window.
            Task setup = Task.Run(() => task(ComputeReponse()));

            _ = Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    AwakeReponse = new(writer, _Record, process) { Owner = comparator };

                    return setup;
                });

            return setup;
        }

        internal Task QueryReponse(Action<SimpleProgress> reference, bool isresult)
        {
            if (reference is null)
                throw new ArgumentNullException(nameof(reference));
            // The window step runs only after the job returns, and Invoke blocks the worker until
            // that step finishes.
            return Task.Run(() =>
            {
                reference(ComputeReponse());

                // With isresult a new window shows the result; otherwise the existing window is
                // marked done, and it must already exist, because CompareSpecification binds to the
                // current AwakeReponse before the dispatcher runs it.
                comparator.Dispatcher.Invoke(isresult ?
                    (Action)(() =>
                    {
                        AwakeReponse = new(writer, _Record, process) { Owner = comparator };

                        AwakeReponse.Run();
                    }) :
                    AwakeReponse.Finish);
            });
        }

        internal Task ValidateReponse(Task item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));
            return MapReponse(item);
        }

        /// <summary>
        /// Must be called on a thread with a synchronization context. The returned task tracks the
        /// continuation, so it completes without the job's fault.
        /// </summary>
        internal Task MapReponse(Task reference) => reference.ContinueWith(setting =>
                                                    {
                                                        if (setting.IsFaulted)
                                                            TestReponse();
                                                    }, TaskScheduler.FromCurrentSynchronizationContext());

        /// <summary>
        /// Calls MapReponse on the owner's dispatcher so the continuation is scheduled on the UI
        /// context.
        /// </summary>
        internal async Task CreateReponse(Task init, bool resultopen) => await comparator.Dispatcher.Invoke(() => MapReponse(init));

        public void Dispose()
        {
            // Cancelling after this throws ObjectDisposedException.
            process.Dispose();
            m_Tokenizer = null;
        }
    }
}
