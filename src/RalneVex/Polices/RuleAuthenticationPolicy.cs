using System.Text.Json;

namespace RalneVex.Polices;

internal class RuleAuthenticationPolicy {

    public string? Notes { get; set; }


    internal RuleAuthenticationPolicy(JsonElement? config) {
    }

    /// <summary>
    /// Always returns true; no state is consulted.
    /// </summary>
    internal bool PopManager() => true;
}
