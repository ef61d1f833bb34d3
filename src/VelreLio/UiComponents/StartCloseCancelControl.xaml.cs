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
        m_AdapterReponse;
private Action
         _SystemReponse;
private Func<Task<bool>>
       contextReponse;

/// <summary>
/// The private setter means code outside this class changes the delegate only through
/// CreateSpecification.
/// </summary>
public   Func<Task>           StartTask    {[MethodImpl(MethodImplOptions.NoInlining)]
                                              get{return m_AdapterReponse;}
[MethodImpl(MethodImplOptions.NoInlining)]private set{m_AdapterReponse = value;}}
public   Action CloseAction  {
                      [MethodImpl(MethodImplOptions.NoInlining)]
                                               get{return _SystemReponse;}
 [MethodImpl(MethodImplOptions.NoInlining)]   private                 set
                                         {_SystemReponse = value;}}
public   Func<Task<bool>>     CancelFunction {
                      [MethodImpl(MethodImplOptions.NoInlining)]
                      get {return contextReponse;}
                                    [MethodImpl(
              MethodImplOptions.NoInlining)]private set{contextReponse = value;}}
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
/// Shows or collapses the Cancel button, as AwakeSpecification does.
/// </summary>
internal bool IsCancelEnabled { get => BtnCancel.Visibility == Visibility.Visible; set => AwakeSpecification(value); }

/// <summary>
/// The state of a started task: Start disabled, Close enabled.
/// </summary>
internal void DisableStart() => CalculateSpecification();

/// <summary>
/// Raised by a click on the Start button, after its own handler.
/// </summary>
public event RoutedEventHandler StartClick { add => BtnStart.Click += value; remove => BtnStart.Click -= value; }





/// <summary>
/// isspec2 selects the initial state: true means Start is disabled and Close enabled; false means
/// the reverse. Any of the three delegates may be null, because each click handler checks for null
/// before calling.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]internal void
CreateSpecification      (Func<Task> first  ,Action closeAction,
  Func<Task<bool>>
  cancelFunction             ,
                         bool isspec2 )
    {

(( UIElement)BtnStart )   .
            IsEnabled = !isspec2;

                  BtnClose.IsEnabled                 =isspec2;
                                                    StartTask=
                        first;
                                                    CloseAction=
                        closeAction;
                                                    CancelFunction=
                        cancelFunction;
               }
[MethodImpl(MethodImplOptions.NoInlining)]internal void
NewSpecification() {



       // Sets the same state as CreateSpecification with isspec2 false.
       BtnStart       .IsEnabled=true;      BtnClose
                                                .IsEnabled=false;     }
/// <summary>
/// Sets the same state as CreateSpecification with isspec2 true.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]internal
void CalculateSpecification() {BtnStart.IsEnabled      =false;BtnClose.
IsEnabled=true;}
/// <summary>
/// Collapsed rather than Hidden, so the hidden Cancel button takes no layout space.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
internal void AwakeSpecification( bool appendspec) {BtnCancel.Visibility=
appendspec?Visibility.Visible:Visibility
                          .Collapsed;}

/// <summary>
/// The sender is cast to Button, so this handler must only be attached to a Button. It disables the
/// button while StartTask is awaited, which stops a second click from starting the task again. It
/// re-enables the button afterwards.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
async void CalcSpecification(object task, RoutedEventArgs pol ) {
      (( Button)task).IsEnabled=false;if
                (StartTask!=null)
      {
       await
       StartTask
       ();}
                      (( Button)task).

                               IsEnabled = true;
         }
/// <summary>
/// Contains no await, so the disable, call and re-enable all run synchronously inside one click.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]async void
PrepareSpecification(object
                                        task,
                         RoutedEventArgs pred) {
     (( Button) task   ).IsEnabled  =false;if( CloseAction != null)
     {     CloseAction();}(( Button)task).IsEnabled  =   true;}

/// <summary>
/// The Cancel button is collapsed only when CancelFunction returns true. On false it stays visible,
/// so the user can cancel again. The clicked button is re-enabled either way.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
    async void ComputeSpecification(object task   ,     RoutedEventArgs
  ord    ){( (Button)task)
   .IsEnabled=false;if (CancelFunction!=null
  ){    bool p=await  CancelFunction();if(p)
       {BtnCancel.Visibility=
                                                         Visibility.Collapsed;}}
(     (Button)task).IsEnabled=true;}

}
