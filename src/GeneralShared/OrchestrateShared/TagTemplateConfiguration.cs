/*
 * Holds one immutable tag template read from configuration JSON. FromJson pulls each value out of
 * a JsonElement and passes it to the constructor, which stores it in a readonly field exposed
 * through a getter.
 */
using System.Text.Json;

namespace GeneralShared.OrchestrateShared;

public class TagTemplateConfiguration : ITagTemplateProperties
{
    private readonly Guid _uuid;
    public Guid Uuid => _uuid;
    private readonly string _name;
    public string Name => _name;
    private readonly string? _display;
    public string? Display => _display;
    private readonly FormEntryType _entryType;
    public FormEntryType EntryType => _entryType;
    private readonly string? _watermark;
    public string? Watermark => _watermark;
    private readonly bool _required;
    public bool Required => _required;
    private readonly string[]? _choices;
    public string[]? Choices => _choices;
    /// <summary>
    /// This is an explicit implementation, so FromCfg is only reachable through an
    /// ITagTemplateProperties reference, and it is always true for this type.
    /// </summary>
    bool ITagTemplateProperties.FromCfg => true;

    public TagTemplateConfiguration(Guid uuid,
        string name,
        string? display,
        FormEntryType entryType,
        string? watermark,
        bool required,
        string[]? choices)
    {
        _uuid = uuid;
        _name = name;
        _display = display;
        _entryType = entryType;
        _watermark = watermark;
        _required = required;
        _choices = choices;
    }

    public static TagTemplateConfiguration FromJson(JsonElement element)
    {
        // Uuid, Name and EntryType are required, and GetProperty throws KeyNotFoundException when
        // one of them is absent.
        var uuid = element.GetProperty("Uuid").GetGuid();
        var name = element.GetProperty("Name").GetString()!;
        var display = element.TryGetProperty("Display", out var displayElement) ? displayElement.GetString() : null;
        var entryTypeText = element.GetProperty("EntryType").GetString()!;
        // Enum.Parse matches member names case-sensitively and throws ArgumentException on an
        // unrecognised name.
        var type = Enum.Parse<FormEntryType>(entryTypeText);

        var watermark = element.TryGetProperty("Watermark", out var watermarkElement) ? watermarkElement.GetString() : null;
        // Only a JSON true literal sets Required; a missing property, false, or a string such as
        // "true" all give false.
        var required = element.TryGetProperty("Required", out var requiredElement) && requiredElement.ValueKind == JsonValueKind.True;

        // Choices stays null unless the property is a JSON array; each element must be a string or
        // null, since GetString throws on other value kinds.
        var choices = element.TryGetProperty("Choices", out var choicesElement) && choicesElement.ValueKind == JsonValueKind.Array
            ? choicesElement.EnumerateArray().Select(static x => x.GetString()!).ToArray()
            : null;

        return new TagTemplateConfiguration(uuid,
            name,
            display,
            type,
            watermark,
            required,
            choices);
    }
}
