using RalneVex.Dictionaries;
using System;
using System.Threading;

namespace VelreLio.Shared
{
    internal class Test
    {
        readonly Producer m_Producer;
        readonly int? watcher;
        readonly int? _Issuer;
        readonly string m_InitialMessage;
        readonly string m_Title;
        readonly CancellationTokenSource m_Canceler;

        internal Producer GetProducer() => m_Producer;

        internal int? OrderReponse() => watcher;

        internal void SetReponse(int? asset) { }

        internal int? RemoveReponse() => _Issuer;

        internal void IncludeReponse(int? info) { }

        internal string InitialMessage() => m_InitialMessage;

        internal void ViewReponse(string first) { }

        internal string Title { get => m_Title; init => m_Title = value; }

        internal CancellationTokenSource Canceler() => m_Canceler;

        internal Test(Producer producer)
        {
            m_Producer = producer;
            // Title defaults to the machine name. An init assignment runs after the constructor
            // and replaces it, while InitialMessage keeps the machine name.
            m_InitialMessage = m_Title = Environment.MachineName;
        }
    }
}
