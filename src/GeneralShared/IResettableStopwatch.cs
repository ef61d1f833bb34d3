namespace GeneralShared
{
    /// <summary>
    /// Stopwatch whose stopwatch can be reset by calling <see cref="Reset"/>
    /// </summary>
    public interface IResettableStopwatch : ISimpleStopwatch
    {
        /// <summary>
        /// Reset the stopwatch
        /// </summary>
        void Reset();
    }
}
