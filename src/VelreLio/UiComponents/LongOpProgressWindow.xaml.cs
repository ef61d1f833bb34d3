/*
 * Shows, without blocking, one SimpleProgress whose operation runs elsewhere and is stopped
 * through the caller's CancellationTokenSource. The Cancel button or an attempt to close signals
 * that source. A 250 ms DispatcherTimer pulls new snapshots. Finish, callable from any thread,
 * sets m_Finished and queues Close, and the closing handler then lets the close through and stops
 * the timer.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;
using VelreLio.Shared;

namespace VelreLio.UiComponents;

public

  partial class LongOpProgressWindow : MetroWindow {
  private readonly
           Test m_Options;
  private readonly
    CancellationTokenSource m_Canceler;
  private readonly
      GeneralShared.
      SimpleProgress m_Progress;
  private readonly
        DispatcherTimer
  m_Timer;
/// <summary>
/// Volatile because Finish may set it from another thread while the UI thread reads it when
/// closing.
/// </summary>
private volatile
        bool
  m_Finished;

[MethodImpl(
MethodImplOptions.NoInlining)] internal LongOpProgressWindow(Test longOpOptions,
  GeneralShared.SimpleProgress operationProgress,
   CancellationTokenSource canceler   )
    {
    InitializeComponent();
    m_Options = longOpOptions;
    m_Canceler = canceler;
    m_Progress = operationProgress;
    Title = longOpOptions.Title;
    // Fills the message and bar before the first tick, 250 ms later.
    ShowProgress(operationProgress.Latest);
    m_Timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
    m_Timer.Tick += Timer_Tick;
    m_Timer.Start();
     }
[MethodImpl(
MethodImplOptions.NoInlining)] internal   void
Run()      {
    // Runs the window: shows it until Finish; the timer refreshes its progress.
    if (!IsVisible)
        Show();
}

 [MethodImpl(
MethodImplOptions.NoInlining)]    internal void
   Finish() {
    // The operation has ended; may be called from any thread.
    m_Finished = true;
    // m_Finished is set first, so the closing handler no longer cancels this Close.
    Dispatcher.InvokeAsync(Close);
        }
[MethodImpl(MethodImplOptions.NoInlining)]    void
CancelOperation() {
    m_Canceler.Cancel();
    BtnCancel.IsEnabled = false;
                   }
[MethodImpl(MethodImplOptions.NoInlining)] void
PatchSpecification(object sender, RoutedEventArgs e)   {
    CancelOperation();
       }

[MethodImpl(MethodImplOptions.NoInlining)] void
ResetSpecification(object sender, CancelEventArgs e)   {
    // While the operation runs, closing asks it to stop; the next tick closes the window.
    if (!m_Finished)
    {
        e.Cancel = true;
        CancelOperation();
        return;
    }
    // Reached only once m_Finished is true, so polling stops as the window closes.
    m_Timer.Stop();
        }
[MethodImpl(MethodImplOptions.NoInlining)]     void
ShowProgress(GeneralShared.SimpleProgressSnapshot snapshot)
{
    SetMessage(snapshot.Message);
    MainProgressBar.IsIndeterminate = snapshot.Percent.Percent is null;
    MainProgressBar.Value = snapshot.Percent.PercentOrZero;
}
 [MethodImpl(MethodImplOptions.NoInlining)]   void
Timer_Tick(object sender, EventArgs e) {
    // A null result leaves the display as it was; once cancellation is requested, Finish lets the
    // window close even while the operation still runs.
    if (m_Progress.LatestIfUnhandled() is GeneralShared.SimpleProgressSnapshot snapshot)
        ShowProgress(snapshot);
    // A cancelled operation no longer holds the window open.
    if (m_Canceler.IsCancellationRequested)
        Finish();
        }

[MethodImpl(MethodImplOptions.NoInlining)]
void SetMessage(
               string message)
{
    TbMessage.Text = message;
}


 }
