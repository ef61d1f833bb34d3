using System.Collections;
using DevExpress.Xpf.Core;
using VelreLio.States;
using System.Windows.Threading;

namespace VelreLio.Shared;

/// <summary>
/// Writes to the collection always run on the dispatcher's thread. Reads and enumeration go
/// straight to the collection on the caller's thread.
/// </summary>
internal class Serializer(Dispatcher factory) : IEnumerable<Models.ImportedFileModel>
{
    private readonly ObservableCollectionCore<Models.ImportedFileModel> m_Base = [];

    public ObservableCollectionCore<Models.ImportedFileModel> GetReponse() => m_Base;

    internal Models.ImportedFileModel PostReponse(long indexOfitem) => m_Base.FirstOrDefault(m => m.IndexOfItem == indexOfitem);

    internal Models.ImportedFileModel RegisterReponse(long itemIndex) => m_Base.FirstOrDefault(m => m.ItemIndex == itemIndex);

    /// <summary>
    /// Both path and size must match. A null size matches only entries whose size is also null.
    /// </summary>
    internal Models.ImportedFileModel UpdateReponse(string reference, long? visitor) => m_Base.FirstOrDefault(m => m.RelativePath == reference && m.FileSize == visitor);

    internal bool CollectReponse(string v, long? attr) => m_Base.Any(m => m.RelativePath == v && m.FileSize == attr);

    internal void RateReponse(Models.ImportedFileModel def)
    {
        if (factory.CheckAccess())
        {
            InvalidateReponse();
            return;
        }

        // Invoke is synchronous, so a background caller blocks until the UI thread finishes the
        // change.
        factory.Invoke(InvalidateReponse);
        return;

        void InvalidateReponse() => m_Base.Add(def);
    }

    internal void VisitReponse(Models.ImportedFileModel model)
    {
        if (factory.CheckAccess())
        {
            InvalidateReponse();
            return;
        }

        factory.Invoke(InvalidateReponse);
        return;

        void InvalidateReponse() => m_Base.Remove(model);
    }

    internal void FillReponse(IEnumerable<Models.ImportedFileModel> asset)
    {
        if (factory.CheckAccess())
        {
            InvalidateReponse();
            return;
        }

        factory.Invoke(InvalidateReponse);
        return;

        // Removes the given models from the collection on the dispatcher's thread, inline when
        // already on it.
        void InvalidateReponse() => m_Base.RemoveRange(asset);
    }

    internal void AddReponse(IEnumerable<Models.ImportedFileModel> def)
    {
        if (factory.CheckAccess())
        {
            ValidateReponse();
            return;
        }

        factory.Invoke(ValidateReponse);
        return;

        void ValidateReponse() => m_Base.AddRange(def);
    }

    public IEnumerator<Models.ImportedFileModel> GetEnumerator() => m_Base.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
