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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SortDecorator(
            FileInfo last,
            DcCustomerProcessConfiguration selection,
            bool isserv
        )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CheckDecorator()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PushDecorator()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoginDecorator()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteDecorator()
        {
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
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AssetPipelineDbModel? MoveDecorator()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResolveDecorator(
            ImportedFileModel file,
            string ord
        )
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ManageDecorator(AssetPipelineDbModel pipeline, ImportedFileModel visitor, PipelineStatus proc, Exception? ivk2)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task CloneDecorator(long pipelineId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool PrintDecorator(
            FileInfo instance,
            string attr
        )
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<int> ChangeDecorator(
            CaseFileDbModel? file,
            string exportDir
        )
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EnableDecorator()
        {
            return true;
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
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FileInfo RunListener()
            {
                return null!;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ViewListener(FileInfo item)
            {
            }

            public string C
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null!;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                init
                {
                }
            }

            public string K
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null!;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                init
                {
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
