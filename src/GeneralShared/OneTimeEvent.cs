/*
 * Records the moment of the first Set and reports milliseconds elapsed since then. Later Set calls
 * change nothing, and MsSinceLastSet returns null until the first Set.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace GeneralShared
{
    public class OneTimeEvent
    {
        private volatile SimpleStopwatch _stopwatch;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set()
        {
            if (_stopwatch == null)
            {
                // CompareExchange installs a stopwatch only if none exists yet, so exactly one
                // racing thread sees null returned and resets the stopwatch. Other threads keep
                // the winner's stopwatch.
                var previous = Interlocked.CompareExchange(ref _stopwatch, new SimpleStopwatch(), null);
                if (previous == null)
                {
                    // THIS function is only ran by 1 thread!
                    _stopwatch.Reset();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? MsSinceLastSet()
        {
            return _stopwatch?.MsElapsed;
        }

        public bool IsSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _stopwatch != null;
        }
    }
}
