using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GeneralShared;
using MahApps.Metro.Controls;
using VelreLio.Resolver;
using VelreLio.Shared;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VelreLio.UiComponents
{
/// <summary>
///     LongOpWindow.xaml interaction logic
/// </summary>
public     partial class   LongOpWindow:MetroWindow{

  /// <summary>
  /// Unlike LongOpProgressWindow, this window receives the operation itself as a delegate and keeps
  /// its own Thread and CancellationTokenSource.
  /// </summary>
  private readonly Test        m_Options;
/// <summary>
/// The operation receives this window and a SimpleProgress to report into.
/// </summary>
private readonly Action<LongOpWindow, SimpleProgress>
                 m_LongOperation;
/// <summary>
/// Receives an Exception after the operation.
/// </summary>
private readonly Action<Exception>
                      m_PostOp;
private readonly CancellationTokenSource m_Canceler;
private readonly SimpleProgress m_Progress;
/// <summary>
/// The operation runs on this separate thread, which is why the flag below is volatile.
/// </summary>
private readonly Thread m_Thread;
private readonly DispatcherTimer m_ProgressTimer;
private readonly DispatcherTimer m_CloseTimer;
/// <summary>
/// Volatile so a write on one thread is seen by reads on the other without a lock.
/// </summary>
private volatile bool      m_Finished;

/// <summary>
/// Private, so instances are only created from inside this class, for example by
/// Run, which takes the same three arguments.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
private LongOpWindow(Test longOpOptions,
  Action<LongOpWindow, SimpleProgress>
  longOperation,Action<Exception> postOp) {
    InitializeComponent();
    m_Options = longOpOptions;
    m_LongOperation = longOperation;
    m_PostOp = postOp;
    Title = longOpOptions.Title;
    // The caller's canceller, when the options carry one, is the one the Cancel button signals.
    m_Canceler = longOpOptions.Canceler() ?? new CancellationTokenSource();
    m_Progress = new SimpleProgress(longOpOptions.InitialMessage(), SimplePercent.Unknown, m_Canceler.Token);
    ShowProgress(m_Progress.Latest);
    m_Thread = new Thread(RunOperation) { IsBackground = true, Name = nameof(LongOpWindow) };
    m_ProgressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
    m_ProgressTimer.Tick += ProgressTimer_Tick;
    m_CloseTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
    m_CloseTimer.Tick += CloseTimer_Tick;
    m_Thread.Start();
    m_ProgressTimer.Start();
    m_CloseTimer.Start();
            }
[MethodImpl(MethodImplOptions.NoInlining)]private    void
  CancelOperation() {
    m_Canceler.Cancel();
    BtnCancel.IsEnabled = false;
                                      }
[MethodImpl(MethodImplOptions.NoInlining)]
internal static  void
 Run(Test longOpOptions,
                    Action<LongOpWindow, SimpleProgress>
                    longOperation    ,Action<Exception>
                    postOp )
 {
    new LongOpWindow(longOpOptions, longOperation, postOp).ShowDialog();
                    }
[MethodImpl(MethodImplOptions.NoInlining)]
private void RunOperation()
  {
    Exception error = null;
    try
    {
        m_LongOperation(this, m_Progress);
    }
    catch (Exception ex)
    {
        error = ex;
    }
    // postOp runs on the UI thread and gets null when the operation succeeded.
    Dispatcher.Invoke(() => m_PostOp?.Invoke(error));
    m_Finished = true;
   }
 [MethodImpl(MethodImplOptions.NoInlining)] private void FlushSpecification(object sender,
   RoutedEventArgs e)
        {
    CancelOperation();
        }
 /// <summary>
 /// Signature matches Window.Closing, whose CancelEventArgs can keep the window open.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] private void TestSpecification(object sender, CancelEventArgs e) {
    // While the operation runs, closing only asks it to stop; the window closes when it ends.
    if (!m_Finished)
    {
        e.Cancel = true;
        CancelOperation();
        return;
    }
    m_ProgressTimer.Stop();
    m_CloseTimer.Stop();
                }

 [MethodImpl(MethodImplOptions.NoInlining)] private void
 ShowProgress(SimpleProgressSnapshot snapshot)     {
    SetMessage(snapshot.Message);
    MainProgressBar.IsIndeterminate = snapshot.Percent.Percent is null;
    MainProgressBar.Value = snapshot.Percent.PercentOrZero;
 }
 /// <summary>
 /// This handler and CloseTimer_Tick both have the DispatcherTimer.Tick signature, one for each
 /// of the two timers.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] private
   void ProgressTimer_Tick(object sender,EventArgs e)
      {
    if (m_Progress.LatestIfUnhandled() is SimpleProgressSnapshot snapshot)
        ShowProgress(snapshot);
}

   [MethodImpl(MethodImplOptions.NoInlining)]   private void
    CloseTimer_Tick(        object sender,EventArgs e)
      {
    if (!m_Finished)
        return;
    ShowProgress(m_Progress.Latest);
    Close();
                                    }

[MethodImpl(MethodImplOptions.NoInlining)]
void SetMessage(string message)
{
    TbMessage.Text = message;
}

 }
}
