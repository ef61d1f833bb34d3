namespace OrchestrateDataCentral.Data;

/// <summary>
/// One step over a list of files: the file's place among them, its name and extension, its offset
/// in the pack's data and the stage it belongs to.
/// </summary>
internal record IterationData(int Index, int Count, string Name, string Extension, long Offset, Versionizer Stage, bool Finished);

/// <summary>
/// The stages of making a pack: scanning the files, then packing them.
/// </summary>
internal enum Versionizer
{
    PassIterator,
    ExecuteIterator,
}

internal static class IterationDataExtensions
{
    /// <summary>
    /// Posts the step as the progress's message and percent.
    /// </summary>
    internal static SimpleProgressSnapshot Update(this SimpleProgress progress, IterationData data)
        => progress.Update($"{data.Name} ({data.Index + 1}/{data.Count})", new SimplePercent(data.Index + 1, data.Count));
}
