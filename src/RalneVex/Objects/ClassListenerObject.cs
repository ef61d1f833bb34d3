namespace RalneVex.Objects;

using GeneralShared.Collections;
using VelreLio.Pools;

/// <summary>
/// Broadcaster models keyed by a long; this type adds no members of its own.
/// </summary>
internal class ClassListenerObject : FixedKeyedList<long, BroadcasterModel> {}
