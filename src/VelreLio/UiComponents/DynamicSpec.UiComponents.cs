using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;
using NorveRio.SmartCompare;
using GeneralDatabaseShared;
using VelreLio.Pools;
using static VelreLio.Resolver.ShellFinal;
using RalneVex.Tasks;
using GeneralShared;
using GeneralShared.OrchestrateShared;
using VelreLio.Common;
using VelreLio.Constants;
using VelreLio.Pages;
using VelreLio.Resolver;
using VelreLio.Shared;

namespace VelreLio.UiComponents {
/// <summary>
///     DualProgressControl.xaml interaction logic
/// </summary>
public class DualProgressControl : UserControl, System.Windows.Markup.IComponentConnector
 {
 /// <summary>
 /// TbProgress and the two bars are named elements from the XAML, assigned through Connect.
 /// </summary>
 internal TextBlock        TbProgress;
internal ProgressBar FileProgressBar;
/// <summary>
/// FileProgressBar shows the current step of a two-step progress and TotalProgressBar shows the
/// overall step.
/// </summary>
internal ProgressBar TotalProgressBar;
private   bool       m_ListenerReponse
                                        ;
[MethodImpl(
MethodImplOptions.NoInlining)]public DualProgressControl
 (  )
 {


}
/// <summary>
/// Takes a snapshot rather than the live progress object, so it renders one consistent set of
/// values.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
internal void Update
( SimpleTwoStepProgressSnapshot p, bool appendTime = true)
  {
                }
/// <summary>
/// Takes the live SimpleTwoStepProgress, unlike Update, which takes a snapshot.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]internal  void
  InitSpecification (SimpleTwoStepProgress info   ,bool
             isconnection = true    )    {}






[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0")]
[MethodImpl(  MethodImplOptions.NoInlining)]
public void InitializeComponent() {

    }
/// <summary>
/// Explicit implementation hidden from IntelliSense; the XAML loader calls it once per connectionId
/// for each named element.
/// </summary>
[DebuggerNonUserCode,GeneratedCode("PresentationBuildTasks","6.0.4.0"),
EditorBrowsable(EditorBrowsableState.Never)] void
 System.Windows.Markup.IComponentConnector.Connect(int connectionId,
                                            object target )   {
           }
 }
}
