using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace VelreLio.UiComponents;

public partial class
  StartCloseCancelControl:UserControl
{

public static readonly
  DependencyProperty
  StartButtonTextProperty = DependencyProperty.Register(nameof(StartButtonText), typeof(string),
    typeof(StartCloseCancelControl), new PropertyMetadata("Start"));

private                       bool
resolverReponse;
private Func<Task>
        m_StartTask;
private Action
         m_CloseAction;
private Func<Task<bool>>
       m_CancelFunction;

/// <summary>
/// The private setter means code outside this class changes the delegate only through
/// Init.
/// </summary>
public   Func<Task>           StartTask    {[MethodImpl(MethodImplOptions.NoInlining)]
                                              get{return m_StartTask;}
[MethodImpl(MethodImplOptions.NoInlining)]private set{m_StartTask = value;}}
public   Action CloseAction  {
                      [MethodImpl(MethodImplOptions.NoInlining)]
                                               get{return m_CloseAction;}
 [MethodImpl(MethodImplOptions.NoInlining)]   private                 set
                                         {m_CloseAction = value;}}
public   Func<Task<bool>>     CancelFunction {
                      [MethodImpl(MethodImplOptions.NoInlining)]
                      get {return m_CancelFunction;}
                                    [MethodImpl(
              MethodImplOptions.NoInlining)]private set{m_CancelFunction = value;}}
[MethodImpl(MethodImplOptions.NoInlining)]public StartCloseCancelControl()
{
    InitializeComponent();
                }
public string StartButtonText {
    [MethodImpl(MethodImplOptions.
      NoInlining)]get  {return (string)GetValue(StartButtonTextProperty);                     }
[MethodImpl(MethodImplOptions.NoInlining)]set
{
    SetValue(StartButtonTextProperty, value);
}
}

internal Button StartTool => BtnStart;
internal Button CloseTool => BtnClose;
internal Button Cancel => BtnCancel;

internal bool IsStartEnabled { get => BtnStart.IsEnabled; set => BtnStart.IsEnabled = value; }
internal bool IsCloseEnabled { get => BtnClose.IsEnabled; set => BtnClose.IsEnabled = value; }
/// <summary>
/// Shows or collapses the Cancel button, as ShowCancel does.
/// </summary>
internal bool IsCancelEnabled { get => BtnCancel.Visibility == Visibility.Visible; set => ShowCancel(value); }

/// <summary>
/// The state of a started task: Start disabled, Close enabled.
/// </summary>
internal void DisableStart() => SetStarted();

/// <summary>
/// Raised by a click on the Start button, after its own handler.
/// </summary>
public event RoutedEventHandler StartClick { add => BtnStart.Click += value; remove => BtnStart.Click -= value; }





/// <summary>
/// isStarted selects the initial state: true means Start is disabled and Close enabled; false means
/// the reverse. Any of the three delegates may be null, because each click handler checks for null
/// before calling.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]internal void
Init      (Func<Task> startTask  ,Action closeAction,
  Func<Task<bool>>
  cancelFunction             ,
                         bool isStarted )
    {

BtnStart   .
            IsEnabled = !isStarted;

                  BtnClose.IsEnabled                 =isStarted;
                                                    StartTask=
                        startTask;
                                                    CloseAction=
                        closeAction;
                                                    CancelFunction=
                        cancelFunction;
               }
[MethodImpl(MethodImplOptions.NoInlining)]internal void
SetNotStarted() {



       // Sets the same state as Init with isStarted false.
       BtnStart       .IsEnabled=true;      BtnClose
                                                .IsEnabled=false;     }
/// <summary>
/// Sets the same state as Init with isStarted true.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]internal
void SetStarted() {BtnStart.IsEnabled      =false;BtnClose.
IsEnabled=true;}
/// <summary>
/// Collapsed rather than Hidden, so the hidden Cancel button takes no layout space.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
internal void ShowCancel( bool visible) {BtnCancel.Visibility=
visible?Visibility.Visible:Visibility
                          .Collapsed;}

/// <summary>
/// The sender is cast to Button, so this handler must only be attached to a Button. It disables the
/// button while StartTask is awaited, which stops a second click from starting the task again. It
/// re-enables the button afterwards.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
async void CalcSpecification(object sender, RoutedEventArgs e ) {
      (( Button)sender).IsEnabled=false;if
                (StartTask!=null)
      {
       await
       StartTask
       ();}
                      (( Button)sender).

                               IsEnabled = true;
         }
/// <summary>
/// Contains no await, so the disable, call and re-enable all run synchronously inside one click.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]async void
PrepareSpecification(object
                                        sender,
                         RoutedEventArgs e) {
     (( Button) sender   ).IsEnabled  =false;if( CloseAction != null)
     {     CloseAction();}(( Button)sender).IsEnabled  =   true;}

/// <summary>
/// The Cancel button is collapsed only when CancelFunction returns true. On false it stays visible,
/// so the user can cancel again. The clicked button is re-enabled either way.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
    async void ComputeSpecification(object sender   ,     RoutedEventArgs
  e    ){( (Button)sender)
   .IsEnabled=false;if (CancelFunction!=null
  ){    bool cancelled=await  CancelFunction();if(cancelled)
       {BtnCancel.Visibility=
                                                         Visibility.Collapsed;}}
(     (Button)sender).IsEnabled=true;}

}
