/*
 * Reads an optional Notes string from a JSON object config; PopManager always returns true.
 */
using System.Text.Json;

namespace RalneVex.Polices;

internal class RuleAuthenticationPolicy {

    public string? Notes { get; set; }


    internal RuleAuthenticationPolicy(JsonElement? config) {
        // A null or non-object config leaves Notes null.
        if (config is { ValueKind: JsonValueKind.Object } json && json.TryGetProperty(nameof(Notes), out JsonElement notes))
            Notes = notes.GetString();
    }

    internal bool PopManager() => true;
}
