using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NorveRio.SmartCompare;
using GeneralShared;
using MahApps.Metro.Controls;
using VelreLio.Common;
using VelreLio.Constants;
using VelreLio.Resolver;
using VelreLio.Shared;
using static VelreLio.Resolver.ShellFinal;
using System.Runtime.CompilerServices;
using System.Threading;
using LibraryShared;

namespace VelreLio.UiComponents
{
/// <summary>
///     LongOpWindow.xaml interaction logic
/// </summary>
public     class   LongOpWindow:MetroWindow, System.Windows.Markup.IComponentConnector{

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


         internal TextBlock TbMessage;
         internal Grid GridProgress;
         internal MetroProgressBar MainProgressBar;
         internal Grid GridButtons;
         internal Button BtnCancel;
private bool        m_BroadcasterReponse;
/// <summary>
/// Private, so instances are only created from inside this class, for example by
/// ConnectSpecification, which takes the same three arguments.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
private LongOpWindow(Test longOpOptions,
  Action<LongOpWindow, SimpleProgress>
  longOperation,Action<Exception> postOp) {


            }
[MethodImpl(MethodImplOptions.NoInlining)]private    void
  CancelSpecification() {
                                      }
[MethodImpl(MethodImplOptions.NoInlining)]
internal static  void
 ConnectSpecification(Test info,
                    Action<LongOpWindow, SimpleProgress>
                    vis    ,Action<Exception>
                    postOp )
 {

                    }
[MethodImpl(MethodImplOptions.NoInlining)]
private void VerifySpecification()
  {

   }
 [MethodImpl(MethodImplOptions.NoInlining)] private void FlushSpecification(object v,
   RoutedEventArgs pol)
        {

        }
 /// <summary>
 /// Signature matches Window.Closing, whose CancelEventArgs can keep the window open.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] private void TestSpecification(object v, CancelEventArgs cust) {
                }

 [MethodImpl(MethodImplOptions.NoInlining)] private void
 DestroySpecification(SimpleProgressSnapshot res)     {
 }
 /// <summary>
 /// This handler and QuerySpecification both have the DispatcherTimer.Tick signature, one for each
 /// of the two timers.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] private
   void InsertSpecification(object sender,EventArgs vis)
      {}

   [MethodImpl(MethodImplOptions.NoInlining)]   private void
    QuerySpecification(        object sender,EventArgs counter)
      {
                                    }


[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0")][MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializeComponent()
    {
                                }
    [DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0"),
    EditorBrowsable
     (EditorBrowsableState.Never)] [MethodImpl(MethodImplOptions.NoInlining)]void
 System.Windows.Markup.IComponentConnector.Connect(int connectionId,
                                            object target )   {

   }
[MethodImpl(MethodImplOptions.NoInlining)]
void ValidateSpecification(string value)
{
}

 }
}
