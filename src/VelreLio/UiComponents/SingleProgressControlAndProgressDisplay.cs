using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace VelreLio.UiComponents;

/// <summary>
/// The single-bar counterpart of DualProgressControl: one text line and one total progress bar.
/// </summary>
public  partial class
    SingleProgressControl
   : UserControl
 {
[MethodImpl(MethodImplOptions.NoInlining)]


public SingleProgressControl()
 {
    InitializeComponent();
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Update(GeneralShared.SimpleProgressSnapshot p, bool appendTime = true)
  {
    TbProgress.Text = ProgressDisplay.Text(p.Message, p.When, appendTime);
    ProgressDisplay.Show(TotalProgressBar, p.Percent);
                            }
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Follow(GeneralShared
.SimpleProgress      progress,
       bool          appendTime = true)
     {
    ProgressDisplay.RefreshOnTimer(this, progress.LatestIfUnhandled, p => Update(p, appendTime));
               }

}

/// <summary>
/// What the progress controls share: the text line, a bar for one percent, and the timer that
/// shows each new snapshot of a live progress object.
/// </summary>
internal static class ProgressDisplay
{
    internal static string Text(string message, DateTimeOffset when, bool appendTime) =>
        appendTime ? $"{message} ({when.LocalDateTime:T})" : message;

    /// <summary>
    /// An unknown percent shows as a running, indeterminate bar.
    /// </summary>
    internal static void Show(ProgressBar bar, GeneralShared.SimplePercent percent)
    {
        bar.IsIndeterminate = percent.Percent is null;
        bar.Value = percent.PercentOrZero;
    }

    /// <summary>
    /// Shows the latest snapshot at once and then each new one, until the control is unloaded.
    /// </summary>
    internal static void RefreshOnTimer<T>(FrameworkElement control, Func<T?> latestIfUnhandled, Action<T> update) where T : class
    {
        var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        timer.Tick += (_, _) =>
        {
            if (latestIfUnhandled() is T snapshot)
                update(snapshot);
        };
        control.Unloaded += (_, _) => timer.Stop();
        if (latestIfUnhandled() is T first)
            update(first);
        timer.Start();
    }
}
