/*
 * Measures elapsed time from a raw Stopwatch timestamp and converts the tick difference into a
 * TimeSpan on every read, so each property reflects the current moment; Reset restarts counting
 * from now.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GeneralShared
{
    public class SimpleStopwatch : ISimpleStopwatch, IResettableStopwatch
    {
        [MethodImpl( MethodImplOptions.AggressiveInlining )]
        public SimpleStopwatch( long msAlreadyPassed = 0 )
        {
            // Backdates the start by msAlreadyPassed in timestamp ticks; e.g. 500 ms at a
            // frequency of 10,000,000 subtracts 5,000,000 ticks.
            m_StartTimestamp = Stopwatch.GetTimestamp() - ( msAlreadyPassed * Stopwatch.Frequency / 1000 );
        }

        public long MsElapsed => (long)TimeElapsed.TotalMilliseconds;

        public TimeSpan TimeElapsed => new( (long)( ( Stopwatch.GetTimestamp() - m_StartTimestamp ) * ( (double)TimeSpan.TicksPerSecond / Stopwatch.Frequency ) ) );

        public double SecondsElapsed => (double)TimeElapsed.Ticks / TimeSpan.TicksPerSecond;

        public double MinutesElapsed => (double)TimeElapsed.Ticks / TimeSpan.TicksPerMinute;

        public double HoursElapsed => (double)TimeElapsed.Ticks / TimeSpan.TicksPerHour;

        public double DaysElapsed => (double)TimeElapsed.Ticks / TimeSpan.TicksPerDay;
        
        public void Reset() => m_StartTimestamp = Stopwatch.GetTimestamp();

        private long m_StartTimestamp;
    }
}
