/*
 * Wraps an observable collection of imported-file models tied to one Dispatcher. Every mutation
 * runs on that dispatcher's thread: directly when already there, otherwise through a blocking
 * Invoke. Lookups and enumeration read the collection on the calling thread without marshaling.
 */
using System.Collections;
using DevExpress.Xpf.Core;
using VelreLio.States;
using System.Windows.Threading;

namespace VelreLio.Shared;

internal class Serializer(Dispatcher dispatcher) : IEnumerable<Models.ImportedFileModel>
{
    private readonly ObservableCollectionCore<Models.ImportedFileModel> m_Items = [];

    public ObservableCollectionCore<Models.ImportedFileModel> Items() => m_Items;

    /// <summary>
    /// Each lookup is a linear scan that returns null when nothing matches.
    /// </summary>
    internal Models.ImportedFileModel ByIndexOfItem(long indexOfitem) => m_Items.FirstOrDefault(m => m.IndexOfItem == indexOfitem);

    internal Models.ImportedFileModel ByItemIndex(long itemIndex) => m_Items.FirstOrDefault(m => m.ItemIndex == itemIndex);

    /// <summary>
    /// Matches both path and size. A null fileSize matches only items whose FileSize is also null.
    /// </summary>
    internal Models.ImportedFileModel Find(string relativePath, long? fileSize) => m_Items.FirstOrDefault(m => m.RelativePath == relativePath && m.FileSize == fileSize);

    internal bool Contains(string relativePath, long? fileSize) => m_Items.Any(m => m.RelativePath == relativePath && m.FileSize == fileSize);

    internal void Add(Models.ImportedFileModel model)
    {
        // When the caller already owns the dispatcher thread, the change runs inline, because
        // Invoke is not needed there.
        if (dispatcher.CheckAccess())
        {
            Change();
            return;
        }

        dispatcher.Invoke(Change);
        return;

        void Change() => m_Items.Add(model);
    }

    internal void Remove(Models.ImportedFileModel model)
    {
        if (dispatcher.CheckAccess())
        {
            Change();
            return;
        }

        dispatcher.Invoke(Change);
        return;

        void Change() => m_Items.Remove(model);
    }

    /// <summary>
    /// The whole range is removed in one call on the dispatcher thread rather than item by item.
    /// </summary>
    internal void RemoveRange(IEnumerable<Models.ImportedFileModel> models)
    {
        if (dispatcher.CheckAccess())
        {
            Change();
            return;
        }

        dispatcher.Invoke(Change);
        return;

        void Change() => m_Items.RemoveRange(models);
    }

    internal void AddRange(IEnumerable<Models.ImportedFileModel> models)
    {
        if (dispatcher.CheckAccess())
        {
            Change();
            return;
        }

        dispatcher.Invoke(Change);
        return;

        void Change() => m_Items.AddRange(models);
    }

    public IEnumerator<Models.ImportedFileModel> GetEnumerator() => m_Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
