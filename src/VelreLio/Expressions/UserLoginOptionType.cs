namespace VelreLio.Expressions
{
    /// <summary>
    /// Whether a case file change also queues the file for the asset pipelines.
    /// </summary>
    internal enum UserLoginOptionType
    {
        None,
        QueuePipelines
    }
}
