/*
 * Shows a two-step progress as a message line with a file bar and a total bar. Snapshots either
 * come from polling a SimpleTwoStepProgress through Follow, or are pushed from any thread to
 * OnProgress, which queues them onto the UI thread. Both paths end in Update, which formats the
 * text and sets each bar.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;
using GeneralDatabaseShared;
using VelreLio.Pools;
using RalneVex.Tasks;
using GeneralShared;
using GeneralShared.OrchestrateShared;
using VelreLio.Resolver;
using VelreLio.Shared;

namespace VelreLio.UiComponents {
/// <summary>
///     DualProgressControl.xaml interaction logic
/// </summary>
public partial class DualProgressControl : UserControl
 {
[MethodImpl(
MethodImplOptions.NoInlining)]public DualProgressControl
 (  )
 {
    InitializeComponent();
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Update
( SimpleTwoStepProgressSnapshot p, bool appendTime = true)
  {
    TbProgress.Text = ProgressDisplay.Text(p.Message, p.When, appendTime);
    ProgressDisplay.Show(FileProgressBar, p.FilePercent);
    ProgressDisplay.Show(TotalProgressBar, p.TotalPercent);
                }
[MethodImpl(MethodImplOptions.NoInlining)]internal  void
  Follow (SimpleTwoStepProgress progress   ,bool
             appendTime = true    )    {
    // Draws any pending snapshot now, then polls every 250 ms until unload; this path never reads
    // AllowUpdates.
    ProgressDisplay.RefreshOnTimer(this, progress.LatestIfUnhandled, p => Update(p, appendTime));
}
/// <summary>
/// False once the run is over, so late snapshots leave the final values showing.
/// </summary>
internal bool AllowUpdates { get; set; } = true;
/// <summary>
/// Shows a snapshot sent from any thread.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
internal void OnProgress(SimpleTwoStepProgressSnapshot p) => Dispatcher.InvokeAsync(() =>
{
    // Read when the queued call runs, so snapshots queued before AllowUpdates turned false are
    // dropped as well.
    if (AllowUpdates)
        Update(p);
});
 }
}
