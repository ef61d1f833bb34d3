using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace VelreLio.UiComponents;

public class
  StartCloseCancelControl:UserControl, System.Windows.Markup.IComponentConnector
{

public static readonly
  DependencyProperty
  StartButtonTextProperty;

private                       bool
resolverReponse;
private Func<Task>
        m_AdapterReponse;
private Action
         _SystemReponse;
private Func<Task<bool>>
       contextReponse;

internal Button BtnStart;
internal Button BtnClose;
internal Button BtnCancel;
private bool        m_AdvisorReponse;
/// <summary>
/// The private setter means code outside this class changes the delegate only through
/// CreateSpecification.
/// </summary>
public   Func<Task>           StartTask    {[MethodImpl(MethodImplOptions.NoInlining)]
                                              get{return null;}
[MethodImpl(MethodImplOptions.NoInlining)]private set{}}
public   Action CloseAction  {
                      [MethodImpl(MethodImplOptions.NoInlining)]
                                               get{return default;}
 [MethodImpl(MethodImplOptions.NoInlining)]   private                 set
                                         {}}
public   Func<Task<bool>>     CancelFunction {
                      [MethodImpl(MethodImplOptions.NoInlining)]
                      get {return default(
                                             Func<Task<bool>>);}
                                    [MethodImpl(
              MethodImplOptions.NoInlining)]private set{}}
[MethodImpl(MethodImplOptions.NoInlining)]public StartCloseCancelControl()
{

                }
public string StartButtonText {
    [MethodImpl(MethodImplOptions.
      NoInlining)]get  {return null;                     }
[MethodImpl(MethodImplOptions.NoInlining)]set
{
}
}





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

[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0")]
[MethodImpl(MethodImplOptions   .NoInlining)]public void InitializeComponent
  (     )
    {


        }

[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0"),
EditorBrowsable
(EditorBrowsableState.Never)] [MethodImpl(MethodImplOptions.NoInlining)]void
 System.Windows.Markup.IComponentConnector.Connect(int connectionId,
                                            object target )   {

   }}
