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
        private readonly ParameterIterator _IteratorProperty;
        private readonly TokenIterator _InterpreterProperty;
        private readonly Queue<AssetPipelineDbModel> _MergerProperty;
        private readonly HashSet<RalneVex.Polices.Context> _EvaluatorProperty;
        private readonly Thread _WorkerProperty;
        private readonly Thread _ValidatorProperty;
        private readonly Task[] _IteratorTask;
        private readonly CancellationToken _InterpreterTask;
        private readonly Dispatcher _MergerTask;
        private readonly DirectoryInfo _EvaluatorTask;
        private readonly PropertySpecificationDef _WorkerTask;
        /// <summary>
        /// Marked volatile so that each read sees the latest write from another thread without
        /// taking a lock.
        /// </summary>
        private volatile bool m_ValidatorTask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MethodIterator(FileInfo policy, CancellationToken filter, Dispatcher spec, DirectoryInfo spec2, DcCustomerProcessConfiguration last3)
        {
            SortDecorator(policy, last3, false);
            _IteratorProperty = new ParameterIterator(StaticConnInfoAndLockPool.SeekProperty("CasePack View Data Directory", "CasePack View Data Directory"), new CustomerPackConfig(Path.GetFileNameWithoutExtension(policy.Name), last3));
            _InterpreterProperty = new TokenIterator();
            _MergerProperty = new Queue<AssetPipelineDbModel>();
            _EvaluatorProperty = new HashSet<RalneVex.Polices.Context>();
            _WorkerProperty = new Thread(LoginDecorator) { IsBackground = true, Name = nameof(LoginDecorator) };
            _ValidatorProperty = new Thread(DeleteDecorator) { IsBackground = true, Name = nameof(DeleteDecorator) };
            // One slot for each process thread the configuration allows.
            _IteratorTask = new Task[Math.Max(1, last3.ProcessThreads)];
            _InterpreterTask = filter;
            _MergerTask = spec;
            _EvaluatorTask = spec2;
            _WorkerTask = new PropertySpecificationDef(policy, last3.C, last3.K);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SortDecorator(
            FileInfo last,
            DcCustomerProcessConfiguration selection,
            bool isserv
        )
        {
            // The program must exist; run as a service, it also needs its C and K settings.
            if (!last.Exists)
                throw new FileNotFoundException("The process program does not exist.", last.FullName);
            if (isserv && (selection.C is null || selection.K is null))
                throw new ArgumentException("The process configuration has no C or no K.", nameof(selection));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CheckDecorator()
        {
            // Starts the feeding and the processing threads; both run until the token is cancelled.
            m_ValidatorTask = true;
            _WorkerProperty.Start();
            _ValidatorProperty.Start();
        }

        /// <summary>
        /// Queues the pipelines that are due and neither queued nor in work; true when it queued any.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PushDecorator()
        {
            IReadOnlyList<AssetPipelineDbModel> due = _IteratorProperty.QueuedPipelines(DateTimeOffset.Now);
            lock (_MergerProperty)
            {
                HashSet<long> queued = _MergerProperty.Select(static x => x.Id).ToHashSet();
                List<AssetPipelineDbModel> added = due.Where(x => !queued.Contains(x.Id) && !_EvaluatorProperty.Contains(x.CaseAndFile)).ToList();
                added.ForEach(_MergerProperty.Enqueue);
                return added.Count > 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginDecorator()
        {
            // When nothing is due, it looks again after a second.
            while (EnableDecorator())
                if (!PushDecorator())
                    _InterpreterTask.WaitHandle.WaitOne(TimeSpan.FromSeconds(1));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteDecorator()
        {
            Dictionary<Task, AssetPipelineDbModel> running = new();
            while (EnableDecorator())
            {
                // Each free slot takes the next queued pipeline.
                for (int i = 0; i < _IteratorTask.Length; i++)
                {
                    if (_IteratorTask[i] is { IsCompleted: false })
                        continue;
                    if (_IteratorTask[i] is not null)
                        running.Remove(_IteratorTask[i]);
                    AssetPipelineDbModel? pipeline = MoveDecorator();
                    if (pipeline is null)
                        break;
                    _IteratorTask[i] = Task.Run(() => CloneDecorator(pipeline.Id));
                    running[_IteratorTask[i]] = pipeline;
                }
                _InterpreterTask.WaitHandle.WaitOne(TimeSpan.FromMilliseconds(200));
            }
            // On stopping, the files still in work are given their minute each to pass.
            StopDecorator(new KeyedList<RalneVex.Polices.Context, AssetPipelineDbModel>(static x => x.CaseAndFile, running.Where(static x => !x.Key.IsCompleted).Select(static x => x.Value)));
        }

        /// <summary>
        /// True when the context's file is out of work and its latest pipeline ended in the state
        /// asked for; false when the time runs out first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool WaitForState(RalneVex.Polices.Context context, DcWorkflowState state, TimeSpan timeout)
        {
            DateTime until = DateTime.UtcNow + timeout;
            do
            {
                bool working;
                lock (_MergerProperty)
                    working = _EvaluatorProperty.Contains(context);
                if (!working && (_IteratorProperty.Status(context) is PipelineStatus.Succeeded or PipelineStatus.Skipped ? DcWorkflowState.Pass : DcWorkflowState.Fail) == state)
                    return true;
                Thread.Sleep(250);
            } while (DateTime.UtcNow < until);
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopDecorator(KeyedList<RalneVex.Polices.Context, AssetPipelineDbModel> value)
        {
            // Keys are copied into a list first, so the loop walks a fixed set taken before any
            // waiting starts. An empty list returns at once and logs nothing.
            List<Polices.Context> active = value.GetKeys().ToList();

            foreach (Polices.Context? context in active)
            {
                // Waits run one after another, each for up to a minute, so the total grows with
                // the count. For example, three contexts that never pass hold this call for about
                // three minutes.
                if (!WaitForState(context, DcWorkflowState.Pass, TimeSpan.FromMinutes(1)))
                {
                    // A context that misses its minute is only logged, and the loop goes on to the
                    // next one.
                    Proxies.Logger.Error($" Workflow hasn't passed - {context.CustomerPackConfig.ConfigName}");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool WriteDecorator(
            CaseFileDbModel? spec,
            DcCustomerProcessConfiguration cfg
        )
        {
            // Only files are processed: all of them, or only those with a listed extension.
            return spec is { FsoType: FsObjectType.File } && (cfg.ProcessAllExtensions || cfg.ProcessExtensionExceptions.Contains(spec.FileExtension));
        }

        /// <summary>
        /// The next queued pipeline whose file is not already in work, now marked in work; null when
        /// there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AssetPipelineDbModel? MoveDecorator()
        {
            lock (_MergerProperty)
            {
                while (_MergerProperty.TryDequeue(out AssetPipelineDbModel? pipeline))
                {
                    pipeline.CaseAndFile.CustomerPackConfig = _IteratorProperty.Config;
                    if (_EvaluatorProperty.Add(pipeline.CaseAndFile))
                        return pipeline;
                }
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResolveDecorator(
            ImportedFileModel file,
            string ord
        )
        {
            _MergerTask.InvokeAsync(() => Proxies.Logger.Info($"{file.RelativePath ?? file.Id.ToString()}: {ord}"));
        }

        /// <summary>
        /// Records how the pipeline ended and takes its file out of work. A failure is counted and
        /// its next attempt put off by the pipeline's interval, a minute without one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ManageDecorator(AssetPipelineDbModel pipeline, ImportedFileModel visitor, PipelineStatus proc, Exception? ivk2)
        {
            DateTimeOffset now = DateTimeOffset.Now;
            pipeline.StageStatus = proc;
            pipeline.LatestUpdate = now;
            if (ivk2 is not null)
            {
                pipeline.FailedAttempts++;
                pipeline.FirstFailureMsg ??= ivk2.Message;
                pipeline.FirstFailureTime ??= now;
                pipeline.LatestFailureMsg = ivk2.Message;
                pipeline.LatestFailureTime = now;
                pipeline.NextAttempt = now + (pipeline.Interval() ?? TimeSpan.FromMinutes(1));
            }
            _IteratorProperty.Update(pipeline);
            lock (_MergerProperty)
                _EvaluatorProperty.Remove(pipeline.CaseAndFile);
            ResolveDecorator(visitor, proc.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task CloneDecorator(long pipelineId)
        {
            AssetPipelineDbModel pipeline = _IteratorProperty.Pipeline(pipelineId)!;
            CaseFileDbModel? file = _InterpreterProperty.CaseFile(pipeline.CaseAndFile);
            ImportedFileModel visitor = _InterpreterProperty.Imported(pipeline.CaseAndFile, file);
            if (file is null)
            {
                ManageDecorator(pipeline, visitor, PipelineStatus.Missing, null);
                return;
            }
            if (!WriteDecorator(file, _IteratorProperty.Config.Process))
            {
                ManageDecorator(pipeline, visitor, PipelineStatus.Skipped, null);
                return;
            }
            try
            {
                int exitCode = await ChangeDecorator(file, _EvaluatorTask.FullName);
                ManageDecorator(pipeline, visitor, exitCode == 0 ? PipelineStatus.Succeeded : PipelineStatus.Failed, exitCode == 0 ? null : new InvalidOperationException($"The process program ended with {exitCode}."));
            }
            catch (Exception ex)
            {
                ManageDecorator(pipeline, visitor, PipelineStatus.Failed, ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool PrintDecorator(
            FileInfo instance,
            string attr
        )
        {
            // The extension is compared without regard to case.
            return instance.Exists && instance.Name.EndsWith("." + attr, StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<int> ChangeDecorator(
            CaseFileDbModel? file,
            string exportDir
        )
        {
            // -1 when there is no file to give the program.
            if (file is null || !PrintDecorator(new FileInfo(file.LocalPath), file.FileExtension))
                return -1;
            _WorkerTask.RestartListener(out FileInfo program, out string c, out string k);
            _WorkerTask.ViewListener(new FileInfo(file.LocalPath));
            System.Diagnostics.ProcessStartInfo start = new(program.FullName) { UseShellExecute = false, CreateNoWindow = true };
            foreach (string arg in new[] { c, k, file.LocalPath, exportDir }.Where(static x => x is not null))
                start.ArgumentList.Add(arg);
            using System.Diagnostics.Process process = System.Diagnostics.Process.Start(start)!;
            await process.WaitForExitAsync(_InterpreterTask);
            return process.ExitCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EnableDecorator()
        {
            // A cancelled token stops the iterator for good.
            if (_InterpreterTask.IsCancellationRequested)
                m_ValidatorTask = false;
            return m_ValidatorTask;
        }

        /// <summary>
        /// This runs once, before the first use of MethodIterator. ClonePrototype is called before
        /// SetDatabase.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MethodIterator()
        {
            AccountIteratorFactory.ClonePrototype();
            AccountIteratorFactory.SetDatabase();
        }

        /// <summary>
        /// As a record, two instances with matching field values compare as equal.
        /// </summary>
        private record PropertySpecificationDef
        {
            private readonly FileInfo _InvocationTask;
            private readonly string m_SpecTask;
            private readonly string m_OptionTask;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PropertySpecificationDef(
                FileInfo last,
                string ord,
                string consumer)
            {
                _InvocationTask = last;
                m_SpecTask = ord;
                m_OptionTask = consumer;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FileInfo RunListener()
            {
                return _InvocationTask;
            }

            /// <summary>
            /// Logs the command the program runs for the item.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ViewListener(FileInfo item)
            {
                Proxies.Logger.Info($"{_InvocationTask.FullName} {m_SpecTask} {m_OptionTask} {item.FullName}");
            }

            public string C
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_SpecTask;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                init
                {
                    m_SpecTask = value;
                }
            }

            public string K
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return m_OptionTask;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                init
                {
                    m_OptionTask = value;
                }
            }

            /// <summary>
            /// Returns the file, C and K as out values. They are read in that order, so RunListener
            /// runs before either property getter.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RestartListener(out FileInfo v, out string second, out string dic)
            {
                v = RunListener();
                second = C;
                dic = K;
            }

            /// <summary>
            /// This record has its own static constructor, separate from the outer class's. The
            /// ClonePrototype and SetDatabase pair therefore runs once for each of the two types.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static PropertySpecificationDef()
            {
                AccountIteratorFactory.ClonePrototype();
                AccountIteratorFactory.SetDatabase();
            }
        }
    }
}
