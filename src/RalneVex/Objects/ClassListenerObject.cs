namespace RalneVex.Objects;

using GeneralShared.Collections;
using VelreLio.Pools;

/// <summary>
/// Broadcaster models keyed by their Id; Values gives them in their stored order.
/// </summary>
internal class ClassListenerObject(IEnumerable<BroadcasterModel> items) : FixedKeyedList<long, BroadcasterModel>(static x => x.Id, items)
{
    internal IReadOnlyList<BroadcasterModel> Values => GetList();
}
