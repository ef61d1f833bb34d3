using RalneVex.Dictionaries;
using System;
using System.Threading;

namespace VelreLio.Shared
{
    internal class Test
    {
        readonly Producer m_Global;
        readonly int? watcher;
        readonly int? _Issuer;
        readonly string m_Thread;
        readonly string _Parser;
        readonly CancellationTokenSource _Indexer;

        internal Producer InvokeReponse() => m_Global;

        internal int? OrderReponse() => watcher;

        internal void SetReponse(int? asset) { }

        internal int? RemoveReponse() => _Issuer;

        internal void IncludeReponse(int? info) { }

        internal string RunReponse() => m_Thread;

        internal void ViewReponse(string first) { }

        internal string Title { get => _Parser; init => _Parser = value; }

        internal CancellationTokenSource CountReponse() => _Indexer;

        internal Test(Producer init)
        {
            m_Global = init;
            // Title defaults to the machine name. An init assignment runs after the constructor
            // and replaces it, while RunReponse keeps the machine name.
            m_Thread = _Parser = Environment.MachineName;
        }
    }
}
