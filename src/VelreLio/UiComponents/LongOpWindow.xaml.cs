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
  private readonly Test        prototypeReponse;
/// <summary>
/// The operation receives this window and a SimpleProgress to report into.
/// </summary>
private readonly Action<LongOpWindow, SimpleProgress>
                 m_ServiceReponse;
/// <summary>
/// Receives an Exception after the operation.
/// </summary>
private readonly Action<Exception>
                      _IdentifierReponse;
private readonly CancellationTokenSource m_SingletonReponse;
private readonly SimpleProgress _MethodReponse;
/// <summary>
/// The operation runs on this separate thread, which is why the flag below is volatile.
/// </summary>
private readonly Thread m_ParameterReponse;
private readonly DispatcherTimer _TokenReponse;
private readonly DispatcherTimer m_InterpreterReponse;
/// <summary>
/// Volatile so a write on one thread is seen by reads on the other without a lock.
/// </summary>
private volatile bool      readerReponse;

/// <summary>
/// Private, so instances are only created from inside this class, for example by
/// ConnectSpecification, which takes the same three arguments.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
private LongOpWindow(Test longOpOptions,
  Action<LongOpWindow, SimpleProgress>
  longOperation,Action<Exception> postOp) {
    InitializeComponent();
    prototypeReponse = longOpOptions;
    m_ServiceReponse = longOperation;
    _IdentifierReponse = postOp;
    Title = longOpOptions.Title;
    // The caller's canceller, when the options carry one, is the one the Cancel button signals.
    m_SingletonReponse = longOpOptions.CountReponse() ?? new CancellationTokenSource();
    _MethodReponse = new SimpleProgress(longOpOptions.RunReponse(), SimplePercent.Unknown, m_SingletonReponse.Token);
    DestroySpecification(_MethodReponse.Latest);
    m_ParameterReponse = new Thread(VerifySpecification) { IsBackground = true, Name = nameof(LongOpWindow) };
    _TokenReponse = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
    _TokenReponse.Tick += InsertSpecification;
    m_InterpreterReponse = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
    m_InterpreterReponse.Tick += QuerySpecification;
    m_ParameterReponse.Start();
    _TokenReponse.Start();
    m_InterpreterReponse.Start();
            }
[MethodImpl(MethodImplOptions.NoInlining)]private    void
  CancelSpecification() {
    m_SingletonReponse.Cancel();
    BtnCancel.IsEnabled = false;
                                      }
[MethodImpl(MethodImplOptions.NoInlining)]
internal static  void
 ConnectSpecification(Test info,
                    Action<LongOpWindow, SimpleProgress>
                    vis    ,Action<Exception>
                    postOp )
 {
    new LongOpWindow(info, vis, postOp).ShowDialog();
                    }
[MethodImpl(MethodImplOptions.NoInlining)]
private void VerifySpecification()
  {
    Exception error = null;
    try
    {
        m_ServiceReponse(this, _MethodReponse);
    }
    catch (Exception ex)
    {
        error = ex;
    }
    // postOp runs on the UI thread and gets null when the operation succeeded.
    Dispatcher.Invoke(() => _IdentifierReponse?.Invoke(error));
    readerReponse = true;
   }
 [MethodImpl(MethodImplOptions.NoInlining)] private void FlushSpecification(object v,
   RoutedEventArgs pol)
        {
    CancelSpecification();
        }
 /// <summary>
 /// Signature matches Window.Closing, whose CancelEventArgs can keep the window open.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] private void TestSpecification(object v, CancelEventArgs cust) {
    // While the operation runs, closing only asks it to stop; the window closes when it ends.
    if (!readerReponse)
    {
        cust.Cancel = true;
        CancelSpecification();
        return;
    }
    _TokenReponse.Stop();
    m_InterpreterReponse.Stop();
                }

 [MethodImpl(MethodImplOptions.NoInlining)] private void
 DestroySpecification(SimpleProgressSnapshot res)     {
    ValidateSpecification(res.Message);
    MainProgressBar.IsIndeterminate = res.Percent.Percent is null;
    MainProgressBar.Value = res.Percent.PercentOrZero;
 }
 /// <summary>
 /// This handler and QuerySpecification both have the DispatcherTimer.Tick signature, one for each
 /// of the two timers.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] private
   void InsertSpecification(object sender,EventArgs vis)
      {
    if (_MethodReponse.LatestIfUnhandled() is SimpleProgressSnapshot snapshot)
        DestroySpecification(snapshot);
}

   [MethodImpl(MethodImplOptions.NoInlining)]   private void
    QuerySpecification(        object sender,EventArgs counter)
      {
    if (!readerReponse)
        return;
    DestroySpecification(_MethodReponse.Latest);
    Close();
                                    }

[MethodImpl(MethodImplOptions.NoInlining)]
void ValidateSpecification(string value)
{
    TbMessage.Text = value;
}

 }
}
