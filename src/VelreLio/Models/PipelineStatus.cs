namespace VelreLio.Models
{
    /// <summary>
    /// The status of the processing pipeline
    /// </summary>
    public enum PipelineStatus
    {
        /// <summary>
        /// Statuses step by 10 from Queued (10) to Failed (70). No member is 0, so a default value
        /// matches none of them.
        /// </summary>
        Queued = 10,
        Handling = 20,
        Succeeded = 30,
        Skipped = 40,
        FoundRemoved = 50,
        Missing = 60,
        Failed = 70
    }
}
