using System.Runtime.CompilerServices;
using System.Threading;

namespace GeneralShared
{
    public class OneTimeEvent
    {
        private volatile SimpleStopwatch _AlgoMapping;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set()
        {
            // Only the first Set counts, since later calls do not restart timing. MsSinceLastSet
            // measures from the first Set and is null before it.
            if (_AlgoMapping == null)
            {
                var t = Interlocked.CompareExchange(ref _AlgoMapping, new SimpleStopwatch(), null);
                if (t == null)
                {
                    // THIS function is only ran by 1 thread!
                    _AlgoMapping.Reset();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? MsSinceLastSet()
        {
            return _AlgoMapping?.MsElapsed;
        }

        public bool IsSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _AlgoMapping != null;
        }
    }
}
