namespace VelreLio.States;

using GeneralShared.OrchestrateShared;
using VelreLio.Resolver;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tag = VelreLio.Resolver.ConfigurationReponse;
using static RalneVex.Constants;
using static Constants;

/// <summary>
/// Represents a collection of tags.
/// </summary>
internal class StrategyAlgoState {
    private readonly IList<ConfigurationReponse> tagList;
    internal IList<ConfigurationReponse> Tags()
        => tagList;

    /// <summary>
    /// ToList copies the sequence, so later changes to the source don't reach this instance.
    /// Tags still hands out this same list.
    /// </summary>
    internal StrategyAlgoState(IEnumerable<ConfigurationReponse> tags)
        => tagList = tags.ToList();

    /// <summary>
    /// Returns null when the element is absent or not a JSON array. An empty array gives an empty
    /// collection.
    /// </summary>
    internal static StrategyAlgoState? FromJson(JsonElement? element) {
        if (element is {ValueKind: JsonValueKind.Array} x) {
            var tags = from tag in x.EnumerateArray()
                       select ConfigurationReponse.FromJson(tag);
            return new(tags);
        }
        return default;
    }

    /// <summary>
    /// With withoutLinkedUuid true, each tag is replaced by a copy without its linked Uuid. Otherwise the
    /// same tag instances go into the new list.
    /// </summary>
    internal StrategyAlgoState Copy(bool withoutLinkedUuid) {
        var result = new List<ConfigurationReponse>();
        foreach (var tag in tagList) {
            result.Add(withoutLinkedUuid ? tag.Trimmed(CasePackInternalInfo.m_ContainerReponse) : tag);
        }
        return new(result);
    }

    public JsonObject ToJson()
       => this.Tags().ToJsonObject();
    
    internal bool HasTags()
        => tagList is {Count: > 0};

    /// <summary>
    /// Only the incoming tags are trimmed for caller before comparing. ToDictionary throws if
    /// either side holds two tags with the same Uuid.
    /// </summary>
    internal bool HasChanges(StrategyAlgoState other, CasePackInternalInfo caller) {

        var previous = this.Tags().ToDictionary(static x => x.Uuid);
        var current = other.Tags().Select(x => x.Trimmed(caller)).ToDictionary(static x => x.Uuid);

        // A Uuid found on only one side counts as a change, and Any stops at the first change.
        return previous.Keys.Union(current.Keys).Any(x => {
            previous.TryGetValue(x, out var prev);
            current.TryGetValue(x, out var curr);
            return (prev, curr) switch {
                (null, null) => false,
                (null, _) => true, // added
                (_, null) => true, // deleted
                _ => ValueChanged(prev, curr)
            };
        });
    }

    /// <summary>
    /// Only name/value pairs are written. Uuids, display text and the other fields are not kept.
    /// </summary>
    public string SerializeNameValues()
        => this.Tags().Select(static x => (x.Name, x.Value)).Serialize();

    /// <summary>
    /// True when the two sides of one tag hold different values: the tag was changed.
    /// </summary>
    internal static bool ValueChanged(ConfigurationReponse left, ConfigurationReponse right)
        => left is { Value: var v1 } 
            && v1 != right.Value;
}
