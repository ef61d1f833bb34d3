/*
 * Picks up due pipelines, runs an external program on each pipeline's file with a bounded number
 * of concurrent tasks, and stores how each run ended. A feed thread polls the store for due
 * pipelines and appends those not already queued or in work to a shared queue. A process thread
 * fills free task slots from that queue, marking each file's context as in work. Each task reloads
 * its pipeline and file, marks it missing or skipped or runs the program, and then calls Finish,
 * which saves the result and frees the context. Start must follow construction, and cancelling the
 * token ends both loops, after which the process thread waits on the contexts still running.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;

using RalneVex.Composer;
using RalneVex.Polices;
using RalneVex.Utilities;
using RalneVex.Watchers;

using GeneralShared.Collections;
using GeneralShared.Extensions;

using VelreLio;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.Resolver;
using TelmeVik;

namespace RalneVex.Dictionaries
{
    internal partial class MethodIterator
    {
        /// <summary>
        /// Source of due pipelines, their config, status lookups and updates; its Config is copied
        /// onto each taken pipeline's context in TakeNext.
        /// </summary>
        private readonly ParameterIterator _Pipelines;
        private readonly TokenIterator _CaseFiles;
        /// <summary>
        /// Pipelines waiting for a free slot; locking on this queue also guards _InWork.
        /// </summary>
        private readonly Queue<AssetPipelineDbModel> _Queue;
        /// <summary>
        /// Contexts whose pipeline has been taken and not yet finished; a context here keeps
        /// further pipelines for the same file from being queued or taken.
        /// </summary>
        private readonly HashSet<RalneVex.Polices.Context> _InWork;
        private readonly Thread _FeedThread;
        private readonly Thread _ProcessThread;
        /// <summary>
        /// Each entry holds at most one task; the process loop reuses an entry once its task has
        /// completed.
        /// </summary>
        private readonly Task[] _Slots;
        private readonly CancellationToken _Token;
        private readonly Dispatcher _Dispatcher;
        private readonly DirectoryInfo _ExportDir;
        private readonly PropertySpecificationDef _Program;
        /// <summary>
        /// Volatile because Start sets it on the calling thread and either loop may clear it on its
        /// own thread when it sees the token cancelled.
        /// </summary>
        private volatile bool m_Running;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MethodIterator(FileInfo program, CancellationToken token, Dispatcher dispatcher, DirectoryInfo exportDir, DcCustomerProcessConfiguration config)
        {
            // Checked as a non-service run, so missing C or K settings do not stop construction;
            // only a missing program file throws.
            CheckProgram(program, config, false);
            // The pack config is named after the program file without its extension, so "tool.exe"
            // gives "tool".
            _Pipelines = new ParameterIterator(StaticConnInfoAndLockPool.Get("CasePack View Data Directory", "CasePack View Data Directory"), new CustomerPackConfig(Path.GetFileNameWithoutExtension(program.Name), config));
            _CaseFiles = new TokenIterator();
            _Queue = new Queue<AssetPipelineDbModel>();
            _InWork = new HashSet<RalneVex.Polices.Context>();
            // Background threads do not keep the process alive once the foreground threads end.
            _FeedThread = new Thread(FeedLoop) { IsBackground = true, Name = nameof(FeedLoop) };
            _ProcessThread = new Thread(ProcessLoop) { IsBackground = true, Name = nameof(ProcessLoop) };
            // One slot for each process thread the configuration allows.
            _Slots = new Task[Math.Max(1, config.ProcessThreads)];
            _Token = token;
            _Dispatcher = dispatcher;
            _ExportDir = exportDir;
            // The program path, C and K are bundled once here and read again for every run in
            // RunProgram.
            _Program = new PropertySpecificationDef(program, config.C, config.K);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CheckProgram(
            FileInfo program,
            DcCustomerProcessConfiguration config,
            bool asService
        )
        {
            // The program must exist; run as a service, it also needs its C and K settings.
            if (!program.Exists)
                throw new FileNotFoundException("The process program does not exist.", program.FullName);
            if (asService && (config.C is null || config.K is null))
                throw new ArgumentException("The process configuration has no C or no K.", nameof(config));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Start()
        {
            // Starts the feeding and the processing threads; both run until the token is cancelled.
            m_Running = true;
            // A thread can be started only once, so a second call to Start throws.
            _FeedThread.Start();
            _ProcessThread.Start();
        }

        /// <summary>
        /// Queues the pipelines that are due and neither queued nor in work; true when it queued any.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool QueueDue()
        {
            // Fetched before taking the lock, so the store query does not hold up TakeNext or
            // Finish.
            IReadOnlyList<AssetPipelineDbModel> due = _Pipelines.QueuedPipelines(DateTimeOffset.Now);
            lock (_Queue)
            {
                // Duplicates are judged by pipeline Id against the queue and by context against
                // the in-work set; if pipeline 7 is already queued it is dropped, and so is a new
                // pipeline for a file that is still being processed.
                HashSet<long> queued = _Queue.Select(static x => x.Id).ToHashSet();
                List<AssetPipelineDbModel> added = due.Where(x => !queued.Contains(x.Id) && !_InWork.Contains(x.CaseAndFile)).ToList();
                added.ForEach(_Queue.Enqueue);
                // False when everything due was already queued or in work, which makes FeedLoop
                // wait a second.
                return added.Count > 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FeedLoop()
        {
            // When nothing is due, it looks again after a second.
            while (IsRunning())
                if (!QueueDue())
                    _Token.WaitHandle.WaitOne(TimeSpan.FromSeconds(1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessLoop()
        {
            // Maps each started task to its pipeline, so that on stopping the unfinished ones can
            // be waited for by context.
            Dictionary<Task, AssetPipelineDbModel> running = new();
            while (IsRunning())
            {
                // Each free slot takes the next queued pipeline.
                for (int i = 0; i < _Slots.Length; i++)
                {
                    // A slot counts as busy only while its task has not completed; an empty slot
                    // or a finished task is free.
                    if (_Slots[i] is { IsCompleted: false })
                        continue;
                    // A finished task's entry is dropped, so the map holds only tasks that are
                    // still in a slot.
                    if (_Slots[i] is not null)
                        running.Remove(_Slots[i]);
                    AssetPipelineDbModel? pipeline = TakeNext();
                    // An empty queue ends this pass; the remaining free slots are tried again
                    // after the wait below.
                    if (pipeline is null)
                        break;
                    // Only the Id is passed, and ProcessPipeline reads the pipeline again by that
                    // Id.
                    _Slots[i] = Task.Run(() => ProcessPipeline(pipeline.Id));
                    running[_Slots[i]] = pipeline;
                }
                // Waits up to 200 ms between passes and returns early when the token is cancelled.
                _Token.WaitHandle.WaitOne(TimeSpan.FromMilliseconds(200));
            }
            // On stopping, the files still in work are given their minute each to pass.
            WaitForInWork(new KeyedList<RalneVex.Polices.Context, AssetPipelineDbModel>(static x => x.CaseAndFile, running.Where(static x => !x.Key.IsCompleted).Select(static x => x.Value)));
        }

        /// <summary>
        /// True when the context's file is out of work and its latest pipeline ended in the state
        /// asked for; false when the time runs out first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool WaitForState(RalneVex.Polices.Context context, DcWorkflowState state, TimeSpan timeout)
        {
            // The loop body runs at least once, so even a zero timeout checks the state one time.
            DateTime until = DateTime.UtcNow + timeout;
            do
            {
                bool working;
                lock (_Queue)
                    working = _InWork.Contains(context);
                // Succeeded and Skipped count as Pass and every other status as Fail; a context
                // still in work never matches.
                if (!working && (_Pipelines.Status(context) is PipelineStatus.Succeeded or PipelineStatus.Skipped ? DcWorkflowState.Pass : DcWorkflowState.Fail) == state)
                    return true;
                // Polls every 250 ms, so a one-minute timeout checks about 240 times.
                Thread.Sleep(250);
            } while (DateTime.UtcNow < until);
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitForInWork(KeyedList<RalneVex.Polices.Context, AssetPipelineDbModel> inWork)
        {
            // The contexts are waited on one after another, so the total wait can reach one minute
            // per context.
            List<Polices.Context> active = inWork.GetKeys().ToList();

            foreach (Polices.Context? context in active)
            {
                if (!WaitForState(context, DcWorkflowState.Pass, TimeSpan.FromMinutes(1)))
                {
                    // Only logged; the loop goes on to the next context.
                    Proxies.Logger.Error($" Workflow hasn't passed - {context.CustomerPackConfig.ConfigName}");
                }
            }
        }

        /// <summary>
        /// A null file or any FsoType other than File gives false before the config is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsProcessed(
            CaseFileDbModel? file,
            DcCustomerProcessConfiguration config
        )
        {
            // Only files are processed: all of them, or only those with a listed extension.
            return file is { FsoType: FsObjectType.File } && (config.ProcessAllExtensions || config.ProcessExtensionExceptions.Contains(file.FileExtension));
        }

        /// <summary>
        /// The next queued pipeline whose file is not already in work, now marked in work; null when
        /// there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AssetPipelineDbModel? TakeNext()
        {
            lock (_Queue)
            {
                // A dequeued pipeline whose context is already in work is discarded, not put back;
                // the feed thread can queue it again once it is due and its file is free.
                while (_Queue.TryDequeue(out AssetPipelineDbModel? pipeline))
                {
                    // The context gets the current config before it enters the in-work set and is
                    // handed on.
                    pipeline.CaseAndFile.CustomerPackConfig = _Pipelines.Config;
                    if (_InWork.Add(pipeline.CaseAndFile))
                        return pipeline;
                }
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Log(
            ImportedFileModel file,
            string message
        )
        {
            // Logged through the dispatcher without waiting, so worker tasks do not block on its
            // thread; the file Id stands in for the path when there is no relative path.
            _Dispatcher.InvokeAsync(() => Proxies.Logger.Info($"{file.RelativePath ?? file.Id.ToString()}: {message}"));
        }

        /// <summary>
        /// Records how the pipeline ended and takes its file out of work. A failure is counted and
        /// its next attempt put off by the pipeline's interval, a minute without one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Finish(AssetPipelineDbModel pipeline, ImportedFileModel imported, PipelineStatus status, Exception? error)
        {
            // One timestamp is shared by the status update and all the failure fields.
            DateTimeOffset now = DateTimeOffset.Now;
            pipeline.StageStatus = status;
            pipeline.LatestUpdate = now;
            if (error is not null)
            {
                pipeline.FailedAttempts++;
                // The first failure's message and time are kept once set, while later failures
                // only replace the latest fields.
                pipeline.FirstFailureMsg ??= error.Message;
                pipeline.FirstFailureTime ??= now;
                pipeline.LatestFailureMsg = error.Message;
                pipeline.LatestFailureTime = now;
                // With no interval the next attempt is now plus one minute; with a ten-minute
                // interval it is now plus ten minutes.
                pipeline.NextAttempt = now + (pipeline.Interval() ?? TimeSpan.FromMinutes(1));
            }
            // Saved before the context leaves the in-work set, so the stored record already holds
            // the new status when the file becomes free again.
            _Pipelines.Update(pipeline);
            lock (_Queue)
                _InWork.Remove(pipeline.CaseAndFile);
            Log(imported, status.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task ProcessPipeline(long pipelineId)
        {
            AssetPipelineDbModel pipeline = _Pipelines.Pipeline(pipelineId)!;
            CaseFileDbModel? file = _CaseFiles.CaseFile(pipeline.CaseAndFile);
            // Built even when the file is null, because Finish logs through it in every outcome.
            ImportedFileModel imported = _CaseFiles.Imported(pipeline.CaseAndFile, file);
            if (file is null)
            {
                Finish(pipeline, imported, PipelineStatus.Missing, null);
                return;
            }
            if (!IsProcessed(file, _Pipelines.Config.Process))
            {
                Finish(pipeline, imported, PipelineStatus.Skipped, null);
                return;
            }
            // The missing and skipped cases return before this point, so only the program run is
            // guarded.
            try
            {
                int exitCode = await RunProgram(file, _ExportDir.FullName);
                // A nonzero exit code is turned into an error so that it counts as a failed
                // attempt and gets a next attempt time; exit code 3 gives the message "The process
                // program ended with 3.".
                Finish(pipeline, imported, exitCode == 0 ? PipelineStatus.Succeeded : PipelineStatus.Failed, exitCode == 0 ? null : new InvalidOperationException($"The process program ended with {exitCode}."));
            }
            catch (Exception ex)
            {
                // Exceptions from starting or awaiting the program, including the wait being
                // cancelled by the token, are recorded as failures.
                Finish(pipeline, imported, PipelineStatus.Failed, ex);
            }
        }

        /// <summary>
        /// False when the file does not exist, so RunProgram returns -1 for a missing local file as
        /// well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasExtension(
            FileInfo file,
            string extension
        )
        {
            // The extension is compared without regard to case.
            return file.Exists && file.Name.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<int> RunProgram(
            CaseFileDbModel? file,
            string exportDir
        )
        {
            // -1 when there is no file to give the program.
            if (file is null || !HasExtension(new FileInfo(file.LocalPath), file.FileExtension))
                return -1;
            // Read fresh for every run from the record built in the constructor.
            _Program.GetCommand(out FileInfo program, out string c, out string k);
            _Program.LogCommand(new FileInfo(file.LocalPath));
            System.Diagnostics.ProcessStartInfo start = new(program.FullName) { UseShellExecute = false, CreateNoWindow = true };
            // Arguments go in the order C, K, local path, export directory; null values are left
            // out, which moves the later ones forward, and ArgumentList passes each one as a
            // separate argument.
            foreach (string arg in new[] { c, k, file.LocalPath, exportDir }.Where(static x => x is not null))
                start.ArgumentList.Add(arg);
            using System.Diagnostics.Process process = System.Diagnostics.Process.Start(start)!;
            // Cancelling the token throws out of this wait instead of returning an exit code.
            await process.WaitForExitAsync(_Token);
            return process.ExitCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRunning()
        {
            // A cancelled token stops the iterator for good.
            if (_Token.IsCancellationRequested)
                m_Running = false;
            // Once cleared, the flag is never set again by this method, even if the token could be
            // renewed.
            return m_Running;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MethodIterator()
        {
            // Runs once, before the first instance is made or any static member is used.
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        /// <summary>
        /// Holds the program file and its two arguments, for building and logging the command line.
        /// </summary>
        private record PropertySpecificationDef
        {
            private readonly FileInfo _Program;
            private readonly string m_C;
            private readonly string m_K;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PropertySpecificationDef(
                FileInfo program,
                string c,
                string k)
            {
                _Program = program;
                m_C = c;
                m_K = k;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FileInfo Program()
            {
                return _Program;
            }

            /// <summary>
            /// Logs the command the program runs for the item.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LogCommand(FileInfo item)
            {
                // C and K are inserted as they are, so a null value shows up as empty text in the
                // log.
                Proxies.Logger.Info($"{_Program.FullName} {m_C} {m_K} {item.FullName}");
            }

            public string C
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_C;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                init
                {
                    // An init accessor may write a readonly field, so C can be replaced in an
                    // object initializer or a with expression.
                    m_C = value;
                }
            }

            public string K
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_K;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                init
                {
                    // Same as for C: only an initializer or a with expression can set K.
                    m_K = value;
                }
            }

            /// <summary>
            /// Returns the file, C and K as out values. They are read in that order, so Program
            /// runs before either property getter.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void GetCommand(out FileInfo program, out string c, out string k)
            {
                program = Program();
                c = C;
                k = K;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static PropertySpecificationDef()
            {
                // The same two calls as in the outer static constructor, run once when this nested
                // type is first used.
                AccountIteratorFactory.ClonePrototype();
                AccountIteratorFactory.SetDatabase();
            }
        }
    }
}
