// Stands in for DevExpress.Xpf.Core.ObservableCollectionCore<T>: an ObservableCollection that adds
// or removes a range of items with one Reset notification.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DevExpress.Xpf.Core;

public class ObservableCollectionCore<T> : ObservableCollection<T>
{
    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
            Items.Add(item);
        NotifyReset();
    }

    public void RemoveRange(IEnumerable<T> items)
    {
        foreach (var item in items.ToList())
            Items.Remove(item);
        NotifyReset();
    }

    private void NotifyReset()
    {
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
