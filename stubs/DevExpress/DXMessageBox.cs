// Stands in for DevExpress.Xpf.Core.DXMessageBox: shows the WPF MessageBox, modal to the owner when
// one is given; ShowAsync shows it from the dispatcher's queue.
using System.Windows;

namespace DevExpress.Xpf.Core;

public static class DXMessageBox
{
    public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) =>
        MessageBox.Show(messageBoxText, caption, button, icon);

    public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) =>
        MessageBox.Show(owner, messageBoxText, caption, button, icon);

    public static Task<MessageBoxResult> ShowAsync(string messageBoxText, string caption = "", MessageBoxButton button = MessageBoxButton.OK,
        MessageBoxImage icon = MessageBoxImage.None) =>
        (Application.Current?.Dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher)
        .InvokeAsync(() => MessageBox.Show(messageBoxText, caption, button, icon)).Task;

    public static Task<MessageBoxResult> ShowAsync(Window owner, string messageBoxText, string caption = "", MessageBoxButton button = MessageBoxButton.OK,
        MessageBoxImage icon = MessageBoxImage.None) =>
        owner.Dispatcher.InvokeAsync(() => MessageBox.Show(owner, messageBoxText, caption, button, icon)).Task;
}
