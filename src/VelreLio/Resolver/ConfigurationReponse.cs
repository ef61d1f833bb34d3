/*
 * Holds one tag read from JSON: its ids, name, display text, entry type, value and optional
 * source, detail and origin. FromJson builds it from a JSON element, Trimmed returns a copy with
 * one field cleared, and ToJson writes the fields back with some keys renamed. Only Value can
 * change after construction.
 */
namespace VelreLio.Resolver;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Nodes;
using GeneralShared.OrchestrateShared;
using CallType = GeneralShared.OrchestrateShared.FormEntryType;

using static Constants;

/// <summary>
/// represents a Tag
/// </summary>
internal class ConfigurationReponse : ITagTemplateProperties {
    private readonly Guid _uuid;
    public Guid Uuid => _uuid;

    private readonly Guid? _linkedUuid;
    public Guid? LinkedUuid()
        => _linkedUuid;

    private readonly string _name;
    public string Name => _name;

    private readonly string? _display;
    /// <summary>
    /// A null display text falls back to Name, so Display is never null when Name is set.
    /// </summary>
    public string Display => _display ?? Name;

    private readonly CallType _entryType;
    public CallType EntryType => _entryType;

    private string? _value;
    public string? Value {
        get => _value;
        // For the m_StorageReponse entry type, a value that parses as a long above
        // DateTime.MaxValue.Ticks (3155378975999999999) is stored as null, so 3155378976000000000
        // becomes null. Text that doesn't parse as a long is kept. The constructor assigns _value
        // directly and skips this check.
        set => _value = ((EntryType is CallType.m_StorageReponse) && long.TryParse(value, out long ticks) && ticks > DateTime.MaxValue.Ticks) ? null : value;
    }

    private readonly Guid? _sourceUuid;
    public Guid? SourceUuid() {
        return _sourceUuid;
    }
    
    private readonly string? _detail;
    public string? Detail()
        => _detail;

    private readonly string? _origin;
    public string? Origin()
        => _origin;

    /// <summary>
    /// These fixed answers give every tag no watermark and no choices, and mark it required and
    /// from config.
    /// </summary>
    string? ITagTemplateProperties.Watermark => null;
    bool ITagTemplateProperties.Required => true;
    string[]? ITagTemplateProperties.Choices => null;
    bool ITagTemplateProperties.FromCfg => true;

    internal ConfigurationReponse(Guid uuid, Guid? linkedUuid, string name, string? display, CallType entryType, string? value, Guid? sourceUuid, string? detail, string? origin) {
        _uuid = uuid;
        _linkedUuid = linkedUuid;
        _name = name;
        _display = display;
        _entryType = entryType;
        _value = value;
        _sourceUuid = sourceUuid;
        _detail = detail;
        _origin = origin;
    }

    /// <summary>
    /// m_ServiceReponse returns this same instance. The other three cases build a copy without the
    /// linked Uuid, the source Uuid or the value. Any other value throws, since the switch has no
    /// default arm.
    /// </summary>
    internal ConfigurationReponse Trimmed(CasePackInternalInfo what)
        => what switch {
            CasePackInternalInfo.m_ServiceReponse => this,
            CasePackInternalInfo.m_ContainerReponse => new(_uuid, default, _name, _display, _entryType, _value, _sourceUuid, _detail, _origin),
            CasePackInternalInfo.m_ClientReponse => new(_uuid, _linkedUuid, _name, _display, _entryType, _value, default, _detail, _origin),
            CasePackInternalInfo.m_CacheReponse => new(_uuid, _linkedUuid, _name, _display, _entryType, null, _sourceUuid, _detail, _origin),
        };

    internal static ConfigurationReponse FromJson(JsonElement element) {
        var uuid = element.GetProperty(nameof(Message.m_CustomerReponse)).GetGuid();
        var linkedUuid = element.GetPropertyNullable(nameof(Message.m_PolicyReponse))?.GetGuid();
        var name = element.GetProperty(nameof(Message.m_ExportReponse)).GetString()!;
        var display = element.GetProperty(nameof(Message.m_HubReponse)).GetString();
        // If the text isn't a CallType name, TryParse leaves entryType at its default value.
        _ = Enum.TryParse(element.GetProperty(OrchestrateTemplate.m_UserReponse).GetString(), out CallType entryType);
        var value = element.GetPropertyValue(nameof(Message.m_AccountReponse), default(string?)!);
        var sourceUuid = element.GetPropertyNullable(nameof(Message.m_UserReponse))?.GetGuid();
        var detail = element.GetPropertyNullable(nameof(Message.m_RateReponse))?.GetString();
        // When the JSON has no origin, the origin stays null while a debugger is attached.
        // Otherwise it falls back to IYearMonthDayHour.Origin, then to the key of
        // CValueToCurrency.UserAndDomain.
        var origin = element.GetPropertyNullable(nameof(Message.m_CheckReponse))?.GetString() 
            ?? (Debugger.IsAttached ? null : IYearMonthDayHour.Origin ?? (CValueToCurrency.UserAndDomain)?.Key);
        return new(uuid, linkedUuid, name, display, entryType, value, sourceUuid, detail, origin);
    }

    /// <summary>
    /// Some field names are renamed: four go to camel case and the m_CustomerReponse field becomes
    /// m_ScheduleReponse. The m_UserReponse field is written as "OTag" when there is no source Uuid
    /// and "RTag" when there is. Null policy, rate and check values are written as "".
    /// </summary>
    public JsonObject ToJson()
        => Command.Fields(this)
            .ToJsonObject((Name, Value) => (Name switch {
                nameof(Message.m_TestsReponse) or nameof(Message.m_PolicyReponse) or nameof(Message.m_RateReponse) or nameof(Message.m_CheckReponse) => Name.ToCamelCase(),
                nameof(Message.m_CustomerReponse) => nameof(ISubjectDefinition.m_ScheduleReponse),
                _ => Name
            }, Name switch {
                nameof(Message.m_UserReponse) => _sourceUuid is null ? "OTag" : "RTag",
                nameof(Message.m_PolicyReponse) or nameof(Message.m_RateReponse) or nameof(Message.m_CheckReponse) => Value ?? "",
                _ => Value
            }));

    public string Describe() => $"Name: {Name}; Value: {Value}";
}
