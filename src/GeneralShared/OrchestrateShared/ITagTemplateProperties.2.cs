#region

using System;

#endregion

namespace GeneralShared.OrchestrateShared
{
    public interface ITagTemplateProperties
    {
        Guid Uuid { get; }
        string Name { get; }
        string? Display { get; }
        FormEntryType EntryType { get; }
        string? Watermark { get; }
        bool Required { get; }

        /// <summary>
        /// Choices is an array that may be null. EntryType can be Choice.
        /// </summary>
        string[]? Choices { get; }

        /// <summary>
        /// Declared alongside the other properties as a plain bool getter.
        /// </summary>
        bool FromCfg { get; }
    }
}
