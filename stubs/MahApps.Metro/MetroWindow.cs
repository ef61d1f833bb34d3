// Stands in for MahApps.Metro.Controls.MetroWindow: a WPF Window with the members the app uses
// (ShowIconOnTitleBar, MetroDialogOptions) and the theme brush its windows look up.
using System.Windows;

namespace MahApps.Metro.Controls;

public class MetroWindow : Window
{
    public static readonly DependencyProperty ShowIconOnTitleBarProperty = DependencyProperty.Register(
        nameof(ShowIconOnTitleBar), typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

    public MetroWindow()
    {
        // The windows paint panels with this key through DynamicResource.
        Resources["MahApps.Brushes.ThemeBackground"] = SystemColors.WindowBrush;
    }

    /// <summary>
    /// Kept for the XAML that sets it; the standard window frame draws its own icon.
    /// </summary>
    public bool ShowIconOnTitleBar
    {
        get => (bool)GetValue(ShowIconOnTitleBarProperty);
        set => SetValue(ShowIconOnTitleBarProperty, value);
    }

    /// <summary>
    /// The settings a message dialog uses when the caller passes none.
    /// </summary>
    public Dialogs.MetroDialogSettings MetroDialogOptions { get; set; } = new();
}
