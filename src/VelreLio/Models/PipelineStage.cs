namespace VelreLio.Models
{
    /// <summary>
    /// Autoprocessing phase of the item
    /// </summary>
    public enum PipelineStage
    {
        /// <summary>
        /// Taken into the pipeline, before any work on it
        /// </summary>
        Admission = 0,
        /// <summary>
        /// Store the file in the case file store
        /// </summary>
        Upload = 10,
        /// <summary>
        /// Capture file information for the transcoder process
        /// </summary>
        MediaInfo = 20,
        /// <summary>
        /// Identify the container type before it is remuxed
        /// </summary>
        FFmpegContainer = 30,
        /// <summary>
        /// Transcode into a common, compatible format
        /// </summary>
        FFmpegTranscode = 40,
        /// <summary>
        /// Stages step by 10, so numeric order matches stage order. The gaps leave room for new
        /// stages, e.g. 25 between MediaInfo and FFmpegContainer.
        /// </summary>
        Vis = 50
    }
}
