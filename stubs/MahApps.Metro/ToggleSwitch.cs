// Stands in for MahApps.Metro.Controls.ToggleSwitch: an on/off switch drawn as a WPF check box,
// with IsOn and the Toggled event.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public class ToggleSwitch : CheckBox
{
    public event RoutedEventHandler? Toggled;

    public bool IsOn
    {
        get => IsChecked == true;
        set => IsChecked = value;
    }

    protected override void OnChecked(RoutedEventArgs e)
    {
        base.OnChecked(e);
        Toggled?.Invoke(this, e);
    }

    protected override void OnUnchecked(RoutedEventArgs e)
    {
        base.OnUnchecked(e);
        Toggled?.Invoke(this, e);
    }
}
