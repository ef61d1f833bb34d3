/*
 * Gives the same display as DualProgressControl without the pushed-snapshot path. Update writes
 * the message, with the time when appendTime is set, and both bars, and Follow polls a
 * SimpleTwoStepProgress through ProgressDisplay.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;
using VelreLio.Shared;

namespace VelreLio.UiComponents;

 public  partial class DualProgressOriginalControl :UserControl
{

[MethodImpl(MethodImplOptions.NoInlining)]
 public      DualProgressOriginalControl()
 {
    InitializeComponent();
 }
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Update(GeneralShared.SimpleTwoStepProgressSnapshot p, bool appendTime = true)
    {
    TbProgress.Text = ProgressDisplay.Text(p.Message, p.When, appendTime);
    ProgressDisplay.Show(FileProgressBar, p.FilePercent);
    ProgressDisplay.Show(TotalProgressBar, p.TotalPercent);
                    }



  [MethodImpl(
 MethodImplOptions.NoInlining)]   internal void
 Follow(GeneralShared.
           SimpleTwoStepProgress           progress,
           bool                            appendTime = true)
       {
    // Any pending snapshot is drawn at once, then each new one every 250 ms until the control
    // unloads.
    ProgressDisplay.RefreshOnTimer(this, progress.LatestIfUnhandled, p => Update(p, appendTime));
}

}
