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

  class LongOpProgressWindow : MetroWindow, System.Windows.Markup.IComponentConnector {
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
        internal TextBlock TbMessage;
       internal Grid GridProgress;
       internal MetroProgressBar   MainProgressBar;
       internal Grid GridButtons;
       internal Button BtnCancel;
private bool            _DatabaseReponse;

[MethodImpl(
MethodImplOptions.NoInlining)] internal LongOpProgressWindow(Test longOpOptions,
  GeneralShared.SimpleProgress operationProgress,
   CancellationTokenSource canceler   )
    {

     }
[MethodImpl(
MethodImplOptions.NoInlining)] internal   void
ListSpecification()      {}

 [MethodImpl(
MethodImplOptions.NoInlining)]    internal void
   CompareSpecification() {


        }
[MethodImpl(MethodImplOptions.NoInlining)]    void
ExcludeSpecification() {
                   }
/// <summary>
/// Signature matches a Click handler.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)] void
PatchSpecification(object i, RoutedEventArgs counter)   {
       }

/// <summary>
/// Signature matches Window.Closing; setting Cancel on the arguments keeps the window open.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)] void
ResetSpecification(object value, CancelEventArgs connection)   {

        }
[MethodImpl(MethodImplOptions.NoInlining)]     void
FindSpecification(GeneralShared.SimpleProgressSnapshot spec)
{}
 /// <summary>
 /// Signature matches DispatcherTimer.Tick.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)]   void
DefineSpecification(object sender, EventArgs cont) {
        }




#pragma warning disable


[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0")][MethodImpl(MethodImplOptions.NoInlining)]
public void InitializeComponent() {
        }
#pragma warning restore
[MethodImpl(MethodImplOptions.NoInlining)][DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0"),EditorBrowsable
(EditorBrowsableState.Never)]void
 System.Windows.Markup.IComponentConnector.Connect(int connectionId,
                                            object target )   {

   }

[MethodImpl(MethodImplOptions.NoInlining)]
void SearchSpecification(
               string key)
{}


 }
