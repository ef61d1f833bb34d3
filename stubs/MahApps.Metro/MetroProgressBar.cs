// Stands in for MahApps.Metro.Controls.MetroProgressBar: the WPF ProgressBar, which also has the
// indeterminate mode the windows switch on and off.
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public class MetroProgressBar : ProgressBar
{
}
