namespace VelreLio.Models;

/// <summary>
/// One file of a case as the lists and the case file browser show it.
/// </summary>
public class ImportedFileModel
{
    public long Id { get; set; }

    internal long IndexOfItem { get; set; }

    internal long ItemIndex { get; set; }

    internal string RelativePath { get; set; } = null!;

    /// <summary>
    /// Size in bytes; null for a folder.
    /// </summary>
    internal long? FileSize { get; set; }

    /// <summary>
    /// Where the file lies on this machine; for an entry read back from the case, its LocalPath.
    /// </summary>
    internal string? ComparedPath { get; set; }

    /// <summary>
    /// The import list shows an entry by its path in the case.
    /// </summary>
    public override string ToString() => RelativePath;
}
