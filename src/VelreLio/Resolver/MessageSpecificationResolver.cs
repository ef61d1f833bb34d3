/*
 * Holds one record: its Id, Uuid, tag state, creating action id and an optional archived action
 * id.
 */
namespace VelreLio.Resolver;

using GeneralShared.OrchestrateShared;
using VelreLio.States;
using System.Text.Json;
using System.Text.Json.Nodes;

internal class MessageSpecificationResolver : MapSpecificationResolver {
    public long Id { get; set; }

    internal Guid Uuid { get; set; }

    /// <summary>
    /// The null-forgiving operator assumes GetCaseName finds a name for this Uuid.
    /// </summary>
    internal string CaseName => RalneVex.Constants.GetCaseName(Uuid)!;

    private Initializer? initializer;
    internal Initializer? GetInitializer() {
        return initializer;
    }

    internal void SetInitializer(Initializer value) {
        initializer = value;
    }

    private readonly StrategyAlgoState info;
    internal StrategyAlgoState Info {
        get => info;
        init => info = value;
    }
    
    private readonly long creationActionId;
    internal long CreationActionId {
        get => creationActionId;
        init => creationActionId = value;
    }

    private long? archivedActionId;
    internal long? ArchivedActionId { 
        get => archivedActionId;
        set => archivedActionId = value; 
    }

    /// <summary>
    /// A null ArchivedActionId interpolates as empty, so Id 5 and creation id 12 give "5: 12 -&gt;
    /// ".
    /// </summary>
    public override string ToString()
        => $"{Id}: {CreationActionId} -> {ArchivedActionId}";
}
