#region

using System;

#endregion

namespace GeneralShared
{
    /// <summary>
    /// Each member gives one elapsed span in a different unit. For example, 90,000 ms is 90
    /// seconds, 1.5 minutes, 0.025 hours and about 0.00104 days.
    /// </summary>
    public interface ISimpleStopwatch
    {
        /// <summary>
        /// Time elapsed in milliseconds
        /// </summary>
        long MsElapsed { get; }

        /// <summary>
        /// Time elapsed in seconds, but represented as time since 0
        /// </summary>
        TimeSpan TimeElapsed { get; }

        /// <summary>
        /// Decimal representation of the number of seconds elapsed
        /// </summary>
        double SecondsElapsed { get; }

        /// <summary>
        /// Decimal representation of the number of minutes elapsed
        /// </summary>
        double MinutesElapsed { get; }

        /// <summary>
        /// Decimal representation of the number of hours elapsed
        /// </summary>
        double HoursElapsed { get; }

        /// <summary>
        /// Decimal representation of the number of days elapsed
        /// </summary>
        double DaysElapsed { get; }
    }
}
