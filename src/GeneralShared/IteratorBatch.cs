using System.Collections.ObjectModel;

namespace GeneralShared;

/// <summary>
/// One batch of items handed out by <see cref="Ops.InBatches{T}"/>.
/// </summary>
public sealed class IteratorBatch<T>(IList<T> items) : ReadOnlyCollection<T>(items);
