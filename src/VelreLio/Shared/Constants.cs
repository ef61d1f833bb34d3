using System.Text.Json;
using System.Text.Json.Nodes;
using VelreLio.Resolver;

/// <summary>
/// The names a tag is read and written under, and the helpers ConfigurationReponse and
/// StrategyAlgoState read and write it with.
/// </summary>
internal static class Constants
{
    /// <summary>
    /// JSON property names of a tag, taken through nameof.
    /// </summary>
    internal enum Message
    {
        m_CustomerReponse,
        m_PolicyReponse,
        m_ExportReponse,
        m_HubReponse,
        m_AccountReponse,
        m_UserReponse,
        m_RateReponse,
        m_CheckReponse,
        m_TestsReponse
    }

    /// <summary>
    /// What ConfigurationReponse.Trimmed drops from a tag copy.
    /// </summary>
    internal enum CasePackInternalInfo
    {
        m_ServiceReponse,
        m_ContainerReponse,
        m_ClientReponse,
        m_CacheReponse
    }

    internal enum ISubjectDefinition
    {
        m_ScheduleReponse
    }

    internal static class OrchestrateTemplate
    {
        internal const string m_UserReponse = "m_EntryReponse";
    }

    /// <summary>
    /// Origin of a tag made on this machine.
    /// </summary>
    internal static class IYearMonthDayHour
    {
        internal static readonly string? Origin = Environment.MachineName;
    }

    internal static class CValueToCurrency
    {
        internal static readonly KeyValuePair<string, string>? UserAndDomain = new(Environment.UserName, Environment.UserDomainName);
    }

    internal static class Command
    {
        /// <summary>
        /// A tag's fields as name/value pairs, under the Message names.
        /// </summary>
        internal static IEnumerable<(string Name, string? Value)> Fields(ConfigurationReponse tag) => new (string, string?)[]
        {
            (nameof(Message.m_CustomerReponse), tag.Uuid.ToString()),
            (nameof(Message.m_PolicyReponse), tag.LinkedUuid()?.ToString()),
            (nameof(Message.m_ExportReponse), tag.Name),
            (nameof(Message.m_HubReponse), tag.Display),
            (OrchestrateTemplate.m_UserReponse, tag.EntryType.ToString()),
            (nameof(Message.m_AccountReponse), tag.Value),
            (nameof(Message.m_UserReponse), tag.SourceUuid()?.ToString()),
            (nameof(Message.m_RateReponse), tag.Detail()),
            (nameof(Message.m_CheckReponse), tag.Origin())
        };
    }

    internal static JsonElement? GetPropertyNullable(this JsonElement element, string name)
        => element.TryGetProperty(name, out var value) && value.ValueKind is not JsonValueKind.Null ? value : null;

    internal static string? GetPropertyValue(this JsonElement element, string name, string? fallback)
        => element.GetPropertyNullable(name)?.GetString() ?? fallback;

    internal static string ToCamelCase(this string name) => JsonNamingPolicy.CamelCase.ConvertName(name);

    /// <summary>
    /// Each pair becomes one property, named and valued as map returns.
    /// </summary>
    internal static JsonObject ToJsonObject(this IEnumerable<(string Name, string? Value)> pairs, Func<string, string?, (string Name, string? Value)> map)
    {
        var result = new JsonObject();
        foreach (var (name, value) in pairs)
        {
            var (key, text) = map(name, value);
            result[key] = text;
        }
        return result;
    }

    /// <summary>
    /// One property per tag, under its Uuid.
    /// </summary>
    internal static JsonObject ToJsonObject(this IEnumerable<ConfigurationReponse> tags)
    {
        var result = new JsonObject();
        foreach (var tag in tags)
            result[tag.Uuid.ToString()] = tag.ToJson();
        return result;
    }

    internal static string Serialize(this IEnumerable<(string Name, string? Value)> pairs)
        => JsonSerializer.Serialize(pairs.Select(static x => new { x.Name, x.Value }));
}
