namespace GeneralShared.OrchestrateShared;

/// <summary>
/// Represents a Tag Template Configuration.
/// </summary>
public interface ITagTemplateProperties
{
    /// <summary>
    /// The Tag Template UUID, read-only - do not modify.
    /// </summary>
    Guid Uuid { get; }

    /// <summary>
    /// Internal name of the tag
    /// </summary>
    /// <remarks>
    /// Indeterminate Nullability - Nullable or Not Nullable
    /// </remarks>
    string Name { get; }

    /// <summary>
    /// Display name of the tag, or name translation if value represents a localization key/name
    /// </summary>
    /// <remarks>
    /// Indeterminate Nullability - Nullable or Not Nullable
    /// </remarks>
    string? Display { get; }

    /// <summary>
    /// Entry type, or <c>FormEntryTypes.Default</c> for default
    /// </summary>
    FormEntryType EntryType { get; }

    /// <summary>
    /// Watermark, or null if no watermarking necessary
    /// </summary>
    /// <remarks>
    /// Indeterminate Nullability - Nullable or Not Nullable
    /// </remarks>
    string? Watermark { get; }

    /// <summary>
    /// Is User Input Required?
    /// </summary>
    bool Required { get; }

    /// <summary>
    /// Has the template loaded from the server, or from a configuration file? Sometimes
    /// debugging configuration files could be useful
    /// </summary>
    /// <remarks>
    /// Declared alongside the other properties as a plain bool getter.
    /// </remarks>
    bool FromCfg { get; }

    /// <summary>
    /// Predefined dropdown options, if required
    /// </summary>
    /// <remarks>
    /// Indeterminate Nullability - Nullable or Not Nullable
    /// Choices is an array that may be null. EntryType can be Choice.
    /// </remarks>
    string[]? Choices { get; }
}
