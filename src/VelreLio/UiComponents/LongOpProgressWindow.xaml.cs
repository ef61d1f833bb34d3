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

/// <summary>
/// Shows a message, one progress bar and a cancel button for an operation whose progress object and
/// CancellationTokenSource the caller creates and passes in.
/// </summary>
public

  partial class LongOpProgressWindow : MetroWindow {
  private readonly
           Test m_DescriptorReponse;
  private readonly
    CancellationTokenSource structReponse;
  private readonly
      GeneralShared.
      SimpleProgress m_FilterReponse;
  /// <summary>
  /// A DispatcherTimer ticks on the UI thread, so its handler may touch the controls directly.
  /// </summary>
  private readonly
        DispatcherTimer
  m_ConnectionReponse;
/// <summary>
/// Volatile because it is read and written from more than one thread without a lock, so each read
/// sees the latest write.
/// </summary>
private volatile
        bool
  m_DispatcherReponse;

[MethodImpl(
MethodImplOptions.NoInlining)] internal LongOpProgressWindow(Test longOpOptions,
  GeneralShared.SimpleProgress operationProgress,
   CancellationTokenSource canceler   )
    {
    InitializeComponent();
    m_DescriptorReponse = longOpOptions;
    structReponse = canceler;
    m_FilterReponse = operationProgress;
    Title = longOpOptions.Title;
    FindSpecification(operationProgress.Latest);
    m_ConnectionReponse = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
    m_ConnectionReponse.Tick += DefineSpecification;
    m_ConnectionReponse.Start();
     }
[MethodImpl(
MethodImplOptions.NoInlining)] internal   void
ListSpecification()      {
    // Runs the window: shows it until CompareSpecification; the timer refreshes its progress.
    if (!IsVisible)
        Show();
}

 [MethodImpl(
MethodImplOptions.NoInlining)]    internal void
   CompareSpecification() {
    // The operation has ended; may be called from any thread.
    m_DispatcherReponse = true;
    Dispatcher.InvokeAsync(Close);
        }
[MethodImpl(MethodImplOptions.NoInlining)]    void
ExcludeSpecification() {
    structReponse.Cancel();
    BtnCancel.IsEnabled = false;
                   }
/// <summary>
/// Signature matches a Click handler.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)] void
PatchSpecification(object i, RoutedEventArgs counter)   {
    ExcludeSpecification();
       }

/// <summary>
/// Signature matches Window.Closing; setting Cancel on the arguments keeps the window open.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)] void
ResetSpecification(object value, CancelEventArgs connection)   {
    // While the operation runs, closing asks it to stop; the next tick closes the window.
    if (!m_DispatcherReponse)
    {
        connection.Cancel = true;
        ExcludeSpecification();
        return;
    }
    m_ConnectionReponse.Stop();
        }
[MethodImpl(MethodImplOptions.NoInlining)]     void
FindSpecification(GeneralShared.SimpleProgressSnapshot spec)
{
    SearchSpecification(spec.Message);
    MainProgressBar.IsIndeterminate = spec.Percent.Percent is null;
    MainProgressBar.Value = spec.Percent.PercentOrZero;
}
 /// <summary>
 /// Signature matches DispatcherTimer.Tick.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)]   void
DefineSpecification(object sender, EventArgs cont) {
    if (m_FilterReponse.LatestIfUnhandled() is GeneralShared.SimpleProgressSnapshot spec)
        FindSpecification(spec);
    // A cancelled operation no longer holds the window open.
    if (structReponse.IsCancellationRequested)
        CompareSpecification();
        }

[MethodImpl(MethodImplOptions.NoInlining)]
void SearchSpecification(
               string key)
{
    TbMessage.Text = key;
}


 }
